/*
 * Drives an export dialog that writes the current order's cut data into a chosen folder through
 * KDT_PostProcessor. Start attaches the window to the canvas and restores the folder, the label
 * toggles and the minimum rest sizes from PlayerPrefs. SaveXML saves those settings back, runs the
 * export, and switches from the Before panel to the After panel with a result message. SetMessage
 * records the folder and file name that OpenFolder later shows in Explorer, and ChooseFolder
 * replaces the stored folder.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Diagnostics;

public class KDT_Script : MonoBehaviour
{
    GlobalParameters GP;
    public Text Title;
    public Text Message;

    public Text OK;
    public Text PathText;
    [SerializeField]Toggle SnipsT;
    [SerializeField] Toggle SheetsT;
    [SerializeField] Toggle LabelsT;
    [SerializeField] Toggle LabelsRestT;
    [SerializeField] GameObject After;
    [SerializeField] GameObject Before;

    [SerializeField] private InputField IF_Length;
    [SerializeField] private InputField IF_Width;

    string path;
    string fname;

    private void Start()
    {
        // Passing false keeps the window's local layout instead of its world position when it is
        // reparented under the canvas.
        gameObject.transform.SetParent(GameObject.Find("Canvas").transform, false);

        gameObject.GetComponent<RectTransform>().localPosition = GameObject.Find("LeftMenu").GetComponent<RectTransform>().localPosition;

        GP = GameObject.Find("GI").GetComponent<GlobalParameters>();
        After.SetActive(false);
        Before.SetActive(true);
        string folder = PlayerPrefs.GetString("XML_FOLDER", GP.PATHES.Active_Project_Path);
        PathText.text = "Папка:\n " + folder;


        // The rests toggle is restored as on only when the parts-labels setting is on; with parts
        // labels off, both toggles start off whatever the rests setting holds.
        bool labels = true;
        if(PlayerPrefs.GetInt("KDT_LABELS_PARTS", 1) != 1)
        {
            labels = false;
        }
        if(!labels)
        {
            LabelsRestT.isOn = false;
            LabelsT.isOn = false;
        }
        else
        {
            LabelsT.isOn = true;

            if(PlayerPrefs.GetInt("KDT_LABELS_RESTS", 1) != 1)
            {
                LabelsRestT.isOn = false;
            }
            else
            {
                LabelsRestT.isOn = true;
            }
        }

        // Minimum rest sizes are stored as strings, and both default to 100.
        IF_Length.text = PlayerPrefs.GetString("KDT_LABELRESTS_MIN_LENGTH", "100");
        IF_Width.text = PlayerPrefs.GetString("KDT_LABELRESTS_MIN_WIDTH", "100");


    }

    

    /// <summary>
    /// Keeps the folder and file name for OpenFolder; the error path passes empty strings, which
    /// makes OpenFolder do nothing.
    /// </summary>
    public void SetMessage(string message, string folder, string filename)
    {
        path = folder;
        fname = filename;

        Message.text = message;
    }

    public void CloseWindow()
    {
        DestroyImmediate(gameObject);
    }

    public void OpenFolder()
    {
        if(!string.IsNullOrEmpty(fname))
        {
            string folder = System.IO.Path.Combine(path, fname);
            UnityEngine.Debug.Log(folder);
            // The /select switch opens Explorer with the saved file highlighted in its folder.
            Process.Start(new ProcessStartInfo("explorer.exe", " /select, " + folder));
        }
    }

    public void ChooseFolder()
    {
        ProcessStartInfo PP = new ProcessStartInfo();
        PP.FileName = System.IO.Path.Combine(Application.streamingAssetsPath, "CHDIR_WF.exe");
        
        // WaitForExit blocks the calling thread until the helper process closes, so the window
        // does not respond meanwhile. The folder is then read from a user-level environment
        // variable; if that is missing or empty, the active project path is used and stored
        // instead.
        Process chooser = Process.Start(PP);
        chooser.WaitForExit();
        string newpath = Environment.GetEnvironmentVariable("GarneNoXmlPath", EnvironmentVariableTarget.User);

        if(string.IsNullOrEmpty(newpath))
        {
            newpath = GP.PATHES.Active_Project_Path;
        }


        PlayerPrefs.SetString("XML_FOLDER", newpath);
        PathText.text = "Папка:\n " + newpath;
    }

    public void SaveXML()
    {
        // With neither cut sheets nor cut snips there is nothing to export, and the dialog stays
        // on the Before panel.
        if (GP.order.cutSheets != null || GP.order.cutSnips != null)
        {
            string folder = PlayerPrefs.GetString("XML_FOLDER",GP.PATHES.Active_Project_Path);
            string ksname = GP.Project_Name;
            if (string.IsNullOrEmpty(ksname)) ksname = "ks838";

            else
            {
                if(ksname.Contains(".sct"))
                {
                    ksname = ksname.Substring(0, ksname.Length - 4);
                }
            }

            string error = "";
            bool err = false;
            string fnamexml = "";
           


            try
            {
                int minLenght = 100;
                // TryParse writes 0 on failure, hence the reset; an entry such as "abc" becomes
                // 100.
                if (!int.TryParse(IF_Length.text, out minLenght)) minLenght = 100;
                int minWidth = 100;
                if (!int.TryParse(IF_Width.text, out minWidth)) minWidth = 100;

                


                // Settings are saved before the export runs, so they persist even if the export
                // throws.
                int Lab = 1;
                if (!LabelsT.isOn) { Lab= 0; };
                PlayerPrefs.SetInt("KDT_LABELS_PARTS", Lab);

                int LabRest = 1;
                if (!LabelsRestT.isOn) { LabRest= 0; };
                PlayerPrefs.SetInt("KDT_LABELS_RESTS", LabRest);


                PlayerPrefs.SetString("KDT_LABELRESTS_MIN_LENGTH", minLenght.ToString());
                PlayerPrefs.SetString("KDT_LABELRESTS_MIN_WIDTH", minWidth.ToString());


                KDT_PostProcessor rower = new KDT_PostProcessor();


                string file;
                rower.OPT_XML(GP.order, folder, "", 
                    new KDT_Export_Parameters(SnipsT.isOn, SheetsT.isOn, LabelsT.isOn, LabelsRestT.isOn,
                    minLenght, minWidth)
                    , out fnamexml, out file);


                // A non-empty string in the second out parameter is treated as an error message,
                // not as a file name.
                if (!string.IsNullOrEmpty(file))
                {
                    err = true;
                    error = file;
                }

            }
            catch (Exception exc)
            {
                // Any exception is shown in full, stack trace included, in place of the saved-file
                // message.
                error = exc.ToString();
                err = true;

            }

            if (!err)
            {
                SetMessage("Файл \n"+fnamexml+"\n сохранен в папке:\n" + folder, folder, fnamexml);
            }
            else
            {
                SetMessage("Ошибка! \n" + error.ToString(), "", "");
            }

            // Success and error both end on the After panel.
            Before.SetActive(false);
            After.SetActive(true);
        }
    }



}
