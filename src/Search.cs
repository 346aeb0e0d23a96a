/*
 * Builds an immediate-mode GUI screen for searching YouTube through the Data API v3. YoutubeV3Call
 * builds a search URL from the text fields and toggles, and VideoSearchV3 parses the returned
 * items and starts one GetVideoInfo coroutine per item. Each of those coroutines adds a vData
 * record and increments currentLoadCounter. Whichever finishes last starts the thumbnail downloads
 * and sets generated, so OnGUI starts drawing the list. Clicking an entry calls PlayVideo, which
 * loads scene 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Search : MonoBehaviour
{
	private string YourAPIKey = "use your own API Key";
	/// <summary>
	/// The "search" and "videos" endpoints are appended to this base.
	/// </summary>
	public string apiUrl = "https://www.googleapis.com/youtube/v3/";

	private YoutubeVideo youtube;
	
	public	string					searchString;
	/// <summary>
	/// Used as the maxResults query value and to size the first thumbs array.
	/// </summary>
	public	int						maxresults;
	public	bool					useCategoryFilter;
	public	string 					category;
	public	Texture2D[]				thumbs;
	/// <summary>
	/// Filled as detail requests complete, so the order follows completion rather than search
	/// ranking.
	/// </summary>
	public	List<vData>				videos;
	private	bool					generated;
	public	Texture2D				fenvedorBg;
	public  bool					filterByDate = true;
	/// <summary>
	/// The number of items returned by the search, which is the completion threshold checked
	/// against currentLoadCounter.
	/// </summary>
	private	int						getDataCounter;
	private int						currentLoadCounter;
	/// <summary>
	/// Drawn in the middle of the screen for loading, error and empty-result messages.
	/// </summary>
	private	string					loadintStr = string.Empty;
	
	void Start()
	{
		videos	= new List<vData>();
		thumbs	= new Texture2D[maxresults];
		
		youtube = new YoutubeVideo();
	}
	
	//Used for test purposes
	void OnGUI()
	{
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), fenvedorBg);
		GUI.Label(new Rect(0, 40, 40, 20), "Search:");
		searchString = GUI.TextField(new Rect(50, 40, 100, 20), searchString, 25);
		GUI.Label(new Rect(150, 40, 60, 20), "Category:");
		category = GUI.TextField(new Rect(200, 40, 100, 20), category, 25);
		
		if(GUI.Button(new Rect(0, 190, 100, 60), "Filter Category:\n" + useCategoryFilter))
		{
			if(useCategoryFilter)
				useCategoryFilter = false;
			else
				useCategoryFilter = true;
		}
		
		if(GUI.Button(new Rect(0, 70, 100, 100), "Search Video"))
		{
			YoutubeV3Call("video");
		}
		
		if(GUI.Button(new Rect(0, 270, 100, 60), "Filter By Date:\n" + filterByDate))
		{
			if(filterByDate)
				filterByDate = false;
			else
				filterByDate = true;
		}

		// Rows start at y 70 and are 100 pixels apart, and thumbnails appear as their downloads
		// finish.
		if(generated)
		{
			int marginTop = 70;
			for(int i = 0; i < videos.Count; i++)
			{
				GUI.DrawTexture(new Rect(100, marginTop, 100, 100), thumbs[i]);
				// An unlabelled button over the thumbnail makes the image itself clickable.
				if(GUI.Button(new Rect(100, marginTop, 100, 100), string.Empty))
				{
					Debug.Log("Started Video - Only run on mobile");
					StartCoroutine(PlayVideo(youtube.RequestVideo(videos[i].id, 360)));
				}
				GUI.Label(new Rect(210, marginTop + 2, 200, 20), videos[i].title);
				GUI.Label(new Rect(210, marginTop + 22, 200, 20), "Duration: " + videos[i].duration);
				GUI.Label(new Rect(210, marginTop + 42, 200, 20), "Views: " + videos[i].views + " Likes: " + videos[i].likes + "");
				GUI.Label(new Rect(210, marginTop + 62, 200, 20), "Dislikes: " + videos[i].dislikes + " Fav: " + videos[i].favorites);
				GUI.Label(new Rect(210, marginTop + 82, 200, 20), "Comments: " + videos[i].comments);

				marginTop += 100;
			}
		}

		GUI.Label(new Rect(Screen.width/2, Screen.height/2, 100, 30), loadintStr);
	}
	
	/// <summary>
	/// Contains no yield, so this is an ordinary method whose body, including the scene load, runs
	/// as soon as it is called, before StartCoroutine receives its result.
	/// </summary>
	public IEnumerator PlayVideo(string url)
	{		
		Debug.Log("below this line will run when the video is finished");
		VideoFinished();
		return null;
	}
	
	public void VideoFinished()
	{
		//Returns to the first scene
		Debug.Log("Finished!");
		SceneManager.LoadScene(0);
	}

	/// <summary>
	/// Resets results, then picks one of four URLs: order=date is added when filterByDate is on and
	/// category when useCategoryFilter is on. For example, date on and category off gives
	/// search?q=…&amp;part=snippet,id&amp;order=date&amp;type=video&amp;maxResults=N.
	/// </summary>
	public void YoutubeV3Call(string searchType)
	{
		generated = false;
		videos = new List<vData>();
		currentLoadCounter = 0;
		var search = WWW.EscapeURL(searchString);

		if(filterByDate)
		{
			if(useCategoryFilter)
				StartCoroutine(VideoSearchV3(apiUrl + "search?q=" + search + "&key=" + YourAPIKey + "&part=snippet,id&order=date&type=video&category=" + category + "&maxResults=" + maxresults + ""));
			else
				StartCoroutine(VideoSearchV3(apiUrl + "search?q=" + search + "&key=" + YourAPIKey + "&part=snippet,id&order=date&type=video&maxResults=" + maxresults + ""));
	
		}
		else if(useCategoryFilter)
		{
			StartCoroutine(VideoSearchV3(apiUrl + "search?q=" + search + "&key=" + YourAPIKey + "&part=snippet,id&type=video&category=" + category + "&maxResults=" + maxresults + ""));
		}
		else
		{
			StartCoroutine(VideoSearchV3(apiUrl + "search?q=" + search + "&key=" + YourAPIKey + "&part=snippet,id&type=video&maxResults=" + maxresults + ""));
		}
	}

	IEnumerator VideoSearchV3(string url)
	{
			var call = new WWW(url);
			loadintStr = "Loading...";
			yield return call;
	
			var youtubeReturn = JSON.Parse(call.text);
			// Only the items array is kept; its Count sets the completion threshold.
			youtubeReturn = youtubeReturn["items"];

			if (call.text == string.Empty || call.text == null) {
					loadintStr = "ERROR>>>";
			}

			Debug.Log(call.text);

			getDataCounter = youtubeReturn.Count;

			// With zero items no detail request starts, so generated stays false and only the
			// message shows.
			if (getDataCounter <= 0) {
					loadintStr = "nothing found";
			}

			for (int i = 0; i < youtubeReturn.Count; i++) {
					//Start nested call to get stats, shouldn't slow it down since we're using coroutines and yields...
					StartCoroutine(GetVideoInfo(youtubeReturn[i]["id"]["videoId"].Value, youtubeReturn[i]["snippet"]["thumbnails"]["high"]["url"].Value, youtubeReturn[i]["snippet"]["title"].Value, youtubeReturn[i]["snippet"]["description"].Value));
			}
	}

	IEnumerator GetVideoInfo(string videoId, string videoThumb, string videoTitle, string videoDescription)
	{
			// A second request fetches duration and statistics for a single id.
			var ncall = new WWW(apiUrl + "videos?key=" + YourAPIKey + "&part=contentDetails,statistics&id=" + videoId);
			yield return ncall;
			var youtubeNewReturn = JSON.Parse(ncall.text);
			var data = JSON.Parse(youtubeNewReturn["items"][0].ToString());

			var title = videoTitle;
			var desc = videoDescription;
			var id = videoId;
			var thumb = videoThumb;
			var duration = data["contentDetails"]["duration"].Value;
			// Strips the ISO 8601 "PT" prefix, so "PT4M13S" is shown as "4M13S".
			duration = duration.Replace("PT", string.Empty);
			var views = data["statistics"]["viewCount"].Value;
			var likes = data["statistics"]["likeCount"].Value;
			var dislikes = data["statistics"]["dislikeCount"].Value;
			var favorites = data["statistics"]["favoriteCount"].Value;
			var comments = data["statistics"]["commentCount"].Value;
			
			videos.Add(new vData(title, duration, thumb, id, desc, views, likes, dislikes, favorites, comments));
			currentLoadCounter++;
			if (currentLoadCounter >= getDataCounter) {
					// A fresh array sized to the results keeps thumbnail indices aligned with
					// videos.
					thumbs = new Texture2D[videos.Count];
					for (int x = 0; x < videos.Count; x++) {
							StartCoroutine(DownloadThumbs(videos[x].thumbnail, x));
					}
					loadintStr = string.Empty;
					generated = true;
			}
	}
	
	public IEnumerator DownloadThumbs(string url, int idx)
	{		
		WWW www=new WWW(url);
		yield return www;
		thumbs[idx]=new Texture2D(480,360);
		// LoadImageIntoTexture replaces the placeholder 480x360 size with the downloaded image's
		// own size.
		www.LoadImageIntoTexture(thumbs[idx]);
	}
}

/// <summary>
/// One search result, with every statistic kept as the raw string from the JSON.
/// </summary>
public class vData
{
	public string title;
	public string duration;
	public string thumbnail;
	public string id;
	public string desc;
	public string views;
	public string likes;
	public string dislikes;
	public string favorites;
	public string comments;

	public	vData(string newtitle, string newduration, string newthumbnail, string newId, string newDesc, string newViews, string newLikes, string newDislikes, string newFavorites, string newComments){
			title = newtitle;
			duration = newduration;
			thumbnail = newthumbnail;
			id = newId;
			desc = newDesc;
			views = newViews;
			likes = newLikes;
			dislikes = newDislikes;
			favorites = newFavorites;
			comments = newComments;
	}
}

/// <summary>
/// Holds a title, thumbnail URL and id.
/// </summary>
public class vSData
{
	public string title;
	public string thumbnail;
	public string id;
	
	public	vSData(string newtitle, string newthumbnail, string newId){
		title = newtitle;
		thumbnail = newthumbnail;
		id = newId;
	}
}
