/// <summary>
/// ギミックデータ (ステージに置くギミック一つ)
/// </summary>
public class GimmickData
{
	/// <summary>
	/// 座標
	/// </summary>
	public FieldPoint	point;

	/// <summary>
	/// ギミックID
	/// </summary>
	public int			gimmickId;

	/// <summary>
	/// 方向
	/// </summary>
	public Direction	dir;

	/// <summary>
	/// グループID (ワープ先の組やスイッチの組など)
	/// </summary>
	public int			groupId;

	// マスターデータ
	public MGimmick mGimmick { get { return MasterData.GetMGimmick(gimmickId); } }

	// 耐久値
	public int durability { get { return mGimmick.durability; } }

	// 耐久値に応じた画像名
	public string GetImageName(int durability)
	{
		return mGimmick.GetImageName(durability, groupId);
	}

	// 耐久値に応じたモデル名
	public string GetModelName(int durability)
	{
		return mGimmick.GetModelName(durability, groupId);
	}
}
