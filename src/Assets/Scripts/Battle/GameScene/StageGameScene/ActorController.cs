namespace BombsParty.Battle.BEnemy
{
	/// <summary>
	/// 敵の行動制御 (FieldImage が EnemyMoveSetting の別名を置く)
	/// </summary>
	public static class ActorController
	{
		public static class EnemyMoveSetting
		{
		}
	}
}
