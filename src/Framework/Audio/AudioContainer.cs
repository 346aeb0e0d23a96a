/*
 * Builds a tag-to-reference lookup from the serialized list in Start and answers queries by tag,
 * returning null for tags that are not in it.
 */
using System.Collections.Generic;
using Framework.Core;
using UnityEngine;

namespace Framework.Audio
{
	public class AudioContainer : MonoBehaviour
	{
		[SerializeField]
		private List<AudioItemReference> AllAudio;

		private UDictionary<AudioTag, AudioItemReference> audioRef;

		private void Start()
		{
			audioRef = new UDictionary<AudioTag, AudioItemReference>();
			for (int i = 0; i < AllAudio.Count; i++)
			{
				// When two entries share a tag, the later entry in the list replaces the earlier
				// one.
				audioRef[AllAudio[i].tag] = AllAudio[i];
			}
		}

		public AudioItemReference GetAudioItemRef(AudioTag tag)
		{
			if (audioRef.ContainsKey(tag))
			{
				return audioRef[tag];
			}
			return null;
		}
	}
}
