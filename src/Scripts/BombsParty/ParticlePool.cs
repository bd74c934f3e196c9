/*
 * Loads a Resources prefab by path and returns a new instance per call, or null if loading fails.
 */
using UnityEngine;
using System;

public class ParticlePool
{
    public ParticlePool()
    {
    }

    /* パーティクルのゲームオブジェクトを追加修正して返す */
    public static GameObject GetPooledParticle(string path)
    {
        GameObject prefab = (GameObject)UnityEngine.Resources.Load(path); //PathKeyを使う事、
        if (prefab == null) return null;

        return UnityEngine.Object.Instantiate(prefab);
    }
}
