/*
 * Renders a print-ready label bitmap from a list of XML-serializable label elements. Template
 * sizes are strings that inDPI turns into pixels, using the template's Units and DPI. GetLabel
 * walks the elements in list order and draws each one onto one Graphics. Before drawing, it fills
 * text elements from an order and one of its parts, and picks the edging and slot line styles from
 * the part's codes. GetLabelBitmap_for_Snip does the same for an offcut, filling in the given snip
 * sizes. Both methods write Text and lineType into the shared element objects, so every call
 * overwrites values left by the one before.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Color = System.Drawing.Color;
using Graphics = System.Drawing.Graphics;

/// <summary>
/// The XmlInclude attributes let XmlSerializer write and read the concrete element subclasses held
/// in Elements, whose declared item type is the base class.
/// </summary>
[System.Serializable]

[XmlInclude(typeof(Label_Text))]
[XmlInclude(typeof(Label_Rect))]
[XmlInclude(typeof(Label_Edging))]
[XmlInclude(typeof(Label_Slots))]
[XmlInclude(typeof(Label_Image))]

public class LabelTemplate
{
    /// <summary>
    /// Pixels per converted unit; inDPI multiplies every converted size by this value.
    /// </summary>
    private int _dpi = 200;
    /// <summary>
    /// Length and Height are kept as text in the template's Units and are converted to pixels only
    /// when a bitmap is created.
    /// </summary>
    public string Length { get; set; }
    public string Height { get; set; }
    public int DPI { get { return _dpi; } set { _dpi = value; } }
    /// <summary>
    /// With XmlElement on a list, each item is written as a flat LabelElement node with no wrapping
    /// container node.
    /// </summary>
    [XmlElement("LabelElement")]
    public List<LabelElement> Elements { get; set; }
    /// <summary>
    /// Selects the unit code that inDPI passes to Sk_Utils.ConvertSize.
    /// </summary>
    public Dimensions_Units Units = Dimensions_Units.MM;

    public LabelTemplate()
    {
        // Starting with an empty list means the drawing loops see zero elements rather than a null
        // list.
        Elements = new List<LabelElement>();
    }

    /// <summary>
    /// Maps Units to a code: SM gives 4, DI gives 2, FI gives 3, and MM or any other value keeps 1.
    /// It then parses the converted text and scales it by DPI.
    /// </summary>
    public int inDPI(string size)
    {
        int unit = 1;
        if (Units == Dimensions_Units.SM) unit = 4;
        else if (Units == Dimensions_Units.DI) unit = 2;
        else if (Units == Dimensions_Units.FI) unit = 3;

        // The current culture is cloned because its number format may be read-only, and changing
        // it would affect the whole thread; the clone is writable.
        CultureInfo nc = (CultureInfo)CultureInfo.CurrentCulture.Clone();
        // NumberStyles.Any includes the currency style, so the parser also accepts the currency
        // decimal separator. Setting it to a dot lets "2.5" parse even in cultures whose decimal
        // point is a comma.
        nc.NumberFormat.CurrencyDecimalSeparator = ".";

        // Example: if ConvertSize returns "2.5" and DPI is 200, the result is 500 pixels.
        // Mathf.RoundToInt rounds to the nearest integer.
        return Mathf.RoundToInt(float.Parse(Sk_Utils.ConvertSize(size, unit, 2), System.Globalization.NumberStyles.Any, nc) * this.DPI);
    }

    /// <summary>
    /// Builds a temporary text element with fixed styling (Arial 14, black, centred, last argument
    /// 0). It links the element to this template, then draws the text at the given string
    /// coordinates.
    /// </summary>
    void DrawText(Graphics gr, string x, string y, string l, string h, string text, LabelTextElementType TextType)
    {
        Label_Text el = new Label_Text(x, y, l, h, TextType, "Arial", 14f, Color.Black, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Center, 0);
        el.template = this;
        el.Text = text;
        el.Draw(gr);
    }

    /// <summary>
    /// Same as DrawText except that -90 is passed as the last constructor argument; GetLabel uses
    /// it for the W1 and W2 sides.
    /// </summary>
    void DrawText90(Graphics gr, string x, string y, string l, string h, string text, LabelTextElementType TextType)
    {
        Label_Text el = new Label_Text(x, y, l, h, TextType, "Arial", 14f, Color.Black, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Center, -90);
        el.template = this;
        el.Text = text;
        el.Draw(gr);
    }

    /// <summary>
    /// PartID is a zero-based index into o.Parts, and the caller owns the returned bitmap.
    /// </summary>
    public Bitmap GetLabel(Order o, int PartID)
    {
        int imageLength = inDPI(Length);
        int imageHeight = inDPI(Height);

        Bitmap label = new Bitmap(imageLength, imageHeight);
        Graphics gr = Graphics.FromImage(label);
        Part part = o.Parts[PartID];

        // Elements are drawn in list order, so later ones paint over earlier ones. Null entries
        // are skipped, and types not matched below draw nothing.
        for (int i = 0; i < Elements.Count; i++)
        {
            if (Elements[i] != null)
                switch (Elements[i].Type)
                {
                    case LabelElementType.EdgingLine:
                        {
                            // The cast relies on Type matching the concrete class; a mismatch
                            // throws InvalidCastException.
                            Label_Edging el = (Label_Edging)Elements[i];
                            // The element is shared by every label, so its line style is reset
                            // first. A side whose code matches no case is then drawn with None
                            // instead of a previous part's style.
                            el.lineType = LabelEdgingImageType.None;
                            LabelTextElementType lte = LabelTextElementType.Edging_Type1_Thick;
                            // ELength codes: L1 gets Line for 1, 2 or 5 and Shtrih for 3 or 4,
                            // while L2 gets Line only for 2 and Shtrih for 4 or 5. Example: code 5
                            // draws L1 as Line with Edging1 text and L2 as Shtrih with Edging2
                            // text.
                            if (el.Side == PartSide4.L1)
                            {

                                if (part.ELength == 1 || part.ELength == 2 || part.ELength == 5)
                                {
                                    el.lineType = LabelEdgingImageType.Line;
                                    DrawText(gr, "40", "1", "20", "4.3", o.parameters.Edging1, lte);
                                }
                                else if (part.ELength == 3 || part.ELength == 4)
                                {
                                    el.lineType = LabelEdgingImageType.Shtrih;
                                    DrawText(gr, "40", "1", "20", "4.3", o.parameters.Edging2, lte);
                                }
                            }
                            else if (el.Side == PartSide4.L2)
                            {
                                if (part.ELength == 2)
                                {
                                    el.lineType = LabelEdgingImageType.Line;
                                    DrawText(gr, "40", "45", "20", "4.3", o.parameters.Edging1, lte);
                                }
                                else if (part.ELength == 4 || part.ELength == 5)
                                {
                                    el.lineType = LabelEdgingImageType.Shtrih;
                                    DrawText(gr, "40", "45", "20", "4.3", o.parameters.Edging2, lte);
                                }
                            }
                            else if (el.Side == PartSide4.W1)
                            {
                                if (part.EWidth == 1 || part.EWidth == 2 || part.EWidth == 5)
                                {
                                    el.lineType = LabelEdgingImageType.Line;
                                    DrawText90(gr, "0.6", "30", "10", "4.8", o.parameters.Edging1, lte);
                                }
                                else if (part.EWidth == 3 || part.EWidth == 4)
                                {
                                    el.lineType = LabelEdgingImageType.Shtrih;
                                    DrawText90(gr, "0.6", "30", "10", "4.8", o.parameters.Edging2, lte);
                                }
                            }
                            else if (el.Side == PartSide4.W2)
                            {
                                if (part.EWidth == 2)
                                {
                                    el.lineType = LabelEdgingImageType.Line;
                                    DrawText90(gr, "95", "30", "10", "4.8", o.parameters.Edging1, lte);
                                }
                                else if (part.EWidth == 4 || part.EWidth == 5)
                                {
                                    el.lineType = LabelEdgingImageType.Shtrih;
                                    DrawText90(gr, "95", "30", "10", "4.8", o.parameters.Edging2, lte);
                                }
                            }

                            // The edge is drawn after its caption, so the line covers the text
                            // wherever the two overlap.
                            el.Draw(gr);
                            break;
                        }
                    case LabelElementType.Text:
                        {
                            Label_Text el = (Label_Text)Elements[i];

                            int Part_Length_for_machine, Part_Width_for_machine;
                            // The processed sizes are computed for every text element, but only
                            // the Part_Size_with_processing case reads them.
                            part.GetSize_withProcessing_U(o, out Part_Length_for_machine, out Part_Width_for_machine);

                            switch (el.StringType)
                            {
                                case LabelTextElementType.Part_ID:
                                    // Shown one-based: index 0 prints "1".
                                    el.Text = (PartID + 1).ToString();
                                    break;
                                // Part_Size and Part_Size_Result print the same raw length and
                                // width strings.
                                case LabelTextElementType.Part_Size:
                                    {
                                        string pl = part._length;
                                        string pw = part._width;
                                        el.Text = pl + " x " + pw;
                                        break;
                                    }
                                case LabelTextElementType.Part_Size_with_processing:
                                    {
                                        // The processed sizes come back as whole numbers and are
                                        // turned into text in the order's Units.
                                        string pll = Sk_Utils.GetSize_from_U(Part_Length_for_machine, o.parameters.Units);
                                        string pww = Sk_Utils.GetSize_from_U(Part_Width_for_machine, o.parameters.Units);
                                        el.Text = pll + " x " + pww;
                                        break;
                                    }
                                case LabelTextElementType.Part_Size_Result:
                                    {
                                        string pl = part._length;
                                        string pw = part._width;
                                        el.Text = pl + " x " + pw;
                                        break;
                                    }
                                case LabelTextElementType.Part_Size_Result_and_Qty:
                                    {
                                        string pl = part._length;
                                        string pw = part._width;
                                        // Example: length "600", width "400", amount 2 gives "600
                                        // x 400 - 2".
                                        el.Text = pl + " x " + pw + " - " + part.Amount.ToString();
                                        break;
                                    }
                                case LabelTextElementType.Part_Qty: el.Text = part.Amount.ToString() ?? ""; break;
                                // Null order and part fields become empty strings. Any StringType
                                // not listed keeps the Text the element already holds, whether
                                // that is stored caption text or text left by an earlier call.
                                case LabelTextElementType.Part_Description: el.Text = part.Name ?? ""; break;
                                case LabelTextElementType.Order_Order: el.Text = o._Order ?? ""; break;
                                case LabelTextElementType.Order_Customer: el.Text = o.Customer ?? ""; break;
                                case LabelTextElementType.Order_Manager: el.Text = o.Manager ?? ""; break;
                                case LabelTextElementType.Order_Material: el.Text = o.Material ?? ""; break;
                                case LabelTextElementType.Order_Material_Thick: el.Text = o.Thickness ?? ""; break;
                                case LabelTextElementType.Order_Date: el.Text = o.Date ?? ""; break;
                                case LabelTextElementType.Order_Ready_Date: el.Text = o.ReadyDate ?? ""; break;
                                case LabelTextElementType.Order_Info: el.Text = o.Info ?? ""; break;
                                case LabelTextElementType.Edging_Type1_Name: el.Text = o.parameters.Edging1Note ?? ""; break;
                                case LabelTextElementType.Edging_Type1_Thick: el.Text = o.parameters.Edging1 ?? ""; break;
                                case LabelTextElementType.Edging_Type2_Name: el.Text = o.parameters.Edging2Note ?? ""; break;
                                case LabelTextElementType.Edging_Type2_Thick: el.Text = o.parameters.Edging2 ?? ""; break;
                            }
                            el.Draw(gr);
                            break;
                        }
                    case LabelElementType.Rectangle:
                        {
                            Label_Rect el = (Label_Rect)Elements[i];
                            el.Draw(gr);
                            break;
                        }
                    case LabelElementType.Image:
                        {
                            Label_Image el = (Label_Image)Elements[i];
                            el.Draw(gr);
                            break;
                        }
                    // Slot elements reset their style and then read ESlotsLength for L sides and
                    // ESlotsWidth for W sides.
                    case LabelElementType.SlotLine:
                        Label_Slots el2 = (Label_Slots)Elements[i];
                        el2.lineType = LabelEdgingImageType.None;
                        if (el2.Side == PartSide4.L1 || el2.Side == PartSide4.L2)
                        {
                            switch (part.ESlotsLength)
                            { 
                                // Code 1 marks only the first side of the pair (L1 or W1) as Line.
                                // Code 2 marks both sides. Any other code leaves None.
                                case 1:
                                    if (el2.Side == PartSide4.L1)
                                    {
                                        el2.lineType = LabelEdgingImageType.Line;
                                    }
                                    break;
                                case 2:
                                    if (el2.Side == PartSide4.L1 || el2.Side == PartSide4.L2)
                                    {
                                        el2.lineType = LabelEdgingImageType.Line;
                                    }
                                    break;
                                
                            }
                        }
                        if (el2.Side == PartSide4.W1 || el2.Side == PartSide4.W2)
                        {
                            switch (part.ESlotsWidth)
                            {
                                case 1:
                                    if (el2.Side == PartSide4.W1)
                                    {
                                        el2.lineType = LabelEdgingImageType.Line;
                                    }
                                    break;
                                case 2:
                                    if (el2.Side == PartSide4.W1 || el2.Side == PartSide4.W2)
                                    {
                                        el2.lineType = LabelEdgingImageType.Line;
                                    }
                                    break;
                            }
                        }
                        // The slot element is drawn even when its style is None.
                        el2.Draw(gr);
                        break;

                }
        }

        return label;
    }

    /// <summary>
    /// Builds an offcut label at the same pixel size as GetLabel but only handles Text, Rectangle
    /// and Image elements. Edging and slot elements are skipped. Debug.Log writes the requested
    /// size to the Unity console.
    /// </summary>
    public Bitmap GetLabelBitmap_for_Snip(Order o, string Snip_Length, string Snip_Widht)
    {
        Debug.Log("GetLabel_for_Snip " + Snip_Length + "X" + Snip_Widht);

        Bitmap label = new Bitmap(inDPI(Length), inDPI(Height));
        Graphics gr = Graphics.FromImage(label);

        for (int i = 0; i < Elements.Count; i++)
        {
            if (Elements[i] != null)
                switch (Elements[i].Type)
                {
                    case LabelElementType.Text:
                        {
                            Label_Text el = (Label_Text)Elements[i];
                            switch (el.StringType)
                            {
                                case LabelTextElementType.Snip_Length: el.Text = Snip_Length; break;
                                case LabelTextElementType.Snip_Width: el.Text = Snip_Widht; break;
                                // Joins the sizes with a bare "x" (for example "500x300"), unlike
                                // the " x " used for part sizes. Part-related text types are not
                                // listed and keep their previous Text.
                                case LabelTextElementType.Snip_Size: el.Text = Snip_Length + "x" + Snip_Widht; break;
                                case LabelTextElementType.Order_Order: el.Text = o._Order ?? ""; break;
                                case LabelTextElementType.Order_Customer: el.Text = o.Customer ?? ""; break;
                                case LabelTextElementType.Order_Manager: el.Text = o.Manager ?? ""; break;
                                case LabelTextElementType.Order_Material: el.Text = o.Material ?? ""; break;
                                case LabelTextElementType.Order_Material_Thick: el.Text = o.Thickness ?? ""; break;
                                case LabelTextElementType.Order_Date: el.Text = o.Date ?? ""; break;
                                case LabelTextElementType.Order_Ready_Date: el.Text = o.ReadyDate ?? ""; break;
                                case LabelTextElementType.Order_Info: el.Text = o.Info ?? ""; break;
                            }
                            el.Draw(gr);
                            break;
                        }
                    case LabelElementType.Rectangle:
                        {
                            Label_Rect el = (Label_Rect)Elements[i];
                            el.Draw(gr);
                            break;
                        }
                    case LabelElementType.Image:
                        {
                            Label_Image el = (Label_Image)Elements[i];
                            el.Draw(gr);
                            break;
                        }

                }
        }

        // The caller owns the returned bitmap.
        return label;
    }

}
