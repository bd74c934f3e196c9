/// <summary>
/// バトル結果
/// </summary>
public enum BattleResult
{
	NONE,
	WIN,
	LOSE,
	FORCE_LOSE,
	RETIRE,
	APP_DOWN,
}
