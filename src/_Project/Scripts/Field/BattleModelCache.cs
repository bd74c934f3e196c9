/*
 * Creates a new copy of a named prefab from Resources Model/Gimmicks on every call.
 */
using UnityEngine;

public class BattleModelCache {
	
	public static GameObject Instantiate(string modelName) {
		GameObject prefab = Resources.Load<GameObject>("Model/Gimmicks/" + modelName);
		return Object.Instantiate(prefab);
	}
}
