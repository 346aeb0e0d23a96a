/*
 * Links a LogicActor to the stage and holds that actor's tracks. Enable and Disable reach the
 * LogicActor only when one is assigned. TrackCount counts layout rows: one row when collapsed, and
 * a header plus each track when open.
 */
#region

using System.Collections.Generic;
using Framework.Core;
using Framework.Logic;
using UnityEngine;

#endregion

namespace Framework.Stage
{
    [AdvancedInspector]
    public class StageActor : ComponentMonoBehaviour
    {
        public const float HEIGHT = 18.0f;
        public const float LENGTH = 128.0f;

        #region Inspector

        public Stage scene;

        [CreateDerived, Inspect]
        public LogicActor actor;

        [Inspect(InspectorLevel.Debug)]
        [Collection(0, false)]
        [NoPicker]
        public List<StageTrack> tracks = new List<StageTrack>();

        #endregion

        public bool open = true;

        /// <summary>
        /// Example: open with 2 tracks gives 3, and closed gives 1 whatever the track count.
        /// </summary>
        public int TrackCount
        {
            get { return open ? tracks.Count + 1 : 1; }
        }

        public void Enable()
        {
            if (actor != null)
                actor.Enable();
        }

        public void Disable()
        {
            if (actor != null)
                actor.Disable();
        }

        #region LogicAware Impl.

        /// <summary>
        /// Unlike Enable and Disable there is no null check, so actor must be assigned before this
        /// is used.
        /// </summary>
        public GameObject Instance
        {
            get { return actor.Instance; }
            set { actor.Instance = value; }
        }

        #endregion

        public override string ToString()
        {
            return string.IsNullOrEmpty(name) ? string.Empty : name;
        }
    }
}
