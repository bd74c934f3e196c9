/*
 * Records per-stage results in save data keyed by stage ID. A clear raises the clear count and
 * keeps the best score and rank, while a failure raises only the failure count. Both go through
 * GetOrCreate, which starts a new record when none exists, and both save the whole record back.
 * Getters turn a missing record into zero or the lowest rank, and any saved record counts as
 * having read the pre-sortie scenario.
 */
using System;
using BombsParty.SaveData;

/// <summary>
/// ステージの成績を管理するクラス
/// </summary>
public class MgrStageData {
	/// <summary>
	/// 取得 (まだ出撃結果がなければ null)
	/// </summary>
	public static PStageData Get(string stageId) {
		return SaveDataFunc.LoadData<PStageData, string>(SaveDataKeyChain.P_STAGE_DATA, stageId);
	}

	/// <summary>
	/// クリアの記録
	/// </summary>
	public static void AddClearResult(StageFileInfo fileInfo, int score, ScoreRank rank) {
		PStageData data = GetOrCreate(fileInfo);
		++data.clearCount;
		// Best values are kept: a high score of 900 and a new score of 700 stays 900.
		data.highScore = Math.Max(data.highScore, score);
		// The rank is stored as its int value, so Max compares from C=1 up to S=4.
		data.maxRank = Math.Max(data.maxRank, (int)rank);
		SaveDataFunc.SaveData<PStageData, string>(SaveDataKeyChain.P_STAGE_DATA, data.stageId, data);
	}

	/// <summary>
	/// 失敗の記録
	/// </summary>
	public static void AddFailedResult(StageFileInfo fileInfo) {
		PStageData data = GetOrCreate(fileInfo);
		++data.failedCount;
		SaveDataFunc.SaveData<PStageData, string>(SaveDataKeyChain.P_STAGE_DATA, data.stageId, data);
	}

	static PStageData GetOrCreate(StageFileInfo fileInfo) {
		PStageData data = Get(fileInfo.stageId);
		if(data == null) {
			data = new PStageData();
			// A new record carries only the stage ID; counts and bests start at their defaults.
			data.stageId = fileInfo.stageId;
		}
		return data;
	}

	public static int GetClearCount(StageFileInfo fileInfo) {
		PStageData data = Get(fileInfo.stageId);
		return (data == null) ? 0 : data.clearCount;
	}

	public static bool IsCleared(StageFileInfo fileInfo) {
		return GetClearCount(fileInfo) > 0;
	}

	public static int GetHighScore(StageFileInfo fileInfo) {
		PStageData data = Get(fileInfo.stageId);
		return (data == null) ? 0 : data.highScore;
	}

	public static ScoreRank GetMaxRank(StageFileInfo fileInfo) {
		PStageData data = Get(fileInfo.stageId);
		// No record reads as the lowest rank, C.
		return (data == null) ? ScoreRank.RANK_C_000 : (ScoreRank)data.maxRank;
	}

	/// <summary>
	/// 出撃前シナリオを読んだか
	/// (出撃前シナリオは出撃時に流れるので、出撃結果があれば読んでいる)
	/// </summary>
	public static bool IsBeforeScenarioReaded(StageFileInfo fileInfo) {
		// A failure also creates a record, so a failed sortie counts as read too.
		return Get(fileInfo.stageId) != null;
	}
}
