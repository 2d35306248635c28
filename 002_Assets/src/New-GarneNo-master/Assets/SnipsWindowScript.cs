/*
 * Shows the order's snips (length, width, amount and an offcut toggle) as editable rows, lets the
 * user add, delete and move between them, and writes the validated rows back to the order. Each
 * row is built from a prefab whose placeholder cells are renamed at once to numbered names such as
 * "LRowS3", and nearly every method finds cells again with GameObject.Find on those names, so a
 * row's number and its object names must always agree. Start either builds the rows from
 * GP.order.Snips or rebuilds them from WM.Snips_State_Strings, which SaveState fills with four
 * strings per row. ReadSnips validates every row through Sk_Utils and replaces and autosaves the
 * order's snip list only when nothing failed and something changed; otherwise it opens a warning
 * window.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SnipsWindowScript : MonoBehaviour
{

    [SerializeField] private Text Title;
 
    [SerializeField] private Text AddRowTitle;

    [SerializeField] private Text DelRowTitle;

    [SerializeField] private Text LengthTitle;
    
    [SerializeField] private Text WidthTitle;

    [SerializeField] private Text CountTitle;

    [SerializeField] private Text OffCutTitle;
    
    [SerializeField] private Image LengthImage;

    [SerializeField] private Image WidthImage;

    [SerializeField] private Image AmountImage;

    [SerializeField] private Image OffCutImage;

    [SerializeField] private GameObject RowPrefab;

    [SerializeField] private GameObject EmptyImage;

    [SerializeField] private GameObject RowContainer;

    [SerializeField] private GameObject WarningWindow;
    private GameObject WW;

    private GameObject Row;

    private GameObject EndImage;

    [SerializeField] private GlobalParameters GP;

    private WindowsManager WM;

    /// <summary>
    /// 1-based number of the highlighted row, or -1 when no row is active; DeleteRow does nothing
    /// while it is -1.
    /// </summary>
    public int activeRowIndex = -1;
    /// <summary>
    /// Number of rows on screen; rows are numbered 1..RowCount. DrawWindow, LoadState and AddRow
    /// add to it and DeleteRow subtracts from it.
    /// </summary>
    public int RowCount;
    public GameObject ActiveRow;

    private bool Edited = true;

    [SerializeField] private GameObject KeybPrefab;
    private GameObject Keyb;
    private int partscount;
    private float partssquare;

    /// <summary>
    /// Offcut state given to every row by OffCutALLONOFF and to each new row by AddRow; it starts
    /// as true, so the first OffCutALLONOFF call turns all toggles off.
    /// </summary>
    private bool offCutALL = true;
    /// <summary>
    /// These four flags are cleared at the start of each ReadSnips, set by any failing row, and
    /// together choose the lines of the warning message.
    /// </summary>
    private bool EmptyExist;
    private bool ErrorExist;
    private bool BigSizeExist;
    private bool NullSizeExist;

    /// <summary>
    /// Unit setting read once in Start and passed to the Sk_Utils parsing and checking calls in
    /// ReadSnips.
    /// </summary>
    private int Units;
    private GameObject GI;
    void Start()
    {
        // GI is found by name, and GP, although serialized, is replaced by the component on GI, so
        // the inspector value is not used.
        GI = GameObject.Find("GI");
        GP = GI.GetComponent<GlobalParameters>();
        WM = GI.GetComponent<WindowsManager>();
        this.gameObject.name = "SnipsWindow";
        
        Units = GP.order.parameters.Units;

        // When WM asks for a reload, the rows come from the strings SaveState stored rather than
        // from the order, so unsaved cell text survives the window being rebuilt.
        if(WM.ReloadWindow){
            LoadState();
        }else{
            DrawWindow(); //отрисовка окна
        }
        
        // Runs after both build paths, so the headers are localized either way.
        Localization();
    }

    private void Localization()
    {
        // If a key is missing, TryGetValue sets value to null and that null is what gets assigned
        // to the header text.
        string value;
        GP.Lng_.TryGetValue("k_snips", out value);
        Title.text = value;
        GP.Lng_.TryGetValue("k_add_row", out value);
        AddRowTitle.text = value;
        GP.Lng_.TryGetValue("k_del_row", out value);
        DelRowTitle.text = value;
        GP.Lng_.TryGetValue("k_length", out value);
        LengthTitle.text = value;
        GP.Lng_.TryGetValue("k_width", out value);
        WidthTitle.text = value;
        GP.Lng_.TryGetValue("k_amount", out value);
        CountTitle.text = value;
        GP.Lng_.TryGetValue("k_obrezka", out value);
        OffCutTitle.text = value;
    }

    //выделение ячейки курсором
    //выделение ячейки кликом
    public void HighLightRow(int index)
    {
        // Before the new row is highlighted, the previous one gets its normal colour back; this
        // needs the "NRowS" cell for the old activeRowIndex to still exist.
        if(ActiveRow != null){
            ActiveRow.GetComponent<Image>().color = WM.wColor;
            GameObject a = GameObject.Find("NRowS" + activeRowIndex.ToString());
            // GetComponentInParent starts at the number cell's own object, so the nearest Image on
            // the cell or its parents is recoloured.
            a.GetComponentInParent<Image>().color = Color.white;
            a.GetComponent<Text>().color = Color.black;
        }
       
        ActiveRow = GameObject.Find("RowSnips" + index.ToString());
        ActiveRow.GetComponent<Image>().color = WM.hColor;
        GameObject b = GameObject.Find("NRowS" + index.ToString());
        b.GetComponentInParent<Image>().color = WM.hColor;
        b.GetComponent<Text>().color = Color.white;
        activeRowIndex = index;
        // The column header highlight is kept in step with the row highlight.
        HighLightColumn();
    }

    public void HighLightColumn()
    {
        // Only the first header found with the highlight colour is reset, because the chain is
        // else-if; this works while at most one header is highlighted at a time.
        if(LengthImage.color == WM.hColor)
        {
            LengthImage.color = Color.white;
            LengthImage.GetComponentInChildren<Text>().color = Color.black;
        }else if(WidthImage.color == WM.hColor)
        {
            WidthImage.color = Color.white;
            WidthImage.GetComponentInChildren<Text>().color = Color.black;
        }else if(AmountImage.color == WM.hColor)
        {
            AmountImage.color = Color.white;
            AmountImage.GetComponentInChildren<Text>().color = Color.black;
        }else if(OffCutImage.color == WM.hColor)
        {
            OffCutImage.color = Color.white;
            OffCutImage.GetComponentInChildren<Text>().color = Color.black;
        }

        // Finds the position of the first digit in the selected object's name. For "WRowS12" the
        // loop stops at position 5, giving the prefix "WRowS". A name with no digit leaves -1,
        // because every non-digit resets it.
        int index = -1;
        GameObject go = WM.GetSelected();
        for(int i = 0; i < go.name.Length; i++){
            if(go.name[i] >= '0' && go.name[i]<= '9'){
                index = i;
                i = go.name.Length;
            }else{
                index = -1;
            }
        }

        // A position of 0, meaning the name starts with a digit, also fails this test, so such
        // objects never light a header.
        if(index > 0){
            string t = go.name.Substring(0, index);
            switch(t){
                case "LRowS":
                    LengthImage.color = WM.hColor;
                    LengthImage.GetComponentInChildren<Text>().color = Color.white;
                    break;
                case "WRowS":
                    WidthImage.color = WM.hColor;
                    WidthImage.GetComponentInChildren<Text>().color = Color.white;
                    break;
                case "ARowS":
                    AmountImage.color = WM.hColor;
                    AmountImage.GetComponentInChildren<Text>().color = Color.white;
                    break;
                case "OCRowS":
                    OffCutImage.color = WM.hColor;
                    OffCutImage.GetComponentInChildren<Text>().color = Color.white;
                    break;
                default:
                    break;
            }
        }
        
    }
    

    //отрисовка окна
    private void DrawWindow()
    {
        // Always removes child 0, because DestroyImmediate takes the child out at once and the
        // rest shift down; the child count is captured first so the loop runs once per original
        // child.
        int childCount = RowContainer.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            DestroyImmediate(RowContainer.transform.GetChild(0).gameObject);
        }

        // Rows are numbered from 1, so row i shows GP.order.Snips[i-1].
        for (int i = 1; i <= GP.order.Snips.Count; i++)
        {
            Row = Instantiate(RowPrefab);
            Row.transform.SetParent(RowContainer.transform, false);
            Row.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            Row.name = "RowSnips" + i.ToString();

            // Find by placeholder name relies on the new row's cell being the only active object
            // with that name. This holds because every earlier row's cells were renamed right
            // after their own Find; if a rename were skipped, a later Find could return an older
            // row's cell.
            GameObject NCell = GameObject.Find("_NCellTextS");
            NCell.name = "NRowS" + i.ToString();
            NCell.GetComponentInChildren<Text>().text = i.ToString();

            GameObject LenthCell = GameObject.Find("_LengthCellTextS");
            LenthCell.name = "LRowS" + i.ToString();
            LenthCell.GetComponent<Text>().text = GP.order.Snips[i-1]._length;

            GameObject WidthCell = GameObject.Find("_WidthCellTextS");
            WidthCell.name = "WRowS" + i.ToString();
            WidthCell.GetComponent<Text>().text = GP.order.Snips[i-1]._width;

            GameObject AmountCell = GameObject.Find("_AmountCellTextS");
            AmountCell.name = "ARowS" + i.ToString();
            AmountCell.GetComponent<Text>().text = GP.order.Snips[i-1].Amount.ToString();

            // A zero amount is shown in red, the same marking ReadSnips applies to an empty or "0"
            // amount.
            if(GP.order.Snips[i-1].Amount == 0)
            {
                AmountCell.GetComponent<Text>().color = Color.red;
            }

            GameObject OffCutCell = GameObject.Find("_OffcutCell");
            OffCutCell.name = "OCRowS" + i.ToString();

            if(GP.order.Snips[i-1].offcut == true)
            {
                OffCutCell.GetComponent<Toggle>().isOn = true;
            }else{
                OffCutCell.GetComponent<Toggle>().isOn = false;
            }

            // On a new component RowCount starts at 0, so after this loop it equals
            // GP.order.Snips.Count.
            RowCount++;
        }

        // An EmptyImage is appended as the last child after the rows; AddRow removes it and
        // appends a new one so it stays last.
        EndImage = Instantiate(EmptyImage);
        EndImage.transform.SetParent(RowContainer.transform, false);
        EndImage.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
        EndImage.name = "EmptyImage";
    }

    //кнопка добавления строки
    public void AddRow()
    {
        // Incremented first, so the new row's number is the new RowCount; with 4 rows the new one
        // becomes "RowSnips5".
        RowCount++;
        // The trailing EmptyImage is removed so that the new row goes in before a fresh one.
        if(GameObject.Find("EmptyImage") != null)
        {
            DestroyImmediate(GameObject.Find("EmptyImage").gameObject);
        }


        Row = Instantiate(RowPrefab);
        Row.transform.SetParent(RowContainer.transform, false);
        Row.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
        Row.name = "RowSnips" + RowCount.ToString();

        GameObject NCell = GameObject.Find("_NCellTextS");
        NCell.name = "NRowS" + RowCount.ToString();
        NCell.GetComponentInChildren<Text>().text = RowCount.ToString();

        GameObject LenthCell = GameObject.Find("_LengthCellTextS");
        LenthCell.name = "LRowS" + RowCount.ToString();
        // A new row starts with empty length and width and an amount of "1".
        LenthCell.GetComponent<Text>().text = "";

        GameObject WidthCell = GameObject.Find("_WidthCellTextS");
        WidthCell.name = "WRowS" + RowCount.ToString();
        WidthCell.GetComponent<Text>().text = "";

        GameObject AmountCell = GameObject.Find("_AmountCellTextS");
        AmountCell.name = "ARowS" + RowCount.ToString();
        AmountCell.GetComponent<Text>().text = "1";

        GameObject OffCutCell = GameObject.Find("_OffcutCell");
        OffCutCell.name = "OCRowS" + RowCount.ToString();

        OffCutCell.GetComponent<Toggle>().isOn = offCutALL;

        EndImage = Instantiate(EmptyImage);
        EndImage.transform.SetParent(RowContainer.transform, false);
        EndImage.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
        EndImage.name = "EmptyImage";
        // A blank Snip is appended to the order at once. The list is later replaced as a whole by
        // ReadSnips from the cell text.
        GP.order.Snips.Add(new Snip());
        Edited = true;
    }

    public void DeleteRow()
    {
        // Records which column has focus, from the first letter of the selected edit cell's name
        // or "OCRowS" for a checkbox, so that focus can return to the same column after the
        // delete.
        string i = "";
        if(WM.SelectedEditText != null){
             switch(WM.SelectedEditText.name[0]){
                case 'L':
                    i = "LRowS";
                    break;
                case 'W':
                    i = "WRowS";
                    break;
                case 'A':
                    i = "ARowS";
                    break;
                default:
                    break;
            }
        }else if (WM.SelectedCheckBox != null){
            i = "OCRowS";
        }

        

        if (activeRowIndex != -1)
        {
            // Destroys the active row together with all of its cells.
            DestroyImmediate(ActiveRow.gameObject);
            // Every later row is renamed one number lower so that names stay 1..RowCount with no
            // gap. With 5 rows and row 3 deleted, rows 4 and 5 become 3 and 4, and their number
            // cells show the new values.
            for (int j = activeRowIndex+1; j <= RowCount; j++)
            {
                GameObject Rol = GameObject.Find("RowSnips" + j.ToString());
                GameObject NC = GameObject.Find("NRowS" + j.ToString());
                GameObject LC = GameObject.Find("LRowS" + j.ToString());
                GameObject WC = GameObject.Find("WRowS" + j.ToString());
                GameObject AC = GameObject.Find("ARowS" + j.ToString());
                GameObject OCC = GameObject.Find("OCRowS" + j.ToString());

                int ii = (j-1);

                Rol.name = "RowSnips" + ii.ToString();
                NC.name = "NRowS" + ii.ToString();
                NC.GetComponent<Text>().text = ii.ToString();
                LC.name = "LRowS" + ii.ToString();
                WC.name = "WRowS" + ii.ToString();
                AC.name = "ARowS" + ii.ToString();
                OCC.name = "OCRowS" + ii.ToString();
            }
            // GP.order.Snips is not changed here; ReadSnips rebuilds the list from the remaining
            // cells.
            RowCount--;
            if (RowCount > 0)
            {
                // Keeps the active index within range. Deleting row 5 of 5 leaves RowCount 4, so
                // the index moves to 4. Deleting row 3 of 5 keeps index 3, which now names the row
                // that used to be 4.
                if (activeRowIndex >= RowCount)
                {
                    activeRowIndex = RowCount;
                }
                // Refocuses the recorded column in the row that is now at activeRowIndex; a toggle
                // is selected, and a text cell is activated through its EditTextSelect.OnClick.
                switch (i[0])
                    {
                        case 'L':
                            GameObject.Find("LRowS" + activeRowIndex.ToString()).GetComponent<EditTextSelect>().OnClick();
                            break;
                        case 'W':
                            GameObject.Find("WRowS" + activeRowIndex.ToString()).GetComponent<EditTextSelect>().OnClick();
                            break;
                        case 'A':
                            GameObject.Find("ARowS" + activeRowIndex.ToString()).GetComponent<EditTextSelect>().OnClick();
                            break;
                        case 'O':
                            GameObject.Find("OCRowS" + activeRowIndex.ToString()).GetComponent<Toggle>().Select();
                            break;
                        default:
                            break;
                    }
            }
            else
            {
                // No rows are left, so no row is active.
                activeRowIndex = -1;
            }
            Edited = true;
        }
    }
    

    

    /// <summary>
    /// Moves focus forward through length, width, amount and offcut, then on to the next row's
    /// length cell, adding a row first when the current one is the last.
    /// </summary>
    public void NextEditText()
    {
        GameObject go = WM.GetSelected();
        if (go != null)
        {
            int n = -1;
            for(int i = 0; i < go.name.Length; i++){
                if(go.name[i] >= '0' && go.name[i]<= '9'){
                    n = i;
                    i = go.name.Length;
                }else{
                    n = -1;
                }
            }

            if(n > 0){
                string text = go.name.Substring(0, n);
                // The digits after the prefix are the row number; for "ARowS7" the prefix is
                // "ARowS" and the index is 7.
                int index = Convert.ToInt32(go.name.Substring(n));
                switch(text){
                    case "LRowS":
                        GameObject Wrow = GameObject.Find("WRowS" + index.ToString());
                        Wrow.GetComponent<EditTextSelect>().OnClick();
                        break;
                    case "WRowS":
                        GameObject Arow = GameObject.Find("ARowS" + index.ToString());
                        Arow.GetComponent<EditTextSelect>().OnClick();
                        break;
                    case "ARowS":
                        GameObject OCCow = GameObject.Find("OCRowS" + index.ToString());
                        OCCow.GetComponent<Toggle>().Select();
                        break;
                    case "OCRowS":
                        // Only at the last row is a new row added, so that the "LRowS" + (index+1)
                        // lookup below finds a cell.
                        if(RowCount == index){
                            AddRow();
                        }
                        
                        // Clears the EventSystem selection held by the toggle before the next
                        // row's length cell is activated.
                        EventSystem.current.SetSelectedGameObject(null);
                        GameObject Lrow = GameObject.Find("LRowS" + (index+1).ToString());
                        Lrow.GetComponent<EditTextSelect>().OnClick();
                        break;
                    default:
                        break;
                }
            }
            
        }
    }

    /// <summary>
    /// arrow selects the direction: 1 left, 2 right, 3 up, 4 down. The row number is parsed from
    /// the selected cell's name in the same way as in NextEditText.
    /// </summary>
    public void ArrowClick(int arrow)
    {
        GameObject go = null;
        if (WM.GetSelected() != null)
        {
            go = WM.GetSelected();
            int n = -1;
            for(int i = 0; i < go.name.Length; i++){
                if(go.name[i] >= '0' && go.name[i]<= '9'){
                    n = i;
                    i = go.name.Length;
                }else{
                    n = -1;
                }
            }

            if(n > 0){
                string text = go.name.Substring(0, n);
                int index = Convert.ToInt32(go.name.Substring(n));
                switch (arrow)
                {
                    // стрелка влево
                    case 1:
                        switch(text){
                            case "LRowS":
                                // Left from a length cell wraps to the previous row's offcut
                                // toggle, except in row 1.
                                if(index-1 > 0)
                                {
                                    GameObject Orow = GameObject.Find("OCRowS" + (index-1).ToString());
                                    Orow.GetComponent<Toggle>().Select();
                                }                               
                                break;
                            case "WRowS":
                                GameObject Lrow = GameObject.Find("LRowS" + index.ToString());
                                Lrow.GetComponent<EditTextSelect>().OnClick();
                                break;
                            case "ARowS":
                                GameObject Wrow = GameObject.Find("WRowS" + index.ToString());
                                Wrow.GetComponent<EditTextSelect>().OnClick();
                                break;
                            case "OCRowS":
                                EventSystem.current.SetSelectedGameObject(null);
                                GameObject Arow = GameObject.Find("ARowS" + index.ToString());
                                Arow.GetComponent<EditTextSelect>().OnClick();
                                break;
                            default:
                                break;
                        }
                        break;
                    //стрелка вправо
                    case 2:
                        switch(text){
                            case "LRowS":
                                GameObject Wrow = GameObject.Find("WRowS" + index.ToString());
                                Wrow.GetComponent<EditTextSelect>().OnClick();
                                break;
                            case "WRowS":
                                GameObject Arow = GameObject.Find("ARowS" + index.ToString());
                                Arow.GetComponent<EditTextSelect>().OnClick();
                                break;
                            case "ARowS":
                                GameObject OCCow = GameObject.Find("OCRowS" + index.ToString());
                                OCCow.GetComponent<Toggle>().Select();
                                break;
                            case "OCRowS":
                                // Right from the toggle moves to the next row only if one exists;
                                // unlike NextEditText, no row is added.
                                if(index+1 <= RowCount){
                                    EventSystem.current.SetSelectedGameObject(null);
                                    GameObject LRow = GameObject.Find("LRowS" + (index+1).ToString());
                                    LRow.GetComponent<EditTextSelect>().OnClick();
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    //стрелка вверх
                    case 3:
                        // Up keeps the column prefix and moves to the row above, unless the cell
                        // is in row 1; toggles are selected and text cells get OnClick.
                        if(index-1 > 0){
                            if(text.Equals("OCRowS")){
                                EventSystem.current.SetSelectedGameObject(null);
                                GameObject goto2 = GameObject.Find("OCRowS" + (index-1).ToString());
                                goto2.GetComponent<Toggle>().Select();
                            }else{
                                GameObject goto1 = GameObject.Find(text + (index-1).ToString() );
                                goto1.GetComponent<EditTextSelect>().OnClick();
                            }
                        }
                        break;
                    //стрелка вниз
                    case 4:
                        // Down moves to the same column of the next row, unless the cell is in the
                        // last row.
                        if(index+1 <= RowCount){
                            if(text.Equals("OCRowS")){
                                EventSystem.current.SetSelectedGameObject(null);
                                GameObject goto2 = GameObject.Find("OCRowS" + (index+1).ToString());
                                goto2.GetComponent<Toggle>().Select();
                            }else{
                                GameObject goto1 = GameObject.Find(text + (index+1).ToString() );
                                goto1.GetComponent<EditTextSelect>().OnClick();
                            }                           
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }

    public void OffCutALLONOFF()
    {
        // The shared flag is flipped and then written to every row, so all toggles match whatever
        // their individual states were.
        offCutALL = !offCutALL;
        for (int i = 1; i <= RowCount; i++)
        {
            GameObject OffCutCell = GameObject.Find("OCRowS" + i.ToString());
            OffCutCell.GetComponent<Toggle>().isOn = offCutALL;
        }
    }

  
    public void SpaceClick()
    {
        if(WM.SelectedCheckBox != null)
        {
            // Flips the toggle that WM reports as selected; nothing happens when no checkbox is
            // selected.
            WM.SelectedCheckBox.GetComponent<Toggle>().isOn = !WM.SelectedCheckBox.GetComponent<Toggle>().isOn;
        }
    }

    public void SaveState()
    {
        // Row data is flattened into four strings per row: length text, width text, amount text,
        // and "1" or "0" for the toggle. Row 2 takes indices 4 to 7.
        WM.Snips_State_Strings = new string[RowCount*4];
        int k = 0;

        for (int i = 1; i <= RowCount; i++)
        {
            WM.Snips_State_Strings[k] = GameObject.Find("LRowS" + i.ToString()).GetComponent<Text>().text;
            WM.Snips_State_Strings[k + 1] = GameObject.Find("WRowS" + i.ToString()).GetComponent<Text>().text;
            WM.Snips_State_Strings[k + 2] = GameObject.Find("ARowS" + i.ToString()).GetComponent<Text>().text;
            
            
            if(GameObject.Find("OCRowS" + i.ToString()).GetComponent<Toggle>().isOn){
                WM.Snips_State_Strings[k + 3] = "1";
            }else{
                WM.Snips_State_Strings[k + 3] = "0";
            }
            k += 4;
        }
    }

    private void LoadState()
    {
        int childCount = RowContainer.transform.childCount;
        // Removes childCount minus 6 children, always taking child 0; with 10 children, 4 are
        // removed and 6 stay.
        for (int i = 6; i < childCount; i++)
        {
            DestroyImmediate(RowContainer.transform.GetChild(0).gameObject);
        }

        // Each saved row took four strings, so 12 strings rebuild 3 rows.
        int SnipsCount = WM.Snips_State_Strings.Length/4;

        int par = 0;

        for (int i = 1; i <= SnipsCount; i++)
        {
            Row = Instantiate(RowPrefab);
            Row.transform.SetParent(RowContainer.transform, false);
            Row.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            Row.name = "RowSnips" + i.ToString();

            GameObject NCell = GameObject.Find("_NCellTextS");
            NCell.name = "NRowS" + i.ToString();
            NCell.GetComponentInChildren<Text>().text = i.ToString();

            GameObject LenthCell = GameObject.Find("_LengthCellTextS");
            LenthCell.name = "LRowS" + i.ToString();
            LenthCell.GetComponent<Text>().text = WM.Snips_State_Strings[par];

            GameObject WidthCell = GameObject.Find("_WidthCellTextS");
            WidthCell.name = "WRowS" + i.ToString();
            WidthCell.GetComponent<Text>().text = WM.Snips_State_Strings[par + 1];

            GameObject AmountCell = GameObject.Find("_AmountCellTextS");
            AmountCell.name = "ARowS" + i.ToString();
            AmountCell.GetComponent<Text>().text = WM.Snips_State_Strings[par + 2];

            // The red marking here comes from the order's stored amount for that row, not from the
            // restored amount text.
            if(GP.order.Snips[i-1].Amount == 0)
            {
                AmountCell.GetComponent<Text>().color = Color.red;
            }

            GameObject OffCutCell = GameObject.Find("_OffcutCell");
            OffCutCell.name = "OCRowS" + i.ToString();

            if(WM.Snips_State_Strings[par + 3].Equals("1"))
            {
                OffCutCell.GetComponent<Toggle>().isOn = true;
            }else{
                OffCutCell.GetComponent<Toggle>().isOn = false;
            }

            RowCount++;
            par += 4;
        }

        EndImage = Instantiate(EmptyImage);
        EndImage.transform.SetParent(RowContainer.transform, false);
        EndImage.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
        EndImage.name = "EmptyImage";
        // Clearing the flag and the buffer means the saved state is used once; the next Start
        // builds from the order unless SaveState and the reload flag are set again.
        WM.ReloadWindow = false;
        WM.Snips_State_Strings = null;        
    }

    public bool ReadSnips()
    {
        Debug.Log("READ SNIPS START");
        // Upper limit for length and width in the current units; the amount is checked against a
        // fixed limit of 10000 further down.
        int maxSize_a = Sk_Utils.GetMaxLimit(GP.order.parameters.Units);
        EmptyExist = false;
        NullSizeExist = false;
        ErrorExist = false;
        BigSizeExist = false;
        bool status = true;

        List<Snip> snips = new List<Snip>();

        for (int i = 1; i <= RowCount; i++)
        {
            Text LC = GameObject.Find("LRowS" + i.ToString()).GetComponent<Text>();
            Text WC = GameObject.Find("WRowS" + i.ToString()).GetComponent<Text>();
            Text Amo = GameObject.Find("ARowS" + i.ToString()).GetComponent<Text>();

            // Strips one trailing "." or "_" left from typing. IndexOf finds the first occurrence,
            // so "12." becomes "12", but "1.2." is left unchanged because its first "." is not the
            // last character.
            if(LC.text != "" && LC.text.IndexOf(".") == LC.text.Length-1)
            {
                LC.text = LC.text.Remove(LC.text.IndexOf("."), 1);
            }
            if(LC.text != "" && LC.text.IndexOf("_") == LC.text.Length-1)
            {
                LC.text = LC.text.Remove(LC.text.IndexOf("_"), 1);
            }
            if(WC.text != "" && WC.text.IndexOf(".") == WC.text.Length-1)
            {
                WC.text = WC.text.Remove(WC.text.IndexOf("."), 1);
            }
            if(WC.text != "" && WC.text.IndexOf("_") == WC.text.Length-1)
            {
                WC.text = WC.text.Remove(WC.text.IndexOf("_"), 1);
            }

            // An empty amount is rewritten to "0" and marked red; a non-empty, non-zero amount is
            // reset to black before the checks below can mark it red again.
            if(Amo.text.Equals("") || Amo.text.Equals("0")){
                Amo.text = "0";
                Amo.color = Color.red;
            }else{
                Amo.color = Color.black;
            }

            

            // The codes acted on are 1 (too big), 2 (unreadable) and 3 (zero size), as the logs
            // show; the amount's result is acted on only for code 2.
            int characteristics_L = Sk_Utils.CheckString(LC.text, Units, maxSize_a);
            int characteristics_W = Sk_Utils.CheckString(WC.text, Units, maxSize_a);
            int characteristics_a = Sk_Utils.CheckString(Amo.text, Units, 10000);

            // An empty length or width counts as an empty cell, whatever code CheckString returned
            // for it.
            if (LC.text.Equals("") || WC.text.Equals(""))
            {
                EmptyExist = true;
            }

            if(characteristics_L == 1 || characteristics_W == 1)
            {
                Debug.Log("BIG SIZE IN ROW " + i);
                BigSizeExist = true;
                LC.color = Color.red;
                WC.color = Color.red;
                Amo.color = Color.red;
            }

            if(characteristics_L == 2 || characteristics_W == 2 || characteristics_a == 2)
            {
                Debug.Log("ERROR SIZE IN ROW " + i);
                ErrorExist = true;
                LC.color = Color.red;
                WC.color = Color.red;
                Amo.color = Color.red;
            }
            
            if(characteristics_L == 3 || characteristics_W == 3)
            {
                Debug.Log("NULL SIZE IN ROW " + i);
                NullSizeExist = true;
                LC.color = Color.red;
                WC.color = Color.red;
                Amo.color = Color.red;
            }

            // A Snip is built only for rows whose length and width codes are both 0. Its amount
            // falls back to 0 when parsing fails, and its area is length times width in the same
            // units.
            if (characteristics_L == 0 && characteristics_W == 0 && characteristics_W == 0)
            {
                bool OffCut = GameObject.Find("OCRowS" + i.ToString()).GetComponent<Toggle>().isOn;
                int Length_U = Sk_Utils.GetSize_in_U(LC.text, Units);
                int Width_U = Sk_Utils.GetSize_in_U(WC.text, Units);
                Snip snip = new Snip
                {
                    _length = LC.text,
                    _width = WC.text,
                    Amount = Int32.TryParse(Amo.text, out int amount) ? amount : 0,
                    Length_U = Length_U,
                    Width_U = Width_U,
                    Sq_U = Length_U * Width_U,
                    nCutted = 0,
                    offcut = OffCut
                };
                snips.Add(snip);
            }
        }

        // Each flag that is set adds its localized line, in the order empty, too big, zero, error.
        string w = "";

        string empty;
        string big;
        string zero;
        string error;

        GP.Lng_.TryGetValue("k_empty_cell_exist", out empty);
        GP.Lng_.TryGetValue("k_too_big_size", out big);
        GP.Lng_.TryGetValue("k_size_not_be_zero", out zero);
        GP.Lng_.TryGetValue("k_error_read_size", out error);

        if(EmptyExist == true)
        {
            w = w + empty + "\n";
        }
        if(BigSizeExist == true)
        {
            w = w + big + "\n";
        }
        if(NullSizeExist == true)
        {
            w = w + zero + "\n";
        }
        if(ErrorExist == true)
        {
            w = w + error;
        }

        // With no flag set, the order's list is replaced and autosaved only when CheckEdited finds
        // a difference; an unchanged table saves nothing.
        if((EmptyExist == false) && (BigSizeExist == false)  && (ErrorExist == false) && (NullSizeExist == false)){
            status = true;
            GP.order.ChangeSnips = CheckEdited(snips);
            if(GP.order.ChangeSnips){
                GP.order.Snips = snips;
                GI.GetComponent<AutoSaveScript>().Save(true);
            }
        }else{
            // When any check failed, a warning window shows the collected lines and the order's
            // snips are left as they were.
            WW = Instantiate(WarningWindow);
            string warning;
            GP.Lng_.TryGetValue("k_warning", out warning);
            WW.GetComponent<WarningScript>().SetMessage(warning, w);
            status = false;
        }

        if(status){
            return true;
        }else{
            return  false;
        }
        
    }

    /// <summary>
    /// Reports a change when the counts differ, or when any row differs in length text, width text,
    /// amount or offcut. The unit sizes are not compared. Setting i to the count stops the loop at
    /// the first difference.
    /// </summary>
    private bool CheckEdited(List<Snip> snips)
    {
        bool edited = false;
        List<Snip> os = GP.order.Snips;
        if(os.Count != snips.Count){
            edited = true;
        }else{
            for(int i = 0; i < snips.Count; i++){
                if(!os[i]._length.Equals(snips[i]._length) || !os[i]._width.Equals(snips[i]._width) || os[i].Amount != snips[i].Amount || os[i].offcut != snips[i].offcut){
                    edited = true;
                    i = snips.Count;
                }
            }
        }
        return edited;
    }

    private void OnApplicationQuit()
    {
        // Runs the same validation on quit, so valid edits are autosaved; if any row fails, a
        // warning window is created instead and nothing is saved.
        ReadSnips();
    }

}
