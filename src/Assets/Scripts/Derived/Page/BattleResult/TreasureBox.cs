/// <summary>
/// 宝箱の定数
/// </summary>
public class TreasureBox
{
	/// <summary>
	/// 宝箱のレア度
	/// </summary>
	public class Rarity
	{
		public const ReflectorRarity SR = ReflectorRarity.SR;
	}
}
