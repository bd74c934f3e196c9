/// <summary>
/// ギミック情報
/// </summary>
public class MGimmick
{
	/// <summary>
	/// ギミックID
	/// </summary>
	public int gimmickId;

	/// <summary>
	/// 名前
	/// </summary>
	public string name;

	/// <summary>
	/// 状態変化条件
	/// </summary>
	public int durability;

	/// <summary>
	/// ギミックの種類
	/// </summary>
	public GimmickType gimmickType;

	/// <summary>
	/// 回転可能か
	/// </summary>
	public bool isRotatable;

	/// <summary>
	/// 画像ファイル名フォーマット
	/// </summary>
	public string imageFormat = string.Empty;

	/// <summary>
	/// モデルファイル名フォーマット
	/// </summary>
	public string modelFormat = string.Empty;

	/// <summary>
	/// グループ数
	/// </summary>
	public int groupNum;

	/// <summary>
	/// デバッグ表示用のテキストフォーマット
	/// </summary>
	public string debugTextFormat = string.Empty;

	/// <summary>
	/// グループID
	/// </summary>
	public int targetId;

	/// <summary>
	/// プレイ開始時のスイッチなどの意味がある
	/// </summary>
	public bool defaultState;

	/// <summary>
	/// 壊したときのボーナススコア
	/// </summary>
	public int score;

	/// <summary>
	/// 状態変化 画像名取得
	/// </summary>
	/// <param name="durability"></param>
	/// <param name="groupId"></param>
	/// <returns></returns>
	public string GetImageName(int durability, int groupId)
	{
		// In imageFormat, {0} receives durability and {1} receives groupId. A format of
		// "g_{0}_{1}" with 2 and 3 gives "g_2_3". The empty default yields an empty string, and a
		// placeholder of {2} or higher throws FormatException.
		return string.Format(imageFormat, durability, groupId);
	}

	/// <summary>
	/// 状態変化 モデル名取得
	/// </summary>
	/// <param name="durability"></param>
	/// <param name="groupId"></param>
	/// <returns></returns>
	public string GetModelName(int durability, int groupId)
	{
		// This follows the same placeholder rule as GetImageName, applied to modelFormat.
		return string.Format(modelFormat, durability, groupId);
	}

	/// <summary>
	/// デバッグ用のテキスト表示
	/// </summary>
	/// <returns></returns>
	public string GetDebugText(int durability, int groupId)
	{
		// This follows the same placeholder rule, applied to debugTextFormat.
		return string.Format(debugTextFormat, durability, groupId);
	}

}
