using System;

namespace VelvoNia.Helpers
{
	/// <summary>
	/// Item1 and Item2 (and Item3), compared by value.
	/// </summary>
	public class LanvoraTuple<T1, T2> : Tuple<T1, T2>
	{
		public LanvoraTuple(T1 item1, T2 item2) : base(item1, item2)
		{
		}
	}

	public class LanvoraTuple<T1, T2, T3> : Tuple<T1, T2, T3>
	{
		public LanvoraTuple(T1 item1, T2 item2, T3 item3) : base(item1, item2, item3)
		{
		}
	}
}
