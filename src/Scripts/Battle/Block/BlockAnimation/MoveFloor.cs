using UnityEngine;

namespace BlockAnimation
{
	/// <summary>
	/// ベルトコンベア: 1マス分ベルトを送る
	/// </summary>
	public class MoveFloor : BlockAnimationBase
	{
		private const float MOVE_TIME = 0.5f;

		[SerializeField]
		private Transform _belt;

		/// <summary>
		/// ベルトを送る。演出時間を返す
		/// </summary>
		public float Animate()
		{
			_belt.localPosition = Vector3.down * 0.5f;
			MoveTo.Animate(_belt.gameObject, MOVE_TIME, _belt.parent.position);
			return MOVE_TIME;
		}
	}
}
