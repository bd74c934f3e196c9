namespace BombsParty.SaveData
{
	/// <summary>
	/// 所持アイテム
	/// </summary>
	public class PPersonalItem
	{
		/// <summary>
		/// No checks here; num takes any int, including negatives.
		/// </summary>
		public int itemId;
		public int num;
	}
}
