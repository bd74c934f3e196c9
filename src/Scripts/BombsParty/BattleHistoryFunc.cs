/*
 * Keeps one stage battle record in memory and saves it after every change, keyed by an
 * incrementing create ID in user values. StartNewBattle first closes any record a previous run
 * left unfinished, as an app-down result, then starts a new record with a snapshot of the deck.
 * The other mutators return quietly while no record is held. CloseBattle stamps the result and
 * calls CheckSendResults, which walks unsent IDs in order in a background coroutine, uploads each
 * closed record, and advances the sent ID only on success.
 */
using UnityEngine;
using System.Collections;
using BombsParty.SaveData;
 
public class BattleHistoryFunc {
	private static HStageResult _history = null;
	
	public static void StartNewBattle(string stageId) {
		CloseInvalidResult();
		
		PStageData data = MgrStageData.Get(stageId);
		
		// The incremented create ID is this record's save key, and _CheckSendResults walks IDs up
		// to the stored create ID, so each battle must take the next one.
		int hisIndex = (int)MgrUserValue.IncValue(UserValueKey.HIS_STAGE_RESULT_CREATE_ID, 1);
		_history = new HStageResult();
		_history.hisIndex = hisIndex;
		_history.stageId = stageId;
		_history.startTime = TimeFunc.CurrentUnixTime;
		_history.battleResult = BattleResult.NONE;
		_history.continueCount = 0;
		// A stage with no stage data starts at a clear count of 0.
		_history.clearCount = (data == null) ? 0 : data.clearCount;
		// usedItemIds and usedItemNums are parallel arrays: the count at index i belongs to the
		// item ID at index i.
		_history.usedItemIds = new int[0];
		_history.usedItemNums = new int[0];
		
		var deckList = MgrReflector.GetDeckList();
		int deckNum = deckList.Count;
		_history.deckRefIds = new int[deckNum];
		_history.deckLevels = new int[deckNum];
		for(int i=0; i<deckNum; i++) {
			_history.deckRefIds[i] = deckList[i].reflectorId;
			_history.deckLevels[i] = deckList[i].level;
		}
		
		_SaveHistory();
	}
	
	public static void AddUsedItem(MPersonalItem mItem) {
		if(_history == null) {
			return;
		}
		
		// Example: with IDs [5] and counts [2], using item 5 gives counts [3], while using item 7
		// appends and gives [5,7] and [3,1].
		int num = _history.usedItemIds.Length;
		for(int i=0; i<num; i++) {
			if(_history.usedItemIds[i] == mItem.itemId) {
				_history.usedItemNums[i]++;
				_SaveHistory();
				return;
			}
		}
		
		_history.usedItemIds = ArrayUtils.Add(_history.usedItemIds, mItem.itemId);
		_history.usedItemNums = ArrayUtils.Add(_history.usedItemNums, 1);
		_SaveHistory();
	}
	
	public static void UpdateRestBombs(int restBombs) {
		if(_history == null) {
			return;
		}
		
		_history.restBombs = restBombs;
		_SaveHistory();
	}
	
	public static void AddContinueCount() {
		if(_history == null) {
			return;
		}
		
		_history.continueCount += 1;
		_SaveHistory();
	}
	
	public static void CloseBattle(BattleResult result, int score) {
		if(_history == null) {
			return;
		}
		
		_history.battleResult = result;
		_history.score = score;
		_history.closeTime = TimeFunc.CurrentUnixTime;
		_SaveHistory();
		CheckSendResults();
	}
	
	/// <summary>
	/// This only does work while no record is held, and nothing here clears _history once it is
	/// set, so after the first battle of a run it returns at once. A stored record still at NONE
	/// means the app stopped mid-battle.
	/// </summary>
	public static void CloseInvalidResult() {
		if(_history != null) {
			return;
		}
		
		int hisIndex = (int)MgrUserValue.Get(UserValueKey.HIS_STAGE_RESULT_CREATE_ID, 0L);
		
		_history = Load(hisIndex);
		if(_history == null) {
			return;
		}
		
		if(_history.battleResult != BattleResult.NONE) {
			return;
		}
		
		CloseBattle(BattleResult.APP_DOWN, 0);
		
		if(!TutorialLockHelper.Locked(TutorialLock.CONTAINER_UNLOCK))
		{
			var boxParam = MasterData.GetMTreasureBox(DummyMTreasureBox.MISSION_FAILED_BOX_ID);
			MgrTreasureBox.AddTreasureBox(boxParam);
		}
	}
	
	
	
	private static void _SaveHistory() {
		if(_history == null) {
			return;
		}
		
		// If saving throws, the HStageResult save file is deleted and this record is written
		// again; a second failure is only logged.
		try {
			SaveDataFunc.SaveData(SaveDataKeyChain.H_STAGE_RESULT, _history.hisIndex, _history);
		} catch(System.Exception e) {
			TraceLog.Error(e);
			try {
				SaveDataFunc.DeleteFile(SaveDataFiles.HStageResult);
				SaveDataFunc.SaveData(SaveDataKeyChain.H_STAGE_RESULT, _history.hisIndex, _history);
			} catch(System.Exception e2) {
				TraceLog.Error(e2);
			}
		}
		
	}
	
	private static HStageResult Load(int hisIndex) {
		try {
			return SaveDataFunc.LoadData<HStageResult>(SaveDataKeyChain.H_STAGE_RESULT, hisIndex);
		} catch(System.Exception e) {
			TraceLog.Error(e);
			// A failed load deletes the save file and returns null, which callers treat as no
			// record.
			SaveDataFunc.DeleteFile(SaveDataFiles.HStageResult);
		}
		return null;
	}
	
	
	
	private static bool _playingSendCoroutine = false;
	
	public static Coroutine CheckSendResults() {
		if(!MgrUserData.isRegistered) {
			return null;
		}
		
		// The flag stops uploads from overlapping; it is cleared only when the coroutine reaches
		// its end.
		if(_playingSendCoroutine) {
			return null;
		}
		_playingSendCoroutine = true;
		
		return BackgroundThread.Start(_CheckSendResults());
	}
	
	private static IEnumerator _CheckSendResults() {
		int sendedId = (int)MgrUserValue.Get(UserValueKey.HIS_STAGE_RESULT_SENDED_ID, 0L);
		int createId = (int)MgrUserValue.Get(UserValueKey.HIS_STAGE_RESULT_CREATE_ID, 0L);
		
		// Example: with sent 3 and created 6 it tries 4, 5 and 6; if 5 fails, the sent ID stays 4
		// and the next call starts at 5. Skipped records don't advance the sent ID, so a
		// still-open last record is checked again later.
		for(int i=sendedId + 1; i <= createId; i++) {
			var his = Load(i);
			if(his == null || his.battleResult == BattleResult.NONE) {
				continue;
			}
			// Test and Edit stages are never uploaded.
			if(his.stageId == "Test" || his.stageId == "Edit") {
				continue;
			}
			var api = new ApiRegStageResult(his);
			yield return BackgroundThread.Start(api.Execute());
			
			if(!api.result) {
				// 送信失敗したらここでストップ
				break;
			}
			
			// 送信成功していたらカウントを進める
			MgrUserValue.Set(UserValueKey.HIS_STAGE_RESULT_SENDED_ID, i);
		}
		
		_playingSendCoroutine = false;
	}
}
