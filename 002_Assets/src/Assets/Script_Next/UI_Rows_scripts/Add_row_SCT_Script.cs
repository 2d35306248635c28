/*
 * Fills one parts-table row from a Part: the number, length, width, amount and name go into the
 * texts, the checkbox is ticked, and the rotate and DO markers are hidden when Turn or PP is
 * false.
 */
using UnityEngine;
using UnityEngine.UI;
using OldModel;

public class Add_row_SCT_Script : MonoBehaviour
{
    [Header("SCT Row Texts")]
    public Text SCT_Npp;
    public Text SCT_Length;
    public Text SCT_Width;
    public Text SCT_Amount;
    public Text SCT_Name;
    public GameObject SCT_Rotate;
    public GameObject SCT_DO;
    public Toggle SCT_Check;

    public void Init(int i, Part p)
    {
        SCT_Npp.text = i.ToString() + "";
        SCT_Check.isOn = true;
        SCT_Length.text = p._length;
        SCT_Width.text = p._width;
        SCT_Amount.text = p.Amount.ToString() + "";
        SCT_Name.text = p.Name;
        if(!p.Turn)
        {
            SCT_Rotate.SetActive(false);
        }
        if(!p.PP)
        {
            SCT_DO.SetActive(false);
        }
    }

}
