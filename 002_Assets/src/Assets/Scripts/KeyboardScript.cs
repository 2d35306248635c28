/*
 * Drives an on-screen numeric keypad and mirrors the physical keyboard onto it, editing the text
 * of whatever object WindowsManager reports as selected. Button presses and keys read in Update
 * both go through KeyDown, which sends digits to Number_key or Zero_key and handles back, dot,
 * slash and ok itself. Those methods shape the string to the format chosen by
 * GP.order.parameters.Units, or to a plain form for fields whose name starts with 'A'. Update also
 * forwards Tab, arrows and Space to the active window by its id. Start must run first, since the
 * other methods use GP and WM.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class KeyboardScript : MonoBehaviour
{
    private GlobalParameters GP;
    /// <summary>
    /// Of these buttons, the code itself changes only Knext's label and the interactable state of
    /// Kdot and Kslash.
    /// </summary>
    [SerializeField] private Button K1, K2, K3, K4, K5, K6, K7, K8, K9, K0, Kdot, Kslash, Knext, Kback, KEnter;
    [SerializeField] private GameObject Keyb;
    /// <summary>
    /// showSprite is put on the toggle button while the panel is collapsed, and closeSprite while
    /// it is open.
    /// </summary>
    [SerializeField] private Sprite showSprite, closeSprite;
    [SerializeField] private Text nextText, okText,KdotText;
    /// <summary>
    /// Show is true while Keyb is at FullSize and false while it is collapsed; ShowClose branches
    /// on it.
    /// </summary>
    public bool Show = true, KeyBoard_ON = true;
    [SerializeField] private Image ShowCloseImage;
    /// <summary>
    /// Size given back to Keyb's RectTransform whenever the panel is shown; collapsing sets it to
    /// zero.
    /// </summary>
    public Vector2 FullSize;
    private WindowsManager WM;
    private bool next, ok, zero, arrowDown;
    /// <summary>
    /// Direction code passed to ArrowClick: 1 left, 2 right, 3 up, 4 down.
    /// </summary>
    private int arrow;
    /// <summary>
    /// Number added to screenshot file names; it starts at 1 and goes up after each capture.
    /// </summary>
    int scr=1;

    /// <summary>
    /// On the GI object itself only the shared GlobalParameters and WindowsManager are fetched.
    /// Anywhere else the object is reparented under Canvas without keeping its world position,
    /// moved to RightBottom's local position and renamed.
    /// </summary>
    void Start()
    {
        if (gameObject.name.Equals("GI"))
        {
            GP = gameObject.GetComponent<GlobalParameters>();
            WM = gameObject.GetComponent<WindowsManager>();
        }
        else
        {
            GP = GameObject.Find("GI").GetComponent<GlobalParameters>();
            WM = GameObject.Find("GI").GetComponent<WindowsManager>();
            gameObject.transform.SetParent(GameObject.Find("Canvas").transform, false);
            gameObject.GetComponent<RectTransform>().localPosition = GameObject.Find("RightBottom").GetComponent<RectTransform>().localPosition;
            gameObject.name = "KeyBoard";
            // If "k_next" is missing from the dictionary, t is null and the label gets null.
            GP.Lng_.TryGetValue("k_next", out string t);
            Knext.GetComponentInChildren<Text>().text = t;

            // Units 1 disables both dot and slash, 2 and 4 allow only the dot, and 3 allows both
            // and relabels the dot key "_" because in that mode it inserts a space. Any other
            // value leaves the buttons as set in the inspector.
            switch (GP.order.parameters.Units)
            {
                case 1:
                    Kdot.interactable = false;
                    Kslash.interactable = false;
                    break;
                case 4:
                    Kdot.interactable = true;
                    Kslash.interactable = false;
                    break;
                case 2:
                    Kdot.interactable = true;
                    Kslash.interactable = false;
                    break;
                case 3:
                    Kdot.interactable = true;
                    KdotText.text = "_";
                    Kslash.interactable = true;
                    break;
            }
            // CloseKeyb is used rather than ShowClose, so the stored GP.KeyboardON value is not
            // rewritten.
            if (!GP.KeyboardON)
                CloseKeyb();
        }
    }

    /// <summary>
    /// Toggles the panel and records the new state in GP.KeyboardON, which Start reads. GP is
    /// looked up again here, so this works even on an instance whose Start has not assigned it.
    /// </summary>
    public void ShowClose()
    {
        GP = GameObject.Find("GI").GetComponent<GlobalParameters>();
        if (Show)
        {
            // The panel is hidden only by shrinking it to zero size; nothing is deactivated.
            Keyb.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            ShowCloseImage.sprite = showSprite;
            GP.KeyboardON = false;           
            Show = false;
        }
        else
        {
            Keyb.GetComponent<RectTransform>().sizeDelta = FullSize;
            ShowCloseImage.sprite = closeSprite;
            GP.KeyboardON = true;
            Show = true;
        }
    }

    /// <summary>
    /// Only expands; unlike ShowClose it leaves GP.KeyboardON untouched.
    /// </summary>
    public void ShowKeyb()
    {       
        if (!Show)
        {
            Keyb.GetComponent<RectTransform>().sizeDelta = FullSize;
            ShowCloseImage.sprite = closeSprite;            
            Show = true;
        }
    }

    /// <summary>
    /// Collapses in every case, without touching GP.KeyboardON.
    /// </summary>
    public void CloseKeyb()
    {
        Show = false;
        Keyb.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
        ShowCloseImage.sprite = showSprite;
        Show = false;
    }

    /// <summary>
    /// key is "0" to "9", "ok", "back", "dot" or "slash". Nothing happens unless the selected
    /// object has a Text. The edited string is written back at the end, so dot and slash use return
    /// when they refuse, which leaves the text unchanged.
    /// </summary>
    public void KeyDown(string key)
    {
        if (WM.GetSelected() != null)
        {
            GameObject go = WM.GetSelected();            
            if (go.GetComponent<Text>() != null)
            {
                string txt = go.GetComponent<Text>().text;
                switch (key)
                {
                    case "0":
                        txt = Zero_key(txt);
                        break;
                    case "ok":
                        ShowClose();
                        break;
                    case "back":
                        if (txt.Length > 0)
                            txt = txt.Substring(0, txt.Length - 1);
                        // After removing one character, a separator left at the end is removed
                        // too, judged by the first space or the first dot: "12.5" becomes "12."
                        // and then "12"; "12 3" becomes "12 " and then "12".
                        if (txt.Length>0 && (txt.IndexOf(" ") == txt.Length - 1 || txt.IndexOf(".") == txt.Length - 1))
                        {
                            txt = txt.Substring(0, txt.Length - 1);
                        }
                        break;
                    case "dot":
                        // Fields whose name starts with 'A' take whole numbers only, so dot does
                        // nothing there.
                        if (WM.SelectedEditText.name[0].Equals('A'))
                            return;
                        // In Units 3 the dot key inserts the space after a whole part of up to
                        // three digits: empty gives "0 " and "12" gives "12 ", while "12 " or
                        // "3/4" stay unchanged.
                        if (GP.order.parameters.Units == 3)
                        {
                            if (txt.Length == 0)
                                txt += "0 ";
                            else
                            if (txt.IndexOf(" ")==-1 && txt.Length<=3 && txt.IndexOf("/")==-1)
                                txt = txt + " ";
                        }
                        else
                        {
                            // In other modes at most one dot: empty becomes "0.", and text that
                            // already has a dot is unchanged.
                            if (txt.Length ==0)
                                txt +="0.";
                            else
                            if (txt.IndexOf(".") == -1)
                                txt = txt + ".";
                        }
                        break;
                    case "slash":
                        if (WM.SelectedEditText.name[0].Equals('A') || GP.order.parameters.Units != 3 || txt.IndexOf("/")!=-1)
                            return;
                        // Without a space, a slash needs something before it other than a lone
                        // "0": "3" gives "3/", and "0" stays. With a space, it needs a digit after
                        // the space: "12 " stays, and "12 3" gives "12 3/".
                        if (txt.IndexOf(" ") == -1)
                        {
                            if (txt.Length > 0 && !(txt.Length == 1 && txt[0].Equals('0')))
                                txt = txt + "/";
                        }
                        else
                            if (txt.IndexOf(" ") < txt.Length - 1)
                            txt = txt + "/";
                        break;
                    default:
                        txt = Number_key(txt, key);
                        break;
                }
                go.GetComponent<Text>().text = txt;
            }
        }
    }

    /// <summary>
    /// Appends the digit key to value under the length rules and returns the result; value comes
    /// back unchanged once its limit is reached.
    /// </summary>
    string Number_key(string value, string key)
    {
        // In 'A' fields, an empty text or a lone "0" is replaced by the key, then up to four
        // digits are kept: "123" plus "4" gives "1234", and a fifth digit is dropped.
        if (WM.SelectedEditText.name[0].Equals('A'))
        {
            if (value.Length == 0 || value.Equals("0"))
            {
                value = key;
            }
            else
            {
                if (value.Length < 4)
                {
                    value += key;
                }
            }
        }
        else
        {
            if (!WM.SelectedEditText.name[0].Equals('A'))
            {
                // x is the space position and y the slash position. "0" plus "7" gives "0 7". The
                // whole part takes up to three digits, and a fourth adds the space: "123" plus "4"
                // gives "123 4". After the space two digits, and a third adds the slash: "12 34"
                // plus "5" gives "12 34/5". After a slash at most two digits, so "3/12" takes no
                // more.
                if (GP.order.parameters.Units == 3)
                {
                    int x = value.IndexOf(" ");
                    int y = value.IndexOf("/");
                    if (value.Length == 1 && value[0] == '0')
                        value = value + " " + key;
                    else
                    {
                        if (x == -1)
                        {
                            if (y == -1)
                            {
                                if (value.Length < 3)
                                    value += key;
                                else
                                if (value.Length == 3)
                                    value = value + " " + key;
                            }
                            else
                            if ((value.Length - y) <= 2)
                                    value += key;
                        }
                        else
                        if (y == -1)
                        {
                            if ((value.Length- x) <= 2)
                                value += key;
                            else 
                            if ((value.Length - x) == 3)
                                    value = value + "/"+ key;
                        }
                        else
                        if ((value.Length - y) <= 2)
                                value += key;
                    }                                       
                }
                else
                {
                    // n is the most digits before the dot and n2 bounds the digits after it. Units
                    // 1 gives 4 and 1, 4 gives 3 and 2, 2 gives 3 and 3; any other value keeps 4
                    // and 3.
                    int n = 4, n2 = 3;
                    int z = value.IndexOf(".");
                    switch (GP.order.parameters.Units)
                    {
                        case 1:
                            n = 4; n2 = 1;
                            break;
                        case 4:
                            n = 3; n2 = 2;
                            break;
                        case 2:
                            n = 3; n2 = 3;
                            break;
                    }
                    // A digit after a lone "0", or after n whole digits, adds the dot itself: with
                    // Units 1, "1234" plus "5" gives "1234.5".
                    if (value.Length == 1 && value[0] == '0')
                    {
                        value = value + "." + key;
                    }
                    else
                    {
                        // value.Length - z counts the dot plus the digits after it, so a digit is
                        // appended while fewer than n2 follow the dot. With Units 4, "12.3" has z
                        // 2 and length 4; 2 <= 2 gives "12.34", and after that 3 > 2 drops further
                        // digits.
                        if (z == -1)
                        {
                            if (value.Length == n)
                                value = value + "." + key;
                            else
                            if (value.Length < n)
                                value += key;
                        }
                        else
                        if (z != -1 && (value.Length - z) <= n2)
                            value += key;
                    }
                }
            }
        }
        return value;
    }

    /// <summary>
    /// Uses the same limits as Number_key but never builds a leading zero: an empty text or "0"
    /// becomes "0" in every mode.
    /// </summary>
    string Zero_key(string value)
    {
        if (WM.SelectedEditText.name[0].Equals('A'))
        {
            if (value.Length == 0 || value.Equals("0"))
            {
                value = "0";
            }
            else
            {
                if (value.Length < 4)
                {
                    value += "0";
                }
            }
        }
        else
        {
            if (!WM.SelectedEditText.name[0].Equals('A'))
            {
                if (GP.order.parameters.Units == 3)
                {
                    int x = value.IndexOf(" ");
                    int y = value.IndexOf("/");
                    // In Units 3 a zero never starts a group. The whole part takes a zero only
                    // when it has 1 or 2 digits, and unlike Number_key this never adds the space.
                    // After a space or slash a zero is accepted only as the second digit: "12 3"
                    // gives "12 30", while "12 " and "3/" are unchanged.
                    if (value.Length == 0 || (value.Length == 1 && value[0] == '0'))
                        value = "0";
                    else
                    {
                        if (x == -1)
                        {
                            if (y == -1)
                            {
                                if (value.Length > 0 && value.Length <= 2)
                                    value += "0";
                            }
                            else
                            if ((value.Length - y) == 2)
                                value += "0";
                        }
                        else
                        if (y == -1)
                        {
                            if ((value.Length - x) == 2)
                                value += "0";
                        }
                        else
                        if ((value.Length - y) == 2)
                            value += "0";
                    }
                }
                else
                {
                    int n = 4, n2 = 3;
                    int z = value.IndexOf(".");
                    switch (GP.order.parameters.Units)
                    {
                        case 1:
                            n = 4; n2 = 1;
                            break;
                        case 4:
                            n = 3; n2 = 2;
                            break;
                        case 2:
                            n = 3; n2 = 3;
                            break;
                    }
                    if (value.Length == 0 || (value.Length == 1 && value[0] == '0'))
                    {
                        value = "0";
                    }
                    else
                    {
                        // With n whole digits present a zero adds ".0": with Units 2, "123" gives
                        // "123.0". A zero right after the dot is allowed, so "12." gives "12.0".
                        if (z == -1)
                        {
                            if (value.Length == n)
                                value = value + ".0";
                            else
                            if (value.Length < n)
                                value += "0";
                        }
                        else
                        if (z != -1 && (value.Length - z) <= n2)
                            value += "0";
                    }
                }
            }
        }
        return value;
    }

    /// <summary>
    /// Asks the window chosen by WM.ActiveWindow to move to its next edit field; ids other than 23,
    /// 2, 3 and 4 are ignored. Each window is looked up by name with GameObject.Find on every call,
    /// so it must be active and carry exactly that name.
    /// </summary>
    void NextKeyDown()
    {
        switch (WM.ActiveWindow)
        {
            case 23:
                GameObject.Find("ChangeSheet").GetComponent<SelectSheetScript>().NextEditText();
                next = true;
                break;
            case 2:
                GameObject.Find("ParamsWindow").GetComponent<ParametersScript>().NextEditText();
                next = true;
                break;
            case 3:
                GameObject.Find("PartsWindow").GetComponent<PartsWindowScript>().NextEditText();
                next = true;
                break;
            case 4:
                GameObject.Find("SnipsWindow").GetComponent<SnipsWindowScript>().NextEditText();
                next = true;
                break;
        }
    }    

    /// <summary>
    /// Every key here acts on release (GetKeyUp), so once per press. Shift is the exception: its
    /// held state is copied to WM on every frame.
    /// </summary>
    void Update()
    {
        if ((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
            WM.Shift_is_Down = true;
        else
            WM.Shift_is_Down = false;

        if (Input.GetKeyUp(KeyCode.Tab))
        {
            NextKeyDown();
        }

        if (Input.GetKeyUp(KeyCode.Backspace))
        {
            KeyDown("back");
        }

        if (Input.GetKeyUp(KeyCode.Alpha0)|| Input.GetKeyUp(KeyCode.Keypad0))
        {
            KeyDown("0");
        }

        if (Input.GetKeyUp(KeyCode.Alpha1) || Input.GetKeyUp(KeyCode.Keypad1))
        {
            KeyDown("1");
        }

        if (Input.GetKeyUp(KeyCode.Alpha2) || Input.GetKeyUp(KeyCode.Keypad2))
        {
            KeyDown("2");
        }

        if (Input.GetKeyUp(KeyCode.Alpha3) || Input.GetKeyUp(KeyCode.Keypad3))
        {
            KeyDown("3");
        }

        if (Input.GetKeyUp(KeyCode.Alpha4) || Input.GetKeyUp(KeyCode.Keypad4))
        {
            KeyDown("4");
        }

        if (Input.GetKeyUp(KeyCode.Alpha5) || Input.GetKeyUp(KeyCode.Keypad5))
        {
            KeyDown("5");
        }

        if (Input.GetKeyUp(KeyCode.Alpha6) || Input.GetKeyUp(KeyCode.Keypad6))
        {
            KeyDown("6");
        }

        if (Input.GetKeyUp(KeyCode.Alpha7) || Input.GetKeyUp(KeyCode.Keypad7))
        {
            KeyDown("7");
        }

        if (Input.GetKeyUp(KeyCode.Alpha8) || Input.GetKeyUp(KeyCode.Keypad8))
        {
            KeyDown("8");
        }

        if (Input.GetKeyUp(KeyCode.Alpha9) || Input.GetKeyUp(KeyCode.Keypad9))
        {
            KeyDown("9");
        }

        // Period, comma and keypad period act as the dot key only outside Units 3. In Units 3,
        // Space sends "dot" and so inserts the separator space, and the same release also reaches
        // SpaceClick below in the same frame.
        if (Input.GetKeyUp(KeyCode.Period) || Input.GetKeyUp(KeyCode.Comma)|| Input.GetKeyUp(KeyCode.KeypadPeriod))
        {
            if (GP.order.parameters.Units != 3)
                KeyDown("dot");            
        }
        if (Input.GetKeyUp(KeyCode.Space) && GP.order.parameters.Units == 3)
            KeyDown("dot");

        if (Input.GetKeyUp(KeyCode.Slash) || Input.GetKeyUp(KeyCode.KeypadDivide))
        {
            if (GP.order.parameters.Units == 3)
                KeyDown("slash");
        }

        // If several arrows are released in one frame, the last one checked sets arrow. arrowDown
        // is cleared after dispatch, so each release is sent once.
        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            arrowDown = true;
            arrow = 1;
        }
        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            arrowDown = true;
            arrow = 2;
        }

        if (Input.GetKeyUp(KeyCode.UpArrow))
        {
            arrowDown = true;
            arrow = 3;
        }
        if (Input.GetKeyUp(KeyCode.DownArrow))
        {
            arrowDown = true;
            arrow = 4;
        }
        if (arrowDown)
        {
            switch (WM.ActiveWindow)
            {
                case 23:
                    GameObject.Find("ChangeSheet").GetComponent<SelectSheetScript>().ArrowClick(arrow);
                    break;
                case 3:
                    GameObject.Find("PartsWindow").GetComponent<PartsWindowScript>().ArrowClick(arrow);
                    break;
                case 4:
                    GameObject.Find("SnipsWindow").GetComponent<SnipsWindowScript>().ArrowClick(arrow);
                    break;
                case 27:
                    GameObject.Find("XlsImportWindow").GetComponent<XlsImportScript>().ArrowClick(arrow);
                    break;
            }
            arrowDown = false;
        }

        if (Input.GetKeyUp(KeyCode.Space))
        {
            switch (WM.ActiveWindow)
            {
                case 23:
                    break;
                case 3:
                    GameObject.Find("PartsWindow").GetComponent<PartsWindowScript>().SpaceClick();
                    break;
                case 4:
                    GameObject.Find("SnipsWindow").GetComponent<SnipsWindowScript>().SpaceClick();
                    break;
            }
        }

        // While either Ctrl is held, plus, keypad plus or equals scales the UI up; otherwise minus
        // or keypad minus scales it down.
        if (Input.GetKey(KeyCode.LeftControl)|| Input.GetKey(KeyCode.RightControl))
        {
            if (Input.GetKeyUp(KeyCode.Plus)|| Input.GetKeyUp(KeyCode.KeypadPlus)|| Input.GetKeyUp(KeyCode.Equals))
            {             
                WM.ScaleUI_Up();
            }
            else
            if (Input.GetKeyUp(KeyCode.Minus)|| Input.GetKeyUp(KeyCode.KeypadMinus))
            {               
                WM.ScaleUI_Down();
            }

            if (Input.GetKeyUp(KeyCode.F10))
            {
                // Ctrl+F10 writes the RESET_APP integer to PlayerPrefs.
                PlayerPrefs.SetInt("RESET_APP", 678);
            }
        }

        if (Input.GetKeyUp(KeyCode.F11))
        {
            WM.ShowCloseDebugWindow();
        }

        // F12 saves a numbered screenshot, and only when running in the Windows editor.
        if (Input.GetKeyUp(KeyCode.F12) && Application.platform == RuntimePlatform.WindowsEditor)
        {
            ScreenCapture.CaptureScreenshot(@"D:\SCR\spn_" + scr + ".png");
            Debug.Log("scr");
            scr++;
        }
    }
}
