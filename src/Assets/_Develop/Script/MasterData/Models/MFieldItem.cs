using System.Collections.Generic;

/// <summary>
/// フィールドアイテムマスターデータ
/// </summary>
public class MFieldItem
{
	/// <summary>
	/// フィールドアイテムID
	/// </summary>
	public int fieldItemId;

	/// <summary>
	/// フィールドアイテム名
	/// </summary>
	public string name;

	/// <summary>
	/// フィールドアイテムの説明
	/// </summary>
	public string explanation;

	/// <summary>
	/// 画像名
	/// </summary>
	public string imageName;

	/// <summary>
	/// ブロックエフェクト
	/// </summary>
	public List<BlockEffect> blockEffects;
}
