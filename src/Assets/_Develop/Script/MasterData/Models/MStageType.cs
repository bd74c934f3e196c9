/// <summary>
/// ステージ種類マスターデータ
/// </summary>
public class MStageType
{
	/// <summary>
	/// ステージ種類ID
	/// </summary>
	public int stageTypeId;

	/// <summary>
	/// ステージ種類名
	/// </summary>
	public string stageName;

	/// <summary>
	/// 登場するBGM
	/// </summary>
	public string bgmName;

	/// <summary>
	/// BG画像の名前
	/// </summary>
	public string bgImageName;
}
