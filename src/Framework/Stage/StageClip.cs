/*
 * Base for timeline clips that span from a start checkpoint to an end checkpoint on one track.
 * Init and Stop reset to Disable, and Enable starts the delay countdown. Run then moves the clip
 * through Started, Playing, Played, Post and Resolved each frame, asking the subclass's Play when
 * its content is done. Post can make the stage jump to a chosen checkpoint. Move re-anchors the
 * clip by reusing or creating checkpoints through the stage, then prunes those left unused.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Framework.Core;
using Framework.Logic;
using UnityEngine;

#endregion

namespace Framework.Stage
{
    [AdvancedInspector]
    public abstract class StageClip : ComponentMonoBehaviour, ILogicOwner
    {
        public enum ClipState
        {
            Disable,
            Started,
            Playing,
            Played,
            Post,
            Resolved
        }

        public enum ClipOutput
        {
            Nothing,
            JumpToCheckpoint,
            JumpToRandomCheckpoint
        }

        public const float DEFAULT_SIZE = 75;
        public const float SCALE_HEIGHT = 6f;

        #region Members

        public StageCheckpoint startCheckpoint;

        public StageCheckpoint endCheckpoint;

        public StageTrack track;

        public StageActor sceneActor;

        public Stage scene;

        #endregion

        #region Inspector Fields

        /// <summary>
        /// Not serialized, so each session starts at Disable, the enum's first value.
        /// </summary>
        [NonSerialized] protected ClipState state;

        [InspectAttribute]
        public ClipOutput output;

        /// <summary>
        /// Shown only when output is JumpToCheckpoint; the choices are limited to persistent
        /// checkpoints via ValidCheckpoint.
        /// </summary>
        [InspectAttribute("IsJump"), Restrict("ValidCheckpoint")]
        public StageCheckpoint jump;

        /// <summary>
        /// Seconds counted down in Started before Playing begins, since Run subtracts
        /// Time.deltaTime.
        /// </summary>
        [Inspect]
        public float delay;

        /// <summary>
        /// Minimum seconds from the start of Playing before the clip may post; 0 posts as soon as
        /// Play succeeds.
        /// </summary>
        [Inspect]
        public float length;

        #endregion

        /// <summary>
        /// Counts down the delay while Started, then counts up the time since Playing began.
        /// </summary>
        private float internalTimer;

        [NonSerialized] public bool temporary;

        #region Properties

        public LogicActor Actor
        {
            get { return sceneActor.actor; }
        }

        public LogicActor[] AvailableActors
        {
            get { return scene.Actors.Select(delegate(StageActor x) { return x.actor; }).ToArray(); }
        }

        public bool Started
        {
            get { return State == ClipState.Started; }
        }

        public bool Resolved
        {
            get { return State == ClipState.Resolved; }
        }

        #endregion

        #region Inspector Properties

        [ReadOnly, InspectAttribute]
        public ClipState State
        {
            get { return state; }
            // Repaints only on an actual change, so setting the same state repeatedly causes no
            // editor refresh.
            set
            {
                if (state != value)
                {
                    state = value;
                    scene.Repaint();
                }
            }
        }

        public bool IsJump()
        {
            return output == ClipOutput.JumpToCheckpoint;
        }

        public IList ValidCheckpoint()
        {
            var validCheckpoints = new List<object>();

            foreach (var checkpoint in scene.Checkpoints)
                if (checkpoint.Persistant)
                    validCheckpoints.Add(checkpoint);


            return validCheckpoints;
        }

        #endregion

        #region ####  GUI Properties ####

        [NonSerialized] public bool dragged;
        [NonSerialized] public bool resizedLeft;
        [NonSerialized] public bool resizedRight;
        [NonSerialized] public float position;
        [NonSerialized] public float scale;
        [NonSerialized] public float scaleMin;
        [NonSerialized] public float scaleMax;
        [NonSerialized] public StageActor originActor;
        [NonSerialized] public StageTrack originTrack;

        #endregion

        public float Size
        {
            get
            {
                // Falls back to DEFAULT_SIZE until both checkpoints exist.
                if (endCheckpoint == null || startCheckpoint == null)
                    return DEFAULT_SIZE;

                return endCheckpoint.position - startCheckpoint.position;
            }
        }

        #region LogicClip Implementation

        public virtual void Init()
        {
            State = ClipState.Disable;
            internalTimer = 0.0f;
        }

        public virtual void Enable()
        {
            State = ClipState.Started;
            internalTimer = delay;
        }

        public virtual void Stop()
        {
            State = ClipState.Disable;

            internalTimer = 0.0f;
        }

        public virtual void Run()
        {
            if (State == ClipState.Resolved)
                return;

            //delay
            if (State == ClipState.Started)
            {
                // Once the delay runs out, Playing begins and, on this same call, the block below
                // already adds a frame's time and tries Play.
                if (internalTimer <= 0.0f)
                {
                    State = ClipState.Playing;
                    internalTimer = 0.0f;
                }
                else
                    internalTimer -= Time.deltaTime;
            }

            if (State == ClipState.Playing || State == ClipState.Played)
            {
                internalTimer += Time.deltaTime;

                if (State == ClipState.Playing && Play())
                    State = ClipState.Played;

                if (State == ClipState.Played)
                {
                    // A negative length matches neither test, so the clip stays in Played.
                    // Example: with length 2, Play succeeding at timer 0.5 waits in Played until
                    // the timer reaches 2.
                    if (length == 0.0f || (length > 0.0f && internalTimer >= length))
                    {
                        // State is set to Post before Post runs, so a jump inside Post can
                        // overwrite it with Disable and skip the resolve step below.
                        State = ClipState.Post;
                        Post();
                    }
                }
            }

            if (State == ClipState.Post)
            {
                internalTimer += Time.deltaTime;
                // On entering Post the timer has already reached length, so without a jump the
                // clip resolves within the same call.
                if (internalTimer >= length)
                    State = ClipState.Resolved;
            }
        }

        protected abstract bool Play();

        protected void Post()
        {
            // A jump restarts the stage at jump and sets this clip to Disable instead of letting
            // it resolve.
            if (output == ClipOutput.JumpToCheckpoint && jump != null)
            {
                scene.JumpToCheckpoint(jump);
                State = ClipState.Disable;
            }
        }

        public abstract void Draw();

        public virtual void Copy()
        {
        }

        #endregion

        #region Methods

        public bool Move(float position)
        {
            // end starts from the current Size, but SnapClipPosition overwrites it, and the
            // snapped end is what gets validated.
            var end = position + Size;

            scene.SnapClipPosition(this, position, Size, out position, out end);
            if (!scene.ValidClipPosition(track, this, position, end))
                return false;

            // Keeps the clip's existing length when it has a positive one, otherwise uses
            // DEFAULT_SIZE. The new end is position + size, not the snapped end, though
            // CreateCheckpoint may merge it onto a nearby checkpoint.
            var size = DEFAULT_SIZE;
            if (startCheckpoint != null && endCheckpoint != null)
                size = endCheckpoint.position - startCheckpoint.position;
            if (size <= 0)
                size = DEFAULT_SIZE;

            // Unlinking from the old checkpoints comes before pruning, so they can be removed if
            // nothing else uses them.
            if (startCheckpoint != null)
                startCheckpoint.after.Remove(this);
            if (endCheckpoint != null)
                endCheckpoint.before.Remove(this);

            startCheckpoint = scene.CreateCheckpoint(position);
            startCheckpoint.after.Add(this);
            endCheckpoint = scene.CreateCheckpoint(position + size);
            endCheckpoint.before.Add(this);
            // Runs after relinking, so the new checkpoints are kept and only the abandoned ones
            // may be destroyed.
            scene.CleanEmptyCheckpoint();
            return true;
        }

        public override string ToString()
        {
            return GetType().Name;
        }

        #endregion
    }
}
