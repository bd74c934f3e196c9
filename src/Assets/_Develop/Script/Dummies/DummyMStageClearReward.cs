/*
 * Builds stage-clear reward rows, each granting one personal item, either for a range of stages or
 * for stages whose id matches a regex pattern. GetDataList calls AddItemData once per row.
 * AddItemData turns the short stage ids into stage indices through StageInfoFunc.GetStageIndex
 * with fallback arguments, then stores the pattern, group id and reward fields.
 */
using System.Collections.Generic;

/// <summary>
/// ステージクリア報酬テストデータ
/// </summary>
public class DummyMStageClearReward
{
	/// <summary>
	/// ステージクリア報酬テストデータの作成
	/// </summary>
	/// <returns></returns>
	public static List<MStageClearReward> GetDataList ()
	{
		List<MStageClearReward> list = new List<MStageClearReward>();

		// Min and max are both "1-2", which limits these two rewards to that single stage; groupId
		// 0 means no per-stage limit, per the parameter docs.
		AddItemData(list, "1-2", "1-2", null, 0, MgrPersonalItem.PersonalItemId.WONDER_STONE, 200);
		AddItemData(list, "1-2", "1-2", null, 0, MgrPersonalItem.PersonalItemId.WONDER_COIN, 1000);

		// A null max concatenates to an empty string, so GetStageIndex receives just "stage" with
		// 999999 as its fallback argument for the upper bound.
		AddItemData(list, "1-3", null, null, 0, MgrPersonalItem.PersonalItemId.WONDER_STONE, 20);

		AddItemData(list, "1-10", "1-10", null, 0, MgrPersonalItem.PersonalItemId.STAGE_ADD_DAMAGE_RATE, 2);
		AddItemData(list, "1-10", "1-10", null, 0, MgrPersonalItem.PersonalItemId.STAGE_ADD_DROP_ITEM, 2);
		AddItemData(list, "1-10", "1-10", null, 0, MgrPersonalItem.PersonalItemId.STAGE_ADD_ENERGY, 2);
		AddItemData(list, "1-10", "1-10", null, 0, MgrPersonalItem.PersonalItemId.BATTLE_ADD_ENERGY, 2);
		AddItemData(list, "1-10", "1-10", null, 0, MgrPersonalItem.PersonalItemId.BATTLE_BREAK_OBJECT, 2);
		AddItemData(list, "1-10", "1-10", null, 0, MgrPersonalItem.PersonalItemId.BATTLE_SET_PARALIZE, 2);

		// These six rows share groupId 1, which the parameter docs describe as limiting how many
		// are picked per stage. The unanchored pattern matches ids such as stage1-20 or stage3-10,
		// whose second number ends in 0.
		AddItemData(list, "1-20", null, "stage[0-9]+-[0-9]+0", 1, MgrPersonalItem.PersonalItemId.STAGE_ADD_DAMAGE_RATE, 3);
		AddItemData(list, "1-20", null, "stage[0-9]+-[0-9]+0", 1, MgrPersonalItem.PersonalItemId.STAGE_ADD_DROP_ITEM, 3);
		AddItemData(list, "1-20", null, "stage[0-9]+-[0-9]+0", 1, MgrPersonalItem.PersonalItemId.STAGE_ADD_ENERGY, 3);
		AddItemData(list, "1-20", null, "stage[0-9]+-[0-9]+0", 1, MgrPersonalItem.PersonalItemId.BATTLE_ADD_ENERGY, 3);
		AddItemData(list, "1-20", null, "stage[0-9]+-[0-9]+0", 1, MgrPersonalItem.PersonalItemId.BATTLE_BREAK_OBJECT, 3);
		AddItemData(list, "1-20", null, "stage[0-9]+-[0-9]+0", 1, MgrPersonalItem.PersonalItemId.BATTLE_SET_PARALIZE, 3);

		return list;
	}

	/// <summary>
	/// ステージクリア報酬を作る(アイテム
	/// </summary>
	/// <param name="list"> 格納先 </param>
	/// <param name="minStageId"> ステージIDの下限(ステージ指定) </param>
	/// <param name="maxStageId"> ステージIDの上限(ステージ指定) </param>
	/// <param name="pattern"> ステージIDの正規表現(パターン指定) </param>
	/// <param name="groupId"> 一回のステージで選ばれる数を制限するグループのID(0はグループをつくりませんので制限なし) </param>
	/// <param name="itemId"> 報酬ID </param>
	/// <param name="num"> 報酬数</param>
	private static void AddItemData(List<MStageClearReward> list, string minStageId, string maxStageId, string pattern, int groupId, MgrPersonalItem.PersonalItemId itemId, int num)
	{
		MStageClearReward itemData = new MStageClearReward();
		itemData.pattern = pattern;
		// Prefixing "stage" turns "1-2" into "stage1-2" before lookup; 0 and 999999 are the
		// fallback arguments for the lower and upper bound.
		itemData.minStageIndex = StageInfoFunc.GetStageIndex("stage" + minStageId, 0);
		itemData.maxStageIndex = StageInfoFunc.GetStageIndex("stage" + maxStageId, 999999);
		itemData.groupId = groupId;
		// The type is fixed to PERSONAL_ITEM, and the enum value is stored as the reward id.
		itemData.type = RewardType.PERSONAL_ITEM;
		itemData.id = (int)itemId;
		itemData.num = num;
		list.Add(itemData);
	}
}
