/*
 * Wraps a LogicAction as a timeline clip. The base StageClip handles Init, Enable and Stop first,
 * and each call is then passed on to the action. The base Run loop calls Play, whose result comes
 * straight from the action. Copy swaps in the object returned by the action's Instantiate and
 * gives it this clip as owner.
 */
#region

using System;
using Framework.Core;
using Framework.Logic;
using UnityEngine;


#endregion

namespace Framework.Stage
{
    [AdvancedInspector]
    public class ActionClip : StageClip
    {

        #region Inspector Fields

        [InspectAttribute]
        [DisplayAsParent]
        public LogicAction action;

        #endregion

        #region LogicClip Implementation

        public override void Init()
        {
            base.Init();
            action.Init();
        }

        public override void Enable()
        {
            base.Enable();
            action.Enable();
        }

        /// <summary>
        /// A true result lets StageClip.Run move the clip from Playing to Played; false keeps it in
        /// Playing, so Play is called again next frame.
        /// </summary>
        protected override bool Play()
        {
            return action.Play();
        }

        public override void Draw()
        {
            action.Draw();
        }


        public override void Stop()
        {
            base.Stop();
            action.Disable();
        }

        public override void Copy()
        {
            action = (LogicAction) action.Instantiate();
            // Owner is set before the action's own Copy runs, so that Copy already sees this clip
            // as its owner.
            action.Owner = this;

            action.Copy();
        }

        public override string ToString()
        {
            // The action is a Unity component, so this test also fails when the action was
            // destroyed, giving the placeholder text.
            return action ? action.ToString() : "Action Missing";
        }

        #endregion
    }
}
