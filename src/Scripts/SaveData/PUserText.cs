/*
 * Holds one text value with an integer key and a string id.
 */
namespace BombsParty.SaveData
{
	/// <summary>
	/// ユーザーの単発テキストデータ
	/// </summary>
	public class PUserText
	{
		public int valueKey;
		public string valueId;
		public string valueText;
	}
}
