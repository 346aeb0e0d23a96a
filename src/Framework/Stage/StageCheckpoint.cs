/*
 * Marks a point on the timeline where clips end (before) and start (after). State goes from
 * Disabled to Started when Startup enables its outgoing clips. Run, called each frame by
 * Stage.Update, moves it to Playing, and it becomes Resolved once every outgoing clip is resolved.
 * Blocked decides when Update may start it. The Name and Persistant setters keep the origin named
 * "Start" and persistent. Clearing persistence clears the name and asks the stage to prune, which
 * can destroy this checkpoint.
 */
#region

using System;
using System.Collections.Generic;
using Framework.Core;
using UnityEngine;

#endregion

namespace Framework.Stage
{
    [AdvancedInspector]
    public class StageCheckpoint : ComponentMonoBehaviour
    {

        public const float SIZE = 10.0f;

        public enum CheckpointState
        {
            Disabled,
            Started,
            Playing,
            Resolved
        }

        #region Members

        [SerializeField]
        private bool persistant;

        /// <summary>
        /// Timeline coordinate; Stage keeps its list sorted by this value.
        /// </summary>
        public float position;

        public Stage scene;

        #endregion

        #region Inspector Fields

        [Inspect(InspectorLevel.Debug)]
        [Collection(0, false)]
        [NoPicker]
        public List<StageClip> before = new List<StageClip>();

        [Inspect(InspectorLevel.Debug)]
        [Collection(0, false)]
        [NoPicker]
        public List<StageClip> after = new List<StageClip>();

        [SerializeField]
        string name = string.Empty;

        #endregion

        /// <summary>
        /// Not serialized, so each session starts at Disabled, the enum's first value.
        /// </summary>
        [NonSerialized]
        private CheckpointState state;

        #region Inspector Field Properties

        [Inspect]
        public string Name
        {
            get { return name; }
            // The origin always keeps "Start". Any non-empty name makes the checkpoint persistent,
            // while an empty name leaves persistence as it is.
            set
            {
                if(scene.Origin == this)
                {
                    name = "Start";
                    return;
                }

                name = value;
                if (name != string.Empty)
                    Persistant = true;
            }
        }

        [Inspect,Descriptor(Description = "A persistant checkpoint is use for jump and will remain even if no clip is connected to it.")]
        public bool Persistant
        {
            get { return persistant; }
            // Setting false clears the name (which does not touch persistence again) and then
            // prunes. An unlinked checkpoint is destroyed by that pruning.
            set
            {
                if (scene.Origin == this)
                {
                    persistant = true;
                    return;
                }

                persistant = value;
                if (!persistant)
                {
                    Name = string.Empty;
                    scene.CleanEmptyCheckpoint();
                }
            }
        }

        /// <summary>
        /// Assigned by Stage.Play; stays -1 until the stage has been played.
        /// </summary>
        [NonSerialized]
        public int index = -1;

        #endregion

        [NonSerialized]
        public bool dragged;

        [Inspect]
        public CheckpointState State
        {
            get { return state; }
        }

        public bool Blocked
        {
            // An incoming clip still neither resolved nor disabled blocks. With no previous
            // checkpoint, as for the origin, it is always blocked. Otherwise the previous
            // checkpoint must be Playing or Resolved, so a checkpoint can start while its
            // predecessor is still playing.
            get
            {

                for (var i = 0; i < before.Count; i++)
                {
                    var clip = before[i];

                    if (clip.State != StageClip.ClipState.Resolved && clip.State != StageClip.ClipState.Disable)
                        return true;
                }


                var pCheckpoint = scene.PreviousCheckpoint(this);
                if(pCheckpoint == null)
                    return true;

                if (pCheckpoint != null &&
                    pCheckpoint.State != CheckpointState.Resolved &&
                    pCheckpoint.State != CheckpointState.Playing)
                        return true;

                return false;
            }
        }

        #region Methods

        /// <summary>
        /// Stops outgoing clips, whereas Stop below stops incoming ones.
        /// </summary>
        public void Disable()
        {
            for (var i = 0; i < after.Count; i++)
                after[i].Stop();

            state = CheckpointState.Disabled;
        }

        public void Enable()
        {
            for (var i = 0; i < after.Count; i++)
                after[i].Init();

            state = CheckpointState.Disabled;
        }

        public void Startup()
        {
            for (var i = 0; i < after.Count; i++)
            {
                var clip = after[i];
                // Clips already Started are left alone, since Enable would reset their delay
                // timer.
                if (!clip.Started)
                    clip.Enable();
            }
            state = CheckpointState.Started;
        }

        public void Stop()
        {
            for (var i = 0; i < before.Count; i++)
                before[i].Stop();

            state = CheckpointState.Disabled;
        }

        public void Run()
        {
            state = CheckpointState.Playing;

            // Resolution is checked after each clip's Run, so a clip that resolves this frame
            // counts. With no outgoing clips the checkpoint resolves on its first Run.
            var resolved = true;
            for (var i = 0; i < after.Count; i++)
            {
                var clip = after[i];
                if (!clip.Resolved)
                    clip.Run();

                if (!clip.Resolved)
                    resolved = false;
            }

            if (resolved)
                state = CheckpointState.Resolved;
        }

        public void Draw()
        {
            for (var i = 0; i < after.Count; i++)
            {
                var clip = after[i];
                if (!clip.Resolved)
                    clip.Draw();
            }
        }

        public override string ToString()
        {
            // Only persistent checkpoints show their name; others get a placeholder.
            return Persistant ? Name : "Unnamed Checkpoint";
        }

        #endregion
    }
}
