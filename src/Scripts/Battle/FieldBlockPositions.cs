using UnityEngine;

/// <summary>
/// フィールド座標情報
/// </summary>
public class FieldBlockPositions
{
	/// <summary>
	/// 基点座標
	/// </summary>
	public FieldPoint	basePoint;

	/// <summary>
	/// 横
	/// </summary>
	public int			width;

	/// <summary>
	/// 縦
	/// </summary>
	public int			height;

}
