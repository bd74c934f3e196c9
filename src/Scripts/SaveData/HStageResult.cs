/*
 * Record of one stage run to send to the server: times, result, score, used items and the deck's
 * reflectors and levels.
 */
namespace BombsParty.SaveData
{
	/// <summary>
	/// 出撃の履歴 (サーバ送信用)
	/// </summary>
	public class HStageResult
	{
		public int hisIndex;
		public string stageId;
		public long startTime;
		public long closeTime;
		public BattleResult battleResult;
		public int score;
		public int restBombs;
		public int continueCount;
		public int clearCount;
		public int[] usedItemIds;
		public int[] usedItemNums;
		public int[] deckRefIds;
		public int[] deckLevels;
	}
}
