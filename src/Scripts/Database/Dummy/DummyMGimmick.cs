/*
 * Supplies sample gimmick master rows, one block of assignments per gimmick, appended in a fixed
 * order that is neither sorted by ID nor contiguous. Each row sets an ID, name and type, plus
 * whichever of durability, model or debug text format, score, rotatability, target ID, default
 * state or group count that type uses. Fields that are not set keep MGimmick's defaults. Public ID
 * constants let other sample data, such as enemy summon effects, refer to rows by name, and
 * several rows point at others through targetId.
 */
using System.Collections.Generic;

//疑似データ
public class DummyMGimmick
{
    public DummyMGimmick() { }

    /// <summary>
    /// This score is shared by the moving wall, the durability-3 obstacle, the floating mine, the
    /// three maker walls and both pipes, so changing it moves all of them at once.
    /// </summary>
    public const int INVALID_BLOCK_SCORE    = 300;

    /// <summary>
    /// These IDs serve both as a row's own gimmickId and as targetId or summon targets elsewhere,
    /// so changing one renumbers the row and keeps those links. Literal IDs written elsewhere would
    /// not follow.
    /// </summary>
    public const int GIMMICK_ID_ROSE        = 6;  // ばら
    public const int GIMMICK_ID_ROTATE_RIGHT= 33;  // 回転床 右
    public const int GIMMICK_ID_ROTATE_LEFT = 34;  // 回転床 左
    public const int GIMMICK_ID_MUSHROOM    = 91;  // きのこ
    public const int GIMMICK_ID_ICE_BLOCK   = 82;  // アイス
    public const int GIMMICK_ID_BONUS_BOMBS = 1001;  // ボーナスボム

/*
ギミックデータの疑似データです。
各パラメータでスコアが変わったりします。
動作とかの変更を随時調整してください。
*/
    public static List<MGimmick> GetDataList(){

        List<MGimmick> list = new List<MGimmick>();
        
                
        MGimmick gimmick;

        gimmick = new MGimmick();
        // Listed first although its ID is 999; list position does not track the ID.
        gimmick.gimmickId=999;
        gimmick.name = "移動壁";
        gimmick.modelFormat = "MoveWall";
        gimmick.gimmickType = GimmickType.OBSTACLE;
        gimmick.score = INVALID_BLOCK_SCORE;
        list.Add( gimmick );



        gimmick = new MGimmick();
        gimmick.gimmickId=1;
        gimmick.name = "耐久1";
        gimmick.durability=1;
        // Durability rows 1 to 5 score 100 times their durability. Row 3 reaches 300 through
        // INVALID_BLOCK_SCORE rather than a literal, so it drifts if that constant changes.
        gimmick.modelFormat = "Obstacle1_{0}";
        gimmick.gimmickType = GimmickType.OBSTACLE;
        gimmick.score = 100;
        list.Add( gimmick );


        gimmick = new MGimmick();
        gimmick.gimmickId=2;
        gimmick.name = "耐久2";
        gimmick.durability=2;
        // IDs 2 to 5 share the Obstacle2_{0} format, so their models differ only by whatever fills
        // the placeholder.
        gimmick.modelFormat = "Obstacle2_{0}";
        gimmick.gimmickType = GimmickType.OBSTACLE;
        gimmick.score = 200;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=3;
        gimmick.name = "耐久3";
        gimmick.durability=3;
        gimmick.modelFormat = "Obstacle2_{0}";
        gimmick.gimmickType = GimmickType.OBSTACLE;
        gimmick.score = INVALID_BLOCK_SCORE;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=4;
        gimmick.name = "耐久4";
        gimmick.durability=4;
        gimmick.modelFormat = "Obstacle2_{0}";
        gimmick.gimmickType = GimmickType.OBSTACLE;
        gimmick.score = 400;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=5;
        gimmick.name = "耐久5";
        gimmick.durability=5;
        gimmick.modelFormat = "Obstacle2_{0}";
        gimmick.gimmickType = GimmickType.OBSTACLE;
        gimmick.score = 500;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=GIMMICK_ID_ROSE;
        gimmick.name = "白バラ";
        gimmick.durability=1;
        gimmick.modelFormat = "Obstacle3_{0}";
        gimmick.gimmickType = GimmickType.OBSTACLE;
        gimmick.score = 50;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=11;
        gimmick.name = "コア";
        gimmick.durability=1;
        gimmick.modelFormat = "CoreBlock";
        // The core is the only FLAG row, and it scores 1000, the same as lava.
        gimmick.gimmickType = GimmickType.FLAG;
        gimmick.score = 1000;
        list.Add( gimmick );


        gimmick = new MGimmick();
        gimmick.gimmickId=21;
        gimmick.name = "地雷1";
        gimmick.durability=1;
        // The three mines differ only in ID, name and durability 1 to 3; they share the same
        // format and a score of 100.
        gimmick.modelFormat = "Mine{0}";
        gimmick.gimmickType = GimmickType.MINE;
        gimmick.score = 100;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=22;
        gimmick.name = "地雷2";
        gimmick.durability=2;
        gimmick.modelFormat = "Mine{0}";
        gimmick.gimmickType = GimmickType.MINE;
        gimmick.score = 100;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=23;
        gimmick.name = "地雷3";
        gimmick.durability=3;
        gimmick.modelFormat = "Mine{0}";
        gimmick.gimmickType = GimmickType.MINE;
        gimmick.score = 100;
        list.Add( gimmick );


        gimmick = new MGimmick();
        gimmick.gimmickId=31;
        gimmick.name = "移動床";
        // Durability 0 is set explicitly on these floor rows, while later floors such as the warp,
        // lava and forbidden floor leave durability unset.
        gimmick.durability=0;
        gimmick.modelFormat = "MoveFloor";
        gimmick.gimmickType = GimmickType.MOVE_FLOOR;
        // isRotatable is true only for the moving floor, the three maker walls and both pipes.
        gimmick.isRotatable = true;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=32;
        gimmick.name = "バネ床";
        gimmick.durability=0;
        gimmick.modelFormat = "SpringFloor";
        gimmick.gimmickType = GimmickType.JUMP_FLOOR;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=GIMMICK_ID_ROTATE_RIGHT;
        gimmick.name = "回転床（右）";
        gimmick.durability=0;
        // The rotating floors set no modelFormat, only a debugTextFormat, as do the jump points
        // and the tutorial energy row below.
        gimmick.gimmickType = GimmickType.ROTATE_FLOOR;
        gimmick.debugTextFormat = "RotateRight";
        list.Add( gimmick );
        gimmick = new MGimmick();
        gimmick.gimmickId=GIMMICK_ID_ROTATE_LEFT;
        gimmick.name = "回転床（左）";
        gimmick.durability=0;
        gimmick.gimmickType = GimmickType.ROTATE_FLOOR;
        gimmick.debugTextFormat = "RotateLeft";
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=41;
        gimmick.name = "双方向ワープ";
        gimmick.modelFormat = "Warp3D";
        gimmick.gimmickType = GimmickType.WARP_BOTH;
        list.Add( gimmick );



        gimmick = new MGimmick();
        gimmick.gimmickId=51;
        gimmick.name = "溶岩";
        gimmick.modelFormat = "Detonator";
        gimmick.gimmickType = GimmickType.DETONATOR_FLOOR;
        gimmick.score = 1000;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=52;
        gimmick.name = "機雷";
        gimmick.modelFormat = "FloatMine";
        gimmick.gimmickType = GimmickType.DETONATOR_BLOCK;
        // The floating mine is the block variant with durability 1, while the lava row above is
        // the floor variant, with no durability set and a score of 1000.
        gimmick.durability = 1;
        gimmick.score = INVALID_BLOCK_SCORE;
        list.Add( gimmick );


        gimmick = new MGimmick();
        gimmick.gimmickId=61;
        gimmick.name = "バラ壁";
        gimmick.modelFormat = "BlockMaker";
        gimmick.gimmickType = GimmickType.GIMMICK_MAKER_SHOT;
        gimmick.isRotatable = true;
        // The three maker walls share the BlockMaker model and differ only in ID, name and the
        // gimmick they point at through targetId.
        gimmick.targetId = GIMMICK_ID_ROSE;
        gimmick.score = INVALID_BLOCK_SCORE;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=62;
        gimmick.name = "きのこ壁";
        gimmick.modelFormat = "BlockMaker";
        gimmick.gimmickType = GimmickType.GIMMICK_MAKER_SHOT;
        gimmick.isRotatable = true;
        gimmick.targetId = GIMMICK_ID_MUSHROOM;
        gimmick.score = INVALID_BLOCK_SCORE;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=63;
        gimmick.name = "アイス壁";
        gimmick.modelFormat = "BlockMaker";
        gimmick.gimmickType = GimmickType.GIMMICK_MAKER_SHOT;
        gimmick.isRotatable = true;
        gimmick.targetId = GIMMICK_ID_ICE_BLOCK;
        gimmick.score = INVALID_BLOCK_SCORE;
        list.Add( gimmick );



        gimmick = new MGimmick();
        gimmick.gimmickId=71;
        gimmick.name = "プレゼント";
        gimmick.durability=1;
        gimmick.modelFormat = "TresureBox";
        // The present box sets durability 1 but no score.
        gimmick.gimmickType = GimmickType.ITEM_BOX;
        list.Add( gimmick );



        gimmick = new MGimmick();
        gimmick.gimmickId=81;
        gimmick.name = "アイス1";
        gimmick.durability=1;
        gimmick.modelFormat = "IceBlock{0}";
        gimmick.gimmickType = GimmickType.SLIP_MOVE;
        gimmick.score = 200;
        list.Add( gimmick );

        gimmick = new MGimmick();
        // This row's ID is GIMMICK_ID_ICE_BLOCK (82), which the ice maker wall and an enemy's
        // turn-end summon refer to. ID 81 is the durability-1 variant with the same format.
        gimmick.gimmickId=GIMMICK_ID_ICE_BLOCK;
        gimmick.name = "アイス2";
        gimmick.durability=2;
        gimmick.modelFormat = "IceBlock{0}";
        gimmick.gimmickType = GimmickType.SLIP_MOVE;
        gimmick.score = 200;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=GIMMICK_ID_MUSHROOM;
        gimmick.name = "きのこ";
        gimmick.durability=1;
        gimmick.modelFormat = "Mushroom";
        gimmick.gimmickType = GimmickType.GIMMICK_MAKER_RANDOM;
        // The mushroom names its own ID as targetId, unlike the maker walls, which each point at a
        // different row.
        gimmick.targetId = GIMMICK_ID_MUSHROOM;
        gimmick.score = 50;
        list.Add( gimmick );




        gimmick = new MGimmick();
        gimmick.gimmickId=101;
        gimmick.name = "パイプI";
        gimmick.durability=0;
        gimmick.modelFormat = "Pipe_I";
        gimmick.gimmickType = GimmickType.PIPE_I;
        gimmick.isRotatable = true;
        gimmick.score = INVALID_BLOCK_SCORE;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=102;
        gimmick.name = "パイプL";
        gimmick.durability=0;
        gimmick.modelFormat = "Pipe_L";
        gimmick.gimmickType = GimmickType.PIPE_L;
        gimmick.isRotatable = true;
        gimmick.score = INVALID_BLOCK_SCORE;
        list.Add( gimmick );


        gimmick = new MGimmick();
        gimmick.gimmickId=111;
        gimmick.name = "禁止床";
        gimmick.modelFormat = "ForbiddenFloor";
        gimmick.gimmickType = GimmickType.FORBIDDEN_FLOOR;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=121;
        gimmick.name = "スイッチ(OFF)";
        gimmick.modelFormat = "SwitchFloor";
        gimmick.gimmickType = GimmickType.SWITCH_FLOOR;
        // IDs 121 and 122 are identical apart from their names and defaultState, which is false
        // for 121 and true for 122.
        gimmick.defaultState = false;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=122;
        gimmick.name = "スイッチ(ON)";
        gimmick.modelFormat = "SwitchFloor";
        gimmick.gimmickType = GimmickType.SWITCH_FLOOR;
        gimmick.defaultState = true;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=131;
        gimmick.name = "バリア";
        gimmick.modelFormat = "BarrierFloor";
        gimmick.gimmickType = GimmickType.BARRIER_FLOOR;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=141;
        gimmick.name = "バリア発生装置";
        gimmick.durability=1;
        gimmick.modelFormat = "BarrierMachine";
        gimmick.gimmickType = GimmickType.SWITCH_BLOCK;
        gimmick.score = 200;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=151;
        gimmick.name = "鏡";
        gimmick.durability=1;
        gimmick.modelFormat = "Mirror";
        gimmick.gimmickType = GimmickType.ENEMY_MAKER;
        // targetId here holds an enemy ID, DummyMEnemy.ENEMY_ID_DEUCE, whereas the maker rows hold
        // gimmick IDs.
        gimmick.targetId = DummyMEnemy.ENEMY_ID_DEUCE;
        gimmick.score = 500;
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=161;
        gimmick.name = "ジャンプ不可地点";
        gimmick.durability=0;
        gimmick.gimmickType = GimmickType.INVALID_POINT_FOR_JUMP;
        gimmick.debugTextFormat = "InvalidJump";
        list.Add( gimmick );

        gimmick = new MGimmick();
        gimmick.gimmickId=162;
        gimmick.name = "ボスジャンプ地点";
        gimmick.durability=0;
        gimmick.gimmickType = GimmickType.BOSS_JUMP_POINT;
        gimmick.debugTextFormat = "BossJump";
        list.Add( gimmick );

        gimmick = new MGimmick();
        // Uses the public GIMMICK_ID_BONUS_BOMBS constant, 1001, so references to the bonus bomb
        // follow if the number changes.
        gimmick.gimmickId=GIMMICK_ID_BONUS_BOMBS;
        gimmick.name = "ボーナスボム";
        gimmick.durability=1;
        gimmick.modelFormat = "ClearBomb";
        gimmick.gimmickType = GimmickType.BONUS_BOMB;
        list.Add( gimmick );

        //チュートリアルエネルギー生成ギミック
	    gimmick = new MGimmick();
	    gimmick.gimmickId = 90001;
	    gimmick.name = "エネルギー生成";
	    gimmick.durability=1;
	    gimmick.gimmickType = GimmickType.TUTORIAL_ENERGY;
        // This format uses placeholder {1} rather than {0}, so under string.Format it needs at
        // least two arguments. groupNum 6 is set on no other row.
        gimmick.debugTextFormat = "Energy{1}";
        gimmick.groupNum = 6;
        list.Add( gimmick );

        return list;
    }

}
