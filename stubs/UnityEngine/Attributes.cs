// Stand-in for the UnityEngine attributes the scripts carry (see README, stubs/UnityEngine).
using System;

namespace UnityEngine
{
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class HideInInspector : Attribute { }
	public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } }
}
