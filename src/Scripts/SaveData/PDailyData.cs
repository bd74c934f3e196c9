/*
 * Per-day data holder; both lists start empty rather than null, so a new instance can be iterated
 * without a null check.
 */
using System.Collections.Generic;

namespace BombsParty.SaveData
{
	/// <summary>
	/// 日ごとのデータ (サーバから受け取る)
	/// </summary>
	public class PDailyData
	{
		/// <summary>日付 (TimeFunc.CurrentDateIndex)</summary>
		public int dateIndex;
		public List<DailyLoginBonus> loginBonusList = new List<DailyLoginBonus>();
		public List<DailyShopItem> shopItemList = new List<DailyShopItem>();
		/// <summary>広告視聴の回数</summary>
		public int movieAdsIncentive;
	}
}
