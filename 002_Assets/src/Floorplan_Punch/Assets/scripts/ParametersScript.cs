/*
 * Runs the cutting-parameters window: sheet size, saw width, edge offset, cut method, start
 * corner, edging notes and order details. On Start it fills the fields from the shared order in
 * GlobalParameters or, when WindowsManager asks for a reload, from the snapshot SaveState wrote
 * into WindowsManager's arrays. ReadParameters validates the numeric cells with Sk_Utils and shows
 * one warning window listing each kind of error. Only when validation succeeds does it copy the
 * form back into the order, raising ChangeParameters when a cut-relevant value differs.
 * NextEditText moves focus in a fixed Tab order across two focus systems.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ParametersScript : MonoBehaviour
{
    [Header("Window Elements")]
    public Text Header;

    [Header("Sheet Size")]
    public Text SheetTitle;
    /// <summary>
    /// The sheet, blade and padding values are plain Text cells rather than InputFields; they are
    /// focused by name through WM.OnSelected, and their text is read and written directly.
    /// </summary>
    public Text ListLength;
    public Text ListWidth;
    public Text LLText;
    public Text LWText;
    public Text SheetsText;

    [Header("Blade and Padding")]
    public Text BladeTitle;
    public Text PadTitle;
    public Text Blade;
    public Text Padding;

    [Header("Alg")]
    public Text FirstCutTitle;
    public Text LWTitle;
    public Text WWTitle;
    public Text OWTitle;
    public Toggle LengthWay;
    public Toggle WidthWay;
    public Toggle OptWay;

    [Header("Edging")]
    public Text EdgingTitle;
    public Text T1Title;
    public Text T2Title;
    /// <summary>
    /// T1, T1Note, T2 and T2Note are Text children of InputFields; writes go through
    /// GetComponentInParent&lt;InputField&gt;() so the field's own value changes, while reads take
    /// the Text directly.
    /// </summary>
    public Text T1;
    public Text T1Note;
    public Text T2;
    public Text T2Note;
    public Text EdgeThickTitle;

    [Header("Starting Point")]
    public Text SPTitle;
    public Toggle LUP;
    public Toggle LDN;
    public Toggle RUP;
    public Toggle RDN;
    
    [Header("Right Pamel")]
    public Text ManagerTitle;
    public InputField ManagerIF;
    public InputField ManagerID_IF;
    public Text CustomerTitle;
    public InputField CustomerIF;
    public Text MatTitle;
    public InputField MaterialIF;
    public Text ThickTitle;
    public InputField ThicknessIF;
    public Text OrderTitle;
    public InputField OrderIF;
    public InputField OrderID_IF;
    public Text DateTitle;
    public InputField DateIF;
    public Text RDateTitle;
    public InputField ReadyDateIF;
    public Text InfTitle;
    public InputField InfoIF;



    [SerializeField] private GameObject SelectSheetPrefab;
    [SerializeField] private GameObject KeybPrefab;
    [SerializeField] private GameObject WarningPrefab;
    private GameObject Keyb;
    private GameObject WarningWindow;
    private GameObject SelectSheet;
    /// <summary>
    /// True while the SelectSheet child window is open; SaveState, LoadState and OnApplicationQuit
    /// use it to save, reopen or destroy that window.
    /// </summary>
    public bool SheetsWindowIsShow;
    private GlobalParameters GP;
    private WindowsManager WM;
    private Order order;
    /// <summary>
    /// Error-kind flags reset and set by ReadParameters from Sk_Utils.CheckString codes; each set
    /// flag adds its own line to the warning message.
    /// </summary>
    private bool EmptyExist = false;
    private bool BigSizeExist = false;
    private bool ErrorExist = false;
    private bool NullSizeExist = false;
    private GameObject GI;



    // Use this for initialization
    void Start()
    {
        gameObject.name = "ParamsWindow";

        GI = GameObject.Find("GI");
        GP = GI.GetComponent<GlobalParameters>();
        WM = GI.GetComponent<WindowsManager>();
        order = GP.order;

        Localization();

        if (WM.ReloadWindow) LoadState();
        else LoadOrder();

        Debug.Log("PARAM START END");
    }

    private void LoadOrder()
    {
        // Manager and customer fields exist only in some layouts, so they are null-checked while
        // the other fields are not.
        if (ManagerIF != null) ManagerIF.text = order.Manager;
        if (CustomerIF != null) CustomerIF.text = order.Customer;
        OrderIF.text = order._Order;

        ListLength.text = order.parameters._ListLength;
        ListWidth.text = order.parameters._ListWidth;
        Blade.text = order.parameters._Blade;
        Padding.text = order.parameters._Padding;

        T1.GetComponentInParent<InputField>().text = order.parameters.Edging1;
        T2.GetComponentInParent<InputField>().text = order.parameters.Edging2;
        T1Note.GetComponentInParent<InputField>().text = order.parameters.Edging1Note;
        T2Note.GetComponentInParent<InputField>().text = order.parameters.Edging2Note;

        MaterialIF.text = order.Material;
        ThicknessIF.text = order.Thickness;

        DateIF.text = order.Date;
        ReadyDateIF.text = order.ReadyDate;

        InfoIF.text = order.Info;


        // Ставим тогглы алгоритмов раскроя
        switch (GP.order.parameters.Algoritm)
        {
            case 1:
                LengthWay.isOn = true;
                break;
            case 2:
                WidthWay.isOn = true;
                break;
            case 3:
                OptWay.isOn = true;
                break;
            default:
                WidthWay.isOn = true;
                break;
        }

        // Ставим тогглы стартовой точки выполнения раскроя
        switch (GP.order.parameters.StartPoint)
        {
            case 1:
                LUP.isOn = true;
                break;
            case 2:
                LDN.isOn = true;
                break;
            case 3:
                RUP.isOn = true;
                break;
            case 4:
                RDN.isOn = true;
                break;
            default:
                LUP.isOn = true;
                break;
        }
        // Cleared last so that filling the form from the order itself does not count as a change.
        order.ChangeParameters = false;
    }

    /// <summary>
    /// Copies the order's sheet size into the two cells and clears SheetsWindowIsShow. Each cell is
    /// compared before it is overwritten; a difference raises ChangeParameters, and swapping the
    /// two steps would hide every change.
    /// </summary>
    public void ChangeSheetSize()
    {
        if (!ListLength.text.Equals(order.parameters._ListLength))
        {
            GP.order.ChangeParameters = true;
            ListLength.text = order.parameters._ListLength;
        }
        if (!ListWidth.text.Equals(order.parameters._ListWidth))
        {
            GP.order.ChangeParameters = true;
            ListWidth.text = order.parameters._ListWidth;
        }
        SheetsWindowIsShow = false;
    }

    private void Localization()
    {
        string lng = GP.LNG;
        Header.text = LNG.GetPhrase("k_parameters", lng);
        SheetTitle.text = LNG.GetPhrase("k_sheet_size", lng);
        BladeTitle.text = LNG.GetPhrase("k_saw_width", lng);
        PadTitle.text = LNG.GetPhrase("k_offset_from_edge", lng);
        FirstCutTitle.text = LNG.GetPhrase("k_cut_method", lng);
        LWTitle.text = LNG.GetPhrase("k_po_dline",lng);
        WWTitle.text = LNG.GetPhrase("k_po_shirine", lng);
        OWTitle.text = LNG.GetPhrase("k_optimalno", lng);
        EdgingTitle.text = LNG.GetPhrase("k_edging", lng);
        T1Title.text = LNG.GetPhrase("k_tip1", lng);
        T2Title.text = LNG.GetPhrase("k_tip2", lng);
        MatTitle.text = LNG.GetPhrase("k_material", lng);
        ThickTitle.text = LNG.GetPhrase("k_thickness", lng);
        OrderTitle.text = LNG.GetPhrase("k_order", lng);
        DateTitle.text = LNG.GetPhrase("k_date", lng);
        RDateTitle.text = LNG.GetPhrase("k_ready_date", lng);
        InfTitle.text = LNG.GetPhrase("k_information", lng);
        SPTitle.text = LNG.GetPhrase("k_start_point", lng);
        EdgeThickTitle.text = LNG.GetPhrase("k_thickness", lng);
        LLText.text = LNG.GetPhrase("k_length", lng);
        LWText.text = LNG.GetPhrase("k_width", lng);
        SheetsText.text = LNG.GetPhrase("k_sheets", lng);
        if (ManagerTitle!=null) ManagerTitle.text = LNG.GetPhrase("k_manager", lng);
        if (CustomerTitle != null) CustomerTitle.text = LNG.GetPhrase("k_customer", lng);
    }

    /// <summary>
    /// Tab-order navigation. While WM has a selected Text cell the order is ListLength, ListWidth,
    /// Blade, Padding, after which WM's selection is cleared and T1Note's InputField takes focus.
    /// Otherwise the focused InputField is deactivated and the next activated: T1Note, T1, T2Note,
    /// T2, Material, Thickness, Customer (only if present and active), Order, Date, ReadyDate,
    /// Info, and from Info back to ListLength. With nothing focused, focus starts at ListLength.
    /// </summary>
    public void NextEditText()
    {
        if (WM.SelectedEditText != null)
        {

            if (WM.SelectedEditText.name.Equals(ListLength.name))
            {
                WM.OnSelected(ListWidth.name);

            }
            else if (WM.SelectedEditText.name.Equals(ListWidth.name))
            {
                WM.OnSelected(Blade.name);

            }
            else if (WM.SelectedEditText.name.Equals(Blade.name))
            {
                WM.OnSelected(Padding.name);

            }
            else if (WM.SelectedEditText.name.Equals(Padding.name))
            {
                WM.OffSelected();
                T1Note.GetComponentInParent<InputField>().ActivateInputField();
            }
        }
        else
        {
            if (T1Note.GetComponentInParent<InputField>().isFocused)
            {
                T1Note.GetComponentInParent<InputField>().DeactivateInputField();
                T1.GetComponentInParent<InputField>().ActivateInputField();
            }
            else if (T1.GetComponentInParent<InputField>().isFocused)
            {
                T1.GetComponentInParent<InputField>().DeactivateInputField();
                T2Note.GetComponentInParent<InputField>().ActivateInputField();
            }
            else if (T2Note.GetComponentInParent<InputField>().isFocused)
            {
                T2Note.GetComponentInParent<InputField>().DeactivateInputField();
                T2.GetComponentInParent<InputField>().ActivateInputField();
            }
            else if (T2.GetComponentInParent<InputField>().isFocused)
            {
                T2.GetComponentInParent<InputField>().DeactivateInputField();
                MaterialIF.ActivateInputField();
            }
            else if (MaterialIF.isFocused)
            {
                MaterialIF.DeactivateInputField();
                ThicknessIF.ActivateInputField();
            }
            else if (ThicknessIF.isFocused)
            {
                ThicknessIF.DeactivateInputField();

                if (CustomerIF != null && CustomerIF.gameObject.activeInHierarchy)
                    CustomerIF.ActivateInputField();
                else
                    OrderIF.ActivateInputField();

            }
            else if (CustomerIF != null && CustomerIF.isFocused)
            {
                CustomerIF.DeactivateInputField();
                OrderIF.ActivateInputField();
            }
            else if (OrderIF.isFocused)
            {
                OrderIF.DeactivateInputField();
                DateIF.ActivateInputField();
            }
            else if (DateIF.isFocused)
            {
                DateIF.DeactivateInputField();
                ReadyDateIF.ActivateInputField();
            }
            else if (ReadyDateIF.isFocused)
            {
                ReadyDateIF.DeactivateInputField();
                InfoIF.Select();
            }
            else if (InfoIF.isFocused)
            {

                //кнопки на таб реагируют сразу, а переходят на прежний фокус.
                //пришлось очищать фокус, а выделение вручную переводить на нужный обьект.
                EventSystem.current.SetSelectedGameObject(null);

                // The Tab press can leave a tab character at the end of the info text; one
                // trailing tab is stripped, so note followed by a tab becomes note.
                if (InfoIF.text.Length > 0)
                    if (InfoIF.text.Substring(InfoIF.text.Length - 1, 1).Equals("\t"))
                        InfoIF.text = InfoIF.text.Substring(0, InfoIF.text.Length - 1);

                WM.OnSelected(ListLength.name);
            }
            else WM.OnSelected(ListLength.name);
        }
    }

    /// <summary>
    /// Closes the keyboard and opens the sheet picker as a child of this window. The two
    /// SetInsetAndSizeFromParentEdge calls pin it to the left and top edges with this window's
    /// width and height, so it covers the window exactly.
    /// </summary>
    public void SelectSheetClick()
    {
        SheetsWindowIsShow = true;
        DestroyImmediate(Keyb);
        SelectSheet = Instantiate(SelectSheetPrefab);
        SelectSheet.transform.SetParent(gameObject.transform, false);
        SelectSheet.GetComponent<RectTransform>().localPosition = gameObject.GetComponent<RectTransform>().localPosition;
        SelectSheet.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, gameObject.GetComponent<RectTransform>().rect.width);
        SelectSheet.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, gameObject.GetComponent<RectTransform>().rect.height);
    }

    /// <summary>
    /// Recolors the sheet-length or sheet-width cell: black when CheckString returns 0 against the
    /// unit-dependent maximum, red otherwise. Other objects are ignored, and the method returns
    /// true on every path.
    /// </summary>
    public bool CheckCell(GameObject Selected)
    {
        bool isOk = true;
        int iMax = Sk_Utils.GetMaxLimit(GP.order.parameters.Units);

        if (Selected.GetComponent<Text>() != null)
        {
            if (Selected.GetComponent<Text>().Equals(ListLength)
                || Selected.GetComponent<Text>().Equals(ListWidth))
            {
                if (Sk_Utils.CheckString(Selected.GetComponent<Text>().text, GP.order.parameters.Units, iMax) == 0) Selected.GetComponent<Text>().color = Color.black;
                else Selected.GetComponent<Text>().color = Color.red;
            }
        }
        return isOk;
    }

    /// <summary>
    /// Validates the form and copies it into GP.order only when every check passes; returns false
    /// whenever any warning is shown. The manager is written to PlayerPrefs first, and the autosave
    /// at the end runs whether or not validation passed.
    /// </summary>
    public bool ReadParameters()
    {

        SaveManager();
        NullSizeExist = false;
        EmptyExist = false;
        BigSizeExist = false;
        ErrorExist = false;
        bool isOk = true;

        if (GP == null) 	GP = GameObject.Find("GI").GetComponent<GlobalParameters>(); 

        int iMax = Sk_Utils.GetMaxLimit(GP.order.parameters.Units);
        int checkResult = Sk_Utils.CheckString(ListLength.text, GP.order.parameters.Units, iMax);

        if (checkResult == 0) ListLength.color = Color.black;
        else
        {
            isOk = false;
            ListLength.color = Color.red;
            if (checkResult == 2) ErrorExist = true;
            else if (checkResult == 3) NullSizeExist = true;
            else if (checkResult == 4) EmptyExist = true;
            else if (checkResult == 1) BigSizeExist = true;
        }

        checkResult = Sk_Utils.CheckString(ListWidth.text, GP.order.parameters.Units, iMax);

        if (checkResult == 0) ListWidth.color = Color.black;
        else
        {
            isOk = false;
            ListWidth.color = Color.red;
            if (checkResult == 2) ErrorExist = true;
            else if (checkResult == 3) NullSizeExist = true;
            else if (checkResult == 4) EmptyExist = true;
            else if (checkResult == 1) BigSizeExist = true;
        }

        // Blade and padding are checked only once both sheet sizes are valid, because their limit
        // is a third of the sheet length in units: a length of 3000 units allows at most 1000 for
        // each. Empty or zero values are not errors here; the cell is set to 0 and keeps its
        // color.
        if (isOk)
        {
            int iMaxU = Sk_Utils.GetSize_in_U(ListLength.text, GP.order.parameters.Units);

            checkResult = Sk_Utils.CheckString(Blade.text, GP.order.parameters.Units, iMaxU / 3);

            if (checkResult == 0) Blade.color = Color.black;
            else if (checkResult == 3 || checkResult == 4) Blade.text = "0";
            else
            {
                isOk = false;
                Blade.color = Color.red;
                if (checkResult == 2) ErrorExist = true;
                else if (checkResult == 1) BigSizeExist = true;
            }

            checkResult = Sk_Utils.CheckString(Padding.text, GP.order.parameters.Units, iMaxU / 3);

            if (checkResult == 0) Padding.color = Color.black;
            else if (checkResult == 3 || checkResult == 4) Padding.text = "0";
            else
            {
                isOk = false;
                Padding.color = Color.red;
                if (checkResult == 2) ErrorExist = true;
                else if (checkResult == 1) BigSizeExist = true;
            }
        }

        if (isOk)
        {
            if (ManagerIF != null) GP.order.Manager = ManagerIF.text;
            else GP.order.Manager = "";
            if (CustomerIF != null) GP.order.Customer = CustomerIF.text;
            else GP.order.Customer = "";
            GP.order._Order = OrderIF.text;
            GP.order.Material = MaterialIF.text;
            GP.order.Date = DateIF.text;
            GP.order.Thickness = ThicknessIF.text;
            GP.order.ReadyDate = ReadyDateIF.text;
            GP.order.Info = InfoIF.text;

            // ChangeParameters is raised only when sheet size, blade, padding or cut method
            // differs from the stored value; edging texts and the start corner are written without
            // raising it.
            if (!GP.order.parameters._ListLength.Equals(ListLength.text))
            {
                GP.order.parameters._ListLength = ListLength.text;
                GP.order.ChangeParameters = true;
            }
            if (!GP.order.parameters._ListWidth.Equals(ListWidth.text))
            {
                GP.order.parameters._ListWidth = ListWidth.text;
                GP.order.ChangeParameters = true;
            }
            if (!GP.order.parameters._Blade.Equals(Blade.text))
            {
                GP.order.parameters._Blade = Blade.text;
                GP.order.ChangeParameters = true;
            }
            if (!GP.order.parameters._Padding.Equals(Padding.text))
            {
                GP.order.parameters._Padding = Padding.text;
                GP.order.ChangeParameters = true;
            }

            // The unit values are recomputed from the stored strings on every successful read,
            // even when nothing changed.
            GP.order.parameters.Blade_U = Sk_Utils.GetSize_in_U(GP.order.parameters._Blade, GP.order.parameters.Units);
            GP.order.parameters.Padding_U = Sk_Utils.GetSize_in_U(GP.order.parameters._Padding, GP.order.parameters.Units);
            GP.order.parameters.ListLength_U = Sk_Utils.GetSize_in_U(GP.order.parameters._ListLength, GP.order.parameters.Units);
            GP.order.parameters.ListWidth_U = Sk_Utils.GetSize_in_U(GP.order.parameters._ListWidth, GP.order.parameters.Units);

            // Starts at 1 so that with no toggle on, the LengthWay method is stored.
            int alg = 1;
            if (LengthWay.isOn) alg = 1;
            else if (WidthWay.isOn) alg = 2;
            else if (OptWay.isOn) alg = 3;

            if (alg != GP.order.parameters.Algoritm) GP.order.ChangeParameters = true;
            GP.order.parameters.Algoritm = alg;

            GP.order.parameters.Edging1 = T1.text;
            GP.order.parameters.Edging2 = T2.text;
            GP.order.parameters.Edging1Note = T1Note.text;
            GP.order.parameters.Edging2Note = T2Note.text;

            // With no corner toggle on, StartPoint keeps its previous value.
            if (LUP.isOn) GP.order.parameters.StartPoint = 1;
            else if (LDN.isOn) GP.order.parameters.StartPoint = 2;
            else if (RUP.isOn) GP.order.parameters.StartPoint = 3;
            else if (RDN.isOn) GP.order.parameters.StartPoint = 4;
        }
        string warningMess = "";
        string EmptyWarning = LNG.GetPhrase("k_empty_cell_exist", GP.LNG);
        string BigSizeWarning = LNG.GetPhrase("k_too_big_size", GP.LNG);
        string NullSizeWarning = LNG.GetPhrase("k_sheet_size_not_be_zero", GP.LNG);
        string ErrorWarning = LNG.GetPhrase("k_error_read_size", GP.LNG);


        // Lines are joined in a fixed order with newlines; the read-error line comes last and has
        // no trailing newline.
        if (EmptyExist) warningMess += EmptyWarning + "\n";
        if (BigSizeExist) warningMess += BigSizeWarning + "\n";
        if (NullSizeExist) warningMess += NullSizeWarning + "\n";
        if (ErrorExist) warningMess += ErrorWarning;

        if (EmptyExist || BigSizeExist || ErrorExist || NullSizeExist)
        {
            WarningWindow = Instantiate(WM.Active_WarningWindow);
            string header = LNG.GetPhrase("k_warning", GP.LNG);
            WarningWindow.GetComponent<WarningScript>().SetMessage(header, warningMess);
            isOk = false;
        }

        // Runs even after failed validation, when the order still holds its previous values.
        GI.GetComponent<AutoSaveScript>().Save(true);

        return isOk;
    }

    /// <summary>
    /// Stores the manager name in PlayerPrefs under MANAGER_PARAMS, prefixed by the ID and an
    /// underscore when the ID field parses as an integer: ID 12 gives 12_ followed by the name,
    /// while a blank or non-numeric ID gives the name alone. Nothing is stored when the manager
    /// field is absent.
    /// </summary>
    public void SaveManager()
    {
        string path = "";
        int id;
        if (ManagerID_IF!=null) if (ManagerID_IF.text != "") if (int.TryParse(ManagerID_IF.text, out id))
        {
            path = id.ToString() + "_";
        }
        if (ManagerIF != null) PlayerPrefs.SetString("MANAGER_PARAMS", path + ManagerIF.text);
    }

    /// <summary>
    /// Writes the orderId PlayerPrefs key only when the field exists and parses as an integer;
    /// otherwise the stored value is left as it was.
    /// </summary>
    public void SaveOrderId()
    {
        int orderId;
        if (OrderID_IF != null) if (OrderID_IF.text != "") if (int.TryParse(OrderID_IF.text, out orderId))
                {
                    Debug.Log("Save Order ID " + orderId);
                    PlayerPrefs.SetInt("orderId", orderId);
                }
    }

    /// <summary>
    /// On quit the form is read into the order when valid, then the order's parameters are saved
    /// through the IOScript on GP's object whatever the result, and an open sheet picker is
    /// destroyed.
    /// </summary>
    void OnApplicationQuit()
    {
        ReadParameters();

        if (GP != null) GP.GetComponent<IOScript>().SavePrefSettings(GP.order.parameters);
        if (SheetsWindowIsShow) DestroyImmediate(SelectSheet);
    }

    /// <summary>
    /// Snapshots the form into WM for LoadState, whose indices must match: strings 0–3 sheet
    /// length, width, blade, padding; 4–7 T1, T1Note, T2, T2Note; 8–13 material, thickness, order,
    /// date, ready date, info; 14–15 manager and order IDs. Toggles 0–2 hold the cut method and 3–6
    /// the start corner. An open sheet picker saves its own state too.
    /// </summary>
    public void SaveState()
    {
        WM.Sets_SheetsWindowON = SheetsWindowIsShow;
        if (SheetsWindowIsShow) SelectSheet.GetComponent<SelectSheetScript>().SaveState();

        WM.Sets_State_Strings[0] = ListLength.text;
        WM.Sets_State_Strings[1] = ListWidth.text;
        WM.Sets_State_Strings[2] = Blade.text;
        WM.Sets_State_Strings[3] = Padding.text;
        WM.Sets_State_Strings[4] = T1.text;
        WM.Sets_State_Strings[5] = T1Note.text;
        WM.Sets_State_Strings[6] = T2.text;
        WM.Sets_State_Strings[7] = T2Note.text;
        WM.Sets_State_Strings[8] = MaterialIF.text;
        WM.Sets_State_Strings[9] = ThicknessIF.text;
        WM.Sets_State_Strings[10] = OrderIF.text;
        WM.Sets_State_Strings[11] = DateIF.text;
        WM.Sets_State_Strings[12] = ReadyDateIF.text;
        WM.Sets_State_Strings[13] = InfoIF.text;
        if (ManagerID_IF != null) WM.Sets_State_Strings[14] = ManagerID_IF.text;
        if (OrderID_IF != null) WM.Sets_State_Strings[15] = OrderID_IF.text;

        WM.Sets_State_Toggle[0] = LengthWay.isOn;
        WM.Sets_State_Toggle[1] = WidthWay.isOn;
        WM.Sets_State_Toggle[2] = OptWay.isOn;

        WM.Sets_State_Toggle[3] = LUP.isOn;
        WM.Sets_State_Toggle[4] = LDN.isOn;
        WM.Sets_State_Toggle[5] = RUP.isOn;
        WM.Sets_State_Toggle[6] = RDN.isOn;

    }

    /// <summary>
    /// Restores the SaveState snapshot, reopening the sheet picker first if it was open. Manager
    /// and customer come from the order, not the snapshot. Clearing both WM flags at the end makes
    /// the next Start load from the order again.
    /// </summary>
    private void LoadState()
    {
        SheetsWindowIsShow = WM.Sets_SheetsWindowON;
        if (SheetsWindowIsShow) SelectSheetClick();

        ListLength.text = WM.Sets_State_Strings[0];
        ListWidth.text = WM.Sets_State_Strings[1];
        Blade.text = WM.Sets_State_Strings[2];
        Padding.text = WM.Sets_State_Strings[3];
        T1.GetComponentInParent<InputField>().text = WM.Sets_State_Strings[4];
        T1Note.GetComponentInParent<InputField>().text = WM.Sets_State_Strings[5];
        T2.GetComponentInParent<InputField>().text = WM.Sets_State_Strings[6];
        T2Note.GetComponentInParent<InputField>().text = WM.Sets_State_Strings[7];
        MaterialIF.text = WM.Sets_State_Strings[8];
        ThicknessIF.text = WM.Sets_State_Strings[9];
        OrderIF.text = WM.Sets_State_Strings[10];
        DateIF.text = WM.Sets_State_Strings[11];
        ReadyDateIF.text = WM.Sets_State_Strings[12];
        InfoIF.text = WM.Sets_State_Strings[13];
        if (ManagerIF != null) ManagerIF.text = order.Manager;
        if (CustomerIF != null) CustomerIF.text = order.Customer;
        if (ManagerID_IF != null) ManagerID_IF.text = WM.Sets_State_Strings[14];
        if (OrderID_IF != null) OrderID_IF.text = WM.Sets_State_Strings[15];

        LengthWay.isOn = WM.Sets_State_Toggle[0];
        WidthWay.isOn = WM.Sets_State_Toggle[1];
        OptWay.isOn = WM.Sets_State_Toggle[2];

        LUP.isOn = WM.Sets_State_Toggle[3];
        LDN.isOn = WM.Sets_State_Toggle[4];
        RUP.isOn = WM.Sets_State_Toggle[5];
        RDN.isOn = WM.Sets_State_Toggle[6];

        WM.Sets_SheetsWindowON = false;
        WM.ReloadWindow = false;
    }
    public void CutsToggleChange()
    {

    }
}
