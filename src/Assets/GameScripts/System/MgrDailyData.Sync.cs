/*
 * Downloads one day's data for a date index and converts the JSON reply into a PDailyData, which
 * is passed to Update. Sync waits for the request and returns without storing anything if it
 * fails. ReadRewards turns the rewards array of a login bonus or a shop item into RewardData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using BombsParty.SaveData;

/// <summary>
/// 日ごとのデータ: サーバからの取得
/// </summary>
public partial class MgrDailyData {
	/// <summary>
	/// サーバからその日のデータ (ログインボーナス、期間限定商品、広告回数) を受け取って保存
	/// </summary>
	public static IEnumerator Sync(int dateIndex) {
		ApiRequestBase api = new ApiRequestBase("daily_data");
		api.AddParam("date_index", dateIndex);
		yield return BackgroundThread.Start(api.Execute());

		if(!api.result) {
			yield break;
		}

		PDailyData data = new PDailyData();
		data.dateIndex = dateIndex;
		foreach(JsonElement bonusJson in api.data.GetProperty("login_bonus").EnumerateArray()) {
			DailyLoginBonus bonus = new DailyLoginBonus();
			bonus.rewardList.AddRange(ReadRewards(bonusJson));
			data.loginBonusList.Add(bonus);
		}
		foreach(JsonElement itemJson in api.data.GetProperty("shop_items").EnumerateArray()) {
			DailyShopItem item = new DailyShopItem();
			item.itemId = itemJson.GetProperty("item_id").GetInt32();
			// The currency string must equal a GameCurrency member name, or Enum.Parse throws.
			item.currency = (GameCurrency)Enum.Parse(typeof(GameCurrency), itemJson.GetProperty("currency").GetString());
			item._price = itemJson.GetProperty("price").GetInt32();
			item.limitNum = itemJson.GetProperty("limit").GetInt32();
			item.rewardList = ReadRewards(itemJson);
			data.shopItemList.Add(item);
		}
		data.movieAdsIncentive = api.data.GetProperty("movie_ads_incentive").GetInt32();
		Update(data);
	}

	/// <summary>
	/// Each entry needs type, id and num; the type is parsed by name into RewardType.
	/// </summary>
	static List<RewardData> ReadRewards(JsonElement json) {
		List<RewardData> rewards = new List<RewardData>();
		foreach(JsonElement reward in json.GetProperty("rewards").EnumerateArray()) {
			rewards.Add(new RewardData(
				(RewardType)Enum.Parse(typeof(RewardType), reward.GetProperty("type").GetString()),
				reward.GetProperty("id").GetInt32(),
				reward.GetProperty("num").GetInt32()));
		}
		return rewards;
	}
}
