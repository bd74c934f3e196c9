/*
 * Record of one item count change, with its reason, targets, resulting count and time.
 */
namespace BombsParty.SaveData
{
	/// <summary>
	/// アイテム増減の履歴
	/// </summary>
	public class HItemChange
	{
		public int hisIndex;
		public ItemChangeHistory.Reason reason;
		/// <summary>理由の対象 (宝箱ID、商品IDなど)</summary>
		public int[] targetIds;
		public int itemId;
		public int changeNum;
		public int afterNum;
		public long time;
	}
}
