/*
 * Runs the first-launch window: it fills its labels from the GlobalParameters language table and
 * lets the user pick one of four unit systems with toggles. On start it loads default order
 * parameters and sheets for that unit, then shows window 1. Start must run first, because it finds
 * GP and WM on the GI object and renames this object so UnitsScript can find it and call
 * Localization again after a unit change.
 */
using UnityEngine;
using UnityEngine.UI;
public class StartWindowScript : MonoBehaviour
{
    [SerializeField] Text Header;
    [SerializeField] Text LngTitle, LngText;
    [SerializeField] Text UnitsTitle, MMTitle, SMTitle, DITitle, IITitle;
    [SerializeField] Text LngButText;
    [SerializeField] Text ThanksText;
    [SerializeField] Text StartButtonText;
    [SerializeField] Toggle MMToggle, SMToggle, DIToggle, IIToggle;
    [SerializeField] GameObject LNG_Window,LNG_Flag;
    GlobalParameters GP;
    WindowsManager WM;
    /// <summary>
    /// Unit chosen by the toggles. It stays millimeters if the user never touches them, and it is
    /// the unit SetStartParameters passes to the defaults.
    /// </summary>
    int units = M_Epsilon.UNITS_MM;

    // Start is called before the first frame update
    void Start()
    {
        GP = GameObject.Find("GI").GetComponent<GlobalParameters>();
        WM = GameObject.Find("GI").GetComponent<WindowsManager>();
        // UnitsScript finds this window by the name Start_Window, so the name must match.
        this.gameObject.name = "Start_Window";
        Localization();
    }
    public void Localization()
    {
        LNG_Flag.GetComponent<Image>().sprite = GP.Lng_Sprite;
        string str;
        // TryGetValue leaves str null when a key is missing. The plain assignments then get null,
        // and the concatenated labels show only their suffix.
        GP.Lng_.TryGetValue("k_welcome", out str);
        Header.text = str;
        GP.Lng_.TryGetValue("k_language", out str);
        LngTitle.text = str;
        GP.Lng_.TryGetValue("k_this_language", out str);
        LngText.text = str;
        GP.Lng_.TryGetValue("k_units", out str);
        UnitsTitle.text = str;
        GP.Lng_.TryGetValue("k_millimeters", out str);
        MMTitle.text = str + "\n( 468 )";
        GP.Lng_.TryGetValue("k_santimeters", out str);
        SMTitle.text = str + "\n( 46.8 )";
        GP.Lng_.TryGetValue("k_decimal_inches", out str);
        // The bracketed figures are format samples. For example, 19 3/16 inches is 19.1875, which
        // the decimal sample rounds to 19.188.
        DITitle.text = str + "\n( 19.188\" )";
        GP.Lng_.TryGetValue("k_fractional_inches", out str);
        IITitle.text = str + "\n( 19 3/16\" )";
        GP.Lng_.TryGetValue("k_change", out str);
        LngButText.text = str;
        GP.Lng_.TryGetValue("k_thanks_for_choose", out str);
        ThanksText.text = str;
        GP.Lng_.TryGetValue("k_start", out str);
        StartButtonText.text = str + " GarneNo PRO";
    }
    void SetStartParameters()
    {
        var DV = GameObject.Find("SC_Lib").GetComponent<Default_Values>();
        if (DV != null)
        {
             GP.order.parameters=DV.GetDefault_Parameters(units);
             GP.Sheets=DV.GetDefault_Sheets(units);
        }
        else
            Debug.LogError("Defaults Values NULL");
    }
    public void ClickUnitsToggle()
    {
        // Toggles are checked in a fixed order and the first one that is on wins. Its label turns
        // white and the rest turn black. If none is on, the colors and units stay as they were.
        if (MMToggle.isOn)
        {
            MMTitle.color = Color.white;
            SMTitle.color = Color.black;
            DITitle.color = Color.black;
            IITitle.color = Color.black;
            units = M_Epsilon.UNITS_MM;
            return;
        }
        if (SMToggle.isOn)
        {
            MMTitle.color = Color.black;
            SMTitle.color = Color.white;
            DITitle.color = Color.black;
            IITitle.color = Color.black;
            units = M_Epsilon.UNITS_SM;
            return;
        }
        if (DIToggle.isOn)
        {
            MMTitle.color = Color.black;
            SMTitle.color = Color.black;
            DITitle.color = Color.white;
            IITitle.color = Color.black;
            units = M_Epsilon.UNITS_DI;
            return;
        }
        if (IIToggle.isOn)
        {
            MMTitle.color = Color.black;
            SMTitle.color = Color.black;
            DITitle.color = Color.black;
            IITitle.color = Color.white;
            units = M_Epsilon.UNITS_II;
        }
    }
    public void LNGClick()
    {
        GameObject LNG = Instantiate(LNG_Window);
        LNG.transform.SetParent(WM.Fon.transform, false);
        // Stretches the new window over the Fon area by pinning it at zero inset from the left and
        // top, using the stored FonRect width and height. SetParent with false keeps local layout
        // values instead of world position.
        LNG.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, WM.FonRect.width);
        LNG.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, WM.FonRect.height);
    }
    public void StartClick()
    {
        // Defaults are read for the unit last set by ClickUnitsToggle, before window 1 is shown.
        WM.SetUIPrefabs();
        SetStartParameters();
        WM.ShowWindow(1);
    }
}
