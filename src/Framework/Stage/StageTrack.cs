/*
 * One row of clips for a StageActor; hovered holds transient editor state and is not serialized.
 */
#region

using System;
using System.Collections.Generic;
using Framework.Core;

#endregion

namespace Framework.Stage
{

    [AdvancedInspector]
    public class StageTrack : ComponentMonoBehaviour
    {

        #region Inspector

        [Inspect(InspectorLevel.Debug)]
        public List<StageClip> clips = new List<StageClip>();


        #endregion

        public Stage scene;
        public StageActor actor;

        [NonSerialized]
        public bool hovered;
    }
}
