using System.Globalization;

/// <summary>
/// 文字列操作
/// </summary>
public static class StringUtils
{
	/// <summary>
	/// 小数に変換 (変換できなければ defaultValue)
	/// </summary>
	public static float ParseFloat(string text, float defaultValue)
	{
		float value;
		if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
		{
			return value;
		}
		return defaultValue;
	}
}
