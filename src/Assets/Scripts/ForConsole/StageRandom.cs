/*
 * Builds one random stage in its constructor and serves it through the StageInfoBase getters, many
 * of which return fixed values. CreateRandomStage first lists every cell of a width-by-height
 * grid. It then may cut out a boss footprint and draws the start point, enemies, gimmicks and rock
 * cells from what remains, in that order, using RandomUtils.RandomRemove. The bomb count starts at
 * 5, grows with the boss's durability and adds one per regular enemy.
 */
using System;

using UnityEngine;
using System.Collections.Generic;

using BombsParty;

public class StageRandom : StageInfoBase
{
	public VictoryConditions      condition = VictoryConditions.REST_ENEMY;
	public int  conditionNum = 0;
	/// <summary>
	/// Indexed [y,x]; every cell is set to 1 except the cells picked as rocks, which are set to 0.
	/// </summary>
	private int[,] attr ;
	private FieldPoint startPoint;
	private EnemyData[] enemies;
	/// <summary>
	/// Stays null when no boss was placed; GetBossDatas turns that into an empty array.
	/// </summary>
	private EnemyData   boss;
	private int bombNum = 0;
	private GimmickData[] gimmicks;
	private ItemData[] items;

	public StageRandom() {
		CreateRandomStage();
	}

	public override int GetStageTypeId() {
		return 1;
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

	public override int GetEnemyLevel(){
		return 0;
	}

	public override EnemyData[] GetEnemyDatas(){
		return enemies;
	}
	public override EnemyData[] GetBossDatas(){
		// Wraps the single boss so callers such as HasBoss see a length of 0 or 1 rather than
		// null.
		return boss == null ? new EnemyData[0] : new EnemyData[]{boss};
	}
	public override GimmickData[] GetGimmickDatas(){
		return gimmicks;
	}
	public override int GetBombNum(){
		return bombNum;
	}
	public override ItemData[] GetItemDatas(){
		return items;
	}
	public override double GetItemHappenRate(){
		return 0;
	}
	public override int GetEnergyBase(){
		return 0;
	}
	public override double GetEnergyRate(){
		return 1;
	}
	public override int GetEnergyBonus(){
		return 0;
	}
	public override Direction GetDefaultDir(){
		return Direction.NONE;
	}

	void CreateRandomStage() {
		condition = VictoryConditions.REST_ENEMY;

		// Integer Range excludes its upper bound, so width is 5 to 9 and height is 7 to 11.
		int width = UnityEngine.Random.Range(5, 10);
		int height = UnityEngine.Random.Range(7, 12);
		var blocks = new List<FieldPoint>();
		for( int x = 0 ; x < width ; x++ ){
			for( int y = 0 ; y < height ; y++ ){
				blocks.Add( new FieldPoint( x, y ) );
			}
		}
		bombNum = 5;

		// Zero to three regular enemies.
		int enemyNum = UnityEngine.Random.Range(0,4);
		// A boss appears half the time, and always when enemyNum is 0, so a stage never ends up
		// with no enemy at all.
		if( UnityEngine.Random.value < 0.5f || enemyNum == 0 ){
			var enemyId = 10001;
			MEnemy mEnemy = MasterData.GetMEnemy( enemyId );
			int eneWidth = mEnemy.width;
			int eneHeight = mEnemy.height;
			// The +1 lets the footprint's far edge reach the grid edge; for example, width 7 and
			// boss width 2 give eneX from 0 to 5.
			int eneX = UnityEngine.Random.Range(0,width-eneWidth+1);
			int eneY = UnityEngine.Random.Range(0,height-eneHeight+1);
			// Centre of the footprint; eneX 3 with boss width 2 gives posX 3.5.
			float posX = eneX + 0.5f * (eneWidth-1);
			float posY = eneY + 0.5f * (eneHeight-1);

			// Removes every cell covered by the boss footprint so nothing else can be drawn inside
			// it.
			for( int i = 0 ; i < blocks.Count ; i++ ){
				var f = blocks[i];
				if( f.x < eneX || eneX+eneWidth <= f.x ){
					continue;
				}
				if( f.y < eneY || eneY+eneHeight <= f.y ){
					continue;
				}
				// The i-- undoes the index shift caused by RemoveAt, so the cell that slides into
				// slot i is still checked.
				blocks.RemoveAt(i); i--;
			}

			boss = new EnemyData();
			boss.point = new Vector2(posX,posY);
			boss.enemyId = enemyId;
			// Integer division; for example, durability 45 adds 2 bombs.
			bombNum += mEnemy.durability / 20;

			if( UnityEngine.Random.value < 0.5f ){
				// Half of the boss stages switch the victory condition to NONE.
				condition = VictoryConditions.NONE;
			}
		}
		
		// The start point is drawn from the cells left after the boss footprint; the enemy,
		// gimmick and rock draws below use the same list.
		startPoint = RandomUtils.RandomRemove( blocks );

		enemies = new EnemyData[enemyNum];
		for( int i = 0 ; i < enemyNum ; i++ ){
			var enemyPoint = RandomUtils.RandomRemove( blocks );
			var ene = new EnemyData() ;
			ene.point = new Vector2(enemyPoint.x,enemyPoint.y);
			// Regular enemy ids are 1 to 5.
			ene.enemyId = UnityEngine.Random.Range(1,6);
			enemies[i] = ene;
		}
		// With a boss of durability 45 and 3 enemies, the total is 5 + 2 + 3 = 10.
		bombNum += enemyNum;

		// conditionNum is reset only for REST_ENEMY; under NONE it keeps whatever the field
		// already held.
		if( condition == VictoryConditions.REST_ENEMY ){
			conditionNum = 0;
		}

		int gimNum = 5;
		gimmicks = new GimmickData[gimNum];
		for( int i = 0 ; i < gimNum ; i++ ){
			var gimmickPoint = RandomUtils.RandomRemove( blocks );
			var data = new GimmickData();
			data.point = new FieldPoint(gimmickPoint.x,gimmickPoint.y);
			data.gimmickId = UnityEngine.Random.Range( 1, 6 );
			// Casts 1 to 4 to Direction.
			data.dir = (Direction)UnityEngine.Random.Range( 1, 5 );
			gimmicks[i] = data;
		}

		attr = new int[height,width];
		for( int x = 0 ; x < width ; x++ ){
			for( int y = 0 ; y < height ; y++ ){
				attr[y,x] = 1;
			}
		}
		// Takes 20% of the cells still listed after all placements, truncated; for example, 43
		// cells give 8 rocks.
		var rockNum = (int)(blocks.Count * 0.2f);
		for( int i = 0 ; i < rockNum ; i++ ){
			var rockPoint = RandomUtils.RandomRemove( blocks );
			attr[rockPoint.y,rockPoint.x] = 0;
		}

		items = new ItemData[0];
	}

	/// <summary>
	/// Fixed at 10000, so GetRankScores yields the thresholds 7272, 8636 and 10000.
	/// </summary>
	public override int GetMaxRankScore(){
		return 10000;
	}
}
