/// <summary>
/// 支払いに使う通貨
/// </summary>
public enum GameCurrency
{
	REAL_MONEY = 0,	// 現金 (ストア購入)
	VC_COIN = 1,	// ワンダーコイン
	VC_STONE = 2,	// ワンダーストーン
}
