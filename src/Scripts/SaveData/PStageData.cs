namespace BombsParty.SaveData
{
	/// <summary>
	/// ステージの成績 (一度でも出撃結果が出たステージにある)
	/// </summary>
	public class PStageData
	{
		/// <summary>
		/// Counts and score start at 0 for a new record.
		/// </summary>
		public string stageId;
		public int clearCount;
		public int failedCount;
		public int highScore;
		/// <summary>最高ランク (ScoreRank)</summary>
		public int maxRank;
	}
}
