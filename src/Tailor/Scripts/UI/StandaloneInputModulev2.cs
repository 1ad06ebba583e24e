/*
 * Exposes the GameObject currently under the mouse, read from left-button pointer data, or null
 * before any such data exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StandaloneInputModulev2 : StandaloneInputModule
{
    public GameObject GetHovered()
    {
        PointerEventData lastPointerEventData = GetLastPointerEventData(kMouseLeftId);
        if (lastPointerEventData == null)
        {
            return null;
        }
        return lastPointerEventData.pointerCurrentRaycast.gameObject;
    }
}
