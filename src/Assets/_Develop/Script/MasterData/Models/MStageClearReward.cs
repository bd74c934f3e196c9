/// <summary>
/// ステージクリア報酬データ
/// </summary>
public class MStageClearReward : RewardData
{
	/// <summary>
	///  報酬が与えられるステージに適用される正規表現（条件つきでマッチさせます）
	/// </summary>
	public string pattern;

	/// <summary>
	/// 報酬を与えるステージの下限IDX
	/// </summary>
	public int minStageIndex;

	/// <summary>
	/// 報酬を与えるステージの上限IDX
	/// </summary>
	public int maxStageIndex;

	/// <summary>
	/// 報酬グループID
	/// </summary>
	public int groupId;
}
