/*
 * Runs a small dialog that creates a new folder under a given path. The caller calls Init with the
 * parent path and two callbacks, and Init fetches IOScript and GlobalParameters from the GI object
 * and sets the localized texts. While the user types, the message and input turn red whenever
 * IOScript reports that the name already exists. Create, Cancel and the Escape key each invoke
 * their callback with the parent path and destroy the dialog at once.
 */
using UnityEngine;
using UnityEngine.UI;
public class NewFolderScript : MonoBehaviour
{
    private GameObject GI;
    private IOScript IO;
    private GlobalParameters GP;

    public Text Title;
    public Text Message;
    public Text OKButton;
    public Text CancelButton;

    public InputField IF;
    public Text IF_text;

    private string _path;

    private ActionCallBack _Done;
    private ActionCallBack _Cancel;

    private string enterName = "Enter folder's name:";
    private string folderExists = "The folder already exists!";

    void Start()
    {
        gameObject.transform.SetParent(GameObject.Find("Canvas").transform, false);
        gameObject.GetComponent<RectTransform>().localPosition = GameObject.Find("LeftMenu").GetComponent<RectTransform>().localPosition;
    }

    public void Init(string path, ActionCallBack Done, ActionCallBack Cancel)
    {
        if (GI == null) GI = GameObject.Find("GI");
        IO = GI.GetComponent<IOScript>();
        GP = GI.GetComponent<GlobalParameters>();
        Localization();

        _Done = Done;
        _Cancel = Cancel;
        _path = path;
        IF.Select();
    }

    public void Create_Click()
    {
        // An empty name or an existing one returns without feedback here and leaves the dialog
        // open for editing.
        if (IF.text=="")return;
        if (IO.Check_is_Folder_Existed(_path,IF.text))return;
            
        string newPath="";
        // The dialog closes only when CreateFolder reports success; Done receives the parent path,
        // not newPath.
        if(IO.CreateFolder(_path, IF.text,out newPath))
        {
            _Done?.Invoke(this, _path);
            DestroyImmediate(gameObject);
        }
    }

    public void CancelClick()
    {
        _Cancel?.Invoke(this, _path);
        DestroyImmediate(gameObject);
    }

    public void IF_ValueChanged()
    {
        Debug.Log("v changed");
        if (IO.Check_is_Folder_Existed(_path, IF.text))
        {
            Message.text = folderExists;
            Message.color = Color.red;
            IF_text.color = Color.red;
        }
        else
        {
            Message.text = enterName;
            Message.color = Color.black;
            IF_text.color = Color.black;
        }
    }

    private void Localization()
    {
        string tmp;
        GP.Lng_.TryGetValue("k_new_folder", out tmp);
        Title.text = tmp;
        // Both message strings are kept in fields because IF_ValueChanged switches between them
        // later.
        GP.Lng_.TryGetValue("k_enter_folders_name", out enterName);
        Message.text = enterName;
        GP.Lng_.TryGetValue("k_create", out tmp);
        OKButton.text = tmp;
        GP.Lng_.TryGetValue("k_cancel", out tmp);
        CancelButton.text = tmp;

        GP.Lng_.TryGetValue("k_folder_exist", out folderExists);
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            CancelClick();
        }
    }
}
