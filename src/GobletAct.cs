/*
 * A goblet that shines every five seconds and, when it falls on the player, is scored by
 * GameManager and removed.
 */
using UnityEngine;

public class GobletAct : FallingObject {
	Animator animator;
	float shineTime;
	
	// Use this for initialization
	protected override void Awake ()
	{
		base.Awake();
		animator = GetComponent<Animator> ();
		shineTime = 0;
	}
	
	void Update()
	{
		// The timer restarts at 0, so any time past 5 s is dropped.
		shineTime += Time.deltaTime;
		if (shineTime > 5) {
			shineTime = 0;
			animator.SetTrigger("shine");
		}
	}

	public override void FallOnPlayer (int currentX, int currentY)
	{
		GameManager.instance.GobletCollected (gameObject);
		Destroy (gameObject);
	}
}
