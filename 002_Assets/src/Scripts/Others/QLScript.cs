/*
 * Drives one quick-link entry in a list: Init shows the link's name and stores click and remove
 * callbacks. Both callbacks receive this item and the link's full path, so Init must run before
 * any click. The remove button appears only after the pointer has stayed over the item for delay
 * frames. Leaving the item hides the button and restarts the count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class QLScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Text NameText;
    public GameObject RemoveButton;

    bool MouseOver;
    bool RemoveButtonActive;
    int delay = 50;

    QuickLinkOptions QL;
    ActionCallBack _Click;
    ActionCallBack _RemoveClick;

    public void Init(QuickLinkOptions ql, ActionCallBack click, ActionCallBack remove)
    {
        QL = ql;
        NameText.text = QL.Name;

        _Click = click;
        _RemoveClick = remove;
    }

    public void Click()
    {
        _Click?.Invoke(this, QL.FullPath);
    }
    public void RemoveClick()
    {
        _RemoveClick?.Invoke(this, QL.FullPath);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {        
        MouseOver = true;
    }
    public void OnPointerExit(PointerEventData eventData)
    {        
        MouseOver = false;
        if (RemoveButtonActive)
        {
            RemoveButton.SetActive(false);
            RemoveButtonActive = false;
        }
        // Resetting here makes each new hover wait the full delay again.
        counter = 0;
    }
    int counter=0;
    /// <summary>
    /// Counts frames, not seconds. At 60 fps, 50 frames is about 0.83 s, and the wait grows as the
    /// frame rate drops.
    /// </summary>
    private void Update()
    {
        if (MouseOver)
        {
            if (counter < delay) counter++;
            else
            if (!RemoveButtonActive)
            {
                RemoveButton.SetActive(true);
                RemoveButtonActive = true;
            }
        }
    }
}
