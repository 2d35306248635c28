/*
 * Shows a two-button confirmation dialog. The caller passes a title, a message, any data object
 * and two callbacks to Init, and each button invokes its own callback with this window and that
 * data, then destroys the window.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using UnityWindowsInput;

public class SelectWindowScript : MonoBehaviour
{
    public Text TitleText, MessageText, OKText, CancelText;

    GlobalParameters GP;
    WindowsManager WM;
    private object _data;
    public GameObject WarningWindow;
    public GameObject XLS_Saver_Prefab;

    ActionCallBack _confirm,_cancel;


    void Start()
    {
        // Reparents the window under the Canvas and places it at the local position of the "Fon"
        // object.
        gameObject.transform.SetParent(GameObject.Find("Canvas").transform,false);
        gameObject.GetComponent<RectTransform>().localPosition = GameObject.Find("Fon").GetComponent<RectTransform>().localPosition;

        GP = GameObject.Find("GI").GetComponent<GlobalParameters>();
        WM = GameObject.Find("GI").GetComponent<WindowsManager>();
        Localization();
    }

    public void Init(string title , string message , object data , ActionCallBack Confirm , ActionCallBack Cancel)
    {
        _confirm = Confirm;
        _cancel = Cancel;

        _data = data;
        TitleText.text = title;
        MessageText.text = message;
    }

    void Localization()
    {
        OKText.text = LNG.GetPhrase("k_ok", GP.LNG);
        CancelText.text = LNG.GetPhrase("k_cancel", GP.LNG);
    }

    public void OKClick()
    {
        // A null callback is skipped; the callback runs before the window is destroyed.
        _confirm?.Invoke(this , _data);

        DestroyImmediate(this.gameObject);
    }

    public void CancelClick()
    {
        _cancel?.Invoke(this , _data);
        DestroyImmediate(this.gameObject);
    }

}
