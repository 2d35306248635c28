/*
 * Fills one row of the upload table from a P100_Data record: a 1-based row number, the record's
 * text fields and its amount, and a checkbox that starts checked so the row is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class Add_TXT_row_Script : MonoBehaviour
{
    [Header("TXT Row Texts")]
    public Text TXT__Npp;
    public Text TXT__Name;
    public Text TXT__Length;
    public Text TXT__eL;
    public Text TXT__Width;
    public Text TXT__eW;
    public Text TXT__Thick;
    public Text TXT__Amount;
    public Text TXT__Material;
    public Toggle TXT_Check;


    public void Init(int i, P100_Data p)
    {
        TXT__Npp.text = i.ToString(); 
        TXT_Check.isOn = true;
        TXT__Name.text = p.Name;
        TXT__Length.text = p.Length;
        TXT__eL.text = p.EL;
        TXT__Width.text = p.Width;
        TXT__eW.text = p.EW;
        TXT__Thick.text = p.Thick;
        TXT__Amount.text = p.Amount.ToString();
        TXT__Material.text = p.Material;
    }

}
