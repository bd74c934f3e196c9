namespace BombsParty.SaveData
{
	/// <summary>
	/// 所持リフレクター一覧の保存用
	/// </summary>
	public class PReflectorArray : SaveDataWrapper<PReflector[]>
	{
	}
}
