// Stand-in for Boo.Lang.dll: the Boo runtime (generator base classes, DuckTyped, RuntimeServices) used by the Boo/UnityScript-compiled code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
	{
		protected int _state;
		protected T _current;
		public T Current { get { return _current; } }
		object IEnumerator.Current { get { return _current; } }
		public virtual void Dispose() { }
		public void Reset() { throw new NotSupportedException(); }
		public abstract bool MoveNext();
		protected bool Yield(int state, T value) { _state = state; _current = value; return true; }
		protected bool YieldDefault(int state) { _state = state; _current = default(T); return true; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public class DuckTypedAttribute : Attribute { }
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		static bool IsNumeric(object o) { TypeCode t = Type.GetTypeCode(o.GetType()); return t >= TypeCode.SByte && t <= TypeCode.Decimal; }

		static IConvertible Unboxable(object o)
		{
			TypeCode t = Type.GetTypeCode(o.GetType());
			if (t < TypeCode.Boolean || t > TypeCode.Decimal) throw new InvalidCastException("Cannot unbox " + o.GetType() + " as a number.");
			return (IConvertible)o;
		}

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (IsNumeric(value) && Type.GetTypeCode(toType) >= TypeCode.Char && Type.GetTypeCode(toType) <= TypeCode.Decimal) return Convert.ChangeType(value, toType);
			return value;
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs) return true;
			if (lhs == null || rhs == null) return false;
			if (IsNumeric(lhs) && IsNumeric(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			return lhs.Equals(rhs);
		}

		public static bool ToBool(object value)
		{
			if (value == null) return false;
			if (value is bool) return (bool)value;
			if (value is string) return ((string)value).Length != 0;
			if (IsNumeric(value)) return Convert.ToDouble(value) != 0;
			return true;
		}

		public static int UnboxInt32(object value) { return Unboxable(value).ToInt32(null); }
		public static float UnboxSingle(object value) { return Unboxable(value).ToSingle(null); }

		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
		public static string op_Addition(string lhs, object rhs) { return lhs + rhs; }
		public static string op_Addition(object lhs, string rhs) { return lhs + rhs; }
	}
}
