/*
 * Runs the main screen of a Unity UI. Only one content window is shown at a time: it is
 * instantiated from a prefab, parented under Fon and chosen by an integer id passed to
 * ChangeWindow. Tab toggles reach ChangeWindow through CheckToggle, which switches windows only
 * after WMStart has set WM_is_Started. Before a data window is replaced, it is asked to read its
 * input back, and the switch is cancelled if that read fails. The class also tracks one selected
 * edit text, input field or checkbox and sets their colors, scales the canvas with a clamped
 * factor kept in PlayerPrefs, and re-fits the window after scale or screen-size changes. Static
 * user32 imports move the application window on Windows.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using MasterOfWardrobes;

/// <summary>
/// Both GP and the save paths fetch components from this same GameObject: GlobalParameters for
/// settings and the order, and AutoSaveScript for saving. ClickSaveButton does not check
/// AutoSaveScript for null, unlike WMStart.
/// </summary>
public class WindowsManager : MonoBehaviour
{
    /// <summary>
    /// Only ShowCloseDebugWindow reads this flag. When it is false, the debug window keeps whatever
    /// active state it already has.
    /// </summary>
    public bool Debug_ON = true;


    /// <summary>
    /// UpdateUIScale writes scaleFactor into this object's CanvasScaler. That makes it the single
    /// place where UI scale is applied.
    /// </summary>
    [SerializeField]
    private GameObject Canvas; 
    
    [SerializeField]
    private GameObject Debug_Window;

    
    /// <summary>
    /// Localization sets these labels from localized phrases. CheckToggle paints them black, then
    /// paints the label of the first toggle that is on white.
    /// </summary>
    [Header("Menu Elements")]
    [Header("Menu Texts")]
    public Text MenuText;
    public Text SaveText;
    public Text ParamsText;
    public Text PartsText;
    public Text RemnantsText;
    public Text EdgingText;
    public Text ResultsText;
    public Text EditorText;
    public Text PrintText;

    /// <summary>
    /// The code switches tabs by setting isOn on these. A Unity Toggle raises onValueChanged from
    /// the isOn setter only when the value actually changes, so ShowWindow sets isOn false and then
    /// true to force the event.
    /// </summary>
    [Header("Menu Toggles")]
    public Toggle MenuToggle;
    public Toggle ParamsToggle;
    public Toggle PartsToggle;
    public Toggle RemnantsToggle;
    public Toggle EdgingToggle;
    public Toggle ResultsToggle;
    public Toggle EditorToggle;

    /// <summary>
    /// OnOffMenu enables or disables these two buttons together with all seven tab toggles.
    /// </summary>
    [Header("Menu Buttons")]
    public Button SaveButton;
    public Button PrintButton;

    [SerializeField]
    private bool Containers;

    [SerializeField]
    public GameObject Fon;
    
    /// <summary>
    /// OnSelected and OffSelected use hColor as the highlight behind a selected cell, and behind
    /// the selection rectangle in the Excel import window (id 27).
    /// </summary>
    public Color hColor = new Color32(100, 150, 225, 255);
    public Color wColor = new Color32(200, 200, 200, 255);

    [SerializeField]
    private bool SMART;

    [SerializeField] 
    private bool UNI_WINDOWS;
    
    /// <summary>
    /// This is the only instance of the current content window. ChangeWindow destroys and replaces
    /// it. Other methods call GetComponent on it and expect the component that matches
    /// ActiveWindow, for example ParametersScript when ActiveWindow is 2.
    /// </summary>
    private GameObject Window;
    /// <summary>
    /// ChangeWindow sets this to false when the outgoing window fails to read its data, which
    /// cancels the switch. The last line of every ChangeWindow call sets it back to true.
    /// </summary>
    private bool OldWindowIsClosed = true;

    // Для переключения языка программы
    [SerializeField]
    public GameObject StartWindow;

    [SerializeField]
    public GameObject ResultsStartWindow;

    private Transform FonTransform; // Главное меню
    private Transform TopTransform; // Кнопки переключения между основными окнами программы

    [SerializeField] private bool PAD;
    
    [SerializeField] private GameObject AppOptions_PAD;
    [SerializeField] private GameObject FileMenu_PAD;
    [SerializeField] private GameObject FileDialog_PAD;
    [SerializeField] private GameObject PDF_PAD;
    [SerializeField] private GameObject XLS_Open;
    [SerializeField] private GameObject XLS_Import;

    [SerializeField] private GameObject Parameters_PAD;
    [SerializeField] private GameObject Snips_PAD;
    [SerializeField] private GameObject Sheets_PAD;

    [SerializeField] private GameObject Results_PAD;

    [SerializeField] private GameObject Cut_PAD;
    [SerializeField] private GameObject LNG_PAD;

    [SerializeField] private GameObject Del_PAD;
    [SerializeField] private GameObject Warning_PAD;
    [SerializeField] private GameObject Select_PAD;
    [SerializeField] private GameObject Units_PAD;
    [SerializeField] private GameObject Device_PAD;
    [SerializeField] private GameObject NewFolder_PAD;
    [SerializeField] private GameObject MyApps_Window;
    [SerializeField] private GameObject Exit_PAD;
    [SerializeField] private GameObject Update_PAD;
    [SerializeField] private GameObject Print_PAD;

    /// <summary>
    /// SetUIPrefabs fills most of these prefab slots and ChangeWindow instantiates them.
    /// Active_FromMe, Active_PRO and Active_Help are not assigned in SetUIPrefabs, so they keep
    /// whatever the inspector holds.
    /// </summary>
    [HeaderAttribute("Active Windows")]
    public GameObject Active_Menu;
    public GameObject Active_AppOptions;
    public GameObject Active_FileDialog;
    public GameObject Active_Parameters;
    public GameObject Active_Sheets;
    public GameObject Active_Parts;
    public GameObject Active_Snips;
    public GameObject Active_Results;
    public GameObject Active_Edging;
    public GameObject Active_Editor;
    public GameObject Active_Cut;
    public GameObject Active_LNG;
    public GameObject Active_Help;
    public GameObject Active_Units;
    public GameObject Active_Device;
    public GameObject Active_NewFolder;
    public GameObject Active_Exit;
    public GameObject Active_FromMe;
    public GameObject Active_PRO;
    public GameObject ActiveXLS_Import;
    public GameObject Active_MyApp;
    public GameObject Active_Print;
    public GameObject Active_WarningWindow;
    public GameObject Active_DelWindow;
    public GameObject Active_SelectWindow;

    // для планшетов
    [SerializeField] private bool PAD_LANDSCAPE;
    [SerializeField] private GameObject Parts_PAD_LAND;
    [SerializeField] private GameObject Edging_PAD_LAND;
    [SerializeField] private GameObject Editor_PAD_LAND;
    [SerializeField] private Button RotateButton;
    [SerializeField] private Text StatusString;

    [SerializeField] private GameObject Menu;

    [SerializeField] private GameObject WinFon;
    public GameObject AutoCutPrefab;

    /// <summary>
    /// Id of the current window. It is 0 until the first ChangeWindow. Ids used in ChangeWindow: 1
    /// menu, 2 parameters, 3 parts, 4 remnants, 5 edging, 6 results, 7 editor, 8 cut modes,
    /// 11/12/13 SCT new/open/save dialog, 14 options, 16 PDF save dialog, 18 language, 20 exit, 21
    /// units, 22 PRO, 23 sheets, 24 device, 25 FromMe, 26 Excel open dialog, 27 Excel import, 29 my
    /// apps, 30 print, 50 start window.
    /// </summary>
    public int ActiveWindow = 0;
    /// <summary>
    /// Holds the previous window id. ChangeWindow updates it only when the id really changes, so
    /// rebuilding the same window leaves it as it was. ShowLastWindow reads it.
    /// </summary>
    public int LastWindow = 0;

    /// <summary>
    /// OnSelected clears all three slots before it sets a new edit text. GetSelected returns the
    /// first non-null slot in this order: edit text, input field, checkbox.
    /// </summary>
    public GameObject SelectedEditText;
    public GameObject SelectedInputField;
    public GameObject SelectedCheckBox;

    /// <summary>
    /// OnSelected captures the cell's text here. OffSelected compares against it and runs a redraw
    /// or a cell check only when the text has changed.
    /// </summary>
    string SelectedOldText = "";

    private int ActiveOrientation;
    public Rect FonRect;

    /// <summary>
    /// UpdateUIScale keeps this between 0.7 and 2.0. Update then saves it under the PlayerPrefs key
    /// SCALE_FACTOR.
    /// </summary>
    public float scaleFactor = 1.0f;
    
    /// <summary>
    /// Set_UI_To_Screen sets this before it rebuilds the current window. While it is true,
    /// ChangeWindow does not re-enable the menu.
    /// </summary>
    public bool ReloadWindow; 

    /// <summary>
    /// This property calls GetComponent on every access instead of caching the result, so it always
    /// reflects the GlobalParameters currently on this object.
    /// </summary>
    GlobalParameters GP
    {
        get { return this.gameObject.GetComponent<GlobalParameters>(); }

    }

    public string[] Sets_State_Strings = new string[16];
    public bool[] Sets_State_Toggle = new bool[8];

    public bool Sets_SheetsWindowON;

    public string[] Sets_State_Sheets;
    public string[] Parts_State_Strings;
    public string[] Snips_State_Strings;
    public int[] Edging_State;
    public string[] Edging_State_Strings;

    public bool Shift_is_Down;
    public bool XLS_DragON;
    public bool XLS_KeyDragON;
    public bool XLS_Select;
    public GameObject XLS_Start_KeySelected_Cell;

    /// <summary>
    /// These drag coordinates for the Excel import grid all start at -1, before any drag is
    /// recorded.
    /// </summary>
    public int StartRow_xlsDrag = -1;
    public int StartCol_xlsDrag = -1;
    public int EndRow_xlsDrag = -1;
    public int EndCol_xlsDrag = -1;
    public int oldEndRow_xlsDrag = -1;
    public int oldEndCol_xlsDrag = -1;

    /// <summary>
    /// CheckToggle ignores toggle changes until this is true. WMStart sets it last, so toggle
    /// changes made during startup do not open a second window.
    /// </summary>
    public bool WM_is_Started;

    /// <summary>
    /// Counts how many times ChangeWindow has instantiated the editor window (id 7).
    /// </summary>
    public int iter;

    #region Unity Static Flags for Screen Orientation

    /// <summary>
    /// These user32 functions exist only on Windows. SetFullScreenWindow and ShowAppWindow are the
    /// callers.
    /// </summary>
    [DllImport("user32.dll")]
    static extern bool SetWindowPos(System.IntPtr hwnd, int
    hWndInsertAfter, int x, int Y, int cx, int cy, int wFlags);
    [DllImport("user32.dll")]
    public static extern System.IntPtr FindWindow(string className,
    string windowName);
    [DllImport("user32.dll")]
    static extern bool MoveWindow(System.IntPtr hwnd, int x, int Y, int cx,
    int cy, bool Flag);
    [DllImport("user32.dll")]
    public static extern System.IntPtr GetClientRect(System.IntPtr
    hwnd, out RECT lpRect);

    [DllImport("user32.dll", SetLastError = true)]
    static extern bool GetWindowRect(System.IntPtr hwnd, out RECT lpRect);

    [DllImport("user32.dll")]
    static extern bool SetForegroundWindow(System.IntPtr hWnd);

    /// <summary>
    /// The four ints are in the order of the Win32 RECT (left, top, right, bottom), and a C# struct
    /// is laid out sequentially by default, so GetWindowRect can fill it directly.
    /// </summary>
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
    #endregion

    /// <summary>
    /// Recording the screen size here means FixedUpdate's first comparison does not treat the
    /// starting size as a resize.
    /// </summary>
    void Start()
    {
               
        FonTransform = Fon.transform;

        updateHeight = Screen.height;
        updateWidth = Screen.width; 

    }
    
    public void ShowUpdateInformationWindow()
    {
        // The update prefab is instantiated on its own: it is not parented under Fon, not stored
        // in Window and no reference to it is kept.
        GameObject newUpdatePAD_Window = Instantiate(Update_PAD) as GameObject;
    }
    
    /// <summary>
    /// Startup entry point. The order matters: apply scale, assign the prefabs, localize the
    /// labels, then open the first window. When the status is Updated, the start window (50) opens
    /// and the auto-save restore is skipped.
    /// </summary>
    public void WMStart(UpdateStatus updateStatus)
    {
        
        // The stored factor passes through the same clamping as the scale buttons. Defaults to 1
        // when nothing is stored.
        UpdateUIScale(PlayerPrefs.GetFloat("SCALE_FACTOR", 1f));
        // Besides reading FonRect, this runs SetUIPrefabs, which ChangeWindow needs in order to
        // have prefabs to instantiate. While ActiveWindow is still 0, its switch does nothing
        // else.
        Set_UI_To_Screen();            
        
        Localization();

        if (updateStatus == UpdateStatus.Updated)
        {
            ChangeWindow(50);
        }
        else
        {
            ChangeWindow(1);
            // WM_is_Started is still false here, so if this change reaches CheckToggle, it does
            // not call ChangeWindow(1) a second time.
            MenuToggle.isOn = true;

            if (this.gameObject.GetComponent<AutoSaveScript>() != null)
            {
                if (this.GP.AutoSaving)
                {
                    string new_path;
                    string new_file_name;
                    bool result;
                    string _AutoSavingName;

                    // LoadAutoSave returns the saved order and, through out parameters, the path
                    // and file name it belonged to, its auto-saving name, and whether loading
                    // succeeded.
                    Order newOrder = this.gameObject.GetComponent<AutoSaveScript>().LoadAutoSave(out new_path, out new_file_name, out result, out _AutoSavingName);

                    if (result)
                    {
                        // Both tests must pass. The order is reopened under its own path and name
                        // only when the path is not persistentDataPath and the name is not the
                        // auto-save file name. For example, a path equal to persistentDataPath
                        // always takes the else branch, whatever the file name.
                        if (!new_path.Equals(Application.persistentDataPath) && !new_file_name.Equals("SC_Auto_Saving46.sct"))
                        {
                            this.GP.Set_Order(newOrder, new_path, new_file_name);
                        }
                        else
                        {
                            // Otherwise the order is loaded with an empty file name, and the
                            // active project path is set to the Progects folder.
                            this.GP.Set_Order(newOrder, this.GP.PATHES.Progects, "");
                            this.GP.PATHES.Active_Project_Path = this.GP.PATHES.Progects;
                        }
                        // The restored order is saved again straight after it is loaded.
                        this.gameObject.GetComponent<AutoSaveScript>().Save(true);
                    }

                }
            }
        }

        // Set only after the first window is open, which is why toggle events raised during
        // startup are ignored.
        WM_is_Started = true;       
    }


    /// <summary>
    /// Re-reads all nine tab and button labels for the current GP.LNG, using LNG.GetPhrase with a
    /// fixed key for each.
    /// </summary>
    public void Localization()
    {
        MenuText.text = LNG.GetPhrase("k_menu", this.GP.LNG);
        SaveText.text = LNG.GetPhrase("k_save", this.GP.LNG);
        ParamsText.text = LNG.GetPhrase("k_parameters", this.GP.LNG);
        PartsText.text = LNG.GetPhrase("k_parts", this.GP.LNG);
        RemnantsText.text = LNG.GetPhrase("k_snips", this.GP.LNG);
        EdgingText.text = LNG.GetPhrase("k_edges_grooves", this.GP.LNG);
        ResultsText.text = LNG.GetPhrase("k_results", this.GP.LNG);
        EditorText.text = LNG.GetPhrase("k_editor", this.GP.LNG); 
        PrintText.text = LNG.GetPhrase("k_print", this.GP.LNG);       
                       
    }
    
    /// <summary>
    /// Задает размер рабочего поля и перестраивает активное окно под него
    /// </summary>
    public void Set_UI_To_Screen()        
    {
        // Windows are stretched to this cached rectangle, so it must be read before the window is
        // rebuilt below.
        FonRect = Fon.GetComponent<RectTransform>().rect;

        SetUIPrefabs();
        // Rebuilds the current window to fit the new work area. Ids 2 and 4 save their state first
        // so the new instance can pick it up. Ids 3 and 5 are rebuilt without that step. Id 50 is
        // only resized. The menu and other ids are left unchanged.
        switch (ActiveWindow)
        {
            case 2:  //Параметры
                {
                    // Must run before ChangeWindow, because ChangeWindow destroys this window.
                    this.Window.GetComponent<ParametersScript>().SaveState();
                    this.ReloadWindow = true;
                    
                    // Calling with the same id skips ChangeWindow's read-back step (window equals
                    // ActiveWindow), so the window is destroyed and instantiated again without any
                    // validation.
                    ChangeWindow(ActiveWindow);

                    
                    break;
                }            
            case 3:  //Детали
                {
                    this.ReloadWindow = true;
                    ChangeWindow(ActiveWindow);
                    break;
                }
            case 4:  //Остатки
                {
                    this.Window.GetComponent<SnipsWindowScript>().SaveState();
                    this.ReloadWindow = true;

                    ChangeWindow(ActiveWindow);
                    break;
                }
            case 5:  //Кромкооблицовочный станок
                {
                    this.ReloadWindow = true;
                    ChangeWindow(ActiveWindow);
                    break;
                }
            
            case 50:
                {
                    // Pins the window to the left and top edges of its parent, with Fon's width
                    // and height, so it fills Fon.
                    this.Window.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, this.FonRect.width);
                    this.Window.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, this.FonRect.height);
                    break;
                }
                
            case 0:  //Меню
            case 1:  //Меню
                {
                    break;
                }
        }
    }
    
    /// <summary>
    /// Points each Active_ slot at its tablet prefab. Parts, edging and editor use the landscape
    /// variants, and the menu slot takes FileMenu_PAD.
    /// </summary>
    public void SetUIPrefabs()
    {        
                
        Active_Menu = FileMenu_PAD;
        Active_AppOptions = AppOptions_PAD;
        Active_FileDialog = FileDialog_PAD;            
        Active_Parameters = Parameters_PAD;
        Active_Sheets = Sheets_PAD;
        Active_Snips = Snips_PAD;
        Active_Results = Results_PAD;
        Active_Cut = Cut_PAD;
        Active_LNG = LNG_PAD;
        Active_Units = Units_PAD;
        Active_Device = Device_PAD;
        Active_NewFolder = NewFolder_PAD;
        Active_Exit = Exit_PAD;
        Active_WarningWindow = Warning_PAD;
        Active_DelWindow = Del_PAD;
        Active_SelectWindow = Select_PAD;

        // Для планшетов
        
        Active_Edging = Edging_PAD_LAND;            
        Active_Editor = Editor_PAD_LAND;
        Active_Parts = Parts_PAD_LAND;
        
        ActiveXLS_Import = XLS_Import;                   
        Active_MyApp = MyApps_Window;
        Active_Print = Print_PAD;                    
        
    }

    /// <summary>
    /// Снимает выделение с выделенного в данный момент объекта (EditObject, Toggle или Input Field)
    /// </summary>

    public void OffSelected()
    {
        // Restores the cell to its unselected look. If the text changed since OnSelected, it also
        // lets the owning window react. All three selection slots are cleared.
        if (this.SelectedEditText != null)
        {
            if (ActiveWindow == 27)
            {
                // In the Excel import window, a cell that lies inside the selection rectangle goes
                // back to hColor instead of white, so deselecting it keeps the rectangle visible.
                if (XLS_Select && this.Window.GetComponent<XlsImportScript>().CheckCellInSelectedRect(SelectedEditText))
                {
                    SelectedEditText.transform.parent.GetComponent<Image>().color = hColor;
                }
                else
                {
                    SelectedEditText.transform.parent.GetComponent<Image>().color = Color.white;
                }                
            }
            else
            {
                // GetComponentInParent searches this object and then its ancestors. It finds the
                // nearest Image, which is the cell background.
                SelectedEditText.GetComponentInParent<Image>().color = Color.white;  
            }
            
            SelectedEditText.GetComponentInChildren<BlinkScript>().selected = false;
            SelectedEditText.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;

            // Example: a parts cell that held "600" and now holds "650" triggers PartsTableDraw. A
            // cell left unchanged triggers nothing.
            if (!SelectedEditText.GetComponent<Text>().text.Equals(this.SelectedOldText))
            {
                if (ActiveWindow == 3)
                {
                    this.Window.GetComponent<PartsWindowScript>().PartsTableDraw();
                }
                else if(ActiveWindow == 2)
                {
                    this.Window.GetComponent<ParametersScript>().CheckCell(SelectedEditText);

                }
            }
           
            SelectedEditText = null;

        }

        if (this.SelectedInputField != null)
        {
            // Ends text editing on the field before its background is reset to white.
            this.SelectedInputField.GetComponent<InputField>().DeactivateInputField();
            this.SelectedInputField.transform.parent.GetComponent<Image>().color = Color.white;    
            SelectedInputField = null;
        }

        if (this.SelectedCheckBox != null)
        {
            this.SelectedCheckBox.GetComponentInChildren<Image>().color = Color.white;
            SelectedCheckBox = null;
        }

    }

    /// <summary>
    /// Selects the edit text that has the given name. Any current selection is cleared first.
    /// GameObject.Find searches only active objects and returns the first match, so the name should
    /// be unique among them.
    /// </summary>
    public void OnSelected(string name)
    {
        if ((this.SelectedEditText != null) || (this.SelectedInputField != null) || (this.SelectedCheckBox != null))
        {
            OffSelected();
        }
        
        SelectedEditText = GameObject.Find(name);

        // If no object is found, nothing is selected, because the previous selection has already
        // been cleared above.
        if (SelectedEditText != null)
        {
            switch (ActiveWindow)
            {
                case 3:
                    {
                        // When the parts window is showing its small parameters panel, the cell is
                        // not highlighted; it only blinks and is realigned.
                        if (this.Window.GetComponent<PartsWindowScript>().SmallParamsShow == false)
                        {
                            SelectedEditText.GetComponentInParent<Image>().color = hColor;
                        }
                        break;
                    }
                case 4:
                    {
                        SelectedEditText.GetComponentInParent<Image>().color = hColor;
                        break;
                    }
                case 27:
                    {
                        // This is the reverse of OffSelected. A cell inside the highlighted
                        // selection rectangle turns white so the focused cell still stands out,
                        // and any other cell turns hColor.
                        if (XLS_Select && this.Window.GetComponent<XlsImportScript>().CheckCellInSelectedRect(SelectedEditText))
                        {
                            SelectedEditText.transform.parent.GetComponent<Image>().color = Color.white;
                        }
                        else
                        {
                            SelectedEditText.transform.parent.GetComponent<Image>().color = hColor;
                        }
                        break;
                    }
            }
            
            // Every window gets the blinking marker and right alignment while a cell is being
            // edited. OffSelected turns these back to off and centered.
            SelectedEditText.GetComponentInChildren<BlinkScript>().selected = true;
            SelectedEditText.GetComponent<Text>().alignment = TextAnchor.MiddleRight;
            SelectedOldText = SelectedEditText.GetComponent<Text>().text;
        }
    }

    /// <summary>
    /// Returns one selected object, checked in this order: edit text, then input field, then
    /// checkbox. Returns null when nothing is selected.
    /// </summary>
    public GameObject GetSelected()
    {
        GameObject Selected = null;

        if (this.SelectedEditText != null)
        {
            Selected = this.SelectedEditText;
        }
        else if (SelectedInputField != null)
        {
            Selected = SelectedInputField;
        }
        else if (SelectedCheckBox != null)
        {
            Selected = SelectedCheckBox;
        }

        return Selected;
    }
    
    /// <summary>
    /// Enables (true) or disables (false) every tab toggle plus the Save and Print buttons at once.
    /// ChangeWindow passes false for the auxiliary windows.
    /// </summary>
    public void OnOffMenu(bool f)
    {
        MenuToggle.interactable = f;
        ParamsToggle.interactable = f;
        PartsToggle.interactable = f;
        RemnantsToggle.interactable = f;
        EdgingToggle.interactable = f;
        ResultsToggle.interactable = f;
        EditorToggle.interactable = f;
        SaveButton.interactable = f;
        PrintButton.interactable = f;
    }

    /// <summary>
    /// Click_Print calls this so that no tab stays selected while the print window is open.
    /// </summary>
    void AllTogglesSetOff()
    {
        this.MenuToggle.isOn = false;
        this.ParamsToggle.isOn = false;
        this.PartsToggle.isOn = false;
        this.RemnantsToggle.isOn = false;
        this.EdgingToggle.isOn = false;
        this.ResultsToggle.isOn = false;
        this.EditorToggle.isOn = false;
    }

    /// <summary>
    /// First repaints the labels: all black, then white for the first toggle found on, checked in
    /// the order menu, parameters, parts, remnants, edging, results, editor. A window switch
    /// happens only when the toggle matching the given id is on. For example, window 3 with
    /// PartsToggle off does nothing.
    /// </summary>
    public void CheckToggle(int window)
    {
        this.MenuText.color = Color.black;
        this.ParamsText.color = Color.black;
        this.PartsText.color = Color.black;
        this.RemnantsText.color = Color.black;
        this.EdgingText.color = Color.black;
        this.ResultsText.color = Color.black;
        this.EditorText.color = Color.black;
        
        if (this.MenuToggle.isOn)
        {
            this.MenuText.color = Color.white;                
        }
        else if (this.ParamsToggle.isOn)
        {
            this.ParamsText.color = Color.white;                
        }
        else if (this.PartsToggle.isOn)
        {
            this.PartsText.color = Color.white;                
        }
        else if (this.RemnantsToggle.isOn)
        {
            this.RemnantsText.color = Color.white;                
        }
        else if (this.EdgingToggle.isOn)
        {
            this.EdgingText.color = Color.white;                
        }
        else if (this.ResultsToggle.isOn)
        {
            this.ResultsText.color = Color.white;                
        }
        else if (this.EditorToggle.isOn)
        {
            this.EditorText.color = Color.white;
        }     
        

        if (this.WM_is_Started)
        {
            if (window == 1)
            {
                if (this.MenuToggle.isOn)
                {
                    ChangeWindow(window);
                }
            }
            else if (window == 2)
            {
                if (this.ParamsToggle.isOn)
                {
                    ChangeWindow(window);
                }

            }
            else if (window == 3)
            {
                if (this.PartsToggle.isOn)
                {
                    ChangeWindow(window);
                }
            }
            else if (window == 4)
            {
                if (this.RemnantsToggle.isOn)
                {
                    ChangeWindow(window);
                }
            }
            else if (window == 5)
            {
                if (this.EdgingToggle.isOn)
                {
                    ChangeWindow(window);
                }
            }
            else if (window == 6)
            {
                if (this.ResultsToggle.isOn)
                {
                    ChangeWindow(window);
                }
            }
            else if (window == 7)
            {
                if (this.EditorToggle.isOn)
                {
                    ChangeWindow(window);
                }
            }
        }
    }        

    /// <summary>
    /// Меняет видимость окна
    /// </summary>
    /// <param name="window">Тип окна</param>
    public void ChangeWindow(int window)
    {
        // Logs the old, new and last window ids.
        D("old window = " + this.ActiveWindow + " new window = " + window + " LastWindow = " + this.LastWindow);
        // Deselecting first lets OffSelected run any redraw or cell check against the old window
        // while it still exists.
        if (this.GetSelected() != null)
        {
            OffSelected();
        }

        // Data is read back only on a real switch. Rebuilding the same id through Set_UI_To_Screen
        // skips this, so a failed validation cannot block a rebuild.
        if (window != this.ActiveWindow)  // не забыть это условие!
        {                        
            // The outgoing window writes its data back. For ids 2, 3 and 4, a false result keeps
            // that window open and cancels the switch. For ids 5 and 7 the switch always goes
            // ahead.
            switch (ActiveWindow)
            {
                case 2:  // Параметры
                    {                        
                        if (!this.Window.GetComponent<ParametersScript>().ReadParameters())
                        {
                            this.OldWindowIsClosed = false;
                        }
                        
                        break;
                    }
                case 3:  // Детали
                    {
                        if (!this.Window.GetComponent<PartsWindowScript>().ReadParts())
                        {
                            this.OldWindowIsClosed = false;
                        }
                        
                        break;
                    }
                case 4:  // Остатки
                    {
                        if (!this.Window.GetComponent<SnipsWindowScript>().ReadSnips())
                        {
                            this.OldWindowIsClosed = false;
                        }
                        break;
                    }
                case 5:  // Кромкооблицовочный станок
                    {
                        this.Window.GetComponent<EdgingWindowScript>().ReadEdgesAndSlots(null, null);
                        break;
                    }
                case 7:  // Редактор
                    {
                        this.Window.GetComponent<EditorWindowScript>().SaveActiveSheet();                        
                        break;
                    }
            }
        }
        
        if (OldWindowIsClosed)
        {
            // On a normal switch the menu is enabled here, and the cases below disable it again
            // for auxiliary windows. During a rebuild the menu state stays as it was.
            if (!ReloadWindow)
            {
                OnOffMenu(true);
            }            
            
            // DestroyImmediate removes the old window during this call rather than at the end of
            // the frame, so the old and new windows never exist in the hierarchy together.
            DestroyImmediate(Window);
            
            // Example: moving from parts (3) to the open dialog (12) sets LastWindow to 3 and
            // ActiveWindow to 12. Rebuilding 3 as 3 leaves LastWindow unchanged.
            if (window != ActiveWindow)
            {
                LastWindow = ActiveWindow;
            }            
            ActiveWindow = window;
                       
            // Asks FixedUpdate to run a full garbage collection after the old window has been
            // destroyed.
            GC_Collect_Call = true;
            
            // Ids with an empty case (9, 10, 15, 17, 19, 28), and ids not listed, create nothing.
            // Window still refers to the destroyed object, which Unity's equality treats as null,
            // so the parenting step is skipped while ActiveWindow still takes the new id.
            switch (window)
            {
                case 1:
                    {
                        Window = Instantiate(Active_Menu) as GameObject;                        
                        break;
                    }
                case 2:  //Параметры
                    {
                        Window = Instantiate(Active_Parameters) as GameObject;                        
                        break;
                    }
                case 3:  //Детали
                    {
                        Window = Instantiate(Active_Parts);                       
                        break;
                    }
                case 4:  //Остатки
                    {
                        Window = Instantiate(Active_Snips) as GameObject;                        
                        break;
                    }
                case 5:  //Кромки
                    {
                        Window = Instantiate(Active_Edging) as GameObject;
                        break;
                    }
                case 6:  //Результат
                    {
                        Window = Instantiate(Active_Results) as GameObject;
                        break;
                    }
                case 7:  //Редактор
                    {                        
                        Window = Instantiate(Active_Editor) as GameObject;                        
                        // Incremented only when the editor window is created.
                        this.iter++;
                        break;
                    }
                case 8:  //Режимы
                    {                        
                        Window = Instantiate(Active_Cut) as GameObject;
                        // The cut-modes window explicitly keeps the menu enabled.
                        this.OnOffMenu(true);
                        break;
                    }
                case 9:  //Экспорт
                    {                                                 
                        break;
                    }
                case 10:  //Импорт
                    {
                        break;
                    }
                case 11:  //Открыть/Сохранить
                    {
                        Window = Instantiate(Active_FileDialog);
                        // Ids 11, 12 and 13 share the file dialog prefab and differ only in the
                        // mode passed to Init: new, open or save for SCT files. Ids 16 and 26
                        // reuse it for saving PDF and opening XLS.
                        Window.GetComponent<NewDialogScript>().Init(FileDialogType.New, FileType.SCT);

                        break;
                    }
                case 12:  //Открыть/Сохранить
                    {
                        Window = Instantiate(Active_FileDialog);
                        Window.GetComponent<NewDialogScript>().Init(FileDialogType.Open, FileType.SCT);

                        break;
                    }
                case 13:  //Открыть/Сохранить
                    {
                        Window = Instantiate(Active_FileDialog);
                        Window.GetComponent<NewDialogScript>().Init(FileDialogType.Save, FileType.SCT);
                        break;
                    }
                case 14:  //Настройки
                    {
                        Window = Instantiate(Active_AppOptions);
                        // From here on, each case except 50 disables the menu. It is enabled again
                        // by the next normal ChangeWindow or by ShowLastWindow.
                        this.OnOffMenu(false);
                        break;
                    }
                case 15:  //Задание приема
                    {
                        break;
                    }
                case 16:  //Экспорт в PDF
                    {
                        Window = Instantiate(Active_FileDialog);
                        Window.GetComponent<NewDialogScript>().Init(FileDialogType.Save, FileType.PDF);
                        this.OnOffMenu(false);
                        break;
                    }
                case 17:  //Задание приема из ЕНТЕР
                    {
                        break;
                    }
                case 18:  //Язык
                    {                      
                        Window = Instantiate(Active_LNG);
                        this.OnOffMenu(false);
                        break;
                    }
                case 50:  //Окно запуска программы - выбор языка
                    {
                        Window = Instantiate(StartWindow) as GameObject;
                        this.OnOffMenu(false);
                        break;
                    }
                case 19:  //Помощь
                    {
                        break;
                    }
                case 22:  //Поддержка
                    {                       
                        Window = Instantiate(Active_PRO);
                        this.OnOffMenu(false);
                        break;
                    }
                case 20:  //Выход
                    {                        
                        Window = Instantiate(Active_Exit);
                        this.OnOffMenu(false);
                        break;
                    }
                case 21:  //Единацы измерения
                    {                        
                        Window = Instantiate(Active_Units);
                        this.OnOffMenu(false);
                        break;
                    }
                case 24: //Устройство
                    {                        
                        Window = Instantiate(Active_Device);
                        this.OnOffMenu(false);
                        break;
                    }
                case 23:  //Листы
                    {                       
                        Window = Instantiate(Active_Sheets);
                        this.OnOffMenu(false);
                        break;
                    }                 
                case 25:  //Об авторе
                    {
                      
                        Window = Instantiate(Active_FromMe);
                        this.OnOffMenu(false);
                        break;

                    }
                case 26:  //Открыть (файл Excel для импорта)
                    {

                        Window = Instantiate(Active_FileDialog);
                        Window.GetComponent<NewDialogScript>().Init(FileDialogType.Open, FileType.XLS);
                        this.OnOffMenu(false);
                        break;
                    }
                case 27:  //XLS_Import
                    {

                        Window = Instantiate(ActiveXLS_Import);
                        this.OnOffMenu(false);
                        break;
                    }               
                case 29:  // Мои апплдикации
                    {                        
                        Window = Instantiate(Active_MyApp);
                        this.OnOffMenu(false);
                        break;

                    }
                case 30:  // Режимы печати
                    {
                        Window = Instantiate(Active_Print);
                        this.OnOffMenu(false);
                        break;

                    }
                case 28:  // Диалоговые окна
                    {
                        break;
                    }                
            }

            if (Window != null)
            {   
                // Passing false for worldPositionStays keeps the prefab's local layout, now
                // relative to Fon.
                Window.transform.SetParent(this.Fon.transform, false);
                
                // Stretches the new window over the whole of Fon.
                SetWindowSize(Window);
            }
           
        }        
        else
        {
            // The switch was cancelled, so the tab of the window that stayed open is turned back
            // on. The tab bar then matches the window still on screen, and ActiveWindow is
            // unchanged.
            switch (ActiveWindow)
            {
                case 2:
                    {
                        ParamsToggle.isOn = true;
                        break;
                    }
                case 3:
                    {
                        PartsToggle.isOn = true;
                        break;
                    }
                case 4:
                    {
                        RemnantsToggle.isOn = true;
                        break;
                    }                                            
            }
        }

        // Reset here so that each ChangeWindow call starts from a state where closing is allowed.
        OldWindowIsClosed = true;

    }

    /// <summary>
    /// Returns to LastWindow. Ids 1 to 7 go through their tab toggles, so the tab bar and window
    /// change together, and any other id is opened directly. When LastWindow is 0, the current
    /// window is destroyed and the menu is enabled, with ActiveWindow left as it was. The argument
    /// is not read.
    /// </summary>
    public void ShowLastWindow(int u)
    {
        D("ShowLastWindow " + this.LastWindow);
        if (this.LastWindow != 0)
        {
            switch (this.LastWindow)
            {
                case 1:
                    {
                        this.MenuToggle.isOn = true;
                        break;
                    }
                case 2:
                    {
                        this.ParamsToggle.isOn = true;
                        break;
                    }
                case 3:
                    {
                        this.PartsToggle.isOn  = true;
                        break;
                    }
                case 4:
                    {
                        this.RemnantsToggle.isOn = true;
                        break;
                    }
                case 5:
                    {
                        this.EdgingToggle.isOn = true;
                        break;
                    }
                case 6:
                    {
                        this.ResultsToggle.isOn = true;
                        break;
                    }
                case 7:
                    {
                        this.EditorToggle.isOn = true;
                        break;
                    }
                default:
                    {
                        this.ChangeWindow(this.LastWindow);
                        break;
                    }
            }
        }
        else
        {
            if (this.Window != null)
            {   
                OnOffMenu(true);
                DestroyImmediate(this.Window);
            }
        }
        
    }

    /// <summary>
    /// Forces one of the tabs 1 to 4 to open. A toggle that is already on is switched off and on so
    /// its change event still fires. Other ids are ignored.
    /// </summary>
    public void ShowWindow(int window)
    {
        switch (window)
        {
            case 1:
                if (this.MenuToggle.isOn)
                {
                    this.MenuToggle.isOn = false;
                    this.MenuToggle.isOn = true;
                }
                else
                {
                    this.MenuToggle.isOn = true;
                }
                break;
                
            case 2:
                if (this.ParamsToggle.isOn)
                {
                    this.ParamsToggle.isOn = false;
                    this.ParamsToggle.isOn = true;
                }
                else
                {
                    this.ParamsToggle.isOn = true;
                }
                break;
            case 3:
                if (this.PartsToggle.isOn)
                {
                    this.PartsToggle.isOn = false;
                    this.PartsToggle.isOn = true;
                }
                else
                {
                    this.PartsToggle.isOn = true;
                }
                break;
            case 4:
                if (this.RemnantsToggle.isOn)
                {
                    this.RemnantsToggle.isOn = false;
                    this.RemnantsToggle.isOn = true;
                }
                else
                {
                    this.RemnantsToggle.isOn = true;
                }
                break;
        }
    }



    /// <summary>
    /// Reads the current window's data back first; if that read fails, nothing is saved and no
    /// message appears. A project that has a name is saved in place and a message shows the result;
    /// a project without a name opens the save dialog (13) instead.
    /// </summary>
    public void ClickSaveButton()
    {
        bool result1 = false;


        switch (this.ActiveWindow)
        {
            case 2:  // Параметры
                result1 = this.Window.GetComponent<ParametersScript>().ReadParameters();
                break;
            case 3:  // Детали
                result1 = this.Window.GetComponent<PartsWindowScript>().ReadParts();
                break;
            case 4:  // Остатки
                result1 = this.Window.GetComponent<SnipsWindowScript>().ReadSnips();
                break;
            case 5:  // Кромки
                this.Window.GetComponent<EdgingWindowScript>().ReadEdgesAndSlots(null, null);
                result1 = true;
                break;
            default:
                result1 = true;
                break;
        }

        if (result1)
        {
            if (!string.IsNullOrEmpty(GP.Project_Name))
            {
                string description;
                // Save returns whether it succeeded, and that picks which localized text the
                // message shows. If the key is missing from Lng_, TryGetValue leaves description
                // null.
                if (this.gameObject.GetComponent<AutoSaveScript>().Save(false))   // false - будет создано уведомление
                {
                    this.GP.Lng_.TryGetValue("k_file_saved", out description);
                }

                else
                {
                    this.GP.Lng_.TryGetValue("k_error", out description);
                }
                GameObject newWarning = Instantiate(Active_WarningWindow);
                newWarning.GetComponent<WarningScript>().SetMessage("", description);

            }
            else
            {
                this.gameObject.GetComponent<WindowsManager>().ChangeWindow(13); //Save         
            }
        }
    }

    /// <summary>
    /// Turns off every tab, reads the current window's data back and then opens the print window
    /// (30). The edging read (5) and windows without a read step always count as successful.
    /// </summary>
    public void Click_Print()
    {
        AllTogglesSetOff();
        bool result1 = true;
        switch (this.ActiveWindow)
        {
            case 2:  // Параметры
                result1 = this.Window.GetComponent<ParametersScript>().ReadParameters();
                break;
            case 3:  // Детали
                result1 = this.Window.GetComponent<PartsWindowScript>().ReadParts();
                break;
            case 4:  // Остатки
                result1 = this.Window.GetComponent<SnipsWindowScript>().ReadSnips();
                break;
            case 5:  // Кромки
                this.Window.GetComponent<EdgingWindowScript>().ReadEdgesAndSlots(null, null);
                break;
        }

        if (result1)
        {
            this.gameObject.GetComponent<WindowsManager>().ChangeWindow(30);
        }


    }

    /// <summary>
    /// Stretches Window to Fon's current rectangle, anchored at Fon's top-left edges. The check
    /// skips windows that do not exist or have been destroyed.
    /// </summary>
    private void SetWindowSize(GameObject window)
    {
        if (!Equals(this.Window, null))
        {
            Window.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, this.Fon.GetComponent<RectTransform>().rect.width);
            Window.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, this.Fon.GetComponent<RectTransform>().rect.height);
        }
    }

    /// <summary>
    /// Set by UpdateUIScale and cleared by the next Update, so the resize and the PlayerPrefs write
    /// happen once per scale change.
    /// </summary>
    private bool updateScaleFactor = false;

    /// <summary>
    /// Runs one frame after a scale change. It re-reads Fon's rectangle after the CanvasScaler
    /// update, re-fits the window and saves the factor.
    /// </summary>
    void Update(){
        if (updateScaleFactor)
        {
            FonRect = Fon.GetComponent<RectTransform>().rect;
            SetWindowSize(Window);            
            PlayerPrefs.SetFloat("SCALE_FACTOR", scaleFactor);
            updateScaleFactor = false;
        }
    }

    public void ScaleUI_Up()
    {
        // Each step is 0.1. UpdateUIScale clamps the result, so pressing this at 2.0 leaves the
        // scale at 2.0.
        UpdateUIScale(scaleFactor + 0.1f);   
    }
    
    public void ScaleUI_Down()
    {
        UpdateUIScale(scaleFactor - 0.1f);        
    }
    
    /// <summary>
    /// The test multiplies by 100 and truncates to int. For example, 2.05 gives 205, which is above
    /// 200, so the scale becomes 2.0. Going down from 0.7 gives 0.6, which becomes 60, below 70, so
    /// the scale becomes 0.7. Because of truncation, a value such as 2.009 gives 200 and is kept as
    /// it is.
    /// </summary>
    public void UpdateUIScale(float newScale)
    {
        if ((int)(newScale * 100) > 200) 
        { 
            newScale = 2f; 
        }
        else if ((int)(newScale * 100) < 70)
        {
            newScale = 0.7f;
        }
        scaleFactor = newScale;
        Canvas.GetComponent<CanvasScaler>().scaleFactor = scaleFactor;
        updateScaleFactor = true;
    }
                
    private int updateHeight;
    private int updateWidth;

    /// <summary>
    /// Checks the screen size on every physics step. On a change it re-fits the window and, in the
    /// parts window, the small parameters panel if it is showing. It also runs any garbage
    /// collection that ChangeWindow requested.
    /// </summary>
    private void FixedUpdate()
    {
        if (Screen.height != updateHeight || Screen.width != updateWidth)
        {            
            FonRect = Fon.GetComponent<RectTransform>().rect;
            SetWindowSize(Window);

            if (this.ActiveWindow == 3)
            {
                if (this.Window.GetComponent<PartsWindowScript>() != null)
                {
                    if (this.Window.GetComponent<PartsWindowScript>().SmallParamsShow)
                    {
                        // Found by name, so this only works while that panel is active in the
                        // scene.
                        GameObject SmallWindow = GameObject.Find("SmallParamsWindow");
                        if (SmallWindow != null)
                        {
                            SmallWindow.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, this.FonRect.width);
                            SmallWindow.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, this.FonRect.height);
                        }

                    }
                }
            }

            // Storing the new size means each resize is handled only once.
            updateHeight = Screen.height; updateWidth = Screen.width;
        }

        if (FullScreenON)
        {
            FullScreenON = false;
        }

        if (GC_Collect_Call)
        {
            // Blocks until pending finalizers have run. It runs at most once per physics step,
            // however many window switches happened before it.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            GC_Collect_Call = false;
        }
    }

    /// <summary>
    /// On Windows, fits the Unity window to the first active display minus the taskbar. It compares
    /// the taskbar rectangle with the display edges to decide where the taskbar sits, and then
    /// widens the window to make up for its frame. If the taskbar matches none of the four layouts,
    /// the window is 1024 by 650 at position 0,0.
    /// </summary>
    public static void SetFullScreenWindow()
    {
        #region Task

        RECT Taskbar;
        // The taskbar window is located by its class name, and its screen rectangle is read.
        GetWindowRect(FindWindow("Shell_traywnd", null), out Taskbar);

        int sc = 0;
        // Picks the first display that is active, or index 0 if none is. Setting i to the display
        // count ends the loop.
        for (int i = 0; i < UnityEngine.Display.displays.Length; i++)
        {
            if (UnityEngine.Display.displays[i].active)
            {
                sc = i;
                i = UnityEngine.Display.displays.Length;
            }
        }

        int WindowSizeX = UnityEngine.Display.displays[sc].systemWidth;
        int WindowSizeY = UnityEngine.Display.displays[sc].systemHeight;

        int Pos_x = 0;
        int Pos_y = 0;
        int Win_Width = 1024;
        int Win_Height = 650;
        int Frame = 0;             

        //Определяем размер окна на основе положения панели задач
        if (Taskbar.Left == 0 && Taskbar.Top != 0 && Taskbar.Right == WindowSizeX && Taskbar.Bottom == WindowSizeY)
        {
            //вариант 1, панель пытается отобразиться вверху
            Pos_x = 0;
            Pos_y = 0;            
            Win_Width = WindowSizeX;
            // This branch matches a taskbar running along the whole bottom edge. Example:
            // 1920x1080 with the taskbar top at 1040 gives a 1920x1039 window at 0,0.
            Win_Height = Taskbar.Top - 1;
        }       
        else if (Taskbar.Left == 0 && Taskbar.Top == 0 && Taskbar.Right == WindowSizeX && Taskbar.Bottom != WindowSizeY)
        {
            //вариант 2, панель пытается отобразиться внизу
            Pos_x = 0;
            // This branch matches a taskbar along the top edge. Example: taskbar bottom 40 on a
            // 1080-pixel screen puts the window at y 41 with height 1039.
            Pos_y = Taskbar.Bottom + 1;
            Win_Width = WindowSizeX;
            Win_Height = WindowSizeY - Taskbar.Bottom - 1;
        }
        else if (Taskbar.Left == 0 && Taskbar.Top == 0 && Taskbar.Right != WindowSizeX && Taskbar.Bottom == WindowSizeY)
        {
            //вариант 3, панель пытается отобразиться справа
            Pos_x = Taskbar.Right + 1;
            Pos_y = 0;
            Win_Width = WindowSizeX - Taskbar.Right - 1;
            Win_Height = WindowSizeY;
        }
        else if (Taskbar.Left != 0 && Taskbar.Top == 0 && Taskbar.Right == WindowSizeX && Taskbar.Bottom == WindowSizeY)
        {
            //вариант 4, панель пытается отобразиться слева
            Pos_x = 0;
            Pos_y = 0;
            Win_Width = Taskbar.Left - 1;
            Win_Height = WindowSizeY;
        }
        

        // The application window is found by its title, which is assumed to equal
        // Application.productName.
        System.IntPtr hwnd = FindWindow(null, Application.productName);
        RECT SetWindow;
        GetWindowRect(hwnd, out SetWindow);
        // Frame is half the difference between the outer window width and the client width.
        // Example: 1040 outer and 1024 client give 8, so the window moves 8 pixels left and grows
        // 16 pixels wider.
        Frame = (int)(SetWindow.Right - SetWindow.Left - UnityEngine.Screen.width) / 2;
        int size_Y = (int)(SetWindow.Bottom - SetWindow.Top - UnityEngine.Screen.height);

        if (Frame != 0)
        {
            Pos_x = Pos_x - Frame;
            Win_Width = Win_Width + 2 * Frame;
        }

        // When the outer height differs from the client height, the height grows by Frame.
        if (size_Y != 0)
        {
            Win_Height = Win_Height + Frame;
        }

        // The screen is switched to windowed mode before the move, so the size set by MoveWindow
        // applies to a normal window.
        UnityEngine.Screen.fullScreenMode = UnityEngine.FullScreenMode.Windowed;
        MoveWindow(hwnd, Pos_x, Pos_y, Win_Width, Win_Height, true);

        #endregion    
    }

    private bool FullScreenON = false;

    /// <summary>
    /// Only in the Windows player, brings the main window of the given process to the foreground.
    /// Process.GetProcessById throws ArgumentException when no process has that id. A zero handle
    /// means the process has no main window, and that case is only logged.
    /// </summary>
    public void ShowAppWindow(int processId)
    {
        D("ShowAppWindow " + processId);

        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // Получаем главное окно процесса
            System.IntPtr windowHandle = Process.GetProcessById(processId).MainWindowHandle;

            if (windowHandle != System.IntPtr.Zero)
            {
                // Отображаем первый экземпляр приложения, делая его окно активным
                SetForegroundWindow(windowHandle);

                D("Switched focus to the first instance.");
            }
            else
            {
                D("Failed to bring the first instance to the foreground.");
            }
        }
    }

    void Awake()
    {
               
    }

    /// <summary>
    /// Shows or hides the debug window, but only while Debug_ON is true.
    /// </summary>
    public void ShowCloseDebugWindow()
    {
        if (Debug_ON)
        {
            if (Debug_Window.activeSelf)
            {
                Debug_Window.SetActive(false);
            }
            else
            {
                Debug_Window.SetActive(true);
            }
        }
    }

    public bool exit = true;

    /// <summary>
    /// Sets exit before quitting. Application.Quit is ignored while running inside the Unity
    /// editor.
    /// </summary>
    public void ForceCloseApp()
    {
        exit = true;
        Application.Quit();
    }

    /// <summary>
    /// ChangeWindow sets this and FixedUpdate clears it after collecting, so garbage collection
    /// happens outside the switch itself.
    /// </summary>
    private bool GC_Collect_Call = false;

    /// <summary>
    /// Every log line in this class goes through here to DebSK.D.
    /// </summary>
    private void D(string str)
    {
        DebSK.D(str);

    }

}
