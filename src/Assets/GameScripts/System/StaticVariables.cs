using BombsParty.SaveData;
using UnityEngine;

/// <summary>
/// 静的な値を扱うクラス
/// </summary>
public class StaticVariables {
	/// <summary>
	/// デバッグ機能を有効にするかどうか
	///   開発中のみ有効にする
	/// </summary>
	public static bool DEBUG_ENABLE = true;
	/// <summary>
	/// 入力された名前のテキストをNGに設定するために含まれていないか確認するかどうか
	/// NG確認するしないよい、商標等回避のために、
	/// </summary>
	public static bool CHECK_NAME_INPUT = false;
}
