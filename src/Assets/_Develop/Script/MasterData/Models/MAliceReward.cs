/// <summary>
/// アリスのご褒美データ
/// </summary>
public class MAliceReward : RewardData
{
	/// <summary>
	/// 獲得数下限
	/// </summary>
	public int countFrom;

	/// <summary>
	/// 獲得数上限
	/// </summary>
	public int countTo;

	/// <summary>
	/// 動画視聴が必要か
	/// </summary>
	public bool needMovie;

	/// <summary>
	/// 出現確率
	/// </summary>
	public float weight;

}
