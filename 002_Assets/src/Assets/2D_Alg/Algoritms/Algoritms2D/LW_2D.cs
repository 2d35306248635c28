/*
 * Lays out rectangular parts on a sheet by guillotine cutting. The usable area is split into
 * full-span strips along one axis; each strip holds a row of parts that share one side, and its
 * leftover is cut recursively into perpendicular sub-strips. Sheet2D_LENGTH_CUT is the entry
 * point: Get_Lines2D_LENGTH_CUT builds several candidate strips per step and keeps the one with
 * the highest Filling, then the strips are stacked onto the sheet and their leftovers are filled
 * by Dokroj. Strip trees come from mutual recursion: new_Line2D_LENGTH_CUT_RECUR fills a row,
 * Cut_Sub_Lines adds children through Child_Line, and each child is built by
 * new_Line2D_LENGTH_CUT_RECUR again. The other methods rely on the Utils, parts, B and CT state
 * that Sheet2D_LENGTH_CUT sets first, and part ids below -1 stand for a turned part with index
 * -id-2.
 */
using OldModel;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.Profiling;

public class LW_2D : MonoBehaviour
{

    Debugs DD;

    /// <summary>
    /// Rebuilt on each sheet call over the current parts array. It performs part lookup, placement
    /// and marking for every method below.
    /// </summary>
    Cut2D_Utils_Rec Utils;
    Cut_Matrix Matrix;
    /// <summary>
    /// Indexed by part id. A turned id such as -5 maps back to index 3 through -id-2.
    /// </summary>
    OldModel.Part2D[] parts;
    int P;
    /// <summary>
    /// Gap left by one cut. It is subtracted after each part or strip laid along an axis, so 1000
    /// minus a 300 strip leaves 696 when B is 4.
    /// </summary>
    int B;

    public CutCutTimes CT;

    /// <summary>
    /// Incremented once per Sheet2D_LENGTH_CUT call and read only by log lines.
    /// </summary>
    int list;

    /// <summary>
    /// Sort_Same_Parts stops scanning parts once more than this many ids are gathered. The check
    /// runs after all copies of a part are added, so the list can exceed the limit by one part's
    /// copies.
    /// </summary>
    public int THE_SAME_PARTS_LIMIT = 25;
    /// <summary>
    /// Upper bound on passes of the strip-building loop in Get_Lines2D_LENGTH_CUT.
    /// </summary>
    public int LINES_LIMIT = 200;
    public int LINES_SORT_ITERS_LIMIT = 4;
    /// <summary>
    /// Number of pair-replacement passes Sort_Same_Parts may run.
    /// </summary>
    public int PARTS_SORT_LIMIT = 2;
    /// <summary>
    /// Seconds after which Get_Lines2D_LENGTH_CUT stops generating strips.
    /// </summary>
    public double TIME_GET_LINES_LIMIT = 2;

    public LW_2D(int Padding, int Blade)
    {

    }

    /// <summary>
    /// Builds one sheet layout. It takes parts from the matrix, generates strips, stacks as many
    /// strips as fit across the usable side, re-sorts them, fills leftovers, and returns the sheet
    /// with its strips and the free band that remains.
    /// </summary>
    public OldModel.Sheet2D Sheet2D_LENGTH_CUT(Cut_Matrix matrix, int ListLength, int ListWidth, int Blade, int Padding, bool DoublePadding, CutOptions CutO)
    {
        CT = new CutCutTimes();
        DD = new Debugs();

        list++;
        Debug.Log("GET SHEET LENGTH CUT " + list);

        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;

        Matrix = matrix;
        int lSort, wSort;
        // Besides the parts, the matrix yields the smallest part sizes, which Utils receives as
        // minL and minW.
        parts = Matrix.GetParts(out lSort, out wSort).ToArray();
        Utils = new Cut2D_Utils_Rec(Padding, Blade, parts);
        Utils.minL = lSort;
        Utils.minW = wSort;

        P = Padding;
        B = Blade;
        Utils.Set_Utils_Parameters(Blade, Padding);
        OldModel.Sheet2D sheet = new OldModel.Sheet2D(ListLength, ListWidth, CutO.Alg);
        // Usable area after padding. For a 2800 x 2070 sheet with P 10 it is 2790 x 2060, or 2780
        // x 2050 with DoublePadding.
        int Length = sheet.L - P;
        int Width = sheet.W - P;
        if (DoublePadding)
        {
            Length = sheet.L - 2 * P;
            Width = sheet.W - 2 * P;
        }
        // Length_Alg stacks strips across the width (Horizon). Any other algorithm stacks them
        // along the length.
        OldModel.CutDirection REZ;
        if (CutO.Alg == OldModel.Algorithms.Length_Alg)
        {
            REZ = OldModel.CutDirection.Horizon;
        }
        else
        {
            REZ = OldModel.CutDirection.Vertical;
        }

        List<OldModel.Line2D> Lines = Get_Lines2D_LENGTH_CUT(Length, Width, CutO);
        List<OldModel.Line2D> UL = new List<OldModel.Line2D>();
        List<int> idsP = new List<int>();
        // Rest ends as the smallest extent of any strip along the stacking axis (W for Horizon, L
        // for Vertical). With no strips it stays at Width.
        int Rest = Width;
        Debug.Log(Length + " X " + Width + "    ПОЛОСЫ " + Lines.Count);

        for (int i = 0; i < Lines.Count; i++)
        {
            Debug.Log((i + 1) + ".  " + Lines[i].L + " X " + Lines[i].W + "    " + Lines[i].REZ + "  Деталей - " + Lines[i].PartIDs.Count + " Sq " + Lines[i].Parts_Sq);
            int min = Lines[i].L;
            if (REZ == OldModel.CutDirection.Horizon)
            {
                min = Lines[i].W;
            }
            if (min < Rest)
            {
                Rest = min;
            }
        }

        // TEMPR is the free extent still left along the stacking axis.
        int TEMPR = Width;
        if (REZ == OldModel.CutDirection.Vertical)
        {
            TEMPR = Length;
        }
        // First fit in strip order. With Width 1000, B 4 and strips 400, 300, 200, TEMPR goes 596,
        // 292, 88. Since Rest 200 then reaches 88, the loop ends.
        for (int i = 0; i < Lines.Count; i++)
        {
            int part = Lines[i].L;
            if (REZ == OldModel.CutDirection.Horizon)
            {
                part = Lines[i].W;
            }

            if (TEMPR >= part)
            {
                TEMPR = TEMPR - part - B;

                UL.Add(Lines[i]);
                idsP.Add(i);
                Lines[i].onSheet = true;


                // When the leftover is no larger than the smallest strip, i is pushed past the end
                // to leave the loop.
                if (Rest >= TEMPR)
                {
                    i = Lines.Count;
                }
            }
        }
        Debug.Log(" ------------------ Первая укладка ------------------------");
        for (int i = 0; i < UL.Count; i++)
        {
            // Ids below -1 mark a turned part, and -id-2 gives its index, so -5 becomes 3.
            int ptemp = UL[i].PartIDs[0];
            if (ptemp < -1)
            {
                ptemp = ptemp * -1 - 2;
            }

            Debug.Log((i + 1) + ".  " + UL[i].L + " X " + UL[i].W + "  Sq  " + UL[i].Parts_Sq);

        }
        Debug.Log(" =================== Первая укладка ========================");

        // Utils reorders the kept strips against the whole list and returns the new free extent
        // through TEMPR. The Horizon direction calls Sort_Lines_Vertical.
        if (REZ == OldModel.CutDirection.Horizon)
        {
            Utils.Sort_Lines_Vertical(UL, idsP, Lines, TEMPR, Rest, out TEMPR);
        }
        else
        {
            Utils.Sort_Lines_Horizon(UL, idsP, Lines, TEMPR, Rest, out TEMPR);

        }
        Debug.Log(" ------------------ После сортировки ------------------------");
        for (int i = 0; i < UL.Count; i++)
        {
            int ptemp = UL[i].PartIDs[0];
            if (ptemp < -1)
            {
                ptemp = ptemp * -1 - 2;
            }
            Debug.Log((i + 1) + ".  " + UL[i].L + " X " + UL[i].W + "  Sq  " + UL[i].Parts_Sq);
        }
        Debug.Log(" =================== После сортировки ========================");


        Debug.Log("Сброс отметки деталей");
        // Strips that were not kept on the sheet have their parts passed to SET_OFF_Parts_in_Line
        // with true.
        for (int i = 0; i < Lines.Count; i++)
        {
            if (!Lines[i].onSheet)
            {
                Utils.SET_OFF_Parts_in_Line(Lines[i], true);
            }

        }

        // Each kept strip except the last in UL order gets its leftovers filled, and the child
        // trees are refilled first.
        for (int i = 0; i < UL.Count - 1; i++)
        {
            Dokroj(UL[i], CutO);
        }

        // Exchange sort puts the widest strips first along the stacking axis, and ties go to the
        // larger Content_Sq. idsP is swapped in step so it keeps pointing into Lines.
        for (int i = 0; i < UL.Count - 1; i++)
        {
            for (int j = i + 1; j < UL.Count; j++)
            {
                int f1 = UL[j].W;
                int f2 = UL[i].W;
                if (REZ == OldModel.CutDirection.Vertical)
                {
                    f1 = UL[j].L;
                    f2 = UL[i].L;
                }


                if (f1 > f2)
                {
                    int l = idsP[i];
                    idsP[i] = idsP[j];
                    idsP[j] = l;
                    OldModel.Line2D t = UL[i];
                    UL[i] = UL[j];
                    UL[j] = t;
                }
                else if (f1 == f2 && UL[j].Content_Sq > UL[i].Content_Sq)
                {
                    int l = idsP[i];
                    idsP[i] = idsP[j];
                    idsP[j] = l;
                    OldModel.Line2D t = UL[i];
                    UL[i] = UL[j];
                    UL[j] = t;
                }
            }
        }
       
        sheet.Lines = UL;

        // The free band after the kept strips spans the full other side. For Horizon with Length
        // 2790 and TEMPR 88 it is 2790 x 88.
        if (REZ == OldModel.CutDirection.Horizon)
        {
            sheet.Rest = new OldModel.Rest2D(Length, TEMPR, new OldModel.Crd2D(0, 0));
        }
        else
        {
            sheet.Rest = new OldModel.Rest2D(TEMPR, Width, new OldModel.Crd2D(0, 0));
        }

        // Elapsed milliseconds are converted to seconds and added to the running total.
        CT.GET_SHEET_TIME = CT.GET_SHEET_TIME + ((DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000);


        Debug.Log("\n-=-=-=-=-=-=-  LENGTH 2D -=-=-=-=-=-=-\n"); CT.Deb_Alg();
        Debug.Log("\n");
        Utils.DebugTime();
        Debug.Log("\n");

        return sheet;
    }

    /// <summary>
    /// Fills the leftovers of a strip tree bottom-up. Children are handled before the line itself,
    /// so each Content_Sq is recomputed after the subtree below it has changed.
    /// </summary>
    void Dokroj(OldModel.Line2D line, CutOptions CutO)
    {
        for (int i = 0; i < line.Childs.Count; i++)
        {
            Dokroj(line.Childs[i], CutO);
        }
       

        // Sub-strips of a line always run perpendicular to the line's own direction.
        CutDirection LineRez = OldModel.CutDirection.Horizon;
        if (line.REZ == OldModel.CutDirection.Horizon)
        {
            LineRez = OldModel.CutDirection.Vertical;
        }
        // Cutting is attempted only if at least one part still fits the line's remaining rest.
        if (Utils.FastFindFirstPart(line.Rest.L, line.Rest.W))
        {
            Cut_Sub_Lines(line, LineRez, CutO);

        }

        line.Content_Sq = Get_Line_Sq(line);
    }
    /// <summary>
    /// Produces the list of candidate strips. Each pass picks a start part for the current free
    /// area and builds up to four variants, or eight with a turnable part, then keeps the one with
    /// the highest Filling. After that the free area shrinks by that strip, and it is reset to the
    /// full area when nothing fits any more.
    /// </summary>
    private List<OldModel.Line2D> Get_Lines2D_LENGTH_CUT(int Length, int Width, CutOptions CutO)
    {

        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;

        Debug.Log("Get_Lines2D_LENGTH_CUT list " + list);
        List<OldModel.Line2D> Lines = new List<OldModel.Line2D>();


        List<OldModel.Line2D> OneAllElements = new List<OldModel.Line2D>();

        int part_start_ID = -1;
        int ln_count = 0;

        bool stop = false;
        int LLL = Length;
        int WWW = Width;

        // Working copy of the options, with its final flag forced true. Its GET_MAX_SQ is toggled
        // between the variants below.
        CutOptions CutO2 = new CutOptions(CutO.SORT_SAME_PARTS, CutO.GET_MAX_SIZE, CutO.GET_MAX_SQ, CutO.OPTI_ON, CutO.TURN_ON, CutO.FREE_CUT_DIRECTION, CutO.Alg, true);
        OldModel.Line2D temp_Line = null;


        OldModel.CutDirection mainL = OldModel.CutDirection.Horizon;
        if (CutO.Alg == OldModel.Algorithms.Width_Alg)
        {
            mainL = OldModel.CutDirection.Vertical;
        }

        OldModel.CutDirection otherL = OldModel.CutDirection.Horizon;
        if (mainL == OldModel.CutDirection.Horizon)
        {
            otherL = OldModel.CutDirection.Vertical;
        }



        // Ends when no start part is found, when nothing fits even the full area, after
        // LINES_LIMIT passes, or when the time limit is passed.
        while (!stop && ln_count < LINES_LIMIT)
        {
            Debug.Log("L2D");
            ln_count++;
            OneAllElements.Clear();
            temp_Line = null;

            // CutO2 is reset at the top of each pass because the variants leave GET_MAX_SQ
            // toggled.
            CutO2.GET_MAX_SIZE = true;
            CutO2.GET_MAX_SQ = CutO.GET_MAX_SQ;
            CutO2.SORT_SAME_PARTS = CutO.SORT_SAME_PARTS;
            CutO2.OPTI_ON = CutO.OPTI_ON;
            CutO2.FREE_CUT_DIRECTION = CutO.FREE_CUT_DIRECTION;

            part_start_ID = Utils.Start_Part2D(LLL, WWW, mainL, CutO);

            if (part_start_ID != -1)
            {
                int PARTid;
                int L;
                int W;
                Utils.Get_ID_LD_WD(part_start_ID, out PARTid, out L, out W);
                int ln;
                int wn;
                // A Horizon strip spans the whole remaining length and is as wide as the start
                // part. A Vertical one is as long as the part and spans the whole width.
                if (mainL == OldModel.CutDirection.Horizon)
                {
                    ln = LLL;
                    wn = W;
                }
                else
                {
                    ln = L;
                    wn = WWW;
                }
                Debug.Log("Первая линия");
                Debug.Log("                         new Line2D GL" + Length + " X " + Width + " start part " + part_start_ID + "   list " + list);
                OldModel.Line2D line, line2;

                // First variant, built with the caller's options. line2 receives a copy of the
                // strip taken after its row is filled and before any sub-cutting, and the later
                // variants start from that copy.
                line = new_Line2D_LENGTH_CUT_RECUR(null, null, part_start_ID, ln, wn, mainL, CutO, true, out line2);
                OneAllElements.Add(line);
                // Each variant is passed to SET_OFF_Parts_in_Line once built. Only the chosen
                // strip is passed to SET_ON_Parts_in_Line at the end of the pass.
                Utils.SET_OFF_Parts_in_Line(line, false);

                Debug.Log("Вторая линия докрой MAX_SQ");
                // Second variant: same row, sub-cut perpendicular to the strip with GET_MAX_SQ
                // inverted and GET_MAX_SIZE forced true.
                CutO2.GET_MAX_SQ = !CutO.GET_MAX_SQ;
                line = Utils.CopyLine(line2);
                Cut_Sub_Lines(line, otherL, CutO2);
                line.Content_Sq = Get_Line_Sq(line);
                Utils.SET_OFF_Parts_in_Line(line, false);
                OneAllElements.Add(line);

                // Flipping GET_MAX_SQ back gives the third variant the caller's GET_MAX_SQ while
                // GET_MAX_SIZE stays forced true.
                CutO2.GET_MAX_SQ = !CutO2.GET_MAX_SQ;

                Debug.Log("Третья линия");

                line = Utils.CopyLine(line2);
                Cut_Sub_Lines(line, otherL, CutO2);
                line.Content_Sq = Get_Line_Sq(line);
                Utils.SET_OFF_Parts_in_Line(line, false);
                OneAllElements.Add(line);

                // Extra variant whose sub-strips run along the strip's own direction.
                if (CutO.FREE_CUT_DIRECTION)
                {
                    line = Utils.CopyLine(line2);
                    Cut_Sub_Lines(line, mainL, CutO2);
                    line.Content_Sq = Get_Line_Sq(line);
                    Utils.SET_OFF_Parts_in_Line(line, false);
                    OneAllElements.Add(line);
                }

                Utils.SET_OFF_Parts_in_Line(line2, true);

                Debug.Log("\n_______________________________________________________________________________________\n");

                // For a turnable part the same variants are built with the part rotated.
                if (CutO.TURN_ON && parts[PARTid].Turn)
                {
                    // The rotated orientation must fit the free area. A turned start id is checked
                    // with the part's L and W as they are, and an unturned one with them swapped.
                    if ((part_start_ID < -1 && LLL >= parts[PARTid].L && WWW >= parts[PARTid].W) || (part_start_ID > -1 && LLL >= parts[PARTid].W && WWW >= parts[PARTid].L))
                    {
                        // pid toggles the encoding: 3 becomes -5 and -5 becomes 3.
                        int pid = part_start_ID * -1 - 2;

                        int ltemp;
                        int wtemp;
                        // A non-negative pid is unturned and uses L x W; a turned pid uses W x L.
                        if (pid > -1)
                        {
                            ltemp = parts[PARTid].L;
                            wtemp = parts[PARTid].W;
                        }
                        else
                        {
                            ltemp = parts[PARTid].W;
                            wtemp = parts[PARTid].L;
                        }
                        int ln_t;
                        int wn_t;
                        if (mainL == OldModel.CutDirection.Horizon)
                        {
                            ln_t = LLL;
                            wn_t = wtemp;
                        }
                        else
                        {
                            ln_t = ltemp;
                            wn_t = WWW;
                        }


                        Debug.Log("Четвертая линия " + ln_t + " X " + wn_t);
                        OldModel.Line2D line_t, line2_t;

                        line_t = new_Line2D_LENGTH_CUT_RECUR(null, null, pid, ln_t, wn_t, mainL, CutO, true, out line2_t);
                        OneAllElements.Add(line_t);
                        Utils.SET_OFF_Parts_in_Line(line_t, false);

                        CutO2.GET_MAX_SQ = !CutO.GET_MAX_SQ;
                        line_t = Utils.CopyLine(line2_t);
                        Cut_Sub_Lines(line_t, otherL, CutO2);
                        line_t.Content_Sq = Get_Line_Sq(line_t);
                        Utils.SET_OFF_Parts_in_Line(line_t, false);
                        OneAllElements.Add(line_t);

                        CutO2.GET_MAX_SQ = !CutO2.GET_MAX_SQ;

                        Debug.Log("Третья линия");

                        line_t = Utils.CopyLine(line2_t);
                        Cut_Sub_Lines(line_t, otherL, CutO2);
                        line_t.Content_Sq = Get_Line_Sq(line_t);
                        Utils.SET_OFF_Parts_in_Line(line_t, false);
                        OneAllElements.Add(line_t);

                        if (CutO.FREE_CUT_DIRECTION)
                        {
                            line_t = Utils.CopyLine(line2_t);
                            Cut_Sub_Lines(line_t, mainL, CutO2);
                            line_t.Content_Sq = Get_Line_Sq(line_t);
                            Utils.SET_OFF_Parts_in_Line(line_t, false);
                            OneAllElements.Add(line_t);
                        }

                        Utils.SET_OFF_Parts_in_Line(line2_t, true);
                    }
                }
            }


            // Picks the variant with the highest Filling. Replacement needs a strictly greater
            // value, so ties keep the earliest. temp_Line stays null when no start part was found.
            if (OneAllElements.Count > 0)
            {
                temp_Line = OneAllElements[0];
            }

            Debug.Log("Best Line");
            for (int i = 0; i < OneAllElements.Count; i++)
            {
                Debug.Log("B " + temp_Line.L + " X " + temp_Line.W + " - " + temp_Line.Content_Sq + "  " + temp_Line.Sq + "  " + (temp_Line.Content_Sq / temp_Line.Sq) + "  " + temp_Line.Filling + " N " + OneAllElements[i].L + " X " + OneAllElements[i].W + " - " + OneAllElements[i].Content_Sq + "  " + OneAllElements[i].Sq + "  " + OneAllElements[i].Filling);
                if (temp_Line.Filling - OneAllElements[i].Filling < 0)
                {
                    temp_Line = OneAllElements[i];
                }
            }


            if (temp_Line != null)
            {
                // Only the winning strip is passed to SET_ON_Parts_in_Line.
                Utils.SET_ON_Parts_in_Line(temp_Line, true);

                Lines.Add(temp_Line);
                // Removes the strip and one blade from the free side, so WWW 1000 with a 300 strip
                // and B 4 becomes 696.
                if (mainL == OldModel.CutDirection.Horizon)
                {
                    WWW = WWW - B - temp_Line.W;
                }
                else
                {
                    LLL = LLL - B - temp_Line.L;
                }
                Debug.Log("TTT " + LLL + "  " + WWW);
                // When nothing fits the leftover, generation continues on a fresh full-size area.
                // If even that area fits nothing, the loop stops.
                if (!Utils.FastFindFirstPart(LLL, WWW))
                {
                    LLL = Length;
                    WWW = Width;
                    if (!Utils.FastFindFirstPart(LLL, WWW))
                    {
                        stop = true;
                    }
                }
            }
            else
            {
                stop = true;
            }


            double final = DateTime.Now.TimeOfDay.TotalMilliseconds - start;
            double f = final / 1000;
            // Stops once elapsed time passes the limit by about 0.1 s or more. With a limit of 2,
            // 2.05 s gives 0 and continues, while 2.1 s gives 1 and stops.
            if ((int)((f - TIME_GET_LINES_LIMIT) * 10) > 0)
            {
                stop = true;
            }
        }


        Debug.Log("Get Lines exit");

        CT.GET_LINES_TIME= CT.GET_LINES_TIME + ((DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000);
        return Lines;
    }
    /// <summary>
    /// Builds one strip of Length x Width in direction Rez. The strip is filled with a row of parts
    /// matching the start part, its rest is cut into perpendicular child strips, and the children
    /// are ordered. PreCut receives a copy taken before any children exist, but only when getPreCut
    /// is set.
    /// </summary>
    private OldModel.Line2D new_Line2D_LENGTH_CUT_RECUR(OldModel.Line2D Node, OldModel.Line2D parent, int _startPart, int Length, int Width, OldModel.CutDirection Rez, CutOptions CutO, bool getPreCut, out OldModel.Line2D PreCut)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;
        Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
        Debug.Log("new Line2D " + Length + " X " + Width + " start part " + _startPart + "   list " + list);
        OldModel.Line2D Line = new OldModel.Line2D(Node, parent, Rez, Length, Width, new OldModel.Crd2D(0, 0));

        // Node_Line points to the root of the tree: a top-level strip is its own root, and
        // children inherit the root passed in Node.
        if (Node == null)
        {
            Line.Node_Line = Line;
        }
        else
        {
            Line.Node_Line = Node;
        }
        Line.Parent = parent;
        // Fills the row, either by choosing among same-size parts or by placing the start part and
        // then each next same-size part Utils offers.
        if (CutO.SORT_SAME_PARTS)
        {
            Sort_Same_Parts(Line, _startPart);
        }
        else
        {
            Put_Same_Parts(Line, _startPart);
        }

        // The copy is taken at this point, so it holds the row but no sub-strips.
        if (getPreCut)
        {
            PreCut = Utils.CopyLine(Line);
        }
        else
        {
            PreCut = null;
        }

        OldModel.CutDirection REZ = OldModel.CutDirection.Vertical;
        if (Line.REZ == OldModel.CutDirection.Vertical)
        {
            REZ = OldModel.CutDirection.Horizon;
        }
        // Cut_Sub_Lines calls back into this method through Child_Line, so the recursion
        // alternates direction at each level.
        Cut_Sub_Lines(Line, REZ, CutO);
        Line.Content_Sq = Get_Line_Sq(Line);

        // Children are ordered widest first, by L when Rez is Vertical and by W otherwise, and
        // ties are broken by the larger Content_Sq.
        for (int a = 0; a < Line.Childs.Count - 1; a++)
        {
            for (int b = a + 1; b < Line.Childs.Count; b++)
            {
                int f1 = Line.Childs[b].W;
                int f2 = Line.Childs[a].W;
                if (Rez == OldModel.CutDirection.Vertical)
                {
                    f1 = Line.Childs[b].L;
                    f2 = Line.Childs[a].L;
                }


                if (f1 > f2)
                {
                    OldModel.Line2D t = Line.Childs[a];
                    Line.Childs[a] = Line.Childs[b];
                    Line.Childs[b] = t;

                }
                else if (f1 == f2 && Line.Childs[b].Content_Sq > Line.Childs[a].Content_Sq)
                {
                    OldModel.Line2D t = Line.Childs[a];
                    Line.Childs[a] = Line.Childs[b];
                    Line.Childs[b] = t;

                }
            }
        }

        CT.NEW_LINE_TIME = CT.NEW_LINE_TIME + ((DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000);
        CT.NEW_LINE_COUNT++;
        return Line;
    }
    /// <summary>
    /// Total part area in the subtree, kept as long to avoid int overflow. A line with Parts_Sq 100
    /// and leaf children of 40 and 20 gives 160.
    /// </summary>
    long Get_Line_Sq(OldModel.Line2D line)
    {
        long sq = line.Parts_Sq;
        for (int i = 0; i < line.Childs.Count; i++)
        {
            sq = sq + Get_Line_Sq(line.Childs[i]);
        }

        return sq;
    }
    /// <summary>
    /// Adds child strips in direction Rez to the line until no part fits Line.Rest. The loop ends
    /// only when FastFindFirstPart returns false, so each added child must leave less rest.
    /// </summary>
    private void Cut_Sub_Lines(OldModel.Line2D Line, OldModel.CutDirection Rez, CutOptions CutO)
    {
        Debug.Log("Резка на полосы " + Line.L + "X" + Line.W + " Остаток " + Line.Rest.L + "X" + Line.Rest.W + "   list " + list);

        // ost3 holds the Rest object read on entry, and start parts are chosen for its size.
        OldModel.Rest2D ost3 = Line.Rest;

        while (Utils.FastFindFirstPart(Line.Rest.L, Line.Rest.W))
        {
            int PART = Utils.Start_Part2D(ost3.L, ost3.W, Line.REZ, CutO);

            if (CutO.OPTI_ON)
            {
                Debug.Log("OPTI ON");

                int[] Temp_PARTS;
                long temp_SQ;
                OldModel.CutDirection REZ;

                // The && means Are_There_Other_Parts runs only when the chosen part would be the
                // last one to fit. In that case the first alternative it returns replaces the
                // start part.
                if (Utils.Part_is_last_in_Line(ost3.L, ost3.W, PART, Line.REZ) && Utils.Are_There_Other_Parts(ost3.L, ost3.W, Rez, out Temp_PARTS, out temp_SQ, out REZ))
                {
                    PART = Temp_PARTS[0];
                }
            }

            OldModel.Line2D ost4 = Child_Line(Line, PART, Rez, CutO);

            Utils.Add_Line_to_Parent(Line, ost4);
        }
    }
    /// <summary>
    /// Builds a child strip inside the parent's rest. A Vertical child is as long as the part and
    /// spans the rest's width, so a 300 x 500 part in an 800 x 1200 rest gives 300 x 1200. A
    /// Horizon child spans the rest's length and is as wide as the part.
    /// </summary>
    private OldModel.Line2D Child_Line(OldModel.Line2D Parent, int startPart, OldModel.CutDirection REZ, CutOptions CutO)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;

        Debug.Log("Child Line Cut Dir " + REZ + "   Parent " + Parent.L + " X " + Parent.W);

        int id;
        int L;
        int W;
        Utils.Get_ID_LD_WD(startPart, out id, out L, out W);

        int temp_l = L;
        int temp_w = Parent.Rest.W;

        if (REZ == OldModel.CutDirection.Horizon)
        {
            temp_l = Parent.Rest.L;
            temp_w = W;
        }

        OldModel.Line2D tempL1;

        OldModel.Line2D result = new_Line2D_LENGTH_CUT_RECUR(Parent.Node_Line, Parent, startPart, temp_l, temp_w, REZ, CutO, false, out tempL1);
        CT.CONT_LINE_TIME = CT.CONT_LINE_TIME + ((DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000);
        CT.CONT_LINE_COUNT++;
        return result;
    }
    /// <summary>
    /// Fills a strip's row with parts whose matching side equals the start part's. It gathers
    /// candidates, packs them first fit along the strip, then runs up to PARTS_SORT_LIMIT passes
    /// that swap a pair of placed parts for a better-filling set of unplaced ones. The result is
    /// placed in the line.
    /// </summary>
    private void Sort_Same_Parts(OldModel.Line2D Line, int startPart)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;

        int PARTid;
        int L;
        int W;
        Utils.Get_ID_LD_WD(startPart, out PARTid, out L, out W);

        // LineSide is the length available along the row; StartPartSide is the part side that must
        // match the strip's width.
        int LineSide = Line.W;
        int StartPartSide = L;

        if (Line.REZ == OldModel.CutDirection.Horizon)
        {
            LineSide = Line.L;
            StartPartSide = W;
        }

        OldModel.CutDirection Rez = Line.REZ;
        List<int> Temp_part_ids = new List<int>();
        OldModel.Part2D p;
        int min_part = LineSide;
        int Temp_P_Sq = 0;

        for (int KKK = 0; KKK < parts.Length; KKK++)
        {
            p = parts[KKK];

            // Only parts with copies left to place are considered.
            if (p.Qty > p.Placed)
            {
                int f1 = p.L;
                int f2 = p.W;
                if (Rez == OldModel.CutDirection.Horizon)
                {
                    f1 = p.W;
                    f2 = p.L;
                }

                // In its own orientation a matching part contributes every remaining copy. For
                // Horizon, a 500 x 300 part with Qty 5 and Placed 1 adds four ids of length 500
                // when the start side is 300.
                if (f1 == StartPartSide && f2 <= LineSide)
                {
                    int qtyPartsInLine = LineSide / f2;

                    qtyPartsInLine = p.Qty - p.Placed;

                    for (int Asa = 0; Asa < qtyPartsInLine; Asa++)
                    {
                        Temp_part_ids.Add(KKK);
                        Temp_P_Sq = Temp_P_Sq + f2;
                    }

                    if (min_part > f2)
                    {
                        min_part = f2;
                    }
                }
                else if (p.Turn)
                {
                    // In turned orientation the copies are capped at how many fit along the row,
                    // and their ids are encoded as -KKK-2.
                    f1 = p.W;
                    f2 = p.L;
                    if (Rez == OldModel.CutDirection.Horizon)
                    {
                        f1 = p.L;
                        f2 = p.W;
                    }

                    if (f1 == StartPartSide && f2 <= LineSide)
                    {
                        int qtyPartsInLine = LineSide / f2;
                        if (qtyPartsInLine > p.Qty - p.Placed)
                        {
                            qtyPartsInLine = p.Qty - p.Placed;
                        }

                        for (int Asa = 0; Asa < qtyPartsInLine; Asa++)
                        {
                            Temp_part_ids.Add(KKK * -1 - 2);
                            Temp_P_Sq = Temp_P_Sq + f2;
                        }

                        if (min_part > f2)
                        {
                            min_part = f2;
                        }

                    }
                }

                if (Temp_part_ids.Count > THE_SAME_PARTS_LIMIT)
                {
                    KKK = parts.Length;
                }
            }
        }

        string ln = "L2D FIX Count = " + Temp_part_ids.Count + " > ";

        for (int i = 0; i < Temp_part_ids.Count; i++)
        {
            int p2 = Temp_part_ids[i];
            if (p2 < -1)
            {
                p2 = p2 * -1 - 2;
            }
            ln = ln + " " + parts[p2].L;
        }

        Debug.Log(ln);

        List<int> new_LIST_p = new List<int>();

        // First fit along the row. With LineSide 2000, B 4 and 500-long parts, Rest goes 1496,
        // 992, 488 and then stops, because 488 is below min_part 500.
        int Rest = LineSide;

        for (int o = 0; o < Temp_part_ids.Count; o++)
        {
            int L1;
            int L2;
            int W1;
            Utils.Get_ID_LD_WD(Temp_part_ids[o], out L1, out L2, out W1);

            int f2 = L2;
            if (Rez == OldModel.CutDirection.Vertical)
            {
                f2 = W1;
            }

            if (Rest >= f2)
            {
                Rest = Rest - f2 - B;

                new_LIST_p.Add(Temp_part_ids[o]);

                // Removing at o shifts the next id into o, so o is stepped back to revisit that
                // slot.
                Temp_part_ids.RemoveAt(o);
                o--;

                // Once Rest is under the shortest candidate, no further id can fit, so the scan is
                // ended.
                if (Rest < min_part)
                {
                    o = Temp_part_ids.Count;//BreAk
                }
            }
        }

        //Set the most win part
        bool Change_End = false;

        int Parts_Sq_t = 0;
        int Parts_Sq_new = 0; 
        int ll = 0;
        // Each pass tries every pair of placed parts as a swap-out and applies the best
        // replacement found. A pass with no replacement ends the loop.
        while (!Change_End && ll < PARTS_SORT_LIMIT)
        {//for limit

            ll++;
            Parts_Sq_new = 0;



            bool FIND_PART = false;
            int laf1 = -1;
            int laf2 = -1;

            int laf3 = 0;
            int laf4 = 0;

            int[] New_Pack = null;

            for (int i = 0; i < new_LIST_p.Count - 1; i++)
            {
                for (int j = i + 1; j < new_LIST_p.Count; j++)
                {
                    // The pair is appended temporarily, so Find_Zamena_PARTS can choose among
                    // unplaced parts and the pair itself.
                    Temp_part_ids.Add(new_LIST_p[i]);
                    Temp_part_ids.Add(new_LIST_p[j]);

                    int PARTid1;
                    int L1;
                    int W1;
                    Utils.Get_ID_LD_WD(new_LIST_p[i], out PARTid1, out L1, out W1);
                    int PARTid2;
                    int LL12;
                    int W2;
                    Utils.Get_ID_LD_WD(new_LIST_p[j], out PARTid2, out LL12, out W2);

                    int a1 = L1;
                    int b1 = LL12;

                    if (Rez == OldModel.CutDirection.Vertical)
                    {
                        a1 = W1;
                        b1 = W2;
                    }

                    // Space freed by removing the pair, blades included. With Rest 488, B 4 and
                    // two 500 parts it is 1496.
                    int new_l_part = Rest + B + a1 + B + b1;
                    // Returns indexes into Temp_part_ids, and -1 entries are skipped. FIND_PART
                    // reports whether a replacement set was found.
                    int[] zam_parts = Utils.Find_Zamena_PARTS(Temp_part_ids, new_l_part, a1 + b1, min_part, Rez, out FIND_PART);

                    if (FIND_PART)
                    {
                        int Sq = 0;
                        for (int io = 0; io < zam_parts.Length; io++)
                        {
                            if (zam_parts[io] != -1)
                            {
                                int PARTid3;
                                int L3;
                                int W3;
                                Utils.Get_ID_LD_WD(Temp_part_ids[zam_parts[io]], out PARTid3, out L3, out W3);

                                int f33 = L3;
                                if (Rez == OldModel.CutDirection.Vertical)
                                {
                                    f33 = W3;
                                }

                                Sq = Sq + B + f33;
                            }
                        }
                        // Keeps the pair whose replacement set has the largest total length,
                        // counting one blade per part.
                        if (Sq > Parts_Sq_new)
                        {
                            laf1 = i;
                            laf2 = j;

                            laf3 = a1;
                            laf4 = b1;

                            New_Pack = zam_parts;

                            Parts_Sq_new = Sq;
                        }
                    }

                    // Pops the two appended ids, restoring the list for the next pair.
                    Temp_part_ids.RemoveAt(Temp_part_ids.Count - 1);
                    Temp_part_ids.RemoveAt(Temp_part_ids.Count - 1);

                }
            }
            if (laf1 != -1 && laf2 != -1)
            {
                // Appending the chosen pair recreates the layout that existed during the search,
                // so the saved New_Pack indexes still point at the same entries.
                Temp_part_ids.Add(new_LIST_p[laf1]);
                Temp_part_ids.Add(new_LIST_p[laf2]);

                new_LIST_p.RemoveAt(laf1);
                // laf1 is less than laf2, so removing laf1 first shifts laf2 down by one.
                new_LIST_p.RemoveAt(laf2 - 1);

                // Gives back the space of the removed pair before the replacements are charged.
                Rest = Rest + B + laf3 + B + laf4;




                for (int i = 0; i < New_Pack.Length; i++)
                {
                    if (New_Pack[i] != -1)
                    {
                        new_LIST_p.Add(Temp_part_ids[New_Pack[i]]);

                        int PARTid3;
                        int L3;
                        int W3;
                        Utils.Get_ID_LD_WD(Temp_part_ids[New_Pack[i]], out PARTid3, out L3, out W3);

                        int f33 = L3;
                        if (Rez == OldModel.CutDirection.Vertical)
                        {
                            f33 = W3;
                        }

                        Rest = Rest - B - f33;
                    }
                }

                // Each removal shifts later entries down, so subtracting the count already removed
                // keeps later indexes right only while New_Pack lists them in ascending order.
                int Int_OFf = 0;
                for (int i = 0; i < New_Pack.Length; i++)
                {
                    if (New_Pack[i] != -1)
                    {
                        Temp_part_ids.RemoveAt(New_Pack[i] - Int_OFf);
                        Int_OFf++;
                    }
                }










            }
            else
            {
               
                Change_End = true;
            }
        }






        // Exchange pass that moves longer parts toward the front, measured along the same axis as
        // the packing.
        for (int i = 0; i < new_LIST_p.Count - 1; i++)
        {
            int PARTid1;
            int L1;
            int W1;
            Utils.Get_ID_LD_WD(new_LIST_p[i], out PARTid1, out L1, out W1);
            for (int j = i + 1; j < new_LIST_p.Count; j++)
            {
                int PARTid2;
                int LL12;
                int W2;
                Utils.Get_ID_LD_WD(new_LIST_p[j], out PARTid2, out LL12, out W2);

                int f1 = L1;
                int f2 = LL12;
                if (Rez == OldModel.CutDirection.Vertical)
                {
                    f1 = W1;
                    f2 = W2;
                }

                if (f2 > f1)
                {
                    int l = new_LIST_p[i];
                    new_LIST_p[i] = new_LIST_p[j];
                    new_LIST_p[j] = l;
                }
            }
        }




        string ln22 = "L2D SP Count = " + new_LIST_p.Count + " > ";

        for (int i = 0; i < new_LIST_p.Count; i++)
        {

            int p2 = new_LIST_p[i];
            if (p2 < -1)
            {
                p2 = p2 * -1 - 2;
            }
            ln22 = ln22 + " " + parts[p2].L;
        }


        Debug.Log(ln22);


        // Parts are placed in list order, and Place_Part_to_Line_NEW receives the encoded id, so
        // turned parts keep their orientation.
        for (int i = 0; i < new_LIST_p.Count; i++)
        {
            Utils.Place_Part_to_Line_NEW(Line, new_LIST_p[i]);
        }

        CT.THE_SAME_WIDTH_TIME = CT.THE_SAME_WIDTH_TIME + ((DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000);
        CT.THE_SAME_WIDTH_COUNT++;
    }
    /// <summary>
    /// Alternative row filling that leaves candidate selection to Utils. It gathers parts with the
    /// fixed side, picks the start set that fits LineSide, and places them in the returned order.
    /// </summary>
    private void Sort_Same_Parts(OldModel.Line2D Line, int startPart, bool temp)
    {
        int id;
        int l;
        int w;
        Utils.Get_ID_LD_WD(startPart, out id, out l, out w);

        int LineSide = Line.W;
        int StartPartSide = l;

        if (Line.REZ == OldModel.CutDirection.Horizon)
        {
            LineSide = Line.L;
            StartPartSide = w;
        }

        List<int> MostPivot_p = new List<int>();

        int SqWithoutPartsInd;
        int Sq1;

        MostPivot_p = Utils.Get_Parts_with_Fix_Size(StartPartSide, LineSide, Line.REZ, out SqWithoutPartsInd, out Sq1);
        List<int> New_Pivot_p = Utils.Get_Start_Parts_for_Line(MostPivot_p, LineSide, SqWithoutPartsInd, Line.REZ);
        for (int i = 0; i < New_Pivot_p.Count; i++)
        {
            Utils.Place_Part_to_Line_NEW(Line, New_Pivot_p[i]);
        }
    }
    /// <summary>
    /// Places the start part, then keeps placing whatever same-size part Utils reports for the
    /// line's remaining rest. The loop ends only when NEXT_THE_SAME_SIZE_PART returns -1.
    /// </summary>
    private void Put_Same_Parts(OldModel.Line2D Line, int startPart)
    {
        Utils.Place_Part_to_Line_NEW(Line, startPart);

        bool same_size_parts_0 = false;

        while (!same_size_parts_0)
        {
            int next_part;
            bool fra = false;
            next_part = Utils.NEXT_THE_SAME_SIZE_PART(Line.Rest.L, Line.Rest.W, Line.REZ);

            if (next_part != -1)
            {

                if (!fra)
                {
                    Utils.Place_Part_to_Line_NEW(Line, next_part);
                }
            }
            else
            {
                same_size_parts_0 = true;
            }
        }
    }
    void Change_Last_Same_Part(OldModel.Line2D Line, int startPart)
    {
    }
}
