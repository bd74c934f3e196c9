/// <summary>
/// 報酬データ
/// </summary>
[System.Serializable]
public class RewardData {
	public RewardType type;		//	---> MReflector / MPersonalItem の対応する値
	public int id;						//	---> MReflector / MPersonalItem
	public int num;						//	---> 獲得数

	public RewardData(RewardType type, int id, int num) {
		this.type = type;
		this.id = id;
		this.num = num;
	}

	public RewardData() {}

	public static RewardData createStoneReward(int num) {
		// Builds a personal-item reward for the wonder stone entry of MgrPersonalItem, and num is
		// passed through unchanged as the amount.
		return new RewardData( RewardType.PERSONAL_ITEM, (int)MgrPersonalItem.PersonalItemId.WONDER_STONE, num );
	}
}
