/*
 * Looks up metadata for a list of YouTube video IDs through the YouTube Data API and then
 * downloads each found video's thumbnail. LoadVideoGroup starts one GetVideoInfo coroutine per ID.
 * Each lookup that succeeds appends a vData entry to videoList and starts DownloadThumbs for that
 * entry's index. OnVideoGroupParsed fires once every lookup has finished, and OnThumbnailLoaded
 * fires as each image arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON; //Add simple json dll

public class VideoGroupSearch : MonoBehaviour
{
    private string YourAPIKey = "YOUR_API_KEY";
    public string apiUrl = "https://www.googleapis.com/youtube/v3/";
    public Framework.GenericEventHandler OnVideoGroupParsed;
    public event Framework.IntEventHandler OnThumbnailLoaded;

    public YoutubeVideo youtube;
    public List<vData> videoList;
    public Texture2D[] thumbs;

    /// <summary>
    /// Lookups still outstanding in the current group, counted down by GetVideoInfo.
    /// </summary>
    int videoToLoad = 0;


    void Start()
    {
        youtube = gameObject.AddComponent<YoutubeVideo>();
    }

    public void LoadVideoGroup(List<string> videoIdList)
    {
        // Lookups and downloads still pending from an earlier call would fill this group.
        StopAllCoroutines();
        videoList = new List<vData>();
        // Sized to the input count, but filled by videoList index, so slots for failed lookups
        // stay null at the end.
        thumbs = new Texture2D[videoIdList.Count];

        videoToLoad = videoIdList.Count;

        // An empty list would never reach the countdown in GetVideoInfo, so the event is raised
        // here instead.
        if (videoToLoad > 0)
        {
            for (int i = 0; i < videoIdList.Count; i++)
            {
                StartCoroutine(GetVideoInfo(videoIdList[i]));
            }
        }
        else if (OnVideoGroupParsed != null)
        {
            OnVideoGroupParsed();
        }
    }

    IEnumerator GetVideoInfo(string videoId)
    {  
        WWW ncal = new WWW(apiUrl + "videos?key=" + YourAPIKey +"&part=contentDetails,statistics,snippet&id=" + videoId);
        yield return ncal;
        
        var youtubeNewReturn = JSON.Parse(ncal.text);
        // Only the first item is used. The cast to object turns the null checks into reference
        // tests instead of the node type's own equality.
        JSONNode data = (object)youtubeNewReturn != null ? JSON.Parse(youtubeNewReturn["items"][0].ToString()) : null;
        string id = videoId;

        if ((object)data != null)
        {
            string title = data["snippet"]["title"];
            string desc = data["snippet"]["description"];
            string thumb = data["snippet"]["thumbnails"]["high"]["url"];
            string duration = data["contentDetails"]["duration"];
            // An ISO 8601 duration such as "PT4M13S" becomes "4M13S".
            duration = duration.Replace("PT", string.Empty);
            string views = data["statistics"]["viewCount"];
            string likes = data["statistics"]["likeCount"];
            string dislikes = data["statistics"]["dislikeCount"];
            string favorites = data["statistics"]["favoriteCount"];
            string comments = data["statistics"]["commentCount"];
            videoList.Add(new vData(title, duration, thumb, id, desc, views, likes, dislikes, favorites, comments));
            // Entries are appended in response order rather than input order, and the thumbnail
            // index follows that order.
            StartCoroutine(DownloadThumbs(thumb, videoList.Count - 1));
        }

        // Failed lookups count down too, so the group event still fires. Thumbnails may still be
        // loading at that point.
        videoToLoad--;
        if (videoToLoad <= 0 && OnVideoGroupParsed != null)
        {
            OnVideoGroupParsed();
        }
    }

    IEnumerator DownloadThumbs(string url, int idx)
    {
        WWW www = new WWW(url);
        yield return www;

        if (thumbs == null || idx >= thumbs.Length || idx < 0)
        {
            yield break;
        }

        thumbs[idx] = new Texture2D(480, 360);
        www.LoadImageIntoTexture(thumbs[idx]);

        if (OnThumbnailLoaded != null)
        {
            OnThumbnailLoaded(this, idx);
        }
    }
}
