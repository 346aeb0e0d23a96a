using UnityEngine;
using Framework;

namespace IXSARIA
{
	/// <summary>
	/// Gives access to the YouTube video search shared by the video screens.
	/// </summary>
	public class VideoManager : Manager<VideoManager>
	{
		[SerializeField]
		private VideoGroupSearch videoGroupSearch;

		/// <summary>
		/// The search set in the inspector, else the one on this object, added when missing.
		/// </summary>
		public VideoGroupSearch GetVideoGroupSearch()
		{
			if (videoGroupSearch == null)
			{
				videoGroupSearch = GetComponent<VideoGroupSearch>();
			}
			if (videoGroupSearch == null)
			{
				videoGroupSearch = gameObject.AddComponent<VideoGroupSearch>();
			}
			return videoGroupSearch;
		}
	}
}
