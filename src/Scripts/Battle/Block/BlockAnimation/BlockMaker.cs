/*
 * Shows a model of the gimmick a launcher will fire inside _targetHolder, replacing whatever was
 * shown there before.
 */
using UnityEngine;

namespace BlockAnimation
{
	/// <summary>
	/// ギミック射出機のモデル: 射出するギミックを発射口に表示する
	/// </summary>
	public class BlockMaker : BlockAnimationBase
	{
		[SerializeField]
		private Transform _targetHolder;

		/// <summary>
		/// 射出するギミックを設定
		/// </summary>
		public void SetTargetGimmick(MGimmick target, Direction dir)
		{
			foreach (Transform child in _targetHolder)
			{
				Destroy(child.gameObject);
			}
			if (target == null)
			{
				return;
			}
			string modelName = target.GetModelName(target.durability, 0);
			// An empty model name leaves the holder empty, as a null target does.
			if (modelName.Length == 0)
			{
				return;
			}
			GameObject mdl = BattleModelCache.Instantiate(modelName);
			mdl.transform.SetParent(_targetHolder);
			// Resetting the local transform puts the model exactly at the holder whatever its
			// prefab values.
			mdl.transform.localPosition = Vector3.zero;
			mdl.transform.localRotation = Quaternion.identity;
			mdl.transform.localScale = Vector3.one;
		}
	}
}
