// Stand-in for Boo.Lang.Runtime.RuntimeServices, the Boo runtime helpers that decompiled
// UnityScript calls: unboxing with numeric promotion, truth, coercion, equality and string
// addition, with Boo's semantics as the callers rely on them (see README, stubs/Boo).
using System;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		static IConvertible Numeric(object value)
		{
			IConvertible c = value as IConvertible;
			if (c == null)
				throw new InvalidCastException();
			switch (c.GetTypeCode())
			{
				case TypeCode.Boolean: case TypeCode.Char: case TypeCode.SByte: case TypeCode.Byte:
				case TypeCode.Int16: case TypeCode.UInt16: case TypeCode.Int32: case TypeCode.UInt32:
				case TypeCode.Int64: case TypeCode.UInt64: case TypeCode.Single: case TypeCode.Double:
				case TypeCode.Decimal:
					return c;
			}
			throw new InvalidCastException();
		}

		public static int UnboxInt32(object value)
		{
			if (value is int i)
				return i;
			return Numeric(value).ToInt32(null);
		}

		public static float UnboxSingle(object value)
		{
			if (value is float f)
				return f;
			return Numeric(value).ToSingle(null);
		}

		public static bool ToBool(object value)
		{
			if (value == null)
				return false;
			if (value is bool b)
				return b;
			if (value is string s)
				return s.Length != 0;
			if (value is IConvertible c && c.GetTypeCode() != TypeCode.Object && c.GetTypeCode() != TypeCode.DateTime)
				return c.ToDouble(null) != 0.0;
			return true;
		}

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
				return value;
			MethodInfo op = Conversion(value.GetType(), value.GetType(), toType) ?? Conversion(toType, value.GetType(), toType);
			if (op != null)
				return op.Invoke(null, new object[] { value });
			if (value is IConvertible && (toType.IsPrimitive || toType == typeof(decimal) || toType == typeof(string)))
				return Convert.ChangeType(value, toType);
			if (toType.IsEnum)
				return Enum.ToObject(toType, value);
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType);
		}

		static MethodInfo Conversion(Type on, Type from, Type to)
		{
			foreach (MethodInfo m in on.GetMethods(BindingFlags.Public | BindingFlags.Static))
				if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == to
					&& m.GetParameters()[0].ParameterType.IsAssignableFrom(from))
					return m;
			return null;
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (ReferenceEquals(lhs, rhs))
				return true;
			if (lhs == null)
				return rhs.Equals(null);
			if (rhs == null)
				return lhs.Equals(null);
			if (lhs is IConvertible a && rhs is IConvertible b && !(lhs is string) && !(rhs is string)
				&& a.GetTypeCode() != TypeCode.Object && b.GetTypeCode() != TypeCode.Object)
				return Numeric(a).ToDouble(null) == Numeric(b).ToDouble(null);
			return lhs.Equals(rhs);
		}

		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
	}
}
