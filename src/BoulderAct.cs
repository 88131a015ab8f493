/*
 * A falling object whose only behaviour comes from FallingObject's gravity, rolling and crushing
 * rules.
 */
using UnityEngine;

public class BoulderAct : FallingObject
{
}
