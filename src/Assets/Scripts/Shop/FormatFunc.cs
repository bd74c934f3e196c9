using System.Globalization;

/// <summary>
/// 表示用の書式
/// </summary>
public static class FormatFunc
{
	/// <summary>
	/// 3桁区切りの数値文字列 (例: 12,345)
	/// </summary>
	public static string MakeNumberText(int value)
	{
		return value.ToString("#,0", CultureInfo.InvariantCulture);
	}
}
