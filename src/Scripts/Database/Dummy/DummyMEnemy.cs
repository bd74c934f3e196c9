/*
 * Supplies sample enemy master rows, one AddData call per enemy, each with its board size,
 * durability and a list of block effects. Three turn-end effects built up front and four small
 * factory helpers provide those effects. AddData puts a random-move effect first when an enemy's
 * move count is above zero. ENEMY_ID_DEUCE is used as a summon target by another enemy here and by
 * the mirror gimmick in the gimmick data.
 */
using System.Collections.Generic;

//疑似データ
public class DummyMEnemy
{
    public DummyMEnemy() { }

    /// <summary>
    /// Must match the ID given to the first AddData row; both the Sice break summon and gimmick 151
    /// point at it.
    /// </summary>
    public const int ENEMY_ID_DEUCE = 1;

/*
敵データの疑似データです。
動作とかの変更を随時調整してください。
*/
    public static List<MEnemy> GetDataList(){

        //作成ブロック呼び出し
        BlockEffect blockBomb = new BlockEffect(); blockBomb.timing = BlockEffectTiming.TURN_END; blockBomb.type = BlockEffectType.BLOW_OFF_USER_OBJECTS;
        BlockEffect blockSmash = new BlockEffect(); blockSmash.timing = BlockEffectTiming.TURN_END; blockSmash.type = BlockEffectType.SMASH_USER_OBJECTS;
        BlockEffect blockMove = new BlockEffect(); blockMove.timing = BlockEffectTiming.TURN_END; blockMove.type = BlockEffectType.MOVE_STRAIGHT;

        List<MEnemy> list = new List<MEnemy>();
                      //固体ID,表示名,幅,高さ,耐久力,移動可能回数,追加効果
        AddData( list,  1, "Deuce（デュース）",      1,1,  30, 0 );
        AddData( list,  2, "Trey（トレイ）",        1,1,  60, 0 );
        AddData( list,  3, "Cater（ケイト）",        1,1,  60, 1 );
        AddData( list,  4, "Cinque（シンク）",        1,1,  90, 2 );
        // Summons enemy ENEMY_ID_DEUCE with BROKEN timing, range 0 and num 1.
        AddData( list,  5, "Sice（サイス）",        1,1,  90, 0, BrokenSummonEnemy(ENEMY_ID_DEUCE,0,1));

							   //固体ID,表示名,幅,高さ,耐久力,移動可能回数,追加効果
        AddData( list,  6, "Seven（セブン）",       1,1,  90, 0, blockBomb );
        AddData( list,  7, "Eight（エイト）",       1,1, 240, 0 );
        AddData( list,  8, "Nine（ナイン）",       1,1,  90, 1, blockBomb );
        AddData( list,  9, "Ten（テン）",         1,1, 120, 0, BrokenSummonGimmick(DummyMGimmick.GIMMICK_ID_ROSE,1,3) );

							   //固体ID,表示名,幅,高さ,耐久力,移動可能回数,追加効果
        AddData( list, 10, "Ace（エース）",       2,2, 900, 2 );
        AddData( list, 11, "ドードー",     2,2,1200, 0, blockMove );

        AddData( list, 12, "イモムシ",     4,1,1500, 1 );
        AddData( list, 13, "侯爵夫人",     2,2,1000, 0, blockBomb );
        AddData( list, 14, "三月ウサギ",   1,1, 800, 0, blockBomb );
        // The gimmick ID here is the literal 2, which DummyMGimmick defines as the durability-2
        // obstacle, so it will not follow if that entry's ID changes, unlike the named constants
        // used elsewhere.
        AddData( list, 15, "帽子屋",       1,1, 600, 0, TurnEndSummonGimmick(2,1,8) );
        AddData( list, 16, "眠りネズミ",   1,1, 500, 3, MoveDestruction(1) );

        AddData( list, 17, "ハートの女王", 3,3,2000, 0 );
        AddData( list, 18, "ハートのジャック（偽）", 2,2,1000, 0 );
        // Several effects can be stacked through the params argument, and they are kept in the
        // order given.
        AddData( list, 19, "グリフォン",   3,3,1200, 0, blockMove, MoveDestruction(1) );
        AddData( list, 20, "クラブのジャック", 2,2,2000, 0, TurnEndSummonGimmick(DummyMGimmick.GIMMICK_ID_ICE_BLOCK,1,12) );
        AddData( list, 21, "ダイヤのジャック", 2,2,2000, 0, blockBomb );
        AddData( list, 22, "スペードのジャック", 2,2,2000, 0, blockMove, MoveDestruction(2) );
        AddData( list, 23, "ハートのジャック",   3,3,2500, 0, blockSmash );

        return list;
    }


    static BlockEffect TurnEndSummonGimmick(int gimmickId, int range, int num)
    {
        BlockEffect be = new BlockEffect();
        be.timing = BlockEffectTiming.TURN_END;
        be.type = BlockEffectType.SUMMON_GIMMICK;
        be.targetId = gimmickId;
        be.rangeType = RangeType.SQUARE;
        be.range = range;
        be.value = num;//num指定必須
        return be;
    }
    /// <summary>
    /// Same as TurnEndSummonGimmick except that the timing is BROKEN instead of TURN_END.
    /// </summary>
    static BlockEffect BrokenSummonGimmick(int gimmickId, int range, int num)
    {
        BlockEffect be = new BlockEffect();
        be.timing = BlockEffectTiming.BROKEN;
        be.type = BlockEffectType.SUMMON_GIMMICK;
        be.targetId = gimmickId;
        be.rangeType = RangeType.SQUARE;
        be.range = range;
        be.value = num;//num指定必須
        return be;
    }
    static BlockEffect BrokenSummonEnemy(int enemyId, int range, int num)
    {
        BlockEffect be = new BlockEffect();
        be.timing = BlockEffectTiming.BROKEN;
        be.type = BlockEffectType.SUMMON_ENEMY;
        be.targetId = enemyId;
        be.rangeType = RangeType.SQUARE;
        be.range = range;
        be.value = num;//num指定必須
        return be;
    }
    /// <summary>
    /// Sets only timing OTHER, the type and the value; targetId, rangeType and range are left as a
    /// new BlockEffect provides them.
    /// </summary>
    static BlockEffect MoveDestruction(int num)
    {
        BlockEffect be = new BlockEffect();
        be.timing = BlockEffectTiming.OTHER;
        be.type = BlockEffectType.MOVE_DESTRUCTION;
        be.value = num;//num指定必須
        return be;
    }

    static void AddData( List<MEnemy> list, int enemyId, string name, int width, int height, int durability, int randomMove, params BlockEffect[] effects )
    {
        MEnemy enemy = new MEnemy();
        enemy.enemyId = enemyId;
        enemy.name = name;
        enemy.width = width;
        enemy.height = height;
        enemy.durability = durability;
        // Durability of 500 or more turns on defeatExplode: enemy 16 at exactly 500 qualifies,
        // while enemy 7 at 240 does not.
        enemy.defeatExplode = (durability >= 500);
        List <BlockEffect> blockList = new List<BlockEffect>();
        // The random-move effect, when present, always comes first, so Nine ends up with
        // [MOVE_RANDOM value 1, blockBomb].
        if(randomMove>0){//ランダム移動はここで登録
            BlockEffect blockRand = new BlockEffect(); blockRand.timing = BlockEffectTiming.TURN_END; blockRand.type = BlockEffectType.MOVE_RANDOM; blockRand.value = randomMove;
            blockList.Add(blockRand);
        }
        foreach(BlockEffect be in effects) blockList.Add(be);

        enemy.blockEffects = blockList;
        list.Add( enemy );
    }

}
