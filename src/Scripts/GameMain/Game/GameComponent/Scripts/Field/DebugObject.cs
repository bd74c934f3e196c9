/// <summary>
/// デバッグ用の設定
/// </summary>
public static class DebugObject
{
	/// <summary>
	/// ステージエディタからのテストプレイ中か
	/// (このゲームにはステージエディタが入っていないので、常に通常プレイ)
	/// </summary>
	public static bool IsEditMode(StageFileInfo stageFileInfo)
	{
		return false;
	}
}
