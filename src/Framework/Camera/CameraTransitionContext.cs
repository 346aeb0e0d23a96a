/*
 * Describes one camera transition chosen in the inspector and carries it out on a CameraBehaviour.
 * The type picks the action, time is passed as the duration, and context is the target for the two
 * types that need one. ShowTime and ShowContext are the conditions named by the Inspect
 * attributes. Time is shown for every type except None and Reset, and context is shown only for
 * TransitionToContext and ApplyAdditive.
 */
using System;
using UnityEngine;

namespace Framework.Camera
{
    [AdvancedInspector]
    [Serializable]
    public class CameraTransitionContext
    {
        #region Variables

        public enum CameraTransitionType
        {
            None,
            TransitionToDefault,
            TransitionToPrevious,
            TransitionToContext,
            ApplyAdditive,
            RemoveAdditive,
            Reset
        }

        [SerializeField]
        [Inspect(Priority = -1)]
        CameraTransitionType type;

        [SerializeField]
        float time;

        [SerializeField]
        [Inspect("ShowContext")]
        CameraContext context = new CameraContext();

        #endregion

        #region Properties

        [Inspect("ShowTime")]
        float Time
        {
            get { return time; }
            // Setting through the property keeps time at zero or above; writing the field directly
            // skips that clamp.
            set { time = Mathf.Clamp(value, 0, float.MaxValue); }
        }

        #endregion

        #region Functions

        bool ShowTime()
        {
            return (type != CameraTransitionType.None && type != CameraTransitionType.Reset);
        }

        bool ShowContext()
        {
            return (type == CameraTransitionType.ApplyAdditive || type == CameraTransitionType.TransitionToContext);
        }

        public void Transition(CameraBehaviour camera)
        {
            // A null camera or the None type does nothing; otherwise exactly one branch runs, and
            // each branch passes the raw time field.
            if (camera == null || type == CameraTransitionType.None)
            {
                return;
            }
            else if (type == CameraTransitionType.TransitionToDefault)
            {
                camera.Transition(camera.defaultContext, time);
            }
            else if (type == CameraTransitionType.TransitionToPrevious)
            {
                camera.Transition(camera.PreviousContext, time);
            }
            else if (type == CameraTransitionType.TransitionToContext)
            {
                camera.Transition(context, time);
            }
            else if (type == CameraTransitionType.ApplyAdditive)
            {
                camera.AdditiveTransition(context, time);
            }
            else if (type == CameraTransitionType.RemoveAdditive)
            {
                camera.RemoveAdditive(time);
            }
            else if (type == CameraTransitionType.Reset)
            {
                // Reset takes no duration.
                camera.ContextReset();
            }
        }

        public void Copy()
        {
            // Swaps in the result of CameraContext.Copy, so later edits go to the returned object.
            context = context.Copy();
        }

        #endregion
    }
}
