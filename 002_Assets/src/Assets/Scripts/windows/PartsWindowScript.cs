/*
 * Runs the parts-list editor window: a scrolling table of the order's parts plus an edging panel
 * for the selected part. Start copies GP.order.Parts into a private Parts list. Only rows whose
 * index falls in the visible scroll range get a row GameObject in RowsView; every other slot holds
 * null. Update recomputes that range each frame, and DrawRows creates or destroys rows to match.
 * Cells are found by name ("LRow" plus index and so on), so navigation, validation and totals all
 * need those names to match list indices. ReadParts validates every row and writes back to
 * GP.order only when nothing fails, resetting the layout if sizes, amounts or turns changed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using OfficeOpenXml;

public class PartsWindowScript : MonoBehaviour
{
    #region Public Variables
    [SerializeField] private Text LL;
    [SerializeField] private Text LW;
    [SerializeField] private Text Title;
    [SerializeField] private Text ListSizeTitle;
    [SerializeField] private Text AddRowTitle;
    [SerializeField] private Text DelRowTitle;
    [SerializeField] private Text PartsCountTitle;
    [SerializeField] private Text OnSheetTitle;
    [SerializeField] private Text SqTitle;
    [SerializeField] private Text SqUnitsTitle;
    [SerializeField] private Text PartsCount;
    [SerializeField] private Text OnSheet;

    [SerializeField] private Text SqParts;

    [SerializeField] private Text LengthTitle;
    [SerializeField] private Text WidthTitle;
    [SerializeField] private Text CountTitle;
    [SerializeField] private Text NameTitle;
    [SerializeField] private Text PPTitle;

    [SerializeField] private Text EditText;

    [SerializeField] private Text ResultsButtonText;

    [SerializeField] private Image LengthImage;
    [SerializeField] private Image WidthImage;
    [SerializeField] private Image AmountImage;
    [SerializeField] private Image TurnImage;
    [SerializeField] private Image NameImage;
    [SerializeField] private Image PPImage;

    [SerializeField] private GameObject RowPrefab;

    [SerializeField] private GameObject EmptyImage;

    [SerializeField] private GameObject RowContainer;

    [SerializeField] private GameObject TableHeader;

    
    [Header("Edging Panel")]
    public Toggle EdgingPanelToggle;
    public GameObject EdgingPanel;
    public Toggle ShowEdgingInTableToggle;
    
    public GameObject CutSizePanel;
    public Text CutSizeHeaderText;
    public Text CutSizeNPartText;
    public Text CutSizeValueText;

    [Header("Edging Table")]
    public Text ET_Header_Thick;
    public Text ET_Header_Length;
    public Text ET_Header_Width;

    [Header("Edging Table Row 1")]
    public GameObject Proc_1_Icon;
    public Text T1_Thick;
    public Toggle ET_Row1_L1;
    public Toggle ET_Row1_L2;
    public Toggle ET_Row1_W1;
    public Toggle ET_Row1_W2;
    [Header("Edging Table Row 2")]
    public GameObject Proc_2_Icon;
    public Text T2_Thick;
    public Toggle ET_Row2_L1;
    public Toggle ET_Row2_L2;
    public Toggle ET_Row2_W1;
    public Toggle ET_Row2_W2;

    #endregion

    #region Warning Window Variables
    /// <summary>
    /// Prefab taken from WindowsManager when ReadParts finds invalid rows; WW holds the instance
    /// created from it.
    /// </summary>
    private GameObject WarningWindow;
    private GameObject WW;
    #endregion

    #region Rows Variables
    /// <summary>
    /// Row is reused by InstanceRow to hold the most recently instantiated row before it is stored
    /// in RowsView.
    /// </summary>
    private GameObject Row, EndImage;

    [SerializeField] private Button AddRowButton;
    [SerializeField] private Button DelRowButton;
    #endregion
    #region Small Params Variables
    [SerializeField] private GameObject SmallParamsPrefab;
    #endregion
    #region Global Scripts
    GlobalParameters GP;
    WindowsManager WM;
    #endregion

    #region Scrolling variables
    /// <summary>
    /// RowCount mirrors Parts.Count and RowsView.Count; activeRowIndex is -1 until a row is
    /// highlighted, and DeleteRow and InsertRow do nothing to the data while it is -1.
    /// </summary>
    public int RowCount = 0, activeRowIndex = -1;
    public GameObject ActiveRow;
    /// <summary>
    /// Defaults are replaced in Start by the row prefab's height and the table header's width;
    /// Update keeps RowWidth in step with the header.
    /// </summary>
    private int RowHeight = 30, RowWidth = 650;
    #endregion

    #region Keyboard Variables
    [SerializeField] private GameObject KeybPrefab;
    private GameObject Keyb;
    #endregion

    #region partslist variables
    /// <summary>
    /// Running totals rebuilt from zero by each PartsTableDraw call; partssquare is long because it
    /// sums length times width times amount.
    /// </summary>
    private int partscount;
    private long partssquare;
    /// <summary>
    /// Set by ReadParts, each selecting one line of the warning text; they are reset to false at
    /// the start of every ReadParts call.
    /// </summary>
    private bool EmptyExist, BigSizeExist, ErrorExist, NullSizeExist;
    #endregion

    #region SmallParams Binary variables
    /// <summary>
    /// Keeps ShowSmallParams from opening a second panel; nothing in this class clears it.
    /// </summary>
    public bool SmallParamsShow = false;
    #endregion
    /// <summary>
    /// Shared flip state for TurnALLONOFF and the default Turn value of parts created by
    /// CreateEmptyPart.
    /// </summary>
    private bool turnALL = false;

    /// <summary>
    /// Unit code from the order parameters; values 1 and 4 choose GetSq_in_KV_M for areas, any
    /// other value chooses GetSq_in_SQ_Feet.
    /// </summary>
    private int Units;

    /// <summary>
    /// Name prefix of the last focused column ("LRow", "WRow", and so on); it is passed to each new
    /// row's Init so the focus can land on a freshly created row.
    /// </summary>
    public string activeColumn = "";

    /// <summary>
    /// Parts is a working copy of the order's parts and is only written back in ReadParts. RowsView
    /// has one slot per part, and a slot holds null when that row is not instantiated.
    /// </summary>
    private List<Part> Parts;
    private List<GameObject> RowsView; 

    public int oldValue;
    /// <summary>
    /// startRowView and endRowView are the range computed now; the old pair is the range last
    /// drawn, which the rest of the class treats as the set of rows that may exist.
    /// </summary>
    public int startRowView, oldStartRowView, endRowView, oldEndRowView;
    /// <summary>
    /// Usable sheet length and width from GetLimits, passed to each row so it can check its own
    /// sizes.
    /// </summary>
    private int[] limits;

    GameObject GI;

    private bool _showEdgingInTable = true;
    /// <summary>
    /// Assigning this property always rebuilds the visible rows through ReDrawRows, because each
    /// row gets the flag only once, in Init.
    /// </summary>
    private bool ShowEdgingInTable 
    {
        get { return _showEdgingInTable; }
        set { 
            _showEdgingInTable = value; 
            ReDrawRows(); 
        }
    }
    private bool ShowEdgingPanel = true;

    /// <summary>
    /// PlayerPrefs keys holding 1 or 0; Start reads them, with 0 when the key is missing, and
    /// OnDestroy writes them.
    /// </summary>
    private const string EdgePanelPrefs = "PARTS_SHOW_EDGING_PANEL";
    private const string EdgeInTablePrefs = "PARTS_SHOW_EDGING_IN_TABLE";
    
    /// <summary>
    /// True while UpdateEdgingPanel sets the edging toggles from the part. EdgingToggleClick does
    /// nothing while it is set, so those assignments cannot rewrite ELength or EWidth.
    /// </summary>
    private bool setting_new_values = false;

    #region Parts List Functions

    /// <summary>
    /// The order matters here. GI must exist in the scene before anything else, Parts must be
    /// copied before rows are drawn, and row height must be measured before the view range is
    /// computed.
    /// </summary>
    private void Start()
    {
        GI = GameObject.Find("GI");
        GP = GI.GetComponent<GlobalParameters>();
        WM = GI.GetComponent<WindowsManager>();
        name = "PartsWindow";
        Localization();
        Units = GP.order.parameters.Units;


        // Edits go to this copy, so GP.order.Parts stays unchanged until ReadParts accepts them.
        CopyParts(GP.order.Parts);

        // Later sizes and range maths use the prefab's real height; if the prefab height changes,
        // scrolling still matches.
        RowHeight = (int)RowPrefab.GetComponent<RectTransform>().rect.height;
        RowWidth = (int)TableHeader.GetComponent<RectTransform>().rect.width;
        RowsView = new List<GameObject>();

        // RowsView starts with a null for every part, so no row exists until SetParams draws the
        // visible ones.
        RowCount = GP.order.Parts.Count;
        for (int i = 0; i < RowCount; i++)
        {
            RowsView.Add(null);
        }
        // A vertical scrollbar value of 1 puts the view at the top of the list.
        RowContainer.GetComponentInParent<ScrollRect>().verticalScrollbar.value = 1.0f;
        if (RowCount > 0)
            RowContainer.GetComponent<RectTransform>().sizeDelta =
            new Vector2(RowWidth, (RowHeight * RowCount) + (RowHeight * 3));

        // Both the old range and the current range start equal, so the first Update does not
        // redraw rows that SetParams is about to create.
        oldStartRowView = GetStartRowView();
        oldEndRowView = GetEndRowView();
        startRowView = oldStartRowView;
        endRowView = oldEndRowView;
        // SetParams loads the limits and draws the first rows, while _showEdgingInTable still has
        // its initial true; the ShowEdgingInTable assignment below then redraws them with the
        // saved setting.
        SetParams();
        PartsTableDraw();

        // A missing preference reads as 0, so on first use both edging options start off.
        if (PlayerPrefs.GetInt(EdgePanelPrefs, 0) == 1)
        {
            EdgingPanelToggle.isOn = true;
            ShowEdgingPanel = true;
        }
        else
        {
            EdgingPanelToggle.isOn = false;
            ShowEdgingPanel = false;
        }

        if (PlayerPrefs.GetInt(EdgeInTablePrefs, 0) == 1)
        {
            ShowEdgingInTableToggle.isOn = true;
            // Going through the property, not the backing field, triggers ReDrawRows so the
            // visible rows pick up the loaded value.
            ShowEdgingInTable = true;
        }
        else
        {
            ShowEdgingInTableToggle.isOn = false;
            ShowEdgingInTable = false;
        }

        T1_Thick.text = GP.order.parameters.Edging1;
        T2_Thick.text = GP.order.parameters.Edging2;
       
        // The processing icon for each edging row follows that edging's PreMilling setting.
        if (GP.Edging_1_Settings.PreMilling)
            Proc_1_Icon.SetActive(true);
        else
            Proc_1_Icon.SetActive(false);

        if (GP.Edging_2_Settings.PreMilling)
            Proc_2_Icon.SetActive(true);
        else
            Proc_2_Icon.SetActive(false);

        // The cut-size panel is hidden only when neither edging uses pre-milling; otherwise it
        // stays as set in the scene.
        if(!GP.Edging_1_Settings.PreMilling && !GP.Edging_2_Settings.PreMilling)
        {
            CutSizePanel.SetActive(false);
        }
    }
    /// <summary>
    /// Builds a new Part for each source part and copies its fields and coordinates, so changes to
    /// the window's list do not reach the order's Part objects. The source must have at least
    /// Amount entries in Coords. A part with Amount -1 or 0 gets an empty Coords list.
    /// </summary>
    private void CopyParts(List<Part> P)
    {
        Parts = new List<Part>();
        for(int i = 0; i < P.Count; i++)
        {
            Part part = new Part();
            part.Npart = P[i].Npart;
            part._length = P[i]._length;
            part._width = P[i]._width;
            part.Name = P[i].Name;
            part.Turn = P[i].Turn;
            part.Amount = P[i].Amount;
            part.Sq_U = P[i].Sq_U;
            part.ELength = P[i].ELength;
            part.EWidth = P[i].EWidth;
            part.ESlotsLength = P[i].ESlotsLength;
            part.ESlotsWidth = P[i].ESlotsWidth;
            part.PP = P[i].PP;
            part.color = P[i].color;
            part.Coords = new List<Coord>();
            // One Coord is copied per unit of Amount, not per existing Coord, so any extra source
            // coordinates are dropped.
            for(int c = 0; c < part.Amount; c++)
            {
                part.Coords.Add(new Coord(P[i].Coords[c].list, P[i].Coords[c].nlist, P[i].Coords[c].X, P[i].Coords[c].Y, P[i].Coords[c].onList, P[i].Coords[c].isTurn, P[i].Coords[c].Cutted)); 
            }
            Parts.Add(part);
        }
    }
    /// <summary>
    /// Fills every label from LNG.GetPhrase with the current language in GP.LNG; the area unit
    /// label follows the same Units test used for area conversion.
    /// </summary>
    private void Localization()
    {
        Title.text = LNG.GetPhrase("k_parts", GP.LNG);
        ListSizeTitle.text = LNG.GetPhrase("k_sheet_size", GP.LNG);
        AddRowTitle.text = LNG.GetPhrase("k_add_row", GP.LNG);
        DelRowTitle.text = LNG.GetPhrase("k_del_row", GP.LNG);
        PartsCountTitle.text = LNG.GetPhrase("k_parts_count", GP.LNG);
        OnSheetTitle.text = LNG.GetPhrase("k_d_o_dop_obr", GP.LNG);
        SqTitle.text = LNG.GetPhrase("k_parts_sq", GP.LNG);
        // Units 1 or 4 choose the k_m_kv label and every other value chooses k_ft_kv, matching the
        // branch in PartsTableDraw.
        if (GP.order.parameters.Units == 1 || GP.order.parameters.Units == 4)
        {
            SqUnitsTitle.text = LNG.GetPhrase("k_m_kv", GP.LNG);
        }
        else
        {
            SqUnitsTitle.text = LNG.GetPhrase("k_ft_kv", GP.LNG);
        }

        LengthTitle.text = LNG.GetPhrase("k_length", GP.LNG);
        WidthTitle.text = LNG.GetPhrase("k_width", GP.LNG);
        CountTitle.text = LNG.GetPhrase("k_amount", GP.LNG);
        NameTitle.text = LNG.GetPhrase("k_name", GP.LNG);
        PPTitle.text = LNG.GetPhrase("k_d_o", GP.LNG);

        ResultsButtonText.text = LNG.GetPhrase("k_results", GP.LNG);

        EdgingPanelToggle.gameObject.GetComponentInChildren<Text>().text = LNG.GetPhrase("k_edging", GP.LNG);
        ShowEdgingInTableToggle.gameObject.GetComponentInChildren<Text>().text = LNG.GetPhrase("k_show_in_table", GP.LNG);
        CutSizeHeaderText.text = LNG.GetPhrase("k_dimensions_in_layouts", GP.LNG);
        ET_Header_Thick.text = LNG.GetPhrase("k_thickness", GP.LNG);
        ET_Header_Length.text = LNG.GetPhrase("k_length", GP.LNG);
        ET_Header_Width.text = LNG.GetPhrase("k_width", GP.LNG);
    }
    #region Highlighting Controls
    /// <summary>
    /// Moves the row highlight to the row with this index and then updates the column header and
    /// the edging panel. Both the previous and the new row must currently exist in the scene,
    /// because they are found by name.
    /// </summary>
    public void HighLightRow(int index)
    {
        #region Set white row
        // The previous row goes back to WM.wColor, and its number cell goes back to white with
        // black text.
        if (ActiveRow != null)
        {
            ActiveRow.GetComponent<Image>().color = WM.wColor;
            GameObject NRow = GameObject.Find("NRow" + activeRowIndex);
            NRow.GetComponentInParent<Image>().color = Color.white;
            NRow.GetComponent<Text>().color = Color.black;
        }
        #endregion
        #region Set Highlighted row
        // The new row takes WM.hColor, and its number cell takes the highlight with white text.
        ActiveRow = GameObject.Find("Row" + index);
        ActiveRow.GetComponent<Image>().color = WM.hColor;
        GameObject NRow1 = GameObject.Find("NRow" + index);
        NRow1.GetComponentInParent<Image>().color = WM.hColor;
        NRow1.GetComponent<Text>().color = Color.white;
        #endregion
        // activeRowIndex must be set before UpdateEdgingPanel, which reads Parts[activeRowIndex].
        activeRowIndex = index;
        HighLightColumn();
        UpdateEdgingPanel();
    }
    /// <summary>
    /// Clears whichever header is highlighted, then highlights the header for the column of the
    /// focused control. It reads the column from the control's name prefix before its first digit.
    /// </summary>
    public void HighLightColumn()
    {
        // Only one header is highlighted at a time, because each call sets at most one, so the
        // else-if chain clears at most one header. The turn header has an image only, so no text
        // colour is changed.
        if (LengthImage.color == WM.hColor)
        {
            LengthImage.color = Color.white;
            LengthImage.GetComponentInChildren<Text>().color = Color.black;
        }
        else if (WidthImage.color == WM.hColor)
        {
            WidthImage.color = Color.white;
            WidthImage.GetComponentInChildren<Text>().color = Color.black;
        }
        else if (AmountImage.color == WM.hColor)
        {
            AmountImage.color = Color.white;
            AmountImage.GetComponentInChildren<Text>().color = Color.black;
        }
        else if (NameImage.color == WM.hColor)
        {
            NameImage.color = Color.white;
            NameImage.GetComponentInChildren<Text>().color = Color.black;
        }
        else if (TurnImage.color == WM.hColor)
        {
            TurnImage.color = Color.white;
        }
        else if (PPImage.color == WM.hColor)
        {
            PPImage.color = Color.white;
            PPImage.GetComponentInChildren<Text>().color = Color.black;
        }
        int sep = -1;
        GameObject sel = null;
        // Priority is edit text, then input field, then check box, whichever WindowsManager
        // reports as selected.
        if (WM.SelectedEditText != null)
            sel = WM.SelectedEditText;            
        else if (WM.SelectedInputField != null)
            sel = WM.SelectedInputField;
        else if (WM.SelectedCheckBox != null) 
            sel = WM.SelectedCheckBox;

        // Finds the index of the first digit in the name; setting i to Length ends the loop. For
        // "NamePartRow12", sep is 11, so the prefix is "NamePartRow".
        for (int i = 0; i < sel.name.Length; i++)
        {
            if (sel.name[i] >= '0' && sel.name[i] <= '9')
            {
                sep = i;
                i = sel.name.Length;
            }
            else sep = -1;
        }

        // A name that starts with a digit (sep 0) or has no digit (sep -1) matches no column and
        // leaves every header cleared.
        if (sep > 0)
        {
            string s = sel.name.Substring(0, sep);
            switch (s)
            {
                case "LRow":
                    LengthImage.color = WM.hColor;
                    LengthImage.GetComponentInChildren<Text>().color = Color.white;
                    activeColumn = "LRow";
                    break;
                case "WRow":
                    WidthImage.color = WM.hColor;
                    WidthImage.GetComponentInChildren<Text>().color = Color.white;
                    activeColumn = "WRow";
                    break;
                case "ARow":
                    AmountImage.color = WM.hColor;
                    AmountImage.GetComponentInChildren<Text>().color = Color.white;
                    activeColumn = "ARow";
                    break;
                case "NamePartRow":
                    NameImage.color = WM.hColor;
                    NameImage.GetComponentInChildren<Text>().color = Color.white;
                    activeColumn = "NamePartRow";
                    break;
                case "TCRow":
                    TurnImage.color = WM.hColor;
                    activeColumn = "TCRow";
                    break;
                case "PPRow":
                    PPImage.color = WM.hColor;
                    PPImage.GetComponentInChildren<Text>().color = Color.white;
                    activeColumn = "PPRow";
                    break;
            }
        }
    }
    #endregion Highlighting Controls

    /// <summary>
    /// Called from Start and whenever sheet parameters change: it refreshes the sheet labels and
    /// limits, then rebuilds the visible rows so their checks use the new limits.
    /// </summary>
    public void SetParams()
    {
        LL.text = GP.order.parameters._ListLength;
        LW.text = GP.order.parameters._ListWidth;
        limits = GetLimits();
        ReDrawRows();
    }

    #region Parts Table
    /// <summary>
    /// Creates the row GameObject for Parts[index] and records it in RowsView. The row is marked
    /// current when it is the active row, so focus and highlight survive being destroyed and
    /// recreated while scrolling.
    /// </summary>
    private void InstanceRow(int index)
    {
        Row = Instantiate(RowPrefab, RowContainer.transform, false);
        RowsView[index] = Row;
        bool Current = false;
        if (index == activeRowIndex)
            Current = true;
        Row.GetComponent<PartsRow_Script>().Init(GP, WM, Parts, index, limits, Current, activeColumn, ShowEdgingInTable);
    }
    /// <summary>
    /// SaveValues runs before the row goes away, so cell edits reach Parts. DestroyImmediate,
    /// unlike Destroy, removes the object at once, so a GameObject.Find later in the same frame no
    /// longer sees its child names.
    /// </summary>
    private void DestroyRow(int index)
    {
        GameObject Row = RowsView[index].gameObject;
        Row.GetComponent<PartsRow_Script>().SaveValues();
        RowsView[index] = null;
        DestroyImmediate(Row);
    }

    /// <summary>
    /// Moves the focus one cell forward in the order length, width, amount, turn, name, PP, then
    /// length of the next row. It adds a row when leaving the PP cell of the last row.
    /// </summary>
    public void NextEditText()
    {
        GameObject EditText = WM.GetSelected();

        if (EditText != null)
        {
            int sep = -1;
            for (int i = 0; i < EditText.name.Length; i++)
            {
                if (EditText.name[i] >= '0' && EditText.name[i] <= '9')
                {
                    sep = i;
                    i = EditText.name.Length;
                }
                else sep = -1;
            }
            // For a name like "ARow7", s is "ARow" and s1 is "7", so the next cell is "TCRow7".
            if (sep > 0)
            {
                string s = EditText.name.Substring(0, sep);
                string s1 = EditText.name.Substring(sep);
                switch (s)
                {
                    case "LRow":
                        GameObject.Find("WRow" + s1).GetComponent<EditTextSelect>().OnClick();
                        break;
                    case "WRow":
                        GameObject.Find("ARow" + s1).GetComponent<EditTextSelect>().OnClick();
                        break;
                    case "ARow":
                        GameObject.Find("TCRow" + s1).GetComponent<Toggle>().Select();
                        break;
                    case "TCRow":
                        GameObject.Find("NamePartRow" + s1).GetComponent<InputField>().ActivateInputField();
                        break;
                    case "NamePartRow":
                        GameObject.Find("PPRow" + s1).GetComponent<Toggle>().Select();
                        break;
                    case "PPRow":
                        // RowCount equal to index + 1 means this is the last row, so AddRow makes
                        // the next row before it is looked up.
                        if (this.RowCount == int.Parse(s1) + 1)
                        {
                            AddRow();
                        }

                        EventSystem.current.SetSelectedGameObject(null);

                        GameObject NextRow = GameObject.Find("LRow" + (int.Parse(s1) + 1).ToString());
                        if (NextRow != null)
                        {
                            // While the next row is at least three rows above the last drawn
                            // index, it is focused directly. Otherwise the container moves up one
                            // row height, so the row comes into view before it is focused.
                            if ((int.Parse(s1) + 1) <= oldEndRowView - 3)
                            {
                                NextRow.GetComponent<EditTextSelect>().OnClick();
                                EventSystem.current.SetSelectedGameObject(null);
                            }
                            else
                            {
                                RowContainer.transform.localPosition = new Vector3(RowContainer.transform.localPosition.x, RowContainer.transform.localPosition.y + RowHeight, RowContainer.transform.localPosition.z);
                                NextRow.GetComponent<EditTextSelect>().OnClick();
                                EventSystem.current.SetSelectedGameObject(null);
                            }
                        }
                        else
                        {
                            // The next row is not instantiated yet, so its index and column are
                            // stored and the container is moved. When DrawRows later creates that
                            // row, InstanceRow passes Current and activeColumn so Init can take
                            // the focus.
                            activeRowIndex = int.Parse(s1) + 1;
                            activeColumn = "LRow";
                            RowContainer.transform.localPosition = new Vector3(RowContainer.transform.localPosition.x, RowContainer.transform.localPosition.y - RowHeight, RowContainer.transform.localPosition.z);
                        }
                        break;
                }
            }
        }
    }

    //Передвижение по ячейкам текстфилда
    public void ArrowClick(int arrow)
    {
        // arrow is 1 for left, 2 for right, 3 for up and 4 for down. Left from the length cell
        // wraps to PP of the previous row, and right from PP wraps to length of the next row.
        GameObject EditText = WM.GetSelected();

        if (EditText != null)
        {
            int sep = -1;
            for (int i = 0; i < EditText.name.Length; i++)
            {
                if (EditText.name[i] >= '0' && EditText.name[i] <= '9')
                {
                    sep = i;
                    i = EditText.name.Length;
                }
                else sep = -1;
            }
            if (sep > 0)
            {
                string s = EditText.name.Substring(0, sep);
                // int.Parse of the digits after the prefix; row names always end in the row index,
                // as set by the row prefab and by DeleteRow's renaming.
                int s1 = int.Parse(EditText.name.Substring(sep));

                switch (arrow)
                {
                    case 1:// влево
                        switch (s)
                        {
                            case "LRow":
                                if (s1 > 0)
                                {
                                    GameObject go = GameObject.Find("PPRow" + (s1 - 1));
                                    if (go != null)
                                    {
                                        // The toggle's parent is the row, so minus its local y is
                                        // the row's top offset in the container. A container y
                                        // greater than that means the row is above the visible
                                        // top, and the container is moved down by one row height.
                                        if (RowContainer.transform.localPosition.y - (go.transform.parent.transform.localPosition.y * -1) > 0)
                                        {
                                            RowContainer.transform.localPosition = new Vector3(RowContainer.transform.localPosition.x, RowContainer.transform.localPosition.y - RowHeight, RowContainer.transform.localPosition.z);
                                        }
                                        go.GetComponent<Toggle>().Select();
                                    }
                                    else
                                    {
                                        // The previous row is not instantiated, so its index and
                                        // column are kept for InstanceRow, and scrolling lets
                                        // DrawRows create it.
                                        activeRowIndex = s1 - 1;
                                        activeColumn = "PPRow";
                                        RowContainer.transform.localPosition = new Vector3(RowContainer.transform.localPosition.x, RowContainer.transform.localPosition.y - RowHeight, RowContainer.transform.localPosition.z);
                                    }
                                }
                                break;
                            case "WRow":
                                GameObject.Find("LRow" + s1).GetComponent<EditTextSelect>().OnClick();
                                break;
                            case "ARow":
                                GameObject.Find("WRow" + s1).GetComponent<EditTextSelect>().OnClick();
                                break;
                            case "TCRow":
                                GameObject.Find("ARow" + s1).GetComponent<EditTextSelect>().OnClick();
                                EventSystem.current.SetSelectedGameObject(null);
                                break;
                            case "NamePartRow":
                                GameObject.Find("TCRow" + s1).GetComponent<Toggle>().Select();
                                break;
                            case "PPRow":
                                GameObject.Find("NamePartRow" + s1).GetComponent<InputField>().ActivateInputField();
                                break;
                        }
                        break;
                    case 2: // вправо
                        switch (s)
                        {
                            case "LRow":
                                GameObject.Find("WRow" + s1).GetComponent<EditTextSelect>().OnClick();
                                break;
                            case "WRow":
                                GameObject.Find("ARow" + s1).GetComponent<EditTextSelect>().OnClick();
                                break;
                            case "ARow":
                                GameObject.Find("TCRow" + s1).GetComponent<Toggle>().Select();
                                break;
                            case "TCRow":
                                GameObject.Find("NamePartRow" + s1).GetComponent<InputField>().ActivateInputField();
                                break;
                            case "NamePartRow":
                                GameObject.Find("PPRow" + s1).GetComponent<Toggle>().Select();
                                break;
                            case "PPRow":
                                // Nothing happens on the last row, unlike NextEditText and the
                                // down arrow, which add a row there.
                                if (s1 + 1 < RowCount)
                                {
                                    GameObject go = GameObject.Find("LRow" + (s1 + 1));
                                    if (go != null)
                                    {
                                        // Uses the same three-row margin from the bottom of the
                                        // drawn range as NextEditText.
                                        if (s1 + 1 <= oldEndRowView - 3)
                                        {
                                            go.GetComponent<EditTextSelect>().OnClick();
                                            EventSystem.current.SetSelectedGameObject(null);
                                        }
                                        else
                                        {
                                            RowContainer.transform.localPosition = new Vector3(RowContainer.transform.localPosition.x, RowContainer.transform.localPosition.y + RowHeight, RowContainer.transform.localPosition.z);
                                            go.GetComponent<EditTextSelect>().OnClick();
                                            EventSystem.current.SetSelectedGameObject(null);
                                        }
                                    }
                                    else
                                    {
                                        activeRowIndex = s1 + 1;
                                        activeColumn = "LRow";
                                        RowContainer.transform.localPosition = new Vector3(RowContainer.transform.localPosition.x, RowContainer.transform.localPosition.y - RowHeight, RowContainer.transform.localPosition.z);
                                    }
                                }
                                break;
                        }
                        break;
                    // The same column one row above. The text cells sit one level deeper than the
                    // toggles, so the row's position is read from the parent's parent for them.
                    case 3: // вверх
                        if (s1 > 0)
                        {
                            GameObject go = GameObject.Find(s + (s1 - 1));
                            if (go != null)
                            {
                                float position = 0;
                                if (s.Equals("TCRow") || s.Equals("PPRow"))
                                    position = go.transform.parent.transform.localPosition.y * -1;
                                else
                                    position = go.transform.parent.transform.parent.transform.localPosition.y * -1;
                                if (RowContainer.transform.localPosition.y - position > 0)
                                {
                                    RowContainer.transform.localPosition = new Vector3(RowContainer.transform.localPosition.x, RowContainer.transform.localPosition.y - RowHeight, RowContainer.transform.localPosition.z);
                                }

                                if (s.Equals("TCRow") || s.Equals("PPRow"))
                                    go.GetComponent<Toggle>().Select();
                                else if (s.Equals("NamePartRow"))
                                    go.GetComponent<InputField>().ActivateInputField();
                                else
                                {
                                    go.GetComponent<EditTextSelect>().OnClick();
                                    EventSystem.current.SetSelectedGameObject(null);
                                }
                            }
                            else
                            {
                                activeRowIndex = s1 - 1;
                                activeColumn = s;
                                RowContainer.transform.localPosition = new Vector3(RowContainer.transform.localPosition.x, RowContainer.transform.localPosition.y - RowHeight, RowContainer.transform.localPosition.z);
                            }
                        }
                        break;
                    // Down from the last row first adds a row, so the check below then finds s1 +
                    // 1 within RowCount.
                    case 4: // вниз
                        {
                            if (s1 + 1 == RowCount)
                            {
                                AddRow();
                            }
                            if (s1 + 1 < RowCount)
                        {
                            GameObject go = GameObject.Find(s + (s1 + 1));
                            if (go != null)
                                {
                                    // Scrolls up one row when the target is within three rows of
                                    // the last drawn index, matching NextEditText.
                                    if (s1 + 1 > oldEndRowView - 3)
                                    {
                                        RowContainer.transform.localPosition = new Vector3(RowContainer.transform.localPosition.x, RowContainer.transform.localPosition.y + RowHeight, RowContainer.transform.localPosition.z);
                                    }
                                if (s.Equals("TCRow") || s.Equals("PPRow"))
                                    go.GetComponent<Toggle>().Select();
                                else if (s.Equals("NamePartRow"))
                                    go.GetComponent<InputField>().ActivateInputField();
                                else
                                {
                                    go.GetComponent<EditTextSelect>().OnClick();
                                    EventSystem.current.SetSelectedGameObject(null);
                                }
                            }
                            else
                            {
                                // Unlike the other branches, a row that is not yet created always
                                // gets the length column, not the column that was left.
                                activeRowIndex = s1 + 1;
                                activeColumn = "LRow";
                                RowContainer.transform.localPosition = new Vector3(RowContainer.transform.localPosition.x, RowContainer.transform.localPosition.y - RowHeight, RowContainer.transform.localPosition.z);
                            }
                        }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Flips the selected check box, so the keyboard can toggle the turn and PP cells.
    /// </summary>
    public void SpaceClick()
    {
        if (WM.SelectedCheckBox != null)
        {
            WM.SelectedCheckBox.GetComponent<Toggle>().isOn = !WM.SelectedCheckBox.GetComponent<Toggle>().isOn;
        }
    }

    /// <summary>
    /// Every call flips the shared turnALL flag and applies it to every part. Rows that exist get
    /// their turn toggle set; all others are written straight into Parts, because a missing row has
    /// no toggle to read back later.
    /// </summary>
    public void TurnALLONOFF()
    {
        turnALL = !turnALL;
        for (int i = 0; i < RowCount; i++)
        {
            if (i >= oldStartRowView && i <= oldEndRowView)
            {
                if (GameObject.Find("Row" + i) != null)
                {
                    RowsView[i].GetComponent<PartsRow_Script>().Turn.isOn = turnALL;
                }
                else
                    Parts[i].Turn = turnALL;
            }
            else
                Parts[i].Turn = turnALL;
        }
    }

    /// <summary>
    /// Appends an empty part. Npart is the 1-based number, so with 5 rows RowCount becomes 6, the
    /// new part gets Npart 6 and it is drawn at index 5.
    /// </summary>
    public void AddRow()
    {
        RowCount++;

        Parts.Add(CreateEmptyPart(RowCount));
        RowsView.Add(null);

        RowContainer.GetComponent<RectTransform>().sizeDelta =
            new Vector2(RowWidth, (RowHeight * RowCount) + (RowHeight * 3));

        // The new row is instantiated at once, even if it lies outside the drawn range, so callers
        // such as NextEditText can find "LRow" plus the new index in the same frame.
        InstanceRow(RowCount - 1);


        // Scrolls to the bottom so the new last row comes into view; the view range is then
        // recomputed for the next Update.
        RowContainer.GetComponentInParent<ScrollRect>().verticalScrollbar.value = 0.0f;
        startRowView = GetStartRowView();
        endRowView = GetEndRowView();
    }
    /// <summary>
    /// An Amount of -1 marks the part as never filled in; ReadParts reports such parts as empty
    /// cells while their row is not drawn. Turn follows the current turn-all state, and color comes
    /// from Sk_Utils.GetPartNEWColor.
    /// </summary>
    private Part CreateEmptyPart(int part_index)
    {
        return new Part
        {
            Npart = part_index, _length = "", _width = "", Amount = -1, Sq_U = 0, Name = "", Turn = turnALL, PP = false,
            color = Sk_Utils.GetPartNEWColor(), Coords = new List<Coord>()
        };
    }

    /// <summary>
    /// Removes the active part. Every later part is renumbered, and every later drawn row is moved
    /// up one row height and renamed, so names stay equal to indices without rebuilding the rows.
    /// With no active row, only the recount and redraw at the end run.
    /// </summary>
    public void DeleteRow()
    {
        if (activeRowIndex != -1)
        {
            for (int i = activeRowIndex + 1; i < RowCount; i++)
            {
                // Npart is decremented for every later part, drawn or not, so the 1-based numbers
                // stay without gaps.
                Parts[i].Npart -= 1;

                if (i >= oldStartRowView && i <= oldEndRowView)
                {
                    GameObject Row = GameObject.Find("Row" + i);
                    if (Row != null)
                    {
                        RectTransform rect1 = Row.GetComponent<RectTransform>();

                        Vector2 rectA1 = rect1.anchoredPosition;
                        rectA1.x = 0;
                        rectA1.y = rectA1.y + RowHeight;
                        rect1.anchoredPosition = rectA1;

                        GameObject NRow = GameObject.Find("NRow" + i);
                        GameObject LText = GameObject.Find("LRow" + i);
                        GameObject WText = GameObject.Find("WRow" + i);
                        GameObject AText = GameObject.Find("ARow" + i);
                        GameObject TCToggle = GameObject.Find("TCRow" + i);
                        GameObject NameIF = GameObject.Find("NamePartRow" + i);
                        GameObject PPToggle = GameObject.Find("PPRow" + i);

                        // A row at index 5 becomes index 4, its cells are renamed with suffix 4,
                        // and its visible number becomes 5.
                        int index = i - 1;

                        Row.name = "Row" + index;
                        NRow.name = "NRow" + index;
                        NRow.GetComponent<Text>().text = (index + 1).ToString();
                        LText.name = "LRow" + index;
                        WText.name = "WRow" + index;
                        AText.name = "ARow" + index;
                        TCToggle.name = "TCRow" + index;
                        NameIF.name = "NamePartRow" + index;
                        PPToggle.name = "PPRow" + index;
                    }
                }
            }

            // The deleted row is removed without SaveValues, because its part is removed right
            // after.
            DestroyImmediate(RowsView[activeRowIndex]);
            RowsView.RemoveAt(activeRowIndex);

            Parts.RemoveAt(activeRowIndex);

            RowCount -= 1;
            RowContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(RowWidth, (RowHeight * RowCount) + (RowHeight * 3));
            if (RowCount > 0)
            {
                // Deleting the last row moves the selection to the new last row; for example,
                // deleting index 9 of 10 leaves activeRowIndex at 8.
                if (activeRowIndex >= RowCount)
                    activeRowIndex = RowCount - 1;
                // Focus is restored only when the row lies strictly inside the current range, so
                // the focused row is sure to exist.
                if (startRowView < activeRowIndex && activeRowIndex < endRowView)
                {
                    switch (activeColumn)
                    {
                        case "LRow":
                            GameObject.Find("LRow" + activeRowIndex).GetComponent<EditTextSelect>().OnClick();
                            break;
                        case "WRow":
                            GameObject.Find("WRow" + activeRowIndex).GetComponent<EditTextSelect>().OnClick();
                            break;
                        case "ARow":
                            GameObject.Find("ARow" + activeRowIndex).GetComponent<EditTextSelect>().OnClick();
                            break;
                        case "TCRow":
                            GameObject.Find("TCRow" + activeRowIndex).GetComponent<Toggle>().Select();
                            break;
                        case "PPRow":
                            GameObject.Find("PPRow" + activeRowIndex).GetComponent<Toggle>().Select();
                            break;
                        case "NamePartRow":
                            GameObject.Find("NamePartRow" + activeRowIndex).GetComponent<InputField>().ActivateInputField();
                            break;
                    }
                }
            }
        }
        // The range is recomputed after the resize; totals are then recalculated and DrawRows
        // fills any gap left at the bottom of the view.
        startRowView = GetStartRowView();
        endRowView = GetEndRowView();
        PartsTableDraw();
        DrawRows();
    }

    /// <summary>
    /// Usable sheet area is the sheet size minus padding on both sides; for example, length 2800
    /// with padding 10 gives 2800 - 20 = 2780. Index 0 is the length limit and index 1 is the width
    /// limit.
    /// </summary>
    private int[] GetLimits()
    {
        return new int[2] { GP.order.parameters.ListLength_U - GP.order.parameters.Padding_U *2, GP.order.parameters.ListWidth_U - GP.order.parameters.Padding_U * 2 };
    }
    /// <summary>
    /// Checks every part against the sheet limits and returns true when nothing is empty, too big,
    /// zero or unreadable. Drawn rows are read from their cells, and all other rows use the stored
    /// Part. On success the edits are written into GP.order; on failure a warning window is shown
    /// and false is returned.
    /// </summary>
    public bool ReadParts()
    {
        NullSizeExist = false;
        EmptyExist = false;
        BigSizeExist = false;
        ErrorExist = false;
        bool res = true;

        // The local LL and LW hide the Text fields of the same names inside this method.
        int[] lim = GetLimits();
        int LL = lim[0];
        int LW = lim[1];

        for (int i = 0; i < RowCount; i++)
        {
            Part p = Parts[i];
            // A row is read from the UI only when it is in the last drawn range and its GameObject
            // exists; otherwise the stored part is used.
            if (i >= oldStartRowView && i <= oldEndRowView && GameObject.Find("Row" + i) != null)
            {
                Text LengthText = GameObject.Find("LRow" + i).GetComponent<Text>();
                Text WidthText = GameObject.Find("WRow" + i).GetComponent<Text>();
                Text AmountText = GameObject.Find("ARow" + i).GetComponent<Text>();
                string length = LengthText.text;
                string width = WidthText.text;
                string amount = AmountText.text;
                bool turn = GameObject.Find("TCRow" + i).GetComponent<Toggle>().isOn;
                
                // An empty amount is written back as "0" and shown in red, so it parses to 0
                // below.
                if (string.IsNullOrEmpty(amount))
                {
                    amount = "0";
                    AmountText.text = amount;
                    AmountText.color = Color.red;
                }
                else
                    AmountText.color = Color.black;

                // If TryParse fails, amt stays 0, so an unreadable amount counts as zero here.
                int amt; int.TryParse(amount, out amt);
                int natl = amt;

                int[] tempNEmptyLW = Check_Length_Width(LengthText.text, WidthText.text, turn, LL, LW);
                int nempty_l = tempNEmptyLW[0];
                int nempty_w = tempNEmptyLW[1];
                // The amount is checked against 10000 as its upper limit, in the same way sizes
                // are checked against the sheet limits.
                int nempty_a = Sk_Utils.CheckString(AmountText.text, Units, 10000);
                // The codes mean: 4 empty, 1 too big for the sheet, 2 unreadable, 3 zero. Each
                // code sets its flag, and codes 1, 2 and 3 also turn the row's three numbers red.
                if (nempty_l == 4 || nempty_w == 4)
                {
                    EmptyExist = true;
                }
                if (nempty_l == 1 || nempty_w == 1)
                {
                    BigSizeExist = true;
                    LengthText.color = Color.red;
                    WidthText.color = Color.red;
                    AmountText.color = Color.red;
                }
                if (nempty_l == 2 || nempty_w == 2 || nempty_a == 2)
                {
                    ErrorExist = true;
                    LengthText.color = Color.red;
                    WidthText.color = Color.red;
                    AmountText.color = Color.red;
                }
                if (nempty_l == 3 || nempty_w == 3)
                {
                    NullSizeExist = true;
                    LengthText.color = Color.red;
                    WidthText.color = Color.red;
                    AmountText.color = Color.red;
                }

                // Only a row with both sizes valid is stored; a row with an invalid size keeps its
                // old Part values.
                if (nempty_l == 0 && nempty_w == 0)
                {
                    // Any change in length, width or amount marks the order changed and replaces
                    // the coordinates with one unplaced Coord per unit of amount, so old layout
                    // positions are dropped.
                    if (!length.Equals(p._length) || !width.Equals(p._width) || p.Amount != natl)
                    {
                        GP.order.ChangeParts = true;
                        p.Coords = new List<Coord>();
                        for (int k = 1; k <= natl; k++)
                        {
                            p.Coords.Add(new Coord(0, 0, -1, -1, false));
                        }
                    }
                    p._length = length;
                    p._width = width;
                    p.Amount = natl;
                    p.Length_U = Sk_Utils.GetSize_in_U(p._length, Units);
                    p.Width_U = Sk_Utils.GetSize_in_U(p._width, Units);
                    // Cast to long before multiplying, so that length times width cannot overflow
                    // int.
                    p.Sq_U = (long)p.Length_U * (long)p.Width_U;
                    p.Turn = turn;
                    p.PP = GameObject.Find("PPRow" + i).GetComponent<Toggle>().isOn;
                    p.Name = GameObject.Find("NamePartRow" + i).GetComponentInChildren<Text>().text;

                }
            }
            else
            {
                // Rows that are not drawn are checked from stored strings, and their Length_U,
                // Width_U and Sq_U are refreshed whatever the result. The amount code stays 0, so
                // only Amount below zero reports such a row as empty.
                int[] tempNEmptyLW = Check_Length_Width(p._length, p._width, p.Turn, LL, LW);
                int nempty_l = tempNEmptyLW[0];
                int nempty_w = tempNEmptyLW[1];
                int nempty_a = 0;
                if (p.Amount < 0)
                {
                    EmptyExist = true;
                }
                p.Length_U = Sk_Utils.GetSize_in_U(p._length, Units);
                p.Width_U = Sk_Utils.GetSize_in_U(p._width, Units);
                p.Sq_U = (long)p.Length_U * (long)p.Width_U;
                if (nempty_l == 4 || nempty_w == 4)
                {
                    EmptyExist = true;
                }
                if (nempty_l == 1 || nempty_w == 1)
                {
                    BigSizeExist = true;
                }
                if (nempty_l == 2 || nempty_w == 2 || nempty_a == 2)
                {
                    ErrorExist = true;
                }
                if (nempty_l == 3 || nempty_w == 3)
                {
                    NullSizeExist = true;
                }
            }
        }

        // Each message comes from GP.Lng_ by key; when a key is missing, TryGetValue leaves that
        // message null.
        string E_mesage = "";
        string B_mesage = "";
        string N_mesage = "";
        string Err_mesage = "";
        GP.Lng_.TryGetValue("k_empty_cell_exist", out E_mesage);
        GP.Lng_.TryGetValue("k_part_big_size", out B_mesage);
        GP.Lng_.TryGetValue("k_size_not_be_zero", out N_mesage);
        GP.Lng_.TryGetValue("k_error_read_size", out Err_mesage);
        string all_message = "";
        if (EmptyExist)
            all_message += E_mesage + "\n";
        if (BigSizeExist)
            all_message += B_mesage + "\n";
        if (NullSizeExist)
            all_message += N_mesage + "\n";
        if (ErrorExist)
            all_message += Err_mesage;
        // Reaching this point with no flag set means every row passed.
        if (!EmptyExist && !BigSizeExist && !ErrorExist && !NullSizeExist)
        {
            res = true;
            //Trigger change parts wheither length or width or amount after finish editing
            if (!GP.order.ChangeParts)
            {
                // If no size or amount changed above, CheckEdited still compares the whole list
                // with the order, which catches added, removed or turned parts.
                GP.order.ChangeParts = CheckEdited(Parts);
            }

            if (GP.order.ChangeParts)
            {
                // A relevant change resets the whole layout: placed counts, sheet counts,
                // used-snip counts, every part's coordinates and snip counters. The totals are
                // then recomputed and the order is autosaved.
                GP.order.PartsPlased = 0;
                GP.order.SheetCount = 0;
                GP.order.UsedSnipsCount = 0;
                for (int j = 0; j < Parts.Count; j++)
                {
                    Parts[j].Coords.Clear();
                    for (int k = 1; k <= Parts[j].Amount; k++)
                    {
                        Parts[j].Coords.Add(new Coord(0, 0, -1, -1, false));
                    }
                }
                // From here the order and the window share the same Parts list object.
                GP.order.Parts = Parts;
                for (int j = 0; j < GP.order.Snips.Count; j++)
                {
                    GP.order.Snips[j].nCutted = 0;
                    GP.order.Snips[j].nDrawed = 0;
                }
                GP.order.NSnips.Clear();
                GP.order.PartsCount = Sk_Utils.GetPartsCount(GP.order);
                if (GP.order.parameters.Units == 1 || GP.order.parameters.Units == 4)
                {
                    GP.order.PartsSq = Sk_Utils.GetSq_in_KV_M(Sk_Utils.GetPartsSq_U(GP.order));
                    GP.order.PartsSq_Processing = Sk_Utils.GetSq_in_KV_M(Sk_Utils.GetPartsSq_U_Processing(GP.order));
                }
                else
                {
                    GP.order.PartsSq = Sk_Utils.GetSq_in_SQ_Feet(Sk_Utils.GetPartsSq_U(GP.order));
                    GP.order.PartsSq_Processing = Sk_Utils.GetSq_in_SQ_Feet(Sk_Utils.GetPartsSq_U_Processing(GP.order));
                }
                GI.GetComponent<AutoSaveScript>().Save(true);
            }
            else
            {
                // Without a layout-relevant change, only name, PP and edging fields are copied
                // into the existing order parts by index. This relies on CheckEdited having found
                // both lists the same length.
                for (int j = 0; j < Parts.Count; j++)
                {
                    GP.order.Parts[j].Name = Parts[j].Name;
                    GP.order.Parts[j].PP = Parts[j].PP;
                    GP.order.Parts[j].ELength = Parts[j].ELength;
                    GP.order.Parts[j].EWidth = Parts[j].EWidth;
                    GP.order.Parts[j].ESlotsLength = Parts[j].ESlotsLength;
                    GP.order.Parts[j].ESlotsWidth = Parts[j].ESlotsWidth;
                }
            }
        }
        else
        {
            // A new instance of the warning prefab is made for each failed check, with all the
            // messages collected above.
            WarningWindow = WM.Active_WarningWindow;
            WW = Instantiate(WarningWindow);
            string messwar = "";
            GP.Lng_.TryGetValue("k_warning", out messwar);
            WW.GetComponent<WarningScript>().SetMessage(messwar, all_message);
            res = false;
        }

        return res;
    }

    /// <summary>
    /// Returns true when the part count differs, or when any pair differs in processed size, raw
    /// length or width, amount or turn; name and PP changes do not count. The loop stops at the
    /// first difference by setting i to Count.
    /// </summary>
    private bool CheckEdited(List<Part> parts)
    {
        bool res = false;
        if (GP.order.Parts.Count != parts.Count)
        {
            res = true;
        }
        else
        {
            for (int i = 0; i < parts.Count; i++)
            {
                Part p1 = GP.order.Parts[i];
                Part p2 = Parts[i];
                // Processed sizes are compared as well, so a change that affects only the
                // processed size still counts as an edit.
                p1.GetSize_withProcessing_U(GP.order, out int l1, out int w1);
                p2.GetSize_withProcessing_U(GP.order, out int l2, out int w2);
                if (l1 != l2 || w1 != w2 ||
                    !p1._length.Equals(p2._length) || !p1._width.Equals(p2._width) || p1.Amount != p2.Amount || p1.Turn != p2.Turn)
                {
                    res = true;
                    i = parts.Count;
                }
            }

        }
        return res;
    }
    /// <summary>
    /// Returns the CheckString codes for length and width. When turning is allowed and one side is
    /// too big, the swapped sizes are checked against the swapped limits. For example, limits 2780
    /// by 2050 with L 2000 and W 2500: W is too big, but 2000 fits 2050 and 2500 fits 2780, so both
    /// codes become 0.
    /// </summary>
    private int[] Check_Length_Width(string L, string W, bool Turn, int LL, int LW)
    {
        int[] res = new int[2];
        int nempty_l = Sk_Utils.CheckString(L, Units, LL);
        int nempty_w = Sk_Utils.CheckString(W, Units, LW);
        if (nempty_l == 1 || nempty_w == 1)
        {
            if (Turn)
            {
                // The three cases cover every way one or both sides can be code 1 while the other
                // is 0 or 1. A pair such as 1 and 2 matches none of them and is returned
                // unchanged.
                if ((nempty_l == 1 && nempty_w == 0) || (nempty_l == 0 && nempty_w == 1) || (nempty_l == 1) && (nempty_w == 1))
                {
                    if (Sk_Utils.CheckString(L, Units, LW) == 0 && Sk_Utils.CheckString(W, Units, LL) == 0)
                    {
                        nempty_l = 0;
                        nempty_w = 0;
                    }
                    else
                    {
                        // When the swapped sizes do not fit either, both sides are marked too big,
                        // even if one fitted in the normal orientation.
                        nempty_l = 1;
                        nempty_w = 1;
                    }
                }

            }
        }

        res[0] = nempty_l;
        res[1] = nempty_w;
        return res;
    }

    /// <summary>
    /// Recomputes the total part count and area shown under the table, and sets the red or black
    /// colour of drawn cells. Only parts with both sizes valid and a positive amount are counted.
    /// For example, amount 3 at 600 by 400 adds 3 to the count and 720000 to the area in size
    /// units.
    /// </summary>
    public void PartsTableDraw()
    {
        CultureInfo provider = CultureInfo.InvariantCulture;

        partscount = 0;
        partssquare = 0;

        int LL = GP.order.parameters.ListLength_U;
        int LW = GP.order.parameters.ListWidth_U;
        int Pad = GP.order.parameters.Padding_U;
        //Validation
        int l = LL - Pad * 2;
        // Uses the same sheet-minus-padding limits as GetLimits.
        int w = LW - Pad * 2;

        try
        {
            for (int i = 0; i < RowCount; i++)
            {
                if (i >= oldStartRowView && i <= oldEndRowView && GameObject.Find("Row" + i) != null)
                {
                    Text mlengthtext = GameObject.Find("LRow" + i).GetComponent<Text>();
                    Text mwidthtext = GameObject.Find("WRow" + i).GetComponent<Text>();
                    Text mamounttext = GameObject.Find("ARow" + i).GetComponent<Text>();
                    bool turn = GameObject.Find("TCRow" + i).GetComponent<Toggle>().isOn;
                    int[] mempty = Check_Length_Width(mlengthtext.text, mwidthtext.text, turn, l, w);
                    int nempty_l = mempty[0];
                    int nempty_w = mempty[1];
                    // Only codes 1 and 2 turn a size red here; empty and zero sizes keep their
                    // colour until ReadParts runs.
                    if (nempty_l == 1 || nempty_l == 2)
                        mlengthtext.color = Color.red;
                    if (nempty_w == 1 || nempty_w == 2)
                        mwidthtext.color = Color.red;
                    if (nempty_l == 0 && nempty_w == 0)
                    {
                        mlengthtext.color = Color.black;
                        mwidthtext.color = Color.black;
                        int mL = Sk_Utils.GetSize_in_U(mlengthtext.text, Units);
                        int mW = Sk_Utils.GetSize_in_U(mwidthtext.text, Units);
                        if (!mamounttext.text.Equals(""))
                        {
                            // int.Parse throws on a non-numeric amount. The catch below then logs
                            // the exception and the total labels keep their previous values.
                            int m = int.Parse(mamounttext.text);
                            if (m > 0)
                            {
                                mamounttext.color = Color.black;
                                partscount += m;
                                partssquare += ((long)mL * mW * m);
                            }
                        }
                    }
                }
                else if (Parts[i].Amount > 0)
                {
                    int[] mempty = Check_Length_Width(Parts[i]._length, Parts[i]._width, Parts[i].Turn, l, w);
                    int nempty_l = mempty[0];
                    int nempty_w = mempty[1];

                    if (nempty_l == 0 && nempty_w == 0)
                    {
                        partscount += Parts[i].Amount;
                        int mL = Sk_Utils.GetSize_in_U(Parts[i]._length, Units);
                        int mW = Sk_Utils.GetSize_in_U(Parts[i]._width, Units);
                        partssquare += ((long)mL * mW * Parts[i].Amount);
                    }
                }
            }

            PartsCount.text = partscount + "";
            // The area in size units is converted with the same Units test used for the area label
            // in Localization.
            float r = 0;
            if (Units == 1 || Units == 4)
            {
                r = Sk_Utils.GetSq_in_KV_M(partssquare);
            }
            else
            {
                r = Sk_Utils.GetSq_in_SQ_Feet(partssquare);
            }
            SqParts.text = r + "";
        }
        catch(Exception e)
        {
            Debug.Log("PTD EX "+ e);
        }
    }

    /// <summary>
    /// Switches on the scene toggle named CheckBoxResults; what that toggle opens is handled by its
    /// own listeners.
    /// </summary>
    public void GotoResults()
    {
        GameObject.Find("CheckBoxResults").GetComponent<Toggle>().isOn = true;
    }

    /// <summary>
    /// Instantiates the small-parameters panel once and names it PP_SmallParams; later calls do
    /// nothing while SmallParamsShow is true.
    /// </summary>
    public void ShowSmallParams()
    {
        if (!SmallParamsShow)
        {
            GameObject SP = Instantiate(SmallParamsPrefab);
            SP.name = "PP_SmallParams";
            SmallParamsShow = true;
        }
    }
    /// <summary>
    /// Index of the last row to draw: rows covering the container offset plus the viewport height,
    /// rounded up, plus one row of margin, capped at the last row. For example, offset 95, viewport
    /// 300 and row height 30 give ceil(395 / 30) + 1 = 15. With 10 rows that becomes 9, and with no
    /// rows it becomes -1.
    /// </summary>
    public int GetEndRowView()
    {
        int endview = Mathf.CeilToInt((RowContainer.transform.localPosition.y + RowContainer.transform.parent.GetComponent<RectTransform>().rect.height) / RowHeight) + 1;
        if (endview >= RowCount)
        {
            endview = RowCount - 1;
        }
        return endview;
    }
    /// <summary>
    /// Index of the first row to draw: the container offset divided by row height, rounded down,
    /// less one row of margin when above zero. For example, offset 95 and row height 30 give 3 - 1
    /// = 2.
    /// </summary>
    public int GetStartRowView()
    {
        int startview = Mathf.FloorToInt(RowContainer.transform.localPosition.y / RowHeight);
        if (startview > 0)
        {
            startview--;
        }
        return startview;
    }
    /// <summary>
    /// Makes the instantiated rows match the range from startRowView to endRowView. A row's index
    /// is read from its position: local y -90 with height 30 gives 3. Rows above the start or past
    /// the end are saved and destroyed, then any missing slot inside the range is instantiated.
    /// </summary>
    private void DrawRows()
    {
        for (int i = 0; i < RowsView.Count; i++)
        {
            if (RowsView[i] != null && Mathf.FloorToInt((RowsView[i].transform.localPosition.y / RowHeight) * -1) < startRowView)
            {
                DestroyRow(i);
            }
            else if (RowsView[i] != null && Mathf.FloorToInt((RowsView[i].transform.localPosition.y / RowHeight) * -1) + 1 > endRowView)
            {
                DestroyRow(i);
            }

        }

        for (int i = startRowView; i <= endRowView; i++)
        {
            if (i >= 0 && i < RowsView.Count)
            {
                if (RowsView[i] == null)
                {
                    InstanceRow(i);
                }
            }

        }
    }
    /// <summary>
    /// Unlike DrawRows, it destroys every row in the old range and instantiates the whole new range
    /// fresh, so each row runs Init again with the current limits and edging flag.
    /// </summary>
    void ReDrawRows()
    {
        for (int i = startRowView; i <= endRowView; i++)
        {
            if (i >= 0 && RowsView[i] != null)
            {
                DestroyRow(i);
            }
        }
        startRowView = GetStartRowView();
        endRowView = GetEndRowView();

        for (int i = startRowView; i <= endRowView; i++)
        {
            // No null check is needed here, because the loop above has just destroyed every row in
            // the range.
            if (i >= 0) InstanceRow(i);

        }
    }
    /// <summary>
    /// Every frame it resizes the container if the header width changed, then redraws only when the
    /// visible range moved. The old range is stored only after DrawRows, and other methods use it
    /// to decide which rows exist.
    /// </summary>
    void Update()
    {
        if (RowWidth != (int)TableHeader.GetComponent<RectTransform>().rect.width)
        {
            RowWidth = (int)TableHeader.GetComponent<RectTransform>().rect.width;
            RowContainer.GetComponent<RectTransform>().sizeDelta =
            new Vector2(RowWidth, (RowHeight * RowCount) + (RowHeight * 3));
        }

        startRowView = GetStartRowView();
        endRowView = GetEndRowView();

        if (oldStartRowView != startRowView || oldEndRowView != endRowView)
        {
            DrawRows();
            oldStartRowView = startRowView;
            oldEndRowView = endRowView;
        }
    }
    /// <summary>
    /// Inserts an empty part right after the active row. The visible rows are first saved and
    /// destroyed, because every later index shifts by one; the range is then rebuilt from Parts.
    /// For example, with active row 2 the new part goes to index 3 with Npart 4, and every
    /// following Npart goes up by one.
    /// </summary>
    public void InsertRow()
    {
        if (activeRowIndex != -1)
        {
            for (int i = startRowView; i <= endRowView; i++)
            {
                if (RowsView[i] != null)
                {
                    DestroyRow(i);
                }
            }
            RowCount = RowCount + 1;
            Parts.Insert(activeRowIndex + 1, CreateEmptyPart(activeRowIndex + 2));
            for (int i = activeRowIndex + 2; i < Parts.Count; i++)
                Parts[i].Npart += 1;
            // The slots are all null after the loop above, so appending one slot at the end is
            // enough to keep RowsView the same length as Parts.
            RowsView.Add(null);
            RowContainer.GetComponent<RectTransform>().sizeDelta =
                new Vector2(RowWidth, (RowHeight * RowCount) + (RowHeight * 3));
            startRowView = GetStartRowView();
            endRowView = GetEndRowView();
            for (int i = startRowView; i <= endRowView; i++)
            {
                InstanceRow(i);
            }
        }


    }

    #endregion

    #region New reworked edging panel
    /// <summary>
    /// Changes the setting only; the panel's content is refreshed on the next HighLightRow, and the
    /// value is saved in OnDestroy.
    /// </summary>
    public void ShowEdgingPanelClick()
    {
        ShowEdgingPanel = EdgingPanelToggle.isOn;
    }
    /// <summary>
    /// Assigns only on a real change, because each assignment rebuilds every visible row.
    /// </summary>
    public void ShowEdgingInTable_Click()
    {
        if (ShowEdgingInTable != ShowEdgingInTableToggle.isOn)
        {
            ShowEdgingInTable = ShowEdgingInTableToggle.isOn;
        }
    }

    /// <summary>
    /// Sets the eight edging toggles from the active part's ELength and EWidth and refreshes the
    /// cut-size text. Codes are 0 none, 1 first edging on one side, 2 first edging on both sides, 3
    /// second edging on one side, 4 second edging on both sides, and 5 first on one side with
    /// second on the other.
    /// </summary>
    void UpdateEdgingPanel()
    {
        setting_new_values = true;
        if (ShowEdgingPanel)
        {
            // Requires a valid activeRowIndex; HighLightRow, the only caller, sets it just before.
            Part P = (Parts[activeRowIndex]);
            switch (P.ELength)
            {
                case 0:
                    ET_Row1_L1.isOn = false;
                    ET_Row1_L2.isOn = false;
                    ET_Row2_L1.isOn = false;
                    ET_Row2_L2.isOn = false;
                    break;
                case 1:
                    ET_Row1_L1.isOn = true;
                    ET_Row1_L2.isOn = false;
                    ET_Row2_L1.isOn = false;
                    ET_Row2_L2.isOn = false;
                    break;
                case 2:
                    ET_Row1_L1.isOn = true;
                    ET_Row1_L2.isOn = true;
                    ET_Row2_L1.isOn = false;
                    ET_Row2_L2.isOn = false;
                    break;
                case 3:
                    ET_Row1_L1.isOn = false;
                    ET_Row1_L2.isOn = false;
                    ET_Row2_L1.isOn = true;
                    ET_Row2_L2.isOn = false;
                    break;
                case 4:
                    ET_Row1_L1.isOn = false;
                    ET_Row1_L2.isOn = false;
                    ET_Row2_L1.isOn = true;
                    ET_Row2_L2.isOn = true;
                    break;
                case 5:
                    ET_Row1_L1.isOn = true;
                    ET_Row1_L2.isOn = false;
                    ET_Row2_L1.isOn = false;
                    ET_Row2_L2.isOn = true;
                    break;
            }
            switch (P.EWidth)
            {
                case 0:
                    ET_Row1_W1.isOn = false;
                    ET_Row1_W2.isOn = false;
                    ET_Row2_W1.isOn = false;
                    ET_Row2_W2.isOn = false;
                    break;
                case 1:
                    ET_Row1_W1.isOn = true;
                    ET_Row1_W2.isOn = false;
                    ET_Row2_W1.isOn = false;
                    ET_Row2_W2.isOn = false;
                    break;
                case 2:
                    ET_Row1_W1.isOn = true;
                    ET_Row1_W2.isOn = true;
                    ET_Row2_W1.isOn = false;
                    ET_Row2_W2.isOn = false;
                    break;
                case 3:
                    ET_Row1_W1.isOn = false;
                    ET_Row1_W2.isOn = false;
                    ET_Row2_W1.isOn = true;
                    ET_Row2_W2.isOn = false;
                    break;
                case 4:
                    ET_Row1_W1.isOn = false;
                    ET_Row1_W2.isOn = false;
                    ET_Row2_W1.isOn = true;
                    ET_Row2_W2.isOn = true;
                    break;
                case 5:
                    ET_Row1_W1.isOn = true;
                    ET_Row1_W2.isOn = false;
                    ET_Row2_W1.isOn = false;
                    ET_Row2_W2.isOn = true;
                    break;
            }
            SetCutSizeText();

        }
        setting_new_values = false;
    }
    /// <summary>
    /// Shows the active part's number and its size with processing. The current cell text is copied
    /// into the part first when its row is drawn. Any exception leaves the "XXX" placeholders in
    /// the label.
    /// </summary>
    void SetCutSizeText()
    {
        string case1 = "XXX";
        string case2 = "XXX";
        try
        {
            Part part = Parts[activeRowIndex];
            if (activeRowIndex >= oldStartRowView && activeRowIndex <= oldEndRowView)
            {
                PartsRow_Script _row = RowsView[activeRowIndex].GetComponent<PartsRow_Script>();
                // This writes unvalidated cell text straight into the part; ReadParts still checks
                // it before anything is committed.
                part._length = _row.Length.text;
                part._width = _row.Width.text;
            }
            part.Length_U = Sk_Utils.GetSize_in_U(part._length, Units);
            part.Width_U = Sk_Utils.GetSize_in_U(part._width, Units);
            part.GetSize_withProcessing_Str(GP.order, out case1, out case2);
        }                        
        catch
        {
        }
        CutSizeNPartText.text = (activeRowIndex + 1).ToString();
        CutSizeValueText.text = case1 + " X " + case2;
    }
    /// <summary>
    /// Turns the eight toggles back into ELength and EWidth codes, using the same codes
    /// UpdateEdgingPanel reads. The checks run in order and the first match wins. For example,
    /// first-edging L2 with second-edging L1 fails every earlier test and gives 5, which is later
    /// shown as first L1 and second L2. Three toggles on, such as first L1, first L2 and second L1,
    /// give 2.
    /// </summary>
    public void EdgingToggleClick()
    {
        if (!setting_new_values && activeRowIndex >= 0)
        {
            Part P = (Parts[activeRowIndex]);
            if (ET_Row1_L1.isOn && ET_Row1_L2.isOn)
                P.ELength = 2;
            else if (ET_Row2_L1.isOn && ET_Row2_L2.isOn)
                P.ELength = 4;
            else if ((ET_Row1_L1.isOn && !ET_Row1_L2.isOn && !ET_Row2_L2.isOn) || (ET_Row1_L2.isOn && !ET_Row1_L1.isOn && !ET_Row2_L1.isOn))
                P.ELength = 1;
            else if ((ET_Row2_L1.isOn && !ET_Row1_L2.isOn && !ET_Row2_L2.isOn) || (ET_Row2_L2.isOn && !ET_Row1_L1.isOn && !ET_Row2_L1.isOn))
                P.ELength = 3;
            else if (((ET_Row1_L1.isOn && ET_Row2_L2.isOn)) || ((ET_Row2_L1.isOn && ET_Row1_L2.isOn)))
                P.ELength = 5;
            else
                P.ELength = 0;

            if (ET_Row1_W1.isOn && ET_Row1_W2.isOn)
                P.EWidth = 2;
            else if (ET_Row2_W1.isOn && ET_Row2_W2.isOn)
                P.EWidth = 4;
            else if ((ET_Row1_W1.isOn && !ET_Row1_W2.isOn && !ET_Row2_W2.isOn) || (ET_Row1_W2.isOn && !ET_Row1_W1.isOn && !ET_Row2_W1.isOn))
                P.EWidth = 1;
            else if ((ET_Row2_W1.isOn && !ET_Row1_W2.isOn && !ET_Row2_W2.isOn) || (ET_Row2_W2.isOn && !ET_Row1_W1.isOn && !ET_Row2_W1.isOn))
                P.EWidth = 3;
            else if ((ET_Row1_W1.isOn && ET_Row2_W2.isOn) || (ET_Row2_W1.isOn && ET_Row1_W2.isOn))
                P.EWidth = 5;
            else
                P.EWidth = 0;

            // The drawn row, if any, is told to redraw its edging marks so the table matches the
            // panel at once.
            if (activeRowIndex >= oldStartRowView && activeRowIndex <= oldEndRowView)
            {
                PartsRow_Script _row = RowsView[activeRowIndex].GetComponent<PartsRow_Script>();
                if (_row != null)
                {
                    _row.ShowEdging(ShowEdgingInTable);
                }
            }
            SetCutSizeText();
        }                        
    }

    /// <summary>
    /// When all four first-edging toggles are on, it clears them; otherwise it sets all four and
    /// clears any matching second-edging toggle, so each side uses only one edging.
    /// </summary>
    public void RoundClickT1()
    {
        if (activeRowIndex >= 0)
        {
            Part P = (Parts[activeRowIndex]);
            if (ET_Row1_L1.isOn && ET_Row1_L2.isOn && ET_Row1_W1.isOn && ET_Row1_W2.isOn)
            {
                ET_Row1_L1.isOn = false;
                ET_Row1_L2.isOn = false;
                ET_Row1_W1.isOn = false;
                ET_Row1_W2.isOn = false;
            }
            else
            {
                if (ET_Row2_L1.isOn)
                    ET_Row2_L1.isOn = false;
                ET_Row1_L1.isOn = true;
                if (ET_Row2_L2.isOn)
                    ET_Row2_L2.isOn = false;
                ET_Row1_L2.isOn = true;
                if (ET_Row2_W1.isOn)
                    ET_Row2_W1.isOn = false;
                ET_Row1_W1.isOn = true;
                if (ET_Row2_W2.isOn)
                    ET_Row2_W2.isOn = false;
                ET_Row1_W2.isOn = true;
            }
        }                         
    }

    /// <summary>
    /// The same as RoundClickT1 with the two edging rows swapped.
    /// </summary>
    public void RoundClickT2()
    {
        if (activeRowIndex >= 0)
        {
            Part P = (Parts[activeRowIndex]);
            if (ET_Row2_L1.isOn && ET_Row2_L2.isOn && ET_Row2_W1.isOn && ET_Row2_W2.isOn)
            {
                ET_Row2_L1.isOn = false;
                ET_Row2_L2.isOn = false;
                ET_Row2_W1.isOn = false;
                ET_Row2_W2.isOn = false;
            }
            else
            {
                if (ET_Row1_L1.isOn)
                    ET_Row1_L1.isOn = false;
                ET_Row2_L1.isOn = true;
                if (ET_Row1_L2.isOn)
                    ET_Row1_L2.isOn = false;
                ET_Row2_L2.isOn = true;
                if (ET_Row1_W1.isOn)
                    ET_Row1_W1.isOn = false;
                ET_Row2_W1.isOn = true;
                if (ET_Row1_W2.isOn)
                    ET_Row1_W2.isOn = false;
                ET_Row2_W2.isOn = true;
            }
        }
    }
    #endregion
    /// <summary>
    /// Saves both edging display options so the next window opens the same way Start reads them.
    /// </summary>
    private void OnDestroy()
    {
        if (ShowEdgingPanel)
        {
            PlayerPrefs.SetInt(EdgePanelPrefs, 1);
        }
        else
        {
            PlayerPrefs.SetInt(EdgePanelPrefs, 0);
        }
        if (ShowEdgingInTable)
        {
            PlayerPrefs.SetInt(EdgeInTablePrefs, 1);
        }
        else
        {
            PlayerPrefs.SetInt(EdgeInTablePrefs, 0);
        }
        
    }

    private void OnApplicationQuit()
    {
    }
    #endregion
}
