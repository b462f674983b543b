// Stand-ins for UnityEngine.Coroutine and the yield instructions; EngineLoop runs them (see README,
// stubs/UnityEngine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal string m_methodName;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal float m_waitUntil;
		internal int m_stepFrame;
		internal bool m_done;
	}

	// Waits the given seconds of scaled time.
	public sealed partial class WaitForSeconds
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed partial class WaitForFixedUpdate
	{
	}
}
