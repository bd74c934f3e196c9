/*
 * Builds an in-memory list of shop items grouped by shelf. For each group, GetDataList sets the
 * shelf, currency and reward type once, then calls AddData for every row. The eight-argument
 * AddData forwards to the full overload with null names and sprite path. The full overload builds
 * one MShopItem whose itemId combines the shelf value with the per-shelf number and whose reward
 * list holds exactly one reward. Rows are appended in call order, so the result is ordered by
 * shelf group as written.
 */
using System.Collections.Generic;

/// <summary>
/// ショップアイテムデータを作るクラス
/// </summary>
public class DummyMShopItem
{
	/// <summary>
	/// ショップアイテムデータを作成
	/// </summary>
	/// <returns>ショップアイテムデータ</returns>
	public static List<MShopItem> GetDataList ()
	{
		// Every row is appended to this list by AddData before it is returned.
		List<MShopItem> list = new List<MShopItem>();

		// Battle-item rows use the short overload, so their display names, sprite path and product
		// define stay null; the id argument (11–13, 21–23) is the reward's id, while 1–6 is the
		// number within the shelf.
		ShopShelf shelf = ShopShelf.BATTLE_ITEM;
		GameCurrency currency = GameCurrency.VC_STONE;
		RewardType type = RewardType.PERSONAL_ITEM;
		AddData(list, 1, shelf, currency, 100, type, 11, 1);
		AddData(list, 2, shelf, currency, 100, type, 12, 1);
		AddData(list, 3, shelf, currency, 100, type, 13, 1);
		AddData(list, 4, shelf, currency, 100, type, 21, 1);
		AddData(list, 5, shelf, currency, 100, type, 22, 1);
		AddData(list, 6, shelf, currency, 100, type, 23, 1);

		// Per-shelf numbers restart at 1; itemIds stay distinct from the battle-item rows only
		// because AddData offsets them by shelf, as long as the two shelf values differ.
		shelf = ShopShelf.WONDER_COIN;
		currency = GameCurrency.VC_STONE;
		type = RewardType.PERSONAL_ITEM;
		// id stays fixed across this group, so every coin row rewards the same personal item and
		// only num (1000, 10000, 100000) changes.
		int id = 2;
		AddData(list, 1, shelf, currency, 60, type, id, 1000, "x1000", "ワンダーコイン 1000枚", "Sprites/Shop/wc1");
		AddData(list, 2, shelf, currency, 500, type, id, 10000, "x10000", "ワンダーコイン 10000枚", "Sprites/Shop/wc2");
		AddData(list, 3, shelf, currency, 4500, type, id, 100000, "x100000", "ワンダーコイン 100000枚", "Sprites/Shop/wc3");

		shelf = ShopShelf.TREASURE_BOX;
		currency = GameCurrency.VC_STONE;
		// With RewardType.TREASURE_BOX, id 12, 13 and 14 name the box to grant rather than a
		// personal item.
		type = RewardType.TREASURE_BOX;
		AddData(list, 1, shelf, currency, 200, type, 12, 1);
		AddData(list, 2, shelf, currency, 800, type, 13, 1);
		AddData(list, 3, shelf, currency, 4000, type, 14, 1);

		shelf = ShopShelf.WONDER_STONE;
		// Only this group passes a ProductDefine, tying each row to a store product, and its
		// currency is REAL_MONEY rather than VC_STONE.
		currency = GameCurrency.REAL_MONEY;
		type = RewardType.PERSONAL_ITEM;
		id = 1;
		AddData(list, 1, shelf, currency, 120, type, id, 80, "x80", "ワンダーストーン 80個", "Sprites/Shop/ws1", BombsParty.Purchase.ProductDefine.WONDER_STONE_80);
		AddData(list, 2, shelf, currency, 480, type, id, 400, "x400", "ワンダーストーン 400個", "Sprites/Shop/ws2", BombsParty.Purchase.ProductDefine.WONDER_STONE_400);
		AddData(list, 3, shelf, currency, 1200, type, id, 1200, "x1200", "ワンダーストーン 1200個", "Sprites/Shop/ws3", BombsParty.Purchase.ProductDefine.WONDER_STONE_1200);
		AddData(list, 4, shelf, currency, 3600, type, id, 3700, "x3700", "ワンダーストーン 3700個", "Sprites/Shop/ws4", BombsParty.Purchase.ProductDefine.WONDER_STONE_3700);
		AddData(list, 5, shelf, currency, 4800, type, id, 5300, "x5300", "ワンダーストーン 5300個", "Sprites/Shop/ws5", BombsParty.Purchase.ProductDefine.WONDER_STONE_5300);
		AddData(list, 6, shelf, currency, 9800, type, id, 12000, "x12000", "ワンダーストーン 12000個", "Sprites/Shop/ws6", BombsParty.Purchase.ProductDefine.WONDER_STONE_12000);

		return list;
	}

	/// <summary>
	/// Short overload for rows with no display text: it passes null for shortName, fullName and
	/// spritePath, and productDefine takes its default of null.
	/// </summary>
	private static void AddData (List<MShopItem> list, int itemId, ShopShelf shelf, GameCurrency currency, int price, RewardType type, int id, int num)
	{
		AddData(list, itemId, shelf, currency, price, type, id, num, null, null, null);
	}

	private static void AddData (List<MShopItem> list, int itemId, ShopShelf shelf, GameCurrency currency, int price, RewardType type, int id, int num,
		string shortName, string fullName, string spritePath, BombsParty.Purchase.ProductDefine productDefine = null)
	{
		MShopItem itemData = new MShopItem();
		// The per-shelf number is offset by the shelf value times 1000, e.g. shelf value 2 and
		// itemId 3 give 2003; ids from different shelves stay apart only while itemId stays
		// between 0 and 999.
		itemData.itemId = (int)shelf * 1000 + itemId;
		itemData.shelf = shelf;
		itemData.currency = currency;
		itemData._price = price;
		itemData.shortNameDefine = shortName;
		itemData.fullNameDefine = fullName;
		itemData.spritePath = spritePath;
		// Each item gets a fresh list with a single reward built from type, id and num, so a row
		// cannot carry more than one reward through this helper.
		itemData.rewardList = new List<RewardData>();
		itemData.rewardList.Add(new RewardData(type, id, num));
		itemData.productDefine = productDefine;
		list.Add(itemData);
	}
}
