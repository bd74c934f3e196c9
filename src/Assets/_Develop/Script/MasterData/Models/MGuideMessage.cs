/// <summary>
/// 案内メッセージ
/// </summary>
public class MGuideMessage
{
	/// <summary>
	/// レコードID
	/// </summary>
	public int recordId;

	/// <summary>
	/// キャラクター名
	/// </summary>
	public string charName;

	/// <summary>
	/// 感情
	/// </summary>
	public string feeling;

	/// <summary>
	/// セリフ
	/// </summary>
	public string text;

	/// <summary>
	/// 表示下限ステージINDEX
	/// </summary>
	public int minStageIndex;

	/// <summary>
	/// 表示上限ステージINDEX
	/// </summary>
	public int maxStageIndex;

	/// <summary>
	/// 重み
	/// </summary>
	public float weight;
}
