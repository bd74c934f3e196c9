using System.Collections.Generic;

/// <summary>
/// リスト操作
/// </summary>
public static class ListUtils
{
	/// <summary>
	/// 要素を並べたリストを作る
	/// </summary>
	public static List<T> ToList<T>(params T[] items)
	{
		return new List<T>(items);
	}
}
