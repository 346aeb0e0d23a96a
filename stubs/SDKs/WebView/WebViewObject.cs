// Stand-in for WebViewObject (gree unity-webview): a native web view over the game's screen. There is no browser here;
// the object remembers what it is told (URL, margins, visibility) in public properties and logs it.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string Url { get; private set; }
	public bool Visible { get; private set; }
	public (int Left, int Top, int Right, int Bottom) Margins { get; private set; }

	public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> ld, bool enableWKWebView)
	{
		Debug.Log("WebViewObject.Init");
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		Margins = (left, top, right, bottom);
	}

	public void SetVisibility(bool visibility)
	{
		Visible = visibility;
		Debug.Log("WebViewObject.SetVisibility(" + visibility + ")");
	}

	public void LoadURL(string url)
	{
		Url = url;
		Debug.Log("WebViewObject.LoadURL(" + url + ")");
	}
}
