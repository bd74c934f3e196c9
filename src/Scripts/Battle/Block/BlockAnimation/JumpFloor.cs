/*
 * Bounces a spring by scaling it to double depth on z and back, each half taking 0.25 seconds
 * after the given delay.
 */
using UnityEngine;

namespace BlockAnimation
{
	/// <summary>
	/// ジャンプ台: バネが伸びて戻る
	/// </summary>
	public class JumpFloor : BlockAnimationBase
	{
		private const float JUMP_TIME = 0.5f;
		private static readonly Vector3 SPRING_SCALE = new Vector3(1f, 1f, 2f);

		[SerializeField]
		private Transform _spring;

		/// <summary>
		/// 遅延後にバネを跳ねさせる
		/// </summary>
		public void Animate(float delayTime)
		{
			DelayTime.Animate(_spring.gameObject, delayTime);
			ScaleTo.Animate(_spring.gameObject, JUMP_TIME * 0.5f, SPRING_SCALE);
			// Returns to Vector3.one, not a saved scale, so the spring rests at scale one.
			ScaleTo.Animate(_spring.gameObject, JUMP_TIME * 0.5f, Vector3.one);
		}
	}
}
