using System.Collections.Generic;

/// <summary>
/// ガチャ用ダミーデータクラス
/// </summary>
public class DummyMTreasureBox
{
	/// <summary>
	/// チュートリアル宝箱ID
	/// </summary>
	public const int TUTORIAL_BOX_ID = 2;

	/// <summary>
	/// ミッション失敗用ガチャID
	/// </summary>
	public const int MISSION_FAILED_BOX_ID = 5;

	/// <summary>
	/// ミッション失敗用報酬数
	/// </summary>
	public const int MISSION_FAILED_BOX_NUM = 1;

	/// <summary>
	/// ガチャ情報を作成
	/// </summary>
	/// <returns></returns>
	public static List<MTreasureBox> GetDataList()
	{
		List<MTreasureBox> list = new List<MTreasureBox>();

		// Normal weights sum to 1.0 (0.88 + 0.1 + 0.0175 + 0.0025). Bonus weights also sum to 1.0
		// (0.7375 + 0.2 + 0.0525 + 0.01).
		AddData(list, 1, 1, false, "コンテナ", 0.88f, 0.7375f, 3, 100, 120, 3, 0,0,0, ReflectorRarity.N);
		AddData(list, 2, 2, false, "ステキなコンテナ", 0.1f, 0.2f, 8, 500, 600, 10, 1, 0, 0, ReflectorRarity.R);
		AddData(list, 3, 3, false, "オカシなコンテナ", 0.0175f, 0.0525f, 12, 1000, 1200, 50, 5, 1, 0, ReflectorRarity.SR);
		AddData(list, 4, 4, false, "フシギなコンテナ", 0.0025f, 0.01f, 24, 5000, 6000, 200, 50, 5, 1, ReflectorRarity.WR);
		// Extra boxes have zero weight in both draws and zero open time. Box 5 has rewardNum 1,
		// which equals MISSION_FAILED_BOX_NUM.
		AddData(list, 5, 5, true,  "ソマツなコンテナ", 0.0f, 0.0f, 0, 50, 60, 1, 0, 0, 0, ReflectorRarity.N);
		// Ids 12–14 reuse the image, coins, reward count and guarantees of boxes 2–4.
		AddData(list, 12, 2, true, "ステキなコンテナ", 0.0f, 0.0f, 0, 500, 600, 10, 1, 0, 0, ReflectorRarity.R);
		AddData(list, 13, 3, true, "オカシなコンテナ", 0.0f, 0.0f, 0, 1000, 1200, 50, 5, 1, 0, ReflectorRarity.SR);
		AddData(list, 14, 4, true, "フシギなコンテナ", 0.0f, 0.0f, 0, 5000, 6000, 200, 50, 5, 1, ReflectorRarity.WR);

		return list;
	}

	/// <summary>
	/// 抽選用データを作成
	/// </summary>
	/// <param name="list"></param>
	/// <param name="treasureBoxId"> 宝箱ID </param>
	/// <param name="imageId"> 宝箱の絵ID </param>
	/// <param name="isExtraBox"> ボーナス宝箱か </param>
	/// <param name="name"> 宝箱名 </param>
	/// <param name="awNormal"> 通常時の出現確率 </param>
	/// <param name="awBonus"> ボーナス時の出現確率 </param>
	/// <param name="openHours"> 時間経過までにかかる時間 </param>
	/// <param name="coinFrom"> ボーナスコイン数の下限 </param>
	/// <param name="coinTo"> ボーナスコイン数の上限 </param>
	/// <param name="rewardNum"> ガチャの報酬数 </param>
	/// <param name="fixNum1"> 報酬1が出現する最低数未満になったら強制的に保障する数 </param>
	/// <param name="fixNum2"> 報酬2が出現する最低数未満になったら強制的に保障する数 </param>
	/// <param name="fixNum3"> 報酬3が出現する最低数未満になったら強制的に保障する数 </param>
	/// <param name="rarity"> ガチャの排出確率（この宝箱のレア度） </param>
	private static void AddData(List<MTreasureBox> list, int treasureBoxId, int imageId, bool isExtraBox, string name, float awNormal, float awBonus, int openHours,
		int coinFrom, int coinTo, int rewardNum, int fixNum1, int fixNum2, int fixNum3, ReflectorRarity rarity)
	{
		MTreasureBox data = new MTreasureBox();
		data.treasureBoxId = treasureBoxId;
		data.imageId = imageId;
		data.isExtraBox = isExtraBox;
		data.appearWeightNormal = awNormal;
		// The awBonus argument is stored as appearWeightClear.
		data.appearWeightClear = awBonus;
		// Hours are converted to seconds, so 3 gives 10800 and 24 gives 86400.
		data.openSeconds = openHours * 60 * 60;
		data.name = name;
		data.coinFrom = coinFrom;
		data.coinTo = coinTo;
		data.rewardNum = rewardNum;
		// The array is indexed by the rarity cast to int, so every rarity value must be below 5.
		// The N slot is always 0, and fixNum1..3 fill R, SR and WR.
		data.fixNums = new int[5];
		data.fixNums[(int)ReflectorRarity.N] = 0;
		data.fixNums[(int)ReflectorRarity.R] = fixNum1;
		data.fixNums[(int)ReflectorRarity.SR] = fixNum2;
		data.fixNums[(int)ReflectorRarity.WR] = fixNum3;
		data.rarity = rarity;
		list.Add(data);
	}

	/// <summary>
	/// レア度に応じた確率を取り出す
	/// </summary>
	/// <param name="rarity"> レア度 </param>
	/// <returns> レア度に応じた確率 </returns>
	public static float GetCardRarityProbability(ReflectorRarity rarity)
	{
		// The values are percentages that sum to 100 (0.2 + 1.8 + 12 + 86). Any other rarity gets
		// 0.
		switch (rarity)
		{
			case ReflectorRarity.WR: return 0.2f;
			case ReflectorRarity.SR: return 1.8f;
			case ReflectorRarity.R: return 12f;
			case ReflectorRarity.N: return 86f;
			default: return 0;
		}
	}

	/// <summary>
	/// レア度に応じた上限を取り出す
	/// </summary>
	/// <param name="rarity"> レア度 </param>
	/// <returns> レア度に応じた上限 </returns>
	public static int GetMaxCardsPerBox(ReflectorRarity rarity)
	{
		// Any other rarity gets a cap of 0.
		switch (rarity)
		{
			case ReflectorRarity.WR: return 2;
			case ReflectorRarity.SR: return 3;
			case ReflectorRarity.R: return 5;
			case ReflectorRarity.N: return 5;
			default: return 0;
		}
	}
}
