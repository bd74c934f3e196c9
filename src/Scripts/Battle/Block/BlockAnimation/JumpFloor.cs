using UnityEngine;

namespace BlockAnimation
{
	/// <summary>
	/// ジャンプ台: バネが跳ねる
	/// </summary>
	public class JumpFloor : BlockAnimationBase
	{
		private const float JUMP_TIME = 0.5f;

		[SerializeField]
		private Transform _spring;

		/// <summary>
		/// 遅延後にバネを跳ねさせる
		/// </summary>
		public void Animate(float delayTime)
		{
			Vector3 pos = _spring.position;
			DelayTime.Animate(_spring.gameObject, delayTime);
			JumpTo.Animate(_spring.gameObject, JUMP_TIME, pos, Vector3.up * 0.5f);
		}
	}
}
