/*
 * A temporary record of one battle's result, saved and loaded through TempDataFunc.
 */
namespace BombsParty.TempData
{
    public class TempBattleResult : TempDataBase
	{
		public string stageId;
		public int	  stageIndex;	//何マス目か
		public bool   isLatestStage;//最新の面か
		public int    lastMaxScore;
		public BattleScore score;
		public int    restBombs;	//ボム残数
		public ScoreRank lastRank;
		public ScoreRank rank;

		public int    addCoinNum;

		public int    treasureBoxId;
		public int    treasurePosIndex;
		
		/// <summary>
		/// TempDataFunc.MakeKey prefixes this with the server id to form the storage key.
		/// </summary>
		public override string DATA_KEY{
			get{
				return "TempBattleResult";
			}
		}
	}
}
