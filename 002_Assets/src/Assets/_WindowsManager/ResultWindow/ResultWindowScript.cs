/*
 * Shows a cutting result as a summary table, scaled layouts of every distinct sheet pattern and
 * stock pattern, and a column of small texture previews that jump the main scroll view to their
 * layout when clicked. Start localizes the labels, picks the colour mode and either opens the
 * start window or calls DrawResult_. DrawResult_ destroys and rebuilds everything: first the
 * optional stock section (DrawCheckedSnips, DrawOneSnip2, DrawTwoSnips2), then one row per sheet
 * pattern (AddList), each filled by DrawSheetSnipPreview, SnipToList and PartToList, and finally
 * DrawTable. Several prefab children are located with GameObject.Find by their default names and
 * renamed at once, so each instance must be found and renamed before the next one is created. ScK
 * and PV_ScK are shared, rewritten by the drawing methods, and FixedUpdate rebuilds on viewport
 * resize and hides the contents of off-screen rows.
 */
using OldModel;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultWindowScript : MonoBehaviour
{
    /// <summary>
    /// Default used only until Start replaces it from Sk_Utils.GetMaxLengthAndWidth;
    /// DrawCheckedSnips uses half of it as the length limit for putting two stock layouts side by
    /// side in one row.
    /// </summary>
    private int MaxSheetLength = 2500;
    private int MaxSheetWidth = 1800;
    private string _sqUnits = "";
    private string _Units = "";
    private string _Snips = "";
    private string _Lists = "";

    private string _NotPlasedExist = "";
    private string Lng_Sheets = "Sheets";
    private string Lng_Snips = "Stocks";
    private string Lng_PartsQty = "Parts Qty";
    private string Lng_PartsSq = "Parts Sq";
    private string Lng_Qty = "Qty";

    /// <summary>
    /// Colour mode for part fills, matching the toggles: 1 is full colour, 2 is grey, 3 leaves the
    /// prefab's own image colour.
    /// </summary>
    private int _Color = 1;
    /// <summary>
    /// Last scrollbar value seen by FixedUpdate, stored as value x1000 truncated; 1000 corresponds
    /// to a value of 1.
    /// </summary>
    private int oldScrollValue = 1000;

    [SerializeField] private GameObject ResultScroll;
    [SerializeField] private Text ResultTitle;
    [SerializeField] private Text TableTitle;
    [SerializeField] private Text SheetSizeTitle;
    [SerializeField] private Text SheetsCountTitle;
    [SerializeField] private Text SheetSqTitle;
    [SerializeField] private Text SheetsSqsTitle;
    [SerializeField] private Text SnipsCountTitle;
    [SerializeField] private Text SnipsSqTitle;
    [SerializeField] private Text LCutTitle;
    [SerializeField] private Text PartsCountTitle;
    [SerializeField] private Text PartsSqTitle;
    [SerializeField] private Text SqNewSnipsTitle;
    [SerializeField] private Text SqWasteTitle;
    [SerializeField] private Text LEdging1Title;
    [SerializeField] private Text LEdging2Title;
    [SerializeField] private Text LPAZTitle;

    [SerializeField] private Text SheetSize;
    [SerializeField] private Text SheetsCount;
    [SerializeField] private Text SheetSq;
    [SerializeField] private Text SheetsSqs;
    [SerializeField] private Text SnipsCount;
    [SerializeField] private Text SnipsSq;
    [SerializeField] private Text LCut; //Длина реза
    [SerializeField] private Text PartsCount;
    [SerializeField] private Text PartsSq;
    [SerializeField] private Text SqNewSnips;
    [SerializeField] private Text SqWaste; //Отход
    [SerializeField] private Text LEdging1;
    [SerializeField] private Text LEdging2;
    [SerializeField] private Text LPAZ; //Длина паза

    [SerializeField] private Sprite ResultSprite;
    [SerializeField] private GameObject Container;
    [SerializeField] private GameObject ListPrefab;
    [SerializeField] private GameObject PartPrefab;
    [SerializeField] private GameObject SnipPrefab;
    [SerializeField] private GameObject _2SnipsPrefab;
    [SerializeField] private GameObject _1SnipPrefab;
    [SerializeField] private GameObject _SheetsSnipsRow;
    [SerializeField] private GameObject PV_Prefab;

    [SerializeField] private GameObject Sh_Sn_T_Prefab;
    [SerializeField] private Toggle ColorToggle;
    [SerializeField] private Toggle GrayToggle;
    [SerializeField] private Toggle BWToggle;
    [SerializeField] private Button to_Saw_Button;

    [SerializeField] private GameObject ResultStart;

    [SerializeField] private GameObject PV_Scroll;
    [SerializeField] private GameObject PV_Content;
    private GameObject ResultStartWindow;

    [SerializeField] private GameObject KDT_Window_Prefab;
    private GameObject KDT_Window;

    [SerializeField] private GameObject DXF_Window_Prefab;
    private GameObject DXF_Window;

    private GlobalParameters GP;
    private WindowsManager WM;
    public Order R_Order;
    /// <summary>
    /// Pixels per order unit for the large layouts. GetScK sets it, and DrawOneSnip2 and
    /// DrawTwoSnips2 overwrite it for oversized stock, so later drawing reads whatever the last
    /// caller left.
    /// </summary>
    private float ScK;
    /// <summary>
    /// Pixels per order unit for preview textures, reset by each DrawSheetSnipPreview call and
    /// raised for stock larger than the sheet.
    /// </summary>
    private float PV_ScK;
    public Sprite v_shtrih;
    public Sprite h_shtrih;
    public Toggle EdgingCheck;

    private float screenWidth;
    private float screenHeight;

    private List<Vector4> ViewCoords;

    private List<GameObject> SheetView;

    private List<GameObject> SnipsPV;
    private List<GameObject> SheetsPV;

    private List<GameObject> PV_Links;

    /// <summary>
    /// Every sprite and texture created for the previews, kept so ReleasePVTextures can destroy
    /// them before a rebuild and on destroy.
    /// </summary>
    private List<UnityEngine.Object> PV_Textures = new List<UnityEngine.Object>();

    /// <summary>
    /// Gate for the UI handlers: false until Start has finished setting the toggles, and false
    /// again in OnDestroy.
    /// </summary>
    private bool StartOver;
    /// <summary>
    /// Filled by Sk_Utils.GetCheckedSheets, indexed in parallel with CheckedSnips and CheckedQty:
    /// one entry per sheet pattern, holding its parts, its offcuts and its quantity.
    /// </summary>
    private List<List<ChPart>> CheckedParts;

    private List<List<ChPart>> CheckedSnips;

    /// <summary>
    /// Parallel lists from Sk_Utils.GetCheckedSnips: for group d, SnipsIDs[d] is the stock index
    /// and SnipsQty[d], SnipsParts[d] and SnipsSnips[d] hold one entry per cutting pattern of that
    /// stock.
    /// </summary>
    private List<int> SnipsIDs;
    private List<List<int>> SnipsQty; //Кол-во деталей на сниппах по сниппам в посниппово!
    private List<List<List<ChPart>>> SnipsParts;
    private List<List<List<ChPart>>> SnipsSnips;

    private List<int> CheckedQty;

    /// <summary>
    /// Same order object as GP.order; assigned in Start and again in DrawCheckedSnips, and read by
    /// most drawing methods instead of GP.order.
    /// </summary>
    Order o;

    // Start is called before the first frame update
    private void Start()
    {
        // GlobalParameters and WindowsManager both sit on the object named "GI"; Start throws if
        // that object is absent.
        GP = GameObject.Find("GI").GetComponent<GlobalParameters>();

        //Получаем указатель на WindowsManager
        WM = GameObject.Find("GI").GetComponent<WindowsManager>();

        // o must be set before Localization, which reads o.parameters.Units and GP.order's edging
        // names.
        o = GP.order;

        gameObject.name = "ResultsWindow";
        Localization();

        int[] MaxSize;
        // Element 0 is the largest length and element 1 the largest width, rounded to int; only
        // the length is read later, for the stock pairing rule.
        MaxSize = Sk_Utils.GetMaxLengthAndWidth(GP.order);
        MaxSheetLength = Mathf.RoundToInt(MaxSize[0]);
        MaxSheetWidth = Mathf.RoundToInt(MaxSize[1]);
        //Определение масштаба отрисовки листа
        ScK = GetScK(o.parameters.ListLength_U, o.parameters.ListWidth_U);
        ViewCoords = new List<Vector4>();
        SheetView = new List<GameObject>();
        _Color = o.parameters.View_Color;
        // Turning a toggle on here can raise its change event, but ColorOnClick returns early
        // because StartOver is still false.
        switch (_Color)
        {
            case 1:
                ColorToggle.isOn = true;
                break;

            case 2:
                GrayToggle.isOn = true;
                break;

            case 3:
                BWToggle.isOn = true;
                break;

            // Any stored value outside 1..3 is written back as 3 so the order and the toggles
            // agree.
            default:
                BWToggle.isOn = true;
                o.parameters.View_Color = 3;
                _Color = o.parameters.View_Color;
                break;
        }
        // Set only after the toggles are initialised so their handlers can't trigger a redraw
        // mid-setup.
        StartOver = true;
        CheckOrder();
    }

    //***************************************************************************

    private bool CheckOrder()
    {
        // Returns true when the stored result was still valid and was drawn directly, false when
        // the start window was opened instead.
        bool resNotChanged = true;
        // A changed order, a result with unplaced parts, or a result with nothing placed all need
        // recalculation; e.g. PartsPlased 8 of PartsCount 10 goes to the start window even if
        // nothing changed.
        if (
        GP.order.ChangeParameters
        || GP.order.ChangeParts
        || GP.order.ChangeSnips
        || GP.order.PartsPlased < GP.order.PartsCount
        || GP.order.PartsPlased == 0) {
            if (GP.order.ChangeParameters
            || GP.order.ChangeParts
            || GP.order.ChangeSnips) {
                // Old cutting data is cleared only when the input itself changed; an incomplete
                // but unchanged result keeps it.
                Sk_Utils.ClearCuttingInfo(o);
            }
            ReStartResults();
            resNotChanged = false;
        } else {
            DrawResult_(true);
        }
        return resNotChanged;
    }

    public void ReStartResults()
    {
        // Only the reference is kept, so OnDestroy can destroy the start window together with this
        // one.
        ResultStartWindow = Instantiate(ResultStart);
    }

    private void Localization()
    {
        //Склонения
        GP.Lng_.TryGetValue("k_snips", out string Lng_word);
        _Snips = Lng_word;
        GP.Lng_.TryGetValue("k_sheets", out Lng_word);
        _Lists = Lng_word;
        //Единица измерения размеров/площади для вывода на экран//без склонения
        if (o.parameters.Units == 1 || o.parameters.Units == 4) {
            GP.Lng_.TryGetValue("k_m_kv", out Lng_word);
            _sqUnits = Lng_word;
            GP.Lng_.TryGetValue("k_m", out Lng_word);
            _Units = Lng_word;
        } else {
            GP.Lng_.TryGetValue("k_ft_kv", out Lng_word);
            _sqUnits = Lng_word;
            GP.Lng_.TryGetValue("k_ft", out Lng_word);
            _Units = Lng_word;
        }

        GP.Lng_.TryGetValue("k_notplased_parts_exist", out Lng_word);
        _NotPlasedExist = Lng_word;

        //Локализация текста.
        GP.Lng_.TryGetValue("k_results", out Lng_word);
        ResultTitle.text = Lng_word; //Результаты

        GP.Lng_.TryGetValue("k_sheet_size", out Lng_word);
        SheetSizeTitle.text = Lng_word; //Размер листа
        GP.Lng_.TryGetValue("k_sheets_count", out Lng_word);
        SheetsCountTitle.text = Lng_word; //Кол-во листов
        GP.Lng_.TryGetValue("k_sheet_sq", out Lng_word);
        SheetSqTitle.text = Lng_word; //Листа
        GP.Lng_.TryGetValue("k_sheetS_sq", out Lng_word);
        SheetsSqsTitle.text = Lng_word; //Листов
        GP.Lng_.TryGetValue("k_used_snips_count", out Lng_word);
        SnipsCountTitle.text = Lng_word; //Кол-во заг.
        GP.Lng_.TryGetValue("k_used_snips_sq", out Lng_word);
        SnipsSqTitle.text = Lng_word; //Заготовок
        GP.Lng_.TryGetValue("k_cut_length", out Lng_word);
        LCutTitle.text = Lng_word; //Длина реза
        // The parts-count and parts-area words are kept in fields because DrawOneSnip2,
        // DrawTwoSnips2 and DrawResult_ reuse them in the row captions.
        GP.Lng_.TryGetValue("k_parts_count", out Lng_PartsQty);
        PartsCountTitle.text = Lng_PartsQty; //Кол-во дет.
        GP.Lng_.TryGetValue("k_parts_sq", out Lng_PartsSq);
        PartsSqTitle.text = Lng_PartsSq; //Деталей
        GP.Lng_.TryGetValue("k_new_snips_sq", out Lng_word);
        SqNewSnipsTitle.text = Lng_word; //Площ.заг.
        GP.Lng_.TryGetValue("k_waste_sq", out Lng_word);
        SqWasteTitle.text = Lng_word; //Отход

        GP.Lng_.TryGetValue("k_edges_length", out Lng_word);
        // Both edging titles share one localized word and are told apart by the edging names
        // stored in the order parameters.
        LEdging1Title.text = Lng_word + " - " + GP.order.parameters.Edging1;
        LEdging2Title.text = Lng_word + " - " + GP.order.parameters.Edging2;
        GP.Lng_.TryGetValue("k_grooves_length", out Lng_word);
        LPAZTitle.text = Lng_word;

        // These overwrite the English defaults set on the fields; they label the preview group
        // toggles and the quantity part of the captions.
        GP.Lng_.TryGetValue("k_sheets", out Lng_Sheets);
        GP.Lng_.TryGetValue("k_snips", out Lng_Snips);
        GP.Lng_.TryGetValue("k_amount", out Lng_Qty);
    }

    /// <summary>
    /// Draws one stock cutting pattern as its own row: s1 is the group index into SnipsIDs and the
    /// parallel lists, nDraw the pattern index within that group. It writes the caption, the scaled
    /// stock background, the preview, the offcuts and the parts, then the parts area and filling,
    /// and finally counts the pattern as drawn in the stock's nDrawed.
    /// </summary>
    private void DrawOneSnip2(int s1, int nDraw)
    {
        int id = SnipsIDs[s1];
        // The scale starts from the sheet so stock no larger than the sheet is drawn at the same
        // scale as the sheets; the difference is a long, so the x10 test is simply a check that
        // the stock is longer or wider than the sheet.
        ScK = GetScK(o.parameters.ListLength_U, o.parameters.ListWidth_U);
        long SnL = o.Snips[id].Length_U;
        long SnW = o.Snips[id].Width_U;
        if ((int)((SnL - o.parameters.ListLength_U) * 10) > 0
        || (int)((SnW - o.parameters.ListWidth_U) * 10) > 0) {
            ScK = GetScK(SnL, SnW);
        }
        // The new row's children still carry their prefab names, so they are found and renamed one
        // by one; the next DrawOneSnip2 call would otherwise find this row's children again.
        GameObject List_0 = Instantiate(_1SnipPrefab);
        string nameKey = SnipsIDs[s1].ToString() + "_" + nDraw.ToString();
        List_0.name = "1Snip" + nameKey;
        List_0.transform.SetParent(Container.transform, false);
        GameObject ListText_0_1 = GameObject.Find("1SnipText");
        ListText_0_1.name = "1Stext_" + nameKey;
        GameObject ListText_0_2 = GameObject.Find("1SnipText2");
        ListText_0_2.name = "1Stext2_" + nameKey;

        ListText_0_1.GetComponent<Text>().text = (SnipsIDs[s1] + 1).ToString() + ". "
        + o.Snips[SnipsIDs[s1]]._length + " X " + o.Snips[id]._width + "   |   "
        + Lng_Qty + " - " + SnipsQty[s1][nDraw].ToString();
        ListText_0_2.GetComponent<Text>().text = "";
        GameObject List_0_Fon = GameObject.Find("1SnipImage");
        List_0_Fon.name = "1SImage" + nameKey;
        // Row width follows the sheet length, not the stock length, so stock rows line up with
        // sheet rows; the extra 55 leaves room for the two caption lines.
        List_0.GetComponent<LayoutElement>().minWidth = o.parameters.ListLength_U * ScK;
        List_0.GetComponent<LayoutElement>().minHeight = o.Snips[id].Width_U * ScK + 55;
        // The background is centred horizontally and hangs down from the top: a 1000-unit stock at
        // ScK 0.5 spans x -250..250 and y -Width*0.5..0.
        List_0_Fon.GetComponent<RectTransform>().offsetMax = new Vector2(o.Snips[id].Length_U / 2 * ScK, 0);
        List_0_Fon.GetComponent<RectTransform>().offsetMin = new Vector2(-o.Snips[id].Length_U / 2 * ScK, -o.Snips[id].Width_U * ScK);

        long SnipPartsSq = 0;
        // The preview is created now so its click handler can scroll to List_0; its out parameter
        // gives the parts area in square order units.
        DrawSheetSnipPreview(false, o.Snips[id].Length_U, o.Snips[id].Width_U, SnipsParts[s1][nDraw],
        SnipsSnips[s1][nDraw], List_0,
        (id + 1).ToString() + ". "
        + o.Snips[id]._length + "X" + o.Snips[id]._width + " - " + SnipsQty[s1][nDraw].ToString(),
        out SnipPartsSq);

        // Offcuts are added before parts, so parts are later siblings and render on top of them.
        for (int j = 0; j < SnipsSnips[s1][nDraw].Count; j++) {
            SnipToList(SnipsSnips[s1][nDraw][j].iD, List_0_Fon);
        }
        for (int j = 0; j < SnipsParts[s1][nDraw].Count; j++) {
            PartToList(SnipsParts[s1][nDraw][j].iD, SnipsParts[s1][nDraw][j].co, List_0_Fon);
        }

        //Расчет площади сниппа//площ.деталей
        float PartsSq0;
        float SnpSq0;
        // The same unit rule as Localization decides between square metres and square feet, so the
        // figures match the _sqUnits label.
        if (o.parameters.Units == 1 || o.parameters.Units == 4) {
            PartsSq0 = Sk_Utils.GetSq_in_KV_M(SnipPartsSq);
            SnpSq0 = Sk_Utils.GetSq_in_KV_M(o.Snips[id].Length_U * o.Snips[id].Width_U);
        } else {
            PartsSq0 = Sk_Utils.GetSq_in_SQ_Feet(SnipPartsSq);
            SnpSq0 = Sk_Utils.GetSq_in_SQ_Feet(o.Snips[id].Length_U * o.Snips[id].Width_U);
        }
        ListText_0_2.GetComponent<Text>().text = Lng_PartsQty + "  " + SnipsParts[s1][nDraw].Count.ToString()
        + "   |   " + Lng_PartsSq + "  "
        + PartsSq0.ToString() + " " + _sqUnits + "   |   "
        + Sk_Utils.GetFilling(PartsSq0, SnpSq0);
        // The counter drives the loop in DrawCheckedSnips; leaving it out would make that loop
        // draw the same pattern forever.
        o.Snips[id].nDrawed++;
    }

    /// <summary>
    /// Draws two stock patterns side by side in one row. si1 and si2 are group indices (equal when
    /// two patterns of the same stock are paired) and nDraw1 and nDraw2 the pattern indices. Each
    /// half gets its caption, background, preview, offcuts, parts and a parts area and filling
    /// split over two lines, and both stocks' nDrawed counters are incremented.
    /// </summary>
    private void DrawTwoSnips2(int si1, int si2, int nDraw1, int nDraw2)
    {
        string nameKey = SnipsIDs[si1].ToString() + "_" + nDraw1.ToString();
        GameObject TwoSnips = Instantiate(_2SnipsPrefab);
        TwoSnips.name = "2Snips" + nameKey;
        TwoSnips.transform.SetParent(Container.transform, false);
        int id_0 = SnipsIDs[si1];
        int id_1 = SnipsIDs[si2];
        ScK = GetScK(o.parameters.ListLength_U, o.parameters.ListWidth_U);
        long SnipL0 = o.Snips[id_0].Length_U;
        long SnipW0 = o.Snips[id_0].Width_U;
        long SnipL1 = o.Snips[id_1].Length_U;
        long SnipW1 = o.Snips[id_1].Width_U;
        // If either stock is larger than the sheet in any direction, the scale is the smaller of
        // the two stock scales, so both halves fit and share one scale; the x100 truncation treats
        // scales closer than 0.01 as equal and then picks the first.
        if (SnipL0 > o.parameters.ListLength_U || SnipW0 > o.parameters.ListWidth_U
        || SnipL1 > o.parameters.ListLength_U || SnipW1 > o.parameters.ListWidth_U) {
            float ScK0 = GetScK(SnipL0, SnipW0);
            float ScK1 = GetScK(SnipL1, SnipW1);
            if ((int)(ScK0 * 100 - ScK1 * 100) <= 0) {
                ScK = ScK0;
            } else {
                ScK = ScK1;
            }
        }
        // The prefab's text and image children are renamed with the stock id and pattern index
        // immediately after being found, for the same reason as in DrawOneSnip2.
        GameObject ListText_0_1 = GameObject.Find("1stSnipText");
        ListText_0_1.name = "1stStext1_" + id_0.ToString() + "_" + nDraw1.ToString();
        ListText_0_1.GetComponent<Text>().text = (SnipsIDs[si1] + 1).ToString() + ". "
        + o.Snips[id_0]._length + " X " + o.Snips[id_0]._width + "   |   "
        + Lng_Qty + " - " + SnipsQty[si1][nDraw1].ToString();
        GameObject ListText_1_1 = GameObject.Find("2ndSnipText");
        ListText_1_1.name = "2ndStext1_" + id_1.ToString() + "_" + nDraw2.ToString();
        ListText_1_1.GetComponent<Text>().text = (SnipsIDs[si2] + 1).ToString() + ". "
        + o.Snips[id_1]._length + " X " + o.Snips[id_1]._width + "   |   "
        + Lng_Qty + " - " + SnipsQty[si2][nDraw2].ToString();
        Text ListText_0_2 = GameObject.Find("1stSnipText2").GetComponent<Text>();
        Text ListText_1_2 = GameObject.Find("2ndSnipText2").GetComponent<Text>();
        ListText_0_2.gameObject.name = "1stSnipT_" + id_0.ToString() + "_" + nDraw1.ToString();
        ListText_1_2.gameObject.name = "2ndSnipT_" + id_1.ToString() + "_" + nDraw2.ToString();
        Text ListText_0_3 = GameObject.Find("1stSnipText3").GetComponent<Text>();
        Text ListText_1_3 = GameObject.Find("2ndSnipText3").GetComponent<Text>();
        ListText_0_3.gameObject.name = "1stSnipT3_" + id_0.ToString() + "_" + nDraw1.ToString();
        ListText_1_3.gameObject.name = "2ndSnipT3_" + id_1.ToString() + "_" + nDraw2.ToString();

        GameObject List_0 = GameObject.Find("1stSnip");
        List_0.name = "1stSnipImage" + id_0.ToString() + "_" + nDraw1.ToString();
        GameObject List_1 = GameObject.Find("2ndSnip");
        List_1.name = "2ndSnipImage" + id_1.ToString() + "_" + nDraw2.ToString();

        TwoSnips.GetComponent<LayoutElement>().minWidth = o.parameters.ListLength_U * ScK;
        // Row height follows the wider of the two stocks plus 80 for the captions; with widths 600
        // and 900 at ScK 0.4 the minimum height is 440.
        if (o.Snips[id_0].Width_U > o.Snips[id_1].Width_U)
        {
            TwoSnips.GetComponent<LayoutElement>().minHeight = o.Snips[id_0].Width_U * ScK + 80;
        }
        else
        {
            TwoSnips.GetComponent<LayoutElement>().minHeight = o.Snips[id_1].Width_U * ScK + 80;
        }
        List_0.GetComponent<RectTransform>().offsetMax = new Vector2(o.Snips[id_0].Length_U / 2 * ScK, 0);
        List_0.GetComponent<RectTransform>().offsetMin = new Vector2(-o.Snips[id_0].Length_U / 2 * ScK, -o.Snips[id_0].Width_U * ScK);
        List_1.GetComponent<RectTransform>().offsetMax = new Vector2(o.Snips[id_1].Length_U / 2 * ScK, 0);
        List_1.GetComponent<RectTransform>().offsetMin = new Vector2(-o.Snips[id_1].Length_U / 2 * ScK, -o.Snips[id_1].Width_U * ScK);

        long SnipPartsSq0 = 0;
        long SnipPartsSq1 = 0;
        // Both previews use the whole TwoSnips row as their scroll target, so clicking either one
        // scrolls to the same row.
        DrawSheetSnipPreview(false, o.Snips[id_0].Length_U, o.Snips[id_0].Width_U, SnipsParts[si1][nDraw1],
            SnipsSnips[si1][nDraw1], TwoSnips,
            (id_0 + 1).ToString() + ". "
            + o.Snips[id_0]._length + "X" + o.Snips[id_0]._width + " - " + SnipsQty[si1][nDraw1].ToString(),
            out SnipPartsSq0);
        DrawSheetSnipPreview(false, o.Snips[id_1].Length_U, o.Snips[id_1].Width_U, SnipsParts[si2][nDraw2],
            SnipsSnips[si2][nDraw2], TwoSnips,
            (id_1 + 1).ToString() + ". "
            + o.Snips[id_1]._length + "X" + o.Snips[id_1]._width + " - " + SnipsQty[si2][nDraw2].ToString(),
            out SnipPartsSq1);

        for (int j = 0; j < SnipsSnips[si1][nDraw1].Count; j++) {
            SnipToList(SnipsSnips[si1][nDraw1][j].iD, List_0);
        }

        for (int j = 0; j < SnipsParts[si1][nDraw1].Count; j++) {
            PartToList(SnipsParts[si1][nDraw1][j].iD, SnipsParts[si1][nDraw1][j].co, List_0);
        }

        //Расчет площади сниппа//площ.деталей
        float PartsSq0;
        float SnpSq0;
        if (o.parameters.Units == 1 || o.parameters.Units == 4) {
            PartsSq0 = Sk_Utils.GetSq_in_KV_M(SnipPartsSq0);
            SnpSq0 = Sk_Utils.GetSq_in_KV_M(o.Snips[id_0].Length_U * o.Snips[id_0].Width_U);
        } else {
            PartsSq0 = Sk_Utils.GetSq_in_SQ_Feet(SnipPartsSq0);
            SnpSq0 = Sk_Utils.GetSq_in_SQ_Feet(o.Snips[id_0].Length_U * o.Snips[id_0].Width_U);
        }
        // The second caption line carries only the parts count here and the area and filling go to
        // the third line, unlike the single-stock row, which puts all three on one line.
        ListText_0_2.text = Lng_PartsQty + "  " + SnipsParts[si1][nDraw1].Count.ToString();
        ListText_0_3.text = Lng_PartsSq + "  "
        + PartsSq0.ToString() + " " + _sqUnits + "   |   "
        + Sk_Utils.GetFilling(PartsSq0, SnpSq0);

        for (int j = 0; j < SnipsSnips[si2][nDraw2].Count; j++) {
            SnipToList(SnipsSnips[si2][nDraw2][j].iD, List_1);
        }

        for (int j = 0; j < SnipsParts[si2][nDraw2].Count; j++) {
            PartToList(SnipsParts[si2][nDraw2][j].iD, SnipsParts[si2][nDraw2][j].co, List_1);
        }

        //Расчет площади сниппа
        float PartsSq1;
        float SnpSq1;
        if (o.parameters.Units == 1 || o.parameters.Units == 4) {
            PartsSq1 = Sk_Utils.GetSq_in_KV_M(SnipPartsSq1);
            SnpSq1 = Sk_Utils.GetSq_in_KV_M(o.Snips[id_1].Length_U * o.Snips[id_1].Width_U);
        } else {
            PartsSq1 = Sk_Utils.GetSq_in_SQ_Feet(SnipPartsSq1);
            SnpSq1 = Sk_Utils.GetSq_in_SQ_Feet(o.Snips[id_1].Length_U * o.Snips[id_1].Width_U);
        }
        ListText_1_2.text = Lng_PartsQty + "  " + SnipsParts[si2][nDraw2].Count.ToString();
        ListText_1_3.text = Lng_PartsSq + "  "
        + PartsSq1.ToString() + " " + _sqUnits + "   |   "
        + Sk_Utils.GetFilling(PartsSq1, SnpSq1);

        // Both counters are incremented; when si1 equals si2 the same stock advances by two,
        // matching the two patterns just drawn.
        o.Snips[id_0].nDrawed++;
        o.Snips[id_1].nDrawed++;
    }

    /// <summary>
    /// Builds one preview tile in the preview panel and returns through Sq the summed area of the
    /// parts. The tile goes into SheetsPV or SnipsPV so the group toggles can hide it, and its
    /// button scrolls Container to View. The image is a runtime texture of the scaled outline with
    /// filled parts, outlined offcuts and a grey border.
    /// </summary>
    private void DrawSheetSnipPreview(bool isSheet, float LL, float LW, List<ChPart> chParts, List<ChPart> chSnips, GameObject View, string name, out long Sq)
    {
        Sq = 0;
        GameObject SheetPV = Instantiate(PV_Prefab);
        // Previews share the sheet scale unless this outline is longer or wider than the sheet, in
        // which case Sk_Utils.Get_PV_ScK is applied to the outline itself.
        PV_ScK = Sk_Utils.Get_PV_ScK(o.parameters.ListLength_U, o.parameters.ListWidth_U);
        if (LL > o.parameters.ListLength_U || LW > o.parameters.ListWidth_U) {
            PV_ScK = Sk_Utils.Get_PV_ScK(LL, LW);
        }

        SheetPV.name = "pvlist" + name;
        if (isSheet) {
            // The tile list is chosen by isSheet; DrawResult_ and DrawCheckedSnips create these
            // lists before any tile is added.
            SheetsPV.Add(SheetPV);
        } else {
            SnipsPV.Add(SheetPV);
        }
        Image actual_PV;
        SheetPV.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Negating the row's local y gives the container offset that brings the row to the
            // container origin, and 50 is taken off; a row at y -1200 gives 1150.
            float target_Y = View.transform.localPosition.y * -1 - 50;
            Container.transform.localPosition = new Vector3(Container.transform.localPosition.x, target_Y,
            Container.transform.localPosition.z);
        });

        SheetPV.transform.SetParent(PV_Content.transform, false);
        SheetPV.GetComponentInChildren<Text>().text = name;
        // The first child of the tile is the image that receives the texture; it sits 5 units
        // below the tile's top edge.
        actual_PV = SheetPV.transform.GetChild(0).GetComponent<Image>();

        actual_PV.gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(LL * PV_ScK / 2, -5);
        actual_PV.gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(-LL * PV_ScK / 2, -LW * PV_ScK - 5);
        // The texture size is taken from the image rect after its offsets are set, truncated to
        // whole pixels, so each texture pixel maps to one preview unit at PV_ScK.
        int w_ = (int)actual_PV.GetComponent<RectTransform>().rect.width;
        int h_ = (int)actual_PV.GetComponent<RectTransform>().rect.height;

        Texture2D map = new Texture2D(w_, h_, TextureFormat.RGB24, false);

        for (int i = 0; i < chParts.Count; i++) {
            DrawPVChPart(chParts[i], map, PV_ScK);
            // Part areas are multiplied as long so large dimensions do not overflow 32-bit
            // arithmetic; rotation does not matter for the area.
            Sq += (long)chParts[i].L * (long)chParts[i].W;
        }
        for (int i = 0; i < chSnips.Count; i++) {
            DrawPVChSnip(chSnips[i], map, PV_ScK);
        }

        // The border is drawn after parts and offcuts so it stays visible even where a part
        // touches the outline.
        for (int i = 0; i < map.width; ++i) {
            map.SetPixel(i, 0, Color.gray);
            map.SetPixel(i, map.height - 1, Color.gray);
        }
        for (int i = 0; i < map.height; ++i) {
            map.SetPixel(0, i, Color.gray);
            map.SetPixel(map.width - 1, i, Color.gray);
        }

        // Apply uploads the pixel changes to the GPU; the sprite created below shows what was last
        // applied.
        map.Apply();

        actual_PV.sprite = Sprite.Create(map, new Rect(0, 0, map.width, map.height), new Vector2(0, 0));
        // Both the sprite and its texture are recorded so ReleasePVTextures can free them;
        // destroying the tile object alone does not release either.
        PV_Textures.Add(actual_PV.sprite);
        PV_Textures.Add(map);
    }

    /// <summary>
    /// Adds the stock section when the order has any stock: a "Stocks" group toggle in the preview
    /// panel, a section header row, and one row per stock cutting pattern. Short stocks are paired
    /// two per row, preferring two patterns of the same stock and otherwise a different short stock
    /// that still has undrawn patterns.
    /// </summary>
    private void DrawCheckedSnips()
    {
        if (GP.order.Snips.Count > 0) {
            PV_ScK = Sk_Utils.Get_PV_ScK(GP.order.parameters.ListLength_U, GP.order.parameters.ListWidth_U);
            bool ShowSnips = true;
            SnipsPV = new List<GameObject>();

            GameObject butonGrp = Instantiate(Sh_Sn_T_Prefab);
            butonGrp.transform.SetParent(PV_Content.transform, false);
            butonGrp.GetComponentInChildren<Text>().text = Lng_Snips; //"Stocks"
            Toggle shSnTog = butonGrp.GetComponent<Toggle>();
            // The handler flips its own flag rather than reading isOn, so the tiles alternate
            // between shown and hidden on each toggle event.
            shSnTog.onValueChanged.AddListener((bool isOn) =>
            {
                ShowSnips = !ShowSnips;
                for (int i = 0; i < SnipsPV.Count; i++) {
                    SnipsPV[i].SetActive(ShowSnips);
                }
            });


            GameObject _RowSheetsSnips = Instantiate(_SheetsSnipsRow);
            _RowSheetsSnips.transform.SetParent(Container.transform, false);
            _RowSheetsSnips.GetComponentInChildren<Text>().text = _Snips;

            o = GP.order;
            // The counters must start at zero because the loop below and the draw methods use
            // nDrawed both as the next pattern index and as the progress count.
            for (int i = 0; i < o.Snips.Count; i++) {
                o.Snips[i].nDrawed = 0;
            }
            int nDraw;
            Sk_Utils.GetCheckedSnips(o, true, out SnipsIDs, out SnipsQty,
            out SnipsParts, out SnipsSnips);
            for (int d = 0; d < SnipsParts.Count; d++) {
                // nDraw holds the stock index of group d here, not a pattern index.
                nDraw = SnipsIDs[d];
                //количество распиливаемых заготовок в аттрибутах заготовки/id
                int _RPSQty = 0;
                // Only patterns with a positive quantity are counted, and patterns are then drawn
                // by index from 0 up to that count.
                for (int i = 0; i < SnipsQty[d].Count; i++) {
                    if (SnipsQty[d][i] > 0) {
                        _RPSQty++;
                    }
                }
                // Each successful draw is followed by i--, so the loop stays on the same step
                // until nDrawed reaches _RPSQty; after that the remaining iterations do nothing.
                for (int i = 0; i < _RPSQty; i++) {
                    if (_RPSQty > o.Snips[nDraw].nDrawed) {
                        // A stock is short enough to share a row when its length plus 50 is below
                        // half of MaxSheetLength; with MaxSheetLength 2800 the limit is 1400, so a
                        // 1300 stock pairs and a 1360 stock does not.
                        if (o.Snips[nDraw].Length_U + 50 < (MaxSheetLength / 2)) {
                            // With two or more patterns left, the next two patterns of this same
                            // stock share one row.
                            if (_RPSQty - o.Snips[nDraw].nDrawed >= 2) {
                                DrawTwoSnips2(d, d, o.Snips[nDraw].nDrawed, o.Snips[nDraw].nDrawed + 1);
                            } else if (_RPSQty - o.Snips[nDraw].nDrawed == 1) {
                                //ищем 2 заготовку
                                int t = -1;
                                // Groups before d have already had all their patterns drawn, so in
                                // practice the partner is the first later group whose stock is
                                // short and still has undrawn patterns.
                                for (int j = 0; j < SnipsIDs.Count; j++) {
                                    Snip js = o.Snips[SnipsIDs[j]];
                                    if (nDraw != SnipsIDs[j] && js.Length_U + 50 < (MaxSheetLength / 2)) {
                                        int _RPSQty_j = 0;
                                        for (int ii = 0; ii < SnipsQty[j].Count; ii++) {
                                            if (SnipsQty[j][ii] > 0) {
                                                _RPSQty_j++;
                                            }
                                        }
                                        if (_RPSQty_j > js.nDrawed) {
                                            t = j;
                                            // Setting j to the count ends the search at the first
                                            // match.
                                            j = SnipsIDs.Count;
                                        }
                                    }
                                }
                                // No suitable partner means the last pattern of this stock gets a
                                // row of its own.
                                if (t == -1) {
                                    DrawOneSnip2(d, o.Snips[nDraw].nDrawed);
                                } else {
                                    DrawTwoSnips2(d, t, o.Snips[nDraw].nDrawed, o.Snips[SnipsIDs[t]].nDrawed);
                                }
                            }
                        } else {
                            // Stock too long to pair: every pattern is drawn one per row.
                            DrawOneSnip2(d, o.Snips[nDraw].nDrawed);
                        }
                        i--;
                    }
                }
            }
        }
    }

    //Таблица резуьтата
    private void DrawTable()
    {
        // Sk_Utils.GetResultsOrder runs on the order before any of its totals are read into the
        // labels below.
        Sk_Utils.GetResultsOrder(GP.order);
        // This local o hides the field o for the rest of the method.
        Order o = GP.order;
        SheetSize.text = o.parameters._ListLength + " X " + o.parameters._ListWidth;
        SheetsCount.text = o.SheetCount.ToString();
        SheetSq.text = o.SheetSq.ToString() + " " + _sqUnits;
        SheetsSqs.text = o.Sheets_Sq.ToString() + " " + _sqUnits;
        SnipsCount.text = o.UsedSnipsCount.ToString();
        SnipsSq.text = o.UsedSnipsSq.ToString() + " " + _sqUnits;
        bool AutoOH_1;
        int OH_Type_1_L;
        bool AutoOH_2;
        int OH_2_L;
        Sk_Utils.Get_Edgings_Overhangs(o, out AutoOH_1, out OH_Type_1_L, out AutoOH_2, out OH_2_L);

        string OH_Type_1_str = "";
        // With overhang enabled, the length shows a second figure after a slash when the overhang
        // was worked out automatically, and "???" otherwise.
        if (o.Edging_1_Settings.OverHang) {
            if (AutoOH_1) {
                OH_Type_1_str = " / " + o.Edging_Type1_Length_OH.ToString();
            } else {
                OH_Type_1_str = " / ???";
            }
        }
        string OH_2_str = "";
        if (o.Edging_2_Settings.OverHang) {
            if (AutoOH_2) {
                OH_2_str = " / " + o.Edging_Type2_Length_OH.ToString();
            } else {
                OH_2_str = " / ???";
            }
        }
        LEdging1.text = o.Edging_Type1_Length.ToString() + OH_Type_1_str + " " + _Units + " ["
        + o.Edging_Type1_Count.ToString() + "]";
        LEdging2.text = o.Edging_Type2_Length.ToString() + OH_2_str + " " + _Units + " ["
        + o.Edging_Type2_Count.ToString() + "]";
        LPAZ.text = o.Slots_Length.ToString() + " " + _Units + " [" + o.Slots_Count.ToString() + "]";
        // Partly placed orders show "placed(total)" in red, e.g. "8(10)"; the colour is set in
        // both branches because the label is reused across redraws.
        if (o.PartsPlased < o.PartsCount) {
            PartsCount.text = o.PartsPlased.ToString() + "(" + o.PartsCount.ToString() + ")";
            PartsCount.color = Color.red;
        } else {
            PartsCount.color = Color.black;
            PartsCount.text = o.PartsCount.ToString();
        }
        // The two areas are compared by their displayed strings, so only a visible difference
        // shows the second figure, as in "1.5 / 1.62".
        if (string.Equals(o.PartsSq.ToString(), o.PartsSq_Processing.ToString())) {
            PartsSq.text = o.PartsSq.ToString() + " " + _sqUnits;
        } else {
            PartsSq.text = o.PartsSq.ToString() + " / " + o.PartsSq_Processing.ToString() + " " + _sqUnits;
        }
        LCut.text = o.Cuts_Length.ToString() + " " + _Units;
        SqNewSnips.text = o.NSnips_Sq.ToString() + " " + _sqUnits;
        SqWaste.text = o.Waste_Sq.ToString() + " " + _sqUnits;
    }

    /// <summary>
    /// Paints one placed part into a preview texture from the order's stored coordinates: id
    /// selects the part and co which of its placements. Texture y grows upward, so the StartPoint
    /// switch maps the layout origin (top-left for 1, bottom-left for 2, top-right for 3,
    /// bottom-right for 4) into texture pixels. It fills the rectangle with the part colour and
    /// then outlines it in grey.
    /// </summary>
    private void DrawPVPart(int id, int co, Texture2D tx, float PV_ScK)
    {
        int w_ = tx.width;
        int h_ = tx.height;

        int X = GP.order.Parts[id].Coords[co].X;
        int Y = GP.order.Parts[id].Coords[co].Y;

        int pL;
        int pW;
        Color c = GP.order.Parts[id].color;
        // A turned placement swaps length and width before scaling.
        if (GP.order.Parts[id].Coords[co].isTurn) //Поворот детали!
        {
            pL = GP.order.Parts[id].Width_U;
            pW = GP.order.Parts[id].Length_U;
        } else {
            pL = GP.order.Parts[id].Length_U;
            pW = GP.order.Parts[id].Width_U;
        }

        // These truncated values remain only when StartPoint is outside 1..4; they match case 1
        // except that case 1 rounds.
        int xMin = (int)(X * PV_ScK);
        int yMin = (int)(h_ - (Y * PV_ScK));
        int xMax = (int)(((X) * PV_ScK) + (pL * PV_ScK));
        int yMax = (int)(h_ - (Y * PV_ScK) - (pW * PV_ScK));

        // Example for StartPoint 1 with PV_ScK 0.1, texture height 100, X 200, Y 100, pL 500, pW
        // 300: xMin 20, xMax 70, yMin 90, yMax 60.
        switch (GP.order.parameters.StartPoint) {
            case 1:
                xMin = Mathf.RoundToInt((X) * PV_ScK);
                yMin = Mathf.RoundToInt((h_) - ((Y) * PV_ScK));
                xMax = Mathf.RoundToInt(((X) * PV_ScK) + (pL * PV_ScK));
                yMax = Mathf.RoundToInt((h_) - ((Y) * PV_ScK) - (pW * PV_ScK));
                break;
            case 2:
                xMin = Mathf.RoundToInt((X)*PV_ScK);
                yMin = Mathf.RoundToInt(((Y) * PV_ScK) + (pW * PV_ScK));
                xMax = Mathf.RoundToInt(((X) * PV_ScK) + (pL * PV_ScK));
                yMax = Mathf.RoundToInt((Y) * PV_ScK);
                break;
            case 3:
                xMin = (int)(w_ - X * PV_ScK - pL * PV_ScK);
                yMin = (int)(h_ - Y * PV_ScK);
                xMax = (int)(w_ - X * PV_ScK);
                yMax = (int)(h_ - Y * PV_ScK - pW * PV_ScK);
                    break;
            case 4:
                xMin = (int)(w_ - X * PV_ScK - pL * PV_ScK);
                yMin = (int)(Y * PV_ScK + pW * PV_ScK);
                xMax = (int)(w_ - X * PV_ScK);
                yMax = (int)(Y * PV_ScK);
                break;
        }

        // The fill runs x from xMin up to xMax exclusive and y from yMin down to yMax exclusive,
        // so in the example it covers x 20..69 and y 90..61.
        for (int i = xMin; i < xMax; i++) {
            for (int j = yMin; j > yMax; j--) {
                tx.SetPixel(i, j, c);
            }
        }

        // The outline includes both end values, so it lands exactly on the first pixel outside the
        // fill on the right and bottom, x 70 and y 60 in the example.
        for (int i = xMin; i <= xMax; i++) {
            tx.SetPixel(i, yMin, Color.gray);
            tx.SetPixel(i, yMax, Color.gray);
        }

        for (int i = yMin; i >= yMax; i--) {
            tx.SetPixel(xMin, i, Color.gray);
            tx.SetPixel(xMax, i, Color.gray);
        }

        // Applying after every part re-uploads the whole texture each time; DrawSheetSnipPreview
        // applies once more after its border.
        tx.Apply();
    }

    /// <summary>
    /// Same drawing as DrawPVPart, but position and size come from the ChPart record and the colour
    /// from the part it refers to; the mirrored StartPoint cases 3 and 4 round here instead of
    /// truncating.
    /// </summary>
    private void DrawPVChPart(ChPart P, Texture2D tx, float PV_ScK)
    {
        int w_ = tx.width;
        int h_ = tx.height;

        float X = P.X;
        float Y = P.Y;

        float pL, pW;
        Color c = o.Parts[P.iD].color;
        if (P.isTurn) //Поворот детали!
        {
            pL = P.W;
            pW = P.L;
        } else {
            pL = P.L;
            pW = P.W;
        }

        int xMin = (int)(X * PV_ScK);
        int yMin = (int)(h_ - (Y * PV_ScK));
        int xMax = (int)(((X) * PV_ScK) + (pL * PV_ScK));
        int yMax = (int)(h_ - (Y * PV_ScK) - (pW * PV_ScK));

        switch (GP.order.parameters.StartPoint) {
            case 1:
                xMin = Mathf.RoundToInt((X) * PV_ScK);
                yMin = Mathf.RoundToInt((h_) - ((Y) * PV_ScK));
                xMax = Mathf.RoundToInt(((X) * PV_ScK) + (pL * PV_ScK));
                yMax = Mathf.RoundToInt((h_) - ((Y) * PV_ScK) - (pW * PV_ScK));
                break;
            case 2:
                xMin = Mathf.RoundToInt((X)*PV_ScK);
                yMin = Mathf.RoundToInt(((Y) * PV_ScK) + (pW * PV_ScK));
                xMax = Mathf.RoundToInt(((X) * PV_ScK) + (pL * PV_ScK));
                yMax = Mathf.RoundToInt((Y) * PV_ScK);
                break;
            // Mirroring in x: the right edge sits at width minus X*PV_ScK and the left edge a
            // further pL*PV_ScK to the left.
            case 3:
                xMin = Mathf.RoundToInt(w_ - X * PV_ScK - pL * PV_ScK);
                yMin = Mathf.RoundToInt(h_ - Y * PV_ScK);
                xMax = Mathf.RoundToInt(w_ - X * PV_ScK);
                yMax = Mathf.RoundToInt(h_ - Y * PV_ScK - pW * PV_ScK);
                break;
            case 4:
                xMin = Mathf.RoundToInt(w_ - X * PV_ScK - pL * PV_ScK);
                yMin = Mathf.RoundToInt(Y * PV_ScK + pW * PV_ScK);
                xMax = Mathf.RoundToInt(w_ - X * PV_ScK);
                yMax = Mathf.RoundToInt(Y * PV_ScK);
                break;
        }

        for (int i = xMin; i < xMax; i++) {
            for (int j = yMin; j > yMax; j--) {
                tx.SetPixel(i, j, c);
            }
        }

        for (int i = xMin; i <= xMax; i++) {
            tx.SetPixel(i, yMin, Color.gray);
            tx.SetPixel(i, yMax, Color.gray);
        }

        for (int i = yMin; i >= yMax; i--) {
            tx.SetPixel(xMin, i, Color.gray);
            tx.SetPixel(xMax, i, Color.gray);
        }

        tx.Apply();
    }

    /// <summary>
    /// Draws an offcut as a grey outline only, using the same StartPoint mapping; offcuts are never
    /// turned, so L and W are used as given.
    /// </summary>
    private void DrawPVChSnip(ChPart P, Texture2D tx, float PV_ScK)
    {
        int w_ = tx.width;
        int h_ = tx.height;

        float X = P.X;
        float Y = P.Y;

        float pL = P.L;
        float pW = P.W;

        int xMin = (int)(X * PV_ScK);
        int yMin = (int)(h_ - (Y * PV_ScK));
        int xMax = (int)(((X) * PV_ScK) + (pL * PV_ScK));
        int yMax = (int)(h_ - (Y * PV_ScK) - (pW * PV_ScK));

        switch (GP.order.parameters.StartPoint) {
            case 1:
                xMin = Mathf.RoundToInt((X) * PV_ScK);
                yMin = Mathf.RoundToInt((h_) - ((Y) * PV_ScK));
                xMax = Mathf.RoundToInt(((X) * PV_ScK) + (pL * PV_ScK));
                yMax = Mathf.RoundToInt((h_) - ((Y) * PV_ScK) - (pW * PV_ScK));
                break;
            case 2:
                xMin = Mathf.RoundToInt((X)*PV_ScK);
                yMin = Mathf.RoundToInt(((Y) * PV_ScK) + (pW * PV_ScK));
                xMax = Mathf.RoundToInt(((X) * PV_ScK) + (pL * PV_ScK));
                yMax = Mathf.RoundToInt((Y) * PV_ScK);
                break;
            case 3:
                xMin = (int)(w_ - X * PV_ScK - pL * PV_ScK);
                yMin = (int)(h_ - Y * PV_ScK);
                xMax = (int)(w_ - X * PV_ScK);
                yMax = (int)(h_ - Y * PV_ScK - pW * PV_ScK);
                break;
            case 4:
                xMin = (int)(w_ - X * PV_ScK - pL * PV_ScK);
                yMin = (int)(Y * PV_ScK + pW * PV_ScK);
                xMax = (int)(w_ - X * PV_ScK);
                yMax = (int)(Y * PV_ScK);
                break;
        }


        for (int i = xMin; i <= xMax; i++) {
            tx.SetPixel(i, yMin, Color.gray);
            tx.SetPixel(i, yMax, Color.gray);
        }

        for (int i = yMin; i >= yMax; i--) {
            tx.SetPixel(xMin, i, Color.gray);
            tx.SetPixel(xMax, i, Color.gray);
        }

        tx.Apply();
    }

    /// <summary>
    /// Rebuilds the whole result view from the current order. newResult true scrolls back to 1,
    /// false keeps the scroll position across the rebuild, as used for resizes and edging changes.
    /// </summary>
    public void DrawResult_(bool newResult)
    {
        bool ShowSheets = true;
        ScK = GetScK(o.parameters.ListLength_U, o.parameters.ListWidth_U);
        // The scroll value is read before the old rows are destroyed, since the rebuild changes
        // the content height.
        float oldScroll = Container.GetComponentInParent<ScrollRect>().verticalScrollbar.value;
        int delTochildsCount = Container.transform.childCount;

        // Child 0 of Container is kept and every other child destroyed; GetChild(1) only moves on
        // because DestroyImmediate removes the child at once, and it also frees the default names
        // that GameObject.Find looks for.
        for (int i = 1; i < delTochildsCount; i++) {
            DestroyImmediate(Container.transform.GetChild(1).gameObject);
        }
        // Textures are released before the tiles using them are destroyed, and PV_Content is
        // cleared completely, including the group toggles.
        ReleasePVTextures();
        delTochildsCount = PV_Content.transform.childCount;
        for (int i = 0; i < delTochildsCount; i++) {
            DestroyImmediate(PV_Content.transform.GetChild(0).gameObject);
        }
        System.GC.Collect();

        // A red warning row is added first when some parts were not placed.
        if (GP.order.PartsPlased < GP.order.PartsCount) {
            GameObject _PartsNotPlased = Instantiate(_SheetsSnipsRow);
            _PartsNotPlased.transform.SetParent(Container.transform, false);
            GP.Lng_.TryGetValue("k_notplased_parts_exist", out string _NP_Parts_E);
            _PartsNotPlased.GetComponentInChildren<Text>().text = _NP_Parts_E + "!";
            _PartsNotPlased.GetComponentInChildren<Text>().color = Color.red;
        }

        // Stock rows are drawn only here, before the sheets, and only when the order cuts stock
        // first and uses at least one stock.
        if (GP.order.parameters.SnipsCutFirst && GP.order.UsedSnipsCount > 0) {
            DrawCheckedSnips();
        }
        // This fills CheckedQty, CheckedParts and CheckedSnips as parallel per-pattern lists; the
        // loops below rely on CheckedSnips having at least as many entries as CheckedParts has
        // patterns.
        Sk_Utils.GetCheckedSheets(o, true, out CheckedQty,
        out CheckedParts, out CheckedSnips);

        if (GP.order.SheetCount > 0) {
            GameObject _RowSheetsSnips = Instantiate(_SheetsSnipsRow);
            _RowSheetsSnips.transform.SetParent(Container.transform, false);
            _RowSheetsSnips.GetComponentInChildren<Text>().text = _Lists;

            GameObject[] List_0 = new GameObject[CheckedParts.Count];
            SheetsPV = new List<GameObject>();
            // The sheet group toggle is needed only when stock tiles are also present; otherwise
            // the preview panel holds sheets alone.
            if (GP.order.UsedSnipsCount > 0) {
                GameObject buttonGrp = Instantiate(Sh_Sn_T_Prefab);
                buttonGrp.transform.SetParent(PV_Content.transform, false);
                buttonGrp.GetComponentInChildren<Text>().text = Lng_Sheets;
                Toggle shSnTog = buttonGrp.GetComponent<Toggle>();
                shSnTog.onValueChanged.AddListener((bool isOn) =>
                {
                    ShowSheets = !ShowSheets;
                    for (int i = 0; i < SheetsPV.Count; i++) {
                        SheetsPV[i].SetActive(ShowSheets);
                    }
                });
            }
            // Set before the loop, although DrawSheetSnipPreview resets it for each tile anyway.
            PV_ScK = Sk_Utils.Get_PV_ScK(o.parameters.ListLength_U, o.parameters.ListWidth_U);

            for (int i = 0; i < CheckedParts.Count; i++) {
                // AddList returns the sheet background, which becomes the parent for this sheet's
                // offcuts and parts; its parent is the row the preview scrolls to.
                List_0[i] = AddList(i + 1);
                //Вывод превью
                long SheetPartsSq;
                DrawSheetSnipPreview(true, o.parameters.ListLength_U, o.parameters.ListWidth_U, CheckedParts[i],
                CheckedSnips[i], List_0[i].transform.parent.gameObject,
                (i + 1).ToString() + ". " + o.parameters._ListLength + "X" + o.parameters._ListWidth + " - " + CheckedQty[i].ToString(),
                out SheetPartsSq); //Для имени в списке

                // AddList renamed the caption texts to "listtext_n" and "listtext2_n", with n
                // starting at 1, so they are found here by that index.
                GameObject List_0_1 = GameObject.Find("listtext_" + (i + 1).ToString());
                List_0_1.GetComponent<Text>().text = (i + 1).ToString() + ".  "
                + o.parameters._ListLength + "X" + o.parameters._ListWidth
                + "   |   " + Lng_Qty + " - " + CheckedQty[i].ToString();
                GameObject List_0_2 = GameObject.Find("listtext2_" + (i + 1).ToString());
                float SqPV;
                float SheetArea;
                if ((o.parameters.Units == 1 || o.parameters.Units == 4)) {
                    SqPV = Sk_Utils.GetSq_in_KV_M(SheetPartsSq);
                    // The sheet sides are cast to long before multiplying so the sheet area cannot
                    // overflow int.
                    SheetArea = Sk_Utils.GetSq_in_KV_M(((long)o.parameters.ListLength_U) * ((long)o.parameters.ListWidth_U));
                } else {
                    SqPV = Sk_Utils.GetSq_in_SQ_Feet(SheetPartsSq);
                    SheetArea = Sk_Utils.GetSq_in_SQ_Feet(((long)o.parameters.ListLength_U) * ((long)o.parameters.ListWidth_U));
                }
                List_0_2.GetComponent<Text>().text = Lng_PartsQty + "  " + CheckedParts[i].Count.ToString()
                + "   |   " + Lng_PartsSq + "  "
                + SqPV.ToString() + " " + _sqUnits + "   |   "
                + Sk_Utils.GetFilling(SqPV, SheetArea);
            }

            // All offcuts are added before any parts, so parts end up as later siblings and render
            // above the offcuts on the same sheet.
            for (int i = 0; i < CheckedSnips.Count; i++) {
                for (int j = 0; j < CheckedSnips[i].Count; j++) {
                    SnipToList(CheckedSnips[i][j].iD, List_0[i]);
                }
            }
            //Вывод деталей
            for (int i = 0; i < CheckedParts.Count; i++) {
                for (int j = 0; j < CheckedParts[i].Count; j++) {
                    PartToList(CheckedParts[i][j].iD, CheckedParts[i][j].co, List_0[i]);
                }
            }
        }
        DrawTable();
        // Value 1 is used for a fresh result; otherwise the value saved at the start is restored.
        if (newResult) {
            Container.GetComponentInParent<ScrollRect>().verticalScrollbar.value = 1;
        } else {
            Container.GetComponentInParent<ScrollRect>().verticalScrollbar.value = oldScroll;
        }
    }

    /// <summary>
    /// Adds one part placement as a UI rectangle to a sheet or stock background, sized with
    /// processing allowances and positioned for the order's StartPoint. Labels are set according to
    /// the part's size and edging markers are shown when EdgingCheck is on; the fill colour follows
    /// _Color. id is the part index and co the placement index.
    /// </summary>
    private void PartToList(int id, int co, GameObject List)
    {
        int minWidth = 20;
        int minHeight = 20;
        // Each new part prefab's texts are found by their prefab names and renamed at once, so the
        // next part does not pick up these objects.
        GameObject List_1 = Instantiate(PartPrefab);
        List_1.name = "part_" + id.ToString() + "_" + co.ToString();
        List_1.transform.SetParent(List.transform, false);
        GameObject ListText_1_1 = GameObject.Find("lengthText");
        ListText_1_1.name = "lengthPartText_" + id.ToString() + "_" + co.ToString();
        GameObject ListText_1_2 = GameObject.Find("widthText");
        ListText_1_2.name = "widthPartText_" + id.ToString() + "_" + co.ToString();
        GameObject ListText_1_3 = GameObject.Find("HNText");
        ListText_1_3.name = "HNPartText_" + id.ToString() + "_" + co.ToString();
        GameObject ListText_1_4 = GameObject.Find("VNText");
        ListText_1_4.name = "VNPartText_" + id.ToString() + "_" + co.ToString();

        // Layout sizes come from the size with processing, not from the stored part dimensions, so
        // the rectangle matches the processed outline.
        int xC = GP.order.Parts[id].Coords[co].X;
        int yC = GP.order.Parts[id].Coords[co].Y;

        int pL;
        int pW;
        string L_str;
        string W_str;
        int pEl;
        int pEw;
        Part p1 = GP.order.Parts[id];
        int L;
        int W;
        p1.GetSize_withProcessing_U(o, out L, out W);
        string L_str1;
        string W_str1;
        p1.GetSize_withProcessing_Str(o, out L_str1, out W_str1);

        // For a turned placement the sizes, the size labels and the two edging codes are all
        // swapped together.
        if (p1.Coords[co].isTurn) //Если поворот детали!
        {
            pL = W;
            pW = L;
            L_str = W_str1;
            W_str = L_str1;
            pEl = p1.EWidth;
            pEw = p1.ELength;

        } else {
            pL = L;
            pW = W;
            L_str = L_str1;
            W_str = W_str1;
            pEl = p1.ELength;
            pEw = p1.EWidth;
        }
        int Sn_L;
        int Sn_W;

        // A negative list value marks a stock: stock index = -list - 2, so -2 is Snips[0] and -5
        // is Snips[3]; otherwise the sheet size is used, and the mirrored StartPoint cases need
        // that outline size.
        if (GP.order.Parts[id].Coords[co].list < 0) {
            Sn_L = GP.order.Snips[(p1.Coords[co].list * -1) - 2].Length_U;
            Sn_W = GP.order.Snips[(p1.Coords[co].list * -1) - 2].Width_U;

        } else {
            Sn_L = GP.order.parameters.ListLength_U;
            Sn_W = GP.order.parameters.ListWidth_U;
        }

        // Offsets are measured from the top of the background: case 2 counts y up from the bottom
        // edge at -Sn_W, case 3 counts x left from Sn_L. For case 3 with Sn_L 2800, X 100, pL 600
        // and ScK 0.2 the rectangle spans x 420..540.
        switch (GP.order.parameters.StartPoint) {
            case 1:
                List_1.GetComponent<RectTransform>().offsetMax = new Vector2(pL * ScK + xC * ScK, -yC * ScK);
                List_1.GetComponent<RectTransform>().offsetMin = new Vector2(xC * ScK, -pW * ScK - yC * ScK);
                break;
            case 2:
                List_1.GetComponent<RectTransform>().offsetMax = new Vector2((pL+xC) * ScK, (-Sn_W + yC + pW) * ScK);
                List_1.GetComponent<RectTransform>().offsetMin = new Vector2(xC * ScK, -Sn_W * ScK + yC * ScK);
                break;
            case 3:
                List_1.GetComponent<RectTransform>().offsetMax = new Vector2((Sn_L - xC) * ScK, -yC * ScK);
                List_1.GetComponent<RectTransform>().offsetMin = new Vector2((Sn_L - xC - pL) * ScK, (- pW - yC) * ScK);
                    break;
            case 4:
                List_1.GetComponent<RectTransform>().offsetMax = new Vector2((Sn_L - xC) * ScK, (-Sn_W + yC + pW) * ScK);
                List_1.GetComponent<RectTransform>().offsetMin = new Vector2((Sn_L - xC - pL) * ScK, (-Sn_W + yC) * ScK);
                break;
        }

        ListText_1_1.GetComponent<Text>().text = L_str;
        // The width label's left offset is set to minus the scaled part height while its y offset
        // is kept, so it spans the part's height.
        ListText_1_2.GetComponent<RectTransform>().offsetMin = new Vector2(-pW * ScK,
        ListText_1_2.GetComponent<RectTransform>().offsetMin.y);
        ListText_1_2.GetComponent<Text>().text = W_str;
        //Условие вывода текста на листе (длина).
        if (pL >= minWidth && pW >= minHeight) {
            ListText_1_1.GetComponent<Text>().text = L_str;
            ListText_1_2.GetComponent<Text>().text = W_str;
            ListText_1_3.GetComponent<Text>().text = "#" + p1.Npart.ToString();
            ListText_1_4.GetComponent<Text>().text = "";

            // Edging markers are drawn only in the branch for parts at least 20 units in both
            // directions and only while EdgingCheck is on; smaller parts never show them.
            if (EdgingCheck.isOn) {
                // Codes 1 and 2 paint one or both length markers black, 3 and 4 give one or both
                // the horizontal hatch sprite on white, and 5 paints the first black and hatches
                // the second; 0 and anything else leave the prefab as it is.
                switch (pEl) {
                    case 0:
                        break;
                    case 1:
                        ListText_1_1.transform.GetChild(0).GetComponent<Image>().color = Color.black;
                        break;
                    case 2:
                        ListText_1_1.transform.GetChild(0).GetComponent<Image>().color = Color.black;
                        ListText_1_1.transform.GetChild(1).GetComponent<Image>().color = Color.black;
                        break;
                    case 3:
                        ListText_1_1.transform.GetChild(0).GetComponent<Image>().color = Color.white;
                        ListText_1_1.transform.GetChild(0).GetComponent<Image>().sprite = h_shtrih;
                        break;
                    case 4:
                        ListText_1_1.transform.GetChild(0).GetComponent<Image>().color = Color.white;
                        ListText_1_1.transform.GetChild(0).GetComponent<Image>().sprite = h_shtrih;
                        ListText_1_1.transform.GetChild(1).GetComponent<Image>().color = Color.white;
                        ListText_1_1.transform.GetChild(1).GetComponent<Image>().sprite = h_shtrih;
                        break;
                    case 5:
                        ListText_1_1.transform.GetChild(0).GetComponent<Image>().color = Color.black;
                        ListText_1_1.transform.GetChild(1).GetComponent<Image>().color = Color.white;
                        ListText_1_1.transform.GetChild(1).GetComponent<Image>().sprite = h_shtrih;
                        break;
                    default:
                        break;
                }
                // The width markers follow the same codes as the length markers, using the
                // vertical hatch sprite.
                switch (pEw) {
                    case 0:
                        break;
                    case 1:
                        ListText_1_2.transform.GetChild(0).GetComponent<Image>().color = Color.black;
                        break;
                    case 2:
                        ListText_1_2.transform.GetChild(0).GetComponent<Image>().color = Color.black;
                        ListText_1_2.transform.GetChild(1).GetComponent<Image>().color = Color.black;
                        break;
                    case 3:
                        ListText_1_2.transform.GetChild(0).GetComponent<Image>().color = Color.white;
                        ListText_1_2.transform.GetChild(0).GetComponent<Image>().sprite = v_shtrih;
                        break;
                    case 4:
                        ListText_1_2.transform.GetChild(0).GetComponent<Image>().color = Color.white;
                        ListText_1_2.transform.GetChild(0).GetComponent<Image>().sprite = v_shtrih;
                        ListText_1_2.transform.GetChild(1).GetComponent<Image>().color = Color.white;
                        ListText_1_2.transform.GetChild(1).GetComponent<Image>().sprite = v_shtrih;
                        break;
                    case 5:
                        ListText_1_2.transform.GetChild(0).GetComponent<Image>().color = Color.black;
                        ListText_1_2.transform.GetChild(1).GetComponent<Image>().color = Color.white;
                        ListText_1_2.transform.GetChild(1).GetComponent<Image>().sprite = v_shtrih;
                        break;
                    default:
                        break;
                }
            }
        } else if (pL >= minWidth && pW < minHeight) {
            //Уменьшение шрифта ниже 10 - кодировка не читается!
            ListText_1_1.GetComponent<Text>().fontSize = 12;
            // The 20-unit thresholds compare order units, not pixels; a part 15 units wide but
            // long enough gets smaller fonts and keeps its number on the horizontal label.
            ListText_1_2.GetComponent<Text>().fontSize = 8;
            ListText_1_3.GetComponent<Text>().fontSize = 9;
            ListText_1_4.GetComponent<Text>().fontSize = 9;
            ListText_1_1.GetComponent<Text>().text = L_str;
            ListText_1_2.GetComponent<Text>().text = W_str;
            ListText_1_3.GetComponent<Text>().text = "#" + p1.Npart.ToString();
            ListText_1_4.GetComponent<Text>().text = "";
        } else if (pL < minWidth && pW >= minHeight) {
            // When the length is under 20 units, the part number moves from the horizontal label
            // to the vertical one.
            ListText_1_1.GetComponent<Text>().fontSize = 8;
            ListText_1_2.GetComponent<Text>().fontSize = 12;
            ListText_1_3.GetComponent<Text>().fontSize = 9;
            ListText_1_4.GetComponent<Text>().fontSize = 9;
            ListText_1_1.GetComponent<Text>().text = L_str;
            ListText_1_2.GetComponent<Text>().text = W_str;
            ListText_1_3.GetComponent<Text>().text = "";
            ListText_1_4.GetComponent<Text>().text = "#" + p1.Npart.ToString();

        } else if (pL < minWidth && pW < minHeight) {
            // Below 20 units in both directions only the sizes are shown, all in size 8, and the
            // number is dropped.
            ListText_1_1.GetComponent<Text>().fontSize = 8;
            ListText_1_2.GetComponent<Text>().fontSize = 8;
            ListText_1_3.GetComponent<Text>().fontSize = 8;
            ListText_1_4.GetComponent<Text>().fontSize = 8;
            ListText_1_1.GetComponent<Text>().text = L_str;
            ListText_1_2.GetComponent<Text>().text = W_str;
            ListText_1_3.GetComponent<Text>().text = "";
            ListText_1_4.GetComponent<Text>().text = "";
        }

        //Цвет деталей
        if (_Color == 1) {
            List_1.GetComponent<Image>().color = p1.color;
        } else if (_Color == 2) {
            // Grey is the plain average of the three channels: (0.9, 0.3, 0.0) becomes 0.4 on each
            // channel; mode 3 leaves the prefab's own image colour.
            Color pc_ = p1.color;
            float pc_gcol = (pc_.r + pc_.g + pc_.b) / 3;
            Color pc_gray = new Color(pc_gcol, pc_gcol, pc_gcol);
            List_1.GetComponent<Image>().color = pc_gray;
        }
    }

    //Расчет масштаба вывода изображения
    private float GetScK(float LL, float LW)
    {
        // Returns the pixels per unit that fit an LL x LW outline into the result viewport with
        // 100 pixels spare on each axis. It also caches the viewport size that FixedUpdate
        // compares against.
        float k;
        float ScreenSk = (ResultScroll.GetComponent<RectTransform>().rect.width - 100) / LL;
        float ScreenSk_V = (ResultScroll.GetComponent<RectTransform>().rect.height - 100) / LW;
        // The smaller of the two fits wins; e.g. a 1100 x 700 viewport and a 2800 x 2070 sheet
        // give 0.357 and 0.290, so 0.290. Because of the x100 truncation, the horizontal fit is
        // also chosen when it is larger by less than 0.01.
        if ((int)(ScreenSk * 100 - ScreenSk_V * 100) <= 0) {
            k = ScreenSk;
        } else {
            k = ScreenSk_V;
        }
        // Storing the size here means every scale calculation also resets the resize detection in
        // FixedUpdate.
        screenWidth = ResultScroll.GetComponent<RectTransform>().rect.width;
        screenHeight = ResultScroll.GetComponent<RectTransform>().rect.height;

        return k;
    }

    //Представление листа
    private GameObject AddList(int list)
    {
        // Creates a sheet row numbered list (from 1) under Container and renames its caption texts
        // and background with that number, so DrawResult_ can find them by name; returns the
        // background for offcuts and parts.
        GameObject list_1 = Instantiate(ListPrefab);
        list_1.name = "list" + list.ToString();
        list_1.transform.SetParent(Container.transform, false);
        GameObject ListText1 = GameObject.Find("ListText");
        ListText1.name = "listtext_" + list.ToString();

        GameObject ListText2 = GameObject.Find("ListText2");
        ListText2.name = "listtext2_" + list.ToString();

        GameObject List_1_Fon = GameObject.Find("_ListFon");
        List_1_Fon.name = "listFon_" + list.ToString();

        // The row is the sheet's scaled size plus 50 for the captions; the background is centred
        // horizontally and hangs down from the top, like the stock rows.
        list_1.GetComponent<LayoutElement>().minWidth = GP.order.parameters.ListLength_U * ScK;
        list_1.GetComponent<LayoutElement>().minHeight = GP.order.parameters.ListWidth_U * ScK + 50;

        float X0p = (list_1.GetComponent<RectTransform>().rect.width - GP.order.parameters.ListLength_U * ScK) / 2;

        List_1_Fon.GetComponent<RectTransform>().offsetMax = new Vector2(GP.order.parameters.ListLength_U * ScK / 2, 0);
        List_1_Fon.GetComponent<RectTransform>().offsetMin = new Vector2(-GP.order.parameters.ListLength_U * ScK / 2, -GP.order.parameters.ListWidth_U * ScK - 0);
        return List_1_Fon;
    }

    //Представление заготовки
    private void SnipToList(int io, GameObject list)
    {
        // Adds offcut io from the order's NSnips as an outlined rectangle on a sheet or stock
        // background; offcuts with a zero or negative side are skipped. It also rewrites the
        // offcut's length and width strings in the order from its unit sizes.
        float Hlimit_L = 25;
        float Hlimit_W = 25;
        int pL = GP.order.NSnips[io].Length_U;
        int pW = GP.order.NSnips[io].Width_U;
        if (pL > 0 && pW > 0) {
            int X = GP.order.NSnips[io].X;
            int Y = GP.order.NSnips[io].Y;

            GameObject List_S = Instantiate(SnipPrefab);
            List_S.name = "snip" + io.ToString();
            List_S.transform.SetParent(list.transform, false);
            int Sn_L;
            int Sn_W;

            // Same rule as PartToList: a negative list value gives stock index -list - 2,
            // otherwise the sheet outline is used.
            if (GP.order.NSnips[io].list < 0) {
                int k1 = (GP.order.NSnips[io].list * -1) - 2;
                Sn_L = GP.order.Snips[k1].Length_U;
                Sn_W = GP.order.Snips[k1].Width_U;
            } else {
                Sn_L = GP.order.parameters.ListLength_U;
                Sn_W = GP.order.parameters.ListWidth_U;
            }

            // The offsets follow the same StartPoint mapping as PartToList, so offcuts and parts
            // share one coordinate frame.
            switch (GP.order.parameters.StartPoint) {
            case 1:
                List_S.GetComponent<RectTransform>().offsetMax = new Vector2(pL * ScK + X * ScK, -Y * ScK);
                List_S.GetComponent<RectTransform>().offsetMin = new Vector2(X * ScK, -pW * ScK - Y * ScK);
                    break;
            case 2:
                List_S.GetComponent<RectTransform>().offsetMax = new Vector2((pL + X) * ScK, (-Sn_W + Y + pW) * ScK);
                List_S.GetComponent<RectTransform>().offsetMin = new Vector2(X * ScK, -Sn_W * ScK + Y * ScK);
                break;
            case 3:
                List_S.GetComponent<RectTransform>().offsetMax = new Vector2((Sn_L - X) * ScK, -Y * ScK);
                List_S.GetComponent<RectTransform>().offsetMin = new Vector2((Sn_L - X - pL) * ScK, (- pW - Y) * ScK);
                break;
            case 4:
                List_S.GetComponent<RectTransform>().offsetMax = new Vector2((Sn_L - X) * ScK, (-Sn_W + Y + pW) * ScK);
                List_S.GetComponent<RectTransform>().offsetMin = new Vector2((Sn_L - X - pL) * ScK, (-Sn_W + Y) * ScK);
                break;
            }

            GameObject SnipFon = GameObject.Find("SnipPrefabFon");
            SnipFon.name = "snipFon" + io.ToString();
            GameObject Sn_L_4 = GameObject.Find("SlengthText");
            Sn_L_4.name = "lengthsnipText" + io.ToString();
            GameObject Sn_W_5 = GameObject.Find("SwidthText");
            Sn_W_5.name = "widthsnipText" + io.ToString();

            // The width label's left offset is set to minus the scaled offcut height while its y
            // offset is kept, as for parts.
            Sn_W_5.GetComponent<RectTransform>().offsetMin = new Vector2(-pW * ScK, 
            Sn_W_5.GetComponent<RectTransform>().offsetMin.y);

            // These strings are recomputed on every redraw from Length_U and Width_U in the
            // current units, and stored back into the order.
            GP.order.NSnips[io]._length = Sk_Utils.GetSize_from_U(GP.order.NSnips[io].Length_U, GP.order.parameters.Units);
            GP.order.NSnips[io]._width = Sk_Utils.GetSize_from_U(GP.order.NSnips[io].Width_U, GP.order.parameters.Units);
            // Unlike parts, the label test uses pixels: sizes appear only when both scaled sides
            // exceed 25; a 100-unit side at ScK 0.2 is 20 pixels, so the labels stay empty.
            if ((int)(pL * ScK) > Hlimit_L && (int)(ScK * pW) > Hlimit_W) {
                Sn_L_4.GetComponent<Text>().text = GP.order.NSnips[io]._length;
                Sn_W_5.GetComponent<Text>().text = GP.order.NSnips[io]._width;
            } else {
                Sn_L_4.GetComponent<Text>().text = "";
                Sn_W_5.GetComponent<Text>().text = "";
            }
        }
    }

    /// <summary>
    /// Handles the three colour toggles: the first toggle that is on decides the mode. A changed
    /// mode is stored in the order and passed through CheckOrder, which redraws the result or opens
    /// the start window.
    /// </summary>
    public void ColorOnClick()
    {
        if (StartOver) {
            GP = GameObject.Find("GI").GetComponent<GlobalParameters>();
            int colorid = 1;
            if (ColorToggle.isOn) {
                colorid = 1;
            } else if (GrayToggle.isOn) {
                colorid = 2;
            } else if (BWToggle.isOn) {
                colorid = 3;
            }
            // Events that repeat the current mode, such as the off event of the toggle being left,
            // do nothing.
            if (colorid != _Color) {
                GP.order.parameters.View_Color = colorid;
                _Color = colorid;
                CheckOrder();
            }
        }
    }


    /// <summary>
    /// Runtime sprites and textures are not freed when the preview tiles are destroyed, so every
    /// recorded one is destroyed here and the list emptied; null entries are skipped.
    /// </summary>
    private void ReleasePVTextures()
    {
        for (int i = 0; i < PV_Textures.Count; i++) {
            if (PV_Textures[i] != null) {
                Destroy(PV_Textures[i]);
            }
        }
        PV_Textures.Clear();
    }

    /// <summary>
    /// StartOver is cleared first so no handler redraws during teardown; then the preview textures
    /// and any start window this object opened are destroyed.
    /// </summary>
    private void OnDestroy()
    {
        StartOver = false;
        ReleasePVTextures();
        if (ResultStartWindow != null) {
            DestroyImmediate(ResultStartWindow);
        }

    }

    public void ShowPDFDialog()
    {
        WM.ChangeWindow(16);
    }

    public void ShowPrintDialog()
    {
        WM.Click_Print();
    }

    /// <summary>
    /// Redraws with the current EdgingCheck state, which PartToList reads, while keeping the scroll
    /// position.
    /// </summary>
    public void ShowEdging()
    {
        if (StartOver) {
            DrawResult_(false);
        }
    }

    /// <summary>
    /// Hides the contents of Container rows that lie outside the visible band and shows them again
    /// when they come back into view. Only the children are toggled, so each row keeps its size in
    /// the layout. check true runs it even while StartOver is false.
    /// </summary>
    public void Scroll_onValueChanged(bool check)
    {
        if (StartOver || check) {
            int ChildCount = Container.transform.childCount;
            // The container's y is the scroll offset, and each row's negated y is its top; the
            // visible band is crdnt to crdnt + viewport height.
            int crdnt = (int)Container.transform.localPosition.y;
            int szctrl = (int)(Container.transform.parent.GetComponent<RectTransform>().rect.height);

            GameObject chldObj;
            for (int i = 0; i < ChildCount; i++) {
                chldObj = Container.transform.GetChild(i).gameObject;
                int crdnt1 = (int)(chldObj.transform.localPosition.y) * -1;
                int szctrl1 = (int)chldObj.GetComponent<RectTransform>().rect.height;
                // With crdnt 1000 and a 600-high viewport, a row at y -300 that is 500 high ends
                // at 800 and is hidden, and a row at y -1200 lies inside and is shown.
                if (crdnt1 + szctrl1 < crdnt || crdnt1 > crdnt + szctrl) {
                    for (int ii = chldObj.transform.childCount, j = 0; j < ii; j++) {
                        GameObject ChildChldObj = chldObj.transform.GetChild(j).gameObject;
                        if (ChildChldObj != null) {
                            if (ChildChldObj.activeSelf) {
                                chldObj.transform.GetChild(j).gameObject.SetActive(false);
                            }
                        }
                    }
                } else {
                    for (int ii = chldObj.transform.childCount, j = 0; j < ii; j++) {
                        GameObject ChildChldObj = chldObj.transform.GetChild(j).gameObject;
                        if (ChildChldObj != null) {
                            if (!ChildChldObj.activeSelf) {
                                chldObj.transform.GetChild(j).gameObject.SetActive(true);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs the resize and scroll checks at the fixed timestep rather than every frame.
    /// </summary>
    private void FixedUpdate()
    {
        // A change in the viewport size, compared against the size GetScK last cached, triggers a
        // rescale; the redraw happens only if the scale moved by at least 0.01 after truncation.
        if ((int)(screenHeight - ResultScroll.GetComponent<RectTransform>().rect.height) != 0
        || (int)(screenWidth - ResultScroll.GetComponent<RectTransform>().rect.width) != 0) {
            float ScrK_Now = GetScK(o.parameters.ListLength_U, o.parameters.ListWidth_U);
            if ((int)(ScrK_Now * 100 - ScK * 100) != 0) {
                ScK = ScrK_Now;
                DrawResult_(false);
            }
        }
        // The culling pass runs only when the scrollbar moves by a thousandth or more; a value of
        // 0.9995 becomes 999 and differs from the initial 1000.
        if ((int)(ResultScroll.GetComponent<ScrollRect>().verticalScrollbar.value * 1000) != oldScrollValue) {
            oldScrollValue = (int)(ResultScroll.GetComponent<ScrollRect>().verticalScrollbar.value * 1000);
            if (StartOver) {
                Scroll_onValueChanged(true);
            }
        }
    }

    /// <summary>
    /// Opens the window created from KDT_Window_Prefab; only the reference is kept.
    /// </summary>
    public void Results_to_Saw()
    {
        KDT_Window = Instantiate(KDT_Window_Prefab);
    }

    public void Results_to_DXF()
    {
        // The DXF window is parented under the object named "Canvas", so such an object must exist
        // when this runs.
        DXF_Window = Instantiate(DXF_Window_Prefab, GameObject.Find("Canvas").transform);
    }
}
