/*
    Класс-обертка для компонента InputField
     Реализует поведение компонента Ячейки Excel Таблицы согласно принятому интерфейсу

*/


using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SK_InputField : InputField, I_Cell
{
    // Изображение самой ячейки  в виде прямоугольника 
    public Image Container;

    private int column  = -1;
    //Интерфейс позиции ячейки
    public int Column
    {
        get => column;
        set => column= value;
    }

    private bool isselected= false;
    //Состояние: ячейка выбранна
    public bool isSelected {
        get =>  isselected;
        set 
        {
            // Unlike SK_EditText, this runs on every assignment, even an unchanged one, so
            // Selected and UnSelected fire each time.
            if (value) SelectView();
            else DeSelectView();
            isselected = value;
        }
    }

    private Color defColor= Color.black;

    private bool isedit = false;
    //Состояние: редактирование
    public bool isEditing
    {
        get => isedit;
        set 
        {
            // EditOn runs before isedit is set, so isEditing still reads false inside it.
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

    // Делегаты - событие 
    public event I_Cell.CellEventsDelegate CellEvent;


    void SelectView() 
    {
        // The color restored on deselect is whatever the Image held at the last SelectView.
        defColor = GetComponent<Image>().color;
        GetComponent<Image>().color = new Color(0.39215687f, 0.6666667f, 0.98039216f, 1);
        CellEvent?.Invoke(gameObject, Column, CellMessageTypes.Selected);
    }

    void DeSelectView()
    {
        if(isEditing)
            isEditing= false;
        GetComponent<Image>().color = defColor;
        CellEvent?.Invoke(gameObject, Column, CellMessageTypes.UnSelected);
    }

    /// <summary>
    ///  Выбираем ячейку, если она ещё не выбрана, и запускаем редактирование
    /// </summary>
    void EditOn() 
    {
        if (!isSelected)
            isSelected = true;
        // Gives the underlying InputField focus and opens it for typing.
        ActivateInputField();
    }
    void EditOFF() 
    {
        // Clears the EventSystem's current selection, whichever object holds it.
        EventSystem.current.SetSelectedGameObject(null);
    }

    public override void OnSubmit(BaseEventData eventData)
    {
        base.OnSubmit(eventData);
    }

    #region  SETTERS AND GETTTERS

    public void SetValue(string value) 
    {   // Запись значения в ячейку
        text = value;
    }

    public object GetValue() 
    {   // Получить значения из ячейки
        return text;
    }

    #endregion


    /// <summary>
    /// Replaces the base hover handling, so Selectable's pointer-enter transition is not run.
    /// </summary>
    public override void OnPointerEnter(PointerEventData eventData)
    {
        if(Input.GetMouseButton(0))
            Debug.Log("Enter");
    }



    #region DRAG

    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("Begin Drag " + gameObject.name);
    }
    #endregion

    public GameObject GetGameObject()
    {
        return gameObject;
    }


}
