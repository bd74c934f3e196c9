/*
 * Builds the ordered stage list from a text resource, caches it, and looks up stages by id or by
 * stage number. It also holds the stage chosen for the battle scene, sums rank hearts from stored
 * results, and picks first-clear rewards from master data. It records the start, clear and failure
 * of a battle. ClearStageBattle reads the previous max stage, high score and rank before
 * AddClearResult changes them. Then it grants first-clear rewards and a treasure box and saves a
 * TempBattleResult for the result screen.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using BombsParty.SaveData;
using BombsParty.TempData;

/// <summary>
/// ステージ一覧、現在のステージ、ステージの戦闘結果の記録
/// </summary>
public static class StageInfoFunc
{
	// ステージ一覧ファイル (一行に一つのステージID。並び順がステージ番号)
	private const string STAGE_LIST_FILE = "StageData/StageList";
	// ステージファイルの置き場所
	private const string STAGE_FILE_DIR = "StageData/";

	/// <summary>
	/// Built on the first GetStageFileInfoList call and then kept; the resource is not read again.
	/// </summary>
	private static StageFileInfo[] _stageFileInfoList = null;
	private static StageFileInfo _currentStageInfo = null;

	//==============================================================
	// ステージ一覧

	/// <summary>
	/// ステージ一覧 (ステージ番号順)
	/// </summary>
	public static StageFileInfo[] GetStageFileInfoList()
	{
		if (_stageFileInfoList == null)
		{
			List<StageFileInfo> list = new List<StageFileInfo>();
			TextAsset text = Resources.Load<TextAsset>(STAGE_LIST_FILE);
			// Blank lines and lines that start with // take no number, so lines stage1-1, //x,
			// stage1-2 get numbers 1 and 2.
			foreach (string line in Regex.Split(text.text, "\r?\n"))
			{
				string stageId = line.Trim();
				if (stageId.Length == 0 || stageId.StartsWith("//"))
				{
					continue;
				}
				StageFileInfo info = new StageFileInfo();
				info.stageId = stageId;
				info.stageIndex = list.Count + 1;
				info.fileName = STAGE_FILE_DIR + stageId;
				list.Add(info);
			}
			_stageFileInfoList = list.ToArray();
		}
		return _stageFileInfoList;
	}

	/// <summary>
	/// ステージIDから取得 (なければ null)
	/// </summary>
	public static StageFileInfo GetStageFileInfo(string stageId)
	{
		// Linear search, so if an id appears twice the first entry is returned.
		foreach (StageFileInfo info in GetStageFileInfoList())
		{
			if (info.stageId == stageId)
			{
				return info;
			}
		}
		return null;
	}

	/// <summary>
	/// ステージ番号から取得 (なければ null)
	/// </summary>
	public static StageFileInfo GetStageFileInfo(int stageIndex)
	{
		foreach (StageFileInfo info in GetStageFileInfoList())
		{
			if (info.stageIndex == stageIndex)
			{
				return info;
			}
		}
		return null;
	}

	/// <summary>
	/// ステージIDのステージ番号 (一覧にないステージなら defaultIndex)
	/// </summary>
	public static int GetStageIndex(string stageId, int defaultIndex)
	{
		StageFileInfo info = GetStageFileInfo(stageId);
		return info == null ? defaultIndex : info.stageIndex;
	}

	//==============================================================
	// 現在のステージ (戦闘シーンが読み込むステージ)

	public static StageFileInfo GetCurrentStageInfo()
	{
		return _currentStageInfo;
	}

	public static void SetCurrentStageInfo(StageFileInfo fileInfo)
	{
		_currentStageInfo = fileInfo;
	}

	public static void ResetCurrentStageInfo()
	{
		_currentStageInfo = null;
	}

	//==============================================================
	// ランクのハート

	/// <summary>
	/// 全ステージの最高ランクのハートの合計 (C:0 B:1 A:2 S:3)
	/// </summary>
	public static int GetTotalRankHeart()
	{
		int total = 0;
		foreach (StageFileInfo info in GetStageFileInfoList())
		{
			if (MgrStageData.IsCleared(info))
			{
				// ScoreRank starts at 1, so C adds 0 and S adds 3; uncleared stages add nothing.
				total += (int)MgrStageData.GetMaxRank(info) - 1;
			}
		}
		return total;
	}

	//==============================================================
	// クリア報酬

	/// <summary>
	/// ステージの初回クリア報酬 (グループのある報酬はグループから一つ、ステージ番号で決まる)
	/// </summary>
	public static List<MStageClearReward> GetStageClearRewardList(StageFileInfo fileInfo)
	{
		List<MStageClearReward> list = new List<MStageClearReward>();
		Dictionary<int, List<MStageClearReward>> groups = new Dictionary<int, List<MStageClearReward>>();
		foreach (MStageClearReward reward in MasterData.GetMStageClearRewardList())
		{
			// A reward applies only when the stage number is in the range minStageIndex to
			// maxStageIndex, both ends included.
			if (fileInfo.stageIndex < reward.minStageIndex || reward.maxStageIndex < fileInfo.stageIndex)
			{
				continue;
			}
			// The pattern is a regex matched against the whole stage id because of the ^ and $
			// anchors; null matches any stage.
			if (reward.pattern != null && !Regex.IsMatch(fileInfo.stageId, "^" + reward.pattern + "$"))
			{
				continue;
			}
			// Group id 0 marks an ungrouped reward that every matching stage gets.
			if (reward.groupId == 0)
			{
				list.Add(reward);
				continue;
			}
			if (!groups.ContainsKey(reward.groupId))
			{
				groups[reward.groupId] = new List<MStageClearReward>();
			}
			groups[reward.groupId].Add(reward);
		}
		foreach (List<MStageClearReward> group in groups.Values)
		{
			// One reward per group, chosen by stage number modulo group size: in a group of 3,
			// stage 4 gets index 1, the second reward in master data order.
			list.Add(group[fileInfo.stageIndex % group.Count]);
		}
		return list;
	}

	//==============================================================
	// 戦闘

	/// <summary>
	/// 戦闘開始 (ステージ選択に戻った時にこのステージを表示する)
	/// </summary>
	public static void StartStageBattle(StageFileInfo fileInfo)
	{
		MgrUserData.UpdateLastStageId(fileInfo.stageId);
	}

	/// <summary>
	/// ステージクリア: ステージの記録、最大到達ステージ、初回クリア報酬、コンテナ、リザルト画面用の結果
	/// </summary>
	public static void ClearStageBattle(StageFileInfo fileInfo, int restBombs, BattleScore battleScore, ScoreRank rank)
	{
		StageFileInfo maxStageInfo = GetStageFileInfo(MgrUserData.maxStageId);
		// With no recorded max stage the index is 0, so any listed stage counts as latest.
		int maxStageIndex = maxStageInfo == null ? 0 : maxStageInfo.stageIndex;

		TempBattleResult result = new TempBattleResult();
		result.stageId = fileInfo.stageId;
		result.stageIndex = fileInfo.stageIndex;
		// True only when clearing a stage past the previous max; replaying a stage gives false.
		result.isLatestStage = maxStageIndex < fileInfo.stageIndex;
		// Read before AddClearResult so the result screen can compare the old and new values.
		result.lastMaxScore = MgrStageData.GetHighScore(fileInfo);
		result.lastRank = MgrStageData.GetMaxRank(fileInfo);
		result.score = battleScore;
		result.restBombs = restBombs;
		result.rank = rank;

		MgrStageData.AddClearResult(fileInfo, battleScore.totalScore, rank);

		if (result.isLatestStage)
		{
			MgrUserData.UpdateMaxStageId(fileInfo.stageId);
			// First-clear rewards are sent only when the max stage advances.
			RewardFunc.SendReward(new List<RewardData>(GetStageClearRewardList(fileInfo)), ItemChangeHistory.Reason.STAGE_CLEAR);
		}

		// The box can be null, which leaves treasureBoxId and treasurePosIndex unset.
		PTreasureBox box = MgrTreasureBox.AddRandomTreasureBox(result.isLatestStage);
		if (box != null)
		{
			result.treasureBoxId = box.treasureBoxId;
			result.treasurePosIndex = box.posIndex;
		}

		TempDataFunc.SaveData(result);
	}

	/// <summary>
	/// ステージ失敗: ステージの記録と、失敗時のコンテナ (コンテナの解放前はなし)
	/// </summary>
	public static RewardResult FailedStageBattle(StageFileInfo fileInfo)
	{
		MgrStageData.AddFailedResult(fileInfo);

		// Before CONTAINER_UNLOCK opens, the failure is still recorded but no box is given and
		// null is returned.
		if (TutorialLockHelper.Locked(TutorialLock.CONTAINER_UNLOCK))
		{
			return null;
		}
		RewardData reward = new RewardData(RewardType.TREASURE_BOX, DummyMTreasureBox.MISSION_FAILED_BOX_ID, DummyMTreasureBox.MISSION_FAILED_BOX_NUM);
		return RewardFunc.SendReward(reward, ItemChangeHistory.Reason.STAGE_FAILED);
	}
}
