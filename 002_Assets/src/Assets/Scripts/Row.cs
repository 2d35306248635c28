/*
 * Builds one table row by creating a cell GameObject for each TableCellOptions entry as a child of
 * this object. The row subscribes to every cell's CellEvent. GenerateRow must run before
 * SetValues, because it stores the template that SetValues reads, and column index, child index
 * and template index all line up. The handler counts the cells that are selected or inside a span
 * and keeps the row highlighted while that count is above zero. Clicks, pointer and drag messages
 * are passed upward through Row_Event, tagged with RowNumber.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/*
 * 
 * Класс ряда ячеек таблицы.
 * Ряд строится по шаблону ячеек (список TableCellOptions)
 * 
 */

public class TableRowScript : MonoBehaviour
{
    [Header("Colors")]
    public Color SelectedColor;
    public Color NormalColor;

    bool selected;
    public bool isSelected 
    {
        get {  return selected; }
        set
        {
            // The colour is applied on every assignment, including repeated ones, and it goes to
            // the row's own Image.
            if (value) 
                GetComponent<Image>().color = SelectedColor;
            else
                GetComponent<Image>().color = NormalColor;
            selected = value;
        
        }
    
    }

    List<TableCellOptions> RowTemplate ;

    /// <summary>
    /// Counts Selected plus InSpan messages minus UnSelected plus OutSpan messages. A cell that is
    /// both selected and in a span adds 2.
    /// </summary>
    int SelectedCount;

    [Header("Variables")]
    public int RowNumber= -1;

    Color whiteColor = Color.white;
    Color blackColor = Color.black;

    public delegate void RowEventsDelegate(int RowIndex, int ColumnIndex, CellMessageTypes message);
    public event RowEventsDelegate Row_Event;

    //строим ряд таблицы согласно заданному шаблону
    public void GenerateRow(List<TableCellOptions> template, int Number, RowEventsDelegate rowEventHandler)
    {
        RowNumber = Number;
        RowTemplate = template;
        // The handler is added with +=, so calling GenerateRow twice with the same handler
        // delivers each row event twice.
        Row_Event += rowEventHandler;
        float padding = gameObject.GetComponent<HorizontalLayoutGroup>().spacing;
        float posintX = gameObject.GetComponent<HorizontalLayoutGroup>().padding.left;
        float right = gameObject.GetComponent<HorizontalLayoutGroup>().padding.right;
        
        // Each built cell moves the x position along by its width plus the layout spacing. For
        // example, with left padding 5, spacing 2 and widths 40 and 100, the cells are placed at x
        // 5 and x 47.
        for (int i = 0; i < RowTemplate.Count; i++)
        {
            Debug.Log("---------");
            // The first NameCell entry ends the loop by pushing i to Count, so that entry and
            // every entry after it get no cell.
            if (RowTemplate[i].Type != CellType.NameCell)
            {
                InstanceCell(posintX, RowTemplate[i]);
                posintX += RowTemplate[i].Width + padding;

            }
            else i = RowTemplate.Count; 
            Debug.Log("=======");
        }
        
    }

    GameObject InstanceCell(float xPos, TableCellOptions Option)
    { 
        GameObject textprefab = Instantiate(Option.Prefab);
        // The child count is read before SetParent, so it equals the index the new cell will take.
        // This holds only if the row started with no children.
        textprefab.GetComponent<I_Cell>().Column = gameObject.transform.childCount;
        Debug.Log("- "+gameObject.transform.childCount);
        textprefab.GetComponent<I_Cell>().CellEvent += CellEventsHandler;
        textprefab.name = Option.Type.ToString() + "_" + gameObject.transform.childCount.ToString();
        textprefab.transform.SetParent(gameObject.transform);
        // The width comes from the template, and the prefab's own height is kept.
        textprefab.GetComponent<RectTransform>().sizeDelta = new Vector2(Option.Width, textprefab.GetComponent<RectTransform>().sizeDelta.y);
        textprefab.GetComponent<RectTransform>().localPosition = new Vector2(xPos, 0);
        return textprefab;
    }
    
    public void SetValues(string[] values)
    {
        string str = "";
        for (int i = 0; i < values.Length; i++)
            str += " *" + values[i] + "*  ";
        // Value i goes to child i using template i, so values must not be longer than either the
        // template or the child list. N_Row writes straight into a child Text, ChangeSize values
        // are dropped, and every other type goes through I_Cell.SetValue.
        for (int i = 0; i < values.Length; i++)
        {
            Transform cell= gameObject.transform.GetChild(i);

            switch (RowTemplate[i].Type) 
            {
                case CellType.N_Row:
                    
                    cell.GetComponentInChildren<Text>().text = values[i];
                    break;
                case CellType.ChangeSize: break;
                default :
                        cell.GetComponent<I_Cell>().SetValue(values[i]);  break;  
            
            }


        }
       
    }
      private void CellEventsHandler(GameObject cell, int column, CellMessageTypes message)
      {
        switch (message)
        {
            // Only click, pointer and drag messages reach Row_Event. Selection and span messages
            // stay in this row and only change its highlight.
            case CellMessageTypes.CellClick:
                Debug.Log("Row>> CellClick " + RowNumber.ToString() + "  " + column.ToString());
                Row_Event?.Invoke(RowNumber, column, message);
                break;
            case CellMessageTypes.Selected:
                Debug.Log("Row>> Select View " + RowNumber.ToString() + "  " + column.ToString());
                if(!isSelected)
                    isSelected = true;
                SelectedCount++;
                break;
            case CellMessageTypes.UnSelected:
                // Example: a cell that is selected and inside a span brings the count to 2.
                // Unselecting it leaves 1, so the row stays highlighted until OutSpan brings the
                // count to 0.
                SelectedCount--;
                if (SelectedCount == 0)
                     isSelected = false;

                break;
            case CellMessageTypes.InSpan:
                if (!isSelected)
                    isSelected = true;
                SelectedCount++;
                break;
            case CellMessageTypes.OutSpan:
                SelectedCount--;
                if (SelectedCount == 0)
                    isSelected = false;
                break;

            case CellMessageTypes.PointerEnter:
                Row_Event?.Invoke(RowNumber, column, message);
                break;
            case CellMessageTypes.PointerExit:
                Row_Event?.Invoke(RowNumber, column, message);
                break;
            case CellMessageTypes.BeginDrag:
                Row_Event?.Invoke(RowNumber, column, message);
                break;
            case CellMessageTypes.OnDrag:
                Row_Event?.Invoke(RowNumber, column, message);
                break;
            case CellMessageTypes.EndDrag:
                Row_Event?.Invoke(RowNumber, column, message);
                break;
            case CellMessageTypes.ValueChanged:
                break;
        }
      }

    void Select_Cell_in_Row(int column) 
    {
        // Setting isSelected on the cell makes it raise Selected back to CellEventsHandler, which
        // increments SelectedCount.
        I_Cell cell = gameObject.transform.GetChild(column).GetComponent<I_Cell>();
            
        cell.isSelected= true;
    }

    // Сбрасываем все выбранные ячейки
    public void UnSelectAllCells() 
    {
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            I_Cell cell = gameObject.transform.GetChild(i).GetComponent<I_Cell>();
            // Children without an I_Cell, such as plain layout objects, are skipped.
            if (cell != null)
            {
                // Each false assignment may raise UnSelected or OutSpan and lower the count.
                // Resetting it to 0 afterwards leaves the row unhighlighted however the count had
                // drifted.
                cell.isSelected = false;
                cell.isStartSelectionCell = false;
                cell.isEditing= false;
                cell.isInSelectionSpan = false;
            }     
        }
        SelectedCount = 0;
        isSelected = false;
    }

}
