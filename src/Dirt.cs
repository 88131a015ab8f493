/*
 * An Actor whose Act is empty, so a board pass never changes it.
 */
using UnityEngine;

public class Dirt : Actor
{
	public Dirt()
	{
	}
	
	public override void Act()
	{
		
	}
}
