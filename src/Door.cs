/*
 * Exit door driven through its Animator's isOpen flag. It is not an Actor, so board passes and
 * lighting skip it.
 */
using UnityEngine;

public class Door : MonoBehaviour {

	private Animator animator;
	public GameObject doorOpeningEffect;
	private bool isOpen;
	
	private void Awake(){
		animator = GetComponent<Animator>();
	}
	
	public void OpenDoor(){
		// The message, effect and shake fire only on the change from closed to open.
		if( !isOpen ){
			GameManager.instance.ShowMessage("Passage has opened", 3);
			
			if( doorOpeningEffect != null ){
				Instantiate (doorOpeningEffect, transform.position, Quaternion.identity);
				
				GameManager.instance.ShakeCamera(0.1f);	
			}
		}
		
		isOpen = true;
		
		animator.SetBool("isOpen", isOpen);
	}
	
	public void CloseDoor(){
		isOpen = false;
		animator.SetBool("isOpen", isOpen);
	}
	
	public bool IsOpen(){
		return isOpen;
	}
}
