/// <summary>
/// ロード画面に出す画像情報
/// </summary>
public class MNowLoading
{
	/// <summary>
	/// レコードID
	/// </summary>
	public int recordId;

	/// <summary>
	/// 指示タイプ（ユニット、ステージID）
	/// </summary>
	public NowLoadingType type;

	/// <summary>
	/// 表示下限のステージINDEX
	/// </summary>
	public int minStageIndex;

	/// <summary>
	/// タイトル
	/// </summary>
	public string title;

	/// <summary>
	/// 解説文
	/// </summary>
	public string explanation;

	/// <summary>
	/// 画像フルパス
	/// </summary>
	public string imagePath;

	/// <summary>
	/// 画像表示倍率
	/// </summary>
	public float imageScale;

	/// <summary>
	/// モデルフルパス
	/// </summary>
	public string modelPath;

	/// <summary>
	/// モデル表示倍率
	/// </summary>
	public float modelScale;

	/// <summary>
	/// モデルX軸回転量
	/// </summary>
	public float modelAngle;
}
