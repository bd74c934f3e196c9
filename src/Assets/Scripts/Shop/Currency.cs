/// <summary>
/// 通貨の別名
/// </summary>
public class Currency
{
	/// <summary>現金</summary>
	public const GameCurrency MONEY = GameCurrency.REAL_MONEY;
}
