/*
 * An Actor whose Act is empty; it still takes part in lighting through UpdateLight.
 */
using UnityEngine;

public class Crate : Actor
{
	public Crate()
	{
	}
	
	public override void Act()
	{
		
	}
}
