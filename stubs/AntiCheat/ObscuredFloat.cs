// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat (Anti-Cheat Toolkit): a float kept as
// it is, converting to and from float without a cast, so the arithmetic and comparisons of float apply.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public partial struct ObscuredFloat
	{
		private float m_value;

		private ObscuredFloat(float value) { m_value = value; }

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.m_value; }

		public override string ToString() { return m_value.ToString(); }
	}
}
