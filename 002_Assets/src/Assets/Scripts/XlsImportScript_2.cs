/*
 * Shows the spreadsheet book held in GP.Xls_Book as a scrollable grid and lets the user map
 * columns to part or snip roles through header dropdowns. The user selects a block of cells with
 * the mouse or the arrow keys, and the selected rows are then added to GP.order as Part or Snip
 * entries. Start fills the captions and builds one toggle per table; DrawTable then rebuilds the
 * header and the row view for one table. Only rows inside the viewport exist as objects: Update
 * destroys rows that scroll out, writing their cell texts back into the book, and creates the rows
 * that scroll in. The selection corners live in WM's StartRow/EndRow/StartCol/EndCol fields, and
 * cells are found by the name patterns xlsCell_r_c and xlsText_r_c, so row creation, selection
 * painting and keyboard navigation all depend on those names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Row geometry is fixed at 26 pixels per row, and each column is the book's ColumnsWidth times 8.
/// Both constants are repeated in DrawTable, CreateTableHeader, InstanseRow, GetStartRowView,
/// GetEndRowView, Update and GetCursorCoords, so they must change together.
/// </summary>
public class XlsImportScript_2 : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, IMoveHandler
{
    public Text XLSImportTitle;
    public Text HowTitle;
    public Text PartsTitle;
    public Text SnipsTitle;
    public Text InfoText;
    public Text OpenTitle;
    public Text CancelTitle;
    public Text MMText;
    public Text SMText;
    public Text DIText;
    public Text IIText;
    public Text UnitsText;
    public int ColumnCount;
    public int RowCount;

    /// <summary>
    /// ScrollRect object; its first child is the viewport rectangle that Update tests the pointer
    /// against during a drag. GetCursorCoords tests cell visibility against its own RectTransform.
    /// </summary>
    [SerializeField]
    private GameObject Scroll;
    /// <summary>
    /// Reference rectangle whose position and size Update compares with the pointer to choose an
    /// auto-scroll direction while a drag is outside the viewport.
    /// </summary>
    [SerializeField]
    private GameObject MouseRect;
    [SerializeField]
    private GameObject KeyRect;
    [SerializeField]
    private GameObject RowsContainer;
    [SerializeField]
    private GameObject HeaderContainer;
    [SerializeField]
    private GameObject TablesContainer;
    /// <summary>
    /// Holds the row-number labels, each named xlsRNum plus the row index so Update can find and
    /// destroy it together with its row.
    /// </summary>
    [SerializeField]
    private GameObject RNumContainer;
    [SerializeField]
    private GameObject TableHeadPrefab;
    [SerializeField]
    private GameObject RowPrefab;
    [SerializeField]
    private GameObject CellPrefab;
    [SerializeField]
    private GameObject TableTogglePrefab;
    [SerializeField]
    private GameObject RNumPrefab;

    /// <summary>
    /// Working references to the most recently created header, row, cell and row-number objects;
    /// each is overwritten on every creation.
    /// </summary>
    private GameObject HeaderColumn;
    private GameObject Row;
    private GameObject Cell;
    private GameObject RNum;

    [SerializeField]
    private Toggle PartsToggle;
    [SerializeField]
    private Toggle SnipsToggle;
    [SerializeField]
    private Toggle MMToggle;
    [SerializeField]
    private Toggle SMToggle;
    [SerializeField]
    private Toggle DIToggle;
    [SerializeField]
    private Toggle IIToggle;

    /// <summary>
    /// Copied from GP.Xls_Book in Start only when that is not null; every drawing and import method
    /// reads Book.Tables.
    /// </summary>
    private XLS_Book Book;
    [SerializeField]
    private Button OK_Button;

    private GlobalParameters GP;
    private WindowsManager WM;

    /// <summary>
    /// Index of the table last drawn by DrawTable; PartsSnipsToggleChange redraws this index, and
    /// ActivePage holds the same value.
    /// </summary>
    private int page;

    /// <summary>
    /// Column index chosen for each parts role, or -1 when no column has that role.
    /// ChangeColumnValue rebuilds these from the header dropdowns, CreateTableHeader uses them to
    /// preset the dropdowns, and Import reads cells through them.
    /// </summary>
    public int PARTS_LENGTH_COLUMN_ADRES = -1;
    public int PARTS_WIDTH_COLUMN_ADRES = -1;
    public int PARTS_COUNT_COLUMN_ADRES = -1;
    public int PARTS_NAME_COLUMN_ADRES = -1;
    public int PARTS_ROTATE_COLUMN_ADRES = -1;
    /// <summary>
    /// Edging columns. The L fields take the columns set to an edging option built with the length
    /// word, and the W fields those built with the width word, for the T1 and T2 option pairs. Each
    /// of these roles can be held by two columns: the leftmost fills the field ending in 1, the
    /// next the field ending in 2.
    /// </summary>
    private int PARTS_EDGING_L1_T1 = -1;
    private int PARTS_EDGING_L2_T1 = -1;
    private int PARTS_EDGING_W1_T1 = -1;
    private int PARTS_EDGING_W2_T1 = -1;
    private int PARTS_EDGING_L1_T2 = -1;
    private int PARTS_EDGING_L2_T2 = -1;
    private int PARTS_EDGING_W1_T2 = -1;
    private int PARTS_EDGING_W2_T2 = -1;
    /// <summary>
    /// Column indexes for the snips roles, -1 when unassigned, kept in the same way as the parts
    /// fields.
    /// </summary>
    public int SNIPS_LENGTH_COLUMN_ADRES = -1;
    public int SNIPS_WIDTH_COLUMN_ADRES = -1;
    public int SNIPS_COUNT_COLUMN_ADRES = -1;
    public int SNIPS_NAME_COLUMN_ADRES = -1;

    /// <summary>
    /// Indexed by table row, with length RowsCount. A slot holds the row object while that row is
    /// instantiated and is null otherwise.
    /// </summary>
    private GameObject[] RowsView;

    [SerializeField]
    private Sprite Edging_T1_Sprite;
    [SerializeField]
    private Sprite Edging_T2_Sprite;

    /// <summary>
    /// True when importing as parts, false for snips. It selects the dropdown option list, which
    /// address fields are kept, and what Import creates.
    /// </summary>
    public bool LOAD_PARTS_CHECK = true;

    /// <summary>
    /// Table index read by Update, GetEndRowView, GetCursorCoords and Import.
    /// </summary>
    public int ActivePage;
    /// <summary>
    /// Visible row range, start inclusive and end exclusive, last computed by CreateRows or Update;
    /// GetCursorCoords uses it to decide when to scroll.
    /// </summary>
    public int startRowView;
    public int endRowView;

    /// <summary>
    /// Localized words stored by GetOptionData. ChangeColumnValue takes the first character of
    /// s_length and s_width for edging captions, so GetOptionData must have run before it.
    /// </summary>
    private string s_edging;
    private string s_grooves;
    private string s_length;
    private string s_width;
    private string s_t1;
    private string s_t2;

    /// <summary>
    /// Row range seen in the previous Update, compared with the new one so rows are only swapped
    /// when the range changed.
    /// </summary>
    private int oldEndRowView;
    private int oldStartRowView;
    /// <summary>
    /// Vertical scrollbar value times 1000, floored, as of the last change Update saw.
    /// </summary>
    private int oldValue;
    /// <summary>
    /// Added to or taken from a scrollbar value once per frame while a drag holds the pointer
    /// outside the viewport. With 0.015, a scrollbar crosses its whole 0–1 range in about 67
    /// frames.
    /// </summary>
    public float ScrollSensitivity = 0.015f;
    /// <summary>
    /// Header background colour taken from the prefab in Start and restored when a dropdown goes
    /// back to the not-selected option.
    /// </summary>
    private Color gray;

    /// <summary>
    /// Text object of the cell at the moving corner of a keyboard selection; its name supplies the
    /// row and column for the next arrow step.
    /// </summary>
    public GameObject Cursor;
    /// <summary>
    /// Set in Start and cleared in OnDestroy. DrawXLS, DrawTable, CreateTableHeader,
    /// ChangeColumnValue and OnChangeUnits do nothing while it is false.
    /// </summary>
    private bool startOn;

    /// <summary>
    /// Finds the GI components, fills the captions and draws the table toggles when a book is
    /// present. It then sets the unit toggle from GP.order.parameters.Units: 1 selects millimetres,
    /// 4 centimetres, 2 decimal inches and 3 fractional inches, matching the labels from
    /// Localisation and the codes Import writes back.
    /// </summary>
    void Start()
    {
        gameObject.name = "XlsImportWindow";
        GP = GameObject.Find("GI").GetComponent<GlobalParameters>();
        WM = GameObject.Find("GI").GetComponent<WindowsManager>();

        Localisation();

        // Set before DrawXLS, which returns immediately while it is false.
        startOn = true;

        gray = TableHeadPrefab.GetComponent<Image>().color;

        if (GP.Xls_Book != null)
        {
            Book = GP.Xls_Book;
            DrawXLS(1);

        }

        // Any other unit value leaves every toggle as it is in the scene.
        switch (GP.order.parameters.Units)
        {
            case 1:
                {
                    MMToggle.isOn = true;
                    break;
                }
            case 4:
                {
                    SMToggle.isOn = true;
                    break;
                }
            case 2:
                {
                    DIToggle.isOn = true;
                    break;
                }
            case 3:
                {
                    IIToggle.isOn = true;
                    break;
                }
        }
    }

    /// <summary>
    /// Paints the label of the selected unit toggle white and the other three black. The checks run
    /// in the order MM, SM, DI, II, so the first toggle found on decides.
    /// </summary>
    public void OnChangeUnits()
    {
        if (startOn)
        {
            if (MMToggle.isOn)
            {
                MMText.color = Color.white;
                SMText.color = Color.black;
                DIText.color = Color.black;
                IIText.color = Color.black;
            }
            else if (SMToggle.isOn)
            {
                MMText.color = Color.black;
                SMText.color = Color.white;
                DIText.color = Color.black;
                IIText.color = Color.black;
            }
            else if (DIToggle.isOn)
            {
                MMText.color = Color.black;
                SMText.color = Color.black;
                DIText.color = Color.white;
                IIText.color = Color.black;
            }
            else if (IIToggle.isOn)
            {
                MMText.color = Color.black;
                SMText.color = Color.black;
                DIText.color = Color.black;
                IIText.color = Color.white;
            }
        }
    }

    /// <summary>
    /// Fills every caption from GP.Lng_ by key, with a sample size appended on a second line of
    /// each unit caption. The Import caption starts grey because no selection exists yet.
    /// </summary>
    private void Localisation()
    {
        string s = null;
        GP.Lng_.TryGetValue("k_import_xls", out s);
        XLSImportTitle.text = s;
        GP.Lng_.TryGetValue("k_import_as", out s);
        HowTitle.text = s;
        GP.Lng_.TryGetValue("k_parts", out s);
        PartsTitle.text = s;
        GP.Lng_.TryGetValue("k_snips", out s);
        SnipsTitle.text = s;
        GP.Lng_.TryGetValue("k_import", out s);
        OpenTitle.text = s;
        OpenTitle.color = Color.grey;
        GP.Lng_.TryGetValue("k_cancel", out s);
        CancelTitle.text = s;
        GP.Lng_.TryGetValue("k_millimeters", out s);
        MMText.text = s + "\n( 500 )";
        GP.Lng_.TryGetValue("k_santimeters", out s);
        SMText.text = s + "\n( 46.8 )";
        GP.Lng_.TryGetValue("k_decimal_inches", out s);
        DIText.text = s + "\n( 19.188" + "\"" + " )";
        GP.Lng_.TryGetValue("k_fractional_inches", out s);
        IIText.text = s + "\n( 19 3/16" + "\"" + " )";
        GP.Lng_.TryGetValue("k_units", out s);
        UnitsText.text = s;

        string s_Com1 = null;
        GP.Lng_.TryGetValue("k_xls_comments1", out s_Com1);
        string s_Com2 = null;
        GP.Lng_.TryGetValue("k_xls_comments2", out s_Com2);
        string Length, Width, Amount;
        GP.Lng_.TryGetValue("k_length", out Length);
        GP.Lng_.TryGetValue("k_width", out Width);
        GP.Lng_.TryGetValue("k_amount", out Amount);
        // Help text: the two comment strings surround a line that lists the three required column
        // roles in angle brackets.
        InfoText.text = s_Com1 + "\n\n<" + Length + ">  <" + Width + ">  <" + Amount + ">\n\n" + s_Com2;
    }

    /// <summary>
    /// Replaces the table toggles with one per book table. Each is named xlsTable plus its index,
    /// captioned with the table name and put in the container's ToggleGroup, so only one stays on.
    /// The page argument is overwritten with 0, so table 0's toggle is the one switched on.
    /// </summary>
    public void DrawXLS(int page)
    {
        if (startOn)
        {
            page = 0;

            // The count is read first and child 0 is destroyed on each pass. DestroyImmediate
            // detaches the child at once, so the next child moves to index 0 and the loop runs
            // exactly count times.
            int count = TablesContainer.transform.childCount;
            for (int i = 0; i < count; i++)
                DestroyImmediate(TablesContainer.transform.GetChild(0).gameObject);

            for (int i = 0; i < Book.Tables.Count; i++)
            {
                GameObject ToggleTable = Instantiate(TableTogglePrefab) as GameObject;
                ToggleTable.transform.SetParent(TablesContainer.transform, false);
                ToggleTable.GetComponent<Toggle>().group = TablesContainer.GetComponent<ToggleGroup>();
                ToggleTable.name = "xlsTable" + i;
                ToggleTable.GetComponentInChildren<Text>().text = Book.Tables[i].Name;

                if (i == page)
                {
                    ToggleTable.GetComponent<Toggle>().isOn = true;
                }
            }
        }
    }

    /// <summary>
    /// Resets the view for one table. It records the table as active, rebuilds the header dropdowns
    /// and removes all rows and row numbers. It then sizes both containers for the whole table and
    /// creates only the rows that fit in the viewport.
    /// </summary>
    public void DrawTable(int page)
    {
        if (startOn)
        {
            ActivePage = page;
            this.page = page;

            CreateTableHeader(page);

            int count = RowsContainer.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                DestroyImmediate(RowsContainer.transform.GetChild(0).gameObject);
            }
            count = RNumContainer.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                DestroyImmediate(RNumContainer.transform.GetChild(0).gameObject);
            }

            Vector2 s = new Vector2(0, 0);
            RowsContainer.GetComponent<RectTransform>().sizeDelta = s;
            RNumContainer.GetComponent<RectTransform>().sizeDelta = s;

            // Total width is the sum of the book's column widths. When ColumnsWidth is null it
            // stays 0, and cells keep the prefab width.
            float SumWidth = 0;
            if (Book.Tables[page].ColumnsWidth != null)
            {
                for (int i = 0; i < Book.Tables[page].ColumnsCount; i++)
                {
                    SumWidth = SumWidth + Book.Tables[page].ColumnsWidth[i];
                }
            }

            // Width is SumWidth × 8 plus ColumnsCount + 1, and height is 26 per row. Example:
            // widths 10 and 12 give 22 × 8 + 2 + 1 = 179 pixels, and 40 rows give 1040 pixels.
            Vector2 current = new Vector2(Mathf.Abs(SumWidth * 8) + Book.Tables[page].ColumnsCount + 1, 26 * Book.Tables[page].RowsCount);
            RowsContainer.GetComponent<RectTransform>().sizeDelta = current;
            // The row-number column is a fixed 60 pixels wide and as tall as the rows.
            current = new Vector2(60, 26 * Book.Tables[page].RowsCount);
            RNumContainer.GetComponent<RectTransform>().sizeDelta = current;

            CreateRows(page);
        }
    }

    /// <summary>
    /// Builds a new option list for one header dropdown. An option's position is its value, which
    /// ChangeColumnValue, CreateTableHeader, PartsSnipsToggleChange and Import all depend on: 0 not
    /// selected, 1 length, 2 width, 3 amount. Parts mode adds 4 name, 5 rotate, 6 and 7 edging by
    /// length and width with the T1 sprite, and 8 and 9 the same with the T2 sprite.
    /// </summary>
    private List<Dropdown.OptionData> GetOptionData()
    {
        string NotSelected = null;
        GP.Lng_.TryGetValue("k_not_selected", out NotSelected);
        string Length = null;
        GP.Lng_.TryGetValue("k_length", out Length);
        string Width = null;
        GP.Lng_.TryGetValue("k_width", out Width);
        string Amount = null;
        GP.Lng_.TryGetValue("k_amount", out Amount);
        string Name = null;
        GP.Lng_.TryGetValue("k_name", out Name);
        string Turn = null;
        GP.Lng_.TryGetValue("k_rotate", out Turn);
        // These lookups also store words in fields that ChangeColumnValue later uses for the
        // edging captions.
        GP.Lng_.TryGetValue("k_edging", out s_edging);
        GP.Lng_.TryGetValue("k_grooving", out s_grooves);
        GP.Lng_.TryGetValue("k_length", out s_length);
        GP.Lng_.TryGetValue("k_width", out s_width);
        GP.Lng_.TryGetValue("k_tip1", out s_t1);
        GP.Lng_.TryGetValue("k_tip2", out s_t2);

        List<Dropdown.OptionData> OptionsData = new List<Dropdown.OptionData>();

        if (LOAD_PARTS_CHECK)
        {
            OptionsData.Add(new Dropdown.OptionData(NotSelected));
            OptionsData.Add(new Dropdown.OptionData(Length));
            OptionsData.Add(new Dropdown.OptionData(Width));
            OptionsData.Add(new Dropdown.OptionData(Amount));
            OptionsData.Add(new Dropdown.OptionData(Name));
            OptionsData.Add(new Dropdown.OptionData(Turn));

            OptionsData.Add(new Dropdown.OptionData(s_edging + " " + s_length + " " + s_t1, Edging_T1_Sprite));
            OptionsData.Add(new Dropdown.OptionData(s_edging + " " + s_width + " " + s_t1, Edging_T1_Sprite));

            OptionsData.Add(new Dropdown.OptionData(s_edging + " " + s_length + " " + s_t2, Edging_T2_Sprite));
            OptionsData.Add(new Dropdown.OptionData(s_edging + " " + s_width + " " + s_t2, Edging_T2_Sprite));
        }
        else
        {
            OptionsData.Add(new Dropdown.OptionData(NotSelected));
            OptionsData.Add(new Dropdown.OptionData(Length));
            OptionsData.Add(new Dropdown.OptionData(Width));
            OptionsData.Add(new Dropdown.OptionData(Amount));
        }

        return OptionsData;
    }

    /// <summary>
    /// Recreates one dropdown per column and sizes each one to match the cells below. Each is named
    /// xlsColumn plus its index so ChangeColumnValue can read the index back. Each is preset to the
    /// role its column holds in the current mode's address fields.
    /// </summary>
    private void CreateTableHeader(int page)
    {
        if (startOn)
        {
            int count = HeaderContainer.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                DestroyImmediate(HeaderContainer.transform.GetChild(0).gameObject);
            }

            for (int i = 0; i < Book.Tables[page].ColumnsCount; i++)
            {
                HeaderColumn = Instantiate(TableHeadPrefab) as GameObject;
                HeaderColumn.transform.SetParent(HeaderContainer.transform, false);
                HeaderColumn.name = "xlsColumn" + i;
                if (Book.Tables[page].ColumnsWidth != null)
                {
                    // Same width rule as the cells: column width × 8, with the prefab height kept.
                    // A width of 9.5 gives 76 pixels.
                    Vector2 current = new Vector2(Mathf.Abs(Book.Tables[page].ColumnsWidth[i] * 8), HeaderColumn.GetComponent<RectTransform>().rect.height);
                    HeaderColumn.GetComponent<RectTransform>().sizeDelta = current;
                }

                Dropdown dd = HeaderColumn.GetComponent<Dropdown>();
                dd.options = GetOptionData();
                // The column letter is made from a code point: 64 + i + 1, so column 0 shows 'A'
                // (65) and column 2 shows 'C' (67).
                HeaderColumn.transform.GetChild(0).GetComponent<Text>().text = Char.ConvertFromUtf32(64 + i + 1);

                // Only roles 1–5 in parts mode or 1–3 in snips mode are preset here; edging
                // columns show as not selected after a redraw.
                if (LOAD_PARTS_CHECK)
                {
                    if (i == PARTS_LENGTH_COLUMN_ADRES)
                    {
                        dd.value = 1;
                    }
                    else if (i == PARTS_WIDTH_COLUMN_ADRES)
                    {
                        dd.value = 2;
                    }
                    else if (i == PARTS_COUNT_COLUMN_ADRES)
                    {
                        dd.value = 3;
                    }
                    else if (i == PARTS_NAME_COLUMN_ADRES)
                    {
                        dd.value = 4;
                    }
                    else if (i == PARTS_ROTATE_COLUMN_ADRES)
                    {
                        dd.value = 5;
                    }
                }
                else
                {
                    if (i == SNIPS_LENGTH_COLUMN_ADRES)
                    {
                        dd.value = 1;
                    }
                    else if (i == SNIPS_WIDTH_COLUMN_ADRES)
                    {
                        dd.value = 2;
                    }
                    else if (i == SNIPS_COUNT_COLUMN_ADRES)
                    {
                        dd.value = 3;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles a change on one header dropdown. It recolours the dropdown, limits how many columns
    /// may hold the new role, rebuilds every address field of the current mode from the dropdown
    /// values, and then rechecks whether Import can be enabled.
    /// </summary>
    public void ChangeColumnValue(GameObject Column)
    {
        if (startOn)
        {
            int value = Column.GetComponent<Dropdown>().value;
            // The column index is the number at the end of the name set by CreateTableHeader, e.g.
            // xlsColumn12 gives 12. It equals the dropdown's child index in HeaderContainer.
            int i = Sk_Utils.GetNumberIndex(Column.name);
            int num = int.Parse(Column.name.Substring(i));

            if (value != 0)
            {
                Column.GetComponent<Image>().color = WM.hColor;
                Column.GetComponent<Dropdown>().captionText.color = Color.white;
                Column.transform.GetChild(0).GetComponent<Text>().color = Color.white;

                // Single-column roles are values 1–5 in parts mode and every value in snips mode.
                // Any other column holding the same value is reset to 0, so each of these roles is
                // held by one column at most.
                if ((LOAD_PARTS_CHECK && value < 6) || !LOAD_PARTS_CHECK)
                {
                    for (int i2 = 0; i2 < HeaderContainer.transform.childCount; i2++)
                    {
                        if (num != i2 && Column.GetComponent<Dropdown>().value == HeaderContainer.transform.GetChild(i2).GetComponent<Dropdown>().value)
                        {
                            HeaderContainer.transform.GetChild(i2).GetComponent<Dropdown>().value = 0;
                        }
                    }
                }
                else if (LOAD_PARTS_CHECK && value >= 6)
                {
                    switch (value)
                    {
                        case 6:
                            Column.GetComponent<Dropdown>().captionText.text = "" + s_length[0] + " - T1";
                            break;
                        case 7:
                            Column.GetComponent<Dropdown>().captionText.text = "" + s_width[0] + " - T1";
                            break;
                        case 8:
                            Column.GetComponent<Dropdown>().captionText.text = "" + s_length[0] + " - T2";
                            break;
                        case 9:
                            Column.GetComponent<Dropdown>().captionText.text = "" + s_width[0] + " - T2";
                            break;
                    }

                    // s counts the other columns already holding this role; the first one found
                    // stays and any later one is reset. Example: columns 1 and 3 hold value 6 and
                    // column 5 is set to 6. Column 1 gives s = 1 and stays; column 3 gives s = 2
                    // and goes back to 0.
                    int s = 0;
                    for (int i2 = 0; i2 < HeaderContainer.transform.childCount; i2++)
                    {
                        if (num != i2)
                        {
                            if (Column.GetComponent<Dropdown>().value == HeaderContainer.transform.GetChild(i2).GetComponent<Dropdown>().value)
                            {
                                s++;
                                if (s >= 2)
                                {
                                    HeaderContainer.transform.GetChild(i2).GetComponent<Dropdown>().value = 0;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Back to not selected: restore the prefab grey and black text.
                Column.GetComponent<Image>().color = gray;
                Column.GetComponent<Dropdown>().captionText.color = Color.black;
                Column.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            }

            // Every address of the current mode is cleared and refilled from the dropdowns below,
            // so after this method the fields match the header exactly.
            if (LOAD_PARTS_CHECK)
            {
                PARTS_LENGTH_COLUMN_ADRES = -1;
                PARTS_WIDTH_COLUMN_ADRES = -1;
                PARTS_COUNT_COLUMN_ADRES = -1;
                PARTS_NAME_COLUMN_ADRES = -1;
                PARTS_ROTATE_COLUMN_ADRES = -1;
                PARTS_EDGING_L1_T1 = -1;
                PARTS_EDGING_L2_T1 = -1;
                PARTS_EDGING_W1_T1 = -1;
                PARTS_EDGING_W2_T1 = -1;
                PARTS_EDGING_L1_T2 = -1;
                PARTS_EDGING_L2_T2 = -1;
                PARTS_EDGING_W1_T2 = -1;
                PARTS_EDGING_W2_T2 = -1;
            }
            else
            {
                SNIPS_LENGTH_COLUMN_ADRES = -1;
                SNIPS_WIDTH_COLUMN_ADRES = -1;
                SNIPS_COUNT_COLUMN_ADRES = -1;
            }

            // The scan runs left to right, so for an edging role the leftmost column lands in the
            // field ending in 1 and the next one in the field ending in 2.
            for (int i2 = 0; i2 < HeaderContainer.transform.childCount; i2++)
            {
                int ind = HeaderContainer.transform.GetChild(i2).GetComponent<Dropdown>().value;
                if (ind > 0)
                {
                    if (LOAD_PARTS_CHECK)
                    {
                        if (ind == 1)
                        {
                            PARTS_LENGTH_COLUMN_ADRES = i2;
                        }
                        else if (ind == 2)
                        {
                            PARTS_WIDTH_COLUMN_ADRES = i2;
                        }
                        else if (ind == 3)
                        {
                            PARTS_COUNT_COLUMN_ADRES = i2;
                        }
                        else if (ind == 4)
                        {
                            PARTS_NAME_COLUMN_ADRES = i2;
                        }
                        else if (ind == 5)
                        {
                            PARTS_ROTATE_COLUMN_ADRES = i2;
                        }
                        else if (ind == 6)
                        {
                            if (PARTS_EDGING_L1_T1 == -1)
                            {
                                PARTS_EDGING_L1_T1 = i2;
                            }
                            else
                                PARTS_EDGING_L2_T1 = i2;
                        }
                        else if (ind == 7)
                        {
                            if (PARTS_EDGING_W1_T1 == -1)
                            {
                                PARTS_EDGING_W1_T1 = i2;
                            }
                            else
                                PARTS_EDGING_W2_T1 = i2;
                        }
                        else if (ind == 8)
                        {
                            if (PARTS_EDGING_L1_T2 == -1)
                            {
                                PARTS_EDGING_L1_T2 = i2;
                            }
                            else
                                PARTS_EDGING_L2_T2 = i2;
                        }
                        else if (ind == 9)
                        {
                            if (PARTS_EDGING_W1_T2 == -1)
                            {
                                PARTS_EDGING_W1_T2 = i2;
                            }
                            else
                                PARTS_EDGING_W2_T2 = i2;
                        }
                    }
                    else
                    {
                        if (ind == 1)
                        {
                            SNIPS_LENGTH_COLUMN_ADRES = i2;
                        }
                        else if (ind == 2)
                        {
                            SNIPS_WIDTH_COLUMN_ADRES = i2;
                        }
                        else if (ind == 3)
                        {
                            SNIPS_COUNT_COLUMN_ADRES = i2;
                        }
                    }
                }
            }

            Check_OnReady_for_Import();
        }
    }

    /// <summary>
    /// True when length, width and amount each have a column in the current mode; name, rotate and
    /// edging are optional.
    /// </summary>
    private bool AreAllColumnsSelected()
    {
        bool result = false;

        if (LOAD_PARTS_CHECK)
        {
            if (PARTS_COUNT_COLUMN_ADRES != -1 && PARTS_LENGTH_COLUMN_ADRES != -1 && PARTS_WIDTH_COLUMN_ADRES != -1)
                result = true;
        }
        else if (SNIPS_COUNT_COLUMN_ADRES != -1 && SNIPS_LENGTH_COLUMN_ADRES != -1 && SNIPS_WIDTH_COLUMN_ADRES != -1)
            result = true;

        return result;
    }

    /// <summary>
    /// Starts the row view: every RowsView slot is set to null, the visible range begins at row 0,
    /// and only rows below endRowView, capped at RowsCount, are created.
    /// </summary>
    private void CreateRows(int page)
    {
        XLS_Table current_Table = Book.Tables[page];

        RowsView = new GameObject[current_Table.RowsCount];
        for (int i = 0; i < RowsView.Length; i++)
        {
            RowsView[i] = null;
        }

        startRowView = 0;
        // GetEndRowView reads Book.Tables[ActivePage], which DrawTable set to this page just
        // before.
        endRowView = GetEndRowView();

        int r;
        if (endRowView < current_Table.RowsCount)
            r = endRowView;
        else
            r = current_Table.RowsCount;
        for (int i = startRowView; i < r; i++)
        {
            InstanseRow(page, i, true);
        }
    }

    /// <summary>
    /// Creates row i of the given table with its cells and row-number label and places it at y = -i
    /// × 26, so row 3 sits at -78. It stores the row in RowsView and repaints any of its cells
    /// inside the current selection. last puts the row after its siblings when true and before them
    /// when false, matching scrolling down and up.
    /// </summary>
    private void InstanseRow(int page, int i, bool last)
    {
        XLS_Table current_Table = Book.Tables[page];
        Row = Instantiate(RowPrefab) as GameObject;
        Row.transform.SetParent(RowsContainer.transform, false);
        RectTransform rt = Row.GetComponent<RectTransform>();
        Vector2 pos = rt.anchoredPosition;
        pos.x = 0;
        pos.y = -i * 26;
        rt.anchoredPosition = pos;
        Row.name = "xlsRow" + i.ToString();
        XlsRowScript rs = Row.GetComponent<XlsRowScript>();
        rs.container = RowsContainer.GetComponent<RectTransform>();
        if (last)
        {
            Row.transform.SetAsLastSibling();
        }
        else
        {
            Row.transform.SetAsFirstSibling();
        }

        rs.pos = i * rs.height;

        RNum = Instantiate(RNumPrefab) as GameObject;
        RNum.transform.SetParent(RNumContainer.transform, false);
        // The label takes the same anchored position as the row so the two line up.
        RNum.GetComponent<RectTransform>().anchoredPosition = pos;
        RNum.name = "xlsRNum" + i.ToString();
        rs.RNum = RNum;
        // Labels are 1-based: row 0 shows 1.
        RNum.GetComponentInChildren<Text>().text = (i + 1).ToString();

        RowsView[i] = Row;

        for (int j = 0; j < current_Table.ColumnsCount; j++)
        {
            Cell = Instantiate(CellPrefab) as GameObject;
            Cell.transform.SetParent(Row.transform, false);
            // With ColumnsWidth the cell is column width × 8 wide, the same as its header; without
            // it the prefab width is kept.
            Cell.GetComponent<RectTransform>().sizeDelta = new Vector2((current_Table.ColumnsWidth != null) ? Mathf.Abs(current_Table.ColumnsWidth[j] * 8) : Cell.GetComponent<RectTransform>().rect.width, Cell.GetComponent<RectTransform>().rect.height);

            // Cell and text names carry the row and column. Selection painting, keyboard
            // navigation and DragCellSelect find cells only through these names.
            Cell.name = "xlsCell_" + i + "_" + j;
            Cell.GetComponentInChildren<Text>().gameObject.name = "xlsText_" + i + "_" + j;

            // A row can have fewer cells than the table has columns; the extra cells stay empty.
            if (current_Table.Rows[i].Cells.Count > j)
            {
                string cellValue = current_Table.Rows[i].Cells[j].value;
                string cellText = current_Table.Rows[i].Cells[j].text;
                // When both the cell format and its displayed text contain '/' and the text is
                // longer than 3 characters, the text is tidied and shown instead of the stored
                // value. Leading spaces go, spaces after the first space shrink to one, and spaces
                // on both sides of the first '/' go. Trailing spaces go too. Example: '  19  3 /
                // 16 ' becomes '19 3/16'.
                if (current_Table.Rows[i].Cells[j].format.Contains("/") && cellText.Contains("/") && cellText.Length > 3)
                {
                    bool checkCicle = false;
                    while (!checkCicle)
                    {
                        if (cellText[0].Equals(' '))
                        {
                            cellText = cellText.Remove(0, 1);
                        }
                        else
                            checkCicle = true;
                    }
                    // When the text has no space, IndexOf gives -1 and the check starts at index
                    // 0, which is already a non-space after the previous loop.
                    int y = cellText.IndexOf(' ');
                    checkCicle = false;
                    while (!checkCicle)
                    {
                        if (y + 1 < cellText.Length && cellText[y + 1].Equals(' '))
                        {
                            cellText = cellText.Remove(y + 1, 1);
                        }
                        else
                            checkCicle = true;
                    }
                    y = cellText.IndexOf('/');
                    checkCicle = false;
                    while (!checkCicle)
                    {
                        if (cellText[y + 1].Equals(' '))
                        {
                            cellText = cellText.Remove(y + 1, 1);
                        }
                        else
                            checkCicle = true;
                    }
                    // y is decremented with each removal so it keeps pointing at the '/'.
                    checkCicle = false;
                    while (!checkCicle)
                    {
                        if (cellText[y - 1].Equals(' '))
                        {
                            cellText = cellText.Remove(y - 1, 1);
                            y--;
                        }
                        else
                            checkCicle = true;
                    }
                    checkCicle = false;
                    while (!checkCicle)
                    {
                        y = cellText.Length - 1;
                        if (cellText[y].Equals(' '))
                        {
                            cellText = cellText.Remove(y, 1);
                        }
                        else
                            checkCicle = true;
                    }
                    cellValue = cellText;
                }

                Cell.GetComponentInChildren<Text>().text = cellValue;
            }
        }

        // Recreated rows lose their highlight, so cells inside the mouse or keyboard selection are
        // painted again. The corners are ordered first because a selection can be drawn upward or
        // leftward.
        if (WM.XLS_Select || WM.XLS_KeyDragON)
        {
            int startSelectedRow;
            int endSelectedRow;
            if (WM.StartRow_xlsDrag <= WM.EndRow_xlsDrag)
            {
                startSelectedRow = WM.StartRow_xlsDrag;
                endSelectedRow = WM.EndRow_xlsDrag;
            }
            else
            {
                endSelectedRow = WM.StartRow_xlsDrag;
                startSelectedRow = WM.EndRow_xlsDrag;
            }

            if (startSelectedRow <= i && i <= endSelectedRow)
            {
                int startSelectedCol;
                int endSelectedCol;
                if (WM.StartCol_xlsDrag <= WM.EndCol_xlsDrag)
                {
                    startSelectedCol = WM.StartCol_xlsDrag;
                    endSelectedCol = WM.EndCol_xlsDrag;
                }
                else
                {
                    endSelectedCol = WM.StartCol_xlsDrag;
                    startSelectedCol = WM.EndCol_xlsDrag;
                }

                for (int j = startSelectedCol; j <= endSelectedCol; j++)
                {
                    DragCellSelect(i, j, true);
                }
            }
        }
    }

    /// <summary>
    /// Exclusive end of the visible rows: container offset plus viewport height, divided by 26,
    /// plus one spare row, rounded and capped at RowsCount. Example: offset 260 and viewport height
    /// 520 give 780 / 26 + 1 = 31.
    /// </summary>
    public int GetEndRowView()
    {
        int end = Mathf.RoundToInt((RowsContainer.transform.localPosition.y + RowsContainer.transform.parent.GetComponent<RectTransform>().rect.height) / 26f + 1);
        if (end > Book.Tables[ActivePage].RowsCount)
            end = Book.Tables[ActivePage].RowsCount;

        return end;
    }

    /// <summary>
    /// First visible row: an offset of 260 gives 10. A negative offset gives a negative start,
    /// which the Update fill loops skip with their i &gt;= 0 check.
    /// </summary>
    public int GetStartRowView()
    {
        int start = Mathf.FloorToInt(RowsContainer.transform.localPosition.y / 26f);
        return start;
    }

    /// <summary>
    /// True when a cell, named with a _row_col suffix, lies inside the finished mouse selection. It
    /// returns false whenever WM.XLS_Select is off, including during a drag or a keyboard
    /// selection.
    /// </summary>
    public bool CheckCellInSelectedRect(GameObject cell)
    {
        bool result = false;
        if (WM.XLS_Select)
        {
            int startSelectedRow;
            int endSelectedRow;
            if (WM.StartRow_xlsDrag < WM.EndRow_xlsDrag)
            {
                startSelectedRow = WM.StartRow_xlsDrag;
                endSelectedRow = WM.EndRow_xlsDrag;
            }
            else
            {
                endSelectedRow = WM.StartRow_xlsDrag;
                startSelectedRow = WM.EndRow_xlsDrag;
            }

            int startSelectedCol;
            int endSelectedCol;
            if (WM.StartCol_xlsDrag < WM.EndCol_xlsDrag)
            {
                startSelectedCol = WM.StartCol_xlsDrag;
                endSelectedCol = WM.EndCol_xlsDrag;
            }
            else
            {
                endSelectedCol = WM.StartCol_xlsDrag;
                startSelectedCol = WM.EndCol_xlsDrag;
            }
            // Row is the text between the first and last underscore, and column is the text after
            // the last one. In 'xlsText_12_3' the underscores are at 7 and 10, so row =
            // Substring(8, 2) = 12 and col = 3.
            int indRow = cell.name.IndexOf('_') + 1;
            int indCol = cell.name.LastIndexOf('_') + 1;
            int row = int.Parse(cell.name.Substring(indRow, indCol - indRow - 1));
            int col = int.Parse(cell.name.Substring(indCol));

            if (startSelectedRow <= row && row <= endSelectedRow && startSelectedCol <= col && col <= endSelectedCol)
                result = true;
        }

        return result;
    }

    /// <summary>
    /// Repaints the selection after its moving corner changed. It unpaints the rectangle from the
    /// start corner to the previous end (WM.oldEnd...), paints the rectangle to the new end, and
    /// stores the new end as the previous one. Cells whose rows have no object are skipped inside
    /// DragCellSelect.
    /// </summary>
    private void DrawSelectedCells()
    {
        int startR = WM.StartRow_xlsDrag;
        int startC = WM.StartCol_xlsDrag;
        int oldEndR = WM.oldEndRow_xlsDrag;
        int oldEndC = WM.oldEndCol_xlsDrag;
        int endR = WM.EndRow_xlsDrag;
        int endC = WM.EndCol_xlsDrag;

        int start;
        int end;
        int scr_start = GetStartRowView();
        int scr_end = GetEndRowView();
        // Row range of the old rectangle, clipped on the start-corner side to the visible window.
        // Going down it starts no earlier than the first visible row; going up it ends no later
        // than the view's end.
        if (oldEndR >= startR)
        {
            if (startR > scr_start)
                start = startR;
            else
                start = scr_start;
            end = oldEndR;
        }
        else
        {
            start = oldEndR;
            if (startR < scr_end)
                end = startR;
            else
                end = scr_end;
        }

        // Columns are not clipped; every column between the two corners is visited.
        int min_;
        int max_;
        if (oldEndC >= startC)
        {
            min_ = startC;
            max_ = oldEndC;
        }
        else
        {
            min_ = oldEndC;
            max_ = startC;
        }

        for (int j = min_; j <= max_; j++)
        {
            for (int k = start; k <= end; k++)
            {
                DragCellSelect(k, j, false);
            }
        }


        // The same clipping is applied to the new rectangle before it is painted.
        if (endR >= startR)
        {
            if (startR > scr_start)
                start = startR;
            else
                start = scr_start;
            end = endR;
        }
        else
        {
            start = endR;
            if (startR < scr_end)
                end = startR;
            else
                end = scr_end;
        }

        if (endC >= startC)
        {
            min_ = startC;
            max_ = endC;
        }
        else
        {
            min_ = endC;
            max_ = startC;
        }

        for (int j = min_; j <= max_; j++)
        {
            for (int k = start; k <= end; k++)
            {
                DragCellSelect(k, j, true);
            }
        }

        WM.oldEndCol_xlsDrag = endC;
        WM.oldEndRow_xlsDrag = endR;
    }

    /// <summary>
    /// Runs each frame in two parts. If the vertical scrollbar moved, it swaps rows in and out of
    /// the view. During a mouse drag it auto-scrolls while the pointer is outside the viewport and
    /// repaints the selection. Once the button is released, it ends the drag and makes it a
    /// finished selection.
    /// </summary>
    private void Update()
    {
        // The scrollbar value is measured in thousandths and floored, so changes smaller than
        // 0.001 are ignored.
        int v = Mathf.FloorToInt(RowsContainer.GetComponentInParent<ScrollRect>().verticalScrollbar.value * 1000);
        // Falling value: rows lying above startRowView are removed, and missing rows inside the
        // window are added after the existing ones.
        if (v < oldValue)
        {
            startRowView = GetStartRowView();
            endRowView = GetEndRowView();

            if (oldStartRowView != startRowView || oldEndRowView != endRowView)
            {
                for (int i = 0; i < RowsView.Length; i++)
                {
                    // A row's index is recovered from its position: y = -78 gives 78 / 26 = 3.
                    if (RowsView[i] != null && Mathf.FloorToInt(RowsView[i].transform.localPosition.y / 26 * (-1)) < startRowView)
                    {
                        // Before a row is destroyed its cell texts are written into the book, so
                        // edits made in the grid survive and Import reads them. The loop stops at
                        // the smaller of the column count and the cell count.
                        for (int j = 0; j < Book.Tables[ActivePage].ColumnsCount && j < Book.Tables[ActivePage].Rows[i].Cells.Count; j++)
                        {
                            Book.Tables[ActivePage].Rows[i].Cells[j].value = RowsView[i].transform.GetChild(j).GetComponentInChildren<Text>().text;
                        }

                        GameObject go = RowsView[i].gameObject;
                        RowsView[i] = null;
                        DestroyImmediate(go);
                        // The row-number label is found by its name and destroyed together with
                        // its row.
                        DestroyImmediate(GameObject.Find("xlsRNum" + i));
                    }
                }

                // Only null slots inside both the window and the array are filled, so rows already
                // shown are not created twice.
                for (int i = startRowView; i < endRowView; i++)
                {
                    if (i >= 0 && i < RowsView.Length)
                    {
                        if (RowsView[i] == null)
                        {
                            InstanseRow(ActivePage, i, true);
                        }
                    }
                }

                oldStartRowView = startRowView;
                oldEndRowView = endRowView;
            }

            oldValue = v;
        }
        else if (v > oldValue)
        {
            startRowView = GetStartRowView();
            endRowView = GetEndRowView();

            if (oldStartRowView != startRowView || oldEndRowView != endRowView)
            {
                for (int i = 0; i < RowsView.Length; i++)
                {
                    // Row 3 at y = -78 gives 3 + 1 = 4, which is compared with endRowView.
                    if (RowsView[i] != null && Mathf.FloorToInt(RowsView[i].transform.localPosition.y / 26 * (-1) + 1) > endRowView)
                    {
                        for (int j = 0; j < Book.Tables[ActivePage].ColumnsCount && j < Book.Tables[ActivePage].Rows[i].Cells.Count; j++)
                        {
                            Book.Tables[ActivePage].Rows[i].Cells[j].value = RowsView[i].transform.GetChild(j).GetComponentInChildren<Text>().text;
                        }

                        GameObject go = RowsView[i].gameObject;
                        RowsView[i] = null;
                        DestroyImmediate(go);
                        DestroyImmediate(GameObject.Find("xlsRNum" + i));
                    }
                }

                for (int i = startRowView; i < endRowView; i++)
                {
                    if (i >= 0 && i < RowsView.Length)
                    {
                        if (RowsView[i] == null)
                        {
                            InstanseRow(ActivePage, i, false);
                        }
                    }
                }

                oldStartRowView = startRowView;
                oldEndRowView = endRowView;
            }

            oldValue = v;
        } 

        // A mouse drag is in progress: WM.XLS_DragON is set and the left button is held.
        if (WM.XLS_DragON && Input.GetMouseButton(0))
        {
            // Auto-scrolls only while the pointer is outside the viewport rectangle. Each branch
            // compares the pointer with MouseRect's position and size to choose a direction. It
            // then moves one or both scrollbars by ScrollSensitivity per frame, so the speed
            // follows the frame rate.
            if (!RectTransformUtility.RectangleContainsScreenPoint(Scroll.transform.GetChild(0).GetComponent<RectTransform>(), Input.mousePosition))
            {
                RectTransform mr = MouseRect.GetComponent<RectTransform>();
                if (mr.position.y - Input.mousePosition.y > 0 && Input.mousePosition.x - mr.position.x > 0)
                {
                    if (mr.position.x + mr.rect.width - Input.mousePosition.x > 0)
                    {
                        Scroll.GetComponent<ScrollRect>().verticalScrollbar.value = Scroll.GetComponent<ScrollRect>().verticalScrollbar.value - ScrollSensitivity;
                    }
                    else
                    {
                        Scroll.GetComponent<ScrollRect>().verticalScrollbar.value = Scroll.GetComponent<ScrollRect>().verticalScrollbar.value - ScrollSensitivity;
                        Scroll.GetComponent<ScrollRect>().horizontalScrollbar.value = Scroll.GetComponent<ScrollRect>().horizontalScrollbar.value + ScrollSensitivity;
                    }
                }
                else if (mr.position.y - Input.mousePosition.y > 0 && Input.mousePosition.x - mr.position.x < 0)
                {
                    Scroll.GetComponent<ScrollRect>().verticalScrollbar.value = Scroll.GetComponent<ScrollRect>().verticalScrollbar.value - ScrollSensitivity;
                    Scroll.GetComponent<ScrollRect>().horizontalScrollbar.value = Scroll.GetComponent<ScrollRect>().horizontalScrollbar.value - ScrollSensitivity;
                }
                else if ((int)((mr.position.x - Input.mousePosition.x) * 100) < 0 && (int)((Input.mousePosition.y - mr.position.y) * 100) > 0 && (int)((mr.position.y + mr.rect.height - Input.mousePosition.y) * 100) > 0)
                {
                    Scroll.GetComponent<ScrollRect>().horizontalScrollbar.value = Scroll.GetComponent<ScrollRect>().horizontalScrollbar.value + ScrollSensitivity;
                }
                else if (mr.position.x + mr.rect.width - Input.mousePosition.x > 0 && Input.mousePosition.y - mr.position.y > 0 && mr.position.y + mr.rect.height - Input.mousePosition.y > 0)
                {
                    Scroll.GetComponent<ScrollRect>().horizontalScrollbar.value = Scroll.GetComponent<ScrollRect>().horizontalScrollbar.value - ScrollSensitivity;
                }
                else if (mr.position.x + mr.rect.width - Input.mousePosition.x < 0 && mr.position.y + mr.rect.height - Input.mousePosition.y < 0)
                {
                    Scroll.GetComponent<ScrollRect>().verticalScrollbar.value = Scroll.GetComponent<ScrollRect>().verticalScrollbar.value + ScrollSensitivity;
                    Scroll.GetComponent<ScrollRect>().horizontalScrollbar.value = Scroll.GetComponent<ScrollRect>().horizontalScrollbar.value + ScrollSensitivity;
                }
                else if (Input.mousePosition.x - mr.position.x < 0 && Input.mousePosition.y - mr.position.y - mr.rect.height > 0)
                {
                    Scroll.GetComponent<ScrollRect>().verticalScrollbar.value = Scroll.GetComponent<ScrollRect>().verticalScrollbar.value + ScrollSensitivity;
                    Scroll.GetComponent<ScrollRect>().horizontalScrollbar.value = Scroll.GetComponent<ScrollRect>().horizontalScrollbar.value - ScrollSensitivity;
                }
                else if (Input.mousePosition.x - mr.position.x > 0)
                {
                    if (mr.position.y + mr.rect.height - Input.mousePosition.y < 0)
                    {
                        if (mr.position.x + mr.rect.width - Input.mousePosition.x > 0)
                        {
                            Scroll.GetComponent<ScrollRect>().verticalScrollbar.value = Scroll.GetComponent<ScrollRect>().verticalScrollbar.value + ScrollSensitivity;
                        }
                    }
                }
            }

            // The selection is repainted on every frame of the drag, whether or not the view
            // scrolled.
            DrawSelectedCells();
        }
        else if (WM.XLS_DragON && !Input.GetMouseButton(0))
        {
            // Button released: the drag becomes a finished selection and the Import button state
            // is rechecked.
            WM.XLS_DragON = false;
            WM.XLS_Select = true;
            Check_OnReady_for_Import();
        }
    }

    /// <summary>
    /// Enables the Import button with a white caption only when AreAllColumnsSelected is true and
    /// there is either a finished mouse selection or a keyboard selection in progress. Otherwise
    /// the button is disabled and its caption greyed.
    /// </summary>
    private void Check_OnReady_for_Import()
    {
        if (WM.XLS_Select)
        {
            if (AreAllColumnsSelected())
            {
                OK_Button.interactable = true;
                OpenTitle.color = Color.white;
            }
            else
            {
                OK_Button.interactable = false;
                OpenTitle.color = Color.grey;
            }
        }
        else if (WM.XLS_KeyDragON)
        {
            if (AreAllColumnsSelected())
            {
                OK_Button.interactable = true;
                OpenTitle.color = Color.white;
            }
            else
            {
                OK_Button.interactable = false;
                OpenTitle.color = Color.grey;
            }
        }
        else
        {
            OK_Button.interactable = false;
            OpenTitle.color = Color.grey;
        }
    }

    /// <summary>
    /// Arrow codes match GetCursorCoords: 1 left, 2 right, 3 up, 4 down. With Shift held it moves
    /// the end of a keyboard selection, or starts one at the cell being edited. Without Shift it
    /// ends any keyboard selection and moves the edited cell instead.
    /// </summary>
    public void ArrowClick(int arrow)
    {
        if (WM.Shift_is_Down)
        {
            if (WM.XLS_KeyDragON)
            {
                int row;
                int col;
                // The moving corner becomes the neighbouring cell's text object, and the selection
                // end follows it.
                GetCursorCoords(Cursor, arrow, out row, out col);
                GameObject current_Cursor = GameObject.Find("xlsText_" + row + "_" + col);
                Cursor = current_Cursor;

                WM.EndRow_xlsDrag = row;
                WM.EndCol_xlsDrag = col;

                DrawSelectedCells();
                Check_OnReady_for_Import();
            }
            else if (WM.SelectedEditText != null)
            {
                // Starts a keyboard selection. The edited cell's row and column are read from its
                // name and the old selection is unpainted. Every corner, including the previous
                // end, is then set to this cell, so DrawSelectedCells paints just that one cell.
                int indRow = WM.SelectedEditText.name.IndexOf('_') + 1;
                int indCol = WM.SelectedEditText.name.LastIndexOf('_') + 1;
                int row = int.Parse(WM.SelectedEditText.name.Substring(indRow, indCol - indRow - 1));
                int col = int.Parse(WM.SelectedEditText.name.Substring(indCol));

                OffSelectedCells();

                WM.StartCol_xlsDrag = col;
                WM.StartRow_xlsDrag = row;
                WM.EndRow_xlsDrag = row;
                WM.EndCol_xlsDrag = col;
                WM.oldEndRow_xlsDrag = row;
                WM.oldEndCol_xlsDrag = col;

                Cursor = WM.SelectedEditText;

                WM.OffSelected();
                DrawSelectedCells();

                WM.XLS_KeyDragON = true;
                WM.XLS_Select = false;
            }
        }
        else
        {
            // Releasing Shift turns the keyboard selection into a finished selection.
            if (WM.XLS_KeyDragON)
            {
                WM.XLS_KeyDragON = false;
                WM.XLS_Select = true;
                Check_OnReady_for_Import();
            }

            // With no cell being edited the step starts from the selection cursor; otherwise it
            // starts from the edited cell. WM.OnSelected receives the target text object's name.
            if (WM.SelectedEditText == null && WM.XLS_Select && Cursor != null)
            {
                int row;
                int col;
                GetCursorCoords(Cursor, arrow, out row, out col);
                WM.OnSelected("xlsText_" + row + "_" + col);
            }
            else if (WM.SelectedEditText != null)
            {
                int row;
                int col;
                GetCursorCoords(WM.SelectedEditText, arrow, out row, out col);
                WM.OnSelected("xlsText_" + row + "_" + col);
            }
        }
    }

    /// <summary>
    /// Reads the row and column from the cursor's name and steps one cell in the arrow's direction
    /// without leaving the table. It shifts RowsContainer so the new cell stays in view. At an
    /// edge, row and col come back unchanged.
    /// </summary>
    private void GetCursorCoords(GameObject cursor, int arrow, out int row, out int col)
    {
        int indRow = cursor.name.IndexOf('_') + 1;
        int indCol = cursor.name.LastIndexOf('_') + 1;
        row = int.Parse(cursor.name.Substring(indRow, indCol - indRow - 1));
        col = int.Parse(cursor.name.Substring(indCol));

        switch (arrow)
        {
            case 1: //vleft
                {
                    // Left stays at column 0. When the new cell's position falls outside the
                    // scroll area, the content moves right by the cell width plus 10 pixels.
                    if (col > 0)
                        col = col - 1;

                    GameObject newCursor = GameObject.Find("xlsText_" + row + "_" + col);
                    if (!RectTransformUtility.RectangleContainsScreenPoint(Scroll.GetComponent<RectTransform>(), newCursor.transform.position))
                    {
                        Vector3 r = RowsContainer.GetComponent<RectTransform>().localPosition;
                        r.x = r.x + newCursor.GetComponent<RectTransform>().rect.width + 10;
                        RowsContainer.GetComponent<RectTransform>().localPosition = r;
                    }
                    break;
                }
            case 2: //vright
                {
                    // Right breaks before any scrolling when already at the last column. Otherwise
                    // it tests the new cell's right edge (position + width) and moves the content
                    // left by the cell width plus 10.
                    if (col < Book.Tables[ActivePage].ColumnsCount - 1)
                        col = col + 1;
                    else
                        break;

                    GameObject newCursor = GameObject.Find("xlsText_" + row + "_" + col);
                    Vector2 v = new Vector2(newCursor.transform.position.x + newCursor.GetComponent<RectTransform>().rect.width, newCursor.transform.position.y);
                    if (!RectTransformUtility.RectangleContainsScreenPoint(Scroll.GetComponent<RectTransform>(), v))
                    {
                        Vector3 r = RowsContainer.GetComponent<RectTransform>().localPosition;
                        r.x = r.x - newCursor.GetComponent<RectTransform>().rect.width - 10;
                        RowsContainer.GetComponent<RectTransform>().localPosition = r;
                    }
                    break;
                }
            case 4: //vdown
                {
                    // Down moves the content up by one row (26) once the new row is within two
                    // rows of endRowView, which lets Update bring in the next row. Example: with
                    // endRowView 31, stepping to row 29 scrolls.
                    if (row < Book.Tables[ActivePage].RowsCount - 1)
                        row = row + 1;

                    if (row >= endRowView - 2)
                    {
                        Vector3 r = RowsContainer.GetComponent<RectTransform>().localPosition;
                        r.y = r.y + 26;
                        RowsContainer.GetComponent<RectTransform>().localPosition = r;
                    }
                    break;
                }
            case 3: //vup
                {
                    // Up moves the content down one row once the new row is at or below
                    // startRowView + 1. With startRowView 10, stepping to row 11 scrolls.
                    if (row > 0)
                        row = row - 1;

                    if (row <= startRowView + 1)
                    {
                        Vector3 r = RowsContainer.GetComponent<RectTransform>().localPosition;
                        r.y = r.y - 26;
                        RowsContainer.GetComponent<RectTransform>().localPosition = r;
                    }
                    break;
                }
        }
    } 

    /// <summary>
    /// Unpaints the current selection with its rows clipped to the visible window on both sides. It
    /// then clears WM.XLS_Select and updates the Import button to match.
    /// </summary>
    public void OffSelectedCells()
    {
        int start;
        int end;
        int scr_start = GetStartRowView();
        int scr_end = GetEndRowView();
        int startR = WM.StartRow_xlsDrag;
        int endR = WM.EndRow_xlsDrag;
        int startC = WM.StartCol_xlsDrag;
        int endC = WM.EndCol_xlsDrag;
        // Example: selection rows 5–50 with rows 10–31 visible clears rows 10–31. Rows outside the
        // window have no objects to repaint.
        if (endR >= startR)
        {
            if (startR > scr_start)
                start = startR;
            else
                start = scr_start;

            if (endR > scr_end)
                end = scr_end;
            else
                end = endR;
        }
        else
        {
            if (startR > scr_end)
                end = scr_end;
            else
                end = startR;

            if (endR > scr_start)
                start = endR;
            else
                start = scr_start;
        }

        int min_;
        int max_;

        if (endC >= startC)
        {
            min_ = startC; max_ = endC;
        }
        else
        {
            min_ = endC; max_ = startC;
        }

        for (int j = min_; j <= max_; j++)
        {
            for (int k = start; k <= end; k++)
            {
                DragCellSelect(k, j, false);
            }
        }

        WM.XLS_Select = false;
        Check_OnReady_for_Import();
    }

    /// <summary>
    /// Paints one cell, found by its xlsCell name, as selected or unselected, including its child
    /// images and the two colours given to its BlinkScript. Selected means a WM.hColor background
    /// with white text; unselected means white with black text. Nothing happens when the row has no
    /// object, since the lookup returns null.
    /// </summary>
    private void DragCellSelect(int row, int col, bool ON)
    {
        if (ON)
        {
            GameObject current_Cell = GameObject.Find("xlsCell_" + row + "_" + col);
            if (current_Cell != null)
            {
                current_Cell.GetComponent<Image>().color = WM.hColor;
                current_Cell.transform.GetChild(0).GetComponent<Image>().color = WM.hColor;
                current_Cell.GetComponentInChildren<Text>().gameObject.GetComponentInChildren<Image>().color = WM.hColor;
                current_Cell.GetComponentInChildren<Text>().gameObject.GetComponentInChildren<BlinkScript>().bl = Color.white;
                current_Cell.GetComponentInChildren<Text>().gameObject.GetComponentInChildren<BlinkScript>().wh = WM.hColor;
                current_Cell.GetComponentInChildren<Text>().color = Color.white;
            }
        }
        else
        {
            GameObject current_Cell = GameObject.Find("xlsCell_" + row + "_" + col);
            if (current_Cell != null)
            {
                current_Cell.GetComponent<Image>().color = Color.white;
                current_Cell.transform.GetChild(0).GetComponent<Image>().color = Color.white;
                current_Cell.GetComponentInChildren<Text>().gameObject.GetComponentInChildren<Image>().color = Color.white;
                current_Cell.GetComponentInChildren<Text>().gameObject.GetComponentInChildren<BlinkScript>().bl = Color.black;
                current_Cell.GetComponentInChildren<Text>().gameObject.GetComponentInChildren<BlinkScript>().wh = Color.white;
                current_Cell.GetComponentInChildren<Text>().color = Color.black;
            }
        }
    }

    /// <summary>
    /// Switches between parts and snips mode. It updates the title colours and the mode flag, then
    /// redraws the table so the header gets the new option list. It then carries the old mode's
    /// length, width and amount columns into the new mode, in both the dropdowns and the address
    /// fields.
    /// </summary>
    public void PartsSnipsToggleChange()
    {
        if (PartsToggle.isOn)
        {
            PartsTitle.color = Color.white;
            SnipsTitle.color = Color.black;
            LOAD_PARTS_CHECK = true;
            // DrawTable presets the dropdowns from the new mode's address fields before the
            // carry-over below sets values 1–3.
            DrawTable(page);

            if (SNIPS_LENGTH_COLUMN_ADRES != -1)
            {
                HeaderContainer.transform.GetChild(SNIPS_LENGTH_COLUMN_ADRES).GetComponent<Dropdown>().value = 1;
                PARTS_LENGTH_COLUMN_ADRES = SNIPS_LENGTH_COLUMN_ADRES;
            }

            if (SNIPS_WIDTH_COLUMN_ADRES != -1)
            {
                HeaderContainer.transform.GetChild(SNIPS_WIDTH_COLUMN_ADRES).GetComponent<Dropdown>().value = 2;
                PARTS_WIDTH_COLUMN_ADRES = SNIPS_WIDTH_COLUMN_ADRES;
            }

            if (SNIPS_COUNT_COLUMN_ADRES != -1)
            {
                HeaderContainer.transform.GetChild(SNIPS_COUNT_COLUMN_ADRES).GetComponent<Dropdown>().value = 3;
                PARTS_COUNT_COLUMN_ADRES = SNIPS_COUNT_COLUMN_ADRES;
            }
        }
        else
        {
            PartsTitle.color = Color.black;
            SnipsTitle.color = Color.white;
            LOAD_PARTS_CHECK = false;
            DrawTable(page);

            if (PARTS_LENGTH_COLUMN_ADRES != -1)
            {
                HeaderContainer.transform.GetChild(PARTS_LENGTH_COLUMN_ADRES).GetComponent<Dropdown>().value = 1;
                SNIPS_LENGTH_COLUMN_ADRES = PARTS_LENGTH_COLUMN_ADRES;
            }

            if (PARTS_WIDTH_COLUMN_ADRES != -1)
            {
                HeaderContainer.transform.GetChild(PARTS_WIDTH_COLUMN_ADRES).GetComponent<Dropdown>().value = 2;
                SNIPS_WIDTH_COLUMN_ADRES = PARTS_WIDTH_COLUMN_ADRES;
            }

            if (PARTS_COUNT_COLUMN_ADRES != -1)
            {
                HeaderContainer.transform.GetChild(PARTS_COUNT_COLUMN_ADRES).GetComponent<Dropdown>().value = 3;
                SNIPS_COUNT_COLUMN_ADRES = PARTS_COUNT_COLUMN_ADRES;
            }
        }

        // The Import button is only rechecked when a finished mouse selection exists.
        if (startOn && WM.XLS_Select)
        {
            Check_OnReady_for_Import();
        }
    }

    /// <summary>
    /// Adds the selected rows of the active table to GP.order as new Part or Snip entries, reading
    /// the mapped columns. Rows with an empty or unusable length or width are skipped. Only the
    /// selection's rows limit what is read; its columns do not. The selection corners are then
    /// reset to -1 and the next window opens.
    /// </summary>
    public void Import()
    {
        // Unit code from the toggles: millimetres 1, centimetres 4, decimal inches 2, fractional
        // inches 3, the same codes Start maps back to toggles.
        int k_Units = 1;
        if (MMToggle.isOn)
        {
            k_Units = 1;
        }
        else if (SMToggle.isOn)
        {
            k_Units = 4;
        }
        else if (DIToggle.isOn)
        {
            k_Units = 2;
        }
        else if (IIToggle.isOn)
        {
            k_Units = 3;
        }

        // When the chosen units differ from the order's, Sk_Utils.ChangeUnits receives the order
        // and GP.Sheets before any row is read.
        if (GP.order.parameters.Units != k_Units)
        {
            Sk_Utils.ChangeUnits(GP.order, GP.Sheets, k_Units, out GP.Sheets);
        }

        int startRow = WM.StartRow_xlsDrag;
        int endRow = WM.EndRow_xlsDrag;
        int startCol = WM.StartCol_xlsDrag;
        int endCol = WM.EndCol_xlsDrag;

        // The corners are ordered so the loops always run from the top row down, whichever way the
        // selection was drawn.
        if (startRow > endRow)
        {
            startRow = WM.EndRow_xlsDrag;
            endRow = WM.StartRow_xlsDrag;
        }
        if (startCol > endCol)
        {
            startCol = WM.EndCol_xlsDrag;
            endCol = WM.StartCol_xlsDrag;
        }

        List<XLS_Row> Rows = Book.Tables[ActivePage].Rows;

        if (LOAD_PARTS_CHECK)
        {

            // New parts are numbered after the existing ones: with 5 parts already present, the
            // first imported row gets Npart 6.
            int ind = GP.order.Parts.Count;

            int p_Length_Column = PARTS_LENGTH_COLUMN_ADRES;
            int p_Width_Column = PARTS_WIDTH_COLUMN_ADRES;
            int p_Count_Column = PARTS_COUNT_COLUMN_ADRES;
            int p_Name_Column = PARTS_NAME_COLUMN_ADRES;
            int p_Rotate_Column = PARTS_ROTATE_COLUMN_ADRES;

            int c_int = 0;
            int r_int = 0;
            int am_int = 0;

            bool LOAD_PART = false;

            for (int i = startRow; i <= endRow; i++)
            {
                LOAD_PART = true;
                // Length and width are required; an empty or null cell skips the row.
                if (Rows[i].Cells[p_Length_Column].value == "" || Rows[i].Cells[p_Length_Column].value == null)
                    LOAD_PART = false;

                if (Rows[i].Cells[p_Width_Column].value == "" || Rows[i].Cells[p_Width_Column].value == null)
                    LOAD_PART = false;

                if (LOAD_PART)
                {
                    string Length = Sk_Utils.Correct_String(Rows[i].Cells[p_Length_Column].value, k_Units);
                    string Width = Sk_Utils.Correct_String(Rows[i].Cells[p_Width_Column].value, k_Units);

                    switch (k_Units)
                    {
                        // Millimetres: both strings must parse as floats in the invariant culture
                        // and are rounded half away from zero, so '12.5' becomes 13 and '-2.5'
                        // becomes -3.
                        case 1:
                            {
                                float l;
                                float w;
                                if (!float.TryParse(Length, NumberStyles.Any, CultureInfo.InvariantCulture, out l) || !float.TryParse(Width, NumberStyles.Any, CultureInfo.InvariantCulture, out w))
                                {
                                    LOAD_PART = false;
                                    break;
                                }
                                r_int = (int)Math.Round(l, 0, MidpointRounding.AwayFromZero);
                                c_int = (int)Math.Round(w, 0, MidpointRounding.AwayFromZero);
                                break;
                            }
                        // Other units: Sk_Utils.CheckString must return 0 or 3 for both strings,
                        // and Sk_Utils.ConvertSize to code 1 must yield integer text; otherwise
                        // the row is skipped. Here the converted numbers serve only as this check.
                        case 4:
                            {
                                int l = Sk_Utils.CheckString(Length, k_Units, 10000);
                                int w = Sk_Utils.CheckString(Width, k_Units, 10000);
                                if ((l == 0 || l == 3) && (w == 0 || w == 3))
                                {
                                    if (int.TryParse(Sk_Utils.ConvertSize(Length, k_Units, 1), out r_int) && int.TryParse(Sk_Utils.ConvertSize(Width, k_Units, 1), out c_int))
                                        break;
                                    else
                                        LOAD_PART = false;
                                }
                                else
                                {
                                    LOAD_PART = false;
                                }
                                break;
                            }
                        case 2:
                            {
                                int l = Sk_Utils.CheckString(Length, k_Units, 10000);
                                int w = Sk_Utils.CheckString(Width, k_Units, 10000);
                                if ((l == 0 || l == 3) && (w == 0 || w == 3))
                                {
                                    if (int.TryParse(Sk_Utils.ConvertSize(Length, k_Units, 1), out r_int) && int.TryParse(Sk_Utils.ConvertSize(Width, k_Units, 1), out c_int))
                                        break;
                                    else
                                        LOAD_PART = false;
                                }
                                else
                                {
                                    LOAD_PART = false;
                                }
                                break;
                            }
                        case 3:
                            {
                                int l = Sk_Utils.CheckString(Length, k_Units, 10000);
                                int w = Sk_Utils.CheckString(Width, k_Units, 10000);
                                if ((l == 0 || l == 3) && (w == 0 || w == 3))
                                {
                                    if (int.TryParse(Sk_Utils.ConvertSize(Length, k_Units, 1), out r_int) && int.TryParse(Sk_Utils.ConvertSize(Width, k_Units, 1), out c_int))
                                        break;
                                    else
                                        LOAD_PART = false;
                                }
                                else
                                {
                                    LOAD_PART = false;
                                }
                                break;
                            }
                    }
                }

                if (LOAD_PART)
                {
                    ind++;
                    Part p = new Part();
                    p.Npart = ind;
                    // In millimetres the rounded integers are stored; in other units the raw cell
                    // text is kept.
                    if (k_Units == 1)
                    {
                        p._length = r_int.ToString();
                        p._width = c_int.ToString();
                    }
                    else
                    {
                        p._length = (Rows[i].Cells[p_Length_Column].value);
                        p._width = (Rows[i].Cells[p_Width_Column].value);
                    }
                    p.Length_U = Sk_Utils.GetSize_in_U(p._length, k_Units);
                    p.Width_U = Sk_Utils.GetSize_in_U(p._width, k_Units);
                    p.Sq_U = p.Length_U * p.Width_U;

                    // Amount falls back to 0 when the column is unmapped or the text is not an
                    // integer, and such a part gets no Coord entries below.
                    if (p_Count_Column >= 0 && (int.TryParse(Rows[i].Cells[p_Count_Column].value, out am_int)))
                        p.Amount = am_int;
                    else
                        p.Amount = 0;

                    if (p_Name_Column >= 0 && (Rows[i].Cells[p_Name_Column].value != null))
                        p.Name = Rows[i].Cells[p_Name_Column].value;
                    else
                        p.Name = "";

                    // Any text in the rotate column other than null, empty or a single space sets
                    // Turn.
                    if (p_Rotate_Column >= 0 && (Rows[i].Cells[p_Rotate_Column].value != null) && (Rows[i].Cells[p_Rotate_Column].value != "") && (Rows[i].Cells[p_Rotate_Column].value != " "))
                        p.Turn = true;
                    else
                        p.Turn = false;

                    p.PP = false;
                    p.Coords = new List<Coord>();

                    // One placeholder Coord per piece: an amount of 3 adds three entries.
                    for (int j = 1; j <= p.Amount; j++)
                    {
                        p.Coords.Add(new Coord(0, 0, -1, -1, false, false, false));
                    }


                    // e1–e8 read the up to two columns of each edging role through GetEdgingValue;
                    // an unmapped column contributes 0.
                    int e1 = 0;
                    int e2 = 0;
                    int e3 = 0;
                    int e4 = 0;
                    int e5 = 0;
                    int e6 = 0;
                    int e7 = 0;
                    int e8 = 0;

                    if (PARTS_EDGING_L1_T1 >= 0)
                        e1 = GetEdgingValue(Rows[i].Cells[PARTS_EDGING_L1_T1].value);
                    if (PARTS_EDGING_L2_T1 >= 0)
                        e2 = GetEdgingValue(Rows[i].Cells[PARTS_EDGING_L2_T1].value);
                    if (PARTS_EDGING_L1_T2 >= 0)
                        e3 = GetEdgingValue(Rows[i].Cells[PARTS_EDGING_L1_T2].value);
                    if (PARTS_EDGING_L2_T2 >= 0)
                        e4 = GetEdgingValue(Rows[i].Cells[PARTS_EDGING_L2_T2].value);
                    if (PARTS_EDGING_W1_T1 >= 0)
                        e5 = GetEdgingValue(Rows[i].Cells[PARTS_EDGING_W1_T1].value);
                    if (PARTS_EDGING_W2_T1 >= 0)
                        e6 = GetEdgingValue(Rows[i].Cells[PARTS_EDGING_W2_T1].value);
                    if (PARTS_EDGING_W1_T2 >= 0)
                        e7 = GetEdgingValue(Rows[i].Cells[PARTS_EDGING_W1_T2].value);
                    if (PARTS_EDGING_W2_T2 >= 0)
                        e8 = GetEdgingValue(Rows[i].Cells[PARTS_EDGING_W2_T2].value);

                    // The values for one role are added and capped at 2: cells of 1 and 2 give 3,
                    // stored as 2.
                    e1 = e1 + e2;
                    if (e1 > 2)
                        e1 = 2;

                    e3 = e3 + e4;
                    if (e3 > 2)
                        e3 = 2;

                    e5 = e5 + e6;
                    if (e5 > 2)
                        e5 = 2;

                    e7 = e7 + e8;
                    if (e7 > 2)
                        e7 = 2;

                    // The T1 and T2 totals combine into one code: (0,0) gives 0, (1,0) gives 1,
                    // (0,1) gives 3, (0,2) gives 4, (1,1) gives 5, and a T1 total of 2 gives 2
                    // whatever T2 is.
                    int e_l = 0;
                    if (e1 == 0 && e3 == 0)
                    {
                        e_l = 0;
                    }
                    else if (e1 == 0 && e3 == 1)
                    {
                        e_l = 3;
                    }
                    else if (e1 == 0 && e3 == 2)
                    {
                        e_l = 4;
                    }
                    else if (e1 == 1 && e3 == 0)
                    {
                        e_l = 1;
                    }
                    else if (e1 == 1 && e3 == 1)
                    {
                        e_l = 5;
                    }
                    else if (e1 == 2)
                    {
                        e_l = 2;
                    }

                    // The width edging uses the same table: e5 takes the T1 role and e7 the T2
                    // role.
                    int e_w = 0;
                    if (e5 == 0 && e7 == 0)
                    {
                        e_w = 0;
                    }
                    else if (e5 == 0 && e7 == 1)
                    {
                        e_w = 3;
                    }
                    else if (e5 == 0 && e7 == 2)
                    {
                        e_w = 4;
                    }
                    else if (e5 == 1 && e7 == 0)
                    {
                        e_w = 1;
                    }
                    else if (e5 == 1 && e7 == 1)
                    {
                        e_w = 5;
                    }
                    else if (e5 == 2)
                    {
                        e_w = 2;
                    }

                    p.ELength = e_l;
                    p.EWidth = e_w;
                    p.color = Sk_Utils.GetPartNEWColor();
                    GP.order.Parts.Add(p);
                }
            }

        }
        else
        {
            int s_Length_Column = SNIPS_LENGTH_COLUMN_ADRES;
            int s_Width_Column = SNIPS_WIDTH_COLUMN_ADRES;
            int s_Count_Column = SNIPS_COUNT_COLUMN_ADRES;

            int c_int = 0;
            int r_int = 0;
            int am_int = 0;

            bool LOAD_SNIP = false;

            for (int i = startRow; i <= endRow; i++)
            {
                LOAD_SNIP = true;
                if (Rows[i].Cells[s_Length_Column].value == "" || Rows[i].Cells[s_Length_Column].value == null)
                    LOAD_SNIP = false;

                if (Rows[i].Cells[s_Width_Column].value == "" || Rows[i].Cells[s_Width_Column].value == null)
                    LOAD_SNIP = false;

                if (LOAD_SNIP)
                {
                    switch (k_Units)
                    {
                        // Millimetres for snips: the raw texts must parse as plain integers, so
                        // '12.5' skips the row here, where a part would round it.
                        case 1:
                            {
                                if (!int.TryParse(Rows[i].Cells[s_Length_Column].value, out r_int) || !int.TryParse(Rows[i].Cells[s_Width_Column].value, out c_int))
                                {
                                    LOAD_SNIP = false;
                                    break;
                                }
                                break;
                            }
                        // Other units: the same CheckString and ConvertSize tests as for parts,
                        // applied to the raw cell text.
                        case 4:
                            {
                                string Length = Rows[i].Cells[s_Length_Column].value;
                                string Width = Rows[i].Cells[s_Width_Column].value;
                                int l = Sk_Utils.CheckString(Length, k_Units, 10000);
                                int w = Sk_Utils.CheckString(Width, k_Units, 10000);
                                if ((l == 0 || l == 3) && (w == 0 || w == 3))
                                {
                                    if (int.TryParse(Sk_Utils.ConvertSize(Length, k_Units, 1), out r_int) && int.TryParse(Sk_Utils.ConvertSize(Width, k_Units, 1), out c_int))
                                        break;
                                    else
                                        LOAD_SNIP = false;
                                }
                                else
                                {
                                    LOAD_SNIP = false;
                                }
                                break;
                            }
                        case 2:
                            {
                                string Length = Rows[i].Cells[s_Length_Column].value;
                                string Width = Rows[i].Cells[s_Width_Column].value;
                                int l = Sk_Utils.CheckString(Length, k_Units, 10000);
                                int w = Sk_Utils.CheckString(Width, k_Units, 10000);
                                if ((l == 0 || l == 3) && (w == 0 || w == 3))
                                {
                                    if (int.TryParse(Sk_Utils.ConvertSize(Length, k_Units, 1), out r_int) && int.TryParse(Sk_Utils.ConvertSize(Width, k_Units, 1), out c_int))
                                        break;
                                    else
                                        LOAD_SNIP = false;
                                }
                                else
                                {
                                    LOAD_SNIP = false;
                                }
                                break;
                            }
                        case 3:
                            {
                                string Length = Rows[i].Cells[s_Length_Column].value;
                                string Width = Rows[i].Cells[s_Width_Column].value;
                                int l = Sk_Utils.CheckString(Length, k_Units, 10000);
                                int w = Sk_Utils.CheckString(Width, k_Units, 10000);
                                if ((l == 0 || l == 3) && (w == 0 || w == 3))
                                {
                                    if (int.TryParse(Sk_Utils.ConvertSize(Length, k_Units, 1), out r_int) && int.TryParse(Sk_Utils.ConvertSize(Width, k_Units, 1), out c_int))
                                        break;
                                    else
                                        LOAD_SNIP = false;
                                }
                                else
                                {
                                    LOAD_SNIP = false;
                                }
                                break;
                            }
                    }
                }

                if (LOAD_SNIP)
                {
                    // Snips keep the raw cell text for length and width in every unit.
                    Snip t = new Snip();
                    t._length = (Rows[i].Cells[s_Length_Column].value);
                    t._width = (Rows[i].Cells[s_Width_Column].value);
                    t.Length_U = Sk_Utils.GetSize_in_U(t._length, k_Units);
                    t.Width_U = Sk_Utils.GetSize_in_U(t._width, k_Units);
                    t.Sq_U = t.Length_U * t.Width_U;

                    if (s_Count_Column >= 0 && (int.TryParse(Rows[i].Cells[s_Count_Column].value, out am_int)))
                        t.Amount = am_int;
                    else
                        t.Amount = 0;

                    t.nCutted = 0;
                    t.offcut = false;
                    GP.order.Snips.Add(t);
                }
            }
        }

        // Sk_Utils.GetResultsOrder is called once, after all rows have been added.
        Sk_Utils.GetResultsOrder(GP.order);

        // The selection corners are reset to -1 before leaving. Window 3 follows a parts import
        // and window 4 a snips import.
        WM.StartRow_xlsDrag = -1;
        WM.StartCol_xlsDrag = -1;
        WM.EndRow_xlsDrag = -1;
        WM.EndCol_xlsDrag = -1;
        WM.oldEndRow_xlsDrag = -1;
        WM.oldEndCol_xlsDrag = -1;

        if (LOAD_PARTS_CHECK)
        {
            WM.ShowWindow(3);
        }
        else
        {
            WM.ShowWindow(4);
        }
    }

    /// <summary>
    /// Clears the selection corners to -1 and calls WM.ChangeWindow(1) without adding anything to
    /// the order.
    /// </summary>
    public void CancelClick()
    {
        WM.StartRow_xlsDrag = -1;
        WM.StartCol_xlsDrag = -1;
        WM.EndRow_xlsDrag = -1;
        WM.EndCol_xlsDrag = -1;
        WM.oldEndRow_xlsDrag = -1;
        WM.oldEndCol_xlsDrag = -1;
        WM.ChangeWindow(1);
    }

    /// <summary>
    /// Maps an edging cell to 0, 1 or 2. Null, empty or '0' give 0; '1' gives 1; '2' gives 2; any
    /// other text, such as 'x' or '3', gives 1.
    /// </summary>
    private int GetEdgingValue(string CellValue)
    {
        int value = 0;

        if (CellValue == null || CellValue == "" || CellValue.Equals("0"))
        {
            value = 0;
        }
        else if (CellValue.Equals("1"))
        {
            value = 1;
        }
        else if (CellValue.Equals("2"))
        {
            value = 2;
        }
        else
        {
            value = 1;
        }

        return value;
    }

    /// <summary>
    /// Empty handlers for the pointer, drag and move interfaces the class declares; events reaching
    /// this object are accepted and nothing is done with them.
    /// </summary>
    public void OnPointerClick(PointerEventData data)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData data)
    {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
    }

    void IMoveHandler.OnMove(AxisEventData data)
    {
    }

    /// <summary>
    /// Clearing startOn makes the guarded handlers return at once if they fire during teardown.
    /// </summary>
    private void OnDestroy()
    {
        startOn = false;
    }
}
