// Stand-in for UnityEngine's audio (AudioSource, AudioListener, AudioClip): nothing is heard.
// A source keeps its settings and its play position, which runs on with the real-time clock while
// it plays; a clip that is not looped stops at its end (see README, stubs/UnityEngine).
namespace UnityEngine
{
	public sealed partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool ignoreListenerVolume;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		bool m_playing;
		float m_time, m_clock;

		public bool isPlaying { get { Advance(); return m_playing; } }

		public float time
		{
			get { Advance(); return m_time; }
			set { Advance(); m_time = value; }
		}

		// Plays from the current position (0 after Stop or the clip's end, or where time was set).
		public void Play() { Advance(); m_playing = clip != null; }
		public void Pause() { Advance(); m_playing = false; }
		public void Stop() { Advance(); m_playing = false; m_time = 0f; }

		void Advance()
		{
			float now = Time.realtimeSinceStartup;
			float dt = now - m_clock;
			m_clock = now;
			if (!m_playing || dt <= 0f)
				return;
			m_time += dt * pitch;
			float length = clip == null ? 0f : clip.length;
			if (m_time < length)
				return;
			if (loop && length > 0f)
				m_time %= length;
			else
			{
				m_playing = false;
				m_time = 0f;
			}
		}
	}

	public sealed partial class AudioListener : Behaviour
	{
		public static float volume = 1f;

		// A clean engine (EngineLoop.Reset): full volume.
		internal static void Reset() { volume = 1f; }
	}

	public sealed partial class AudioClip : Object
	{
		float m_length;

		public float length { get { return m_length; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, m_length = (float)lengthSamples / frequency };
		}
	}
}
