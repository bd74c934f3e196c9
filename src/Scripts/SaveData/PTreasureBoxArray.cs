namespace BombsParty.SaveData
{
	/// <summary>
	/// 宝箱一覧の保存用
	/// </summary>
	public class PTreasureBoxArray : SaveDataWrapper<PTreasureBox[]>
	{
	}
}
