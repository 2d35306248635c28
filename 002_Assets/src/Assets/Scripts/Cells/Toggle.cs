/*
 * Wraps a UI Toggle as a table cell through I_Cell, and its value is the toggle's on state.
 * Selecting the cell remembers the current colour of its Image and paints a fixed highlight, and
 * deselecting puts that colour back. Editing gives the toggle EventSystem focus, and ending the
 * edit clears that focus. The setters here run their view code on every assignment, even when the
 * value does not change, and selection changes are not sent through CellEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class SK_Toggle : Toggle, I_Cell
{
    private int column = -1;
    //Интерфейс позиции ячейки
    public int Column
    {
        get => column;
        set => column = value;
    }

    private bool isselected = false;
    //Состояние: ячейка выбранна
    public bool isSelected
    {
        get => isselected;
        set
        {
            // The view method runs before isselected is stored, so SelectView and DeSelectView
            // still see the old state.
            if (value) SelectView();
            else DeSelectView();
            isselected = value;
        }
    }

    private bool isedit = false;   
    public bool isEditing
    {
        get => isedit;
        set
        {
            if (value) EditOn();
            else EditOFF();
            isedit = value;
        }
    }
    // Состояние: Начало выделения; 
    private bool isstartselectedcell;
    public bool isStartSelectionCell
    {
        get => isstartselectedcell;
        set => isstartselectedcell = value;
    }


    // Состояние: Принадлежит орбласти выделения?
    private bool inspan = false;
    public bool isInSelectionSpan
    {
        get => inspan;
        set
        {
            inspan = value;
        }
    }

    // Состояние: указатель над ячейкой
    private bool pointeroncell = false;
    public bool isPointerOnCell
    {
        get => pointeroncell;
        set => pointeroncell = value;

    }

    private Color defColor;
    public event I_Cell.CellEventsDelegate CellEvent;

    void SelectView()
    {
        defColor = GetComponent<Image>().color;
        GetComponent<Image>().color = new Color(0.39215687f, 0.6666667f, 0.98039216f, 1);

    }

    void DeSelectView()
    {
        // Deselecting ends editing first, which clears the EventSystem's current selection.
        if (isEditing)
            isEditing = false;
        GetComponent<Image>().color = defColor;
    }

    void EditOn()
    {
        if (!isSelected)
            isSelected = true;
        // Selectable.Select makes this toggle the EventSystem's selected object, so it can take
        // keyboard or submit input.
        Select();
    }

    void EditOFF()
    {
        EventSystem.current.SetSelectedGameObject(null);
    }


    public void SetValue(string value)
    {
        // The match is exact and case-sensitive: only "true" switches the toggle on. "True", "1"
        // or an empty string switch it off, and a null value would throw.
        if (value.Equals("true"))
            isOn = true;
        else
            isOn = false;
    }

    public object GetValue()
    {
        // The bool is returned boxed, not as a string, so callers that compare with SetValue's
        // text input must convert it.
        return isOn;
         
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        // This only logs while the left button is held, and it replaces Toggle's own pointer-enter
        // handling with no base call.
        if (Input.GetMouseButton(0))
            Debug.Log("Enter");

    }


    #region DRAG

    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("Begin Drag " + gameObject.name);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log("End Drag " + gameObject.name);
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }



    #endregion


}
