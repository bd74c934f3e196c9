using UnityEngine;

/// <summary>
/// ユーザーアイコンマスターデータ
/// </summary>
public class MUserIcon
{
	/// <summary>
	/// アイコンID
	/// </summary>
	public string iconId;

	/// <summary>
	/// ラベル
	/// </summary>
	public string label;

	/// <summary>
	/// リソースパス
	/// </summary>
	public string resourcePath;

	/// <summary>
	/// スケール
	/// </summary>
	public float scale;

	/// <summary>
	/// ピボット
	/// </summary>
	public Vector2 pivot;
}
