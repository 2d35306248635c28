/*
 * Overrides the scroll view's begin, drag and end handlers with empty bodies, so pointer drags
 * never move its content.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SK_ScrollRect : ScrollRect
{
    public override void OnBeginDrag(PointerEventData eventData)
    {
    }

    public override void OnDrag(PointerEventData eventData)
    {
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
    }
}
