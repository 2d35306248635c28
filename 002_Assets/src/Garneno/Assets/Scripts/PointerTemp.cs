/*
 * Changes the linked image's colour as the pointer moves over it. Entering sets a darker grey
 * (0.3) and leaving sets a lighter grey (0.4), both at 0.3 alpha.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PointerTemp : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Image image;
    public void OnPointerEnter(PointerEventData eventData)
    {
        image.color = new Color(0.3f, 0.3f, 0.3f, 0.3f);
    
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        image.color = new Color(0.4f, 0.4f, 0.4f, 0.3f);
    }

}
