// Stand-in for UnityScript.Lang.Array (UnityScript runtime): UnityScript's growable, untyped Array.
using System.Collections;

namespace UnityScript.Lang
{
	public class Array : CollectionBase
	{
		public Array()
		{
		}

		public Array(params object[] items)
		{
			foreach (object item in items) InnerList.Add(item);
		}

		public int length
		{
			get { return InnerList.Count; }
		}

		// Adds the value at the end and returns the new length.
		public int push(object value)
		{
			InnerList.Add(value);
			return InnerList.Count;
		}

		// Reverses the array in place and returns it.
		public Array reverse()
		{
			InnerList.Reverse();
			return this;
		}
	}
}
