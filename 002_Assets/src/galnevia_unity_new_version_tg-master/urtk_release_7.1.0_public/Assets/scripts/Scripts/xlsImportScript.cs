/*
 * Drives the spreadsheet import window. It shows the sheets of a book already held in
 * GlobalParameters as a scrollable grid, lets the user give each column a meaning through header
 * dropdowns, and lets the user pick a cell rectangle with the mouse or keyboard. It then turns the
 * chosen rows into Part or Snip records added to the current order. Only rows near the viewport
 * exist as GameObjects: Update creates and destroys them as the vertical scrollbar moves, and
 * hides cells outside the horizontal view. Column choices live in index fields rebuilt from the
 * headers by ChangeColumnValue, selection corners and drag flags are shared through
 * WindowsManager, and cells are found by their "xlsCell_row_col" and "xlsText_row_col" names.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;



/// <summary>
/// Implements several EventSystems pointer, drag and move interfaces, but their bodies are empty;
/// input arrives through public methods such as ArrowClick, ChangeColumnValue and Import, and
/// through mouse polling in Update.
/// </summary>
public class XlsImportScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, IMoveHandler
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


	/// <summary>
	/// Parent Canvas, looked up once with GetComponentInParent on first read and then cached in
	/// _canva.
	/// </summary>
	Canvas _canva;
	Canvas canva { get {
			if (_canva == null) {
				_canva = gameObject.GetComponentInParent<Canvas> ();
			}
			return _canva;
		} }

    public int ColumnCount;
    public int RowCount;

    [SerializeField] GameObject Scroll;
    [SerializeField] GameObject MouseRect;
    [SerializeField] GameObject KeyRect;
    [SerializeField] GameObject RowsContainer;
    [SerializeField] GameObject HeaderContainer;
    [SerializeField] GameObject TablesContainer;
    [SerializeField] GameObject RNumContainer;

    [SerializeField] GameObject TableHeadPrefab;
    [SerializeField] GameObject RowPrefab;
    [SerializeField] GameObject CellPrefab;
    [SerializeField] GameObject TableTogglePrefab;
    [SerializeField] GameObject RNumPrefab;
    GameObject HeaderColumn;
    GameObject Row;
    GameObject Cell;
    GameObject RNum;

    [SerializeField] Toggle PartsToggle;
    [SerializeField] Toggle SnipsToggle;

    [SerializeField] Toggle MMToggle;
    [SerializeField] Toggle SMToggle;
    [SerializeField] Toggle DIToggle;
    [SerializeField] Toggle IIToggle;

    [SerializeField] Toggle SaveColumnsToggle;

    XLS_Book Book;

    [SerializeField] Button OK_Button;

    [SerializeField] InputField E1_Name;
    [SerializeField] InputField E1_Thick;
    [SerializeField] InputField E2_Name;
    [SerializeField] InputField E2_Thick;


    [SerializeField] GameObject Template_Edging_Panel;
    [SerializeField] Toggle Blanc_Tg;
    [SerializeField] Toggle RedKit_Tg;
    [SerializeField] Toggle Basis_Tg;

    [SerializeField] Text Edg_T1;
    [SerializeField] Text Edg_Thick_T1;
    [SerializeField] Text Edg_T2;
    [SerializeField] Text Edg_Thick_T2;
    [SerializeField] Text Thick_t;

    public Text SaveSelectedColumns_Text;
    public Text SelectAll_Text;


    public Text Qty_Text;
    public InputField Qty_IF;


    GlobalParameters GP;
    WindowsManager WM;
    GameObject[] RowsView;

    /// <summary>
    /// Column indexes chosen for each parts field, rebuilt by ChangeColumnValue from the header
    /// dropdowns; -1 means no column holds that field. Import needs length, width and count, and
    /// CreateTableHeader reads these fields to preset the dropdowns.
    /// </summary>
    public int PARTS_LENGTH_COLUMN_ADRES = -1;
    public int PARTS_WIDTH_COLUMN_ADRES = -1;
    public int PARTS_COUNT_COLUMN_ADRES = -1;
    public int PARTS_NAME_COLUMN_ADRES = -1;
    public int PARTS_ROTATE_COLUMN_ADRES = -1;

    /// <summary>
    /// Edging columns by side and tip. Up to two columns may carry the same edging choice, so the 1
    /// slot gets the leftmost such column and the 2 slot the next one to its right.
    /// </summary>
    int PARTS_EDGING_L1_T1 = -1;
    int PARTS_EDGING_L2_T1 = -1;
    int PARTS_EDGING_W1_T1 = -1;
    int PARTS_EDGING_W2_T1 = -1;

    int PARTS_EDGING_L1_T2 = -1;
    int PARTS_EDGING_L2_T2 = -1;
    int PARTS_EDGING_W1_T2 = -1;
    int PARTS_EDGING_W2_T2 = -1;

    /// <summary>
    /// Groove columns for length and width, filled in the same first/second order as the edging
    /// slots and summed per row by GetGrooves.
    /// </summary>
    int PARTS_GROOVES_L1 = -1;
      int PARTS_GROOVES_L2 = -1;
      int PARTS_GROOVES_W1 = -1;
      int PARTS_GROOVES_W2 = -1;

    /// <summary>
    /// Column indexes used in snips mode, where ChangeColumnValue assigns only length, width and
    /// count.
    /// </summary>
    public int SNIPS_LENGTH_COLUMN_ADRES = -1;
    public int SNIPS_WIDTH_COLUMN_ADRES = -1;
    public int SNIPS_COUNT_COLUMN_ADRES = -1;
    public int SNIPS_NAME_COLUMN_ADRES = -1;

    /// <summary>
    /// True for parts mode, false for snips mode; it decides which dropdown list, which address
    /// fields and which import branch are used.
    /// </summary>
    public bool LOAD_PARTS_CHECK = true;

    /// <summary>
    /// Dropdown option indexes in parts mode, matching the order in which GetOptionData adds
    /// options. Snips mode uses only 0 to 3, with the same meaning for not selected, length, width
    /// and quantity.
    /// </summary>
    int P_DD_Not_Selected = 0;
    int P_DD_Length = 1;
    int P_DD_Width = 2;
    int P_DD_Qty = 3;
    int P_DD_Name = 4;
    int P_DD_Turn = 5;
    int P_DD_L_T1 = 6;
    int P_DD_W_T1 = 7;
    int P_DD_L_T2 = 8;
    int P_DD_W_T2 = 9;
    int P_DD_PAZ_L = 10;
    int P_DD_PAZ_W = 11;

    [SerializeField] Sprite Edging_T1_Sprite, Edging_T2_Sprite;

    /// <summary>
    /// Step added to or taken from a scrollbar value on each Update frame while a mouse drag is
    /// held outside the viewport. Scrollbar values run from 0 to 1, so 0.015 crosses the whole
    /// range in about 67 frames.
    /// </summary>
    public float ScrollSensitivity = 0.015f;

    /// <summary>
    /// Column layouts the template buttons can preset; these numeric values are what Import stores
    /// in PlayerPrefs under XLS_TEMPLATE and what Start reads back.
    /// </summary>
    public enum XLS_Template
    {
        Blanc = 1,
        RedKit = 2,
        Basis = 3
    }

    XLS_Template ActiveTemplate = XLS_Template.Blanc;

    /// <summary>
    /// Index into Book.Tables of the sheet currently drawn; set by DrawTable and read by scrolling,
    /// navigation and Import.
    /// </summary>
    public int ActivePage;

    /// <summary>
    /// First and end-exclusive row indexes currently kept instantiated, recomputed from the
    /// container position. endRowView is also the bound that keyboard navigation checks before
    /// scrolling down.
    /// </summary>
    public int startRowView;
    public int endRowView;

    /// <summary>
    /// Row range and scaled scrollbar reading from the previous rebuild, so Update rebuilds rows
    /// only when the visible range or the scrollbar has actually moved.
    /// </summary>
    int oldEndRowView;
    int oldStartRowView;
    int oldValue;

    /// <summary>
    /// Localized words cached by GetOptionData. ChangeColumnValue takes the first character of
    /// s_length and s_width for its short captions, so GetOptionData must have run first.
    /// </summary>
    string s_edging;
    string s_grooves;


    string s_length;
    string s_width;

    string s_t1;
    string s_t2;

    /// <summary>
    /// Base color of the header prefab, captured in Start and restored on a header whose dropdown
    /// goes back to not selected.
    /// </summary>
    Color gray;
    /// <summary>
    /// Text object of the cell the keyboard cursor is on; its name supplies the row and column that
    /// arrow keys move from.
    /// </summary>
    public GameObject Cursor;

    /// <summary>
    /// Set in Start and cleared in OnDestroy. The drawing and column handlers do nothing while it
    /// is false, so UI callbacks that fire before Start or during teardown are ignored.
    /// </summary>
    bool startOn;
    /// <summary>
    /// Header GameObjects of the current sheet in column order, so index i is column i; used by the
    /// templates and by the saved-column loader.
    /// </summary>
    List<GameObject> Table_Headers;

    /// <summary>
    /// Sum of the sheet's ColumnsWidth values, computed in DrawTable and used as each row's width.
    /// </summary>
    float RowWidth;
    /// <summary>
    /// Set by InstanseRow so the next Update runs On_Off_Cells once over the new cells.
    /// </summary>
    bool Row_was_instanced;

    /// <summary>
    /// Fetches the shared GlobalParameters and WindowsManager from the object named GI, localizes
    /// labels, then lists the book's sheets if a book is loaded. startOn is set before FirstDrawXLS
    /// because that method does nothing while it is false.
    /// </summary>
    void Start()
    {
        name = "XlsImportWindow";
		GP = GameObject.Find ("GI").GetComponent<GlobalParameters> ();
		WM = GameObject.Find ("GI").GetComponent<WindowsManager> ();

        Localisation();
        Table_Headers = new List<GameObject>();

        startOn = true;

        gray = TableHeadPrefab.GetComponent<Image>().color;

        // With no book loaded, the sheet list stays empty.
        if (GP.Xls_Book != null)
        {
            Book = GP.Xls_Book;

            FirstDrawXLS();
        }


        // Order unit codes are 1 millimeters, 4 centimeters, 2 decimal inches and 3 fractional
        // inches, the same mapping Import uses in reverse; any other code leaves every toggle as
        // it is.
        switch ( GP.order.parameters.Units)
        {
            case 1:  MMToggle.isOn = true;
                break;
            case 4:  SMToggle.isOn = true;
                break;
            case 2:  DIToggle.isOn = true;
                break;
            case 3:  IIToggle.isOn = true;
                break;
        }


        // Template saved by the last Import, with a default of 1; the codes are the XLS_Template
        // values. A stored value outside 1..3 leaves ActiveTemplate at Blanc.
        int TEMP = PlayerPrefs.GetInt("XLS_TEMPLATE", 1);
        Debug.Log("TEMP " + TEMP);

        switch ( TEMP )
        {
            case 1:
                ActiveTemplate = XLS_Template.Blanc;
                Blanc_Tg.isOn = true;
                break;
            case 2:
                ActiveTemplate = XLS_Template.RedKit;
                RedKit_Tg.isOn = true;
                break;
            case 3:
                ActiveTemplate = XLS_Template.Basis;
                Basis_Tg.isOn = true;
                break;
        }

        // Edging names and thicknesses are prefilled from the order only for RedKit and Basis,
        // whose import compares cells against these thickness texts.
        if (ActiveTemplate != XLS_Template.Blanc)
        {
            E1_Name.text = GP.order.parameters.Edging1Note;
            E1_Thick.text = GP.order.parameters.Edging1;
            E2_Name.text = GP.order.parameters.Edging2Note;
            E2_Thick.text = GP.order.parameters.Edging2;
        }
    }

    /// <summary>
    /// Colors the selected unit's label white and the other three black. The first toggle found on
    /// wins, in the order mm, cm, decimal inches, fractional inches.
    /// </summary>
    public void OnChangeUnits()
    {
        if (startOn){

            if (MMToggle.isOn)
            {
                MMText.color = Color.white; SMText.color = Color.black;
                DIText.color = Color.black;
                IIText.color = Color.black;
            }
            else if (SMToggle.isOn)
            {
                MMText.color = Color.black; SMText.color = Color.white;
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
    /// Fills every label from the GP.Lng_ dictionary and caches s_grooves. A missing key leaves the
    /// out value null, and concatenating null with a string yields only the other part, so such a
    /// label shows just its suffix.
    /// </summary>
    void Localisation()
    {
        string phrase;


        GP.Lng_.TryGetValue("k_import_xls", out phrase);
        XLSImportTitle.text = phrase;

        GP.Lng_.TryGetValue("k_import_as", out phrase);
        HowTitle.text = phrase;

        GP.Lng_.TryGetValue("k_parts", out phrase);
        PartsTitle.text = phrase;

        GP.Lng_.TryGetValue("k_snips", out phrase);
        SnipsTitle.text = phrase;

        GP.Lng_.TryGetValue("k_import", out phrase);
        OpenTitle.text = phrase;
        // The import button text starts grey; Check_OnReady_for_Import turns it white once it
        // enables OK_Button.
        OpenTitle.color = Color.grey;

        GP.Lng_.TryGetValue("k_cancel", out phrase);
        CancelTitle.text = phrase;


        GP.Lng_.TryGetValue("k_millimeters", out phrase);
        // Each unit label carries a sample length written in that unit, so the user can match the
        // sheet's number format.
        MMText.text = phrase + "\n( 500 )" ;

        GP.Lng_.TryGetValue("k_santimeters", out phrase);
        SMText.text = phrase + "\n( 46.8 )";

        GP.Lng_.TryGetValue("k_decimal_inches", out phrase);
        DIText.text = phrase + "\n( 19.375 )";

        GP.Lng_.TryGetValue("k_fractional_inches", out phrase);
        IIText.text = phrase + "\n( 19 3/8 )";

        GP.Lng_.TryGetValue("k_units", out phrase);
        UnitsText.text = phrase;
               


        GP.Lng_.TryGetValue("k_xls_comments1", out string k_xls_comments1);
        GP.Lng_.TryGetValue("k_xls_comments2", out string k_xls_comments2);


        GP.Lng_.TryGetValue("k_length", out string k_length);
        GP.Lng_.TryGetValue("k_width", out string k_width);
        GP.Lng_.TryGetValue("k_amount", out string k_qty);

        GP.Lng_.TryGetValue("k_grooving", out s_grooves);


        GP.Lng_.TryGetValue("k_edging", out string k_edging);

        GP.Lng_.TryGetValue("k_tip1", out phrase);
        Edg_T1.text = k_edging + " " + phrase;

        GP.Lng_.TryGetValue("k_tip2", out phrase);
        Edg_T2.text = k_edging + " " + phrase;


        GP.Lng_.TryGetValue("k_thickness", out phrase);
        Thick_t.text = phrase;


        // The info text lists the three required columns between the two localized comment blocks.
        InfoText.text = k_xls_comments1 + "\n\n<" + k_length + ">  <" + k_width + ">  <" + k_qty + ">\n\n" + k_xls_comments2;

        SaveSelectedColumns_Text.text = LNG.GetPhrase("k_save_columns", GP.LNG);
        SelectAll_Text.text = LNG.GetPhrase("k_select_all", GP.LNG);
        Qty_Text.text = LNG.GetPhrase("k_amount", GP.LNG) + " x";
    }



    /// <summary>
    /// Rebuilds the list of sheet toggles, one per table in Book. All of them join the container's
    /// ToggleGroup so only one can be on, and the first is switched on.
    /// </summary>
    public void FirstDrawXLS()
    {
        if ( startOn )
        {
            // Clear

            int sizeC = TablesContainer.transform.childCount;
            // DestroyImmediate removes the child at once, so child 0 is always the next one to go.
            // The count is read before the loop because childCount shrinks as it runs.
            for (int i = 0; i < sizeC; i++)
            {
                DestroyImmediate(TablesContainer.transform.GetChild(0).gameObject);
            }


            for (int i = 0; i < Book.Tables.Count; i++)
            {
                GameObject obj = Instantiate(TableTogglePrefab);
                obj.transform.SetParent(TablesContainer.transform, false);
                obj.GetComponent<Toggle>().group = TablesContainer.GetComponent<ToggleGroup>();
                obj.name = "xlsTable" + i;
                obj.GetComponentInChildren<Text>().text = Book.Tables[i].Name;


                if (i == 0)
                    { obj.GetComponent<Toggle>().isOn = true; }
            }
        }
    }


    /// <summary>
    /// Rebuilds the grid for sheet page. Headers come first, then old rows and row numbers are
    /// cleared, the scroll containers are sized, the visible rows are created, and saved column
    /// choices are reapplied. LoadColumns_Pref runs last because it sets values on the headers
    /// CreateTableHeader has just made.
    /// </summary>
    public void DrawTable(int page)
    {
        if (startOn)
        {
            ActivePage = page;

            CreateTableHeader(page);


            int sizeR = RowsContainer.transform.childCount;
            Vector2 RowsSize;
            // Clear
            for (int i = 0; i < sizeR; i++)
            {
                // Same immediate-destroy loop as FirstDrawXLS, so RowsContainer and RNumContainer
                // are empty before new rows are added.
                DestroyImmediate(RowsContainer.transform.GetChild(0).gameObject);
            }

            sizeR = RNumContainer.transform.childCount;
            for (int i = 0; i < sizeR; i++)
            {
                DestroyImmediate(RNumContainer.transform.GetChild(0).gameObject);
            }

            RowsSize = new Vector2(0, 0);
            RowsContainer.GetComponent<RectTransform>().sizeDelta = RowsSize;
            RNumContainer.GetComponent<RectTransform>().sizeDelta = RowsSize;

            // RowWidth is reset and summed over ColumnsCount widths; with no ColumnsWidth array it
            // stays 0.
            RowWidth = 0;

            if ( Book.Tables[page].ColumnsWidth != null)
            {
              for (int i = 0; i < Book.Tables[page].ColumnsCount; i++)
               {
                RowWidth += Book.Tables[page].ColumnsWidth[i];
                }
            }

            // Container size is the summed widths times 8 for the width and 26 units per row for
            // the height. For widths 10, 12 and 8 over 100 rows this gives 240 by 2600.
            RowsSize = new Vector2(Mathf.Abs(RowWidth* 8), (26 * Book.Tables[page].RowsCount));
            RowsContainer.GetComponent<RectTransform>().sizeDelta = RowsSize;

            // The row number strip is a fixed 35 wide and as tall as the rows container.
            RowsSize = new Vector2(35, 26 * Book.Tables[page].RowsCount);
            RNumContainer.GetComponent<RectTransform>().sizeDelta = RowsSize;

            CreateRows(page);

            LoadColumns_Pref();
        }
    }

    /// <summary>
    /// Builds a fresh option list for one header dropdown. The order of the Add calls defines the
    /// indices that the P_DD_* fields and ChangeColumnValue compare against, so adding or moving an
    /// option shifts every meaning after it. Parts mode gets 12 options and snips mode 4.
    /// </summary>
    List<Dropdown.OptionData> GetOptionData()
    {
        Dropdown.OptionData opt;

        GP.Lng_.TryGetValue("k_not_selected", out string k_not_selected);

        GP.Lng_.TryGetValue("k_length", out string k_length);
        GP.Lng_.TryGetValue("k_width", out string k_width);
        GP.Lng_.TryGetValue("k_amount", out string k_qty);
        GP.Lng_.TryGetValue("k_name", out string k_name);
        GP.Lng_.TryGetValue("k_rotate", out string k_rotate);
       
        // These lookups also refresh the shared s_* fields that ChangeColumnValue uses for
        // captions.
        GP.Lng_.TryGetValue("k_edging", out s_edging);
        GP.Lng_.TryGetValue("k_grooving", out s_grooves);

        GP.Lng_.TryGetValue("k_length", out s_length);
        GP.Lng_.TryGetValue("k_width", out s_width);


        GP.Lng_.TryGetValue("k_tip1", out s_t1);
        GP.Lng_.TryGetValue("k_tip2", out s_t2);



        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();

        if (LOAD_PARTS_CHECK)
        {
            opt = new Dropdown.OptionData(k_not_selected);
            options.Add(opt);

            opt = new Dropdown.OptionData(k_length);
            options.Add(opt);

            opt = new Dropdown.OptionData(k_width);
            options.Add(opt);

            opt = new Dropdown.OptionData(k_qty);
            options.Add(opt);

            opt = new Dropdown.OptionData(k_name);
            options.Add(opt);

            opt = new Dropdown.OptionData(k_rotate);
            options.Add(opt);

            // Edging options combine the localized edging, side and tip words, and carry one
            // sprite per tip.
            opt = new Dropdown.OptionData(s_edging + " " + s_length +" "+ s_t1, Edging_T1_Sprite);
            options.Add(opt);

            opt = new Dropdown.OptionData(s_edging + " " + s_width + " " + s_t1, Edging_T1_Sprite);
            options.Add(opt);

             opt = new Dropdown.OptionData(s_edging + " " + s_length + " " + s_t2, Edging_T2_Sprite);
            options.Add(opt);

            opt = new Dropdown.OptionData(s_edging + " " + s_width + " " + s_t2, Edging_T2_Sprite);
            options.Add(opt);

            opt = new Dropdown.OptionData(s_grooves +" (⊔) " + s_length);
            options.Add(opt);

            opt = new Dropdown.OptionData(s_grooves + " (⊔) " + s_width);
            options.Add(opt);
        }
        else
        {
            opt = new Dropdown.OptionData(k_not_selected);
            options.Add(opt);

            opt = new Dropdown.OptionData(k_length);
            options.Add(opt);

            opt = new Dropdown.OptionData(k_width);
            options.Add(opt);

            opt = new Dropdown.OptionData(k_qty);
            options.Add(opt);
        }

        return options;
    }



    /// <summary>
    /// Runs after a header dropdown changes. It colors the header, limits how many columns may
    /// share one choice, and then clears and rebuilds every address field by scanning all headers
    /// left to right. It finishes by refreshing the import button.
    /// </summary>
    public void ChangeColumnValue(GameObject Column)
    {
        

        if (startOn)
        {

            int val = Column.GetComponent<Dropdown>().value;
            // Column names are xlsColumn followed by the index, so the digits found by
            // GetNumberIndex give the column id; for example, xlsColumn7 gives 7.
            int startPosition = Sk_Utils.GetNumberIndex(Column.name);
            int id = int.Parse(Column.name.Substring(startPosition));

            // Any real choice gets the highlight color with white text; value 0 falls to the else
            // branch, which restores gray.
            if (val != 0)
            {
                Column.GetComponent<Image>().color = WM.hColor;
                Column.GetComponent<Dropdown>().captionText.color = Color.white;
                Column.transform.GetChild(0).GetComponent<Text>().color = Color.white;

                // Single-use choices are length, width, quantity, name and rotate in parts mode,
                // and every choice in snips mode. Any other header holding the same value is reset
                // to 0, so the column picked last keeps it.
                if ((LOAD_PARTS_CHECK && val < 6) || !LOAD_PARTS_CHECK)
                {

                    for (int i = 0; i < HeaderContainer.transform.childCount; i++)
                    {
                        if ((id != i) && (Column.GetComponent<Dropdown>().value == HeaderContainer.transform.GetChild(i).GetComponent<Dropdown>().value))
                        {
                            HeaderContainer.transform.GetChild(i).GetComponent<Dropdown>().value = 0;
                        }

                    }
                }
                else if (LOAD_PARTS_CHECK && val >= 6)
                  {
                    // Edging and groove choices get a short caption to fit the narrow header, such
                    // as the first letter of the length word plus " - T1".
                    switch(val)
                    {
                        case 6: Column.GetComponent<Dropdown>().captionText.text = s_length[0].ToString() + " - T1";   // L
                            break;

                        case 7: Column.GetComponent<Dropdown>().captionText.text = s_width[0].ToString() + " - T1";     //  W
                            break;

                        case 8: Column.GetComponent<Dropdown>().captionText.text = s_length[0].ToString() + " - T2";    // L
                            break;

                        case 9: Column.GetComponent<Dropdown>().captionText.text = s_width[0].ToString() + " - T2";    // W
                            break;
                        case 10: Column.GetComponent<Dropdown>().captionText.text = "⊔ - " + s_length[0].ToString();
                            break;

                        case 11: Column.GetComponent<Dropdown>().captionText.text = "⊔ - " + s_width[0].ToString();
                            break;
                    }

                    // Edging and groove choices may sit on two columns. Other headers with the
                    // same value are counted left to right: the first match is kept and the second
                    // and later are reset to 0, so at most this column and one other keep it.
                    int oneIsSelected = 0;

                    for (int i = 0; i < HeaderContainer.transform.childCount; i++)
                    {
                        if (id != i)
                        {
                            if (Column.GetComponent<Dropdown>().value == HeaderContainer.transform.GetChild(i).GetComponent<Dropdown>().value)
                            {
                                oneIsSelected++;
                            }

                            if ((oneIsSelected >= 2) && (Column.GetComponent<Dropdown>().value == HeaderContainer.transform.GetChild(i).GetComponent<Dropdown>().value))
                            {
                                HeaderContainer.transform.GetChild(i).GetComponent<Dropdown>().value = 0;
                            }

                           
                        }
                    }
                }
            }
            else
            {
                Column.GetComponent<Image>().color = gray;
                Column.GetComponent<Dropdown>().captionText.color = Color.black;
                Column.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            }


            // All addresses for the current mode go back to -1 before the scan, so a column set
            // back to 0 no longer counts.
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

                PARTS_GROOVES_L1 = -1;
                PARTS_GROOVES_L2 = -1;
                PARTS_GROOVES_W1 = -1;
                PARTS_GROOVES_W2 = -1;

            }
            else
            {
                SNIPS_LENGTH_COLUMN_ADRES = -1;
                SNIPS_WIDTH_COLUMN_ADRES = -1;
                SNIPS_COUNT_COLUMN_ADRES = -1;
            }

            // In the rebuild scan, single fields take the index of the header with that value, and
            // paired fields fill slot 1 with the leftmost header and slot 2 with the next. With
            // L-T1 on columns 7 and 8, PARTS_EDGING_L1_T1 becomes 7 and PARTS_EDGING_L2_T1 becomes
            // 8.
            for (int i = 0; i < HeaderContainer.transform.childCount; i++)
            {
                int v = HeaderContainer.transform.GetChild(i).GetComponent<Dropdown>().value;
                if (v > 0)
                {
                    if (LOAD_PARTS_CHECK)
                    {
                        if (v == P_DD_Length)
                        {
                            PARTS_LENGTH_COLUMN_ADRES = i;
                        }
                        else if (v == P_DD_Width)
                        {
                            PARTS_WIDTH_COLUMN_ADRES = i;
                        }
                        else if (v == P_DD_Qty)
                        {
                            PARTS_COUNT_COLUMN_ADRES = i;
                        }
                        else if (v == P_DD_Name)
                        {
                            PARTS_NAME_COLUMN_ADRES = i;
                        }
                        else if (v == P_DD_Turn)
                        {
                            PARTS_ROTATE_COLUMN_ADRES = i;
                        }
                        else if (v == P_DD_L_T1)
                        {
                            if (PARTS_EDGING_L1_T1 == -1)
                            {
                                PARTS_EDGING_L1_T1 = i;
                            }
                            else
                            {
                                PARTS_EDGING_L2_T1 = i;
                            }
                        }
                        else if (v == P_DD_W_T1)
                        {
                            if (PARTS_EDGING_W1_T1 == -1)
                            {
                                PARTS_EDGING_W1_T1 = i;
                            }
                            else
                            {
                                PARTS_EDGING_W2_T1 = i;
                            }
                        }
                        else if (v == P_DD_L_T2)
                        {
                            if (PARTS_EDGING_L1_T2 == -1)
                            {
                                PARTS_EDGING_L1_T2 = i;
                            }
                            else
                            {
                                PARTS_EDGING_L2_T2 = i;
                            }
                        }
                        else if (v == P_DD_W_T2)
                        {
                            if (PARTS_EDGING_W1_T2 == -1)
                            {
                                PARTS_EDGING_W1_T2 = i;
                            }
                            else
                            {
                                PARTS_EDGING_W2_T2 = i;
                            }
                        }

                        else if (v == P_DD_PAZ_L)
                        {
                            if (PARTS_GROOVES_L1 == -1)
                            {
                                PARTS_GROOVES_L1 = i;
                            }
                            else
                            {
                                PARTS_GROOVES_L2 = i;
                            }
                        }
                        else if (v == P_DD_PAZ_W)
                        {
                            if (PARTS_GROOVES_W1 == -1)
                            {
                                PARTS_GROOVES_W1 = i;
                            }
                            else
                            {
                                PARTS_GROOVES_W2 = i;
                            }
                        }
                    }
                    else
                    {
                        // Snips mode uses the literal option indices 1 to 3, in the same length,
                        // width and quantity order as parts mode.
                        if (v == 1)
                        {
                            SNIPS_LENGTH_COLUMN_ADRES = i;
                        }

                        else if (v == 2)
                        {
                            SNIPS_WIDTH_COLUMN_ADRES = i;
                        }
                        else if (v == 3)
                        {
                            SNIPS_COUNT_COLUMN_ADRES = i;
                        }
                    }
                }
            }

            // Column changes can complete or break the required set, so the import button state is
            // refreshed here.
            Check_OnReady_for_Import();
        }
    }


    /// <summary>
    /// True only when the length, width and quantity columns are all assigned for the current mode;
    /// name, rotation, edging and grooves are optional for import.
    /// </summary>
    bool AreAllColumnsSelected()
    {
        bool ok = false;

        if (LOAD_PARTS_CHECK)
        {
            if (PARTS_COUNT_COLUMN_ADRES != -1 && PARTS_LENGTH_COLUMN_ADRES != -1 && PARTS_WIDTH_COLUMN_ADRES != -1)
            {
                ok = true;
            }
        }
        else
        {
            if (SNIPS_COUNT_COLUMN_ADRES != -1 && SNIPS_LENGTH_COLUMN_ADRES != -1 && SNIPS_WIDTH_COLUMN_ADRES != -1)
            {
                ok = true;
            }
        }

        return ok;
    }


    /// <summary>
    /// Replaces all header dropdowns with one per column of sheet page, in column order, and
    /// records them in Table_Headers. Each header gets the option list for the current mode and is
    /// preset from the stored address fields.
    /// </summary>
    void CreateTableHeader(int page)
    {

        if (startOn)
        {
            // Clear
            int sizeC = HeaderContainer.transform.childCount;

            for (int i = 0; i < sizeC; i++)
            {
                DestroyImmediate(HeaderContainer.transform.GetChild(0).gameObject);
            }

            // Table_Headers is cleared along with the destroyed headers, so its index i keeps
            // matching column i.
            Table_Headers.Clear();


            for (int i = 0; i < Book.Tables[page].ColumnsCount; i++)
            {
                HeaderColumn = Instantiate(TableHeadPrefab);
                HeaderColumn.transform.SetParent(HeaderContainer.transform, false);
                HeaderColumn.name = "xlsColumn" + i;

                if (Book.Tables[page].ColumnsWidth != null)
                {
                    // Header width uses the same factor of 8 as the row containers and cells, so
                    // each header lines up with the cells below it.
                    Vector2 cwidth = new Vector2(Mathf.Abs(Book.Tables[page].ColumnsWidth[i] * 8), HeaderColumn.GetComponent<RectTransform>().rect.height);
                    HeaderColumn.GetComponent<RectTransform>().sizeDelta = cwidth;
                }


                Dropdown DD = HeaderColumn.GetComponent<Dropdown>();

                // Snips mode swaps in the snips template, item text and item image held by the
                // column's XLS_SelectColumnScript.
                if ( !LOAD_PARTS_CHECK )
                    {
                    DD.template =  HeaderColumn.GetComponent<XLS_SelectColumnScript>().Template_Snips;
                    DD.itemText = HeaderColumn.GetComponent<XLS_SelectColumnScript>().ItemText_Snips;
                    DD.itemImage = HeaderColumn.GetComponent<XLS_SelectColumnScript>().ItemImage_Snips;

                    }

                // Options are assigned before any value is set, since a dropdown value indexes
                // this list. Child 0 then gets the column letter: 64 + i + 1 gives A for column 0
                // and C for column 2.
                DD.options = GetOptionData();
                
                // Column Letter
                HeaderColumn.transform.GetChild(0).GetComponent<Text>().text = char.ConvertFromUtf32(64 + i + 1);



                // Presets come from the stored addresses. Only the five single-value parts fields
                // and the three snips fields are restored here; edging and grooves come back
                // through LoadColumns_Pref.
                if (LOAD_PARTS_CHECK)
                {
                    if (i == PARTS_LENGTH_COLUMN_ADRES)
                    {
                        DD.value = 1;
                    }
                    else if (i == PARTS_WIDTH_COLUMN_ADRES)
                    {
                        DD.value = 2;                    }
                    else if (i == PARTS_COUNT_COLUMN_ADRES)
                    {
                        DD.value = 3;
                    }

                    else if (i == PARTS_NAME_COLUMN_ADRES)
                    {
                        DD.value = 4;
                    }
                    else if (i == PARTS_ROTATE_COLUMN_ADRES)
                    {
                        DD.value = 5;
                    }
                }
                else
                {
                    if (i == SNIPS_LENGTH_COLUMN_ADRES)
                    {
                        DD.value = 1;
                    }
                    else if (i == SNIPS_WIDTH_COLUMN_ADRES)
                    {
                        DD.value = 2;
                    }
                    else if (i == SNIPS_COUNT_COLUMN_ADRES)
                    {
                        DD.value = 3;
                    }
                  }

                Table_Headers.Add(HeaderColumn);
            }
        }
    }


    /// <summary>
    /// Allocates RowsView with one null slot per sheet row, then creates only the rows from 0 up to
    /// the current end of view, so a large sheet does not create every row at once.
    /// </summary>
    void CreateRows(int page)
    {
        XLS_Table Table = Book.Tables[page];

        RowsView = new GameObject[Table.RowsCount];

        for (int rc = 0; rc < RowsView.Length; rc++)
        {
            RowsView[rc] = null;
        }

        startRowView = 0;


        // endRowView comes from the container's current position and the viewport height and is
        // already capped at RowsCount; the check below also keeps the loop bound at RowsCount.
        endRowView = GetEndRowView();

        int y;

        if ( endRowView < Table.RowsCount )
            {  y = endRowView; }
            else
            {  y = Table.RowsCount; }

        for (int rowN = startRowView; rowN < y; rowN++)
        {
            InstanseRow(page, rowN, true);
        }
    }


    Color GetColor(short hex)
    {
        int rI = (hex >> 16) & 0xFF;
        int gI = (hex >> 8) & 0xFF;
        int bI = hex & 0xFF;
        return new Color( (rI / 255), (gI / 255), (bI / 255) );
    }


    /// <summary>
    /// Creates row i of sheet page with its row number label and one cell per column, and stores it
    /// in RowsView[i]. It then reapplies the current selection highlight, so a row scrolled back
    /// into view looks as it did before it was destroyed.
    /// </summary>
    void InstanseRow(int page, int i, bool last)
    {
        XLS_Table Table = Book.Tables[page];


        Row = Instantiate(RowPrefab);
        Row.GetComponent<RectTransform>().sizeDelta = new Vector2(RowWidth, Row.GetComponent<RectTransform>().rect.height);
        
        Row.transform.SetParent(RowsContainer.transform, false);
        // Rows are placed absolutely, 26 units apart by index, so row 10 sits at y = -260 whatever
        // rows exist around it.
        Row.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -i * 26);
        Row.name = "xlsRow" + i;

        // Row number labels live in a separate strip at the same y and show i + 1. They are named
        // by index so Destroy_Row can find them.
        RNum = Instantiate(RNumPrefab);
        RNum.transform.SetParent(RNumContainer.transform, false);
        RNum.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -i * 26);
        RNum.name = "xlsRNum" + i;
        RNum.GetComponentInChildren<Text>().text = ( i + 1 ).ToString();

        RowsView[i] = Row;

        float posX = 0;

        // Print cells

        for (int cell = 0; cell < Table.ColumnsCount; cell++)
        {

            // Cell width is the sheet column width times 8 with the sign dropped, or the prefab
            // width when the sheet has no widths. posX accumulates so each cell starts where the
            // previous one ends.
            float w = (Table.ColumnsWidth != null) ? Mathf.Abs(Table.ColumnsWidth[cell] * 8) : CellPrefab.GetComponent<RectTransform>().rect.width;

            Cell = Instantiate(CellPrefab);
            Cell.transform.SetParent(Row.transform, false);
            Cell.GetComponent<RectTransform>().sizeDelta = new Vector2(w, Cell.GetComponent<RectTransform>().rect.height);
            Cell.GetComponent<RectTransform>().anchoredPosition = new Vector2(posX, 0);
            // Cell and text names carry the row and column, as in xlsCell_4_2 and xlsText_4_2.
            // Selection, navigation and CheckCellInSelectedRect look up or parse these names, so
            // they must keep the prefix_row_col form.
            Cell.name = "xlsCell_" + i + "_" + cell;
            Cell.GetComponentInChildren<Text>().gameObject.name = "xlsText_" + i + "_" + cell;
            posX += w;

                // A row may have fewer cells than ColumnsCount; cells past its end keep the prefab
                // text.
                if ( Table.Rows[i].Cells.Count > cell)
                {
                string caption = Table.Rows[i].Cells[cell].value;

                string text = Table.Rows[i].Cells[cell].text;

                // Cells whose format and text both contain "/", and whose text is longer than 3
                // characters, are treated as fractions and have their spacing normalized for
                // display; otherwise the cell's value is shown.
                if ( Table.Rows[i].Cells[cell].format.Contains("/") )
                  if (text.Contains("/"))
                      if (text.Length > 3)
                        {
                            // Trace for "  19  3 / 8 ": removing the leading spaces gives "19  3 /
                            // 8 ", and shrinking the run after the first space gives "19 3 / 8 ".
                            // Removing the spaces after and before "/" gives "19 3/8 ", and
                            // dropping the trailing space gives "19 3/8".
                            bool str = false;

                            // Remove first spaces
                            while (!str)
                            {
                                if (text[0].Equals(' '))
                                {
                                   text = text.Remove(0, 1);
                                }
                                else { str = true; }
                            }

                            // To fractal part
                            // Remove double spaces
                            int startIndex = text.IndexOf(' ');
                            str = false;
                            while (!str)
                            {
                                if ((startIndex + 1 < text.Length) && text[startIndex + 1].Equals(' '))
                                {
                                    text = text.Remove(startIndex + 1, 1);

                                }
                                else { str = true; }
                            }

                            // Remove spaces from numerator '/'
                            startIndex = text.IndexOf('/');
                            str = false;
                            while (!str)
                            {
                                if ((startIndex + 1 < text.Length) && text[startIndex + 1].Equals(' '))
                                {
                                    text = text.Remove(startIndex + 1, 1);
                                }
                                else { str = true; }
                            }


                            str = false;
                            while (!str)
                            {
                                if (text[startIndex - 1].Equals(' '))
                                {
                                    text = text.Remove(startIndex - 1, 1);
                                    startIndex = startIndex - 1;
                                }
                                else { str = true; }
                            }

                            //Remove last spaces
                            str = false;
                            while (!str)
                            {
                                startIndex = text.Length - 1;
                                if (text[startIndex].Equals(' '))
                                {
                                    text = text.Remove(startIndex, 1);
                                }
                                else { str = true; }
                            }

                            // The normalized text replaces the caption. When Update later destroys
                            // the row, it copies the displayed text back into the cell value, so
                            // the normalized form also becomes the stored value.
                            caption = text;
                        }

                    Cell.GetComponentInChildren<Text>().text = caption;
                }
        }


            // Selected Cells
            if ((WM.XLS_Select) || (WM.XLS_KeyDragON))
            {
                // The selection corners in WindowsManager may be stored in either order, so they
                // are sorted first. This row's cells in the column range are painted when the row
                // lies inside the row range.
                int startSelectRow, endSelectRow, startSelectCol, endSelectCol;

                if (WM.StartRow_xlsDrag <= WM.EndRow_xlsDrag)
                {
                    startSelectRow = WM.StartRow_xlsDrag;
                    endSelectRow = WM.EndRow_xlsDrag;
                }
                else
                {
                    endSelectRow = WM.StartRow_xlsDrag;
                    startSelectRow = WM.EndRow_xlsDrag;
                }

                if (WM.StartCol_xlsDrag <= WM.EndCol_xlsDrag)
                {
                    startSelectCol = WM.StartCol_xlsDrag;
                    endSelectCol = WM.EndCol_xlsDrag;
                }
                else
                {
                    endSelectCol = WM.StartCol_xlsDrag;
                    startSelectCol = WM.EndCol_xlsDrag;
                }

                if ((startSelectRow <= i) && (i <= endSelectRow))
                {
                    for (int dcol = startSelectCol; dcol <= endSelectCol; dcol++)
                    {
                        DragCellSelect(i, dcol, true);
                    }
                }
            }

        Row_was_instanced = true;
        }




    /// <summary>
    /// Returns the end-exclusive index of the last row to keep: container offset plus viewport
    /// height in 26-unit rows, plus one row of margin, rounded and capped at RowsCount. With offset
    /// 52 and height 260, (52 + 260) / 26 + 1 = 13, so rows up to 12 are kept.
    /// </summary>
    public int GetEndRowView()
    {
        int output = Mathf.RoundToInt( (RowsContainer.transform.localPosition.y + RowsContainer.transform.parent.GetComponent<RectTransform>().rect.height) / 26 + 1) ;

        if (output > Book.Tables[ActivePage].RowsCount)
        {
            output = Book.Tables[ActivePage].RowsCount;
        }

        return output; 
    }

    /// <summary>
    /// Returns the first visible row, which is the container's upward offset divided by the row
    /// height and floored; offset 60 gives row 2. The result is not clamped to the sheet.
    /// </summary>
    public int GetStartRowView()
    {
        return Mathf.FloorToInt( RowsContainer.transform.localPosition.y / 26);
    }




/// <summary>
/// True when a mouse selection is active and the cell's row and column, parsed from a name of the
/// form prefix_row_col, lie inside the selection rectangle.
/// </summary>
public bool CheckCellInSelectedRect( GameObject cell )
    {
        bool selected = false;

        if (WM.XLS_Select)
        {
            
                int startRow, endRow, startCol, endCol;

            if (WM.StartRow_xlsDrag < WM.EndRow_xlsDrag)
            {
                startRow = WM.StartRow_xlsDrag;
                endRow = WM.EndRow_xlsDrag;
            }
            else
            {
                endRow = WM.StartRow_xlsDrag;
                startRow = WM.EndRow_xlsDrag;
            }

            if (WM.StartCol_xlsDrag < WM.EndCol_xlsDrag)
            {
                startCol = WM.StartCol_xlsDrag;
                endCol = WM.EndCol_xlsDrag;
            }
            else
            {
                endCol = WM.StartCol_xlsDrag;
                startCol = WM.EndCol_xlsDrag;
            }


            // Parsing trace for xlsCell_12_3: the first underscore gives start 8 and the last
            // gives end 11, so the row is the two characters "12" and the column is "3".
            int startIndex = cell.name.IndexOf('_') + 1;
            int endIndex = cell.name.LastIndexOf('_') + 1;

            int row = int.Parse(cell.name.Substring(startIndex, endIndex - startIndex - 1));
            int col = int.Parse(cell.name.Substring(endIndex));

            if ((startRow <= row) && (row <= endRow) && (startCol <= col) && (col <= endCol))
            {
                selected = true;
            }
        }


        return selected;
    }

    /// <summary>
    /// Repaints the selection after its end corner moves. It clears the rectangle from the anchor
    /// to the previous end, paints the one from the anchor to the new end, and stores the new end
    /// for the next call. With anchor row 2, previous end 5 and new end 3, rows 2 to 5 are cleared
    /// and rows 2 to 3 painted.
    /// </summary>
    void DrawSelectedCells()
    {
        int startSelectRow = WM.StartRow_xlsDrag;
        int startSelectCol = WM.StartCol_xlsDrag;

        int oldEndRow = WM.oldEndRow_xlsDrag;
        int oldEndCol = WM.oldEndCol_xlsDrag;

        int EndR = WM.EndRow_xlsDrag;
        int EndC = WM.EndCol_xlsDrag;

        int startRow;
        int endRow;
        int startCol;
        int endCol;

        // Rows are clipped to the visible range on the anchor side, so a long selection does not
        // loop over rows that have no cells.
        int StartViewRow = GetStartRowView();
        int EndViewRow = GetEndRowView();

        // If the old end is at or below the anchor, rows run from the anchor, or from the first
        // visible row if that is later, down to the old end. Otherwise they run from the old end
        // up to the anchor, capped at the end of view.
        if (oldEndRow >= startSelectRow)
        {
           if ( startSelectRow <= StartViewRow)
                { startRow = StartViewRow; }
                else
                { startRow = startSelectRow; }
           endRow = oldEndRow;
        }
        else
        {
            startRow = oldEndRow;
            if (startSelectRow >= EndViewRow)
                { endRow = EndViewRow; }
                else
                { endRow = startSelectRow; }
        }

        // Columns are ordered but not clipped.
        if ( oldEndCol >= startSelectCol )
        {
            startCol = startSelectCol;
            endCol = oldEndCol;
        }
        else
        {
            startCol = oldEndCol;
            endCol = startSelectCol;
        }


        for (int col = startCol; col <= endCol; col++)
        {
            for (int row = startRow; row <= endRow; row++)
            {
                DragCellSelect(row, col, false);
            }
        }


        // The same ordering and clipping are applied for the new end before painting.
        if (EndR >= startSelectRow)
        {
            if (startSelectRow <= StartViewRow)
            { startRow = StartViewRow; }
            else
            { startRow = startSelectRow; }
            endRow = EndR;
        }
        else
        {
            startRow = EndR;
            if (startSelectRow >= EndViewRow)
            { endRow = EndViewRow; }
            else
            { endRow = startSelectRow; }
        }

        if (EndC >= startSelectCol)
        {
            startCol = startSelectCol;
            endCol = EndC;
        }
        else
        {
            startCol = EndC;
            endCol = startSelectCol;
        }



        for (int col = startCol; col <= endCol; col++)
        {
            for (int row = startRow; row <= endRow; row++)
            {
                DragCellSelect(row, col, true);
            }
        }


        // Saving the end just drawn is what lets the next call clear exactly what this one
        // painted.
        WM.oldEndCol_xlsDrag = EndC;
        WM.oldEndRow_xlsDrag = EndR;



    }


    /// <summary>
    /// Removes the row object and its number label at once and nulls its RowsView slot, which is
    /// how Update and InstanseRow tell whether a row exists. The label is found by its name,
    /// xlsRNum plus the index.
    /// </summary>
    void Destroy_Row(int index)
    {
        GameObject TEMP = RowsView[index].gameObject;
        RowsView[index] = null;

        DestroyImmediate(TEMP);

        DestroyImmediate(GameObject.Find("xlsRNum" + index));
    }

    /// <summary>
    /// Reads the world corners of rt, ordered bottom-left, top-left, top-right, bottom-right. It
    /// returns the top-left corner plus the width and height as positive rounded values.
    /// </summary>
    private void GetCoords(RectTransform rt, out int x, out int y, out int w, out int h)
    {
        UnityEngine.Vector3[] corners = new UnityEngine.Vector3[4];
        rt.GetComponent<RectTransform>().GetWorldCorners(corners);

        x = Mathf.RoundToInt(corners[1].x);
        y = Mathf.RoundToInt(corners[1].y);
        w = Mathf.RoundToInt(corners[1].x - corners[2].x);
        if (w < 0) w = w * -1;
        h = Mathf.RoundToInt(corners[0].y - corners[1].y);
        if (h < 0) h = h * -1;
    }

    /// <summary>
    /// Horizontal culling. Each cell of every instantiated row is switched off when it lies fully
    /// left or right of the scroll view, with 30 units of slack on both sides, and switched back on
    /// otherwise.
    /// </summary>
    void On_Off_Cells()
    {
        int cx, cy, cw, ch;

        GetCoords(Scroll.GetComponent<RectTransform>(), out cx, out cy, out cw, out ch);

            for (int i = 0; i < RowsView.Length ; i++)
            {
                if ( RowsView[i] != null)
                    {
                    Transform pr = RowsView[i].transform;

                     for (int k = 0; k < pr.childCount; k++)
                          {
                            if (pr.GetChild(k) != null)
                                {

                                    GameObject cell = pr.GetChild(k).gameObject;

                                    int x, y, w, h;

                                    GetCoords(cell.GetComponent<RectTransform>(), out x, out y, out w, out h);

                                    // && binds tighter than ||, so a cell is hidden when its right
                                    // edge less 30 is left of the view's left edge, or its left
                                    // edge is more than 30 past the view's right edge. With the
                                    // view at x 100 and width 500, a cell at x 20 and width 100 is
                                    // hidden (90 < 100), one at x 40 is shown, and one at x 640 is
                                    // hidden.
                                    if ( (cx > x )   &&  ( cx > (x + w - 30) )    ||    ( (cx + cw + 30 ) < x )  )
                                        {
                                    cell.SetActive(false);
                                         }
                                        else
                                        {
                                        cell.SetActive(true);
                                    }

                                }
                            }
                        }

                    



        }
    }


    /// <summary>
    /// Called when the horizontal scroll position changes, so cells are re-culled right away.
    /// </summary>
    public void Hor_Scroll_ValueChanged()
    {
        On_Off_Cells();
            
    }

    /// <summary>
    /// Runs each frame. It culls new cells once, recycles rows when the vertical scrollbar moves,
    /// scrolls the view while a mouse drag is held outside it, and ends the drag when the button is
    /// released.
    /// </summary>
    private void Update()
    {
        if (Row_was_instanced)
        {
            On_Off_Cells();
            Row_was_instanced = false;
        }

        // The scrollbar value is scaled to an integer from 0 to 1000, so tiny float changes do not
        // trigger a row rebuild.
        int rowP = Mathf.FloorToInt( RowsContainer.GetComponentInParent<ScrollRect>().verticalScrollbar.value * 1000);


        // If Down  ===================================================================
        if ( rowP < oldValue )
        {
            // The value decreased, so the view moved toward later rows. Rows above the new start
            // are saved back into the book and destroyed, then any missing rows in the new range
            // are created.
            startRowView = GetStartRowView();
            endRowView = GetEndRowView();

            if ((oldStartRowView != startRowView) || (oldEndRowView != endRowView))
            {
                for (int j = 0; j < RowsView.Length; j++)
                {
                    // A row's index comes from its y position: y -260 divided by 26 and negated
                    // gives row 10.
                    if ((RowsView[j] != null) && (Mathf.FloorToInt(RowsView[j].transform.localPosition.y / 26 * -1) < startRowView))
                    {

                        for (int i = 0; (i < Book.Tables[ActivePage].ColumnsCount) && (i < Book.Tables[ActivePage].Rows[j].Cells.Count); i++)
                        {
                            // Displayed cell texts are written back to the cell values before the
                            // row is destroyed, so the book keeps whatever the cells showed,
                            // including any text changed while the row was on screen.
                            Book.Tables[ActivePage].Rows[j].Cells[i].value = RowsView[j].transform.GetChild(i).GetComponentInChildren<Text>().text; 
                        }
                        Destroy_Row(j);
                    }
                }



                for (int rowN = startRowView; rowN < endRowView; rowN++)
                { 
                    if ((rowN >= 0) && (rowN < RowsView.Length) && (RowsView[rowN] == null))
                      {
                        InstanseRow(ActivePage, rowN, true);
                      }
                }



                oldStartRowView = startRowView;
                oldEndRowView = endRowView;
            }
            // oldValue is updated even when the row range did not change, so each later move is
            // compared with the latest reading.
            oldValue = rowP;
 
        }
        else
        {
            // ==========================================================
            if( rowP > oldValue)
                {
                // If Up

                startRowView = GetStartRowView();
                endRowView = GetEndRowView();

                if ((oldStartRowView != startRowView) || (oldEndRowView != endRowView))
                {
                    for (int j = 0; j < RowsView.Length; j++)
                    {
                        // The value increased, so the view moved toward earlier rows. Rows whose
                        // index plus one exceeds endRowView, that is rows at or after it, are
                        // saved and destroyed instead.
                        if ((RowsView[j] != null) && (Mathf.FloorToInt(RowsView[j].transform.localPosition.y / 26 * -1 + 1) > endRowView))
                        {

                            for (int i = 0; (i < Book.Tables[ActivePage].ColumnsCount) && (i < Book.Tables[ActivePage].Rows[j].Cells.Count); i++)
                            {
                                Book.Tables[ActivePage].Rows[j].Cells[i].value = RowsView[j].transform.GetChild(i).GetComponentInChildren<Text>().text;
                            }
                            Destroy_Row(j);
                        }
                    }



                    for (int rowN = startRowView; rowN < endRowView; rowN++)
                    {
                        if ((rowN >= 0) && (rowN < RowsView.Length) && (RowsView[rowN] == null))
                        {
                            InstanseRow(ActivePage, rowN, false);
                        }
                    }




                    oldStartRowView = startRowView;
                    oldEndRowView = endRowView;
                }



                oldValue = rowP;

            }
        }

       // While a mouse drag selection is held, the selection is redrawn every frame, and if the
       // pointer is outside the viewport the scrollbars are nudged toward it first.
       if (WM.XLS_DragON && Input.GetMouseButton(0))
        {

            // Scroll's child 0 is the viewport rectangle that the pointer is tested against.
            if (!RectTransformUtility.RectangleContainsScreenPoint(Scroll.transform.GetChild(0).GetComponent<RectTransform>(), Input.mousePosition))
                {

                    // Each branch compares the pointer with MouseRect's position and size to find
                    // the side or corner it lies beyond. Lowering the vertical value scrolls
                    // toward later rows, raising it scrolls toward earlier ones, and the
                    // horizontal value moves the view sideways.
                    RectTransform mouseRect = MouseRect.GetComponent<RectTransform>();

                    if ((mouseRect.position.y - Input.mousePosition.y > 0) && (Input.mousePosition.x - mouseRect.position.x > 0))
                    {
                        if (mouseRect.position.x + mouseRect.rect.width - Input.mousePosition.x > 0)
                        {
                            Scroll.GetComponent<ScrollRect>().verticalScrollbar.value -= ScrollSensitivity;
                        }
                        else
                        {
                            Scroll.GetComponent<ScrollRect>().verticalScrollbar.value -= ScrollSensitivity;
                            Scroll.GetComponent<ScrollRect>().horizontalScrollbar.value += ScrollSensitivity;
                        }
                    }
                    else if ((mouseRect.position.y - Input.mousePosition.y > 0) && (Input.mousePosition.x - mouseRect.position.x < 0))
                    {
                        Scroll.GetComponent<ScrollRect>().verticalScrollbar.value -= ScrollSensitivity;
                        Scroll.GetComponent<ScrollRect>().horizontalScrollbar.value -= ScrollSensitivity;
                    }
                    else if (((int)((mouseRect.position.x - Input.mousePosition.x) * 100) < 0) && ((int)((Input.mousePosition.y - mouseRect.position.y) * 100) > 0)
                        && ((int)((mouseRect.position.y + mouseRect.rect.height - Input.mousePosition.y) * 100) > 0))
                    {
                        Scroll.GetComponent<ScrollRect>().horizontalScrollbar.value += ScrollSensitivity;
                    }
                    else if ((mouseRect.position.x + mouseRect.rect.width - Input.mousePosition.x > 0) && (Input.mousePosition.y - mouseRect.position.y > 0)
                        && (mouseRect.position.y + mouseRect.rect.height - Input.mousePosition.y > 0))
                    {
                        Scroll.GetComponent<ScrollRect>().horizontalScrollbar.value -= ScrollSensitivity;
                    }
                    else if ((mouseRect.position.x + mouseRect.rect.width - Input.mousePosition.x < 0)
                        && (mouseRect.position.y + mouseRect.rect.height - Input.mousePosition.y < 0))
                    {
                        Scroll.GetComponent<ScrollRect>().verticalScrollbar.value += ScrollSensitivity;
                        Scroll.GetComponent<ScrollRect>().horizontalScrollbar.value += ScrollSensitivity;
                    }
                    else if ((Input.mousePosition.x - mouseRect.position.x < 0) && (Input.mousePosition.y - mouseRect.position.y - mouseRect.rect.height > 0))
                    {
                        Scroll.GetComponent<ScrollRect>().verticalScrollbar.value += ScrollSensitivity;
                        Scroll.GetComponent<ScrollRect>().horizontalScrollbar.value -= ScrollSensitivity;
                    }
                    else if ((Input.mousePosition.x - mouseRect.position.x > 0)
                        && (mouseRect.position.y + mouseRect.rect.height - Input.mousePosition.y < 0)
                        && (mouseRect.position.x + mouseRect.rect.width - Input.mousePosition.x > 0))
                    {
                        Scroll.GetComponent<ScrollRect>().verticalScrollbar.value += ScrollSensitivity;
                    }
                }

            DrawSelectedCells();
        }
        else
        {
            // Releasing the button ends the drag and turns it into a finished mouse selection,
            // which is what Check_OnReady_for_Import looks for.
            if ( (WM.XLS_DragON == true) && (!Input.GetMouseButton(0) ) )
             {
                WM.XLS_DragON = false;
                WM.XLS_Select = true;

                Check_OnReady_for_Import();

            }
        }

    }

    /// <summary>
    /// Enables OK_Button and whitens its label only when a selection exists and
    /// AreAllColumnsSelected is true; the selection can be a finished mouse selection or an active
    /// keyboard one. Every other case disables the button and greys the label.
    /// </summary>
    void Check_OnReady_for_Import()
    {
        {

            if (WM.XLS_Select)
            {
                if (AreAllColumnsSelected())
                {
                    Debug.Log("111111");
                    OK_Button.interactable = true;
                    OpenTitle.color = Color.white;
                }
                else
                {
                    OK_Button.interactable = false;
                    OpenTitle.color = Color.grey;
                }
            }
            else if ((WM.XLS_KeyDragON == true) && ( AreAllColumnsSelected() ))
            {
                // A keyboard selection that is still running also counts, because it is only
                // turned into a finished selection when Shift is released.
                OK_Button.interactable = true;
                OpenTitle.color = Color.white;
            }
            else
            {
                OK_Button.interactable = false;
                OpenTitle.color = Color.grey;
            }

        }

    }



    /// <summary>
    /// Handles arrow keys for the grid: codes 1 and 2 move the column left and right, and 3 and 4
    /// move the row up and down. With Shift held it grows a keyboard selection from an anchor;
    /// without Shift it ends any keyboard selection and moves the single selected cell.
    /// </summary>
    public void ArrowClick(int arrow)
    {
        if (WM.Shift_is_Down)   
            {
            // A keyboard selection is already running, so the cursor moves and its new position
            // becomes the selection's end corner.
            if (WM.XLS_KeyDragON)
                {
                    int row, col;
                        GetCursorCoords(Cursor, arrow, out row, out col);

                        // The cursor is looked up again by name, so it becomes null when the
                        // target cell is not instantiated.
                        Cursor = GameObject.Find("xlsText_" + row + "_" + col);


                         WM.EndRow_xlsDrag = row;
                         WM.EndCol_xlsDrag = col;

                        DrawSelectedCells();

                    Check_OnReady_for_Import();  

                 }

                else
                   {

                    // On the first Shift+arrow press, the cell being edited becomes the anchor.
                    // Its name gives row A and column B; the old highlight is cleared, the start,
                    // end and previous end are all set to that cell, and keyboard selection mode
                    // replaces mouse selection. The arrow itself does not move on this press.
                    if (WM.SelectedEditText != null)
                        {

                                int startIndex = WM.SelectedEditText.name.IndexOf('_') + 1;
                                int endIndex = WM.SelectedEditText.name.LastIndexOf('_') + 1;

                                int A = int.Parse(WM.SelectedEditText.name.Substring(startIndex, endIndex - startIndex - 1));
                                int B = int.Parse(WM.SelectedEditText.name.Substring(endIndex));



                            // OffSelectedCells reads the old corners, so it must run before they
                            // are overwritten below.
                            OffSelectedCells();

                            WM.StartCol_xlsDrag = B;
                            WM.StartRow_xlsDrag = A;
                            WM.EndRow_xlsDrag = A;
                            WM.EndCol_xlsDrag = B;

                            WM.oldEndRow_xlsDrag = A;
                            WM.oldEndCol_xlsDrag = B;

                                 Cursor = WM.SelectedEditText;

                            WM.OffSelected();

                        DrawSelectedCells();

                            // XLS_Select is cleared here, so Check_OnReady_for_Import relies on
                            // XLS_KeyDragON until Shift is released.
                            WM.XLS_KeyDragON = true;
                            WM.XLS_Select = false;
                        }
                    }

            } else
              {
                // When Shift is released, a keyboard selection is turned into a finished selection
                // so the import button can stay enabled.
                if (WM.XLS_KeyDragON)
                {
                    WM.XLS_KeyDragON = false;
                    WM.XLS_Select = true;

                    Check_OnReady_for_Import();
                }


                // Without an edited cell, the keyboard cursor of a finished selection is the
                // starting point; otherwise the edited cell is. Either way the neighbour found by
                // GetCursorCoords is passed to WM.OnSelected by name.
                if ((WM.SelectedEditText == null)  && (WM.XLS_Select) && (Cursor != null))
                {

                    int row, col;
                    GetCursorCoords(Cursor, arrow, out row, out col);

                    WM.OnSelected("xlsText_" + row + "_" + col);

                }
                else if (WM.SelectedEditText != null)
                {
                    int row, col;
                    GetCursorCoords(WM.SelectedEditText, arrow, out row, out col);
                    WM.OnSelected("xlsText_" + row + "_" + col);
                }

            }

    }



    /// <summary>
    /// Parses the cursor's row and column from its name, applies one arrow step within the sheet
    /// bounds, and scrolls the rows container when the target would leave the view. The returned
    /// coordinates stay in range even when the container is not moved.
    /// </summary>
    void GetCursorCoords(GameObject cursor, int arrow, out int row, out int col)


        {
            int startIndex = cursor.name.IndexOf('_') + 1;
            int endIndex = cursor.name.LastIndexOf('_') + 1;

            row = int.Parse(cursor.name.Substring(startIndex, endIndex - startIndex - 1));
            col = int.Parse(cursor.name.Substring(endIndex));


            

        

        // Left (1): the column decreases unless it is already 0. If that cell exists but its
        // position is outside Scroll's rectangle, the container shifts right by the cell width
        // plus 10.
        switch(arrow)
        {
            case 1:

                if (col > 0)
                    {
                        col -= 1;
                    }
                        GameObject Ucell = GameObject.Find("xlsText_" + row + "_" + col);

                    if ((Ucell != null) && !RectTransformUtility.RectangleContainsScreenPoint(Scroll.GetComponent<RectTransform>(), Ucell.transform.position))
                    {

                        Vector3 A = RowsContainer.GetComponent<RectTransform>().localPosition;

                        A.x += Ucell.GetComponent<RectTransform>().rect.width + 10;

                        RowsContainer.GetComponent<RectTransform>().localPosition = A;
                    }

                    break;

            case 2:

                // Right (2): the column grows up to the last one. The cell's right edge is tested,
                // and if it is outside, the container shifts left by the cell width plus 10; a
                // missing cell ends the case without scrolling.
                if (col < Book.Tables[ActivePage].ColumnsCount - 1)
                {
                    col += 1;
                       GameObject Dcell = GameObject.Find("xlsText_" + row + "_" + col);
                       if (Dcell == null) break;
                        Vector2 v2 = new Vector2((Dcell.transform.position.x + Dcell.GetComponent<RectTransform>().rect.width), Dcell.transform.position.y);
                        if (!RectTransformUtility.RectangleContainsScreenPoint(Scroll.GetComponent<RectTransform>(), v2))
                    {

                        Vector3 A = RowsContainer.GetComponent<RectTransform>().localPosition;

                        A.x -= Dcell.GetComponent<RectTransform>().rect.width + 10;

                        RowsContainer.GetComponent<RectTransform>().localPosition = A;
                    }



                }

                break;


            // DOWN -------------
            case 4 :



                // Down (4): the row grows up to the last one. Once it reaches endRowView minus 2
                // (row 11 when endRowView is 13), the container moves up one 26-unit row, so
                // Update then creates the next row.
                if (row < Book.Tables[ActivePage].RowsCount - 1)
                {
                    row += 1;
                }

                if ( row >= (endRowView - 2 ))                       
                {
                    Vector3 A = RowsContainer.GetComponent<RectTransform>().localPosition;
                    A.y += 26 ;

                    RowsContainer.GetComponent<RectTransform>().localPosition = A ;
                }
                break;

            // UP -------------

            case 3:

             

                if (row > 0)
                {
                    row -= 1;
                }

                // Up (3): the row shrinks to no lower than 0. When it is at or below startRowView
                // plus 1, the container moves down one row.
                if (row <= (startRowView + 1))
                {
                    Vector3 A = RowsContainer.GetComponent<RectTransform>().localPosition;
                    A.y -= 26;

                    RowsContainer.GetComponent<RectTransform>().localPosition = A;
                }

                break;

        }
    }

    /// <summary>
    /// Clears the highlight of the current selection rectangle, with the row range limited to the
    /// visible rows. It then drops the mouse selection flag and refreshes the import button, which
    /// stays off unless a keyboard selection is running.
    /// </summary>
    public void OffSelectedCells()
    {

        int startViewRow = GetStartRowView();
        int endViewRow = GetEndRowView();

        int StartRow = WM.StartRow_xlsDrag; 
        int endRow = WM.EndRow_xlsDrag;

        int StartCol = WM.StartCol_xlsDrag;
        int endCol = WM.EndCol_xlsDrag;

        int startRow;
        int endR;

        // With the end at or below the anchor, rows run from max(anchor, first visible) to
        // min(end, end of view); otherwise the same limits apply with anchor and end swapped.
        // Anchor 3, end 40 and a view of rows 10 to 25 give rows 10 to 25.
        if (endRow >= StartRow)
        {
            if (StartRow > startViewRow)
                {  startRow = StartRow; }
                else
                {  startRow = startViewRow; }

            if (endRow > endViewRow)
                {endR = endViewRow;  }
                else
                {  endR = endRow;  }


        }
        else
        {
            if (StartRow > endViewRow)
                { endR = endViewRow; }
                else
                { endR = StartRow; }


            if (endRow > startViewRow )
                { startRow = endRow; }
                else
                { startRow = startViewRow; }

            
        }

        int startCol;
        int EndCol;


        if ( endCol >= StartCol )
        {
            startCol = StartCol;
            EndCol = endCol;
        }
        else
        {
            startCol = endCol;
            EndCol = StartCol;
        }


            for (int col = startCol; col <= EndCol; col++)
            {
               for (int row = startRow; row <= endR; row++)
               {
                        DragCellSelect(row, col, false);
               }
            }

        WM.XLS_Select = false;

        Check_OnReady_for_Import();
    }

    /// <summary>
    /// Paints one cell as selected (highlight color, white text) or unselected (white background,
    /// black text). GameObject.Find returns only active objects, so rows not instantiated and cells
    /// hidden by On_Off_Cells are skipped.
    /// </summary>
    void DragCellSelect(int row, int col, bool ON)
    {
        if (ON)
            {
                GameObject cell = GameObject.Find("xlsCell_" + row + "_" + col);

                if (cell != null)
                    {
                        cell.GetComponent<Image>().color = WM.hColor;
                          cell.transform.GetChild(0).GetComponent<Image>().color = WM.hColor;
                        cell.GetComponentInChildren<Text>().gameObject.GetComponentInChildren<Image>().color = WM.hColor;
                        // BlinkScript's bl and wh colors follow the same scheme: white on the
                        // highlight color, or black on white.
                        cell.GetComponentInChildren<Text>().gameObject.GetComponentInChildren<BlinkScript>().bl = Color.white;
                        cell.GetComponentInChildren<Text>().gameObject.GetComponentInChildren<BlinkScript>().wh = WM.hColor;
                        cell.GetComponentInChildren<Text>().color = Color.white;
                }
                
           }
           else
           {
                GameObject cell = GameObject.Find("xlsCell_" + row + "_" + col);

                if (cell != null)
                    {
                        cell.GetComponent<Image>().color = Color.white;
                    cell.transform.GetChild(0).GetComponent<Image>().color = Color.white;
                    cell.GetComponentInChildren<Text>().gameObject.GetComponentInChildren<Image>().color = Color.white;
                    cell.GetComponentInChildren<Text>().gameObject.GetComponentInChildren<BlinkScript>().bl = Color.black;
                    cell.GetComponentInChildren<Text>().gameObject.GetComponentInChildren<BlinkScript>().wh = Color.white;
                    cell.GetComponentInChildren<Text>().color = Color.black;
                }
            }

    }

    /// <summary>
    /// Switches between parts and snips mode, redraws the sheet with the matching dropdowns, and
    /// carries the length, width and quantity columns over from the other mode's addresses.
    /// </summary>
    public void PartsSnipsToggleChange()
    {
         if (PartsToggle.isOn)
         {
                PartsTitle.color = Color.white;
                SnipsTitle.color = Color.black;

                LOAD_PARTS_CHECK = true;
                
                // DrawTable destroys the old headers immediately, so GetChild below reaches the
                // new ones by column index.
                DrawTable(ActivePage);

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

        }   else
        {
                PartsTitle.color = Color.black;
                SnipsTitle.color = Color.white;

                LOAD_PARTS_CHECK = false;
                DrawTable(ActivePage);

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

        // Only a finished mouse selection triggers the refresh here.
        if ( startOn )
        {
            if (WM.XLS_Select)
            {
                Check_OnReady_for_Import();
            }
        }

    }

    /// <summary>
    /// Converts the selected rectangle of the active sheet into parts or snips of the current
    /// order. It fixes the unit, quantity multiplier and template edging markers, checks each row
    /// and adds the valid ones, and recomputes the order results. It then resets the shared
    /// selection and shows window 3 for parts or 4 for snips; rows that fail a check are skipped
    /// without a message.
    /// </summary>
    public void Import()
       {
        // The unit code comes from the toggles: 1 mm, 4 cm, 2 decimal inches, 3 fractional inches,
        // and 1 if none is on.
        int unit_Imp = 1;

        if (MMToggle.isOn)
        {
            unit_Imp = 1;
        }
        else if (SMToggle.isOn)
        {
            unit_Imp = 4;
        }
        else if (DIToggle.isOn)
        {
            unit_Imp = 2;
        }
        else if (IIToggle.isOn)
        {
            unit_Imp = 3;
        }

        D("Order Units " + GP.order.parameters.Units.ToString() + " Import_Units " + unit_Imp.ToString());

        // When the imported unit differs from the order's, the order and GP.Sheets are passed to
        // Sk_Utils.ChangeUnits with the imported unit before any row is added, and GP.Sheets is
        // replaced by its output.
        if (GP.order.parameters.Units != unit_Imp)
        {
            Sk_Utils.ChangeUnits(GP.order, GP.Sheets, unit_Imp, out GP.Sheets);
        }

        int _qty;
        // The quantity multiplier comes from Qty_IF; text that does not parse yields 0, and 0 or
        // less becomes 1.
        Int32.TryParse(Qty_IF.text, out _qty);

        if ( _qty <= 0)
        {
            _qty = 1;
        }

        // Default markers for the template edging match. RedKit and Basis replace them with the
        // two thickness texts and also store the edging names and thicknesses in the order
        // parameters.
        string edge1_s = "--------";
        string edge2_s = "========";


        if ((ActiveTemplate == XLS_Template.RedKit) || (ActiveTemplate == XLS_Template.Basis))
        {
            GP.order.parameters.Edging1Note = E1_Name.text;
            GP.order.parameters.Edging1 = E1_Thick.text;
            GP.order.parameters.Edging2Note = E2_Name.text;
            GP.order.parameters.Edging2 = E2_Thick.text;

            edge1_s = E1_Thick.text;
            edge2_s = E2_Thick.text;
        }

        // The template is remembered for the next Start.
        PlayerPrefs.SetInt("XLS_TEMPLATE", (int)ActiveTemplate ); 



        // The selection corners are sorted so the loops run from low to high whatever direction
        // the user dragged.
        int startRow = WM.StartRow_xlsDrag;
        int endRow = WM.EndRow_xlsDrag;
        int startCol = WM.StartCol_xlsDrag;
        int endCol = WM.EndCol_xlsDrag;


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



         List<XLS_Row> rows = Book.Tables[ActivePage].Rows;

        if ((LOAD_PARTS_CHECK)) 
        {
            // New part numbers continue from the current part count, so with 5 parts already
            // present the first imported part gets Npart 6.
            int tempCounter = GP.order.Parts.Count;

            

            int PARTS_LENGTH_COLUMN_ADR = PARTS_LENGTH_COLUMN_ADRES;
            int PARTS_WIDTH_COLUMN_ADR = PARTS_WIDTH_COLUMN_ADRES;
            int PARTS_COUNT_COLUMN_ADR = PARTS_COUNT_COLUMN_ADRES;
            int PARTS_NAME_COLUMN_ADR = PARTS_NAME_COLUMN_ADRES;
            int PARTS_ROTATE_COLUMN_ADR = PARTS_ROTATE_COLUMN_ADRES;

            int PAMT = 0;

            bool rowCheck;

            string _t = "";
            string _w = "";


            for (int rowN = startRow; rowN <= endRow; rowN++)
            {

                // A row needs non-empty length and width cells; GetCellValue returns null for an
                // unassigned column or a short row.
                rowCheck = true;

                // Check

                if (GetCellValue(rows[rowN], PARTS_LENGTH_COLUMN_ADR) == "" | GetCellValue(rows[rowN], PARTS_LENGTH_COLUMN_ADR) == null)
                    {
                        rowCheck = false;
                    }
                

                if (GetCellValue(rows[rowN], PARTS_WIDTH_COLUMN_ADR) == "" | GetCellValue(rows[rowN], PARTS_WIDTH_COLUMN_ADR) == null)
                    {
                        rowCheck = false;
                    }

               Debug.Log("ROW " + rowN + " 1  rowCheck = " + rowCheck);
               Debug.Log("Value in cell   L " + GetCellValue(rows[rowN], PARTS_LENGTH_COLUMN_ADR) + "   W " + GetCellValue(rows[rowN], PARTS_WIDTH_COLUMN_ADR));

                if (rowCheck)
                {
                    // Length and width are normalized by Sk_Utils.Correct_String for the unit
                    // before validation, and these corrected strings are what the part stores.
                    _t = Sk_Utils.Correct_String(rows[rowN].Cells[PARTS_LENGTH_COLUMN_ADR].value, unit_Imp);
                    _w = Sk_Utils.Correct_String(rows[rowN].Cells[PARTS_WIDTH_COLUMN_ADR].value, unit_Imp);

                    Debug.Log("CORECTED L " + _t + "    W " + _w);

                    // Millimeters must parse as floats with the invariant culture. The other units
                    // go through Sk_Utils.CheckString with an upper limit, and only return codes 0
                    // and 3 are accepted for both length and width.
                    switch (unit_Imp)
                        {
                        case 1:
                            if ( !float.TryParse(_t, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float ch) 
                                || !float.TryParse(_w, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float chw))
                            {
                                rowCheck = false;
                            }
                            break;

                        case 4:

                            int SANT_CHECK_L = Sk_Utils.CheckString(_t, unit_Imp, 1000000);
                            int SANT_CHECK_W = Sk_Utils.CheckString(_w, unit_Imp, 1000000);

                            if ((SANT_CHECK_L == 0) || (SANT_CHECK_L == 3))
                                {
                                    if ((SANT_CHECK_W == 0) || (SANT_CHECK_W == 3))
                                        {
                                        }
                                        else
                                        {
                                            rowCheck = false;
                                        }
                                }
                                else
                                {
                                    rowCheck = false;
                                }

                            break;

                        case 2:

                            int DI_CHECK_L = Sk_Utils.CheckString(_t, unit_Imp, 10000000);
                            int DI_CHECK_W = Sk_Utils.CheckString(_w, unit_Imp, 10000000);

                            Debug.Log("CHECK 2 >> " + DI_CHECK_L.ToString() + "   " + DI_CHECK_W.ToString());

                            if ((DI_CHECK_L == 0) || (DI_CHECK_L == 3))
                            {
                                if ((DI_CHECK_W == 0) || (DI_CHECK_W == 3))
                                {
                                }
                                else
                                {
                                    rowCheck = false;
                                }
                            }
                            else
                            {
                                rowCheck = false;
                            }

                            break;

                    case 3:

                            int II_CHECK_L = Sk_Utils.CheckString(_t, unit_Imp, 10000000);
                            int II_CHECK_W = Sk_Utils.CheckString(_w, unit_Imp, 10000000);

                            if ((II_CHECK_L == 0) || (II_CHECK_L == 3))
                                {
                                    if ((II_CHECK_W == 0) || (II_CHECK_W == 3))
                                        {
                                        }
                                        else
                                        {
                                            rowCheck = false;
                                        }
                                }
                                else
                                {
                                    rowCheck = false;
                                }

                            break;
                    }

                }

                if (rowCheck)
                {
                    tempCounter++;


                    Part tempPart = new Part();


                    tempPart.Npart = tempCounter;
                    tempPart._length = _t;
                    tempPart._width = _w;

                    // Length_U and Width_U are computed from the corrected strings in the imported
                    // unit, and Sq_U is their product.
                    tempPart.Length_U = Sk_Utils.GetSize_in_U(tempPart._length, unit_Imp);
                    tempPart.Width_U = Sk_Utils.GetSize_in_U(tempPart._width, unit_Imp);

                    tempPart.Sq_U = tempPart.Length_U * tempPart.Width_U;


                    // Amount is the row's quantity times the multiplier, so 3 in the cell with
                    // Qty_IF at 2 gives 6; a missing or non-integer quantity gives 0.
                    if ((PARTS_COUNT_COLUMN_ADR >= 0) && Int32.TryParse(GetCellValue(rows[rowN], PARTS_COUNT_COLUMN_ADR), out PAMT))
                    {
                        tempPart.Amount = PAMT * _qty;
                    }
                    else
                    {
                        tempPart.Amount = 0;
                    }



                    // The name comes from its column when one is assigned; a short row yields an
                    // empty name.
                    if ((PARTS_NAME_COLUMN_ADR >= 0) && (GetCellValue(rows[rowN], PARTS_NAME_COLUMN_ADR) != null))
                    {
                        tempPart.Name = rows[rowN].Cells[PARTS_NAME_COLUMN_ADR].value;
                    }
                    else
                    {
                        tempPart.Name = "";
                    }


                    // Rotation rules differ by template. Blanc turns on any cell that is not null,
                    // empty or a single space; RedKit turns on unless the cell equals one of the
                    // three listed spellings; Basis sets nothing here, so Turn keeps what new
                    // Part() gives it.
                    if (PARTS_ROTATE_COLUMN_ADR >= 0)
                    {

                        string tStr = GetCellValue(rows[rowN], PARTS_ROTATE_COLUMN_ADR);

                        if (ActiveTemplate == XLS_Template.Blanc)
                        {
                            if ((tStr != null) && (tStr != "") && (tStr != " "))
                            {
                                tempPart.Turn = true;
                            }
                            else
                            {
                                tempPart.Turn = false;
                            }
                        }
                       else if (ActiveTemplate == XLS_Template.RedKit)
                        {
                            if ( (tStr == "НЕТ") || (tStr == "Нет") || (tStr == "нет") )
                            {
                                tempPart.Turn = false;
                            }
                            else
                            {
                                tempPart.Turn = true;
                            }
                        }
                    }

                    tempPart.PP = false;




                    // One placeholder Coord is added per piece, so a part with Amount 6 gets 6
                    // entries and Amount 0 gets none.
                    tempPart.Coords = new List<Coord>();

                    Coord tempCoord;

                    for (int i = 1; i <= (tempPart.Amount); i++)
                        {
                        tempCoord = new Coord(0, 0, -1, -1, false, false, false);  
                        tempPart.Coords.Add(tempCoord);
                        }



                    int e1;
                    int e2;
                    int e3;
                    int e4;

                    // e1 to e4 collect marks for the first edging and sl1, sl2, sw1, sw2 for the
                    // second, on the length sides (e1, e2, sl*) and the width sides (e3, e4, sw*).
                    e1 = 0;
                    e2 = 0;
                    e3 = 0;
                    e4 = 0;


                    int sl1 = 0;
                    int sl2 = 0;
                    int sw1 = 0;
                    int sw2 = 0;

                    int eLength = 0;
                    int eWidth = 0;

                     // For RedKit and Basis, a column counts when its cell equals edge1_s (first
                     // edging) or edge2_s (second edging) exactly, whichever tip column it was
                     // assigned to.
                     if ((ActiveTemplate == XLS_Template.Basis) || (ActiveTemplate == XLS_Template.RedKit) )
                    {

                       if ((PARTS_EDGING_L1_T1 >= 0) && (GetCellValue(rows[rowN], PARTS_EDGING_L1_T1) == edge1_s))
                            { e1++; }

                        if ((PARTS_EDGING_L2_T1 >= 0) && (GetCellValue(rows[rowN], PARTS_EDGING_L2_T1) == edge1_s))
                            { e2++; }

                        if ((PARTS_EDGING_L1_T1 >= 0) && (GetCellValue(rows[rowN], PARTS_EDGING_L1_T1) == edge2_s))
                            { sl1++; }

                        if ((PARTS_EDGING_L2_T1 >= 0) && (GetCellValue(rows[rowN], PARTS_EDGING_L2_T1) == edge2_s))
                            { sl2++; }

                        if ((PARTS_EDGING_L1_T2 >= 0) && (GetCellValue(rows[rowN], PARTS_EDGING_L1_T2) == edge1_s))
                            { e1++; }

                        if ((PARTS_EDGING_L2_T2 >= 0) && (GetCellValue(rows[rowN], PARTS_EDGING_L2_T2) == edge1_s))
                            { e2++; }

                        if ((PARTS_EDGING_L1_T2 >= 0) && (GetCellValue(rows[rowN], PARTS_EDGING_L1_T2) == edge2_s))
                            { sl1++; }

                        if ((PARTS_EDGING_L2_T2 >= 0) && (GetCellValue(rows[rowN], PARTS_EDGING_L2_T2) == edge2_s))
                            { sl2++; }


                        if ((PARTS_EDGING_W1_T1 >= 0) && (GetCellValue(rows[rowN], PARTS_EDGING_W1_T1) == edge1_s))
                            { e3++; }

                        if ((PARTS_EDGING_W2_T1 >= 0) && (GetCellValue(rows[rowN], PARTS_EDGING_W2_T1) == edge1_s))
                            { e4++; }

                        if ((PARTS_EDGING_W1_T1 >= 0) && (GetCellValue(rows[rowN], PARTS_EDGING_W1_T1) == edge2_s))
                            { sw1++; }

                        if ((PARTS_EDGING_W2_T1 >= 0) && (GetCellValue(rows[rowN], PARTS_EDGING_W2_T1) == edge2_s))
                            { sw2++; }

                        if ((PARTS_EDGING_W1_T2 >= 0) && (GetCellValue(rows[rowN], PARTS_EDGING_W1_T2) == edge1_s))
                            { e3++; }
                     
                        if ((PARTS_EDGING_W2_T2 >= 0) && (GetCellValue(rows[rowN], PARTS_EDGING_W2_T2) == edge1_s))
                            { e4++; }

                        if ((PARTS_EDGING_W1_T2 >= 0) && (GetCellValue(rows[rowN], PARTS_EDGING_W1_T2) == edge2_s))
                            { sw1++; }

                        if ((PARTS_EDGING_W2_T2 >= 0) && (GetCellValue(rows[rowN], PARTS_EDGING_W2_T2) == edge2_s))
                            { sw2++; }

                    }
                    else
                    {
                        // For Blanc, tip 1 columns feed the first edging and tip 2 columns the
                        // second, with each cell read by GetEdgingValue as 0, 1 or 2.
                        if ((PARTS_EDGING_L1_T1 >= 0))
                            { e1 = GetEdgingValue(GetCellValue(rows[rowN], PARTS_EDGING_L1_T1)); }

                        if ((PARTS_EDGING_L2_T1 >= 0))
                            { e2 = GetEdgingValue(GetCellValue(rows[rowN], PARTS_EDGING_L2_T1)); }

                        if ((PARTS_EDGING_L1_T2 >= 0))
                            { sl1 = GetEdgingValue(GetCellValue(rows[rowN], PARTS_EDGING_L1_T2)); }

                        if ((PARTS_EDGING_L2_T2 >= 0))
                            { sl2 = GetEdgingValue(GetCellValue(rows[rowN], PARTS_EDGING_L2_T2)); }



                        if ((PARTS_EDGING_W1_T1 >= 0))
                            { e3 = GetEdgingValue(GetCellValue(rows[rowN], PARTS_EDGING_W1_T1)); }

                        if ((PARTS_EDGING_W2_T1 >= 0))
                            { e4 = GetEdgingValue(GetCellValue(rows[rowN], PARTS_EDGING_W2_T1)); }

                        if ((PARTS_EDGING_W1_T2 >= 0))
                            { sw1 = GetEdgingValue(GetCellValue(rows[rowN], PARTS_EDGING_W1_T2)); }

                        if ((PARTS_EDGING_W2_T2 >= 0))
                            { sw2 = GetEdgingValue(GetCellValue(rows[rowN], PARTS_EDGING_W2_T2)); }
                    }



                    // Each side's two slots are summed and capped at 2, the number of edges
                    // running in that direction.
                    e1 += e2;
                    if (e1 > 2) { e1 = 2; }

                    sl1 = sl2 + sl1;


                    if (sl1 > 2) { sl1 = 2; }


                    e3 += e4;
                    if (e3 > 2) { e3 = 2; }

                    sw1 = sw2 + sw1;
                    if (sw1 > 2) { sw1 = 2; }



                    // Edging code per direction from the (first, second) counts: (0,0) gives 0,
                    // (1,0) gives 1, a first count of 2 gives 2, (0,1) gives 3, (0,2) gives 4 and
                    // (1,1) gives 5. Any other pair, such as (1,2), leaves the code at 0.
                    if ((e1 == 0) && (sl1 == 0 ))
                    {
                        eLength = 0;                                    
                    }
                    else if ((e1 == 0) && (sl1== 1))
                    {
                        eLength = 3;
                    }
                    else if ((e1 == 0) && (sl1 == 2))
                    {
                        eLength = 4;
                    }
                    else if ((e1 == 1) && (sl1 == 0))
                    {
                        eLength = 1;
                    }
                    else if ((e1 == 1) && (sl1 == 1))
                    {
                        eLength = 5;
                    }
                    else if (e1 == 2)
                    {
                        eLength = 2;
                    }




                    // Same table for the width sides, using e3 and sw1.
                    if ((e3 == 0) && (sw1 == 0))
                    {
                        eWidth = 0;
                    }
                    else if ((e3 == 0) && (sw1 == 1))
                    {
                        eWidth = 3;
                    }
                    else if ((e3 == 0) && (sw1 == 2))
                    {
                        eWidth = 4;
                    }
                    else if ((e3 == 1) && (sw1 == 0))
                    {
                        eWidth = 1;
                    }
                    else if ((e3 == 1) && (sw1 == 1))
                    {
                        eWidth = 5;
                    }
                    else if (e3 == 2)
                    {
                        eWidth = 2;
                    }



                    tempPart.ELength = eLength;
                    tempPart.EWidth = eWidth;




                    // Groove counts per direction come from GetGrooves, each from 0 to 2.
                    GetGrooves(rows[rowN], out tempPart.ESlotsLength, out tempPart.ESlotsWidth); 


                    // Each part gets a color from Sk_Utils.GetPartNEWColor before it is appended
                    // to GP.order.Parts.
                    tempPart.color = Sk_Utils.GetPartNEWColor();

                    GP.order.Parts.Add(tempPart); 
                       
                }


            }


        }
        else
        {
            // Snips branch: length and width must be non-empty, then they are validated per unit.
            int SNIPS_LENGTH_COLUMN_ADR = SNIPS_LENGTH_COLUMN_ADRES;
            int SNIPS_WIDTH_COLUMN_ADR = SNIPS_WIDTH_COLUMN_ADRES;
            int SNIPS_COUNT_COLUMN_ADR = SNIPS_COUNT_COLUMN_ADRES;


            int SAMT = 0;

            bool rowCheck;

            for (int rowN = startRow; rowN <= endRow; rowN++)
            {
                rowCheck = true;

                if (rows[rowN].Cells[SNIPS_LENGTH_COLUMN_ADR].value == "" | rows[rowN].Cells[SNIPS_LENGTH_COLUMN_ADR].value == null)
                {
                    rowCheck = false;
                }
                
                if (rows[rowN].Cells[SNIPS_WIDTH_COLUMN_ADR].value == "" | rows[rowN].Cells[SNIPS_WIDTH_COLUMN_ADR].value == null)
                {
                    rowCheck = false;
                }


                if (rowCheck)
                {
                    switch (unit_Imp)
                    {
                        case 1:

                            // Millimeter snips must parse as whole integers, so 500 passes and
                            // 500.5 does not.
                            if ( !Int32.TryParse(rows[rowN].Cells[SNIPS_LENGTH_COLUMN_ADR].value, out int chSLMI) 
                                || !Int32.TryParse(rows[rowN].Cells[SNIPS_WIDTH_COLUMN_ADR].value, out int chSWMI ))
                              {
                                rowCheck = false;
                              }
                           
                            break;

                        // For the other units, CheckString must return code 0 or 3 with limit
                        // 10000, and the value converted by ConvertSize with target 1 must parse
                        // as an integer.
                        case 4:


                            string chStr = rows[rowN].Cells[SNIPS_LENGTH_COLUMN_ADR].value;
                            string chStr2 = rows[rowN].Cells[SNIPS_WIDTH_COLUMN_ADR].value;


                            int SANT_CHECK_L = Sk_Utils.CheckString(chStr, unit_Imp, 10000);
                            int SANT_CHECK_W = Sk_Utils.CheckString(chStr2, unit_Imp, 10000);

                            if ((SANT_CHECK_L == 0) || (SANT_CHECK_L == 3))
                            {
                                if ((SANT_CHECK_W == 0) || (SANT_CHECK_W == 3))
                                {
                                    if (!Int32.TryParse(Sk_Utils.ConvertSize(chStr, unit_Imp, 1), out int tempSL) 
                                        || !Int32.TryParse(Sk_Utils.ConvertSize(chStr2, unit_Imp, 1), out int tempSW))
                                    {
                                        rowCheck = false;
                                    }
                                }
                                else
                                {
                                    rowCheck = false;
                                }

                            }
                            else
                            {
                                rowCheck = false;
                            }
                            

                            break;

                        case 2:


                            string chStr3 = rows[rowN].Cells[SNIPS_LENGTH_COLUMN_ADR].value; 
                            string chStr4 = rows[rowN].Cells[SNIPS_WIDTH_COLUMN_ADR].value;


                            int DI_CHECK_L = Sk_Utils.CheckString(chStr3, unit_Imp, 10000);
                            int DI_CHECK_W = Sk_Utils.CheckString(chStr4, unit_Imp, 10000);

                            if ((DI_CHECK_L == 0) || (DI_CHECK_L == 3))
                            {
                                if ((DI_CHECK_W == 0) || (DI_CHECK_W == 3))
                                {
                                        if (!Int32.TryParse(Sk_Utils.ConvertSize(chStr3, unit_Imp, 1), out int tempSL) 
                                            || !Int32.TryParse(Sk_Utils.ConvertSize(chStr4, unit_Imp, 1), out int tempSW))
                                        {
                                            rowCheck = false;
                                        }
                                }
                                else
                                {
                                    rowCheck = false;
                                }

                            }
                            else
                            {
                                rowCheck = false;
                            }

                            break;

                        case 3:

                            string chStr5 = rows[rowN].Cells[SNIPS_LENGTH_COLUMN_ADR].value;
                            string chStr6 = rows[rowN].Cells[SNIPS_WIDTH_COLUMN_ADR].value;

                            int II_CHECK_L = Sk_Utils.CheckString(chStr5, unit_Imp, 10000);
                            int II_CHECK_W = Sk_Utils.CheckString(chStr6, unit_Imp, 10000);

                            if ((II_CHECK_L == 0) || (II_CHECK_L == 3))
                            {
                                if ((II_CHECK_W == 0) || (II_CHECK_W == 3))
                                {
                                    if (!Int32.TryParse(Sk_Utils.ConvertSize(chStr5, unit_Imp, 1), out int tempSL) 
                                        || !Int32.TryParse(Sk_Utils.ConvertSize(chStr6, unit_Imp, 1), out int tempSW))
                                    {
                                        rowCheck = false;
                                    }
                                }
                                else
                                {
                                    rowCheck = false;
                                }

                            }
                            else
                            {
                                rowCheck = false;
                            }

                            break;
                    }
                }
                   
                


                if ( rowCheck)
                {
                    Snip sn = new Snip();

                    // Snips store the raw cell strings rather than corrected ones, and use the
                    // sheet quantity without the Qty_IF multiplier.
                    sn._length = (rows[rowN].Cells[SNIPS_LENGTH_COLUMN_ADR].value);
                    sn._width = (rows[rowN].Cells[SNIPS_WIDTH_COLUMN_ADR].value);

                    sn.Length_U = Sk_Utils.GetSize_in_U(sn._length, unit_Imp);
                    sn.Width_U = Sk_Utils.GetSize_in_U(sn._width, unit_Imp);

                    sn.Sq_U = sn.Length_U * sn.Width_U;


                    if ((SNIPS_COUNT_COLUMN_ADR >= 0) && (Int32.TryParse((rows[rowN].Cells[SNIPS_COUNT_COLUMN_ADR].value), out  SAMT)))
                    {
                        sn.Amount = SAMT;
                    }
                    else
                    {
                        sn.Amount = 0;
                    }

                    // New snips start uncut and are not marked as offcuts.
                    sn.nCutted = 0;
                    sn.offcut = false;

                    GP.order.Snips.Add(sn); 

                }
            }

        }



        // Order totals are recomputed once, after all rows are added.
        Sk_Utils.GetResultsOrder(GP.order);



        // All shared selection corners go back to -1, so the next window opens with no selection.
        WM.StartRow_xlsDrag = -1;
        WM.StartCol_xlsDrag = -1;
        WM.EndRow_xlsDrag = -1;
        WM.EndCol_xlsDrag = -1;

        WM.oldEndRow_xlsDrag = -1;
        WM.oldEndCol_xlsDrag = -1;

        // Column choices are saved only when SaveColumnsToggle is on.
        SaveColumns_Pref();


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
    /// Sums the groove marks of the two length columns and of the two width columns, each read by
    /// GetGroves_in_Cell, and caps each sum at 2. With 1 in one length column and = in the other,
    /// Gr_L is 3 and is capped to 2.
    /// </summary>
    void GetGrooves(XLS_Row Row, out int Gr_L, out int Gr_W)
    {
        Gr_L = 0;
        Gr_W = 0;

        if (PARTS_GROOVES_L1 >= 0)
            { Gr_L = GetGroves_in_Cell(GetCellValue(Row, PARTS_GROOVES_L1)); }
       

        if (PARTS_GROOVES_L2 >= 0)
            { Gr_L += GetGroves_in_Cell(GetCellValue(Row, PARTS_GROOVES_L2)); }
        

        if (PARTS_GROOVES_W1 >= 0)
            { Gr_W = GetGroves_in_Cell(GetCellValue(Row, PARTS_GROOVES_W1)); }
        

        if (PARTS_GROOVES_W2 >= 0)
            { Gr_W += GetGroves_in_Cell(GetCellValue(Row, PARTS_GROOVES_W2)); }

        if (Gr_L > 2) { Gr_L = 2; }

        if (Gr_W > 2) { Gr_W = 2; }

        return;
    }


    /// <summary>
    /// Returns null for a negative index (an unassigned address) or a column past the row's last
    /// cell, so callers can pass -1 addresses without a range check.
    /// </summary>
    private string GetCellValue(XLS_Row row, int col)
    {
        if ((col < 0) || (col >= row.Cells.Count)) { return null; }
        return row.Cells[col].value;
    }

    /// <summary>
    /// Maps a groove cell to 0, 1 or 2 after removing every space. Null, empty, "0" and the three
    /// listed words give 0; "1", the listed word and the dash marks give 1; "2" and "=" give 2; any
    /// other non-empty text counts as 1.
    /// </summary>
    int GetGroves_in_Cell(string CellValue)
    {
        int out_gr = 0;

        Debug.Log("GG Value = -" + CellValue + "-");

        // Removing a space shifts the rest of the string left, so i is decremented to recheck the
        // same index; " 2 " becomes "2".
        for (int i = 0; (CellValue != null) && (i < CellValue.Length); i++)
            {
                if (CellValue[i].Equals(' '))
                {
                    CellValue = CellValue.Remove(i, 1);
                    i--;
                }
            }
       
            if ((CellValue == null) || (CellValue == "") || (CellValue.Equals("0")) || (CellValue.Equals(" ")) || (CellValue.Equals("НЕТ")) || (CellValue.Equals("нет")) || (CellValue.Equals("Нет")))
            {
                out_gr = 0;
            }
            else if ((CellValue.Equals("1")) || (CellValue.Equals("ПРОПИЛ")) || (CellValue.Equals("-")) || (CellValue.Equals("_")) || (CellValue.Equals("—")))
            {
                out_gr = 1;
            }
            else if ((CellValue.Equals("2")) || (CellValue.Equals("=")))
            {
                out_gr = 2;
            }
            else
            {
                out_gr = 1;
            }

        Debug.Log("GG Value = -" + CellValue + "-   res = " + out_gr);

        return out_gr;
    }

    /// <summary>
    /// Clears the shared selection corners, as Import does, and switches back to window 1 without
    /// touching the order.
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
    /// Same mapping as GetGroves_in_Cell without the word forms. Nothing or "0" gives 0, "1" and
    /// the dash marks give 1, "2" and "=" give 2, and any other text, such as "abc", gives 1.
    /// </summary>
    int GetEdgingValue(string CellValue)
    {
        int out_ed = 0;

        for (int i = 0; (CellValue != null) && (i < CellValue.Length); i++)
        {
            if (CellValue[i].Equals(' '))
            {
                CellValue = CellValue.Remove(i, 1);
                i--;
            }
        }
                                                                                                

        if ((CellValue == null) || (CellValue == "") || (CellValue.Equals("0")) || (CellValue.Equals(" ")))
        {
            out_ed = 0;
        }
        else if ( (CellValue.Equals("1")) || (CellValue.Equals("-")) || (CellValue.Equals("_")) || (CellValue.Equals("—")) )
        {
            out_ed = 1;
        } 
        else if ((CellValue.Equals("2")) || (CellValue.Equals("=")))
        {
            out_ed = 2;
        }
           
        else
        {
            out_ed = 1; 
        }

        return out_ed; 
    }




    // Not used -------------------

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
    /// Clearing startOn makes the guarded handlers return at once if UI callbacks still arrive
    /// while the window is being torn down.
    /// </summary>
    void OnDestroy()
    {
        startOn = false;
    }




    /// <summary>
    /// Applies a column layout; tTemp 0, 1 and 2 select Blanc, RedKit and Basis, one less than the
    /// enum values. All headers are reset to not selected first. Blanc leaves them so and hides the
    /// edging panel, while the other two preset fixed columns in parts mode and show the panel.
    /// </summary>
    public void Template_Click(int tTemp)
    {
        XLS_Template T = XLS_Template.Blanc;

        switch (tTemp)
        {
            case 0: T = XLS_Template.Blanc;
                    break;
            case 1: T = XLS_Template.RedKit;
                    break;
            case 2: T = XLS_Template.Basis;
                    break;
        }



        int POS_L;
        int POS_W;
        int POS_N; // Qty
        int POS_NAME;
        int L1_T1_POS;
        int L1_T2_POS;
        int base_L1_POS;
        int base_L2_POS;
        int POS_T;
        int Temp_i;

        for (int i = 0; i < Table_Headers.Count; i++)
        {
            Table_Headers[i].GetComponentInChildren<Dropdown>().value = 0;
        }


        // The defaults equal the RedKit layout; an unknown tTemp keeps Blanc, so these values go
        // unused in that case.
        POS_L = 3;
        POS_W = 4;
        POS_N = 5; //Qty
        POS_NAME = 1;
        L1_T1_POS = 7;
        L1_T2_POS = 8;
        base_L1_POS = 9;
        base_L2_POS = 10;


        POS_T = 12; // Turn

        Temp_i = 11; // PAZ


            
        switch (T)
        {
            case XLS_Template.RedKit:
                POS_L = 3;
                POS_W = 4;
                POS_N = 5; //Qty
                POS_NAME = 1;
                L1_T1_POS = 7;
                L1_T2_POS = 8;
                base_L1_POS = 9;
                base_L2_POS = 10;


                POS_T = 12; // Turn

                Temp_i = 11; // PAZ


                break;
            case XLS_Template.Basis:
                POS_L = 2;
                POS_W = 3;
                POS_N = 1; //Qty
                POS_NAME = 0;
                L1_T1_POS = 4;
                L1_T2_POS = 5;
                base_L1_POS = 6;
                base_L2_POS = 7;

                POS_T = 9; // Turn

                Temp_i = 8; // PAZ


                break;
        }


        if (T == XLS_Template.Blanc)
        {
            Template_Edging_Panel.SetActive(false);
        }
        else
        {
            if (LOAD_PARTS_CHECK)
            {
                // Each preset applies only when the sheet has that column, so a narrow sheet gets
                // a partial layout.
                if (Table_Headers.Count - 1 >= POS_L)
                {
                    Table_Headers[POS_L].GetComponentInChildren<Dropdown>().value = P_DD_Length;
                }

                if (Table_Headers.Count - 1 >= POS_W)
                {
                    Table_Headers[POS_W].GetComponentInChildren<Dropdown>().value = P_DD_Width;
                }


                if (Table_Headers.Count - 1 >= POS_N)
                {
                    Table_Headers[POS_N].GetComponentInChildren<Dropdown>().value = P_DD_Qty;
                }

                if (Table_Headers.Count - 1 >= POS_NAME)
                {
                    Table_Headers[POS_NAME].GetComponentInChildren<Dropdown>().value = P_DD_Name;
                }


                // Both length edging columns get the tip 1 length choice and both width columns
                // the tip 1 width choice; the address scan treats each pair as the first and
                // second slot.
                if (Table_Headers.Count - 1 >= L1_T1_POS)
                {
                    Table_Headers[L1_T1_POS].GetComponentInChildren<Dropdown>().value = P_DD_L_T1;
                }

                if (Table_Headers.Count - 1 >= L1_T2_POS)
                {
                    Table_Headers[L1_T2_POS].GetComponentInChildren<Dropdown>().value = P_DD_L_T1;
                }

                if (Table_Headers.Count - 1 >= base_L1_POS)
                {
                    Table_Headers[base_L1_POS].GetComponentInChildren<Dropdown>().value = P_DD_W_T1;
                }

                if (Table_Headers.Count - 1 >= base_L2_POS)
                {
                    Table_Headers[base_L2_POS].GetComponentInChildren<Dropdown>().value = P_DD_W_T1;
                }

                if (Table_Headers.Count - 1 >= POS_T)
                {
                    Table_Headers[POS_T].GetComponentInChildren<Dropdown>().value = P_DD_Turn;
                }

                if (Table_Headers.Count - 1 >= Temp_i)
                {
                    Table_Headers[Temp_i].GetComponentInChildren<Dropdown>().value = P_DD_PAZ_L;
                }
            }

            Template_Edging_Panel.SetActive(true);
        }

        // The chosen template takes effect for Import from here on, and is written to PlayerPrefs
        // when Import runs.
        ActiveTemplate = T;
    }
    

    // Select all Rows
    public void Select_All_Rows()
        {
        // Selects the whole sheet: corners go from 0,0 to the last row and column, the keyboard
        // cursor and any edit selection are cleared, the highlight is drawn, and the result is
        // marked as a finished mouse selection. DrawSelectedCells clears from the previous end
        // stored in WindowsManager before painting.
        XLS_Table Table = Book.Tables[ActivePage];

        int last_row = Table.RowsCount;
        int last_col = Table.ColumnsCount;

        Debug.Log("Sel All Rows = " + last_row + " Col = " + last_col + " Page " + ActivePage);

        WM.StartCol_xlsDrag = 0;
        WM.StartRow_xlsDrag = 0;

        WM.EndRow_xlsDrag = last_row - 1;
        WM.EndCol_xlsDrag = last_col - 1;

        Cursor = null;


        WM.OffSelected();

        DrawSelectedCells();
        WM.XLS_DragON = false;

        WM.XLS_Select = true;

        Check_OnReady_for_Import();

    }

   /// <summary>
   /// Writes every parts address, -1 included, to PlayerPrefs when the save toggle is on. Snips
   /// addresses are not written; LoadColumns_Pref reads the parts length, width and quantity keys
   /// in both modes.
   /// </summary>
   void SaveColumns_Pref()
    {
        if (SaveColumnsToggle.isOn)
        {
            PlayerPrefs.SetInt("PARTS_LENGTH_COLUMN_ADRES", PARTS_LENGTH_COLUMN_ADRES);
            PlayerPrefs.SetInt("PARTS_WIDTH_COLUMN_ADRES", PARTS_WIDTH_COLUMN_ADRES);
            PlayerPrefs.SetInt("PARTS_COUNT_COLUMN_ADRES", PARTS_COUNT_COLUMN_ADRES);
            PlayerPrefs.SetInt("PARTS_NAME_COLUMN_ADRES", PARTS_NAME_COLUMN_ADRES);
            PlayerPrefs.SetInt("PARTS_ROTATE_COLUMN_ADRES", PARTS_ROTATE_COLUMN_ADRES);

            PlayerPrefs.SetInt("PARTS_EDGING_L1_T1", PARTS_EDGING_L1_T1);
            PlayerPrefs.SetInt("PARTS_EDGING_L2_T1", PARTS_EDGING_L2_T1);
            PlayerPrefs.SetInt("PARTS_EDGING_W1_T1", PARTS_EDGING_W1_T1);
            PlayerPrefs.SetInt("PARTS_EDGING_W2_T1", PARTS_EDGING_W2_T1);

            PlayerPrefs.SetInt("PARTS_EDGING_L1_T2", PARTS_EDGING_L1_T2);
            PlayerPrefs.SetInt("PARTS_EDGING_L2_T2", PARTS_EDGING_L2_T2);
            PlayerPrefs.SetInt("PARTS_EDGING_W1_T2", PARTS_EDGING_W1_T2);
            PlayerPrefs.SetInt("PARTS_EDGING_W2_T2", PARTS_EDGING_W2_T2);

            PlayerPrefs.SetInt("PARTS_GROOVES_L1", PARTS_GROOVES_L1);
            PlayerPrefs.SetInt("PARTS_GROOVES_L2", PARTS_GROOVES_L2);
            PlayerPrefs.SetInt("PARTS_GROOVES_W1", PARTS_GROOVES_W1);
            PlayerPrefs.SetInt("PARTS_GROOVES_W2", PARTS_GROOVES_W2);
        }

    }

    /// <summary>
    /// Reapplies saved choices by setting header dropdown values, skipping indexes outside the
    /// current sheet and a stored -1. Length, width and quantity are applied in both modes because
    /// their option indices match; the rest are applied only in parts mode.
    /// </summary>
    void LoadColumns_Pref()
    {
        int tempInt = PlayerPrefs.GetInt("PARTS_LENGTH_COLUMN_ADRES", -1);

        if ( (tempInt >= 0) && (tempInt < Table_Headers.Count) )
        {
            Table_Headers[tempInt].GetComponentInChildren<Dropdown>().value = P_DD_Length;
        }

        tempInt = PlayerPrefs.GetInt("PARTS_WIDTH_COLUMN_ADRES", -1);

        if ((tempInt >= 0) && (tempInt < Table_Headers.Count))
        {
            Table_Headers[tempInt].GetComponentInChildren<Dropdown>().value = P_DD_Width;
        }


        tempInt = PlayerPrefs.GetInt("PARTS_COUNT_COLUMN_ADRES", -1);

        if ((tempInt >= 0) && (tempInt < Table_Headers.Count))
        {
            Table_Headers[tempInt].GetComponentInChildren<Dropdown>().value = P_DD_Qty;
        }

        // Snips dropdowns have only four options, so the higher parts indices must not be set on
        // them.
        if (!LOAD_PARTS_CHECK) { return; }

        tempInt = PlayerPrefs.GetInt("PARTS_NAME_COLUMN_ADRES", -1);

        if ((tempInt >= 0) && (tempInt < Table_Headers.Count))
        {
            Table_Headers[tempInt].GetComponentInChildren<Dropdown>().value = P_DD_Name;
        }

        tempInt = PlayerPrefs.GetInt("PARTS_ROTATE_COLUMN_ADRES", -1);

        if ((tempInt >= 0) && (tempInt < Table_Headers.Count))
        {
            Table_Headers[tempInt].GetComponentInChildren<Dropdown>().value = P_DD_Turn;
        }

        tempInt = PlayerPrefs.GetInt("PARTS_EDGING_L1_T1", -1);

        if ((tempInt >= 0) && (tempInt < Table_Headers.Count))
        {
            Table_Headers[tempInt].GetComponentInChildren<Dropdown>().value = P_DD_L_T1;
        }

        tempInt = PlayerPrefs.GetInt("PARTS_EDGING_L2_T1", -1);

        if ((tempInt >= 0) && (tempInt < Table_Headers.Count))
        {
            Table_Headers[tempInt].GetComponentInChildren<Dropdown>().value = P_DD_L_T1;
        }

        tempInt = PlayerPrefs.GetInt("PARTS_EDGING_W1_T1", -1);

        if ((tempInt >= 0) && (tempInt < Table_Headers.Count))
        {
            Table_Headers[tempInt].GetComponentInChildren<Dropdown>().value = P_DD_W_T1;
        }

        tempInt = PlayerPrefs.GetInt("PARTS_EDGING_W2_T1", -1);

        if ((tempInt >= 0) && (tempInt < Table_Headers.Count))
        {
            Table_Headers[tempInt].GetComponentInChildren<Dropdown>().value = P_DD_W_T1;
        }

        tempInt = PlayerPrefs.GetInt("PARTS_EDGING_L1_T2", -1);

        if ((tempInt >= 0) && (tempInt < Table_Headers.Count))
        {
            Table_Headers[tempInt].GetComponentInChildren<Dropdown>().value = P_DD_L_T2;
        }

        tempInt = PlayerPrefs.GetInt("PARTS_EDGING_L2_T2", -1);

        if ((tempInt >= 0) && (tempInt < Table_Headers.Count))
        {
            Table_Headers[tempInt].GetComponentInChildren<Dropdown>().value = P_DD_L_T2;
        }

        tempInt = PlayerPrefs.GetInt("PARTS_EDGING_W1_T2", -1);

        if ((tempInt >= 0) && (tempInt < Table_Headers.Count))
        {
            Table_Headers[tempInt].GetComponentInChildren<Dropdown>().value = P_DD_W_T2;
        }

        tempInt = PlayerPrefs.GetInt("PARTS_EDGING_W2_T2", -1);

        if ((tempInt >= 0) && (tempInt < Table_Headers.Count))
        {
            Table_Headers[tempInt].GetComponentInChildren<Dropdown>().value = P_DD_W_T2;
        }

        tempInt = PlayerPrefs.GetInt("PARTS_GROOVES_L1", -1);

        if ((tempInt >= 0) && (tempInt < Table_Headers.Count))
        {
            Table_Headers[tempInt].GetComponentInChildren<Dropdown>().value = P_DD_PAZ_L;
        }

        tempInt = PlayerPrefs.GetInt("PARTS_GROOVES_L2", -1);

        if ((tempInt >= 0) && (tempInt < Table_Headers.Count))
        {
            Table_Headers[tempInt].GetComponentInChildren<Dropdown>().value = P_DD_PAZ_L;
        }

        tempInt = PlayerPrefs.GetInt("PARTS_GROOVES_W1", -1);

        if ((tempInt >= 0) && (tempInt < Table_Headers.Count))
        {
            Table_Headers[tempInt].GetComponentInChildren<Dropdown>().value = P_DD_PAZ_W;
        }

        tempInt = PlayerPrefs.GetInt("PARTS_GROOVES_W2", -1);

        if ((tempInt >= 0) && (tempInt < Table_Headers.Count))
        {
            Table_Headers[tempInt].GetComponentInChildren<Dropdown>().value = P_DD_PAZ_W;
        }
    }
    /// <summary>
    /// Raises the quantity multiplier by one; non-numeric text is left as it is.
    /// </summary>
    public void Count_Plus()
        {

            int temp;

            if ( Int32.TryParse( Qty_IF.text, out temp))
            {
                temp += 1;
                Qty_IF.text = temp.ToString();
            }
        }
    /// <summary>
    /// Lowers the quantity multiplier by one but not below 1; non-numeric text is left as it is.
    /// </summary>
    public void Count_Minus()
    {
        int temp;

        if (Int32.TryParse(Qty_IF.text, out temp))
        {
            temp -= 1;

            if (temp < 1)
            {
                temp = 1;
            }

            Qty_IF.text = temp.ToString();
        }
    }

    /// <summary>
    /// Forwards debug text to DebSK.D.
    /// </summary>
    void D(string str)
    {
        DebSK.D(str);
    }
}
