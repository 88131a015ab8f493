/*
 * Gravity behaviour for objects such as boulders. On each board pass, Act moves the object one
 * cell along (GravityX, GravityY) if that cell is empty, crushes a player there, or rolls
 * diagonally off a tile whose TileProperties lack "stable". Every move goes through Actor.MoveTo,
 * followed by the fall sound and an optional camera shake.
 */
using System;
using UnityEngine;

public abstract class FallingObject : Actor
{
    public AudioClip fallClip;
	public bool isShakingCamera;
	
	void PlayFallSound () {
		if( fallClip != null)
			SoundManager.instance.PlaySingle ( fallClip );
	}
	
	void ShakeCamera () {
		if( isShakingCamera){
			GameManager.instance.ShakeCamera(0.2f);
		}
	}
	
	/// <summary>
	/// Destroys whatever is one row below, moves into the gravity cell and ends the game.
	/// </summary>
	public virtual void FallOnPlayer(int currentX, int currentY){
		Destroy(GameManager.instance.boardManager.map[currentX,currentY-1]);
		
		MoveTo(new Vector3(currentX + GameManager.instance.boardManager.GravityX, currentY + GameManager.instance.boardManager.GravityY, 0));
		
		GameManager.instance.GameOver("Crushed by a boulder");
	}
	
	public override void Act(){
		
		// Stops an object that already moved this tick from moving again when the scan reaches its
		// new cell.
		if(lastMoveTick == GameManager.instance.tick){
			return; //This object has already been moved this turn.
		}
		
		int gx = GameManager.instance.boardManager.GravityX;
		int gy = GameManager.instance.boardManager.GravityY;
		
		int cx = (int)gameObject.transform.position.x;
		int cy = (int)gameObject.transform.position.y;
		
		// In the bounds test below, && binds tighter than ||, so each pair checks only the active
		// gravity direction; with gravity down, cy > 0 keeps cy - 1 inside the map.
		int maxX = GameManager.instance.boardManager.map.GetLength(0);
		int maxY = GameManager.instance.boardManager.map.GetLength(1);
		
		
		//Negative means we need to look back
		if(( gy < 0 && cy > 0 || gy > 0 && cy + 1 < maxY || gx < 0 && cx > 0 || gx > 0 && cx + 1 < maxX)){ //Do not do the calculation when moving out of bounds
			
			if(GameManager.instance.boardManager.map[cx + gx, cy + gy] == null){
				MoveTo(new Vector3(cx + gx, cy + gy, 0));
				PlayFallSound();
				ShakeCamera();
			}else if( GameManager.instance.boardManager.map[cx + gx, cy + gy] != null && GameManager.instance.boardManager.map[cx + gx, cy + gy].tag == "Player"){//Crushing Players uptop
				PlayFallSound();
				ShakeCamera();
				FallOnPlayer(cx, cy);
			}else{
				
				TileProperties tile = GameManager.instance.boardManager.map[cx + gx, cy + gy].GetComponent<TileProperties>();
				
				// Objects without TileProperties, or marked "stable", hold up whatever rests on
				// them.
				if( tile != null && !tile.properties.Contains("stable")){
					
					//Can roll off down and right, or down and left
					if( gy < 0 && cx > 0 || gy > 0 && cx + 1 < maxX || gx < 0 && cy + 1 < maxY || gx > 0 && cy > 0){
						// With gravity down, the first attempt rolls left. For a boulder at (5,
						// 10) resting on a loose tile, (4, 10) and (4, 9) must both be empty, and
						// it then moves to (4, 9). The second block mirrors this to the right.
						if( GameManager.instance.boardManager.map[(gy !=0)? cx + gy : cx, (gy != 0) ? cy : cy - gx] == null ){
							if( GameManager.instance.boardManager.map[(gy != 0) ? cx + gy : cx + gx, (gy != 0) ? cy + gy : cy - gx] == null ){
								MoveTo(new Vector3((gy != 0) ? cx + gy : cx + gx, (gy != 0) ? cy + gy : cy - gx, 0));
								PlayFallSound();
								ShakeCamera();
								return;
							}
						}
					}
					
					//Roll down and left, or down and right
					if( gy < 0 && cx + 1 < maxX || gy > 0 && cx > 0 || gx < 0 && cy > 0 || gx > 0 && cy + 1 < maxY){						
						if( GameManager.instance.boardManager.map[(gy != 0)? cx - gy : cx, (gy != 0) ? cy : cy + gx] == null ){
							if( GameManager.instance.boardManager.map[(gy != 0) ? cx - gy : cx + gx, (gy != 0) ? cy + gy : cy + gx] == null ){
								MoveTo(new Vector3((gy != 0) ? cx - gy : cx + gx, (gy != 0) ? cy + gy : cy + gx, 0));
								PlayFallSound();
								ShakeCamera();
								return;
							}
						}
					}
				}
			}
		}
	}
}
