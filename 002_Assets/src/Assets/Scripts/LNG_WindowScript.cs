/*
 * Lets the user pick the interface language from a set of toggles and applies the choice to the
 * shared GlobalParameters. Start reads the current code from GP.LNG, turns on the matching toggle,
 * shows its flag and label, and localizes the header and OK button; only then does it set
 * StartOver. Click does nothing until that flag is set, then maps the toggle that is on to a code,
 * a sprite and a Languages dictionary, stores them in GP and asks WindowsManager to relocalize.
 * OKClick clears the flag and then either destroys this window or asks for another one.
 */
using UnityEngine;
using UnityEngine.UI;

public class LNG_WindowScript : MonoBehaviour
{
    /// <summary>
    /// One toggle per language code; CzhCB goes with "CHZ", JewCB with "IZR" and HolCB with "NED".
    /// </summary>
    public Toggle EngCB, GerCB, RusCB, CzhCB, FrnCB, PorCB, SpnCB, UzbCB, JewCB, BlgCB, TrkCB, HolCB, UkrCB, ArmCB, PolCB, ItlCB, IrnCB, HngCB, SrbCB;
    public Text ActiveLang, Header, OKButton;
    public Image ActivelangImage;

    /// <summary>
    /// Flag sprites, one per code; the current one is shown in ActivelangImage and copied into
    /// GP.Lng_Sprite.
    /// </summary>
    public Sprite ENG, SPN, POR, RUS, GER, FRN, NED, TRK, CHZ, BLG, POL, IZR, UZB, ITL, UKR, ARM, IRN, HNG,SRB;

    WindowsManager WM;
    /// <summary>
    /// Holds the code read from GP.LNG in Start; Click writes GP.LNG directly and does not update
    /// this field.
    /// </summary>
    public string ActiveLNG;
    GlobalParameters GP;
    bool StartOver; //Разрешение изменения языка, устанавливаемое в конце Start()

    void Start()
    {
        // The GI object must exist and be active, since both shared components are taken from it.
        GameObject GI = GameObject.Find("GI");
        WM = GI.GetComponent<WindowsManager>();
        GP = GI.GetComponent<GlobalParameters>();
        ActiveLNG = GP.LNG;
        // An unknown code turns on no toggle and leaves the image and label as set in the editor;
        // GP.Lng_Sprite then takes that sprite.
        switch (ActiveLNG)
        {
            case "ENG":
                EngCB.isOn = true;
                ActivelangImage.sprite = ENG;
                ActiveLang.text = EngCB.GetComponentInChildren<Text>().text;
                break;
            case "GER":
                GerCB.isOn = true;
                ActivelangImage.sprite = GER;
                ActiveLang.text = GerCB.GetComponentInChildren<Text>().text;
                break;
            case "RUS":
                RusCB.isOn = true;
                ActivelangImage.sprite = RUS;
                ActiveLang.text = RusCB.GetComponentInChildren<Text>().text;
                break;
            case "CHZ":
                CzhCB.isOn = true;
                ActivelangImage.sprite = CHZ;
                ActiveLang.text = CzhCB.GetComponentInChildren<Text>().text;
                break;
            case "FRN":
                FrnCB.isOn = true;
                ActivelangImage.sprite = FRN;
                ActiveLang.text = FrnCB.GetComponentInChildren<Text>().text;
                break;
            case "POR":
                PorCB.isOn = true;
                ActivelangImage.sprite = POR;
                ActiveLang.text = PorCB.GetComponentInChildren<Text>().text;
                break;
            case "SPN":
                SpnCB.isOn = true;
                ActivelangImage.sprite = SPN;
                ActiveLang.text = SpnCB.GetComponentInChildren<Text>().text;
                break;
            case "UZB":
                UzbCB.isOn = true;
                ActivelangImage.sprite = UZB;
                ActiveLang.text = UzbCB.GetComponentInChildren<Text>().text;
                break;

            case "UKR":
                UkrCB.isOn = true;
                ActivelangImage.sprite = UKR;
                ActiveLang.text = UkrCB.GetComponentInChildren<Text>().text;
                break;
            case "POL":
                PolCB.isOn = true;
                ActivelangImage.sprite = POL;
                ActiveLang.text = PolCB.GetComponentInChildren<Text>().text;
                break;

            case "IZR":
                JewCB.isOn = true;
                ActivelangImage.sprite = IZR;
                ActiveLang.text = JewCB.GetComponentInChildren<Text>().text;
                break;
            case "BLG":
                BlgCB.isOn = true;
                ActivelangImage.sprite = BLG;
                ActiveLang.text = BlgCB.GetComponentInChildren<Text>().text;
                break;
            case "TRK":
                TrkCB.isOn = true;
                ActivelangImage.sprite = TRK;
                ActiveLang.text = TrkCB.GetComponentInChildren<Text>().text;
                break;
            case "NED":
                HolCB.isOn = true;
                ActivelangImage.sprite = NED;
                ActiveLang.text = HolCB.GetComponentInChildren<Text>().text;
                break;

            case "ARM":
                ArmCB.isOn = true;
                ActivelangImage.sprite = ARM;
                ActiveLang.text = ArmCB.GetComponentInChildren<Text>().text;
                break;
            case "ITL":
                ItlCB.isOn = true;
                ActivelangImage.sprite = ITL;
                ActiveLang.text = ItlCB.GetComponentInChildren<Text>().text;
                break;
            case "IRN":
                IrnCB.isOn = true;
                ActivelangImage.sprite = IRN;
                ActiveLang.text = IrnCB.GetComponentInChildren<Text>().text;
                break;
            case "HNG":
                HngCB.isOn = true;
                ActivelangImage.sprite = HNG;
                ActiveLang.text = HngCB.GetComponentInChildren<Text>().text;
                break;
            case "SRB":
                SrbCB.isOn = true;
                ActivelangImage.sprite = SRB;
                ActiveLang.text = SrbCB.GetComponentInChildren<Text>().text;
                break;
        }
        GP.Lng_Sprite = ActivelangImage.sprite;
        string Lb;
        // When a key is missing, TryGetValue leaves Lb null, so the label is set to null.
        GP.Lng_.TryGetValue("k_language", out Lb);
        Header.text = Lb;
        GP.Lng_.TryGetValue("k_ok", out Lb);
        OKButton.text = Lb;
        // Set last, so any Click raised while the isOn assignments above ran is skipped and
        // opening the window does not rewrite GP.
        StartOver = true;
    }

    /// <summary>
    /// The toggles are tested in a fixed order and the first one that is on wins. If none is on,
    /// GP.LNG and GP.Lng_ keep their values, but the relocalization below still runs.
    /// </summary>
    public void Click()
    {
        if (StartOver)
        {
            if (EngCB.isOn)
            {
                ActivelangImage.sprite = ENG;
                GP.LNG = "ENG";
                GP.Lng_ = Languages.ENG_;
            }
            else
                if (GerCB.isOn)
            {
                ActivelangImage.sprite = GER;
                GP.LNG = "GER";
                GP.Lng_ = Languages.GER_;
            }
            else
                    if (RusCB.isOn)
            {
                ActivelangImage.sprite = RUS;
                GP.LNG = "RUS";
                GP.Lng_ = Languages.RUS_;
            }
            else
                        if (CzhCB.isOn)
            {
                ActivelangImage.sprite = CHZ;
                GP.LNG = "CHZ";
                GP.Lng_ = Languages.CZH_;
            }
            else
                            if (FrnCB.isOn)
            {
                ActivelangImage.sprite = FRN;
                GP.LNG = "FRN";
                GP.Lng_ = Languages.FRN_;
            }
            else
                                if (PorCB.isOn)
            {
                ActivelangImage.sprite = POR;
                GP.LNG = "POR";
                GP.Lng_ = Languages.POR_;
            }
            else
                                    if (SpnCB.isOn)
            {
                ActivelangImage.sprite = SPN;
                GP.LNG = "SPN";
                GP.Lng_ = Languages.SPN_;
            }
            else
                                        if (UzbCB.isOn)
            {
                ActivelangImage.sprite = UZB;
                GP.LNG = "UZB";
                GP.Lng_ = Languages.UZB_;
            }
            else
                                            if (UkrCB.isOn)
            {
                ActivelangImage.sprite = UKR;
                GP.LNG = "UKR";
                GP.Lng_ = Languages.UKR_;
            }
            else
                                                if (PolCB.isOn)
            {
                ActivelangImage.sprite = POL;
                GP.LNG = "POL";
                GP.Lng_ = Languages.POL_;
            }
            else
                                                    if (JewCB.isOn)
            {
                ActivelangImage.sprite = IZR;
                GP.LNG = "IZR";
                GP.Lng_ = Languages.IZR_;
            }
            else
                                                        if (BlgCB.isOn)
            {
                ActivelangImage.sprite = BLG;
                GP.LNG = "BLG";
                GP.Lng_ = Languages.BLG_;
            }
            else
                                                            if (TrkCB.isOn)
            {
                ActivelangImage.sprite = TRK;
                GP.LNG = "TRK";
                GP.Lng_ = Languages.TRK_;
            }
            else
                                                                if (HolCB.isOn)
            {
                ActivelangImage.sprite = NED;
                GP.LNG = "NED";
                GP.Lng_ = Languages.HOL_;
            }
            else
                                                                    if (ArmCB.isOn)
            {
                ActivelangImage.sprite = ARM;
                GP.LNG = "ARM";
                GP.Lng_ = Languages.ARM_;
            }
            else
                                                                        if (ItlCB.isOn)
            {
                ActivelangImage.sprite = ITL;
                GP.LNG = "ITL";
                GP.Lng_ = Languages.ITL_;
            }
            else
                                                                            if (IrnCB.isOn)
            {
                ActivelangImage.sprite = IRN;
                GP.LNG = "IRN";
                GP.Lng_ = Languages.IRN_;
            }
            else
                                                                                if (HngCB.isOn)
            {
                ActivelangImage.sprite = HNG;
                GP.LNG = "HNG";
                GP.Lng_ = Languages.HNG;
            }
            else
                                                                                    if (SrbCB.isOn)
            {
                ActivelangImage.sprite = SRB;
                GP.LNG = "SRB";
                GP.Lng_ = Languages.SRB_;
            }
            // Runs after GP.Lng_ has been replaced, so WindowsManager reads the new dictionary;
            // this window's own labels are refreshed next.
            WM.Localization();
            GP.Lng_Sprite = ActivelangImage.sprite;
            string Lb;
            GP.Lng_.TryGetValue("k_language", out Lb);
            Header.text = Lb;
            GP.Lng_.TryGetValue("k_ok", out Lb);
            OKButton.text = Lb;
            // Unlike Start, which copies the toggle's label, ActiveLang here shows the
            // "k_this_language" text from the newly chosen dictionary.
            GP.Lng_.TryGetValue("k_this_language", out Lb);
            ActiveLang.text = Lb;
        }
    }

    /// <summary>
    /// StartOver is cleared first, so any Click after OK no longer changes GP.
    /// </summary>
    public void OKClick()
    {
        StartOver = false;
        if (WM.ActiveWindow == 50) // окно Start
        {
            GameObject.Find("Start_Window").GetComponent<StartWindowScript>().Localization();
            // DestroyImmediate removes the window in this same frame; from any other window it is
            // not destroyed here, and WM.ShowWindow(1) is asked to switch instead.
            DestroyImmediate(this.gameObject);
        }
        else
            WM.ShowWindow(1);

    }
}
