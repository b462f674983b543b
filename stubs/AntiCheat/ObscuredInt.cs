// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredInt (Anti-Cheat Toolkit): an int kept as
// it is, converting to and from int without a cast, so the arithmetic and comparisons of int apply.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public partial struct ObscuredInt
	{
		private int m_value;

		private ObscuredInt(int value) { m_value = value; }

		public int ToInt() { return m_value; }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.m_value; }

		public override string ToString() { return m_value.ToString(); }
	}
}
