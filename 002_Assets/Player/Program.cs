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
        // What the scene leaves empty: WindowsManager's selection is set at run time.
        WindowsManager wm = GameObject.Find("GI").GetComponent<WindowsManager>();
        wm.SelectedEditText = wm.SelectedInputField = wm.SelectedCheckBox = null;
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
            typeof(SpritesLib), typeof(KeyboardScript), typeof(WindowsManager), typeof(StartApp_Script));
        new GameObject("MSF", typeof(MSF)).GetComponent<MSF>().TrialPrefab = PlayerLoop.Prefab("Trial_PAD", typeof(RectTransform), typeof(TestMode_Script));
        WindowsManager wm = gi.GetComponent<WindowsManager>();
        foreach (var w in Windows) Set(wm, w.Field, PlayerLoop.Prefab(w.Field, typeof(RectTransform), w.Script));
        wm.AutoCutPrefab = PlayerLoop.Prefab("AutoCut", typeof(RectTransform), typeof(AutoCutScript), typeof(CutWindowScript));

        foreach (var g in Groups)
        {
            ToggleGroup group = Child((GameObject)Get(wm, g.Field), "ToggleGroup", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
            foreach (string name in g.Toggles.Split(' '))
            {
                Toggle toggle = Child(group.gameObject, name, typeof(Toggle)).GetComponent<Toggle>();
                toggle.group = group;
                Set(Script(wm, g.Field), name, toggle);
            }
        }
        // Inner prefabs: the start window's language window, the parameters window's stock sheets window, the tables' rows
        // (their toggles and name field tell the table which row is selected; the active row is set at run time).
        Type[] text = { typeof(Text) }, rowToggle = { typeof(Toggle), typeof(ToggleSelectScript) };
        Set(Script(wm, "StartWindow"), "LNG_Window", Get(wm, "LNG_PAD"));
        Set(Script(wm, "Parameters_PAD"), "SelectSheetPrefab", Get(wm, "Sheets_PAD"));
        Set(Script(wm, "Sheets_PAD"), "RowPrefab", Row("SheetRow", typeof(Toggle), ("_SSRLengthText", text), ("_SSRWidthText", text)));
        Set(Script(wm, "Parts_PAD_LAND"), "RowPrefab", Row("PartsRow", typeof(PartsRow_Script),
            ("Turn", rowToggle), ("AP", rowToggle), ("Name", new[] { typeof(InputField), typeof(InputFieldClickScript) })));
        Set(Script(wm, "Snips_PAD"), "RowPrefab", Row("SnipsRow", null, ("_NCellTextS", text), ("_LengthCellTextS", text),
            ("_WidthCellTextS", text), ("_AmountCellTextS", text), ("_OffcutCell", rowToggle)));
        PlayerLoop.LeaveEmpty(Script(wm, "Parts_PAD_LAND"), "ActiveRow");
        PlayerLoop.LeaveEmpty(Script(wm, "Snips_PAD"), "ActiveRow");
    }

    // A row prefab (the tables' 30 high rows) with its named children; its component's fields of those names get them.
    static GameObject Row(string name, Type component, params (string Name, Type[] Components)[] children)
    {
        GameObject row = PlayerLoop.Prefab(name, typeof(RectTransform), typeof(Image));
        if (component != null) row.AddComponent(component);
        row.GetComponent<RectTransform>().sizeDelta = new Vector2(650, 30);
        foreach (var c in children)
        {
            GameObject child = Child(row, c.Name, c.Components);
            FieldInfo field = component?.GetField(c.Name);
            if (field != null) field.SetValue(row.GetComponent(component), child.GetComponent(field.FieldType));
        }
        return row;
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject child = new GameObject(name, components);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    const BindingFlags Fields = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
    static MonoBehaviour Script(WindowsManager wm, string window) { return ((GameObject)Get(wm, window)).GetComponent<MonoBehaviour>(); }
    static object Get(object o, string field) { return o.GetType().GetField(field, Fields).GetValue(o); }
    static void Set(object o, string field, object value) { o.GetType().GetField(field, Fields).SetValue(o, value); }
}
