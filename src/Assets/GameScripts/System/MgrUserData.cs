/*
 * Caches the single user record in _data; Get loads it on first use, and Load repairs storage when
 * the data is missing or a load fails. Each Update method reloads the record from storage instead
 * of using the cache, changes one field and saves it, and saving also replaces the cache.
 */
using BombsParty.SaveData;
using System;
using UnityEngine;
/// <summary>
/// ユーザーデータを管理するクラス
/// </summary>
public class MgrUserData {
	static PUserData _data = null;

	/// <summary>
	/// キャッシュ削除
	/// </summary>
	public static void Clear() {
		_data = null;
	}

	/// <summary>
	/// 取得
	/// </summary>
	public static PUserData Get() {
		if(_data == null) {
			_data = Load();
		}
		return _data;
	}

	public static bool isRegistered {
		get {
			// Records made by CreateUserData have an empty userId, so they count as unregistered.
			return userId != null && userId.Length > 0;
		}
	}

	public static string maxStageId {
		get {
			return Get().maxStageId;
		}
	}

	public static string userId {
		get {
			return Get().userId;
		}
	}

	public static DateTime lastLoginTime {
		get {
			return TimeFunc.ToDateTime( Get().lastLoginTime );
		}
	}

	/// <summary>
	/// セーブ
	/// </summary>
	public static void Save(PUserData data) {
		SaveDataFunc.SaveData<PUserData, PUserData>(SaveDataKeyChain.P_USER_DATA, data);
		_data = data;
	}

	/// <summary>
	/// ユーザーデータ作成
	/// </summary>
	/// <returns>The user data.</returns>
	public static PUserData CreateUserData() {
		PUserData pdata = new PUserData();
		pdata.userId = string.Empty;
		pdata.lastStageId = string.Empty;
		pdata.maxStageId = string.Empty;
		Save(pdata);
		return pdata;
	}

	/// <summary>
	/// ロード
	/// </summary>
	static PUserData Load() {
		try {
			PUserData data = SaveDataFunc.LoadData<PUserData, PUserData>(SaveDataKeyChain.P_USER_DATA);
			// A null load means there is no user data yet, so the initializer runs and the load is
			// retried. An exception instead leads to a logged update check and one more attempt;
			// if that fails, a fatal dialog is raised and null is returned.
			if(data == null) {
				DataInitializer.InitData();
				data = SaveDataFunc.LoadData<PUserData, PUserData>(SaveDataKeyChain.P_USER_DATA);
			}
			return data;
		} catch(Exception e){
			Debug.Log(e);
			DataInitializer.CheckUpdate();
		}

		try {
			return SaveDataFunc.LoadData<PUserData, PUserData>(SaveDataKeyChain.P_USER_DATA);
		} catch(Exception e){
			Debug.Log(e);
			DialogFunc.AddErrorFatal(e);
		}
		return null;
	}

	/// <summary>
	/// 識別IDをセット
	/// </summary>
	public static void UpdateUserId(string userId) {
		// Reads from storage rather than the cache, so unsaved edits to the object returned by Get
		// are discarded when Save replaces _data.
		PUserData data = Load();
		data.userId = userId;
		Save(data);
	}

	/// <summary>
	/// 最大到達ステージをセット
	/// </summary>
	public static void UpdateMaxStageId(string stageId) {
		PUserData data = Load();
		data.maxStageId = stageId;
		Save(data);
	}

	/// <summary>
	/// ゲームプレイ中のステージIDを保存
	/// ゲーム終了時に次回のゲーム再開に利用する
	/// </summary>
	public static void UpdateLastStageId(string stageId) {
		// Stage ids starting with Edit or Test are never stored as the resume point.
		if(stageId.StartsWith("Edit") || stageId.StartsWith("Test")){
			return;
		}
		PUserData data = Load();
		data.lastStageId = stageId;
		Save(data);
	}

	public static void UpdateLastLoginTime(System.DateTime time) {
		PUserData data = Load();
		data.lastLoginTime = TimeFunc.ToUnixTime(time);		
		Save(data);
	}

	/// <summary>
	/// ライフ追加
	/// </summary>
	public static bool AddLife(int addValue) {
		PUserData data = Load();
		// Saves only when the record accepts the change; on false, storage is left untouched.
		if(data.AddLife(addValue)){
			Save(data);
			return true;
		}
		return false;
	}
}
