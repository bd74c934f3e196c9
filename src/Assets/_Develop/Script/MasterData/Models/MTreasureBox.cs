/// <summary>
/// 宝箱データ
/// </summary>
public class MTreasureBox
{
	/// <summary>
	/// 宝箱ID
	/// </summary>
	public int treasureBoxId;

	/// <summary>
	/// 宝箱画像ID
	/// </summary>
	public int imageId;

	/// <summary>
	/// この宝箱はボーナス宝箱かどうか
	/// </summary>
	public bool isExtraBox;

	/// <summary>
	/// 開封にかかる秒数
	/// </summary>
	public int openSeconds;

	/// <summary>
	/// 報酬数
	/// </summary>
	public int rewardNum;

	/// <summary>
	/// 報酬に出現する下限コイン
	/// </summary>
	public int coinFrom;

	/// <summary>
	/// 報酬に出現する上限コイン
	/// </summary>
	public int coinTo;

	/// <summary>
	/// 宝箱名
	/// </summary>
	public string name;

	/// <summary>
	/// 説明文
	/// </summary>
	public string explanation;

	/// <summary>
	/// 通常抽選での抽選ウエイト
	/// </summary>
	public float appearWeightNormal;

	/// <summary>
	/// ボーナス抽選での抽選ウエイト
	/// </summary>
	public float appearWeightClear;

	/// <summary>
	/// リフレクターのレアリティ別の保障数
	/// </summary>
	public int[] fixNums;

	/// <summary>
	/// レア度
	/// </summary>
	public ReflectorRarity rarity;
}
