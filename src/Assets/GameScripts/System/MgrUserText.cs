/*
 * Stores single text values per UserTextKey, each saved separately under its own string key and
 * cached in _map after its first read. Get and Set both build the key with DEFAULT_VALUE_ID, so
 * they address the same entry.
 */
using System;
using System.Collections.Generic;
using BombsParty.SaveData;
using UnityEngine;

/// <summary>
/// ユーザーの単発テキストデータを管理するクラス
/// </summary>
public class MgrUserText {
	static readonly string DEFAULT_VALUE_ID = string.Empty;
	static readonly string DEFAULT_VALUE_TEXT = string.Empty;
	static Dictionary<string, PUserText> _map = new Dictionary<string, PUserText>();

	/// <summary>
	/// キャッシュ削除
	/// </summary>
	public static void Clear() {
		_map.Clear();
	}

	static string MakeKey(UserTextKey key, string id) {
		// A null id gives the bare key name; otherwise the id is appended after a hyphen.
		return (id == null) ? key.ToString() : (key + "-" + id);
	}

	/// <summary>
	/// 初回チェック
	/// </summary>
	static void CheckInit(string key) {
		if(!_map.ContainsKey(key)) {
			try {
				// A null result is cached too and reads as the default. After a failed load
				// nothing is cached, so the next Get tries again.
				_map[key] = SaveDataFunc.LoadData<PUserText, string>(SaveDataKeyChain.P_USER_TEXT, key);
			} catch(Exception e) {
				DialogFunc.AddErrorFatal(e);
				return;
			}
		}
	}

	/// <summary>
	/// データ更新
	/// </summary>
	static void Update(PUserText data) {
		string key = MakeKey((UserTextKey)data.valueKey, data.valueId);
		_map[key] = data;

		SaveDataFunc.SaveData<PUserText, string>(SaveDataKeyChain.P_USER_TEXT, key, data);
	}

	/// <summary>
	/// データ取得
	/// </summary>
	public static string Get(UserTextKey valueKey) {
		return Get(valueKey, DEFAULT_VALUE_TEXT);
	}

	/// <summary>
	/// データ取得
	/// </summary>
	public static string Get(UserTextKey valueKey, string defValue) {
		string key = MakeKey(valueKey, DEFAULT_VALUE_ID);
		CheckInit(key);

		if(!_map.ContainsKey(key) || _map[key] == null) {
			return defValue;
		}
		return _map[key].valueText;
	}

	/// <summary>
	/// データセット
	/// </summary>
	public static void Set(UserTextKey valueKey, string value) {
		Update(new PUserText() {
			valueKey = (int)valueKey,
			valueId = DEFAULT_VALUE_ID,
			valueText = value,
		});
	}
}
