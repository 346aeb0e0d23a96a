/*
 * Drives a Unity screen stack on one persistent canvas that holds a child transform per ViewLayers
 * member. Views are found by reflection at Awake, loaded from Resources at
 * "UI/<TypeName>/<TypeName>" or taken from an object pool after preloading, and parented under
 * their layer. A Main-layer show closes the current main view, pushes it onto a history stack for
 * PreviousMainView, and blocks further Main shows until the new view's Intro finishes. Static sets
 * track the live views and the view types mid-transition, and each close destroys the visual and
 * fires OnClosedView.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Framework.Core;

namespace Framework.UI
{
    public class UIManager : Manager<UIManager>
    {
        /// <summary>
        /// Loader for a view discovered by its type in Awake; ShowView by type and IsLoaded(Type)
        /// only match loaders of this kind.
        /// </summary>
        private class TypeViewLoader : ViewLoader
        {
            private System.Type type;

            public TypeViewLoader(System.Type type)
            {
                this.type = type;
            }

            public System.Type Type { get { return type; } }
        }

        /// <summary>
        /// Loader keyed by a view instance; GetLoader(IView) only matches loaders of this kind.
        /// </summary>
        private class FileViewLoader : ViewLoader
        {
            private IView view;

            public FileViewLoader(IView view)
            {
                this.view = view;
            }

            public IView View { get { return view; } }
        }

        /// <summary>
        /// Base loader whose visual field caches the prefab loaded from Resources, so later shows
        /// of the same type skip the load until Close clears it for non-permanent views.
        /// </summary>
        private class ViewLoader
        {
            public GameObject visual;
        }

        /// <summary>
        /// One TypeViewLoader per concrete View subtype, filled in Awake; a type without an entry
        /// here cannot be shown.
        /// </summary>
        private static HashSet<ViewLoader> definitions = new HashSet<ViewLoader>();
        /// <summary>
        /// Prefabs preloaded into the object pool, keyed by exact view type; an entry is consumed
        /// by the next show of that type and dropped on close.
        /// </summary>
        private static Dictionary<System.Type, PreloadedViewInfo> preloadedViewsByType = new Dictionary<System.Type, PreloadedViewInfo>();

        /// <summary>
        /// Views that have finished loading and are not yet closed; ShowViewAsync adds them and
        /// Close removes them.
        /// </summary>
        private static HashSet<IView> views = new HashSet<IView>();
        /// <summary>
        /// Keyed by type, so a second show or close of the same type is refused while one is
        /// running.
        /// </summary>
        private static HashSet<System.Type> viewsInTransition = new HashSet<System.Type>();

        /// <summary>
        /// Main-layer show currently on screen; it is pushed onto previousMainViewsStack when the
        /// next Main show starts.
        /// </summary>
        private static ShowViewInfo currentMainShowViewInfo;
        private static IViewInfo currentViewInfo;
        private static IViewInfo closingViewInfo;
        private static Stack<ShowViewInfo> previousMainViewsStack = new Stack<ShowViewInfo>();

        /// <summary>
        /// Everything needed to replay a Main-layer show, since either view or type may be null.
        /// </summary>
        public class ShowViewInfo
        {
            public IView view;
            public System.Type type;
            public ViewLayers layer;
            public IViewInfo viewInfo;
        }

        /// <summary>
        /// One RectTransform under the canvas per ViewLayers member, created in Awake.
        /// </summary>
        private static Dictionary<ViewLayers, Transform> layers = new Dictionary<ViewLayers, Transform>();

        public delegate void UIEventHandler(IView screen);
        public delegate void UIEventViewInfoHandler(IView screen, IViewInfo viewInfo);
        /// <summary>
        /// Raised after Init and Visual are set but before Intro runs.
        /// </summary>
        public static event UIEventHandler OnViewLoaded;
        /// <summary>
        /// Raised after Intro has finished and the view type has left the transition set.
        /// </summary>
        public static event UIEventViewInfoHandler OnShowedView;
        /// <summary>
        /// Raised after the visual is destroyed, with the view info in effect when the close began.
        /// </summary>
        public static event UIEventViewInfoHandler OnClosedView;

        [SerializeField, DefaultPrefab("Framework5/Prefabs/Canvas")]
        private Canvas template;
        public Canvas Template { get { return template; } }

        [SerializeField]
        private Framework.Camera.CameraBehaviour cameraPrefab;

        [SerializeField]
        private GameObject mainCamera;

        private static Canvas canvas;
        private static RectTransform canvasTransform;

        private static Framework.Camera.CameraBehaviour cameraInstance;

        /// <summary>
        /// True while any show or close is running.
        /// </summary>
        public static bool Transitioning { get { return viewsInTransition.Count > 0; } }
        /// <summary>
        /// True when the Modal layer transform has any child, whether or not it is a view.
        /// </summary>
        public static bool ModalOnScreen { get { Transform layer; layers.TryGetValue(ViewLayers.Modal, out layer); return layer.childCount > 0; } }
        public static bool PromptOnScreen { get { Transform layer; layers.TryGetValue(ViewLayers.Prompt, out layer); return layer.childCount > 0; } }

        /// <summary>
        /// Handle of the running Main-layer show; non-null means further Main shows and
        /// PreviousMainView are refused.
        /// </summary>
        private static Coroutine blocking = null;
        /// <summary>
        /// Set only once a Main view's Intro completes, and cleared when that view is closed.
        /// </summary>
        private static IView mainView = null;

        public static Canvas Canvas { get { return canvas; } }
        public static Framework.Camera.CameraBehaviour CameraBehaviour { get { return cameraInstance; } }

        /// <summary>
        /// Builds the canvas and layer hierarchy, then registers every non-abstract type assignable
        /// to View from all loaded assemblies as a TypeViewLoader.
        /// </summary>
        private void Awake()
        {
            canvas = Object.Instantiate(template.gameObject).GetComponent<Canvas>();
            canvasTransform = canvas.GetComponent<RectTransform>();
            Object.DontDestroyOnLoad(canvas);
            // Plane distance only takes effect once the canvas is switched to ScreenSpaceCamera
            // below.
            canvas.planeDistance = 7.5f;

            // Without a camera prefab the canvas keeps the template's render mode.
            if (cameraPrefab != null)
            {
                cameraInstance = ((GameObject)Object.Instantiate(cameraPrefab.gameObject, Vector3.zero,
                    Quaternion.identity)).GetComponent<Framework.Camera.CameraBehaviour>();
                Object.DontDestroyOnLoad(cameraInstance);
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                canvas.worldCamera = cameraInstance.GetComponent<UnityEngine.Camera>();
            }

            // Layer objects are stretched to fill the canvas by SetParentAndAlign and get the
            // canvas's GameObject layer.
            foreach(ViewLayers viewLayer in System.Enum.GetValues(typeof(ViewLayers)))
            {
                GameObject go = new GameObject(viewLayer.ToString());
                RectTransform rect = go.AddComponent<RectTransform>();
                SetParentAndAlign(go, canvas.gameObject);
                layers.Add(viewLayer, rect);
            }

            foreach (System.Reflection.Assembly assembly in System.AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (System.Type type in assembly.GetTypes())
                {
                    if (type.IsAbstract || !typeof(View).IsAssignableFrom(type))
                        continue;

                    definitions.Add(new TypeViewLoader(type));
                }
            }
        }        

        /// <summary>
        /// Returns null without preloading when a live view of T or a subtype already exists;
        /// otherwise preloading runs on the Universe instance's coroutine.
        /// </summary>
        public static Coroutine PreloadView<T>()
        {
            foreach(IView view in views)
            {
                if (typeof(T).IsAssignableFrom(view.GetType()))
                    return null;
            }

            return Universe.Instance.StartCoroutine(PreloadViewCoroutine<T>());
        }

        private static IEnumerator PreloadViewCoroutine<T>()
        {
            System.Type viewType = typeof(T);
            string path = "UI/" + viewType.Name + "/" + viewType.Name;
            GameObject view = Resources.Load(path, typeof(GameObject)) as GameObject;
            // Alpha is zeroed on the prefab while the pool preloads, then restored and recorded so
            // ShowViewAsync can reapply it to the pooled instance.
            var canvasGroup = view.GetComponent<CanvasGroup>();
            float originalAlpha = canvasGroup.alpha;
            canvasGroup.alpha = 0;
            yield return ObjectPoolController.Preload(view);
            canvasGroup.alpha = originalAlpha;
            preloadedViewsByType[viewType] = new PreloadedViewInfo(view, originalAlpha);
        }
        
        /// <summary>
        /// Disposes the whole pool for T's prefab, found through its PoolableObject component; the
        /// preloadedViewsByType entry is left as it is.
        /// </summary>
        public static void UnpreloadAllViewsOfType<T>()
        {
            System.Type viewType = typeof(T);
            string path = "UI/" + viewType.Name + "/" + viewType.Name;
            GameObject view = Resources.Load(path, typeof(GameObject)) as GameObject;
            ObjectPoolController.ObjectPool pool = ObjectPoolController.GetPool(view.GetComponent<PoolableObject>());
            pool.Dispose();
        }

        /// <summary>
        /// Maps a world point to canvas units: the main-tagged camera gives a 0..1 viewport point
        /// that is scaled by the canvas sizeDelta, offset, then truncated toward zero. For a
        /// 1920x1080 canvas, viewport (0.5, 0.25) and offset (10.7, -3.2): (960, 270) + offset =
        /// (970.7, 266.8), which becomes (970, 266).
        /// </summary>
        public static Vector2 WorldToUI(Vector3 worldPos, Vector2 uiPosOffset)
        {            
            Vector2 uiPos = UnityEngine.Camera.main.WorldToViewportPoint(worldPos);
            Vector2 uiFinalPos = new Vector2(canvasTransform.sizeDelta.x * uiPos.x, canvasTransform.sizeDelta.y * uiPos.y);
            uiFinalPos += uiPosOffset;
            uiFinalPos.x = (int)uiFinalPos.x;
            uiFinalPos.y = (int)uiFinalPos.y;
            return uiFinalPos;
        }
                
        /// <summary>
        /// True only when the type's loader currently caches a prefab, which holds after a show
        /// until a non-permanent close.
        /// </summary>
        public static bool IsLoaded(System.Type type)
        {
            ViewLoader loader = GetLoader(type);
            return loader != null && loader.visual != null;
        }

        public static bool IsLoaded(IView view)
        {
            ViewLoader loader = GetLoader(view);
            return loader != null && loader.visual != null;
        }

        /// <summary>
        /// Linear scan over every definition; types not found in Awake yield null.
        /// </summary>
        private static ViewLoader GetLoader(System.Type type)
        {
            foreach(ViewLoader loader in definitions)
            {
                if (loader is TypeViewLoader && ((TypeViewLoader)loader).Type == type)
                    return loader;
            }
            return null;
        }

        private static ViewLoader GetLoader(IView view)
        {
            foreach (ViewLoader loader in definitions)
            {
                if (loader is FileViewLoader && ((FileViewLoader)loader).View == view)
                    return loader;
            }
            return null;
        }

        /// <summary>
        /// Generic form of the type-based ShowView with the same defaults.
        /// </summary>
        public static void ShowView<T>(ViewLayers layer = ViewLayers.Main, IViewInfo viewInfo = null) where T : IView
        {            
            ShowView(typeof(T), layer, viewInfo);
        }

        public static void ShowView(System.Type type, ViewLayers layer = ViewLayers.Main, IViewInfo viewInfo = null)
        {
            if (type == null)
                return;

            // Re-showing the exact type already on the Main layer does nothing; a subtype or base
            // type is still shown.
            if (layer == ViewLayers.Main && mainView != null && mainView.GetType() == type)
                return;

            ViewLoader loader = GetLoader(type);
            ShowView(null, type, loader, layer, viewInfo);
        }

        public static void ShowView(IView view, ViewLayers layer = ViewLayers.Main, IViewInfo viewInfo = null)
        {
            if (view == null)
                return;

            // Instance-based shows are accepted only for non-Main layers and only when the
            // instance is not the current main view.
            if (layer == ViewLayers.Main || mainView == view)
                return;

            ViewLoader loader = GetLoader(view);
            ShowView(view, null, loader, layer, viewInfo);
        }

        public static void PreviousMainView()
        {
            // Refused while a Main show is under way, which would drop the popped screen.
            if (previousMainViewsStack.Count == 0 || blocking != null)
                return;

            currentMainShowViewInfo = null;
            ShowViewInfo showViewInfo = previousMainViewsStack.Pop();
            ViewLoader loader = null;
            if (showViewInfo.type != null)
            {
                loader = GetLoader(showViewInfo.type);
            }
            else if (showViewInfo.view != null)
            {
                loader = GetLoader(showViewInfo.view);
            }
            ShowView(showViewInfo.view, showViewInfo.type, loader, showViewInfo.layer, showViewInfo.viewInfo);
        }

        /// <summary>
        /// Shared entry point: refuses shows with no loader or whose type is mid-transition,
        /// records the view info the outgoing view will close with, and for Main shows pushes
        /// history and stores the coroutine in blocking.
        /// </summary>
        private static void ShowView(IView view, System.Type type, ViewLoader loader, ViewLayers layer, IViewInfo viewInfo)
        {
            if (loader == null)
                return;

            if (view != null && viewsInTransition.Contains(view.GetType()) ||
                type != null && viewsInTransition.Contains(type))
            {
                return;
            }

            // The previous view info is kept so CloseViewAsync on the old main view reports the
            // info it was shown with.
            closingViewInfo = currentViewInfo;
            currentViewInfo = viewInfo;
            if (layer == ViewLayers.Main)
            {
                // This check follows the view-info swap above, so a refused Main show has already
                // replaced currentViewInfo.
                if (blocking != null)
                    return;

                if(currentMainShowViewInfo != null)
                    previousMainViewsStack.Push(currentMainShowViewInfo);                    

                currentMainShowViewInfo = new ShowViewInfo()
                {
                    view = view,
                    type = type,
                    layer = layer,
                    viewInfo = viewInfo
                };

                blocking = Manager<UIManager>.Instance.StartCoroutine(ShowViewAsync(view, type, loader, layer, viewInfo));
            }
            else
            {
                Manager<UIManager>.Instance.StartCoroutine(ShowViewAsync(view, type, loader, layer, viewInfo));
            }
        }

        /// <summary>
        /// Loads or takes from the pool, closes the old main view, parents and sorts the new
        /// visual, resolves and initialises the view object, runs Intro, and then releases the Main
        /// block and transition mark.
        /// </summary>
        private static IEnumerator ShowViewAsync(IView view, System.Type type, ViewLoader loader, ViewLayers layer,
            IViewInfo viewInfo)
        {
            // Instance-based shows carry no type, so the runtime type is used as the transition
            // and preload key.
            if (view != null && type == null)
                type = view.GetType();

            viewsInTransition.Add(type);

            PreloadedViewInfo preloadedView;
            GameObject viewInstance;
            // Preloaded path: the entry is consumed so the next show of this type loads normally
            // unless it is preloaded again.
            if (preloadedViewsByType.TryGetValue(type, out preloadedView))
            {
                if (layer == ViewLayers.Main && mainView != null)
                    yield return Manager<UIManager>.Instance.StartCoroutine(CloseViewAsync(mainView, closingViewInfo));

                RemovePreloadedView(preloadedView.viewPrefab.GetComponent<IView>());
                viewInstance = ObjectPoolController.Instantiate(preloadedView.viewPrefab);
                loader.visual = viewInstance;                
                viewInstance.GetComponent<CanvasGroup>().alpha = preloadedView.initialAlpha;
            }
            else
            {
                ResourceRequest request = null;
                // The async load starts before the old main view's Outro, so loading overlaps the
                // close; a cached visual skips the load.
                if (loader.visual == null)
                {
                    string path = "UI/" + type.Name + "/" + type.Name;
                    request = Resources.LoadAsync(path, typeof(GameObject));
                }

                if (layer == ViewLayers.Main && mainView != null)
                    yield return Manager<UIManager>.Instance.StartCoroutine(CloseViewAsync(mainView, closingViewInfo));

                if (request != null)
                {
                    // A request already finished during the Outro is read without waiting another
                    // frame.
                    if (!request.isDone)
                        yield return request;

                    loader.visual = request.asset as GameObject;
                }

                if (loader.visual == null)
                    yield break;

                viewInstance = Object.Instantiate(loader.visual, Vector3.zero, Quaternion.identity) as GameObject;
            }

            // Stretches the instance to fill its layer and copies the layer's GameObject layer.
            SetParentAndAlign(viewInstance, layers[layer].gameObject);
            
            // The root of the instance must carry a Canvas; otherwise the show stops here.
            Canvas canvas = viewInstance.GetComponent<Canvas>();
            if (canvas == null)
                yield break;

            // Every nested Canvas overrides sorting and, like every Renderer, is put in the
            // sorting layer named after the ViewLayers member.
            Canvas[] canvases = viewInstance.GetComponentsInChildren<Canvas>();
            for (int i = 0; i < canvases.Length; ++i)
            {
                canvases[i].overrideSorting = true;
                canvases[i].sortingLayerName = layer.ToString();
            }

            Renderer[] renderers = viewInstance.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; ++i)
            {
                renderers[i].sortingLayerName = layer.ToString();
            }

            // Resolution order: the instance passed in, then an IView component on the loaded
            // object, then a new object from CreateView.
            if (view == null)
            {
                view = viewInstance.GetComponent(typeof(IView)) as IView;
            }

            if(view == null)
            {
                view = CreateView(type);
            }

            view.Init(viewInfo);
            view.Visual = viewInstance;

            views.Add(view);

            if (OnViewLoaded != null)
                OnViewLoaded(view);

            yield return Manager<UIManager>.Instance.StartCoroutine(view.Intro());

            // Only now does a Main view become mainView and release blocking, so another Main show
            // is refused for the whole Intro.
            if(layer == ViewLayers.Main)
            {
                mainView = view;
                blocking = null;
            }            

            viewsInTransition.Remove(type);

            if (OnShowedView != null)
                OnShowedView(view, viewInfo);
        }

        /// <summary>
        /// Ignores views that are not tracked, the current main view, and types already in
        /// transition; the main view leaves only when replaced or force-closed.
        /// </summary>
        public static void CloseView(IView view)
        {
            if (!views.Contains(view))
                return;

            if (mainView == view)
                return;

            if (viewsInTransition.Contains(view.GetType()))
                return;

            viewsInTransition.Add(view.GetType());
            Manager<UIManager>.Instance.StartCoroutine(CloseViewAsync(view, currentViewInfo));
        }

        /// <summary>
        /// Stops any pending Main show and closes synchronously, skipping Outro.
        /// </summary>
        public static void ForceClose(IView view)
        {
            if (blocking != null)
            {
                Manager<UIManager>.Instance.StopCoroutine(blocking);
                blocking = null;
            }

            Close(view, currentViewInfo);
        }

        /// <summary>
        /// Runs the view's Outro to completion before tearing it down in Close.
        /// </summary>
        private static IEnumerator CloseViewAsync(IView view, IViewInfo viewInfo)
        {
            RemovePreloadedView(view);
            yield return Manager<UIManager>.Instance.StartCoroutine(view.Outro());

            Close(view, viewInfo);
        }

        /// <summary>
        /// Final teardown shared by normal and forced closes: hides an active keyboard, clears
        /// mainView and the cached prefab of non-permanent views, destroys the visual, frees unused
        /// assets, and ends the transition.
        /// </summary>
        private static void Close(IView view, IViewInfo viewInfo)
        {
            RemovePreloadedView(view);

            if (Manager<TextInputManager>.Instance.keyboardIsActive)
                Manager<TextInputManager>.Instance.Hide();

            if (mainView == view)
                mainView = null;

            // Non-permanent views drop the cached prefab, so their next show loads from Resources
            // again.
            if (!view.Permanent)
            {
                ViewLoader loader = GetLoader(view.GetType());
                if(loader != null)
                    loader.visual = null;
            }

            views.Remove(view);

            if (view.Visual != null)
                Object.DestroyImmediate(view.Visual);
            view.Visual = null;

            // Collection followed by unloading lets the prefab released above be freed from
            // memory.
            System.GC.Collect();
            Resources.UnloadUnusedAssets();

            viewsInTransition.Remove(view.GetType());

            if (OnClosedView != null)
                OnClosedView(view, viewInfo);            
        }

        /// <summary>
        /// Matches the exact runtime type, so a preloaded entry for a base or derived type is kept.
        /// </summary>
        private static void RemovePreloadedView(IView view)
        {
            System.Type viewType = view.GetType();
            if (preloadedViewsByType.ContainsKey(viewType))
            {
                preloadedViewsByType.Remove(viewType);
            }
        }

        /// <summary>
        /// Closes each tracked view of T or a subtype through CloseView, so main views and views in
        /// transition are skipped.
        /// </summary>
        public static void CloseAllViewOfType<T>() where T : IView
        {            
            foreach (IView view in views)
            {
                if (!typeof(T).IsAssignableFrom(view.GetType()))
                    continue;

                CloseView(view);
            }
        }

        public static void ForceCloseAllViewOfType<T>() where T : IView
        {
            // Iterates a copy because ForceClose removes each view from the set synchronously.
            foreach (IView view in new List<IView>(views))
            {
                if (!typeof(T).IsAssignableFrom(view.GetType()))
                    continue;

                ForceClose(view);
            }
        }

        /// <summary>
        /// Only active IView components in the layer's transform hierarchy are found, so views
        /// created by CreateView as other kinds of object are not closed this way.
        /// </summary>
        public static void CloseAllViewOfLayer(ViewLayers layerType)
        {
            Transform layer;
            layers.TryGetValue(layerType, out layer);
            if (layer.childCount > 0)
            {
                IView[] viewsList = layer.GetComponentsInChildren<IView>();
                foreach (IView view in viewsList)
                {
                    CloseView(view);
                }
            }
        }

        public static void ForceCloseAllViewOfLayer(ViewLayers layerType)
        {
            Transform layer;
            layers.TryGetValue(layerType, out layer);
            if (layer.childCount > 0)
            {
                IView[] viewsList = layer.GetComponentsInChildren<IView>();
                foreach (IView view in viewsList)
                {
                    ForceClose(view);
                }
            }
        }

        /// <summary>
        /// Searches live views first; failing that, returns the first inactive pooled copy of a
        /// preloaded prefab of exact type T, or default when neither exists.
        /// </summary>
        public static T GetInstance<T>() where T : IView
        {
            foreach (IView view in views)
            {
                if (typeof(T).IsAssignableFrom(view.GetType()))
                    return (T)view;
            }

            System.Type type = typeof(T);
            if (preloadedViewsByType.ContainsKey(type))
            {
                var pool = ObjectPoolController.GetPool(preloadedViewsByType[type].viewPrefab.GetComponent<PoolableObject>());
                return pool.GetInactiveObjects()[0].GetComponent<T>();
            }

            return default(T);
        }

        /// <summary>
        /// Looks only at the pool of a preloaded prefab of exact type T, ignoring live views.
        /// </summary>
        public static T GetPreloadedInstance<T>() where T : IView
        {
            System.Type type = typeof(T);
            if (preloadedViewsByType.ContainsKey(type))
            {
                var pool = ObjectPoolController.GetPool(preloadedViewsByType[type].viewPrefab.GetComponent<PoolableObject>());
                return pool.GetInactiveObjects()[0].GetComponent<T>();
            }

            return default(T);
        }

        /// <summary>
        /// Returns the first live view assignable to the type; set order is not defined, so with
        /// several matches any one may come back.
        /// </summary>
        public static IView GetInstance(System.Type type)
        {
            foreach (IView view in views)
            {
                if (type.IsAssignableFrom(view.GetType()))
                    return view;
            }
            return null;
        }

        /// <summary>
        /// Collects every live view of T or a subtype into a new array, empty when none match.
        /// </summary>
        public static T[] GetInstances<T>() where T : IView
        {
            List<T> ret = new List<T>();

            foreach (IView view in views)
            {
                if (typeof(T).IsAssignableFrom(view.GetType()))
                    ret.Add((T)view);
            }

            return ret.ToArray();
        }

        public static IView[] GetInstances(System.Type type)
        {
            List<IView> ret = new List<IView>();

            foreach (IView view in views)
            {
                if (type.IsAssignableFrom(view.GetType()))
                    ret.Add(view);
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Builds a view object when the loaded visual has no IView component: MonoBehaviour types
        /// become components on the manager's GameObject, ScriptableObjects use CreateInstance, and
        /// other types need a public parameterless constructor.
        /// </summary>
        private static IView CreateView(System.Type type)
        {
            IView ret = null;
            //Instantiate the View:
            if (typeof(MonoBehaviour).IsAssignableFrom(type))//MonoBehaviour
            {
                ret = Manager<UIManager>.Instance.gameObject.AddComponent(type) as IView;
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type))//ScriptableObject
            {
                ret = ScriptableObject.CreateInstance(type) as IView;
            }
            else//GenericObject
            {
                ret = System.Activator.CreateInstance(type) as IView;
            }
            return ret;
        }

        /// <summary>
        /// Generic counterpart of CreateView(Type), with the same three cases.
        /// </summary>
        private static IView CreateView<T>() where T : IView
        {
            IView ret = null;
            //Instantiate the View:
            if (typeof(MonoBehaviour).IsAssignableFrom(typeof(T)))//MonoBehaviour
            {
                ret = Manager<UIManager>.Instance.gameObject.AddComponent(typeof(T)) as IView;
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)))//ScriptableObject
            {
                ret = ScriptableObject.CreateInstance(typeof(T)) as IView;
            }
            else//GenericObject
            {
                ret = System.Activator.CreateInstance<T>() as IView;
            }
            return ret;
        }

        /// <summary>
        /// Does nothing when parent is null; otherwise reparents without keeping world position,
        /// and a RectTransform child is anchored corner to corner with zero size delta so it fills
        /// its parent exactly.
        /// </summary>
        private static void SetParentAndAlign(GameObject child, GameObject parent)
        {
            if (parent != null)
            {
                child.transform.SetParent(parent.transform, false);
                RectTransform rectTransform = child.transform as RectTransform;
                if(rectTransform != null)
                {
                    rectTransform.anchoredPosition = Vector2.zero;
                    rectTransform.anchorMin = Vector2.zero;
                    rectTransform.anchorMax = Vector2.one;
                    rectTransform.sizeDelta = Vector2.zero;
                    Vector3 childPos = rectTransform.localPosition;
                    childPos.z = 0f;
                    rectTransform.localPosition = childPos;
                }
                else
                {
                    child.transform.localPosition = Vector3.zero;
                }
                child.transform.localRotation = Quaternion.identity;
                child.transform.localScale = Vector3.one;
                // The child takes the parent's GameObject layer, so it renders for the same camera
                // culling mask as the canvas.
                child.layer = parent.layer;
            }
        }
    }
}
