using UnityEngine;

/// <summary>
/// テキスト表示用
/// </summary>
public static class TextBuilderFunc
{
	/// <summary>
	/// B4CUBE フォント
	/// </summary>
	public static Font FONT_B4CUBE
	{
		get { return Resources.Load<Font>("Fonts/B4CUBE"); }
	}
}
