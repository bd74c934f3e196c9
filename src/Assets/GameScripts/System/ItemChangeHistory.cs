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
	/// 未送信の履歴を送信
	/// (ゲームサーバに履歴を受けるAPIがないので、履歴は端末に残すだけ)
	/// </summary>
	public static Coroutine CheckSendResults() {
		return null;
	}
}
