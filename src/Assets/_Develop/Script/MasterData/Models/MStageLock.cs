/// <summary>
/// ステージロックマスターデータ
/// </summary>
public class MStageLock
{
	/// <summary>
	/// ステージID
	/// </summary>
	public string stageId;

	/// <summary>
	/// 開放ハート数
	/// </summary>
	public int openRankNum;

	/// <summary>
	/// ステージ開放状況
	/// </summary>
	/// <returns> true:ステージ開放 false:ステージ未開放 </returns>
	public bool IsOpen() {
		// The check is inclusive: a heart total equal to openRankNum already opens the stage.
		return (openRankNum <= StageInfoFunc.GetTotalRankHeart() );
	}

}
