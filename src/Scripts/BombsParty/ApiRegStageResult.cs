/*
 * Request that sends one stage result entry: its index, stage id, battle result and score.
 */
using BombsParty.SaveData;

/// <summary>
/// ステージ結果の送信
/// </summary>
public class ApiRegStageResult : ApiRequestBase
{
	public ApiRegStageResult(HStageResult his) : base("reg_stage_result")
	{
		AddParam("his_index", his.hisIndex);
		AddParam("stage_id", his.stageId);
		AddParam("battle_result", his.battleResult);
		AddParam("score", his.score);
	}
}
