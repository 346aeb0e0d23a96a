/*
 * Drives a camera that follows the runner on each physics step, with the offsets, field of view
 * and aim point all smoothed through damped values. FixedUpdate first advances every damping, then
 * finds the target transform if none is set, applies the field of view, and runs the routine for
 * the current CamMode; Free and Outtro leave the camera where it is. Intro orbits the camera
 * around the runner's camera focus, Running places it beside the runner's lane using the module's
 * grid, and QuickTimeEvent only turns it toward the aim point.
 */
using UnityEngine;
using Framework;

namespace GridBasedRunner
{
    public sealed class CameraFollow : MonoBehaviour
    {
        public CamModeEnum CamMode;

        public DampedFloat Fov;

        public UnityEngine.Transform Target;
        public DampedFloat PosOffsetX;
        public DampedFloat PosOffsetY;
        public DampedFloat PosOffsetZ;
      
        public DampedVector3 Aim;
        public Vector3 RunningModeAim;
       
        public float YOffset;
        public float ZOffset;
        public float AheadOffset;

        private bool IsFirstFrame;

        public float introAnimPercent;

        public Camera Cam;

        public enum CamModeEnum
        {
            QuickTimeEvent,
            Intro,
            Running, 
            Free,
            Outtro
        }

        #region initialization

        private void Awake()
        {
            Cam = GetComponent<Camera>();
        }

        private void Start()
        {
            IsFirstFrame = true;

            // Keeps the inspector's Z target so RunningMode can set it back as the Z target after
            // Intro has driven PosOffsetZ.
            ZOffset = PosOffsetZ.Target;

            PosOffsetX.ForceImediateValue(1);
            PosOffsetZ.ForceImediateValue(1);
        }

        #endregion

        #region main-code

        /// <summary>
        /// Runs every step but assigns only once: while Target is set it is kept, even if fly mode
        /// changes later.
        /// </summary>
        private void AquireTarget()
        {
            if (Target != null)
                return;

            if (Runner.Instance == null)
                return;

            if (Runner.Instance.IsFlyModeOn)
                Target = Runner.Instance.VisualTransform;
            else
                Target = Runner.Instance.transform;
        }

        void FixedUpdate()
        {
            ApplyDampings();

            AquireTarget();

            Cam.fieldOfView = Fov.Value;
            switch (CamMode)
            {
                case CamModeEnum.Intro:
                    IntroMode();
                    break;
                case CamModeEnum.Running:
                    RunningMode();
                    break;
                case CamModeEnum.Outtro:
                    OuttroMode();
                    break;
                case CamModeEnum.QuickTimeEvent:
                    QuickTimeEvent();
                    break;
            }
        }

        private void FollowTargetOverride()
        {
            transform.LookAt(Aim.Value);
        }

        private void IntroMode()
        {

            if (Runner.Instance.CurrentModule == null || Runner.Instance.CurrentModule.Pattern == null)
                return;

            Vector3 focus = Runner.Instance.CameraTarget;

            // At introAnimPercent 1 the offset is six units along the target's local +Z, at 0 six
            // units along -Z, and at 0.5 six units along +X.
            float orbitAngle = Mathf.Lerp(0, Mathf.PI, 1 - introAnimPercent);
            float sin = Mathf.Sin(orbitAngle);
            float cos = Mathf.Cos(orbitAngle);

            PosOffsetX.Value = sin * 6;
            PosOffsetZ.Value = cos * 6;

            // On the first Intro step the offsets snap to the orbit position with no damping, so
            // the camera does not sweep in from the starting offsets of 1; positioning waits for
            // the next step.
            if (IsFirstFrame)
            {
                PosOffsetX.ForceImediateValue(sin * 6);
                PosOffsetZ.ForceImediateValue(cos * 6);
                IsFirstFrame = false;
                return;
            }

            Aim.Target = focus + Vector3.up * 2;

            Vector3 storedPos = new Vector3(PosOffsetX.Value, PosOffsetY.Value, PosOffsetZ.Value);

            // Applies the target's rotation and scale to the offset and then removes the target's
            // position, so the rotated offset is placed around focus rather than around the
            // target.
            Vector3 targetPos = focus + Target.localToWorldMatrix.MultiplyPoint(storedPos) - Target.position;

            Debug3dDrawing.DrawSphere(Aim.Value, 1, 4, Color.red);

            transform.position = targetPos;
            transform.LookAt(Aim.Value);

            IsFirstFrame = false;
        }

        private void OuttroMode()
        {

        }

        private void ApplyDampings()
        {
            Aim.ApplyDamping();
            Fov.ApplyDamping();
            PosOffsetX.ApplyDamping();
            PosOffsetY.ApplyDamping();
            PosOffsetZ.ApplyDamping();
        }

        private void RunningMode() 
        {
            if (Runner.Instance == null)
                return;

            if (Runner.Instance.CurrentModule == null || Runner.Instance.CurrentModule.Pattern == null)
                return;

            PosOffsetZ.Target = ZOffset;
            Aim.Target = this.RunningModeAim;

            // Here Aim.Value is used as a direction from the camera, whereas Intro looks at it as
            // a world point.
            transform.LookAt(transform.position + Aim.Value);

            Vector3 focus = Runner.Instance.CameraTarget;

            float aheadOffset = Runner.Instance.SplineSamplePos + AheadOffset;

            // The look-ahead point selects the current module, or the next one once it passes
            // ModuleLength; when that next module is null the camera keeps its position this step.
            Module m = aheadOffset < Runner.Instance.CurrentModule.ModuleLength ? Runner.Instance.CurrentModule : Runner.Instance.CurrentModule.Next;

            if (m == null)
                return;

            PosOffsetY.Target = Runner.Instance.Coord.Y * Runner.Instance.CurrentModule.Pattern.GridSizeHeight + YOffset + Runner.Instance.HeightOffset;
            // Centers the lane: with Pattern.Width 4 and Coord.X 3 the X target is (3 - 2) times
            // GridSizeWidth, one column right of center.
            PosOffsetX.Target = (Runner.Instance.Coord.X - Runner.Instance.CurrentModule.Pattern.Width / 2) *
                                Runner.Instance.CurrentModule.Pattern.GridSizeWidth;

            Vector3 storedPos = new Vector3(PosOffsetX.Value, PosOffsetY.Value, PosOffsetZ.Value);

            Vector3 targetPos = focus + Target.localToWorldMatrix.MultiplyPoint(storedPos) - Target.position;

            Debug3dDrawing.DrawSphere(Aim.Value, 1, 4, Color.red);

            transform.position = targetPos;
        }

        private void QuickTimeEvent()
        {
            FollowTargetOverride();
        }

        #endregion
    }
}
