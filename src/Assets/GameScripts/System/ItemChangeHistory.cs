/*
 * Records each item count change as a numbered history entry in save data and later uploads the
 * unsent entries to the game server in index order. Add takes its index from the
 * HIS_ITEM_CHANGE_CREATE_ID counter. CheckSendResults runs a background coroutine that sends the
 * entries after HIS_ITEM_CHANGE_SENDED_ID up to that counter. A static flag keeps a second run
 * from starting while one is active.
 */
using System.Collections;
using BombsParty.SaveData;
using UnityEngine;

/// <summary>
/// アイテム増減の履歴
/// </summary>
public class ItemChangeHistory {
	/// <summary>
	/// 増減の理由
	/// </summary>
	public enum Reason {
		LOGIN_BONUS,
		NAME_FIX_REWARD,
		ALICE_BONUS,
		STAGE_CLEAR,
		STAGE_FAILED,
		OPEN_TREASURE_BOX,
		BOX_TIME_SHORTEN,
		BOUGHT_SHOP_ITEM,
		EXCHANGE_ITEM,
		RECOVER_LIFE,
		BATTLE_CONTINUE,
		USE_ON_BATTLE,
		UPGRADE_REFLECTOR,
	}

	/// <summary>
	/// 増減の理由と対象 (宝箱ID、商品IDなど)
	/// </summary>
	public class ChangeInfo {
		public Reason reason;
		public int[] targetIds;

		public ChangeInfo(Reason reason, params int[] targetIds) {
			this.reason = reason;
			this.targetIds = targetIds;
		}
	}

	/// <summary>
	/// 履歴を追加
	/// </summary>
	public static void Add(MPersonalItem mItem, int changeNum, int afterNum, ChangeInfo info) {
		HItemChange his = new HItemChange();
		// This index is the save key that the send loop reads back, from the sent id plus one up
		// to this counter.
		his.hisIndex = (int)MgrUserValue.IncValue(UserValueKey.HIS_ITEM_CHANGE_CREATE_ID, 1);
		his.reason = info.reason;
		his.targetIds = info.targetIds;
		his.itemId = mItem.itemId;
		his.changeNum = changeNum;
		his.afterNum = afterNum;
		his.time = TimeFunc.CurrentUnixTime;
		SaveDataFunc.SaveData(SaveDataKeyChain.H_ITEM_CHANGE, his.hisIndex, his);
	}

	/// <summary>
	/// True while an upload run is active; only the end of _CheckSendResults clears it.
	/// </summary>
	static bool _playingSendCoroutine = false;

	/// <summary>
	/// 未送信の履歴を送信
	/// </summary>
	public static Coroutine CheckSendResults() {
		// Unregistered users send nothing, and a skipped call returns null instead of a coroutine.
		if(!MgrUserData.isRegistered || _playingSendCoroutine) {
			return null;
		}
		_playingSendCoroutine = true;

		return BackgroundThread.Start(_CheckSendResults());
	}

	static IEnumerator _CheckSendResults() {
		int sendedId = (int)MgrUserValue.Get(UserValueKey.HIS_ITEM_CHANGE_SENDED_ID, 0L);
		int createId = (int)MgrUserValue.Get(UserValueKey.HIS_ITEM_CHANGE_CREATE_ID, 0L);

		// Example: sent 3 and created 6 sends entries 4, 5 and 6; an entry that fails to load is
		// skipped without stopping.
		for(int i = sendedId + 1; i <= createId; i++) {
			HItemChange his = SaveDataFunc.LoadData<HItemChange>(SaveDataKeyChain.H_ITEM_CHANGE, i);
			if(his == null) {
				continue;
			}
			ApiRequestBase api = new ApiRequestBase("reg_item_change");
			api.AddParam("his_index", his.hisIndex);
			api.AddParam("reason", his.reason);
			// Target ids go as one comma-joined string, e.g. 12,5.
			api.AddParam("target_ids", string.Join(",", his.targetIds));
			api.AddParam("item_id", his.itemId);
			api.AddParam("change_num", his.changeNum);
			api.AddParam("after_num", his.afterNum);
			api.AddParam("time", his.time);
			yield return BackgroundThread.Start(api.Execute());

			// 送信失敗したらここでストップ (次回送信)
			if(!api.result) {
				break;
			}
			// Progress is saved per entry, so after a later failure the earlier entries stay
			// marked as sent.
			MgrUserValue.Set(UserValueKey.HIS_ITEM_CHANGE_SENDED_ID, i);
		}

		_playingSendCoroutine = false;
	}
}
