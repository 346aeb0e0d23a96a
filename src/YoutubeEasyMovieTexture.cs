/*
 * Holds a video id or URL and calls LoadYoutubeInTexture once on Start, whose body is empty.
 */
using UnityEngine;

public class YoutubeEasyMovieTexture : MonoBehaviour {
	public	string						youtubeVideoIdOrUrl;
	
	void Start ()
	{
		LoadYoutubeInTexture();
	}
	
	public void LoadYoutubeInTexture()
	{
	}
}
