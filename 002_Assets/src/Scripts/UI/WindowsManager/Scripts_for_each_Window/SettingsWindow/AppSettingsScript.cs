/*
 * Runs the application settings window, whose menu toggles show one of four panels: units,
 * language, folders and reset. Start finds the GI object, takes its GlobalParameters and current
 * order, localizes the texts and sets the toggles to the current units and language. Changing
 * language takes two steps: a toggle change only previews this window in the chosen language, and
 * LNG_Apply_Click writes the code, phrase dictionary and flag into GlobalParameters and
 * relocalizes all windows. Units_Apply converts the order and sheets through Sk_Utils. The folders
 * panel checks folders on disk, opens them in Explorer and picks new ones through a helper
 * executable.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class AppSettingsScript : MonoBehaviour
{
    public Text WinHeader_Text;
    [Header("Menu Toggles")]
    public Toggle Units_T;
    public Toggle Lng_T;
    public Toggle Folders_T;
    public Toggle ClrOptions_T;

    [Header("Menu Texts")]
    public Text Units_Menu_Text;
    public Text Lng_Menu_Text;
    public Text Folders_Menu_Text;
    public Text ClrOptions_Menu_Text;

    [Header("Panels")]
    public GameObject Units_Panel;
    public GameObject Lng_Panel;
    public GameObject Folders_Panel;
    public GameObject Clr_Panel;


    [Header("Units Panel")]
    [Header("Units Toggles")]
    public Toggle MM_T;
    public Toggle SM_T;
    public Toggle DI_T;
    public Toggle II_T;

    [Header("Units Texts")]
    public Text UnitsHeader_Text;
    public Text MM_Text;
    public Text SM_Text;
    public Text DI_Text;
    public Text II_Text;
    public Text UnitsMessage_Text;
    public Text UnitsApply_Text;
    [Header("LNG Panel")]
    [Header("LNG Toggles")]
    public Toggle RUS_T;
    public Toggle BLG_T;
    public Toggle CZH_T;
    public Toggle ENG_T;
    public Toggle FRN_T;
    public Toggle GRM_T;
    public Toggle HNG_T;
    public Toggle ITL_T;
    public Toggle JEW_T;
    public Toggle NHL_T;
    public Toggle POL_T;
    public Toggle POR_T;
    public Toggle SPN_T;
    public Toggle TRK_T;
    public Toggle UKR_T;
    public Toggle ARM_T;
    public Toggle IRN_T;
    public Toggle UZB_T;

    [Header("Lng Texts")]
    public Text ActiveLNG_Text;
    public Image ActiveLNG_Image;
    public Text LNGApply_Text;

    [Header("Folders Panel")]
    public Text Projects_Text;
    public InputField Projects_IF;
    public Text PDF_Text;
    public InputField PDF_IF;
    public Text Excel_Text;
    public InputField Excel_IF;
    public Text TXT_Text;
    public InputField TXT_IF;
    public Text DXF_Text;
    public InputField DXF_IF;

    [Header("Clear Options Panel")]    
    public Text ClrOptions_Text;
    public Text ClrOptions_Button_Text;

    [Header("Flags")]
    public Sprite RUS;
    public Sprite BLG;
    public Sprite CHZ;
    public Sprite ENG;
    public Sprite FRN;
    public Sprite GER;
    public Sprite HNG;
    public Sprite ITL;
    public Sprite IZR;
    public Sprite NED;
    public Sprite POL;
    public Sprite POR;
    public Sprite SPN;
    public Sprite TRK;
    public Sprite UKR;
    public Sprite ARM;
    public Sprite IRN;
    public Sprite UZB;


    private GameObject GI;
    private GlobalParameters GP;

    /// <summary>
    /// False until Start ends, so the change handlers ignore the toggle events fired while Start
    /// sets isOn.
    /// </summary>
    bool initialized;

    /// <summary>
    /// Captured once in Start. Set_Units_Panel reads units from this reference, while _Units reads
    /// through GP each time.
    /// </summary>
    Order o;
    string _units;
    string _sizes_will_be_conv_to;
    string _tochnost;
    string _lng;
    string _this_lng;
    /// <summary>
    /// The language code last synced from GP by Set_LNG_Panel. A selection that differs from it
    /// counts as a change.
    /// </summary>
    string ActiveLNG;
    string _mm;
    string _sm;
    string _di;
    string _ii;

    int _Units { get { return GP.order.parameters.Units; } }
    void Start()
    {
        GI = GameObject.Find("GI");
        GP = GI.GetComponent<GlobalParameters>();
        o = GP.order;

        // Must run before the panel setters, because they build their headers from the phrases
        // cached here (_units, _mm, _lng and others).
        Localization(GP.LNG);
        Set_Units_Panel();
        Set_LNG_Panel();

        initialized = true;
    }

    /// <summary>
    /// Takes the language code as a parameter rather than reading GP.LNG, so LNG_ChangeValue can
    /// preview a language not yet applied.
    /// </summary>
    void Localization(string _LNG)
    {

        _units = LNG.GetPhrase("k_units", _LNG);
        _sizes_will_be_conv_to = LNG.GetPhrase("k_sizes_will_be_conv_to", _LNG);
        _tochnost = LNG.GetPhrase("k_tochnost", _LNG);
        _lng = LNG.GetPhrase("k_language", _LNG);
        _this_lng = LNG.GetPhrase("k_this_language", _LNG);

        WinHeader_Text.text = LNG.GetPhrase("k_app_options", _LNG);
        Units_Menu_Text.text = _units;
        Lng_Menu_Text.text = _lng;
        Folders_Menu_Text.text = LNG.GetPhrase("k_folders", _LNG);
        ClrOptions_Menu_Text.text = LNG.GetPhrase("k_reset_app", _LNG);

        _mm = LNG.GetPhrase("k_millimeters", _LNG);
        _sm = LNG.GetPhrase("k_santimeters", _LNG);
        _di = LNG.GetPhrase("k_decimal_inches", _LNG);
        _ii = LNG.GetPhrase("k_fractional_inches", _LNG);
        // Each units label adds one sample number written in that format, such as a decimal and a
        // fractional inch value.
        MM_Text.text = _mm+"\n(768)";
        SM_Text.text = _sm + "\n(76.8)";
        DI_Text.text = _di + "\n(12.375)";
        II_Text.text = _ii + "\n(12 3/8)";
        UnitsMessage_Text.text = "";
        UnitsApply_Text.text = LNG.GetPhrase("k_apply", _LNG);

        ActiveLNG_Text.text = _lng + ": " + _this_lng;

        LNGApply_Text.text = LNG.GetPhrase("k_apply", _LNG);

        Projects_Text.text = LNG.GetPhrase("k_folder_projects_garneno", _LNG);
        PDF_Text.text = LNG.GetPhrase("k_folder_pdf", _LNG);
        Excel_Text.text = LNG.GetPhrase("k_folder_excel", _LNG);
        TXT_Text.text = LNG.GetPhrase("k_folder_txt_100", _LNG);
        DXF_Text.text = LNG.GetPhrase("k_folder_dxf", _LNG);

        ClrOptions_Text.text= LNG.GetPhrase("k_reset_app", _LNG);
        ClrOptions_Button_Text.text= LNG.GetPhrase("k_reset_app_confirm", _LNG);

    }

    /// <summary>
    /// Re-localizes with GP.LNG first, which undoes any language preview left by LNG_ChangeValue.
    /// It then hides every panel and shows the first one whose menu toggle is on, checked in the
    /// order units, language, folders, reset.
    /// </summary>
    public void Menu_Click()
    {
        Localization(GP.LNG);
        Units_Panel.SetActive(false);
        Lng_Panel.SetActive(false);
        Folders_Panel.SetActive(false);
        Clr_Panel.SetActive(false);
        if (Units_T.isOn)
        {

            Units_Panel.SetActive(true);
            return;
        }
        if (Lng_T.isOn)
        {
            // Resets the language toggles and flag to GP.LNG, dropping any selection that was
            // never applied.
            Set_LNG_Panel();
            Lng_Panel.SetActive(true);            
            return;
        }
        if (Folders_T.isOn)
        {

            Folders_Panel.SetActive(true);
            return;
        }
        if (ClrOptions_T.isOn)
        {
            Clr_Panel.SetActive(true);
            return;
        }
    }

    public void Close()
    {
        GI.GetComponent<WindowsManager>().ChangeWindow(1);
    }

    /// <summary>
    /// Unit codes are 1 mm, 2 decimal inches, 3 fractional inches and 4 centimeters. Any other
    /// value leaves every toggle and the header unchanged.
    /// </summary>
    void Set_Units_Panel()
    {
        switch (o.parameters.Units)
        {
            default:
                break;
            case 1://mm
                UnitsHeader_Text.text = _units + ": " + _mm;
                
                MM_T.isOn = true;
                break;
            case 4://sm
                UnitsHeader_Text.text = _units + ": " + _sm;
                SM_T.isOn = true;
                break;
            case 2://di
                UnitsHeader_Text.text = _units + ": " + _di;
                DI_T.isOn = true;
                break;
            case 3://ii
                UnitsHeader_Text.text = _units + ": " + _ii;
                II_T.isOn = true;
                break;
        }
    }

    public void Units_Toggle_ValueChange()
    {
        if (!initialized) return;
        int un;
        string st;
        GetSelectedUnits(out un, out st);

        // Compares with the live unit setting. Choosing the current unit again clears the warning
        // instead of showing it.
        if(un != _Units)
        {            
            UnitsMessage_Text.text = _sizes_will_be_conv_to + ": " + st+"\n"+_tochnost;
        }
        else
        {
            UnitsMessage_Text.text = "";
        }
    }
    /// <summary>
    /// The first toggle found on wins, checked in the order mm, sm, di, ii. If none is on, the
    /// result falls back to millimeters (1).
    /// </summary>
    void GetSelectedUnits(out int _units, out string _units_string)
    {
        _units = 1;
        _units_string = _mm;

        if (MM_T.isOn)
        {
            _units = 1;
            _units_string = _mm;
            return;
        }
        if (SM_T.isOn)
        {
            _units = 4;
            _units_string = _sm;
            return;
        }
        if (DI_T.isOn)
        {
            _units = 2;
            _units_string = _di;
            return;
        }
        if (II_T.isOn)
        {
            _units = 3;
            _units_string = _ii;
            return;
        }
    }

    /// <summary>
    /// Does nothing when the selected unit equals the current one.
    /// </summary>
    public void Units_Apply()
    {
        int un;
        string st;
        GetSelectedUnits(out un, out st);

        if (un != _Units)
        {
            // The sheets list is passed in and the converted list is written back to GP.Sheets
            // through the out parameter.
            Sk_Utils.ChangeUnits(GP.order, GP.Sheets, un, out GP.Sheets);
        }

    }

    /// <summary>
    /// Sets the toggle, flag and header to GP.LNG and records it in ActiveLNG. The header takes the
    /// language name from the checked toggle's own label.
    /// </summary>
    void Set_LNG_Panel()
    {
        ActiveLNG = GP.LNG;
        string s = "";
        // Starts from the current global flag, so cases that set spr leave this as the fallback.
        Sprite spr = GP.Lng_Sprite;
        switch (ActiveLNG)
        {
            case "ENG":
                ENG_T.isOn = true;
                spr = ENG;
                s = ENG_T.GetComponentInChildren<Text>().text;
                break;
            case "GER":
                GRM_T.isOn = true;
                spr = GER;
                s = GRM_T.GetComponentInChildren<Text>().text;
                break;
            case "RUS":
                RUS_T.isOn = true;
                spr = RUS;
                s = RUS_T.GetComponentInChildren<Text>().text;
                break;
            case "CHZ":
                CZH_T.isOn = true;
                spr = CHZ;
                s = CZH_T.GetComponentInChildren<Text>().text;
                break;
            case "FRN":
                FRN_T.isOn = true;
                spr = FRN;
                s = FRN_T.GetComponentInChildren<Text>().text;
                break;
            case "POR":
                POR_T.isOn = true;
                spr = POR;
                s = POR_T.GetComponentInChildren<Text>().text;
                break;
            case "SPN":
                SPN_T.isOn = true;
                spr = SPN;
                s = SPN_T.GetComponentInChildren<Text>().text;
                break;
            case "UZB":
                UZB_T.isOn = true;
                spr = UZB;
                s = UZB_T.GetComponentInChildren<Text>().text;
                break;
            case "UKR":
                UKR_T.isOn = true;
                spr = UKR;
                s = UKR_T.GetComponentInChildren<Text>().text;
                break;
            case "POL":
                POL_T.isOn = true;
                spr = POL;
                s = POL_T.GetComponentInChildren<Text>().text;
                break;
            case "IZR":
                JEW_T.isOn = true;
                spr = IZR;
                s = JEW_T.GetComponentInChildren<Text>().text;
                break;
            case "BLG":
                BLG_T.isOn = true;
                spr = BLG;
                s = BLG_T.GetComponentInChildren<Text>().text;
                break;
            case "TRK":
                TRK_T.isOn = true;
                spr = TRK;
                s = TRK_T.GetComponentInChildren<Text>().text;
                break;
            case "NED":
                NHL_T.isOn = true;
                spr = NED;
                s = NHL_T.GetComponentInChildren<Text>().text;
                break;
            case "ARM":
                ARM_T.isOn = true;
                spr = ARM;
                s = ARM_T.GetComponentInChildren<Text>().text;
                break;
            case "ITL":
                ITL_T.isOn = true;
                spr = ITL;
                s = ITL_T.GetComponentInChildren<Text>().text;
                break;
            case "IRN":
                IRN_T.isOn = true;
                spr = IRN;
                s = IRN_T.GetComponentInChildren<Text>().text;
                break;
            case "HNG":
                HNG_T.isOn = true;
                spr = HNG;
                s = HNG_T.GetComponentInChildren<Text>().text;
                break;
            // An unrecognised code checks the ENG toggle and shows its label. The image is then
            // set from spr at the end, which here is still GP.Lng_Sprite.
            default:
                ENG_T.isOn = true;
                ActiveLNG_Image.sprite = ENG;
                s = ENG_T.GetComponentInChildren<Text>().text;
                break;
        }
        ActiveLNG_Text.text = _lng + ": " + s;
        ActiveLNG_Image.sprite = spr;
    }

    /// <summary>
    /// Preview only. GP is left unchanged, and Menu_Click or the next apply puts the panel back in
    /// step with GP.LNG.
    /// </summary>
    public void LNG_ChangeValue()
    {
        if (initialized)
        {
            string lng;
            Sprite spr;
            GetSelectedLNG(out lng, out spr);
            if(lng!=ActiveLNG)
            {
                // Localizing with the selected code makes _this_lng come back in that language, so
                // the header names the language in its own words.
                Localization(lng);
                ActiveLNG_Text.text = _lng + ": " + _this_lng;
                ActiveLNG_Image.sprite = spr;
            }
        }
    }
    /// <summary>
    /// Falls back to the current code and image when no toggle is on. Codes are checked in a fixed
    /// order and the first toggle on wins.
    /// </summary>
    void GetSelectedLNG(out string selected_lng, out Sprite selected_Sprite)
    {
        selected_lng = ActiveLNG;
        selected_Sprite = ActiveLNG_Image.sprite;
        if (ENG_T.isOn)
        {
            selected_Sprite = ENG;
            selected_lng = "ENG";
            return;
        }
        if (GRM_T.isOn)
        {
            selected_Sprite = GER;
            selected_lng = "GER";
            return;
        }
        if (RUS_T.isOn)
        {
            selected_Sprite = RUS;
            selected_lng = "RUS";
            return;
        }
        if (CZH_T.isOn)
        {
            selected_Sprite = CHZ;
            selected_lng = "CHZ";
            return;
        }
        if (FRN_T.isOn)
        {
            selected_Sprite = FRN;
            selected_lng = "FRN";
            return;
        }
        if (POR_T.isOn)
        {
            selected_Sprite = POR;
            selected_lng = "POR";
            return;
        }
        if (SPN_T.isOn)
        {
            selected_Sprite = SPN;
            selected_lng = "SPN";
            return;
        }
        if (UZB_T.isOn)
        {
            selected_Sprite = UZB;
            selected_lng = "UZB";
            return;
        }
        if (UKR_T.isOn)
        {
            selected_Sprite = UKR;
            selected_lng = "UKR";
            return;
        }
        if (POL_T.isOn)
        {
            selected_Sprite = POL;
            selected_lng = "POL";
            return;
        }
        if (JEW_T.isOn)
        {
            selected_Sprite = IZR;
            selected_lng = "IZR";
            return;
        }
        if (BLG_T.isOn)
        {
            selected_Sprite = BLG;
            selected_lng = "BLG";
            return;
        }
        if (TRK_T.isOn)
        {
            selected_Sprite = TRK;
            selected_lng = "TRK";
            return;
        }
        if (NHL_T.isOn)
        {
            selected_Sprite = NED;
            selected_lng = "NED";
            return;
        }
        if (ARM_T.isOn)
        {
            selected_Sprite = ARM;
            selected_lng = "ARM";
            return;
        }
        if (ITL_T.isOn)
        {
            selected_Sprite = ITL;
            selected_lng = "ITL";
            return;
        }
        if (IRN_T.isOn)
        {
            selected_Sprite = IRN;
            selected_lng = "IRN";
            return;
        }
        if (HNG_T.isOn)
        {
            selected_Sprite = HNG;
            selected_lng = "HNG";
            return;
        }
    }
    /// <summary>
    /// Applies the selection app-wide: it sets GP.LNG, the phrase dictionary from Languages and the
    /// flag sprite. It does nothing if the selection equals ActiveLNG or Start has not finished.
    /// </summary>
    public void LNG_Apply_Click()
    {
        if (initialized)
        {
            string lng;
            Sprite spr;
            GetSelectedLNG(out lng, out spr);
            if (lng != ActiveLNG)
            {
                GP.LNG = lng;
                // Codes and Languages members don't always share spelling: "NED" uses HOL_, "CHZ"
                // uses CZH_, and "HNG" uses HNG with no underscore. Unknown codes get the English
                // dictionary and flag.
                switch (GP.LNG)
                {
                    case "RUS":
                        GP.Lng_ = Languages.RUS_;
                        GP.Lng_Sprite = RUS;
                        break;
                    case "ENG":
                        GP.Lng_ = Languages.ENG_;
                        GP.Lng_Sprite = ENG;
                        break;
                    case "POR":
                        GP.Lng_ = Languages.POR_;
                        GP.Lng_Sprite = POR;
                        break;
                    case "SPN":
                        GP.Lng_ = Languages.SPN_;
                        GP.Lng_Sprite = SPN;
                        break;
                    case "GER":
                        GP.Lng_ = Languages.GER_;
                        GP.Lng_Sprite = GER;
                        break;
                    case "FRN":
                        GP.Lng_ = Languages.FRN_;
                        GP.Lng_Sprite = FRN;
                        break;
                    case "NED":
                        GP.Lng_ = Languages.HOL_;
                        GP.Lng_Sprite = NED;
                        break;
                    case "CHZ":
                        GP.Lng_ = Languages.CZH_;
                        GP.Lng_Sprite = CHZ;
                        break;
                    case "BLG":
                        GP.Lng_ = Languages.BLG_;
                        GP.Lng_Sprite = BLG;
                        break;
                    case "TRK":
                        GP.Lng_ = Languages.TRK_;
                        GP.Lng_Sprite = TRK;
                        break;
                    case "IZR":
                        GP.Lng_ = Languages.IZR_;
                        GP.Lng_Sprite = IZR;
                        break;
                    case "UZB":
                        GP.Lng_ = Languages.UZB_;
                        GP.Lng_Sprite = UZB;
                        break;
                    case "UKR":
                        GP.Lng_ = Languages.UKR_;
                        GP.Lng_Sprite = UKR;
                        break;
                    case "POL":
                        GP.Lng_ = Languages.POL_;
                        GP.Lng_Sprite = POL;
                        break;
                    case "ARM":
                        GP.Lng_ = Languages.ARM_;
                        GP.Lng_Sprite = ARM;
                        break;
                    case "ITL":
                        GP.Lng_ = Languages.ITL_;
                        GP.Lng_Sprite = ITL;
                        break;
                    case "IRN":
                        GP.Lng_ = Languages.IRN_;
                        GP.Lng_Sprite = IRN;
                        break;
                    case "HNG":
                        GP.Lng_ = Languages.HNG;
                        GP.Lng_Sprite = HNG;
                        break;
                    default:
                        GP.Lng_ = Languages.ENG_;
                        GP.Lng_Sprite = ENG;
                        break;
                }
                // WindowsManager relocalizes the other windows, then this window is relocalized.
                // Set_LNG_Panel runs last so ActiveLNG equals the new code and a second Apply with
                // the same selection does nothing.
                GI.GetComponent<WindowsManager>().Localization();
                Localization(lng);
                Set_LNG_Panel();
            }
        }
    }

    /// <summary>
    /// Directory.Exists returns false for null, empty or missing paths, so any of these counts as
    /// invalid.
    /// </summary>
    bool Check_Folder(string folder)
    {
        if (Directory.Exists(folder))
        {
            return true;
        }
        return false;
    }
    void Open_Folder(string folder)
    {
        // Opens the folder in Windows Explorer. Quotes are removed from the path before it is
        // wrapped in quotes, so a quote in the text cannot end the argument early.
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("explorer.exe", " /n, \"" + folder.Replace("\"", "") + "\""));
    }
    /// <summary>
    /// Starts the CHDIR_WF.exe helper from StreamingAssets and waits for it to exit. It then
    /// returns the user-level environment variable GarneNoXmlPath.
    /// </summary>
    string Select_Folder()
    {
        System.Diagnostics.Process process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
        {
            FileName = Path.Combine(Application.streamingAssetsPath, "CHDIR_WF.exe")
        });
        // Blocks the calling thread, and so the UI, until the helper closes.
        process.WaitForExit();
        // Reads the user target, not this process's environment, because a variable the helper
        // stores for the user does not reach the environment this process already has.
        return (Environment.GetEnvironmentVariable("GarneNoXmlPath", EnvironmentVariableTarget.User));
    }


    public void IF_Projects_EndEdit()
    {
        if (Check_Folder(Projects_IF.text))
        {
            // Black text marks an existing folder and red a missing or empty one. The color is set
            // on the Text component of the InputField's own GameObject.
            Projects_IF.gameObject.GetComponent<Text>().color = Color.black;
            return;
        }
        Projects_IF.gameObject.GetComponent<Text>().color = Color.red;
    }
    public void Projects_Observe()
    {
        string s = Select_Folder();
        // A null or empty result, such as a cancelled pick, keeps the folder already in the field.
        if (string.IsNullOrEmpty(s)) s = Projects_IF.text;
        Projects_IF.text = s;
    }
    public void Projects_Open()
    {
        // A path that is not an existing folder is ignored without any message.
        if (Check_Folder(Projects_IF.text))
        {
            Open_Folder(Projects_IF.text);
            return;
        }
    }
    public void ClearOptions()
    {
        // Only stores the RESET_APP preference. Nothing in this class reads it or resets anything
        // else.
        PlayerPrefs.SetInt("RESET_APP", 678);
    }
}
