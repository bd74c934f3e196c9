/// <summary>
/// 報酬付与の結果
/// </summary>
public class RewardResult
{
	public RewardData data;
	/// <summary>付与前の所持数</summary>
	public int beforeNum;
	/// <summary>付与後の所持数</summary>
	public int afterNum;
	/// <summary>初めて手に入れたか</summary>
	public bool isNew;
	/// <summary>格納先 (宝箱の位置)</summary>
	public int[] storeDataIds;

	public RewardResult()
	{
	}

	public RewardResult(RewardData data)
	{
		this.data = data;
	}
}
