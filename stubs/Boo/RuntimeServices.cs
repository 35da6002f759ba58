// Stand-in for Boo.Lang.Runtime.RuntimeServices (Boo runtime): the dynamic helpers that compiled UnityScript
// calls for loosely typed code: coercion, equality and string concatenation.
using System;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// Converts value to toType the way Boo's duck typing does: as is when it already fits, numbers by
		// conversion, otherwise through a user-defined implicit/explicit operator; else the value unchanged.
		public static object Coerce(object value, Type toType)
		{
			if (value == null) return null;
			Type fromType = value.GetType();
			if (toType.IsAssignableFrom(fromType)) return value;
			if (IsNumeric(Type.GetTypeCode(fromType)) && IsNumeric(Type.GetTypeCode(toType)))
				return Convert.ChangeType(value, toType);
			MethodInfo conversion = FindConversion(fromType, toType, "op_Implicit") ?? FindConversion(fromType, toType, "op_Explicit");
			if (conversion != null) return conversion.Invoke(null, new object[] { value });
			return value;
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs) return true;
			if (lhs == null) return NullEquality(rhs);
			if (rhs == null) return NullEquality(lhs);

			TypeCode lhsCode = Type.GetTypeCode(lhs.GetType());
			TypeCode rhsCode = Type.GetTypeCode(rhs.GetType());
			if (IsNumeric(lhsCode) && IsNumeric(rhsCode))
			{
				if (IsIntegral(lhsCode) && IsIntegral(rhsCode))
					return Convert.ToDecimal(lhs) == Convert.ToDecimal(rhs);
				return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			}

			Array lhsArray = lhs as Array;
			Array rhsArray = rhs as Array;
			if (lhsArray != null && rhsArray != null) return op_Equality(lhsArray, rhsArray);

			return lhs.Equals(rhs) || rhs.Equals(lhs);
		}

		public static bool op_Equality(Array lhs, Array rhs)
		{
			if (lhs == rhs) return true;
			if (lhs == null || rhs == null) return false;
			if (lhs.Length != rhs.Length) return false;
			for (int i = 0; i < lhs.Length; i++)
			{
				if (!EqualityOperator(lhs.GetValue(i), rhs.GetValue(i))) return false;
			}
			return true;
		}

		public static string op_Addition(string lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(object lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		// An object compared with null: the type's own == operator decides when it has one (so a destroyed
		// UnityEngine.Object equals null, as in Unity), else Equals.
		static bool NullEquality(object value)
		{
			for (Type t = value.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo op = t.GetMethod("op_Equality", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly, null, new Type[] { t, t }, null);
				if (op != null) return (bool)op.Invoke(null, new object[] { value, null });
			}
			return value.Equals(null);
		}

		static MethodInfo FindConversion(Type fromType, Type toType, string name)
		{
			foreach (Type owner in new Type[] { fromType, toType })
			{
				foreach (MethodInfo m in owner.GetMethods(BindingFlags.Public | BindingFlags.Static))
				{
					if (m.Name != name || m.ReturnType != toType) continue;
					ParameterInfo[] parameters = m.GetParameters();
					if (parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(fromType)) return m;
				}
			}
			return null;
		}

		static bool IsNumeric(TypeCode code)
		{
			return IsIntegral(code) || code == TypeCode.Single || code == TypeCode.Double || code == TypeCode.Decimal;
		}

		static bool IsIntegral(TypeCode code)
		{
			switch (code)
			{
				case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
					return true;
			}
			return false;
		}
	}
}
