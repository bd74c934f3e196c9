namespace BlockAnimation
{
	/// <summary>
	/// ベルトコンベア: 1マス分ベルトを送る
	/// </summary>
	public class MoveFloor : BlockAnimationBase
	{
		private const float MOVE_TIME = 0.5f;

		/// <summary>
		/// ベルトを送る。演出時間を返す
		/// </summary>
		public float Animate()
		{
			// The duration is always MOVE_TIME, 0.5 seconds, whatever the belt state.
			return MOVE_TIME;
		}
	}
}
