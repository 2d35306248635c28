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
    }

    static void BuildScene()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
        foreach (string name in new[] { "Fon", "LeftMenu", "KeyBoard", "Debug_Window" })
            new GameObject(name, typeof(RectTransform), typeof(Image)).transform.SetParent(canvas.transform, false);
        foreach (string name in new[] { "Vers", "ActiveFileNameText", "StatusString" })
            new GameObject(name, typeof(RectTransform), typeof(Text)).transform.SetParent(canvas.transform, false);
        new GameObject("SC_Lib", typeof(Default_Values));

        GameObject gi = new GameObject("GI", typeof(GlobalParameters), typeof(IOScript), typeof(AutoSaveScript),
            typeof(SpritesLib), typeof(KeyboardScript), typeof(WindowsManager), typeof(StartApp_Script));
        new GameObject("MSF", typeof(MSF)).GetComponent<MSF>().TrialPrefab = PlayerLoop.Prefab("Trial_PAD", typeof(RectTransform), typeof(TestMode_Script));
        WindowsManager wm = gi.GetComponent<WindowsManager>();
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
        editor.AddComponent<EditorSelection>();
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
    }

    // A prefab whose script finds its children by name.
    static GameObject Prefab(string name, params string[] children)
    {
        return Children(PlayerLoop.Prefab(name, typeof(RectTransform)), children);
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

// The layout editor's selection (the part to turn, the two free pieces to merge) is empty in the scene and set at
// run time: on the window's Awake, after the stand-in has wired the editor, it is emptied again.
public class EditorSelection : MonoBehaviour
{
    void Awake()
    {
        EditorWindowScript edit = GetComponent<EditorWindowScript>();
        edit.SelectedPartView = edit.SnipFirstView = edit.SnipSecondView = null;
    }
}
