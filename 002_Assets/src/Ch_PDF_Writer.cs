/*
 * Builds a multi-page A4 PDF report for a cutting order with the PDFjet library. Export_to_PDF
 * copies the order's report switches into fields and opens the output file and a font. It then
 * emits a results page (summary table plus the offcut stock list), the plain and cut-size parts
 * lists, and the cutting layouts; offcut layouts come before one page per distinct full-sheet
 * layout. Layout pages convert order units to page points through Get_PDF_K and place each part
 * and new offcut from its stored coordinates, measured from the sheet corner chosen by StartPoint.
 * All drawing shares one font held in a field, whose size each text helper resets before measuring
 * or writing, and a page counter stamped at the bottom right of every page.
 */
using UnityEngine;

using System.IO;
using System.Collections.Generic;
using System;
using System.Runtime;

/// <summary>
/// Unity component whose drawing helpers read the order, font, language and report switches
/// straight from fields, so Export_to_PDF must assign all of them before the first page is drawn;
/// the helpers take no such values as arguments.
/// </summary>
public class PDF_Writer : MonoBehaviour
{

    /// <summary>
    /// Fill colour, as a 0xRRGGBB int in the form PDFjet takes, for the shaded odd-index rows of
    /// the parts list in Parts_Table.
    /// </summary>
    public const int lightgray = 0xEEEEEE;

    /// <summary>
    /// Fill mode used by DrawPart for part rectangles: 1 uses each part's own colour, 2 the plain
    /// mean of its r, g and b channels as a grey, 3 white. The default here is replaced from o.pdf
    /// on every export.
    /// </summary>
    private int PDFColor = 3;

    /// <summary>
    /// Named colours as 0xRRGGBB ints: gray fills sheets, offcuts and header cells, black is the
    /// text and border colour of the tables, and darkgray prints the version line in both page
    /// headers.
    /// </summary>
    private int gray = 0xd3d3d3;
    private int black = 0x000000;
    private int white = 0xffffff;
    private int darkgray = 0xa9a9a9;


    /// <summary>
    /// Lowest y, in points from the page top, at which a table row may still start. Parts_Table and
    /// Snips_Table check it before drawing a row, so with 25-point rows the last row can start at
    /// 780 and end at 805, above the page number printed at y 820.
    /// </summary>
    private int limit = 780;
    /// <summary>
    /// Incremented every time a page is created and printed right-aligned at (570, 820), so pages
    /// are numbered in creation order across all sections.
    /// </summary>
    private int PageNumber = 0;

    /*
     * 1 как в программе
     * 2 ч.б. как в программе
     * 3 белые
     */

    private bool Results_Page = true;
    /// <summary>
    /// Report switches, all overwritten from o.pdf at the start of Export_to_PDF. Remnants_List
    /// gates the offcut table on the results page; the Parts_List and CUT_SIZE groups choose the
    /// two parts lists and their edging and groove marks; the Cutting_Layouts group chooses the
    /// layout pages and what DrawPart and Draw_NSnip put on them.
    /// </summary>
    private bool Remnants_List = true;
    private bool Parts_List = true;
    private bool Parts_List_Edging = true;
    private bool Parts_List_Grooves = true;
    private bool CUT_SIZE_Parts_List = true;
    private bool CUT_SIZE_Parts_List_Edging = true;
    private bool CUT_SIZE_Parts_List_Grooves = true;
    private bool Cutting_Layouts = true;
    private bool Cutting_Layouts_Edging = true;
    private bool Cutting_Layouts_Grooves = true;
    private bool Cutting_Layouts_Description = true;
    private bool Cutting_Layouts_Rests = true;
    private bool Cutting_Layouts_Rests_Sizes = true;
    public int PDF_Color = 1;
    /// <summary>
    /// Unit code of the order. Codes 1 and 4 give square-metre areas and labels, every other code
    /// square feet; Draw_NSnip also passes it to Sk_Utils.GetSize_from_U to format offcut sizes.
    /// </summary>
    private int UNITS = 1;
    /// <summary>
    /// Language code passed to every LNG.GetPhrase lookup; set in Export_to_PDF before the first
    /// lookup runs.
    /// </summary>
    string _lng = "";
    /// <summary>
    /// Filled by Sk_Utils.GetCheckedSheets in Draw_Maps. Entry k holds the parts placed on the k-th
    /// full-sheet layout, CheckedSnips[k] the new offcuts drawn on it and CheckedQty[k] the
    /// quantity shown in its caption, so the three lists must stay index-aligned.
    /// </summary>
    List<List<OldModel.ChPart>> CheckedParts;
    List<List<OldModel.ChPart>> CheckedSnips;
    /// <summary>
    /// Filled by Sk_Utils.GetCheckedSnips. For entry i, SnipsIDs[i] indexes o.Snips and
    /// SnipsQty[i][j], SnipsParts[i][j] and SnipsSnips[i][j] give the quantity, parts and new
    /// offcuts of that offcut's j-th layout; Draw_Snips skips layouts whose quantity is not
    /// positive.
    /// </summary>
    List<int> SnipsIDs;
    List<List<int>> SnipsQty;
    List<List<List<OldModel.ChPart>>> SnipsParts = new List<List<List<OldModel.ChPart>>>();
    List<List<List<OldModel.ChPart>>> SnipsSnips = new List<List<List<OldModel.ChPart>>>();
    List<int> CheckedQty;
    /// <summary>
    /// Order being exported, set as the first step of Export_to_PDF; every helper reads parameters,
    /// parts and offcuts from it.
    /// </summary>
    Order o;

    /// <summary>
    /// Localized labels looked up once per export in Export_to_PDF and reused in every layout
    /// caption: the area unit, the parts-area label, the parts-count label and the quantity label.
    /// </summary>
    private string Sq_Un;
    private string Prts_Sq;
    private string Prts_Qty;
    private string Str_Qty;
    /// <summary>
    /// The single font of the document. Every text helper calls SetSize on it before measuring or
    /// drawing, so a StringWidth call reflects whatever size was set last, not a fixed one.
    /// </summary>
    private PDFjet.NET.Font f;
    private int p_1;
    private int p_2;
    /// <summary>
    /// Version text printed in both page headers, followed by a short platform suffix.
    /// </summary>
    private string _app_version;

    /// <summary>
    /// Returns true only when at least one main section is enabled and the whole document was
    /// written and closed without an exception. Any exception thrown while opening, drawing or
    /// closing is caught, logged through Debug.Log and turns the result to false.
    /// </summary>
    public bool Export_to_PDF(string path, string filename, string lng, Order order, string fontfile, string app_version)
    {
        o = order;
        bool res = true;

        // Switches are copied into fields so the drawing helpers can test them without going
        // through o.pdf on each call.
        PDFColor = o.pdf.PDF_Color;
        Results_Page = o.pdf.Results_Page;
        Remnants_List = o.pdf.Remnants_List;
        Parts_List = o.pdf.Parts_List;
        Parts_List_Edging = o.pdf.Parts_List_Edging;
        Parts_List_Grooves = o.pdf.Parts_List_Grooves;
        CUT_SIZE_Parts_List = o.pdf.CUT_SIZE_Parts_List;
        CUT_SIZE_Parts_List_Edging = o.pdf.CUT_SIZE_Parts_List_Edging;
        CUT_SIZE_Parts_List_Grooves = o.pdf.CUT_SIZE_Parts_List_Grooves;
        Cutting_Layouts = o.pdf.Cutting_Layouts;
        Cutting_Layouts_Edging = o.pdf.Cutting_Layouts_Edging;
        Cutting_Layouts_Grooves = o.pdf.Cutting_Layouts_Grooves;
        Cutting_Layouts_Description = o.pdf.Cutting_Layouts_Description;
        Cutting_Layouts_Rests = o.pdf.Cutting_Layouts_Rests;
        Cutting_Layouts_Rests_Sizes = o.pdf.Cutting_Layouts_Rests_Sizes;

        _app_version = app_version;
        UNITS = o.parameters.Units;
        // If none of the results page, the two parts lists or the layouts is enabled, no file is
        // created and false is returned; sub-switches such as Remnants_List cannot produce a
        // document on their own.
        if (Results_Page || Parts_List || CUT_SIZE_Parts_List || Cutting_Layouts)
        {
            try
            {
                // FileMode.Create overwrites an existing file of the same name. The BufferedStream
                // batches PDFjet's many small writes before they reach the FileStream.
                PDFjet.NET.PDF pdf = new PDFjet.NET.PDF(
                        new BufferedStream(
                        new FileStream(Path.Combine(path, filename),
                        System.IO.FileMode.Create)));
                // This local shadows the font field; it is copied into this.f further down, before
                // any helper that uses the field draws.
                PDFjet.NET.Font f;

                try
                {
                    // The incoming fontfile argument is replaced unconditionally: the font is read
                    // from OpenSans.font under StreamingAssets. If opening or parsing it throws,
                    // the catch below falls back to PDFjet's built-in Courier core font, so a
                    // missing font file does not abort the export.
                    fontfile = System.IO.Path.Combine(Application.streamingAssetsPath, "OpenSans.font");
                    FileStream stream = new FileStream(fontfile, FileMode.Open, FileAccess.Read);
                    f = new PDFjet.NET.Font(pdf, stream, true);
                }
                catch
                {
                    f = new PDFjet.NET.Font(pdf, PDFjet.NET.CoreFont.COURIER);
                }

                f.SetSize(10);


                #region 5 standard page

                _lng = lng;
                // This assignment has to come before TitleTwoList, Cut_Table and the other helpers
                // run, because they draw with the field, not with the local variable.
                this.f = f;
                Sq_Un = LNG.GetPhrase("k_m_kv",_lng); //"M²";
                // Unit codes 1 and 4 keep the square-metre label; every other code switches to
                // square feet, matching the area conversions chosen by the same test in Draw_Maps
                // and the Draw_nSnips methods.
                if (o.parameters.Units != 1 && o.parameters.Units != 4) Sq_Un = LNG.GetPhrase("k_ft_kv", _lng);
                Prts_Sq = LNG.GetPhrase("k_parts_sq", _lng); //"Кв.дет";
                Prts_Qty = LNG.GetPhrase("k_parts_count",_lng);// "Кол.дет";
                Str_Qty = LNG.GetPhrase("k_amount",_lng); //"Количество";
                if (Results_Page)
                {
                    // Results page: page number, portrait header with the order data, the summary
                    // table starting at y 80, and, when enabled and the order has offcuts, the
                    // offcut stock table below it.
                    PDFjet.NET.Page p = new PDFjet.NET.Page(pdf, PDFjet.NET.A4.PORTRAIT);
                    PageNumber++;
                    DrawText(p, f, 10, PageNumber.ToString(), 570, 820, 2);
                    TitleTwoList(p);

                    Cut_Table(p);

                    // Cut_Table's lowest block, the grooving rows, ends at 80 + 16 × 19 = 384, so
                    // the offcut table begins just below it at 400.
                    float posY = 400;
                    if (Remnants_List && o.Snips.Count > 0)
                    {
                        Snips_Table(p, posY, pdf);
                    }
                }
                #endregion

                #region std lists of parts
                // Parts lists and layout pages are skipped entirely for an order without parts,
                // even when their switches are on.
                if (o.Parts.Count > 0)
                {
                    if (Parts_List)
                    {
                        Parts_Table(pdf, false);
                    }

                    if (CUT_SIZE_Parts_List)
                    {
                        Parts_Table(pdf, true);
                    }

                    if (Cutting_Layouts)
                    {
                        Draw_Maps(pdf);
                    }
                }
                #endregion

                // Close finishes the document on the underlying stream; pages drawn before it are
                // only complete in the file after this call.
                pdf.Close();
            }
            catch (System.Exception ex)
            {
                Debug.Log("PDF ERROR \n" + ex.ToString());
                res = false;
            }
        }
        else
        {
            res = false;
        }
        return res;
    }
    /// <summary>
    /// Marks the trim margin at the sheet corner selected by o.parameters.StartPoint. LX and LY are
    /// the sheet's top-left on the page, LL its drawn height and LW its width, with pad the margin
    /// already scaled to points. Two pairs of 10-point ticks, one along the horizontal edge and one
    /// along the vertical edge, stand pad apart and are each labelled with pad_str rotated 90
    /// degrees. Code 1 and any unlisted value use the bottom-left corner, 2 bottom-right, 3
    /// top-left and 4 top-right.
    /// </summary>
    void Draw_Paddings(PDFjet.NET.Page p, float LX, float LY, float LL, float LW, float pad, string pad_str)
    {


        // The label's width is measured at 8 pt so it can be offset by half its width beside the
        // ticks; the font's previous size is restored before drawing.
        float tsz = 8;
        float tmp_sz = f.size;
        f.SetSize(tsz);

        float tszW = f.StringWidth(pad_str);

        f.SetSize(tmp_sz);

        float x = LX;
        float y = LY + LL;

        switch (o.parameters.StartPoint)
        {
            // Bottom-left corner. With a sheet drawn at (76.9, 215) and LL 590, the corner is
            // (76.9, 805): one tick pair hangs down from 805 to 815 at x 76.9 and 76.9 + pad, the
            // other points left from 76.9 to 66.9 at y 805 and 805 − pad.
            case 1:
                x = LX;
                y = LY + LL;
                p.DrawLine(x, y, x, y + 10);
                p.DrawLine(x + pad, y, x + pad, y + 10);

                // Centring the rotated label half its width plus 2 below the corner puts the whole
                // label under the sheet edge, starting 2 points below it, 11 points right of the
                // corner tick.
                L_Size(p, f, tsz, pad_str, x + 11, y + tszW / 2 + 2);


                p.DrawLine(x, y, x - 10, y);
                p.DrawLine(x, y - pad, x - 10, y - pad);

                L_Size(p, f, tsz, pad_str, x - 3, y - tszW / 2 - 3);

                break;
            // Bottom-right corner: mirrored, so the inner tick sits at x − pad and the side ticks
            // point right, away from the sheet.
            case 2:
                x = LX + LW;
                y = LY + LL;
                p.DrawLine(x, y, x, y + 10);
                p.DrawLine(x - pad, y, x - pad, y + 10);

                L_Size(p, f, tsz, pad_str, x - 4, y + tszW / 2 + 2);

                p.DrawLine(x, y, x + 10, y);
                p.DrawLine(x, y - pad, x + 10, y - pad);

                L_Size(p, f, tsz, pad_str, x + 9, y - tszW / 2 - 3);
                break;
            // Top-left corner: ticks rise above the top edge, and the side pair is measured
            // downward to y + pad because the margin now runs from the top.
            case 3:
                x = LX;
                y = LY;
                p.DrawLine(x, y, x, y - 10);
                p.DrawLine(x + pad, y, x + pad, y - 10);

                L_Size(p, f, tsz, pad_str, x + 11, y - tszW / 2 - 2);


                p.DrawLine(x, y, x - 10, y);
                p.DrawLine(x, y + pad, x - 10, y + pad);

                L_Size(p, f, tsz, pad_str, x - 3, y + tszW / 2 + 3);
                break;
            // Top-right corner: combines the rightward side ticks of case 2 with the upward edge
            // ticks and downward margin of case 3.
            case 4:
                x = LX + LW;
                y = LY;
                p.DrawLine(x, y, x, y - 10);
                p.DrawLine(x - pad, y, x - pad, y - 10);

                L_Size(p, f, tsz, pad_str, x - 4, y - tszW / 2 - 2);

                p.DrawLine(x, y, x + 10, y);
                p.DrawLine(x, y + pad, x + 10, y + pad);

                L_Size(p, f, tsz, pad_str, x + 9, y + tszW / 2 + 3);
                break;
            // Same drawing as case 1, so an unknown StartPoint is shown as bottom-left, as
            // DrawPart and the padding both assume.
            default:
                x = LX;
                y = LY + LL;
                p.DrawLine(x, y, x, y + 10);
                p.DrawLine(x + pad, y, x + pad, y + 10);

                L_Size(p, f, tsz, pad_str, x + 11, y + tszW / 2 + 2);

                p.DrawLine(x, y, x - 10, y);
                p.DrawLine(x, y - pad, x - 10, y - pad);

                L_Size(p, f, tsz, pad_str, x - 3, y - tszW / 2 - 3);
                break;
        }
    }

    /// <summary>
    /// Emits the cutting layout pages. GetCheckedSheets first fills CheckedQty, CheckedParts and
    /// CheckedSnips; if the order used offcuts, Draw_Snips then emits all offcut layout pages, so
    /// they precede the full-sheet pages. Each entry of CheckedParts then gets its own page showing
    /// the sheet, margin marks, new offcuts, parts, a parts table and two rotated caption lines.
    /// </summary>
    void Draw_Maps(PDFjet.NET.PDF pdf)
    {
        Sk_Utils.GetCheckedSheets(o, true, out CheckedQty, out CheckedParts, out CheckedSnips);
        PDFjet.NET.Page p;
        // Points per order unit for the full sheet. For a 2800 × 2070 sheet: 590 / 2800 ≈ 0.2107
        // and 450 / 2070 ≈ 0.2174, so Kpdf ≈ 0.2107 and the sheet is drawn about 590 × 436 points.
        float Kpdf = Get_PDF_K(o.parameters.ListLength_U, o.parameters.ListWidth_U);
        if (o.UsedSnipsCount > 0)
        {
            Sk_Utils.GetCheckedSnips(o, true, out SnipsIDs, out SnipsQty, out SnipsParts, out SnipsSnips);
            Draw_Snips(pdf);
        }

        // The drawing area is a 500 × 600 container whose top-left is (45, 210); the sheet
        // geometry is the same on every page, so it is computed once outside the loop.
        float tableX = 45;
        float tableY = 210;

        float containerH = 600;

        // Centring margins. Continuing the 2800 × 2070 example: padX = (500 − 436.2) / 2 ≈ 31.9
        // and padY = (600 − 590) / 2 = 5.
        float padX = (500 - o.parameters.ListWidth_U * Kpdf) / 2;
        float padY = (containerH - o.parameters.ListLength_U * Kpdf) / 2;

        float sheetLength = o.parameters.ListLength_U * Kpdf;
        float sheetWidth = o.parameters.ListWidth_U * Kpdf;

        float sheetX = tableX + padX;
        // The sheet's bottom edge sits padY above the container bottom at y 810; in the example
        // sheetX ≈ 76.9 and sheetY = 210 + 600 − 5 − 590 = 215.
        float sheetY = tableY + containerH - padY - sheetLength;

        for (int k = 1; k <= CheckedParts.Count; k++)
        {
            p = new PDFjet.NET.Page(pdf, PDFjet.NET.A4.PORTRAIT);
            float Padding = (float)o.parameters.Padding_U;

            TitleOneList(p);
            PageNumber++;
            DrawText(p, f, 10, PageNumber.ToString(), 570, 820, 2);

            // Fill first, then a heavier 1.3 outline, then back to 0.7 so parts and offcuts are
            // outlined thinner than the sheet.
            p.SetPenWidth(0.7f);
            p.SetPenColor(0);
            p.SetBrushColor(0xd3d3d3);
            p.FillRect(sheetX, sheetY, sheetWidth, sheetLength);
            p.SetPenWidth(1.3f);
            p.DrawRect(sheetX, sheetY, sheetWidth, sheetLength);
            p.SetPenWidth(0.7f);


            float tmp_P = Padding * Kpdf;
            Draw_Paddings(p, sheetX, sheetY, sheetLength, sheetWidth, tmp_P, o.parameters._Padding);

            // New offcuts are painted before parts, so where their rectangles overlap the part
            // rectangles end on top.
            if (Cutting_Layouts_Rests)
            {
                for (int s = 0; s < CheckedSnips[k - 1].Count; s++)
                {
                    Draw_NSnip(pdf, p, CheckedSnips[k - 1][s].iD, sheetLength, sheetWidth, sheetX, sheetY, Kpdf);
                }
            }

            // Total area of the parts on this layout, summed from each part's Sq_U in order units;
            // a long holds the sum of many areas.
            long sq = 0;
            for (int j = 0; j < CheckedParts[k - 1].Count; j++)
            {
                DrawPart(pdf, p, CheckedParts[k - 1][j].iD, CheckedParts[k - 1][j].co, sheetLength, sheetWidth, sheetX, sheetY, Kpdf);

                sq += o.Parts[CheckedParts[k - 1][j].iD].Sq_U;
            }

            float sheetU = 0.0f;
            float sheetSQ = 0.0f;

            // Units 1 and 4 convert both areas to square metres, any other unit to square feet,
            // matching the Sq_Un label chosen in Export_to_PDF.
            if (UNITS == 1 || UNITS == 4)
            {
                sheetU = Sk_Utils.GetSq_in_KV_M(sq);
                // Both sides are cast to long before multiplying, so the sheet area is computed in
                // 64-bit arithmetic and cannot overflow a 32-bit int.
                sheetSQ = Sk_Utils.GetSq_in_KV_M((long)o.parameters.ListLength_U * (long)o.parameters.ListWidth_U);
            }
            else
            {
                sheetU = Sk_Utils.GetSq_in_SQ_Feet(sq);
                sheetSQ = Sk_Utils.GetSq_in_SQ_Feet((long)o.parameters.ListLength_U * (long)o.parameters.ListWidth_U);
            }

            // The shared parts table accepts several layouts at once, so this one layout is
            // wrapped in a list of one.
            List<List<OldModel.ChPart>> ch_parts = new List<List<OldModel.ChPart>>();
            ch_parts.Add(CheckedParts[k - 1]);
            DrawPartsTable_for_Sheet(pdf, p, ch_parts);

            // Caption such as "2800 X 2070  -  3  (5)  |  Qty - 2" for the third of five layouts;
            // the text after the pipe comes from CheckedQty for this layout.
            string all_rect_list = o.parameters._ListLength + " X " + o.parameters._ListWidth + "  -  " + (k).ToString() + "  (" + CheckedParts.Count.ToString() + ")  |  " + Str_Qty + " - " + CheckedQty[k - 1].ToString();
            string prtsum = Prts_Qty + " " + CheckedParts[k - 1].Count.ToString() + "  |  " + Prts_Sq + " - " + sheetU.ToString() + " " + Sq_Un + "  |  " + Sk_Utils.GetFilling(sheetU,sheetSQ);
            
            
            // Both caption lines are drawn at 90 degrees from y 780, at x 550 and 565; the
            // vertical rule at x 535 from y 210 down 590 points separates them from the sheet
            // drawing.
            DrawText(p, f, 12, all_rect_list, 550, 780, 1, 90);
            DrawText(p, f, 12, prtsum, 565, 780, 1, 90);
            Draw_V_Line(535, 210, 590, 1, p);
        }
    }
    /// <summary>
    /// Returns the points-per-unit scale that fits a length into 590 points and a width into 450,
    /// choosing the smaller ratio. The length ratio is also taken when it exceeds the width ratio
    /// by no more than 0.001. A zero length makes the length ratio infinite, so the width ratio is
    /// returned.
    /// </summary>
    private float Get_PDF_K(float length, float width)
    {
        float containerWidth = 450;
        float containerHeight = 590;

        float olengh, owidth;

        float Kpdfx = containerHeight / length;
        float Kpdfy = containerWidth / width;

        if ((Kpdfx - Kpdfy) <= 0.001f)
        {
            olengh = Kpdfx;
        }
        else
        {
            olengh = Kpdfy;
        }

        return olengh;

    }

    /// <summary>
    /// Draws one page with up to four offcut layouts in a 2 × 2 grid of 240 × 290-point cells with
    /// 20-point gaps, the grid's top-left at (85, 210). Ch_S1 fills the lower-left cell, Ch_S2 the
    /// upper-left, Ch_S3 the lower-right and Ch_S4 the upper-right; a null argument leaves its cell
    /// empty. Every cell uses 0.9 of the full-sheet scale.
    /// </summary>
    void Draw_4Snips(PDFjet.NET.PDF pdf, ChSheet Ch_S1, ChSheet Ch_S2, ChSheet Ch_S3, ChSheet Ch_S4)
    {
        PDFjet.NET.Page p = new PDFjet.NET.Page(pdf, PDFjet.NET.A4.PORTRAIT);

        float snipX = 85;
        float PageX = 210;

        float snipY = 290;
        float snipHi = 240;

        float dWidthOr = 20;

        // Draw_Snips only sends offcuts no larger than half the sheet in both directions, so at
        // 0.9 of the sheet scale an offcut is at most 0.9 × 590 / 2 = 265.5 points long and 0.9 ×
        // 450 / 2 = 202.5 wide, inside a 290 × 240 cell.
        float sl_s = Get_PDF_K(o.parameters.ListLength_U, o.parameters.ListWidth_U) * 0.9f;

        float Padding = (float)o.parameters.Padding_U;

        TitleOneList(p);
        PageNumber++;
        DrawText(p, f, 10, PageNumber.ToString(), 570, 820, 2);

        p.SetPenColor(0);
        p.SetBrushColor(gray);
        p.SetPenWidth(1f);

        // Per slot: l_ is the drawn length (page vertical), w_ the drawn width, d_ the vertical
        // and y_ the horizontal margin inside the cell, and X_, Y_ the offcut's top-left on the
        // page.
        float l_1 = 0, l_2 = 0, l_3 = 0, l_4 = 0;
        float w_1 = 0, w_2 = 0, w_3 = 0, w_4 = 0;
        float d_1 = 0, d_2 = 0, d_3 = 0, d_4 = 0;
        float y_1 = 0, y_2 = 0, y_3 = 0, y_4 = 0;

        float X_1 = 0, Y_1 = 0, X_2 = 0, Y_2 = 0;
        float X_3 = 0, Y_3 = 0, X_4 = 0, Y_4 = 0;
        p.SetBrushColor(gray);
        p.SetPenWidth(1f);

        // o.Snips index per slot, −1 marking an empty slot; the caption blocks further down test
        // these values.
        int S1 = -1;
        int S2 = -1;
        int S3 = -1;
        int S4 = -1;

        float tmpPD = Padding * sl_s;
        string padd_str = o.parameters._Padding;

        if (Ch_S1 != null)
        {
            S1 = Ch_S1.ID;
            l_1 = o.Snips[S1].Length_U * sl_s;
            w_1 = o.Snips[S1].Width_U * sl_s;
            // Example: a 1200 × 900 offcut at sl_s 0.19 gives l_1 228 and w_1 171; y_1 = (240 −
            // 171) / 2 = 34.5 and d_1 = (290 − 228) / 2 = 31, so X_1 = 119.5 and Y_1 = 210 + 580 +
            // 20 − 31 − 228 = 551.
            y_1 = (snipHi - w_1) / 2;
            d_1 = (snipY - l_1) / 2;
            X_1 = snipX + y_1;
            Y_1 = PageX + snipY * 2 + dWidthOr - d_1 - l_1;
            // nDrawed counts how often each offcut is drawn during this export; Draw_Snips zeroes
            // it before any offcut page is made.
            o.Snips[S1].nDrawed++;
            p.SetBrushColor(gray);
            p.FillRect(X_1, Y_1, w_1, l_1);
            p.DrawRect(X_1, Y_1, w_1, l_1);
            Draw_Paddings(p, X_1, Y_1, l_1, w_1, tmpPD, padd_str);
        }
        if (Ch_S2 != null)
        {
            S2 = Ch_S2.ID;
            l_2 = o.Snips[S2].Length_U * sl_s;
            w_2 = o.Snips[S2].Width_U * sl_s;
            y_2 = (240 - w_2) / 2;
            d_2 = (290 - l_2) / 2;
            X_2 = snipX + y_2;
            Y_2 = PageX + snipY - d_2 - l_2;
            o.Snips[S2].nDrawed++;
            p.SetBrushColor(gray);
            p.FillRect(X_2, Y_2, w_2, l_2);
            p.DrawRect(X_2, Y_2, w_2, l_2);
            Draw_Paddings(p, X_2, Y_2, l_2, w_2, tmpPD, padd_str);
        }
        if (Ch_S3 != null)
        {
            S3 = Ch_S3.ID;
            l_3 = o.Snips[S3].Length_U * sl_s;
            w_3 = o.Snips[S3].Width_U * sl_s;
            y_3 = (240 - w_3) / 2;
            d_3 = (290 - l_3) / 2;
            X_3 = snipX + snipHi + dWidthOr + y_3;
            Y_3 = PageX + snipY * 2 + dWidthOr - d_3 - l_3;
            o.Snips[S3].nDrawed++;
            p.SetBrushColor(gray);
            p.FillRect(X_3, Y_3, w_3, l_3);
            p.DrawRect(X_3, Y_3, w_3, l_3);
            Draw_Paddings(p, X_3, Y_3, l_3, w_3, tmpPD, padd_str);
        }
        if (Ch_S4 != null)
        {
            S4 = Ch_S4.ID;
            l_4 = o.Snips[S4].Length_U * sl_s;
            w_4 = o.Snips[S4].Width_U * sl_s;
            y_4 = (240 - w_4) / 2;
            d_4 = (290 - l_4) / 2;
            X_4 = snipX + snipHi + dWidthOr + y_4;
            Y_4 = PageX + snipY - d_4 - l_4;
            o.Snips[S4].nDrawed++;
            p.SetBrushColor(gray);
            p.FillRect(X_4, Y_4, w_4, l_4);
            p.DrawRect(X_4, Y_4, w_4, l_4);
            Draw_Paddings(p, X_4, Y_4, l_4, w_4, tmpPD, padd_str);
        }

        // Part-area sums per slot in order units, kept apart from the S1..S4 indices, which have
        // similar names.
        long S_1 = 0; long S_2 = 0; long S_3 = 0; long S_4 = 0;

        // For each filled slot, its new offcuts are drawn before its parts so parts paint over
        // them, using the same scale and origin as the offcut rectangle.
        if (Ch_S1 != null)
        {
            if (Cutting_Layouts_Rests)
            {
                for (int j = 0; j < Ch_S1.NSnips.Count; j++)
                {
                    Draw_NSnip(pdf, p, Ch_S1.NSnips[j].iD, l_1, w_1, X_1, Y_1, sl_s);
                }
            }

            for (int j = 0; j < Ch_S1.Parts.Count; j++)
            {
                DrawPart(pdf, p, Ch_S1.Parts[j].iD, Ch_S1.Parts[j].co, l_1, w_1, X_1, Y_1, sl_s);
                S_1 += o.Parts[Ch_S1.Parts[j].iD].Sq_U;
            }
        }
        if (Ch_S2 != null)
        {
            if (Cutting_Layouts_Rests)
            {
                for (int j = 0; j < Ch_S2.NSnips.Count; j++)
                {
                    Draw_NSnip(pdf, p, Ch_S2.NSnips[j].iD, l_2, w_2, X_2, Y_2, sl_s);
                }
            }

            for (int j = 0; j < Ch_S2.Parts.Count; j++)
            {
                DrawPart(pdf, p, Ch_S2.Parts[j].iD, Ch_S2.Parts[j].co, l_2, w_2, X_2, Y_2, sl_s);
                S_2 += o.Parts[Ch_S2.Parts[j].iD].Sq_U;
            }
        }
        if (Ch_S3 != null)
        {
            if (Cutting_Layouts_Rests)
            {
                for (int j = 0; j < Ch_S3.NSnips.Count; j++)
                {
                    Draw_NSnip(pdf, p, Ch_S3.NSnips[j].iD, l_3, w_3, X_3, Y_3, sl_s);
                }
            }

            for (int j = 0; j < Ch_S3.Parts.Count; j++)
            {
                DrawPart(pdf, p, Ch_S3.Parts[j].iD, Ch_S3.Parts[j].co, l_3, w_3, X_3, Y_3, sl_s);
                S_3 += o.Parts[Ch_S3.Parts[j].iD].Sq_U;
            }
        }
        if (Ch_S4 != null)
        {
            if (Cutting_Layouts_Rests)
            {
                for (int j = 0; j < Ch_S4.NSnips.Count; j++)
                {
                    Draw_NSnip(pdf, p, Ch_S4.NSnips[j].iD, l_4, w_4, X_4, Y_4, sl_s);
                }
            }

            for (int j = 0; j < Ch_S4.Parts.Count; j++)
            {
                DrawPart(pdf, p, Ch_S4.Parts[j].iD, Ch_S4.Parts[j].co, l_4, w_4, X_4, Y_4, sl_s);
                S_4 += o.Parts[Ch_S4.Parts[j].iD].Sq_U;
            }
        }

        // Offsets of the three rotated caption lines (title, part count, area) from the cell
        // column's left edge: −15, −5 and +5 points, which puts them in the margin left of each
        // cell.
        float pnl_sz = -15;
        float pnl_amn = -5;
        float pnl_itm = 5;

        if (S1 != -1)
        {
            // Offcut numbers are shown one-based, e.g. "4. 1200 X 900  |  Qty - 2"; the area line
            // pairs the parts' area with the filling that Sk_Utils.GetFilling returns for parts
            // against offcut area.
            string pnl_s1 = (S1 + 1).ToString() + ". " + o.Snips[S1]._length + " X " + o.Snips[S1]._width + "  |  " + Str_Qty + " - " + Ch_S1.Qty.ToString();

            float Qu, SQu;

            if (o.parameters.Units == 1 || o.parameters.Units == 4)
            {
                Qu = Sk_Utils.GetSq_in_KV_M(S_1);
                SQu = Sk_Utils.GetSq_in_KV_M((long)o.Snips[S1].Length_U * (long)o.Snips[S1].Width_U);
            }
            else
            {
                Qu = Sk_Utils.GetSq_in_SQ_Feet(S_1);
                SQu = Sk_Utils.GetSq_in_SQ_Feet((long)o.Snips[S1].Length_U * (long)o.Snips[S1].Width_U);
            }


            string pnl_s1_p = Prts_Qty + " " + Ch_S1.Parts.Count.ToString();
            string pnl_s1_s = Prts_Sq + "  " + Qu.ToString() + " " + Sq_Un + "  |  " + Sk_Utils.GetFilling(Qu, SQu);
            // Lower-row captions are centred vertically at 210 + 290 + 20 + 145 = 665; the
            // upper-row ones further down use 210 + 145 = 355.
            L_Size(p, f, 10, pnl_s1, snipX + pnl_sz, PageX + snipY + dWidthOr + snipY / 2);
            L_Size(p, f, 9, pnl_s1_p, snipX + pnl_amn, PageX + snipY + dWidthOr + snipY / 2);
            L_Size(p, f, 9, pnl_s1_s, snipX + pnl_itm, PageX + snipY + dWidthOr + snipY / 2);

        }

        if (S2 != -1)
        {
            string pnl_s2 = (S2 + 1).ToString() + ". " + o.Snips[S2]._length + " X " + o.Snips[S2]._width + "  |  " + Str_Qty + " - " + Ch_S2.Qty.ToString();
            float Qu, SQu;

            if (o.parameters.Units == 1 || o.parameters.Units == 4)
            {
                Qu = Sk_Utils.GetSq_in_KV_M(S_2);
                SQu = Sk_Utils.GetSq_in_KV_M((long)o.Snips[S2].Length_U * (long)o.Snips[S2].Width_U);
            }
            else
            {
                Qu = Sk_Utils.GetSq_in_SQ_Feet(S_2);
                SQu = Sk_Utils.GetSq_in_SQ_Feet((long)o.Snips[S2].Length_U * (long)o.Snips[S2].Width_U);
            }

            string pnl_s1_p = Prts_Qty + " " + Ch_S2.Parts.Count.ToString();
            string pnl_s1_s = Prts_Sq + "  " + Qu.ToString() + " " + Sq_Un + "  |  " + Sk_Utils.GetFilling(Qu, SQu);
            L_Size(p, f, 10, pnl_s2, snipX + pnl_sz, PageX + snipY / 2);
            L_Size(p, f, 9, pnl_s1_p, snipX + pnl_amn, PageX + snipY / 2);
            L_Size(p, f, 9, pnl_s1_s, snipX + pnl_itm, PageX + snipY / 2);
        }

        if (S3 != -1)
        {
            string pnl_s3 = (S3 + 1).ToString() + ". " + o.Snips[S3]._length + " X " + o.Snips[S3]._width + "  |  " + Str_Qty + " - " + Ch_S3.Qty.ToString();
            float Qu, SQu;

            if (o.parameters.Units == 1 || o.parameters.Units == 4)
            {
                Qu = Sk_Utils.GetSq_in_KV_M(S_3);
                SQu = Sk_Utils.GetSq_in_KV_M((long)o.Snips[S3].Length_U * (long)o.Snips[S3].Width_U);
            }
            else
            {
                Qu = Sk_Utils.GetSq_in_SQ_Feet(S_3);
                SQu = Sk_Utils.GetSq_in_SQ_Feet((long)o.Snips[S3].Length_U * (long)o.Snips[S3].Width_U);
            }

            string pnl_s1_p = Prts_Qty + " " + Ch_S3.Parts.Count.ToString();
            string pnl_s1_s = Prts_Sq + "  " + Qu.ToString() + " " + Sq_Un + "  |  " + Sk_Utils.GetFilling(Qu, SQu);
            L_Size(p, f, 10, pnl_s3, snipX + snipHi + dWidthOr + pnl_sz, PageX + snipY + dWidthOr + snipY / 2);
            L_Size(p, f, 9, pnl_s1_p, snipX + snipHi + dWidthOr + pnl_amn, PageX + snipY + dWidthOr + snipY / 2);
            L_Size(p, f, 9, pnl_s1_s, snipX + snipHi + dWidthOr + pnl_itm, PageX + snipY + dWidthOr + snipY / 2);
        }

        if (S4 != -1)
        {
            string pnl_s4 = (S4 + 1).ToString() + ". " + o.Snips[S4]._length + " X " + o.Snips[S4]._width + "  |  " + Str_Qty + " - " + Ch_S4.Qty.ToString();
            float Qu, SQu;

            if (o.parameters.Units == 1 || o.parameters.Units == 4)
            {
                Qu = Sk_Utils.GetSq_in_KV_M(S_4);
                SQu = Sk_Utils.GetSq_in_KV_M((long)o.Snips[S4].Length_U * (long)o.Snips[S4].Width_U);
            }
            else
            {
                Qu = Sk_Utils.GetSq_in_SQ_Feet(S_4);
                SQu = Sk_Utils.GetSq_in_SQ_Feet((long)o.Snips[S4].Length_U * (long)o.Snips[S4].Width_U);
            }

            string pnl_s1_p = Prts_Qty + " " + Ch_S4.Parts.Count.ToString();
            string pnl_s1_s = Prts_Sq + "  " + Qu.ToString() + " " + Sq_Un + "  |  " + Sk_Utils.GetFilling(Qu, SQu);
            L_Size(p, f, 10, pnl_s4, snipX + snipHi + dWidthOr + pnl_sz, PageX + snipY / 2);
            L_Size(p, f, 9, pnl_s1_p, snipX + snipHi + dWidthOr + pnl_amn, PageX + snipY / 2);
            L_Size(p, f, 9, pnl_s1_s, snipX + snipHi + dWidthOr + pnl_itm, PageX + snipY / 2);
        }

        // Only filled slots contribute, so the parts table at the top counts parts from every
        // layout on this page together.
        List<List<OldModel.ChPart>> ch_parts = new List<List<OldModel.ChPart>>();
        if (Ch_S1 != null) ch_parts.Add(Ch_S1.Parts);
        if (Ch_S2 != null) ch_parts.Add(Ch_S2.Parts);
        if (Ch_S3 != null) ch_parts.Add(Ch_S3.Parts);
        if (Ch_S4 != null) ch_parts.Add(Ch_S4.Parts);

        DrawPartsTable_for_Sheet(pdf, p, ch_parts);
    }

    /// <summary>
    /// Draws the compact parts table at the top of a layout page so it reads with the page turned.
    /// A grey header column at x 82 is followed by one 16-point-wide column per distinct part, with
    /// bands along y: 170–195 number, 127–170 length, 84–127 width, 46–84 quantity and 32–46 the
    /// d.o mark. Parts from all given layouts are merged and counted before drawing.
    /// </summary>
    void DrawPartsTable_for_Sheet(PDFjet.NET.PDF pdf, PDFjet.NET.Page p, List<List<OldModel.ChPart>> ChParts)
    {
        // posY here is the 16-point column width, not a y position; each part column steps posX
        // right by it.
        float posX = 82;
        float posY = 16;

        string Tabname = LNG.GetPhrase("k_parts",_lng); //"Детали";
        L_Size(p, f, 11, Tabname, 77, 115);

        float ksz = 9f;

        string TL = LNG.GetPhrase("k_length",_lng); //"Длина";
        string TW = LNG.GetPhrase("k_width",_lng); //"Ширина";
        string TA = LNG.GetPhrase("k_amount",_lng); //"Кол-во";
        string TD = LNG.GetPhrase("k_d_o",_lng); //"д.о";

        // Header labels wider than their band shrink the shared size in turn. Widths are measured
        // at the font's current size, e.g. a length label 50 wide gives ksz = 9 × 43 / 50 ≈ 7.74,
        // and a later check can shrink that result again.
        if (f.StringWidth(TL) > 40) ksz = ksz * 43 / f.StringWidth(TL);
        if (f.StringWidth(TW) > 40) ksz = ksz * 43 / f.StringWidth(TW);
        if (f.StringWidth(TA) > 38) ksz = ksz * 38 / f.StringWidth(TA);
        if (f.StringWidth(TD) > 14) ksz = ksz * 14 / f.StringWidth(TD);

        f.SetSize(ksz);
        p.SetBrushColor(0xd3d3d3);
        // One grey fill covers the whole header column from y 32 to 195 before its five band
        // outlines are drawn.
        p.FillRect(posX, 32, posY, 163);
        p.DrawRect(posX, 170, posY, 25);
        L_Size(p, f, ksz, "#", posX + 10, 182.5f);

        p.DrawRect(posX, 127, posY, 43);
        L_Size(p, f, ksz, TL, posX + 10, 148.5f);

        p.DrawRect(posX, 84, posY, 43);
        L_Size(p, f, ksz, TW, posX + 10, 105.5f);

        p.DrawRect(posX, 46, posY, 38);
        L_Size(p, f, ksz, TA, posX + 10, 65);

        p.DrawRect(posX, 32, posY, 14);
        L_Size(p, f, ksz - 1, TD, posX + 10, 39);

        float Fnt_sz = 9;

        int I, J;
        List<int> PartsIDs = new List<int>();
        List<int> PartsQTY = new List<int>();

        bool IsID;

        // Every occurrence of a part in any list adds one to its count, so a part placed three
        // times on one layout and twice on another shows 5. Setting K to PartsIDs.Count ends the
        // search after the first match.
        for (I = 0; I < ChParts.Count; I++)
        {
            for (J = 0; J < ChParts[I].Count; J++)
            {
                IsID = false;
                for (int K = 0; K < PartsIDs.Count; K++)
                {
                    if (ChParts[I][J].iD == PartsIDs[K])
                    {
                        IsID = true;
                        PartsQTY[K]++;
                        K = PartsIDs.Count;
                    }
                }
                if (!IsID)
                {
                    PartsIDs.Add(ChParts[I][J].iD);
                    PartsQTY.Add(1);
                }
            }
        }

        int tmp;

        // Exchange sort by ascending part id; counts are swapped in the same steps so each count
        // stays with its id.
        for (int i = 0; i < PartsIDs.Count - 1; i++)
        {
            for (int j = i + 1; j < PartsIDs.Count; j++)
            {
                if (PartsIDs[i] > PartsIDs[j])
                {
                    tmp = PartsIDs[i];
                    PartsIDs[i] = PartsIDs[j];
                    PartsIDs[j] = tmp;
                    tmp = PartsQTY[i];
                    PartsQTY[i] = PartsQTY[j];
                    PartsQTY[j] = tmp;
                }
            }
        }
        for (int k = 0; k < PartsIDs.Count; k++)
        {
            posX += posY;
            p.DrawRect(posX, 170, posY, 25);
            // Part ids are zero-based indexes into o.Parts and are shown one-based.
            L_Size(p, f, Fnt_sz, (PartsIDs[k] + 1).ToString(), posX + 10, 182.5f);

            p.DrawRect(posX, 127, posY, 43);

            p.DrawRect(posX, 84, posY, 43);

            p.DrawRect(posX, 46, posY, 38);
            L_Size(p, f, Fnt_sz, PartsQTY[k].ToString(), posX + 10, 65);

            p.DrawRect(posX, 32, posY, 14);
            // Parts with PP set get a small tick drawn from two lines in the d.o band.
            if (o.Parts[PartsIDs[k]].PP) {
                p.DrawLine(posX + 11, 40, posX + 7, 43);
                p.DrawLine(posX + 11, 40, posX + 5, 35);
            }


            // TMY is the top of the edging marks inside the length band (138 to 159 within
            // 127–170); TSIZE and LSIZE are the x offsets of the first and second mark line.
            float TMY = 138;
            float TSIZE = 13.5f;
            float LSIZE = 11.5f;

            // Edging code drawing, shared with DrawPart and Parts_Table: 1 one solid line, 2 two
            // solid lines, 3 one row of three dashes, 4 two dashed rows, 5 one solid and one
            // dashed row; 0 and unlisted codes draw nothing. Solid and dashed match the first and
            // second edging legend in Cut_Table.
            tmp = o.Parts[PartsIDs[k]].ELength;
            switch (tmp)
            {
                case 1:
                    Draw_V_Line(posX + TSIZE, TMY, 21, 0.75f, p);
                    break;
                case 2:
                    Draw_V_Line(posX + TSIZE, TMY, 21, 0.75f, p);
                    Draw_V_Line(posX + LSIZE, TMY, 21, 0.75f, p);
                    break;
                case 3:
                    Draw_V_Line(posX + TSIZE, TMY, 5, 0.75f, p);
                    Draw_V_Line(posX + TSIZE, TMY + 8, 5, 0.75f, p);
                    Draw_V_Line(posX + TSIZE, TMY + 16, 5, 0.75f, p);
                    break;
                case 4:
                    Draw_V_Line(posX + TSIZE, TMY, 5, 0.75f, p);
                    Draw_V_Line(posX + TSIZE, TMY + 8, 5, 0.75f, p);
                    Draw_V_Line(posX + TSIZE, TMY + 16, 5, 0.75f, p);
                    Draw_V_Line(posX + LSIZE, TMY, 5, 0.75f, p);
                    Draw_V_Line(posX + LSIZE, TMY + 8, 5, 0.75f, p);
                    Draw_V_Line(posX + LSIZE, TMY + 16, 5, 0.75f, p);
                    break;
                case 5:
                    Draw_V_Line(posX + TSIZE, TMY, 21, 0.75f, p);
                    Draw_V_Line(posX + LSIZE, TMY, 5, 0.75f, p);
                    Draw_V_Line(posX + LSIZE, TMY + 8, 5, 0.75f, p);
                    Draw_V_Line(posX + LSIZE, TMY + 16, 5, 0.75f, p);
                    break;
                case 0:
                    break;
            }

            // Same drawing for the width-side edging code, moved into the width band (95 to 116).
            TMY = 95;

            tmp = o.Parts[PartsIDs[k]].EWidth;
            switch (tmp)
            {
                case 1:
                    Draw_V_Line(posX + TSIZE, TMY, 21, 0.75f, p);
                    break;
                case 2:
                    Draw_V_Line(posX + TSIZE, TMY, 21, 0.75f, p);
                    Draw_V_Line(posX + LSIZE, TMY, 21, 0.75f, p);
                    break;
                case 3:
                    Draw_V_Line(posX + TSIZE, TMY, 5, 0.75f, p);
                    Draw_V_Line(posX + TSIZE, TMY + 8, 5, 0.75f, p);
                    Draw_V_Line(posX + TSIZE, TMY + 16, 5, 0.75f, p);
                    break;
                case 4:
                    Draw_V_Line(posX + TSIZE, TMY, 5, 0.75f, p);
                    Draw_V_Line(posX + TSIZE, TMY + 8, 5, 0.75f, p);
                    Draw_V_Line(posX + TSIZE, TMY + 16, 5, 0.75f, p);
                    Draw_V_Line(posX + LSIZE, TMY, 5, 0.75f, p);
                    Draw_V_Line(posX + LSIZE, TMY + 8, 5, 0.75f, p);
                    Draw_V_Line(posX + LSIZE, TMY + 16, 5, 0.75f, p);
                    break;
                case 5:
                    Draw_V_Line(posX + TSIZE, TMY, 21, 0.75f, p);
                    Draw_V_Line(posX + LSIZE, TMY, 5, 0.75f, p);
                    Draw_V_Line(posX + LSIZE, TMY + 8, 5, 0.75f, p);
                    Draw_V_Line(posX + LSIZE, TMY + 16, 5, 0.75f, p);
                    break;
                case 0:
                    break;
            }

            string Str_Len = o.Parts[PartsIDs[k]]._length;
            string Str_Wdt = o.Parts[PartsIDs[k]]._width;

            // When either edging type uses pre-milling, the shown sizes are replaced by the
            // processed sizes from GetSize_withProcessing_Str.
            if (o.Edging_1_Settings.PreMilling || o.Edging_2_Settings.PreMilling)
            {
                o.Parts[PartsIDs[k]].GetSize_withProcessing_Str(o, out Str_Len, out Str_Wdt);
            }

            L_Size(p, f, Fnt_sz, Str_Len, posX + 10, 148.5f);
            L_Size(p, f, Fnt_sz, Str_Wdt, posX + 10, 105.5f);
        }
    }

    /// <summary>
    /// Draws a page with up to three offcut layouts. Ch_S1 always takes the lower-left 240 × 290
    /// cell. With length true, Ch_S2 takes the upper-left cell and Ch_S3 the right column, 240 wide
    /// and the full 600 high, for a long narrow offcut; with length false, Ch_S2 takes the
    /// lower-right cell and Ch_S3 the upper row, the full 500 wide and 290 high, for a wide short
    /// one.
    /// </summary>
    void Draw_3Snips(PDFjet.NET.PDF pdf, ChSheet Ch_S1, ChSheet Ch_S2, ChSheet Ch_S3, bool length)
    {
        PDFjet.NET.Page p = new PDFjet.NET.Page(pdf, PDFjet.NET.A4.PORTRAIT);

        int S1 = -1;
        int S2 = -1;
        int S3 = -1;

        if (Ch_S1 != null) S1 = Ch_S1.ID;
        if (Ch_S2 != null) S2 = Ch_S2.ID;
        if (Ch_S3 != null) S3 = Ch_S3.ID;

        float snipX = 85;
        float PageX = 210;
        float pageY = 600;
        float pageWidth = 500;

        float snipHi1 = 290;
        float snipLen1 = 240;

        float dWidthOr = 20;

        float sl_s = Get_PDF_K(o.parameters.ListLength_U, o.parameters.ListWidth_U) * 0.9f;


        // An Ch_S3 offcut longer or wider than the sheet switches the whole page to the offcut's
        // own full-size scale, without the 0.9 factor, so it still fits its area.
        if ( S3 != -1 &&(o.Snips[S3].Length_U > o.parameters.ListLength_U || o.Snips[S3].Width_U > o.parameters.ListWidth_U))
        {
            sl_s = Get_PDF_K(o.Snips[S3].Length_U, o.Snips[S3].Width_U);
        }

        float Padding = (float)o.parameters.Padding_U;

        TitleOneList(p);
        PageNumber++;
        DrawText(p, f, 10, PageNumber.ToString(), 570, 820, 2);

        p.SetPenColor(0);
        p.SetBrushColor(gray);
        p.SetPenWidth(1f);

        float l_1 = 0, l_2 = 0, l_3 = 0;
        float w_1 = 0, w_2 = 0, w_3 = 0;
        float d_1 = 0, d_2 = 0, d_3 = 0;
        float y_1 = 0, y_2 = 0, y_3 = 0;

        float X_1 = 0, Y_1 = 0, X_2 = 0, Y_2 = 0;
        float X_3 = 0, Y_3 = 0;

        p.SetBrushColor(gray);
        p.SetPenWidth(1f);

        float tmpPD = Padding * sl_s;
        string padd_str = o.parameters._Padding;

        if (S1 != -1)
        {
            l_1 = o.Snips[S1].Length_U * sl_s;
            w_1 = o.Snips[S1].Width_U * sl_s;
            y_1 = (snipLen1 - w_1) / 2;
            d_1 = (snipHi1 - l_1) / 2;
            X_1 = snipX + y_1;
            // Lower-left cell: as in Draw_4Snips, the offcut is centred in the cell whose bottom
            // lies at 210 + 290 × 2 + 20 = 810.
            Y_1 = PageX + snipHi1 * 2 + dWidthOr - d_1 - l_1;
            o.Snips[S1].nDrawed++;
            p.SetBrushColor(gray);
            p.FillRect(X_1, Y_1, w_1, l_1);
            p.DrawRect(X_1, Y_1, w_1, l_1);
            Draw_Paddings(p, X_1, Y_1, l_1, w_1, tmpPD, padd_str);
        }
        if (S2 != -1)
        {
            l_2 = o.Snips[S2].Length_U * sl_s;
            w_2 = o.Snips[S2].Width_U * sl_s;
            o.Snips[S2].nDrawed++;
            // length true puts the second offcut in the upper-left cell; otherwise it moves to the
            // lower-right cell, x 85 + 240 + 20 plus the centring margin.
            if (length)
            {
                y_2 = (snipLen1 - w_2) / 2;
                d_2 = (snipHi1 - l_2) / 2;
                X_2 = snipX + y_2;
                Y_2 = PageX + snipHi1 - d_2 - l_2;
            } else
            {
                y_2 = (snipLen1 - w_2) / 2;
                d_2 = (snipHi1 - l_2) / 2;
                X_2 = snipX + snipLen1 + dWidthOr + y_2;
                Y_2 = PageX + snipHi1 * 2 + dWidthOr - d_2 - l_2;
            }
            
            p.SetBrushColor(gray);
            p.FillRect(X_2, Y_2, w_2, l_2);
            p.DrawRect(X_2, Y_2, w_2, l_2);
            Draw_Paddings(p, X_2, Y_2, l_2, w_2, tmpPD, padd_str);
        }
        if (S3 != -1)
        {
            o.Snips[S3].nDrawed++;
            // length true centres the third offcut in the right column: d_3 = (600 − l_3) / 2 and
            // Y_3 = 210 + 600 − d_3 − l_3. Otherwise it is centred across the full 500-point width
            // of the upper row.
            if (length)
            {
                l_3 = o.Snips[S3].Length_U * sl_s;
                w_3 = o.Snips[S3].Width_U * sl_s;
                y_3 = (snipLen1 - w_3) / 2;
                d_3 = (pageY - l_3) / 2;
                X_3 = snipX + snipLen1  + dWidthOr + y_3;
                Y_3 = PageX + pageY - d_3 - l_3;
            } else
            {
                l_3 = o.Snips[S3].Length_U * sl_s;
                w_3 = o.Snips[S3].Width_U * sl_s;
                y_3 = (pageWidth - w_3) / 2;
                d_3 = (snipHi1 - l_3) / 2;
                X_3 = snipX + y_3;
                Y_3 = PageX + snipHi1 - d_3 - l_3;
            }
            p.SetBrushColor(gray);
            p.FillRect(X_3, Y_3, w_3, l_3);
            p.DrawRect(X_3, Y_3, w_3, l_3);
            Draw_Paddings(p, X_3, Y_3, l_3, w_3, tmpPD, padd_str);
        }

        long S_1 = 0; long S_2 = 0; long S_3 = 0;

        if (Ch_S1 != null)
        {
            if (Cutting_Layouts_Rests)
            {
                for (int j = 0; j < Ch_S1.NSnips.Count; j++)
                {
                    Draw_NSnip(pdf, p, Ch_S1.NSnips[j].iD, l_1, w_1, X_1, Y_1, sl_s);
                }
            }

            for (int j = 0; j < Ch_S1.Parts.Count; j++)
            {
                DrawPart(pdf, p, Ch_S1.Parts[j].iD, Ch_S1.Parts[j].co, l_1, w_1, X_1, Y_1, sl_s);
                S_1 += o.Parts[Ch_S1.Parts[j].iD].Sq_U;
            }
        }
        if (Ch_S2 != null)
        {
            if (Cutting_Layouts_Rests)
            {
                for (int j = 0; j < Ch_S2.NSnips.Count; j++)
                {
                    Draw_NSnip(pdf, p, Ch_S2.NSnips[j].iD, l_2, w_2, X_2, Y_2, sl_s);
                }
            }
            
            for (int j = 0; j < Ch_S2.Parts.Count; j++)
            {
                DrawPart(pdf, p, Ch_S2.Parts[j].iD, Ch_S2.Parts[j].co, l_2, w_2, X_2, Y_2, sl_s);
                S_2 += o.Parts[Ch_S2.Parts[j].iD].Sq_U;
            }
        }
        if (Ch_S3 != null)
        {
            if (Cutting_Layouts_Rests)
            {
                for (int j = 0; j < Ch_S3.NSnips.Count; j++)
                {
                    Draw_NSnip(pdf, p, Ch_S3.NSnips[j].iD, l_3, w_3, X_3, Y_3, sl_s);
                }
            }

            for (int j = 0; j < Ch_S3.Parts.Count; j++)
            {
                DrawPart(pdf, p, Ch_S3.Parts[j].iD, Ch_S3.Parts[j].co, l_3, w_3, X_3, Y_3, sl_s);
                S_3 += o.Parts[Ch_S3.Parts[j].iD].Sq_U;
            }
        }

        float pnl_sz = -15;
        float pnl_amn = -5;
        float pnl_itm = 5;

        if (S1 != -1)
        {
            string pnl_s1 = (S1 + 1).ToString() + ". " + o.Snips[S1]._length + " X " + o.Snips[S1]._width + "  |  " + Str_Qty + " - " + Ch_S1.Qty.ToString();

            float Qu, SQu;

            if (o.parameters.Units == 1 || o.parameters.Units == 4)
            {
                Qu = Sk_Utils.GetSq_in_KV_M(S_1);
                SQu = Sk_Utils.GetSq_in_KV_M((long)o.Snips[S1].Length_U * (long)o.Snips[S1].Width_U);
            }
            else
            {
                Qu = Sk_Utils.GetSq_in_SQ_Feet(S_1);
                SQu = Sk_Utils.GetSq_in_SQ_Feet((long)o.Snips[S1].Length_U * (long)o.Snips[S1].Width_U);
            }

            string pnl_s1_p = Prts_Qty + " " + Ch_S1.Parts.Count.ToString();
            string pnl_s1_s = Prts_Sq + "  " + Qu.ToString() + " " + Sq_Un + "  |  " + Sk_Utils.GetFilling(Qu, SQu);
            L_Size(p, f, 10, pnl_s1, snipX + pnl_sz, PageX + snipHi1 + dWidthOr + snipHi1 / 2);
            L_Size(p, f, 9, pnl_s1_p, snipX + pnl_amn, PageX + snipHi1 + dWidthOr + snipHi1 / 2);
            L_Size(p, f, 9, pnl_s1_s, snipX + pnl_itm, PageX + snipHi1 + dWidthOr + snipHi1 / 2);

        }

        if (S2 != -1)
        {
            string pnl_s2 = (S2 + 1).ToString() + ". " + o.Snips[S2]._length + " X " + o.Snips[S2]._width + "  |  " + Str_Qty + " - " + Ch_S2.Qty.ToString();
            float Qu, SQu;

            if (o.parameters.Units == 1 || o.parameters.Units == 4)
            {
                Qu = Sk_Utils.GetSq_in_KV_M(S_2);
                SQu = Sk_Utils.GetSq_in_KV_M((long)o.Snips[S2].Length_U * (long)o.Snips[S2].Width_U);
            }
            else
            {
                Qu = Sk_Utils.GetSq_in_SQ_Feet(S_2);
                SQu = Sk_Utils.GetSq_in_SQ_Feet((long)o.Snips[S2].Length_U * (long)o.Snips[S2].Width_U);
            }

            string pnl_s1_p = Prts_Qty + " " + Ch_S2.Parts.Count.ToString();
            string pnl_s1_s = Prts_Sq + "  " + Qu.ToString() + " " + Sq_Un + "  |  " + Sk_Utils.GetFilling(Qu, SQu);
            // Caption positions follow the slot chosen for the second offcut: left of the
            // upper-left cell, or left of the lower-right cell at x 85 + 240 + 20 − 15.
            if (length)
            {
                L_Size(p, f, 10, pnl_s2, snipX + pnl_sz, PageX + snipHi1 / 2);
                L_Size(p, f, 9, pnl_s1_p, snipX + pnl_amn, PageX + snipHi1 / 2);
                L_Size(p, f, 9, pnl_s1_s, snipX + pnl_itm, PageX + snipHi1 / 2);
            }
            else
            {
                L_Size(p, f, 10, pnl_s2, snipX + snipLen1 + dWidthOr + pnl_sz, PageX + snipHi1 + dWidthOr + snipHi1 / 2);
                L_Size(p, f, 9, pnl_s1_p, snipX + snipLen1 + dWidthOr + pnl_amn, PageX + snipHi1 + dWidthOr + snipHi1 / 2);
                L_Size(p, f, 9, pnl_s1_s, snipX + snipLen1 + dWidthOr + pnl_itm, PageX + snipHi1 + dWidthOr + snipHi1 / 2);
            }
        }

        if (S3 != -1)
        {
            string pnl_s3 = (S3 + 1).ToString() + ". " + o.Snips[S3]._length + " X " + o.Snips[S3]._width + "  |  " + Str_Qty + " - " + Ch_S3.Qty.ToString();
            float Qu, SQu;

            if (o.parameters.Units == 1 || o.parameters.Units == 4)
            {
                Qu = Sk_Utils.GetSq_in_KV_M(S_3);
                SQu = Sk_Utils.GetSq_in_KV_M((long)o.Snips[S3].Length_U * (long)o.Snips[S3].Width_U);
            }
            else
            {
                Qu = Sk_Utils.GetSq_in_SQ_Feet(S_3);
                SQu = Sk_Utils.GetSq_in_SQ_Feet((long)o.Snips[S3].Length_U * (long)o.Snips[S3].Width_U);
            }

            string pnl_s1_p = Prts_Qty + " " + Ch_S3.Parts.Count.ToString();
            string pnl_s1_s = Prts_Sq + "  " + Qu.ToString() + " " + Sq_Un + "  |  " + Sk_Utils.GetFilling(Qu, SQu);
            // In the tall right column the count and area share one line joined by a pipe, leaving
            // only two caption lines beside it; in the top row the usual three lines are used.
            if (length)
            {
                L_Size(p, f, 10, pnl_s3, snipX + snipLen1 + dWidthOr + pnl_sz, PageX + pageY / 2);
                L_Size(p, f, 9, pnl_s1_p + "  |  " + pnl_s1_s, snipX + snipLen1 + dWidthOr + pnl_amn, PageX + pageY / 2);
            }else
            {
                L_Size(p, f, 10, pnl_s3, snipX + pnl_sz, PageX + snipHi1 / 2);
                L_Size(p, f, 9, pnl_s1_p, snipX + pnl_amn, PageX + snipHi1 / 2);
                L_Size(p, f, 9, pnl_s1_s, snipX + pnl_itm, PageX + snipHi1 / 2);
            }
        }

        List<List<OldModel.ChPart>> ch_parts = new List<List<OldModel.ChPart>>();
        if (Ch_S1 != null) ch_parts.Add(Ch_S1.Parts);
        if (Ch_S2 != null) ch_parts.Add(Ch_S2.Parts);
        if (Ch_S3 != null) ch_parts.Add(Ch_S3.Parts);

        DrawPartsTable_for_Sheet(pdf, p, ch_parts);
    }
    /// <summary>
    /// Draws a page with up to two offcut layouts. With length true, two 240 × 600 columns stand
    /// side by side, Ch_S1 left and Ch_S2 right, for long narrow offcuts. With length false, two
    /// 500 × 290 rows are stacked, Ch_S1 lower and Ch_S2 upper, for wide short ones.
    /// </summary>
    void Draw_2Snips(PDFjet.NET.PDF pdf, ChSheet Ch_S1, ChSheet Ch_S2, bool length)
    {
        PDFjet.NET.Page p = new PDFjet.NET.Page(pdf, PDFjet.NET.A4.PORTRAIT);

        int S1 = -1;
        int S2 = -1;

        if (Ch_S1 != null) S1 = Ch_S1.ID;
        if (Ch_S2 != null) S2 = Ch_S2.ID;

        float snipX = 85;
        float PageX = 210;

        float snipHi1 = 600;
        float snipLen1 = 500;

        float snipHi2 = 290;
        float snipLen2 = 240;

        float dWidthOr = 20;

        float sl_s = Get_PDF_K(o.parameters.ListLength_U, o.parameters.ListWidth_U) * 0.9f;

        // If either offcut exceeds the sheet, both are drawn at the smaller of their two full-size
        // scales, using the same 0.001 tolerance as Get_PDF_K, so both fit at one common scale.
        if (S1 != -1 && S2 != -1)
        {
            if (o.Snips[S1].Length_U > o.parameters.ListLength_U || o.Snips[S1].Width_U > o.parameters.ListWidth_U
                || o.Snips[S2].Length_U > o.parameters.ListLength_U || o.Snips[S2].Width_U > o.parameters.ListWidth_U)
            {
                float pd1 = Get_PDF_K(o.Snips[S1].Length_U, o.Snips[S1].Width_U);
                float pd2 = Get_PDF_K(o.Snips[S2].Length_U, o.Snips[S2].Width_U);
                if (pd1 - pd2 <= 0.001f)
                {
                    sl_s = pd1;

                }
                else
                {
                    sl_s = pd2;
                }
            }
        }

        float Padding = (float)o.parameters.Padding_U;

        TitleOneList(p);
        PageNumber++;
        DrawText(p, f, 10, PageNumber.ToString(), 570, 820, 2);

        p.SetPenColor(0);
        p.SetBrushColor(gray);
        p.SetPenWidth(1f);

        float l_1 = 0, l_2 = 0;
        float w_1 = 0, w_2 = 0;
        float d_1 = 0, d_2 = 0;
        float y_1 = 0, y_2 = 0;

        float X_1 = 0, Y_1 = 0, X_2 = 0, Y_2 = 0;
        p.SetBrushColor(gray);
        p.SetPenWidth(1f);

        float tmpPD = Padding * sl_s;
        string padd_str = o.parameters._Padding;

        if (S1 != -1)
        {
            o.Snips[S1].nDrawed++;
            l_1 = o.Snips[S1].Length_U * sl_s;
            w_1 = o.Snips[S1].Width_U * sl_s;
            // length true centres the offcut in a 240-wide, 600-high column; otherwise in a
            // 500-wide, 290-high row, the first offcut taking the lower row whose bottom is 210 +
            // 290 × 2 + 20 = 810.
            if (length)
            {
                y_1 = (snipLen2 - w_1) / 2;
                d_1 = (snipHi1 - l_1) / 2;
                X_1 = snipX + y_1;
                Y_1 = PageX + snipHi1 - d_1 - l_1;
            }
            else
            {
                y_1 = (snipLen1 - w_1) / 2;
                d_1 = (snipHi2 - l_1) / 2;
                X_1 = snipX + y_1;
                Y_1 = PageX + snipHi2 * 2 + dWidthOr - d_1 - l_1;
            }
                p.SetBrushColor(gray);
                p.FillRect(X_1, Y_1, w_1, l_1);
                p.DrawRect(X_1, Y_1, w_1, l_1);
                Draw_Paddings(p, X_1, Y_1, l_1, w_1, tmpPD, padd_str);
        }
        if (S2 != -1)
        {
            l_2 = o.Snips[S2].Length_U * sl_s;
            w_2 = o.Snips[S2].Width_U * sl_s;
            o.Snips[S2].nDrawed++;
            // length true places the second column 20 points right of the first (x 85 + 240 + 20);
            // otherwise the second offcut takes the upper row, bottom edge at 210 + 290 = 500.
            if (length)
            {
                y_2 = (snipLen2 - w_2) / 2;
                d_2 = (snipHi1 - l_2) / 2;
                X_2 = snipX + snipLen2 + dWidthOr + y_2;
                Y_2 = PageX + snipHi1 - d_2 - l_2;
            }
            else
            {
                y_2 = (snipLen1 - w_2) / 2;
                d_2 = (snipHi2 - l_2) / 2;
                X_2 = snipX + y_2;
                Y_2 = PageX + snipHi2 - d_2 - l_2;
            }
                p.SetBrushColor(gray);
                p.FillRect(X_2, Y_2, w_2, l_2);
                p.DrawRect(X_2, Y_2, w_2, l_2);
                Draw_Paddings(p, X_2, Y_2, l_2, w_2, tmpPD, padd_str);
        }

        long S_1 = 0; long S_2 = 0;

        if (Ch_S1 != null)
        {
            if (Cutting_Layouts_Rests)
            {
                for (int j = 0; j < Ch_S1.NSnips.Count; j++)
                {
                    Draw_NSnip(pdf, p, Ch_S1.NSnips[j].iD, l_1, w_1, X_1, Y_1, sl_s);
                }
            }

            for (int j = 0; j < Ch_S1.Parts.Count; j++)
            {
                DrawPart(pdf, p, Ch_S1.Parts[j].iD, Ch_S1.Parts[j].co, l_1, w_1, X_1, Y_1, sl_s);
                S_1 += o.Parts[Ch_S1.Parts[j].iD].Sq_U;
            }
        }
        if (Ch_S2 != null)
        {
            if (Cutting_Layouts_Rests)
            {
                for (int j = 0; j < Ch_S2.NSnips.Count; j++)
                {
                    Draw_NSnip(pdf, p, Ch_S2.NSnips[j].iD, l_2, w_2, X_2, Y_2, sl_s);
                }
            }

            for (int j = 0; j < Ch_S2.Parts.Count; j++)
            {
                DrawPart(pdf, p, Ch_S2.Parts[j].iD, Ch_S2.Parts[j].co, l_2, w_2, X_2, Y_2, sl_s);
                S_2 += o.Parts[Ch_S2.Parts[j].iD].Sq_U;
            }
        }

        float pnl_sz = -15;
        float pnl_amn = -5;
        float pnl_itm = 5;

        if (S1 != -1)
        {
            string pnl_s1 = (S1 + 1).ToString() + ". " + o.Snips[S1]._length + " X " + o.Snips[S1]._width + "  |  " + Str_Qty + " - " + Ch_S1.Qty.ToString();

            float Qu, SQu;

            if (o.parameters.Units == 1 || o.parameters.Units == 4)
            {
                Qu = Sk_Utils.GetSq_in_KV_M(S_1);
                SQu = Sk_Utils.GetSq_in_KV_M((long)o.Snips[S1].Length_U * (long)o.Snips[S1].Width_U);
            }
            else
            {
                Qu = Sk_Utils.GetSq_in_SQ_Feet(S_1);
                SQu = Sk_Utils.GetSq_in_SQ_Feet((long)o.Snips[S1].Length_U * (long)o.Snips[S1].Width_U);
            }

            string pnl_s1_p = Prts_Qty + " " + Ch_S1.Parts.Count.ToString();
            string pnl_s1_s = Prts_Sq + "  " + Qu.ToString() + " " + Sq_Un + "  |  " + Sk_Utils.GetFilling(Qu, SQu);
            // Columns get a two-line caption with count and area joined, centred at y 510 beside
            // the column; rows get three lines centred on the row's middle.
            if (length)
            {
                L_Size(p, f, 10, pnl_s1, snipX + pnl_sz, PageX + snipHi1 / 2);
                L_Size(p, f, 9, pnl_s1_p + "  |  " + pnl_s1_s, snipX + pnl_amn, PageX + snipHi1 / 2);
            }
            else
            {
                L_Size(p, f, 10, pnl_s1, snipX + pnl_sz, PageX + snipHi2 + dWidthOr + snipHi2 / 2);
                L_Size(p, f, 9, pnl_s1_p, snipX + pnl_amn, PageX + snipHi2 + dWidthOr + snipHi2 / 2);
                L_Size(p, f, 9, pnl_s1_s, snipX + pnl_itm, PageX + snipHi2 + dWidthOr + snipHi2 / 2);
            }
        }

        if (S2 != -1)
        {
            string pnl_s2 = (S2 + 1).ToString() + ". " + o.Snips[S2]._length + " X " + o.Snips[S2]._width + "  |  " + Str_Qty + " - " + Ch_S2.Qty.ToString();
            float Qu, SQu;

            if (o.parameters.Units == 1 || o.parameters.Units == 4)
            {
                Qu = Sk_Utils.GetSq_in_KV_M(S_2);
                SQu = Sk_Utils.GetSq_in_KV_M((long)o.Snips[S2].Length_U * (long)o.Snips[S2].Width_U);
            }
            else
            {
                Qu = Sk_Utils.GetSq_in_SQ_Feet(S_2);
                SQu = Sk_Utils.GetSq_in_SQ_Feet((long)o.Snips[S2].Length_U * (long)o.Snips[S2].Width_U);
            }

            string pnl_s1_p = Prts_Qty + " " + Ch_S2.Parts.Count.ToString();
            string pnl_s1_s = Prts_Sq + "  " + Qu.ToString() + " " + Sq_Un + "  |  " + Sk_Utils.GetFilling(Qu, SQu);
            if (length)
            {
                L_Size(p, f, 10, pnl_s2, snipX + snipLen2 + dWidthOr + pnl_sz, PageX + snipHi1 / 2);
                L_Size(p, f, 9, pnl_s1_p + "  |  " + pnl_s1_s, snipX + snipLen2 + dWidthOr + pnl_amn, PageX + snipHi1 / 2);
            }
            else
            {
                L_Size(p, f, 10, pnl_s2, snipX + pnl_sz, PageX + snipHi2 / 2);
                L_Size(p, f, 9, pnl_s1_p, snipX + pnl_amn, PageX + snipHi2 / 2);
                L_Size(p, f, 9, pnl_s1_s, snipX + pnl_itm, PageX + snipHi2 / 2);
            }
        }

        List<List<OldModel.ChPart>> ch_parts = new List<List<OldModel.ChPart>>();
        if (Ch_S1 != null) ch_parts.Add(Ch_S1.Parts);
        if (Ch_S2 != null) ch_parts.Add(Ch_S2.Parts);

        DrawPartsTable_for_Sheet(pdf, p, ch_parts);
    }
    /// <summary>
    /// Draws one offcut layout alone on a page, centred in a 500 × 600 area whose top-left is (65,
    /// 210), at 0.95 of the sheet scale. The offcut's own full-size scale replaces it when the
    /// offcut is longer or wider than the sheet.
    /// </summary>
    void Draw_1Snips(PDFjet.NET.PDF pdf, ChSheet Ch_S1)
    {
        PDFjet.NET.Page p = new PDFjet.NET.Page(pdf, PDFjet.NET.A4.PORTRAIT);
       
        int S1 = -1;

        if (Ch_S1 != null) S1 = Ch_S1.ID;

        float snipX = 65;
        float PageX = 210;

        float snipHi1 = 600;
        float snipLen1 = 500;

        float sl_s = Get_PDF_K(o.parameters.ListLength_U, o.parameters.ListWidth_U) * 0.95f;

        if (S1 != -1)
        {
            if (o.Snips[S1].Length_U > o.parameters.ListLength_U || o.Snips[S1].Width_U > o.parameters.ListWidth_U)
            {
                sl_s = Get_PDF_K(o.Snips[S1].Length_U, o.Snips[S1].Width_U);
            }
        }

        float Padding = (float)o.parameters.Padding_U;

        TitleOneList(p);
        PageNumber++;
        DrawText(p, f, 10, PageNumber.ToString(), 570, 820, 2);

        p.SetPenColor(0);
        p.SetBrushColor(gray);
        p.SetPenWidth(1f);

        float l_1 = 0;
        float w_1 = 0;
        float d_1 = 0;
        float y_1 = 0;

        float X_1 = 0, Y_1 = 0;

        if (S1 != -1)
        {
            o.Snips[S1].nDrawed++;
            l_1 = o.Snips[S1].Length_U * sl_s;
            w_1 = o.Snips[S1].Width_U * sl_s;
            // Centring inside the single area: horizontal margin (500 − w_1) / 2 and vertical
            // margin (600 − l_1) / 2, bottom of the area at y 810.
            y_1 = (snipLen1 - w_1) / 2;
            d_1 = (snipHi1 - l_1) / 2;
            X_1 = snipX + y_1;
            Y_1 = PageX + snipHi1 - d_1 - l_1;
            p.SetBrushColor(gray);
            p.SetPenWidth(1f);
            p.FillRect(X_1, Y_1, w_1, l_1);
            p.DrawRect(X_1, Y_1, w_1, l_1);

            float tmpPD = Padding * sl_s;
            string padd_str = o.parameters._Padding;
            Draw_Paddings(p, X_1, Y_1, l_1, w_1, tmpPD, padd_str);
        }

        long S_1 = 0;

        if (Ch_S1 != null)
        {
            if (Cutting_Layouts_Rests)
            {
                for (int j = 0; j < Ch_S1.NSnips.Count; j++)
                {
                    Draw_NSnip(pdf, p, Ch_S1.NSnips[j].iD, l_1, w_1, X_1, Y_1, sl_s);
                }
            }

            for (int j = 0; j < Ch_S1.Parts.Count; j++)
            {
                DrawPart(pdf, p, Ch_S1.Parts[j].iD, Ch_S1.Parts[j].co, l_1, w_1, X_1, Y_1, sl_s);
                S_1 += o.Parts[Ch_S1.Parts[j].iD].Sq_U;
            }
        }

        if (S1 != -1)
        {
            string pnl_s1 = (S1 + 1).ToString() + ". " + o.Snips[S1]._length + " X " + o.Snips[S1]._width + "  |  " + Str_Qty + " - " + Ch_S1.Qty.ToString();

            float Qu, SQu;

            if (o.parameters.Units == 1 || o.parameters.Units == 4)
            {
                Qu = Sk_Utils.GetSq_in_KV_M(S_1);
                SQu = Sk_Utils.GetSq_in_KV_M((long)o.Snips[S1].Length_U * (long)o.Snips[S1].Width_U);
            }
            else
            {
                Qu = Sk_Utils.GetSq_in_SQ_Feet(S_1);
                SQu = Sk_Utils.GetSq_in_SQ_Feet((long)o.Snips[S1].Length_U * (long)o.Snips[S1].Width_U);
            }

            // Count, area and filling are joined into one caption line; both lines are drawn
            // rotated at x 71 and 81, centred at y 510.
            string pnl_s1_p = Prts_Qty + " " + Ch_S1.Parts.Count.ToString() + "  |  " + Prts_Sq + "  " + Qu.ToString() + " " + Sq_Un + "  |  " + Sk_Utils.GetFilling(Qu, SQu);
            
            L_Size(p, f, 10, pnl_s1, snipX + 6, PageX + snipHi1 / 2);
            L_Size(p, f, 9, pnl_s1_p, snipX + 16, PageX + snipHi1 / 2);
        }

        List<List<OldModel.ChPart>> ch_parts = new List<List<OldModel.ChPart>>();
        if (Ch_S1 != null) ch_parts.Add(Ch_S1.Parts);

        DrawPartsTable_for_Sheet(pdf, p, ch_parts);
    }

    /// <summary>
    /// Draws one placed part: index selects the part in o.Parts and co its entry in Coords, LL and
    /// LW are the drawn sheet height and width, X and Y its top-left on the page and Kpdf the
    /// scale. It fills the rectangle, writes the length and width labels, the number and optional
    /// name, then draws edging and groove marks, each sized to fit the rectangle.
    /// </summary>
    void DrawPart(PDFjet.NET.PDF pdf, PDFjet.NET.Page p, int index, int co, float LL, float LW, float X, float Y, float Kpdf)
    {

        float pX;
        float pY;

        string tmp;

        float pdfLen, pdfWdt;

        string _tmpLen, _tmpWdt;


        int iW, iL;
        // Geometry and labels both use the processed sizes: integer units for the rectangle,
        // strings for the text.
        o.Parts[index].GetSize_withProcessing_U(o,out iL, out iW);
        o.Parts[index].GetSize_withProcessing_Str(o, out _tmpLen, out _tmpWdt);

        pdfLen = iL * Kpdf;
        pdfWdt = iW * Kpdf;


        // A turned part swaps both its drawn dimensions and its two labels, so each label still
        // sits beside the side it measures.
        if (o.Parts[index].Coords[co].isTurn)
        {
            pdfLen = iW * Kpdf;
            pdfWdt = iL * Kpdf;
            tmp = _tmpLen;
            _tmpLen = _tmpWdt;
            _tmpWdt = tmp;
        }

        // Coords.X runs along the sheet length (page vertical) and Coords.Y along its width, both
        // from the corner chosen by StartPoint. Case 1 example: sheet at (76.9, 215), LL 590, Kpdf
        // 0.2107, a 600 × 400 part at (0, 0) is 126.4 × 84.3 points and lands at pX 76.9, pY 215 +
        // 590 − 126.4 = 678.6, the bottom-left corner.
        switch (o.parameters.StartPoint)
        {
            case 1:
                pX = X + o.Parts[index].Coords[co].Y * Kpdf;
                pY = Y + LL - pdfLen - o.Parts[index].Coords[co].X * Kpdf;
                break;
            case 2:
                pX = X + LW - o.Parts[index].Coords[co].Y * Kpdf - pdfWdt;
                pY = Y + LL - pdfLen - o.Parts[index].Coords[co].X * Kpdf;
                break;
            case 3:
                pX = X + o.Parts[index].Coords[co].Y * Kpdf;
                pY = Y + o.Parts[index].Coords[co].X * Kpdf;
                break;
            case 4:
                pX = X + LW - o.Parts[index].Coords[co].Y * Kpdf - pdfWdt;
                pY = Y + o.Parts[index].Coords[co].X * Kpdf;
                break;
            default:
                pX = X + o.Parts[index].Coords[co].Y * Kpdf;
                pY = Y + LL - pdfLen - o.Parts[index].Coords[co].X * Kpdf;
                break;
        }

        // Fill chosen by the colour mode; cases 1 to 3 fill and outline the rectangle with the
        // current pen.
        switch (PDFColor)
        {
            case 1:
                p.SetBrushColor(o.Parts[index].color.r, o.Parts[index].color.g, o.Parts[index].color.b);
                p.FillRect(pX, pY, pdfWdt, pdfLen);
                p.DrawRect(pX, pY, pdfWdt, pdfLen);
                break;
            case 2:
                // Mode 2 uses the plain mean of the three channels for all three, turning the
                // part's colour into a grey of similar brightness.
                float black_K = (float)(o.Parts[index].color.r + o.Parts[index].color.g + o.Parts[index].color.b) / 3f;
                p.SetBrushColor(black_K, black_K, black_K);
                p.FillRect(pX, pY, pdfWdt, pdfLen);
                p.DrawRect(pX, pY, pdfWdt, pdfLen);
                break;
            case 3:
                p.SetBrushColor(0xffffff);
                p.FillRect(pX, pY, pdfWdt, pdfLen);
                p.DrawRect(pX, pY, pdfWdt, pdfLen);
                break;
            default:
                pX = X + o.Parts[index].Coords[co].Y * Kpdf;
                pY = Y + LL - pdfLen - o.Parts[index].Coords[co].X * Kpdf;
                break;
        }

        float NumFontSize = 14;


        // groove1 is 5 when both sides along the length carry slots (code 2) in the part's drawn
        // orientation; the length label and length edging mark then move 5 points further from the
        // left edge, clear of the groove hatching drawn there.
        float groove1 = 0;
        if (Cutting_Layouts_Grooves)
        {
            if ((!o.Parts[index].Coords[co].isTurn && o.Parts[index].ESlotsLength == 2) || (o.Parts[index].Coords[co].isTurn && o.Parts[index].ESlotsWidth == 2)) groove1 = 5;
        }

        f.SetSize(NumFontSize);
        float str1 = NumFontSize;
        // Labels are drawn at 14 pt unless wider than the side they label; then the size is scaled
        // to fit with 2 points to spare. E.g. a side 40 points long and a label 50 wide at 14 pt
        // gives 14 × 38 / 50 − 0.3 = 10.34.
        if (f.StringWidth(_tmpLen) > pdfLen)
        {
            str1 = NumFontSize * ((pdfLen - 2) / f.StringWidth(_tmpLen)) - 0.3f;
        }

        float groove2 = 0;
        if (Cutting_Layouts_Grooves)
        {
            // groove2 is the same shift for the width label and width edging mark, lifting them 5
            // points above the bottom hatching.
            if ((!o.Parts[index].Coords[co].isTurn && o.Parts[index].ESlotsWidth == 2) || (o.Parts[index].Coords[co].isTurn && o.Parts[index].ESlotsLength == 2)) groove2 = 5;
        }

        float str2 = NumFontSize;
        if (f.StringWidth(_tmpWdt) > pdfWdt)
        {
            str2 = NumFontSize * ((pdfWdt - 2) / f.StringWidth(_tmpWdt)) - 0.3f;
        }

        var SN_part = "#" + (index + 1) + ".";

        if (Cutting_Layouts_Description)
        {
            SN_part += " " + o.Parts[index].Name;
        }


        // The length label sits 11.5 points in from the left edge, centred vertically; the width
        // label is centred horizontally 11.5 points above the bottom edge.
        float tx1 = pX + 11.5f + groove1, ty1 = pY + pdfLen / 2, rx1 = pX + pdfWdt / 2, ry1 = pY + pdfLen - 11.5f - groove2;
        float tx2 = 13.5f, ty2 = 13.5f;
        // Multiplying by 10 and then dividing by 10 leaves the value unchanged, so each test
        // compares the truncated side in points. A part no more than 30 high but 31 to 150 wide
        // gets smaller labels nudged toward the edges.
        if ((int)((pdfLen * 10) / 10) <= 30 && (int)((pdfWdt * 10) / 10) <= 150 && (int)((pdfWdt * 10) / 10) > 30)
        {
            L_Size(p, f, str1 - 1, _tmpLen, tx1 - 0.5f, ty1);
            W_Size(p, f, str2 - 4, _tmpWdt, rx1, ry1 + 3);
            tx2 -= 2;
            ty2 -= 2;
        }
        else if ((int)((pdfWdt * 10) / 10) <= 30 && (int)((pdfLen * 10) / 10) <= 150 && (int)((pdfLen * 10) / 10) > 30)
        {
            L_Size(p, f, str1 - 4, _tmpLen, tx1 - 3, ty1);
            W_Size(p, f, str2 - 1, _tmpWdt, rx1, ry1 + 0.5f);
            tx2 -= 2;
            ty2 -= 2;
        }
        else if ((int)((pdfLen * 10) / 10) <= 30 && (int)((pdfWdt * 10) / 10) <= 30)
        {
            L_Size(p, f, str1 - 4, _tmpLen, tx1 - 3, ty1);
            W_Size(p, f, str2 - 4, _tmpWdt, rx1, ry1 + 3);
            SN_part = "#" + (index + 1) + ".";
            tx2 -= 2;
            ty2 -= 2;
        }
        else
        {
            L_Size(p, f, str1, _tmpLen, tx1, ty1);
            W_Size(p, f, str2, _tmpWdt, rx1, ry1);
        }

        // The number label is drawn near the top-right corner at 10 pt. sz_add moves it 5 points
        // further in when the part has any slots, clear of the groove hatching, and 1 point
        // otherwise.
        int sz = 10;
        f.SetSize(sz);
        int sz_add = 1;
        if (Cutting_Layouts_Grooves)
        {
            if (o.Parts[index].ESlotsWidth != 0 || o.Parts[index].ESlotsLength != 0) sz_add = 5;
        }



        // For parts over 30 points on both sides the label runs along the length side if it fits
        // there, else across the top if it fits the width, else it is shrunk along the longer
        // side.
        if (pdfLen > 30 && pdfWdt > 30)
        {
            if (f.StringWidth(SN_part) < pdfLen - sz_add)
            {
                L_Size(p, f, sz, SN_part, pX + pdfWdt - 1 - sz_add, pY + f.StringWidth(SN_part) / 2 + 1 + sz_add);
            }
            else if (f.StringWidth(SN_part) >= (pdfLen - sz_add) && f.StringWidth(SN_part) < (pdfWdt - sz_add))
            {
                W_Size(p, f, sz, SN_part, pX + pdfWdt - f.StringWidth(SN_part) / 2 - sz_add, pY + sz_add);
            }
            else
            {
                if (pdfLen - pdfWdt > 0)
                {
                    // Shrunk size scales 10 pt by the room left: for a side 60 long with sz_add 1
                    // and a label 80 wide, 10 × (60 − 2 − 1) / 80 − 0.5 = 6.625.
                    float sss = sz * ((pdfLen - 2 - sz_add) / f.StringWidth(SN_part)) - 0.5f;
                    L_Size(p, f, sss, SN_part, pX + pdfWdt - 1 - sz_add, pY + f.StringWidth(SN_part) / 2 + 1 + sz_add);
                }
                else
                {
                    float sss = sz * ((pdfLen - 2 - sz_add) / f.StringWidth(SN_part)) - 0.5f;
                    W_Size(p, f, sss, SN_part, pX + pdfWdt - f.StringWidth(SN_part) / 2 - sz_add, pY + sz_add);
                }
            }
        }
        else if (pdfLen > 30 && pdfWdt <= 30 && pdfWdt > 20)
        {
            if (f.StringWidth(SN_part) < (pdfLen - sz_add))
            {
                L_Size(p, f, sz, SN_part, pX + pdfWdt - 1 - sz_add, pY + f.StringWidth(SN_part) / 2 + 1 + sz_add);
            }
            else
            {
                float sss = sz * ((pdfLen - 2 - sz_add) / f.StringWidth(SN_part)) - 0.5f;
                L_Size(p, f, sss, SN_part, pX + pdfWdt - 1 - sz_add, pY + f.StringWidth(SN_part) / 2 + 1 + sz_add);
            }
        }
        else if (pdfLen <= 30 && pdfLen > 20 && pdfWdt > 30)
        {
            if (f.StringWidth(SN_part) < (pdfWdt - sz_add))
            {
                W_Size(p, f, sz, SN_part, pX + pdfWdt - f.StringWidth(SN_part) / 2 - sz_add, pY + sz_add);
            }
            else
            {
                float sss = sz * ((pdfLen - 2 - sz_add) / f.StringWidth(SN_part)) - 0.5f;
                W_Size(p, f, sss, SN_part, pX + pdfWdt - f.StringWidth(SN_part) / 2 - sz_add, pY + sz_add);
            }
        }
        else if (pdfLen <= 20 && pdfLen > 15 && pdfWdt <= 20 && pdfWdt > 15)
        {
            if (pdfLen - pdfWdt > 0)
            {
                float sss = sz * ((pdfLen - 2 - sz_add) / f.StringWidth(SN_part)) - 0.5f;
                L_Size(p, f, sss, SN_part, pX + pdfWdt - 1 - sz_add, pY + f.StringWidth(SN_part) / 2 + 1 + sz_add);
            }
            else
            {
                float sss = sz * ((pdfLen - 2 - sz_add) / f.StringWidth(SN_part)) - 0.5f;
                W_Size(p, f, sss, SN_part, pX + pdfWdt - f.StringWidth(SN_part) / 2 - sz_add, pY + sz_add);
            }
        }
        else
        {
            // Every smaller size falls through to this branch: only "#n" at a fixed 7 pt, with no
            // dot and no name.
            SN_part = "#" + (index + 1);
            if (pdfLen - pdfWdt > 0)
            {
                L_Size(p, f, 7, SN_part, pX + pdfWdt - 1 - sz_add, pY + f.StringWidth(SN_part) / 2 + 1 + sz_add);
            }
            else
            {
                W_Size(p, f, 7, SN_part, pX + pdfWdt - f.StringWidth(SN_part) / 2 - sz_add, pY + sz_add);
            }
        }

        //Рисуем кромки

        if (Cutting_Layouts_Edging)
        {
            // Length edging marks form a 20-point vertical figure centred on the left side, drawn
            // only when the part is at least 20 points high; width edging marks form a 20-point
            // horizontal figure centred above the bottom edge, drawn only when it is at least 20
            // wide. Codes follow the same patterns as the parts table.
            float EWidth = 1;
            float kX = pX + tx2 + groove1 ;
            float kY = pY + pdfLen / 2 - 10;

            int EL, EW;
            // For a turned part the length and width edging codes swap, so each mark follows the
            // side it belongs to on the drawing.
            if (o.Parts[index].Coords[co].isTurn)
            {
                EL = o.Parts[index].EWidth;
                EW = o.Parts[index].ELength;
            }else
            {
                EL = o.Parts[index].ELength;
                EW = o.Parts[index].EWidth;
            }


            if (pdfLen >= 20)
            {
                switch (EL)
                {
                    case 1:
                        Draw_V_Line(kX, kY, 20, EWidth, p);
                        break;
                    case 2:
                        Draw_V_Line(kX, kY, 20, EWidth, p);
                        Draw_V_Line(kX + 2, kY, 20, EWidth, p);
                        break;
                    case 3:
                        Draw_V_Line(kX, kY, 4, EWidth, p);
                        Draw_V_Line(kX, kY + 7.5f, 5, EWidth, p);
                        Draw_V_Line(kX, kY + 16, 4, EWidth, p);
                        break;
                    case 4:
                        Draw_V_Line(kX, kY, 4, EWidth, p);
                        Draw_V_Line(kX, kY + 7.5f, 5, EWidth, p);
                        Draw_V_Line(kX, kY + 16, 4, EWidth, p);
                        Draw_V_Line(kX + 2, kY, 4, EWidth, p);
                        Draw_V_Line(kX + 2, kY + 7.5f, 5, EWidth, p);
                        Draw_V_Line(kX + 2, kY + 16, 4, EWidth, p);
                        break;
                    case 5:
                        Draw_V_Line(kX, kY, 20, EWidth, p);
                        Draw_V_Line(kX + 2, kY, 4, EWidth, p);
                        Draw_V_Line(kX + 2, kY + 7.5f, 5, EWidth, p);
                        Draw_V_Line(kX + 2, kY + 16, 4, EWidth, p);
                        break;
                }
            }


            kX = pX + pdfWdt / 2 - 10;
            kY = pY + pdfLen - ty2 - groove2;

            if (pdfWdt >= 20)
            {
                switch (EW)
                {
                    case 0:
                        break;
                    case 1:
                        Draw_H_Line(kX, kY, 20, EWidth, p);
                        break;
                    case 2:
                        Draw_H_Line(kX, kY, 20, EWidth, p);
                        Draw_H_Line(kX, kY - 2, 20, EWidth, p);
                        break;
                    case 3:
                        Draw_H_Line(kX, kY, 4, EWidth, p);
                        Draw_H_Line(kX + 7.5f, kY, 5, EWidth, p);
                        Draw_H_Line(kX + 16, kY, 4, EWidth, p);
                        break;
                    case 4:
                        Draw_H_Line(kX, kY, 4, EWidth, p);
                        Draw_H_Line(kX + 7.5f, kY, 5, EWidth, p);
                        Draw_H_Line(kX + 16, kY, 4, EWidth, p);
                        Draw_H_Line(kX, kY - 2, 4, EWidth, p);
                        Draw_H_Line(kX + 7.5f, kY - 2, 5, EWidth, p);
                        Draw_H_Line(kX + 16, kY - 2, 4, EWidth, p);
                        break;
                    case 5:
                        Draw_H_Line(kX, kY, 20, EWidth, p);
                        Draw_H_Line(kX, kY - 2, 4, EWidth, p);
                        Draw_H_Line(kX + 7.5f, kY - 2, 5, EWidth, p);
                        Draw_H_Line(kX + 16, kY - 2, 4, EWidth, p);
                        break;
                }
            }
        }

        // Groves drawing!!!

        if (Cutting_Layouts_Grooves)
        {
            float hole_or = pY;
            float hole_width = 7;
            p.SetPenWidth(0.7f);

            int Gl, Gw;
            if (o.Parts[index].Coords[co].isTurn)
            {
                Gw = o.Parts[index].ESlotsWidth;
                Gl = o.Parts[index].ESlotsLength;
            }else
            {
                // Unturned, the length slot code drives the vertical hatching along the left and
                // right sides and the width slot code the horizontal hatching; turning swaps them.
                // Code 2 hatches both opposite sides, code 1 only the right or top one.
                Gw = o.Parts[index].ESlotsLength;
                Gl = o.Parts[index].ESlotsWidth;
            }


            switch (Gw)
            {
                case 2:
                    while (hole_or < pY + pdfLen)
                    {
                        if (hole_or + hole_width > pY + pdfLen)
                        {
                            hole_width = (pY + pdfLen) - hole_or;
                        }
                        p.DrawLine(pX + pdfWdt - 2, hole_or, pX + pdfWdt - 2, hole_or + hole_width);
                        p.DrawLine(pX + pdfWdt - 4, hole_or, pX + pdfWdt - 4, hole_or + hole_width);
                        p.DrawLine(pX + 2, hole_or, pX + 2, hole_or + hole_width);
                        p.DrawLine(pX + 4, hole_or, pX + 4, hole_or + hole_width);
                        hole_or += hole_width + 5;
                    }
                    break;
                case 1:
                    while (hole_or < pY + pdfLen)
                    {
                        if (hole_or + hole_width > pY + pdfLen)
                        {
                            hole_width = (pY + pdfLen) - hole_or;
                        }
                        p.DrawLine(pX + pdfWdt - 2, hole_or, pX + pdfWdt - 2, hole_or + hole_width);
                        p.DrawLine(pX + pdfWdt - 4, hole_or, pX + pdfWdt - 4, hole_or + hole_width);
                        hole_or += hole_width + 5;
                    }
                    break;
            }

            // Dash width and start are reset because the vertical loop may have clipped hole_width
            // on its last dash.
            hole_width = 7;
            hole_or = pX;
            switch (Gl)
            {
                case 2:
                    while (hole_or < pX + pdfWdt)
                    {
                        if (hole_or + hole_width > pX + pdfWdt)
                        {
                            hole_width = (pX + pdfWdt) - hole_or;
                        }
                        p.DrawLine(hole_or, pY + 2, hole_or + hole_width, pY + 2);
                        p.DrawLine(hole_or, pY + 4, hole_or + hole_width, pY + 4);
                        p.DrawLine(hole_or, pY + pdfLen - 2, hole_or + hole_width, pY + pdfLen - 2);
                        p.DrawLine(hole_or, pY + pdfLen - 4, hole_or + hole_width, pY + pdfLen - 4);
                        hole_or += hole_width + 5;
                    }
                    break;
                case 1:
                    while (hole_or < pX + pdfWdt)
                    {
                        if (hole_or + hole_width > pX + pdfWdt)
                        {
                            hole_width = (pX + pdfWdt) - hole_or;
                        }
                        p.DrawLine(hole_or, pY + 2, hole_or + hole_width, pY + 2);
                        p.DrawLine(hole_or, pY + 4, hole_or + hole_width, pY + 4);
                        hole_or += hole_width + 5;
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Draws new offcut i from o.NSnips inside a sheet or offcut whose drawn top-left is (sX, sY),
    /// height LL and width LW: a white rectangle hatched with grey diagonals and, when enabled and
    /// large enough, its size labels. Offcuts with a zero or negative side are skipped.
    /// </summary>
    void Draw_NSnip(PDFjet.NET.PDF pdf, PDFjet.NET.Page p, int i, float LL, float LW, float sX, float sY, float Kpdf)
    {
        float pX = 0;
        float pY = 0;

        if (o.NSnips[i].Length_U > 0 && o.NSnips[i].Width_U > 0)
        {
            float pdfLen = o.NSnips[i].Length_U * Kpdf;
            float pdfWdt = o.NSnips[i].Width_U * Kpdf;


            // Same corner mapping as DrawPart, but with no default branch: an unlisted StartPoint
            // leaves pX and pY at 0.
            switch (o.parameters.StartPoint)
            {
                case 1:
                    pX = sX + o.NSnips[i].Y * Kpdf;
                    pY = sY + LL - pdfLen - o.NSnips[i].X * Kpdf;
                    break;
                case 2:
                    pX = sX + LW - o.NSnips[i].Y * Kpdf - pdfWdt;
                    pY = sY + LL - pdfLen - o.NSnips[i].X * Kpdf;
                    break;
                case 3:
                    pX = sX + o.NSnips[i].Y * Kpdf;
                    pY = sY + o.NSnips[i].X * Kpdf;
                    break;
                case 4:
                    pX = sX + LW - o.NSnips[i].Y * Kpdf - pdfWdt;
                    pY = sY + o.NSnips[i].X * Kpdf;
                    break;
            }
            p.SetBrushColor(0xffffff);
            p.FillRect(pX, pY, pdfWdt, pdfLen);
            p.DrawRect(pX, pY, pdfWdt, pdfLen);

            int LL_X = (int)pdfLen;
            int WW_Y = (int)pdfWdt;

            p.SetPenColor(0x808080);//gray
            p.SetPenWidth(0.5f);

            // Each diagonal joins the points where x + y = ii on the left and top edges, clipped
            // to the rectangle; ii starts at 5 and steps by 20. For an offcut 30 wide and 50 high,
            // ii = 45 falls in the second case and runs from (0, 45) to (30, 15) relative to its
            // corner.
            for (int ii = 5; ii <= LL_X + WW_Y; ii += 20)
            {
                if (ii <= LL_X && ii <= WW_Y)
                {
                    p.DrawLine(pX, pY + ii, pX + ii, pY);
                }

                if (ii <= LL_X && ii > WW_Y)
                {
                    p.DrawLine(pX, pY + ii, pX + WW_Y, pY + ii - WW_Y);
                }

                if (ii > LL_X && ii < WW_Y)
                {
                    p.DrawLine(pX + ii - LL_X, pY + LL_X, pX + ii, pY);
                }

                if (ii > LL_X && ii > WW_Y)
                {
                    p.DrawLine(pX + ii - LL_X, pY + LL_X, pX + WW_Y, pY + ii - WW_Y);
                }
            }

            // The pen colour is reset to black after the grey hatching, so later outlines are not
            // drawn grey.
            p.SetPenColor(0);
            // Size labels need both sides over 15 points; each starts at 9 pt and, when wider than
            // its side, is scaled to fit with half a point taken off.
            if (pdfLen > 15 && pdfWdt > 15 && Cutting_Layouts_Rests && Cutting_Layouts_Rests_Sizes)
            {

                int font_size = 9;

                string Len_str, Wdt_str;

                Len_str = Sk_Utils.GetSize_from_U(o.NSnips[i].Length_U, UNITS);
                Wdt_str = Sk_Utils.GetSize_from_U(o.NSnips[i].Width_U, UNITS);

                float str_font = font_size;
                f.SetSize(font_size);
                if (f.StringWidth(Len_str) > pdfLen)
                {
                    str_font = font_size * (pdfLen / f.StringWidth(Len_str)) - 0.5f;
                }

                L_Size(p, f, str_font, Len_str, pX + 10, pY + pdfLen / 2);

                font_size = 9;
                f.SetSize(font_size);
                str_font = font_size;
                if (f.StringWidth(Wdt_str) > pdfWdt)
                {
                    str_font = font_size * (pdfWdt / f.StringWidth(Wdt_str)) - 0.5f;
                }
                W_Size(p, f, str_font, Wdt_str, pX + pdfWdt / 2, pY + pdfLen - 10);

            }
        }
    }
    /// <summary>
    /// Sorts every offcut layout with a positive quantity into four groups by size and paginates
    /// them: four small ones per page, mixed pages that add one long or wide offcut to leftover
    /// small ones, pairs of long or of wide offcuts, and one page each for offcuts larger than half
    /// the sheet both ways. nDrawed of every offcut is zeroed first.
    /// </summary>
    void Draw_Snips(PDFjet.NET.PDF pdf)
    {
        if (SnipsIDs.Count > 0)
        {
            for (int s = 0; s < o.Snips.Count; s++)
            {
                o.Snips[s].nDrawed = 0;
            }

            List<ChSheet> Per4= new List<ChSheet>();
            List<ChSheet> PerW= new List<ChSheet>();
            List<ChSheet> PerL = new List<ChSheet>();
            List<ChSheet> PerB = new List<ChSheet>();

            // Half-sheet thresholds use integer division: a 2801-long sheet gives MidL 1400.
            int MidL = o.parameters.ListLength_U / 2;
            int MidW = o.parameters.ListWidth_U / 2;


            for (int i = 0; i < SnipsIDs.Count; i++)
            {
                int _id = SnipsIDs[i];
                float l = o.Snips[_id].Length_U;
                float w = o.Snips[_id].Width_U;
                for (int j = 0; j < SnipsQty[i].Count; j++)
                {
                    if (SnipsQty[i][j] > 0)
                    {
                        ChSheet ch_sw = new ChSheet();
                        ch_sw.ID = _id;
                        ch_sw.Qty = SnipsQty[i][j];
                        ch_sw.Parts = SnipsParts[i][j];
                        ch_sw.NSnips = SnipsSnips[i][j];

                        // Differences are scaled by 100 and truncated toward zero, so an excess
                        // under 0.01 counts as not larger. Per4 takes offcuts no larger than half
                        // the sheet both ways, PerW longer than half but not wider, PerL wider but
                        // not longer, and PerB larger both ways.
                        if ((int)((l - MidL) * 100) <= 0 && (int)((w - MidW) * 100) <= 0)
                        {
                            Per4.Add(ch_sw);
                        }

                        if ((int)((l - MidL) * 100) > 0 && (int)((w - MidW) * 100) <= 0)
                        {
                            PerW.Add(ch_sw);    
                        }
                        if ((int)((l - MidL) * 100) <= 0 && (int)((w - MidW) * 100) > 0)
                        {
                            PerL.Add(ch_sw);
                        }
                        if ((int)((l - MidL) * 100) > 0 && (int)((w - MidW) * 100) > 0)
                        {
                            PerB.Add(ch_sw);
                        }
                    }
                }
            }

            // Whole pages of four small offcuts; each drawn group is removed from the front of the
            // list.
            int Circls = (int)(Math.Truncate((float)(Per4.Count / 4)));
            if (Per4.Count >= 4)
            {

                for (int i=0; i< Circls; i++)
                {
                    Draw_4Snips(pdf, Per4[0], Per4[1], Per4[2], Per4[3]);
                    Per4.RemoveAt(0);
                    Per4.RemoveAt(0);
                    Per4.RemoveAt(0);
                    Per4.RemoveAt(0);
                }
            }

            // Three leftovers fill a four-cell page with the lower-right... no, with the fourth,
            // upper-right cell left empty, and are removed.
            if (Per4.Count ==3)
            {
                Draw_4Snips(pdf, Per4[0], Per4[1], Per4[2], null);
                Per4.RemoveAt(0);
                Per4.RemoveAt(0);
                Per4.RemoveAt(0);
            }
            // One or two leftovers with no long or wide offcuts waiting get a four-cell page of
            // their own.
            if (Per4.Count == 2 && PerW.Count ==0 && PerL.Count == 0)
            {
                Draw_4Snips(pdf, Per4[0], Per4[1], null, null);
            }
            if (Per4.Count == 1 && PerW.Count == 0 && PerL.Count == 0)
            {
                Draw_4Snips(pdf, Per4[0], null, null, null);
            }
            // One or two leftovers are instead combined with a long offcut (PerW, drawn in the
            // tall right column) or a wide one (PerL, drawn in the top row) on one three-slot
            // page.
            if (Per4.Count == 1 || Per4.Count == 2)
            {
                if (PerW.Count != 0 || PerL.Count != 0)
                {

                    ChSheet CH1 = Per4[0];
                    ChSheet CH2 = null;

                    
                    
                    if (Per4.Count == 2) CH2 = Per4[1];

                    // The long offcut is chosen when PerW is non-empty and PerL has an even count;
                    // any other non-empty PerL supplies the wide offcut instead.
                    if ((PerW.Count%2 != 0 && PerL.Count % 2 == 0) ||
                        (PerW.Count != 0 && PerW.Count % 2 == 0 && PerL.Count % 2 == 0))
                    {
                        Draw_3Snips(pdf, CH1, CH2, PerW[0], true);

                        for (int i = 0; i < Per4.Count; i++)
                        {
                            Per4.RemoveAt(0);
                        }
                        PerW.RemoveAt(0);
                    }else if(PerL.Count % 2 != 0 || (PerL.Count != 0 && PerL.Count % 2 == 0))
                    {
                        Draw_3Snips(pdf, CH1, CH2, PerL[0], false);

                        for (int i= 0; i < Per4.Count; i++)
                        {
                            Per4.RemoveAt(0);
                        }
                        PerL.RemoveAt(0);
                    }
                }
            }
            // Long offcuts go two per page side by side; an odd one left over gets a page to
            // itself.
            Circls = (int)(Math.Truncate((float)(PerW.Count / 2)));
            if (PerW.Count >= 2)
            {
                for (int i = 0; i < Circls; i++)
                {
                    Draw_2Snips(pdf, PerW[0], PerW[1], true);
                    PerW.RemoveAt(0);
                    PerW.RemoveAt(0);
                }
            }
            if (PerW.Count == 1)
            {
                Draw_1Snips(pdf, PerW[0]);
                PerW.RemoveAt(0);
            }

            // Wide offcuts go two per page stacked; an odd one left over gets a page to itself.
            Circls = (int)(Math.Truncate((float)(PerL.Count / 2)));
            if (PerL.Count >= 2)
            {
                for (int i = 0; i < Circls; i++)
                {
                    Draw_2Snips(pdf, PerL[0], PerL[1], false);
                    PerL.RemoveAt(0);
                    PerL.RemoveAt(0);
                }

            }
            if (PerL.Count == 1)
            {
                Draw_1Snips(pdf, PerL[0]);
                PerL.RemoveAt(0);
            }

            // Offcuts larger than half the sheet both ways always get one page each.
            int cnt = PerB.Count;

            for (int j = 0; j < cnt; j++)
            {
                Draw_1Snips(pdf, PerB[0]);
                PerB.RemoveAt(0);
            }
        }
    }
    /// <summary>
    /// Draws the results summary on the first page: a header band, two label and value column pairs
    /// of eight rows each starting at y 80, an information box on the right, an edging legend and a
    /// grooving legend on the left. Values come straight from the order; localized labels come from
    /// LNG.
    /// </summary>
    void Cut_Table(PDFjet.NET.Page p)
    {
        bool Edg1OV, Edg2OV;
        int E1l, E2l;

        // When overhang is enabled for an edging type, its length gains " / value" if
        // Get_Edgings_Overhangs reports an overhang length for it, and " / ???" otherwise.
        Sk_Utils.Get_Edgings_Overhangs(o, out Edg1OV, out E1l, out Edg2OV, out E2l);

        string E1_OverHang = "";
        if (o.Edging_1_Settings.OverHang)
        {
            if (Edg1OV)
            {
                E1_OverHang = " / " + o.Edging_Type1_Length_OH.ToString();
            }
            else
            {
                E1_OverHang = " / ???";
            }
        }

        string E2_OverHang = "";
        if (o.Edging_2_Settings.OverHang)
        {
            if (Edg2OV)
            {
                E2_OverHang = " / " + o.Edging_Type2_Length_OH.ToString();
            }
            else
            {
                E2_OverHang = " / ???";
            }

        }

        // fsz is the text size, dz the border width, rW and szW the label and value cell widths,
        // sX and sY the table's top-left, and rH the row height.
        int fsz = 9;
        float dz = 0.5f;
        float rW = 170;
        float szW = 100;
        float sX = 32;
        float sY = 80;
        float rH = 16;

        int Col = 0xd3d3d3;

        int blk = 0x000000;

        int units = o.parameters.Units;
        string SqMtr = LNG.GetPhrase("k_m_kv",_lng); //"M²";
        string SqFt = LNG.GetPhrase("k_ft_kv",_lng); //"Ft²";
        string M_tmp = LNG.GetPhrase("k_m",_lng); //"пм";
        string Ft_tmp = LNG.GetPhrase("k_ft",_lng); // "пфут";

        string cut_un, sq_tmp;

        // Units 1 and 4 show metres and square metres; any other unit shows the feet labels.
        if (units == 1 || units == 4)
        {
            cut_un = M_tmp;
            sq_tmp = SqMtr;
        }
        else
        {
            cut_un = Ft_tmp;
            sq_tmp = SqFt;
        }
        DrawRect(sX, sY, 540, rH, dz, Col, true, p);
        DrawRect(sX, sY, 540, rH, dz, blk, false, p);

        string Result = LNG.GetPhrase("k_results",_lng); 

        DrawText(p, f, fsz + 3, Result, 300, sY + rH - 4, 3, 0, blk);

        // Row n's box starts at sY + rH × n and its text baseline sits 4 points above the box
        // bottom at sY + rH × (n + 1) − 4.
        DrawRect(sX, sY + rH * 1, rW, rH, dz, Col, true, p);
        DrawRect(sX, sY + rH * 1, rW, rH, dz, blk, false, p);
        string SZsq = LNG.GetPhrase("k_sheet_size",_lng); 
        DrawText(p, f, fsz, SZsq + ":", sX + 4, sY + rH * 2 - 4, 1);

        DrawRect(sX, sY + rH * 2, rW, rH, dz, Col, true, p);
        DrawRect(sX, sY + rH * 2, rW, rH, dz, blk, false, p);
        string SZcount = LNG.GetPhrase("k_sheets_count",_lng);
        DrawText(p, f, fsz, SZcount + ":", sX + 4, sY + rH * 3 - 4, 1);

        DrawRect(sX, sY + rH * 3, rW, rH, dz, Col, true, p);
        DrawRect(sX, sY + rH * 3, rW, rH, dz, blk, false, p);
        string SZui = LNG.GetPhrase("k_sheet_sq",_lng); 
        DrawText(p, f, fsz, SZui + ":", sX + 4, sY + rH * 4 - 4, 1);

        DrawRect(sX, sY + rH * 4, rW, 16, dz, Col, true, p);
        DrawRect(sX, sY + rH * 4, rW, rH, dz, blk, false, p);
        string SZsui = LNG.GetPhrase("k_sheetS_sq",_lng); 
        DrawText(p, f, fsz, SZsui + ":", sX + 4, sY + rH * 5 - 4, 1);

        DrawRect(sX, sY + rH * 5, rW, rH, dz, Col, true, p);
        DrawRect(sX, sY + rH * 5, rW, rH, dz, blk, false, p);
        string SZp = LNG.GetPhrase("k_used_snips_count",_lng); 
        DrawText(p, f, fsz, SZp + ":", sX + 4, sY + rH * 6 - 4, 1);

        DrawRect(sX, sY + rH * 6, rW, rH, dz, Col, true, p);
        DrawRect(sX, sY + rH * 6, rW, rH, dz, blk, false, p);
        string SZp1 = LNG.GetPhrase("k_used_snips_sq",_lng); 
        DrawText(p, f, fsz, SZp1 + ":", sX + 4, sY + rH * 7 - 4, 1);

        DrawRect(sX, sY + rH * 7, rW, rH, dz, Col, true, p);
        DrawRect(sX, sY + rH * 7, rW, rH, dz, blk, false, p);
        string SZc = LNG.GetPhrase("k_cut_length",_lng); 
        DrawText(p, f, fsz, SZc + ":", sX + 4, sY + rH * 8 - 4, 1);

        // Values are right-aligned 5 points inside the value cell's right edge: 32 + 170 + 100 − 5
        // = 297.
        float X1pos = sX + rW + szW - 5;

        DrawRect(sX + rW, sY + rH * 1, szW, rH, dz, blk, false, p);
        DrawText(p, f, fsz, o.parameters._ListLength + " X " + o.parameters._ListWidth, X1pos, sY + rH * 2 - 4, 2);

        DrawRect(sX + rW, sY + rH * 2, szW, rH, dz, blk, false, p);
        DrawText(p, f, fsz, o.SheetCount.ToString(), X1pos, sY + rH * 3 - 4, 2);

        DrawRect(sX + rW, sY + rH * 3, szW, rH, dz, blk, false, p);
        DrawText(p, f, fsz, o.SheetSq.ToString() + " " + sq_tmp, X1pos, sY + rH * 4 - 4, 2);

        DrawRect(sX + rW, sY + rH * 4, szW, rH, dz, blk, false, p);
        DrawText(p, f, fsz, o.Sheets_Sq.ToString() + " " + sq_tmp, X1pos, sY + rH * 5 - 4, 2);

        DrawRect(sX + rW, sY + rH * 5, szW, rH, dz, blk, false, p);
        DrawText(p, f, fsz, o.UsedSnipsCount.ToString(), X1pos, sY + rH * 6 - 4, 2);

        DrawRect(sX + rW, sY + rH * 6, szW, rH, dz, blk, false, p);
        DrawText(p, f, fsz, o.UsedSnipsSq.ToString() + " " + sq_tmp, X1pos, sY + rH * 7 - 4, 2);

        DrawRect(sX + rW, sY + rH * 7, szW, rH, dz, blk, false, p);
        DrawText(p, f, fsz, o.Cuts_Length + " " + cut_un, X1pos, sY + rH * 8 - 4, 2);

        // The second column pair starts at 302, where the first pair's value cells end; its values
        // right-align at 302 + 100 + 170 − 5 = 567.
        float X2pos = sX + rW + szW;

        DrawRect(X2pos, sY + rH * 1, rW, rH, dz, Col, true, p);
        DrawRect(X2pos, sY + rH * 1, rW, rH, dz, blk, false, p);
        string SZa = LNG.GetPhrase("k_parts_count",_lng); //"Количество деталей:";
        DrawText(p, f, fsz, SZa + ":", X2pos + 4, sY + rH * 2 - 4, 1);

        DrawRect(X2pos, sY + rH * 2, rW, rH, dz, Col, true, p);
        DrawRect(X2pos, sY + rH * 2, rW, rH, dz, blk, false, p);
        string SZpl = LNG.GetPhrase("k_parts_sq",_lng); //"Площадь деталей:";
        DrawText(p, f, fsz, SZpl + ":", X2pos + 4, sY + rH * 3 - 4, 1);

        DrawRect(X2pos, sY + rH * 3, rW, rH, dz, Col, true, p);
        DrawRect(X2pos, sY + rH * 3, rW, rH, dz, blk, false, p);
        string SZns = LNG.GetPhrase("k_new_snips_sq",_lng); // "Площадь нов.обрезков:";
        DrawText(p, f, fsz, SZns + ":", X2pos + 4, sY + rH * 4 - 4, 1);

        DrawRect(X2pos, sY + rH * 4, rW, 16, dz, Col, true, p);
        DrawRect(X2pos, sY + rH * 4, rW, rH, dz, blk, false, p);
        string SZss = LNG.GetPhrase("k_waste_sq",_lng); // "Площадь отходов:";
        DrawText(p, f, fsz, SZss + ":", X2pos + 4, sY + rH * 5 - 4, 1);

        DrawRect(X2pos, sY + rH * 5, rW, rH, dz, Col, true, p);
        DrawRect(X2pos, sY + rH * 5, rW, rH, dz, blk, false, p);
        string SZxl = LNG.GetPhrase("k_length",_lng); //"Длина";
        DrawText(p, f, fsz, SZxl + " " + o.parameters.Edging1Note + " " + o.parameters.Edging1 + ":", X2pos + 4, sY + rH * 6 - 4, 1);

        DrawRect(X2pos, sY + rH * 6, rW, rH, dz, Col, true, p);
        DrawRect(X2pos, sY + rH * 6, rW, rH, dz, blk, false, p);
        DrawText(p, f, fsz, SZxl + " " + o.parameters.Edging2Note + " " + o.parameters.Edging2 + ":", X2pos + 4, sY + rH * 7 - 4, 1);


        DrawRect(X2pos, sY + rH * 7, rW, rH, dz, Col, true, p);
        DrawRect(X2pos, sY + rH * 7, rW, rH, dz, blk, false, p);
        string SZu = LNG.GetPhrase("k_grooves_length",_lng) ; //"Длина пазов:";
        DrawText(p, f, fsz, SZu + ":", X2pos + 4, sY + rH * 8 - 4, 1);

        X1pos = X2pos + szW + rW - 5;

        DrawRect(X2pos + rW, sY + rH * 1, szW, rH, dz, blk, false, p);
        DrawText(p, f, fsz, o.PartsCount.ToString(), X1pos, sY + rH * 2 - 4, 2);

        DrawRect(X2pos + rW, sY + rH * 2, szW, rH, dz, blk, false, p);
        // When the processed parts area prints differently from the plain one, both are shown as
        // "plain / processed".
        string str_cut_percent = o.PartsSq.ToString() + " " + sq_tmp;
        if (!o.PartsSq.ToString().Equals(o.PartsSq_Processing.ToString()))
        {
            str_cut_percent = o.PartsSq.ToString() + " / "+ o.PartsSq_Processing.ToString() + " " + sq_tmp;
        }
        DrawText(p, f, fsz, str_cut_percent, X1pos, sY + rH * 3 - 4, 2);

        DrawRect(X2pos + rW, sY + rH * 3, szW, rH, dz, blk, false, p);
        DrawText(p, f, fsz, o.NSnips_Sq.ToString() + " " + sq_tmp, X1pos, sY + rH * 4 - 4, 2);

        DrawRect(X2pos + rW, sY + rH * 4, szW, rH, dz, blk, false, p);
        DrawText(p, f, fsz, o.Waste_Sq.ToString() + " " + sq_tmp, X1pos, sY + rH * 5 - 4, 2);

        DrawRect(X2pos + rW, sY + rH * 5, szW, rH, dz, blk, false, p);
        // Edging and slot values show total length, the overhang suffix if any, the unit and the
        // count in brackets.
        DrawText(p, f, fsz, o.Edging_Type1_Length.ToString()  + E1_OverHang + " " + cut_un + " [" + o.Edging_Type1_Count.ToString() + "]", X1pos, sY + rH * 6 - 4, 2);

        DrawRect(X2pos + rW, sY + rH * 6, szW, rH, dz, blk, false, p);
        DrawText(p, f, fsz, o.Edging_Type2_Length.ToString() + E2_OverHang + " " + cut_un + " [" + o.Edging_Type2_Count.ToString() + "]", X1pos, sY + rH * 7 - 4, 2);

        DrawRect(X2pos + rW, sY + rH * 7, szW, rH, dz, blk, false, p);
        DrawText(p, f, fsz, o.Slots_Length.ToString() + " " + cut_un + " [" + o.Slots_Count.ToString() + "]", X1pos, sY + rH * 8 - 4, 2);

        // The information box spans x 300 to 570 below the summary: a grey title row, then the
        // order's Info text wrapped at 270 points into a 150-point-high TextBox at 8 pt.
        DrawRect(300, sY + rH * 9, 270, rH, dz, Col, true, p);
        DrawRect(300, sY + rH * 9, 270, rH, dz, blk, false, p);
        string SZinfo = LNG.GetPhrase("k_information",_lng) + ":";
        DrawText(p, f, fsz + 3, SZinfo, 435, sY + rH * 10 - 4, 3, 0, blk);

        PDFjet.NET.TextBox multi_info = new PDFjet.NET.TextBox(f);
        f.SetSize(8);
        multi_info.SetFont(f);
        multi_info.SetLocation(300, sY + rH * 10);
        multi_info.SetText(o.Info);
        multi_info.SetWidth(270);
        multi_info.SetSpacing(0);
        multi_info.SetMargin(3);
        multi_info.SetHeight(150);
        multi_info.DrawOn(p);

        // Edging legend on the left from row 9: the first edging type is shown as one solid
        // 40-point line, the second as three 8-point dashes, the same styles DrawPart and the
        // parts tables use.
        int NomRow1 = fsz + 1;
        DrawRect(sX, sY + rH * 9, 260, rH, dz, Col, true, p);
        DrawRect(sX, sY + rH * 9, 260, rH, dz, blk, false, p);
        string SZedges = LNG.GetPhrase("k_edging",_lng); //"Кромление:";
        DrawText(p, f, NomRow1 + 2, SZedges, sX + 130, sY + rH * 10 - 4, 3, 0, blk);


        // With pre-milling on either type, each type takes two rows: name with its sample line,
        // then band thickness and the pre-milling value, or the localized "no" when that type has
        // none. Otherwise each type takes one row with the thickness in its name.
        if (o.Edging_1_Settings.PreMilling || o.Edging_2_Settings.PreMilling)
        {

            DrawRect(sX, sY + rH * 10, 200, rH, dz, blk, false, p);
            string SZeloc = LNG.GetPhrase("k_tip1",_lng) + " " + o.parameters.Edging1Note;
            DrawText(p, f, NomRow1, SZeloc, sX + 3, sY + rH * 11 - 4, 1, 0, blk);

            DrawRect(sX + 200, sY + rH * 10, 60, rH, dz, blk, false, p);
            Draw_H_Line(sX + 200 + 10, sY + rH * 10 + 8, 40, 2f, p);


            DrawRect(sX, sY + rH * 11, 90, rH, dz, Col, true, p);
            DrawRect(sX, sY + rH * 11, 90, rH, dz, blk, false, p);
            DrawRect(sX + 90, sY + rH * 11, 40, rH, dz, blk, false, p);
            string SZtk = LNG.GetPhrase("k_thickness",_lng); //"Толщина ленты:";
            DrawText(p, f, NomRow1, SZtk, sX + 3, sY + rH * 12 - 4, 1, 0, blk);
            DrawText(p, f, NomRow1, o.parameters.Edging1, sX + 110, sY + rH * 12 - 4, 3, 0, blk);

            DrawRect(sX + 130, sY + rH * 11, 90, rH, dz, Col, true, p);
            DrawRect(sX + 130, sY + rH * 11, 90, rH, dz, blk, false, p);
            DrawRect(sX + 220, sY + rH * 11, 40, rH, dz, blk, false, p);
            string SZprf = LNG.GetPhrase("k_prefugovka",_lng); //"Префуговка:";
            DrawText(p, f, NomRow1, SZprf, sX + 133, sY + rH * 12 - 4, 1, 0, blk);
            string prtxt = LNG.GetPhrase("k_not",_lng);
            if (o.Edging_1_Settings.PreMilling) prtxt = o.Edging_1_Settings.PreMilling_value;

            DrawText(p, f, NomRow1, prtxt, sX + 240, sY + rH * 12 - 4, 3, 0, blk);

            Draw_H_Line(sX, sY + rH * 12, 260, 1, p);

            //вторая кромка
            DrawRect(sX, sY + rH * 12, 200, rH, dz, blk, false, p);
            string SZeloc2 = LNG.GetPhrase("k_tip2",_lng) + " " + o.parameters.Edging2Note;
            DrawText(p, f, NomRow1, SZeloc2, sX + 3, sY + rH * 13 - 4, 1, 0, blk);

            DrawRect(sX + 200, sY + rH * 12, 60, rH, dz, blk, false, p);
            Draw_H_Line(sX + 200 + 10, sY + rH * 12 + 8, 8, 2f, p);
            Draw_H_Line(sX + 200 + 10 + 16, sY + rH * 12 + 8, 8, 2f, p);
            Draw_H_Line(sX + 200 + 10 + 32, sY + rH * 12 + 8, 8, 2f, p);

            DrawRect(sX, sY + rH * 13, 90, rH, dz, Col, true, p);
            DrawRect(sX, sY + rH * 13, 90, rH, dz, blk, false, p);
            DrawRect(sX + 90, sY + rH * 13, 40, rH, dz, blk, false, p);
            DrawText(p, f, NomRow1, SZtk, sX + 3, sY + rH * 14 - 4, 1, 0, blk);
            DrawText(p, f, NomRow1, o.parameters.Edging2, sX + 110, sY + rH * 14 - 4, 3, 0, blk);

            DrawRect(sX + 130, sY + rH * 13, 90, rH, dz, Col, true, p);
            DrawRect(sX + 130, sY + rH * 13, 90, rH, dz, blk, false, p);
            DrawRect(sX + 220, sY + rH * 13, 40, rH, dz, blk, false, p);
            DrawText(p, f, NomRow1, SZprf, sX + 133, sY + rH * 14 - 4, 1, 0, blk);
            prtxt = LNG.GetPhrase("k_not",_lng);
            if (o.Edging_2_Settings.PreMilling) prtxt = o.Edging_2_Settings.PreMilling_value;

            DrawText(p, f, NomRow1, prtxt, sX + 240, sY + rH * 14 - 4, 3, 0, blk);
        }
        else
        {
            DrawRect(sX, sY + rH * 10, 200, rH, dz, blk, false, p);
            string SZeloc = LNG.GetPhrase("k_tip1",_lng) + " " + o.parameters.Edging1Note + " " + o.parameters.Edging1;
            DrawText(p, f, NomRow1, SZeloc, sX + 3, sY + rH * 11 - 4, 1, 0, blk);

            DrawRect(sX + 200, sY + rH * 10, 60, rH, dz, blk, false, p);
            Draw_H_Line(sX + 200 + 10, sY + rH * 10 + 8, 40, 2f, p);

            DrawRect(sX, sY + rH * 11, 200, rH, dz, blk, false, p);
            string SZeloc2 = LNG.GetPhrase("k_tip2",_lng) + " " + o.parameters.Edging2Note + " " + o.parameters.Edging2;
            DrawText(p, f, NomRow1, SZeloc2, sX + 3, sY + rH * 12 - 4, 1, 0, blk);

            DrawRect(sX + 200, sY + rH * 11, 60, rH, dz, blk, false, p);
            Draw_H_Line(sX + 200 + 10, sY + rH * 11 + 8, 8, 2f, p);
            Draw_H_Line(sX + 200 + 10 + 16, sY + rH * 11 + 8, 8, 2f, p);
            Draw_H_Line(sX + 200 + 10 + 32, sY + rH * 11 + 8, 8, 2f, p);
        }

        //Drawing grooves---->
        int HeigZ = 15;
        // Grooving legend starts at row 15: offset, depth and width rows with their values, plus a
        // 70-wide sample box to their right.
        DrawRect(sX, sY + rH * HeigZ, 260, rH, dz, Col, true, p);
        DrawRect(sX, sY + rH * HeigZ, 260, rH, dz, blk, false, p);
        string SZcuts = LNG.GetPhrase("k_grooving",_lng); //"Пазование:";
        DrawText(p, f, NomRow1 + 2, SZcuts, sX + 130, sY + rH * (HeigZ + 1) - 4, 3, 0, blk);//пазование:

        DrawRect(sX, sY + rH * (HeigZ + 1), 150, rH, dz, Col, true, p);
        DrawRect(sX, sY + rH * (HeigZ + 1), 150, rH, dz, blk, false, p);
        string SZt3 = LNG.GetPhrase("k_offset",_lng); //"Отступ";
        DrawText(p, f, NomRow1, SZt3, sX + 3, sY + rH * (HeigZ + 2) - 4, 1, 0, blk);
        DrawRect(sX + 150, sY + rH * (HeigZ + 1), 40, rH, dz, blk, false, p);
        DrawText(p, f, NomRow1, o.parameters.Slot_Offset, sX + 170, sY + rH * (HeigZ + 2) - 4, 3, 0, blk);

        DrawRect(sX, sY + rH * (HeigZ + 2), 150, rH, dz, Col, true, p);
        DrawRect(sX, sY + rH * (HeigZ + 2), 150, rH, dz, blk, false, p);
        string SZt2 = LNG.GetPhrase("k_deep",_lng); //"Глубина";
        DrawText(p, f, NomRow1, SZt2, sX + 3, sY + rH * (HeigZ + 3) - 4, 1, 0, blk);
        DrawRect(sX + 150, sY + rH * (HeigZ + 2), 40, rH, dz, blk, false, p);
        DrawText(p, f, NomRow1, o.parameters.Slot_Deep, sX + 170, sY + rH * (HeigZ + 3) - 4, 3, 0, blk);

        DrawRect(sX, sY + rH * (HeigZ + 3), 150, rH, dz, Col, true, p);
        DrawRect(sX, sY + rH * (HeigZ + 3), 150, rH, dz, blk, false, p);
        string SZt1 = LNG.GetPhrase("k_width",_lng); //"Ширина";
        DrawText(p, f, NomRow1, SZt1, sX + 3, sY + rH * (HeigZ + 4) - 4, 1, 0, blk);
        DrawRect(sX + 150, sY + rH * (HeigZ + 3), 40, rH, dz, blk, false, p);
        DrawText(p, f, NomRow1, o.parameters.Slot_Width, sX + 170, sY + rH * (HeigZ + 4) - 4, 3, 0, blk);

        DrawRect(sX + 190, sY + rH * (HeigZ + 1), 70, rH * 3, dz, blk, false, p);

        // The sample is a 50-point dashed double line made of 10-point dashes with 5-point gaps:
        // dashes at 0, 15 and 30, and a last one clipped to 45–50.
        float stX = sX + 200;
        float stY = sY + rH * (HeigZ + 2) + 8;
        float full_width = 50;
        float hole_or = 0;
        float hole_width = 10;

        while (hole_or < full_width)
        {
            if (hole_or + hole_width > full_width)
            {
                hole_width = full_width - hole_or;
            }
            DrawLine(stX + hole_or, stY, stX + hole_or + hole_width, stY, 0.7f, p);
            DrawLine(stX + hole_or, stY + 2, stX + hole_or + hole_width, stY + 2, 0.7f, p);

            hole_or += hole_width + 5;
        }
    }

    /// <summary>
    /// Draws a parts list table, one 25-point row per part, continuing on new pages whenever a row
    /// would start below limit. CUTSIZE chooses the processed sizes and the cut-size list's own
    /// edging and groove switches.
    /// </summary>
    void Parts_Table(PDFjet.NET.PDF pdf, bool CUTSIZE)
    {
        float posX = 32;
        float posY = 85;

        float sz_kf = 10;

        float cellH = 25;

        float lW = 0.3f; //Толщина линий

        // Column widths # 40, length, width and quantity 70 each, rotation 50, name 200 and d.o
        // 40, total 540 points from x 32 to 572, the same as PartsTableHeader.
        float rW1 = 40;
        float rW2 = 70;
        float rW3 = 50;
        float rW4 = 200;

        PDFjet.NET.Page p = new PDFjet.NET.Page(pdf, PDFjet.NET.A4.PORTRAIT);
        PageNumber++;
        DrawText(p, f, 10, PageNumber.ToString(), 570, 820, 2);

        TitleTwoList(p);
        string tex11 = LNG.GetPhrase("k_notplased_parts_exist",_lng);//"Обратите внимание! Не все детали могут поместиться на листе."
        // A red warning appears at the top right only when fewer parts were placed than ordered,
        // and only on the first page of the list.
        if (o.PartsPlased < o.PartsCount)
        {
            DrawText(p, f, sz_kf, tex11, 540, posY - 5, 2, 0, 0xFF0000);
        }


        string tex1 = LNG.GetPhrase("k_parts_list",_lng);// "Cписок деталей:"
        if (CUTSIZE) tex1 = LNG.GetPhrase("k_parts_list_cut_size",_lng);
        DrawText(p, f, 12, tex1, 300, posY - 5, 3, 0, black);
        Draw_H_Line(32, posY, 540, 1.5f, p);
        posY += 5;
        PartsTableHeader(p, posY, posX);
        posY += 18;
        for (int i = 0; i < o.Parts.Count; i++)
        {

            // Each new page repeats the header band, the list title, the rule and the column
            // header, and restarts rows at 85 + 5 + 18 = 108.
            if (posY > limit)
            {
                posY = 85;
                p = new PDFjet.NET.Page(pdf, PDFjet.NET.A4.PORTRAIT);
                PageNumber++;
                DrawText(p, f, 10, PageNumber.ToString(), 570, 820, 2);

                TitleTwoList(p);
                DrawText(p, f, 12, tex1, 300, posY - 5, 3, 0, black);
                Draw_H_Line(32, posY, 540, 1.5f, p);
                posY += 5;
                PartsTableHeader(p, posY, posX);
                posY += 18;
            }

            sz_kf = 14;

            // Odd indexes, the second, fourth and following rows, get light grey cells; the number
            // cell is always grey.
            if (i % 2 != 0)
            {
                DrawRect(posX + rW1, posY, rW2, cellH, lW, lightgray, true, p);
                DrawRect(posX + rW1 + rW2, posY, rW2, cellH, lW, lightgray, true, p);
                DrawRect(posX + rW1 + rW2 * 2, posY, rW2, cellH, lW, lightgray, true, p);
                DrawRect(posX + rW1 + rW2 * 3, posY, rW3, cellH, lW, lightgray, true, p);
                DrawRect(posX + rW1 + rW2 * 3 + rW3, posY, rW4, cellH, lW, lightgray, true, p);
                DrawRect(posX + rW1 + rW2 * 3 + rW3 + rW4, posY, rW1, cellH, lW, lightgray, true, p);
            }

            DrawRect(posX, posY, rW1, cellH, lW, gray, true, p);
            int brd = black;
            DrawRect(posX, posY, rW1, cellH, lW, brd, false, p);
            DrawRect(posX + rW1, posY, rW2, cellH, lW, brd, false, p);
            DrawRect(posX + rW1 + rW2, posY, rW2, cellH, lW, brd, false, p);
            DrawRect(posX + rW1 + rW2 * 2, posY, rW2, cellH, lW, brd, false, p);
            DrawRect(posX + rW1 + rW2 * 3, posY, rW3, cellH, lW, brd, false, p);
            DrawRect(posX + rW1 + rW2 * 3 + rW3, posY, rW4, cellH, lW, brd, false, p);
            DrawRect(posX + rW1 + rW2 * 3 + rW3 + rW4, posY, rW1, cellH, lW, brd, false, p);

            DrawText(p, f, sz_kf, (i + 1).ToString() + ".", posX + rW1 / 2, posY + cellH - 6, 3, 0, black);

            string part_length = o.Parts[i]._length;
            string part_width = o.Parts[i]._width;
            // In the cut-size list the sizes come from GetSize_withProcessing_Str instead of the
            // entered sizes.
            if (CUTSIZE) o.Parts[i].GetSize_withProcessing_Str(o,out part_length, out part_width);


            // Edging marks sit under the size text in the length and width cells, using the same
            // code patterns as the layout drawing, drawn horizontally here.
            if ((!CUTSIZE && Parts_List_Edging) || (CUTSIZE && CUT_SIZE_Parts_List_Edging))
            {

                float posX2 = 15, posY3 = 6;
                int ELength = o.Parts[i].ELength;
                switch (ELength)
                {
                    case 1:
                        Draw_H_Line(posX + rW1 + posX2, posY + cellH - posY3, 40f, 1.2f, p);
                        break;
                    case 2:
                        Draw_H_Line(posX + rW1 + posX2, posY + cellH - posY3, 40f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + posX2, posY + cellH - posY3 + 3, 40f, 1.2f, p);
                        break;
                    case 3:
                        Draw_H_Line(posX + rW1 + posX2, posY + cellH - posY3, 9f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + posX2 + 15.5f, posY + cellH - posY3, 9f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + posX2 + 31, posY + cellH - posY3, 9f, 1.2f, p);
                        break;
                    case 4:
                        Draw_H_Line(posX + rW1 + posX2, posY + cellH - posY3, 9f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + posX2 + 15.5f, posY + cellH - posY3, 9f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + posX2 + 31, posY + cellH - posY3, 9f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + posX2, posY + cellH - posY3 + 3, 9f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + posX2 + 15.5f, posY + cellH - posY3 + 3, 9f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + posX2 + 31, posY + cellH - posY3 + 3, 9f, 1.2f, p);
                        break;
                    case 5:
                        Draw_H_Line(posX + rW1 + posX2, posY + cellH - posY3, 40f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + posX2, posY + cellH - posY3 + 3, 9f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + posX2 + 15.5f, posY + cellH - posY3 + 3, 9f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + posX2 + 31, posY + cellH - posY3 + 3, 9f, 1.2f, p);
                        break;
                }

                int EWidth = o.Parts[i].EWidth;
                switch (EWidth)
                {
                    case 0:
                        break;
                    case 1:
                        Draw_H_Line(posX + rW1 + rW2 + posX2, posY + cellH - posY3, 40f, 1.2f, p);
                        break;
                    case 2:
                        Draw_H_Line(posX + rW1 + rW2 + posX2, posY + cellH - posY3, 40f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + rW2 + posX2, posY + cellH - posY3 + 3, 40f, 1.2f, p);
                        break;
                    case 3:
                        Draw_H_Line(posX + rW1 + rW2 + posX2, posY + cellH - posY3, 9f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + rW2 + posX2 + 15.5f, posY + cellH - posY3, 9f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + rW2 + posX2 + 31, posY + cellH - posY3, 9f, 1.2f, p);
                        break;
                    case 4:
                        Draw_H_Line(posX + rW1 + rW2 + posX2, posY + cellH - posY3, 9f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + rW2 + posX2 + 15.5f, posY + cellH - posY3, 9f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + rW2 + posX2 + 31, posY + cellH - posY3, 9f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + rW2 + posX2, posY + cellH - posY3 + 3, 9f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + rW2 + posX2 + 15.5f, posY + cellH - posY3 + 3, 9f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + rW2 + posX2 + 31, posY + cellH - posY3 + 3, 9f, 1.2f, p);
                        break;
                    case 5:
                        Draw_H_Line(posX + rW1 + rW2 + posX2, posY + cellH - posY3, 40f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + rW2 + posX2, posY + cellH - posY3 + 3, 9f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + rW2 + posX2 + 15.5f, posY + cellH - posY3 + 3, 9f, 1.2f, p);
                        Draw_H_Line(posX + rW1 + rW2 + posX2 + 31, posY + cellH - posY3 + 3, 9f, 1.2f, p);
                        break;
                }
            }

            string st_l1 = "", st_l2 = "";
            // Slots are shown as glyph prefixes on the length and suffixes on the width: one glyph
            // for code 1 and two for code 2.
            if ((!CUTSIZE && Parts_List_Grooves) || (CUTSIZE && CUT_SIZE_Parts_List_Grooves))
            {
                switch (o.Parts[i].ESlotsLength)
                {
                    case 1:
                        st_l1 = "⊔ ";
                        break;
                    case 2:
                        st_l1 = "⊔⊔ ";
                        break;
                    case 0:
                        break;
                }
                switch (o.Parts[i].ESlotsWidth)
                {
                    case 1:
                        st_l2 = " ⊔ ";
                        break;
                    case 2:
                        st_l2 = " ⊔⊔ ";
                        break;
                    case 0:
                        break;
                }
                part_length = st_l1 + part_length;
                part_width = part_width + st_l2; 
            }


            DrawText(p, f, sz_kf, part_length, posX + rW1 + rW2 / 2, posY + cellH - 10, 3, 0, black);
            DrawText(p, f, sz_kf, part_width, posX + rW1 + rW2 + rW2 / 2, posY + cellH - 10, 3, 0, black);
            int qty_prt_color = black;
            string qty_to_draw = o.Parts[i].Amount.ToString();
            // A part not fully placed shows "placed (ordered)" in red, e.g. "3 (5)".
            if (o.Parts[i].Amount > o.Parts[i].nPlased)
            {
                qty_to_draw = o.Parts[i].nPlased + " (" + o.Parts[i].Amount + ")";
                qty_prt_color = 0xFF0000;
            }

            DrawText(p, f, sz_kf, qty_to_draw, posX + rW1 + rW2 * 2 + rW2 / 2, posY + cellH - 10, 3, 0, qty_prt_color);

            string tb1 = LNG.GetPhrase("k_yes",_lng); //"Да";
            string tb2 = LNG.GetPhrase("k_not",_lng); //"Нет";

            if (o.Parts[i].Turn) { DrawText(p, f, 12, tb1, posX + rW1 + rW2 * 3 + rW3 / 2, posY + cellH - 6, 3, 0, black); }

            float tmpsz = sz_kf;
            // Names wider than 170 points (the 200-point cell less 30) shrink in 0.5-point steps
            // until they fit or the size drops below 6. A name 200 wide at 14 pt stops at 11.5,
            // about 164 wide.
            if ((int)((f.StringWidth(o.Parts[i].Name) - (rW4 - 30)) * 10) > 0)
            {
                bool break_point = false;
                while (break_point == false)
                {
                    tmpsz -= 0.5f;
                    f.SetSize(tmpsz);
                    if ((int)((f.StringWidth(o.Parts[i].Name) - (rW4 - 30)) * 10) < 0)
                    {
                        break_point = true;
                    }
                    if ((int)((tmpsz - 6) * 10) < 0) break_point = true;
                }
            }
            DrawText(p, f, tmpsz, o.Parts[i].Name, posX + rW1 + rW2 * 3 + rW3 + rW4 / 2, posY + cellH - 6, 3, 0, black);

            // The size is reset so the checkbox that follows is drawn at the row's text size, not
            // at the name's shrunk size.
            f.SetSize(sz_kf);

            // The d.o column shows a checkbox, checked when the part's PP flag is set.
            PDFjet.NET.CheckBox cb = new PDFjet.NET.CheckBox(f, "");
            cb.SetLocation(posX + rW1 + rW2 * 3 + rW3 + rW4 + 12, posY + cellH - 5);
            cb.SetCheckmark(black);
            if (o.Parts[i].PP) cb.Check(1);
            else cb.Check(0);
            cb.DrawOn(p);
            posY += cellH;
        }

    }

    /// <summary>
    /// Draws a small square logo at (X, Y): nested grey, white and grey squares with two white
    /// blocks, whose orientation flips with dir so the logo also matches the rotated layout-page
    /// header.
    /// </summary>
    static void DrawLOGOPDF(PDFjet.NET.Page p, float X, float Y, bool dir)
    {
        p.SetBrushColor(0x808080);
        p.FillRect(X, Y, 15, 15);
        p.SetBrushColor(0xffffff);
        p.FillRect(X + 0.75, Y + 0.75, 13.5, 13.5);
        p.SetBrushColor(0x808080);
        p.FillRect(X + 1.25f, Y + 1.25f, 12.5, 12.5);
        p.SetBrushColor(0xffffff);


        if (dir)
        {
            p.FillRect(X + 2, Y + 2, 5, 7);
            p.FillRect(X + 8, Y + 9.8f, 5, 3.2f);
        }
        else
        {
            p.FillRect(X +2, Y + 8, 7, 5);
            p.FillRect(X + 9.8f, Y + 2, 3.2f, 5);
        }
    }
    /// <summary>
    /// Draws the grey header row of the parts list at posY, with column widths identical to
    /// Parts_Table so the rows line up underneath.
    /// </summary>
    void PartsTableHeader(PDFjet.NET.Page p, float posY, float sX)
    {
        float posX = sX;
        int NomRow1 = 11;

        float lW = 0.3f;
        float cellH = 18;

        float rW1 = 40;
        float rW2 = 70;
        float rW3 = 50;
        float rW4 = 200;

        string TN = LNG.GetPhrase("k_parts",_lng);//"Детали"
        string TL = LNG.GetPhrase("k_length",_lng); //"Длина";
        string TW = LNG.GetPhrase("k_width",_lng); //"Ширина";
        string TR = LNG.GetPhrase("k_rotate",_lng); //"Поворот";
        string TA = LNG.GetPhrase("k_amount",_lng); //"Количество";
        string TNumber = LNG.GetPhrase("k_name",_lng); //"Название";
        string TD = LNG.GetPhrase("k_d_o",_lng); //"д.о";

        DrawRect(posX, posY, rW1, cellH, lW, gray, true, p);
        DrawRect(posX, posY, rW1, cellH, lW, black, false, p);
        DrawText(p, f, NomRow1, "#", posX + rW1 / 2, posY + cellH - 4, 3, 0, black);

        DrawRect(posX + rW1, posY, rW2, cellH, lW, gray, true, p);
        DrawRect(posX + rW1, posY, rW2, cellH, lW, black, false, p);
        DrawText(p, f, NomRow1, TL, posX + rW1 + rW2 / 2, posY + cellH - 4, 3, 0, black);

        DrawRect(posX + rW1 + rW2, posY, rW2, cellH, lW, gray, true, p);
        DrawRect(posX + rW1 + rW2, posY, rW2, cellH, lW, black, false, p);
        DrawText(p, f, NomRow1, TW, posX + rW1 + rW2 + rW2 / 2, posY + cellH - 4, 3, 0, black);

        DrawRect(posX + rW1 + rW2 * 2, posY, rW2, cellH, lW, gray, true, p);
        DrawRect(posX + rW1 + rW2 * 2, posY, rW2, cellH, lW, black, false, p);
        DrawText(p, f, NomRow1, TA, posX + rW1 + rW2 * 2 + rW2 / 2, posY + cellH - 4, 3, 0, black);


        DrawRect(posX + rW1 + rW2 * 3, posY, rW3, cellH, lW, gray, true, p);
        DrawRect(posX + rW1 + rW2 * 3, posY, rW3, cellH, lW, black, false, p);
        DrawText(p, f, NomRow1, TR, posX + rW1 + rW2 * 3 + rW3 / 2, posY + cellH - 4, 3, 0, black);

        DrawRect(posX + rW1 + rW2 * 3 + rW3, posY, rW4, cellH, lW, gray, true, p);
        DrawRect(posX + rW1 + rW2 * 3 + rW3, posY, rW4, cellH, lW, black, false, p);
        DrawText(p, f, NomRow1, TNumber, posX + rW1 + rW2 * 3 + rW3 + rW4 / 2, posY + cellH - 4, 3, 0, black);

        DrawRect(posX + rW1 + rW2 * 3 + rW3 + rW4, posY, rW1, cellH, lW, gray, true, p);
        DrawRect(posX + rW1 + rW2 * 3 + rW3 + rW4, posY, rW1, cellH, lW, black, false, p);
        DrawText(p, f, NomRow1, TD, posX + rW1 + rW2 * 3 + rW3 + rW4 + rW1 / 2, posY + cellH - 4, 3, 0, black);

    }
    /// <summary>
    /// Draws the offcut table header 23 points (a row plus 5) below the given posY, with columns #,
    /// length, width, quantity and an offcut flag; Snips_Table accounts for that shift when placing
    /// rows.
    /// </summary>
    void SnipTableHeader(PDFjet.NET.Page p, float posY, float sX)
    {
        float posX = sX;
        int NomRow1 = 10;

        float lW = 0.3f;
        float cellH = 18;

        float rW1 = 35;
        float rW2 = 60;
        float rW3 = 50;

        string TL = LNG.GetPhrase("k_length",_lng); //"Длина";
        string TW = LNG.GetPhrase("k_width",_lng); //"Ширина";
        string TR = LNG.GetPhrase("k_rotate",_lng); //"Поворот";
        string TA = LNG.GetPhrase("k_amount",_lng); //"Количество";
        string TNumber = LNG.GetPhrase("k_name",_lng); //"Название";
        string TO = LNG.GetPhrase("k_obrezka",_lng); //"Обрезок"

        posY = posY + cellH + 5;
        DrawRect(posX, posY, rW1, cellH, lW, gray, true, p);
        DrawRect(posX, posY, rW1, cellH, lW, black, false, p);
        DrawText(p, f, NomRow1, "#", posX + rW1 / 2, posY + cellH - 4, 3, 0, black);

        DrawRect(posX + rW1, posY, rW2, cellH, lW, gray, true, p);
        DrawRect(posX + rW1, posY, rW2, cellH, lW, black, false, p);
        DrawText(p, f, NomRow1, TL, posX + rW1 + rW2 / 2, posY + cellH - 4, 3, 0, black);

        DrawRect(posX + rW1 + rW2, posY, rW2, cellH, lW, gray, true, p);
        DrawRect(posX + rW1 + rW2, posY, rW2, cellH, lW, black, false, p);
        DrawText(p, f, NomRow1, TW, posX + rW1 + rW2 + rW2 / 2, posY + cellH - 4, 3, 0, black);


        DrawRect(posX + rW1 + rW2 * 2, posY, rW3, cellH, lW, gray, true, p);
        DrawRect(posX + rW1 + rW2 * 2, posY, rW3, cellH, lW, black, false, p);
        DrawText(p, f, NomRow1, TA, posX + rW1 + rW2 * 2 + rW3 / 2, posY + cellH - 4, 3, 0, black);

        DrawRect(posX + rW1 + rW2 * 2 + rW3, posY, rW3, cellH, lW, gray, true, p);
        DrawRect(posX + rW1 + rW2 * 2 + rW3, posY, rW3, cellH, lW, black, false, p);
        DrawText(p, f, NomRow1, TO, posX + rW1 + rW2 * 2 + rW3 + rW3 / 2, posY + cellH - 4, 3, 0, black);

    }
    /// <summary>
    /// Lists all offcuts of the order under a title at posY, one 18-point row each. Overflow
    /// continues in a second column at x 305 on the same page, then on new pages that start again
    /// at x 32.
    /// </summary>
    void Snips_Table(PDFjet.NET.Page p, float posY, PDFjet.NET.PDF pdf)
    {
        float posX = 32;

        float cellH = 18;

        int NomRow1 = 9;

        float lW = 0.3f; //Толщина линий

        float rW1 = 35;
        float rW2 = 60;
        float rW3 = 50;

        float tsz = posY;

        f.SetSize(NomRow1);

        // If every offcut fits in one column below posY, the table is indented to x 170. From 400
        // there are (780 − 400) / 18 ≈ 21.1 rows, so up to 21 offcuts stay in one column; the
        // second column therefore only ever follows a table started at 32.
        if ((int)(limit - posY) / cellH > o.Snips.Count)
        {
            posX = 170;
        }
        else
        {
            posX = 32;
        }

        string SZpost = LNG.GetPhrase("k_snips",_lng);//"Обрезки:";
        DrawText(p, f, NomRow1 + 3, SZpost, 300, posY + cellH - 4, 3, 0, black);
        Draw_H_Line(32, posY + cellH, 540, 1.5f, p);
        SnipTableHeader(p, posY, posX);
        // posY moves to the header's top; each row first adds a row height, so the first row
        // starts right under the header.
        posY += cellH + 5;
        NomRow1 = 11;
        for (int i = 0; i < o.Snips.Count; i++)
        {
            if ((int)posY > limit)
            {
                if (posX == 32)
                {
                    posX = 305;
                    posY = tsz;
                    SnipTableHeader(p, posY, posX);
                    posY += cellH + 5;
                }
                else
                {
                    p = new PDFjet.NET.Page(pdf, PDFjet.NET.A4.PORTRAIT);
                    PageNumber++;
                    DrawText(p, f, 10, PageNumber.ToString(), 570, 820, 2);
                    TitleTwoList(p);
                    posX = 32;
                    posY = 45;
                    tsz = posY;
                    SnipTableHeader(p, posY, posX);
                    posY += cellH + 5;
                }
            }

            posY += cellH;

            DrawRect(posX, posY, rW1, cellH, lW, black, false, p);
            DrawText(p, f, NomRow1, (i + 1).ToString() + ".", posX + rW1 / 2, posY + cellH - 3, 3, 0, black);

            DrawRect(posX + rW1, posY, rW2, cellH, lW, black, false, p);
            DrawText(p, f, NomRow1, o.Snips[i]._length.ToString(), posX + rW1 + rW2 / 2, posY + cellH - 3, 3, 0, black);

            DrawRect(posX + rW1 + rW2, posY, rW2, cellH, lW, black, false, p);
            DrawText(p, f, NomRow1, o.Snips[i]._width.ToString(), posX + rW1 + rW2 + rW2 / 2, posY + cellH - 3, 3, 0, black);

            DrawRect(posX + rW1 + rW2 * 2, posY, rW3, cellH, lW, black, false, p);
            // Quantity shows the cut count followed by the stock amount in brackets, e.g. "2 (5)".
            DrawText(p, f, NomRow1, o.Snips[i].nCutted.ToString() + " (" + o.Snips[i].Amount + ")", posX + rW1 + rW2 * 2 + rW3 / 2, posY + cellH - 4, 3, 0, black);
            DrawRect(posX + rW1 + rW2 * 2 + rW3, posY, rW3, cellH, lW, black, false, p);

            PDFjet.NET.CheckBox cb = new PDFjet.NET.CheckBox(f, "");
            cb.SetLocation(posX + rW1 + rW2 * 2 + rW3 + rW3 / 2 - 3, posY + cellH - 3);
            cb.SetCheckmark(black);
            if (o.Snips[i].offcut)
            {
                cb.Check(1); cb.DrawOn(p);
            }
            else
            {
                cb.Check(0); cb.DrawOn(p);
            }
        }
    }
    /// <summary>
    /// Draws the portrait header of the results and list pages: an optional manager line taken from
    /// PlayerPrefs, the product name, version and platform with the logo at top right, then order,
    /// dates, material and thickness between rules at y 46 and 60.
    /// </summary>
    void TitleTwoList(PDFjet.NET.Page p)
    {
        int NomRow1 = 10;

        string Man = LNG.GetPhrase("k_manager", _lng);//; "Менеджер"
        string MANAGER = PlayerPrefs.GetString("MANAGER_PARAMS", "");
        // The manager line is printed only when the stored string is not empty.
        if (!MANAGER.Equals("")) DrawText(p, f, NomRow1, Man + ": " + MANAGER, 35, 75, 1,0, 0);

        string platf = "";
        // Unlisted platforms leave the suffix empty, so the version is printed alone.
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor: platf = " WE"; break;
            case RuntimePlatform.OSXEditor: platf = " OE"; break;
            case RuntimePlatform.Android: platf = " Android"; break;
            case RuntimePlatform.IPhonePlayer: platf = " IOS"; break;
            case RuntimePlatform.WindowsPlayer: platf = " Win"; break;
            case RuntimePlatform.OSXPlayer: platf = " Mac"; break;
        }


        DrawText(p, f, NomRow1 + 1, Application.productName, 490, 24);
        DrawText(p, f, NomRow1 - 3, _app_version + platf, 490, 32,1,0,darkgray);
        DrawLOGOPDF(p, 465, 16, true);

        string Ord = LNG.GetPhrase("k_order",_lng); //"Заказ №";
        string mt = LNG.GetPhrase("k_material",_lng); //"Материал";
        string Tn = LNG.GetPhrase("k_thickness",_lng); //"Толщ";
        string dat = LNG.GetPhrase("k_date",_lng); //"Дата";
        string dat2 = LNG.GetPhrase("k_ready_date",_lng); //"Дата готовности";


        if (string.IsNullOrEmpty(o.Customer))
            DrawText(p, f, NomRow1, Ord + ": " + o._Order, 35, 43);
        else
            DrawText(p, f, NomRow1, Ord + ": " + o._Order + " - " + o.Customer, 35, 43);
        DrawText(p, f, NomRow1, dat + ":   " + o.Date, 300, 43);
        DrawText(p, f, NomRow1, dat2 + ":   " + o.ReadyDate, 410, 43);

        Draw_H_Line(32, 46, 540, 1, p);

        DrawText(p, f, NomRow1, mt + ":   " + o.Material, 35, 57);
        DrawText(p, f, NomRow1, Tn + ":   " + o.Thickness, 380, 57);


        Draw_H_Line(32, 60, 540, 1, p);

    }
    /// <summary>
    /// Draws the same order information as TitleTwoList, rotated 90 degrees along the left margin,
    /// with vertical rules at x 46 and 60, for layout pages that are read turned. It omits the
    /// manager line.
    /// </summary>
    void TitleOneList(PDFjet.NET.Page p)
    {
        int NomRow1 = 10;

        string Ord = LNG.GetPhrase("k_order", _lng); //"Заказ №";
        string mt = LNG.GetPhrase("k_material", _lng); //"Материал";
        string Tn = LNG.GetPhrase("k_thickness", _lng); //"Толщ";
        string dat = LNG.GetPhrase("k_date", _lng); //"Дата";
        string dat2 = LNG.GetPhrase("k_ready_date", _lng); //"Дата готовности";

        string platf = "";
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor: platf = " WE"; break;
            case RuntimePlatform.OSXEditor: platf = " OE"; break;
            case RuntimePlatform.Android: platf = " Android"; break;
            case RuntimePlatform.IPhonePlayer: platf = " IOS"; break;
            case RuntimePlatform.WindowsPlayer: platf = " Win"; break;
            case RuntimePlatform.OSXPlayer: platf = " Mac"; break;
        }

        DrawText(p, f, NomRow1 + 1, Application.productName, 24, 120, 1, 90);
        DrawText(p, f, NomRow1 - 3, _app_version + platf, 32, 120, 1, 90, darkgray);
        DrawLOGOPDF(p, 16, 135, false);
        if (string.IsNullOrEmpty(o.Customer))
            DrawText(p, f, NomRow1, Ord + ":   " + o._Order, 43, 800, 1, 90);
        else
            DrawText(p, f, NomRow1, Ord + ":   " + o._Order + " - " + o.Customer, 43, 800, 1, 90);
        DrawText(p, f, NomRow1, dat + ":   " + o.Date, 43, 450, 1, 90);

        DrawText(p, f, NomRow1, dat2 + ":   " + o.ReadyDate, 43, 250, 1, 90);

        Draw_V_Line(46, 32, 780, 1, p);

        DrawText(p, f, NomRow1, mt + ":   " + o.Material, 57, 800, 1, 90);

        DrawText(p, f, NomRow1, Tn + ":   " + o.Thickness, 57, 250, 1, 90);


        Draw_V_Line(60, 32, 780, 1, p);

    }

    /// <summary>
    /// Draws a rectangle through a PDFjet Box with its own line width and colour; fill true paints
    /// the colour inside, false draws only the outline, so callers draw a fill and then a separate
    /// border.
    /// </summary>
    static void DrawRect(float X, float Y, float W, float H, float LineWidth, int color, bool fill, PDFjet.NET.Page p)
    {
        PDFjet.NET.Box Rct = new PDFjet.NET.Box(X, Y, W, H);
        Rct.SetLineWidth(LineWidth);
        Rct.SetColor(color);
        Rct.SetFillShape(fill);
        Rct.DrawOn(p);
    }
    /// <summary>
    /// Horizontal line from (X, Y) to the right by length, with Size as the line width.
    /// </summary>
    void Draw_H_Line(float X, float Y, float length, float Size, PDFjet.NET.Page p)
    {
        PDFjet.NET.Line objLN;
        objLN = new PDFjet.NET.Line(X, Y, X + length, Y);
        objLN.SetWidth(Size);
        objLN.DrawOn(p);
    }
    /// <summary>
    /// Vertical line from (X, Y) down the page by length, with Size as the line width.
    /// </summary>
    void Draw_V_Line(float X, float Y, float length, float Size, PDFjet.NET.Page p)
    {
        PDFjet.NET.Line objLN;
        objLN = new PDFjet.NET.Line(X, Y, X, Y + length);
        objLN.SetWidth(Size);
        objLN.DrawOn(p);
    }
    /// <summary>
    /// Line between two arbitrary points with the given width, used for the dashed groove legend.
    /// </summary>
    void DrawLine(float X1, float Y1, float X2, float Y2, float Size, PDFjet.NET.Page p)
    {
        PDFjet.NET.Line objLN;
        objLN = new PDFjet.NET.Line(X1, Y1, X2, Y2);
        objLN.SetWidth(Size);

        objLN.DrawOn(p);
    }
    /// <summary>
    /// Integer-coordinate variant that also sets the line colour.
    /// </summary>
    void DrawLine(int X1, int Y1, int X2, int Y2, float Size, int color, PDFjet.NET.Page p)
    {
        PDFjet.NET.Line objLN;
        objLN = new PDFjet.NET.Line(X1, Y1, X2, Y2);
        objLN.SetColor(color);
        objLN.SetWidth(Size);
        objLN.DrawOn(p);
    }

    /// <summary>
    /// Draws text at fontSize. alignt 1 places the start at X, 2 ends it at X (right-aligned), 3
    /// centres it on X, measured with the font at the new size. The size is left on the shared font
    /// after the call.
    /// </summary>
    void DrawText(PDFjet.NET.Page page, PDFjet.NET.Font font, float fontSize, string s, float X, float Y, int alignt)
    {


        font.SetSize(fontSize);
        PDFjet.NET.TextLine textLine;
        textLine = new PDFjet.NET.TextLine(font, s);
        switch (alignt)
        {
            case 1:
                textLine.SetLocation(X, Y);
                break;
            case 2:
                textLine.SetLocation(X - font.StringWidth(s), Y);
                break;
            case 3:
                textLine.SetLocation(X - font.StringWidth(s) / 2, Y);
                break;
        }
        textLine.DrawOn(page);
    }
    /// <summary>
    /// Same alignment as the basic overload, then rotates the text by dir degrees; the layout
    /// captions use 90.
    /// </summary>
    void DrawText(PDFjet.NET.Page page, PDFjet.NET.Font font, float fontSize, string s, float X, float Y, int alignt, int dir)
    {

        font.SetSize(fontSize);
        PDFjet.NET.TextLine textLine;
        textLine = new PDFjet.NET.TextLine(font, s);
        switch (alignt)
        {
            case 1:
                textLine.SetLocation(X, Y);
                break;
            case 2:
                textLine.SetLocation(X - font.StringWidth(s), Y);
                break;
            case 3:
                textLine.SetLocation(X - font.StringWidth(s) / 2, Y);
                break;
        }
        textLine.SetTextDirection(dir);
        textLine.DrawOn(page);
    }
    /// <summary>
    /// Same as the rotated overload with an explicit 0xRRGGBB text colour, used for red warnings
    /// and black table text.
    /// </summary>
    void DrawText(PDFjet.NET.Page page, PDFjet.NET.Font font, float fontSize, string s, float X, float Y, int alignt, int dir, int color)
    {

        font.SetSize(fontSize);
        PDFjet.NET.TextLine textLine;
        textLine = new PDFjet.NET.TextLine(font, s);
        switch (alignt)
        {
            case 1:
                textLine.SetLocation(X, Y);
                break;
            case 2:
                textLine.SetLocation(X - font.StringWidth(s), Y);
                break;
            case 3:
                textLine.SetLocation(X - font.StringWidth(s) / 2, Y);
                break;
        }
        textLine.SetTextDirection(dir);
        textLine.SetColor(color);
        textLine.DrawOn(page);
    }
    /// <summary>
    /// Left-aligned text at (X, Y) with no rotation and the font's default colour.
    /// </summary>
    void DrawText(PDFjet.NET.Page page, PDFjet.NET.Font font, float fontSize, string s, float X, float Y)
    {
        font.SetSize(fontSize);
        PDFjet.NET.TextLine textLine;
        textLine = new PDFjet.NET.TextLine(font, s);

        textLine.SetLocation(X, Y);


        textLine.DrawOn(page);
    }

    /// <summary>
    /// Draws text turned 180 degrees and centred on X: the anchor sits half the width to the right,
    /// because the turned text runs leftward from it. Used for width labels along the bottom of
    /// parts and offcuts.
    /// </summary>
    void W_Size(PDFjet.NET.Page page, PDFjet.NET.Font font, float fontSize, string s, float X, float Y)
    {
        font.SetSize(fontSize);
        PDFjet.NET.TextLine textLine;
        textLine = new PDFjet.NET.TextLine(font, s);
        textLine.SetTextDirection(180);
        textLine.SetLocation(X + font.StringWidth(s) / 2, Y);
        textLine.DrawOn(page);
    }
    /// <summary>
    /// Draws text turned 90 degrees and centred on Y: the anchor sits half the width below Y,
    /// because the turned text runs up the page from it. Used for length labels and captions.
    /// </summary>
    void L_Size(PDFjet.NET.Page page, PDFjet.NET.Font font, float fontSize, string s, float X, float Y)
    {
        font.SetSize(fontSize);
        PDFjet.NET.TextLine textLine;
        textLine = new PDFjet.NET.TextLine(font, s);
        textLine.SetTextDirection(90);
        textLine.SetLocation(X, Y + font.StringWidth(s) / 2);
        textLine.DrawOn(page);
    }
}
