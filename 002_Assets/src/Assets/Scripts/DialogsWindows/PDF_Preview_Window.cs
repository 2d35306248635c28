/*
 * Hosts a PDF preview dialog. Init finds the GlobalParameters on the "GI" object, sets the
 * close-button label, binds an options panel with its preview button hidden, and redraws the
 * preview after every option change. Closing runs the callback and then destroys the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class PDF_Preview_Window_Script : MonoBehaviour {

    [Header("Components")]
    public PDF_Preview_Script Preview;
    public PDF_and_PrintPanel Options;

    public Text CloseButtonText;

    GlobalParameters gp;
    ActionCallBack close;
    // Start is called before the first frame update
    void Start() {
        
    }

    public void Init(ActionCallBack closeAction) { 
        gp = GameObject.Find("GI").GetComponent<GlobalParameters>();
        close = closeAction;
        CloseButtonText.text = LNG.GetPhrase("k_close", gp.LNG);
        Options.Init(gp.order.pdf, false, OptionsUpdated);
        Preview.Init(gp);
    }

    void OptionsUpdated(object o1,object o2) {
        Preview.Draw_PDF();
    }

    public void ClosePreview() {
        close?.Invoke(null,null);
        DestroyImmediate(this.gameObject);
    }
}
