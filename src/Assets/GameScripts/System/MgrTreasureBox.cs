/*
 * Keeps the player's treasure boxes in a static array that is loaded once from save data, with a
 * dictionary keyed by posIndex for lookup. Extra boxes keep one record per master treasureBoxId,
 * appended at new positions. Common boxes sit in slots that are reused when their state is NONE.
 * Every change goes through Update, which replaces or appends the record, saves the whole list and
 * marks the box menu dirty. A box is added, StartOpenAction sets its end time, and
 * FinishOpenAction grants coins and reflectors scaled by havingNum, then resets the box.
 */
using System;
using System.Collections.Generic;
using BombsParty.SaveData;
using UnityEngine;

/// <summary>
/// 宝箱を管理するクラス
/// </summary>
public class MgrTreasureBox {
	static PTreasureBox[] _array = null;
	static Dictionary<int, PTreasureBox> _map = new Dictionary<int, PTreasureBox>();

	/// <summary>
	/// キャッシュ削除
	/// </summary>
	public static void Clear() {
		// Only the array is dropped; CheckInit clears and rebuilds _map on the next read, so stale
		// entries do not survive a reload.
		_array = null;
	}

	/// <summary>
	/// 初回チェック
	/// </summary>
	static void CheckInit() {
		if(_array == null) {
			try {
				_array = SaveDataFunc.LoadData<PTreasureBox[], PTreasureBoxArray>(SaveDataKeyChain.P_TREASURE_BOX_LIST);
			} catch(Exception e) {
				if(StaticVariables.DEBUG_ENABLE) {
					SaveDataFunc.SaveData<PTreasureBox[], PTreasureBoxArray>(SaveDataKeyChain.P_TREASURE_BOX_LIST, new PTreasureBox[0]);
					DataInitializer.InitPTreasureBox();
					_array = SaveDataFunc.LoadData<PTreasureBox[], PTreasureBoxArray>(SaveDataKeyChain.P_TREASURE_BOX_LIST);
				} else {
					DialogFunc.AddErrorFatal(e);
				}
			}
			// A missing or failed load becomes an empty array, so later reads iterate nothing
			// rather than null.
			if(_array == null) {
				_array = new PTreasureBox[0];
			}

			_map.Clear();
			foreach(PTreasureBox data in _array) {
				// If two saved boxes share a posIndex, the later one wins in the map.
				_map[data.posIndex] = data;
			}
		}
	}

	/// <summary>
	/// 箱の数
	/// </summary>
	public static int GetArrayCount() {
		return GetArrayAll().Length;
	}

	/// <summary>
	/// 全部取得
	/// </summary>
	public static PTreasureBox[] GetArrayAll() {
		CheckInit();
		return _array;
	}

	/// <summary>
	/// 拡張箱取得
	/// </summary>
	public static PTreasureBox[] GetArrayExtra() {
		List<PTreasureBox> list = new List<PTreasureBox>();

		foreach(PTreasureBox data in GetArrayAll()) {
			if(data.IsExtraBox()) {
				list.Add(data);
			}
		}

		return list.ToArray();
	}

	/// <summary>
	/// 通常の箱を取得
	/// </summary>
	public static PTreasureBox[] GetArrayCommon() {
		List<PTreasureBox> list = new List<PTreasureBox>();

		foreach(PTreasureBox data in GetArrayAll()) {
			if(!data.IsExtraBox()) {
				list.Add(data);
			}
		}

		return list.ToArray();
	}

	/// <summary>
	/// 現在の通常箱の所持数
	/// </summary>
	public static int GetHavingCommonNum() {
		int count = 0;
		foreach(PTreasureBox data in GetArrayCommon()) {
			if(data.stateIndex != PTreasureBox.StateIndex.NONE) {
				++count;
			}
		}

		return count;
	}

	/// <summary>
	/// 箱取得
	/// </summary>
	public static PTreasureBox Get(int posIndex) {
		CheckInit();
		if(_map.ContainsKey(posIndex)) {
			return _map[posIndex];
		}

		return null;
	}

	/// <summary>
	/// 箱のデータ更新
	/// </summary>
	static void Update(PTreasureBox data) {
		// Expects _array to be loaded already, as it is once any read method has run.
		bool isUpdate = false;
		for(int i = 0; i < _array.Length; ++i) {
			if(_array[i].posIndex == data.posIndex) {
				_array[i] = data;
				isUpdate = true;
				break;
			}
		}
		if(!isUpdate) {
			List<PTreasureBox> list = new List<PTreasureBox>(_array);
			list.Add(data);
			_array = list.ToArray();
		}

		_map[data.posIndex] = data;

		// The whole array is saved on each change, not only the changed box.
		SaveDataFunc.SaveData<PTreasureBox[], PTreasureBoxArray>(SaveDataKeyChain.P_TREASURE_BOX_LIST, _array);
		MenuTreasureBoxInfo.SetDirty();
	}

	/// <summary>
	/// 拡張箱を空き枠に追加
	/// </summary>
	/// <returns>The treasure box space.</returns>
	/// <param name="treasureBoxId">Treasure box identifier.</param>
	public static PTreasureBox AddTreasureBoxSpace(int treasureBoxId) {
		PTreasureBox pdata = new PTreasureBox();
		// A new extra slot takes the position after the current count: with four boxes the new one
		// gets posIndex 5. This assumes that existing positions do not already use that number.
		pdata.posIndex = GetArrayCount() + 1;
		pdata.treasureBoxId = treasureBoxId;
		pdata.openEndTime = 0;
		Update(pdata);
		return pdata;
	}

	/// <summary>
	/// 空いている箱を取得
	/// </summary>
	static PTreasureBox GetEmptyTreasureBox(MTreasureBox mBox) {
		// Extra boxes reuse the record already held for the same master id, or else get a new
		// slot. Everything else, including a null master entry, takes the first common slot whose
		// state is NONE, and null means no slot is free.
		if(mBox != null && mBox.isExtraBox) {
			foreach(PTreasureBox data in GetArrayExtra()) {
				if(data.treasureBoxId == mBox.treasureBoxId) {
					return data;
				}
			}
			return AddTreasureBoxSpace(mBox.treasureBoxId);
		} else {
			foreach(PTreasureBox data in GetArrayCommon()) {
				if(data.stateIndex == PTreasureBox.StateIndex.NONE) {
					return data;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// 箱を一つ追加
	/// </summary>
	public static PTreasureBox AddTreasureBox(MTreasureBox mData) {
		PTreasureBox pdata = GetEmptyTreasureBox(mData);
		if(pdata == null) {
			return null;
		}
		// A common slot takes on the new master id. havingNum grows by one per add and later
		// multiplies the rewards in FinishOpenAction.
		pdata.treasureBoxId = mData.treasureBoxId;
		++pdata.havingNum;
		Update(pdata);
		TraceLog.Log(string.Format("AddTreasureBox:{0}:{1}", pdata.posIndex, mData.treasureBoxId));
		return pdata;
	}

	/// <summary>
	/// 箱を指定数追加
	/// </summary>
	public static List<PTreasureBox> AddTreasureBox(MTreasureBox mData, int num) {
		List<PTreasureBox> pboxes = new List<PTreasureBox>();
		// Adds that find no slot are skipped, so the list can be shorter than num.
		for(int i = 0; i < num; ++i) {
			PTreasureBox pbox = AddTreasureBox(mData);
			if(pbox != null) {
				pboxes.Add(pbox);
			}
		}
		return pboxes;
	}

	/// <summary>
	/// ランダムで宝箱を追加
	/// </summary>
	public static PTreasureBox AddRandomTreasureBox(bool isFirstClear) {
		// A player with no reflectors yet gets the tutorial box. When no common slot is free,
		// master entry 5 is used, and AddTreasureBox returns null for it unless that entry is an
		// extra box.
		if(MgrReflector.GetArrayCount() == 0) {
			MTreasureBox mData = MasterData.GetMTreasureBox(DummyMTreasureBox.TUTORIAL_BOX_ID);
			return MgrTreasureBox.AddTreasureBox(mData);
		}

		if(IsMax()) {
			MTreasureBox mData = MasterData.GetMTreasureBox(5);
			return MgrTreasureBox.AddTreasureBox(mData);
		}

		Dictionary<MTreasureBox, float> probabilityMap = new Dictionary<MTreasureBox, float>();
		foreach(MTreasureBox mData in MasterData.GetMTreasureBoxList()) {
			// The weight comes from the clear or the normal column depending on isFirstClear, and
			// RandomUtils.NextValue then chooses one entry.
			probabilityMap[mData] = isFirstClear ? mData.appearWeightClear : mData.appearWeightNormal;
		}

		return AddTreasureBox(RandomUtils.NextValue(probabilityMap));
	}

	/// <summary>
	/// もう追加できないか？
	/// </summary>
	public static bool IsMax() {
		// Only common slots count, because a null master entry sends GetEmptyTreasureBox down the
		// common branch.
		PTreasureBox pdata = GetEmptyTreasureBox(null);
		return pdata == null;
	}

	/// <summary>
	/// 次に開錠が終わる箱を取得
	/// </summary>
	public static PTreasureBox GetNextOpeningBox() {
		PTreasureBox nextPdata = null;
		foreach(PTreasureBox data in GetArrayCommon()) {
			if(data.stateIndex != PTreasureBox.StateIndex.OPENING) {
				continue;
			}
			// Keeps the opening box with the smallest end time; on a tie the earlier box in the
			// array stays.
			if(nextPdata == null || data.openEndTime < nextPdata.openEndTime) {
				nextPdata = data;
			}
		}
		return nextPdata;
	}

	/// <summary>
	/// 開錠中の箱が存在するか
	/// </summary>
	public static bool HasAnyOpeningBox() {
		foreach(PTreasureBox data in GetArrayCommon()) {
			if(data.stateIndex == PTreasureBox.StateIndex.OPENING) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 開錠完了した箱が存在するか
	/// </summary>
	public static PTreasureBox GetFinishedBox() {
		foreach(PTreasureBox data in GetArrayCommon()) {
			if(data.stateIndex == PTreasureBox.StateIndex.FINISHED) {
				return data;
			}
		}
		return null;
	}

	/// <summary>
	/// 箱を開け始める
	/// </summary>
	public static bool StartOpenAction(PTreasureBox pbox) {
		return StartOpenAction(pbox, 0);
	}

	/// <summary>
	/// 箱を開け始める
	/// </summary>
	public static bool StartOpenAction(PTreasureBox pbox, int decSeconds) {
		// Only a PENDING box can start; any other state returns false and nothing is saved.
		if(pbox.stateIndex != PTreasureBox.StateIndex.PENDING) {
			return false;
		}

		// すでに時刻を指定している場合もあるので、時刻ではなく秒数から計算する
		int seconds = Mathf.Max(0, pbox.mData.openSeconds - decSeconds);
		// Example: openSeconds 3600 and decSeconds 600 give an end time 3000 seconds from now. A
		// reduction larger than openSeconds is clamped to 0, so the end time is now.
		DateTime endTime = TimeFunc.CurrentTime.AddSeconds(seconds);
		pbox.openEndTime = TimeFunc.ToUnixTime(endTime);
		Update(pbox);
		return true;
	}

	/// <summary>
	/// 開錠終了時刻を更新
	/// </summary>
	public static bool UpdateOpenTime(PTreasureBox pbox, DateTime time) {
		if(pbox.stateIndex != PTreasureBox.StateIndex.OPENING) {
			return false;
		}

		pbox.openEndTime = TimeFunc.ToUnixTime(time);
		Update(pbox);
		return true;
	}

	/// <summary>
	/// 開錠時間を短縮
	/// </summary>
	public static bool DecOpenTime(PTreasureBox pbox, int decSeconds) {
		if(pbox.stateIndex != PTreasureBox.StateIndex.OPENING) {
			return false;
		}

		// Subtracts decSeconds directly from the stored Unix time value, whereas the other time
		// setters convert a DateTime.
		pbox.openEndTime -= decSeconds;
		Update(pbox);
		return true;
	}

	/// <summary>
	/// レアリティ別の枚数を計算
	/// </summary>
	static Dictionary<ReflectorRarity, int> CalcNumsByRarity(MTreasureBox mBox, int openNum) {
		Dictionary<ReflectorRarity, int> fixMap = new Dictionary<ReflectorRarity, int>();
		Dictionary<ReflectorRarity, float> randomMap = new Dictionary<ReflectorRarity, float>();
		int fixTotal = 0;
		foreach(ReflectorRarity rarity in Enum.GetValues(typeof(ReflectorRarity))) {
			// Every rarity gets a weight from the dummy table and a guaranteed count of fixNums
			// times openNum, so fixNums needs an entry for each enum value.
			randomMap[rarity] = DummyMTreasureBox.GetCardRarityProbability(rarity);
			int num = mBox.fixNums[(int)rarity] * openNum;
			fixMap[rarity] = num;
			fixTotal += num;
		}

		// Example: rewardNum 5, one fixed card of a rarity and openNum 2 give 2 fixed draws and 8
		// random draws. If the fixed total reaches the full total, no random draws are made.
		int restNum = mBox.rewardNum * openNum - fixTotal;
		for(int i = 0 ; i < restNum ; ++i) {
			ReflectorRarity rarity = RandomUtils.NextValue(randomMap);
			fixMap[rarity]++;
		}

		return fixMap;
	}

	/// <summary>
	/// レアリティのリフレクター一覧を取得
	/// </summary>
	static List<MReflector> GetMReflectorList(ReflectorRarity rarity) {
		List<MReflector> list = new List<MReflector>();
		foreach(MReflector data in MasterData.GetMReflectorList()) {
			if(data.rarity == rarity) {
				list.Add(data);
			}
		}
		return list;
	}

	/// <summary>
	/// ランダムで取得するリフレクターのマップを作る
	/// </summary>
	static Dictionary<MReflector, int> CalcRandomMReflector(MTreasureBox mBox, int openNum) {
		Dictionary<ReflectorRarity, int> pickNumMap = CalcNumsByRarity(mBox, openNum);
		Dictionary<MReflector, int> randomMap = new Dictionary<MReflector, int>();
		foreach(ReflectorRarity rarity in Enum.GetValues(typeof(ReflectorRarity))) {
			int pickNum = pickNumMap[rarity];
			if(pickNum == 0) {
				continue;
			}

			List<MReflector> allList = GetMReflectorList(rarity);

			// A positive cap smaller than the pool first narrows the pool to that many randomly
			// chosen reflectors; otherwise the whole pool is kept.
			int limitNum = DummyMTreasureBox.GetMaxCardsPerBox(rarity) * openNum;
			if(0 < limitNum && limitNum < allList.Count) {
				allList = RandomUtils.RandomSelect(allList, limitNum);
			}

			// Draws come from the same list each time, so a reflector can be counted several
			// times: a cap of 3 and pickNum 7 spread seven cards over at most three reflectors.
			for(int i = 0 ; i < pickNum ; ++i) {
				MReflector mData = RandomUtils.NextValue(allList);
				if(!randomMap.ContainsKey(mData)) {
					randomMap[mData] = 0;
				}
				++randomMap[mData];
			}
		}
		return randomMap;
	}

	/// <summary>
	/// 箱を開け終わる
	/// </summary>
	public static List<RewardResult> FinishOpenAction(PTreasureBox pbox) {
		// Only FINISHED boxes pay out; any other state returns null rather than an empty list.
		if(pbox.stateIndex != PTreasureBox.StateIndex.FINISHED) {
			return null;
		}

		MTreasureBox mBox = pbox.mData;
		List<RewardResult> rewards = new List<RewardResult>();
		// Every box counted in havingNum opens at once, so the coin range and the card counts are
		// multiplied by it.
		int openNum = pbox.havingNum;

		int coin = RandomUtils.RandomBetween(mBox.coinFrom * openNum, mBox.coinTo * openNum);
		if(coin > 0) {
			MPersonalItem mCoin = MgrPersonalItem.GetMItemCoin();
			RewardData data = new RewardData(RewardType.PERSONAL_ITEM, mCoin.itemId, coin);
			rewards.Add(RewardFunc.SendReward(data, ItemChangeHistory.Reason.OPEN_TREASURE_BOX));
		}

		// リフレクター
		Dictionary<MReflector, int> randomMap = CalcRandomMReflector(mBox, openNum);
		// A player with no reflectors gets the fixed tutorial rewards in place of the random draw
		// made above.
		if(MgrReflector.GetArrayCount() == 0) {
			randomMap = DummyMReflector.GetTutorialBoxRewards();
		}

		foreach(var e in randomMap) {
			RewardData data = new RewardData(RewardType.REFLECTOR, e.Key.reflectorId, e.Value);
			rewards.Add(RewardFunc.SendReward(data, ItemChangeHistory.Reason.OPEN_TREASURE_BOX));
		}

		// havingNum drops to 0 and the end time is cleared before saving.
		pbox.havingNum -= openNum;
		pbox.openEndTime = 0;
		Update(pbox);

		return rewards;
	}
}
