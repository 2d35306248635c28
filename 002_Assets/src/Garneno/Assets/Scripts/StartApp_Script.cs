/*
 * Runs the one-time application startup from the first frame. It wipes preferences when a reset
 * flag is set and registers this process id in a PlayerPrefs session list. It then builds the
 * working folders, works out whether the version changed, fills GlobalParameters with settings, a
 * default empty order and a language, and starts the window manager. After that it opens an order
 * file named on the command line, or passes an already-open file to the process that holds it, and
 * starts the batch cut when -auto is given. A coroutine checks a server for a newer version
 * alongside. On quit, the process id can be removed from the session list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;
using System.IO;
using System;
using System.Text;
using System.Net.Http;
using Newtonsoft.Json;
using Garneno;


public class StartApp_Script : MonoBehaviour
{
    /// <summary>
    /// Shared state that every startup step writes into: session id, paths, order, sheets, language
    /// tables and the server version.
    /// </summary>
    [Header("Scripts")]
    public GlobalParameters GP;
    public WindowsManager WM;
    public IOScript IO;
    public SpritesLib Sprites;
    /// <summary>
    /// Result of Check_isUpdated, kept so that SetGP can hand it to SetLanguage.
    /// </summary>
    UpdateStatus updateStatus;

    /// <summary>
    /// Set only at the end of StartApp, so an exception anywhere in the sequence leaves it false
    /// and the whole startup runs again on the next frame.
    /// </summary>
    bool AppStarted;
    void Start()
    {
    }
    /// <summary>
    /// Start is empty, so the startup sequence runs from the first Update, and the flag stops it
    /// from repeating.
    /// </summary>
    void Update()
    {
        if (!AppStarted)
        {
            StartApp();
        }
    }

    void StartApp()
    {

        D("StartApp version " + Application.version +" Process Name: "+Process.GetCurrentProcess().ProcessName);
        // The reset check comes first because it can delete every preference, including the
        // session list that StartSession reads next.
        CheckReset();

        GameObject vers = GameObject.Find("Vers");

        if (vers != null)
        {
            vers.GetComponent<UnityEngine.UI.Text>().text = Application.version;
        }
        GP.Session_ID = StartSession();
        GP.PATHES = SetFolders();


        // Must run before SetGP, which passes updateStatus on to decide where the language code
        // comes from.
        updateStatus = Check_isUpdated();
        D("Update Status " + updateStatus.ToString());
        // The server check runs as a coroutine, so startup carries on without waiting, and the
        // update window may appear later.
        StartCoroutine(CheckAvailableVersion());

        D("Set GP");

        // SetGP installs the default order whose units LoadFromFile compares against, so it has to
        // come before any file load.
        SetGP();
        D("Set WM");

        WM.WMStart(updateStatus);
        string s;
        // With -auto on the command line there are at least three arguments (for example app.exe
        // order.sct -auto), so this branch is skipped and only CheckAutoCommandRow handles the
        // file.
        if (CheckCommandRow(out s))
        {
            int processId;


            // Another registered session holds this exact path, so its window is brought up and
            // this instance closes instead of loading a second copy.
            if (isAlreadyOpened(s, out processId))
            {
                D("FILE ALREADY OPENED");
                WM.ShowAppWindow(processId);
                WM.ForceCloseApp();
            }
            else
            {
                string errorString;

                // A failed load is only logged, and startup continues with the default order.
                if (!LoadFromFile(s, out errorString))
                {

                    D("SHOW WINDOW WITH ERROR MESSAGE " + errorString);
                }
            }
        }

        CheckAutoCommandRow();
        AppStarted = true;
    }
    // Раскрой через CMD: <файл> -auto [-xls...] [-pdf...], выход с кодом Constants
    void CheckAutoCommandRow()
    {
        // Returns at once unless -auto appears among the arguments, so normal interactive starts
        // pass straight through.
        string[] args = Environment.GetCommandLineArgs();
        if (Array.IndexOf(args, "-auto") < 0) return;
        int errorCode;
        CommandRow_Args cRow = new CommandRow_Args(args, out errorCode);
        bool right = false;
        string errorString;
        // The file is read only when argument parsing succeeded. A read that reports failure
        // becomes ERROR_ON_READING_FILE, so both kinds of failure leave through the same
        // Application.Quit with a code.
        if (errorCode == Constants.NO_ERRORS) cRow.order = IO.readFile(cRow.filename, out right, out errorString);
        if (errorCode == Constants.NO_ERRORS && !right) errorCode = Constants.ERROR_ON_READING_FILE;
        if (errorCode != Constants.NO_ERRORS)
        {
            Application.Quit(errorCode);
            return;
        }
        // On success, the parsed arguments, now carrying the order read from the file, go to a new
        // AutoCutScript instance.
        Instantiate(WM.AutoCutPrefab).GetComponent<AutoCutScript>().StartAuto(cRow);
    }
    /// <summary>
    /// The operating-system process id serves as the session id. It is appended to the stored list
    /// that isAlreadyOpened later searches.
    /// </summary>
    int StartSession()
    {
        D("StartSession");



        int processID = Process.GetCurrentProcess().Id;
        List<int> IDs = GetSessionsIDS();
        IDs.Add(processID);
        SaveSessionsIDS(IDs);
        D("SessionID: " + processID.ToString());
        return processID;
    }
    /// <summary>
    /// Removes this session's id from the stored list along with its ACTIVE_PATH_ entry, then
    /// writes the list back.
    /// </summary>
    void CloseSession()
    {
        List<int> IDs = GetSessionsIDS();

        for (int i = 0; i < IDs.Count; i++)
        {
            if (GP.Session_ID == IDs[i])
            {
                IDs.RemoveAt(i);
                PlayerPrefs.DeleteKey("ACTIVE_PATH_" + GP.Session_ID.ToString());
            }
        }




        SaveSessionsIDS(IDs);


    }


    /// <summary>
    /// Parses the stored list, where each id is followed by an underscore, so "4120_5312_" gives
    /// [4120, 5312]. Characters after the last underscore are ignored, and a segment that is not a
    /// number makes int.Parse throw.
    /// </summary>
    List<int> GetSessionsIDS()
    {

        List<int> IDs = new List<int>();
        string str;




        str = PlayerPrefs.GetString("ACTIVE_SESSIONS_IDS", "123_");



        int ind = 0;
        int id_record_index = 0;

        for (int i = 0; i < str.Length; i++)
        {

            if (str[i].Equals('_'))
            {

                id_record_index = i;
                string currentID_string = str.Substring(ind, id_record_index - ind);

                IDs.Add(int.Parse(currentID_string));
                ind = id_record_index + 1;

                i = i + 1;

            }

        }



        return IDs;
    }
    /// <summary>
    /// Writes the ids back in the underscore-terminated form that GetSessionsIDS parses, with one
    /// underscore after every id.
    /// </summary>
    void SaveSessionsIDS(List<int> IDS)
    {
        string str = "";
        for (int i = 0; i < IDS.Count; i++)
        {
            str = str + IDS[i].ToString() + "_";
        }

        PlayerPrefs.SetString("ACTIVE_SESSIONS_IDS", str);

        D(str);
    }

    /// <summary>
    /// Calls Load with a null sender and the given path whenever a Load callback is supplied.
    /// </summary>
    void CheckUnSavedProject(ActionCallBack Load_Unsaved, ActionCallBack Load, string path)
    {
        int unsaved = PlayerPrefs.GetInt("PREVIOUS_UNSAVED", 0);
        if (Load != null)
        {
            Load(null, path);
        }
    }
    void ShowSelectWindow()
    {

    }
    /// <summary>
    /// Reads the order, and only when the read succeeds does it convert units, make the order
    /// active with its folder and file name split apart, and switch to window 2. The return value
    /// is the success flag from IO.readFile, and on failure the error text is logged.
    /// </summary>
    bool LoadFromFile(string path, out string errorString)
    {

        Order order;
        bool createNew;


        order = IO.readFile(path, out createNew, out errorString);



        if (createNew && order != null)
        {

            // When the units differ, Sk_Utils.ChangeUnits gets the loaded order and the current
            // sheets, with the file's units as source and the app's units as target, and GP.Sheets
            // is replaced by its output.
            if (order.parameters.Units != GP.order.parameters.Units)
            {
                Sk_Utils.ChangeUnits(order, GP.Sheets, (int)order.parameters.Units, out GP.Sheets, GP.order.parameters.Units);
            }
            GP.Set_Order(order, Path.GetDirectoryName(path), Path.GetFileName(path));
            WM.ShowWindow(2);
        }
        else
        {
            D(errorString);
        }



        return createNew;
    }
    /// <summary>
    /// Compares the path with the ACTIVE_PATH_&lt;id&gt; preference of every registered session,
    /// using an exact, case-sensitive string match. Sessions without an entry read as "-". The
    /// first match sets processId, and setting i to the count ends the loop.
    /// </summary>
    bool isAlreadyOpened(string path, out int processId)
    {
        D("Check path: " + path);
        processId = -1;

        bool result = false;

        List<int> IDS = GetSessionsIDS();

        for (int i = 0; i < IDS.Count; i++)
        {
            string active_path = PlayerPrefs.GetString("ACTIVE_PATH_" + IDS[i].ToString(), "-");
            D((i + 1).ToString() + ". ACTIVE_PATH_" + IDS[i].ToString() + ": " + active_path);
            if (active_path.Equals(path))
            {
                processId = IDS[i];
                result = true;
                i = IDS.Count;
            }

        }


        return result;
    }
    void LoadUnsaved(object sender, object data)
    {

    }
    /// <summary>
    /// When RESET_APP holds 678, every preference is deleted and the flag is written back as 0, so
    /// the wipe happens only once.
    /// </summary>
    void CheckReset()
    {
        if (PlayerPrefs.GetInt("RESET_APP", 0) == 678)
        {
            D("RESET");
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("RESET_APP", 0);
        }
    }




    /// <summary>
    /// Order matters here. Stored settings are read first, then an empty default order is installed
    /// at the active project folder with no file name, and then the language tables are chosen.
    /// </summary>
    void SetGP()
    {


        IO.ReadPrefs_GP_Settings(GP);
        GP.Set_Order(GetDefaultOrder(), GP.PATHES.Active_Project_Path, "");
        SetLanguage(updateStatus, out GP.LNG, out GP.Lng_, out GP.Lng_Sprite);
    }
    /// <summary>
    /// Only the Windows player and editor get folders; on other platforms the returned AppPathes
    /// keeps its default field values. Projects go to a GarneNo folder under Documents and PDFs to
    /// a PDF folder inside it, and each is created if missing.
    /// </summary>
    AppPathes SetFolders()
    {

        AppPathes P = new AppPathes();

        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {

            string path = null;


            // These calls fetch IOScript from this same GameObject rather than using the IO field,
            // so that component has to sit next to this script.
            P.DocumentsFolder = gameObject.GetComponent<IOScript>().Get_Documents_Folder();
            P.DownloadsFolder = gameObject.GetComponent<IOScript>().Get_Downloads_Folder();
            P.DeskTopFolder = gameObject.GetComponent<IOScript>().Get_DeskTop_Folder();


            // With no Documents folder, path stays null, Progects is never set, and the PDF folder
            // below is skipped as well.
            if (!string.IsNullOrEmpty(P.DocumentsFolder))
            {
                path = Path.Combine(P.DocumentsFolder, "GarneNo");
            }

            if (path != null)
            {
                try
                {
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    P.Progects = path;
                    P.Active_Project_Path = path;
                }
                catch (Exception e)
                {
                    // If the folder cannot be checked or created, the persistent data path is used
                    // for both the projects folder and the active project path.
                    P.Progects = Application.persistentDataPath;
                    P.Active_Project_Path = Application.persistentDataPath;
                    D("SET PATH GarneNo Folder Exception\n" + e.ToString());
                }
            }



            path = null;

            if (!string.IsNullOrEmpty(P.Progects))
            {
                path = Path.Combine(P.Progects, "PDF");
            }
            if (path != null)
            {


                try
                {
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    P.PDFs = path;
                }
                catch (Exception e)
                {
                    // If the PDF folder fails, PDFs fall back to the persistent data path while
                    // the projects folder stays as set above.
                    P.PDFs = Application.persistentDataPath;
                    D("SET PATH GarneNo PDF Folder Exception\n" + e.ToString());
                }
            }

            if (!string.IsNullOrEmpty(P.Active_Project_Path))
            {
                P.Active_Project_Path = P.Progects;
            }

        }



        return P;
    }

    /// <summary>
    /// Compares the stored App_Version with the running version as three dot-separated numbers. For
    /// example, saved "1.4.9" against running "1.5.0" has equal first parts and 4 &lt; 5 in the
    /// middle, so the result is Updated. A missing key gives FirstRun. An equal version, a saved
    /// version newer than the running one, or an unparsable one gives SameVersion.
    /// </summary>
    UpdateStatus Check_isUpdated()
    {
        UpdateStatus result = UpdateStatus.SameVersion;
        string firstversion = "FIRST_RUN";
        string savedversion = PlayerPrefs.GetString("App_Version", firstversion);

        D("Saved version " + savedversion);

        if (savedversion.Equals(firstversion))
        {
            result = UpdateStatus.FirstRun;
        }
        else
        {
            if (!Application.version.Equals(savedversion))
            {
                try
                {
                    string sv = savedversion;
                    string av = Application.version;


                    // A version without a dot makes IndexOf return -1, and one with a single dot
                    // makes the middle length negative. Either way Substring throws and the catch
                    // leaves the result at SameVersion.
                    int sv_build = int.Parse(sv.Substring(0, sv.IndexOf('.')));
                    int sv_middle = int.Parse(sv.Substring(sv.IndexOf('.') + 1, sv.LastIndexOf('.') - sv.IndexOf('.') - 1));
                    int sv_small = int.Parse(sv.Substring(sv.LastIndexOf('.') + 1, sv.Length - sv.LastIndexOf('.') - 1));

                    int av_build = int.Parse(av.Substring(0, av.IndexOf('.')));
                    int av_middle = int.Parse(av.Substring(av.IndexOf('.') + 1, av.LastIndexOf('.') - av.IndexOf('.') - 1));
                    int av_small = int.Parse(av.Substring(av.LastIndexOf('.') + 1, av.Length - av.LastIndexOf('.') - 1));


                    if (sv_build < av_build)
                    {
                        result = UpdateStatus.Updated;
                    }
                    else
                    {
                        if (sv_build == av_build)
                        {
                            if (sv_middle < av_middle)
                            {
                                result = UpdateStatus.Updated;
                            }
                            else
                            {
                                if ((sv_middle == av_middle))
                                {
                                    if (sv_small < av_small)
                                    {
                                        result = UpdateStatus.Updated;
                                    }
                                }
                            }
                        }
                    }

                }
                catch
                {
                    D("Catch check new version");
                }
            }
        }


        return result;
    }
    /// <summary>
    /// Fetches the latest version as JSON. When it is newer by the same three-part comparison, it
    /// stores that version in GP.version_on_server and opens the update window. Request errors are
    /// only logged, and parse failures count as no new version.
    /// </summary>
    System.Collections.IEnumerator CheckAvailableVersion()
    {
        string url = "https://versions.example/wp-json/vendor/v1/get-win-actual-version/";
        using (UnityEngine.Networking.UnityWebRequest webRequest = UnityEngine.Networking.UnityWebRequest.Get(url))
        {


            // Request and wait for the desired page
            yield return webRequest.SendWebRequest();

            if (webRequest.result == UnityEngine.Networking.UnityWebRequest.Result.ConnectionError ||
               webRequest.result == UnityEngine.Networking.UnityWebRequest.Result.ProtocolError)
            {
                D("Error on Request the available version: " + webRequest.error);
            }
            else
            {
                VersionInfo actual_version = JsonUtility.FromJson<VersionInfo>(webRequest.downloadHandler.text);
                bool newVersionAviable = false;
                // An identical version string skips the numeric comparison entirely.
                if (!actual_version.version.Equals(Application.version))
                {
                    try
                    {
                        string cv = Application.version;
                        string av = actual_version.version;


                        int cv_build = int.Parse(cv.Substring(0, cv.IndexOf('.')));
                        int cv_middle = int.Parse(cv.Substring(cv.IndexOf('.') + 1, cv.LastIndexOf('.') - cv.IndexOf('.') - 1));
                        int cv_small = int.Parse(cv.Substring(cv.LastIndexOf('.') + 1, cv.Length - cv.LastIndexOf('.') - 1));

                        int av_build = int.Parse(av.Substring(0, av.IndexOf('.')));
                        int av_middle = int.Parse(av.Substring(av.IndexOf('.') + 1, av.LastIndexOf('.') - av.IndexOf('.') - 1));
                        int av_small = int.Parse(av.Substring(av.LastIndexOf('.') + 1, av.Length - av.LastIndexOf('.') - 1));



                        if (cv_build < av_build)
                        {
                            newVersionAviable = true;
                        }
                        else
                        {
                            if (cv_build == av_build)
                            {
                                if (cv_middle < av_middle)
                                {
                                    newVersionAviable = true;
                                }
                                else
                                {
                                    if ((cv_middle == av_middle))
                                    {
                                        if (cv_small < av_small)
                                        {
                                            newVersionAviable = true;
                                        }
                                    }
                                }
                            }
                        }

                    }
                    catch
                    {
                        newVersionAviable = false;
                    }


                    if (newVersionAviable)
                    {

                        GP.version_on_server = actual_version.version;
                        WM.ShowUpdateInformationWindow();
                    }

                }
            }
        }
    }



    /// <summary>
    /// On first run or after an update, the language code comes from the system language, and
    /// unlisted languages fall back to ENG. Otherwise the stored LNG preference is used, defaulting
    /// to ENG. The code then selects the text dictionary and the flag sprite, again using ENG for
    /// unknown codes.
    /// </summary>
    void SetLanguage(UpdateStatus status, out string LNG, out Dictionary<string, string> Lng_, out Sprite Lng_Sprite)
    {

        if (status != UpdateStatus.SameVersion)
        {

            switch (Application.systemLanguage)
            {
                default:
                    LNG = "ENG";
                    break;
                case SystemLanguage.Russian:
                    LNG = "RUS";
                    break;
                case SystemLanguage.English:
                    LNG = "ENG";
                    break;
                case SystemLanguage.Portuguese:
                    LNG = "POR";
                    break;
                case SystemLanguage.Spanish:
                    LNG = "SPN";
                    break;
                case SystemLanguage.French:
                    LNG = "FRN";
                    break;
                case SystemLanguage.German:
                    LNG = "GER";
                    break;
                case SystemLanguage.Czech:
                    LNG = "CHZ";
                    break;
                case SystemLanguage.Bulgarian:
                    LNG = "BLG";
                    break;
                case SystemLanguage.Ukrainian:
                    LNG = "UKR";
                    break;
                case SystemLanguage.Polish:
                    LNG = "POL";
                    break;
                case SystemLanguage.Italian:
                    LNG = "ITL";
                    break;
                case SystemLanguage.Hungarian:
                    LNG = "HNG";
                    break;
                case SystemLanguage.Turkish:
                    LNG = "TRK";
                    break;
                case SystemLanguage.SerboCroatian:
                    LNG = "SRB";
                    break;


            }
        }
        else
        {
            LNG = PlayerPrefs.GetString("LNG", "ENG");

        }

        // NED, IZR, UZB, ARM and IRN are never produced by the system-language switch above, so
        // they are reached only through the stored preference.
        switch (LNG)
        {
            case "RUS":
                Lng_ = Languages.RUS_;
                Lng_Sprite = Sprites.Rus_Sprite;
                break;
            default:
                Lng_ = Languages.ENG_;
                Lng_Sprite = Sprites.Eng_Sprite;
                break;
            case "POR":
                Lng_ = Languages.POR_;
                Lng_Sprite = Sprites.Por_Sprite;
                break;
            case "SPN":
                Lng_ = Languages.SPN_;
                Lng_Sprite = Sprites.Spn_Sprite;
                break;
            case "GER":
                Lng_ = Languages.GER_;
                Lng_Sprite = Sprites.Ger_Sprite;
                break;
            case "FRN":
                Lng_ = Languages.FRN_;
                Lng_Sprite = Sprites.Frn_Sprite;
                break;
            case "NED":
                Lng_ = Languages.HOL_;
                Lng_Sprite = Sprites.Hol_Sprite;
                break;
            case "CHZ":
                Lng_ = Languages.CZH_;
                Lng_Sprite = Sprites.Czh_Sprite;
                break;
            case "BLG":
                Lng_ = Languages.BLG_;
                Lng_Sprite = Sprites.Blg_Sprite;
                break;

            case "TRK":
                Lng_ = Languages.TRK_;
                Lng_Sprite = Sprites.Trk_Sprite;
                break;
            case "IZR":
                Lng_ = Languages.IZR_;
                Lng_Sprite = Sprites.Izr_Sprite;
                break;
            case "UZB":
                Lng_ = Languages.UZB_;
                Lng_Sprite = Sprites.Uzb_Sprite;
                break;

            case "UKR":
                Lng_ = Languages.UKR_;
                Lng_Sprite = Sprites.Ukr_Sprite;
                break;
            case "POL":
                Lng_ = Languages.POL_;
                Lng_Sprite = Sprites.Pol_Sprite;
                break;
            case "ARM":
                Lng_ = Languages.ARM_;
                Lng_Sprite = Sprites.Arm_Sprite;
                break;
            case "ITL":
                Lng_ = Languages.ITL_;
                Lng_Sprite = Sprites.Itl_Sprite;
                break;
            case "IRN":
                Lng_ = Languages.IRN_;
                Lng_Sprite = Sprites.Irn_Sprite;
                break;
            case "HNG":
                Lng_ = Languages.HNG;
                Lng_Sprite = Sprites.Hng_Sprite;
                break;
            case "SRB":
                Lng_ = Languages.SRB_;
                Lng_Sprite = Sprites.Srb_Sprite;
                break;
        }
        D("Set LNG " + LNG);
    }

    /// <summary>
    /// Builds an order with empty part and snip lists and parameters read from preferences.
    /// </summary>
    Order GetDefaultOrder()
    {
        D("GetDefaultOrder");
        Order t = new Order() { Parts = new List<Part>(), Snips = new List<Snip>(), NSnips = new List<Snip>(), parameters = IO.ReadPrefs_Order_Parameters() };
        return t;
    }

    /// <summary>
    /// GetCommandLineArgs puts the program path at index 0, so a length of 2 means exactly one user
    /// argument, taken as the file path. The file is read here only to test it. The returned order
    /// is discarded, and LoadFromFile reads the file again. path is set even when the read fails,
    /// but the result is then false.
    /// </summary>
    bool CheckCommandRow(out string path)
    {
        D("Check Command Row");


        string[] args = System.Environment.GetCommandLineArgs();
        bool validFile = false;
        path = null;
        if (args.Length == 2)
        {
            D("Command Row string: " + args[1]);



            path = args[1];

            string errorString;
            IO.readFile(path, out validFile, out errorString);

            D("Command Row result: " + validFile.ToString() + " " + errorString);



        }


        else
        {
            D("Command Row is empty");

        }

        return validFile;
    }

    void OnApplicationQuit()
    {
        // The session is removed only when WM.exit is set; otherwise its id stays in the stored
        // list.
        if (WM.exit)
        {
            CloseSession();
        }
    }
    /// <summary>
    /// All logging in this class goes through DebSK.D.
    /// </summary>
    void D(string str)
    {
        DebSK.D(str);
    }
}
