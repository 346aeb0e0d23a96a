using System;
using UnityEngine;

namespace Framework.Audio
{
	/// <summary>
	/// A sound the AudioManager can play: its sub items (clips or other items), how they are picked,
	/// and the settings that apply to every play. Loaded from Resources "Audio/" or from an audio bundle.
	/// </summary>
	[CreateAssetMenu]
	public class AudioItem : ScriptableObject
	{
		public AudioSubItem[] subItems = new AudioSubItem[0];

		public AudioPickSubItemMode pickMode = AudioPickSubItemMode.RandomNotSameTwice;

		public AudioLoopMode loopMode = AudioLoopMode.DoNotLoop;

		[RangeValue(0f, 1f)]
		public float volume = 1.0f;

		/// <summary>
		/// Seconds added to the delay of every play.
		/// </summary>
		public float delay = 0.0f;

		/// <summary>
		/// A play sooner than this many seconds after the last one is refused.
		/// </summary>
		public float minTimeBetweenPlay = 0.0f;

		/// <summary>
		/// Playing instances at most (0: no cap); the oldest one is stopped to make room.
		/// </summary>
		public int maxInstanceCount = 0;

		/// <summary>
		/// A persistent item stays in its category when it is not playing; other items are removed.
		/// </summary>
		public bool persistent = false;

		/// <summary>
		/// False: the sound survives scene loads (no pool, DontDestroyOnLoad).
		/// </summary>
		public bool destroyOnLoad = true;

		/// <summary>
		/// The clip is unloaded when the last playing instance has finished.
		/// </summary>
		public bool UnloadAfterPlay = false;

		public bool overrideSourceSettings = false;
		public float sourceMinDistance = 1.0f;
		public float sourceMaxDistance = 500.0f;

		[NonSerialized]
		public double lastPlayedTime = 0;

		/// <summary>
		/// Index of the sub item picked last; -1 when none was picked yet.
		/// </summary>
		[NonSerialized]
		public int lastChosen = -1;

		[NonSerialized]
		public int NbInstanceAudioItem = 0;

		/// <summary>
		/// The category that lists this item, set when the categories are analysed.
		/// </summary>
		public AudioCategory AudioCategory { get; internal set; }

		/// <summary>
		/// The sum of the sub items' probabilities.
		/// </summary>
		public float TotalProbability
		{
			get
			{
				float total = 0;
				if (subItems != null)
				{
					for (int i = 0; i < subItems.Length; ++i)
					{
						total += subItems[i].probability;
					}
				}
				return total;
			}
		}

		/// <summary>
		/// Links the sub items back to this item once it is loaded.
		/// </summary>
		public void OnLoad()
		{
			if (subItems == null)
			{
				return;
			}
			for (int i = 0; i < subItems.Length; ++i)
			{
				if (subItems[i] != null)
				{
					subItems[i].item = this;
				}
			}
		}
	}
}
