/// <summary>
/// 期間限定 (日替わり) の商品
/// </summary>
public class DailyShopItem : ShopItemBase
{
	/// <summary>値段</summary>
	public int _price;

	/// <summary>一日に買える回数</summary>
	public int limitNum;

	/// <summary>今日買った回数</summary>
	public int boughtCount;

	/// <summary>値段 (買える回数を使い切ったら売り切れ)</summary>
	public override int price { get { return (boughtCount < limitNum) ? _price : 0; } }
}
