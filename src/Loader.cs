/*
 * Creates each manager prefab only when its singleton doesn't exist yet, so reloads don't
 * duplicate them.
 */
using UnityEngine;

public class Loader : MonoBehaviour {

	public GameObject gameManager;
	public GameObject soundManager;

	// Use this for initialization
	void Awake () {
		if (GameManager.instance == null)
			Instantiate (gameManager);

		if (SoundManager.instance == null)
			Instantiate (soundManager);
	}	
}
