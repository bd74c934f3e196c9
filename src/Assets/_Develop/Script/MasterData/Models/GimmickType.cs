/// <summary>
/// ギミックの種類 (GimmickBlock が BattleGimmick のアクションを選ぶ)
/// </summary>
public enum GimmickType
{
	/// <summary>
	/// Values follow declaration order from 0, so inserting or reordering an entry changes the
	/// number of every later entry.
	/// </summary>
	OBSTACLE,				//障害物
	FLAG,					//コア
	MINE,					//地雷
	MOVE_FLOOR,				//移動床
	JUMP_FLOOR,				//バネ床
	ROTATE_FLOOR,			//回転床
	WARP_BOTH,				//双方向ワープ
	DETONATOR_FLOOR,		//溶岩
	DETONATOR_BLOCK,		//機雷
	GIMMICK_MAKER_SHOT,		//射出装置
	ITEM_BOX,				//プレゼント
	SLIP_MOVE,				//アイス
	GIMMICK_MAKER_RANDOM,	//きのこ
	PIPE_I,					//パイプI
	PIPE_L,					//パイプL
	FORBIDDEN_FLOOR,		//禁止床
	SWITCH_FLOOR,			//スイッチ
	BARRIER_FLOOR,			//バリア
	SWITCH_BLOCK,			//バリア発生装置
	ENEMY_MAKER,			//鏡
	INVALID_POINT_FOR_JUMP,	//ジャンプ不可地点
	BOSS_JUMP_POINT,		//ボスジャンプ地点
	BONUS_BOMB,				//ボーナスボム
	TUTORIAL_ENERGY,		//エネルギー生成
}
