/*
 * Backs a spreadsheet-import file picker. It keeps serialized references to its labels, buttons,
 * prefabs and sprites, and tracks a sort mode that the name and date headers toggle. It also fills
 * its labels from a language dictionary. Start must run first, because SortClick, Localisation and
 * CancelClick use the components it fetches. SortClick saves each new mode to GlobalParameters and
 * then restyles the headers through SwitchSort. SelectFile copies a picked name into the input
 * field on IF.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

public class XLS_Open_Script : MonoBehaviour
{

    GameObject GI;
    public GameObject IF;
    public GameObject DriveContainer;
    public GameObject FileContainer;

    [SerializeField] private Button GarneNoB;
    [SerializeField] private Button DocsB;
    [SerializeField] private Button DownLB;
    [SerializeField] private Button DeskTopB;

    [SerializeField] private Text PathString;
    [SerializeField] private Text WindowTitle;
    [SerializeField] private Text OKButton;
    [SerializeField] private Text CancelButton;
    [SerializeField] private Text FoldersString;
    [SerializeField] private Text DeskTopString;
    [SerializeField] private Text DocumentsString;
    [SerializeField] private Text DownloadsString;
    [SerializeField] private Text DrivesString;
    [SerializeField] private Text FileExt;
    [SerializeField] private Text XLS_Help;
    [SerializeField] private Text NameText;
    [SerializeField] private Text DateText;

    [SerializeField] private GameObject DrivePrefab;
    [SerializeField] private GameObject FolderPrefab;
    [SerializeField] private GameObject FilePrefab;
    [SerializeField] private GameObject FolderUPPrefab;
    [SerializeField] private GameObject NewFolderPrefab;
    [SerializeField] private GameObject DeleteFilePrefab;
    [SerializeField] private GameObject SelectFIlePrefab;
    //(дата/файл)
    [SerializeField] private GameObject NameButton;
    [SerializeField] private GameObject DateButton;

    [SerializeField] private Image NameArrow;
    [SerializeField] private Image DateArrow;

    // GR WHi UP DW
    [SerializeField] private Sprite GrayRect;
    [SerializeField] private Sprite WhiteRect;
    [SerializeField] private Sprite DownArrow;
    [SerializeField] private Sprite UpArrow;

    string[] dirs;
    string[] drives;
    string activePath;
    string activeFile;
    string activeDrive;
    private string mask = "*.*";

    public int Sorting = 1; // 1 - by date||down ; 2 - by date||up ; 3 - by name||down ; 4 - by name||up;

    private GlobalParameters GP;
    private WindowsManager WM;

    Color Gray = Constants.Gray;
    Color White = Constants.White;

    void Start()
    {
        // GameObject.Find only sees active objects, so if none named "GI" is active this is null
        // and the GetComponent calls below throw.
        GI = GameObject.Find("GI");
        GP = GI.GetComponent<GlobalParameters>();
        WM = GI.GetComponent<WindowsManager>();
    }

    public void DrawWindow(string path)
    {

    }

    


    /// <summary>
    /// The name header (way 1) goes to mode 3 from either date mode, otherwise it flips between 3
    /// and 4. The date header (way 2) goes to mode 1 from either name mode, otherwise it flips
    /// between 1 and 2. For example, from mode 1, SortClick(2) gives 2, calling it again gives 1,
    /// and SortClick(1) then gives 3. Any other value of way leaves Sorting as it is, but it is
    /// still stored and restyled.
    /// </summary>
    public void SortClick(int way)
    { // 1-name, 2-date

        if (way == 1)
        {
            if (Sorting == 2 || Sorting == 1) { Sorting = 3; }
            else if (Sorting == 4) { Sorting = 3; }
            else if (Sorting == 3) { Sorting = 4; }

        }
        else if (way == 2)
        {
            if (Sorting == 4 || Sorting == 3) { Sorting = 1; }
            else if (Sorting == 2) { Sorting = 1; }
            else if (Sorting == 1) { Sorting = 2; }
        }

        // The mode is written to GlobalParameters before restyling, so the stored value and the
        // headers always match.
        GP.FILE_SORTING = Sorting;
        SwitchSort(Sorting);
    }

    /// <summary>
    /// The active column's button is tinted White and shows its arrow, while the other is tinted
    /// Gray and hides its arrow. Modes 1 and 3 use DownArrow and modes 2 and 4 use UpArrow. A value
    /// outside 1–4 matches no case and changes nothing. GetComponentInChildren also checks the
    /// button object itself first.
    /// </summary>
    private void SwitchSort(int Sorting)
    {
        switch (Sorting)
        {
            case 2:
                NameButton.GetComponentInChildren<Image>().color = Gray;
                DateButton.GetComponentInChildren<Image>().color = White;
                NameArrow.enabled = false; DateArrow.enabled = true;
                DateArrow.sprite = UpArrow;
                break;
            case 1:
                NameButton.GetComponentInChildren<Image>().color = Gray;
                DateButton.GetComponentInChildren<Image>().color = White;
                NameArrow.enabled = false; DateArrow.enabled = true;
                DateArrow.sprite = DownArrow;
                break;
            case 4:
                NameButton.GetComponentInChildren<Image>().color = White;
                DateButton.GetComponentInChildren<Image>().color = Gray;
                NameArrow.enabled = true; DateArrow.enabled = false;
                NameArrow.sprite = UpArrow;
                break;
            case 3:
                NameButton.GetComponentInChildren<Image>().color = White;
                DateButton.GetComponentInChildren<Image>().color = Gray;
                NameArrow.enabled = true; DateArrow.enabled = false;
                NameArrow.sprite = DownArrow;
                break;
        }
    }

    public void MyDocumentsClick() 
    {

    }

    public void DownloadsClick()
    {
    }

    public void DeskTopClick()
    {
    }

    public void GarneNoFolderClick()
    {
    }

    /// <summary>
    /// The TryGetValue results are never checked. A missing key leaves value1 null, and that null
    /// is assigned to the label. Only the folders, desktop and drives labels are null-checked;
    /// every other Text field must be assigned or this throws. FileExt gets fixed text rather than
    /// a looked-up string.
    /// </summary>
    private void Localisation()
    {
        Dictionary<string, string> LngDict = GP.Lng_;

        string value1 = "";
        bool r; r = LngDict.TryGetValue("k_cancel", out value1);
        CancelButton.text = value1;
        r = LngDict.TryGetValue("k_folders", out value1);
        if (FoldersString != null) { FoldersString.text = value1; };
        r = LngDict.TryGetValue("k_desktop", out value1);
        if (DeskTopString != null) { DeskTopString.text = value1; };
        r = LngDict.TryGetValue("k_documents", out value1);
        DocumentsString.text =value1;
        r = LngDict.TryGetValue("k_downloads", out value1);
        DownloadsString.text = value1;
        r = LngDict.TryGetValue("k_devices", out value1);
        if (DrivesString != null) { DrivesString.text = value1; };
        FileExt.text = ".xls(.xlsx)";

        r = LngDict.TryGetValue("k_import_xls", out value1);
        WindowTitle.text = value1;
        r = LngDict.TryGetValue("k_select_file_for_import", out value1);
        XLS_Help.text = value1;
        r = LngDict.TryGetValue("k_open", out value1);
        OKButton.text = value1;

        r = LngDict.TryGetValue("k_file", out value1);
        NameText.text = value1;
        r = LngDict.TryGetValue("k_date", out value1);
        DateText.text = value1;
    }

    public void DelButtonClick()
    {


    }

    public void NewFolderClick()
    {
        // The prefab is instantiated with no parent, at its own stored position and rotation.
        Instantiate(NewFolderPrefab);

    }

    public void OpenClick() 
    {
    }

    public void CancelClick()
    {
        // Only WindowsManager is called here, with window index 1; this window is not closed or
        // changed.
        WM.ShowWindow(1);
    }

    /// <summary>
    /// Everything from the last dot onward is cut. For example, "report.v2.xlsx" becomes
    /// "report.v2", a name with no dot is copied whole, and ".data" becomes an empty string. A null
    /// name throws.
    /// </summary>
    public void SelectFile(string name)
    {
        if (name.LastIndexOf(".")!=-1) { IF.GetComponent<InputField>().text = name.Substring(0, name.LastIndexOf(".")); }
        else { IF.GetComponent<InputField>().text = name; }
    }

    void OnDestroy()
    {
        
    }

   


}
