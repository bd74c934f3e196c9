/// <summary>
/// 個人アイテムのマスタ
/// </summary>
public class MPersonalItem
{
	/// <summary>
	/// 個人アイテムのID
	/// </summary>
	public int itemId;

	/// <summary>
	/// 名前
	/// </summary>
	public string name;

	/// <summary>
	/// 個人アイテムの説明文
	/// </summary>
	public string explanation;

	/// <summary>
	/// 効果値
	/// </summary>
	public int effectValue;
}
