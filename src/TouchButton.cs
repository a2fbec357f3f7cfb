/*
 * Logs pointer presses and releases on its required Image, which serves as the graphic the UI
 * event system hits.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TouchButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public void OnPointerDown(PointerEventData data)
    {
        Debug.Log("Pointer down");
    }
    public void OnPointerUp(PointerEventData data)
    {
        Debug.Log("Pointer up");
    }
}
