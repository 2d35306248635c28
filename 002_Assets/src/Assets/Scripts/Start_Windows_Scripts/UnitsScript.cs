/*
 * Drives a units dialog that shows the current unit, lets the user pick another, warns that sizes
 * will be converted, and on confirm converts the order and sheets through Sk_Utils.ChangeUnits.
 * Start reads the stored unit from GP.order.parameters into u and checks the matching toggle.
 * OnValueChange then tracks the pick in u and compares it with the stored unit. Change and Cancel
 * depend on WM.ActiveWindow: when it is 50 the dialog destroys itself, and otherwise they switch
 * windows through WM.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitsScript : MonoBehaviour
{
    [SerializeField] Toggle MM, SM, DI, II;
    [SerializeField] Text mm, sm, di, ii;
    [SerializeField] Text change, cancel, title, units, warning;
    GlobalParameters GP;
    WindowsManager WM;
    /// <summary>
    /// Pending unit selection. It is compared with GP.order.parameters.Units to decide whether a
    /// warning and a conversion are needed.
    /// </summary>
    int u = M_Epsilon.UNITS_MM;
    /// <summary>
    /// Stays false until Start ends, so OnValueChange calls made while Start sets a toggle only
    /// recolor labels and skip the warning.
    /// </summary>
    bool StartOn;
    void Start()
    {
        GP = GameObject.Find("GI").GetComponent<GlobalParameters>();
        WM = GameObject.Find("GI").GetComponent<WindowsManager>();
        u = GP.order.parameters.Units;
        string str, mmstr, smstr, distr, iistr;
        GP.Lng_.TryGetValue("k_millimeters", out str);
        mmstr = str;
        mm.text = mmstr + "\n( 468 mm. )";
        GP.Lng_.TryGetValue("k_santimeters", out str);
        smstr = str;
        sm.text = smstr + "\n( 46.8 )";
        GP.Lng_.TryGetValue("k_decimal_inches", out str);
        distr = str;
        di.text = distr + "\n( 19.188\" )";
        GP.Lng_.TryGetValue("k_fractional_inches", out str);
        iistr = str;
        ii.text = iistr + "\n( 19 3/16\" )";
        GP.Lng_.TryGetValue("k_ok", out str);
        change.text = str;
        GP.Lng_.TryGetValue("k_cancel", out str);
        cancel.text = str;
        GP.Lng_.TryGetValue("k_units", out str);
        title.text = str;
        // str still holds the units title here, so the line reads title, colon, unit name. A
        // stored value that matches no case leaves every toggle and this line unchanged.
        switch (u)
        {
            case M_Epsilon.UNITS_MM:
                units.text = str + ": " + mmstr;
                MM.isOn = true;
                break;
            case M_Epsilon.UNITS_SM:
                units.text = str + ": " + smstr;
                SM.isOn = true;
                break;
            case M_Epsilon.UNITS_DI:
                units.text = str + ": " + distr;
                DI.isOn = true;
                break;
            case M_Epsilon.UNITS_II:
                units.text = str + ": " + iistr;
                II.isOn = true;
                break;
        }
        StartOn = true;
    }
    public void OnValueChange(int i)
    {
        // Besides UNITS_MM, i is matched against the literals 2, 3 and 4, paired with the DI, II
        // and SM toggles. u changes only when the matching toggle is on, so a call for a toggle
        // that is off changes nothing.
        switch (i)
        {
            case M_Epsilon.UNITS_MM:
                if (MM.isOn)
                {
                    mm.color = Color.white;
                    sm.color = Color.black;
                    di.color = Color.black;
                    ii.color = Color.black;
                    u = i;
                }
                break;
            case 2:
                if (DI.isOn)
                {
                    mm.color = Color.black;
                    sm.color = Color.black;
                    di.color = Color.white;
                    ii.color = Color.black;
                    u = i;
                }
                break;
            case 3:
                if (II.isOn)
                {
                    mm.color = Color.black;
                    sm.color = Color.black;
                    di.color = Color.black;
                    ii.color = Color.white;
                    u = i;
                }
                break;
            case 4:
                if (SM.isOn)
                {
                    mm.color = Color.black;
                    sm.color = Color.white;
                    di.color = Color.black;
                    ii.color = Color.black;
                    u = i;
                }
                break;
            default:
                break;
        }
            if (StartOn)
            {
                // The warning appears only when the pick differs from the stored unit, and it is
                // cleared when the user picks the stored unit again. Its text puts the
                // k_sizes_will_be_conv_to string with a colon, the target unit name and the
                // k_tochnost string on separate lines.
                if (GP.order.parameters.Units != u)
                {
                    string str;
                    string mms, sms, diis, iiis, ss, ts;
                    GP.Lng_.TryGetValue("k_millimeters", out str);
                    mms = str;
                    GP.Lng_.TryGetValue("k_santimeters", out str);
                    sms = str;
                    GP.Lng_.TryGetValue("k_decimal_inches", out str);
                    diis = str;
                    GP.Lng_.TryGetValue("k_fractional_inches", out str);
                    iiis = str;
                    GP.Lng_.TryGetValue("k_sizes_will_be_conv_to", out ss);
                    GP.Lng_.TryGetValue("k_tochnost", out ts);
                    switch (u)
                {
                    case M_Epsilon.UNITS_MM:
                        warning.text = ss+":" + "\n"+mms+" "+"\n"+ts;
                        break;
                    case M_Epsilon.UNITS_SM:
                        warning.text = ss+":" +"\n"+ sms+" "+"\n"+ts;
                        break;
                    case M_Epsilon.UNITS_DI:
                        warning.text = ss+":" +"\n" + diis+" "+"\n"+ts;
                        break;
                    case M_Epsilon.UNITS_II:
                            warning.text =ss+":" + "\n"+ iiis + " "+"\n"+ts;
                        break;
                    default: break;
                }

            }
            else
                warning.text = "";
        }
    }
    public void Change()
    {
        if (WM.ActiveWindow != 50)
        {

            if (u != GP.order.parameters.Units)
            {
                // Converts the order and sheets to u and writes the converted sheets back into
                // GP.Sheets before window 2 opens. Without a change of unit, nothing is converted.
                Sk_Utils.ChangeUnits(GP.order, GP.Sheets, u, out GP.Sheets);
            }
            WM.ShowWindow(2);
        }
        else
        {
            if (u != GP.order.parameters.Units)
            {

                Sk_Utils.ChangeUnits(GP.order, GP.Sheets, u, out GP.Sheets);


                // Re-runs the start window's Localization after a conversion, finding it by the
                // name StartWindowScript.Start gives it.
                GameObject.Find("Start_Window").GetComponent<StartWindowScript>().Localization();

            }
            // DestroyImmediate removes the dialog at once, within this click, whether or not a
            // conversion happened.
            DestroyImmediate(this.gameObject);
        }
    }
    public void Cancel()
    {
        if (WM.ActiveWindow != 50)
        {
            WM.ShowWindow(1);
        }
        else
        {
            DestroyImmediate(this.gameObject);
        }
    }
}
