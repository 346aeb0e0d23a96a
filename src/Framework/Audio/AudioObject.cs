using Framework.Core;
using UnityEngine;

namespace Framework.Audio
{
	/// <summary>
	/// Plays one sub item of an AudioItem on the AudioSource of its object. Created by the AudioManager from its
	/// audio object prefab; returned to the pool when it stops or its clip ends.
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	public class AudioObject : RegisteredMonoBehaviour
	{
		public delegate void AudioEventDelegate(AudioObject audioObject);

		/// <summary>
		/// Raised once when the object stops, whether stopped or at the end of its clip.
		/// </summary>
		public event AudioEventDelegate OnFinishPlaying;

		[HideInInspector]
		public float stopClipAtTime;
		[HideInInspector]
		public float startClipAtTime;
		[HideInInspector]
		public int lastChosenSubItemIndex = -1;
		[HideInInspector]
		public bool isCurrentPlaylistTrack;
		[HideInInspector]
		public float volumeExcludingCategory = 1.0f;
		[HideInInspector]
		public float volumeFromScriptCall = 1.0f;
		[HideInInspector]
		public float audioSource_MinDistance_Saved = 1.0f;
		[HideInInspector]
		public float audioSource_MaxDistance_Saved = 500.0f;

		private AudioSource source;
		private bool playing;
		private bool paused;
		private bool fadingIn;
		private bool fadingOut;
		private float fadeLength;
		private float fadeTime;
		private double startedPlayingAtTime;

		public AudioSubItem SubItem { get; set; }

		public AudioCategory Category { get; set; }

		public string AudioID { get; set; }

		/// <summary>
		/// The item whose sub item this object plays.
		/// </summary>
		public AudioItem AudioItem
		{
			get { return SubItem != null ? SubItem.item : null; }
		}

		/// <summary>
		/// True from Play until the object stops, paused or not.
		/// </summary>
		public bool IsPlaying
		{
			get { return playing; }
		}

		public bool IsPaused
		{
			get { return paused; }
		}

		public bool IsFadingOut
		{
			get { return fadingOut; }
		}

		public double StartedPlayingAtTime
		{
			get { return startedPlayingAtTime; }
		}

		public float AudioTime
		{
			get { return Source.time; }
		}

		public float ClipLength
		{
			get { return Source.clip != null ? Source.clip.length : 0.0f; }
		}

		private AudioSource Source
		{
			get
			{
				if (source == null)
				{
					source = GetComponent<AudioSource>();
				}
				return source;
			}
		}

		/// <summary>
		/// Resumes a paused object; starts a stopped one at once; a playing one goes on.
		/// </summary>
		public void Play()
		{
			if (paused)
			{
				paused = false;
				Source.UnPause();
			}
			else if (!playing)
			{
				Play(0.0f);
			}
		}

		public void Play(float delay)
		{
			playing = true;
			paused = false;
			fadingIn = false;
			fadingOut = false;
			startedPlayingAtTime = AudioManager.SystemTime;
			Source.PlayDelayed(delay);
			ApplyVolume();
		}

		public void Pause()
		{
			if (!playing || paused)
			{
				return;
			}
			paused = true;
			Source.Pause();
		}

		/// <summary>
		/// Stops at once and returns the object to its pool.
		/// </summary>
		public void Stop()
		{
			if (!playing)
			{
				return;
			}
			playing = false;
			paused = false;
			fadingIn = false;
			fadingOut = false;
			isCurrentPlaylistTrack = false;
			Source.Stop();
			if (OnFinishPlaying != null)
			{
				OnFinishPlaying(this);
			}
			ObjectPoolController.Destroy(gameObject);
		}

		/// <summary>
		/// Fades the volume out over fadeOutLength seconds, then stops; 0 or less stops at once.
		/// </summary>
		public void Stop(float fadeOutLength)
		{
			if (fadeOutLength <= 0 || paused)
			{
				Stop();
				return;
			}
			if (!playing || fadingOut)
			{
				return;
			}
			fadingIn = false;
			fadingOut = true;
			fadeLength = fadeOutLength;
			fadeTime = 0;
		}

		/// <summary>
		/// Raises the volume from silence to full over fadeInLength seconds.
		/// </summary>
		public void FadeIn(float fadeInLength)
		{
			if (fadeInLength <= 0)
			{
				return;
			}
			fadingOut = false;
			fadingIn = true;
			fadeLength = fadeInLength;
			fadeTime = 0;
			ApplyVolume();
		}

		/// <summary>
		/// Sets the source volume from the item volume, the category volume, the master volume and the fade.
		/// </summary>
		public void ApplyVolume()
		{
			float fade = 1.0f;
			if (fadingIn)
			{
				fade = Mathf.Clamp01(fadeTime / fadeLength);
			}
			else if (fadingOut)
			{
				fade = 1.0f - Mathf.Clamp01(fadeTime / fadeLength);
			}
			float categoryVolume = Category != null ? Category.VolumeTotal : 1.0f;
			float masterVolume = AudioManager.Instance != null ? AudioManager.Instance.Volume : 1.0f;
			Source.volume = TransformVolume(volumeExcludingCategory * categoryVolume * masterVolume * fade);
		}

		public bool DoesBelongToCategory(string categoryName)
		{
			return Category != null && Category.name == categoryName;
		}

		/// <summary>
		/// Gapless loop: the sub item's clip is set on the looping source, with no gap between repeats.
		/// </summary>
		public void CreateGaplessAudioClipTransition(AudioSubItem subItem)
		{
			Source.clip = subItem.clip;
		}

		public void UnloadAudioClip()
		{
			Source.clip = null;
		}

		private void Update()
		{
			if (!playing || paused)
			{
				return;
			}
			if (fadingIn || fadingOut)
			{
				fadeTime += Time.unscaledDeltaTime;
				if (fadingOut && fadeTime >= fadeLength)
				{
					Stop();
					return;
				}
				if (fadingIn && fadeTime >= fadeLength)
				{
					fadingIn = false;
				}
				ApplyVolume();
			}
			if (stopClipAtTime > 0 && Source.time >= stopClipAtTime)
			{
				Source.Stop();
			}
			if (Source.isPlaying)
			{
				return;
			}
			// The clip has ended. A playlist track hands on to the next one, which stops this one (and may reuse
			// this pooled object); without a next track, it stops on the next frame.
			if (isCurrentPlaylistTrack)
			{
				AudioManager.Instance.NotifyPlaylistTrackCompleteleyPlayed(this);
				return;
			}
			Stop();
		}

		/// <summary>
		/// Volume 0..1 as given to the source.
		/// </summary>
		public static float TransformVolume(float volume)
		{
			return Mathf.Clamp01(volume);
		}

		/// <summary>
		/// A pitch shift in semitones as a pitch factor: 12 doubles the pitch, -12 halves it.
		/// </summary>
		public static float TransformPitch(float pitchSemiTones)
		{
			return Mathf.Pow(2.0f, pitchSemiTones / 12.0f);
		}
	}
}
