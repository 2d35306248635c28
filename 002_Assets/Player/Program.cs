// The start of GarneNo PRO: what the Unity player does with the scene, and no more.
// It builds the scene's objects (no scene file is written: scene-wired fields get the stand-in's
// blank placeholders), gives each window-prefab field of WindowsManager a prefab carrying its
// window's script, and runs the player loop until the application quits.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    // The window prefabs of the scene: WindowsManager's field and the script of its window.
    static readonly (string Field, Type Script)[] Windows =
    {
        ("FileMenu_PAD", typeof(MenuScript)), ("AppOptions_PAD", typeof(AppSettingsScript)),
        ("FileDialog_PAD", typeof(NewDialogScript)), ("PDF_PAD", typeof(PDF_DialogScript)),
        ("XLS_Open", typeof(XLS_Open_Script)), ("XLS_Import", typeof(XlsImportScript)),
        ("Parameters_PAD", typeof(ParametersScript)), ("Snips_PAD", typeof(SnipsWindowScript)),
        ("Sheets_PAD", typeof(SelectSheetScript)), ("Results_PAD", typeof(ResultWindowScript)),
        ("Cut_PAD", typeof(CuttingWindowScript)), ("LNG_PAD", typeof(LNG_WindowScript)),
        ("Del_PAD", typeof(DeleteWindowScript)), ("Warning_PAD", typeof(WarningScript)),
        ("Select_PAD", typeof(SelectWindowScript)), ("Units_PAD", typeof(UnitsScript)),
        ("Device_PAD", typeof(DeviceScript)), ("NewFolder_PAD", typeof(NewFolderScript)),
        ("MyApps_Window", typeof(MyPromoScript)), ("Exit_PAD", typeof(ExitWindowScript)),
        ("Update_PAD", typeof(UpdateWindowScript)), ("Print_PAD", typeof(Print_Script)),
        ("Parts_PAD_LAND", typeof(PartsWindowScript)), ("Edging_PAD_LAND", typeof(EdgingWindowScript)),
        ("Editor_PAD_LAND", typeof(EditorWindowScript)), ("StartWindow", typeof(StartWindowScript)),
        ("ResultsStartWindow", typeof(ResultsStartScript)),
    };

    // The toggles a window prefab keeps in one ToggleGroup (its script's fields).
    static readonly (string Field, string Toggles)[] Groups =
    {
        ("Parameters_PAD", "LengthWay WidthWay OptWay"), ("Parameters_PAD", "LUP LDN RUP RDN"),
        ("Units_PAD", "MM SM DI II"), ("StartWindow", "MMToggle SMToggle DIToggle IIToggle"), ("Device_PAD", "SmartToggle TabToggle"),
        ("LNG_PAD", "EngCB GerCB RusCB CzhCB FrnCB PorCB SpnCB UzbCB JewCB BlgCB TrkCB HolCB UkrCB ArmCB PolCB ItlCB IrnCB HngCB SrbCB"),
        ("AppOptions_PAD", "Units_T Lng_T Folders_T ClrOptions_T"), ("AppOptions_PAD", "MM_T SM_T DI_T II_T"),
        ("AppOptions_PAD", "RUS_T BLG_T CZH_T ENG_T FRN_T GRM_T HNG_T ITL_T JEW_T NHL_T POL_T POR_T SPN_T TRK_T UKR_T ARM_T IRN_T UZB_T"),
    };

    public static int Main(string[] args)
    {
        Load();
        return PlayerLoop.Run();
    }

    public static void Load()
    {
        PlayerLoop.LoadScene(BuildScene);
        WindowsManager wm = GameObject.Find("GI").GetComponent<WindowsManager>();
        // The menu's toggles: one group that may be all off, each toggle showing its window.
        Toggle[] menu = { wm.MenuToggle, wm.ParamsToggle, wm.PartsToggle, wm.RemnantsToggle, wm.EdgingToggle, wm.ResultsToggle, wm.EditorToggle };
        ToggleGroup group = GameObject.Find("LeftMenu").AddComponent<ToggleGroup>();
        group.allowSwitchOff = true;
        for (int i = 0; i < menu.Length; i++)
        {
            int window = i + 1;
            menu[i].group = group;
            menu[i].onValueChanged.AddListener(on => wm.CheckToggle(window));
        }
    }

    static void BuildScene()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
        foreach (string name in new[] { "Fon", "LeftMenu", "Debug_Window" })
            new GameObject(name, typeof(RectTransform), typeof(Image)).transform.SetParent(canvas.transform, false);
        foreach (string name in new[] { "Vers", "ActiveFileNameText", "StatusString" })
            new GameObject(name, typeof(RectTransform), typeof(Text)).transform.SetParent(canvas.transform, false);
        new GameObject("SC_Lib", typeof(Default_Values));

        GameObject gi = new GameObject("GI", typeof(GlobalParameters), typeof(IOScript), typeof(AutoSaveScript),
            typeof(SpritesLib), typeof(KeyboardScript), typeof(WindowsManager), typeof(StartApp_Script), typeof(StartTestScript));
        new GameObject("MSF", typeof(MSF)).GetComponent<MSF>().TrialPrefab = PlayerLoop.Prefab("Trial_PAD", typeof(RectTransform), typeof(TestMode_Script));
        WindowsManager wm = gi.GetComponent<WindowsManager>();
        // The windows' parent is the scene's "Fon", where the scripts look for them (the small parameters window, the parts window).
        wm.Fon = canvas.transform.Find("Fon").gameObject;
        // What the scene leaves empty: the selections are set at run time.
        PlayerLoop.LeaveEmpty(wm, "SelectedEditText", "SelectedInputField", "SelectedCheckBox");
        foreach (var w in Windows)
            Field(wm, w.Field).SetValue(wm, PlayerLoop.Prefab(w.Field, typeof(RectTransform), w.Script));
        wm.AutoCutPrefab = PlayerLoop.Prefab("AutoCut", typeof(RectTransform), typeof(AutoCutScript), typeof(CutWindowScript));
        // The results window opens the results-start window, whose OK opens the cutting progress window.
        ResultWindowScript results = ((GameObject)Field(wm, "Results_PAD").GetValue(wm)).GetComponent<ResultWindowScript>();
        Field(results, "ResultStart").SetValue(results, wm.ResultsStartWindow);
        ResultsStartScript start = wm.ResultsStartWindow.GetComponent<ResultsStartScript>();
        Field(start, "CutProgressPrefab").SetValue(start, PlayerLoop.Prefab("CutProgress", typeof(RectTransform), typeof(CutWindowScript)));
        // The results window's prefabs, whose children the window finds by name.
        Field(results, "ListPrefab").SetValue(results, Prefab("List", "ListText", "ListText2", "_ListFon"));
        Field(results, "PartPrefab").SetValue(results, Prefab("Part", "lengthText", "widthText", "HNText", "VNText"));
        Field(results, "SnipPrefab").SetValue(results, Prefab("Snip", "SnipPrefabFon", "SlengthText", "SwidthText"));
        Field(results, "_1SnipPrefab").SetValue(results, Prefab("1Snip", "1SnipText", "1SnipText2", "1SnipImage"));
        Field(results, "_2SnipsPrefab").SetValue(results, Prefab("2Snips", "1stSnipText", "2ndSnipText", "1stSnipText2", "2ndSnipText2",
            "1stSnipText3", "2ndSnipText3", "1stSnip", "2ndSnip"));
        Field(results, "KDT_Window_Prefab").SetValue(results, PlayerLoop.Prefab("KDT", typeof(RectTransform), typeof(KDT_Script)));
        // The DXF window: its script on the window's child (its Close destroys the parent), the radio toggles in their groups.
        GameObject dxf = Prefab("DXF", null, ("DXF_Window", new[] { typeof(RectTransform), typeof(DXF_Script) }));
        DXF_Script dxfScript = dxf.transform.GetChild(0).GetComponent<DXF_Script>();
        foreach (string toggles in new[] { "Left_Top_T Left_Bottom_T Right_Top_T Right_Bottom_T", "Axis_X_T Axis_Y_T", "Protiv_chas_T Po_chas_T" })
            Group(dxfScript, toggles);
        // The parts layer is on (its Start turns it off when it was saved off).
        dxfScript.PartsT = Child(dxfScript.gameObject, "PartsT", typeof(Toggle)).GetComponent<Toggle>();
        dxfScript.PartsT.isOn = true;
        Field(results, "DXF_Window_Prefab").SetValue(results, dxf);
        // The file dialog's PDF panel, whose preview window holds the preview (with its page prefab) and the panel's options.
        GameObject pdfPanel = Child(((GameObject)Field(wm, "FileDialog_PAD").GetValue(wm)), "PDF_Panel", typeof(PDF_and_PrintPanel));
        Wire(wm, "FileDialog_PAD", "PDF_Panel", pdfPanel);
        GameObject pdfPreview = Prefab("PDF_Preview", typeof(PDF_Preview_Window_Script), ("Preview", new[] { typeof(PDF_Preview_Script) }), ("Options", new[] { typeof(PDF_and_PrintPanel) }));
        pdfPreview.GetComponent<PDF_Preview_Window_Script>().Preview.PreviewPrefab = Prefab("PagePreview", typeof(Toggle), ("Background", new[] { typeof(Image) }),
            ("Label", new[] { typeof(Text) }), ("Page", new[] { typeof(Image) }));
        pdfPanel.GetComponent<PDF_and_PrintPanel>().PreviewPrefab = pdfPreview;
        // The parts window's small parameters window.
        Wire(wm, "Parts_PAD_LAND", "SmallParamsPrefab", PlayerLoop.Prefab("SmallParams", typeof(RectTransform), typeof(SmallParametersScript)));
        // The parameters window's stock sheets window, whose script finds its rows' texts by name.
        ParametersScript parameters = ((GameObject)Field(wm, "Parameters_PAD").GetValue(wm)).GetComponent<ParametersScript>();
        GameObject sheets = PlayerLoop.Prefab("SelectSheet", typeof(RectTransform), typeof(SelectSheetScript));
        Field(sheets.GetComponent<SelectSheetScript>(), "RowPrefab").SetValue(sheets.GetComponent<SelectSheetScript>(), Prefab("SheetRow", "_SSRLengthText", "_SSRWidthText"));
        Field(parameters, "SelectSheetPrefab").SetValue(parameters, sheets);
        // The cutting view: the parts' script finds the view's size and edging fields by name.
        GameObject cut = Children((GameObject)Field(wm, "Cut_PAD").GetValue(wm), "CutLengthText", "CutWidthText",
            "EdgingL1", "EdgingL2", "EdgingW1", "EdgingW2", "SlotsL1", "SlotsL2", "SlotsW1", "SlotsW2");
        CuttingWindowScript cutting = cut.GetComponent<CuttingWindowScript>();
        Field(cutting, "SheetPrefab").SetValue(cutting, Prefab("Sheet", "ListText"));
        Field(cutting, "PartPrefab").SetValue(cutting, Children(PlayerLoop.Prefab("CutPart", typeof(RectTransform), typeof(PartCutScript)),
            "lengthText", "widthText", "HNText", "VNText"));
        Field(cutting, "SnipPrefab").SetValue(cutting, Prefab("CutSnip", "SnipPrefabFon", "SlengthText", "SwidthText"));
        // The layout editor: its containers are found by name, too; the prefabs of parts, free pieces, parts not placed, remnants' list.
        GameObject editor = Children((GameObject)Field(wm, "Editor_PAD_LAND").GetValue(wm), "EditSheetsContainer", "EditPartsContainer", "EditPartsScroll", "EditCombineButton");
        EditorWindowScript edit = editor.GetComponent<EditorWindowScript>();
        PlayerLoop.LeaveEmpty(edit, "SelectedPartView", "SnipFirstView", "SnipSecondView");
        Field(edit, "ESContainer").SetValue(edit, editor.transform.Find("EditSheetsContainer").gameObject);
        Field(edit, "EPContainer").SetValue(edit, editor.transform.Find("EditPartsContainer").gameObject);
        Field(edit, "EPScroll").SetValue(edit, editor.transform.Find("EditPartsScroll").gameObject);
        Field(edit, "CombineButton").SetValue(edit, editor.transform.Find("EditCombineButton").GetComponent<Button>());
        Field(edit, "PartPrefab").SetValue(edit, Children(PlayerLoop.Prefab("EditPart", typeof(RectTransform), typeof(PartEditScript)),
            "lengthText", "widthText", "HNText", "VNText", "PEPRotateButton"));
        Field(edit, "SnipPrefab").SetValue(edit, Children(PlayerLoop.Prefab("EditSnip", typeof(RectTransform), typeof(SnipEditScript)),
            "SnipPrefabFon", "SlengthText", "SwidthText"));
        GameObject notPlaced = Prefab("NPPart", "_npText", "_nplText", "_npwText", "_RImage");
        new GameObject("_npPart", typeof(RectTransform), typeof(PartEditScript)).transform.SetParent(notPlaced.transform, false);
        Field(edit, "NPPartPrefab").SetValue(edit, notPlaced);
        GameObject remnants = PlayerLoop.Prefab("EditSS", typeof(RectTransform), typeof(EditorSS_Script));
        Field(remnants.GetComponent<EditorSS_Script>(), "RowPrefab").SetValue(remnants.GetComponent<EditorSS_Script>(), Prefab("SSRow", "_SSRLengthText", "_SSRWidthText"));
        Field(edit, "SSPrefab").SetValue(edit, remnants);
        GameObject preview = Prefab("EditPV", "Label", "Mask");
        preview.transform.GetChild(1).gameObject.AddComponent<Image>().sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), Vector2.zero);
        Field(edit, "PV_Prefab").SetValue(edit, preview);
        // The windows' toggle groups.
        foreach (var g in Groups)
            Group(((GameObject)Field(wm, g.Field).GetValue(wm)).GetComponent<MonoBehaviour>(), g.Toggles);
        // The start window's language window, the tables' rows
        // (their toggles and name field tell the table which row is selected; the active row is set at run time).
        Type[] text = { typeof(Text) }, rowToggle = { typeof(Toggle), typeof(ToggleSelectScript) };
        Wire(wm, "StartWindow", "LNG_Window", Field(wm, "LNG_PAD").GetValue(wm));
        GameObject partsRow = Prefab("PartsRow", typeof(PartsRow_Script), ("Turn", rowToggle), ("AP", rowToggle), ("Name", new[] { typeof(InputField), typeof(InputFieldClickScript) }));
        partsRow.GetComponent<RectTransform>().sizeDelta = new Vector2(650, 30);
        PlayerLoop.LeaveEmpty(Wire(wm, "Parts_PAD_LAND", "RowPrefab", partsRow), "ActiveRow");
        PlayerLoop.LeaveEmpty(Wire(wm, "Snips_PAD", "RowPrefab", Prefab("SnipsRow", null, ("_NCellTextS", text), ("_LengthCellTextS", text),
            ("_WidthCellTextS", text), ("_AmountCellTextS", text), ("_OffcutCell", rowToggle))), "ActiveRow");
    }

    // A window script's field given what the window's prefab holds; the script.
    static MonoBehaviour Wire(WindowsManager wm, string window, string field, object value)
    {
        MonoBehaviour script = ((GameObject)Field(wm, window).GetValue(wm)).GetComponent<MonoBehaviour>();
        Field(script, field).SetValue(script, value);
        return script;
    }

    // The toggles of one ToggleGroup under the script's object, given to its fields of their names.
    static void Group(MonoBehaviour script, string toggles)
    {
        ToggleGroup group = Child(script.gameObject, "ToggleGroup", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        foreach (string name in toggles.Split(' '))
        {
            Toggle toggle = Child(group.gameObject, name, typeof(Toggle)).GetComponent<Toggle>();
            toggle.group = group;
            Field(script, name).SetValue(script, toggle);
        }
    }

    // A prefab whose script finds its children by name.
    static GameObject Prefab(string name, params string[] children)
    {
        return Children(PlayerLoop.Prefab(name, typeof(RectTransform)), children);
    }

    // A prefab whose children carry these components; its script's fields of the children's names get them.
    static GameObject Prefab(string name, Type script, params (string Name, Type[] Components)[] children)
    {
        GameObject prefab = PlayerLoop.Prefab(name, typeof(RectTransform));
        if (script != null) prefab.AddComponent(script);
        foreach (var c in children)
        {
            GameObject child = Child(prefab, c.Name, c.Components);
            FieldInfo field = script?.GetField(c.Name);
            if (field != null) field.SetValue(prefab.GetComponent(script), child.GetComponent(field.FieldType));
        }
        return prefab;
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject child = new GameObject(name, components);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    static GameObject Children(GameObject prefab, params string[] children)
    {
        foreach (string child in children)
            new GameObject(child, typeof(RectTransform)).transform.SetParent(prefab.transform, false);
        return prefab;
    }

    static FieldInfo Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
    }
}
