// Stand-in for UnityEngine's audio (AudioSource, AudioListener, AudioClip): nothing is heard; a
// source keeps its settings and a clip its length (see README, stubs/UnityEngine).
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
		public float time;

		public void Play() { }
		public void Pause() { }
		public void Stop() { }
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
