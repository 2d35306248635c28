/*
 * Builds an Excel workbook from an Order and writes it to the file at path. XLSX_Saver returns
 * true when the save succeeds and false if anything throws along the way. It first resolves every
 * caption from the lng dictionary and picks length and area unit captions from o.parameters.Units.
 * It then adds worksheets in a fixed order, each gated by its own bool: parameters, parts, stock,
 * results, part coordinates and rests. Each added sheet gets its top row from XLSX_Header before
 * its own content is written. The package is built entirely in memory and reaches the disk in one
 * SaveAs call at the end.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

using OfficeOpenXml;

/// <summary>
/// The class holds no fields. All input arrives through XLSX_Saver's parameters, and all output
/// goes to the workbook file, apart from Debug.Log messages.
/// </summary>
public class CutxSaver : MonoBehaviour {

    /// <summary>
    /// Each sheet bool adds one worksheet when true. Edging and Grooves add no sheet: they only
    /// switch on the edging and groove captions and per-part marks on the parts sheet. lng maps
    /// caption keys such as "k_parts" to display text. A missing key does not raise an error; it
    /// yields a null caption and an empty cell. The result is true only if every requested sheet
    /// was built and the package was saved to path.
    /// </summary>
    public bool XLSX_Saver(Order o, string path, Dictionary<string, string> lng, bool Parts, bool Snips, bool Edging, bool Grooves, bool Results, bool Coords, bool Parameters, bool NSnips, bool Auto) {
        // Stays true unless the catch block at the end runs, so the return value is the single
        // signal of success or failure for callers.
        bool Done = true;
        // Local copy of the unit code used by the parts, stock, coordinates and rests loops. The
        // parameters sheet and the rests sheet also read o.parameters.Units directly, which is the
        // same value.
        int u = o.parameters.Units;

        // Logs the target path before any work starts, so a failure message logged later can be
        // matched to the file it concerned.
        Debug.Log("XLSX Saver path " + path);

        // Everything that can fail is inside this try: caption lookups, EPPlus cell and style
        // calls, the Sk_Utils conversions, indexing into the order's lists and the file write. The
        // FileStream is opened only after every requested sheet has been built. A failure while
        // building sheets therefore leaves any existing file at path untouched.
        try {
            // The package is created with no backing file and lives only in memory until SaveAs.
            // The using block disposes it whether the save succeeds or an exception escapes to the
            // catch.
            using (ExcelPackage p = new ExcelPackage()) {
                // Both counts are taken once, before any sheet is built. The parts and coordinates
                // loops run to PCount, and the stock loop runs to SCount. The rests loop instead
                // reads o.NSnips.Count on every pass.
                int PCount = o.Parts.Count;
                int SCount = o.Snips.Count;
                // TryGetValue always assigns its out argument, so the "" initializer is
                // overwritten either way. A found key yields its text; a missing key yields null,
                // which leaves the target cell empty. The same pattern repeats for every caption
                // key below.
                string k_parts = ""; lng.TryGetValue("k_parts", out k_parts);
                string k_length = ""; lng.TryGetValue("k_length", out k_length);
                string k_width = ""; lng.TryGetValue("k_width", out k_width);
                string k_amount = ""; lng.TryGetValue("k_amount", out k_amount);
                string k_rotate = ""; lng.TryGetValue("k_rotate", out k_rotate);
                string k_name = ""; lng.TryGetValue("k_name", out k_name);
                string k_grooving = ""; lng.TryGetValue("k_grooving", out k_grooving);
                string k_yes = ""; lng.TryGetValue("k_yes", out k_yes);
                string k_snips = ""; lng.TryGetValue("k_snips", out k_snips);
                string k_obrezka = ""; lng.TryGetValue("k_obrezka", out k_obrezka);
                string k_information = ""; lng.TryGetValue("k_information", out k_information);

                string k_order = ""; lng.TryGetValue("k_order", out k_order);
                string k_date = ""; lng.TryGetValue("k_date", out k_date);
                string k_ready_date = ""; lng.TryGetValue("k_ready_date", out k_ready_date);
                string k_material = ""; lng.TryGetValue("k_material", out k_material);
                string k_thickness = ""; lng.TryGetValue("k_thickness", out k_thickness);
                string k_sheet_size = ""; lng.TryGetValue("k_sheet_size", out k_sheet_size);
                string k_sheet_sq = ""; lng.TryGetValue("k_sheet_sq", out k_sheet_sq);
                string k_sheets_count = ""; lng.TryGetValue("k_sheets_count", out k_sheets_count);
                string k_sheetS_sq = ""; lng.TryGetValue("k_sheetS_sq", out k_sheetS_sq);
                string k_used_snips_count = ""; lng.TryGetValue("k_used_snips_count", out k_used_snips_count);
                string k_used_snips_sq = ""; lng.TryGetValue("k_used_snips_sq", out k_used_snips_sq);
                string k_parts_count = ""; lng.TryGetValue("k_parts_count", out k_parts_count);
                string k_parts_sq = ""; lng.TryGetValue("k_parts_sq", out k_parts_sq);

                string k_new_snips_sq = ""; lng.TryGetValue("k_new_snips_sq", out k_new_snips_sq);
                string k_waste_sq = ""; lng.TryGetValue("k_waste_sq", out k_waste_sq);
                string k_cut_length = ""; lng.TryGetValue("k_cut_length", out k_cut_length);
                string k_grooves_length = ""; lng.TryGetValue("k_grooves_length", out k_grooves_length);
                string k_edges_length = ""; lng.TryGetValue("k_edges_length", out k_edges_length);
                string k_m_kv = ""; lng.TryGetValue("k_m_kv", out k_m_kv);
                string k_m = ""; lng.TryGetValue("k_m", out k_m);
                string k_ft_kv = ""; lng.TryGetValue("k_ft_kv", out k_ft_kv);
                string k_ft = ""; lng.TryGetValue("k_ft", out k_ft);
                string k_units = ""; lng.TryGetValue("k_units", out k_units);
                string k_millimeters = ""; lng.TryGetValue("k_millimeters", out k_millimeters);
                string k_santimeters = ""; lng.TryGetValue("k_santimeters", out k_santimeters);
                string k_decimal_inches = ""; lng.TryGetValue("k_decimal_inches", out k_decimal_inches);
                string k_fractional_inches = ""; lng.TryGetValue("k_fractional_inches", out k_fractional_inches);
                string k_parameters = ""; lng.TryGetValue("k_parameters", out k_parameters);
                string k_saw_width = ""; lng.TryGetValue("k_saw_width", out k_saw_width);
                string k_offset_from_edge = ""; lng.TryGetValue("k_offset_from_edge", out k_offset_from_edge);
                string k_cut_method = ""; lng.TryGetValue("k_cut_method", out k_cut_method);
                string k_po_dline = ""; lng.TryGetValue("k_po_dline", out k_po_dline);
                string k_po_shirine = ""; lng.TryGetValue("k_po_shirine", out k_po_shirine);
                string k_optimalno = ""; lng.TryGetValue("k_optimalno", out k_optimalno);
                string k_edging = ""; lng.TryGetValue("k_edging", out k_edging);
                string k_tip1 = ""; lng.TryGetValue("k_tip1", out k_tip1);
                string k_tip2 = ""; lng.TryGetValue("k_tip2", out k_tip2);

                string k_start_point = ""; lng.TryGetValue("k_start_point", out k_start_point);
                string k_groove = ""; lng.TryGetValue("k_grooving", out k_groove);
                string k_offset = ""; lng.TryGetValue("k_offset", out k_offset);
                string k_deep = ""; lng.TryGetValue("k_deep", out k_deep);

                string k_sheet = ""; lng.TryGetValue("k_sheet", out k_sheet);
                string k_snip = ""; lng.TryGetValue("k_snip", out k_snip);
                string k_cutted = ""; lng.TryGetValue("k_cutted", out k_cutted);

                string k_results = ""; lng.TryGetValue("k_results", out k_results);
                string k_d_o = ""; lng.TryGetValue("k_d_o", out k_d_o);

                // These defaults are the metric captions and the millimetre unit name. The switch
                // below only overrides them for codes 1 to 4, so any other unit code still prints
                // metric captions.
                string k_m_ft = k_m;
                string k_m_ft_kv = k_m_kv;
                string k_units_name = k_millimeters;

                // One variable is reused for each sheet in turn. Each block assigns it the sheet
                // it just added and writes only to that sheet, so the blocks do not depend on one
                // another's layout.
                ExcelWorksheet ws;
                // Row cursor for the parameters sheet. It starts at 3 because row 1 belongs to
                // XLSX_Header and row 2 is left blank.
                int xpos = 3;

                // Codes 1 and 4 keep the metre captions, with the millimetre or centimetre unit
                // name. Codes 2 and 3 switch both the length and area captions to the foot keys,
                // with the decimal or fractional inch name. For example, Units = 3 sets
                // k_units_name to the fractional-inch caption, k_m_ft to k_ft and k_m_ft_kv to
                // k_ft_kv. The results sheet uses these for its unit columns.
                switch (o.parameters.Units) {
                    case 1:
                        k_units_name = k_millimeters;
                        k_m_ft = k_m;
                        k_m_ft_kv = k_m_kv;
                        break;
                    case 4:
                        k_units_name = k_santimeters;
                        k_m_ft = k_m;
                        k_m_ft_kv = k_m_kv;
                        break;
                    case 2:
                        k_units_name = k_decimal_inches;
                        k_m_ft = k_ft;
                        k_m_ft_kv = k_ft_kv;
                        break;
                    case 3:
                        k_units_name = k_fractional_inches;
                        k_m_ft = k_ft;
                        k_m_ft_kv = k_ft_kv;
                        break;
                }

                if (Parameters) {
                    // The sheet is named by the localized k_parameters caption, so its tab text
                    // follows lng. The page tag passed to XLSX_Header is fixed text.
                    ws = p.Workbook.Worksheets.Add(k_parameters);
                    XLSX_Header(ws, "PARAMETERS");

                    // Column A is a narrow margin, B holds captions, and C and D hold values or a
                    // value plus its caption.
                    ws.Column(1).Width = 5;
                    ws.Column(2).Width = 30;
                    ws.Column(3).Width = 30;
                    ws.Column(4).Width = 30;

                    // The merges must match the rows the xpos sequence below fills: 3, 5, 6, 10,
                    // 11, 14, 15, 17, 18, 20, 21, 23, 24, 27, 28, 29, 33, and C35:D40 for the info
                    // text. Rows 8 and 31 stay unmerged because column D carries a caption next to
                    // the numeric code in C. Adding or removing a parameter row means updating
                    // these, the fills and the borders together.
                    ws.Cells["C3:D3"].Merge = true;
                    ws.Cells["C5:D5"].Merge = true;
                    ws.Cells["C6:D6"].Merge = true;
                    ws.Cells["C10:D10"].Merge = true;
                    ws.Cells["C11:D11"].Merge = true;
                    ws.Cells["C14:D14"].Merge = true;
                    ws.Cells["C15:D15"].Merge = true;
                    ws.Cells["C17:D17"].Merge = true;
                    ws.Cells["C18:D18"].Merge = true;
                    ws.Cells["C20:D20"].Merge = true;
                    ws.Cells["C21:D21"].Merge = true;
                    ws.Cells["C23:D23"].Merge = true;
                    ws.Cells["C24:D24"].Merge = true;
                    ws.Cells["C27:D27"].Merge = true;
                    ws.Cells["C28:D28"].Merge = true;
                    ws.Cells["C29:D29"].Merge = true;
                    ws.Cells["C33:D33"].Merge = true;
                    ws.Cells["C35:D40"].Merge = true;

                    // Centers every cell of the sheet's layout block. C35 is then reset to
                    // top-left with wrapping so multi-line info text reads from the top of its
                    // six-row merged area.
                    ws.Cells["A1:E35"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;

                    ws.Cells["C35"].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Top;
                    ws.Cells["C35"].Style.WrapText = true;
                    ws.Cells["C35"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;

                    // Caption cells in column B get a solid fill, group by group. The pattern must
                    // be Solid before a background color is set, because EPPlus refuses a
                    // background color on a cell without a fill pattern.
                    ws.Cells["B3"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B5:B6"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B8"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B10:B11"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B13:B15"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B17:B18"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B20:B21"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B23:B24"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B26:B29"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B31"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B33"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B35"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;

                    // SetColor takes alpha, red, green, blue: 255 alpha with 220 on each channel
                    // is an opaque light grey. The cells listed are exactly those given a solid
                    // pattern above.
                    ws.Cells["B3"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B5"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B6"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B8"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B10"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B11"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B13"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B14"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B15"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B17"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B18"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B20"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B21"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B23"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B24"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B26"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B27"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B28"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B29"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B31"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B33"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B35"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);

                    // Thin lines separate caption from value (right edge of B) and stack rows
                    // inside a group (bottom edge of the first row). The thick frames applied
                    // afterwards replace these styles on any outer edge they share.
                    ws.Cells["B3"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                    ws.Cells["B5:B6"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["B5:D5"].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                    ws.Cells["B8"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["C8"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                    ws.Cells["B10:B11"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["B10:D10"].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                    ws.Cells["B14:B15"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["B14:D14"].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                    ws.Cells["B17:B18"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["B17:D17"].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                    ws.Cells["B20:B21"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["B20:D20"].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                    ws.Cells["B23:B24"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["B23:D23"].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    
                    ws.Cells["B27:B29"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["B27:D27"].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["B28:D28"].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                    ws.Cells["B31"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["C31"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                    ws.Cells["B33"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                    // Each group is framed with a thick border after the thin inner lines, so the
                    // outer edges end up thick. Rows 13 and 26 are section titles with no value,
                    // so only their B cell is framed.
                    ws.Cells["B3:D3"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B5:D6"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B8:D8"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B10:D11"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B13"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B14:D15"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B17:D18"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B20:D21"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B23:D24"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B26"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B27:D29"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B31:D31"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B31:D31"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B33:D33"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B35"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["C35:D40"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    // Rows written, in order: 3 order, 5 date, 6 ready date, 8 units, 10 material,
                    // 11 thickness, 13 sheet size title, 14 length, 15 width, 17 saw width, 18
                    // edge offset, 20 and 21 edging type 1 note and thickness, 23 and 24 type 2,
                    // 26 grooving title, 27 to 29 offset, width and depth, 31 cut method, 33 start
                    // point, 35 info. A standalone xpos++ leaves a blank spacer row; ++xpos inside
                    // the index moves down before writing.
                    ws.Cells[xpos, 2].Value = k_order;
                    ws.Cells[xpos, 3].Value = o._Order;
                    xpos++;
                    ws.Cells[++xpos, 2].Value = k_date;
                    ws.Cells[xpos, 3].Value = o.Date;
                    ws.Cells[++xpos, 2].Value = k_ready_date;
                    ws.Cells[xpos, 3].Value = o.ReadyDate;
                    xpos++;
                    ws.Cells[++xpos, 2].Value = k_units;
                    // The unit is shown twice: the raw numeric code in C8 and its localized name
                    // in D8, taken from the switch above.
                    ws.Cells[xpos, 3].Value = o.parameters.Units;
                    ws.Cells[xpos, 4].Value = k_units_name;
                    xpos++;
                    ws.Cells[++xpos, 2].Value = k_material;
                    ws.Cells[xpos, 3].Value = o.Material;
                    ws.Cells[++xpos, 2].Value = k_thickness;
                    ws.Cells[xpos, 3].Value = o.Thickness;
                    xpos++;
                    ws.Cells[++xpos, 2].Value = k_sheet_size;
                    ws.Cells[++xpos, 2].Value = k_length;

                    // With unit code 3, the stored sheet length is written unchanged. Any other
                    // code passes it through Sk_Utils.GetFloat_from_Size together with the unit
                    // code, and the returned value is written. The width, blade and padding rows
                    // below follow the same two-way choice.
                    if (o.parameters.Units != 3)
                        ws.Cells[xpos, 3].Value = Sk_Utils.GetFloat_from_Size(o.parameters._ListLength, o.parameters.Units);
                    else
                        ws.Cells[xpos, 3].Value = o.parameters._ListLength;
                    ws.Cells[++xpos, 2].Value = k_width;
                    
                    if (o.parameters.Units != 3)
                        ws.Cells[xpos, 3].Value = Sk_Utils.GetFloat_from_Size(o.parameters._ListWidth, o.parameters.Units);
                    else
                        ws.Cells[xpos, 3].Value = o.parameters._ListWidth;
                    // Spacer row between the sheet size group and the saw group, matching the
                    // unfilled row 16 in the styling above.
                    xpos++;
                    ws.Cells[++xpos, 2].Value = k_saw_width;
                    if (o.parameters.Units != 3)
                        ws.Cells[xpos, 3].Value = Sk_Utils.GetFloat_from_Size(o.parameters._Blade, o.parameters.Units);
                    else
                        ws.Cells[xpos, 3].Value = o.parameters._Blade;
                    ws.Cells[++xpos, 2].Value = k_offset_from_edge;
                    if (o.parameters.Units != 3)
                        ws.Cells[xpos, 3].Value = Sk_Utils.GetFloat_from_Size(o.parameters._Padding, o.parameters.Units);
                    else
                        ws.Cells[xpos, 3].Value = o.parameters._Padding;
                    xpos++;

                    // Caption and note for edging type 1, followed by its thickness on the next
                    // row. Edging values are written as stored, without the unit handling applied
                    // to sheet size, blade and padding.
                    ws.Cells[++xpos, 2].Value = k_edging + " " + k_tip1;
                    ws.Cells[xpos, 3].Value = o.parameters.Edging1Note;
                    ws.Cells[++xpos, 2].Value = k_thickness;
                    ws.Cells[xpos, 3].Value = o.parameters.Edging1;
                    xpos++;
                    ws.Cells[++xpos, 2].Value = k_edging + " " + k_tip2;
                    ws.Cells[xpos, 3].Value = o.parameters.Edging2Note;
                    ws.Cells[++xpos, 2].Value = k_thickness;
                    ws.Cells[xpos, 3].Value = o.parameters.Edging2;
                    xpos++;

                    // Title row for grooving, with no value, followed by slot offset, width and
                    // depth. These three are also written as stored, with no GetFloat_from_Size
                    // call.
                    ws.Cells[++xpos, 2].Value = k_grooving;
                    ws.Cells[++xpos, 2].Value = k_offset;
                    ws.Cells[xpos, 3].Value = o.parameters.Slot_Offset;
                    ws.Cells[++xpos, 2].Value = k_width;
                    ws.Cells[xpos, 3].Value = o.parameters.Slot_Width;
                    ws.Cells[++xpos, 2].Value = k_deep;
                    ws.Cells[xpos, 3].Value = o.parameters.Slot_Deep;
                    xpos++;

                    ws.Cells[++xpos, 2].Value = k_cut_method;
                    // The cutting method is written as its number in C31 and as a caption in D31.
                    // Algoritm 2 picks the k_po_shirine caption, 3 picks k_optimalno, and any
                    // other value, including 1, keeps k_po_dline.
                    ws.Cells[xpos, 3].Value = o.parameters.Algoritm;
                    string xpt = k_po_dline;
                    if (o.parameters.Algoritm == 2)
                        xpt = k_po_shirine;
                    else if (o.parameters.Algoritm == 3)
                        xpt = k_optimalno;
                    ws.Cells[xpos, 4].Value = xpt;
                    xpos++;

                    ws.Cells[++xpos, 2].Value = k_start_point;
                    // Start point is written exactly as stored in the parameters.
                    ws.Cells[xpos, 3].Value = o.parameters.StartPoint;
                    xpos++;
                    ws.Cells[++xpos, 2].Value = k_information;
                    // Info lands in C35, the top-left cell of the merged, wrapped C35:D40 block
                    // prepared above.
                    ws.Cells[xpos, 3].Value = o.Info;
                }

                //PARTS PAGE
                if (Parts) {
                    // Parts sheet layout: row 3 holds the title and row 4 the headings, with one
                    // row per part from row 5. Columns B to H hold number, length, width, amount,
                    // rotate flag, name and the PP flag. J–M and O–R are mark grids for edging
                    // types 1 and 2, and T–W is the grooves grid, with I, N and S as narrow
                    // spacers.
                    ws = p.Workbook.Worksheets.Add(k_parts);
                    XLSX_Header(ws, "PARTS");

                    ws.Cells["B3:D3"].Merge = true;
                    // The title is written to B3, the first cell of the B3:D3 merge, so it spans
                    // three columns.
                    ws.Cells[3, 2].Value = k_parts;
                    ws.Cells[3, 2].Style.Font.Size = 14;

                    // Column H is headed by the k_d_o caption and later carries the part's PP flag
                    // as 1.
                    ws.Cells[4, 2].Value = "#";
                    ws.Cells[4, 3].Value = k_length;
                    ws.Cells[4, 4].Value = k_width;
                    ws.Cells[4, 5].Value = k_amount;
                    ws.Cells[4, 6].Value = k_rotate;
                    ws.Cells[4, 7].Value = k_name;
                    ws.Cells[4, 8].Value = k_d_o;

                    // The heading row B4:H4 gets a grey fill and a thick frame. The right-edge
                    // styles below then separate the number column and the amount/rotate/name
                    // groups with thick lines, and length from width with thin ones.
                    ws.Cells["B4:H4"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    ws.Cells["B4:H4"].Style.Font.Size = 11;
                    ws.Cells["B4:H4"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B4:H4"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B4:H4"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells[4, 2].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    ws.Cells[4, 6].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;

                    ws.Cells[4, 3].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells[4, 4].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                    ws.Cells[4, 5].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    ws.Cells[4, 6].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;

                    ws.Cells[4, 7].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    
                    ws.Column(1).Width = 5;
                    ws.Column(2).Width = 7;
                    ws.Column(3).Width = 15;
                    ws.Column(4).Width = 15;
                    ws.Column(5).Width = 12;
                    ws.Column(6).Width = 12;
                    ws.Column(7).Width = 30;
                    ws.Column(8).Width = 8;

                    // Narrow widths for the mark grids, which hold single 1 values. Columns 9, 14
                    // and 19 are the spacers between the edging type 1, edging type 2 and groove
                    // blocks.
                    ws.Column(9).Width = 3;
                    ws.Column(10).Width = 4;
                    ws.Column(11).Width = 4;
                    ws.Column(12).Width = 4;
                    ws.Column(13).Width = 4;
                    ws.Column(14).Width = 3;
                    ws.Column(15).Width = 4;
                    ws.Column(16).Width = 4;
                    ws.Column(17).Width = 4;
                    ws.Column(18).Width = 4;
                    ws.Column(19).Width = 3;
                    ws.Column(20).Width = 4;
                    ws.Column(21).Width = 4;
                    ws.Column(22).Width = 4;
                    ws.Column(23).Width = 4;


                    // Each mark block has a merged title in row 3 and two merged sub-headings in
                    // row 4. The left pair is for length edges and the right pair for width edges,
                    // for example J4:K4 and L4:M4 for edging type 1.
                    ws.Cells["J3:M3"].Merge = true;
                    ws.Cells["J4:K4"].Merge = true;
                    ws.Cells["L4:M4"].Merge = true;

                    ws.Cells["O3:R3"].Merge = true;
                    ws.Cells["O4:P4"].Merge = true;
                    ws.Cells["Q4:R4"].Merge = true;

                    ws.Cells["T3:W3"].Merge = true;
                    ws.Cells["T4:U4"].Merge = true;
                    ws.Cells["V4:W4"].Merge = true;

                    ws.Cells["J3:W3"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;
                    ws.Cells["J4:W4"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;

                    // The block frames, fills and font sizes are applied whether or not Edging and
                    // Grooves are set. When those flags are false, the sheet still shows the empty
                    // grey block headings without captions or marks.
                    ws.Cells["J3:M4"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["O3:R4"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["T3:W4"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);

                    ws.Cells["J4:M4"].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["O4:R4"].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["T4:W4"].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                    ws.Cells["J4:K4"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["O4:P4"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["T4:U4"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                    ws.Cells["J3:M4"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["J3:M4"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["J3:M4"].Style.Font.Size = 10;

                    ws.Cells["O3:R4"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["O3:R4"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["O3:R4"].Style.Font.Size = 10;

                    ws.Cells["T3:W4"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["T3:W4"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["T3:W4"].Style.Font.Size = 10;

                    if (Edging) {
                        // Block titles combine thickness and note with a space. For example,
                        // Edging1 = 2 and Edging1Note = "A" give "2 A" in J3. The sub-headings
                        // reuse the length and width captions.
                        ws.Cells[3, 10].Value = o.parameters.Edging1 + " " + o.parameters.Edging1Note;
                        ws.Cells[4, 10].Value = k_length;
                        ws.Cells[4, 12].Value = k_width;
                        ws.Cells[3, 15].Value = o.parameters.Edging2 + " " + o.parameters.Edging2Note;
                        ws.Cells[4, 15].Value = k_length;
                        ws.Cells[4, 17].Value = k_width;
                    }

                    if (Grooves) {
                        // The groove block is titled with the k_grooving caption and split into
                        // length (T4:U4) and width (V4:W4) sub-headings.
                        ws.Cells[3, 20].Value = k_grooving;
                        ws.Cells[4, 20].Value = k_length;
                        ws.Cells[4, 22].Value = k_width;
                    }



                    // Part i goes to row 5 + i and is numbered i + 1 in column B. For example, the
                    // third part (i = 2) lands in row 7 with number 3. An empty parts list leaves
                    // only the headings.
                    for (int i = 0; i < PCount; i++) {
                        //Номер, Количество
                        ws.Cells[5 + i, 2].Value = i + 1;
                        ws.Cells[5 + i, 5].Value = o.Parts[i].Amount;
                        ws.Cells[5 + i, 7].Value = o.Parts[i].Name;

                        // Same unit rule as the parameters sheet. Code 3 writes the stored length
                        // and width unchanged; other codes write Sk_Utils.GetFloat_from_Size of
                        // each.
                        if (u == 3) {
                            ws.Cells[5 + i, 3].Value = o.Parts[i]._length;
                            ws.Cells[5 + i, 4].Value = o.Parts[i]._width;
                        } else {
                            ws.Cells[5 + i, 3].Value = Sk_Utils.GetFloat_from_Size(o.Parts[i]._length, u);
                            ws.Cells[5 + i, 4].Value = Sk_Utils.GetFloat_from_Size(o.Parts[i]._width, u);
                        }


                        // When Turn is set, the yes caption goes under the rotate heading.
                        // Otherwise the cell stays blank rather than holding a "no".
                        if (o.Parts[i].Turn) {
                            ws.Cells[5 + i, 6].Value = k_yes;
                        }
                        // When PP is set, the number 1 goes under the k_d_o heading. Otherwise the
                        // cell stays blank.
                        if (o.Parts[i].PP) {
                            ws.Cells[5 + i, 8].Value = 1;
                        }

                        ws.Cells[5 + i, 6].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;

                        // The per-row borders repeat the heading row's pattern. Thick lines go
                        // around the number and after amount, rotate, name and the PP column, and
                        // thin lines go between length, width and amount. Every row gets a thin
                        // bottom line.
                        ws.Cells[5 + i, 2].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[5 + i, 2].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[5 + i, 3].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[5 + i, 4].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[5 + i, 5].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[5 + i, 6].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[5 + i, 7].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[5 + i, 8].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;

                        ws.Cells[5 + i, 2].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[5 + i, 3].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[5 + i, 4].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[5 + i, 5].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[5 + i, 6].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[5 + i, 7].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[5 + i, 8].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                        if (Edging) {
                            // Each data row of both edging grids gets a thick left edge, thin
                            // inner dividers and a thick right edge. The marks are written into
                            // these grids by the two switches below.
                            ws.Cells[5 + i, 10].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                            ws.Cells[5 + i, 10].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[5 + i, 11].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[5 + i, 12].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[5 + i, 13].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                            ws.Cells[5 + i, 10].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[5 + i, 11].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[5 + i, 12].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[5 + i, 13].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                            ws.Cells[5 + i, 15].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                            ws.Cells[5 + i, 15].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[5 + i, 16].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[5 + i, 17].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[5 + i, 18].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;

                            ws.Cells[5 + i, 15].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[5 + i, 16].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[5 + i, 17].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[5 + i, 18].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                            // ELength codes place marks in the length columns. 1 marks J, 2 marks
                            // J and K, 3 marks O, 4 marks O and P, and 5 marks J and P. So J and K
                            // are type-1 length edges and O and P are type-2 length edges, and
                            // code 5 mixes one of each. For example, ELength = 4 writes 1 into O
                            // and P of that part's row. Code 0 or any unlisted value leaves the
                            // grid empty.
                            switch (o.Parts[i].ELength) {
                                case 1:
                                    ws.Cells[5 + i, 10].Value = 1;
                                    break;
                                case 2:
                                    ws.Cells[5 + i, 10].Value = 1;
                                    ws.Cells[5 + i, 11].Value = 1;
                                    break;
                                case 3:
                                    ws.Cells[5 + i, 15].Value = 1;
                                    break;
                                case 4:
                                    ws.Cells[5 + i, 15].Value = 1;
                                    ws.Cells[5 + i, 16].Value = 1;
                                    break;
                                case 5:
                                    ws.Cells[5 + i, 10].Value = 1;
                                    ws.Cells[5 + i, 16].Value = 1;
                                    break;
                            }


                            // EWidth uses the same codes on the width columns: L and M for type 1,
                            // and Q and R for type 2. For example, EWidth = 5 writes 1 into L and
                            // R, one type-1 width edge and one type-2 width edge.
                            switch (o.Parts[i].EWidth) {
                                case 1:
                                    ws.Cells[5 + i, 12].Value = 1;
                                    break;
                                case 2:
                                    ws.Cells[5 + i, 12].Value = 1;
                                    ws.Cells[5 + i, 13].Value = 1;
                                    break;
                                case 3:
                                    ws.Cells[5 + i, 17].Value = 1;
                                    break;
                                case 4:
                                    ws.Cells[5 + i, 17].Value = 1;
                                    ws.Cells[5 + i, 18].Value = 1;
                                    break;
                                case 5:
                                    ws.Cells[5 + i, 12].Value = 1;
                                    ws.Cells[5 + i, 18].Value = 1;
                                    break;
                            }
                        }
                        


                        // GROOVE

                        if (Grooves) {
                            // The groove grid gets the same per-row frame as the edging grids, in
                            // columns T to W.
                            ws.Cells[5 + i, 20].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                            ws.Cells[5 + i, 20].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[5 + i, 21].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[5 + i, 22].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[5 + i, 23].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;

                            ws.Cells[5 + i, 20].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[5 + i, 21].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[5 + i, 22].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[5 + i, 23].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                            // Only codes 1 and 2 produce marks. ESlotsLength 1 marks T, and 2
                            // marks T and U. ESlotsWidth does the same on V and W. Any other value
                            // leaves that half of the groove grid blank.
                            switch (o.Parts[i].ESlotsLength) {
                                case 1:
                                    ws.Cells[5 + i, 20].Value = 1;
                                    break;
                                case 2:
                                    ws.Cells[5 + i, 20].Value = 1;
                                    ws.Cells[5 + i, 21].Value = 1;
                                    break;
                            }

                            switch (o.Parts[i].ESlotsWidth) {
                                case 1:
                                    ws.Cells[5 + i, 22].Value = 1;
                                    break;
                                case 2:
                                    ws.Cells[5 + i, 22].Value = 1;
                                    ws.Cells[5 + i, 23].Value = 1;
                                    break;
                            }
                        }
                    }
                    // The range ends at row PCount + 5, one past the last data row. For example,
                    // with PCount = 3 the parts fill rows 5 to 7 while these styles reach row 8.
                    // Font size applies to columns B–E and centering to columns B through V.
                    ws.Cells["B5:E" + (PCount + 5)].Style.Font.Size = 12;
                    ws.Cells["B5:V" + (PCount + 5)].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;

                }

                // SNIPS PAGE
                if (Snips) {
                    // Stock sheet: the same number, length, width and amount columns as the parts
                    // sheet, followed by the offcut flag in F and the nCutted value in G. The tab
                    // name comes from k_snips, and the header tag is the fixed "STOCK".
                    ws = p.Workbook.Worksheets.Add(k_snips);
                    XLSX_Header(ws, "STOCK");

                    ws.Cells["B3:D3"].Merge = true;
                    ws.Cells[3, 2].Value = k_snips;
                    ws.Cells[3, 2].Style.Font.Size = 14;

                    ws.Cells[4, 2].Value = "#";
                    ws.Cells[4, 3].Value = k_length;
                    ws.Cells[4, 4].Value = k_width;
                    ws.Cells[4, 5].Value = k_amount;
                    ws.Cells[4, 6].Value = k_obrezka;
                    ws.Cells[4, 7].Value = k_cutted;

                    ws.Cells["B4:G4"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    ws.Cells["B4:G4"].Style.Font.Size = 11;
                    ws.Cells["B4:G4"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B4:G4"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    // This sheet's heading row uses a darker grey (150) with white text (all
                    // channels 255), unlike the light grey headings on the other sheets.
                    ws.Cells["B4:G4"].Style.Fill.BackgroundColor.SetColor(255, 150, 150, 150);
                    ws.Cells["B4:G4"].Style.Font.Color.SetColor(255, 255, 255, 255);
                    ws.Cells[4, 2].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;

                    ws.Cells[4, 3].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells[4, 4].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                    ws.Cells[4, 5].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    ws.Cells[4, 6].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    ws.Column(1).Width = 5;
                    ws.Column(2).Width = 7;
                    ws.Column(3).Width = 15;
                    ws.Column(4).Width = 15;
                    ws.Column(5).Width = 12;
                    ws.Column(7).Width = 15;

                    // Snip i is written to row 5 + i and numbered i + 1, so row positions match
                    // list order.
                    for (int i = 0; i < SCount; i++) {
                        //Номер, Количество
                        ws.Cells[5 + i, 2].Value = i + 1;
                        ws.Cells[5 + i, 5].Value = o.Snips[i].Amount;
                        // Unit handling matches the parts sheet: code 3 writes the stored size,
                        // other codes write GetFloat_from_Size of it.
                        if (u == 3) {
                            ws.Cells[5 + i, 3].Value = o.Snips[i]._length;
                            ws.Cells[5 + i, 4].Value = o.Snips[i]._width;
                        } else {
                            ws.Cells[5 + i, 3].Value = Sk_Utils.GetFloat_from_Size(o.Snips[i]._length, u);
                            ws.Cells[5 + i, 4].Value = Sk_Utils.GetFloat_from_Size(o.Snips[i]._width, u);
                        }

                        // A set offcut flag shows the yes caption. Otherwise the cell is blank.
                        if (o.Snips[i].offcut) {
                            ws.Cells[5 + i, 6].Value = k_yes;
                        }

                        // nCutted is written for every snip, so unlike the flag columns a zero
                        // still shows as 0.
                        ws.Cells[5 + i, 7].Value = o.Snips[i].nCutted;

                        ws.Cells[5 + i, 6].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;

                        ws.Cells[5 + i, 2].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[5 + i, 2].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[5 + i, 3].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[5 + i, 4].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[5 + i, 5].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[5 + i, 6].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[5 + i, 7].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;

                        ws.Cells[5 + i, 2].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[5 + i, 2].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[5 + i, 3].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[5 + i, 4].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[5 + i, 5].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[5 + i, 6].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[5 + i, 7].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    }
                    // As on the parts sheet, the range ends at SCount + 5, one row past the last
                    // snip.
                    ws.Cells["B5:E" + (SCount + 5)].Style.Font.Size = 12;
                    ws.Cells["B5:G" + (SCount + 5)].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                }

                // RESULTS PAGE
                if (Results) {
                    // Sk_Utils.GetResultsOrder(o) is called before any of the order's totals below
                    // are read: SheetCount, the area sums, lengths and counts. Whatever it sets on
                    // o is therefore what this sheet shows. It runs only when Results is
                    // requested.
                    Sk_Utils.GetResultsOrder(o);

                    ws = p.Workbook.Worksheets.Add(k_results);
                    XLSX_Header(ws, "RESULTS");

                    // Two side-by-side panels. The left panel uses B for captions, C for values, D
                    // and E for a separator or unit and F for a count. The right panel repeats
                    // this in G to K.
                    ws.Column(1).Width = 5;
                    ws.Column(2).Width = 35;
                    ws.Column(3).Width = 15;
                    ws.Column(4).Width = 4;
                    ws.Column(5).Width = 8;
                    ws.Column(6).Width = 7;
                    ws.Column(7).Width = 35;
                    ws.Column(8).Width = 15;
                    ws.Column(9).Width = 4;
                    ws.Column(10).Width = 8;
                    ws.Column(11).Width = 7;

                    // Value cells are merged across each panel so single values span the panel
                    // width. B22:F30 becomes one large block for the order info text.
                    ws.Cells["C2:F2"].Merge = true;
                    ws.Cells["C4:F4"].Merge = true;
                    ws.Cells["C5:F5"].Merge = true;
                    ws.Cells["C7:F7"].Merge = true;
                    ws.Cells["E8:F8"].Merge = true;
                    ws.Cells["E8:F8"].Merge = true;
                    ws.Cells["C9:F9"].Merge = true;
                    ws.Cells["C10:F10"].Merge = true;
                    ws.Cells["C12:F12"].Merge = true;
                    ws.Cells["C14:D14"].Merge = true;
                    ws.Cells["C16:D16"].Merge = true;
                    ws.Cells["C19:D19"].Merge = true;

                    ws.Cells["H7:K7"].Merge = true;
                    ws.Cells["H8:I8"].Merge = true;
                    ws.Cells["H9:I9"].Merge = true;
                    ws.Cells["H10:I10"].Merge = true;
                    ws.Cells["H12:I12"].Merge = true;
                    ws.Cells["H14:I14"].Merge = true;
                    ws.Cells["H16:I16"].Merge = true;
                    ws.Cells["H19:I19"].Merge = true;

                    ws.Cells["B22:F30"].Merge = true;


                    // Caption cells in B and G get a solid light grey fill. As on the parameters
                    // sheet, each range's pattern is set before its color.
                    ws.Cells["B2"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells[2, 2].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B4:B5"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B4:B5"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B7:B10"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B7:B10"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B12"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B12"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B14"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B14"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B16"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B16"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B18:B19"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B18:B19"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["B21"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B21"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);

                    ws.Cells["G7:G10"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["G7:G10"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["G12"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["G12"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["G14"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["G14"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["G16"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["G16"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells["G18:G19"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["G18:G19"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);


                    // The title row B2:F2 gets a thick frame, and each later group a thin one. The
                    // per-row bottom lines in rows 7 to 9 and the left lines on column G split the
                    // B7:K10 block into rows and panels.
                    ws.Cells["B2:F2"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B4:F4"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thin);

                    ws.Cells["B5:F5"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thin);

                    ws.Cells["B7:K10"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thin);
                    ws.Cells["B12:K12"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thin);
                    ws.Cells["B14:K14"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thin);
                    ws.Cells["B16:K16"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thin);
                    ws.Cells["B18"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thin);
                    ws.Cells["G18"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thin);
                    ws.Cells["B19:K19"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thin);
                    ws.Cells["B21"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thin);
                    ws.Cells["B22:F30"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thin);

                    ws.Cells["B7:K7"].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["B8:K8"].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["B9:K9"].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                    ws.Cells["G7:G10"].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["G12"].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["G14"].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["G16"].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells["G19"].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                    // Captions are left-aligned in B and G, and values centered in C–F and H–K.
                    // B22 is then set to top-left with wrapping for the info text.
                    ws.Cells["B2:B22"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;
                    ws.Cells["G7:G19"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;
                    ws.Cells["C2:F19"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    ws.Cells["H7:K19"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;

                    ws.Cells["B2:F2"].Style.Font.Size = 14;

                    ws.Cells["B22"].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Top;
                    ws.Cells["B22"].Style.WrapText = true;
                    ws.Cells["B22"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;

                    // Left-panel captions by row: 2 order, 4 and 5 dates, 7 material, 8 sheet
                    // size, 9 sheet count, 10 used snips count, 12 parts count, 14 new snips area,
                    // 16 cut length, 18 edges length heading, 19 edging type 1 description, 21
                    // info heading.
                    ws.Cells[2, 2].Value = k_order;
                    ws.Cells[4, 2].Value = k_date;
                    ws.Cells[5, 2].Value = k_ready_date;

                    ws.Cells[7, 2].Value = k_material;
                    ws.Cells[8, 2].Value = k_sheet_size;
                    ws.Cells[9, 2].Value = k_sheets_count;
                    ws.Cells[10, 2].Value = k_used_snips_count;

                    ws.Cells[12, 2].Value = k_parts_count;

                    ws.Cells[14, 2].Value = k_new_snips_sq;
                    ws.Cells[16, 2].Value = k_cut_length;
                    ws.Cells[18, 2].Value = k_edges_length;
                    // Row 19's captions are the edging descriptions themselves, thickness and note
                    // joined by a space. Row 18 carries the edges-length heading on both panels.
                    ws.Cells[19, 2].Value = o.parameters.Edging1 + " " + o.parameters.Edging1Note;
                    ws.Cells[21, 2].Value = k_information;

                    // Right-panel captions by row: 7 thickness, 8 one sheet's area, 9 total sheets
                    // area, 10 used snips area, 12 parts area, 14 waste area, 16 grooves length,
                    // 18 edges length heading, 19 edging type 2 description.
                    ws.Cells[7, 7].Value = k_thickness;
                    ws.Cells[8, 7].Value = k_sheet_sq;
                    ws.Cells[9, 7].Value = k_sheetS_sq;
                    ws.Cells[10, 7].Value = k_used_snips_sq;
                    ws.Cells[12, 7].Value = k_parts_sq;
                    ws.Cells[14, 7].Value = k_waste_sq;
                    ws.Cells[16, 7].Value = k_grooves_length;
                    ws.Cells[18, 7].Value = k_edges_length;
                    ws.Cells[19, 7].Value = o.parameters.Edging2 + " " + o.parameters.Edging2Note;


                    ws.Cells[2, 3].Value = o._Order;
                    ws.Cells[4, 3].Value = o.Date;
                    ws.Cells[5, 3].Value = o.ReadyDate;

                    ws.Cells[7, 3].Value = o.Material;
                    // Sheet size is written as stored, without the unit conversion used on the
                    // parameters sheet, and shown as length in C8, "X" in D8 and width in E8.
                    ws.Cells[8, 3].Value = o.parameters._ListLength;
                    ws.Cells[8, 4].Value = "X";
                    ws.Cells[8, 5].Value = o.parameters._ListWidth;
                    ws.Cells[9, 3].Value = o.SheetCount;
                    ws.Cells[10, 3].Value = o.UsedSnipsCount;
                    ws.Cells[12, 3].Value = o.PartsCount;
                    // Math.Round with 3 keeps three decimals, for example 1.23456 becomes 1.235.
                    // Its default midpoint rule rounds to the even digit.
                    ws.Cells[14, 3].Value = Math.Round(o.NSnips_Sq, 3);
                    ws.Cells[16, 3].Value = Math.Round(o.Cuts_Length, 3);
                    ws.Cells[19, 3].Value = Math.Round(o.Edging_Type1_Length, 3);

                    ws.Cells[22, 2].Value = o.Info;

                    // Unit captions follow the switch near the top. Area rows (14 here and 8, 9,
                    // 10, 12, 14 on the right) get k_m_ft_kv, and length rows (16, 19) get k_m_ft.
                    // With Units 2 or 3 these show the foot captions.
                    ws.Cells[14, 5].Value = k_m_ft_kv;
                    ws.Cells[16, 5].Value = k_m_ft;
                    ws.Cells[19, 5].Value = k_m_ft;
                    // Counts sit beside their lengths: F19 holds the type-1 edging count, K16 the
                    // slot count and K19 the type-2 edging count.
                    ws.Cells[19, 6].Value = o.Edging_Type1_Count;

                    ws.Cells[7, 8].Value = o.Thickness;
                    ws.Cells[8, 8].Value = Math.Round(o.SheetSq, 3);
                    ws.Cells[9, 8].Value = Math.Round(o.Sheets_Sq, 3);
                    ws.Cells[10, 8].Value = Math.Round(o.UsedSnipsSq, 3);
                    ws.Cells[12, 8].Value = Math.Round(o.PartsSq, 3);
                    ws.Cells[14, 8].Value = Math.Round(o.Waste_Sq, 3);
                    ws.Cells[16, 8].Value = Math.Round(o.Slots_Length, 3);
                    ws.Cells[19, 8].Value = Math.Round(o.Edging_Type2_Length, 3);

                    ws.Cells[8, 10].Value = k_m_ft_kv;
                    ws.Cells[9, 10].Value = k_m_ft_kv;
                    ws.Cells[10, 10].Value = k_m_ft_kv;
                    ws.Cells[12, 10].Value = k_m_ft_kv;
                    ws.Cells[14, 10].Value = k_m_ft_kv;
                    ws.Cells[16, 10].Value = k_m_ft;
                    ws.Cells[19, 10].Value = k_m_ft;
                    ws.Cells[16, 11].Value = o.Slots_Count;
                    ws.Cells[19, 11].Value = o.Edging_Type2_Count;
                }

                //COORDS PAGE
                if (Coords) {
                    Debug.Log("Coords saving");

                    ws = p.Workbook.Worksheets.Add("Coords");
                    XLSX_Header(ws, "COORDS");

                    ws.Cells[3, 2].Value = k_parts;
                    ws.Cells[3, 2].Style.Font.Size = 14;

                    ws.Cells["I3"].Value = "Coords";
                    ws.Cells["I3"].Style.Font.Size = 14;

                    ws.Cells["B3:D3"].Merge = true;
                    ws.Cells["I3:J3"].Merge = true;

                    ws.Cells[4, 2].Value = "#";
                    ws.Cells[4, 3].Value = k_length;
                    ws.Cells[4, 4].Value = k_width;
                    ws.Cells[4, 5].Value = k_amount;
                    ws.Cells[4, 6].Value = k_cutted;
                    ws.Cells[4, 7].Value = k_rotate;
                    // Column H is left as an empty heading. It is the gap between the parts
                    // columns B–G and the copies columns I–O.
                    ws.Cells[4, 8].Value = "";

                    ws.Cells[4, 9].Value = "№";
                    ws.Cells[4, 10].Value = k_sheet;
                    ws.Cells[4, 11].Value = k_snip + " #";
                    ws.Cells[4, 12].Value = k_snip + " №";
                    ws.Cells[4, 13].Value = "X";
                    ws.Cells[4, 14].Value = "Y";
                    ws.Cells[4, 15].Value = k_rotate;


                    ws.Cells["B4:O4"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    ws.Cells["B4:O4"].Style.Font.Size = 11;
                    ws.Cells["B4:O4"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B4:O4"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B4:O4"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    // Heading borders mirror the data rows: thick lines after B, D, F, G, H, I, J,
                    // L and N, and thin lines between the paired columns C/D, E/F, K/L and M/N.
                    ws.Cells[4, 2].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    ws.Cells[4, 4].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;

                    ws.Cells[4, 6].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    ws.Cells[4, 7].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;

                    ws.Cells[4, 8].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    ws.Cells[4, 9].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    ws.Cells[4, 10].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    ws.Cells[4, 12].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    ws.Cells[4, 14].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;

                    ws.Cells[4, 3].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells[4, 5].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells[4, 11].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells[4, 13].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;




                    ws.Column(1).Width = 5;
                    ws.Column(2).Width = 7;
                    ws.Column(3).Width = 15;
                    ws.Column(4).Width = 15;
                    ws.Column(5).Width = 12;
                    ws.Column(6).Width = 12;
                    ws.Column(7).Width = 12;
                    ws.Column(8).Width = 5;
                    ws.Column(9).Width = 7;
                    ws.Column(10).Width = 15;
                    ws.Column(11).Width = 15;
                    ws.Column(12).Width = 15;
                    ws.Column(13).Width = 15;
                    ws.Column(14).Width = 15;
                    ws.Column(15).Width = 12;

                    // r is the row cursor shared by all parts and advances once per copy, not once
                    // per part. tbl picks the shade and flips after each part, so neighbouring
                    // part blocks alternate colors.
                    int r = 5;
                    bool tbl = true;
                    for (int i = 0; i < PCount; i++) {
                        // The part number, sizes, amount, nPlased and rotate flag are written
                        // once, on row r before the copy loop, which makes them the first row of
                        // the part's block.
                        ws.Cells[r, 2].Value = i + 1;
                        if (u == 3) {
                            ws.Cells[r, 3].Value = o.Parts[i]._length;
                            ws.Cells[r, 4].Value = o.Parts[i]._width;
                        } else {
                            ws.Cells[r, 3].Value = Sk_Utils.GetFloat_from_Size(o.Parts[i]._length, u);
                            ws.Cells[r, 4].Value = Sk_Utils.GetFloat_from_Size(o.Parts[i]._width, u);
                        }
                        ws.Cells[r, 5].Value = o.Parts[i].Amount;
                        ws.Cells[r, 6].Value = o.Parts[i].nPlased;
                        if (o.Parts[i].Turn) {
                            ws.Cells[r, 7].Value = k_yes;
                        }
                        // One row per copy, j from 0 to Amount − 1, numbered j + 1 in column I.
                        // Coords[j] is read for every copy, placed or not, so each part's Coords
                        // needs at least Amount entries. A shorter list throws, and the catch
                        // turns that into a false result.
                        for (int j = 0; j < o.Parts[i].Amount; j++) {
                            ws.Cells[r, 9].Value = j + 1;
                            // X and Y start at −1 and Turn at false. Only copies with j below
                            // nPlased get real coordinates from GetFloat_from_U and their own
                            // isTurn. For example, with Amount 3 and nPlased 2, the third copy
                            // keeps X = Y = −1 and no rotation mark.
                            double X = -1;
                            double Y = -1;
                            bool Turn = false;
                            if (j < o.Parts[i].nPlased) {
                                X = Sk_Utils.GetFloat_from_U(o.Parts[i].Coords[j].X, u);
                                Y = Sk_Utils.GetFloat_from_U(o.Parts[i].Coords[j].Y, u);
                                if (o.Parts[i].Coords[j].isTurn) {
                                    Turn = true;
                                }
                            }
                            // The list value chooses the columns. −1 writes −1 into the sheet, X
                            // and Y columns and nothing else. 0 or above is written as the sheet
                            // value, followed by X and Y. Anything below −1 goes to the snip
                            // columns instead, as described next.
                            if (o.Parts[i].Coords[j].list == -1) {
                                ws.Cells[r, 10].Value = -1;
                                ws.Cells[r, 13].Value = -1;
                                ws.Cells[r, 14].Value = -1;
                            } else {
                                if (o.Parts[i].Coords[j].list > -1) {
                                    ws.Cells[r, 10].Value = o.Parts[i].Coords[j].list;
                                } else {
                                    // −list − 2 + 1 equals −list − 1. For example, list = −2 gives
                                    // snip 1 and list = −4 gives snip 3. nlist goes beside it in
                                    // the snip № column, and the sheet column stays empty for
                                    // these rows.
                                    ws.Cells[r, 11].Value = o.Parts[i].Coords[j].list * (-1) -2+1;
                                    ws.Cells[r, 12].Value = o.Parts[i].Coords[j].nlist;
                                }
                                ws.Cells[r, 13].Value = X;
                                ws.Cells[r, 14].Value = Y;
                                // The yes caption appears only for copies on a sheet or snip whose
                                // coordinate record has isTurn set.
                                if (Turn) {
                                    ws.Cells[r, 15].Value = k_yes;
                                }
                            }
                            // Per-copy borders: thick edges around the instance number and after
                            // the sheet, snip pair, X/Y pair and rotate columns, with thin ones
                            // inside each pair. The part columns get the same treatment on every
                            // row of the block.
                            ws.Cells[r, 9].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                            ws.Cells[r, 9].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                            ws.Cells[r, 10].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                            ws.Cells[r, 12].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                            ws.Cells[r, 14].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                            ws.Cells[r, 15].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;

                            ws.Cells[r, 11].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[r, 13].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                            ws.Cells[r, 2].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                            ws.Cells[r, 2].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                            ws.Cells[r, 4].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                            ws.Cells[r, 6].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                            ws.Cells[r, 7].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;

                            ws.Cells[r, 3].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            ws.Cells[r, 5].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                            // Columns B to O (2 to 15) of every copy row get a solid fill. tbl
                            // true gives lighter 240 grey and false gives 225. Because tbl flips
                            // only after a whole part, every row of one part shares the same
                            // shade.
                            for (int c = 2; c < 16; c++) {
                                ws.Cells[r, c].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                                ws.Cells[r, c].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                                if (tbl)
                                    ws.Cells[r, c].Style.Fill.BackgroundColor.SetColor(255, 240, 240, 240);
                                else
                                    ws.Cells[r, c].Style.Fill.BackgroundColor.SetColor(255, 225, 225, 225);
                            }

                            // Thin bottom lines go between copies but not under the last copy.
                            // That edge gets the thick line drawn after the loop, which closes the
                            // part's block.
                            if (j < o.Parts[i].Amount - 1) {
                                ws.Cells[r, 9].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                                ws.Cells[r, 10].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                                ws.Cells[r, 11].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                                ws.Cells[r, 12].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                                ws.Cells[r, 13].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                                ws.Cells[r, 14].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                                ws.Cells[r, 15].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                            }

                            r++;
                        }
                        // r − 1 is the block's last row because r was advanced after each copy.
                        // Column 8 is skipped so the gap column stays without borders.
                        ws.Cells[r - 1, 2].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[r - 1, 3].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[r - 1, 4].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[r - 1, 5].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[r - 1, 6].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[r - 1, 7].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[r - 1, 9].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[r - 1, 10].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[r - 1, 11].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[r - 1, 12].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[r - 1, 13].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[r - 1, 14].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[r - 1, 15].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        // Flipping here, per part, is what makes shading alternate by block rather
                        // than by row.
                        tbl = !tbl;
                    }


                }

                //Rests
                if (NSnips) {
                    // Rests sheet: one row per entry of o.NSnips, with number, length, width,
                    // sheet, snip #, snip №, X and Y. The tab name is the fixed "Rests", and the
                    // shading alternates on every row.
                    ws = p.Workbook.Worksheets.Add("Rests");
                    XLSX_Header(ws, "RESTS");

                    ws.Cells[3, 2].Value = "Rests";
                    ws.Cells[3, 2].Style.Font.Size = 14;

                    ws.Cells["E3"].Value = "Coords";
                    ws.Cells["E3"].Style.Font.Size = 14;

                    ws.Cells["B3:D3"].Merge = true;
                    ws.Cells["E3:G3"].Merge = true;

                    ws.Cells[4, 2].Value = "#";
                    ws.Cells[4, 3].Value = k_length;
                    ws.Cells[4, 4].Value = k_width;
                    ws.Cells[4, 5].Value = k_sheet;
                    ws.Cells[4, 6].Value = k_snip + " #";
                    ws.Cells[4, 7].Value = k_snip + " №";

                    ws.Cells[4, 8].Value = "X";
                    ws.Cells[4, 9].Value = "Y";

                    ws.Cells["B4:I4"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    ws.Cells["B4:I4"].Style.Font.Size = 11;
                    ws.Cells["B4:I4"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thick);
                    ws.Cells["B4:I4"].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    ws.Cells["B4:I4"].Style.Fill.BackgroundColor.SetColor(255, 220, 220, 220);
                    ws.Cells[4, 2].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;

                    ws.Cells[4, 3].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells[4, 4].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;

                    ws.Cells[4, 5].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells[4, 6].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    ws.Cells[4, 7].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;

                    ws.Cells[4, 8].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                    ws.Column(1).Width = 5;
                    ws.Column(2).Width = 7;
                    ws.Column(3).Width = 15;
                    ws.Column(4).Width = 15;
                    ws.Column(5).Width = 12;
                    ws.Column(6).Width = 12;
                    ws.Column(7).Width = 12;
                    ws.Column(8).Width = 15;
                    ws.Column(9).Width = 15;



                    int r = 5;
                    bool tbl = true;
                    for (int i = 0; i < o.NSnips.Count; i++) {
                        ws.Cells[r, 2].Value = i + 1;

                        // For unit code 3, length and width come from Sk_Utils.GetSize_from_U.
                        // Other codes use GetFloat_from_U. X and Y below always go through
                        // GetFloat_from_U, whatever the unit.
                        if (o.parameters.Units == 3) {
                            ws.Cells[r, 3].Value = Sk_Utils.GetSize_from_U(o.NSnips[i].Length_U, o.parameters.Units);
                            ws.Cells[r, 4].Value = Sk_Utils.GetSize_from_U(o.NSnips[i].Width_U, o.parameters.Units);
                        }
                        else {
                            ws.Cells[r, 3].Value = Sk_Utils.GetFloat_from_U(o.NSnips[i].Length_U, u);
                            ws.Cells[r, 4].Value = Sk_Utils.GetFloat_from_U(o.NSnips[i].Width_U, u);
                        }

                        double X = Sk_Utils.GetFloat_from_U(o.NSnips[i].X, u);
                        double Y = Sk_Utils.GetFloat_from_U(o.NSnips[i].Y, u);

                        // The list value is decoded as on the coordinates sheet. −1 puts −1 in the
                        // sheet, X and Y columns. 0 or above is the sheet value. Below −1 becomes
                        // snip −list − 1 with nlist beside it; for example, list = −3 shows snip
                        // 2.
                        if (o.NSnips[i].list == -1) {
                            ws.Cells[r, 5].Value = -1;
                            ws.Cells[r, 8].Value = -1;
                            ws.Cells[r, 9].Value = -1;
                        } else {
                            if (o.NSnips[i].list > -1) {
                                ws.Cells[r, 5].Value = o.NSnips[i].list;
                            } else {
                                ws.Cells[r, 6].Value = o.NSnips[i].list * (-1) - 2 + 1;
                                ws.Cells[r, 7].Value = o.NSnips[i].nlist;
                            }
                            ws.Cells[r, 8].Value = X;
                            ws.Cells[r, 9].Value = Y;
                        }

                        // Row borders match the heading row: thick after number, width, snip № and
                        // Y, and thin between the other neighbours. Every row gets a thin bottom
                        // line.
                        ws.Cells[r, 2].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[r, 2].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[r, 3].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[r, 4].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[r, 5].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[r, 6].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[r, 7].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[r, 8].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[r, 9].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;

                        ws.Cells[r, 2].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[r, 3].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[r, 4].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[r, 5].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[r, 6].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[r, 7].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[r, 8].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[r, 9].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                        // Columns B to I (2 to 9) are filled and centered. The shade follows tbl,
                        // 240 or 225 grey.
                        for (int c = 2; c < 10; c++) {
                            ws.Cells[r, c].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                            ws.Cells[r, c].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                            if (tbl)
                                ws.Cells[r, c].Style.Fill.BackgroundColor.SetColor(255, 240, 240, 240);
                            else
                                ws.Cells[r, c].Style.Fill.BackgroundColor.SetColor(255, 225, 225, 225);
                        }
                        // Unlike the coordinates sheet, tbl flips after each row here, so
                        // consecutive rests alternate shades.
                        tbl = !tbl;
                        r++;
                    }
                }

                // FileMode.Create makes a new file or truncates an existing one at open. If SaveAs
                // then throws, the file can be left empty or incomplete, while the method logs the
                // error and returns false.
                using (FileStream fs = new FileStream(path, FileMode.Create)) {
                    p.SaveAs(fs);
                    fs.Dispose();
                }
            }
        } catch (Exception e) {
            // The exception is logged with its full text and not rethrown. Callers see only the
            // false return value, never the exception itself.
            Debug.Log("XLSX ERROR " + e);
            Done = false;
        }
        return Done;
    }


    /// <summary>
    /// Writes row 1 of a sheet. A1:C1 is merged and holds a product title with Application.version
    /// appended, D1 holds fixed text, and E1 holds the page tag passed by the caller. The whole row
    /// is drawn in light grey text. It touches only row 1, so each sheet's own content starts at
    /// row 2 or 3.
    /// </summary>
    private void XLSX_Header(ExcelWorksheet ws, string Page) {

        ws.Cells["A1:C1"].Merge = true;
        ws.Cells[1, 1].Value = "GarneNo PRO " + Application.version;

        ws.Cells[1, 4].Value = "Cutx 1.0";

        ws.Cells[1, 5].Value = Page;
        ws.Cells["A1:E1"].Style.Font.Color.SetColor(255, 220, 220, 220);
    }
}
