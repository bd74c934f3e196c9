/*
 * Holds one long number value with an integer key and id.
 */
namespace BombsParty.SaveData
{
	/// <summary>
	/// ユーザーの単発数値データ
	/// </summary>
	public class PUserValue
	{
		public int valueKey;
		public int valueId;
		public long value;
	}
}
