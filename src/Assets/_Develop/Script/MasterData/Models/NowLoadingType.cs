/// <summary>
/// ロード画面に出すものの種類
/// </summary>
public enum NowLoadingType
{
	/// <summary>
	/// Declaration order sets the values: TIPS is 0 and MANGA is 1.
	/// </summary>
	TIPS,	//解説
	MANGA,	//漫画
}
