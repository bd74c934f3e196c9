using UnityEngine;

public class BattleLight : MonoBehaviour {
	
	float angle;
	
	// Update is called once per frame
	void Update () {
		// angle holds elapsed seconds, and times 100 that gives 100 degrees per second about local
		// Z.
		angle += Time.deltaTime;
		transform.localRotation = Quaternion.Euler(0, 0, angle*100);
	}
}
