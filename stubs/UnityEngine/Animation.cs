// Stand-in for UnityEngine's legacy animation (Animation, AnimationState, AnimationClip,
// AnimationCurve, Keyframe, WrapMode). Nothing is posed: the states keep their time, speed,
// weight and enabled flag, and a playing state's time runs on with the game clock by its speed;
// a Once clip stops at its end and rewinds, as in Unity (see README, stubs/UnityEngine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0 }

	public sealed partial class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		// The clips and their names are what Instantiate copies; the states are this component's own.
		AnimationClip[] m_clips = new AnimationClip[0];
		string[] m_names = new string[0];
		readonly List<AnimationState> m_states = new List<AnimationState>();

		List<AnimationState> States
		{
			get
			{
				if (m_states.Count != m_names.Length)
				{
					m_states.Clear();
					for (int i = 0; i < m_names.Length; i++)
						m_states.Add(new AnimationState(this, m_clips[i], m_names[i]));
				}
				return m_states;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in States)
					if (s.name == name)
						return s;
				return null;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States)
					if (s.enabled)
						return true;
				return false;
			}
		}

		public int GetClipCount() { return States.Count; }

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			Resize(m_names.Length + 1);
			m_clips[m_clips.Length - 1] = clip;
			m_names[m_names.Length - 1] = newName;
			m_states.Add(new AnimationState(this, clip, newName));
		}

		public void RemoveClip(string clipName) { Remove(s => s.name == clipName); }
		public void RemoveClip(AnimationClip clip) { Remove(s => s.clip == clip); }

		void Remove(System.Predicate<AnimationState> match)
		{
			List<AnimationState> states = States;
			for (int i = states.Count - 1; i >= 0; i--)
			{
				if (!match(states[i]))
					continue;
				states.RemoveAt(i);
				System.Array.Copy(m_clips, i + 1, m_clips, i, m_clips.Length - i - 1);
				System.Array.Copy(m_names, i + 1, m_names, i, m_names.Length - i - 1);
				Resize(m_names.Length - 1);
			}
		}

		void Resize(int n)
		{
			System.Array.Resize(ref m_clips, n);
			System.Array.Resize(ref m_names, n);
		}

		// Plays the default clip's state (the clip must have been added); other states stop. A state
		// that already plays goes on from where it is.
		public bool Play()
		{
			foreach (AnimationState s in States)
				if (clip != null && s.clip == clip)
					return Play(s);
			return false;
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			return state != null && Play(state);
		}

		bool Play(AnimationState state)
		{
			foreach (AnimationState s in States)
				if (s != state && s.enabled)
					s.Stop();
			state.weight = 1f;
			state.enabled = true;
			return true;
		}

		// Stops every state and rewinds it to the start.
		public void Stop()
		{
			foreach (AnimationState s in States)
				s.Stop();
		}

		// Samples the states at their current time; nothing is posed here.
		public void Sample()
		{
			foreach (AnimationState s in States)
				s.Advance();
		}

		public IEnumerator GetEnumerator() { return new List<AnimationState>(States).GetEnumerator(); }
	}

	public sealed partial class AnimationState
	{
		readonly Animation m_animation;
		public readonly AnimationClip clip;
		public string name;
		public float weight;
		bool m_enabled;
		float m_time, m_speed = 1f, m_clock;

		internal AnimationState(Animation animation, AnimationClip clip, string name)
		{
			m_animation = animation;
			this.clip = clip;
			this.name = name;
		}

		public static implicit operator bool(AnimationState state) { return state != null; }

		public float length { get { return clip == null ? 0f : clip.length; } }

		public bool enabled
		{
			get { Advance(); return m_enabled; }
			set { Advance(); m_enabled = value; }
		}

		public float time
		{
			get { Advance(); return m_time; }
			set { Advance(); m_time = value; }
		}

		public float speed
		{
			get { Advance(); return m_speed; }
			set { Advance(); m_speed = value; }
		}

		internal void Stop()
		{
			Advance();
			m_enabled = false;
			m_time = 0f;
		}

		// Runs the time on by the clock since the last look, while the state and its component play.
		internal void Advance()
		{
			float now = Time.time;
			float dt = now - m_clock;
			m_clock = now;
			if (!m_enabled || dt <= 0f || !m_animation.enabled || !m_animation.gameObject.activeInHierarchy)
				return;
			m_time += dt * m_speed;
			WrapMode mode = m_animation.wrapMode;
			if (mode == WrapMode.Once || mode == WrapMode.Default)
			{
				if ((m_speed >= 0f && m_time >= length) || (m_speed < 0f && m_time <= 0f))
				{
					m_enabled = false;
					m_time = 0f;
				}
			}
		}
	}

	public sealed partial class AnimationClip : Object
	{
		float m_length;

		public float length { get { return m_length; } }

		// Keeps the curve's span: the clip lasts until the last key of its curves.
		public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
		{
			if (curve != null && curve.keys.Length != 0)
				m_length = Mathf.Max(m_length, curve.keys[curve.keys.Length - 1].time);
		}
	}

	public partial struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public sealed partial class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

		// Hermite interpolation between the keys with flat tangents; clamped outside the keys.
		public float Evaluate(float time)
		{
			if (keys.Length == 0)
				return 0f;
			if (time <= keys[0].time)
				return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (time > keys[i].time)
					continue;
				Keyframe a = keys[i - 1], b = keys[i];
				float dt = b.time - a.time;
				if (dt <= 0f)
					return b.value;
				float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
				return (2f * t3 - 3f * t2 + 1f) * a.value + (-2f * t3 + 3f * t2) * b.value;
			}
			return keys[keys.Length - 1].value;
		}
	}
}
