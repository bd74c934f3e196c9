/// <summary>
/// ブロック破壊の分類
/// </summary>
public enum BlockDestroyType
{
	NORMAL,
	OFFSET,		// 引火フロアとの相殺
}
