/*
 * Spawns battle effects of three kinds: pooled particles that remove themselves when finished,
 * screen effects loaded asynchronously from Resources, and a fading random shake of the field's
 * object root. The shake keeps its state in static fields shared by all calls. Because of that, an
 * overlapping shake on the same transform strengthens and restarts the running one instead of
 * starting a second loop.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 演出エフェクトの生成
/// </summary>
public static class EffectMakeFunc
{
	/// <summary>
	/// 読み込むエフェクトと親
	/// </summary>
	public class ResourceSetting
	{
		public string path;
		public Transform parent;
	}

	/// <summary>
	/// 地揺れの時間(秒)
	/// </summary>
	const float GROUND_SHAKE_TIME = 0.4f;
	/// <summary>
	/// 地揺れの強さ 1 あたりの揺れ幅
	/// </summary>
	const float GROUND_SHAKE_RANGE = 0.2f;

	/// <summary>
	/// パーティクルを指定位置に出す (再生が終われば消える)
	/// </summary>
	public static void AddParticleEffect(string path, Vector3 position)
	{
		GameObject effect = ParticlePool.GetPooledParticle(path);
		effect.transform.position = position;
		// The added component destroys the object once all of its particles have finished.
		effect.AddComponent<AutoDestroyParticle>();
	}

	/// <summary>
	/// 画面演出を非同期で読み込んで出す。すべて出し終わるまで待てる
	/// </summary>
	public static Coroutine AddScreenEffectAsync(params ResourceSetting[] settings)
	{
		return BackgroundThread.Start(AddScreenEffectCoroutine(settings));
	}

	private static IEnumerator AddScreenEffectCoroutine(ResourceSetting[] settings)
	{
		ResourceRequest[] requests = new ResourceRequest[settings.Length];
		for (int i = 0; i < settings.Length; i++)
		{
			// Every load is started before any is awaited, so the loads run together while
			// instantiation still follows the order of the settings.
			requests[i] = Resources.LoadAsync<GameObject>(settings[i].path);
		}
		for (int i = 0; i < settings.Length; i++)
		{
			yield return requests[i];
			GameObject effect = Object.Instantiate(requests[i].asset) as GameObject;
			effect.transform.SetParent(settings[i].parent, false);
		}
	}

	/// <summary>
	/// 地揺れ: delay 秒後にフィールドのオブジェクトを level の強さで揺らす
	/// </summary>
	public static void AddGroundShakeEffect(Field field, float delay, float level)
	{
		field.StartCoroutine(GroundShake(field.fieldObjectsTransform, delay, level));
	}

	// 揺れている地面 (揺れの最中に次の地揺れが来たら、同じ揺れを強めて延ばす)
	private static Transform _shakeGround;
	private static Vector3 _shakeBasePos;
	private static float _shakeLevel;
	private static float _shakeTime;

	private static IEnumerator GroundShake(Transform ground, float delay, float level)
	{
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}

		// A shake already running on this transform picks up the stronger level and the reset
		// timer on its next frame; this coroutine then ends.
		if (_shakeGround == ground)
		{
			_shakeLevel = Mathf.Max(_shakeLevel, level);
			_shakeTime = 0f;
			yield break;
		}

		_shakeGround = ground;
		_shakeBasePos = ground.localPosition;
		_shakeLevel = level;
		_shakeTime = 0f;
		while (_shakeTime < GROUND_SHAKE_TIME)
		{
			// The amplitude fades linearly to zero. Example: level 1 at 0.2 s gives 1 × 0.2 × (1 −
			// 0.2/0.4) = 0.1.
			float range = _shakeLevel * GROUND_SHAKE_RANGE * (1f - _shakeTime / GROUND_SHAKE_TIME);
			ground.localPosition = _shakeBasePos + new Vector3(Random.Range(-range, range), Random.Range(-range, range), 0f);
			yield return null;
			_shakeTime += Time.deltaTime;
		}
		// Restores the position captured before the shake began and frees the slot for the next
		// shake.
		ground.localPosition = _shakeBasePos;
		_shakeGround = null;
	}
}
