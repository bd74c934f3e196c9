using System;
using System.Collections;
using System.Text.Json;
using BombsParty.SaveData;

/// <summary>
/// 日ごとのデータ: サーバからの取得
/// </summary>
public partial class MgrDailyData {
	/// <summary>
	/// サーバからその日のデータ (ログインボーナス、広告回数) を受け取って保存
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
			foreach(JsonElement reward in bonusJson.GetProperty("rewards").EnumerateArray()) {
				bonus.rewardList.Add(new RewardData(
					(RewardType)Enum.Parse(typeof(RewardType), reward.GetProperty("type").GetString()),
					reward.GetProperty("id").GetInt32(),
					reward.GetProperty("num").GetInt32()));
			}
			data.loginBonusList.Add(bonus);
		}
		data.movieAdsIncentive = api.data.GetProperty("movie_ads_incentive").GetInt32();
		Update(data);
	}
}
