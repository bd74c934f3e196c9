/*
 * Instantiates effect prefabs from Resources at a world position and parents them under a
 * transform. One-shot effects go under the target's parent and are removed after EFFECT_TIME by
 * RemoveSelf, so they outlive the target. The paralyze effect is parented to the target itself so
 * it follows it, and it is returned for the caller to remove.
 */
using UnityEngine;

/// <summary>
/// フィールド上のエフェクト生成
/// </summary>
public static class FieldEffectFunc
{
	/// <summary>
	/// Seconds a one-shot effect lives, counted by its AnimeController from the frame the
	/// RemoveSelf step starts.
	/// </summary>
	private const float EFFECT_TIME = 1.0f;

	/// <summary>
	/// エフェクト生成 (親の位置)
	/// </summary>
	public static GameObject AddFieldEffect(string path, Transform parent)
	{
		return AddFieldEffect(path, parent, parent.position);
	}

	/// <summary>
	/// エフェクト生成 (指定位置)
	/// </summary>
	public static GameObject AddFieldEffect(string path, Transform parent, Vector3 position)
	{
		GameObject prefab = Resources.Load<GameObject>(path);
		// The effect is placed at the world position first, and SetParent keeps that position by
		// default.
		GameObject obj = Object.Instantiate(prefab, position, Quaternion.identity);
		obj.transform.SetParent(parent);
		return obj;
	}

	// 対象が消えても残るように対象の親に付け、演出時間後に消す
	private static void AddEffectAt(string path, GameObject target)
	{
		GameObject obj = AddFieldEffect(path, target.transform.parent, target.transform.position);
		RemoveSelf.Animate(obj, EFFECT_TIME);
	}

	/// <summary>
	/// 火柱 (コア・地雷の破壊)
	/// </summary>
	public static void AddFirePillarEffect(GameObject target)
	{
		AddEffectAt("Animation/FirePillar", target);
	}

	/// <summary>
	/// ギミック破壊
	/// </summary>
	public static void AddGimmickBreakEffect(GameObject target)
	{
		AddEffectAt("Animation/GimmickBreak", target);
	}

	/// <summary>
	/// ギミックヒット
	/// </summary>
	public static void AddGimmickHitEffect(GameObject target)
	{
		AddEffectAt("Animation/GimmickHit", target);
	}

	/// <summary>
	/// 水蒸気 (引火フロアの消火)
	/// </summary>
	public static void AddWaterVaporEffect(GameObject target)
	{
		AddEffectAt("Animation/WaterVapor", target);
	}

	/// <summary>
	/// 麻痺 (対象に付いて回る、解除時に呼び出し側が消す)
	/// </summary>
	public static GameObject AddParalyzeEffect(GameObject target)
	{
		return AddFieldEffect("Animation/Paralyze", target.transform);
	}
}
