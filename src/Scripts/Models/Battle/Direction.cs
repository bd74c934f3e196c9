/// <summary>
/// フィールド上の方向 (上から時計回り)
/// </summary>
public enum Direction
{
	NONE	= 0,
	NON		= NONE,
	TOP		= 1,
	RIGHT	= 2,
	BOTTOM	= 3,
	LEFT	= 4,
}
