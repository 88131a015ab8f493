/*
 * Timed bomb. It records the GameManager tick when created. On the first FixedUpdate where the
 * tick has passed start plus delay, it blasts its own cell and the eight around it, plays a sound,
 * shakes the camera and destroys itself. SetExplode replaces the start tick and the delay.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {
	public GameObject explosionTile;
	public AudioClip explosionClip;
	
	private int startTick;
	private int explosionTickDelay = 8;
	
	void Awake(){
		startTick = GameManager.instance.tick;
	}
	
	public void SetExplode(int startTick, int explosionDelay){
		this.startTick = startTick;
		explosionTickDelay = explosionDelay;
	}
	
	void FixedUpdate () {
		// With the default delay of 8 and a start tick of 10, the blast happens on the first
		// update that sees tick 19.
		if( GameManager.instance.tick > startTick + explosionTickDelay){
			
			int bombX = (int)gameObject.transform.position.x;
			int bombY = (int)gameObject.transform.position.y;
			
			Explode(bombX, bombY);
			Explode(bombX-1, bombY);
			Explode(bombX+1, bombY);
			Explode(bombX, bombY-1);
			Explode(bombX, bombY+1);
			Explode(bombX-1, bombY-1);
			Explode(bombX+1, bombY+1);
			Explode(bombX+1, bombY-1);
			Explode(bombX-1, bombY+1);
			
			SoundManager.instance.PlaySingle(explosionClip);
			GameManager.instance.ShakeCamera(0.6f);
			
			Destroy(gameObject);
		}
	}
	
	void Explode(int x, int y){
		
		if( x < 0 || x > GameManager.instance.boardManager.columns - 1){
			return;
		}
		
		if( y < 0 || y > GameManager.instance.boardManager.rows - 1){
			return;
		}
		
		
		if( GameManager.instance.boardManager.map[x,y] != null ){

			
			// The exit survives the blast. A player in range ends the game, and every other
			// in-bounds cell, empty or not, becomes an explosion tile in map.
			if( GameManager.instance.boardManager.map[x,y].tag == "Exit"){
				return;
			}
			
			if( GameManager.instance.boardManager.map[x,y].tag == "Player"){
				GameManager.instance.GameOver("Explosions are BAD!");
			}
			
			Destroy(GameManager.instance.boardManager.map[x,y]);
			GameManager.instance.boardManager.map[x,y] = null;
		}
		
		GameObject tileInstance = Instantiate(explosionTile, new Vector3( x, y, 0), Quaternion.identity) as GameObject;
		
		GameManager.instance.boardManager.map[x,y] = tileInstance;
		
	}
	
}
