/*
 * Sets up a warning panel under the canvas. Start reparents it, moves it to the left menu's local
 * position and labels the button from the language table's k_ok entry. SetMessage fills the title
 * and message and switches the on-screen keyboard off, and OKClick switches it back on and
 * destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarningScript : MonoBehaviour
{

    public Text Title;
    public Text Message;
    public Text OK;
    GlobalParameters GP;
    GameObject KB;
    // Start is called before the first frame update
    void Start()
    {
        gameObject.transform.SetParent(GameObject.Find("Canvas").transform,false);

        gameObject.GetComponent<RectTransform>().localPosition = GameObject.Find("LeftMenu").GetComponent<RectTransform>().localPosition;
    
        GP = GameObject.Find("GI").GetComponent<GlobalParameters>();

        string ok_text;
        GP.Lng_.TryGetValue("k_ok", out ok_text);
        OK.text = ok_text;
        KB = GameObject.Find("KeyBoard");

    }

    public void SetMessage(string title,string message)
    {

        // The keyboard is looked up again on each call, and a missing KeyBoard object is simply
        // skipped.
        KB = GameObject.Find("KeyBoard");
        if(KB != null)
        {
            KB.GetComponent<KeyboardScript>().KeyBoard_ON = false;
        }

     
        Title.text = title;
        Message.text = message;
    }

    public void OKClick()
    {
        KB = GameObject.Find("KeyBoard");
        if (KB != null)
        {
            KB.GetComponent<KeyboardScript>().KeyBoard_ON = true;
        }


        DestroyImmediate(gameObject);

    }
}
