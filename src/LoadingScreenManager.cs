using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Framework.UI;
using System;
using Framework;

/// <summary>
/// Manager for showing loadings and changing scenes.
/// </summary>
public class LoadingScreenManager : Manager<LoadingScreenManager>
{

	[SerializeField]
	private bool            endLoadingOnMaxPercentage = false;
	private float           percentage;

	/// <summary>
	/// Action event for progress percentage changed.
	/// </summary>
	public FloatEventHandler OnPercentageChanged;

	public float Percentage
	{
		get
		{
			return percentage;
		}

		set
		{
			// Listeners fire only on a real change, so assigning the same value twice raises one
			// event.
			if(percentage != value)
			{
				percentage = value;

				if(OnPercentageChanged != null)
				{
					OnPercentageChanged(Instance, value);
				}

				// Auto-close needs an exact 1 and the serialized flag. A value like 0.999 or 1.01
				// never ends the loading.
				if(percentage == 1 && endLoadingOnMaxPercentage)
				{
					EndLoading();
				}
			}

		}
	}

	private AsyncOperation  sceneLoadingAsyncOperation = null;

	/// <summary>
	/// The async operation that loads the scene.
	/// </summary>
	public AsyncOperation SceneLoadingAsyncOperation
	{
		get
		{
			return sceneLoadingAsyncOperation;
		}
	}

	/// <summary>
	/// The loading screen info for when the screen is shown.
	/// </summary>
	private IViewInfo       loadingScreenViewInfo;

	public IViewInfo LoadingScreenViewInfo
	{
		get
		{
			return loadingScreenViewInfo;
		}

		set
		{
			loadingScreenViewInfo = value;
		}
	}

	/// <summary>
	/// The screen to go view info for when the screen is shown.
	/// </summary>
	private IViewInfo       screenToGoViewInfo;

	public IViewInfo ScreenToGoViewInfo
	{
		get
		{
			return screenToGoViewInfo;
		}

		set
		{
			screenToGoViewInfo = value;
		}
	}

	/// <summary>
	/// The loading screen.
	/// </summary>
	private Type            loadingScreen;

	public Type LoadingScreen
	{
		get
		{
			return loadingScreen;
		}

		set
		{
			loadingScreen = value;
		}
	}

	/// <summary>
	/// The screen to go screen.
	/// </summary>
	private Type            screenToGo;

	public Type ScreenToGo
	{
		get
		{
			// Reading this while unset logs an error and yields null. Reset clears it, so
			// screen-less transitions log here when checked.
			if(screenToGo == null)
			{
				Debug.LogError("There was an issue with the screen you are trying to load!");
			}
			else
			{
				return screenToGo;
			}
			return null;
		}

		set
		{
			screenToGo = value;
		}
	}

	[NonSerialized]
	private ViewLayers      layer;

	public ViewLayers Layer
	{
		get
		{
			return layer;
		}

		set
		{
			layer = value;
		}
	}

	[NonSerialized]
	private string          sceneToLoad = null;

	/// <summary>
	/// The active loadingScreen coroutine. Started when the screen is actually ready to be launched.
	/// </summary>
	private Coroutine       activeLoadingCoroutine = null;

	/// <summary>
	/// The coroutine to execute after the screen is launched.
	/// </summary>
	private IEnumerator     coroutineToExecute = null;

	/// <summary>
	/// Public enumerable for loading mode.
	/// </summary>
	private enum            LoadingMode
	{
		NONE,
		COROUTINE,
		MANUAL,
		SCREEN_ONLY,
		SCENE
	}

	private LoadingMode     mode = LoadingMode.NONE;

	private void Start()
	{
		Reset();
	}

	/// <summary>
	/// This method transitions from the current screen to another one.
	/// </summary>
	/// <param name="loadingScreen">Loading screen type.</param>
	/// <param name="coroutine">The coroutine to execute (before the screen is loaded/showed).</param>
	/// <param name="loadingScreenViewInfo">Loading screen ViewInfo .</param>
	/// <param name="screenToGo">Screen to go type.</param>
	/// <param name="layer">Layer.</param>
	/// <param name="screenToGoviewInfo">Screen to go ViewInfo .</param>
	public static void CoroutineTransition(Type loadingScreen, IEnumerator coroutine, IViewInfo loadingScreenViewInfo =
		                                      null, Type screenToGo = null, ViewLayers layer = ViewLayers.Main,
		IViewInfo screenToGoviewInfo = null)
	{
		// Reset runs first so fields left from an earlier transition, such as sceneToLoad, do not
		// leak into this one.
		Instance.Reset();
		Instance.mode = LoadingMode.COROUTINE;
		Instance.loadingScreen = loadingScreen;
		Instance.loadingScreenViewInfo = loadingScreenViewInfo;
		Instance.coroutineToExecute = coroutine;
		Instance.ScreenToGo = screenToGo;
		Instance.ScreenToGoViewInfo = screenToGoviewInfo;
		Instance.Layer = layer;
		Instance.ShowLoadingScreen();
	}

	/// <summary>
	/// This method must be called by the user in order to close the loading screen. Also used internally.
	/// </summary>
	/// <param name="forceClose">If set to <c>true</c> force close.</param>
	public void EndLoading(bool forceClose = false)
	{
		if(activeLoadingCoroutine != null)
		{
			StopCoroutine(activeLoadingCoroutine);
		}

		// The loading view is found by the type stored in LoadingScreen. If none is shown, nothing
		// is closed.
		View loadingView = (View)UIManager.GetInstance(LoadingScreen);

		if(loadingView != null)
		{
			if(forceClose)
			{
				StartCoroutine(ForceCloseAsync(loadingView));
			}
			else
			{
				UIManager.CloseView(loadingView);
			}
		}
	}
	
	public IEnumerator ForceCloseAsync(View view)
	{
		// Unity destroyed objects compare equal to null, so this retries CloseView every frame
		// until the view is gone.
		while(view != null)
		{
			UIManager.CloseView(view);
			yield return null;
		}
	}

	/// <summary>
	/// Transition done by coroutines.
	/// </summary>
	/// <returns>The corotuine.</returns>
	private IEnumerator LoadCoroutine()
	{
		// The caller's coroutine finishes completely before any target screen is shown.
		yield return StartCoroutine(coroutineToExecute);

		if(ScreenToGo != null)
		{
			UIManager.ShowView(ScreenToGo, Layer, ScreenToGoViewInfo);

			// ShowView may create the instance on a later frame, so this waits until it exists
			// before calling Load.
			while(UIManager.GetInstance(ScreenToGo) == null)
			{
				yield return null;
			}
			// The loading screen's Load runs before the target's Load, so the loading screen can
			// report progress while the target prepares.
			yield return StartCoroutine(UIManager.GetInstance(LoadingScreen).Load());
			yield return StartCoroutine(UIManager.GetInstance(ScreenToGo).Load());
		}

		EndLoading();
	}

	/// <summary>
	/// Transition involving a scene and a screen.
	/// </summary>
	/// <returns>The corotuine.</returns>
	private IEnumerator LoadSceneAndScreen()
	{
		if(!String.IsNullOrEmpty(sceneToLoad))
		{
			sceneLoadingAsyncOperation = SceneManager.LoadSceneAsync(sceneToLoad);
			
			// Polled every frame rather than yielded directly, so the public
			// SceneLoadingAsyncOperation can be read for progress meanwhile.
			while(sceneLoadingAsyncOperation != null && !sceneLoadingAsyncOperation.isDone)
			{
				yield return null;
			}
			
			// Cleared so the property is null whenever no scene load is in flight.
			sceneLoadingAsyncOperation = null;
		}

		// The target is shown only after earlier UI transitions settle. Otherwise a transition
		// still running could interfere with the new screen.
		while(UIManager.Transitioning)
		{
			yield return null;
		}

		UIManager.ShowView(ScreenToGo, Layer, ScreenToGoViewInfo);

		while(UIManager.GetInstance(ScreenToGo) == null)
		{
			yield return null;
		}
		// These null checks let the sequence continue if either view was closed while the scene
		// loaded.
		if(UIManager.GetInstance(LoadingScreen) != null)
		{
			yield return StartCoroutine(UIManager.GetInstance(LoadingScreen).Load());
		}
		if(UIManager.GetInstance(ScreenToGo) != null)
		{
			yield return StartCoroutine(UIManager.GetInstance(ScreenToGo).Load());
		}

		EndLoading();
	}

	/// <summary>
	/// Transition involving only a screen.
	/// </summary>
	/// <returns>The corotuine.</returns>
	private IEnumerator LoadScreen()
	{
		UIManager.ShowView(ScreenToGo, Layer, ScreenToGoViewInfo);

		while(UIManager.GetInstance(ScreenToGo) == null)
		{
			yield return null;
		}
		yield return StartCoroutine(UIManager.GetInstance(LoadingScreen).Load());
		yield return StartCoroutine(UIManager.GetInstance(ScreenToGo).Load());

		EndLoading();
	}

	/// <summary>
	/// This method shows a loading screen and expects the user to call EndLoading by itself.
	/// </summary>
	/// <param name="loadingScreen">Loading screen type.</param>
	/// <param name="loadingScreenViewInfo">Loading screen ViewInfo .</param>
	public static void ManualTransition(Type loadingScreen, IViewInfo loadingScreenViewInfo = null)
	{
		Instance.Reset();
		Instance.mode = LoadingMode.MANUAL;
		Instance.loadingScreen = loadingScreen;
		Instance.loadingScreenViewInfo = loadingScreenViewInfo;

		Instance.ShowLoadingScreen();
	}

	/// <summary>
	/// Resets the manager for further transition use.
	/// </summary>
	private void Reset()
	{
		// Reset does not clear loadingScreenViewInfo, so each entry point sets it again itself.
		Instance.mode = LoadingMode.NONE;
		Instance.loadingScreen = null;
		Instance.coroutineToExecute = null;
		Instance.ScreenToGo = null;
		Instance.ScreenToGoViewInfo = null;
		// Back is only a placeholder. Every transition that shows a target assigns its own layer.
		Instance.Layer = ViewLayers.Back;
		Instance.sceneToLoad = null;
	}

	/// <summary>
	/// Shows the loading screen with the parameters set.
	/// </summary>
	private void ShowLoadingScreen()
	{
		// The field is written directly, so the restart to 0 raises no event and cannot trigger
		// EndLoading.
		percentage = 0;
		// The handler is subscribed before ShowView so a showed event raised during ShowView is
		// not missed.
		UIManager.OnShowedView += Instance.StartLoading;
		// The loading screen always goes on the Modal layer, whatever layer the target uses.
		UIManager.ShowView(loadingScreen, ViewLayers.Modal, loadingScreenViewInfo);

	}

	/// <summary>
	/// Callback for Showed View, depending on the mode, starts one of the loading methods.
	/// </summary>
	/// <param name="view">View.</param>
	/// <param name="viewInfo">View info.</param>
	private void StartLoading(IView view, IViewInfo viewInfo)
	{
		// Other views shown meanwhile are ignored. The handler stays subscribed until the loading
		// screen itself reports shown.
		if(view.GetType() != LoadingScreen)
		{
			return;
		}

		// The handler unsubscribes itself so it runs once per transition and later views cannot
		// restart loading.
		UIManager.OnShowedView -= StartLoading;

		switch(mode)
		{
		// In manual mode only the loading screen loads. The caller must call EndLoading.
		case LoadingMode.MANUAL:
			activeLoadingCoroutine = StartCoroutine(UIManager.GetInstance(LoadingScreen).Load());
			break;
		case LoadingMode.COROUTINE:
			// With no coroutine, nothing starts and the loading screen stays open until EndLoading
			// is called.
			if(coroutineToExecute != null)
			{
				activeLoadingCoroutine = StartCoroutine(LoadCoroutine());
			}
			break;
		case LoadingMode.SCREEN_ONLY:
			activeLoadingCoroutine = StartCoroutine(LoadScreen());
			break;
		case LoadingMode.SCENE:
			activeLoadingCoroutine = StartCoroutine(LoadSceneAndScreen());
			break;
		}
	}

	/// <summary>
	/// This method transitions from the current screen to another one.
	/// </summary>
	/// <param name="loadingScreen">Loading screen type.</param>
	/// <param name="screenToGo">Screen to go type.</param>
	/// <param name="layer">Layer.</param>
	/// <param name="loadingScreenViewInfo">Loading screen ViewInfo .</param>
	/// <param name="screenToGoviewInfo">Screen to go ViewInfo .</param>
	public static void TransitionTo(Type loadingScreen, Type screenToGo, ViewLayers layer = ViewLayers.Main,
	                                IViewInfo loadingScreenViewInfo = null, IViewInfo screenToGoviewInfo = null)
	{
		Instance.Reset();
		Instance.mode = LoadingMode.SCREEN_ONLY;
		Instance.loadingScreen = loadingScreen;
		Instance.loadingScreenViewInfo = loadingScreenViewInfo;
		Instance.ScreenToGo = screenToGo;
		Instance.ScreenToGoViewInfo = screenToGoviewInfo;
		Instance.Layer = layer;
		Instance.ShowLoadingScreen();
	}

	/// <summary>
	/// This method transitions from the current screen to a new one and loads a scene.
	/// </summary>
	/// <param name="scene">Scene.</param>
	/// <param name="loadingScreen">Loading screen type.</param>
	/// <param name="screenToGo">Screen to go type.</param>
	/// <param name="layer">Layer.</param>
	/// <param name="loadingScreenViewInfo">Loading screen ViewInfo .</param>
	/// <param name="screenToGoviewInfo">Screen to go ViewInfo .</param>
	public static void TransitionTo(string scene, Type loadingScreen, Type screenToGo, ViewLayers layer =
		                               ViewLayers.Main, IViewInfo loadingScreenViewInfo = null,
		IViewInfo screenToGoviewInfo = null)
	{
		Instance.Reset();
		Instance.mode = LoadingMode.SCENE;
		Instance.sceneToLoad = scene;
		Instance.loadingScreen = loadingScreen;
		Instance.loadingScreenViewInfo = loadingScreenViewInfo;
		Instance.ScreenToGo = screenToGo;
		Instance.Layer = layer;
		Instance.ScreenToGoViewInfo = screenToGoviewInfo;
		Instance.ShowLoadingScreen();
	}
}
