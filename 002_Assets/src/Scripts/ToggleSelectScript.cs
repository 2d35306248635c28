/*
 * Handles selection of a toggle in a table row. Selecting it releases whatever the window manager
 * had selected, registers this toggle as the selected checkbox and highlights its row. The row
 * number is read from the digits in the object's name. The inFocus flag follows select and
 * deselect.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;// Required when using Event data.



public class ToggleSelectScript : MonoBehaviour, ISelectHandler, IDeselectHandler
           // required interface when using the OnSelect method.
{
    WindowsManager WM;

    bool selected;
    public bool inFocus;
    // Start is called before the first frame update
    void Start()
    {
        WM = GameObject.Find("GI").GetComponent<WindowsManager>();


    }

    public void OnSelect(BaseEventData eventData)
    {
        WM = GameObject.Find("GI").GetComponent<WindowsManager>();
        
        // Any previously selected edit text, input field or checkbox is released before this
        // toggle takes the selection.
        if(WM.SelectedEditText != null || WM.SelectedInputField != null || WM.SelectedCheckBox != null)
        {
            WM.OffSelected();

        }
            
        // Only windows 3 and 4 are handled, each through the table script found among the parents;
        // in any other window only the focus flags change.
        switch (WM.ActiveWindow) {
            case 3:
          
                if (GetCharIndex() > 0)
                {
                    WM.SelectedCheckBox = gameObject;
                    gameObject.GetComponentInParent<PartsWindowScript>().HighLightRow(int.Parse(gameObject.name.Substring(GetCharIndex())));
                }
                break;
            case 4:
                

                if (GetCharIndex() > 0)
                {
                    WM.SelectedCheckBox = gameObject;
                    gameObject.GetComponentInParent<SnipsWindowScript>().HighLightRow(int.Parse(gameObject.name.Substring(GetCharIndex())));
                }
                break;
            
                }

        selected = true;
        inFocus = true;

    }
    /// <summary>
    /// Returns the position of the first character from 0 to 9 in the name, or -1 if there is none.
    /// For example, "TCRow12" gives 5, so Substring yields "12" and row 12 is highlighted. A digit
    /// at position 0 is rejected by the callers' &gt; 0 checks.
    /// </summary>
    int GetCharIndex()
    {
        int index=-1;

        for(int i = 0; i < gameObject.name.Length; i++)
        {
            if (gameObject.name[i]>=(char)48 && gameObject.name[i]<=(char)57)
            {
                index = i;
                i = gameObject.name.Length;
            }
            else
            {
                index = -1;
            }
        }
        return index;
    }

    public void OnDeselect(BaseEventData eventData)
    {
        inFocus = false;
    }

    public void ONClick()
    {

      

    }

}
