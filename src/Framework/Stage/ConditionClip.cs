/*
 * Wraps a LogicCondition as a clip whose Play result is the condition's result, negated when
 * inversed is set. StageClip.Run only moves past Playing once that result is true. With
 * waitForCondition off, Run resolves the clip after the first base pass whatever the condition
 * says, calling Post first so a configured jump still fires. The other lifecycle calls are
 * forwarded to the condition after the base bookkeeping, as in ActionClip.
 */
#region

using Framework.Core;
using Framework.Logic;
using UnityEngine;


#endregion

namespace Framework.Stage
{
    [AdvancedInspector]
    public class ConditionClip : StageClip
    {
        #region Inspector Fields

        [InspectAttribute]
        [DisplayAsParent]
        public LogicCondition condition;

        [InspectAttribute] 
        public bool inversed;

        /// <summary>
        /// Defaults to true, so a new clip blocks its track until the condition holds.
        /// </summary>
        [Inspect]
        public bool waitForCondition = true;

        #endregion
        #region LogicClip Implementation

        /// <summary>
        /// The base pass runs first, so the delay countdown and a first Play attempt happen before
        /// the forced resolve.
        /// </summary>
        public override void Run()
        {
            base.Run();

            //if the clip does not wait for the condition we set it to resolved
            if (!waitForCondition && state != ClipState.Resolved)
            {
                // Post may jump and set State to Disable, but the field is then written to
                // Resolved directly. That write skips the State setter, so no Repaint is raised
                // here.
                Post();
                state = ClipState.Resolved;
            }
        }

        public override void Draw()
        {
            condition.Draw();
        }

        public override void Init()
        {
            //propegate the init down
            base.Init();
            condition.Init();
        }

        public override void Enable()
        {
            //propegate the enable down
           base.Enable();
            condition.Enable();
        }


        protected override bool Play()
        {
            var result = condition.Play();
            // Example: the condition returns true and inversed is set, giving false, so the clip
            // stays in Playing and is asked again next frame.
            return inversed ? !result : result;
        }


        public override void Stop()
        {
            //propegate the stop down
            base.Stop();
            condition.Disable();
        }

        public override void Copy()
        {
            // Owner is pointed at this clip before the condition's own Copy runs.
            condition = (LogicCondition) condition.Instantiate();
            condition.Owner = this;

            condition.Copy();
        }

        public override string ToString()
        {
            // The condition is a Unity component, so a destroyed condition also yields the
            // placeholder.
            return condition ? condition.ToString() : "Condition Missing";
        }

        #endregion
    }
}
