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
            GameObject window = (GameObject)Get(wm, g.Field);
            ToggleGroup group = Child(window, "ToggleGroup", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
            foreach (string name in g.Toggles.Split(' '))
            {
                Toggle toggle = Child(group.gameObject, name, typeof(Toggle)).GetComponent<Toggle>();
                toggle.group = group;
                Set(window.GetComponent<MonoBehaviour>(), name, toggle);
            }
        }
        // The start window opens the language window.
        Set(((GameObject)Get(wm, "StartWindow")).GetComponent<StartWindowScript>(), "LNG_Window", Get(wm, "LNG_PAD"));
        // The tables: their rows (toggles and name field tell the table which row is selected), the active row set at run time.
        Type[] rowToggle = { typeof(Toggle), typeof(ToggleSelectScript) };
        PartsWindowScript parts = ((GameObject)Get(wm, "Parts_PAD_LAND")).GetComponent<PartsWindowScript>();
        Set(parts, "RowPrefab", Row("PartsRow", typeof(PartsRow_Script), ("Turn", rowToggle), ("AP", rowToggle), ("Name", new[] { typeof(InputField), typeof(InputFieldClickScript) })));
        PlayerLoop.LeaveEmpty(parts, "ActiveRow");
        SnipsWindowScript snips = ((GameObject)Get(wm, "Snips_PAD")).GetComponent<SnipsWindowScript>();
        Set(snips, "RowPrefab", Row("SnipsRow", null, ("_NCellTextS", new[] { typeof(Text) }), ("_LengthCellTextS", new[] { typeof(Text) }),
            ("_WidthCellTextS", new[] { typeof(Text) }), ("_AmountCellTextS", new[] { typeof(Text) }), ("_OffcutCell", rowToggle)));
        PlayerLoop.LeaveEmpty(snips, "ActiveRow");
    }

    // A row prefab (the tables' 30 high rows) with its named children; the script's fields of those names get them.
    static GameObject Row(string name, Type script, params (string Name, Type[] Components)[] children)
    {
        GameObject row = PlayerLoop.Prefab(name, typeof(RectTransform), typeof(Image));
        if (script != null) row.AddComponent(script);
        row.GetComponent<RectTransform>().sizeDelta = new Vector2(650, 30);
        foreach (var c in children)
        {
            GameObject child = Child(row, c.Name, c.Components);
            FieldInfo field = script?.GetField(c.Name);
            if (field != null) field.SetValue(row.GetComponent(script), child.GetComponent(field.FieldType));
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
    static object Get(object o, string field) { return o.GetType().GetField(field, Fields).GetValue(o); }
    static void Set(object o, string field, object value) { o.GetType().GetField(field, Fields).SetValue(o, value); }
}
