/*
 * Runs a file dialog that creates, opens, saves or imports project files and exports Excel and PDF
 * files. Init receives the dialog mode and the file type, fills the type drop-down, localises the
 * labels, sets up the panels through Set_UI and lists the start folder through DrawWindow. Start
 * fills the drive list and the saved quick links. Clicks on folder and file rows come back through
 * callbacks, which update the selection, the summary panel or the folder being listed. The OK and
 * extra-action buttons then branch on mode and file type, using the GlobalParameters,
 * WindowsManager and IOScript components taken from the GI object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GarneNo.Core.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// One instance serves one dialog. _dType is set only in Init, while _fileType also changes when
/// the type drop-down changes. ActivePathText.text holds the folder currently listed, and every
/// create, open, save, delete and import action reads it as the target folder.
/// </summary>
public class NewDialogScript : MonoBehaviour
{

    [Header("Common Elements")]
    [Header("Containers")]
    public GameObject DriveContainer;
    public GameObject FileContainer;
    public GameObject QuickLinksContainer;

    [Header("Left Menu Buttons")]
    public Button GarneNoB;
    public Button DocsB;
    public Button DownLB;
    public Button DeskTopB;

    [Header("FileName IF")]
    public InputField IF;
    [Header("Mask DropDown")]
    public Dropdown FileTypes_DD;

    [Header("Files Table Header")]
    public GameObject NameButton;
    public GameObject DateButton;

    [Header("Arrow Images")]
    public Image NameArrow;
    public Image DateArrow;

    [Header("Common Texts")]
    public Text WindowTitle;
    public Text ActivePathText;
    public Text FileExt;
    public Text NameText;
    public Text DateText;
    public Text DeskTopString;
    public Text DocumentsString;
    public Text DownloadsString;

    [Header("Action Buttons Texts")]
    public Text ExtraAction_Text;
    public Text OK_Text;
    public Text Cancel_Text;

    [Header("Action Buttons")]
    public Button ExtraAction_Button;
    public Button OK_Button;
    public Button Cancel_Button;

    [Header("========== Panels ==========")]
    [Header("----- SCT Panel -----")]
    public GameObject SCT_Panel;

    [Header("Texts")]
    public Text OrderTitle;
    public Text OrderValue;
    public Text DateTitle;
    public Text DateValue;
    public Text MatTitle;
    public Text MatValue;
    public Text ThickTitle;
    public Text ThickValue;
    public Text SheetSizeTitle;
    public Text SheetSizeValue;
    public Text SheetsCountTitle;
    public Text SheetsCountValue;
    public Text PartsCountTitle;
    public Text PartsCountValue;
    public Text PartsSqTitle;
    public Text PartsSqValue;
    public Text InfoTitle;
    public Text InfoValue;

    [Header("----- PDF Panel -----")]
    public GameObject PDF_Panel;
    public GameObject PDF_Preview_Window;

    [Header("----- XLS Open Panel -----")]
    public GameObject XLS_Open_Panel;

    [Header("Texts")]
    public Text XLS__Help_Text;

    [Header("----- XLS Save Panel -----")]
    public GameObject XLS_Save_Panel;

    [Header("XLS CheckBoxes")]
    public Toggle XLS_Parts_Toggle;
    public Toggle XLS_Rests_Toggle;
    public Toggle XLS_OrderInfo_Toggle;
    public Toggle XLS_Edging_Toggle;
    public Toggle XLS_Grooves_Toggle;

    [Header("PDF CheckBoxes Texts")]
    public Text XLS_Parts_Text;
    public Text XLS_Rests_Text;
    public Text XLS_OrderInfo_Text;
    public Text XLS_Edging_Text;
    public Text XLS_Grooves_Text;

    [Header("----- CSV Panel -----")]
    public GameObject CSV_Panel;
    [Header("Texts")]
    public Text CSV_Help_Text;
    public Text CSV_Delimiter_Text;
    [Header("DropDown")]
    public Dropdown CSV_Delimiter_DD;

    [Header("----- TXT Panel -----")]
    public GameObject TXT_Panel;
    [Header("Texts")]
    public Text TXT_Help_Text;

    [Header("========== Prefabs ==========")]
    [Header("Prefabs Folders&Files")]
    public GameObject DrivePrefab;
    public GameObject QLPrefab;
    public GameObject FolderUPPrefab;
    public GameObject FolderPrefab;
    public GameObject FilePrefab;


    [Header("Prefabs Dialogs")]
    public GameObject NewFolderPrefab;
    public GameObject DeleteFilePrefab;
    /// <summary>
    /// Confirmation window shown when the typed name already exists. It receives the file name and
    /// the callback to run on confirmation.
    /// </summary>
    public GameObject SelectFIlePrefab;

    public GameObject XLS_Saver_Prefab;

    [Header("Prefabs UPLOAD Dialogs")]
    public GameObject SCT_TXT_Upload;
    public GameObject XLS_Upload;

    [Header("Sprites")]
    [SerializeField]
    public Sprite GrayRect;
    public Sprite WhiteRect;
    public Sprite GradientRect;
    public Sprite DownArrow;
    public Sprite UpArrow;
    [Header("Files Sprites")]
    public Sprite SCT_Icon;
    public Sprite XLS_Icon;
    public Sprite PDF_Icon;
    public Sprite CSV_Icon;
    public Sprite TXT_Icon;
    public Sprite DXF_Icon;
    public Sprite XML_Icon;

    private const string PDF_ext = ".pdf";
    private const string XLS_ext = ".xls"; // в древнем(мать его) формате
    private const string XLSX_ext = ".xlsx";
    private const string CSV_ext = ".csv";
    private const string TXT_ext = ".txt";
    private const string DXF_ext = ".dxf";
    private const string XML_ext = ".xml";
    private string SCT_ext = ".sct";

    /// <summary>
    /// Masks that DrawWindow lists, each forming its own group of rows. Init and Set_UI both assign
    /// it, and Set_UI's value stands because Set_UI runs after Init's switch.
    /// </summary>
    private string[] Masks = { "*.*" };
    /// <summary>
    /// Result of the last IO.GetFiles call, overwritten for each mask in turn.
    /// </summary>
    private FileInfo[] filesI;
    private string[] dirs;
    private string[] drives;
    /// <summary>
    /// Loaded from GP.FILE_SORTING by Set_UI and written back by SortClick, so the choice carries
    /// over to the next dialog.
    /// </summary>
    private int Sorting = 1;       //  1 - by update DATE, 2 - by update nate REVERSE, 3 - by name, 4 - by name REVERSE
    /// <summary>
    /// Links currently shown; DrawQuickLinks rebuilds this list from PlayerPrefs each time it runs.
    /// </summary>
    private List<QuickLinkOptions> QuickLinks = new List<QuickLinkOptions>();
    private List<Dropdown.OptionData> FileTypes_DD_options = new List<Dropdown.OptionData>();
    private string[] SCT_Masks = { "*.sct" };
    private string[] PDF_Masks = { "*.pdf" };
    private string[] XLSX_XLS_Masks = { "*.xlsx", "*.xls" };
    private string[] XLSX_Masks = { "*.xlsx" };
    private string[] CSV_Masks = { "*.csv" };
    private string[] TXT_Masks = { "*.txt" };
    //******************TRANSLATE***********************
    private string create = "Create";
    private string save = "Save";
    private string open = "Open";
    private string add_to_project = "Add to the Project";
    private string cancel = "Close";

    private string new_SCT = "Create a new GarneNo Project";
    private string open_SCT = "Open a GarneNo Project";
    private string open_XLS = "Upload data from an Excel file";
    private string open_CSV = "Upload data from a CSV file";
    private string open_TXT = "Upload data from a TXT file";

    private string save_SCT = "Saving the Project";
    private string save_XLS = "Saving to an Excel file";
    private string save_PDF = "Saving to a PDF file";

    private string select_file = "Select file";

    private string open_PDF_file = "Open PDF file";
    //**************************************************

    private GameObject GI;
    private GlobalParameters GP;
    private WindowsManager WM;
    private IOScript IO;

    private Text _statusString;
    private Text StatusString
    {
        get
        {
            // Looked up by object name on first use and cached for later calls.
            if (_statusString == null)
            {
                _statusString = GameObject.Find("StatusString").GetComponent<Text>();
            }
            return _statusString;
        }
    }

    /// <summary>
    /// Dialog mode, assigned only in Init; _dialogType is a read-only view of it.
    /// </summary>
    private FileDialogType _dType;
    private FileDialogType _dialogType { get { return _dType; } }

    /// <summary>
    /// File type currently handled. Init sets it and ChangeDropDownValue changes it. Set_UI,
    /// ClearRightPanel, File_One_Click and the button handlers all branch on it.
    /// </summary>
    private FileType _fileType;

    private FileClickScript _selectedfile;
    private FileClickScript selectedFile
    {
        get
        {
            return _selectedfile;
        }
        set
        {
            // Clears the highlight flag on the previous row first, so that only one row stays
            // marked.
            if (_selectedfile != null) { _selectedfile.Selected = false; }
            if (value == null)
            {
                IF.text = "";
                _selectedfile = null;
                return;
            }
            // Puts the name without its last extension into the input box, e.g. 'kitchen.v2.sct'
            // gives 'kitchen.v2'. OK_Click adds FileExt.text back later.
            IF.text = value.FileNameText.text.Substring(0, value.FileNameText.text.LastIndexOf('.'));
            _selectedfile = value;
        }
    }
    /// <summary>
    /// Full path of the clicked folder row, or null. A file click sets this to null and a folder
    /// click sets selectedFile to null, so at most one of the two selections is set.
    /// </summary>
    private string selectedFolder;

    #region DropDown options
    private Dropdown.OptionData SCT_DD;
    private Dropdown.OptionData PDF_DD;
    private Dropdown.OptionData XLS_DD;
    private Dropdown.OptionData XLS_X_DD;
    private Dropdown.OptionData XLSX_XLS_DD;
    private Dropdown.OptionData CSV_DD;
    private Dropdown.OptionData TXT_DD;


    /// <summary>
    /// These labels are also the values ChangeDropDownValue compares against, so editing one text
    /// changes both the shown label and the type mapping.
    /// </summary>
    private const string SCT_Files = "GarneNo (*.sct)";
    private const string PDF_Files = "PDF (Portable Document Format) (*.pdf)";
    private const string XLS_Files = "Excel 97 (*.xls)";
    private const string XLS_X_Files = "Excel (*.xlsx)";
    private const string XLSX_XLS_Files = "Excel (*.xlsx / *.xls)";

    private const string CSV_Files = "CSV (*.csv)";
    private const string TXT_Files = "TXT (PRO100) (*.txt)";
    #endregion
    //*************************************
    public void Init(FileDialogType dialogType, FileType fileType)
    {
        // Must be called once after the dialog is instantiated. It stores the mode and type,
        // builds the drop-down, finds GI, picks the start folder and masks, then localises, runs
        // Set_UI and draws the folder.
        _dType = dialogType;

        _fileType = fileType;
        //DropDown default values
        #region DropDown Init
        SCT_DD = new Dropdown.OptionData(SCT_Files, SCT_Icon);
        PDF_DD = new Dropdown.OptionData(PDF_Files, PDF_Icon);
        XLS_DD = new Dropdown.OptionData(XLS_Files, XLS_Icon);
        XLS_X_DD = new Dropdown.OptionData(XLS_X_Files, XLS_Icon);
        XLSX_XLS_DD = new Dropdown.OptionData(XLSX_XLS_Files, XLS_Icon);
        CSV_DD = new Dropdown.OptionData(CSV_Files, CSV_Icon);
        TXT_DD = new Dropdown.OptionData(TXT_Files, TXT_Icon);

        var OPEN_export = new List<Dropdown.OptionData>();
        OPEN_export.Add(SCT_DD);
        OPEN_export.Add(XLSX_XLS_DD);
        OPEN_export.Add(CSV_DD);
        OPEN_export.Add(TXT_DD);

        var SAVE_export = new List<Dropdown.OptionData>();
        SAVE_export.Add(SCT_DD);
        SAVE_export.Add(XLS_X_DD);
        #endregion
        //************************
        if (GI == null)
        {
            GI = GameObject.Find("GI");
        }
        GP = GI.GetComponent<GlobalParameters>();
        WM = GI.GetComponent<WindowsManager>();
        IO = GI.GetComponent<IOScript>();

        // Index into the chosen option list. With the Open list, 0 is .sct, 1 Excel, 2 CSV and 3
        // TXT; with the Save list, 0 is .sct and 1 .xlsx.
        int DropDownValue = 0;
        switch (_dialogType)
        {
            case FileDialogType.New:
                ActivePathText.text = GP.PATHES.Progects;
                // Adds to the field list, which starts empty, so the drop-down shows only the .sct
                // entry and is locked.
                FileTypes_DD_options.Add(SCT_DD);
                FileTypes_DD.interactable = false;
                Masks = SCT_Masks;
                break;
            case FileDialogType.Open:
                FileTypes_DD_options = OPEN_export;
                FileTypes_DD.interactable = true;
                // Open works on the clicked row rather than a typed name, so the name box is
                // read-only.
                IF.interactable = false;
                switch (_fileType)
                {
                    case FileType.SCT:
                        ActivePathText.text = GP.PATHES.Progects;
                        Masks = SCT_Masks;
                        FileExt.text = SCT_ext;
                        DropDownValue = 0;
                        break;
                    case FileType.XLS:
                        ActivePathText.text = GP.PATHES.XLSs;
                        Masks = XLSX_XLS_Masks;
                        FileExt.text = XLSX_ext;
                        DropDownValue = 1;
                        break;
                    case FileType.CSV:
                        ActivePathText.text = GP.PATHES.CSVs;
                        Masks = CSV_Masks;
                        FileExt.text = CSV_ext;
                        DropDownValue = 2;
                        break;
                    case FileType.TXT:
                        ActivePathText.text = GP.PATHES.TXTs;
                        Masks = TXT_Masks;
                        FileExt.text = TXT_ext;
                        DropDownValue = 3;
                        break;
                }
                break;
            // PDF saving keeps the field list and adds only the PDF option, so the type cannot be
            // switched. Every other save type gets the two-entry Save list.
            case FileDialogType.Save:
                if (_fileType != FileType.PDF)
                {
                    FileTypes_DD_options = SAVE_export;
                    FileTypes_DD.interactable = true;
                }
                IF.interactable = true;
                IF.Select();
                switch (_fileType)
                {
                    case FileType.SCT:
                        // Saving a project prefers the folder it was last saved to, falls back to
                        // the projects folder, and pre-fills the current project name.
                        if (String.IsNullOrEmpty(GP.PATHES.Active_Project_Path))
                        {
                            ActivePathText.text = GP.PATHES.Progects;
                        }
                        else
                        {
                            ActivePathText.text = GP.PATHES.Active_Project_Path;
                        }
                        if (!String.IsNullOrEmpty(GP.Project_Name))
                        {
                            IF.text = GP.Project_Name;
                        }
                        Masks = SCT_Masks;
                        FileExt.text = SCT_ext;
                        DropDownValue = 0;
                        break;
                    case FileType.XLS:
                        ActivePathText.text = GP.PATHES.XLSs;
                        Masks = XLSX_Masks;
                        FileExt.text = XLSX_ext;
                        DropDownValue = 1;
                        break;
                    case FileType.PDF:
                        ActivePathText.text = GP.PATHES.PDFs;
                        Masks = PDF_Masks;
                        FileExt.text = PDF_ext;
                        FileTypes_DD_options.Add(PDF_DD);
                        FileTypes_DD.interactable = false;
                        break;
                }
                break;
        }

        // Options are assigned before value because the drop-down clamps value to the range of its
        // current options.
        FileTypes_DD.options = FileTypes_DD_options;
        FileTypes_DD.value = DropDownValue;

        // Order matters here. Localisation fills the strings that Set_UI writes, and Set_UI sets
        // Masks and Sorting before DrawWindow lists the files.
        Localisation();
        Set_UI();
        DrawWindow(ActivePathText.text);
    }

    // Use this for initialization
    void Start()
    {
        // Repeats the GI lookup, then sets up the parts that do not depend on the mode: the
        // left-hand folder buttons, the drive rows and the quick links.
        if (GI == null)
        {
            GI = GameObject.Find("GI");
        }
        GP = GI.GetComponent<GlobalParameters>();
        WM = GI.GetComponent<WindowsManager>();
        IO = GI.GetComponent<IOScript>();

        // Every instance takes this same object name.
        gameObject.name = "NewFileDialog";




        // A quick-folder button is disabled when its path is null or empty, since clicking it
        // would pass that path straight to DrawWindow.
        if (String.IsNullOrEmpty(GP.PATHES.Progects)) { GarneNoB.interactable = false; }
        if (String.IsNullOrEmpty(GP.PATHES.DocumentsFolder)) { DocsB.interactable = false; }
        if (String.IsNullOrEmpty(GP.PATHES.DownloadsFolder)) { DownLB.interactable = false; }
        if (String.IsNullOrEmpty(GP.PATHES.DeskTopFolder)) { DeskTopB.interactable = false; }

        drives = IO.Get_Drives();

        // Removes dc − 5 children, each time at index 4; DestroyImmediate shifts the later
        // children down at once. With 7 children, original indices 4 and 5 go, leaving 0–3 and the
        // last one before the drive rows are appended.
        int dc = DriveContainer.transform.childCount;
        for (int i = 5; i < dc; i++)
        {
            DestroyImmediate(DriveContainer.transform.GetChild(4).gameObject);
        }

        // Get_Drives may return null, in which case no drive rows are added. Each row gets
        // Folder_Double_Click, so clicking a drive lists its root.
        if (drives != null)
        {
            for (int i = 0; i < drives.Length; i++)
            {
                Instantiate(DrivePrefab, DriveContainer.transform).GetComponent<DrivePrefabScript>().Init(drives[i], Folder_Double_Click);
            }
        }

        DrawQuickLinks();
    }
    #region ================= DRAW TABLE LOGIC ==================

    //************************ QUICK LINKS ************************
    private void DrawQuickLinks()
    {
        // DestroyImmediate removes the child at once, so index 0 always points at the next
        // remaining child. The count is read before the loop so it runs once per original child.
        int qlc = QuickLinksContainer.transform.childCount;
        for (int i = 0; i < qlc; i++)
        {
            DestroyImmediate(QuickLinksContainer.transform.GetChild(0).gameObject);
        }

        QuickLinks = GetQuickLinks();

        for (int i = 0; i < QuickLinks.Count; i++)
        {
            // Each row gets Folder_Double_Click to list its folder and QL_Remove to delete the
            // link.
            Instantiate(QLPrefab, QuickLinksContainer.transform).GetComponent<QLScript>().Init(QuickLinks[i], Folder_Double_Click, QL_Remove);
        }
        // Container height equals prefab row height × link count, e.g. 3 links of 30 units give
        // 90, so the container fits exactly the rows drawn.
        QuickLinksContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(QuickLinksContainer.GetComponent<RectTransform>().sizeDelta.x, QLPrefab.GetComponent<RectTransform>().sizeDelta.y * QuickLinks.Count);
    }
    /// <summary>
    /// Bookmarks the folder currently listed, named after its last path part, e.g.
    /// 'D:\Jobs\Kitchen' becomes 'Kitchen'. Nothing happens if that folder does not exist. The same
    /// folder can be added more than once.
    /// </summary>
    public void QL_Add()
    {
        string NPath = ActivePathText.text;
        DirectoryInfo DI = new DirectoryInfo(NPath);
        if (DI.Exists)
        {
            QuickLinkOptions QL_Option = new QuickLinkOptions(DI.Name, NPath);
            QuickLinks.Add(QL_Option);
            // Saves before redrawing because DrawQuickLinks reloads the list from PlayerPrefs
            // rather than using the in-memory list.
            SetQuickLinks(QuickLinks);
            DrawQuickLinks();
        }
    }
    /// <summary>
    /// data is the full path of the clicked link. Only the first entry with exactly that path is
    /// removed, then the list is saved and redrawn.
    /// </summary>
    private void QL_Remove(object sender, object data)
    {
        string NPath = (string)data;
        for (int i = 0; i < QuickLinks.Count; i++)
        {
            if (NPath.Equals(QuickLinks[i].FullPath))
            {
                QuickLinks.RemoveAt(i);
                i = QuickLinks.Count;//выходим из цикла
            }
        }
        SetQuickLinks(QuickLinks);
        DrawQuickLinks();
    }
    /// <summary>
    /// Links are stored under QLCount and the 1-based keys QLName1/QLPath1, QLName2/QLPath2 and so
    /// on. Entries with an empty name or path, or whose folder is gone, are skipped, so the result
    /// can be shorter than QLCount.
    /// </summary>
    private List<QuickLinkOptions> GetQuickLinks()
    {
        int QL_Count = PlayerPrefs.GetInt("QLCount", 0);
        List<QuickLinkOptions> _QL = new List<QuickLinkOptions>();
        for (int i = 1; i <= QL_Count; i++)
        {
            string name = PlayerPrefs.GetString("QLName" + i.ToString(), String.Empty);
            string path = PlayerPrefs.GetString("QLPath" + i.ToString(), String.Empty);
            if (!String.IsNullOrEmpty(name) && !String.IsNullOrEmpty(path))
            {
                DirectoryInfo DI = new DirectoryInfo(path);
                if (DI.Exists)
                {
                    _QL.Add(new QuickLinkOptions(name, path));
                }
            }
        }
        return _QL;
    }
    /// <summary>
    /// Rewrites the keys compactly from 1, skipping missing folders. For example, links A, B
    /// (missing) and C are stored as 1=A and 2=C with QLCount 2. Keys past the new count remain in
    /// PlayerPrefs, but GetQuickLinks never reads beyond QLCount.
    /// </summary>
    private void SetQuickLinks(List<QuickLinkOptions> QL)
    {
        int Q = 0;
        for (int i = 0; i < QL.Count; i++)
        {
            DirectoryInfo DI = new DirectoryInfo(QL[i].FullPath);
            if (DI.Exists)
            {
                Q++;
                PlayerPrefs.SetString("QLName" + Q.ToString(), QL[i].Name);
                PlayerPrefs.SetString("QLPath" + Q.ToString(), QL[i].FullPath);
            }
        }
        PlayerPrefs.SetInt("QLCount", Q);
    }
    //*************************************************************

    //************************ MAIN WINDOW ************************
    private void DrawWindow(string path)
    {
        // Rebuilds the file table for path. It resets both selections, destroys the old rows and
        // writes path into ActivePathText. It then adds an up row, one row per subfolder and one
        // row per file for each mask.
        ClearStatusString();
        //====== set default selection ======
        selectedFile = null;
        selectedFolder = null;
        //===================================
        //====== CLEAR PREVIOUS ======
        int fc = FileContainer.transform.childCount;
        // Same immediate-destroy pattern as the quick links: index 0 each time, with the count
        // read first.
        for (int i = 0; i < fc; i++)
        {
            DestroyImmediate(FileContainer.transform.GetChild(0).gameObject);
        }
        //============================
        ActivePathText.text = path;  //Set up current texts

        // GetFolders may return null; then only the up row and the files are listed.
        dirs = IO.GetFolders(path);


        // Paths of three characters or fewer, such as a drive root like 'C:\', get no up row.
        if (path.Length > 3)
        {
            GameObject FolderUP = Instantiate(FolderUPPrefab, FileContainer.transform);
            FolderUP.GetComponent<FolderUpClickScript>().Init(path, Folder_One_Click, Folder_Double_Click);
            FolderUP.name = "FolderUp";
        }
        if (dirs != null)
        {
            for (int i = 0; i < dirs.Length; i++)
            {
                GameObject F = Instantiate(FolderPrefab, FileContainer.transform);
                F.GetComponent<FolderClickScript>().Init(path, dirs[i], Folder_One_Click, Folder_Double_Click);
                F.name = "Folder" + i.ToString();
            }
        }

        // Files are grouped by mask in Masks order, and each group is sorted on its own. For
        // example, the Excel masks list every .xlsx file before any .xls file.
        for (int j = 0; j < Masks.Length; j++)
        {
            filesI = IO.GetFiles(path, "*" + Masks[j], Sorting);
            // The icon follows the mask. Any mask not matched below, such as *.sct, keeps the
            // project icon.
            Sprite TypeIcon = this.SCT_Icon;
            if (Masks[j].Equals("*.pdf")) {TypeIcon = PDF_Icon;}
            else if (Masks[j].Equals("*.xls")) {TypeIcon = XLS_Icon;}
            else if (Masks[j].Equals("*.xlsx")) { TypeIcon = XLS_Icon; }
            else if (Masks[j].Equals("*.csv")) { TypeIcon = CSV_Icon; }
            else if (Masks[j].Equals("*.txt")) { TypeIcon = TXT_Icon; }
            else if (Masks[j].Equals("*.xml")) { TypeIcon = XML_Icon; }
            else if (Masks[j].Equals("*.dxf")) { TypeIcon = DXF_Icon; }


            int t = 0;
            if (filesI != null)
            {
                for (int i = 0; i < filesI.Length; i++)
                {
                    // Sorting 2 and 4 walk the returned array from the end: with 3 files, i = 0,
                    // 1, 2 reads t = 2, 1, 0. Row names still use i, so 'File0' is always the
                    // first row shown within each mask group.
                    if (Sorting == 2 || Sorting == 4)
                    {
                        t = filesI.Length - 1 - i;
                    }
                    else
                    {
                        t = i;
                    }

                    GameObject F = Instantiate(FilePrefab, FileContainer.transform);
                    // The date column shows the last write time as short date and short time in
                    // the current culture, separated by two spaces.
                    F.GetComponent<FileClickScript>().Init(path, filesI[t].Name, filesI[t].LastWriteTime.ToShortDateString()
                        + "  " + filesI[t].LastWriteTime.ToShortTimeString(), TypeIcon, File_One_Click, File_Double_Click);
                    F.name = "File" + i.ToString();
                }
            }
        }
        // Clears the summary panel, since the new listing has no file selected.
        ClearRightPanel();
    }
    #endregion
    private void Folder_One_Click(object sender, object data)
    {
        // data is the folder's full path from the row. Selecting a folder deselects any file and
        // empties the summary panel.
        ClearRightPanel();
        ClearStatusString();
        selectedFolder = (string)data;
        selectedFile = null;
    }
    private void Folder_Double_Click(object sender, object data)
    {
        // Lists the folder. This one handler serves folder rows, the up row, drive rows and quick
        // links alike.
        Debug.Log("Folder_Double_Click");
        DrawWindow((string)data);
    }
    private void File_One_Click(object sender, object data)
    {
        // Selects the row and clears any folder selection. For .sct files it reads the project at
        // once to show its summary; other file types get no preview. A read failure is only logged
        // and leaves the panel as it was.
        ClearStatusString();
        selectedFile = (FileClickScript)sender;
        selectedFolder = null;
        string fileName = (string)data;

        switch (_fileType)
        {
            case FileType.SCT:
                bool r;
                string m;
                Order _order = IO.readFile(Path.Combine(ActivePathText.text, fileName), out r, out m);
                if (r && _order != null)
                {
                    UpdateRightPanel(_order);
                    break;
                }
                Debug.Log("Error on reading file " + Path.Combine(ActivePathText.text, fileName) + "\n error: " + m);
                break;
        }
    }
    private void File_Double_Click(object sender, object data)
    {
        selectedFile = (FileClickScript)sender;
        selectedFolder = null;
        string fileName = (string)data;
    }
    //*************************************************************

    #region =================== MAIN BUTTONS ====================
    public void ExtraAction_Click()
    {
        // In Open mode the extra button adds the selected file's contents to the project, with one
        // branch per file type. In Save mode with PDF it opens the selected file. It does nothing
        // without a selected row and uses that row, not the typed name.
        ClearStatusString();
        if (selectedFile == null) { return; }
        string _folder = ActivePathText.text;
        string _file = selectedFile.FileNameText.text;
        string _path = Path.Combine(_folder, _file);
        switch (_dialogType)
        {
            case FileDialogType.Open: // Extra action = Add to the Project
                switch (_fileType)
                {
                    case FileType.SCT: // Add to the project //
                        bool right;
                        string message;
                        // Parts from another .sct file go to Add_To_Project_Script, which reports
                        // the added count back through Uploaded_CallBack.
                        Order _order = GI.GetComponent<IOScript>().readFile(_path, out right, out message);
                        if (right && _order != null)
                        {
                            Instantiate(SCT_TXT_Upload, gameObject.transform).GetComponent<Add_To_Project_Script>().Init(_order, Uploaded_CallBack, null);
                        }
                        else { Show_Error(message); }
                        break;
                    case FileType.XLS: // Add to the project //
                        bool success;
                        string errotString;
                        // The loaded workbook is stored in GP.Xls_Book before the window manager
                        // switches to window 27.
                        XLS_Book _Book = new XLSLoader().Get_XLS(_path, out success, out errotString);
                        if (success && _Book != null)
                        {
                            GP.Xls_Book = _Book;
                            WM.ChangeWindow(27);
                        }
                        else { Show_Error(errotString); }
                        break;
                    case FileType.CSV:
                        CSV_Utils CSV_Utils = new CSV_Utils();
                        // The CSV result uses the same XLS_Book type, the same GP.Xls_Book slot
                        // and the same window 27 as the Excel import.
                        CSV_Delimiter delimiter = CSV_Delimiter.Semicolon;
                        if (CSV_Delimiter_DD.value == 1)
                        {
                            delimiter = CSV_Delimiter.Comma;
                        }
                        XLS_Book _CSV_Book = CSV_Utils.Read_CSV(_folder, _file, delimiter, out success, out errotString);
                        if (success && _CSV_Book != null)
                        {
                            GP.Xls_Book = _CSV_Book;
                            WM.ChangeWindow(27);
                        }
                        else
                        {
                            Show_Error(errotString);
                        }
                        break;
                    case FileType.TXT:
                        // Each line is split on tab characters by hand. The text before the nth
                        // tab goes to field n (0 name, 1 spec, 2 size, 3 cut width, 4 material, 5
                        // can-turn, 6 count), and the text after the seventh tab is the comment.
                        StreamReader TXT_Reader = new StreamReader(_path);
                        List<P100_Data> Boards = new List<P100_Data>();
                        while (TXT_Reader.Peek() >= 0)
                        {
                            string line = TXT_Reader.ReadLine();
                            int step = 0;
                            string full_line = "";
                            string reading = "";
                            string part_Name = "";
                            string spec = "";
                            string cut_width = "";
                            string _Size = "";
                            string mat_name = "";
                            string can_turn = "";
                            // count stays 0 when field 6 is not an integer, since TryParse writes
                            // 0 on failure.
                            int count = 0;
                            string comment = "";
                            for (int i = 0; i < line.Length; i++)
                            {
                                if (line[i].Equals('\t'))
                                {
                                    full_line += "<TAB>";
                                    switch (step)
                                    {
                                        case 0:
                                            part_Name = reading;
                                            break;
                                        case 1:
                                            spec = reading;
                                            break;
                                        case 2:
                                            _Size = reading;
                                            break;
                                        case 3:
                                            cut_width = reading;
                                            break;
                                        case 4:
                                            mat_name = reading;
                                            break;
                                        case 5:
                                            can_turn = reading;
                                            break;
                                        case 6:
                                            Int32.TryParse(reading, out count);
                                            break;
                                        case 7:
                                            comment = reading;
                                            break;
                                    }
                                    reading = "";
                                    step++;
                                }
                                else
                                {
                                    full_line += line[i].ToString();
                                    reading += line[i].ToString();
                                }
                            }
                            // Only lines with exactly seven tabs become parts. For example,
                            // 'Door\tA\t600x400\t4\tOak\t1\t2\tleft' gives name Door, size
                            // 600x400, count 2 and comment left. Lines with fewer tabs, or with
                            // eight or more, are dropped without notice.
                            if (step == 7)
                            {
                                comment = reading;
                                Boards.Add(new P100_Data(part_Name, spec, _Size, cut_width, mat_name, can_turn, count, comment));
                            }
                        }
                        TXT_Reader.Close();

                        // An empty result, whether from an empty file or from no line having the
                        // right shape, is reported as a format error.
                        if (Boards.Count > 0)
                        {
                            Instantiate(SCT_TXT_Upload, gameObject.transform).GetComponent<Add_To_Project_Script>().Init(Boards, Uploaded_CallBack, null);
                        }
                        else
                        {
                            Show_Error("Ошибка формата");
                        }

                        break;
                }
                break;
            case FileDialogType.Save: // Extra action = Open PDF
                // Hands the path to the operating system, which opens it with the program
                // registered for that extension.
                if (_fileType == FileType.PDF)
                {
                    System.Diagnostics.Process.Start(_path);
                }
                break;
        }
    }
    public void OK_Click()
    {
        // Creates, opens or saves depending on the mode. New and Save form the file name from the
        // typed name plus FileExt.text; Open uses the selected row.
        ClearStatusString();
        switch (_dialogType)
        {
            case FileDialogType.New:
                // With an empty name, a new project is started with an empty file name. Otherwise,
                // an existing file of that name must be confirmed first.
                if (IF.GetComponent<InputField>().text.Equals(""))
                {
                    Create_SCT_File(null, "");
                }
                else
                {
                    string NewFileName = IF.GetComponent<InputField>().text + FileExt.text;
                    if (IO.Check_is_File_Existed(ActivePathText.text, NewFileName))
                    {
                        GameObject selectWindowScript = Instantiate(SelectFIlePrefab);
                        string warn = LNG.GetPhrase("k_warning", GP.LNG);
                        string warn2 = LNG.GetPhrase("k_file_exist_overwrite", GP.LNG);
                        // The confirm window gets NewFileName as data and Create_SCT_File as its
                        // callback, so creation runs only after confirmation. The break skips the
                        // direct call below.
                        selectWindowScript.GetComponent<SelectWindowScript>().Init(warn, NewFileName + "\n" + warn2, NewFileName, Create_SCT_File, null);
                        break;
                    }
                    Create_SCT_File(null, NewFileName);
                }
                break;
            case FileDialogType.Open:
                // OK in Open mode loads projects only. Open_SCT_File ignores other types, which
                // are imported through the extra button.
                if (selectedFile != null) { Open_SCT_File(ActivePathText.text, selectedFile.FileNameText.text); }
                break;
            case FileDialogType.Save:
                // Save with an empty name does nothing. An existing file needs confirmation before
                // SaveFile overwrites it.
                if (!IF.GetComponent<InputField>().text.Equals(""))
                {
                    string NewFileName = IF.GetComponent<InputField>().text + FileExt.text;
                    if (IO.Check_is_File_Existed(ActivePathText.text, NewFileName))
                    {
                        GameObject selectWindowScript = Instantiate(SelectFIlePrefab);
                        string warn = LNG.GetPhrase("k_warning", GP.LNG);
                        string warn2 = LNG.GetPhrase("k_file_exist_overwrite", GP.LNG);
                        selectWindowScript.GetComponent<SelectWindowScript>().Init(warn, NewFileName + "\n" + warn2, NewFileName, SaveFile, null);
                    }
                    else
                    {
                        SaveFile(null, NewFileName);
                    }
                }
                break;
        }
    }
    public void Cancel_Click()
    {
        // Returns to the previously active window without saving anything.
        WM.ChangeWindow(WM.LastWindow);
    }

    private void Create_SCT_File(object data1, object data2)
    {
        // Callback for OK and for the overwrite confirmation. data2 is the file name, possibly
        // empty. Only the .sct type starts a new order in the listed folder and shows window 2.
        switch (_fileType)
        {
            case FileType.SCT:
                string F_path = ActivePathText.text;
                string F_name = (string)data2;
                GP.StartNewOrder(F_path, F_name);
                WM.ShowWindow(2);
                break;
        }
    }
    private void Open_SCT_File(string folder, string filename)
    {
        // Reads the project. On success it is converted to the current order's units when they
        // differ, made the active order, and window 2 is shown; on failure the read error is
        // shown.
        switch (_fileType)
        {
            case FileType.SCT:
                bool right;
                string message;
                Order _order = GI.GetComponent<IOScript>().readFile(Path.Combine(folder, filename), out right, out message);

                if (right && _order != null)
                {
                    if (_order.parameters.Units != GP.order.parameters.Units)
                    {
                        // Converts from the loaded order's units to the current order's units and
                        // writes the converted sheet list back into GP.Sheets.
                        Sk_Utils.ChangeUnits(_order, GP.Sheets, _order.parameters.Units, out GP.Sheets, GP.order.parameters.Units);
                    }


                    // Uses the selected row's file name rather than the filename argument;
                    // OK_Click passes that same text, so the two agree.
                    GP.Set_Order(_order, ActivePathText.text, selectedFile.FileNameText.text);
                    WM.ShowWindow(2);
                }
                else { Show_Error(message); }
                break;
        }
    }
    private void SaveFile(object data1, object data2)
    {
        // Callback for OK and for the overwrite confirmation. data2 is the full file name with
        // extension, and it is saved into the folder currently listed.
        bool r = false;
        string folder = ActivePathText.text;
        string file = (string)data2;
        switch (_fileType)
        {
            case FileType.SCT:
                // The file name and folder are set on the order and the paths before saving, so
                // both the autosave and IOScript.SaveFile use the new location.
                GP.order.FileName = file;
                GP.PATHES.Active_Project_Path = folder;
                GI.GetComponent<AutoSaveScript>().Save(false);
                r = GI.GetComponent<IOScript>().SaveFile(folder, file);
                // On failure the dialog stays open and shows the error. On success it records the
                // project name and returns to the previous window.
                if (!r) { Show_Error("SCT Save Error"); break; }
                GP.SetProjectName(file);
                WM.ShowWindow(WM.LastWindow);
                break;
            case FileType.PDF:
                // This local IO shadows the IOScript field within this case.
                PDF_Writer IO = new PDF_Writer();

                string version = Application.version;
                // Without a font file, r stays false and the error is shown. ARM exports with RUS
                // texts and IRN with ENG; any other language code is passed unchanged.
                if (GP.FontFilePath != null)
                {
                    if (GP.LNG == "ARM")
                    {
                        r = IO.Export_to_PDF(folder, file, "RUS", GP.order, GP.FontFilePath, version);
                    }
                    else if (GP.LNG == "IRN")
                    {
                        r = IO.Export_to_PDF(folder, file, "ENG", GP.order, GP.FontFilePath, version);
                    }
                    else
                    {
                        r = IO.Export_to_PDF(folder, file, GP.LNG, GP.order, GP.FontFilePath, version);
                    }
                }
                if (!r) { Show_Error("PDF Save Error"); }

                // Relists the folder so the new file appears; this also clears the selection and
                // the name box.
                DrawWindow(ActivePathText.text);
                break;
            case FileType.XLS:
                CutxSaver saver = new CutxSaver();
                // The five toggles choose which sections are written; the four trailing true flags
                // are always passed unchanged.
                r = saver.XLSX_Saver(GP.order, Path.Combine(folder, file), GP.Lng_, XLS_Parts_Toggle.isOn, XLS_Rests_Toggle.isOn, XLS_Edging_Toggle.isOn, XLS_Grooves_Toggle.isOn, XLS_OrderInfo_Toggle.isOn, true, true, true, true);
                if (!r) { Show_Error("XLSX Save Error"); }
                DrawWindow(ActivePathText.text);
                break;
        }
    }
    #endregion
    #region ===================== PDF PANEL =====================
    private void PDF_DrawPanel()
    {
        // Binds the PDF panel to the current order's PDF settings. Set_UI calls this only when the
        // PDF save view is shown.
        PDF_Panel.GetComponentInChildren<PDF_and_PrintPanel>().Init(GP.order.pdf, true, null);
    }

    #endregion

    private void Show_Error(string errorString)
    {
        // The status line shows only a localised error word with '!'; the detailed message goes to
        // the debug log through D.
        if (StatusString != null)
        {
            StatusString.text = LNG.GetPhrase("k_error", GP.LNG) + "!";
        }
        D("NDS ERROR:\n " + errorString);
    }
    private void ClearStatusString()
    {
        if (StatusString != null)
        {
            StatusString.text = "";
        }
    }
    private void Item_Created_or_Deleted(object sender, object data)
    {
        // Callback from the delete and new-folder windows. It relists the current folder so the
        // change shows.
        DrawWindow(ActivePathText.text);
    }

    private void Uploaded_CallBack(object data1, object data2)
    {
        // data2 must be a boxed int holding the number of added parts. The message is shown
        // through the autosave component.
        GI.GetComponent<AutoSaveScript>().ShowMessage("Добавлено деталей: " + ((int)data2).ToString());
    }

    #region ============ SORTING & VALUE CHANGED==============
    public void ChangeDropDownValue()
    {
        // Maps the chosen option's text back to a file type, then reconfigures the panels and
        // relists the folder with the new masks. The mode stays as Init set it, and all three
        // Excel labels map to XLS.
        int val = FileTypes_DD.value;
        string text = FileTypes_DD.options[val].text;

        switch (text)
        {
            case SCT_Files:
                _fileType = FileType.SCT;
                break;
            case PDF_Files:
                _fileType = FileType.PDF;
                break;
            case XLS_Files:
                _fileType = FileType.XLS;
                break;
            case XLS_X_Files:
                _fileType = FileType.XLS;
                break;
            case XLSX_XLS_Files:
                _fileType = FileType.XLS;
                break;
            case CSV_Files:
                _fileType = FileType.CSV;
                break;
            case TXT_Files:
                _fileType = FileType.TXT;
                break;
        }
        Set_UI();
        DrawWindow(ActivePathText.text);
    }

    private void Set_UI()
    {
        // Restores the saved sort order and hides every side panel and the extra button. It then
        // shows one panel for the current mode and type, and sets the title, button texts and
        // masks.
        Sorting = GP.FILE_SORTING;
        SwitchSort(Sorting);

        SCT_Panel.SetActive(false);
        PDF_Panel.SetActive(false);
        XLS_Open_Panel.SetActive(false);
        XLS_Save_Panel.SetActive(false);
        CSV_Panel.SetActive(false);
        TXT_Panel.SetActive(false);

        ExtraAction_Button.gameObject.SetActive(false);

        switch (_dialogType)
        {
            // In New mode the extra button is shown but disabled.
            case FileDialogType.New: // CREATE A NEW FILE
                WindowTitle.text = new_SCT;
                IF.interactable = true;
                IF.Select();
                FileExt.text = SCT_ext;
                SCT_Panel.SetActive(true);
                OK_Text.text = create;

                ExtraAction_Text.text = add_to_project;
                ExtraAction_Button.gameObject.SetActive(true);
                ExtraAction_Button.interactable = false;
                Masks = SCT_Masks;
                break;
            case FileDialogType.Open:
                OK_Text.text = open;
                IF.interactable = false;
                switch (_fileType)
                {
                    // PDF has no Open view. The panels stay hidden, and the title and masks are
                    // left as they were.
                    case FileType.PDF:
                        break;
                    case FileType.SCT: // OPEN .SCT FILE
                        WindowTitle.text = open_SCT;
                        FileExt.text = SCT_ext;
                        SCT_Panel.SetActive(true);

                        ExtraAction_Text.text = add_to_project;
                        ExtraAction_Button.gameObject.SetActive(true);
                        ExtraAction_Button.interactable = true;
                        OK_Button.interactable = true;
                        Masks = SCT_Masks;
                        break;
                    case FileType.XLS: // OPEN .XLS FILE
                        WindowTitle.text = open_XLS;
                        FileExt.text = XLSX_ext;
                        XLS_Open_Panel.SetActive(true);
                        XLS__Help_Text.text = select_file;

                        ExtraAction_Text.text = add_to_project;
                        ExtraAction_Button.gameObject.SetActive(true);
                        ExtraAction_Button.interactable = true;
                        // Excel, CSV and TXT are imported through the extra button, so OK is
                        // disabled for them.
                        OK_Button.interactable = false;
                        Masks = XLSX_XLS_Masks;
                        break;
                    case FileType.CSV: // OPEN .CSV FILE
                        WindowTitle.text = open_CSV;
                        FileExt.text = CSV_ext;
                        CSV_Panel.SetActive(true);
                        CSV_Help_Text.text = select_file;

                        ExtraAction_Text.text = add_to_project;
                        ExtraAction_Button.gameObject.SetActive(true);
                        ExtraAction_Button.interactable = true;
                        OK_Button.interactable = false;
                        Masks = CSV_Masks;
                        break;
                    case FileType.TXT: // OPEN .TXT FILE
                        WindowTitle.text = open_TXT;
                        FileExt.text = TXT_ext;
                        TXT_Panel.SetActive(true);
                        TXT_Help_Text.text = select_file;

                        ExtraAction_Text.text = add_to_project;
                        ExtraAction_Button.gameObject.SetActive(true);
                        ExtraAction_Button.interactable = true;
                        OK_Button.interactable = false;
                        Masks = TXT_Masks;
                        break;
                }
                break;
            case FileDialogType.Save:
                IF.interactable = true;
                IF.Select();
                // Save works from the typed name, so the box is editable and OK is enabled for
                // every type.
                OK_Button.interactable = true;
                OK_Text.text = save;
                switch (_fileType)
                {
                    case FileType.SCT: // SCT - SAVE
                        WindowTitle.text = save_SCT;
                        FileExt.text = SCT_ext;
                        SCT_Panel.SetActive(true);

                        ExtraAction_Text.text = add_to_project;
                        ExtraAction_Button.gameObject.SetActive(true);
                        ExtraAction_Button.interactable = false;
                        Masks = SCT_Masks;
                        break;
                    case FileType.XLS:// XLS - SAVE
                        WindowTitle.text = save_XLS;
                        FileExt.text = XLSX_ext;
                        XLS_Save_Panel.SetActive(true);

                        ExtraAction_Text.text = add_to_project;
                        ExtraAction_Button.gameObject.SetActive(true);
                        ExtraAction_Button.interactable = false;
                        Masks = XLSX_Masks;
                        break;
                    case FileType.PDF:
                        WindowTitle.text = save_PDF;
                        FileExt.text = PDF_ext;
                        PDF_Panel.SetActive(true);
                        ExtraAction_Text.text = open_PDF_file;
                        ExtraAction_Button.gameObject.SetActive(true);
                        ExtraAction_Button.interactable = true;
                        OK_Button.interactable = true;
                        // Only the PDF view needs its panel bound to the current order.
                        PDF_DrawPanel();
                        Masks = PDF_Masks;
                        break;
                }

                break;
        }
    }

    public void SortClick(int way)
    {
        // way 1 is the name header and way 2 the date header. Clicking the inactive header
        // switches to its first state (3 for name, 1 for date); clicking the active one toggles,
        // e.g. 3 → 4 → 3. Any other way value leaves Sorting unchanged.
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
        GP.FILE_SORTING = Sorting;
        SwitchSort(Sorting);
        DrawWindow(ActivePathText.text);
    }
    private void SwitchSort(int Sorting)
    {
        // The active header gets WhiteRect and its arrow; the other gets the gradient and no
        // arrow. Values 1 and 3 show the down arrow, 2 and 4 the up arrow, and any other value
        // leaves the header as it was.
        switch (Sorting)
        {
            case 2:
                NameButton.GetComponentInChildren<Image>().sprite = GradientRect;
                DateButton.GetComponentInChildren<Image>().sprite = WhiteRect;
                NameArrow.enabled = false;
                DateArrow.enabled = true; DateArrow.sprite = UpArrow;
                break;
            case 1:
                NameButton.GetComponentInChildren<Image>().sprite = GradientRect;
                DateButton.GetComponentInChildren<Image>().sprite = WhiteRect;
                NameArrow.enabled = false;
                DateArrow.enabled = true; DateArrow.sprite = DownArrow;
                break;
            case 4:
                NameButton.GetComponentInChildren<Image>().sprite = WhiteRect;
                DateButton.GetComponentInChildren<Image>().sprite = GradientRect;
                NameArrow.enabled = true; NameArrow.sprite = UpArrow;
                DateArrow.enabled = false;
                break;
            case 3:
                NameButton.GetComponentInChildren<Image>().sprite = WhiteRect;
                DateButton.GetComponentInChildren<Image>().sprite = GradientRect;
                NameArrow.enabled = true; NameArrow.sprite = DownArrow;
                DateArrow.enabled = false;
                break;
        }
    }

    public void ClearRightPanel()
    {
        // Only the .sct summary fields are cleared; other types have no value fields here. Each
        // field is null-checked, since these texts may be unassigned in the Inspector.
        switch (_fileType)
        {
            case FileType.SCT:
                if (OrderValue != null) { OrderValue.text = ""; }
                if (DateValue != null) { DateValue.text = ""; }
                if (MatValue != null) { MatValue.text = ""; }
                if (ThickValue != null) { ThickValue.text = ""; }
                if (SheetSizeValue != null) { SheetSizeValue.text = ""; }
                if (SheetsCountValue != null) { SheetsCountValue.text = ""; }
                if (PartsCountValue != null) { PartsCountValue.text = ""; }
                if (PartsSqValue != null) { PartsSqValue.text = ""; }
                if (InfoValue != null) { InfoValue.text = ""; }
                break;
        }
    }

    public void UpdateRightPanel(object data)
    {
        // data must be an Order or null, and null clears the panel. Unlike the cached StatusString
        // property, this looks the object up by name on every call.
        GameObject StatusString = GameObject.Find("StatusString");
        StatusString.GetComponent<Text>().text = "";


        switch (_fileType)
        {
            case FileType.SCT:
                Order order = (Order)data;
                if (order != null)
                {

                    if (OrderValue != null) { OrderValue.text = order._Order; }
                    if (DateValue != null) { DateValue.text = order.Date; }
                    if (MatValue != null) { MatValue.text = order.Material; }
                    if (ThickValue != null) { ThickValue.text = order.Thickness; }
                    if (SheetSizeValue != null) { SheetSizeValue.text = order.parameters._ListLength + " x " + order.parameters._ListWidth; }
                    if (SheetsCountValue != null) { SheetsCountValue.text = order.SheetCount.ToString() ?? ""; }
                    if (PartsCountValue != null) { PartsCountValue.text = Sk_Utils.GetPartsCount(order).ToString() ?? ""; }
                    if (PartsSqValue != null)
                    {
                        // Units 1 and 4 use the square-metre label key and any other value the
                        // square-foot key. The area is computed by the same two calls in both
                        // branches.
                        if (order.parameters.Units == 1 || order.parameters.Units == 4)
                        {
                            string IN_String;
                            // TryGetValue leaves IN_String null when the key is missing, so the
                            // value is then shown with a trailing space and no unit.
                            GP.Lng_.TryGetValue("k_m_kv", out IN_String);
                            PartsSqValue.text = (Sk_Utils.GetSq_in_KV_M(Sk_Utils.GetPartsSq_U(order))).ToString() + " " + IN_String;
                        }
                        else
                        {
                            string IN_String;
                            GP.Lng_.TryGetValue("k_ft_kv", out IN_String);
                            PartsSqValue.text = (Sk_Utils.GetSq_in_KV_M(Sk_Utils.GetPartsSq_U(order))).ToString() + " " + IN_String;
                        }
                    }

                    if (InfoValue != null) { InfoValue.text = order.Info; }
                    break;
                }
                ClearRightPanel();//Нажатие на пустое поле, или на дирректорию
                break;
        }
    }
    #endregion
    #region ================= QUICK LINKS BUTTONS ===============
    public void MyDocumentsClick()
    {
        // Each quick-folder button lists its folder directly; Start disables any whose path is
        // empty.
        DrawWindow(GP.PATHES.DocumentsFolder);
    }
    public void DownloadsClick()
    {
        DrawWindow(GP.PATHES.DownloadsFolder);
    }
    public void DeskTopClick()
    {
        DrawWindow(GP.PATHES.DeskTopFolder);
    }
    public void GarneNoFolderClick()
    {
        DrawWindow(GP.PATHES.Progects);
    }
    #endregion

    public void DelButtonClick()
    {
        // A selected folder wins over a file. For folders, itemName is the full path from the row;
        // for files, it is the shown file name. The delete window calls Item_Created_or_Deleted
        // afterwards.
        if (selectedFile != null || selectedFolder != null)
        {
            bool isFile = true;
            string itemName = "";
            if (selectedFolder != null)
            {
                isFile = false;
                itemName = selectedFolder;
            }
            else
            {
                itemName = selectedFile.FileNameText.text;
            }

            GameObject DeleteWindow = Instantiate(DeleteFilePrefab);
            DeleteWindow.GetComponent<DeleteWindowScript>().Init(ActivePathText.text, itemName, isFile, Item_Created_or_Deleted, null);
        }
    }
    public void NewFolderClick()
    {
        // The new folder goes into the listed folder, and the window calls back so the list is
        // redrawn.
        GameObject DeleteWindow = Instantiate(NewFolderPrefab);
        DeleteWindow.GetComponent<NewFolderScript>().Init(ActivePathText.text, Item_Created_or_Deleted, null);
    }

    private void Localisation()
    {
        // Looks each phrase up for GP.LNG. This must run before Set_UI, which copies these mode
        // strings into the title and the buttons.
        create = LNG.GetPhrase("k_create", GP.LNG);
        save = LNG.GetPhrase("k_save", GP.LNG);
        open = LNG.GetPhrase("k_open", GP.LNG);
        add_to_project = LNG.GetPhrase("k_add_to_project", GP.LNG);
        cancel = LNG.GetPhrase("k_close", GP.LNG);

        new_SCT = LNG.GetPhrase("k_new_project", GP.LNG);
        open_SCT = LNG.GetPhrase("k_open_project", GP.LNG);
        open_XLS = LNG.GetPhrase("k_import_xls", GP.LNG);
        open_CSV = LNG.GetPhrase("k_open_csv", GP.LNG);
        open_TXT = LNG.GetPhrase("k_open_txt_p100", GP.LNG);

        save_SCT = LNG.GetPhrase("k_saveas", GP.LNG);
        save_XLS = LNG.GetPhrase("k_save_xls", GP.LNG);
        save_PDF = LNG.GetPhrase("k_export_pdf", GP.LNG);

        select_file = LNG.GetPhrase("k_select_file_for_import", GP.LNG);

        open_PDF_file = LNG.GetPhrase("k_open_pdf_file", GP.LNG);
        //================================
        #region Elements
        if (NameText != null) { NameText.text = LNG.GetPhrase("k_file", GP.LNG); }
        if (DateText != null) { DateText.text = LNG.GetPhrase("k_date", GP.LNG); }
        if (DeskTopString != null) { DeskTopString.text = LNG.GetPhrase("k_desktop", GP.LNG); }
        if (DownloadsString != null) { DownloadsString.text = LNG.GetPhrase("k_downloads", GP.LNG); }
        if (DocumentsString != null) { DocumentsString.text = LNG.GetPhrase("k_documents", GP.LNG); }

        // Set_UI overwrites this text in every mode that shows the extra button.
        ExtraAction_Text.text = add_to_project;
        Cancel_Text.text = cancel;

        if (OrderTitle != null) { OrderTitle.text = LNG.GetPhrase("k_order", GP.LNG); }
        if (DateTitle != null) { DateTitle.text = LNG.GetPhrase("k_date", GP.LNG); }
        if (MatTitle != null) { MatTitle.text = LNG.GetPhrase("k_material", GP.LNG); }
        if (ThickTitle != null) { ThickTitle.text = LNG.GetPhrase("k_thickness", GP.LNG); }
        if (SheetSizeTitle != null) { SheetSizeTitle.text = LNG.GetPhrase("k_sheet_size", GP.LNG); }
        if (SheetsCountTitle != null) { SheetsCountTitle.text = LNG.GetPhrase("k_sheets_count", GP.LNG); }
        if (PartsCountTitle != null) { PartsCountTitle.text = LNG.GetPhrase("k_parts_count", GP.LNG); }
        if (PartsSqTitle != null) { PartsSqTitle.text = LNG.GetPhrase("k_parts_sq", GP.LNG); }
        if (InfoTitle != null) { InfoTitle.text = LNG.GetPhrase("k_information", GP.LNG); }

        XLS_Parts_Text.text = LNG.GetPhrase("k_parts_list", GP.LNG);
        XLS_Rests_Text.text = LNG.GetPhrase("k_snips", GP.LNG);
        XLS_OrderInfo_Text.text = LNG.GetPhrase("k_cutting_results", GP.LNG);
        XLS_Edging_Text.text = LNG.GetPhrase("k_edging", GP.LNG);
        XLS_Grooves_Text.text = LNG.GetPhrase("k_grooving", GP.LNG);

        XLS__Help_Text.text = select_file;

        CSV_Help_Text.text = select_file;
        TXT_Help_Text.text = select_file;
        #endregion
    }
    /// <summary>
    /// All debug output from the dialog goes through DebSK.D.
    /// </summary>
    private void D(string str) { DebSK.D(str); }
}
