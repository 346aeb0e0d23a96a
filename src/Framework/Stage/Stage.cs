/*
 * Owns a timeline made of actors, each with tracks of clips, and a list of checkpoints kept sorted
 * by position, which clips start and end on. Play enables every actor and checkpoint and starts
 * the first checkpoint. Each frame, Update then walks the checkpoints in order, starting those no
 * longer Blocked and running started ones. Once every checkpoint is Disabled or Resolved it stops,
 * raises OnResolve and, if restart is set, plays again. The editing methods create and delete
 * actors, tracks, clips and checkpoints, re-sort checkpoints after changes and prune checkpoints
 * no clip uses. Snap is the distance within which positions merge onto an existing checkpoint.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Framework.Core;
using Framework.Logic;
using UnityEngine;
using System;

#endregion

namespace Framework.Stage
{


    public class Stage : MonoBehaviour
    {
        /// <summary>
        /// Base snap distance; Snap divides it by scale.
        /// </summary>
        private const float SNAP = 14.0f;

        [SerializeField] private bool autoPlay;
        [SerializeField] private bool restart;

        [ReadOnly, InspectAttribute(InspectorLevel.Advanced)]
        private SceneState state;

        [SerializeField] private string name = string.Empty;

        /// <summary>
        /// Set by JumpToCheckpoint, which clips call from Post while Update is running them. Update
        /// reads it to cut the current pass short and to block resolution, then clears it.
        /// </summary>
        private bool jumped;

        [HideInInspector, SerializeField] private List<StageActor> actors = new List<StageActor>();
        [HideInInspector, SerializeField] private List<StageCheckpoint> checkpoints = new List<StageCheckpoint>();

        /// <summary>
        /// Dividing SNAP by this gives Snap, so a larger scale tightens snapping: 2 gives Snap 7.
        /// </summary>
        public float scale = 1.0f;

        #region Properties

        public string Name
        {
            get { return name; }
        }

        public SceneState State
        {
            get { return state; }
        }

        [Inspect(InspectorLevel.Debug)]
        [NoPicker]
        [Collection(0, false)]
        public StageActor[] Actors
        {
            // Returns a copy, so changing the array leaves the actor list untouched.
            get { return actors.ToArray(); }
        }

        public int TrackCount
        {
            get
            {
                // Sums each actor's TrackCount, which is 1 for a closed actor and its tracks plus
                // 1 for an open one. Example: an open actor with 2 tracks and a closed one give 3
                // + 1 = 4.
                var result = 0;

                for (var i = 0; i < actors.Count; i++)
                    result += actors[i].TrackCount;

                return result;
            }
        }

        [Inspect(InspectorLevel.Debug)]
        [NoPicker]
        [Collection(0, false)]
        public StageCheckpoint[] Checkpoints
        {
            get { return checkpoints.ToArray(); }
        }

        public StageCheckpoint Origin
        {
            // The list is sorted ascending, so the origin is the lowest-position checkpoint; null
            // when there are none.
            get { return checkpoints.Count == 0 ? null : checkpoints[0]; }
        }

        public float Snap
        {
            // Example: scale 1 gives 14, scale 0.5 gives 28.
            get { return 1.0f/scale*SNAP; }
        }

        #endregion

        #region Events

        public event SenderEventHandler OnPlay;
        public event SenderEventHandler OnPause;
        public event SenderEventHandler OnStop;
        public event SenderEventHandler OnResolve;
        public event SenderEventHandler OnRestart;
        public event SenderEventHandler OnEditorUpdated;

        #endregion

        public void Repaint()
        {
            if (OnEditorUpdated != null) OnEditorUpdated(this);
        }

        /// <summary>
        /// Does nothing when already playing or when there is no checkpoint to start from.
        /// </summary>
        public void Play()
        {
            if (state == SceneState.Play)
                return;

            if (checkpoints.Count == 0)
                return;


            // Resuming from Pause skips re-enabling, so checkpoint and clip states carry on from
            // where they stopped.
            if (state != SceneState.Pause)
            {
                for (var i = 0; i < actors.Count; i++)
                    actors[i].Enable();
                for (var i = 0; i < checkpoints.Count; i++)
                {
                    checkpoints[i].Enable();
                    // index records each checkpoint's place in the sorted order at play time.
                    checkpoints[i].index = i;
                }
                // The origin has no previous checkpoint, so Blocked is always true for it and
                // Update would never start it; it must be started here.
                Origin.Startup();
            }
            state = SceneState.Play;
            if (OnPlay != null) OnPlay(this);



            Repaint();
        }

        /// <summary>
        /// Only changes state. Update returns early while paused, and Play resumes without
        /// resetting anything.
        /// </summary>
        public void Pause()
        {
            state = SceneState.Pause;
            if (OnPause != null) OnPause(this);
        }

        public void Stop()
        {
            state = SceneState.Stop;
            // Checkpoint Disable stops each checkpoint's outgoing clips and returns it to
            // Disabled.
            for (var i = 0; i < actors.Count; i++)
                actors[i].Disable();

            for (var i = 0; i < checkpoints.Count; i++)
                checkpoints[i].Disable();

            if (OnStop != null) OnStop(this);

            Repaint();
        }

        #region MonoBehaviour Implementation

        private void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position, "Stage Icon.png", true);
        }

        void Start()
        {
            if (autoPlay) Play();
        }

        /// <summary>
        /// Does nothing unless playing, so a paused or stopped stage holds all states still.
        /// </summary>
        void Update()
        {
            if (state != SceneState.Play)
                return;

            for (var i = 0; i < checkpoints.Count; i++)
            {
                var checkpoint = checkpoints[i];

                //if we're resolved we continue
                if (checkpoint.State == StageCheckpoint.CheckpointState.Resolved)
                    continue;

                //if we're not blocked and have never started we start
                if (!checkpoint.Blocked && checkpoint.State == StageCheckpoint.CheckpointState.Disabled)
                    checkpoint.Startup();

                //if we're started or currently playing we update
                if (checkpoint.State == StageCheckpoint.CheckpointState.Playing ||
                    checkpoint.State == StageCheckpoint.CheckpointState.Started)
                    checkpoint.Run();

                // A jump has just stopped all checkpoints and started its target; the rest of the
                // list is left until the next frame.
                if (jumped)
                    break;
            }

            //is there a remaining non-finished, non-disabled checkpoint?
            var resolved = true;
            for (var i = 0; i < checkpoints.Count; i++)
            {
                var checkpoint = checkpoints[i];

                if (checkpoint.State != StageCheckpoint.CheckpointState.Disabled &&
                    checkpoint.State != StageCheckpoint.CheckpointState.Resolved)
                    resolved = false;
            }

            if (jumped)
            {
                // A jump frame never resolves the stage, because the target has only just started.
                resolved = false;
                jumped = false;
            }

            if (resolved)
            {
                // Stop sets state to Stop, which is then overwritten with Resolved so observers of
                // OnResolve see the final state.
                Stop();
                state = SceneState.Resolved;
                if (OnResolve != null) OnResolve(this);

                if (restart)
                {
                    if (OnRestart != null) OnRestart(this);
                    // state is Resolved rather than Play or Pause, so Play re-enables every actor
                    // and checkpoint and starts the origin again.
                    Play();
                }
            }
        }

        void OnGUI()
        {
            // Runtime drawing happens only for auto-playing stages; only Playing checkpoints draw,
            // and they skip clips that are already resolved.
            if (!autoPlay)
                return;

            for (var i = 0; i < checkpoints.Count; i++)
            {
                var checkpoint = checkpoints[i];

                if (checkpoint.State != StageCheckpoint.CheckpointState.Playing)
                    continue;

                checkpoint.Draw();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Does nothing for a checkpoint that is not in this stage.
        /// </summary>
        public void JumpToCheckpoint(StageCheckpoint checkpoint)
        {
            if (!checkpoints.Contains(checkpoint))
                return;



            // Stop ends each checkpoint's incoming clips and sets it Disabled. Every clip placed
            // through Move is in its end checkpoint's before list, so those clips are all stopped.
            for (var i = 0; i < checkpoints.Count; i++)
                checkpoints[i].Stop();

            jumped = true;
            // The target starts directly, bypassing Blocked, so it runs even if earlier
            // checkpoints never finished.
            checkpoint.Startup();
        }

        /// <summary>
        /// Returns the first checkpoint strictly closer than Snap, which is the lowest one because
        /// the list is sorted. Example: with Snap 14 and checkpoints at 0 and 75, position 80 gives
        /// 75 and position 40 gives null.
        /// </summary>
        public StageCheckpoint FindCheckpoint(float position)
        {
            for (var i = 0; i < checkpoints.Count; i++)
            {
                var checkpoint = checkpoints[i];
                if (Mathf.Abs(checkpoint.position - position) < Snap)
                    return checkpoint;
            }

            return null;
        }

        /// <summary>
        /// Reuses a nearby checkpoint, so clip ends that land within Snap of each other share one
        /// checkpoint.
        /// </summary>
        public StageCheckpoint CreateCheckpoint(float position)
        {
            var checkpoint = FindCheckpoint(position);
            if (checkpoint != null)
                return checkpoint;

            checkpoint = gameObject.AddComponent<StageCheckpoint>();
            checkpoint.position = position;
            checkpoint.scene = this;
            checkpoint.Owner = this;
            checkpoints.Add(checkpoint);
            // The new checkpoint is appended, then the list is re-sorted to keep position order.
            OrderCheckpoint();
            return checkpoint;
        }

        /// <summary>
        /// The checkpoint must be in the list; the first checkpoint has no predecessor and gives
        /// null.
        /// </summary>
        public StageCheckpoint PreviousCheckpoint(StageCheckpoint checkpoint)
        {
            var index = checkpoints.IndexOf(checkpoint);
            return index == 0 ? null : checkpoints[index - 1];
        }

        /// <summary>
        /// The checkpoint must be in the list; the last checkpoint gives null.
        /// </summary>
        public StageCheckpoint NextCheckpoint(StageCheckpoint checkpoint)
        {
            var index = checkpoints.IndexOf(checkpoint);
            return index == checkpoints.Count - 1 ? null : checkpoints[index + 1];
        }

        /// <summary>
        /// Walks backwards from the clip's own start checkpoint. A clip on the same track that ends
        /// exactly where this one starts is therefore found first; otherwise the walk continues at
        /// earlier checkpoints.
        /// </summary>
        public StageClip PreviousClip(StageClip clip)
        {
            var checkpoint = clip.startCheckpoint;
            while (checkpoint != null)
            {
                for (var j = 0; j < checkpoint.before.Count; j++)
                {
                    var t = checkpoint.before[j];

                    if (t.track == clip.track)
                        return t;
                }

                checkpoint = PreviousCheckpoint(checkpoint);
            }

            return null;
        }

        /// <summary>
        /// Mirrors PreviousClip: walks forward from the end checkpoint, looking at clips that start
        /// at each checkpoint on the same track.
        /// </summary>
        public StageClip NextClip(StageClip clip)
        {
            var checkpoint = clip.endCheckpoint;
            while (checkpoint != null)
            {
                for (var j = 0; j < checkpoint.after.Count; j++)
                {
                    var t = checkpoint.after[j];

                    if (t.track == clip.track)
                        return t;
                }

                checkpoint = NextCheckpoint(checkpoint);
            }

            return null;
        }

        public void CleanEmptyCheckpoint()
        {
            // Iterates backwards because checkpoints are removed during the loop; the origin and
            // persistent checkpoints are never pruned.
            for (var i = checkpoints.Count - 1; i >= 0; i--)
            {
                var checkpoint = checkpoints[i];
                if (checkpoint == Origin || checkpoint.Persistant)
                    continue;

                //check if the checkpoint is still valid on its own after clip removal
                for (var j = checkpoint.before.Count - 1; j >= 0; j--)
                {
                    // Drops entries for clips that were destroyed or that no longer end here, such
                    // as clips moved to another checkpoint.
                    if(checkpoint.before[j] == null || !checkpoint.before[j] || checkpoint.before[j].endCheckpoint != checkpoint)
                        checkpoint.before.RemoveAt(j);
                }

                for (var j = checkpoint.after.Count - 1; j >= 0; j--)
                {
                    if (checkpoint.after[j] == null || !checkpoint.after[j] || checkpoint.after[j].startCheckpoint != checkpoint)
                        checkpoint.after.RemoveAt(j);
                }

                // A checkpoint left with no clip ending or starting on it is removed and its
                // component destroyed.
                if (checkpoint.before.Count == 0 && checkpoint.after.Count == 0)
                {
                    checkpoints.Remove(checkpoint);
                    DestroyImmediate(checkpoint);
                }
            }

            OrderCheckpoint();
        }

        public void OrderCheckpoint()
        {
            checkpoints.Sort(CompareCheckpoint);
        }

        private int CompareCheckpoint(StageCheckpoint x, StageCheckpoint y)
        {
            // Ascending by position. List.Sort is not stable, so checkpoints at equal positions
            // may swap order.
            if (x.position > y.position)
                return 1;
            if (x.position < y.position)
                return -1;

            return 0;
        }

        /// <summary>
        /// Each new actor gets one track straight away, so an actor never starts with no track.
        /// </summary>
        public StageActor CreateActor()
        {
            var actor = gameObject.AddComponent<StageActor>();
            actor.scene = this;
            actor.Owner = this;
            CreateTrack(actor);

            actors.Add(actor);
            Repaint();
            return actor;
        }

        public void DeleteActor(StageActor actor)
        {
            // Refuses actors from another stage and the last remaining actor, so a stage always
            // keeps at least one.
            if (actor.scene != this || actors.Count == 1)
                return;

            // Goes backwards over the track list, since DeleteTrack removes from it; DeleteTrack's
            // own guard still applies to each call.
            for (var i = actor.tracks.Count - 1; i >= 0; i--)
                DeleteTrack(actor.tracks[i]);

            actors.Remove(actor);
            DestroyImmediate(actor);
            Repaint();
        }

        public StageTrack CreateTrack(StageActor actor)
        {
            var track = gameObject.AddComponent<StageTrack>();
            track.actor = actor;
            track.scene = this;
            track.Owner = actor;
            actor.tracks.Add(track);
            // Opening the actor makes the new track count toward TrackCount and thus show in the
            // layout.
            actor.open = true;


            Repaint();
            return track;
        }

        public void DeleteTrack(StageTrack track)
        {
            // TrackCount is 1 for a closed actor, so nothing is deleted from a closed actor. For
            // an open actor with one track it is 1 + 1 = 2, so the last track is kept.
            if (track.actor.TrackCount <= 2)
                return;

            if (track.scene != this)
                return;

            for (var i = track.clips.Count - 1; i >= 0; i--)
                DeleteClip(track.clips[i]);

            track.actor.tracks.Remove(track);
            DestroyImmediate(track);

            Repaint();
        }

        /// <summary>
        /// Duplicates a clip onto the same track, sharing its start and end checkpoints. Returns
        /// null for a null clip, a missing action or condition, or a clip of another subtype.
        /// </summary>
        public StageClip InstanciateClip(StageClip clip)
        {
            if (clip == null)
                return null;

            StageClip instance = null;

            if (clip is ActionClip)
            {
                var act = clip as ActionClip;

                if (act.action == null)
                    return null;

                instance = gameObject.AddComponent<ActionClip>();
                instance.Owner = clip.track;
                ((ActionClip) instance).action = act.action.Instantiate(instance) as LogicAction;
            }

            if (clip is ConditionClip)
            {
                var act = clip as ConditionClip;

                if (act.condition == null)
                    return null;

                instance = gameObject.AddComponent<ConditionClip>();
                instance.Owner = clip.track;
                ((ConditionClip) instance).condition = act.condition.Instantiate(instance) as LogicCondition;
            }

            if (instance == null)
                return null;

            instance.endCheckpoint = clip.endCheckpoint;
            instance.startCheckpoint = clip.startCheckpoint;
            instance.track = clip.track;
            instance.sceneActor = clip.sceneActor;
            instance.scene = clip.scene;
            // The copy is added to the track's clip list only, not to its checkpoints' before or
            // after lists.
            clip.track.clips.Add(instance);
            return instance;
        }

        /// <summary>
        /// T only has to be a LogicBlock. Types that are neither a LogicAction nor a LogicCondition
        /// still yield null.
        /// </summary>
        public StageClip CreateClip<T>(StageTrack track, float position) where T : LogicBlock
        {
            return CreateClip(typeof (T), track, position);
        }

        public StageClip CreateClip(Type type, StageTrack track, float position)
        {
            return CreateClip(type, track, position, false);
        }

        public StageClip CreateClip(Type type, StageTrack track, float position, bool ignorePosition)
        {
            if (type == null)
                return null;

            // Negative positions clamp to 0. Example: -10 becomes 0, and the span checked is 0 to
            // 75 (DEFAULT_SIZE).
            if (position < 0.0f)
                position = 0.0f;

            if (!ignorePosition && !ValidClipPosition(track, null, position, position + StageClip.DEFAULT_SIZE))
                return null;

            StageClip result = null;

            if (typeof (LogicAction).IsAssignableFrom(type))
            {
                // Both the logic component and its wrapping clip live on the stage's GameObject,
                // linked through the field and Owner.
                var action = (LogicAction) gameObject.AddComponent(type);
                var clip = gameObject.AddComponent<ActionClip>();
                clip.action = action;
                action.Owner = clip;
                result = clip;
            }
            else if (typeof (LogicCondition).IsAssignableFrom(type))
            {
                var condition = (LogicCondition) gameObject.AddComponent(type);
                var clip = gameObject.AddComponent<ConditionClip>();
                clip.condition = condition;
                condition.Owner = clip;
                result = clip;
            }

            if (result == null)
                return null;


            // These must be set before Move, which reads scene and track to snap and validate.
            result.scene = this;
            result.Owner = track;
            result.sceneActor = track.actor;
            result.track = track;

            // The clip has no checkpoints yet, so Move uses DEFAULT_SIZE and creates or reuses the
            // start and end checkpoints. Its bool result is not checked here.
            result.Move(position);

            track.clips.Add(result);

            OrderCheckpoint();
            Repaint();
            return result;
        }

        public void DeleteClip(StageClip clip)
        {
            // Ignores clips from another stage or whose actor is not in this stage.
            if (clip.scene != this || !actors.Contains(clip.sceneActor))
                return;

            clip.track.clips.Remove(clip);
            clip.startCheckpoint.after.Remove(clip);
            clip.endCheckpoint.before.Remove(clip);
            clip.Erase();

            // Pruning runs after unlinking, so checkpoints that only served this clip are
            // destroyed.
            CleanEmptyCheckpoint();
            Repaint();
        }

        /// <summary>
        /// Repairs the serialized data. It names an unnamed stage and drops destroyed checkpoints,
        /// actors and tracks. It ensures there is an origin, each actor has a track, and the stage
        /// has an actor.
        /// </summary>
        public void CheckIntegrity()
        {
            if (name == string.Empty)
                name = "Unnamed Scene";

            for (var i = checkpoints.Count - 1; i >= 0; i--)
            {
                var checkpoint = checkpoints[i];
                if (checkpoint == null)
                    checkpoints.RemoveAt(i);
            }

            if (checkpoints.Count == 0)
            {
                // With an empty list the new checkpoint lands at index 0 and becomes the origin.
                // The Name and Persistant setters then force "Start" and persistence for it
                // anyway.
                CreateCheckpoint(0);
                checkpoints[0].Name = "Start";
                checkpoints[0].Persistant = true;
            }


            for (var i = actors.Count - 1; i >= 0; i--)
            {
                if (actors[i] == null)
                    actors.RemoveAt(i);
                else
                {
                    for (var j = actors[i].tracks.Count - 1; j >= 0; j--)
                    {
                        if (actors[i].tracks[j] == null)
                            actors[i].tracks.RemoveAt(j);
                    }

                    if (actors[i].tracks.Count == 0)
                        CreateTrack(actors[i]);
                }
            }
            if (actors.Count == 0)
                CreateActor();

            OrderCheckpoint();
        }

        /// <summary>
        /// The origin never moves. The last checkpoint must stay more than Snap beyond its
        /// predecessor, and a middle one at least Snap from both neighbours. Example: with Snap 14,
        /// neighbours at 0 and 100, position 14 is valid and 10 is not.
        /// </summary>
        public bool ValidCheckpointPosition(StageCheckpoint checkpoint, float position)
        {
            if (!checkpoints.Contains(checkpoint))
                return false;

            var index = checkpoints.IndexOf(checkpoint);
            if (index == 0)
                return false;

            var prevCheckpoint = checkpoints[index - 1];
            if (index == checkpoints.Count - 1)
                return Mathf.Abs(position - prevCheckpoint.position) > Snap;

            var nextCheckpoint = checkpoints[index + 1];
            if (Mathf.Abs(prevCheckpoint.position - position) < Snap ||
                Mathf.Abs(nextCheckpoint.position - position) < Snap)
                return false;

            return true;
        }

        /// <summary>
        /// Checks the span against every other clip on the track, skipping the one being moved. All
        /// comparisons with other clips' ends are strict, so spans that touch are allowed.
        /// </summary>
        public bool ValidClipPosition(StageTrack track, StageClip moving, float position, float end)
        {
            //test for validity
            if (position < 0.0f)
                return false;

            for (var i = 0; i < track.clips.Count; i++)
            {
                var c = track.clips[i];
                if (c == moving)
                    continue;
                // Example: with an existing clip at 0 to 75, the span 50 to 125 fails here because
                // 75 lies strictly inside it, while 75 to 150 passes every test.
                if (c.startCheckpoint.position > position && c.startCheckpoint.position < end)
                    return false;
                if (c.endCheckpoint.position > position && c.endCheckpoint.position < end)
                    return false;

                // Rejects a span that strictly encloses another clip.
                if (position < c.startCheckpoint.position && end > c.endCheckpoint.position)
                    return false;
                // Catches a span that lies within another clip, or covers it exactly.
                if (position >= c.startCheckpoint.position && end <= c.endCheckpoint.position)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Shifts this checkpoint and every later one by the same amount, so later clips keep their
        /// lengths; the origin is never moved. Nothing is validated or re-sorted here.
        /// </summary>
        public void MoveCheckpoint(StageCheckpoint checkpoint, float move)
        {
            var index = checkpoints.IndexOf(checkpoint);
            if (index == 0)
                return;

            for (var i = index; i < checkpoints.Count; i++)
                checkpoints[i].position += move;
        }

        /// <summary>
        /// Snaps each end on its own to any checkpoint closer than Snap; when several match, the
        /// last one in list order wins. Example: with Snap 14 and checkpoints at 0, 75 and 150,
        /// position 70 with length 75 snaps to 75 and 150.
        /// </summary>
        public void SnapClipPosition(StageClip clip, float position, float length, out float snappedPosition, out float snappedEnd)
        {
            var end = position + length;

            snappedPosition = position;
            snappedEnd = end;
            for (var i = 0; i < checkpoints.Count; i++)
            {
                if (Mathf.Abs(position - checkpoints[i].position) < Snap)
                    snappedPosition = checkpoints[i].position;
                if (Mathf.Abs(end - checkpoints[i].position) < Snap)
                    snappedEnd = checkpoints[i].position;
            }
        }

        #endregion
    }
}
