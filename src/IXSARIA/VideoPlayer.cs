/*
 * Plays a video full screen after forcing landscape, then returns to portrait and destroys itself.
 * Init picks either a direct URL or an id resolved through VideoManager's youtube search. Either
 * way a one-shot handler is queued on ChangeOrientationFinish, and ChangeOrientationAuto fires it
 * after the rotation. That handler removes itself and plays the movie; VideoFinished then queues
 * OnOrientationToPortrait behind ChangeOrientationPortrait.
 */
using UnityEngine;
using System.Collections;
using Framework.Audio;
using Framework;
using Framework.UI;

namespace IXSARIA
{
    public class VideoPlayer : View
    {
        [SerializeField]
        private GameObject blackBackground = null;

        private string videoID;
        private string videoToPlay;

        private delegate void ChangeOrientationHandler();
        /// <summary>
        /// Holds the next step to run once an orientation change has settled; each step is hooked
        /// before its coroutine starts.
        /// </summary>
        private event ChangeOrientationHandler ChangeOrientationFinish = null;

        override public void Init(IViewInfo iViewInfo)
        {
            // Expects iViewInfo to be a VideoPlayerInfo; isUrl decides which of its fields is
            // used.
            VideoPlayerInfo data = iViewInfo as VideoPlayerInfo;

            if(data.isUrl)
            {
                PlayVideo(data.url);
            }
            else
            {
                PlayYoutubeVideo(data.id);
            }
        }

        public void PlayYoutubeVideo(string id)
        {
            blackBackground.SetActive(true);
            videoID = id;
            ChangeOrientationFinish += ShowVideo;
            StartCoroutine(ChangeOrientationAuto());
        }
        
        public void PlayVideo(string url)
        {
            blackBackground.SetActive(true);
            videoToPlay = url;
            ChangeOrientationFinish += ShowLocalVideo;
            StartCoroutine(ChangeOrientationAuto());
        }

        private void ShowLocalVideo()
        {
            ChangeOrientationFinish -= ShowLocalVideo;
            StartCoroutine(ShowYoutubeVideo(videoToPlay));
        }

        private IEnumerator ShowYoutubeVideo(string url)
        {
            // VideoFinished runs after the movie call returns, on both the URL and the id path.
            yield return Handheld.PlayFullScreenMovie(url, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
            VideoFinished();
        }

        private void VideoFinished()
        {
            blackBackground.SetActive(false);

            // The view is destroyed only after the switch back to portrait completes.
            ChangeOrientationFinish += OnOrientationToPortrait;
            StartCoroutine(ChangeOrientationPortrait());
        }

        private void OnOrientationToPortrait()
        {
            Destroy(gameObject);
        }

        private void ShowVideo()
        {
            ChangeOrientationFinish -= ShowVideo;
            StartCoroutine(ShowYoutubeVideo(Manager<VideoManager>.Instance.GetVideoGroupSearch().youtube.RequestVideo(videoID, 720)));
        }

        private IEnumerator ChangeOrientationPortrait()
        {
            yield return new WaitForSeconds(0.1f);

            Screen.orientation = ScreenOrientation.Portrait;
            blackBackground.transform.Rotate(0, 0, 0);

            yield return new WaitForSeconds(0.5f);
            
            if (ChangeOrientationFinish != null)
            {
                ChangeOrientationFinish();
            }
        }

        /// <summary>
        /// Waits 0.1 s, switches to LandscapeLeft, turns the background 90 degrees, waits 0.5 s
        /// more, then invokes any queued handler.
        /// </summary>
        private IEnumerator ChangeOrientationAuto()
        {
            yield return new WaitForSeconds(0.1f);

            Screen.orientation = ScreenOrientation.LandscapeLeft;
            blackBackground.transform.Rotate(0, 0, 90);

            yield return new WaitForSeconds(0.5f);

            if (ChangeOrientationFinish != null)
            {
                ChangeOrientationFinish();
            }
        }
    }
}
