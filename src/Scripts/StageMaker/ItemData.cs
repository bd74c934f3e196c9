/// <summary>
/// ステージに出現するフィールドアイテム
/// </summary>
public class ItemData
{
	/// <summary>
	/// フィールドアイテムID (MFieldItem)
	/// </summary>
	public int itemId;

	/// <summary>
	/// 出現の重み
	/// </summary>
	public double weight;
}
