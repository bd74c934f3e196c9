/*
 * Reads and changes item counts stored per item ID in save data, with coin and stone as shortcuts
 * to master IDs 2 and 1. Counts are looked up through the master record, and a null master entry
 * reads as zero and cannot be changed. AddItem rejects any change that would go below zero.
 * Otherwise it saves the new total and then logs the change with both the delta and the result.
 */
using BombsParty.SaveData;

/// <summary>
/// 所持アイテムを管理するクラス
/// (出撃・バトルで使うアイテムの一覧は MgrPersonalItem.Battle.cs)
/// </summary>
public partial class MgrPersonalItem {
	/// <summary>
	/// These values are the IDs passed to the master lookup; the gaps separate general items (from
	/// 1), pre-sortie items (from 11) and battle items (from 21).
	/// </summary>
	public enum PersonalItemId {
		NONE = 0,
		WONDER_STONE = 1,
		WONDER_COIN = 2,
		STAGE_ADD_ENERGY = 11,
		STAGE_ADD_DROP_ITEM = 12,
		STAGE_ADD_DAMAGE_RATE = 13,
		BATTLE_SET_PARALIZE = 21,
		BATTLE_BREAK_OBJECT = 22,
		BATTLE_ADD_ENERGY = 23,
	}

	/// <summary>
	/// マスター取得
	/// </summary>
	public static MPersonalItem GetMItem(PersonalItemId itemId) {
		return MasterData.GetMPersonalItem((int)itemId);
	}

	public static MPersonalItem GetMItemCoin() {
		return GetMItem(PersonalItemId.WONDER_COIN);
	}

	public static MPersonalItem GetMItemStone() {
		return GetMItem(PersonalItemId.WONDER_STONE);
	}

	/// <summary>
	/// 所持数
	/// </summary>
	public static int GetItemNum(MPersonalItem mItem) {
		if(mItem == null) {
			return 0;
		}
		PPersonalItem data = SaveDataFunc.LoadData<PPersonalItem>(SaveDataKeyChain.P_PERSONAL_ITEM, mItem.itemId);
		return (data == null) ? 0 : data.num;
	}
	public static int GetItemNum(PersonalItemId itemId) {
		return GetItemNum(GetMItem(itemId));
	}

	public static int coinNum {
		get { return GetItemNum(PersonalItemId.WONDER_COIN); }
	}

	public static int stoneNum {
		get { return GetItemNum(PersonalItemId.WONDER_STONE); }
	}

	/// <summary>
	/// アイテム増減 (足りなければ false)
	/// </summary>
	public static bool AddItem(MPersonalItem mItem, int addNum, ItemChangeHistory.Reason reason) {
		return AddItem(mItem, addNum, new ItemChangeHistory.ChangeInfo(reason));
	}
	public static bool AddItem(MPersonalItem mItem, int addNum, ItemChangeHistory.ChangeInfo changeInfo) {
		if(mItem == null) {
			return false;
		}
		// A negative addNum spends items: 5 held with -3 saves 2, while -6 would give -1 and
		// returns false without saving or logging.
		int num = GetItemNum(mItem) + addNum;
		if(num < 0) {
			return false;
		}

		// A new record with only itemId and num set is written over the stored one.
		PPersonalItem data = new PPersonalItem();
		data.itemId = mItem.itemId;
		data.num = num;
		SaveDataFunc.SaveData(SaveDataKeyChain.P_PERSONAL_ITEM, data.itemId, data);

		ItemChangeHistory.Add(mItem, addNum, num, changeInfo);
		return true;
	}
}
