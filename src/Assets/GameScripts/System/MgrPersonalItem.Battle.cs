/*
 * Builds the item lists offered before a sortie and during battle. The pre-sortie list always
 * contains the energy and damage-rate items, and adds the drop item only when the stage has items.
 * The battle list is fixed and ignores its field.
 */
using System.Collections.Generic;

/// <summary>
/// 所持アイテムを管理するクラス: 出撃・バトルで使うアイテムの一覧
/// (ステージ情報・フィールドに依存するので別ファイル)
/// </summary>
public partial class MgrPersonalItem {
	/// <summary>
	/// 出撃前に使えるアイテム
	/// </summary>
	public static List<PersonalItemId> GetStageReadyItems(StageInfoBase stageInfo) {
		List<PersonalItemId> list = new List<PersonalItemId>();
		list.Add(PersonalItemId.STAGE_ADD_ENERGY);
		// 出現アイテムのないステージではアイテムセットは使えない
		ItemData[] items = stageInfo.GetItemDatas();
		if(items != null && items.Length > 0) {
			list.Add(PersonalItemId.STAGE_ADD_DROP_ITEM);
		}
		list.Add(PersonalItemId.STAGE_ADD_DAMAGE_RATE);
		return list;
	}

	/// <summary>
	/// バトル中に使えるアイテム
	/// </summary>
	public static List<PersonalItemId> GetBattleItems(Field field) {
		List<PersonalItemId> list = new List<PersonalItemId>();
		list.Add(PersonalItemId.BATTLE_SET_PARALIZE);
		list.Add(PersonalItemId.BATTLE_BREAK_OBJECT);
		list.Add(PersonalItemId.BATTLE_ADD_ENERGY);
		return list;
	}
}
