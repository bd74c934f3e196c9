/// <summary>
/// スコアランク (C から S へ順に上がる。クリア時のランクから 1 引いた数がハートの数)
/// </summary>
public enum ScoreRank
{
	RANK_C_000	= 1,
	B			= 2,
	A			= 3,
	S			= 4,
}
