/*
 * Runs the sheet-size picker window: each entry of the shared GlobalParameters sheet list is shown
 * as a toggle row, the user can add or delete sizes, and OK writes the chosen length and width
 * into the current order and asks the parent ParametersScript to apply it. Rows are tracked only
 * through scene-wide object names ("sheet i", "sheetsl i", "sheetsw i"), so every method that
 * reads rows calls GameObject.Find with a row index. The window's contents can be saved to
 * WindowsManager.Sets_State_Sheets and rebuilt from it when WindowsManager asks for a reload.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityWindowsInput;
using OfficeOpenXml;
using System;
using SFB;

public class SelectSheetScript : MonoBehaviour
{
    [SerializeField] Text Title, Select, Cancel, Length, Width, AddLength, AddWidth;
    [SerializeField] GameObject RowPrefab, RowContainer, KeybPrefab;
    GameObject GI, Keyb;
    GlobalParameters GP;
    /// <summary>
    /// Start assigns GP.Sheets here, so this is the same list object, and adding or removing
    /// entries changes GP.Sheets at once, even before OK is pressed.
    /// </summary>
    List<Sheet> Sheets;
    GameObject SelectedEditText;
    /// <summary>
    /// Set after a successful add; OKClick then rebuilds GP.Sheets from the row label texts.
    /// </summary>
    bool changeFlag = false;
    WindowsManager WM;

    // Start is called before the first frame update
    void Start()
    {
        gameObject.name = "ChangeSheet";

        GI = GameObject.Find("GI");
        GP = GI.GetComponent<GlobalParameters>();
        WM = GI.GetComponent<WindowsManager>();
        Localization();

        Sheets = GP.Sheets;

        WM.OnOffMenu(false);
        WM.OffSelected();
        // On a reload the rows come from the saved string array rather than from the sheet list.
        if (WM.ReloadWindow)
        {
            LoadState();
        }
        else
        {
            DrawRows();
        }
    }

    void DrawRows()
    {
        int Num = RowContainer.transform.childCount;
        for (int m = 0; m < Num; m++)
        {
            // DestroyImmediate removes the child at once, so the next child moves to index 0;
            // removing index 0 Num times empties the container.
            DestroyImmediate(RowContainer.transform.GetChild(0).gameObject);
        }

        for (int i = 0; i < Sheets.Count; i++)
        {
            GameObject NewRow = Instantiate(RowPrefab);
            NewRow.transform.SetParent(RowContainer.transform, false);
            NewRow.name = "sheet " + i;
            NewRow.GetComponent<Toggle>().group = RowContainer.GetComponent<ToggleGroup>();
            NewRow.GetComponent<Toggle>().isOn = false;
            // The row just instantiated holds the only object still named "_SSRLengthText",
            // because earlier rows' labels were renamed; renaming it to "sheetsl i" stops the next
            // Find from returning it again.
            GameObject SheetSL = GameObject.Find("_SSRLengthText");
            SheetSL.name = "sheetsl " + i;
            SheetSL.GetComponent<Text>().text = Sheets[i]._length;
            GameObject SheetSW = GameObject.Find("_SSRWidthText");
            SheetSW.name = "sheetsw " + i;
            SheetSW.GetComponent<Text>().text = Sheets[i]._width;
            // The row whose size equals the order's current length and width starts switched on;
            // the ToggleGroup allows no more than one row on at a time.
            if (GP.order.parameters._ListLength.Equals(Sheets[i]._length) && GP.order.parameters._ListWidth.Equals(Sheets[i]._width))
            {
                NewRow.GetComponent<Toggle>().isOn = true;
            }
        }
    }

    void Localization()
    {
        string cLNG = GP.LNG;
        Title.text = LNG.GetPhrase("k_sheets", cLNG);
        Length.text = LNG.GetPhrase("k_length", cLNG);
        Width.text = LNG.GetPhrase("k_width", cLNG);
        Select.text = LNG.GetPhrase("k_ok", cLNG);
        Cancel.text = LNG.GetPhrase("k_cancel", cLNG);
    }

    public void OKClick()
    {
        int Num = RowContainer.transform.childCount;
        // Only after an add are the sheets rebuilt from the row labels, in row order.
        if (changeFlag)
        {
            List<Sheet> NewSheets = new List<Sheet>();
            for (int m = 0; m < Num; m++)
            {
                Sheet NewSheet = new Sheet();
                NewSheet._length = GameObject.Find("sheetsl " + m).GetComponent<Text>().text;
                NewSheet._width = GameObject.Find("sheetsw " + m).GetComponent<Text>().text;
                NewSheets.Add(NewSheet);
            }
            GP.Sheets = NewSheets;
        }

        // Copies the first switched-on row into the order, and setting m to Num ends the loop. If
        // no row is on, the order keeps its old size and ChangeSheetSize still runs.
        for (int m = 0; m < Num; m++)
        {
            if (GameObject.Find("sheet " + m).GetComponent<Toggle>().isOn)
            {
                GP.order.parameters._ListLength = GameObject.Find("sheetsl " + m).GetComponent<Text>().text;
                GP.order.parameters._ListWidth = GameObject.Find("sheetsw " + m).GetComponent<Text>().text;
                m = Num;
            }
        }
        // ChangeSheetSize is looked up on a parent, so this window must sit under an object that
        // has a ParametersScript.
        GetComponentInParent<ParametersScript>().ChangeSheetSize();
        DestroyImmediate(gameObject);
    }

    public void CancelClick()
    {
        DestroyImmediate(gameObject);
    }

    public void DelClick()
    {
        string Len = "";
        string Wid = "";
        int Num = RowContainer.transform.childCount;
        // Reads the switched-on row's size texts; if no row is on, Len and Wid stay empty.
        for (int m = 0; m < Num; m++)
        {
            if (GameObject.Find("sheet " + m).GetComponent<Toggle>().isOn)
            {
                Len = GameObject.Find("sheetsl " + m).GetComponent<Text>().text;
                Wid = GameObject.Find("sheetsw " + m).GetComponent<Text>().text;
                m = Num;
            }
        }

        // Removes only the first sheet that matches both texts, and setting i to Count + 1 stops
        // the loop; the redraw that follows numbers the rows again from 0.
        for (int i = 0; i < Sheets.Count; i++)
        {
            if (Len.Equals(Sheets[i]._length) && Wid.Equals(Sheets[i]._width))
            {
                Sheets.RemoveAt(i);
                i = Sheets.Count + 1;
            }
        }
        DrawRows();
    }

    public void ArrowClick(int arrow)
    {

    }

    /// <summary>
    /// Moves focus between the two add fields; if any other field is selected, nothing happens.
    /// </summary>
    public void NextEditText()
    {
        if (WM.SelectedEditText != null)
        {
            if (WM.SelectedEditText.name.Equals(AddLength.name))
            {
                WM.OnSelected(AddWidth.name);
            }
            else if (WM.SelectedEditText.name.Equals(AddWidth.name))
            {
                WM.OnSelected(AddLength.name);
            }
        }
    }

    public void AddClick()
    {
        bool cAdd = true;
        bool cLen = true;
        bool cWid = true;

        // Upper limit for the current units. A non-zero result from CheckString marks an entry
        // invalid and colours it red.
        int mMax = Sk_Utils.GetMaxLimit(GP.order.parameters.Units);

        if (Sk_Utils.CheckString(AddLength.text, GP.order.parameters.Units, mMax) != 0)
        {
            AddLength.color = Color.red;
            cLen = false;
        }
        else
        {
            AddLength.color = Color.black;
        }

        if (Sk_Utils.CheckString(AddWidth.text, GP.order.parameters.Units, mMax) != 0)
        {
            AddWidth.color = Color.red;
            cWid = false;
        }
        else
        {
            AddWidth.color = Color.black;
        }

        // When both entries are valid, nothing is added if a row already shows the same length and
        // width, but the fields are cleared in either case.
        if (cLen && cWid)
        {
            for (int i = 0; i < RowContainer.transform.childCount; i++)
            {
                if (AddLength.text.Equals(GameObject.Find("sheetsl " + i).GetComponent<Text>().text) && AddWidth.text.Equals(GameObject.Find("sheetsw " + i).GetComponent<Text>().text))
                {
                    cAdd = false;
                }
            }

            if (cAdd)
            {
                Sheet _sh = new Sheet();
                _sh._length = AddLength.text;
                _sh._width = AddWidth.text;
                Sheets.Add(_sh);
                DrawRows();
                changeFlag = true;
            }

            AddLength.text = "";
            AddWidth.text = "";

            WM.OffSelected();

        }
        else if (cLen)
        {
            // Only the width failed here, so focus goes to width; when the length failed, alone or
            // together with the width, focus goes to length.
            WM.OnSelected(AddWidth.name);
        }
        else
        {
            WM.OnSelected(AddLength.name);
        }
    }

    /// <summary>
    /// Reopens the menu that Start closed, however the window ends.
    /// </summary>
    void OnDestroy()
    {
        WM.OffSelected();
        WM.OnOffMenu(true);
    }

    public void SaveState()
    {
        // Layout: [0] length header, [1] width header, [2] row count, then one length/width pair
        // per row; with 2 rows the array has 2*2+3 = 7 slots, row 0 in 3 and 4, row 1 in 5 and 6.
        WM.Sets_State_Sheets = new string[RowContainer.transform.childCount * 2 + 3];
        WM.Sets_State_Sheets[0] = Length.text;
        WM.Sets_State_Sheets[1] = Width.text;
        WM.Sets_State_Sheets[2] = RowContainer.transform.childCount.ToString();

        int index = 3;
        for (int i = 0; i < RowContainer.transform.childCount; i++)
        {
            WM.Sets_State_Sheets[index] = GameObject.Find("sheetsl " + i).GetComponent<Text>().text;
            index++;
            WM.Sets_State_Sheets[index] = GameObject.Find("sheetsw " + i).GetComponent<Text>().text;
            index++;
        }
    }

    public void LoadState()
    {
        int num = RowContainer.transform.childCount;

        for (int m = 0; m < num; m++)
        {
            DestroyImmediate(RowContainer.transform.GetChild(0).gameObject);
        }
        Length.text = WM.Sets_State_Sheets[0];
        Width.text = WM.Sets_State_Sheets[1];

        // Row count comes from slot 2; int.Parse throws if that slot is not a number.
        int _num = int.Parse(WM.Sets_State_Sheets[2]);

        int index = 3;
        for (int i = 0; i < _num; i++)
        {
            GameObject NewRow = Instantiate(RowPrefab);
            NewRow.transform.SetParent(RowContainer.transform, false);
            NewRow.name = "sheet " + i;
            NewRow.GetComponent<Toggle>().group = RowContainer.GetComponent<ToggleGroup>();
            NewRow.GetComponent<Toggle>().isOn = false;
            GameObject SheetSL = GameObject.Find("_SSRLengthText");
            SheetSL.name = "sheetsl " + i;
            SheetSL.GetComponent<Text>().text = WM.Sets_State_Sheets[index];
            index++;
            GameObject SheetSW = GameObject.Find("_SSRWidthText");
            SheetSW.name = "sheetsw " + i;
            SheetSW.GetComponent<Text>().text = WM.Sets_State_Sheets[index];
            index++;
            // Whether a row starts on is decided by comparing the order's size with Sheets at the
            // same index, not with the restored label texts.
            if (GP.order.parameters._ListLength.Equals(Sheets[i]._length) && GP.order.parameters._ListWidth.Equals(Sheets[i]._width))
            {
                NewRow.GetComponent<Toggle>().isOn = true;
            }
        }
    }
}
