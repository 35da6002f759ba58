// Stand-in for UnityScript.Lang.UnityRuntimeServices (UnityScript runtime): the enumeration helpers behind a
// UnityScript `for (x in list)` loop, where assigning to x writes back into the list.
using System.Collections;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null) return new object[0].GetEnumerator();
			IEnumerator enumerator = obj as IEnumerator;
			if (enumerator != null) return enumerator;
			IList list = obj as IList;
			if (list != null) return new ListUpdateableEnumerator(list);
			return ((IEnumerable)obj).GetEnumerator();
		}

		public static void Update(IEnumerator enumerator, object newValue)
		{
			ListUpdateableEnumerator updateable = enumerator as ListUpdateableEnumerator;
			if (updateable != null) updateable.Update(newValue);
		}

		class ListUpdateableEnumerator : IEnumerator
		{
			readonly IList list;
			int current = -1;

			public ListUpdateableEnumerator(IList list)
			{
				this.list = list;
			}

			public object Current
			{
				get { return list[current]; }
			}

			public bool MoveNext()
			{
				current++;
				return current < list.Count;
			}

			public void Reset()
			{
				current = -1;
			}

			public void Update(object newValue)
			{
				if (!object.Equals(list[current], newValue)) list[current] = newValue;
			}
		}
	}
}
