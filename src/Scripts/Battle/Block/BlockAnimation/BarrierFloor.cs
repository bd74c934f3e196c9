/*
 * Shows or hides a barrier floor block's barrier object on request.
 */
using UnityEngine;

namespace BlockAnimation
{
	/// <summary>
	/// バリアフロア: バリアの表示
	/// </summary>
	public class BarrierFloor : BlockAnimationBase
	{
		[SerializeField]
		private GameObject _barrier;

		public void Switch(bool on)
		{
			_barrier.SetActive(on);
		}
	}
}
