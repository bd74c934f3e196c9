/*
 * Builds fresh save data. InitData creates the user record, then the four empty storage box slots,
 * and CheckUpdate rebuilds the user record when loading it throws.
 */
using System;
using BombsParty.SaveData;

/// <summary>
/// セーブデータの初期化
/// </summary>
public class DataInitializer {
	/// <summary>格納庫の通常箱の枠数</summary>
	public const int TREASURE_BOX_NUM = 4;

	/// <summary>
	/// 初回起動時のデータ作成
	/// (リフレクター・アイテムは持たずに始まり、最初のコンテナで手に入れる)
	/// </summary>
	public static void InitData() {
		MgrUserData.CreateUserData();
		InitPTreasureBox();
	}

	/// <summary>
	/// 格納庫の通常箱の枠を作る
	/// </summary>
	public static void InitPTreasureBox() {
		PTreasureBox[] boxes = new PTreasureBox[TREASURE_BOX_NUM];
		for(int i = 0; i < boxes.Length; ++i) {
			boxes[i] = new PTreasureBox();
			// posIndex is one-based, so the four slots get positions 1 to 4.
			boxes[i].posIndex = i + 1;
		}
		SaveDataFunc.SaveData<PTreasureBox[], PTreasureBoxArray>(SaveDataKeyChain.P_TREASURE_BOX_LIST, boxes);
		// MgrTreasureBox.Clear runs only after the new slot array has been saved.
		MgrTreasureBox.Clear();
	}

	/// <summary>
	/// ユーザーデータが読めない場合 (旧形式・破損) は作り直す
	/// </summary>
	public static void CheckUpdate() {
		try {
			SaveDataFunc.LoadData<PUserData, PUserData>(SaveDataKeyChain.P_USER_DATA);
		} catch(Exception e) {
			TraceLog.Error(e);
			// The unreadable file is deleted first, so CreateUserData starts from no user file.
			SaveDataFunc.DeleteFile(SaveDataFiles.PUserData);
			MgrUserData.CreateUserData();
		}
	}
}
