/// <summary>
/// 配列操作
/// </summary>
public static class ArrayUtils
{
	/// <summary>
	/// 末尾に要素を追加した新しい配列を返す
	/// </summary>
	public static T[] Add<T>(T[] array, T item)
	{
		// Always allocates a new array; an empty input gives a one-element result.
		T[] result = new T[array.Length + 1];
		array.CopyTo(result, 0);
		result[array.Length] = item;
		return result;
	}
}
