/*
 * Weak reference to an audio item, tagged so AudioContainer can index it.
 */
using System;
using Framework.Core;

namespace Framework.Audio
{
	[Serializable]
	public class AudioItemReference : UWeakReference<AudioItem>
	{
		public AudioTag tag;
	}
}
