/// <summary>
/// 勝利条件 (StageConfirmWindow の条件画像の並び順)
/// </summary>
public enum VictoryConditions
{
	NONE		= 0,	//条件なし (ボス戦)
	REST_ENEMY	= 1,	//敵を指定数まで倒す
	REST_FLAG	= 2,	//コアを指定数まで破壊する
	REST_MINE	= 3,	//地雷を指定数まで撤去する
	KILL_BOSS	= 4,	//ボスを倒す
}
