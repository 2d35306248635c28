/*
 * Runs a window that lets the user pick parts from imported data and append them to the order in
 * GlobalParameters. The SCT overload of Init lists an Order's parts directly. The TXT overload
 * takes P100_Data records, builds material and thickness filters and an edging choice, and draws
 * only the matching rows. Each overload sets _fileType before PrepareWindow, which caches the GI
 * components, shows the matching panels and localizes the labels. UploadClick scales the amounts
 * of checked rows by the quantity, adds those parts to GP.order and recomputes its area. It then
 * fires the done and cancel callbacks and destroys the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Add_To_Project_Script : MonoBehaviour
{
    public Text WindowHeader;
    public Text SelectAllText;
    public Text UploadText;
    public Text CancelText;
    public Text Qty_X_Text;


    public InputField Qty_IF;

    [Header("SCT")]

    [Header("Containers")]
    public GameObject SCT_LeftPanel;
    public GameObject SCT_RightPanel;
    public Transform SCT_Scroll_Content;
    public Toggle SCT_Select_All;

    [Header("SCT Table Texts")]
    public Text SCT_Length;
    public Text SCT_Width;
    public Text SCT_Amount;
    public Text SCT_Name;
    public Text SCT_DO;

    [Header("SCT other Texts")]
    public Text SCT_Help_Text;
    public Toggle SCT_SelectAll_Toggle;

    [Header("SCT Row")]
    public GameObject SCT_Row_Prefab;



    [Header("TXT")]

    [Header("TXT Containers")]
    public GameObject TXT_LeftPanel;
    public GameObject TXT_RightPanel;
    public Transform TXT_Scroll_Content;
    public Toggle TXT_Select_All;

    [Header("TXT Table Texts")]
    public Text TXT_Name;
    public Text TXT_Length;
    public Text TXT_Width;
    public Text TXT_Thick;
    public Text TXT_Amount;
    public Text TXT_Material;
    [Header("TXT other Texts")]
    public Text TXT_MaterialSelect_Text;
    public Text TXT_ThickSelect_Text;
    public Text TXT_EdgingSelect_Text;

    [Header("TXT Row")]
    public GameObject TXT_Row_Prefab;
    [Header("TXT DropDowns")]
    public Dropdown TXT_MaterialDD;
    public Dropdown TXT_ThicknessDD;
    public Dropdown TXT_EdgingDD;
    public Toggle TXT_SelectAll_Toggle;
    [Header("TXT Sprites")]
    public Sprite LineSprite;
    public Sprite ShtrihSprite;

    GameObject GI;
    GlobalParameters GP;
    WindowsManager WM;
    IOScript IO;

    /// <summary>
    /// Set by whichever Init overload ran; every click handler branches on it to know whether Rows
    /// hold SCT or TXT row scripts.
    /// </summary>
    private FileType _fileType;
    private Order o;
    private List<P100_Data> _p100;
    /// <summary>
    /// Distinct material and thickness strings from the TXT data, in first-seen order; they become
    /// the filter options after the leading all entry.
    /// </summary>
    List<String> Materials = new List<string>();
    List<String> Thicks = new List<string>();
    /// <summary>
    /// Row objects currently shown, in display order; UploadClick and the select-all handlers walk
    /// this list, so it must match what is on screen.
    /// </summary>
    List<GameObject> Rows = new List<GameObject>();

    private ActionCallBack _done;
    private ActionCallBack _cancel;
    /// <summary>
    /// Label of option 0 in both filter dropdowns; Localization replaces it, so it must run before
    /// the options are built.
    /// </summary>
    String all = "All";

    /// <summary>
    /// SCT mode lists every part of the given order, with no filtering.
    /// </summary>
    public void Init(Order order, ActionCallBack Done, ActionCallBack Cancel) //SCT
    {
        o = order;
        _done = Done;
        _cancel = Cancel;
        _fileType = FileType.SCT;
        // Must come after _fileType is set, because PrepareWindow chooses the visible panels from
        // it.
        PrepareWindow();
        Rows.Clear();
        // Rows are created in the same order as o.Parts, so row index i maps back to o.Parts[i] in
        // UploadClick.
        for (int i = 0; i < o.Parts.Count; i++)
        {
            GameObject _row = Instantiate(SCT_Row_Prefab, SCT_Scroll_Content);
            _row.GetComponent<Add_row_SCT_Script>().Init(i+1, o.Parts[i]);
            Rows.Add(_row);
        }

    }
    /// <summary>
    /// TXT mode collects distinct materials and thicknesses, fills the three dropdowns and draws
    /// the rows.
    /// </summary>
    public void Init(List<P100_Data> data , ActionCallBack Done, ActionCallBack Cancel) //TXT
    {
        _p100 = data;
        _done = Done;
        _cancel = Cancel;
        _fileType = FileType.TXT;
        // PrepareWindow also resolves GP and localizes all, and both are used below when the
        // dropdown options are built.
        PrepareWindow();

        for (int i =0; i<_p100.Count;i++)
        {
            string Mat = _p100[i].Material;
            string T = _p100[i].Thick;
            bool flag = false;
            // Linear search for a duplicate; setting j to Count ends the loop at the first match.
            // For materials A, B, A the list becomes A, B.
            for (int j=0;j<Materials.Count;j++)
            {
                if (Mat.Equals(Materials[j]))
                {
                    flag = true;
                    j= Materials.Count;
                }
            }
            if (!flag)
            {
                Materials.Add(Mat);
            }
            flag = false;
            for (int j = 0; j < Thicks.Count; j++)
            {
                if (T.Equals(Thicks[j]))
                {
                    flag = true;
                    j = Thicks.Count;
                }
            }
            if (!flag)
            {
                Thicks.Add(T);
            }
        }

        List<Dropdown.OptionData> MatList = new List<Dropdown.OptionData>();
        List<Dropdown.OptionData> TList = new List<Dropdown.OptionData>();
        // Option 0 is the all entry, so dropdown value 0 means no filter and value k selects
        // Materials[k-1] or Thicks[k-1].
        MatList.Add(new Dropdown.OptionData(all));
        TList.Add(new Dropdown.OptionData(all));
        for (int k=0;k<Materials.Count;k++)
        {
            MatList.Add(new Dropdown.OptionData(Materials[k]));
        }
        for (int k = 0; k < Thicks.Count; k++)
        {
            TList.Add(new Dropdown.OptionData(Thicks[k]));
        }
        TXT_MaterialDD.options = MatList;
        TXT_ThicknessDD.options = TList;

        List<Dropdown.OptionData> EdgeList = new List<Dropdown.OptionData>();

        // Index 0 is the first edging with LineSprite and index 1 the second with ShtrihSprite;
        // UploadClick reads the dropdown value by these indices.
        EdgeList.Add(new Dropdown.OptionData(GP.order.parameters.Edging1Note + " " + GP.order.parameters.Edging1,LineSprite));
        EdgeList.Add(new Dropdown.OptionData(GP.order.parameters.Edging2Note + " " + GP.order.parameters.Edging2, ShtrihSprite));
        TXT_EdgingDD.options = EdgeList;
        Draw_P100();
    }
    /// <summary>
    /// Rebuilds the visible TXT rows from _p100 using the current filters; a record is shown only
    /// when it passes both active filters.
    /// </summary>
    private void Draw_P100()
    {
        Rows.Clear();
        int childs = TXT_Scroll_Content.childCount;
        // DestroyImmediate removes the child at once, so index 0 always holds the next remaining
        // row; the count is read first because childCount shrinks as rows go.
        for (int i = 0; i < childs; i++)
        {
            DestroyImmediate(TXT_Scroll_Content.GetChild(0).gameObject);
        }
        Boolean flagMat = false, flagThick = false;
        string MatSelected = "", ThickSelected = "";
        // The selected option text is compared with each record's Material or Thick string, which
        // works because the options were built from those same strings.
        if (TXT_MaterialDD.value != 0) { flagMat = true; MatSelected = TXT_MaterialDD.options[TXT_MaterialDD.value].text; }
        if (TXT_ThicknessDD.value != 0) { flagThick = true; ThickSelected = TXT_ThicknessDD.options[TXT_ThicknessDD.value].text; }
        int j = 0;
        for (int i = 0; i < _p100.Count;i++)
        {
            P100_Data data = _p100[i];
            bool flag = true;
            if (flagMat)
            {
                if (!data.Material.Equals(MatSelected))
                {
                    flag = false;
                }
            }
            if (flagThick)
            {
                if (!data.Thick.Equals(ThickSelected))
                {
                    flag = false;
                }
            }
            if (flag)
            {
                // j counts only shown rows, so numbering stays continuous: if records 2 and 5 of
                // five match, they appear as 1 and 2.
                j++;
                GameObject _row = Instantiate(TXT_Row_Prefab, TXT_Scroll_Content);
                // Each new row starts checked, so redrawing after a filter change discards any
                // earlier unchecking.
                _row.GetComponent<Add_TXT_row_Script>().Init(j, data);
                Rows.Add(_row);
            }
        }
    }
    /// <summary>
    /// Copies the select-all toggle's current state onto every shown row, checking or unchecking
    /// them together.
    /// </summary>
    public void SelectAll_ToggleClick()
    {
        if(_fileType==FileType.SCT)
        {
            for (int i= 0; i<Rows.Count;i++)
            {
                Rows[i].GetComponent<Add_row_SCT_Script>().SCT_Check.isOn= SCT_SelectAll_Toggle.isOn;
            }
        }
        else if(_fileType==FileType.TXT)
        {
            for (int i = 0; i < Rows.Count; i++)
            {
                Rows[i].GetComponent<Add_TXT_row_Script>().TXT_Check.isOn = TXT_SelectAll_Toggle.isOn;
            }
        }
    }
    /// <summary>
    /// Unlike the toggle handler, this always checks every row.
    /// </summary>
    public void Select_All()
    {
        if (_fileType == FileType.SCT)
        {
            for (int i = 0; i < Rows.Count; i++)
            {
                Rows[i].GetComponent<Add_row_SCT_Script>().SCT_Check.isOn = true;
            }
        }
        else if (_fileType == FileType.TXT)
        {
            for (int i = 0; i < Rows.Count; i++)
            {
                Rows[i].GetComponent<Add_TXT_row_Script>().TXT_Check.isOn = true;
            }
        }
    }
    public void UploadClick()
    {
        int Qty = getQty();
        int Qty_of_Parts = 0;
        if(_fileType==FileType.SCT)
        {
            for (int i = 0; i < Rows.Count; i++)
            {
                GameObject _row = Rows[i];
                Add_row_SCT_Script _script = Rows[i].GetComponent<Add_row_SCT_Script>();
                if (_script.SCT_Check.isOn)
                {
                    // Row i and o.Parts[i] line up because SCT rows are created in parts order and
                    // never filtered. Example: amount 3 with Qty 2 gives 6, and Coords is rebuilt
                    // with six entries.
                    Part part = o.Parts[i];
                    part.Amount = part.Amount * Qty;
                    part.Coords.Clear();
                    for (int j = 0; j< part.Amount;j++)
                    {
                        part.Coords.Add(new Coord(-1, -1, -1, -1, false, false, false));
                    }
                    part.color = Sk_Utils.GetPartNEWColor();
                    Qty_of_Parts += part.Amount;
                    // The product is taken in long so two large int sizes do not overflow int.
                    part.Sq_U = (long)part.Length_U * (long)part.Width_U;
                    GP.order.Parts.Add(part);
                }
            }
        }
        if (_fileType == FileType.TXT)
        {
            // Units is passed to GetSize_in_U to turn the length and width texts into U values.
            int Units = GP.order.parameters.Units;
            for (int i = 0; i < Rows.Count; i++)
            {
                // Read on each pass, so parts added in this loop get consecutive numbers: with 10
                // parts already in the order, the first checked row becomes 11 and the next 12.
                int nn = GP.order.Parts.Count + 1;
                if (Rows[i].GetComponent<Add_TXT_row_Script>().TXT_Check.isOn)
                {
                    Add_TXT_row_Script _script = Rows[i].GetComponent<Add_TXT_row_Script>();
                    Part _P = new Part();
                    _P.Npart = nn;
                    _P._length = _script.TXT__Length.text;
                    _P._width =  _script.TXT__Width.text;
                    _P.Length_U = Sk_Utils.GetSize_in_U(_P._length, Units);
                    _P.Width_U = Sk_Utils.GetSize_in_U(_P._width, Units);
                    _P.Sq_U = (long)_P.Length_U * (long)_P.Width_U;
                    // The amount text was written from P100_Data.Amount.ToString() when the row
                    // was filled, so it parses as an integer; Qty then scales it.
                    _P.Amount =int.Parse(_script.TXT__Amount.text)*Qty;
                    _P.Name = _script.TXT__Name.text;
                    // A dash gives 1 with edging option 0 or 3 with option 1, an equals sign gives
                    // 2 or 4, and any other text gives 0. Example: "=" with dropdown value 1 sets
                    // ELength to 4.
                    if (_script.TXT__eL.text.Equals("—"))
                    {
                        if (TXT_EdgingDD.value == 0) { _P.ELength = 1; }
                        if (TXT_EdgingDD.value == 1) { _P.ELength = 3; }
                    }
                    else if (_script.TXT__eL.text.Equals("="))
                    {
                        if (TXT_EdgingDD.value == 0) { _P.ELength = 2; }
                        if (TXT_EdgingDD.value == 1) { _P.ELength = 4; }
                    }
                    else { 
                        _P.ELength = 0; }

                    // Same mapping as for the length edge, applied to the width edge.
                    if (_script.TXT__eW.text.Equals("—")){
                        if (TXT_EdgingDD.value == 0) { _P.EWidth = 1; }
                        if (TXT_EdgingDD.value == 1) { _P.EWidth = 3; }

                        }
                    else if (_script.TXT__eW.text.Equals("=")) { 
                        if (TXT_EdgingDD.value == 0) { _P.EWidth = 2; }
                        if (TXT_EdgingDD.value == 1) { _P.EWidth = 4; }
                    }
                    else { 
                        _P.EWidth = 0;
                    }
                    _P.ESlotsLength = 0;
                    _P.ESlotsWidth = 0;
                    _P.Coords = new List<Coord>();
                    // One Coord is added per piece, so the list length equals Amount.
                    for (int j =0;j<_P.Amount;j++)
                    {
                        _P.Coords.Add(new Coord(0, 0, -1, -1, false, false, false));
                    }
                    _P.color = Sk_Utils.GetPartNEWColor();
                    Qty_of_Parts += _P.Amount;
                    GP.order.Parts.Add(_P);
                }
            }
        }
        

        // The area of the whole order is recomputed after the additions; units 1 and 4 go through
        // GetSq_in_KV_M, any other unit through GetSq_in_SQ_Feet.
        if (GP.order.parameters.Units == 1 || GP.order.parameters.Units == 4)
        {
            GP.order.PartsSq = Sk_Utils.GetSq_in_KV_M(Sk_Utils.GetPartsSq_U(GP.order));
        }
        else
        {
            GP.order.PartsSq = Sk_Utils.GetSq_in_SQ_Feet(Sk_Utils.GetPartsSq_U(GP.order));
        }

        // The done callback gets the total number of pieces added. CancelClick then fires the
        // cancel callback too and destroys the window, so both callbacks run on upload.
        if(_done!=null) { _done(this, Qty_of_Parts); }
        CancelClick();
    }
    public void CancelClick()
    {
        if (_cancel != null) { _cancel(this, null); }
        // DestroyImmediate removes the window at once, so nothing on this object should be used
        // after this call.
        DestroyImmediate(this.gameObject);
    }

    public void Count_Plus()
    {
        // Non-numeric text leaves the field unchanged.
        int _result;
        if (Int32.TryParse(Qty_IF.text, out _result))
        {
            _result++;
            Qty_IF.text = _result.ToString();
        }
    }
    public void Count_Minus()
    {
        int _result;
        if (Int32.TryParse(Qty_IF.text, out _result))
        {
            _result--;
            // Clamped so this button never takes the quantity below 1.
            if (_result < 1)
            {
                _result = 1;
            }
            Qty_IF.text = _result.ToString();
        }
    }
    void PrepareWindow()
    {
        // The GI lookups run once and are cached for later calls.
        if (GI ==null) {
            GI = GameObject.Find("GI");
            GP = GI.GetComponent<GlobalParameters>();
            WM = GI.GetComponent<WindowsManager>();
            IO = GI.GetComponent<IOScript>();
        }
        if (_fileType==FileType.SCT)
        {
            SCT_LeftPanel.SetActive(true);
            SCT_RightPanel.SetActive(true);
            TXT_LeftPanel.SetActive(false);
            TXT_RightPanel.SetActive(false);
        }
        else if (_fileType == FileType.TXT)
        {
            SCT_LeftPanel.SetActive(false);
            SCT_RightPanel.SetActive(false);
            TXT_LeftPanel.SetActive(true);
            TXT_RightPanel.SetActive(true);
        }
        Localization();
    }
    /// <summary>
    /// Called when a filter dropdown changes; the table is redrawn, so all shown rows come back
    /// checked.
    /// </summary>
    public void TXT_DD_ChangeValue()
    {
        Draw_P100();
    }
    void Localization()
    {
        // The quantity is reset to 1 each time the window is prepared.
        Qty_IF.text = "1";

        WindowHeader.text = LNG.GetPhrase("k_upload_data_to_project", GP.LNG);
        SelectAllText.text = LNG.GetPhrase("k_select_all", GP.LNG);
        UploadText.text = LNG.GetPhrase("k_upload", GP.LNG);
        CancelText.text = LNG.GetPhrase("k_cancel", GP.LNG);
        Qty_X_Text.text = LNG.GetPhrase("k_amount", GP.LNG) + " X ";

        SCT_Length.text = LNG.GetPhrase("k_length", GP.LNG);
        SCT_Width.text = LNG.GetPhrase("k_width", GP.LNG);
        SCT_Amount.text = LNG.GetPhrase("k_amount", GP.LNG);
        SCT_Name.text = LNG.GetPhrase("k_name", GP.LNG);
        SCT_DO.text = LNG.GetPhrase("k_d_o", GP.LNG);

        TXT_Name.text = LNG.GetPhrase("k_name", GP.LNG);
        TXT_Length.text = LNG.GetPhrase("k_length", GP.LNG);
        TXT_Width.text = LNG.GetPhrase("k_width", GP.LNG);
        TXT_Thick.text = LNG.GetPhrase("k_thickness", GP.LNG);
        TXT_Amount.text = LNG.GetPhrase("k_amount", GP.LNG);
        TXT_Material.text = LNG.GetPhrase("k_material", GP.LNG);
        
        
        TXT_MaterialSelect_Text.text= LNG.GetPhrase("k_material", GP.LNG);
        TXT_ThickSelect_Text.text= LNG.GetPhrase("k_thickness", GP.LNG);
        TXT_EdgingSelect_Text.text = LNG.GetPhrase("k_edging", GP.LNG);
        // Replaces the all label used for option 0 of the filter dropdowns.
        all = LNG.GetPhrase("k_select_all", GP.LNG);

    }
    /// <summary>
    /// Falls back to 1 when the text is not an integer or is below 1: "3" gives 3, "0" gives 1,
    /// "abc" gives 1.
    /// </summary>
    int getQty()
    {
        int Res = 1;
        if(Int32.TryParse(Qty_IF.text, out Res))
        {
            if (Res<1) { Res = 1; }
        }
        else { Res = 1; }
        return Res;
    }
}
