/*
 * Blast tile that clears its map cell and destroys itself two ticks after creation: made on tick
 * 5, gone on tick 7.
 */
using UnityEngine;

public class Explosion : Actor {
	
	int startTick;
	
	protected override void Awake(){
		base.Awake();
		startTick = GameManager.instance.tick;
	}
	
	public override void Act(){
		
	}
	
	void FixedUpdate () {
		if( GameManager.instance.tick > startTick + 1){
			RemoveItself();
		}
	}
}
