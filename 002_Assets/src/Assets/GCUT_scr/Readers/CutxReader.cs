/*
 * Reads a workbook produced by XLSLoader and builds an Order from its sheets, recognising each
 * sheet by the text in cell 4 of its first row. CUTX_Reader first finds the PARAMETERS sheet,
 * because the Units value it sets drives every size conversion that follows. If that succeeds, it
 * reads RESULTS, then PARTS, STOCK, COORDS and RESTS, each through its own loader that reports a
 * numeric error code. Coordinates are collected as flat lists and then shared out to the parts in
 * order, each part taking as many entries as its Amount. Parts are given placeholder coordinates
 * when no usable results exist.
 */
using cakeslice;
using SFB;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MonoBehaviour holding the CUTX loading routines; it keeps no fields, so every call works only on
/// the Order it creates or is given.
/// </summary>
public class CutxReader : MonoBehaviour
{
    /// <summary>
    /// Reads fixed cells in column 2 of the PARAMETERS sheet into the order, returning true only
    /// when errorCode stays 0. Any size that Correct_Size flags, or any exception such as a missing
    /// row, gives code 14. On a size error, the fields from the edging rows onward are never read.
    /// </summary>
    private bool LoadParameters_from_XLSX(XLS_Table tb, Order o, out int errorCode)
    {
        errorCode = 0;
        bool result = false;
        try
        {
            o._Order = tb.Rows[2].Cells[2].value;
            o.Date = tb.Rows[4].Cells[2].value;
            o.ReadyDate = tb.Rows[5].Cells[2].value;
            // Units is parsed first because each Correct_Size and GetSize_in_U call below takes
            // it; text that is not an integer falls back to 1.
            if (!int.TryParse(tb.Rows[7].Cells[2].value, out o.parameters.Units))
            {
                o.parameters.Units = 1;
            }
            o.Material = tb.Rows[9].Cells[2].value;
            o.Thickness = tb.Rows[10].Cells[2].value;
            bool ErrorAnalysesOn1 = false;
            bool ErrorAnalysesOn2 = false;
            bool ErrorAnalysesOn3 = false;
            bool ErrorAnalysesOn4 = false;
            o.parameters._ListLength = Sk_Utils.Correct_Size(tb.Rows[13].Cells[2].value, o.parameters.Units, out ErrorAnalysesOn1);
            o.parameters._ListWidth = Sk_Utils.Correct_Size(tb.Rows[14].Cells[2].value, o.parameters.Units, out ErrorAnalysesOn2);
            o.parameters._Blade = Sk_Utils.Correct_Size(tb.Rows[16].Cells[2].value, o.parameters.Units, out ErrorAnalysesOn3);
            o.parameters._Padding = Sk_Utils.Correct_Size(tb.Rows[17].Cells[2].value, o.parameters.Units, out ErrorAnalysesOn4);
            // One bad size is enough to stop the rest: with code 14 the method returns false and
            // CUTX_Reader skips every other sheet.
            if ((ErrorAnalysesOn1 || ErrorAnalysesOn2) || (ErrorAnalysesOn3 || ErrorAnalysesOn4))
            {
                errorCode = 14;
            }
            else
            {
                o.parameters.ListLength_U = Sk_Utils.GetSize_in_U(o.parameters._ListLength, o.parameters.Units);
                o.parameters.ListWidth_U = Sk_Utils.GetSize_in_U(o.parameters._ListWidth, o.parameters.Units);

                Debug.Log("o.parameters._ListLength " + tb.Rows[13].Cells[2].value + "  " + o.parameters._ListLength);

                o.parameters.Blade_U = Sk_Utils.GetSize_in_U(o.parameters._Blade, o.parameters.Units);
                o.parameters.Padding_U = Sk_Utils.GetSize_in_U(o.parameters._Padding, o.parameters.Units);
                o.parameters.Edging1Note = tb.Rows[19].Cells[2].value;
                o.parameters.Edging1 = tb.Rows[20].Cells[2].value;
                o.parameters.Edging2Note = tb.Rows[22].Cells[2].value;
                o.parameters.Edging2 = tb.Rows[23].Cells[2].value;
                o.parameters.Slot_Offset = tb.Rows[26].Cells[2].value;
                o.parameters.Slot_Width = tb.Rows[27].Cells[2].value;
                o.parameters.Slot_Deep = tb.Rows[28].Cells[2].value;
                // Algoritm is kept in 1..3 and falls back to 3 both when the cell is not an
                // integer and when it is out of range, so "5" and "abc" both give 3.
                if (!int.TryParse(tb.Rows[30].Cells[2].value, out o.parameters.Algoritm))
                {
                    o.parameters.Algoritm = 3;
                }
                if (o.parameters.Algoritm < 1 || o.parameters.Algoritm > 3)
                {
                    o.parameters.Algoritm = 3;
                }
                // StartPoint is kept in 1..4 the same way, with 1 as the fallback, so "0" gives 1.
                if (!int.TryParse(tb.Rows[32].Cells[2].value, out o.parameters.StartPoint))
                {
                    o.parameters.StartPoint = 1;
                }
                if (o.parameters.StartPoint < 1 || o.parameters.StartPoint > 4)
                {
                    o.parameters.StartPoint = 1;
                }
                o.Info = tb.Rows[34].Cells[2].value;
            }
            result = (errorCode == 0);
            Debug.Log("PARAMETERS");
        }
        catch (Exception e)
        {
            errorCode = 14;
            Debug.Log("XLSX Load Parameters Error \n " + e);
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Reads the sheet count from row 8 and the used-stock count from row 9 of the RESULTS sheet,
    /// with 0 for text that does not parse. It returns true unless indexing throws. The caller
    /// checks that at least one count is positive before using the COORDS and RESTS sheets.
    /// </summary>
    private bool LoadResults_from_XLSX(XLS_Table tb, Order o)
    {
        bool result = false;
        try
        {
            int count = 0;
            if (int.TryParse(tb.Rows[8].Cells[2].value, out count))
            {
                o.SheetCount = count;
            }
            else
            {
                o.SheetCount = 0;
            }
            int count2 = 0;
            if (int.TryParse(tb.Rows[9].Cells[2].value, out count2))
            {
                o.UsedSnipsCount = count2;
            }
            else
            {
                o.UsedSnipsCount = 0;
            }
            result = true;
        }
        catch (Exception e)
        {
            Debug.Log("XLSX Load Results Error \n " + e);
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Entry point that returns the loaded Order, or null if an exception escapes. errorCode keeps
    /// the first nonzero code reported by the loaders, but a non-null order can still come back
    /// with a nonzero code. The Parts, Snips, Edging, Slots, Rests and Coords flags decide which
    /// sheets are loaded.
    /// </summary>
    public Order CUTX_Reader(string path, bool Parameters, bool Parts, bool Snips, bool Edging, bool Slots, bool Results, bool Rests, bool Coords, out int errorCode)
    {
        Debug.Log("CUTX READER + " + path);
        errorCode = 0;
        // All lists are created before the try block, so a partly read order still has non-null
        // collections up to the point of failure.
        Order order = new Order();
        order.Parts = new List<Part>();
        order.parameters = new Parameters();
        order.Snips = new List<Snip>();
        order.NSnips = new List<Snip>();
        try
        {
            // These receive, from LoadCoords, one placed-count and one Coord per COORDS row, in
            // sheet order.
            List<int> p_cutted = new List<int>();
            List<Coord> p_Coords = new List<Coord>();

            XLSLoader XLSLoader = new XLSLoader();
            XLS_Book bk = XLSLoader.XLS_X_Reader(path);
            bool ParametersLoaded = false;
            bool ResultsLoaded = false;
            bool PartsLoaded = false;
            bool CoordsLoaded = false;
            // Sheets are scanned for PARAMETERS before anything else because Units must be known
            // before any size is converted. If more than one sheet carries that tag, the last one
            // decides ParametersLoaded.
            for (int i = 0; i < bk.Tables.Count; i++)
            {
                if (bk.Tables[i].Rows[0].Cells[4].value.Equals("PARAMETERS"))
                {
                    ParametersLoaded = LoadParameters_from_XLSX(bk.Tables[i], order, out errorCode);
                }
            }
            if (ParametersLoaded)
            {
                // RESULTS gets its own pass ahead of the main loop so that ResultsLoaded and the
                // sheet counts are already set when STOCK, COORDS and RESTS are reached, whatever
                // order the sheets are in.
                for (int i = 0; i < bk.Tables.Count; i++)
                {
                    if (bk.Tables[i].Rows[0].Cells[4].value.Equals("RESULTS"))
                    {
                        ResultsLoaded = LoadResults_from_XLSX(bk.Tables[i], order);
                    }
                }
                for (int i = 0; i < bk.Tables.Count; i++)
                {
                    XLS_Table scheme = bk.Tables[i];
                    if (scheme.Rows[0].Cells[4].value.Equals("PARTS"))
                    {
                        if (Parts)
                        {
                            int tableError;
                            LoadParts(scheme, order, Edging, Slots, out tableError);
                            // Only the first failing sheet's code is kept; later failures are
                            // logged by their loaders but do not overwrite it.
                            if (tableError == 0)
                            {
                                PartsLoaded = true;
                            }
                            else if (errorCode == 0)
                            {
                                errorCode = tableError;
                            }
                        }
                        Debug.Log("PARTS");
                    }
                    else
                    if (scheme.Rows[0].Cells[4].value.Equals("STOCK"))
                    {
                        if (Snips)
                        {
                            int tableError;
                            LoadSnips(scheme, order, ResultsLoaded, out tableError);
                            // Copying tableError only while errorCode is still 0 gives the same
                            // first-error-wins rule as for PARTS, because a zero tableError leaves
                            // the code unchanged.
                            if (errorCode == 0)
                            {
                                errorCode = tableError;
                            }
                        }
                        Debug.Log("STOCK");
                    }
                    else
                    if (scheme.Rows[0].Cells[4].value.Equals("COORDS"))
                    {
                        // Coordinates only mean something once RESULTS has loaded and reports at
                        // least one sheet or used stock piece.
                        if (ResultsLoaded)
                        {
                            if (order.SheetCount > 0 || order.UsedSnipsCount > 0)
                            {
                                if (Coords)
                                {
                                    int tableError;
                                    LoadCoords(scheme, order, out p_cutted, out p_Coords, out tableError);
                                    if (tableError == 0)
                                    {
                                        CoordsLoaded = true;
                                    }
                                    else if (errorCode == 0)
                                    {
                                        errorCode = tableError;
                                    }
                                }
                            }
                        }
                        Debug.Log("COORDS");
                    }
                    else
                    if (scheme.Rows[0].Cells[4].value.Equals("RESTS"))
                    {
                        if (ResultsLoaded)
                        {
                            if (order.SheetCount > 0 || order.UsedSnipsCount > 0)
                            {
                                // Rests need Coords as well as Rests set, even though LoadRests
                                // does not read the COORDS lists.
                                if (Coords && Rests)
                                {
                                    int tableError;
                                    LoadRests(scheme, order, out tableError);
                                    if (errorCode == 0)
                                    {
                                        errorCode = tableError;
                                    }
                                }
                            }
                        }
                        Debug.Log("RESTS");
                    }
                }
                // Coordinates are assigned and GetResultsOrder runs only when no sheet reported an
                // error and the parts sheet loaded.
                if (errorCode == 0)
                {
                    if (PartsLoaded)
                    {
                        if (ResultsLoaded)
                        {
                            if (order.SheetCount > 0 || order.UsedSnipsCount > 0)
                            {
                                // The COORDS sheet must have exactly one row per individual part
                                // piece. If the total of all Amounts differs from the number of
                                // rows read, every part gets placeholders instead.
                                int PartsTotalAmount = 0;
                                for (int i = 0; i < order.Parts.Count; i++)
                                {
                                    PartsTotalAmount += order.Parts[i].Amount;
                                }
                                if (CoordsLoaded && p_Coords.Count == PartsTotalAmount)
                                {
                                    // index walks the flat lists across parts. With Amounts 2 and
                                    // 3, the first part takes nPlased from p_cutted[0] and coords
                                    // 0..1, and the second takes p_cutted[2] and coords 2..4. Only
                                    // the row at the start of each part's block supplies its
                                    // placed count.
                                    int index = 0;
                                    for (int i = 0; i < order.Parts.Count; i++)
                                    {
                                        Part part = order.Parts[i];
                                        part.nPlased = p_cutted[index];
                                        part.Coords = new List<Coord>();
                                        for (int j = 0; j < part.Amount; j++)
                                        {
                                            part.Coords.Add(p_Coords[index]);
                                            index++;
                                        }
                                        //передвигаем уложенные игнорируя -1
                                        int ind = 0;
                                        // Moves coordinates with X or Y equal to -1 to the end of
                                        // the list, keeping the placed ones in order. For [A,
                                        // unplaced, B]: at j=0 A stays and ind becomes 1; at j=1
                                        // the unplaced entry moves to the end, giving [A, B,
                                        // unplaced]; at j=2 B stays. The loop runs Amount times so
                                        // that each entry is looked at exactly once.
                                        for (int j = 0; j < part.Amount; j++)
                                        {
                                            if (part.Coords[ind].X == -1 || part.Coords[ind].Y == -1)
                                            {
                                                part.Coords.Add(part.Coords[ind]);
                                                part.Coords.RemoveAt(ind);
                                            }
                                            else
                                            {
                                                ind++;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    SetEmptyCoords(order.Parts);
                                }
                            }
                            else
                            {
                                SetEmptyCoords(order.Parts);
                            }
                        }
                        else
                        {
                            SetEmptyCoords(order.Parts);
                        }
                        Sk_Utils.GetResultsOrder(order);
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Any exception discards the whole order, including anything already loaded, and the
            // caller receives null.
            order = null;
            Debug.Log("CUTX LOADING ERROR errorCode = " + errorCode + "\n" + e);
        }

        if (order != null)
        {
            Debug.Log("CUTX LOADED Parts Count = " + order.Parts.Count);
        }
        return order;
    }

    /// <summary>
    /// Gives every part nPlased 0 and one off-sheet Coord (list, nlist, X and Y all -1) per unit of
    /// Amount, so Coords.Count always equals Amount afterwards.
    /// </summary>
    private void SetEmptyCoords(List<Part> Parts)
    {
        for (int i = 0; i < Parts.Count; i++)
        {
            Part part = Parts[i];
            part.nPlased = 0;
            part.Coords = new List<Coord>();
            for (int j = 0; j < part.Amount; j++)
            {
                Coord coord = new Coord();
                coord.list = -1;
                coord.nlist = -1;
                coord.X = -1;
                coord.Y = -1;
                coord.isTurn = false;
                coord.onList = false;
                part.Coords.Add(coord);
            }
        }
    }

    /// <summary>
    /// Maps an edging cell to 0, 1 or 2: null, empty or "0" give 0, "1" gives 1, "2" gives 2, and
    /// any other text, such as "3" or "x", counts as 1.
    /// </summary>
    private int GetEdgingValue(string CellValue)
    {
        int val = 0;
        if ((CellValue == null) || (CellValue == "") || (CellValue.Equals("0")))
        {
            val = 0;
        }
        else
            if (CellValue.Equals("1"))
            {
                val = 1;
            }
            else
                if (CellValue.Equals("2"))
                {
                    val = 2;
                }
                else
                {
                    val = 1;
                }
        return val;
    }

    /// <summary>
    /// Reads one Part per data row from row 4 onward, with length, width and amount in cells 2..4.
    /// A row with any of those three cells empty or a single space is skipped, and so is a row
    /// whose amount is not an integer. Edging errors set code 20 but the part is still added; an
    /// exception sets code 15 and stops the rest of the sheet.
    /// </summary>
    private void LoadParts(XLS_Table tb, Order o, bool Edging, bool Slots, out int errorCode)
    {
        int Units = o.parameters.Units;
        errorCode = 0;
        try
        {
            for (int i = 4; i < tb.RowsCount; i++)
            {
                bool empty = false;
                for (int j = 2; j < 5; j++)
                {
                    if ((tb.Rows[i].Cells[j].value.Equals("")) || (tb.Rows[i].Cells[j].value.Equals(null)) || (tb.Rows[i].Cells[j].value.Equals(" ")))
                    {
                        empty = true;
                        // Setting j to 5 ends the inner loop as soon as one blank cell is found.
                        j = 5;
                    }
                }
                if (!empty)
                {
                    int amount = 0;
                    if (int.TryParse(tb.Rows[i].Cells[4].value, out amount))
                    {
                        Part newPart = new Part();
                        bool ErrorAnalysesOn1 = false;
                        newPart._length = Sk_Utils.Correct_Size(tb.Rows[i].Cells[2].value, Units, out ErrorAnalysesOn1);
                        bool ErrorAnalysesOn2 = false;
                        newPart._width = Sk_Utils.Correct_Size(tb.Rows[i].Cells[3].value, Units, out ErrorAnalysesOn2);
                        // Npart comes from the sheet row rather than a counter, so row 4 is part 1
                        // and skipped rows leave gaps in the numbering.
                        newPart.Npart = i - 4 + 1;
                        newPart.Length_U = Sk_Utils.GetSize_in_U(newPart._length, Units);
                        newPart.Width_U = Sk_Utils.GetSize_in_U(newPart._width, Units);
                        newPart.Sq_U = newPart.Length_U * newPart.Width_U;
                        newPart.Amount = amount;
                        newPart.color = Sk_Utils.GetPartNEWColor();
                        // Any content in cell 5, even a space, sets Turn; cell 7 sets PP the same
                        // way.
                        if ((tb.Rows[i].Cells[5].value.Equals("")) || (tb.Rows[i].Cells[5].value.Equals(null)))
                        {
                            newPart.Turn = false;
                        }
                        else
                        {
                            newPart.Turn = true;
                        }
                        newPart.Name = tb.Rows[i].Cells[6].value;
                        if ((tb.Rows[i].Cells[7].value.Equals("")) || (tb.Rows[i].Cells[7].value.Equals(null)))
                        {
                            newPart.PP = false;
                        }
                        else
                        {
                            newPart.PP = true;
                        }

                        if (Edging)
                        {
                            // Edging is read only when the row has at least 18 cells, otherwise
                            // ELength and EWidth keep their defaults. Cells 9..12 and 14..17 are
                            // two groups of four; each pair within a group is summed and capped at
                            // 2.
                            if (tb.Rows[i].Cells.Count >= 18)
                            {
                                int eL1 = 0;
                                int eL2 = 0;
                                int eL1t1 = 0;
                                int eL2t1 = 0;

                                int eL3 = 0;
                                int eL4 = 0;
                                int eL3t1 = 0;
                                int eL4t1 = 0;

                                eL1 = GetEdgingValue(tb.Rows[i].Cells[9].value);
                                eL2 = GetEdgingValue(tb.Rows[i].Cells[10].value);
                                eL3 = GetEdgingValue(tb.Rows[i].Cells[11].value);
                                eL4 = GetEdgingValue(tb.Rows[i].Cells[12].value);
                                eL1t1 = GetEdgingValue(tb.Rows[i].Cells[14].value);
                                eL2t1 = GetEdgingValue(tb.Rows[i].Cells[15].value);
                                eL3t1 = GetEdgingValue(tb.Rows[i].Cells[16].value);
                                eL4t1 = GetEdgingValue(tb.Rows[i].Cells[17].value);

                                eL1 = eL1 + eL2;
                                if (eL1 > 2)
                                {
                                    eL1 = 2;
                                }

                                eL1t1 = eL1t1 + eL2t1;
                                if (eL1t1 > 2)
                                {
                                    eL1t1 = 2;
                                }

                                eL3 = eL3 + eL4;
                                if (eL3 > 2)
                                {
                                    eL3 = 2;
                                }

                                eL3t1 = eL3t1 + eL4t1;
                                if (eL3t1 > 2)
                                {
                                    eL3t1 = 2;
                                }

                                int ELength = 0;

                                // Combines the two capped sums into one code. For example 0 and 1
                                // give 3, 1 and 1 give 5, and 2 gives 2 whatever the second sum
                                // is. 1 and 2 match no branch and stay 0, but the total check
                                // below flags that case.
                                if ((eL1 == 0) && (eL1t1 == 0))
                                {
                                    ELength = 0;
                                }
                                else
                                    if ((eL1 == 0) && (eL1t1 == 1))
                                    {
                                        ELength = 3;
                                    }
                                    else
                                        if ((eL1 == 0) && (eL1t1 == 2))
                                        {
                                            ELength = 4;
                                        }
                                        else
                                            if ((eL1 == 1) && (eL1t1 == 0))
                                            {
                                                ELength = 1;
                                            }
                                            else
                                                if ((eL1 == 1) && (eL1t1 == 1))
                                                {
                                                    ELength = 5;
                                                }
                                                else
                                                    if (eL1 == 2)
                                                    {
                                                        ELength = 2;
                                                    }


                                // The two sums together may not exceed 2; for example 2 and 1 give
                                // a total of 3 and set code 20.
                                if ((eL1 + eL1t1) > 2)
                                {
                                    errorCode = 20;
                                }

                                int EWidth = 0;

                                // Same mapping and check as above, built from cells 11, 12, 16 and
                                // 17.
                                if ((eL3 == 0) && (eL3t1 == 0))
                                {
                                    EWidth = 0;
                                }
                                else
                                    if ((eL3 == 0) && (eL3t1 == 1))
                                    {
                                        EWidth = 3;
                                    }
                                    else
                                        if ((eL3 == 0) && (eL3t1 == 2))
                                        {
                                            EWidth = 4;
                                        }
                                        else
                                            if ((eL3 == 1) && (eL3t1 == 0))
                                            {
                                                EWidth = 1;
                                            }
                                            else
                                                if ((eL3 == 1) && (eL3t1 == 1))
                                                {
                                                    EWidth = 5;
                                                }
                                                else
                                                    if (eL3 == 2)
                                                    {
                                                        EWidth = 2;
                                                    }


                                if ((eL3 + eL3t1) > 2)
                                {
                                    errorCode = 20;
                                }

                                newPart.ELength = ELength;
                                newPart.EWidth = EWidth;
                            }
                        }

                        if (Slots)
                        {
                            // Slot cells 19..22 are read only when the row has at least 23 cells.
                            // They are decoded with the edging rules and summed in pairs capped at
                            // 2, so "1" and "2" give 2.
                            if (tb.Rows[i].Cells.Count >= 23)
                            {
                                int eL1 = GetEdgingValue(tb.Rows[i].Cells[19].value);
                                int eL2 = GetEdgingValue(tb.Rows[i].Cells[20].value);
                                int eL3 = GetEdgingValue(tb.Rows[i].Cells[21].value);
                                int eL4 = GetEdgingValue(tb.Rows[i].Cells[22].value);

                                eL1 = eL1 + eL2;
                                if (eL1 > 2)
                                {
                                    eL1 = 2;
                                }

                                eL3 = eL3 + eL4;
                                if (eL3 > 2)
                                {
                                    eL3 = 2;
                                }

                                newPart.ESlotsLength = eL1;
                                newPart.ESlotsWidth = eL3;
                            }
                        }

                        o.Parts.Add(newPart);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("LOAD PARTS ERROR + \n" + e);
            errorCode = 15;
        }
    }

    /// <summary>
    /// Reads stock pieces into Snips with the same row skipping and size conversion as LoadParts,
    /// marking offcut when cell 5 has content. An exception sets code 16.
    /// </summary>
    private void LoadSnips(XLS_Table tb, Order o, bool ResultsLoaded, out int errorCode)
    {
        int Units = o.parameters.Units;
        errorCode = 0;
        try
        {
            for (int i = 4; i < tb.RowsCount; i++)
            {
                bool empty = false;
                for (int j = 2; j < 5; j++)
                {
                    if ((tb.Rows[i].Cells[j].value.Equals("")) || (tb.Rows[i].Cells[j].value.Equals(null)) || (tb.Rows[i].Cells[j].value.Equals(" ")))
                    {
                        empty = true;
                        j = 5;
                    }
                }
                if (!empty)
                {
                    int amount = 0;
                    if (int.TryParse(tb.Rows[i].Cells[4].value, out amount))
                    {
                        Snip newSnip = new Snip();
                        bool ErrorAnalysesOn1 = false;
                        newSnip._length = Sk_Utils.Correct_Size(tb.Rows[i].Cells[2].value, Units, out ErrorAnalysesOn1);
                        bool ErrorAnalysesOn2 = false;
                        newSnip._width = Sk_Utils.Correct_Size(tb.Rows[i].Cells[3].value, Units, out ErrorAnalysesOn2);
                        newSnip.Length_U = Sk_Utils.GetSize_in_U(newSnip._length, Units);
                        newSnip.Width_U = Sk_Utils.GetSize_in_U(newSnip._width, Units);
                        newSnip.Sq_U = newSnip.Length_U * newSnip.Width_U;
                        newSnip.Amount = amount;
                        if ((tb.Rows[i].Cells[5].value.Equals("")) || (tb.Rows[i].Cells[5].value.Equals(null)))
                        {
                            newSnip.offcut = false;
                        }
                        else
                        {
                            newSnip.offcut = true;
                        }
                        // The cut count in cell 6 is read only when RESULTS loaded with a positive
                        // used-stock count and the row has a seventh cell; in every other case
                        // nCutted is 0.
                        if (ResultsLoaded)
                        {
                            if (o.UsedSnipsCount > 0)
                            {
                                if (tb.Rows[i].Cells.Count >= 7)
                                {
                                    int count = 0;
                                    if (int.TryParse(tb.Rows[i].Cells[6].value, out count))
                                    {
                                        newSnip.nCutted = count;
                                    }
                                    else
                                    {
                                        newSnip.nCutted = 0;
                                    }
                                }
                                else
                                {
                                    newSnip.nCutted = 0;
                                }
                            }
                            else
                            {
                                newSnip.nCutted = 0;
                            }
                        }
                        else
                        {
                            newSnip.nCutted = 0;
                        }
                        o.Snips.Add(newSnip);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("LOAD SNIPS ERROR + \n" + e);
            errorCode = 16;
        }
    }

    /// <summary>
    /// Turns every COORDS row from row 4 onward into one placed count and one Coord, so both lists
    /// always have one entry per row. A row that cannot be read still adds a count of 0 and an
    /// off-sheet Coord, which keeps the positions lined up for CUTX_Reader. An exception sets code
    /// 17.
    /// </summary>
    private void LoadCoords(XLS_Table tb, Order o, out List<int> p_cutted, out List<Coord> p_Coords, out int errorCode)
    {
        errorCode = 0;
        p_cutted = new List<int>();
        p_Coords = new List<Coord>();
        try
        {
            for (int i = 4; i < tb.RowsCount; i++)
            {
                // CountEmpty is true when cell 5 has content; text that is not an integer still
                // adds 0.
                bool CountEmpty = true;
                if ((tb.Rows[i].Cells[5].value.Equals("")) || (tb.Rows[i].Cells[5].value.Equals(null)) || (tb.Rows[i].Cells[5].value.Equals(" ")))
                {
                    CountEmpty = false;
                }
                if (CountEmpty)
                {
                    int count = 0;
                    if (int.TryParse(tb.Rows[i].Cells[5].value, out count))
                    {
                        p_cutted.Add(count);
                    }
                    else
                    {
                        p_cutted.Add(0);
                    }
                }
                else
                {
                    p_cutted.Add(0);
                }
                int list = -1;
                int nlist = -1;
                float X = -1;
                float Y = -1;
                bool turn = true;
                bool empty1 = false;
                bool empty2 = false;
                bool empty3 = false;
                bool can_continue = true;
                if ((tb.Rows[i].Cells[9].value.Equals("")) || (tb.Rows[i].Cells[9].value.Equals(null)) || (tb.Rows[i].Cells[9].value.Equals(" ")))
                {
                    empty1 = true;
                }
                if ((tb.Rows[i].Cells[10].value.Equals("")) || (tb.Rows[i].Cells[10].value.Equals(null)) || (tb.Rows[i].Cells[10].value.Equals(" ")))
                {
                    empty2 = true;
                }
                if ((tb.Rows[i].Cells[11].value.Equals("")) || (tb.Rows[i].Cells[11].value.Equals(null)) || (tb.Rows[i].Cells[11].value.Equals(" ")))
                {
                    empty3 = true;
                }
                // With cell 9 blank, cells 10 and 11 are both required and cell 10 is stored as a
                // negative list number: 0 becomes -1 and 3 becomes -4. With cell 9 filled, it is
                // the list number and nlist stays -1.
                if (empty1)
                {
                    if (empty2 || empty3)
                    {
                        can_continue = false;
                    }
                    else
                    {
                        bool list1 = int.TryParse(tb.Rows[i].Cells[10].value, out list);
                        list = list * -1 - 1;
                        bool list2 = int.TryParse(tb.Rows[i].Cells[11].value, out nlist);
                        bool x = float.TryParse(tb.Rows[i].Cells[12].value, out X);
                        bool y = float.TryParse(tb.Rows[i].Cells[13].value, out Y);
                        if (!(list1 && list2 && x && y))
                        {
                            can_continue = false;
                        }

                    }
                }
                else
                {
                    bool list1 = int.TryParse(tb.Rows[i].Cells[9].value, out list);
                    bool x = float.TryParse(tb.Rows[i].Cells[12].value, out X);
                    bool y = float.TryParse(tb.Rows[i].Cells[13].value, out Y);
                    if (!(list1 && x && y))
                    {
                        can_continue = false;
                    }
                }

                Coord NewCoord = new Coord();
                // Placement is judged after scaling by 1000 and truncating toward zero. The
                // default -1 fails this test, while -0.0005 becomes (int)(-0.5) = 0 and passes.
                if ((((int)(X * 1000f) >= 0) && ((int)(Y * 1000f) >= 0)))
                {
                    NewCoord.onList = true;
                }
                else
                {
                    NewCoord.onList = false;
                }
                if (can_continue && NewCoord.onList)
                {
                    NewCoord.list = list;
                    NewCoord.nlist = nlist;
                    // Coordinates are converted with unit 2 whenever the order's Units is 3; other
                    // unit values are passed through unchanged.
                    int Units1 = o.parameters.Units;
                    if (Units1 == 3)
                    {
                        Units1 = 2;
                    }
                    NewCoord.X = Sk_Utils.GetSize_in_U(X.ToString(), Units1);
                    NewCoord.Y = Sk_Utils.GetSize_in_U(Y.ToString(), Units1);
                    NewCoord.onList = true;
                    // isTurn stays true unless cell 14 is empty or a single space.
                    if ((tb.Rows[i].Cells[14].value.Equals("")) || (tb.Rows[i].Cells[14].value.Equals(null)) || (tb.Rows[i].Cells[14].value.Equals(" ")))
                    {
                        turn = false;
                    }
                    NewCoord.isTurn = turn;
                }
                else
                {
                    NewCoord.list = -1;
                    NewCoord.nlist = -1;
                    NewCoord.X = -1;
                    NewCoord.Y = -1;
                    NewCoord.isTurn = false;
                    NewCoord.onList = false;
                }
                p_Coords.Add(NewCoord);
            }
        }
        catch (Exception e)
        {
            Debug.Log("LOAD COORDS ERROR + \n" + e);
            errorCode = 17;
        }
    }

    /// <summary>
    /// Reads leftover pieces into NSnips from row 4 onward, taking cells 2..8 as val[0..6]. An
    /// exception sets code 18.
    /// </summary>
    private void LoadRests(XLS_Table tb, Order o, out int errorCode)
    {
        errorCode = 0;
        try
        {
            for (int i = 4; i < tb.RowsCount; i++)
            {
                // Here empty is true while the row is usable. Length, width, X and Y (val 0, 1, 5
                // and 6) must not be blank; val 2..4 may be.
                bool empty = true;
                List<string> val = new List<string>();
                for (int j = 2; j < 9; j++)
                {
                    val.Add(tb.Rows[i].Cells[j].value);
                }
                for (int j = 0; j < val.Count; j++)
                {
                    string v = val[j];
                    if ((j != 2) && (j != 3) && (j != 4))
                    {
                        if ((v.Equals("")) || (v.Equals(null)) || (v.Equals(" ")))
                        {
                            empty = false;
                        }
                    }
                }
                if (empty)
                {
                    bool continue1 = true;
                    bool continue2 = true;
                    bool continue3 = true;
                    int list = -1;
                    int lIndex = -1;
                    int nlist = -1;

                    if ((val[2].Equals("")) || (val[2].Equals(null)) || (val[2].Equals(" ")) || (!int.TryParse(val[2], out list)))
                    {
                        continue1 = false;
                    }
                    if ((val[3].Equals("")) || (val[3].Equals(null)) || (val[3].Equals(" ")) || (!int.TryParse(val[3], out lIndex)))
                    {
                        continue2 = false;
                    }
                    if ((val[4].Equals("")) || (val[4].Equals(null)) || (val[4].Equals(" ")) || (!int.TryParse(val[4], out nlist)))
                    {
                        continue3 = false;
                    }
                    float X = -1;
                    float Y = -1;
                    if ((!float.TryParse(val[5], out X)) || (!float.TryParse(val[6], out Y)))
                    {
                        empty = false;
                    }
                    // The row needs either a list number in val[2] or both val[3] and val[4];
                    // having only one of the last two drops it.
                    if ((!continue1) && (!(continue2 && continue3)))
                    {
                        empty = false;
                    }

                    if (empty)
                    {
                        Snip rest = new Snip();
                        rest._length = val[0];
                        rest._width = val[1];
                        rest.Length_U = Sk_Utils.GetSize_in_U(rest._length, o.parameters.Units);
                        rest.Width_U = Sk_Utils.GetSize_in_U(rest._width, o.parameters.Units);
                        // A direct list number is used as it is. Otherwise the index is stored
                        // negated as -index-1 (2 becomes -3) with nlist beside it, matching the
                        // encoding used by LoadCoords.
                        if (continue1)
                        {
                            rest.list = list;
                            rest.nlist = -1;
                        }
                        else
                        {
                            rest.list = lIndex * -1 - 1;
                            rest.nlist = nlist;
                        }
                        // Sizes use the order's Units, but X and Y use unit 2 whenever Units is 3,
                        // the same as in LoadCoords.
                        int Units1 = o.parameters.Units;
                        if (Units1 == 3)
                        {
                            Units1 = 2;
                        }
                        rest.X = Sk_Utils.GetSize_in_U(val[5], Units1);
                        rest.Y = Sk_Utils.GetSize_in_U(val[6], Units1);
                        rest.onList = true;
                        o.NSnips.Add(rest);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("LOAD RESTS ERROR + \n" + e);
            errorCode = 18;
        }
    }

}
