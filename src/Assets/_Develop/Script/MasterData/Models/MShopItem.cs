using BombsParty.Purchase;

/// <summary>
/// ショップ商品マスターデータ
/// </summary>
public class MShopItem : ShopItemBase
{
	/// <summary>
	/// ショップのタブ
	/// </summary>
	public ShopShelf shelf;

	/// <summary>
	/// 決済としての商品情報
	/// </summary>
	public ProductDefine productDefine;

	/// <summary>値段</summary>
	public int _price;

	/// <summary>値段</summary>
	public override int price { get { return _price; } }
}
