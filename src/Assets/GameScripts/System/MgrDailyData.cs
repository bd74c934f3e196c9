/*
 * Stores one daily record per date index, plus a copy of the latest record under ID 0, both under
 * the same save key. Update writes both, so GetLastValidData returns the most recently saved
 * record even on a day that has none. Shop checks find the item by ID in today's record and
 * compare its bought count with its limit.
 */
using BombsParty.SaveData;

/// <summary>
/// 日ごとのデータ (ログインボーナス、期間限定商品、広告回数) を管理するクラス
/// (サーバからの取得 Sync は別ファイル)
/// </summary>
public partial class MgrDailyData {
	/// <summary>最後に受け取ったデータを保存しておくID</summary>
	const int LAST_DATA_ID = 0;

	/// <summary>
	/// 今日のデータ
	/// </summary>
	public static PDailyData Get() {
		return Get(TimeFunc.CurrentDateIndex);
	}

	/// <summary>
	/// 日付指定で取得 (まだ受け取っていなければ null)
	/// </summary>
	public static PDailyData Get(int dateIndex) {
		return SaveDataFunc.LoadData<PDailyData>(SaveDataKeyChain.P_DAILY_DATA, dateIndex);
	}

	/// <summary>
	/// 最後に受け取ったデータ
	/// </summary>
	public static PDailyData GetLastValidData() {
		return SaveDataFunc.LoadData<PDailyData>(SaveDataKeyChain.P_DAILY_DATA, LAST_DATA_ID);
	}

	/// <summary>
	/// 保存
	/// </summary>
	public static void Update(PDailyData data) {
		SaveDataFunc.SaveData(SaveDataKeyChain.P_DAILY_DATA, data.dateIndex, data);
		SaveDataFunc.SaveData(SaveDataKeyChain.P_DAILY_DATA, LAST_DATA_ID, data);
	}

	/// <summary>
	/// 今日の商品の中から探す
	/// </summary>
	static DailyShopItem FindTodayItem(PDailyData data, DailyShopItem item) {
		if(data == null) {
			return null;
		}
		foreach(DailyShopItem todayItem in data.shopItemList) {
			if(todayItem.itemId == item.itemId) {
				return todayItem;
			}
		}
		return null;
	}

	/// <summary>
	/// 今買える商品か (今日の商品で、購入回数が残っている)
	/// </summary>
	public static bool IsEnableShopItem(DailyShopItem item) {
		DailyShopItem todayItem = FindTodayItem(Get(), item);
		// An item is not buyable when it is missing from today's list or today has no record;
		// boughtCount 2 with limitNum 3 is buyable, but 3 of 3 is not.
		return todayItem != null && todayItem.boughtCount < todayItem.limitNum;
	}

	/// <summary>
	/// 購入回数を増やす
	/// </summary>
	public static void IncShopBoughtCount(DailyShopItem item) {
		// The caller's object is incremented even when today's record lacks the item; only a
		// matching entry in today's record is saved.
		++item.boughtCount;

		PDailyData data = Get();
		DailyShopItem todayItem = FindTodayItem(data, item);
		if(todayItem != null) {
			++todayItem.boughtCount;
			Update(data);
		}
	}
}
