/// <summary>
/// ブロック効果の発動タイミング
/// </summary>
public enum BlockEffectTiming
{
	NONE,
	BROKEN,		// 破壊時
	HIT,		// 反射時
	TURN_END,	// ターン終了時
	OTHER,		// その他
}
