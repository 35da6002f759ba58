// Stand-in for the MEService-family helper MEArray: AddItemToArray returns a copy of the array with the item appended.
public static class MEArray
{
	public static T[] AddItemToArray<T>(T[] array, T item)
	{
		int n = array == null ? 0 : array.Length;
		T[] result = new T[n + 1];
		if (n > 0) System.Array.Copy(array, result, n);
		result[n] = item;
		return result;
	}
}
