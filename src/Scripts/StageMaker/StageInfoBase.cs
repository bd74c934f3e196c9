/*
 * The abstract description every stage source implements. Beyond the getters, it derives three
 * rank thresholds from the max rank score and maps a total score to a ScoreRank with them.
 */
using UnityEngine;

using BombsParty;

public abstract class StageInfoBase
{
	public abstract int GetStageTypeId();
	public abstract VictoryConditions GetVictoryConditions();
	public abstract int GetVictoryCondNum();
	public abstract int[,] GetStageAttributes();
	public abstract FieldPoint GetStartPoint();
	public abstract int GetBombNum();
	public abstract int GetEnemyLevel();
	public abstract EnemyData[] GetEnemyDatas();
	public abstract EnemyData[] GetBossDatas();
	public abstract GimmickData[] GetGimmickDatas();
	public abstract ItemData[] GetItemDatas();
	public abstract double GetItemHappenRate();
	public abstract int GetEnergyBase();
	public abstract double GetEnergyRate();
	public abstract int GetEnergyBonus();
	public abstract Direction GetDefaultDir();
	public abstract int GetMaxRankScore();

	public bool HasBoss(){
		var boss = GetBossDatas();
		return boss != null && 0 < boss.Length;
	}

	public int[] GetRankScores( ) {
		// The clamp stops a zero max from giving all-zero thresholds; a max of 1 gives 0, 0 and 1.
		var maxRankScore = Mathf.Max( 1, GetMaxRankScore() );
		// Thresholds sit at 16/22 and 19/22 of the max, using integer division; a max of 2200
		// gives 1600, 1900 and 2200.
		var table = new int[]{
			maxRankScore * 16 / 22
		   ,maxRankScore * 19 / 22
		   ,maxRankScore
		};
		return table;
	}

	/// <summary>
	/// Starts at RANK_C_000 and steps up once per threshold reached, stopping at the first one
	/// missed. With a max of 2200, a score of 1700 steps once, and 2200 or more steps three times.
	/// This relies on the ranks after RANK_C_000 being consecutive enum values.
	/// </summary>
	public ScoreRank CalcScoreRank( int totalScore ) {
		var table = GetRankScores();
		var scoreRank = ScoreRank.RANK_C_000;
		foreach( var score in table ){
			if( totalScore < score ){
				break;
			}
			scoreRank++;
		}
		return scoreRank;
	}
}
