/*
 * Destroys its object on the first frame in which no particle system on it or below it is still
 * alive.
 */
using UnityEngine;

/// <summary>
/// パーティクルの再生が終わったらオブジェクトを削除する
/// </summary>
public class AutoDestroyParticle : MonoBehaviour
{
	void Update()
	{
		foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>())
		{
			if (particle.IsAlive(true))
			{
				return;
			}
		}
		Destroy(gameObject);
	}
}
