/*
 * A single shared cache that maps each BattlePrefab to its loaded GameObject. InitializeAsync
 * fills it in the background with one asynchronous load per step, and Get fills any missing entry
 * on demand with a synchronous load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルで使うプレハブの読み込みキャッシュ
/// </summary>
public class BattlePrefabCache
{
	public static readonly BattlePrefabCache Instance = new BattlePrefabCache();

	private Dictionary<BattlePrefab, GameObject> _cache = new Dictionary<BattlePrefab, GameObject>();

	private BattlePrefabCache()
	{
	}

	/// <summary>
	/// 裏で先読みを開始する
	/// </summary>
	public static void StartInitialize()
	{
		BackgroundThread.Start(Instance.InitializeAsync());
	}

	/// <summary>
	/// 全プレハブを非同期で読み込む
	/// </summary>
	public IEnumerator InitializeAsync()
	{
		foreach (BattlePrefab prefab in BattlePrefab.all)
		{
			// Entries that Get has already loaded are skipped.
			if (GetCached(prefab) != null)
			{
				continue;
			}
			ResourceRequest request = Resources.LoadAsync<GameObject>(prefab.path);
			yield return request;
			_cache[prefab] = request.asset as GameObject;
		}
	}

	private GameObject GetCached(BattlePrefab prefab)
	{
		GameObject obj;
		// An entry whose stored object is null, such as one from a failed load, counts as missing,
		// so it is loaded again.
		if (_cache.TryGetValue(prefab, out obj) && obj != null)
		{
			return obj;
		}
		return null;
	}

	/// <summary>
	/// プレハブ取得 (未読み込みならその場で読む)
	/// </summary>
	public static GameObject Get(BattlePrefab prefab)
	{
		GameObject obj = Instance.GetCached(prefab);
		if (obj == null)
		{
			obj = Resources.Load<GameObject>(prefab.path);
			Instance._cache[prefab] = obj;
		}
		return obj;
	}

	/// <summary>
	/// プレハブからオブジェクトを生成
	/// </summary>
	public static GameObject Instantiate(BattlePrefab prefab)
	{
		return Object.Instantiate(Get(prefab));
	}
}
