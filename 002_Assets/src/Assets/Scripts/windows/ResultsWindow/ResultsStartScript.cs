/*
 * Drives the dialog shown before a cutting run. Start sizes the window over the "Fon" object,
 * loads the current order from the GlobalParameters on "GI" into its toggles, dropdown and text
 * fields, and fills the labels with localized text. ReadParameters validates the fields, writes
 * valid values back into GP.order.parameters along with their unit values, and reports any errors
 * in a warning window. OKClick_MultiThreads only sets a flag after creating the progress window,
 * so the next Update starts the cutting and destroys this window. OKClick_Debug_Algs instead runs
 * one sheet algorithm synchronously in a loop and writes every sheet to the order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultsStartScript : MonoBehaviour
{
    [Header("Window Texts")]
    public Text Header;

    public Text Warning;
    public Text OKButText;
    public Text CancelButText;

    [Header("Sheet Selector")]
    public Text SheetSizeHeader;

    public Dropdown SheetsDrop;
    public Text ChangeSheetText;
    public Text LLTitle;
    public Text LWTitle;
    public Text LLText;
    public Text LWText;

    [Header("Padding and Blade")]
    public Text BladeTitle;

    public Text PadTitle;
    public Text PadText;
    public Text BladeText;

    [Header("Alg Selector")]
    public Text LengthWay;

    public Text WidthWay;
    public Text OptWay;
    public Toggle LToggle;
    public Toggle WToggle;
    public Toggle OToggle;

    [Header("Sorting")]
    public Text SortHeader;

    public Toggle Sort_Big_to_Small;
    public Toggle Sort_Small_to_Big;
    public Toggle Sort_Big_Inside;
    public Toggle Sort_Small_Inside;

    /// <summary>
    /// Prefab for the progress window that OKClick_MultiThreads creates and Update later hands the
    /// order to.
    /// </summary>
    [SerializeField] private GameObject CutProgressPrefab;

    /// <summary>
    /// GlobalParameters component found on the "GI" object; every read and write of the order goes
    /// through it.
    /// </summary>
    private GlobalParameters GP;
    /// <summary>
    /// Set by Localization when the order reports changed parameters, parts or snips; it stops the
    /// not-placed-parts message from showing.
    /// </summary>
    private bool flagChange;
    private bool SmallParamsShow;
    /// <summary>
    /// Progress window instance, kept so that Update can start the cutting on it.
    /// </summary>
    private GameObject PW;
    /// <summary>
    /// Set by OKClick_MultiThreads and cleared by Update, so the cutting starts one frame after the
    /// click.
    /// </summary>
    private bool getMaps;

    private string PleaseWait = "Please wait...";

    private void Start()
    {
        // Renaming the instance lets other code find this window by the name "Results_Start".
        name = "Results_Start";

        GameObject Fon = GameObject.Find("Fon");
        Rect FonRect = Fon.GetComponent<RectTransform>().rect;
        // Parenting with worldPositionStays false keeps the window's local layout, and the next
        // two calls stretch it from the left and top edges to the full size of "Fon".
        gameObject.transform.SetParent(Fon.transform, false);
        gameObject.GetComponent<RectTransform>()
            .SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, FonRect.width);
        gameObject.GetComponent<RectTransform>()
            .SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, FonRect.height);


        GP = GameObject.Find("GI").GetComponent<GlobalParameters>();

        // Algorithm codes 1, 2 and 3 map to the length, width and optimal toggles; any other value
        // falls back to the length toggle.
        switch (GP.order.parameters.Algoritm)
        {
            case 1:
                LToggle.isOn = true;
                break;
            case 2:
                WToggle.isOn = true;
                break;
            case 3:
                OToggle.isOn = true;
                break;
            default:
                LToggle.isOn = true;
                break;
        }

        // Localization runs after GP is assigned because it reads the language and the order's
        // change flags from it.
        Localization();

        // Option 0 is always the order's current sheet size, so value 0 keeps the fields below in
        // step with the dropdown.
        SheetsDrop.options = GetOptionData();
        SheetsDrop.value = 0;

        LLText.text = GP.order.parameters._ListLength;
        LWText.text = GP.order.parameters._ListWidth;
        PadText.text = GP.order.parameters._Padding;
        BladeText.text = GP.order.parameters._Blade;
        // The sable field is prefilled from the "SABLE" player preference (default "0"), not from
        // the order's stored value.
        if (GP.order.Sable)
        {
            SableTog.isOn = true;
            SableText.GetComponentInChildren<Text>().text = PlayerPrefs.GetString("SABLE", "0");
        }
        else
        {
            SableTog.isOn = false;
        }

        // This switch has no default, so an unknown sorting value leaves the toggles as they were
        // set in the scene.
        switch (GP.order.parameters.StripesSorting)
        {
            case Stripes_Sorting.BIG_TO_SMALL:
                Sort_Big_to_Small.isOn = true;
                break;
            case Stripes_Sorting.SMALL_TO_BIG:
                Sort_Small_to_Big.isOn = true;
                break;
            case Stripes_Sorting.BIG_INSIDE:
                Sort_Big_Inside.isOn = true;
                break;
            case Stripes_Sorting.SMALL_INSIDE:
                Sort_Small_Inside.isOn = true;
                break;
        }
    }

    private void Localization()
    {
        // Finds GP itself when it is not set yet, so the labels can be filled even if this runs
        // before Start's lookup.
        if (GP == null)
            GP = GameObject.Find("GI").GetComponent<GlobalParameters>();

        var lg = GP.LNG;

        Header.text = LNG.GetPhrase("k_results", lg);
        SheetSizeHeader.text = LNG.GetPhrase("k_sheet_size", lg);
        ChangeSheetText.text = LNG.GetPhrase("k_sheets", lg);

        LLTitle.text = LNG.GetPhrase("k_length", lg);
        LWTitle.text = LNG.GetPhrase("k_width", lg);
        BladeTitle.text = LNG.GetPhrase("k_saw_width", lg);
        PadTitle.text = LNG.GetPhrase("k_offset_from_edge", lg);

        LengthWay.text = LNG.GetPhrase("k_po_dline", lg);
        WidthWay.text = LNG.GetPhrase("k_po_shirine", lg);
        OptWay.text = LNG.GetPhrase("k_optimalno", lg);

        OKButText.text = LNG.GetPhrase("k_to_cut", lg);
        CancelButText.text = LNG.GetPhrase("k_cancel", lg);

        SortHeader.text = LNG.GetPhrase("k_sorting_lines", lg);

        PleaseWait = LNG.GetPhrase("k_waiting", lg);

        // Collects one line per kind of change so that the warning can list several at once.
        var mg = "";

        var str_changeparameters = LNG.GetPhrase("k_parameters_changed", lg);
        var str_changeparts = LNG.GetPhrase("k_partslist_changed", lg);
        var str_changesnips = LNG.GetPhrase("k_snipslist_changed", lg);
        var str_notpasedparts = LNG.GetPhrase("k_notplased_parts_exist", lg);

        if (GP.order.ChangeParameters)
        {
            mg = mg + str_changeparameters + "\n";
            flagChange = true;
        }

        if (GP.order.ChangeParts)
        {
            mg = mg + str_changeparts + "\n";
            flagChange = true;
        }

        if (GP.order.ChangeSnips)
        {
            mg = mg + str_changesnips + "\n";
            flagChange = true;
        }

        // The not-placed-parts notice replaces, rather than extends, the message, and appears only
        // when nothing changed and PartsPlased is below PartsCount.
        if (!flagChange)
            if (GP.order.PartsPlased < GP.order.PartsCount)
                mg = str_notpasedparts;

        Warning.text = mg;
    }

    /// <summary>
    /// Builds the dropdown entries as "length X width" strings; OnChangeSheet parses this exact
    /// format back.
    /// </summary>
    private List<Dropdown.OptionData> GetOptionData()
    {
        var l = new List<Dropdown.OptionData>();
        var temp_l = GP.order.parameters._ListLength;
        var temp_w = GP.order.parameters._ListWidth;
        var Data = new Dropdown.OptionData(temp_l + " X " + temp_w);
        l.Add(Data);

        // Starts at index 1, so GP.Sheets[0] is never listed on its own; a sheet matching the
        // current size is skipped to avoid a duplicate. For example, with a current size of 2800 X
        // 2070, a sheet 1830 X 2440 is added and another 2800 X 2070 is not.
        for (var i = 1; i < GP.Sheets.Count; i++)
            if (GP.Sheets[i]._length != temp_l || GP.Sheets[i]._width != temp_w)
            {
                Data = new Dropdown.OptionData(GP.Sheets[i]._length + " X " + GP.Sheets[i]._width);
                l.Add(Data);
            }

        return l;
    }

    public void OnChangeSheet()
    {
        // Splits the selected text around " X ": for "2800 X 2070" the 'X' is at index 5, so
        // Substring(0, 4) gives "2800" and Substring(7) gives "2070".
        var s = SheetsDrop.options[SheetsDrop.value].text;
        var si = s.IndexOf('X');
        var temp_Len = s.Substring(0, si - 1);
        var temp_Wid = s.Substring(si + 2);
        // The unit values are updated at once, but the text fields still pass through
        // ReadParameters when OK is pressed.
        GP.order.parameters.ListLength_U = Sk_Utils.GetSize_in_U(temp_Len, GP.order.parameters.Units);
        GP.order.parameters.ListWidth_U = Sk_Utils.GetSize_in_U(temp_Wid, GP.order.parameters.Units);
        GP.order.parameters._ListLength = temp_Len;
        GP.order.parameters._ListWidth = temp_Wid;
        LLText.text = temp_Len;
        LWText.text = temp_Wid;
    }

    /// <summary>
    /// Redraws the results view only when window 6 is active, then removes this dialog at once.
    /// </summary>
    public void CancelClick()
    {
        if (GameObject.Find("GI").GetComponent<WindowsManager>().ActiveWindow == 6)
            GameObject.Find("ResultsWindow").GetComponentInParent<ResultWindowScript>().DrawResult_(false);

        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Returns true only when the length, width, blade, padding and sable checks all pass; valid
    /// values are written into the order along the way.
    /// </summary>
    public bool ReadParameters()
    {
        // Each flag selects one localized line of the final warning, so several kinds of error can
        // be reported together.
        var ERR_emptyExist = false;
        var ERR_big_size = false;
        var ERR_0_sheet_size = false;
        var ERR_convert = false;
        var FL = true;

        var temp_len = LLText.text;
        // The maximum sheet size depends on the order's unit system.
        var max_limit = Sk_Utils.GetMaxLimit(GP.order.parameters.Units);

        var rr = Sk_Utils.CheckString(temp_len, GP.order.parameters.Units, max_limit);
        // The CheckString results are mapped as follows: 0 is valid (black text), 1 sets the
        // too-big flag, 2 the read-error flag, 3 the zero-size flag and 4 the empty-cell flag;
        // every nonzero result also turns the field red.
        switch (rr)
        {
            case 2:
                LLText.color = Color.red;
                FL = false;
                ERR_convert = true;
                break;
            case 3:
                ERR_0_sheet_size = true;
                LLText.color = Color.red;
                FL = false;
                break;
            case 4:
                ERR_emptyExist = true;
                LLText.color = Color.red;
                FL = false;
                break;
            case 1:
                ERR_big_size = true;
                LLText.color = Color.red;
                FL = false;
                break;
            case 0:
                LLText.color = Color.black;
                break;
        }

        var temp_wid = LWText.text;
        rr = Sk_Utils.CheckString(temp_wid, GP.order.parameters.Units, max_limit);
        switch (rr)
        {
            case 2:
                LWText.color = Color.red;
                FL = false;
                ERR_convert = true;
                break;
            case 3:
                ERR_0_sheet_size = true;
                LWText.color = Color.red;
                FL = false;
                break;
            case 4:
                ERR_emptyExist = true;
                LWText.color = Color.red;
                FL = false;
                break;
            case 1:
                ERR_big_size = true;
                LWText.color = Color.red;
                FL = false;
                break;
            case 0:
                LWText.color = Color.black;
                break;
        }

        // Blade and padding are checked only once both sheet dimensions are valid, because their
        // limit comes from the sheet width.
        if (FL)
        {
            var convertLWText = Sk_Utils.ConvertSize(temp_wid, GP.order.parameters.Units, GP.order.parameters.Units);
            var convertLW = Sk_Utils.GetSize_in_U(convertLWText, GP.order.parameters.Units);

            var temp_sw = BladeText.text;

            // Blade width may be at most a third of the sheet width in unit values; for a width
            // worth 2070 the limit is 690.
            rr = Sk_Utils.CheckString(temp_sw, GP.order.parameters.Units, convertLW / 3);
            switch (rr)
            {
                case 2:
                    BladeText.color = Color.red;
                    FL = false;
                    ERR_convert = true;
                    break;
                // For blade and padding, results 3 and 4 are not errors: the field is reset to "0"
                // for unit system 1, or to "0\"" for systems 2 and 3, and any other unit system
                // leaves the text unchanged.
                case 3:
                    switch (GP.order.parameters.Units)
                    {
                        case 1:
                            BladeText.text = "0";
                            break;
                        case 2:
                            BladeText.text = "0\"";
                            break;
                        case 3:
                            BladeText.text = "0\"";
                            break;
                    }

                    break;
                case 4:
                    switch (GP.order.parameters.Units)
                    {
                        case 1:
                            BladeText.text = "0";
                            break;
                        case 2:
                            BladeText.text = "0\"";
                            break;
                        case 3:
                            BladeText.text = "0\"";
                            break;
                    }

                    break;
                case 1:
                    ERR_big_size = true;
                    BladeText.color = Color.red;
                    FL = false;
                    break;
                case 0:
                    BladeText.color = Color.black;
                    break;
            }

            var temp_p = PadText.text;
            // Padding uses the same third-of-width limit and the same reset-to-zero handling as
            // the blade.
            rr = Sk_Utils.CheckString(temp_p, GP.order.parameters.Units, convertLW / 3);
            switch (rr)
            {
                case 2:
                    PadText.color = Color.red;
                    FL = false;
                    ERR_convert = true;
                    break;
                case 3:
                    switch (GP.order.parameters.Units)
                    {
                        case 1:
                            PadText.text = "0";
                            break;
                        case 2:
                            PadText.text = "0\"";
                            break;
                        case 3:
                            PadText.text = "0\"";
                            break;
                    }

                    break;
                case 4:
                    switch (GP.order.parameters.Units)
                    {
                        case 1:
                            PadText.text = "0";
                            break;
                        case 2:
                            PadText.text = "0\"";
                            break;
                        case 3:
                            PadText.text = "0\"";
                            break;
                    }

                    break;
                case 1:
                    ERR_big_size = true;
                    PadText.color = Color.red;
                    FL = false;
                    break;
                case 0:
                    PadText.color = Color.black;
                    break;
            }
        }

        // Each text that differs from the stored one is copied in and marks ChangeParameters, so
        // the results window can tell that the layout is out of date.
        if (FL)
        {
            if (!GP.order.parameters._ListLength.Equals(LLText.text))
            {
                GP.order.parameters._ListLength = LLText.text;
                GP.order.ChangeParameters = true;
            }

            if (!GP.order.parameters._ListWidth.Equals(LWText.text))
            {
                GP.order.parameters._ListWidth = LWText.text;
                GP.order.ChangeParameters = true;
            }

            if (!GP.order.parameters._Blade.Equals(BladeText.text))
            {
                GP.order.parameters._Blade = BladeText.text;
                GP.order.ChangeParameters = true;
            }

            if (!GP.order.parameters._Padding.Equals(PadText.text))
            {
                GP.order.parameters._Padding = PadText.text;
                GP.order.ChangeParameters = true;
            }

            // Unit values are recomputed from the stored strings every time, including when
            // nothing changed.
            GP.order.parameters.Blade_U =
                Sk_Utils.GetSize_in_U(GP.order.parameters._Blade, GP.order.parameters.Units);
            GP.order.parameters.Padding_U =
                Sk_Utils.GetSize_in_U(GP.order.parameters._Padding, GP.order.parameters.Units);
            GP.order.parameters.ListLength_U =
                Sk_Utils.GetSize_in_U(GP.order.parameters._ListLength, GP.order.parameters.Units);
            GP.order.parameters.ListWidth_U =
                Sk_Utils.GetSize_in_U(GP.order.parameters._ListWidth, GP.order.parameters.Units);
        }

        // Runs even when the size checks failed. A sable value is accepted only when CheckString
        // returns 0 against a limit of 10000, and only then is it saved to the order and to the
        // "SABLE" preference; any other result is reported as a read error, without turning the
        // field red.
        if (SableTog.isOn)
        {
            var sable = SableText.GetComponentInChildren<Text>().text;
            rr = Sk_Utils.CheckString(sable, GP.order.parameters.Units, 10000);
            if (rr == 0)
            {
                GP.order.Sable = true;
                GP.order.Sable_Value = sable;
                GP.order.Sable_U = Sk_Utils.GetSize_in_U(GP.order.Sable_Value, GP.order.parameters.Units);
                PlayerPrefs.SetString("SABLE", sable);
            }
            else
            {
                ERR_convert = true;
            }
        }
        else
        {
            GP.order.Sable = false;
        }


        // Checked in a fixed order, so the first toggle that is on wins; if none is on, the stored
        // sorting stays as it was.
        if (Sort_Big_to_Small.isOn)
            GP.order.parameters.StripesSorting = Stripes_Sorting.BIG_TO_SMALL;
        else if (Sort_Small_to_Big.isOn)
            GP.order.parameters.StripesSorting = Stripes_Sorting.SMALL_TO_BIG;
        else if (Sort_Small_Inside.isOn)
            GP.order.parameters.StripesSorting = Stripes_Sorting.SMALL_INSIDE;
        else if (Sort_Big_Inside.isOn) GP.order.parameters.StripesSorting = Stripes_Sorting.BIG_INSIDE;

        var message = "";
        var str_EmptyExist = LNG.GetPhrase("k_empty_cell_exist", GP.LNG);
        var str_BigSize = LNG.GetPhrase("k_too_big_size", GP.LNG);
        var str_0Size = LNG.GetPhrase("k_sheet_size_not_be_zero", GP.LNG);
        var str_errorRead = LNG.GetPhrase("k_error_read_size", GP.LNG);

        if (ERR_emptyExist) message = message + str_EmptyExist + "\n";

        if (ERR_big_size) message = message + str_BigSize + "\n";

        if (ERR_0_sheet_size) message = message + str_0Size + "\n";

        if (ERR_convert) message += str_errorRead;

        // Any error opens a copy of the active warning window, titled with the "k_warning" entry
        // of GP.Lng_, and forces a false result. Values already written to the order above remain
        // in it.
        if (ERR_emptyExist | ERR_big_size | ERR_convert | ERR_0_sheet_size)
        {
            var ww = Instantiate(GameObject.Find("GI").GetComponent<WindowsManager>().Active_WarningWindow);

            string lng;
            GP.Lng_.TryGetValue("k_warning", out lng);

            ww.GetComponent<WarningScript>().SetMessage(lng, message);
            FL = false;
        }

        return FL;
    }

    /// <summary>
    /// Does nothing when validation fails; on success it saves the chosen algorithm, shows the
    /// progress window and leaves the actual start to Update.
    /// </summary>
    public void OKClick_MultiThreads()
    {
        if (ReadParameters())
        {
            var WND = GameObject.Find("GI").GetComponent<WindowsManager>();

            if (LToggle.isOn)
                GP.order.parameters.Algoritm = 1;
            else if (WToggle.isOn)
                GP.order.parameters.Algoritm = 2;
            else if (OToggle.isOn) GP.order.parameters.Algoritm = 3;

            // SnipsCutFirst is set to true on every run started from this dialog.
            GP.order.parameters.SnipsCutFirst = true;

            PW = Instantiate(CutProgressPrefab);
            PW.name = "PleaseWaitWindow";
            getMaps = true;
        }
    }

    /// <summary>
    /// Returns all 16 combinations of four booleans, ordered like a 4-bit count down from all true
    /// to all false.
    /// </summary>
    private List<OldModel.LW16> PrepareL2W2()
    {
        var fl = true;
        var nfl = false;
        var l = new List<OldModel.LW16>();
        l.Add(new OldModel.LW16(fl, fl, fl, fl));
        l.Add(new OldModel.LW16(fl, fl, fl, nfl));
        l.Add(new OldModel.LW16(fl, fl, nfl, fl));
        l.Add(new OldModel.LW16(fl, fl, nfl, nfl));
        l.Add(new OldModel.LW16(fl, nfl, fl, fl));
        l.Add(new OldModel.LW16(fl, nfl, fl, nfl));
        l.Add(new OldModel.LW16(fl, nfl, nfl, fl));
        l.Add(new OldModel.LW16(fl, nfl, nfl, nfl));
        l.Add(new OldModel.LW16(nfl, fl, fl, fl));
        l.Add(new OldModel.LW16(nfl, fl, fl, nfl));
        l.Add(new OldModel.LW16(nfl, fl, nfl, fl));
        l.Add(new OldModel.LW16(nfl, fl, nfl, nfl));
        l.Add(new OldModel.LW16(nfl, nfl, fl, fl));
        l.Add(new OldModel.LW16(nfl, nfl, fl, nfl));
        l.Add(new OldModel.LW16(nfl, nfl, nfl, fl));
        l.Add(new OldModel.LW16(nfl, nfl, nfl, nfl));
        return l;
    }

    /// <summary>
    /// Runs the cutting synchronously on the main thread with the width algorithm, so the dialog is
    /// blocked until every sheet is built.
    /// </summary>
    public void OKClick_Debug_Algs()
    {
        if (ReadParameters())
        {
            var time_start = DateTime.Now.TimeOfDay.TotalMilliseconds;

            // Cutting info already on the order is cleared first, so the sheets built below
            // replace it.
            Sk_Utils.ClearCuttingInfo(GP.order);
            var WND = GameObject.Find("GI").GetComponent<WindowsManager>();

            if (LToggle.isOn)
                GP.order.parameters.Algoritm = 1;
            else if (WToggle.isOn)
                GP.order.parameters.Algoritm = 2;
            else if (OToggle.isOn) GP.order.parameters.Algoritm = 3;

            GP.order.parameters.SnipsCutFirst = true;

            var ParsCSV = OldModel.AlgUtils.ConvertParts_to_CParts(GP.order, GP.order.Parts);
            var Result = new List<OldModel.CSheet>();

            var alg1 = new Length2();
            var a1 = new Length_Alg();
            OldModel.CSheet s1;

            var alg2 = new Width2();
            var a2 = new Width_Alg();

            var alg3 = new Opt_Alg_Width_and_Length();

            var L = GP.order.parameters.ListLength_U;
            var W = GP.order.parameters.ListWidth_U;
            var S = GP.order.parameters.Blade_U;
            var P = GP.order.parameters.Padding_U;
            var lnfl = true;
            long parTimeElapsed1 = 0;
            long parTimeElapsedSum1 = 0;
            var lw = new OldModel.LW16(true, true, true, true);
            var t = PrepareL2W2();

            var TablO = new List<List<OldModel.CSheet>>();
            var SList = new List<string>();
            // Repeats while some part still has quantity left and fits the usable sheet area; the
            // loop also stops when the algorithm returns no sheet or a sheet with no lines.
            while (CheckParts_for_ActualSheet(GP.order, ParsCSV))
            {
                s1 = alg2.GetCSheet_WIDTH_CUT(ParsCSV, L, W, S, P, lnfl, false, S, lw, parTimeElapsed1,
                    parTimeElapsedSum1, out parTimeElapsedSum1);

                if (s1 != null && s1.Lines.Count > 0)
                {
                    Result.Add(s1);
                }
                else
                {
                    break;
                }

                var Parts_on_Sheet_ID = new List<int>();
                var Parts_on_Sheet_Count = new List<int>();
                // Counts how many times each part appears on the new sheet. IDs below -1 map back
                // to a part index by -id - 2, so -2 becomes 0 and -5 becomes 3; other IDs are used
                // as they are.
                for (var i = 0; i < s1.Lines.Count; i++)
                {
                    for (var j = 0; j < s1.Lines[i].PartIDs.Count; j++)
                    {
                        int temp_pID;
                        if (s1.Lines[i].PartIDs[j] < -1)
                            temp_pID = s1.Lines[i].PartIDs[j] * -1 - 2;
                        else
                            temp_pID = s1.Lines[i].PartIDs[j];

                        var cont_flag = false;

                        for (var kk = 0; kk < Parts_on_Sheet_ID.Count; kk++)
                            if (Parts_on_Sheet_ID[kk] == temp_pID)
                            {
                                Parts_on_Sheet_Count[kk] = Parts_on_Sheet_Count[kk] + 1;
                                cont_flag = true;
                                // Setting kk to the list count ends the search after the first
                                // match.
                                kk = Parts_on_Sheet_ID.Count;
                            }

                        if (!cont_flag)
                        {
                            Parts_on_Sheet_ID.Add(temp_pID);
                            Parts_on_Sheet_Count.Add(1);
                        }
                    }
                }

                // Works out how many more identical sheets the remaining quantities allow: the
                // smallest value of floor((Qty - Plased) / count per sheet) over all parts on the
                // sheet. For example, a part with 7 left and 2 per sheet allows 3, and one with 5
                // left and 1 per sheet allows 5, so 3 copies are added.
                if (Parts_on_Sheet_ID.Count > 0)
                {
                    var q = (int) (ParsCSV[Parts_on_Sheet_ID[0]].Qty - ParsCSV[Parts_on_Sheet_ID[0]].Plased);
                    var qq = (int) Math.Truncate((double) q / Parts_on_Sheet_Count[0]);
                    for (var qs = 1; qs < Parts_on_Sheet_ID.Count; qs++)
                    {
                        q = (int) (ParsCSV[Parts_on_Sheet_ID[qs]].Qty - ParsCSV[Parts_on_Sheet_ID[qs]].Plased);
                        var qqq = (int) Math.Truncate((double) q / Parts_on_Sheet_Count[qs]);
                        if (qqq < qq) qq = qqq;
                    }

                    for (var qw = 0; qw < qq; qw++)
                    {
                        // Each copy takes the sheet's scalar fields and new lists holding the same
                        // line entries, with list set to s1.list + 1.
                        var temp_sel = new OldModel.CSheet();
                        temp_sel.Alg = s1.Alg;
                        temp_sel.Lines = new List<OldModel.CLine>();
                        temp_sel.Lines_index = new List<int>();
                        temp_sel.L = s1.L;
                        temp_sel.W = s1.W;
                        temp_sel.list = s1.list + 1;
                        temp_sel.parts = s1.parts;
                        temp_sel.Parts_Sq = s1.Parts_Sq;
                        temp_sel.Remain = s1.Remain;
                        temp_sel.Remain_Crd = s1.Remain_Crd;
                        temp_sel.isFull = s1.isFull;
                        for (var x = 0; x < s1.Lines.Count; x++) temp_sel.Lines.Add(s1.Lines[x]);

                        for (var y = 0; y < s1.Lines_index.Count; y++) temp_sel.Lines_index.Add(s1.Lines_index[y]);


                        // Marks the copy's parts as placed before it is added, so the next
                        // CheckParts_for_ActualSheet and the next quantity division see the
                        // reduced remainder.
                        SET_ON_Parts_in_Sheet(ParsCSV, temp_sel);
                        Result.Add(temp_sel);
                    }
                }
            }

            // After the order is updated, the change flags are cleared so that the results view no
            // longer treats the layout as stale.
            OldModel.AlgUtils.Write_Sheets_to_Order(GP.order, Result);

            if (GameObject.Find("GI").GetComponent<WindowsManager>().ActiveWindow == 6)
                GameObject.Find("ResultsWindow").GetComponentInParent<ResultWindowScript>().DrawResult_(false);
            GP.order.ChangeParameters = false;
            GP.order.ChangeParts = false;
            GP.order.ChangeSnips = false;
            Application.runInBackground = false;
            WND.OnOffMenu(true);
            var percent_of_error = (DateTime.Now.TimeOfDay.TotalMilliseconds - time_start) / 1000.0;

            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// Raises Plased by one for every part ID in the line, using the same -id - 2 mapping for IDs
    /// below -1; a part that appears twice in a line is counted twice.
    /// </summary>
    private void SET_ON_Parts_in_Line(List<OldModel.CPart> parts, OldModel.CLine line)
    {
        for (var i = 0; i < line.PartIDs.Count; i++)
            if (line.PartIDs[i] < -1)
                parts[line.PartIDs[i] * -1 - 2].Plased = parts[line.PartIDs[i] * -1 - 2].Plased + 1;
            else
                parts[line.PartIDs[i]].Plased = parts[line.PartIDs[i]].Plased + 1;
    }

    /// <summary>
    /// Applies the line marking to every line of the sheet.
    /// </summary>
    private void SET_ON_Parts_in_Sheet(List<OldModel.CPart> parts, OldModel.CSheet sheet)
    {
        for (var i = 0; i < sheet.Lines.Count; ++i) SET_ON_Parts_in_Line(parts, sheet.Lines[i]);
    }

    /// <summary>
    /// Reports whether any part with quantity left fits the sheet after subtracting the padding
    /// once from each side. For example, with L 2800, W 2070 and P 10 the area is 2790 x 2060, and
    /// a 2000 x 2500 part fits only when Turn allows the rotated check.
    /// </summary>
    public bool CheckParts_for_ActualSheet(Order o, List<OldModel.CPart> Parts)
    {
        var L = o.parameters.ListLength_U;
        var W = o.parameters.ListWidth_U;
        var P = o.parameters.Padding_U;
        var r = 1;
        var r_flag = false;
        var L1 = L - P;
        var W1 = W - P;
        if (r != 0)
        {
            L1 = L - P;
            W1 = W - P;
        }

        // A padding equal to or larger than either dimension leaves no usable area, and the result
        // is false without checking any parts.
        if (L1 > 0 && W1 > 0)
            for (var i = Parts.Count - 1; i >= 0; i--)
                if (Parts[i].Plased < Parts[i].Qty)
                    if (L1 >= Parts[i].L && W1 >= Parts[i].W || Parts[i].Turn && L1 >= Parts[i].W && W1 >= Parts[i].L)
                    {
                        r_flag = true;
                        // Setting i to -1 stops the scan at the first part that fits.
                        i = -1;
                    }

        return r_flag;
    }

    private void Update()
    {
        // Runs once, on the frame after a successful OK click, hands the order to the progress
        // window and then removes this dialog.
        if (getMaps)
        {
            PW.GetComponent<CutWindowScript>().StartCutting(GP.order, false);
            getMaps = false;
            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// SableTog turns the sable value on and off; SableText is the object whose child Text holds
    /// the value.
    /// </summary>
    public Toggle SableTog;
    public GameObject SableText;

    /// <summary>
    /// Toggle handler: it shows the field and reloads the saved "SABLE" value (default "0"), or
    /// hides the field; the order itself changes only in ReadParameters.
    /// </summary>
    public void SableOn()
    {
        if (SableTog.isOn)
        {
            SableText.SetActive(true);
            SableText.GetComponentInChildren<Text>().text = PlayerPrefs.GetString("SABLE", "0");
        }
        else
        {
            SableText.SetActive(false);
        }
    }
}
