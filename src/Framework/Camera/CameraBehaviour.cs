/*
 * Drives a camera's field of view, position and rotation each frame from CameraContext objects,
 * starting from the pose the camera holds now. One current context produces the base pose.
 * Switching contexts blends from the previous context's live output, or from a frozen snapshot,
 * with an eased weight over the transition time. An optional additive context is layered on top
 * with its own fade in and fade out. Its last contribution is removed before the base contexts run
 * and added again afterwards, so they never see the layer. Poses containing NaN are dropped rather
 * than applied.
 */
using Framework.Core;
using System;
using System.Collections;
using UnityEngine;

namespace Framework.Camera
{
    /// <summary>
    /// Running in edit mode lets Awake and Update position the camera outside play mode.
    /// </summary>
    [ExecuteInEditMode]
    [AdvancedInspector]
    public sealed class CameraBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Selects which of Update, LateUpdate or FixedUpdate calls UpdateContext.
        /// </summary>
        [Descriptor(Name = "Update Type", Description = "Define when the camera is updated.")]
        [Inspect]
        public UpdateType updateType = UpdateType.LateUpdate;

        /// <summary>
        /// Installed as the current context in Awake.
        /// </summary>
        [Inspect]
        public CameraContext defaultContext = new CameraContext();


        [Inspect(InspectorLevel.Advanced)]
        public CameraContext PreviousContext { get { return previousContext; } }
        [Inspect(InspectorLevel.Advanced)]
        public CameraContext CurrentContext { get { return currentContext; } }
        [Inspect(InspectorLevel.Advanced)]
        public CameraContext AdditiveContext { get { return additiveContext; } }
        [Inspect(InspectorLevel.Advanced)]
        public bool IsInTransition { get { return transitionTime != 0.0f; } }
        [Inspect(InspectorLevel.Advanced)]
        public bool IsInAdditiveTransition { get { return additiveTransitionTime != 0.0f; } }
        public UnityEngine.Camera Camera { get { return camera; } }

        private CameraContext previousContext = null;
        private CameraContext currentContext = null;
        private CameraContext additiveContext = null;

        private float transitionTime = 0.0f;
        private float time = 0.0f;

        /// <summary>
        /// TransitionToPrevious does not set this, so it reuses whatever the last Transition call
        /// chose.
        /// </summary>
        private bool activeTransition = true;
        private CameraTransform previousTransform;

        private float additiveTransitionTime = 0.0f;
        private float additiveTime = 0.0f;
        /// <summary>
        /// Weight from 0 to 1 at which previousAdditive was last added, reused to strip it at the
        /// start of the next update.
        /// </summary>
        private float additiveDelta = 0.0f;
        /// <summary>
        /// Last output of the additive context, kept so the next update can subtract exactly what
        /// was added.
        /// </summary>
        private CameraTransform previousAdditive = new CameraTransform(0.0f, Vector3.zero, Quaternion.identity);

        private UnityEngine.Camera camera;

        /// <summary>
        /// Re-initialises the current context and snaps to its JumpCut result from the present
        /// pose, with no blend.
        /// </summary>
        public void ContextReset()
        {
            CameraTransform cameraTransform = new CameraTransform(camera.fieldOfView, gameObject.transform.position, gameObject.transform.rotation);
            currentContext.Init();
            UpdateCamera(currentContext.JumpCut(cameraTransform));
        }

        public void Transition(CameraContext context, float transitionTime)
        {
            Transition(context, transitionTime, true);
        }

        public void Transition(CameraContext context, float transitionTime, bool activeTransition)
        {
            // Passing the context already current is ignored, so a running blend is not restarted.
            if (context == currentContext) return;
            previousContext = currentContext;
            currentContext = context;
            currentContext.Init();

            this.activeTransition = activeTransition;
            this.transitionTime = transitionTime;
            time = 0.0f;

            previousTransform = new CameraTransform(camera.fieldOfView, gameObject.transform.position, gameObject.transform.rotation);
            // A zero time snaps at once and leaves IsInTransition false.
            if (transitionTime == 0.0f)
            {
                UpdateCamera(currentContext.JumpCut(previousTransform));
            }
        }

        /// <summary>
        /// Swaps the previous and current contexts, so two calls in a row switch back and forth.
        /// </summary>
        public void TransitionToPrevious(float transitionTime)
        {
            CameraContext temp = previousContext;

            previousContext = currentContext;
            currentContext = temp;
            currentContext.Init();

            this.transitionTime = transitionTime;
            time = 0.0f;

            // A blend that is not active starts from the pose the camera holds now.
            previousTransform = new CameraTransform(camera.fieldOfView, gameObject.transform.position, gameObject.transform.rotation);
            if (transitionTime == 0.0f)
            {
                CameraTransform cameraTransform = new CameraTransform(camera.fieldOfView, gameObject.transform.position, gameObject.transform.rotation);
                UpdateCamera(currentContext.JumpCut(cameraTransform));
            }
        }

        /// <summary>
        /// Replaces any existing layer outright, without fading it out; a time of 0 applies the new
        /// layer at full weight on the next update.
        /// </summary>
        public void AdditiveTransition(CameraContext context, float transitionTime)
        {
            additiveContext = context;
            additiveContext.Init();
            additiveTransitionTime = transitionTime;
            additiveTime = 0.0f;
        }

        /// <summary>
        /// The removal timer starts at this call, so the fade out begins `time` seconds after the
        /// fade in starts, not after it ends.
        /// </summary>
        public void AdditiveTransitionAndRemove(CameraContext context, float transitionIn, float time, float transitionOut)
        {
            AdditiveTransition(context, transitionIn);

            StartCoroutine(DelayRemovedAdditive(time, transitionOut));
        }

        /// <summary>
        /// Fires regardless of later calls, so it fades out whichever additive context is active
        /// when the wait ends.
        /// </summary>
        private IEnumerator DelayRemovedAdditive(float time, float transitionOut)
        {
            yield return new WaitForSeconds(time);
            RemoveAdditive(transitionOut);
        }

        public void RemoveAdditive(float transitionTime)
        {
            // A negative additiveTransitionTime marks a fade-out. additiveTime then counts down
            // from zero toward it. For example, RemoveAdditive(2) sets -2, and after 0.5 s the
            // time is -0.5, giving 1 - 0.25 = 0.75 before easing. A time of 0 still marks a fade-out
            // (-0 would read as no fade), so the layer goes at the next update.
            additiveTransitionTime = -Mathf.Max(transitionTime, Mathf.Epsilon);
            additiveTime = 0.0f;
        }

        /// <summary>
        /// Needs a Camera on the same GameObject; every other method reads that field. The first
        /// pose is a JumpCut from the current placement.
        /// </summary>
        private void Awake()
        {
            camera = GetComponent<UnityEngine.Camera>();
            currentContext = defaultContext;
            currentContext.Init();
            CameraTransform transform = new CameraTransform(camera.fieldOfView, gameObject.transform.position, gameObject.transform.rotation);
            UpdateCamera(currentContext.JumpCut(transform));
        }

        private void Update()
        {
            // Unity does not run FixedUpdate outside play mode, so a FixedUpdate camera is driven
            // from Update there instead.
            if (updateType == UpdateType.Update || (!Application.isPlaying && updateType == UpdateType.FixedUpdate))
            {
                UpdateContext(Time.deltaTime);
            }
        }

        private void LateUpdate()
        {
            if (updateType == UpdateType.LateUpdate)
            {
                UpdateContext(Time.deltaTime);
            }
        }

        private void FixedUpdate()
        {
            if (updateType == UpdateType.FixedUpdate)
            {
                UpdateContext(Time.fixedDeltaTime);
            }
        }

        private void UpdateContext(float deltaTime)
        {
            CameraTransform cameraTransform = new CameraTransform(camera.fieldOfView, gameObject.transform.position, gameObject.transform.rotation);

            if (additiveContext != null)
            {
                // Strips last frame's layer with last frame's weight, so the base contexts start
                // from the pose without it.
                cameraTransform = CameraTransform.Remove(cameraTransform, previousAdditive, additiveDelta);
            }

            if (transitionTime != 0f)
            {
                time += Time.deltaTime;
                // When the blend ends, transitionTime returns to 0 and only the current context is
                // used. previousContext is kept for TransitionToPrevious.
                if (time >= transitionTime)
                {
                    transitionTime = 0f;
                    cameraTransform = currentContext.Update(cameraTransform, deltaTime);
                }
                else
                {
                    // For example, a 2 s blend at time 0.5 gives 0.25 before easing. The eased
                    // weight then moves from the previous pose at 0 to the current one at 1.
                    float delta = Mathf.Clamp01(time / transitionTime);
                    delta = TweenFunctions.easeInOutSine(0.0f, 1.0f, delta);

                    if (activeTransition)
                    {
                        // Both contexts are updated from the same input pose, so the outgoing one
                        // keeps moving while it fades.
                        cameraTransform = CameraTransform.Merge(previousContext.Update(cameraTransform, deltaTime), currentContext.Update(cameraTransform, deltaTime), delta);
                    }
                    else
                    {
                        // Blends from the snapshot taken when the transition began, which stays
                        // fixed for the whole blend.
                        cameraTransform = CameraTransform.Merge(previousTransform, currentContext.Update(cameraTransform, deltaTime), delta);
                    }
                }
            }
            else
            {
                cameraTransform = currentContext.Update(cameraTransform, deltaTime);
            }

            if (additiveContext != null)
            {
                cameraTransform = AddLayer(cameraTransform);
            }

            UpdateCamera(cameraTransform);
        }

        private CameraTransform AddLayer(CameraTransform transform)
        {
            if (additiveContext != null)
            {
                // A positive time means fading in, a negative time means fading out, and 0 means
                // fully applied.
                if (additiveTransitionTime != 0)
                {
                    if (additiveTransitionTime > 0)
                    {
                        additiveTime += Time.deltaTime;

                        if (additiveTime >= additiveTransitionTime)
                        {
                            additiveTransitionTime = 0;
                            additiveDelta = 1.0f;
                        }
                        else
                        {
                            // For example, a 2 s fade in at additiveTime 0.5 gives 0.25 before
                            // easing.
                            additiveDelta = additiveTime / additiveTransitionTime;
                            additiveDelta = TweenFunctions.easeInOutSine(0.0f, 1.0f, additiveDelta);
                        }
                    }
                    else
                    {
                        additiveTime -= Time.deltaTime;

                        // At the end of the fade out the layer is dropped. It was already stripped
                        // this frame and is not added again, and the next update skips the strip
                        // because the context is null.
                        if (additiveTime <= additiveTransitionTime)
                        {
                            additiveTransitionTime = 0;
                            additiveContext = null;
                        }
                        else
                        {
                            additiveDelta = 1.0f - (additiveTime / additiveTransitionTime);
                            additiveDelta = TweenFunctions.easeInOutSine(0.0f, 1.0f, additiveDelta);
                        }
                    }
                }
                else
                {
                    additiveDelta = 1.0f;
                }

                if (additiveContext != null)
                {
                    // AdditiveUpdate takes no input pose. Its result is stored so that the next
                    // update can remove it.
                    previousAdditive = additiveContext.AdditiveUpdate();
                    transform = CameraTransform.Add(transform, previousAdditive, additiveDelta);
                }
            }

            return transform;
        }

        private void UpdateCamera(CameraTransform cameraTransform)
        {
            // A NaN pose is skipped and the camera keeps its last pose, which the next update
            // reads as its input.
            if (IsValid(cameraTransform))
            {
                camera.fieldOfView = cameraTransform.fieldOfView;
                gameObject.transform.position = cameraTransform.position;
                gameObject.transform.rotation = cameraTransform.rotation;
            }
        }

        /// <summary>
        /// Only NaN is rejected; infinite values pass.
        /// </summary>
        private bool IsValid(CameraTransform transform)
        {
            if (float.IsNaN(transform.fieldOfView)) return false;
            if (float.IsNaN(transform.position.x) || float.IsNaN(transform.position.y) || float.IsNaN(transform.position.z)) return false;
            if (float.IsNaN(transform.rotation.x) || float.IsNaN(transform.rotation.y) || float.IsNaN(transform.rotation.z) || float.IsNaN(transform.rotation.w)) return false;
            return true;
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = new Color(0.0f, 1.0f, 0.0f, 0.5f);
            // Draws a one-unit line along the camera's forward direction in semi-transparent
            // green.
            Gizmos.DrawLine(gameObject.transform.position, gameObject.transform.position + gameObject.transform.forward);
        }
    }
}
