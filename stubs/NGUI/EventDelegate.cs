// Stand-in for NGUI's EventDelegate: a call kept in a widget's onClick/onChange list, either a
// method given in code or a script's method named as the inspector names it (target, method name).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public partial class EventDelegate
{
	public delegate void Callback();

	private Callback m_callback;
	private MonoBehaviour m_target;
	private string m_method_name;

	public EventDelegate(Callback call) { m_callback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { m_target = target; m_method_name = methodName; }

	public void Execute()
	{
		if (m_callback != null)
			m_callback();
		else if (m_target)
			m_target.GetType().GetMethod(m_method_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null).Invoke(m_target, null);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null)
				list[i].Execute();
	}
}
