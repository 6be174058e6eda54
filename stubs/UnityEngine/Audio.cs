// Stand-in for the Unity engine: AudioClip and AudioSource (silent; playback is timed by Time.time).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		/// <summary>
		/// channels and stream are ignored and no sample data is kept, unlike Unity's
		/// AudioClip.Create.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.samples = lengthSamples;
			clip.frequency = frequency;
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		private bool m_Playing;
		private float m_StartTime, m_PausedAt = -1f;

		private float Elapsed { get { return m_PausedAt >= 0f ? m_PausedAt : (Time.time - m_StartTime) * Mathf.Abs(pitch); } }

		public bool isPlaying
		{
			get { return m_Playing && m_PausedAt < 0f && clip != null && (loop || Elapsed < clip.length); }
		}

		public float time
		{
			get { return clip == null || clip.length <= 0f ? 0f : loop ? Mathf.Repeat(Elapsed, clip.length) : Mathf.Min(Elapsed, clip.length); }
		}

		public void Play()
		{
			if (m_PausedAt >= 0f) { m_StartTime = Time.time - m_PausedAt / Mathf.Max(Mathf.Abs(pitch), 1e-6f); m_PausedAt = -1f; }
			else m_StartTime = Time.time;
			m_Playing = true;
		}

		public void Pause() { if (m_Playing && m_PausedAt < 0f) m_PausedAt = Elapsed; }
		public void Stop() { m_Playing = false; m_PausedAt = -1f; }
	}
}
