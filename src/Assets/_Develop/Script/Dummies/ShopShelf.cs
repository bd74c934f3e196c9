/// <summary>
/// ショップの棚 (商品IDは 棚*1000+番号)
/// </summary>
public enum ShopShelf
{
	BATTLE_ITEM = 1,	// ミッション用アイテム
	TREASURE_BOX = 2,	// コンテナ
	WONDER_COIN = 3,	// ワンダーコイン
	WONDER_STONE = 4,	// ワンダーストーン
}
