/*
 * Confirmation dialog for deleting one file or folder. Init must be called with the target and two
 * callbacks. It finds GI itself because Localization needs GlobalParameters, which Start would not
 * yet have fetched if Init is called straight after instantiation. OK deletes through IOScript: on
 * success it calls the confirm callback with the full path and destroys the dialog, and on failure
 * the dialog stays open with a red message. Cancel, also reached with Escape, calls the cancel
 * callback and destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class DeleteWindowScript : MonoBehaviour {
    public Text Title;
    public Text Message;
    public Text FName;
    public Text OKButton;
    public Text DelButton;

    GameObject GI;
    GlobalParameters GP;
    IOScript IO;
    string _path;
    string _fileName;
    ActionCallBack _Confirm, _Cancel;

    bool _isFile = true;
    string errorDelFile = "Error on deleting file";
    string errorDelFolder = "Error on deleting folder";

    void Start() {
        // Places the dialog under Canvas at the same local position as "Fon".
        gameObject.transform.SetParent(GameObject.Find("Canvas").transform, false);
        gameObject.GetComponent<RectTransform>().localPosition = GameObject.Find("Fon").GetComponent<RectTransform>().localPosition;
        if (GI == null) {
            GI = GameObject.Find("GI");
        }
        IO = GI.GetComponent<IOScript>();
        GP = GI.GetComponent<GlobalParameters>();
    }

    public void Init(string path, string FileName, bool isFile, ActionCallBack Confirm, ActionCallBack Cancel) {//isFile : false - Folder
        if (GI == null) {
            GI = GameObject.Find("GI");
        }
        IO = GI.GetComponent<IOScript>();
        GP = GI.GetComponent<GlobalParameters>();

        Localization();

        _Confirm = Confirm;
        _Cancel = Cancel;
        _path = path;
        _fileName = FileName;
        FName.text = _fileName;
        _isFile = isFile;
    }

    public void OKClick() {
        // Path.Combine builds the target path; for example, a _path of dir and a name of a.txt
        // give dir/a.txt. The same combined path is passed to the callbacks.
        bool success = true;
        string error;
        if (_isFile) {
            success = IO.DeleteFile(Path.Combine(_path, _fileName), out error);
        }
        else {
            success = IO.DeleteFolder(Path.Combine(_path, _fileName), out error);
        }

        if (success) {
            _Confirm?.Invoke(this, Path.Combine(_path, _fileName));
            DestroyImmediate(this.gameObject);
        }
        else {
            // The dialog remains open after a failure, so OK, or Enter, can retry the deletion.
            Message.color = Color.red;
            if (_isFile) {
                Message.text = errorDelFile;
            }
            else {
                Message.text = errorDelFolder;
            }
        }
    }

    public void CancelClick() {
        _Cancel?.Invoke(this, Path.Combine(_path, _fileName));
        DestroyImmediate(this.gameObject);
    }

    private void Localization() {
        string phrase;

        GP.Lng_.TryGetValue("k_deleting", out phrase);
        Title.text = phrase;

        GP.Lng_.TryGetValue("k_delete?", out phrase);
        Message.text = phrase;

        GP.Lng_.TryGetValue("k_delete", out phrase);
        OKButton.text = phrase;
           
        GP.Lng_.TryGetValue("k_cancel", out phrase);
        DelButton.text = phrase;

        // Replaces the English defaults with the translated error texts for the current language.
        GP.Lng_.TryGetValue("k_error_del_file", out errorDelFile);
        GP.Lng_.TryGetValue("k_error_del_folder", out errorDelFolder);
    }

    void Update() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            CancelClick();
        }

        // Return and the keypad Enter both confirm; both checks use key release, so holding the
        // key does not repeat the action.
        if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter)) {
            OKClick();
        }
    }
}
