/*
 * Acts as a text-showing table cell that implements I_Cell, with a Text label, a background image
 * and a caret image. Its state properties act only when the value changes: selecting recolours the
 * cell's own Image, being inside a selection span recolours the text and its background, and
 * editing shows a caret that a coroutine blinks. Leaving selection ends editing first, and
 * starting an edit selects the cell. Selection, span, click, pointer and drag changes are reported
 * through CellEvent with the cell's Column, which the row that created the cell listens to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class SK_EditText : MonoBehaviour, I_Cell ,IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
    
{
    private int column = -1;


    public int Column
    {
        get { return column; }
        set { column = value; }
    }

    private bool isselected = false;
    public bool isSelected
    {
        get { return isselected; }
        set 
        { 
            // The view methods run only on a real change, so assigning the same value twice raises
            // no second Selected or UnSelected event. The field is stored after the view call.
            if(value != isselected)
            {
                if (value)
                    SelectView();
                else
                    DeSelectView();
                isselected= value;
            }

        }
    }

    private bool isedit = false;
    public bool isEditing
    {
        get => isedit;
        set
        {
            // isedit is stored before EditOn runs. This matters because StartCoroutine runs Blink
            // at once up to its first yield, and Blink's loop reads isEditing; if the field were
            // still false, the coroutine would end on its first check.
            if (isedit != value) 
            {
                isedit = value;
                if (value)
                    EditOn();
                else
                    EditOFF();
            }
        }
    }


    [Header("Elements")]
    public Image CellFon;
    public Text TextField;
    public Image TextFieldFon;
    public Image Caret;

    private bool isstartselectedcell;
    public bool isStartSelectionCell
    {
        get => isstartselectedcell;
        set
        {
            if (isstartselectedcell != value)
            { 
                isstartselectedcell= value;
            }
        }
    }

    private bool inspan= false;
  
    public bool isInSelectionSpan
    {
        get=> inspan;
        set
        {
            if(inspan != value)
            {
              
                // The span event is raised before inspan is stored. Inside a span the text
                // background takes SelectionColor and the text turns white; outside it both
                // backgrounds return to white and the text to black.
                if (value)
                {
                    CellEvent?.Invoke(gameObject, Column, CellMessageTypes.InSpan);
                    CellFon.color = whiteColor;                
                    TextFieldFon.color = SelectionColor;
                    TextField.color = whiteColor;
                }
                else 
                {
                    CellEvent?.Invoke(gameObject, Column, CellMessageTypes.OutSpan);
                    CellFon.color = whiteColor;
                    TextFieldFon.color = whiteColor;
                    TextField.color= blackColor;
                }
                inspan= value;
            }
            
        }


    }

    private bool pointeroncell = false;

    public bool isPointerOnCell
    {
        get => pointeroncell; 
        set
        {
            pointeroncell = value;
        }
    }

    public event I_Cell.CellEventsDelegate CellEvent;

    //Цвета
    [Header("Colors")]
    public Color SelectionColor = new Color(0.39215687f, 0.6666667f, 0.98039216f, 1);
    public Color StartSelectionColor = new Color(0.78431374f, 1, 1);
    public Color whiteColor= Color.white;
    public Color blackColor= Color.black;

    void Start()
    {
        
    }

    #region GUI_INTERACTIVE
    
    void SelectView()
    {    
        // This colours the Image on the cell's own GameObject, which is separate from CellFon and
        // TextFieldFon.
        GetComponent<Image>().color = SelectionColor;
        CellEvent?.Invoke(gameObject, Column, CellMessageTypes.Selected);
     
    }
    void DeSelectView()
    {
        // Editing is switched off before the cell loses its highlight, so a deselected cell never
        // keeps a blinking caret.
        if (isEditing)
            isEditing = false;
        GetComponent<Image>().color = whiteColor;
        CellEvent?.Invoke(gameObject, Column, CellMessageTypes.UnSelected);
    }

    // Корутина мигания каретки 
    public int BlinkDuration = 20;
    private Coroutine BlinkCoroutine;
    private float t;
    bool blink_on;
    void EditOn()
    {
        // Setting isSelected here runs SelectView, which raises Selected before editing has
        // visibly started.
        if (!isSelected)
            isSelected = true;

        TextFieldFon.color = whiteColor;
        TextField.color = blackColor;
        TextField.alignment = TextAnchor.MiddleRight;

        Caret.gameObject.SetActive(true);
        // blink_on stays true while a Blink coroutine runs, so a second EditOn does not start a
        // second blinker.
        if (!blink_on)
            BlinkCoroutine = StartCoroutine(Blink());

    }

    void EditOFF()
    {
        // blink_on is cleared so that the next EditOn starts a new coroutine. The caret is reset
        // to white before it is hidden.
        if (BlinkCoroutine != null)
            StopCoroutine(BlinkCoroutine);

        blink_on = false;

        if (Caret.IsActive())
        {
            Caret.color = Color.white;
            Caret.gameObject.SetActive(false);
        }
        TextField.alignment = TextAnchor.MiddleCenter;
    }

    public void onClick_EditText()
    {
        // A click on a cell that is already selected raises nothing here. Only an unselected cell
        // reports CellClick, and the listener decides what happens next.
        if (!isSelected)
        {
            CellEvent?.Invoke(gameObject, Column, CellMessageTypes.CellClick);
        }
    }

    /// <summary>
    /// Корутина мигания каретки
    /// </summary>
    private IEnumerator Blink()
    {

        Caret.color = Color.black;
        t = 0;
        blink_on = true;
        // The loop runs once per frame until isEditing turns false. t adds up frame time, and once
        // it passes 0.5 seconds the caret flips between black and white and t starts again, so
        // each colour lasts just over half a second.
        while (isEditing)
        {
            t += Time.deltaTime;
            if (t > 0.5)
            {
                if (Caret.color == Color.white)
                {
                    Caret.color = Color.black;
                }
                else
                {
                    Caret.color = Color.white;
                }
                t = 0;
            }
            
            yield return null;
        }

    }

    #endregion

    #region SETTERS AND GETTERS

    public void SetValue(string value)
    {
        TextField.text = value;
    }

    public object GetValue()
    {
        return TextField.text;
    }
    #endregion

    #region POINTER_EVENTS

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Enter and exit are reported only while the left mouse button is held, that is, while a
        // drag selection sweeps across cells.
        if (Input.GetMouseButton(0))
        {
            isPointerOnCell= true;
            CellEvent.Invoke(gameObject, Column, CellMessageTypes.PointerEnter);

        }
            
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (Input.GetMouseButton(0))
        {
            isPointerOnCell = false;
            CellEvent.Invoke(gameObject, Column, CellMessageTypes.PointerExit);
        }
    }
    #endregion

    #region DRAG_EVENTS
    int dr = 0;
    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("Begin Drag "+gameObject.name);
        CellEvent.Invoke(gameObject, Column, CellMessageTypes.BeginDrag);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // This counter logs only one drag message in every 51 OnDrag calls. No OnDrag message is
        // sent to CellEvent.
        dr++;
        if (dr > 50)
        {
            Debug.Log("Drag" + gameObject.name);
            dr = 0;
        }
      
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log("End Drag " + gameObject.name);
        CellEvent.Invoke(gameObject, Column, CellMessageTypes.EndDrag);
    }

    #endregion

    public GameObject GetGameObject()
    {
        return gameObject;
    }

}
