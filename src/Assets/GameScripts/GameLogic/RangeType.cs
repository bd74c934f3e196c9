/// <summary>
/// 効果範囲の形
/// </summary>
public enum RangeType
{
	SQUARE,	//周囲の四角
	UDLR,	//上下左右のみ
}
