/*
 * Binds one part's row in an edging editor to a set of UI toggles. Init records the part's
 * processed cut size as a baseline and fills the row from the part's codes, and the click handlers
 * turn toggle states back into codes on the part. ELength and EWidth hold an edge code from 0 to
 * 5, and ESlotsLength and ESlotsWidth hold a groove count from 0 to 2. Each is drawn as a sprite
 * or as ⊔ markers beside the size text. After each edit the handlers invoke the callback passed to
 * Init, and a changed cut size flags the order's parts as changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class EdgesChangeScript : MonoBehaviour
{
    [Header("Part TextFields")]
    public Text Name;
    public Text LSize;
    public Text WSize;
    public Text Qty;
    public Text Edging_T1_Text;
    public Text Edging_T2_Text;
    public Text SlotsLengthText;
    public Text SlotsWidthText;
    [Header("Part Edging Images")]
    public Image LImage;
    public Image WImage;
    [Header("Edging Toggles")]
    public Toggle L11;
    public Toggle L12;
    public Toggle L21;
    public Toggle L22;
    public Toggle W11;
    public Toggle W12;
    public Toggle W21;
    public Toggle W22;
    [Header("Grooves Toggles")]
    public Toggle SL1;
    public Toggle SL2;
    public Toggle SW1;
    public Toggle SW2;
    [Header("Cutting Size")]
    public GameObject CutSizePanel;
    public Text CutSizeText;
    [Header("Sprites")]
    public Sprite line;
    public Sprite _2lines;
    public Sprite shtrih;
    public Sprite _2shtrih;
    public Sprite line_shtrih;
    /// <summary>
    /// Groove marker, one per grooved side: it is put before the length text and after the width
    /// text.
    /// </summary>
    string p = "⊔";

    /// <summary>
    /// These read straight through to the part's codes; _part is set only by Init, so reading them
    /// earlier dereferences a null _part.
    /// </summary>
    public int ELength
    {
        get { return _part.ELength; }
    }

    public int EWidth
    {
        get { return _part.EWidth; }
    }

    public int ESlotsLength
    {
        get { return _part.ESlotsLength; }
    }
    public int ESlotsWidth
    {
        get { return _part.ESlotsWidth; }
    }

    /// <summary>
    /// Stays false until Init has drawn the row, so the handlers that check it ignore toggle
    /// changes made while the row is being filled.
    /// </summary>
    bool inited = false;
    Part _part;
    ActionCallBack _updated;
    GlobalParameters gp;

    /// <summary>
    /// Cut length and width as the part's processing reported them at Init; SetCutSize compares
    /// later values against these.
    /// </summary>
    string saved_Cut_L, saved_Cut_W;

    /// <summary>
    /// Order matters here. The baseline is captured before DrawRow, so the SetCutSize call inside
    /// DrawRow sees an unchanged size and does not flag the order. inited is set last, so toggle
    /// writes during setup are not read back into the part.
    /// </summary>
    public void Init(GlobalParameters GP, Part part, ActionCallBack Updated)
    {
        gp = GP;
        _part = part;
        _updated = Updated;

        _part.GetSize_withProcessing_Str(gp.order,out saved_Cut_L,out saved_Cut_W);
        DrawRow();


        SlotsLengthText.text = LNG.GetPhrase("k_length", gp.LNG);
        SlotsWidthText.text = LNG.GetPhrase("k_width", gp.LNG);
        Edging_T1_Text.text = gp.order.parameters.Edging1;
        Edging_T2_Text.text = gp.order.parameters.Edging2;


        // The cut-size panel is shown only when either edging type uses pre-milling, the same
        // condition under which _OnClick recomputes the size.
        if (gp.Edging_1_Settings.PreMilling || gp.Edging_2_Settings.PreMilling)
        {
            CutSizePanel.SetActive(true);
        }
        else
        {
            CutSizePanel.SetActive(false);
        }

        inited = true;

    }


    /// <summary>
    /// Pushes the part's stored codes onto the toggles and images, the inverse of _OnClick and
    /// SlotsClick. Each code has one fixed toggle pattern: code 5 turns on L11 and L22, and code 1
    /// turns on L11 only, even if the user had picked L12. Codes outside the listed cases fall to
    /// default and leave the previous toggles and sprite in place.
    /// </summary>
    void DrawRow()
    {
        Name.text = "#" + _part.Npart.ToString() + ".  " + _part.Name;
        LSize.text = _part._length;
        WSize.text = _part._width;
        Qty.text ="- "+ _part.Amount.ToString();
            
        // Edge codes: 0 none, 1 one toggle of the L1x pair, 2 both of that pair, 3 one of the L2x
        // pair, 4 both of that pair, 5 one of each pair.
        switch (_part.ELength)
        {
            case 0:
                LImage.GetComponent<Image>().sprite = null;
                L11.isOn = false;
                L12.isOn = false;
                L21.isOn = false;
                L22.isOn = false;
                break;
            case 1:
                LImage.GetComponent<Image>().sprite = line;
                L11.isOn = true;
                L12.isOn = false;
                L21.isOn = false;
                L22.isOn = false;
                break;
            case 2:
                LImage.GetComponent<Image>().sprite = _2lines;
                L11.isOn = true;
                L12.isOn = true;
                L21.isOn = false;
                L22.isOn = false;
                break;
            case 3:
                LImage.GetComponent<Image>().sprite = shtrih;
                L11.isOn = false;
                L12.isOn = false;
                L21.isOn = true;
                L22.isOn = false;
                break;
            case 4:
                LImage.GetComponent<Image>().sprite = _2shtrih;
                L11.isOn = false;
                L12.isOn = false;
                L21.isOn = true;
                L22.isOn = true;
                break;
            case 5:
                LImage.GetComponent<Image>().sprite = line_shtrih;
                L11.isOn = true;
                L12.isOn = false;
                L21.isOn = false;
                L22.isOn = true;
                break;
            default: break;
        }
        switch (_part.EWidth)
        {
            case 0:
                WImage.GetComponent<Image>().sprite = null;
                W11.isOn = false;
                W12.isOn = false;
                W21.isOn = false;
                W22.isOn = false;
                break;
            case 1:
                WImage.GetComponent<Image>().sprite = line;
                W11.isOn = true;
                W12.isOn = false;
                W21.isOn = false;
                W22.isOn = false;
                break;
            case 2:
                WImage.GetComponent<Image>().sprite = _2lines;
                W11.isOn = true;
                W12.isOn = true;
                W21.isOn = false;
                W22.isOn = false;
                break;
            case 3:
                WImage.GetComponent<Image>().sprite = shtrih;
                W11.isOn = false;
                W12.isOn = false;
                W21.isOn = true;
                W22.isOn = false;
                break;
            case 4:
                WImage.GetComponent<Image>().sprite = _2shtrih;
                W11.isOn = false;
                W12.isOn = false;
                W21.isOn = true;
                W22.isOn = true;
                break;
            case 5:
                WImage.GetComponent<Image>().sprite = line_shtrih;
                W11.isOn = true;
                W12.isOn = false;
                W21.isOn = false;
                W22.isOn = true;
                break;
            default: break;
        }
        // Groove codes count grooved sides. The size text is rewritten here because the earlier
        // plain assignment carries no markers; for example, code 2 with a length of "600" gives
        // "⊔⊔ 600".
        switch (_part.ESlotsLength)
        {
            case 0:
                SL1.GetComponent<Toggle>().isOn = false;
                SL2.GetComponent<Toggle>().isOn = false;
                LSize.text = _part._length;

                break;
            case 1:
                SL1.GetComponent<Toggle>().isOn = true;
                SL2.GetComponent<Toggle>().isOn = false;
                LSize.text = p + " " + _part._length;
                break;
            case 2:
                SL1.GetComponent<Toggle>().isOn = true;
                SL2.GetComponent<Toggle>().isOn = true;
                LSize.text = p + p + " " + _part._length;
                break;
            default: break;
        }
        switch (_part.ESlotsWidth)
        {
            case 0:
                SW1.GetComponent<Toggle>().isOn = false;
                SW2.GetComponent<Toggle>().isOn = false;
                WSize.text = _part._width;

                break;
            case 1:
                SW1.GetComponent<Toggle>().isOn = true;
                SW2.GetComponent<Toggle>().isOn = false;
                WSize.text = _part._width + " " + p;
                break;
            case 2:
                SW1.GetComponent<Toggle>().isOn = true;
                SW2.GetComponent<Toggle>().isOn = true;
                WSize.text = _part._width + " " + (p + p);
                break;
            default: break;
        }

        SetCutSize();

    }
    


    /// <summary>
    /// Recomputes the processed cut size and shows it as length X width. It raises the order's
    /// ChangeParts flag when either side differs from the Init baseline. Nothing here clears the
    /// flag, so turning the toggles back keeps it set.
    /// </summary>
    void SetCutSize()
    {

        string cut_L, cut_W;

        _part.GetSize_withProcessing_Str(gp.order, out cut_L, out cut_W);

        CutSizeText.text = cut_L + " X " + cut_W;

        if(!cut_L.Equals(saved_Cut_L) || !cut_W.Equals(saved_Cut_W))
        {
            gp.order.ChangeParts = true;
        }

    }

    /// <summary>
    /// Decodes the eight edging toggles into ELength and EWidth. The branches are tried in order
    /// and the first match wins. L11 with L22 fails both single-edge tests because a toggle of the
    /// other pair is on, so it reaches code 5. L11, L12 and L21 together hit the first branch and
    /// give 2. L11 with L21 already passes the third test and gives 1.
    /// </summary>
    public void _OnClick()
    {
        if (!inited) return;

        if (L11.isOn && L12.isOn)
        {
            LImage.sprite = _2lines;
            _part.ELength = 2;

        }
        else if (L21.isOn && L22.isOn)
        {
            LImage.sprite = _2shtrih;
            _part.ELength = 4;
        }
        else if ((L11.isOn && !L12.isOn && !L22.isOn) || (L12.isOn && !L11.isOn && !L21.isOn))
        {
            LImage.sprite = line;
            _part.ELength = 1;
        }
        else if ((L21.isOn && !L12.isOn && !L22.isOn) || (L22.isOn && !L11.isOn && !L21.isOn))
        {
            LImage.sprite = shtrih;
            _part.ELength = 3;
        }
        else if ((L11.isOn && L22.isOn) || (L21.isOn && L12.isOn))
        {
            LImage.sprite = line_shtrih;
            _part.ELength = 5;
        }
        else
        {
            LImage.sprite = null;
            _part.ELength = 0;
        }

        if (W11.isOn && W12.isOn)
        {
            WImage.sprite = _2lines;
            _part.EWidth = 2;
        }
        else if (W21.isOn && W22.isOn)
        {
            WImage.sprite = _2shtrih;
            _part.EWidth = 4;
        }
        else if ((W11.isOn && !W12.isOn && !W22.isOn) || (W12.isOn && !W11.isOn && !W21.isOn))
        {
            WImage.sprite = line;
            _part.EWidth = 1;
        }
        else if ((W21.isOn && !W12.isOn && !W22.isOn) || (W22.isOn && !W11.isOn && !W21.isOn))
        {
            WImage.sprite = shtrih;
            _part.EWidth = 3;
        }
        else if ((W11.isOn && W22.isOn) || (W21.isOn && W12.isOn))
        {
            WImage.sprite = line_shtrih;
            _part.EWidth = 5;
        }
        else
        {
            WImage.sprite = null;
            _part.EWidth = 0;
        }


        // Recomputes the cut size only under the same pre-milling condition that shows its panel
        // in Init.
        if(gp.Edging_1_Settings.PreMilling || gp.Edging_2_Settings.PreMilling)
        {
            SetCutSize();
        }


        // The callback gets two null arguments and is invoked whether or not any code changed.
        _updated?.Invoke(null, null);

    }

    /// <summary>
    /// For each side, counts how many groove toggles are on: 0, 1 (either toggle alone) or 2. It
    /// then rewrites the size text with that many markers. Unlike _OnClick, it does not recompute
    /// the cut size.
    /// </summary>
    public void SlotsClick()
    {
        if (!inited) return;

        if (!SL1.isOn && !SL2.isOn)
        {
            _part.ESlotsLength = 0;
            LSize.text = _part._length;

        }
        else if ((SL1.isOn && !SL2.isOn) || (!SL1.isOn && SL2.isOn))
        {
            _part.ESlotsLength = 1;
            LSize.text = p + " " + _part._length;
        }
        else if (SL1.isOn && SL2.isOn)
        {
            _part.ESlotsLength = 2;
            LSize.text = (p + p) + " " + _part._length;
        }

        if (!SW1.isOn && !SW2.isOn)
        {
            _part.ESlotsWidth = 0;
            WSize.text = _part._width;

        }
        else if ((SW1.isOn && !SW2.isOn) || (!SW1.isOn && SW2.isOn))
        {
            _part.ESlotsWidth = 1;
            WSize.text = _part._width + " " + (p);
        }
        else if (SW1.isOn && SW2.isOn)
        {
            _part.ESlotsWidth = 2;
            WSize.text = _part._width + " " + (p + p);
        }

        _updated?.Invoke(null, null);


    }

    /// <summary>
    /// If the L11, L12, W11 and W12 toggles are all on, this clears them and returns. Otherwise it
    /// turns off any L2x or W2x toggle that is on and turns on all four L1x and W1x toggles. It
    /// changes only toggle states, not _part, and does not check inited.
    /// </summary>
    public void RoundClickT1()
    {
        if(L11.isOn && L12.isOn && W11.isOn && W12.isOn)
        {
            L11.isOn = false;
            L12.isOn = false;
            W11.isOn = false;
            W12.isOn = false;
            return;
        }


        if (L21.isOn) L21.isOn = false;
        L11.isOn = true;
        if (L22.isOn) L22.isOn = false;
        L12.isOn = true;

        if (W21.isOn) W21.isOn = false;
        W11.isOn = true;
        if (W22.isOn) W22.isOn = false;
        W12.isOn = true;

    }
    /// <summary>
    /// Mirror of RoundClickT1 for the L2x and W2x toggles, clearing the L1x and W1x ones instead.
    /// </summary>
    public void RoundClickT2()
    {
        if (L21.isOn && L22.isOn && W21.isOn && W22.isOn)
        {
            L21.isOn = false;
            L22.isOn = false;
            W21.isOn = false;
            W22.isOn = false;
            return;
        }

        if (L11.isOn) L11.isOn = false;
        L21.isOn = true;
        if (L12.isOn) L12.isOn = false;
        L22.isOn = true;

        if (W11.isOn) W11.isOn = false;
        W21.isOn = true;
        if (W12.isOn) W12.isOn = false;
        W22.isOn = true;
    }

}
