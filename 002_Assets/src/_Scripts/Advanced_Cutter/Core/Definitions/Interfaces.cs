/*
 * Declares shared UI contracts: a callback delegate taking a sender and data, and a window that
 * can refuse to close. It also declares a table cell that raises events and tracks its selection,
 * editing and pointer state, and a label element whose sizes and position are strings and which
 * draws itself with System.Drawing.
 */
using UnityEngine;

public delegate void ActionCallBack(object sender, object data);

public interface Base_Window
{
    bool CanClose();
}

public interface I_Cell
{
    event I_Cell.CellEventsDelegate CellEvent;
    bool isStartSelectionCell { get; set; }
    bool isInSelectionSpan { get; set; }
    bool isSelected { get; set; }
    bool isEditing { get; set; }
    bool isPointerOnCell { get; set; }
    int Column { get; set; }
    void SetValue(string value);
    object GetValue();
    GameObject GetGameObject();

    /// <summary>
    /// Handler type for CellEvent, which receives the cell's GameObject, an index and the kind of
    /// event that occurred.
    /// </summary>
    public delegate void CellEventsDelegate(GameObject view, int Index, CellMessageTypes Message);
}

public interface LabelElementInterface
{
    string Length { get; set; }
    string Height { get; set; }
    string X { get; set; }
    string Y { get; set; }
    int Rotation { get; set; }
    LabelElementType Type { get; set; }
    void Draw(System.Drawing.Graphics gr);
}
