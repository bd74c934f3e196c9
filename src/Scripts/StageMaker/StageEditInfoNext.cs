/*
 * A stage description with the same fields and getters as StageEditInfo: each value is a public
 * field assigned by the caller and returned unchanged. Unassigned arrays stay null, and energyRate
 * and maxRankScore default to 0.
 */
using UnityEngine;

using BombsParty;

public class StageEditInfoNext : StageInfoBase
{
	public int stageTypeId;
	public VictoryConditions      condition;
	public int  conditionNum = 0;
	public int[,] attr ;
	public FieldPoint startPoint;
	public int bombNum = 0;
	public int enemyLevel;
	public EnemyData[] enemies;
	/// <summary>
	/// A null or empty boss array makes HasBoss false.
	/// </summary>
	public EnemyData[] boss;
	public GimmickData[] gimmicks;
	public ItemData[] items;
	public double itemHappenRate;
	public int energyBase;
	public double energyRate;
	public int energyBonus;
	public Direction defaultDir;
	/// <summary>
	/// GetRankScores raises a value of 0 or less to 1.
	/// </summary>
	public int maxRankScore;

	public override int GetStageTypeId() {
		return stageTypeId;
	}

	public override VictoryConditions GetVictoryConditions(){
		return condition;
	}

	public override int GetVictoryCondNum(){
		return conditionNum;
	}

	public override int[,] GetStageAttributes(){
		return attr;
	}

	public override FieldPoint GetStartPoint(){
		return startPoint;
	}

	public override int GetBombNum(){
		return bombNum;
	}

	public override int GetEnemyLevel(){
		return enemyLevel;
	}

	public override EnemyData[] GetEnemyDatas(){
		return enemies;
	}
	public override EnemyData[] GetBossDatas(){
		return boss;
	}
	public override GimmickData[] GetGimmickDatas(){
		return gimmicks;
	}
	public override ItemData[] GetItemDatas(){
		return items;
	}
	public override double GetItemHappenRate(){
		return itemHappenRate;
	}
	public override int GetEnergyBase(){
		return energyBase;
	}
	public override double GetEnergyRate(){
		return energyRate;
	}
	public override int GetEnergyBonus(){
		return energyBonus;
	}
	public override Direction GetDefaultDir(){
		return defaultDir;
	}
	public override int GetMaxRankScore(){
		return maxRankScore;
	}
}
