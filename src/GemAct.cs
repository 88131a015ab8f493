/*
 * When a gem falls on the player, the manager scores it and the gem is removed.
 */
using UnityEngine;

public class GemAct : FallingObject {
	public override void FallOnPlayer (int currentX, int currentY)
	{
		GameManager.instance.GemCollected (gameObject);
		Destroy (gameObject);
	}
}
