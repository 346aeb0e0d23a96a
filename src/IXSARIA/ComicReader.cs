using UnityEngine;
using Framework.UI;
using System;

namespace IXSARIA
{
	public class ComicReaderInfo : IViewInfo 
	{ 
		public string url = string.Empty;

		public ComicReaderInfo( string url )
		{ 
			 this.url = url;
		}
	}

	public class ComicReader : View
	{
		WebViewObject webViewObject;
		/// <summary>
		/// viewInfo must be a ComicReaderInfo; otherwise comicInfo.url throws.
		/// </summary>
		public override void Init( IViewInfo viewInfo )
		{
			var comicInfo = viewInfo as ComicReaderInfo;

	        webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
	        webViewObject.Init(
	            (msg) => {
	                Debug.Log(string.Format("CallFromJS[{0}]", msg));
	            },
	            false,
	            "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53", 
	            (msg) => {
	                Debug.Log(string.Format("CallOnError[{0}]", msg));
	            },
	            (msg) => {
	                Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
	            },
	            true
	        );


	        // The top margin of 100 leaves room above the page for the screen's own UI.
	        webViewObject.SetMargins(5, 100, 5, 5);
	        webViewObject.SetVisibility(true);
	        // Spaces are encoded as %20 because a raw space is not valid in a URL.
	        webViewObject.LoadURL(comicInfo.url.Replace(" ", "%20"));

		}

		public override void Start()
		{
			base.Start();

			//Gets called when back button has been pressed in android
			GameManager.Instance.AndroidBackButtonPressed += OnAndroidBackButtonPressed;
		}

		void OnAndroidBackButtonPressed()
		{
			CloseWebView();
		}

		public override void OnDestroy()
		{
			GameManager.Instance.AndroidBackButtonPressed -= OnAndroidBackButtonPressed;
			// The web view created in Init goes with the view.
			if (webViewObject != null)
			{
				Destroy(webViewObject.gameObject);
			}
			base.OnDestroy();
		}

		/// <summary>
		/// The web view is a separate GameObject created in Init; it is hidden here and destroyed
		/// with this view in OnDestroy.
		/// </summary>
		public void CloseWebView()
		{
			webViewObject.SetVisibility(false);
			Destroy(gameObject);
		}
	}
}
