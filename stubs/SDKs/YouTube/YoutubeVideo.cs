// Stand-in for YoutubeVideo (the YouTube player asset): turns a video id into a playable URL. It asks a server over
// HTTP: GET <BaseUrl>watch?v=<id>&quality=<quality>, and returns the body text (trimmed), or null on failure.
// BaseUrl is the static property if set, else the environment variable YOUTUBE_BASE_URL, else http://127.0.0.1:8089/.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class YoutubeVideo : MonoBehaviour
{
	static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
	static string baseUrl;

	public static string BaseUrl
	{
		get { return baseUrl ?? Environment.GetEnvironmentVariable("YOUTUBE_BASE_URL") ?? "http://127.0.0.1:8089/"; }
		set { baseUrl = value; }
	}

	public string RequestVideo(string urlOrId, int quality)
	{
		string url = BaseUrl + "watch?v=" + Uri.EscapeDataString(urlOrId ?? "") + "&quality=" + quality;
		try
		{
			string playable = client.GetStringAsync(url).GetAwaiter().GetResult().Trim();
			Debug.Log("YoutubeVideo.RequestVideo(" + urlOrId + ", " + quality + ") -> " + playable);
			return playable;
		}
		catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
		{
			Debug.Log("YoutubeVideo.RequestVideo(" + urlOrId + ", " + quality + ") failed: " + e.Message);
			return null;
		}
	}
}
