/*
 * Records the game tick of the last pointer press, so IsPressed is true only during that tick.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PointerListener : MonoBehaviour, IPointerDownHandler
{
    private int pressedTick = -1;

    public void OnPointerDown(PointerEventData eventData)
    {
        pressedTick = GameManager.instance.tick;
    }

    public bool IsPressed()
    {
        return pressedTick == GameManager.instance.tick;
    }
}
