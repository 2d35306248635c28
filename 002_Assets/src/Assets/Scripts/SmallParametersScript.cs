/*
 * Drives a window for editing sheet length, sheet width, saw blade width and offset from the edge.
 * On start it places itself over the whole of the "Fon" object and hides the menu. It then fills a
 * dropdown from GP.Sheets and copies the order's current string parameters into the text fields.
 * ReadParameters validates the fields through Sk_Utils, writes changed strings and their converted
 * _U values back to GP.order.parameters, and shows a localized warning on failure. CloseWindow
 * proceeds only when ReadParameters returns true; it then restores the menu, refreshes the parts
 * panel in one layout and destroys the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SmallParametersScript : MonoBehaviour
{
    // Item from Canvas
    [SerializeField] private Text Header;
    [SerializeField] private Text SheetTitle;
    [SerializeField] private Text BladeTitle;
    [SerializeField] private Text PadTitle;
    [SerializeField] private Text LLTitle;
    [SerializeField] private Text LWTitle;
    [SerializeField] private Text ButtonCloseTitle;

    [SerializeField] private Text LLText;
    [SerializeField] private Text LWText;
    [SerializeField] private Text PadText;
    [SerializeField] private Text BladeText;

    [SerializeField] private Dropdown PPDropDown;


    private GameObject Fon;
    private GlobalParameters GP;
    private WindowsManager WM;
    private Order order;


    // Старые значения
    private string _LL;
    /// <summary>
    /// These hold the values as they were when the window opened, captured in Start. CloseWindow
    /// compares the final field texts against them to decide whether to flag the order as changed.
    /// </summary>
    private string _LW;
    private string _B;
    private string _P;

    private void Start()
    {
        gameObject.name = "SmallParamsWindow";
        GP = GameObject.Find("GI").GetComponent<GlobalParameters>();
        WM = GameObject.Find("GI").GetComponent<WindowsManager>();

        Fon = GameObject.Find("Fon");
        Rect rect = Fon.GetComponent<RectTransform>().rect;
        // The window is parented to Fon without keeping its world position. It is then inset 0
        // from Fon's left and top edges and given Fon's own width and height, so it covers all of
        // Fon.
        gameObject.transform.SetParent(Fon.transform, false);
        gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, rect.width);
        gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, rect.height);
        // The menu stays off while this window is open, and CloseWindow turns it back on.
        WM.OnOffMenu(false);

        order = GP.order;

        PPDropDown.ClearOptions();
        List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();
        // There is one option per sheet, in GP.Sheets order, built as length then width; a length
        // of 2800 and a width of 2070 give "2800 X 2070".
        for (int i = 0; i < GP.Sheets.Count; i++)
        {
            string s = GP.Sheets[i]._length + " X " + GP.Sheets[i]._width;
            list.Add(new Dropdown.OptionData(s));
        }

        PPDropDown.options = list;

        // Записываем старые значения
        _LL = order.parameters._ListLength;
        _LW = order.parameters._ListWidth;
        _B = order.parameters._Blade;
        _P = order.parameters._Padding;

        // Вставляем значения на панель
        LLText.text = order.parameters._ListLength;
        LWText.text = order.parameters._ListWidth;
        PadText.text = order.parameters._Padding;
        BladeText.text = order.parameters._Blade;

        Localization();
    }

    private void Localization()
    {
        string s;
        GP.Lng_.TryGetValue("k_parameters", out s);
        Header.text = s;
        GP.Lng_.TryGetValue("k_sheet_size", out s);
        SheetTitle.text = s;
        GP.Lng_.TryGetValue("k_saw_width", out s);
        BladeTitle.text = s;
        GP.Lng_.TryGetValue("k_offset_from_edge", out s);
        PadTitle.text = s;
        GP.Lng_.TryGetValue("k_length", out s);
        LLTitle.text = s;
        GP.Lng_.TryGetValue("k_width", out s);
        LWTitle.text = s;
        GP.Lng_.TryGetValue("k_close", out s);
        ButtonCloseTitle.text = s;
    }

    public void OnDropDownChange()
    {
        // The option index equals the GP.Sheets index because Start built the options in that
        // order. Only length and width are replaced; blade and padding keep what was typed.
        int pp = PPDropDown.value;
        LLText.text = GP.Sheets[pp]._length;
        LWText.text = GP.Sheets[pp]._width;
    }

    // true если ошибок нет
    public bool ReadParameters()
    {
        // Each flag gathers one kind of failure across all four fields, so the warning names each
        // kind once, however many fields share it.
        bool CellsIsEmpty = false;
        bool TooBigSize = false;
        bool LenthError = false;
        bool SymbolError = false;

        bool Paste = true;  // Правильность вводимых парамметров

        // Проверяем длину и ширину
        int maxM = Sk_Utils.GetMaxLimit(GP.order.parameters.Units);
        // Length and width use the same unit-dependent maximum. A result of 0 is accepted and
        // turns the text black; any other code turns it red and blocks saving. The codes map as 1
        // too big, 2 bad symbol, 3 length error and 4 empty.
        int test = Sk_Utils.CheckString(LLText.text, GP.order.parameters.Units, maxM);
        if (test == 0)
            LLText.color = Color.black;
        else
        {
            Paste = false;
            LLText.color = Color.red;
            if (test == 2) SymbolError = true;
            else if (test == 3) LenthError = true;
            else if (test == 4) CellsIsEmpty = true;
            else if (test == 1) TooBigSize = true;
        }

        test = Sk_Utils.CheckString(LWText.text, GP.order.parameters.Units, maxM);
        if (test == 0)
            LWText.color = Color.black;
        else
        {
            Paste = false;
            LWText.color = Color.red;
            if (test == 2) SymbolError = true;
            else if (test == 3) LenthError = true;
            else if (test == 4) CellsIsEmpty = true;
            else if (test == 1) TooBigSize = true;
        }

        // Проверяем ширину пилы и оступ от края
        if (Paste)
        {
            // Blade and padding are checked only after length and width have passed, because their
            // limit is a third of the length in units. A length of 3000 units allows at most 1000
            // (integer division). Codes 3 and 4 are not errors here: the field is reset to "0"
            // without being marked red or adding a warning.
            int ll = Sk_Utils.GetSize_in_U(LLText.text, GP.order.parameters.Units);
            test = Sk_Utils.CheckString(BladeText.text, GP.order.parameters.Units, ll/3);
            if (test == 0)
                BladeText.color = Color.black;
            else if (test == 3 || test == 4)
                BladeText.text = "0";
            else
            {
                Paste = false;
                BladeText.color = Color.red;
                if (test == 2) SymbolError = true;
                else if (test == 1) TooBigSize = true;
            }

            test = Sk_Utils.CheckString(PadText.text, GP.order.parameters.Units, ll/3);
            if (test == 0)
                PadText.color = Color.black;
            else if (test == 3 || test == 4)
                PadText.text = "0";
            else
            {
                Paste = false;
                PadText.color = Color.red;
                if (test == 2) SymbolError = true;
                else if (test == 1) TooBigSize = true;
            }
        }


        // Если все правильно, то переписываем параметры 
        if (Paste)
        {
            // Проверяем полость на изменения
            if (!GP.order.parameters._ListLength.Equals(LLText.text))
            {
                // A string is written back only when it differs from the stored value. Any
                // difference sets ChangeParameters on the order.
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

            // The _U fields are recomputed from the stored strings on every successful read, even
            // when nothing changed, so they match the strings and the current units.
            GP.order.parameters.Blade_U = Sk_Utils.GetSize_in_U(GP.order.parameters._Blade, GP.order.parameters.Units);
            GP.order.parameters.Padding_U = Sk_Utils.GetSize_in_U(GP.order.parameters._Padding, GP.order.parameters.Units);
            GP.order.parameters.ListLength_U = Sk_Utils.GetSize_in_U(GP.order.parameters._ListLength, GP.order.parameters.Units);
            GP.order.parameters.ListWidth_U = Sk_Utils.GetSize_in_U(GP.order.parameters._ListWidth, GP.order.parameters.Units);
        }

        // Генерируем предупреждение если надо
        string str = "";
        string Empty_cell_exist;
        string too_bit_sp;
        string sp_is_zero;
        string errors;
        GP.Lng_.TryGetValue("k_empty_cell_exist", out Empty_cell_exist);
        GP.Lng_.TryGetValue("k_too_big_size", out too_bit_sp);
        GP.Lng_.TryGetValue("k_sheet_size_not_be_zero", out sp_is_zero);
        GP.Lng_.TryGetValue("k_error_read_size", out errors);

        // Messages are joined in a fixed order, each followed by a newline except the symbol
        // error, which comes last.
        if (CellsIsEmpty)
        {
            str += Empty_cell_exist + "\n";
        }
        if (TooBigSize)
        {
            str += too_bit_sp + "\n";
        }
        if (LenthError)
        {
            str += sp_is_zero + "\n";
        }
        if (SymbolError)
        {
            str += errors;
        }

        // Any flag opens a warning window from WM's prefab, using the localized title and the
        // joined text. Flags are set only on paths that already cleared Paste, so the result is
        // false whenever a warning appears.
        if (CellsIsEmpty | TooBigSize | SymbolError | LenthError)
        {
            GameObject winWarn = Instantiate(WM.Active_WarningWindow);
            string warning;
            GP.Lng_.TryGetValue("k_warning", out warning);
            winWarn.GetComponent<WarningScript>().SetMessage(warning, str);
            Paste = false;
        }


        return Paste;
    }

    public void CloseWindow()
    {
        // On invalid input nothing happens here, and the window stays open with its red fields so
        // they can be corrected. On success, the comparison with the Start snapshot also flags the
        // order when the fields differ from their opening values.
        if (ReadParameters())
        {
            // Если параметры изменились, то ставим переменную обновления
            if (!_LL.Equals(LLText.text) || !_LW.Equals(LWText.text) || !_P.Equals(PadText.text) || !_B.Equals(BladeText.text))
                GP.order.ChangeParameters = true;

            // Репортуем и обновляем панели
            WM.OnOffMenu(true);
            WM.OffSelected();

            // Only in the MainWin_V1 layout is the parts panel under Fon refreshed with SetParams
            // and told that the small parameters window is closed.
            if (WM.ActiveWindow == (int)WinTypes.WinPartTypes.MainWin_V1)
            {
                PartsWindowScript par = Fon.GetComponentInChildren<PartsWindowScript>();
                par.SetParams();
                par.SmallParamsShow = false;
            }
            // The window is removed at once, after the order and panel updates above have run.
            DestroyImmediate(gameObject);
        }
    }
}
