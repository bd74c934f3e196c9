/*
 * Keeps the owned reflector list in a static array loaded lazily from save data; an empty array
 * replaces it when loading fails or returns nothing. Lookups scan the array by reflector ID, and
 * the deck is the entries with a positive position, sorted by that position. Update replaces or
 * appends an entry, writes the whole array back and can queue a server send. AddReflector puts a
 * first-time reflector in the lowest free deck slot, and UpgradeReflector spends coins and copies
 * before raising the level. Clear drops the array so the next call reloads it.
 */
using System;
using System.Collections.Generic;
using BombsParty.SaveData;

/// <summary>
/// 所持リフレクターを管理するクラス
/// </summary>
public class MgrReflector {
	/// <summary>デッキの枠数</summary>
	public const int DECK_NUM = 4;

	/// <summary>
	/// Null means not loaded; each method that reads the array goes through CheckInit first.
	/// </summary>
	static PReflector[] _array = null;

	/// <summary>
	/// キャッシュ削除
	/// </summary>
	public static void Clear() {
		_array = null;
	}

	/// <summary>
	/// 初回チェック
	/// </summary>
	static void CheckInit() {
		if(_array == null) {
			try {
				_array = SaveDataFunc.LoadData<PReflector[], PReflectorArray>(SaveDataKeyChain.P_REFLECTOR_LIST);
			} catch(Exception e) {
				// A load error is reported as fatal, and the code then falls back to an empty
				// array so callers still get a non-null array.
				DialogFunc.AddErrorFatal(e);
			}
			if(_array == null) {
				_array = new PReflector[0];
			}
		}
	}

	/// <summary>
	/// 所持している種類数
	/// </summary>
	public static int GetArrayCount() {
		CheckInit();
		return _array.Length;
	}

	/// <summary>
	/// 取得 (持っていなければ null)
	/// </summary>
	public static PReflector Get(MReflector mData) {
		CheckInit();
		foreach(PReflector data in _array) {
			// mData is dereferenced here, so callers must pass a non-null value.
			if(data.reflectorId == mData.reflectorId) {
				return data;
			}
		}
		return null;
	}

	/// <summary>
	/// 所持数
	/// </summary>
	public static int GetHavingNum(MReflector mData) {
		PReflector data = Get(mData);
		return (data == null) ? 0 : data.havingNum;
	}

	/// <summary>
	/// デッキ (位置順)
	/// </summary>
	public static List<PReflector> GetDeckList() {
		CheckInit();
		List<PReflector> list = new List<PReflector>();
		foreach(PReflector data in _array) {
			// Position 0 means not in the deck, so only positions 1 and up are listed.
			if(data.deckPosIndex > 0) {
				list.Add(data);
			}
		}
		// Subtracting positions sorts them in ascending order; positions 3 and 1 come out as 1,
		// then 3.
		list.Sort((a, b) => a.deckPosIndex - b.deckPosIndex);
		return list;
	}

	/// <summary>
	/// データ更新
	/// (callServer ならサーバへの送信を予約する。送信は ServerDataSyncFunc の担当)
	/// </summary>
	public static void Update(PReflector data, bool callServer) {
		CheckInit();
		bool isUpdate = false;
		for(int i = 0; i < _array.Length; ++i) {
			if(_array[i].reflectorId == data.reflectorId) {
				_array[i] = data;
				isUpdate = true;
				break;
			}
		}
		if(!isUpdate) {
			// Appending builds a new array one entry longer, because arrays cannot grow.
			List<PReflector> list = new List<PReflector>(_array);
			list.Add(data);
			_array = list.ToArray();
		}

		// The full array is saved on every update, not only the changed entry.
		SaveDataFunc.SaveData<PReflector[], PReflectorArray>(SaveDataKeyChain.P_REFLECTOR_LIST, _array);

		if(callServer) {
			ServerDataSyncFunc.SetSendReflector(data.reflectorId);
		}
	}

	/// <summary>
	/// 空いているデッキの位置 (なければ0)
	/// </summary>
	static int GetEmptyDeckPosIndex() {
		List<PReflector> deck = GetDeckList();
		// Positions 1 to DECK_NUM are checked in order, so with 1 and 3 taken the result is 2;
		// with all four taken it is 0 and the reflector stays out of the deck.
		for(int pos = 1; pos <= DECK_NUM; ++pos) {
			if(!deck.Exists(d => d.deckPosIndex == pos)) {
				return pos;
			}
		}
		return 0;
	}

	/// <summary>
	/// リフレクター追加 (初めてのものはデッキに空きがあれば入れる)
	/// </summary>
	public static bool AddReflector(MReflector mData, int num) {
		if(mData == null) {
			return false;
		}
		PReflector data = Get(mData);
		if(data == null) {
			data = new PReflector();
			data.reflectorId = mData.reflectorId;
			data.level = 1;
			data.havingNum = 0;
			// Only a reflector owned for the first time gets a deck slot; an owned one keeps its
			// position.
			data.deckPosIndex = GetEmptyDeckPosIndex();
		}
		data.havingNum += num;
		Update(data, true);
		return true;
	}

	/// <summary>
	/// アップグレード (同種リフレクターとコインを使う)
	/// </summary>
	public static bool UpgradeReflector(MReflector mData) {
		PReflector data = Get(mData);
		if(data == null || !data.IsEnableUpgrade) {
			return false;
		}
		// Coins are spent first; if there are too few, nothing else changes and false is returned.
		if(!MgrPersonalItem.AddItem(MgrPersonalItem.GetMItemCoin(), -data.upgradePrice, ItemChangeHistory.Reason.UPGRADE_REFLECTOR)) {
			return false;
		}
		// The requirement is read before the level rises, so the current level's cost applies; 5
		// copies held with a requirement of 3 leaves 2 at the next level.
		data.havingNum -= data.GetNextLevelNeedExp();
		data.level += 1;
		Update(data, true);
		return true;
	}
}
