/*
 * Central MonoBehaviour holding app-wide state: the current Order, folder paths, language, device,
 * sheets and edging and PDF settings. Set_Order installs a loaded order, copies the shared
 * settings into it and stores its full path in PlayerPrefs under a per-session key. StartNewOrder
 * resets the fields of the order already installed and, given a folder, saves it through IOScript
 * right away. It dereferences order, which only Set_Order assigns here, so Set_Order must run
 * first. The pause and quit hooks write the order parameters and PDF settings back through
 * IOScript.
 */
using System.IO;
using System.Collections.Generic;
using NPOI.SS.Formula.PTG;
using UnityEngine;
using UnityEngine.UI;

public class GlobalParameters : MonoBehaviour
{
    public int Session_ID = 1;

    public bool Rostov;
    public string version_on_server;

    public AppPathes PATHES = new AppPathes();

    /// <summary>
    /// Only Set_Order writes this; the public order property is read-only.
    /// </summary>
    private Order _order;
    public Order order
    {
        get { return _order; }
    }

    public ProjectFileStatus FileStatus;

    /// <summary>
    /// Kept in step with Lng_ and Lng_Sprite by the settings window's LNG_Apply_Click.
    /// </summary>
    public string LNG = "RUS";

    public Dictionary<string, string> Lng_;
    public Sprite Lng_Sprite;

    public DeviceType Device = DeviceType.Desktop;
    public DeviceOrientation Orientation = DeviceOrientation.Desktop;

    public List<Sheet> Sheets = new List<Sheet>();

    public int Country;

    public bool AutoSaving = true;
    public bool KeyboardON = true;

    public string FontFilePath;

    public int FILE_SORTING =2;

    public bool CuttingOK;

    private PDF_Setting pdf_Setting = new PDF_Setting();

    public Edging_Settings Edging_1_Settings = new Edging_Settings();
    public Edging_Settings Edging_2_Settings = new Edging_Settings();

    public XLS_Book Xls_Book;

    // *************************************************************************************************
    // *************************************************************************************************

    public string Project_Name
    {
        get { return order.FileName; }
    }

    private WindowsManager WM
    {
        get { return this.GetComponent<WindowsManager>(); }
    }

    void Awake()
    {
        FontFilePath = Path.Combine(Application.streamingAssetsPath, "OpenSans.font");
    }

    void Start()
    {
        // Replaces the default PDF_Setting with the stored one. Both Set_Order and StartNewOrder
        // hand this value to the order, so they should run after Start.
        pdf_Setting = this.gameObject.GetComponent<IOScript>().ReadPrefs_PDF_Settings();
    }

    public void StartNewOrder(string folder, string filename)
    {
        Debug.Log("StartNewOrder");
        order.ChangeEdging = false;
        order.ChangeParameters = false;
        order.ChangeParts = false;
        order.ChangeSnips = false;
        order.ChangeMaps = false;        

        order.Date = System.DateTime.Now.ToShortDateString();
        // Only when Rostov is set, the order number is taken from Sk_Utils and written with a
        // trailing underscore, e.g. id 57 gives "57_".
        if (Rostov)
        {
            int i = Sk_Utils.GetOrderId(true);
            Debug.Log("ordId " + i.ToString());
            order._Order = i.ToString() + "_";
        }


        // The manager name comes from PlayerPrefs and is empty if it was never stored.
        order.Manager = PlayerPrefs.GetString("MANAGER_PARAMS", "");
        order.Info = "";
        order.Material = "";
        order.MinLength = 100;
        order.MinWidth = 100;
        order.NSnips.Clear();
        order.Parts.Clear();
        order.Snips.Clear();
        order.PartsCount = 0;
        order.PartsCount = 0;
        order.PartsSq = 0;
        order.ReadyDate = "";
        order.SheetCount = 0;
        order.SnipsCount = 0;
        order.Thickness = order.Thickness;
        order.UsedSnipsCount = 0;
        order.pdf = pdf_Setting;
        order.FileName = filename;

        // With an empty folder the order is only reset in memory: nothing is saved, the active
        // path keeps its old value and the file name label is not refreshed.
        if (!string.IsNullOrEmpty(folder))
        {
            PATHES.Active_Project_Path = folder;
            this.GetComponent<IOScript>().SaveFile(folder, filename);
            SetProjectName(filename);
        }
        Debug.Log("StartNewOrder " + order._Order+"  manag "+order.Manager);
    }

    /// <summary>
    /// Installs a loaded order. It overwrites the order's edging and PDF settings with the ones
    /// held here, points the active project path at its folder and updates the file name label.
    /// </summary>
    public void Set_Order(Order o, string folder, string filename)
    {
        _order = o;
        _order.FileName = filename;
        _order.Edging_1_Settings = Edging_1_Settings;
        _order.Edging_2_Settings = Edging_2_Settings;
        _order.pdf = pdf_Setting;
        PATHES.Active_Project_Path = folder;
        SetProjectName(filename);
        order.Manager = PlayerPrefs.GetString("MANAGER_PARAMS", "");
        D("SessionID "+Session_ID.ToString()+ "Set_Order PATH " + Path.Combine(folder, filename));
        // Key example: Session_ID 1 gives "ACTIVE_PATH_1", storing the combined folder and file
        // name.
        PlayerPrefs.SetString("ACTIVE_PATH_" + Session_ID.ToString(), Path.Combine(folder, filename));
    }

    /// <summary>
    /// The label shows Project_Name, which is order.FileName, so both callers set FileName before
    /// calling this.
    /// </summary>
    public void SetProjectName(string name)
    {
        GameObject.Find("ActiveFileNameText").GetComponent<Text>().text = Project_Name;
    }
    public void Exit()
    {
        this.gameObject.GetComponent<IOScript>().SavePrefSettings(order.parameters);
        Application.Quit();
    }
    void OnApplicationPause(bool pauseStatus)
    {
        // Saves only when the app is going into pause (true), not when it resumes.
        if (pauseStatus)
        {
            this.gameObject.GetComponent<IOScript>().SavePrefSettings(order.parameters);
            this.gameObject.GetComponent<IOScript>().SavePDFSetting(pdf_Setting);
        }
    }

    void OnApplicationQuit()
    {
        // Checks for IOScript before saving, so quitting still records the version if that
        // component is absent.
        PlayerPrefs.SetString("App_Version", Application.version);
        if (this.gameObject.GetComponent<IOScript>() != null)
        {
            this.gameObject.GetComponent<IOScript>().SavePrefSettings(order.parameters);
            this.gameObject.GetComponent<IOScript>().SavePDFSetting(pdf_Setting);
        }
    }
    void D(string str)
    {
        DebSK.D(str);
    }
}
