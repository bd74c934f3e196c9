/*
 * Fixed set of grid effects, each made of a resource path and how long its spawned object lives.
 * Playing one starts a coroutine on the field. That coroutine optionally waits, spawns the effect
 * under the field's object root at the grid position, then destroys it once the lifetime has
 * passed.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// フィールドのマス上に出す爆発などのエフェクト
/// </summary>
public class FieldGridEffect
{
	public static readonly FieldGridEffect EXPLODE2				= new FieldGridEffect("Animation/Explode2", 1.0f);
	public static readonly FieldGridEffect EXPLODE3				= new FieldGridEffect("Animation/Explode3", 1.5f);
	public static readonly FieldGridEffect EXPLODE4				= new FieldGridEffect("Animation/Explode4", 2.0f);
	public static readonly FieldGridEffect EXPLODE_CLEAR_BONUS	= new FieldGridEffect("Animation/ExplodeClearBonus", 1.5f);
	public static readonly FieldGridEffect THUNDER_FLOOR		= new FieldGridEffect("Animation/ThunderFloor", 1.0f);

	private string _path;
	/// <summary>
	/// Seconds the spawned object is kept before it is destroyed.
	/// </summary>
	private float _time;

	private FieldGridEffect(string path, float time)
	{
		_path = path;
		_time = time;
	}

	/// <summary>
	/// マスに再生
	/// </summary>
	public void Play(Field field, FieldPoint point, float delay = 0f)
	{
		// Grid cells play at height 0.
		Play(field, point.x, point.y, 0f, delay);
	}

	/// <summary>
	/// フィールド座標 (高さ z) に再生
	/// </summary>
	public void Play(Field field, float x, float y, float z, float delay = 0f)
	{
		field.StartCoroutine(PlayEffect(field, field.setting.GetGridPosition(x, y, z), delay));
	}

	private IEnumerator PlayEffect(Field field, Vector3 pos, float delay)
	{
		// A delay of 0 or less spawns the effect at once.
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		GameObject obj = FieldEffectFunc.AddFieldEffect(_path, field.fieldObjectsTransform, pos);
		// The lifetime counts from the spawn, so the object is gone after delay + lifetime
		// seconds.
		yield return new WaitForSeconds(_time);
		Object.Destroy(obj);
	}
}
