/*
 * Subscribes to UI_Events in Start and answers window requests through OnShowWindow; SaveClick
 * only logs. OnShowWindow counts requests for a window other than the active one and flips
 * CanChange on every fourth such request, accepting requests only while CanChange is true.
 */
using UnityEngine;

public class UI_Connector : MonoBehaviour
{
    private bool CanChange;
    private int i;
    private UI_Window_Types activeWindow;

	void Start ()
	{
        UI_Events.on_Save_Project_Click += SaveClick;
        UI_Events.on_Show_Window += OnShowWindow;
	}
	
	void Update () {
	
	}

    private void SaveClick()
    {
        Debug.Log("Save Click");
    }

    /// <summary>
    /// A request for the active window returns false without being counted. From the initial state
    /// the first three different requests are refused. The fourth flips CanChange to true, resets i
    /// and is accepted, and the next three are accepted before the following flip refuses again.
    /// </summary>
    private bool OnShowWindow(UI_Window_Types newWindow)
    {
        if (activeWindow != newWindow)
        {
            i++;
            if (i > 3)
            {
                CanChange = !CanChange;
                i = 0;
            }

            if (CanChange)
            {
                activeWindow = newWindow;
                return true;
            }
            else
            {
                return false;
            }
        }

        return false;
    }

 
}
