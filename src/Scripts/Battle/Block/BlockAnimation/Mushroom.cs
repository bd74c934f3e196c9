/*
 * Grows a mushroom from zero to its current scale after a delay and shrinks it to zero on removal,
 * calling back after each.
 */
using System;
using UnityEngine;

namespace BlockAnimation
{
	/// <summary>
	/// きのこ: 生えてくる・しぼんで消える
	/// </summary>
	public class Mushroom : BlockAnimationBase
	{
		private const float GROW_TIME = 0.5f;
		private const float SHRINK_TIME = 0.3f;

		/// <summary>
		/// 遅延後に生えてくる。終わったら callback。演出の終了時間を返す
		/// </summary>
		public float Generate(float delayTime, Action callback)
		{
			// The current scale is kept as the grow target before being zeroed; with delay 0.2 the
			// returned end time is 0.7.
			Vector3 scale = transform.localScale;
			transform.localScale = Vector3.zero;
			DelayTime.Animate(gameObject, delayTime);
			ScaleTo.Animate(gameObject, GROW_TIME, scale);
			CallFunc.Animate(gameObject, callback);
			return delayTime + GROW_TIME;
		}

		/// <summary>
		/// しぼんで消える。終わったら callback
		/// </summary>
		public void Destroy(Action callback)
		{
			// Only scales to zero; the object itself is not removed here.
			ScaleTo.Animate(gameObject, SHRINK_TIME, Vector3.zero);
			CallFunc.Animate(gameObject, callback);
		}
	}
}
