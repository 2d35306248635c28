/*
 * Reacts when an input field is selected. It first clears any field, edit text or checkbox
 * WindowsManager still holds as selected. When window 3 is active, it reads the row number from
 * the end of this object's name, tints the parent image, records the field and asks
 * PartsWindowScript to highlight that row. On a later FixedUpdate the caret is moved to the end of
 * the text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputFieldClickScript : MonoBehaviour, ISelectHandler
{
    private WindowsManager WM;
    bool selected;

    void Start()
    {
        WM = GameObject.Find("GI").GetComponent<WindowsManager>();        
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (WM.SelectedEditText != null || WM.SelectedInputField != null || WM.SelectedCheckBox != null)
        {
            WM.OffSelected();
        }
        if (WM.ActiveWindow == 3)
        {
            int c = -1;
            // Finds the index of the first digit in the name and stops there. Example: "Length12"
            // gives c = 6, and Substring(6) parses to row 12. With no digit c stays -1.
            for (int i = 0; i < gameObject.name.Length; i++)
            {
                if (gameObject.name[i] >= '0' && gameObject.name[i] <= '9')
                {
                    c = i;
                    i = gameObject.name.Length;
                }
                else c = -1;
            }
            // c > 0 also skips names that start with a digit. Everything from the first digit to
            // the end must be numeric for int.Parse to succeed.
            if (c > 0)
            {
                gameObject.transform.parent.GetComponent<Image>().color = WM.hColor;
                WM.SelectedInputField = gameObject;
                gameObject.GetComponentInParent<PartsWindowScript>().HighLightRow(int.Parse(gameObject.name.Substring(c)));
            }
        }
        selected = true;
    }

    public void OnDeselect(BaseEventData eventData)
    {
    }
    /// <summary>
    /// Defers the caret move out of OnSelect to a later physics step. With shift true, the
    /// selection extends from its anchor to the end of the text.
    /// </summary>
    void FixedUpdate()
    {
        if (selected)
        {
            gameObject.GetComponent<InputField>().MoveTextEnd(true);
            selected = false;
        }
    }
}
