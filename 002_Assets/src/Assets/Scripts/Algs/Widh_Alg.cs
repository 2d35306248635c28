/*
 * Lays an order's rectangular parts onto sheets in lines: strips that run the full usable sheet
 * width and are stacked along the sheet length. StartCutting calls GetCSheet_WIDTH_CUT once per
 * sheet. That method asks GetCLines_WIDTH_CUT for many candidate lines, keeps the best set that
 * fits the length and swaps pairs of lines for better groups. It then fills each line's free
 * rectangles (snips) with more parts and opens new lines in the leftover length. Whether a part
 * copy is still free is tracked only through each CPart's Plased counter, so every trial placement
 * is paired with SET_ON/SET_OFF or a matching decrement. Finished sheets are written back to the
 * Order by Write_Sheets_to_Order_WIDTHCUT.
 */
using System;
using System.Collections.Generic;
using OldModel;

/// <summary>
/// Part references throughout use one int encoding. A value i &gt;= 0 is parts[i] in its stored
/// orientation, -1 means no part, and a value below -1 is parts[-v - 2] turned so its L and W swap;
/// for example part 3 turned is -5. Applying v * -1 - 2 twice gives back the original value, which
/// GetCLines_WIDTH_CUT uses to flip orientation.
/// </summary>
public class Width_Alg
{
    /// <summary>
    /// Working part list built in StartCutting. Write_Sheets_to_Order_WIDTHCUT resolves line part
    /// IDs against this list, so the sheets it writes must have been built from it with its indexes
    /// unchanged.
    /// </summary>
    private List<CPart> CPARTS;
    private List<CSheet> SHEETS;
    /// <summary>
    /// Sheet size, padding and blade width shared by all helpers. GetCSheet_WIDTH_CUT overwrites
    /// them, and Place_Part_to_Line, Place_2_Parts_to_Line and Find_2_Parts read B, so the blade
    /// must be set there before any placement runs. minL and minW are the size floors that the
    /// look-ahead helpers compare leftover pieces against.
    /// </summary>
    private int P, B, L_L, L_W, minL, minW;
    private int PartsCount, PartsCutted;

    /// <summary>
    /// Sable and S_U switch the gap between lines from B to S_U and shrink the usable length in
    /// GetCSheet_WIDTH_CUT.
    /// </summary>
    private bool Sable;
    private int S_U;
    private bool cutstart;

    private int tr;

    /// <summary>
    /// Get_Parts_with_FixLength stops collecting same-length copies once its list grows past this
    /// count.
    /// </summary>
    public int THE_SAME_PARTS_LIMIT = 25;
    /// <summary>
    /// Upper bound on iterations, and so on candidate lines, in GetCLines_WIDTH_CUT.
    /// </summary>
    public int LINES_LIMIT = 200;
    /// <summary>
    /// Number of line-swap improvement rounds that GetCSheet_WIDTH_CUT runs per sheet.
    /// </summary>
    public int LINES_SORT_ITERS_LIMIT = 4;
    /// <summary>
    /// Number of swap improvement rounds that GetStartParts_for_Line_WIDTH_CUT runs when stacking
    /// same-length parts.
    /// </summary>
    public int PARTS_SORT_LIMIT = 2;
    /// <summary>
    /// GetCLines_WIDTH_CUT stops generating lines once elapsed time passes this value by a tenth of
    /// a second or more.
    /// </summary>
    public double TIME_GET_LINES_LIMIT = 2.0; //Time in seconds

    private CutTimeResults CR = new CutTimeResults();


    /// <summary>
    /// Fills sheets one at a time until none of the remaining parts fits a sheet reduced by padding
    /// on both sides, then writes all sheets into the order. Each GetCSheet_WIDTH_CUT call leaves
    /// Plased raised for the parts it put on its sheet, which is what moves the loop on to the
    /// remaining parts.
    /// </summary>
    public void StartCutting(Order order)
    {
        double sTime = DateTime.Now.TimeOfDay.TotalMilliseconds;
        int sTimeOnly = DateTime.Now.TimeOfDay.Milliseconds;

        Sk_Utils.ClearCuttingInfo(order);
        CPARTS = AlgUtils.ConvertParts_to_CParts(order, order.Parts);

        // The _U parameters give sheet length, width, padding and blade. GetCSheet_WIDTH_CUT
        // receives them again and resets the fields itself.
        L_L = order.parameters.ListLength_U;
        L_W = order.parameters.ListWidth_U;
        P = order.parameters.Padding_U;
        B = order.parameters.Blade_U;

        SHEETS = new List<CSheet>();

        bool check = false;
        int counter = 0;


        // Ends as soon as FastFindFirstPart finds no part with copies left that fits L_L - 2P by
        // L_W - 2P in an allowed orientation.
        while (!check)
        {
            counter++;

            if (FastFindFirstPart(CPARTS, L_L - 2 * P, L_W - 2 * P))
            {
                // Double padding on, Sable off (its width passed as B), two-part optimisation off
                // and no cleaning, so part indexes in the sheet stay valid for CPARTS.
                CSheet nSheet = GetCSheet_WIDTH_CUT(CPARTS, L_L, L_W, B, P, true, false, B, false, false);

                SHEETS.Add(nSheet);
            }
            else
            {
                check = true;

            }
        }

        // Runs only after all sheets exist; the sheet numbers written into the order follow the
        // order of SHEETS.
        Write_Sheets_to_Order_WIDTHCUT(order, SHEETS);

    }

    /// <summary>
    /// Rebases part counts in place. A partly placed part keeps only its unplaced copies with
    /// Plased reset to 0, a fully placed part is removed, and an unplaced part is left as is. For
    /// example, Qty 5 with Plased 2 becomes Qty 3 with Plased 0. Removal shifts later indexes, so
    /// IDs taken before this call that point past a removed entry no longer match the list.
    /// </summary>
    private List<CPart> Clean_CParts(List<CPart> P)
    {

        for (int i = 0; i < P.Count; i++)
        {
            if (P[i].Qty > P[i].Plased && P[i].Plased != 0)
            {
                P[i].Qty = P[i].Qty - P[i].Plased;
                P[i].Plased = 0;
            }
            else if (P[i].Qty == P[i].Plased)
            {
                P.RemoveAt(i);
                // Stepping i back makes the loop look at the element that moved into the removed
                // slot.
                i--;
            }
        }

        return P;
    }

    /// <summary>
    /// Builds one sheet from parts. It gets candidate lines, picks those that fit the usable length
    /// and improves the pick by swapping pairs for up to three unused lines. It then sorts the
    /// lines longest first, frees the parts of unused lines, fills every kept line and adds new
    /// lines into whatever length remains. Parts placed on the returned sheet stay counted in
    /// Plased.
    /// </summary>
    public CSheet GetCSheet_WIDTH_CUT(List<CPart> parts, int ListLength, int ListWidth, int Blade, int Padding, bool DoublePadding, bool sable, int sable_U, bool Opti_ON, bool CleanParts)
    {
        // These assignments update the shared fields, so the blade B used by every placement
        // helper comes from this call.
        L_L = ListLength;
        L_W = ListWidth;
        P = Padding;
        B = Blade;
        Sable = sable;
        S_U = sable_U;

        // Gap between neighbouring lines along the length: the blade, or S_U when Sable is set.
        int CutnessSize = B;
        if (Sable)
        {
            CutnessSize = S_U;
        }

        if (CleanParts)
        {
            parts = Clean_CParts(parts);
        }

        CSheet sheet = new CSheet();
        sheet.Alg = 2;
        sheet.Lines = new List<CLine>(); sheet.Lines_index = new List<int>();
        sheet.L = ListLength; sheet.W = ListWidth;

        // Usable length and width. Example with L 2800, W 2070 and P 10: single padding gives 2790
        // by 2060, double padding gives 2780 by 2050.
        int enLL_n = sheet.L - P;
        int enLW_n = sheet.W - P;

        if (DoublePadding)
        {
            enLL_n = sheet.L - (2 * P);
            enLW_n = sheet.W - (2 * P);
        }

        // With Sable the length also loses S_U - B and always uses double padding; with L 2800,
        // S_U 8, B 4 and P 10 that is 2800 - 4 - 20 = 2776. The width keeps the value chosen
        // above.
        if (Sable)
        {
            enLL_n = sheet.L - (S_U - B) - (2 * P);
        }


        // Candidate lines arrive with their parts counted in Plased; lines that end up off the
        // sheet are released further down.
        List<CLine> L = GetCLines_WIDTH_CUT(parts, enLL_n, enLW_n, CutnessSize, Opti_ON);

        // Shortest candidate length. It stops the greedy pick once no candidate could fit, and it
        // is passed as Minimal_L to the swap search.
        int minLength = enLL_n;
        for (int i = 0; i < L.Count; i++)
        {
            if (minLength > L[i].L) minLength = L[i].L;
        }


        // Greedy first fit in candidate order, with L_to_T as the length still free. Example:
        // usable length 2780, gap 4, candidates 1000, 900, 800, 700. After 1000 the free length is
        // 1776, after 900 it is 872 and after 800 it is 68. Since the shortest line, 700, is at
        // least 68, the loop ends.
        int L_to_T = enLL_n;
        for (int i = 0; i < L.Count; i++)
        {
            if (L_to_T >= L[i].L)
            {
                L_to_T = L_to_T - L[i].L - CutnessSize;
                // Lines_index keeps each kept line's position in L, so the swap search can compare
                // its answer with the pair being replaced.
                sheet.Lines.Add(L[i]); sheet.Lines_index.Add(i);
                L[i].onSheet = true;
                if (minLength >= L_to_T)
                {
                    // Setting i to the count ends the for loop.
                    i = L.Count;
                }
            }
        }

        // Each round tries every pair of kept lines and asks Find_Zamena_Lines_WIDTH_CUT for the
        // best one to three off-sheet lines that fit the space the pair would free. It applies
        // only the single best exchange. Rounds stop when no exchange improves the sheet or after
        // LINES_SORT_ITERS_LIMIT rounds.
        bool LT = false;
        int s = 0;
        while (!LT && s < LINES_SORT_ITERS_LIMIT)
        {
            s++;
            bool check = false;
            int index_1 = -1;
            int index_2 = -1;
            int[] index_3 = null;
            long the_same_length = 0;

            for (int u = 0; u < sheet.Lines.Count - 1; u++)
            {
                for (int p = u + 1; p < sheet.Lines.Count; p++)
                {
                    // The pair is marked off the sheet only for this trial, so the search may pick
                    // either line again; both are marked back on afterwards.
                    sheet.Lines[u].onSheet = false;
                    sheet.Lines[p].onSheet = false;
                    // Free length if the pair were removed: the current free length plus each
                    // line's length and its gap. Example: free 68, gap 4 and a pair of 900 and 800
                    // give 1776.
                    int adl = L_to_T + CutnessSize + sheet.Lines[u].L + CutnessSize + sheet.Lines[p].L;


                    int[] ii = Find_Zamena_Lines_WIDTH_CUT(L, adl, minLength, CutnessSize, out check);  //ищет номера строк!!!

                    // Skips an answer that is exactly the same pair in the same order, since
                    // swapping it would change nothing.
                    if (sheet.Lines_index[u] != ii[0] || sheet.Lines_index[p] != ii[1] || ii[2] != -1)
                    {

                        int FFSS = sheet.Lines[u].L + sheet.Lines[p].L;
                        long ee = sheet.Lines[u].Parts_Sq + sheet.Lines[p].Parts_Sq;
                        int sdd = 0;
                        long d = 0;

                        for (int g = 0; g < 3; g++)
                        {
                            if (ii[g] != -1)
                            {
                                d += L[ii[g]].Parts_Sq;
                                sdd += L[ii[g]].L;
                            }
                        }

                        // An exchange must not lose total length or total part area.
                        // the_same_length holds the best replacement area seen in this round.
                        if (sdd >= FFSS && d >= ee)
                        {
                            // Larger area wins. On equal area, the replacement wins when its
                            // length exceeds the combined length of the pair chosen so far.
                            if (d > the_same_length || (d == the_same_length && (sdd - sheet.Lines[index_1].L - sheet.Lines[index_2].L > 0)))
                            {
                                index_1 = u;
                                index_2 = p;
                                index_3 = ii;
                                the_same_length = d;
                            }
                        }
                    }
                    sheet.Lines[u].onSheet = true;
                    sheet.Lines[p].onSheet = true;

                }
            }


            // Adds the pair's lengths and gaps back to the free length before removing the two
            // lines.
            if (index_1 != -1 && index_2 != -1)
            {
                L_to_T = L_to_T + CutnessSize + sheet.Lines[index_1].L + CutnessSize + sheet.Lines[index_2].L;
                sheet.Lines[index_1].onSheet = false; sheet.Lines[index_2].onSheet = false;
                // index_2 is greater than index_1, so after index_1 is removed the second line has
                // shifted down one place. Lines and Lines_index are removed at matching positions
                // so they stay parallel.
                sheet.Lines.Remove(sheet.Lines[index_1]);
                sheet.Lines.Remove(sheet.Lines[index_2 - 1]);
                sheet.Lines_index.RemoveAt(index_1);
                sheet.Lines_index.RemoveAt(index_2 - 1);
                // Adds each replacement line, marks it on the sheet and charges its length plus
                // one gap to the free length.
                for (int g = 0; g < 3; g++)
                {
                    if (index_3[g] != -1)
                    {
                        sheet.Lines.Add(L[index_3[g]]);
                        sheet.Lines_index.Add(index_3[g]);
                        L[index_3[g]].onSheet = true;
                        L_to_T = L_to_T - CutnessSize - L[index_3[g]].L;
                    }
                }
            }
            else
            {
                LT = true;
            }
        }





        // Leftover strip after all kept lines: the free length by the usable width.
        // Write_Sheets_to_Order_WIDTHCUT gives it its position.
        sheet.Remain = new CSnip(); sheet.Remain.L = L_to_T; sheet.Remain.W = enLW_n;
        // Exchange sort by length, longest first, swapping Lines_index alongside so both lists
        // stay aligned.
        for (int i = 0; i < sheet.Lines.Count - 1; i++)
        {
            for (int j = i + 1; j < sheet.Lines.Count; j++)
            {

                if (sheet.Lines[j].L > sheet.Lines[i].L)
                {
                    int uix = sheet.Lines_index[i]; sheet.Lines_index[i] = sheet.Lines_index[j]; sheet.Lines_index[j] = uix;

                    CLine tmp = sheet.Lines[i]; sheet.Lines[i] = sheet.Lines[j]; sheet.Lines[j] = tmp;
                }
            }
        }

        // Candidates not on the sheet still hold their parts in Plased from GetCLines_WIDTH_CUT.
        // Releasing them makes those parts available to the fill steps below and to later sheets.
        for (int i = 0; i < L.Count; i++)
        {
            if (!L[i].onSheet)
            {
                SET_OFF_Parts_in_Line(parts, L[i]);
            }
        }

        sheet.Parts_Sq = 0;
        bool MaxWay = true;
        bool TheSameWay = true;



        //Continues
        for (int j = sheet.Lines.Count - 1; j >= 0; j--)
        {
            // Fills the remaining snips of each kept line, starting from the shortest line, using
            // largest-area parts and the two-part look-ahead. The sheet area is the sum of the
            // line areas.
            Continue_Line_WIDTH_CUT(sheet.Lines[j], parts, MaxWay, TheSameWay);
            sheet.Parts_Sq = sheet.Parts_Sq + sheet.Lines[j].Parts_Sq;
        }


        // While some part fits the leftover strip, opens a new line as long as the longest such
        // part, fills it and shortens the strip. These lines are added to Lines but not to
        // Lines_index, and their area is not added to sheet.Parts_Sq.
        bool rtr = false;
        while (!rtr)
        {

            if (FastFindFirstPart(parts, sheet.Remain.L, sheet.Remain.W))
            {
                CLine NL = new CLine(); CSnip ns = new CSnip();
                NL.Snips = new List<CSnip>(); NL.PartIDs = new List<int>(); NL.Parts_Crds = new List<Crd>();


                // Max_L true makes a turnable part lie with its longer side along the line when
                // both orientations fit.
                int PartID = Find_LENGTH_part(parts, sheet.Remain.L, sheet.Remain.W, true);

                int ID_1, LD_1, WD_1;
                Get_ID_LD_WD(parts, PartID, out ID_1, out LD_1, out WD_1);
                {
                    NL.W = sheet.Remain.W;
                    NL.L = LD_1;
                    ns.CRD = new Crd(); ns.CRD.X = 0; ns.CRD.Y = 0;
                    ns.L = NL.L; ns.W = NL.W;
                    NL.Snips.Add(ns);
                    int Small_Snip_Id = FindSmallSnip(NL.Snips, parts);
                    Place_Part_to_Line(NL, parts, PartID, Small_Snip_Id, true);
                    Continue_Line_WIDTH_CUT(NL, parts, MaxWay, true);
                    // The strip shrinks by the blade B, not CutnessSize, plus the line's length.
                    // The loop ends when FastFindFirstPart finds nothing that fits the strip.
                    sheet.Remain.L = sheet.Remain.L - B - NL.L;

                    sheet.Lines.Add(NL);
                }



            }
            else
            {
                rtr = true;
            }
        }






        return sheet;
    }

    /// <summary>
    /// Produces candidate lines for a line length LL and width LW. Each round takes the longest
    /// fitting part and builds line variants from it: a same-length stack or a single part, each
    /// with two fill styles, plus variants in its other orientation when it can turn. The best
    /// variant is kept and its parts are reserved in Plased. When nothing fits the length that is
    /// left, the length resets to LL and generation continues, so the candidates can exceed one
    /// sheet.
    /// </summary>
    private List<CLine> GetCLines_WIDTH_CUT(List<CPart> parts, int LL, int LW, int GAP, bool OptiON)
    {
        double sTime = DateTime.Now.TimeOfDay.TotalMilliseconds;

        List<CLine> Ls = new List<CLine>();
        CLine nL, nL1, nL2, nNL, nNL1, nNL2, nNL3, nL3;
        int fpartID = -1;
        // Full size, kept for resetting startLL and startLW when the current run of lines is used
        // up.
        int CLL = LL, CLW = LW;

        int iterations = 0;

        bool check = false;

        int startLL = CLL, startLW = CLW;

        while (!check && iterations < LINES_LIMIT)
        {
            iterations++;

            nL = null; nL1 = null; nL2 = null; nNL = null; nNL1 = null; nNL2 = null; nNL3 = null; nL3 = null;

            // Returns an encoded ID, turned when the longer side fits best along the line. It
            // returns -1 when nothing fits, which leaves nL null and ends the loop.
            fpartID = Find_LENGTH_part(parts, startLL, startLW, false);
            if (fpartID != -1)
            {
                {
                    // First variant: a stack of parts with the start part's length across the
                    // width (THE_SAME_MAX true), finished by longest-part filling. nL1 is the same
                    // stack before filling, and it is finished here by largest-area filling
                    // instead.
                    nL = MakeLine_WIDTH_CUT(parts, fpartID, startLL, startLW, true, false, OptiON, out nL1);

                    // MakeLine_WIDTH_CUT released every part it used. The stack parts in nL1 are
                    // marked placed again before it is continued, so they are not reused, and the
                    // whole line is then released.
                    SET_ON_Parts_in_Line(parts, nL1);
                    Continue_Line_WIDTH_CUT(nL1, parts, true, OptiON);
                    SET_OFF_Parts_in_Line(parts, nL1);
                    if (nL != null && nL1 != null)
                    {
                        // Keeps whichever of the two finishes packs more part area.
                        if (nL1.Parts_Sq > nL.Parts_Sq)
                        {
                            nL = nL1;
                        }
                    }

                    // Second variant: the start part alone, plus parts whose length exactly
                    // matches the smallest snip stacked into it, again with two finishes.
                    nL2 = MakeLine_WIDTH_CUT(parts, fpartID, startLL, startLW, false, false, OptiON, out nL3);

                    SET_ON_Parts_in_Line(parts, nL3);
                    Continue_Line_WIDTH_CUT(nL3, parts, true, OptiON);
                    SET_OFF_Parts_in_Line(parts, nL3);
                    if (nL2 != null && nL3 != null)
                    {
                        if (nL2.Parts_Sq < nL3.Parts_Sq)
                        {
                            nL2 = nL3;
                        }
                    }

                    if (nL != null && nL2 != null)
                    {
                        // Filling values are compared after scaling the difference by 100 and
                        // truncating, so differences under 0.01 either way count as a tie; on a
                        // tie the longer line wins.
                        if ((int)((nL.Filling - nL2.Filling) * 100) < 0)
                        {
                            nL = nL2;
                        }
                        else
                        {
                            if ((int)((nL.Filling - nL2.Filling) * 100) == 0)
                            {
                                if (nL.L < nL2.L)
                                {
                                    nL = nL2;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (nL == null && nL2 != null)
                        {
                            nL = nL2;
                        }
                    }
                }
                int fpartID_1;
                // fpartID is not -1 here, so this decodes it to the plain index into parts.
                if (fpartID >= -1) fpartID_1 = fpartID; else fpartID_1 = fpartID * -1 - 2;
                if (parts[fpartID_1].Turn == true)
                {
                    // Tries the other orientation only if it fits: a turned start needs the stored
                    // orientation to fit, and a stored start needs the turned one to fit.
                    if ((fpartID < -1 && startLL >= parts[fpartID_1].L && startLW >= parts[fpartID_1].W) || (fpartID > -1 && startLL >= parts[fpartID_1].W && startLW >= parts[fpartID_1].L))
                    {
                        // fpartID * -1 - 2 flips the encoding, so 3 becomes -5 and -5 becomes 3.
                        // These variants therefore start from the same part in the opposite
                        // orientation.
                        nNL = MakeLine_WIDTH_CUT(parts, fpartID * -1 - 2, startLL, startLW, true, false, OptiON, out nNL1);

                        SET_ON_Parts_in_Line(parts, nNL1);
                        Continue_Line_WIDTH_CUT(nNL1, parts, true, OptiON);
                        SET_OFF_Parts_in_Line(parts, nNL1);


                        nNL2 = MakeLine_WIDTH_CUT(parts, fpartID * -1 - 2, startLL, startLW, false, false, OptiON, out nNL3);

                        SET_ON_Parts_in_Line(parts, nNL3);
                        Continue_Line_WIDTH_CUT(nNL3, parts, true, OptiON);
                        SET_OFF_Parts_in_Line(parts, nNL3);
                    }
                    // Among the four other-orientation variants, the one with the most part area
                    // is kept; unless all three are present, nNL stays as it is.
                    if (nNL != null && nNL2 != null && nNL3 != null)
                    {
                        if (nNL1.Parts_Sq > nNL.Parts_Sq)
                        {
                            nNL = nNL1;
                        }
                        if (nNL2.Parts_Sq > nNL.Parts_Sq)
                        {
                            nNL = nNL2;
                        }
                        if (nNL3.Parts_Sq > nNL.Parts_Sq)
                        {
                            nNL = nNL3;
                        }
                    }
                }

                if (nL != null)
                {
                    if (nNL != null)
                    {
                        // The other orientation replaces the current best only when its Filling is
                        // higher at two-decimal precision; ties keep nL.
                        if ((int)((nL.Filling - nNL.Filling) * 100) < 0)
                        {
                            nL = nNL;
                        }
                    }
                }

            }
            if (nL != null)
            {
                // Reserving the chosen line's parts keeps later candidates from using the same
                // copies. GetCSheet_WIDTH_CUT later releases the lines it does not keep.
                SET_ON_Parts_in_Line(parts, nL);
                Ls.Add(nL);
                // The next candidate uses what is left of the length after this line and one gap.
                startLL = startLL - GAP - nL.L;
                if (!FastFindFirstPart(parts, startLL, startLW))
                {
                    // Resetting to full size starts a new run; if even the full size holds no
                    // remaining part, generation ends.
                    startLL = CLL; startLW = CLW;
                    if (!FastFindFirstPart(parts, startLL, startLW))
                    {
                        check = true;
                    }
                }


            }
            else
            {
                check = true;

            }

            //Если время израсходано, то стоп
            double dd = DateTime.Now.TimeOfDay.TotalMilliseconds - sTime;
            // dd is elapsed milliseconds, and the scaled, truncated value is positive only from a
            // tenth of a second past the limit. Example with limit 2.0: 2050 ms gives about 0.5,
            // which truncates to 0, so generation continues.
            if ((int)((dd / 1000.0 - TIME_GET_LINES_LIMIT) * 10) > 0)
            {
                check = true;
            }
        }

        return Ls;
    }

    /// <summary>
    /// Builds one trial line of width LW whose length is the start part's length in its encoded
    /// orientation, then places parts into it. It records PreCut as a copy taken before the fill
    /// step and then continues filling. All parts it placed are released before it returns, so
    /// Plased is as it was on entry and the caller must reserve the line itself.
    /// </summary>
    private CLine MakeLine_WIDTH_CUT(List<CPart> parts, int startPart, int LL, int LW, bool THE_SAME_MAX, bool MaxWay, bool OptiOn, out CLine PreCut)
    {
        CLine L = new CLine();
        CSnip s = new CSnip();
        L.Snips = new List<CSnip>(); L.PartIDs = new List<int>(); L.Parts_Crds = new List<Crd>();

        bool max_L = true;

        int ID_1, LD_1, WD_1;
        Get_ID_LD_WD(parts, startPart, out ID_1, out LD_1, out WD_1);
        {
            L.W = LW;
            // The start part fixes the line length, and every later part must fit within it.
            L.L = LD_1;
            s.CRD = new Crd(); s.CRD.X = 0; s.CRD.Y = 0;
            s.L = L.L; s.W = L.W;
            L.Snips.Add(s);
            int SID = 0;
            // Stack mode collects every remaining copy whose length, in some allowed orientation,
            // equals the start length, then picks a set to stack across the width.
            if (THE_SAME_MAX)
            {
                int mL;
                int LL_to_F;
                // min_in is the line width, so mL is the smaller of that width and the narrowest
                // matching part.
                List<int> fix = Get_Parts_with_FixLength(parts, LD_1, L.W, L.W, out mL, out LL_to_F);
                List<int> L_parts = GetStartParts_for_Line_WIDTH_CUT(parts, fix, L.W, mL);




                // With only the first snip present, this is 0 when any part fits. Each stacked
                // part has the snip's full length, so Place_Part_to_Line only narrows that snip
                // and SID stays valid.
                SID = FindSmallSnip(L.Snips, parts);

                for (int i = 0; i < L_parts.Count; i++)
                {
                    Place_Part_to_Line(L, parts, L_parts[i], SID, max_L);
                }
            }
            else
            {
                Place_Part_to_Line(L, parts, startPart, SID, max_L);

                bool TCcheck = false;
                int PROIWD = -1;
                // After the start part is placed, parts whose length exactly equals the chosen
                // snip's length are added until none is found. Each exact-length placement only
                // narrows that snip, so SID keeps pointing at it.
                SID = FindSmallSnip(L.Snips, parts);
                if (SID != -1)
                {
                    while (!TCcheck)
                    {
                        int ss_l = L.Snips[SID].L;
                        int ss_w = L.Snips[SID].W;
                        PROIWD = Find_THE_SAME_LENGTH_part(parts, ss_l, ss_w);
                        if (PROIWD != -1)
                        {
                            Place_Part_to_Line(L, parts, PROIWD, SID, max_L);
                        }
                        else
                        {
                            TCcheck = true;
                        }
                    }
                }
            }

        }


        // Snapshot taken before the fill step; the caller uses it as a second starting point with
        // a different finish.
        PreCut = CopyLine_WITHOUT_MARKS(L);


        Continue_Line_WIDTH_CUT(L, parts, MaxWay, OptiOn);



        // Undoes every Plased increment made while building, including those from the fill step.
        SET_OFF_Parts_in_Line(parts, L);

        return L;
    }

    /// <summary>
    /// Fills the line until no snip can hold any remaining part. Each pass takes the smallest
    /// usable snip and places one part, or a pair when OptiON finds a two-part choice with more
    /// area.
    /// </summary>
    private void Continue_Line_WIDTH_CUT(CLine LINE, List<CPart> parts, bool MaxWay, bool OptiON)
    {
        int id = -1;

        int SS = FindSmallSnip(LINE.Snips, parts);
        while (SS >= 0)
        {
            int SS_L = LINE.Snips[SS].L;
            int SS_W = LINE.Snips[SS].W;
            // MaxWay chooses by largest area; otherwise the part with the greatest length along
            // the line is chosen.
            if (MaxWay)
            {
                id = FindMaxSqPart(parts, SS_L, SS_W);
            }
            else
            {
                id = Find_LENGTH_part(parts, SS_L, SS_W, true);
            }

            if (id != -1)
            {
                if (OptiON)
                {
                    // Gets [id, -1] when id leaves usable space, a better pair when id would be
                    // the last part in the snip, or [-1, -1] when neither applies. Only a pair
                    // whose first entry differs from id is placed as two parts.
                    int[] _2parts_N = Check_part_for_last_in_Line(parts, SS_L, SS_W, true, id);
                    if (id != _2parts_N[0] && _2parts_N[0] != -1)
                    {
                        Place_2_Parts_to_Line(LINE, parts, _2parts_N, SS);
                    }
                    else
                    {
                        Place_Part_to_Line(LINE, parts, id, SS, true);
                    }
                }
                else
                {
                    Place_Part_to_Line(LINE, parts, id, SS, true);
                }
            }

            SS = FindSmallSnip(LINE.Snips, parts);
        }
    }

    /// <summary>
    /// Copies the dimensions, area and part lists, and builds new snip objects with their own
    /// coordinates, so later snip changes on either line do not reach the other.
    /// </summary>
    private CLine CopyLine_WITHOUT_MARKS(CLine LINE)
    {
        CLine nLine = new CLine() { Snips = new List<CSnip>(), PartIDs = new List<int>(), Parts_Crds = new List<Crd>(), L = LINE.L, W = LINE.W, Parts_Sq = LINE.Parts_Sq };
        for (int i = 0; i < LINE.PartIDs.Count; i++)
        {
            nLine.PartIDs.Add(LINE.PartIDs[i]); nLine.Parts_Crds.Add(LINE.Parts_Crds[i]);
        }

        for (int i = 0; i < LINE.Snips.Count; i++)
        {
            CSnip snip = new CSnip();
            snip.L = LINE.Snips[i].L; snip.W = LINE.Snips[i].W; snip.CRD = new Crd();
            snip.CRD.X = LINE.Snips[i].CRD.X; snip.CRD.Y = LINE.Snips[i].CRD.Y;

            nLine.Snips.Add(snip);
        }

        return nLine;
    }

    /// <summary>
    /// True when any part with copies left fits LO by WO as stored or, if turnable, turned.
    /// Non-positive sizes return false, so zeroed or overcut snips count as unusable.
    /// </summary>
    private bool FastFindFirstPart(List<CPart> parts, int LO, int WO)
    {
        bool check = false;

        if (LO <= 0 || WO <= 0) return check;
        for (int i = parts.Count - 1; i >= 0; i--)
        {


            if (parts[i].Plased < parts[i].Qty && ((LO >= parts[i].L && WO >= parts[i].W) || (parts[i].Turn && LO >= parts[i].W && WO >= parts[i].L)))
            {
                check = true;
                // Setting i to -1 ends the backward scan at the first match.
                i = -1;
            }
        }
        return check;
    }

    /// <summary>
    /// Returns the fitting part with the greatest length along the line (the LO direction), with
    /// ties going to larger area; the ID is encoded as turned when turning gives the chosen length.
    /// A turnable part that fits both ways has its longer side along the line when Max_L is set,
    /// otherwise its shorter side. A part that fits only one way is used that way.
    /// </summary>
    private int Find_LENGTH_part(List<CPart> parts, int LO, int WO, bool Max_L)
    {
        int maxLengthID = -1;
        int maxLength = 0;
        long maxLengthSq = 0;

        for (int i = 0; i < parts.Count; i++)
        {
            if (parts[i].Plased < parts[i].Qty)
            {
                if (parts[i].Turn == false)
                {
                    if (LO >= parts[i].L && WO >= parts[i].W)
                    {
                        if (parts[i].L > maxLength)
                        {
                            maxLengthSq = parts[i].Sq; maxLength = parts[i].L; maxLengthID = i;
                        }
                        else if (parts[i].L == maxLength)
                        {
                            if (parts[i].Sq > maxLengthSq)
                            {
                                maxLengthSq = parts[i].Sq; maxLength = parts[i].L; maxLengthID = i;
                            }
                        }
                    }
                }
                else
                {
                    // -1000 never exceeds maxLength, which starts at 0, so a part that fits
                    // neither way is never chosen.
                    int curVal = -1000;

                    // Example: a turnable 600 by 400 part in a 1000 by 700 space fits both ways.
                    // Max_L gives 600 and ID i; otherwise the value is 400 and the ID is -i-2,
                    // which Get_ID_LD_WD decodes to length 400 and width 600.
                    if (LO >= parts[i].L && WO >= parts[i].W && LO >= parts[i].W && WO >= parts[i].L)
                    {
                        if (Max_L)
                        {
                            if (parts[i].L >= parts[i].W)
                            {
                                curVal = parts[i].L;
                            }
                            else
                            {
                                curVal = parts[i].W;
                            }
                        }
                        else
                        {
                            if (parts[i].L >= parts[i].W)
                            {
                                curVal = parts[i].W;
                            }
                            else
                            {
                                curVal = parts[i].L;
                            }
                        }
                    }
                    else if (LO >= parts[i].L && WO >= parts[i].W && (LO < parts[i].W || WO < parts[i].L))
                    {
                        curVal = parts[i].L;
                    }
                    else if ((LO < parts[i].L || WO < parts[i].W) && LO >= parts[i].W && WO >= parts[i].L)
                    {
                        curVal = parts[i].W;
                    }

                    if (curVal > maxLength)
                    {
                        maxLengthSq = parts[i].Sq; maxLength = curVal;
                        // A square part stays in stored orientation, because its L equals the
                        // chosen value.
                        if (parts[i].L == curVal) maxLengthID = i;
                        else maxLengthID = -1 * i - 2;
                    }
                    else if (curVal == maxLength)
                    {
                        if (parts[i].Sq > maxLengthSq)
                        {
                            maxLengthSq = parts[i].Sq; maxLength = curVal;
                            if (parts[i].L == curVal) maxLengthID = i;
                            else maxLengthID = -1 * i - 2;
                        }
                    }
                }
            }
        }
        return maxLengthID;
    }

    /// <summary>
    /// Returns the largest-area part whose length along the line equals LO exactly and whose width
    /// fits WO, or -1. A turnable part is tried in stored orientation first and turned only if that
    /// does not match. Equal areas keep the earlier part.
    /// </summary>
    private int Find_THE_SAME_LENGTH_part(List<CPart> parts, int LO, int WO)
    {
        int maxValID = -1;
        long maxValSq = 0;

        for (int i = 0; i < parts.Count; i++)
        {
            if (parts[i].Plased < parts[i].Qty)
            {
                if (parts[i].Turn == false)
                {
                    if (LO == parts[i].L && WO >= parts[i].W)
                    {
                        if (parts[i].Sq > maxValSq)
                        {
                            maxValSq = parts[i].Sq; maxValID = i;
                        }
                    }
                }
                else if (parts[i].Turn == true)
                {
                    int _2curVal = -1;
                    if (LO == parts[i].L && WO >= parts[i].W)
                    {
                        _2curVal = parts[i].L;
                    }
                    else if (LO == parts[i].W && WO >= parts[i].L)
                    {
                        _2curVal = parts[i].W;
                    }

                    if (_2curVal > -1 && parts[i].Sq > maxValSq)
                    {
                        maxValSq = parts[i].Sq;
                        if (parts[i].L == _2curVal)
                        {
                            maxValID = i;
                        }
                        else
                        {
                            maxValID = -1 * i - 2;
                        }
                    }
                }
            }
        }

        return maxValID;

    }

    /// <summary>
    /// Places one encoded part at the origin of snip io and records its area, coordinate, ID and
    /// one Plased count. It then splits the snip with a guillotine cut. The snip at io is resized
    /// in place and at most one new snip is appended, so existing snip indexes stay valid. A part
    /// larger than the snip leaves the snip unchanged.
    /// </summary>
    private void Place_Part_to_Line(CLine line, List<CPart> parts, int part_id, int io, bool _rez)
    {
        int ID1, LD1, WD1;
        Get_ID_LD_WD(parts, part_id, out ID1, out LD1, out WD1);

        line.Parts_Sq = line.Parts_Sq + parts[ID1].Sq;


        Crd nCrd = new Crd();
        nCrd.X = line.Snips[io].CRD.X; nCrd.Y = line.Snips[io].CRD.Y; nCrd.id_in_order = parts[ID1].iD_in_Order;
        line.Parts_Crds.Add(nCrd);
        line.PartIDs.Add(part_id);
        parts[ID1].Plased++;



        int SNIP_L = line.Snips[io].L, SNIP_W = line.Snips[io].W;
        // When the part is smaller in both directions, two pieces remain: one beyond the part
        // along the length and one beside it along the width. Which piece takes the full side
        // depends on whether any part fits the full-size piece.
        if (SNIP_L > LD1 && SNIP_W > WD1)
        {
            // Example with a 1000 by 600 snip, a 400 by 250 part and B 4: the piece beyond is 596
            // by 600 at X + 404, and the snip becomes 400 by 346 at Y + 254. If nothing fits 596
            // by 600, the piece beyond is 596 by 250 and the snip becomes 1000 by 346.
            if (_rez)
            {
                int _rez_L = SNIP_L - LD1 - B, _rez_W = SNIP_W, _rez_X = line.Snips[io].CRD.X + LD1 + B, _rez_Y = line.Snips[io].CRD.Y;

                if (FastFindFirstPart(parts, _rez_L, _rez_W))
                {
                    CSnip first = Create_CSnip(_rez_X, _rez_Y, _rez_L, _rez_W);
                    line.Snips.Add(first);
                    Resize_CSnip(line.Snips[io], line.Snips[io].CRD.X, line.Snips[io].CRD.Y + WD1 + B, LD1, SNIP_W - (WD1 + B));
                }
                else
                {
                    CSnip second = Create_CSnip(_rez_X, _rez_Y, _rez_L, WD1);
                    line.Snips.Add(second);
                    Resize_CSnip(line.Snips[io], line.Snips[io].CRD.X, line.Snips[io].CRD.Y + WD1 + B, SNIP_L, SNIP_W - (WD1 + B));
                }
            }
            else
            {
                // Mirror of the branch above: the piece beside the part along the width is tested
                // at full length first.
                int _rez_L = SNIP_L, _rez_W = SNIP_W - WD1 - B, _rez_X = line.Snips[io].CRD.X, _rez_Y = line.Snips[io].CRD.Y + WD1 + B;

                if (FastFindFirstPart(parts, _rez_L, _rez_W))
                {
                    CSnip first = Create_CSnip(_rez_X, _rez_Y, _rez_L, _rez_W);
                    line.Snips.Add(first);
                    Resize_CSnip(line.Snips[io], line.Snips[io].CRD.X + LD1 + B, line.Snips[io].CRD.Y, SNIP_L - (LD1 + B), WD1);
                }
                else
                {
                    CSnip second = Create_CSnip(_rez_X, _rez_Y, LD1, _rez_W);
                    line.Snips.Add(second);
                    Resize_CSnip(line.Snips[io], line.Snips[io].CRD.X + LD1 + B, line.Snips[io].CRD.Y, SNIP_L - (LD1 + B), SNIP_W);
                }
            }
        }
        else if (LD1 == SNIP_L && WD1 < SNIP_W)
        {
            // Exact length: the snip keeps its length and moves past the part and the blade along
            // the width. A gap narrower than the blade leaves a non-positive width, which
            // FastFindFirstPart treats as unusable.
            Resize_CSnip(line.Snips[io], line.Snips[io].CRD.X, line.Snips[io].CRD.Y + WD1 + B, SNIP_L, SNIP_W - (WD1 + B));
        }

        else if (LD1 < SNIP_L && WD1 == SNIP_W)
        {
            // Exact width: the snip keeps its width and moves past the part along the length.
            Resize_CSnip(line.Snips[io], line.Snips[io].CRD.X + LD1 + B, line.Snips[io].CRD.Y, SNIP_L - (LD1 + B), SNIP_W);
        }

        else if (LD1 == SNIP_L && WD1 == SNIP_W)
        {

            // Exact fit: the snip stays in the list with zero size, so FindSmallSnip skips it.
            Resize_CSnip(line.Snips[io], line.Snips[io].CRD.X, line.Snips[io].CRD.Y, 0, 0);
        }
    }

    /// <summary>
    /// Places a first part at the snip origin and, when present, a second part either beyond it
    /// along the length (negative layout codes) or beside it along the width (positive codes). For
    /// each direction that fits, several ways of cutting the leftover space are scored by
    /// GetSqPartsForSnips. The direction leaving less unfillable area wins. Snip io is resized and
    /// one or two snips are appended to match the chosen code.
    /// </summary>
    private void Place_2_Parts_to_Line(CLine line, List<CPart> parts, int[] _2parts, int io)
    {


        int ail = line.Snips[io].L;
        int aiw = line.Snips[io].W;
        int aix = line.Snips[io].CRD.X;
        int aiy = line.Snips[io].CRD.Y;
        int w_to2L = (ail - B) / 2;
        int w_to2W = (aiw - B) / 2;

        int L1, W1;
        int L2 = 0, W2 = 0;

        // Both IDs use the turned encoding; L1, W1 and L2, W2 are sizes in the orientation to be
        // placed.
        int ID = _2parts[0];
        int ID2 = _2parts[1];
        if (ID >= 0)
        {
            L1 = parts[ID].L; W1 = parts[ID].W;
        }
        else
        {
            ID = ID * -1 - 2;
            L1 = parts[ID].W; W1 = parts[ID].L;
        }
        line.Parts_Sq = line.Parts_Sq + parts[ID].Sq;
        if (ID2 != -1)
        {
            if (ID2 >= 0)
            {
                L2 = parts[ID2].L; W2 = parts[ID2].W;
            }
            else
            {
                ID2 = ID2 * -1 - 2;
                L2 = parts[ID2].W; W2 = parts[ID2].L;
            }
            line.Parts_Sq = line.Parts_Sq + parts[ID2].Sq;

        }




        // The first part goes at the snip origin and is counted before the layouts are scored.
        Crd item_crd1 = new Crd();
        item_crd1.X = line.Snips[io].CRD.X; item_crd1.Y = line.Snips[io].CRD.Y; item_crd1.id_in_order = parts[ID].iD_in_Order;
        line.Parts_Crds.Add(item_crd1);
        line.PartIDs.Add(_2parts[0]);
        parts[ID].Plased++;


        if (ID2 != -1)
        {
            // CLL1 by CLW1 is the space beyond the first part along the length, and CLL2 by CLW2
            // is the space beside it along the width. TOPP and LEFTT record whether the second
            // part fits each.
            int CLL1 = ail - B - L1;
            int CLW1 = aiw;
            int CLL2 = ail;
            int CLW2 = aiw - B - W1;
            bool TOPP = false;
            bool LEFTT = false;
            if (L2 <= CLL1 && W2 <= CLW1)
            {
                TOPP = true;
            }
            if (L2 <= CLL2 && W2 <= CLW2)
            {
                LEFTT = true;
            }

            int need1 = -1;
            int need2 = -1;


            // Both estimates start as the snip's Sq minus both parts' areas. Each branch then
            // subtracts the area its best cut pattern could still fill, which leaves an estimate
            // of unusable area.
            long Parts_with_cutt_needed = line.Snips[io].Sq - parts[ID].Sq - parts[ID2].Sq;
            long Parts_with_cutt_needed1 = line.Snips[io].Sq - parts[ID].Sq - parts[ID2].Sq;

            // Second part beyond the first along the length. When the first part is wider, four
            // cut patterns of the three leftover pieces are scored. Patterns 1 and 2 form one
            // group and patterns 3 and 4 another; the better of each group is kept, and the higher
            // of the two survivors wins.
            if (TOPP)
            {
                if (W1 > W2)
                {
                    int SL11 = ail, SW11 = aiw - W1 - B, SL12 = L2, SW12 = W1 - W2 - B, SL13 = ail - L1 - L2 - 2 * B, SW13 = W1;
                    long needsq1 = GetSqPartsForSnips(parts, SL11, SW11, SL12, SW12, SL13, SW13);

                    SL11 = L1; SW11 = aiw - W1 - B; SL12 = L2; SW12 = aiw - W2 - B; SL13 = ail - L1 - L2 - 2 * B; SW13 = aiw;
                    long needsq2 = GetSqPartsForSnips(parts, SL11, SW11, SL12, SW12, SL13, SW13);

                    SL11 = L1; SW11 = aiw - W1 - B; SL12 = ail - L1 - B; SW12 = aiw - W2 - B; SL13 = ail - L1 - L2 - 2 * B; SW13 = W2;
                    long needsq3 = GetSqPartsForSnips(parts, SL11, SW11, SL12, SW12, SL13, SW13);

                    SL11 = ail; SW11 = aiw - W1 - B; SL12 = ail - L1 - B; SW12 = W1 - W2 - B; SL13 = ail - L1 - L2 - 2 * B; SW13 = W2;
                    long needsq4 = GetSqPartsForSnips(parts, SL11, SW11, SL12, SW12, SL13, SW13);

                    int crd1 = -1; int crd2 = -1;

                    // A pattern scoring 0 is chosen only when its partner also scores 0; equal
                    // nonzero scores keep the lower code.
                    if (needsq1 == 0 && needsq2 == 0)
                    {
                        crd1 = -1;
                    }
                    else if (needsq1 != 0 && needsq2 == 0)
                    {
                        crd1 = 1;
                    }
                    else if (needsq1 == 0 && needsq2 != 0)
                    {
                        crd1 = 2;
                        needsq1 = needsq2;
                    }
                    else if (needsq1 != 0 && needsq2 != 0)
                    {
                        if (needsq1 >= needsq2)
                        {
                            crd1 = 1;
                        }
                        else
                        {
                            crd1 = 2;
                            needsq1 = needsq2;
                        }
                    }

                    if (needsq3 == 0 && needsq4 == 0)
                    {
                        crd2 = -1;
                    }
                    else if (needsq3 != 0 && needsq4 == 0)
                    {
                        crd2 = 3;
                    }
                    else if (needsq3 == 0 && needsq4 != 0)
                    {
                        crd2 = 4;
                        needsq3 = needsq4;
                    }
                    else if (needsq3 != 0 && needsq4 != 0)
                    {
                        if (needsq3 >= needsq4)
                        {
                            crd2 = 3;
                        }
                        else
                        {
                            crd2 = 4;
                            needsq3 = needsq4;
                        }
                    }


                    // If every pattern scores 0, pattern 1 is used with nothing subtracted.
                    // Otherwise the group with the higher score wins, and ties go to patterns 1
                    // and 2.
                    if (crd1 == -1 && crd2 == -1)
                    {
                        crd1 = 1;
                        needsq1 = needsq1;
                    }
                    else if (crd1 != -1 && crd2 == -1)
                    {
                        crd1 = crd1;
                        needsq1 = needsq1;
                    }
                    else if (crd1 == -1 && crd2 != -1)
                    {
                        crd1 = crd2;
                        needsq1 = needsq3;
                    }
                    else if (crd1 != -1 && crd2 != -1 && needsq1 < needsq3)
                    {
                        crd1 = crd2;
                        needsq1 = needsq3;
                    }

                    Parts_with_cutt_needed = Parts_with_cutt_needed - needsq1;

                    need1 = crd1;
                }
                else
                {
                    // When the first part is not wider, only patterns 5 and 6 are scored, the
                    // first using just two leftover pieces because its third size is 0. With no
                    // score, pattern 5 is used and nothing is subtracted.
                    int SL11 = ail, SW11 = aiw - W1 - B, SL12 = ail - L1 - L2 - 2 * B, SW12 = W1, SL13 = 0, SW13 = 0;
                    long needsq1 = GetSqPartsForSnips(parts, SL11, SW11, SL12, SW12, SL13, SW13);

                    SL11 = L1; SW11 = aiw - W1 - B; SL12 = L2; SW12 = aiw - W2 - B; SL13 = ail - L1 - L2 - 2 * B; SW13 = aiw;
                    long needsq2 = GetSqPartsForSnips(parts, SL11, SW11, SL12, SW12, SL13, SW13);

                    int crd1 = -1;
                    if (needsq1 == 0 && needsq2 == 0)
                    {
                        crd1 = -1;
                    }
                    else if (needsq1 != 0 && needsq2 == 0)
                    {
                        crd1 = 5;
                    }
                    else if (needsq1 == 0 && needsq2 != 0)
                    {
                        crd1 = 6;
                        needsq1 = needsq2;
                    }
                    else if (needsq1 != 0 && needsq2 != 0)
                    {
                        if (needsq1 >= needsq2)
                        {
                            crd1 = 5;
                        }
                        else
                        {
                            crd1 = 6;
                            needsq1 = needsq2;
                        }
                    }
                    if (crd1 == -1)
                    {
                        needsq1 = 0;
                        crd1 = 5;
                    }
                    Parts_with_cutt_needed = Parts_with_cutt_needed - needsq1;

                    need1 = crd1;
                }
            }
            // Second part beside the first along the width. The scoring is the same as above with
            // lengths and widths trading roles, and it yields positive codes 1 to 6.
            if (LEFTT)
            {
                if (L1 > L2)
                {
                    int SL21 = ail - L1 - B, SW21 = aiw, SL22 = L1 - L2 - B, SW22 = W2, SL23 = L1, SW23 = aiw - W1 - W2 - 2 * B;
                    long needsq1 = GetSqPartsForSnips(parts, SL21, SW21, SL22, SW22, SL23, SW23);

                    SL21 = ail - L1 - B; SW21 = aiw; SL22 = L1 - L2 - B; SW22 = aiw - W1 - B; SL23 = L2; SW23 = aiw - W1 - W2 - 2 * B;
                    long needsq2 = GetSqPartsForSnips(parts, SL21, SW21, SL22, SW22, SL23, SW23);


                    SL21 = ail - L1 - B; SW21 = W1; SL22 = ail - L2 - B; SW22 = W2; SL23 = ail; SW23 = aiw - W1 - W2 - 2 * B;
                    long needsq3 = GetSqPartsForSnips(parts, SL21, SW21, SL22, SW22, SL23, SW23);

                    SL21 = ail - L1 - B; SW21 = W1; SL22 = ail - L2 - B; SW22 = aiw - W1 - B; SL23 = L2; SW23 = aiw - W1 - W2 - 2 * B;
                    long needsq4 = GetSqPartsForSnips(parts, SL21, SW21, SL22, SW22, SL23, SW23);

                    int crd1 = -1; int crd2 = -1;

                    if (needsq1 == 0 && needsq2 == 0)
                    {
                        crd1 = -1;
                    }
                    else if (needsq1 != 0 && needsq2 == 0)
                    {
                        crd1 = 1;
                    }
                    else if (needsq1 == 0 && needsq2 != 0)
                    {
                        crd1 = 2;
                        needsq1 = needsq2;
                    }
                    else if (needsq1 != 0 && needsq2 != 0)
                    {
                        if (needsq1 >= needsq2)
                        {
                            crd1 = 1;
                        }
                        else
                        {
                            crd1 = 2;
                            needsq1 = needsq2;
                        }
                    }

                    if (needsq3 == 0 && needsq4 == 0)
                    {
                        crd2 = -1;
                    }
                    else if (needsq3 != 0 && needsq4 == 0)
                    {
                        crd2 = 3;
                    }
                    else if (needsq3 == 0 && needsq4 != 0)
                    {
                        crd2 = 4;
                        needsq3 = needsq4;
                    }
                    else if (needsq3 != 0 && needsq4 != 0)
                    {
                        if (needsq3 >= needsq4)
                        {
                            crd2 = 3;
                        }
                        else
                        {
                            crd2 = 4;
                            needsq3 = needsq4;
                        }
                    }

                    if (crd1 == -1 && crd2 == -1)
                    {
                        crd1 = 1;
                        needsq1 = needsq1;
                    }
                    else if (crd1 != -1 && crd2 == -1)
                    {
                        crd1 = crd1;
                        needsq1 = needsq1;
                    }
                    else if (crd1 == -1 && crd2 != -1)
                    {
                        crd1 = crd2;
                        needsq1 = needsq3;
                    }
                    else if (crd1 != -1 && crd2 != -1 && needsq1 < needsq3)
                    {
                        crd1 = crd2;
                        needsq1 = needsq3;
                    }


                    Parts_with_cutt_needed1 = Parts_with_cutt_needed1 - needsq1;

                    need2 = crd1;
                }
                else
                {
                    int SL21 = ail - L1 - B, SW21 = aiw, SL22 = L2, SW22 = aiw - W1 - W2 - 2 * B, SL23 = 0, SW23 = 0;
                    long needsq1 = GetSqPartsForSnips(parts, SL21, SW21, SL22, SW22, SL23, SW23);

                    SL21 = ail - L1 - B; SW21 = W1; SL22 = ail - L1 - B; SW22 = W2; SL23 = ail; SW23 = aiw - W1 - W2 - 2 * B;
                    long needsq2 = GetSqPartsForSnips(parts, SL21, SW21, SL22, SW22, SL23, SW23);

                    int crd1 = -1;
                    if (needsq1 == 0 && needsq2 == 0)
                    {
                        crd1 = -1;
                    }
                    else if (needsq1 != 0 && needsq2 == 0)
                    {
                        crd1 = 5;
                    }
                    else if (needsq1 == 0 && needsq2 != 0)
                    {
                        crd1 = 6;
                        needsq1 = needsq2;
                    }
                    else if (needsq1 != 0 && needsq2 != 0)
                    {
                        if (needsq1 >= needsq2)
                        {
                            crd1 = 5;
                        }
                        else
                        {
                            crd1 = 6;
                            needsq1 = needsq2;
                        }
                    }
                    if (crd1 == -1)
                    {
                        needsq1 = 0;
                        crd1 = 5;
                    }
                    Parts_with_cutt_needed1 = Parts_with_cutt_needed1 - needsq1;

                    need2 = crd1;
                }

            }


            // If neither fit test passed, DONE stays 1. If both passed, the smaller unusable
            // estimate wins. On a tie, the along-width layout is used when the snip is at least as
            // long as it is wide, otherwise the along-length one.
            int DONE = 1;

            if ((TOPP & LEFTT))
            {
                if (Parts_with_cutt_needed1 == Parts_with_cutt_needed)
                {
                    if (ail >= aiw)
                    {
                        DONE = need2;
                    }
                    else
                    {
                        DONE = need1 * -1;
                    }
                }
                else if (Parts_with_cutt_needed1 < Parts_with_cutt_needed)
                {
                    DONE = need2;
                }
                else
                {
                    DONE = need1 * -1;
                }
            }
            else if (TOPP)
            {
                DONE = need1 * -1;
            }
            else if (LEFTT)
            {
                DONE = need2;
            }

            Crd item_crd2 = new Crd();
            // Negative codes put the second part beyond the first along the length and positive
            // codes put it beside the first along the width, each past one blade.
            if (DONE < 0)
            {
                item_crd2.X = aix + L1 + B; item_crd2.Y = aiy;
            }
            else
            {
                item_crd2.X = aix; item_crd2.Y = aiy + W1 + B;
            }
            item_crd2.id_in_order = parts[ID2].iD_in_Order;
            line.Parts_Crds.Add(item_crd2);
            line.PartIDs.Add(_2parts[1]);
            parts[ID2].Plased++;

            // Each case reshapes snip io and appends the leftover pieces laid out for that code.
            switch (DONE)
            {
                case -1:
                    Resize_CSnip(line.Snips[io], aix, aiy + W1 + B, ail, aiw - W1 - B);

                    line.Snips.Add(Create_CSnip(aix + L1 + B, aiy + W2 + B, L2, W1 - W2 - B));
                    line.Snips.Add(Create_CSnip(aix + L1 + L2 + 2 * B, aiy, ail - L1 - L2 - 2 * B, W1));
                    break;
                case -2:
                    Resize_CSnip(line.Snips[io], aix, aiy + W1 + B, L1, aiw - W1 - B);

                    line.Snips.Add(Create_CSnip(aix + L1 + B, aiy + W2 + B, L2, aiw - W2 - B));
                    line.Snips.Add(Create_CSnip(aix + L1 + L2 + 2 * B, aiy, ail - L1 - L2 - 2 * B, aiw));
                    break;
                case -3:
                    Resize_CSnip(line.Snips[io], aix, aiy + W1 + B, L1, aiw - W1 - B);

                    line.Snips.Add(Create_CSnip(aix + L1 + B, aiy + W2 + B, ail - L1 - B, aiw - W2 - B));
                    line.Snips.Add(Create_CSnip(aix + L1 + L2 + 2 * B, aiy, ail - L1 - L2 - 2 * B, W2));
                    break;
                case -4:
                    Resize_CSnip(line.Snips[io], aix, aiy + W1 + B, ail, aiw - W1 - B);

                    line.Snips.Add(Create_CSnip(aix + L1 + B, aiy + W2 + B, ail - L1 - B, W1 - W2 - B));
                    line.Snips.Add(Create_CSnip(aix + L1 + L2 + 2 * B, aiy, ail - L1 - L2 - 2 * B, W2));
                    break;
                case -5:
                    Resize_CSnip(line.Snips[io], aix, aiy + W1 + B, ail, aiw - W1 - B);
                    line.Snips.Add(Create_CSnip(aix + L1 + L2 + 2 * B, aiy, ail - L1 - L2 - 2 * B, W1));
                    break;

                case -6:
                    Resize_CSnip(line.Snips[io], aix, aiy + W1 + B, L1, aiw - W1 - B);

                    line.Snips.Add(Create_CSnip(aix + L1 + B, aiy + W2 + B, L2, aiw - W2 - B));
                    line.Snips.Add(Create_CSnip(aix + L1 + L2 + 2 * B, aiy, ail - L1 - L2 - 2 * B, aiw));
                    break;
                case 1:
                    Resize_CSnip(line.Snips[io], aix + L1 + B, aiy, ail - L1 - B, aiw);
                    line.Snips.Add(Create_CSnip(aix + L2 + B, aiy + W1 + B, L1 - L2 - B, W2));
                    line.Snips.Add(Create_CSnip(aix, aiy + W1 + W2 + 2 * B, L1, aiw - W1 - W2 - 2 * B));
                    break;
                case 2:
                    Resize_CSnip(line.Snips[io], aix + L1 + B, aiy, ail - L1 - B, aiw);
                    line.Snips.Add(Create_CSnip(aix + L2 + B, aiy + W1 + B, L1 - L2 - B, aiw - W1 - B));
                    line.Snips.Add(Create_CSnip(aix, aiy + W1 + W2 + 2 * B, L2, aiw - W1 - W2 - 2 * B));
                    break;
                case 3:
                    Resize_CSnip(line.Snips[io], aix + L1 + B, aiy, ail - L1 - B, W1);
                    line.Snips.Add(Create_CSnip(aix + L2 + B, aiy + W1 + B, ail - L2 - B, W2));
                    line.Snips.Add(Create_CSnip(aix, aiy + W1 + W2 + 2 * B, ail, aiw - W1 - W2 - 2 * B));
                    break;

                case 4:
                    Resize_CSnip(line.Snips[io], aix + L1 + B, aiy, ail - L1 - B, W1);
                    line.Snips.Add(Create_CSnip(aix + L2 + B, aiy + W1 + B, ail - L2 - B, aiw - W1 - B));
                    line.Snips.Add(Create_CSnip(aix, aiy + W1 + W2 + 2 * B, L2, aiw - W1 - W2 - 2 * B));
                    break;

                case 5:
                    Resize_CSnip(line.Snips[io], aix + L1 + B, aiy, ail - L1 - B, aiw);
                    line.Snips.Add(Create_CSnip(aix, aiy + W1 + W2 + 2 * B, L2, aiw - W1 - W2 - 2 * B));
                    break;

                case 6:
                    Resize_CSnip(line.Snips[io], aix + L1 + B, aiy, ail - L1 - B, W1);
                    line.Snips.Add(Create_CSnip(aix + L2 + B, aiy + W1 + B, ail - L2 - B, W2));
                    line.Snips.Add(Create_CSnip(aix, aiy + W1 + W2 + 2 * B, ail, aiw - W1 - W2 - 2 * B));
                    break;

            }
        }
        else
        {
            // Single part: two patterns are scored. Pattern 1 limits the piece beside the part
            // along the width to the part's length and gives the piece beyond the full width;
            // pattern 2 does the reverse. The higher score wins, and a tie or no score gives
            // pattern 1.
            int SL1 = L1, SW1 = aiw - W1 - B, SL2 = ail - L1 - B, SW2 = aiw;
            long needsq1 = GetSqPartsForSnips(parts, SL1, SW1, SL2, SW2, 0, 0);

            SL1 = ail; SW1 = aiw - W1 - B; SL2 = ail - L1 - B; SW2 = W1;
            long needsq2 = GetSqPartsForSnips(parts, SL1, SW1, SL2, SW2, 0, 0);

            int DONE = -1;
            if (needsq1 == 0 && needsq2 == 0)
            {
                DONE = -1;
            }
            else if (needsq1 != 0 && needsq2 == 0)
            {
                DONE = 1;
            }
            else if (needsq1 == 0 && needsq2 != 0)
            {
                DONE = 2;
            }
            else if (needsq1 != 0 && needsq2 != 0)
            {
                if (needsq1 >= needsq2)
                {
                    DONE = 1;
                }
                else
                {
                    DONE = 2;
                }
            }
            if (DONE == -1)
            {
                DONE = 1;
            }

            switch (DONE)
            {
                case 1:
                    Resize_CSnip(line.Snips[io], aix, aiy + W1 + B, L1, aiw - W1 - B);
                    line.Snips.Add(Create_CSnip(aix + L1 + B, aiy, ail - L1 - B, aiw));
                    break;
                case 2:
                    Resize_CSnip(line.Snips[io], aix, aiy + W1 + B, ail, aiw - W1 - B);
                    line.Snips.Add(Create_CSnip(aix + L1 + B, aiy, ail - L1 - B, W1));
                    break;
                default:
                    Resize_CSnip(line.Snips[io], aix, aiy + W1 + B, L1, aiw - W1 - B);
                    line.Snips.Add(Create_CSnip(aix + L1 + B, aiy, ail - L1 - B, aiw));
                    break;
            }
        }
    }

    /// <summary>
    /// Decides whether part id should stay a single choice for an LO by WO snip. If some part could
    /// still fit either leftover arrangement after id is placed, it returns [id, -1]. If id would
    /// be the last part in the snip, it asks Find_2_Parts for the best pair and returns that pair
    /// when its area beats id alone, otherwise [-1, -1].
    /// </summary>
    private int[] Check_part_for_last_in_Line(List<CPart> parts, int LO, int WO, bool rez, int id)
    {
        int[] return_darr = new int[2];
        return_darr[0] = -1;
        return_darr[1] = -1;


        int LD1, WD1;
        int ID1;
        if (id >= 0)
        {
            LD1 = parts[id].L; WD1 = parts[id].W; ID1 = id;
        }
        else
        {
            ID1 = id * -1 - 2;
            LD1 = parts[ID1].W; WD1 = parts[ID1].L;
        }
        long Part_sq = parts[ID1].Sq;



        // First arrangement: the piece beside the part along the width, limited to the part's
        // length, and the piece beyond it along the length at full width.
        int hCLL1 = LD1, hCLW2 = WO - WD1 - B;
        int hCLL2 = LO - LD1 - B, hCLW1 = WO;


        bool stop1 = false, stop2 = false;
        // Pieces below the minL and minW floors are not searched.
        if (hCLL1 >= minL && hCLW2 >= minW)
        {
            stop1 = FastFindFirstPart(parts, hCLL1, hCLW2);
        }

        if (hCLL2 >= minL && hCLW1 >= minW)
        {

            stop2 = FastFindFirstPart(parts, hCLL2, hCLW1);
        }

        if (stop1 || stop2)
        {
            return_darr[0] = id;
        }
        else
        {
            // Second arrangement: the piece beyond the part, limited to the part's width, and the
            // piece beside it at full length.
            hCLL1 = LO - LD1 - B; hCLW2 = WD1;
            hCLL2 = LO; hCLW1 = WO - WD1 - B;


            stop1 = false; stop2 = false;
            if (hCLL1 >= minL && hCLW2 >= minW)
            {
                stop1 = FastFindFirstPart(parts, hCLL1, hCLW2);
            }

            if (hCLL2 >= minL && hCLW1 >= minW)
            {

                stop2 = FastFindFirstPart(parts, hCLL2, hCLW1);
            }

            if (stop1 || stop2)
            {
                return_darr[0] = id;
            }
            else
            {
                int[] iarr = Find_2_Parts(parts, LO, WO);
                long sq1 = 0;
                if (iarr[0] != -1)
                {
                    // Entries below -1 are decoded so the area of the underlying part is added.
                    if (iarr[0] < -1) sq1 = sq1 + parts[iarr[0] * -1 - 2].Sq;
                    else sq1 = sq1 + parts[iarr[0]].Sq;
                }
                if (iarr[1] != -1)
                {
                    if (iarr[1] < -1) sq1 = sq1 + parts[iarr[1] * -1 - 2].Sq;
                    else sq1 = sq1 + parts[iarr[1]].Sq;
                }

                // The pair must have strictly larger total area; an equal pair does not replace
                // the single part.
                if (sq1 > Part_sq)
                {
                    return_darr = iarr;
                }
            }
        }

        return return_darr;
    }

    private CSnip Create_CSnip(int X, int Y, int length, int width)
    {
        CSnip result = new CSnip();
        result.L = length; result.W = width;
        result.CRD = new Crd(); result.CRD.X = X; result.CRD.Y = Y;

        return result;
    }

    /// <summary>
    /// Changes the snip in place, so it keeps its index in the line's snip list.
    /// </summary>
    private void Resize_CSnip(CSnip snip, int X, int Y, int length, int width)
    {
        snip.L = length; snip.W = width;
        snip.CRD.X = X; snip.CRD.Y = Y;
    }

    /// <summary>
    /// Estimates how much area could still be filled from up to three leftover pieces by taking,
    /// for each piece, the largest-area part that fits. Parts picked for the first two pieces are
    /// counted in Plased while the later pieces are searched, so a last copy is not counted twice;
    /// the counts are restored before returning. Pieces below the floors or with a non-positive
    /// side add nothing.
    /// </summary>
    private long GetSqPartsForSnips(List<CPart> parts, int LO1, int WO1, int LO2, int WO2, int LO3, int WO3)
    {
        long result = 0;
        int id1 = -1, id2 = -1, id3 = -1;
        if (LO1 >= minL && WO1 >= minW)
        {
            id1 = FindMaxSqPart(parts, LO1, WO1);
            if (id1 != -1)
            {
                if (id1 < -1) id1 = id1 * -1 - 2;
                result += parts[id1].Sq;
            }
        }
        // The third piece's part is not counted, because no piece is searched after it.
        if (id1 != -1)
        {
            parts[id1].Plased++;
        }

        if (LO2 >= minL && WO2 >= minW)
        {
            id2 = FindMaxSqPart(parts, LO2, WO2);
            if (id2 != -1)
            {
                if (id2 < -1) id2 = id2 * -1 - 2;
                result += parts[id2].Sq;
            }
        }

        if (id2 != -1)
        {
            parts[id2].Plased++;
        }

        if (LO3 >= minL && WO3 >= minW)
        {
            id3 = FindMaxSqPart(parts, LO3, WO3);
            if (id3 != -1)
            {
                if (id3 < -1) id3 = id3 * -1 - 2;
                result += parts[id3].Sq;
            }
        }
        if (id1 != -1)
        {
            parts[id1].Plased--;
        }

        if (id2 != -1)
        {
            parts[id2].Plased--;
        }
        return result;
    }

    /// <summary>
    /// Returns the available part with the largest area that fits LO by WO. The stored orientation
    /// is used when it fits, and the turned encoding only otherwise. It returns -1 when nothing
    /// fits or a size is not positive. Equal areas keep the earlier part.
    /// </summary>
    private int FindMaxSqPart(List<CPart> parts, int LO, int WO)
    {
        int maxSqPartID = -1; long maxSqPartSq = 0;

        if (LO > 0 && WO > 0)
        {
            for (int i = 0; i < parts.Count; i++)
            {
                if (parts[i].Plased < parts[i].Qty && parts[i].Sq > maxSqPartSq)
                {
                    if (parts[i].L <= LO && parts[i].W <= WO)
                    {
                        maxSqPartID = i;
                        maxSqPartSq = parts[i].Sq;
                    }
                    else
                    {
                        if (parts[i].Turn && parts[i].L <= WO && parts[i].W <= LO)
                        {
                            maxSqPartID = ((i) * -1 - 2);
                            maxSqPartSq = parts[i].Sq;
                        }
                    }
                }
            }
        }
        return maxSqPartID;
    }

    /// <summary>
    /// Same search, but part krome (decoded if turned) has one fewer copy available, because the
    /// caller has already taken it as the first part of a pair. Example: with krome 3, Qty 1 and
    /// Plased 0, no copy of part 3 is left.
    /// </summary>
    private int FindMaxSqPart(List<CPart> parts, int LO, int WO, int krome)
    {
        int maxSqPartID = -1; long maxSqPartSq = 0;

        if (krome < -1) krome = krome * -1 - 2;

        if (LO > 0 && WO > 0)
        {
            for (int i = 0; i < parts.Count; i++)
            {
                int qty = parts[i].Qty;
                if (i == krome)
                {
                    qty--;
                }
                if (parts[i].Plased < qty && parts[i].Sq > maxSqPartSq)
                {
                    if (parts[i].L <= LO && parts[i].W <= WO)
                    {
                        maxSqPartID = i;
                        maxSqPartSq = parts[i].Sq;
                    }
                    else
                    {
                        if (parts[i].Turn && parts[i].L <= WO && parts[i].W <= LO)
                        {
                            maxSqPartID = ((i) * -1 - 2);
                            maxSqPartSq = parts[i].Sq;
                        }
                    }
                }
            }
        }
        return maxSqPartID;
    }

    /// <summary>
    /// Index of the smallest-Sq snip that can still take at least one remaining part, or -1. The
    /// starting value only has to exceed any real snip area; ties keep the earlier snip.
    /// </summary>
    private int FindSmallSnip(List<CSnip> snips, List<CPart> parts)
    {
        int ThatInt = -1;
        long val = 10000000000000;
        for (int i = 0; i < snips.Count; i++)
        {
            if (val > snips[i].Sq)
            {
                if (FastFindFirstPart(parts, snips[i].L, snips[i].W))
                {

                    val = snips[i].Sq;
                    ThatInt = i;
                }

            }
        }

        return ThatInt;
    }

    /// <summary>
    /// Finds the best pair for an LO by WO snip. Each available part, in each allowed orientation,
    /// is tried as the first part of a pair. The second part goes either beyond it along the length
    /// (Max set, third entry 0) or beside it along the width (Min set, third entry 1). It is found
    /// by FindMaxSqPart with one copy of the first part held back. The set with the larger total
    /// area is returned, and the Min set wins a tie.
    /// </summary>
    private int[] Find_2_Parts(List<CPart> parts, int LO, int WO)
    {
        int[] CheckPartsID_Max = new int[3] { -1, -1, 0 };
        int[] CheckPartsID_Min = new int[3] { -1, -1, 1 };
        long ID1_val = 0, ID2_val = 0, ID1_val1 = 0, ID2_val1 = 0, MaxSq = 0, MinSq = 0;
        int val_ID = -1;
        for (int i = 0; i < parts.Count; i++)
        {
            ID1_val = 0; ID2_val = 0;
            ID1_val1 = 0; ID2_val1 = 0;
            if (parts[i].Plased < parts[i].Qty)
            {
                // Along-length pair with the part as stored: the leftover is LO - B - L by the
                // full WO.
                if (LO >= parts[i].L && WO >= parts[i].W)
                {
                    ID1_val = parts[i].Sq;
                    int _1sLL = LO - B - parts[i].L;
                    int _1sWL = WO;

                    if (_1sLL >= minL)
                    {
                        val_ID = FindMaxSqPart(parts, _1sLL, _1sWL, i);
                        if (val_ID != -1)
                        {
                            if (val_ID < -1)
                                ID2_val = parts[val_ID * -1 - 2].Sq;
                            else ID2_val = parts[val_ID].Sq;
                        }
                        else
                            ID2_val = 0;
                    }
                    else
                    {
                        val_ID = -1; ID2_val = 0;
                    }


                    // A strictly larger total replaces the best. A first part with no second part
                    // still counts with its own area.
                    if (MaxSq - (ID1_val + ID2_val) < 0)
                    {
                        MaxSq = ID1_val + ID2_val;
                        CheckPartsID_Max[0] = i; CheckPartsID_Max[1] = val_ID;
                    }
                }


                // Along-length pair with the part turned, so its width W lies along the line.
                if (parts[i].Turn && WO >= parts[i].L && LO >= parts[i].W)
                {
                    ID1_val = parts[i].Sq;
                    int _1sLL = LO - B - parts[i].W;
                    int _1sWL = WO;

                    if (_1sLL >= minL)
                    {
                        val_ID = FindMaxSqPart(parts, _1sLL, _1sWL, i);
                        if (val_ID != -1)
                        {
                            if (val_ID < -1)
                                ID2_val = parts[val_ID * -1 - 2].Sq;
                            else ID2_val = parts[val_ID].Sq;
                        }
                        else
                            ID2_val = 0;

                    }
                    else
                    {
                        val_ID = -1; ID2_val = 0;
                    }

                    if (MaxSq - (ID1_val + ID2_val) < 0)
                    {
                        MaxSq = ID1_val + ID2_val;
                        CheckPartsID_Max[0] = i * -1 - 2; CheckPartsID_Max[1] = val_ID;
                    }
                }



                // Along-width pair: the stored orientation is tried first, and the turned
                // orientation only when the stored one does not fit.
                if (LO >= parts[i].L && WO >= parts[i].W)
                {
                    ID1_val1 = parts[i].Sq;
                    int _1sLL = LO;
                    int _1sWL = WO - B - parts[i].W;

                    if (_1sWL >= minL)
                    {
                        val_ID = FindMaxSqPart(parts, _1sLL, _1sWL, i);
                        if (val_ID != -1)
                        {
                            if (val_ID < -1)
                                ID2_val1 = parts[val_ID * -1 - 2].Sq;
                            else ID2_val1 = parts[val_ID].Sq;
                        }
                        else
                            ID2_val1 = 0;
                    }
                    else
                    {
                        val_ID = -1; ID2_val1 = 0;
                    }

                    if (MinSq - (ID1_val1 + ID2_val1) < 0)
                    {
                        MinSq = ID1_val1 + ID2_val1;
                        CheckPartsID_Min[0] = i; CheckPartsID_Min[1] = val_ID;
                    }
                }
                else
                {
                    if (parts[i].Turn && WO >= parts[i].L && LO >= parts[i].W)
                    {
                        ID1_val1 = parts[i].Sq;
                        int _1sLL = LO;
                        int _1sWL = WO - B - parts[i].L;

                        if (_1sWL >= minL)
                        {
                            val_ID = FindMaxSqPart(parts, _1sLL, _1sWL, i);
                            if (val_ID != -1)
                            {
                                if (val_ID < -1)
                                    ID2_val1 = parts[val_ID * -1 - 2].Sq;
                                else ID2_val1 = parts[val_ID].Sq;
                            }
                            else
                                ID2_val1 = 0;

                        }
                        else
                        {
                            val_ID = -1; ID2_val1 = 0;
                        }

                        if (MinSq - (ID1_val1 + ID2_val1) < 0)
                        {
                            MinSq = ID1_val1 + ID2_val1;
                            CheckPartsID_Min[0] = i * -1 - 2; CheckPartsID_Min[1] = val_ID;
                        }
                    }
                }



            }
        }

        // Orders the Max pair so the part wider across the line comes first, since
        // Place_2_Parts_to_Line places entry 0 at the snip origin.
        if (CheckPartsID_Max[0] != -1 && CheckPartsID_Max[1] != -1)
        {
            int s1 = CheckPartsID_Max[0];
            int sW1;
            if (s1 < -1)
            {
                s1 = s1 * -1 - 2;
                sW1 = parts[s1].L;
            }
            else
            {
                sW1 = parts[s1].W;
            }
            int s2 = CheckPartsID_Max[1];
            int sW2;
            if (s2 < -1)
            {
                s2 = s2 * -1 - 2;
                sW2 = parts[s2].L;
            }
            else
            {
                sW2 = parts[s2].W;
            }

            if (sW2 > sW1)
            {
                int oldValue = CheckPartsID_Max[0];
                CheckPartsID_Max[0] = CheckPartsID_Max[1];
                CheckPartsID_Max[1] = oldValue;
            }
        }

        // Orders the Min pair so the part longer along the line comes first.
        if (CheckPartsID_Min[0] != -1 && CheckPartsID_Min[1] != -1)
        {
            int s1 = CheckPartsID_Min[0];
            int sL1;
            if (s1 < -1)
            {
                s1 = s1 * -1 - 2;
                sL1 = parts[s1].W;
            }
            else
            {
                sL1 = parts[s1].L;
            }
            int s2 = CheckPartsID_Min[1];
            int sL2;
            if (s2 < -1)
            {
                s2 = s2 * -1 - 2;
                sL2 = parts[s2].W;
            }
            else
            {
                sL2 = parts[s2].L;
            }
            if (sL2 > sL1)
            {
                int oldValue = CheckPartsID_Min[0];
                CheckPartsID_Min[0] = CheckPartsID_Min[1];
                CheckPartsID_Min[1] = oldValue;
            }
        }

        if (MaxSq > MinSq)
        {
            return CheckPartsID_Max;
        }
        else
        {
            return CheckPartsID_Min;
        }
    }

    /// <summary>
    /// Chooses one, two or three lines not on the sheet, in ascending index order, whose lengths
    /// plus a GAP between each fit WO, maximising total length. On equal length, a new choice wins
    /// when its part area is at least that of the current one. Pairs and triples are explored only
    /// when at least Minimal_L would remain. check becomes true once any choice is found; unused
    /// slots in the result hold -1.
    /// </summary>
    private int[] Find_Zamena_Lines_WIDTH_CUT(List<CLine> Lines, int WO, int Minimal_L, int GAP, out bool check)
    {
        int[] L_index = new int[3] { -1, -1, -1 };
        check = false;
        int L_val = 0;
        for (int i = 0; i < Lines.Count; i++)
        {
            int lint = Lines[i].L;
            if (Lines[i].onSheet == false && WO >= lint)
            {
                if (lint > L_val)
                {
                    L_index[0] = i; L_index[1] = -1; L_index[2] = -1; L_val = lint;
                    check = true;
                }
                else if (lint == L_val)
                {
                    long FGFG = 0;
                    for (int j = 0; j < 3; j++)
                    {
                        if (L_index[j] != -1) FGFG += Lines[L_index[j]].Parts_Sq;
                    }
                    if (Lines[i].Parts_Sq >= FGFG)
                    {
                        L_index[0] = i; L_index[1] = -1; L_index[2] = -1; L_val = lint;
                        check = true;
                    }
                }
                if (WO - lint - GAP - Minimal_L >= 0)
                {
                    for (int j = i + 1; j < Lines.Count; j++)
                    {
                        int lint1 = Lines[j].L;
                        if (Lines[j].onSheet == false && WO >= lint1)
                        {
                            if (WO - lint - GAP - lint1 >= 0)
                            {
                                if (lint + lint1 - L_val > 0)
                                {
                                    L_index[0] = i; L_index[1] = j; L_index[2] = -1; L_val = lint + lint1;
                                    check = true;
                                }
                                else if (lint + lint1 - L_val == 0)
                                {
                                    long FGFG = 0;
                                    for (int v = 0; v < 3; v++)
                                    {
                                        if (L_index[v] != -1) FGFG += Lines[L_index[v]].Parts_Sq;
                                    }
                                    if (Lines[i].Parts_Sq + Lines[j].Parts_Sq - FGFG >= 0)
                                    {
                                        L_index[0] = i; L_index[1] = j; L_index[2] = -1; L_val = lint + lint1;
                                        check = true;
                                    }
                                }
                            }

                            if (WO - lint - GAP - lint1 - GAP - Minimal_L >= 0)
                            {
                                for (int k = j + 1; k < Lines.Count; k++)
                                {
                                    int lint2 = Lines[k].L;
                                    if (Lines[k].onSheet == false && WO >= lint2 && WO - lint - GAP - lint1 - GAP - lint2 >= 0)
                                    {
                                        if (lint + lint1 + lint2 - L_val > 0)
                                        {
                                            L_index[0] = i; L_index[1] = j; L_index[2] = k; L_val = lint + lint1 + lint2;
                                            check = true;
                                        }
                                        else if (lint + lint1 + lint2 - L_val == 0)
                                        {
                                            long FGFG = 0;
                                            for (int v = 0; v < 3; v++)
                                            {
                                                if (L_index[v] != -1) FGFG += Lines[L_index[v]].Parts_Sq;
                                            }
                                            if (Lines[i].Parts_Sq + Lines[j].Parts_Sq + Lines[k].Parts_Sq - FGFG >= 0)
                                            {
                                                L_index[0] = i; L_index[1] = j; L_index[2] = k; L_val = lint + lint1 + lint2;
                                                check = true;
                                            }
                                        }
                                    }
                                }
                            }


                        }

                    }
                }
            }
        }
        return L_index;
    }

    /// <summary>
    /// Runs the same search over Fix entries (encoded part IDs), using each entry's width across
    /// the line: W when stored, L when turned. Up to three entries must fit WO with a blade B
    /// between them and beat max_W. max_W starts as the width of the pair being replaced and rises
    /// with each better choice; equal totals are not taken. The returned values are indexes into
    /// Fix.
    /// </summary>
    private int[] Find_Zamena_PARTS_WIDTH_CUT(List<int> Fix, List<CPart> parts, int WO, int max_W, int Minimal_W, out bool check)
    {
        int[] L_index = new int[3] { -1, -1, -1 };
        check = false;
        int lint;
        for (int i = 0; i < Fix.Count; i++)
        {
            if (Fix[i] > -1) lint = parts[Fix[i]].W;
            else lint = parts[Fix[i] * -1 - 2].L;
            if (WO >= lint)
            {
                if (lint > max_W)
                {
                    L_index[0] = i; L_index[1] = -1; L_index[2] = -1; max_W = lint;
                    check = true;
                }
                if (WO - B - Minimal_W - lint >= 0)
                {
                    for (int j = i + 1; j < Fix.Count; j++)
                    {
                        int lint1;
                        if (Fix[j] > -1) lint1 = parts[Fix[j]].W;
                        else lint1 = parts[Fix[j] * -1 - 2].L;
                        if (WO - lint - B - lint1 >= 0 && lint + lint1 - max_W > 0)
                        {
                            L_index[0] = i; L_index[1] = j; L_index[2] = -1; max_W = lint + lint1;
                            check = true;
                        }
                        if (WO - lint - B - lint1 - B - Minimal_W >= 0)
                        {
                            for (int k = j + 1; k < Fix.Count; k++)
                            {
                                int lint2;
                                if (Fix[k] > -1) lint2 = parts[Fix[k]].W;
                                else lint2 = parts[Fix[k] * -1 - 2].L;
                                if (WO - lint - B - lint1 - B - lint2 >= 0 && lint + lint1 + lint2 - max_W > 0)
                                {
                                    L_index[0] = i; L_index[1] = j; L_index[2] = k; max_W = lint + lint1 + lint2;
                                    check = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        return L_index;
    }

    /// <summary>
    /// Writes each sheet into the order as sheet number i + 1. Lines are taken longest first, with
    /// ties broken by part area. They are laid along X from the padding, each starting after the
    /// previous line plus one blade. Each part copy gets the next free Coords slot of its order
    /// Part. Every snip and the remaining strip become leftover Snips. Lines are removed from each
    /// sheet as they are written.
    /// </summary>
    private void Write_Sheets_to_Order_WIDTHCUT(Order o, List<CSheet> Ss)
    {
        for (int i = 0; i < Ss.Count; i++)
        {


            int PastX = P, PastY = P;
            while (Ss[i].Lines.Count > 0)
            {
                int index1 = 0; int index2 = -1;

                for (int a = 0; a < Ss[i].Lines.Count; a++)
                {
                    // index1 starts at 0, so the first line with positive length sets index2
                    // before any tie comparison reads it.
                    if ((Ss[i].Lines[a].L > index1) || ((Ss[i].Lines[a].L == index1) && (Ss[i].Lines[a].Parts_Sq > Ss[i].Lines[index2].Parts_Sq)))
                    {
                        index2 = a; index1 = Ss[i].Lines[a].L;
                    }
                }
                for (int p = 0; p < Ss[i].Lines[index2].PartIDs.Count; p++)
                {
                    int Part_ID;
                    bool mark = false;
                    // A value below -1 means the part lies turned; mark becomes isTurn and the
                    // index is decoded.
                    if (Ss[i].Lines[index2].PartIDs[p] < -1)
                    {
                        Part_ID = Ss[i].Lines[index2].PartIDs[p] * -1 - 2;
                        mark = true;
                    }
                    else
                    {
                        Part_ID = Ss[i].Lines[index2].PartIDs[p];
                    }

                    Crd crd_P = Ss[i].Lines[index2].Parts_Crds[p];

                    // Sheet part IDs index CPARTS, which links back to the order part through
                    // iD_in_Order.
                    CPart part_cpart = CPARTS[Part_ID];

                    Part part = o.Parts[part_cpart.iD_in_Order];



                    // nPlased is the next free coordinate slot of this order part and advances by
                    // one for each copy written.
                    int plased_id = part.nPlased;

                    part.Coords[plased_id].X = PastX + crd_P.X;
                    part.Coords[plased_id].Y = PastY + crd_P.Y;
                    part.Coords[plased_id].isTurn = mark;
                    part.Coords[plased_id].list = i + 1;
                    part.Coords[plased_id].nlist = -1;
                    part.Coords[plased_id].Cutted = true;
                    part.Coords[plased_id].onList = true;


                    part.nPlased = part.nPlased + 1;
                    o.PartsPlased++;
                }



                // Snip coordinates are relative to their line, so the line's X offset and the
                // padding are added.
                for (int g = 0; g < Ss[i].Lines[index2].Snips.Count; g++)
                {
                    CSnip DssD = Ss[i].Lines[index2].Snips[g];
                    Snip sssd = new Snip();
                    sssd.Length_U = DssD.L; sssd.Width_U = DssD.W; sssd.onList = true; sssd.Sq_U = sssd.Length_U * sssd.Width_U;
                    sssd.list = (i + 1); sssd.nlist = -1; sssd.Amount = 1;
                    sssd.X = PastX + DssD.CRD.X; sssd.Y = PastY + DssD.CRD.Y;
                    o.NSnips.Add(sssd);
                }

                // The next line starts after this line's length plus one blade.
                PastX += B + Ss[i].Lines[index2].L;
                Ss[i].Lines.RemoveAt(index2);
            }



            // The remaining strip starts where the last line ended and is stored like the other
            // leftover snips.
            CSnip DssD2 = Ss[i].Remain;
            Snip sssd2 = new Snip();
            sssd2.Length_U = DssD2.L; sssd2.Width_U = DssD2.W; sssd2.onList = true; sssd2.Sq_U = sssd2.Length_U * sssd2.Width_U;
            sssd2.list = (i + 1); sssd2.nlist = -1; sssd2.Amount = 1;
            sssd2.X = PastX; sssd2.Y = PastY;
            o.NSnips.Add(sssd2);


            o.SheetCount++; ;
        }
    }

    /// <summary>
    /// Marks one copy as placed for each part ID in the line, decoding turned IDs.
    /// SET_OFF_Parts_in_Line is its exact inverse, and the two must be paired to leave availability
    /// unchanged.
    /// </summary>
    private void SET_ON_Parts_in_Line(List<CPart> parts, CLine line)
    {
        for (int i = 0; i < line.PartIDs.Count; i++)
        {
            if (line.PartIDs[i] < -1)
            {
                parts[line.PartIDs[i] * -1 - 2].Plased++;
            }
            else
            {
                parts[line.PartIDs[i]].Plased++;
            }
        }
    }

    private void SET_OFF_Parts_in_Line(List<CPart> parts, CLine line)
    {
        for (int i = 0; i < line.PartIDs.Count; i++)
        {
            if (line.PartIDs[i] < -1)
            {
                parts[line.PartIDs[i] * -1 - 2].Plased--;
            }
            else
            {
                parts[line.PartIDs[i]].Plased--;
            }
        }
    }

    /// <summary>
    /// Decodes an ID into its index and its length and width as placed: as stored for i &gt;= 0,
    /// swapped for values below -1, and all -1 for -1. Example: -5 gives index 3, with LD taken
    /// from W and WD from L of part 3.
    /// </summary>
    private void Get_ID_LD_WD(List<CPart> parts, int id, out int ID, out int LD, out int WD)
    {
        if (id > -1)
        {
            ID = id; LD = parts[id].L; WD = parts[id].W;
        }
        else if (id < -1)
        {
            ID = id * -1 - 2;
            LD = parts[ID].W; WD = parts[ID].L;
        }
        else
        {
            ID = -1; LD = -1; WD = -1;
        }
    }

    /// <summary>
    /// Lists one entry per unplaced copy of each part whose length along the line equals L, either
    /// as stored or, if the part can turn, turned. Total_Length sums their widths across the line,
    /// and Min_W becomes the smallest of those widths and min_in. The limit check runs only after a
    /// whole part is added, so the list can pass THE_SAME_PARTS_LIMIT by that part's copies. For
    /// example, with a limit of 25 a part adding 30 copies leaves 30 or more entries.
    /// </summary>
    private List<int> Get_Parts_with_FixLength(List<CPart> parts, int L, int W, int min_in, out int Min_W, out int Total_Length)
    {
        List<int> Fixed_Parts = new List<int>();
        Min_W = min_in;
        Total_Length = 0;
        for (int i = 0; i < parts.Count; i++)
        {
            CPart CP = parts[i];
            if (CP.Qty > CP.Plased)
            {
                if (CP.L == L)
                {
                    for (int j = 0; j < CP.Qty - CP.Plased; j++)
                    {
                        Fixed_Parts.Add(i);
                        Total_Length = Total_Length + CP.W;
                    }
                    if (Min_W > CP.W) Min_W = CP.W;
                }
                else if (CP.Turn && CP.W == L)
                {
                    for (int j = 0; j < CP.Qty - CP.Plased; j++)
                    {
                        Fixed_Parts.Add(i * -1 - 2);
                        Total_Length = Total_Length + CP.L;
                    }
                    if (Min_W > CP.L) Min_W = CP.L;
                }

                if (Fixed_Parts.Count > THE_SAME_PARTS_LIMIT) break;
            }
        }
        return Fixed_Parts;
    }

    /// <summary>
    /// Picks entries from FixLength to stack across a line of width LineWidth. It picks greedily
    /// first, then runs up to PARTS_SORT_LIMIT swap rounds, then sorts the result widest first.
    /// Chosen entries are removed from FixLength, so the caller's list changes. The result holds
    /// encoded IDs.
    /// </summary>
    private List<int> GetStartParts_for_Line_WIDTH_CUT(List<CPart> parts, List<int> FixLength, int LineWidth, int Minimal_W)
    {
        List<int> StP = new List<int>();
        int LW = LineWidth;
        int ID, LD, WD;
        // Greedy pass in list order: each entry that fits the remaining width moves to StP and
        // uses up its width plus a blade. The pass stops once less than Minimal_W remains.
        for (int f = 0; f < FixLength.Count; f++)
        {
            int P_ID = FixLength[f];
            Get_ID_LD_WD(parts, P_ID, out ID, out LD, out WD);
            CPart A = parts[ID];
            if (LW >= WD)
            {
                LW = LW - WD - B;
                StP.Add(P_ID);
                FixLength.RemoveAt(f);
                f--;
                if (LW < Minimal_W)
                {
                    break;
                }

            }

        }

        bool check = false;
        int i = 0;
        int dqd = 0;
        while (!check && i < PARTS_SORT_LIMIT)
        {
            i++;
            dqd = 0;
            bool LT = false;
            int index_1 = -1;
            int index_2 = -1;
            int FFSS = 0;
            int FFSS1 = 0;
            int[] index_3 = null;
            for (int j = 0; j < StP.Count - 1; j++)
            {
                for (int p = j + 1; p < StP.Count; p++)
                {
                    // Both entries of the pair are appended to FixLength only for this trial, so
                    // the search may return them again; the two RemoveAt calls at the end take
                    // them back off.
                    FixLength.Add(StP[j]);
                    FixLength.Add(StP[p]);
                    int ID1, LD1, WD1; Get_ID_LD_WD(parts, StP[j], out ID1, out LD1, out WD1);
                    int ID2, LD2, WD2; Get_ID_LD_WD(parts, StP[p], out ID2, out LD2, out WD2);

                    // Width freed if the pair were removed: the remaining width plus each part's
                    // width and blade. The pair's total WD1 + WD2 is the bar the replacement must
                    // beat.
                    int max_W = LW + B + WD1 + B + WD2;


                    int[] ii = Find_Zamena_PARTS_WIDTH_CUT(FixLength, parts, max_W, WD1 + WD2, Minimal_W, out LT);

                    if (LT)
                    {
                        int wdd = 0;
                        for (int g = 0; g < ii.Length; g++)
                        {
                            if (ii[g] != -1)
                            {
                                int d_ID, d_LD, d_WD;
                                Get_ID_LD_WD(parts, FixLength[ii[g]], out d_ID, out d_LD, out d_WD);
                                wdd = wdd + B + d_WD;
                            }
                        }

                        // wdd counts each replacement width plus one blade; the largest value over
                        // all pairs in this round is kept.
                        if (wdd > dqd)
                        {
                            index_1 = j;
                            index_2 = p;
                            FFSS = WD1;
                            FFSS1 = WD2;
                            index_3 = ii;
                            dqd = wdd;
                        }
                    }


                    FixLength.RemoveAt(FixLength.Count - 1);
                    FixLength.RemoveAt(FixLength.Count - 1);

                }
            }


            if (index_1 != -1 && index_2 != -1)
            {
                // The pair is appended in the same order as during the trial, so the indexes in
                // index_3 point at the same FixLength entries again.
                FixLength.Add(StP[index_1]);
                FixLength.Add(StP[index_2]);
                StP.RemoveAt(index_1);
                // index_2 is greater than index_1, so it has shifted down by one after the first
                // removal.
                StP.RemoveAt(index_2 - 1);
                LW = LW + B + FFSS + B + FFSS1;
                for (int g = 0; g < index_3.Length; g++)
                {
                    if (index_3[g] != -1)
                    {
                        StP.Add(FixLength[index_3[g]]);
                        int ID1, LD1, WD1;
                        Get_ID_LD_WD(parts, FixLength[index_3[g]], out ID1, out LD1, out WD1);
                        LW = LW - B - WD1;
                    }
                }
                // index_3 entries are ascending, so each removal shifts the later entries down by
                // one, which cnt corrects.
                int cnt = 0;
                for (int g = 0; g < index_3.Length; g++)
                {
                    if (index_3[g] != -1)
                    {
                        FixLength.RemoveAt(index_3[g] - cnt);
                        cnt++;
                    }
                }
            }
            else
            {
                check = true;
            }
        }

        // Exchange sort that puts the widest part first, which is the order in which
        // MakeLine_WIDTH_CUT places the parts.
        for (int j = 0; j < StP.Count - 1; j++)
        {
            for (int p = j + 1; p < StP.Count; p++)
            {
                int ID1, LD1, WD1; Get_ID_LD_WD(parts, StP[j], out ID1, out LD1, out WD1);
                int ID2, LD2, WD2; Get_ID_LD_WD(parts, StP[p], out ID2, out LD2, out WD2);
                if (WD2 > WD1)
                {
                    int krak = StP[j];
                    StP[j] = StP[p];
                    StP[p] = krak;
                }
            }
        }

        return StP;
    }

}
