using UnityEngine;

namespace BlockAnimation
{
	/// <summary>
	/// ギミックモデルに付くブロックアニメーションの基底
	/// </summary>
	public abstract class BlockAnimationBase : MonoBehaviour
	{
	}
}
