/*
 * Destroys its GameObject timeToDestruction seconds (default 2) after it awakes.
 */
using UnityEngine;

public class AutoDestroyable : MonoBehaviour {
	public float timeToDestruction = 2;
	void Awake(){
		Destroy(gameObject, timeToDestruction);
	}
}
