/*
 * Drives a save-as-PDF dialog. DrawWindow asks the IOScript component on GI for the drives,
 * folders and files under a path, and rebuilds the rows in two containers from them. SaveClick
 * compares the typed name with the listed files; when nothing matches, it exports the order with
 * PDF_Writer into the same path and then redraws. SortClick and SwitchSort keep Sorting, a code
 * from 1 to 4, in step with the column headers, and DrawWindow reads it to order the rows.
 * SaveClick uses activePath and filesI, so DrawWindow must have run before it.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;

public class PDF_DialogScript : MonoBehaviour
{
    GameObject GI;
    public GameObject IF;      // filename
    public GameObject DriveContainer, FileContainer;
    [SerializeField] Text PathString, WindowTitle, OKButton, OpenButton, CancelButton, FoldersString, DeskTopString, DocumentsString, DownloadsString, DrivesString, FileExt;
    [SerializeField] Text InfTExt;
    [SerializeField] Text PartsListText, ESListText, DiagramsText, ESDiagramsText;
    [SerializeField] Text NameText, DateText;
    [SerializeField] Button GarneNoB, DocsB, DownLB, DeskTopB;
    [SerializeField] GameObject DrivePrefab, FolderPrefab, FilePrefab, FolderUPPrefab, NewFolderPrefab, DeleteFilePrefab, SelectFIlePrefab;
    [SerializeField] Toggle OrderToggle, PartsListToggle, EdgingPLToggle, MapsToggle, EdgingMapsToggle;
    public Toggle ColorToggle, BlackToggle, GrayToggle;
    [SerializeField] Scrollbar Scroll_bar;
    [SerializeField] GameObject NameButton, DateButton;
    [SerializeField] Image NameArrow, DateArrow;
    [SerializeField] Sprite GrayRect, WhiteRect, DownArrow, UpArrow;
    /// <summary>
    /// Passed unchanged to IOScript.GetFiles as the file pattern on every redraw.
    /// </summary>
    private string mask = "*.*";
    /// <summary>
    /// Filled by DrawWindow and scanned again by SaveClick to detect a name clash, so it always
    /// reflects the last drawn folder.
    /// </summary>
    public FileInfo[] filesI;
    private string[] filedates;
    private string[] dirs;
    private string[] drives;
    private string activePath;
    private string activeFile;
    private string activeDrive;
    private string GarneNoPDFFolder = @"C:\GarneNo";
    /// <summary>
    /// Codes 1 and 2 select the date column, and 3 and 4 select the name column. Codes 1 and 3 show
    /// a down arrow, 2 and 4 an up arrow, and DrawWindow walks filesI backwards for 2 and 4.
    /// </summary>
    public int Sorting = 1;
    private GlobalParameters GP;
    private WindowsManager WM;
    private Color Gray = Constants.Gray, White = Constants.White;
    #region Unity Functions
    // Use this for initialization
    void Start()
    {
        // A missing "print_color" preference reads as 1 (colour). A stored 3 or any value other
        // than 1 or 2 selects black.
        switch (PlayerPrefs.GetInt("print_color", 1))
        {
            case 1:
                ColorToggle.isOn = true;
                break;
            case 2:
                GrayToggle.isOn = true;
                break;
            case 3:
                BlackToggle.isOn = true;
                break;
            default:
                BlackToggle.isOn = true;
                break;
        }
    }
    #endregion
    /// <summary>
    /// Drops everything from the last dot, so "plan.v2.pdf" shows as "plan.v2". A name without a
    /// dot is shown whole.
    /// </summary>
    public void SelectFile(string name)
    {
        int i = name.LastIndexOf(".");
        if (i != -1)
            IF.GetComponent<InputField>().text = name.Substring(0, name.LastIndexOf("."));
        else
            IF.GetComponent<InputField>().text = name;
    }
    //###################################################################################################################
    //###################################################################################################################
    public void DrawWindow(string path)
    {
        IF.GetComponent<InputField>().text = "";

        PathString.text = path;
        activePath = path;
        filesI = GI.GetComponent<IOScript>().GetFiles(path, mask, Sorting);
        dirs = GI.GetComponent<IOScript>().GetFolders(path);
        drives = GI.GetComponent<IOScript>().Get_Drives();

        int children = DriveContainer.transform.childCount;
        // The first four children of DriveContainer are kept. Each DestroyImmediate removes the
        // child at index 4 at once and shifts the later ones down, so with 7 children the loop
        // runs 3 times and ends with 4.
        for (int i = 4; i < children; i++)
        {
            DestroyImmediate(DriveContainer.transform.GetChild(4).gameObject);
        }
        if (drives != null)
        {
            for (int i = 0; i < drives.Length; i++)
            {
                GameObject newDrv = Instantiate(DrivePrefab);
                newDrv.transform.SetParent(DriveContainer.transform, false);
                newDrv.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
                newDrv.name = "Drive" + i;
                newDrv.GetComponentInChildren<Text>().text = drives[i];
            }
        }
        children = FileContainer.transform.childCount;
        // Removing index 0 once per original child empties the container, because DestroyImmediate
        // detaches each child before the next pass.
        for (int i = 0; i < children; i++)
        {
            DestroyImmediate(FileContainer.transform.GetChild(0).gameObject);
        }
        // A path of three characters or fewer, such as "C:\", gets no up-folder row. "C:\Docs"
        // gets one as the first row.
        if (path.Length > 3)
        {
            GameObject newFol = Instantiate(FolderUPPrefab);
            newFol.transform.SetParent(FileContainer.transform, false);
            newFol.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            newFol.name = "FolderUp";
        }
        if (dirs != null)
        {
            for (int i = 0; i < dirs.Length; i++)
            {
                GameObject newFol = Instantiate(FolderPrefab);
                newFol.transform.SetParent(FileContainer.transform, false);
                newFol.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
                newFol.name = "Folder" + i;
                newFol.GetComponentInChildren<Text>().text = dirs[i];
            }
        }
        int ind = 0;
        if (filesI != null)
        {
            for (int i = 0; i < filesI.Length; i++)
            {
                // For codes 2 and 4, 5 files give ind = 4, 3, 2, 1, 0. The row names still use i,
                // so "File0" is always the top row.
                if (Sorting == 2 || Sorting == 4)
                    ind = filesI.Length - 1 - i;
                else
                    ind = i;
                GameObject newFile = Instantiate(FilePrefab);
                newFile.transform.SetParent(FileContainer.transform, false);
                newFile.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
                newFile.name = "File" + i;
                //**************
                GameObject txt1 = GameObject.Find("FileNameText");
                // Find returns the text object of the prefab just created. Renaming it straight
                // away stops the next pass of the loop from finding the same object again.
                txt1.name = "FileNameRow" + i;
                txt1.GetComponent<Text>().text = filesI[ind].Name;
                //**************
                GameObject txt2 = GameObject.Find("FileDateText");
                txt2.name = "FileDateRow" + i;
                // The date and time use the current culture's short formats, joined by two spaces.
                txt2.GetComponent<Text>().text = filesI[ind].LastWriteTime.ToShortDateString() + "  " + filesI[ind].LastWriteTime.ToShortTimeString();

            }
        }
        DrawCheckPanel();
    }
    //***************************************************************************************
    private void DrawCheckPanel()
    {
    }
    //***************************************************************************************
    public void Check_Click()
    {
    }
    //***************************************************************************************
    private void ReadCheck()
    {
    }
    //############################################################################
    private void Localisation()
    {
        string r;
        GP.Lng_.TryGetValue("k_save", out r);
        OKButton.text = r;
        GP.Lng_.TryGetValue("k_open", out r);
        OpenButton.text = r;
        GP.Lng_.TryGetValue("k_close", out r);
        CancelButton.text = r;
        // ************************
        GP.Lng_.TryGetValue("k_folders", out r);
        // The folders, desktop and devices labels are null-checked so they may be left unassigned.
        // The other labels here must be set.
        if (FoldersString != null) FoldersString.text = r;
        GP.Lng_.TryGetValue("k_desktop", out r);
        if (DeskTopString != null) DeskTopString.text = r;
        GP.Lng_.TryGetValue("k_documents", out r);
        DocumentsString.text = r;
        GP.Lng_.TryGetValue("k_downloads", out r);
        DownloadsString.text = r;
        GP.Lng_.TryGetValue("k_devices", out r);
        if (DrivesString != null) DrivesString.text = r;
        // *************
        FileExt.text = ".pdf";
        //***************
        GP.Lng_.TryGetValue("k_export_pdf", out r);
        WindowTitle.text = r;
        //
        GP.Lng_.TryGetValue("k_cutting_results", out r);
        OrderToggle.GetComponentInChildren<Text>().text = r;
        GP.Lng_.TryGetValue("k_parts_list", out r);
        PartsListToggle.GetComponentInChildren<Text>().text = r;
        GP.Lng_.TryGetValue("k_edging", out r);
        EdgingPLToggle.GetComponentInChildren<Text>().text = r;
        GP.Lng_.TryGetValue("k_cut_layouts", out r);
        MapsToggle.GetComponentInChildren<Text>().text = r;
        GP.Lng_.TryGetValue("k_edges_grooves", out r);
        EdgingMapsToggle.GetComponentInChildren<Text>().text = r;
        // ***************************
        GP.Lng_.TryGetValue("k_file", out r);
        NameText.text = r;
        GP.Lng_.TryGetValue("k_date", out r);
        DateText.text = r;

    }
    //######################################################################
    public void SortClick(int way)
    {
        // Way 1 is the name header: from a date sort (1 or 2) or from 4 it goes to 3, and from 3
        // it goes to 4. Way 2 is the date header: from 3, 4 or 2 it goes to 1, and from 1 it goes
        // to 2. So the first click picks a column and later clicks flip its direction.
        if (way == 1)
        {
            if (Sorting == 2 || Sorting == 1)
                Sorting = 3;
            else if (Sorting == 4)
                Sorting = 3;
            else if (Sorting == 3)
                Sorting = 4;
        }
        else if (way == 2)
        {
            if (Sorting == 4 || Sorting == 3)
                Sorting = 1;
            else if (Sorting == 2)
                Sorting = 1;
            else if (Sorting == 1)
                Sorting = 2;
        }
        // Only the headers change here. The row order follows the new code on the next DrawWindow.
        GP.FILE_SORTING = Sorting;
        SwitchSort(Sorting);
    }
    /// <summary>
    /// The parameter hides the Sorting field. Any code outside 1–4 leaves the headers untouched.
    /// </summary>
    private void SwitchSort(int Sorting)
    {
        switch (Sorting)
        {
            case 2:
                NameButton.GetComponentInChildren<Image>().color = Gray;
                DateButton.GetComponentInChildren<Image>().color = White;
                NameArrow.enabled = false;
                DateArrow.enabled = true;
                DateArrow.sprite = UpArrow;
                break;
            case 1:
                NameButton.GetComponentInChildren<Image>().color = Gray;
                DateButton.GetComponentInChildren<Image>().color = White;
                NameArrow.enabled = false;
                DateArrow.enabled = true;
                DateArrow.sprite = DownArrow;
                break;
            case 4:
                NameButton.GetComponentInChildren<Image>().color = White;
                DateButton.GetComponentInChildren<Image>().color = Gray;
                NameArrow.enabled = true;
                DateArrow.enabled = false;
                NameArrow.sprite = UpArrow;
                break;
            case 3:
                NameButton.GetComponentInChildren<Image>().color = White;
                DateButton.GetComponentInChildren<Image>().color = Gray;
                NameArrow.enabled = true;
                DateArrow.enabled = false;
                NameArrow.sprite = DownArrow;
                break;
            default:
                break;
        }
    }
    public void DelButtonClick()
    {
    }
    public void NewFolderClick()
    {
        GameObject newD = Instantiate(NewFolderPrefab);
    }
    public void SaveClick()
    {
        UnityEngine.Debug.Log("Save PDF Click");

        // Becomes true when the typed name plus ".pdf" equals an existing file name in the listed
        // folder, which is a case-sensitive match. An empty name never sets it.
        bool isCanSave = false;
        bool result = false;
        ReadCheck();
        for (int i = 0; i < filesI.Length; i++)
        {
            if (!IF.GetComponent<InputField>().text.Equals("")
                && (IF.GetComponent<InputField>().text + ".pdf").Equals( filesI[i].Name))
            {
                isCanSave = true;
            }
        }

        // On a clash a dialog prefab is created, and no file is written in this call.
        if (isCanSave)
        {
            GameObject newD = Instantiate(SelectFIlePrefab);
            string txt;
            GP.Lng_.TryGetValue("k_warning", out txt);
            string txt2;
            GP.Lng_.TryGetValue("k_file_exist_overwrite", out txt2);
            string file = IF.GetComponent<InputField>().text + ".pdf";
        }
        else
        {
            var file = IF.GetComponent<InputField>().text + ".pdf";
            var writer = new PDF_Writer();
            if (GP.FontFilePath != null)
            {
                // "ARM" is exported with the "RUS" setting and "IRN" with "ENG". Every other value
                // of GP.LNG is passed on as it is.
                if (GP.LNG == "ARM")
                    result = writer.Export_to_PDF(activePath, file, "RUS", GP.order, GP.FontFilePath, Application.version);
                else if (GP.LNG == "IRN")
                    result = writer.Export_to_PDF(activePath, file, "ENG", GP.order, GP.FontFilePath, Application.version);
                else
                    result = writer.Export_to_PDF(activePath, file, GP.LNG, GP.order, GP.FontFilePath, Application.version);
            }
            // The folder is redrawn even when no font path was set and nothing was exported. This
            // makes a new file appear in the list.
            DrawWindow(activePath);
        }
        UnityEngine.Debug.Log("save pdf result = " + result);
    }
    public void OpenPDFClick()
    {
    }
    public void CancelClick()
    {
        // Returns to whatever window WM recorded as the last one.
        WM.ChangeWindow(WM.LastWindow);
    }
    //*************************************************************
    private void OnDestroy()
    {
        ReadCheck();
    }
}
