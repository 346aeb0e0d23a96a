// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener (Unity engine): nothing is heard. The source keeps
// its settings and a play position on the Time.time clock: with a clip, isPlaying is true from Play until Stop, or,
// when not looping, until the clip's length has passed (a clip of length 0, such as a blank one, stops on the next
// frame).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		[SerializeField] private float m_Length;

		/// <summary>Seconds (0 for a blank clip).</summary>
		public float length { get { return m_Length; } }
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_audioClip;
		[SerializeField] private float m_Volume = 1f;
		[SerializeField] private float m_Pitch = 1f;
		[SerializeField] private bool m_Loop;
		[SerializeField] private float m_PanStereo;
		[SerializeField] private float m_MinDistance = 1f;
		[SerializeField] private float m_MaxDistance = 500f;

		private bool playing;
		private bool paused;
		// Time.time at which the play position was 0 (while playing and not paused).
		private float startedAt;
		// The position while paused, or the one the next Play starts from.
		private float heldPosition;

		public AudioClip clip
		{
			get { return m_audioClip; }
			set { m_audioClip = value; }
		}

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		public float pitch
		{
			get { return m_Pitch; }
			set { m_Pitch = value; }
		}

		public bool loop
		{
			get { return m_Loop; }
			set { m_Loop = value; }
		}

		public float panStereo
		{
			get { return m_PanStereo; }
			set { m_PanStereo = Mathf.Clamp(value, -1f, 1f); }
		}

		public float minDistance
		{
			get { return m_MinDistance; }
			set { m_MinDistance = value; }
		}

		public float maxDistance
		{
			get { return m_MaxDistance; }
			set { m_MaxDistance = value; }
		}

		private float ClipLength { get { return m_audioClip == null ? 0f : m_audioClip.length; } }

		public bool isPlaying
		{
			get
			{
				if (!playing || paused || m_audioClip == null)
					return false;
				if (m_Loop)
					return true;
				return Time.time <= startedAt + ClipLength;
			}
		}

		/// <summary>The play position in seconds.</summary>
		public float time
		{
			get
			{
				if (!playing || paused)
					return heldPosition;
				float position = Time.time - startedAt;
				if (position < 0f)
					return 0f;
				float length = ClipLength;
				if (length <= 0f)
					return 0f;
				return m_Loop ? position % length : Mathf.Min(position, length);
			}
			set
			{
				if (playing && !paused)
					startedAt = Time.time - value;
				else
					heldPosition = value;
			}
		}

		public void Play()
		{
			playing = true;
			paused = false;
			startedAt = Time.time - heldPosition;
			heldPosition = 0f;
		}

		public void PlayDelayed(float delay)
		{
			Play();
			startedAt += delay;
		}

		/// <summary>A fire-and-forget sound: does not change what the source is playing.</summary>
		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			heldPosition = 0f;
		}

		public void Pause()
		{
			if (!playing || paused)
				return;
			heldPosition = time;
			paused = true;
		}

		public void UnPause()
		{
			if (!paused)
				return;
			paused = false;
			startedAt = Time.time - heldPosition;
			heldPosition = 0f;
		}
	}
}
