/*
 * Manages one row of the parts table. Init binds the row to a Part, places it by index, names its
 * controls with a prefix plus the index, fills length, width and quantity, colours invalid sizes
 * red, and can give focus to one column. The sizes are checked again after a turn or swap, and
 * SaveValues copies the row back into the same Part object. ToggleSelectScript parses the index in
 * the control names to highlight a row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PartsRow_Script : MonoBehaviour
{
    [Header("Texts")]
    

  public  Text NPart,Length,Width,Qty;
    public InputField Name;
    
    [Header("Toggles")]
    
    public  Toggle Turn,AP;

    [Header("Edging")]

    public Image Edging_L, Edging_W;

    [Header("Sprites")]

    public Sprite E_1;
    public Sprite E_2;
    public Sprite E_3;
    public Sprite E_4;
    public Sprite E_5;

    /// <summary>
    /// The Part taken from the list given to Init; SaveValues writes straight into this object.
    /// </summary>
    Part part;
    GlobalParameters gp;
    WindowsManager wm;
    int index;
    




    /// <summary>
    /// limit_l and limit_w are the length and width limits from lim[0] and lim[1], passed on to
    /// Sk_Utils.CheckString.
    /// </summary>
    int Units,limit_l,limit_w; //0 - MM 1 - INCH 2 - CM


    public void Init(GlobalParameters GP, WindowsManager WM, List<Part>Parts ,int part_index, int [] lim,bool isActive,string column, bool showEdging)
    {
        gp = GP;
        wm = WM;
        Units =  gp.order.parameters.Units;
        limit_l = lim[0];
        limit_w = lim[1];
    
        index = part_index;

        part = Parts[index];

        RectTransform RT;
        RT = gameObject.GetComponent<RectTransform>();


        Vector2 v = RT.anchoredPosition;
        v.x = 0;
        
        // Rows stack downward by their own height, so index 3 with a 40-unit row sits at y = -120.
        v.y = -index * RT.rect.height;
        
        RT.anchoredPosition = v;
        
        // Every name ends in the row index. ToggleSelectScript parses from the first digit onward,
        // so a prefix containing a digit would break the row lookup.
        gameObject.name = "Row" + index.ToString();
        NPart.name = "NRow" + index.ToString();
        NPart.text = (index + 1).ToString() ?? "";

        Length.name = "LRow" + index.ToString();
        Length.text = part._length ?? "";
        Width.name = "WRow" + index.ToString();
        Width.text = part._width ?? "";

        int[] llw = Check_Length_Width(part._length,part._width,part.Turn,limit_l,limit_w);
     

        if(llw[0] == 1 || llw[0] == 2) { Length.color = Color.red; } //llw[1] returns 1- W>L 2- W>L or some parts not found
        if (llw[1] == 1 || llw[1] == 2) { Width.color = Color.red; }

        Qty.name = "ARow" + index.ToString();
        // An Amount of -1 marks an empty quantity and is shown as blank text; SaveValues turns
        // blank text back into -1.
        if(part.Amount>=0)
        { 
            Qty.text = part.Amount.ToString() ?? "";
        }
        else
        {
            if (part.Amount == 0)
            {
                Qty.color = Color.red;
            }
            else
            {
                if (part.Amount == -1)
                {
                    Qty.text = "";
                }
            }
            }




        Turn.name = "TCRow" + index.ToString();
        Turn.isOn = part.Turn;

        Name.name= "NamePartRow" + index.ToString();
        Name.text = part.Name ?? "";

        AP.name = "PPRow" + index.ToString();
        AP.isOn = part.PP;


       

        



        // For the active row, focus returns to the column named by the same prefix used in the
        // control names. The checkbox columns are also registered with the window manager, and the
        // row is highlighted.
        if(isActive)
        {
            switch(column)
            {
                case "LRow":
                    Length.GetComponent<EditTextSelect>().OnClick();
                    break;
                case "WRow":
                    Width.GetComponent<EditTextSelect>().OnClick();
                    break;
                case "ARow":
                    Qty.GetComponent<EditTextSelect>().OnClick();
                    break;
                case "TCRow":
                    wm.SelectedCheckBox = Turn.gameObject;
                    gameObject.GetComponentInParent<PartsWindowScript>().HighLightRow(index);
                    Turn.Select();
                    break;
                case "NamePartRow":
                    Name.ActivateInputField();
                    break;
                case "PPRow":
                    wm.SelectedCheckBox = AP.gameObject;
                    gameObject.GetComponentInParent<PartsWindowScript>().HighLightRow(index);
                    AP.Select();
                    break;
            }
        }

        ShowEdging(showEdging);
    }

    /// <summary>
    /// Gets a code per side from Sk_Utils.CheckString against that side's limit. If turning is
    /// allowed and either side returns 1, the sizes are retried with the limits swapped: both
    /// passing clears both codes, and otherwise both become 1. A 2 on either side skips the retry,
    /// so chl = 1, chw = 2 stays unchanged.
    /// </summary>
    int[] Check_Length_Width(string L, string W, bool Turn, int LL, int LW)
    {
        int[] result = new int[2];
        int chl = Sk_Utils.CheckString(L, Units, LL);
        int chw = Sk_Utils.CheckString(W, Units, LW);


        if (chl == 1 || chw == 1)
        {
            if (Turn)
            {
                if ((chl == 1 && chw == 0) || (chl == 0 && chw == 1) || (chl == 1 && chw == 1))
                {
                    if (Sk_Utils.CheckString(L, Units, LW) == 0 && Sk_Utils.CheckString(W, Units, LL) == 0)
                    {
                        chl = 0;
                        chw = 0;
                    }
                    else
                    {
                        chl = 1;
                        chw = 1;
                    }
                }
            }
        }

        result[0] = chl; //returns 0 - right value 1 - W>L 2- W>L && some parts not found 
        result[1] = chw;

        return result;
    }




    
    /// <summary>
    /// Copies the controls back into the Part, numbering it index + 1. A blank quantity becomes -1,
    /// and any other text goes through int.Parse, which throws on non-numeric input.
    /// </summary>
    public void SaveValues()
    {
        part.Npart = index+1;
        part.Name =  Name.text;
        part.Turn = Turn.isOn;
        part.PP = AP.isOn;
        part._length = Length.text;
        part._width = Width.text;
        if (Qty.text.Equals("")) { part.Amount = -1; } else { part.Amount = int.Parse(Qty.text); };



    }
    /// <summary>
    /// Swaps only the displayed texts; the Part changes when SaveValues runs.
    /// </summary>
    public void Change_Length_Width()
    {
        string temp = Length.text;
        Length.text = Width.text;
        Width.text = temp;

        Check_Values();

      
    }

    public void TurnClick()
    {
        Check_Values();
    }

  
    /// <summary>
    /// Edge codes 0 to 5 choose no sprite or E_1 to E_5; any other code leaves the current sprite
    /// in place.
    /// </summary>
    public void ShowEdging(bool show)
    {
        Edging_L.gameObject.SetActive(show);
        Edging_W.gameObject.SetActive(show);

        if (show)
        {

            switch (part.ELength)
            {
                case 0:
                    Edging_L.sprite = null;
                    break;
                case 1:
                    Edging_L.sprite = E_1;
                    break;
                case 2:
                    Edging_L.sprite = E_2;
                    break;
                case 3:
                    Edging_L.sprite = E_3;
                    break;
                case 4:
                    Edging_L.sprite = E_4;
                    break;
                case 5:
                    Edging_L.sprite = E_5;
                    break;

            }

            switch (part.EWidth)
            {
                case 0:
                    Edging_W.sprite = null;
                    break;
                case 1:
                    Edging_W.sprite = E_1;
                    break;
                case 2:
                    Edging_W.sprite = E_2;
                    break;
                case 3:
                    Edging_W.sprite = E_3;
                    break;
                case 4:
                    Edging_W.sprite = E_4;
                    break;
                case 5:
                    Edging_W.sprite = E_5;
                    break;


            }
        }
    }

    /// <summary>
    /// Recolours from the current texts rather than from the Part: codes 1 or 2 give red, 0 gives
    /// black, and other codes leave the colour unchanged. A quantity of exactly "0" is shown in
    /// red.
    /// </summary>
    void Check_Values()
    {

        int[] llw = Check_Length_Width(Length.text, Width.text, Turn.isOn, limit_l, limit_w);
        int chl = llw[0];
        int chw = llw[1];

        if(chl == 0)
        {
            Length.color = Color.black;
        }
        else
        {
                if(chl == 1 || chl == 2)
            {
                Length.color = Color.red;
            }
        }


        if(chw == 0)
        {
            Width.color = Color.black;
        }
        else
        {
            if(chw == 1 || chw == 2)
            {
                Width.color = Color.red;
            }
        }

        if (Qty.text =="0")
        {
            Qty.color = Color.red;
        }
        else
        {
            Qty.color = Color.black;
        }
    }


    
}
