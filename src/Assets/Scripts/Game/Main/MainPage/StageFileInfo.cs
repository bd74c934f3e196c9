/// <summary>
/// ステージファイルの情報 (ステージ一覧の一行)
/// </summary>
public class StageFileInfo
{
	/// <summary>
	/// ステージID (例: stage1-1)
	/// </summary>
	public string stageId;

	/// <summary>
	/// ステージ番号 (一覧の何番目か。1 から)
	/// </summary>
	public int stageIndex;

	/// <summary>
	/// ステージファイルのパス (Resources 以下)
	/// </summary>
	public string fileName;
}
