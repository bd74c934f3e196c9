/// <summary>
/// ステージ種類 (MStageType の stageTypeId)
/// </summary>
public enum StageType
{
	SPACE	= 1,	//虚空
	SHIP	= 2,	//船内
}
