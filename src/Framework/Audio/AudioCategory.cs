using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Audio
{
	/// <summary>
	/// A named group of audio items sharing a volume and, optionally, their own audio object prefab.
	/// </summary>
	[Serializable]
	public class AudioCategory
	{
		public const string MUSIC = "Music";

		public string name = string.Empty;

		[RangeValue(0f, 1f)]
		public float volume = 1.0f;

		/// <summary>
		/// Replaces the AudioManager's prefab for the items of this category when set.
		/// </summary>
		public GameObject audioObjectPrefab;

		public List<AudioItem> AudioItems = new List<AudioItem>();

		public float VolumeTotal
		{
			get { return volume; }
		}

		/// <summary>
		/// Links every item to this category and its sub items to the item.
		/// </summary>
		public void AnalyseAudioItems()
		{
			for (int i = 0; i < AudioItems.Count; ++i)
			{
				if (AudioItems[i] != null)
				{
					AudioItems[i].AudioCategory = this;
					AudioItems[i].OnLoad();
				}
			}
		}

		public int GetIndexOf(AudioItem audioItem)
		{
			return AudioItems.IndexOf(audioItem);
		}
	}
}
