/*
 * Pushes global shader floats every frame, in edit mode as well as play mode. Two damped values
 * ease toward a flying-mode or default target depending on the runner's fly mode, and their
 * current values are published as PowerCurve and CurveGain. Both globals are forced to zero when
 * there is no runner, or when not playing and UseOnStopMode is off. UnlitMix is passed through as
 * set.
 */
using Framework;
using Framework.Core;
using UnityEngine;

namespace GridBasedRunner
{
    [ExecuteInEditMode]
    /// <summary>
	/// Globals controller for shaders.
	/// </summary>
	public class ShadersGlobals : MonoBehaviour
    {
        public DampedFloat PowerCurve;
        public DampedFloat CurveGain;
        public float PowerCurveDefault;
        public float CurveGainDefault;
        public float PowerCurveFlyingMode;
        public float CurveGainFlyingMode;
        public bool UseOnStopMode;
        public float UnlitMix;
        void Update()
        {
            // Without a runner both curve globals are zeroed and the frame ends before damping
            // runs or UnlitMix is published.
            if (Runner.Instance == null)
            {
                Shader.SetGlobalFloat("PowerCurve", 0);
                Shader.SetGlobalFloat("CurveGain", 0);
                return;
            }
            PowerCurve.ApplyDamping();
            CurveGain.ApplyDamping();
            // UseOnStopMode lets the damped values drive the shaders outside play mode too;
            // otherwise those globals are published as zero.
            if (Application.isPlaying || UseOnStopMode)
            {
                if (Runner.Instance.IsFlyModeOn)
                {
                    PowerCurve.Target = PowerCurveFlyingMode;
                    CurveGain.Target = CurveGainFlyingMode;
                }
                else
                {
                    PowerCurve.Target = PowerCurveDefault;
                    CurveGain.Target = CurveGainDefault;
                }
                Shader.SetGlobalFloat("PowerCurve", PowerCurve.Value);
                Shader.SetGlobalFloat("CurveGain", CurveGain.Value);
            }
            else
            {
                Shader.SetGlobalFloat("PowerCurve", 0);
                Shader.SetGlobalFloat("CurveGain", 0);
            }

            //Unlit mix factor
            Shader.SetGlobalFloat("UnlitMix", UnlitMix);
        }
    }
}
