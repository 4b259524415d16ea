// Stand-in for UnityScript.Lang.dll: the UnityScript runtime (Array, UnityBuiltins, UnityRuntimeServices) used by the compiled UnityScript code.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityScript.Lang
{
	public class Array : CollectionBase
	{
		public Array() { }
		public Array(IEnumerable items) { foreach (object o in items) InnerList.Add(o); }
		public int length { get { return InnerList.Count; } }
		public object this[int index] { get { return InnerList[index]; } set { InnerList[index] = value; } }
		public int Push(object value) { InnerList.Add(value); return InnerList.Count; }
		public object Pop() { object o = InnerList[InnerList.Count - 1]; InnerList.RemoveAt(InnerList.Count - 1); return o; }
		public string Join(string seperator) { return string.Join(seperator, InnerList.Cast<object>()); }
	}

	public static class UnityBuiltins
	{
		// JavaScript meaning: the leading number of the text; none gives 0 (int) / NaN (float).
		public static int parseInt(string value)
		{
			Match m = Regex.Match(value ?? "", @"^\s*[+-]?\d+");
			return m.Success ? (int)long.Parse(m.Value, CultureInfo.InvariantCulture) : 0;
		}

		public static float parseFloat(string value)
		{
			Match m = Regex.Match(value ?? "", @"^\s*[+-]?(\d+\.?\d*|\.\d+)([eE][+-]?\d+)?");
			return m.Success ? float.Parse(m.Value, CultureInfo.InvariantCulture) : float.NaN;
		}
	}

	public static class UnityRuntimeServices
	{
		class ListUpdateableEnumerator : IEnumerator
		{
			IList list; int index = -1;
			public ListUpdateableEnumerator(IList l) { list = l; }
			public object Current { get { return list[index]; } }
			public bool MoveNext() { return ++index < list.Count; }
			public void Reset() { index = -1; }
			public void Update(object value) { if (list[index] != value) list[index] = value; }
		}

		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj is IList) return new ListUpdateableEnumerator((IList)obj);
			if (obj is IEnumerator) return (IEnumerator)obj;
			return ((IEnumerable)obj).GetEnumerator();
		}

		public static void Update(IEnumerator e, object newValue)
		{
			if (e is ListUpdateableEnumerator) ((ListUpdateableEnumerator)e).Update(newValue);
		}
	}
}
