/*
 * Holds the string tags that decide what happens when the player enters a tile.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileProperties : MonoBehaviour {


    public List<string> properties;
}
