/*
 * Builds stage-lock rows that open the first stage of worlds 2 to 7 at rank thresholds rising by
 * 60, from 60 up to 360.
 */
using System.Collections.Generic;

/// <summary>
/// ステージロックデータを作るクラス
/// </summary>
public class DummyMStageLock
{
	/// <summary>
	/// ステージロックデータを作成
	/// </summary>
	/// <returns>ステージロックデータ</returns>
	public static List<MStageLock> GetDataList ()
	{
		List<MStageLock> list = new List<MStageLock>();

		AddData(list, "2-1", 60);
		AddData(list, "3-1", 120);
		AddData(list, "4-1", 180);
		AddData(list, "5-1", 240);
		AddData(list, "6-1", 300);
		AddData(list, "7-1", 360);
		return list;
	}

	private static void AddData(List<MStageLock> list, string stageId, int rankNum) {
		MStageLock data = new MStageLock();
		// Stored ids carry the "stage" prefix, e.g. "2-1" becomes "stage2-1".
		data.stageId = "stage" + stageId;
		data.openRankNum = rankNum;
		list.Add(data);
	}

}
