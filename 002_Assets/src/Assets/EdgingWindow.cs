/*
 * Shows the order's parts in a scrollable table. Each row picks which edging type goes on a part's
 * length and width sides and which sides get slots. The window totals edging and slot lengths and
 * counts for two edging types. Start localizes labels, fills the setting fields from
 * GlobalParameters and the order, sizes the scroll content, creates only the rows in the visible
 * range and runs a first recount. Update follows scrolling, creating rows that come into view and
 * destroying rows that leave it. ReadEdgesAndSlots is the shared recount: it writes the fields
 * back through Read_Setting, copies each live row's choices into its Part, sums per type and
 * converts the sums to the order's units.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Newtonsoft.Json;
using OfficeOpenXml;
using System.Linq;

//############################################################################################
public class EdgingWindowScript : MonoBehaviour {
    //---------------------------------
    // UI Objects start
    [Header("Window Elements")]
    public Text WindowTitle;
    public Text PartsTitleT;
    public Text LengthTitleT;
    public Text WidthTitleT;
    public Text TypeTitleT;
    public Text SlotsTitleT;

    [Header("Edging 1")]
    public Text T1Type;
    public InputField T1Name;
    public Text T1ThickText;
    public InputField T1ThickValue;

    [Header("Prifugovka 1")]
    public Text T1_PF_Text;
    public Toggle T1_PF_Toggle;
    public InputField T1_PF_Value;

    [Header("Sves 1")]
    public Text T1_Sves_Text;
    public Toggle T1_Sves_Toggle;
    public InputField T1_Sves_Value;
    public Text T1_Sves_DE_Text;
    public Toggle T1_Sves_DE_Toggle;


    [Header("Edging 1 Results")]
    public Text T1LengthText;
    public Text T1LengthValue;
    public Text T1CountText;
    public Text T1CountValue;



    [Header("Edging 2")]
    public Text T2Type;
    public InputField T2Name;
    public Text T2ThickText;
    public InputField T2ThickValue;

    [Header("Prifugovka 2")]
    public Text T2_PF_Text;
    public Toggle T2_PF_Toggle;
    public InputField T2_PF_Value;

    [Header("Sves 2")]
    public Text T2_Sves_Text;
    public Toggle T2_Sves_Toggle;
    public InputField T2_Sves_Value;
    public Text T2_Sves_DE_Text;
    public Toggle T2_Sves_DE_Toggle;


    [Header("Edging 2 Results")]
    public Text T2LengthText;
    public Text T2LengthValue;
    public Text T2CountText;
    public Text T2CountValue;



    [Header("Slots")]
    public Text SlotsTitle;

    public Text SlotsOffsetTitle;
    public Text SlotsOffset_IF;

    public Text SlotsWidthTitle;
    public Text SlotsWidth_IF;

    public Text SlotsDeepTitle;
    public Text SlotsDeep_IF;



    [Header("Slots Results")]
    public Text SlotsLenghtText;
    public Text SlotsLengthValue;

    public Text SlotsCountText;
    public Text SlotsCountValue;


    [Header("Sprites")]
    public Sprite line;
    public Sprite _2lines;
    public Sprite shtrih;
    public Sprite _2shtrih;
    public Sprite line_shtrih;


    [Header("Rows Container")]
    public RectTransform RowsContainer;
    public ScrollRect RowsScroll;
    public RectTransform TableHeaderRect;

    [Header("Prefabs")]
    public GameObject KeybPrefab;
    public GameObject RowPrefab;

    //---------------------------------
    // UI  Objects end
    private GameObject Keyb;

    //--------------------------------
    public bool Drawed = false;

    /// <summary>
    /// Number of parts, fixed in Start; it sizes the scroll content and clamps the last visible row
    /// index.
    /// </summary>
    public int RowCount = 0;

    //--------------------------------
    // Widget consts
    private int RowHeight = 30;
    /// <summary>
    /// Start replaces both defaults with the row prefab's height and the header's width, and Update
    /// re-reads RowWidth whenever the header width changes.
    /// </summary>
    private int RowWidth = 650;

    // end Widget consts



    //--------------------------------


    private string _length;
    private string _width;

    string pref_val_1 = "X";
    string pref_val_2 = "X";
    bool pref_1, pref_2;
    string _editOn;
    string _editOff;
    /// <summary>
    /// Unit label appended to every length total, chosen once in Localization.
    /// </summary>
    string _units;
    //--------------------------------------------------------
    List<GameObject> RowsView;
    public int oldValue = -3;
    /// <summary>
    /// Inclusive index ranges of visible rows: the current pair is recomputed every Update, and the
    /// old pair holds the range the rows were last drawn for, which ReadEdgesAndSlots uses to
    /// decide which rows it can read.
    /// </summary>
    public int startRowView = -1, oldStartRowView = -1;
    public int endRowView = -1, oldEndRowView = -1;

    /// <summary>
    /// Stays false until Start has filled every field, so the guarded handlers and Read_Setting
    /// ignore anything raised while Start writes values into the fields.
    /// </summary>
    private bool startOver;

    //============================================
    // start Shortcuts section
    //--------------------------------
    private GameObject gi = null;
    /// <summary>
    /// Finds the object named GI once and caches it; GP and WM return null when it is absent, while
    /// o, Parts and param assume the order is reachable.
    /// </summary>
    private GameObject GI {
        get {
            if (gi == null) { gi = GameObject.Find("GI"); }
            return gi;
        }
    }
    private GlobalParameters GP {
        get {
            if (GI == null) { return null; }
            return GI.GetComponent<GlobalParameters>();
        }
    }
    private WindowsManager WM {
        get {
            if (GI == null) { return null; }
            return GI.GetComponent<WindowsManager>();
        }
    }
    private Order o {
        get {
            return GP.order;
        }
    }
    private List<Part> Parts {
        get {
            return o.Parts;
        }
    }
    private Parameters param {
        get {
            return o.parameters;
        }
    }
    // end Shortcuts section
    //============================================

    //============================================
    // Start section
    //--------------------------------
    void Start() {
        name = "EdgingWindow";

        Localization();

        // Row geometry comes from the prefab and the header, so the layout follows the scene
        // rather than the defaults above.
        RowHeight = (int)(RowPrefab.GetComponent<RectTransform>().rect.height);
        RowWidth = (int)(TableHeaderRect.rect.width);

        // One slot per part, all null at first; a slot holds the row object only while that part's
        // row is drawn.
        RowsView = new List<GameObject>();

        RowCount = o.Parts.Count;

        for (int i = 0; i < RowCount; i++) {
            RowsView.Add(null);
        }

        
        // A value of 1 puts the vertical scrollbar at the top, so the range measured next starts
        // at the first rows.
        RowsScroll.verticalScrollbar.value = 1;

        // The content leaves room for two rows beyond the parts, e.g. RowHeight 30 and 10 parts
        // give a height of 360.
        RowsContainer.sizeDelta = new Vector2(RowWidth, RowHeight * RowCount + RowHeight * 2);


        // The old and current ranges start equal, so the first Update sees no change and does not
        // redraw what DrawRows draws here.
        oldStartRowView = GetStartRowView();
        oldEndRowView = GetEndRowView();
        startRowView = oldStartRowView;
        endRowView = oldEndRowView;
        
        pref_1 = GP.Edging_1_Settings.PreMilling;
        pref_val_1 = GP.Edging_1_Settings.PreMilling_value;
        pref_2 = GP.Edging_2_Settings.PreMilling;
        pref_val_2 = GP.Edging_2_Settings.PreMilling_value;

        DrawRows();

        // Set only after the fields are filled; the recount that follows then reads them back
        // through Read_Setting.
        startOver = true;

        ReadEdgesAndSlots(null, null);
    }//Void Start()

    //--------------------------------
    private void Localization() {
        string tmp = GP.LNG;

        _length = LNG.GetPhrase("k_length", tmp);
        _width = LNG.GetPhrase("k_width", tmp);

        //-------------------------
        // m /ft
        if (o.parameters.Units == 1 || o.parameters.Units == 4) {
            // Units 1 and 4 take the metre phrase and every other value the foot phrase;
            // ReadEdgesAndSlots uses the same test to pick its divisor.
            _units =
                LNG.GetPhrase("k_m", tmp);
        } else {
            _units =
                LNG.GetPhrase("k_ft", tmp);
        }

        WindowTitle.text = LNG.GetPhrase("k_edges_grooves", tmp);

        //--------------------------------
        // 1st Edging 1st Table
        T1Type.text = LNG.GetPhrase("k_tip1", tmp);
        T1Name.text = o.parameters.Edging1Note;

        T1ThickText.text = LNG.GetPhrase("k_thickness", tmp);
        T1ThickValue.text = o.parameters.Edging1;

        // -------------------------
        // Prifugovka 1
        T1_PF_Text.text = LNG.GetPhrase("k_prefugovka", tmp);
        // SetValue runs the stored value through Sk_Utils.CheckValue, so a setting it rejects
        // shows in red from the start.
        SetValue(T1_PF_Value, GP.Edging_1_Settings.PreMilling_value);
        T1_PF_Toggle.isOn = GP.Edging_1_Settings.PreMilling;

        // -------------------------
        // Sves 1
        T1_Sves_Text.text = LNG.GetPhrase("k_overhangs", tmp);
        T1_Sves_Toggle.isOn = GP.Edging_1_Settings.OverHang;
        SetValue(T1_Sves_Value, GP.Edging_1_Settings.OverHang_value);

        T1_Sves_DE_Text.text = LNG.GetPhrase("k_overhangs_two_ends", tmp);
        T1_Sves_DE_Toggle.isOn = GP.Edging_1_Settings.OverHang_TwoEnds;

        // ########################################
        T1LengthText.text = _length + ":";
        // Totals start at zero and are overwritten by the recount at the end of Start.
        T1LengthValue.text = 0 + " " + _units;
        T1CountText.text = LNG.GetPhrase("k_number_of_edges", tmp);
        T1CountValue.text = 0 + "";

        //--------------------------------
        // 2nd Edging 1st Table
        T2Type.text = LNG.GetPhrase("k_tip2", tmp);
        T2Name.text = o.parameters.Edging2Note;

        T2ThickText.text = LNG.GetPhrase("k_thickness", tmp);
        T2ThickValue.text = o.parameters.Edging2;


        // -------------------------
        // Prifugovka 2
        T2_PF_Text.text = LNG.GetPhrase("k_prefugovka", tmp);
        SetValue(T2_PF_Value, GP.Edging_2_Settings.PreMilling_value);
        T2_PF_Toggle.isOn = GP.Edging_2_Settings.PreMilling;

        // -------------------------
        // Sves 2
        T2_Sves_Text.text = LNG.GetPhrase("k_overhangs", tmp);
        T2_Sves_Toggle.isOn = GP.Edging_2_Settings.OverHang;
        SetValue(T2_Sves_Value, GP.Edging_2_Settings.OverHang_value);

        T2_Sves_DE_Text.text = LNG.GetPhrase("k_overhangs_two_ends", tmp);
        T2_Sves_DE_Toggle.isOn = GP.Edging_2_Settings.OverHang_TwoEnds;

        // ########################################
        T2LengthText.text = _length + ":";
        T2LengthValue.text = 0 + " " + _units;

        T2CountText.text = LNG.GetPhrase("k_number_of_edges", tmp);
        T2CountValue.text = 0 + "";

        //--------------------------------
        // Slots
        SlotsTitle.text = LNG.GetPhrase("k_grooving", tmp) + " ⊔";

        // ########################################
        SlotsLenghtText.text = _length + ":";
        SlotsLengthValue.text = 0 + "";

        SlotsCountText.text = LNG.GetPhrase("k_amount", tmp);
        SlotsCountValue.text = 0 + "";


        SlotsOffsetTitle.text = LNG.GetPhrase("k_offset", tmp);
        SlotsWidthTitle.text = LNG.GetPhrase("k_width", tmp);
        SlotsDeepTitle.text = LNG.GetPhrase("k_deep", tmp);

        SlotsDeep_IF.text = o.parameters.Slot_Deep;
        SlotsOffset_IF.text = o.parameters.Slot_Offset;
        SlotsWidth_IF.text = o.parameters.Slot_Width;

        PartsTitleT.text = LNG.GetPhrase("k_parts", tmp);
        LengthTitleT.text = _length;
        WidthTitleT.text = _width;
        TypeTitleT.text = LNG.GetPhrase("k_type", tmp);
        SlotsTitleT.text = LNG.GetPhrase("k_grooving", tmp) + " ⊔";
    }//Localization()
    
    //--------------------------------
    void SetValue(InputField field, string val) {
        // Whatever CheckValue writes to its out parameter replaces val, so the field shows that
        // result whether or not the check passed; only the text colour records the outcome.
        if (!Sk_Utils.CheckValue(o, val, out val)) {
            field.GetComponentInChildren<Text>().color = Color.red;
        } else {
            field.GetComponentInChildren<Text>().color = Color.black;
        }
        field.text = val;
    }

    //======================================================
    //--------------------------------
    public void CallReadEdges() {
        // Ignored until Start has finished, like the other guarded handlers.
        if (startOver) {
            ReadEdgesAndSlots(null, null);
        }
    }

    //--------------------------------
    public void ReadEdgesAndSlots(object o1, object o2) {
        //--------------------------------
        bool pre_1 = GP.Edging_1_Settings.PreMilling;
        // The pre-milling flags are captured before Read_Setting overwrites them from the toggles,
        // and if either changes, all visible rows are rebuilt at the end. The two unused
        // parameters let this method be handed to each row's Init as a callback.
        bool pre_2 = GP.Edging_2_Settings.PreMilling;

        //--------------------------------
        Read_Setting();

        //--------------------------------
        long c_len_0 = 0, c_len_1 = 0, c_len_slots = 0;

        // Lengths sum into long and counts into int; a count is edged sides times Amount, so a
        // part with Amount 3 edged on both lengths adds 6.
        int c_n_0 = 0, c_n_1 = 0, c_n_slots = 0;

        bool oh_1, oh_2;
        int oh_val_1, oh_val_2;

        try {
            // Fills whether each type has an overhang and its value; if this or anything later
            // throws, the catch below only logs.
            Sk_Utils.Get_Edgings_Overhangs(o, out oh_1, out oh_val_1, out oh_2, out oh_val_2);

            for (int i = 0; i < o.Parts.Count; i++) {
                Part p = o.Parts[i];

                // Rows exist only for the last drawn range, and their edited codes are copied into
                // the Part before summing; parts whose rows are off screen keep the codes already
                // stored in the Part.
                if ((i >= oldStartRowView) && (i <= oldEndRowView)) {
                    if (GameObject.Find("EdgesRow" + i.ToString()) != null) {
                        EdgesChangeScript script = GameObject.Find("EdgesRow" + i.ToString()).GetComponent<EdgesChangeScript>();
                        p.ELength = script.ELength;
                        p.EWidth = script.EWidth;
                        p.ESlotsLength = script.ESlotsLength;
                        p.ESlotsWidth = script.ESlotsWidth;
                    }
                }
                //------------------------
                // Edges
                switch (p.ELength) {
                    // Edge codes: 1 and 2 add one or both sides to type 1, 3 and 4 do the same for
                    // type 2, 5 adds one side to each type, and any other code adds nothing. E.g.
                    // Length_U 25000, Amount 2 and code 2 add 100000 to c_len_0 and 4 to c_n_0.
                    case 1: //Type 1
                        c_len_0 += p.Length_U * p.Amount;
                        c_n_0 += p.Amount;
                        break;

                    case 2: //Type 1 2 sides
                        c_len_0 += p.Length_U * 2 * p.Amount;
                        c_n_0 += 2 * p.Amount;
                        break;

                    case 3: //Type 2
                        c_len_1 += p.Length_U * p.Amount;
                        c_n_1 += p.Amount;
                        break;

                    case 4:
                        c_len_1 += p.Length_U * 2 * p.Amount;
                        c_n_1 += 2 * p.Amount;
                        break;

                    case 5:
                        c_len_0 += p.Length_U * p.Amount;
                        c_n_0 += p.Amount;
                        c_len_1 += p.Length_U * p.Amount;
                        c_n_1 += p.Amount;
                        break;
                }

                // Width sides use the same codes with Width_U.
                switch (p.EWidth) {
                    case 1: //Type 1
                        c_len_0 += p.Width_U * p.Amount;
                        c_n_0 += p.Amount;
                        break;

                    case 2: //Type 1 2 sides
                        c_len_0 += p.Width_U * 2 * p.Amount;
                        c_n_0 += 2 * p.Amount;
                        break;

                    case 3: //Type 2
                        c_len_1 += p.Width_U * p.Amount;
                        c_n_1 += p.Amount;
                        break;

                    case 4:
                        c_len_1 += p.Width_U * 2 * p.Amount;
                        c_n_1 += 2 * p.Amount;
                        break;

                    case 5:
                        c_len_0 += p.Width_U * p.Amount;
                        c_n_0 += p.Amount;
                        c_len_1 += p.Width_U * p.Amount;
                        c_n_1 += p.Amount;
                        break;
                }// switch (Parts[i].EWidth)


                //------------------------
                // Slots
                switch (p.ESlotsLength) {
                    // Slots know only codes 1 and 2, one or both sides, and sum into a single
                    // total.
                    case 1: //Type 1
                        c_len_slots += p.Length_U * p.Amount;
                        c_n_slots += p.Amount;
                        break;

                    case 2: //Type 1 2 sides
                        c_len_slots += p.Length_U * 2 * p.Amount;
                        c_n_slots += 2 * p.Amount;
                        break;
                }

                switch (p.ESlotsWidth) {
                    case 1: //Type 1
                        c_len_slots += p.Width_U * p.Amount;
                        c_n_slots += p.Amount;
                        break;

                    case 2: //Type 1 2 sides
                        c_len_slots += p.Width_U * 2 * p.Amount;
                        c_n_slots += 2 * p.Amount;
                        break;
                }// switch (Parts[i].ESlotsWidth)
            }//for

            //-----------------------------
            // task 181229
            // Перевести все величины к метрам ("погонный метр") или футам ("погонный фут").
            // Дабы "погонный фут" больше "погонного метра" не был :)
            //=============================
            // Pearl #75
            if (o.parameters.Units == 1 || o.parameters.Units == 4) {
                // Units 1 and 4 divide by 10000, rounded to three places, so the 100000 from the
                // example above becomes 10.
                o.Edging_Type1_Length = (float)System.Math.Round((double)(c_len_0 / 10000f), 3);
                o.Edging_Type2_Length = (float)System.Math.Round((double)(c_len_1 / 10000f), 3);
                //=============================
                // Pearl #102
                if (oh_1) {
                    // With an overhang, each counted edge adds oh_val_1 before the same division,
                    // e.g. value 20 on 4 edges adds 80, giving 10.008. Without one, the overhang
                    // total is 0.
                    o.Edging_Type1_Length_OH = o.Edging_Type1_Length + (float)System.Math.Round((double)(oh_val_1 * c_n_0 / 10000f), 3);
                } else {
                    o.Edging_Type1_Length_OH = 0;
                }

                if (oh_2) {
                    o.Edging_Type2_Length_OH = o.Edging_Type2_Length + (float)System.Math.Round((double)(oh_val_2 * c_n_1 / 10000f), 3);
                } else {
                    o.Edging_Type2_Length_OH = 0;
                }
                //=============================

                o.Slots_Length = (float)System.Math.Round((double)(c_len_slots / 10000f), 3);
            } else {
                // Other units divide by 1000 and then by 12, so 100000 gives 8.333.
                o.Edging_Type1_Length = (float)System.Math.Round((double)c_len_0 / 1000 / 12, 3);
                o.Edging_Type2_Length = (float)System.Math.Round((double)c_len_1 / 1000 / 12, 3);
                //=============================
                // Pearl #102
                if (oh_1) {
                    o.Edging_Type1_Length_OH = o.Edging_Type1_Length + (float)System.Math.Round((double)(oh_val_1 * c_n_0) / 1000 / 12, 3);
                } else {
                    o.Edging_Type1_Length_OH = 0;
                }

                if (oh_2) {
                    o.Edging_Type2_Length_OH = o.Edging_Type2_Length + (float)System.Math.Round((double)(oh_val_2 * c_n_1) / 1000 / 12, 3);
                } else {
                    o.Edging_Type2_Length_OH = 0;
                }
                //=============================
                o.Slots_Length = (float)System.Math.Round((double)c_len_slots / 1000 / 12, 3);
            }

            //=============================
            string t1 = "", t3 = "";

            // Pearl #102
            if (o.Edging_1_Settings.OverHang) {
                // When overhang is switched on in the settings but Get_Edgings_Overhangs reported
                // none for this type, the label shows " / ???" instead of a second total.
                if (oh_1) {
                    t1 = " / " + o.Edging_Type1_Length_OH.ToString();
                } else {
                    t1 = " / ???";
                }
            }

            if (o.Edging_2_Settings.OverHang) {
                if (oh_2) {
                    t3 = " / " + o.Edging_Type2_Length_OH.ToString();
                } else {
                    t3 = " / ???";
                }
            }

            // The length label reads like "10 / 10.008" plus the unit when an overhang total
            // exists; counts are shown as plain integers.
            T1LengthValue.text = o.Edging_Type1_Length.ToString() + t1 + " " + _units;
            T1CountValue.text = c_n_0 + "";

            T2LengthValue.text = o.Edging_Type2_Length.ToString() + t3 + " " + _units;
            T2CountValue.text = c_n_1 + "";

            SlotsLengthValue.text = o.Slots_Length.ToString() + " " + _units;
            SlotsCountValue.text = c_n_slots + "";
        } catch {
            // Only logs; labels not yet written keep their previous text.
            Debug.Log("Error read");
        }

        //--------------------------------
        if ((pre_1 != GP.Edging_1_Settings.PreMilling) ||
            (pre_2 != GP.Edging_2_Settings.PreMilling)) {
            //--------------------------------
            ReDrawRows();
            //--------------------------------
        }
    }//ReadEdgesAndSlots()
    //======================================================

    //======================================================
    //--------------------------------
    private void Read_Setting() {
        // Does nothing before Start has finished. Otherwise it copies every field into the order's
        // parameters and GP's edging settings, colours each value field by CheckValue's result,
        // and then gives the order GP's settings.
        if (startOver) {
            //-------------------------------------------
            //1 EdgingLaunderLeft-1 
            o.parameters.Edging1Note = T1Name.text;
            o.parameters.Edging1 = T1ThickValue.text;

            GP.Edging_1_Settings.PreMilling = T1_PF_Toggle.isOn;
            // CheckValue writes its result straight into the settings field, so the stored value
            // is whatever it produced even when the text turns red.
            if (Sk_Utils.CheckValue(o, T1_PF_Value.text, out GP.Edging_1_Settings.PreMilling_value)) {
                T1_PF_Value.GetComponentInChildren<Text>().color = Color.black;
            } else {
                T1_PF_Value.GetComponentInChildren<Text>().color = Color.red;
            }

            GP.Edging_1_Settings.OverHang = T1_Sves_Toggle.isOn;
            GP.Edging_1_Settings.OverHang_TwoEnds = T1_Sves_DE_Toggle.isOn;
            if (Sk_Utils.CheckValue(o, T1_Sves_Value.text, out GP.Edging_1_Settings.OverHang_value)) {
                T1_Sves_Value.GetComponentInChildren<Text>().color = Color.black;
            } else {
                T1_Sves_Value.GetComponentInChildren<Text>().color = Color.red;
            }

            //-------------------------------------------
            //2 EdgingLaunderLeft-2 
            o.parameters.Edging2Note = T2Name.text;
            o.parameters.Edging2 = T2ThickValue.text;

            GP.Edging_2_Settings.PreMilling = T2_PF_Toggle.isOn;
            if (Sk_Utils.CheckValue(o, T2_PF_Value.text, out GP.Edging_2_Settings.PreMilling_value)) {
                T2_PF_Value.GetComponentInChildren<Text>().color = Color.black;
            } else {
                T2_PF_Value.GetComponentInChildren<Text>().color = Color.red;
            }

            GP.Edging_2_Settings.OverHang = T2_Sves_Toggle.isOn;
            GP.Edging_2_Settings.OverHang_TwoEnds = T2_Sves_DE_Toggle.isOn;
            if (Sk_Utils.CheckValue(o, T2_Sves_Value.text, out GP.Edging_2_Settings.OverHang_value)) {
                T2_Sves_Value.GetComponentInChildren<Text>().color = Color.black;
            } else {
                T2_Sves_Value.GetComponentInChildren<Text>().color = Color.red;
            }

            //-------------------------------------------
            //3 EdgingSlots
            o.parameters.Slot_Deep = SlotsDeep_IF.text;
            o.parameters.Slot_Offset = SlotsOffset_IF.text;
            o.parameters.Slot_Width = SlotsWidth_IF.text;

            //--------------------------------
            // General
            o.Edging_1_Settings = GP.Edging_1_Settings;
            // The order takes GP's edging settings, so the OverHang checks in ReadEdgesAndSlots
            // see what was just read from the toggles.
            o.Edging_2_Settings = GP.Edging_2_Settings;
        }//if(startOver) {
    }//Read_Setting()
    //======================================================
    public int GetEndRowView() {
        // Last visible row plus one row of margin, clamped to RowCount - 1. Content offset 95,
        // viewport height 300 and RowHeight 30 give ceil(13.17) + 1 = 15; with no parts the result
        // is -1 and no row is drawn.
        int Result = Mathf.CeilToInt(((RowsContainer.transform.localPosition.y + RowsContainer.transform.parent.GetComponent<RectTransform>().rect.height) / RowHeight)) + 1;
        if (Result >= RowCount) Result = RowCount - 1;
        return Result;
    }
    //======================================================
    public int GetStartRowView() {
        // First visible row, moved one row earlier when above zero: offset 95 with RowHeight 30
        // gives floor(3.17) = 3, returned as 2.
        int Result = Mathf.FloorToInt((RowsContainer.transform.localPosition.y) / RowHeight);
        if (Result > 0) Result--;
        return Result;
    }
    //======================================================
    private void DrawRows() {
        //все что было новоге интерсекта удалить
        for (int i = 0; i < RowsView.Count; i++) {
            // A row's index is recovered from its position, since InstanceRow places row i at y =
            // -i * RowHeight. Rows before the start or after the end of the range are destroyed,
            // and missing rows inside it are created next.
            if ((RowsView[i] != null) && (Mathf.FloorToInt(RowsView[i].transform.localPosition.y / RowHeight * -1) < startRowView)) {
                DestroyRow(i);
            } else if ((RowsView[i] != null) && (Mathf.FloorToInt((RowsView[i].transform.localPosition.y / RowHeight * -1) + 1) > endRowView)) {
                DestroyRow(i);
            }
        }

        for (int i = startRowView; i <= endRowView; i++) {
            // The bounds test skips indexes below zero or past the list, such as the -1 end of an
            // empty range.
            if ((i >= 0) && (i < RowsView.Count) && RowsView[i] == null) InstanceRow(i, true);
        }
    }

    //======================================================
    private void ReDrawRows() {
        //все что было новоге интерсекта удалить
        for (int i = 0; i < RowsView.Count; i++) {
            // Unlike DrawRows, every live row is destroyed and the visible range rebuilt, so each
            // row re-runs Init against the current settings and Parts.
            if (RowsView[i] != null) {
                DestroyRow(i);
            }
        }

        for (int i = startRowView; i <= endRowView; i++) {
            if ((i >= 0) && (i < RowsView.Count)) InstanceRow(i, true);
        }
    }
    //======================================================
    private void DestroyRow(int index) {
        RowsView[index] = null;
        // Finds the row by name. DestroyImmediate removes it at once, so a row recreated in the
        // same pass under that name is the only one Find can return.
        DestroyImmediate(GameObject.Find("EdgesRow" + index.ToString()));
    }
    //======================================================
    private void InstanceRow(int i, bool last) {
        // This local o is the new row and hides the order shortcut; Parts[i] still reads the
        // order's list.
        GameObject o = Instantiate(RowPrefab);
        o.transform.SetParent(RowsContainer.transform, false);
        RectTransform r = o.GetComponent<RectTransform>();
        Vector2 v = r.anchoredPosition;
        v.x = 0;
        // Rows stack downward from the container's top, which DrawRows relies on to map a position
        // back to an index.
        v.y = -i * RowHeight;
        r.anchoredPosition = v;
        o.name = "EdgesRow" + i;
        RowsView[i] = o;
        // The row gets GP, its part and ReadEdgesAndSlots as its callback.
        o.GetComponent<EdgesChangeScript>().Init(GP, Parts[i], ReadEdgesAndSlots);
    }

    //======================================================
    void Update() {
        // A change in header width resizes the content so rows stay as wide as the header.
        if (RowWidth != (int)TableHeaderRect.rect.width) {
            RowWidth = (int)TableHeaderRect.rect.width;
            RowsContainer.sizeDelta = new Vector2(RowWidth, RowHeight * RowCount + RowHeight * 2);
        }

        startRowView = GetStartRowView();
        endRowView = GetEndRowView();
        // Rows are created or destroyed only when the visible range actually moves.
        if (oldStartRowView != startRowView || oldEndRowView != endRowView) {
            DrawRows();
            oldStartRowView = startRowView;
            oldEndRowView = endRowView;
        }

        if (!Drawed) {
            Drawed = true;
        }
    }//Update

    //======================================================
    public void OnValueChanged_Proc() {
        // Recounts first so Parts and settings are current, then rebuilds the visible rows from
        // them.
        if (startOver) {
            ReadEdgesAndSlots(null, null);
            ReDrawRows();
        }
    }
    //======================================================
    private void OnDestroy() {
        // Settings are read back before saving so the prefs and autosave include the last edits;
        // with no GI object nothing is saved.
        Read_Setting();
        if (GI != null) {
            GI.GetComponent<IOScript>().Save_Edgings_to_Prefs();
            GI.GetComponent<AutoSaveScript>().Save(true);
        }
    }//OnDestroy()
}//####### END OF FILE #######
