/*
 * Stores long values per UserValueKey and numeric id, each saved separately under its own string
 * key and cached in _map after its first read. The overloads without an id use id 0, and IncValue,
 * SetBool and GetBool are built on Get and Set.
 */
using System;
using System.Collections.Generic;
using BombsParty.SaveData;
using UnityEngine;

public class MgrUserValue {
	public struct UserValueKeyWithId {
		public UserValueKey key;
		public int id;
		public static explicit operator UserValueKeyWithId( UserValueKey val ) {
			return (UserValueKeyHelper.WithId(val, 0));
		}
	}

	static Dictionary<string, PUserValue> _map = new Dictionary<string, PUserValue>();

	/// <summary>
	/// キャッシュ削除
	/// </summary>
	public static void Clear() {
		_map.Clear();
	}

	static string MakeKey(UserValueKeyWithId keyId) {
		// Example: a key named X with id 3 becomes X-3, so the same key with different ids is
		// saved separately.
		return keyId.key + "-" + keyId.id;
	}

	/// <summary>
	/// 初回チェック
	/// </summary>
	static void CheckInit(string key) {
		if(!_map.ContainsKey(key)) {
			try {
				// A null result is cached and reads as the default; after a failure nothing is
				// cached, and the next read retries.
				_map[key] = SaveDataFunc.LoadData<PUserValue, string>(SaveDataKeyChain.P_USER_VALUE, key);
			} catch(Exception e) {
				DialogFunc.AddErrorFatal(e);
				return;
			}
		}
	}

	/// <summary>
	/// データ更新
	/// </summary>
	static void Update(PUserValue data) {
		string key = MakeKey( UserValueKeyHelper.WithId((UserValueKey)data.valueKey, data.valueId) );
		_map[key] = data;

		SaveDataFunc.SaveData<PUserValue, string>(SaveDataKeyChain.P_USER_VALUE, key, data);
	}

	/// <summary>
	/// データ取得
	/// </summary>
	public static long Get(UserValueKey valueKey, long defValue = 0) {
		return Get(UserValueKeyHelper.WithId(valueKey, 0), defValue);
	}
	public static long Get(UserValueKeyWithId valueKeyId, long defValue = 0) {
		string key = MakeKey(valueKeyId);
		CheckInit(key);

		if(!_map.ContainsKey(key) || _map[key] == null) {
			return defValue;
		}
		return _map[key].value;
	}

	/// <summary>
	/// データセット
	/// </summary>
	public static void Set(UserValueKey valueKey, long value) {
		Set( UserValueKeyHelper.WithId(valueKey, 0), value );
	}
	public static void Set(UserValueKeyWithId valueKeyID, long value) {
		Update(new PUserValue() {
			valueKey = (int)valueKeyID.key,
			valueId = valueKeyID.id,
			value = value,
		});
	}

	/// <summary>
	/// データ増加
	/// </summary>
	public static long IncValue(UserValueKey valueKey, int addValue) {
		return IncValue( UserValueKeyHelper.WithId(valueKey, 0), addValue );
	}
	public static long IncValue(UserValueKeyWithId valueKeyID, int addValue) {
		// A missing value starts at 0; the sum is saved and the new total is returned.
		long value = Get(valueKeyID, 0) + addValue;
		Set(valueKeyID, value);
		return value;
	}

	/// <summary>
	/// Bool値をセット
	/// </summary>
	public static void SetBool(UserValueKey valueKey, bool value) {
		Set(valueKey, value ? 1 : 0);
	}

	/// <summary>
	/// Bool値を取得
	/// </summary>
	public static bool GetBool(UserValueKey valueKey) {
		// Any positive stored value reads as true; 0 or a negative value reads as false.
		return Get(valueKey, 0) > 0;
	}
}
