/*
 * Base behaviour for grid objects on the board. Each one keeps its SpriteRenderer for tinting,
 * updates BoardManager.map when it moves or removes itself, and animates its transform with
 * coroutines. Subclasses implement Act, which BoardManager calls for each occupied cell during a
 * board pass. MoveTo stamps lastMoveTick with the current GameManager tick, so a subclass can tell
 * whether it already moved this tick.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Stationary moveable objects including boulders/gems
/// </summary>
public abstract class Actor : MonoBehaviour
{
	protected SpriteRenderer spriteRenderer;
	
	//Tick keeping
	protected int lastMoveTick;
	
	public abstract void Act();
	
	protected virtual void Awake(){
		spriteRenderer = GetComponent<SpriteRenderer>();
	}
	
	public void SetBrightness (float brightness)
	{
		if(brightness < 0 || brightness > 1){
            throw new ApplicationException("Brightness value not acceptable (" + brightness + "). Should be between 0 and 1.");
        }
        // Alpha is forced to 1, so setting brightness also ends any partial fade started by
        // TweenToVisibility.
        spriteRenderer.color = new Color(brightness, brightness, brightness, 1.0f);
	}
	
	public void TweenToVisibility(float duration){
		StartCoroutine(TweenToVisibilityCoroutine(duration));
	}
	
	/// <summary>
	/// The map is updated before the 0.09 s tween starts, so board logic sees the new cell at once
	/// while the sprite is still sliding. The old cell comes from the truncated transform position,
	/// and whatever was in the destination cell is overwritten in the map.
	/// </summary>
	public virtual void MoveTo(Vector3 newPosition){
		GameManager.instance.boardManager.map[(int)newPosition.x, (int)newPosition.y] = GameManager.instance.boardManager.map[(int)gameObject.transform.position.x, (int)gameObject.transform.position.y];
		GameManager.instance.boardManager.map[(int)gameObject.transform.position.x, (int)gameObject.transform.position.y] = null;
		
		lastMoveTick = GameManager.instance.tick;
		
		StartCoroutine(MoveMe(newPosition));
	}
	
	public void RemoveItself(){
		GameManager.instance.boardManager.map[(int)gameObject.transform.position.x, (int)gameObject.transform.position.y] = null;
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Raises alpha linearly from 0 towards 1 over duration seconds and keeps RGB; the final
	/// assignment pins alpha at exactly 1.
	/// </summary>
	IEnumerator TweenToVisibilityCoroutine( float duration ){
		float t = 0;
		
		while( t < duration){
			spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, t / duration);
			
			yield return 0;
			t += Time.deltaTime;
		}
		
		spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1);
	}
	
	/// <summary>
	/// Quadratic ease-in: start b plus change c times (t/d) squared, so halfway through d the value
	/// has covered a quarter of c.
	/// </summary>
	float QuadEaseIn(float t, float b , float c, float d) {
		t = t / d;
		return c * t * t + b;
	}
	
	public IEnumerator QuadEaseInTile (Vector3 toPosition, float duration)
    {

		if( duration == 0){
			Debug.Log("DURATION 0" + gameObject.name);
		}
		Vector3 fromPosition = transform.position;
		float t = 0;
        while (t <= duration)
        {
			transform.position = new Vector3( QuadEaseIn(t, fromPosition.x, toPosition.x - fromPosition.x, duration), QuadEaseIn(t, fromPosition.y, toPosition.y - fromPosition.y, duration), fromPosition.z);
			yield return 0;
            t += Time.deltaTime;
        }
   
        transform.position = toPosition;
    }
	
	public IEnumerator MoveMe (Vector3 toPosition, float duration = 0.09f)
    {
        Vector3 fromPosition = transform.position;
		float t = 0;
        while (t < duration)
        {
			transform.position = Vector3.Lerp(fromPosition, toPosition, t/duration);
			yield return 0;
            t += Time.deltaTime;
        }
   
        transform.position = toPosition;
    }
}
