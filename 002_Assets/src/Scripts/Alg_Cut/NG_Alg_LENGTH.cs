/*
 * Lays rectangular parts out on cutting sheets as strips ("lines") stacked across the sheet width.
 * Each strip starts from parts of one width and is then filled with whatever else fits. Debug_Cut
 * calls GetCutSheet for as long as Helper.FastFindFirstPart reports a part for the full sheet
 * size. GetCutSheet gets candidate strips from GetCLines_LENGTH_CUT and places them greedily
 * across the width. It then swaps pairs of placed strips for up to three unplaced ones while that
 * raises the covered part area, and finally fills the base panel's leftover space. The shared
 * state is the parts list with its placed counts: candidates are built, measured and released with
 * Helper's SET_ON/SET_OFF calls, so rival variants see the same pool. Part references are signed
 * ints, where i means part i as stored and -i-2 means part i turned; Get_ID_LD_WD decodes them.
 */
namespace OldModel_temp
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using OldModel;

    /// <summary>
    /// Holds the tuning limits and the per-sheet values B, GAP and Helper. GetCutSheet sets these
    /// before anything reads them, so the private methods rely on having been reached through
    /// GetCutSheet or Debug_Cut.
    /// </summary>
    public class NGLength_Alg
    {
        /// <summary>
        /// Caps how many pieces Get_Parts_with_FixWidth collects for one width before it stops
        /// scanning further parts.
        /// </summary>
        public int THE_SAME_PARTS_LIMIT = 25; //limit parts for moved on line with same width 
        public int LINES_LIMIT = 200; //limit for lines on one sheet
        /// <summary>
        /// Number of passes of the strip-swap loop in GetCutSheet; each pass applies at most one
        /// pair-for-set swap.
        /// </summary>
        public int LINES_SORT_ITERS_LIMIT = 4; //limit for lines sort to find optimal replaces 
        /// <summary>
        /// Number of passes of the piece-swap loop in GetStartParts_for_Line_LENGTH_CUT; each pass
        /// applies at most one swap.
        /// </summary>
        public int PARTS_SORT_LIMIT = 2; //limit for parts sort
        public double TIME_GET_LINES_LIMIT = 2; // sec, time limit for line search

        private int minL;
        private int minW;
        /// <summary>
        /// Blade allowance from CutParams, added between pieces along a line in
        /// GetStartParts_for_Line_LENGTH_CUT and Find_Zamena_PARTS_LENGTH_CUT.
        /// </summary>
        private int B; 
        /// <summary>
        /// Spacing charged between neighbouring lines across the sheet. It equals B, or Sable_Size
        /// when Sable is set, and it enters every width sum in GetCutSheet, GetCLines_LENGTH_CUT
        /// and Find_Zamena_Lines_LENGTH_CUT.
        /// </summary>
        private int GAP;

        //Sable
        private bool Sable;
        private int S_U;

        /// <summary>
        /// Replaced by a new CutHelper on every GetCutSheet call, built with that call's blade
        /// value.
        /// </summary>
        CutHelper Helper;

        /// <summary>
        /// Incremented by Debug_Cut for each sheet request; it appears only in log output.
        /// </summary>
        private int list;

        /// <summary>
        /// Builds one sheet from the parts still unplaced and leaves the parts of the lines it
        /// keeps marked as placed. Debug_Cut's loop depends on that marking to make progress. The
        /// steps are: generate candidate lines, place them first-fit across the available width,
        /// run the pair-swap passes, release the parts of lines left off the sheet, fill the base
        /// panel's gaps, and order the lines.
        /// </summary>
        public CutSheet GetCutSheet(List<CPart> parts, CutParameters CutParams, bool Opti_ON)
        {
            Debug.Log(">>ln ---------------------------------- GetSheet " + list + "  Opti " + Opti_ON);

            // B and GAP must be set before GetCLines_LENGTH_CUT runs, since every width and length
            // sum below reads them.
            B = CutParams.B;
            Helper = new CutHelper(CutParams.B);

            //Sable
            Sable = CutParams.Sable;   
            S_U = CutParams.Sable_Size;
            GAP = B; 
            if (Sable)
            {
                GAP = S_U; 
            }

            CutSheet S = new CutSheet(CutParams);
            CutLine Base = S.BasePanel;
            int max_L = S.L;
            int max_W = S.W;

            //get sheet lines ||| , use first parts width as wide for lines to select max square for lines
            List<CutLine> Lines = GetCLines_LENGTH_CUT(parts, Base, Opti_ON);

            // Ends as the narrowest candidate width, or the sheet width when there are no
            // candidates. It decides when greedy placement stops and whether
            // Find_Zamena_Lines_LENGTH_CUT looks for a second or third line.
            int minimalW = max_W;
            Debug.Log(">>ln LINES ");
            for (int i = 0; i < Lines.Count; i++)
            {
                if (minimalW > Lines[i].W)
                {
                    minimalW = Lines[i].W;
                }
                Debug.Log(">>ln " + (i+1) + ". " + (Lines[i].W / 10) + "    "+(Lines[i].Parts_Sq/1000) + " Fill = "+ Lines[i].Filling);
            }

            //PLĀNAIS OLD 
            int ostatok = Base.AvailableSpace.W; //W of Plate
            Debug.Log(">>ln Ostatok " + (ostatok / 10));

            //first place:
            int I = 0; // check_i;
            Debug.Log(">>ln First Place " + (ostatok / 10));

            // First fit in candidate order: each line that fits the remaining width uses up its
            // width plus one GAP. A gap is charged even after the last line, so the remainder can
            // go negative; 1000 left with a 1000-wide line and GAP 4 leaves -4.
            for (int i = I; i < Lines.Count; i++) //fot each line found ||| put it in plate with НАИБОЛЬШЕЙ ШИРИНОЙ |||
            {
                if (ostatok >= Lines[i].W)
                {
                    ostatok = ostatok - Lines[i].W - GAP; //dec length of plate 
                    Helper.Add_Line(Base, Lines[i]);
                    // Lines_index stores the candidate's position in Lines. It is added and
                    // removed at the same points as Base.Lines, so entry k names the candidate
                    // shown at Base.Lines[k].
                    S.Lines_index.Add(i);
                    Lines[i].onSheet = true;
                    Debug.Log("i " + i);
                    Debug.Log(">>ln " + (i + 1) + ". " + (Lines[i].W / 10) + "    " + (Lines[i].Parts_Sq / 1000));

                    // Ends the scan by moving i to Lines.Count once the remainder is at most the
                    // narrowest candidate width.
                    if (minimalW >= ostatok) //if length of next line is less than min width of first line that is on plate
                                                // then stop cicle 
                    {
                        i = Lines.Count;
                    }
                }
            }

            Debug.Log(">>ln Ostatok " + (ostatok / 10)); //first place END


            //ZAMĒNAS
            bool work = false;
            int ite = 0;
            // Each pass tries every pair of placed lines and asks Find_Zamena_Lines_LENGTH_CUT for
            // up to three unplaced lines that fit the width the pair would free. Only the single
            // best swap is applied. Passes end when no pair can be improved or after
            // LINES_SORT_ITERS_LIMIT passes.
            while (!work && ite < LINES_SORT_ITERS_LIMIT)//stop criteria: when max sq on sheep is not changing any more
            {
                ite++;

                bool ch = false;
                int m1 = -1; int m2 = -1;
                int[] m3 = null;
                long max_SQ = 0;

                for (int i = 0; i < Base.Lines.Count - 1; i++)
                {
                    for (int j = i + 1; j < Base.Lines.Count; j++)
                    {
                        // Clearing onSheet lets the replacement search treat the pair as free.
                        // Both flags are restored after each trial, so a trial changes nothing
                        // unless it is chosen below.
                        Base.Lines[i].onSheet = false; //temporalily delete linii from Base (plate) 
                        Base.Lines[j].onSheet = false;

                        // Freed width is the remainder plus both lines and the two gaps they held:
                        // remainder 100, GAP 4 and widths 600 and 500 give 100+4+600+4+500 = 1208.
                        int LN = ostatok + GAP + Base.Lines[i].W + GAP + Base.Lines[j].W; //temp available length without i,j lines 

                        int[] zamena = Find_Zamena_Lines_LENGTH_CUT(Lines, LN, minimalW, GAP, out ch);

                        // A result naming exactly the same two lines with no third would be a swap
                        // that changes nothing, so it is skipped.
                        if (S.Lines_index[i] != zamena[0] || S.Lines_index[j] != zamena[1] || zamena[2] != -1) //zamena nevar būt ar to pat pats, iegūtie id masīva bez i j jāpapildina ar i,j tad jānoskaidro, vai jaunā kombinacija labāka nekā iepriekšējā, ja ir tā tiek uzglabāta kā labākā
                        {
                            // check_if_better
                            int check = Base.Lines[i].W + Base.Lines[j].W;
                            // Width and part area of the pair under trial: the baseline a
                            // replacement must match or beat.
                            long check_Sq = Base.Lines[i].Parts_Sq + Base.Lines[j].Parts_Sq;
                      
                            int new_width = 0;
                            long new_Sq = 0;                         
                            for (int r = 0; r < 3; r++)
                            {
                                if (zamena[r] != -1)
                                {
                                    new_Sq += Lines[zamena[r]].Parts_Sq; 
                                    new_width += Lines[zamena[r]].W;                            
                                }
                            }
                            // A replacement is accepted only if it is at least as wide and covers
                            // at least as much part area as the pair. Among accepted ones the
                            // largest area wins, and an area tie goes to a candidate wider than
                            // the pair recorded so far.
                            if(new_width >= check && new_Sq >= check_Sq)                  
                            {
                                if (new_Sq > max_SQ || (new_Sq == max_SQ && (new_width-(Base.Lines[m1].W+Base.Lines[m2].W)>0)))                   
                                {
                                     m1 = i;
                                     m2 = j;
                                     m3 = zamena;
                                     max_SQ = new_Sq;
                                }
                            }                  
                        }


                        Base.Lines[i].onSheet = true; //return lines to plate
                        Base.Lines[j].onSheet = true;

                    }
                }

                // If no pair produced an accepted replacement, m1 stays -1 and the else branch
                // ends the passes.
                if (m1 != -1 && m2 != -1)//@THE 3-2-1 block 
                {
                    // Returns the pair's widths and both gaps to the remainder before the
                    // replacement lines take theirs.
                    ostatok = ostatok + GAP + Base.Lines[m1].W + GAP + Base.Lines[m2].W; //increment available space for length (BASE LENGTH PANEL) 

                    Helper.Remove_Line(Base, Base.Lines[m1]);
                    // m1 is always less than m2, so after removing position m1 the second line has
                    // shifted to m2 - 1. The same shift applies to Lines_index.
                    Helper.Remove_Line(Base, Base.Lines[m2 - 1]);

                    S.Lines_index.RemoveAt(m1);
                    S.Lines_index.RemoveAt(m2 - 1);

                    // Appends up to three replacement lines, each charging its width plus one GAP.
                    for (int k = 0; k < 3; k++)
                    {
                        if (m3[k] != -1)
                        {
                            Helper.Add_Line(Base, Lines[m3[k]]);
                            S.Lines_index.Add(m3[k]);
                            Lines[m3[k]].onSheet = true;
                            ostatok = ostatok - GAP - Lines[m3[k]].W;
                        }
                    }

                }
                else
                {
                    work = true;
                }
            }//while ite<limit
             //ZAMĒNAS


            //delete unused lines 
            foreach (CutLine o in Lines)
            {
                // GetCLines_LENGTH_CUT marked every accepted candidate's parts as placed. Lines
                // that did not end up on this sheet release their parts here so later sheets can
                // use them.
                if (!o.onSheet)
                {
                    Helper.SET_OFF_Parts_in_Line(parts, o);
                }
            }

           

            //FINAL FIND FOR WIDTH CONTINOUTION MARKS
            bool MaxSq = false;
            bool Opti = true;
            // Fills the base panel's own free spaces, picking the widest fitting part each time
            // (MaxSq false) with the two-part check on (Opti true).
            Continue_Line_LENGTH_CUT(Base, parts, MaxSq, Opti);
          

            //need to sort lines to have lines by width from 32 to FW !!!!!!!!!!
            for (int i = 0; i < Base.Lines.Count - 1; i++)
            {
                for (int j = i+1; j < Base.Lines.Count; j++)
                {
                    // Exchange sort that puts wider lines first and, at equal width, larger part
                    // area first. A line flagged isEndPanel is never pulled forward by a swap.
                    if (Base.Lines[i].W < Base.Lines[j].W || (Base.Lines[i].W == Base.Lines[j].W && Base.Lines[i].Parts_Sq < Base.Lines[j].Parts_Sq))
                    {
                        if (!Base.Lines[j].isEndPanel) {
                            CutLine prom = Base.Lines[i];
                            Base.Lines[i] = Base.Lines[j];
                            Base.Lines[j] = prom;
                        }                                           
                    }
                }
            }

            return S;
        }



        /// <summary>
        /// Rebuilds a line of the same size from scratch around the width of its first recorded
        /// part and keeps whichever version covers more part area. The old line's parts are
        /// released first so the rebuild can use them. If the old line wins, the rebuild's parts
        /// are released and the old ones re-marked, so the placed counts always match the returned
        /// line.
        /// </summary>
        private CutLine ReCalculateLine(CutLine LINE, List<CPart> parts, bool MaxWay, bool OptiON)
        {
            Debug.Log(">>ln Recalc " + (LINE.L / 10) + "X" + (LINE.W / 10));
            Helper.SET_OFF_Parts_in_Line(parts, LINE);
            LW16 S_lw = new LW16(false, false, true, false);

            // find which parts was used: born know width only 
            int PartIW = LINE.Part_IDs[0];
            int ID, Ld, Wd;
            // Wd is the width Get_ID_LD_WD gives for LINE.Part_IDs[0]; the rebuilt opening run
            // uses pieces of exactly that width.
            Get_ID_LD_WD(parts, PartIW, out ID, out Ld, out Wd);

            // Same length, width, margins, direction and end-panel flag as LINE, but empty.
            CutLine RECALC = new CutLine(LINE.L, LINE.W, LINE.Margins, LINE.Direction, LINE.isEndPanel);

            int MinL, TotalPartesLength;
            List<int> FixWidth = Get_Parts_with_FixWidth(parts, Wd, LINE.W, out MinL, out TotalPartesLength);
            Debug.Log(">>ln FixLENGTH " + FixWidth.Count);

            Debug.Log(">>ln SPart " + (parts[ID].L / 10) + "X" + (parts[ID].W / 10) + " np = " + parts[ID].Plased + " " + parts[ID].Qty + " " + parts[ID].Turn);
            Debug.Log(">! Space = " + RECALC.AvailableSpace.L);
            List<int> CParts = GetStartParts_for_Line_LENGTH_CUT(parts, FixWidth, RECALC.AvailableSpace.L, MinL);
            for (int i = 0; i < CParts.Count; i++)
            {
                Helper.Add_Part_to_Line(RECALC, parts, CParts[i], LINE.Direction);
                Debug.Log(">>ln PlacePart " + (parts[ID].L / 10) + "X" + (parts[ID].W / 10) + " np = " + parts[ID].Plased + " " + parts[ID].Qty + " " + parts[ID].Turn);
            }

            // The rebuilt line is then filled with MaxWay and OptiON as given.
            Continue_Line_LENGTH_CUT(RECALC, parts, MaxWay, OptiON);

            // Ties keep the rebuild; only a strictly larger old area restores LINE.
            if (LINE.Parts_Sq > RECALC.Parts_Sq)
            {
                Debug.Log(">>ln REC " + LINE.W + " XEP ");
                Helper.SET_OFF_Parts_in_Line(parts, RECALC);
                Helper.SET_ON_Parts_in_Line(parts, LINE);
                RECALC = LINE;
            }
            else
            {
                Debug.Log(">>ln REC " + LINE.W + " OU YE!");
            }

            return RECALC;
        }

        //"LENGHT" metod there should be details with same width, and in one line it could be Vert or Horizontal mede to avoid 
        //overcoocking. 
        //Sjust GET LINES from base line 
        private List<CutLine> GetCLines_LENGTH_CUT(List<CPart> parts, CutLine BasePanel, bool OptiON)
        {
            // Generates candidate lines round by round until a round builds nothing, LINES_LIMIT
            // rounds have run, no part fits a full panel, or the time limit passes. Each round
            // starts from the widest part fitting the space still open, builds several variants
            // and keeps the best. The kept line's parts stay marked, so the next round works on
            // what remains. Because the width budget resets to a full panel, the result can hold
            // more lines than one sheet takes, and GetCutSheet chooses among them.
            double ST = DateTime.Now.TimeOfDay.TotalMilliseconds;

            List<CutLine> Lines = new List<CutLine>();

            CutLine LINE1_M1, LINE1, LINE2_M1, LINE2, tmp1, tmp2, tmp3, tmp4;

            int SAMEPART = -1;
            // Panel length and width available to lines. MAX_W shrinks as lines are accepted, and
            // both are reset to these values when nothing fits.
            int maxL = BasePanel.AvailableSpace.L; //3400
            int maxW = BasePanel.AvailableSpace.W; //2470

            int limit = 0;
            bool stop = false;
            int MAX_L = maxL;
            int MAX_W = maxW;

            while (!stop && limit < LINES_LIMIT)
            {
                limit++;

                // All variant slots are cleared each round, so a round without a start part leaves
                // LINE1 null and ends generation.
                LINE1_M1 = null; LINE1 = null; LINE2_M1 = null; LINE2 = null; tmp1 = null; tmp2 = null; tmp3 = null; tmp4 = null;

                // With Max_W false, a part that fits either way takes its shorter side as the line
                // width.
                SAMEPART = Find_WIDTH_part(parts, MAX_L, MAX_W, false); //the WIDE from available arr 

                if (SAMEPART != -1)
                {
                    // Variant A opens with a same-width run and is filled with the widest parts.
                    // LINE1_M1 receives a copy made before that fill.
                    LINE1 = MakeLine(BasePanel, parts, SAMEPART, CutDirection.VERT, true, false, OptiON, out LINE1_M1);
                    if (LINE1.W == 6500 && parts.Count > 3)
                    {
                        Debug.Log("6550 " + (LINE1.Parts_Sq / 1000) + "    4P " + parts[3].Plased + "   " + (parts[3].L / 10) + "X" + (parts[3].W / 10));
                        Helper.Debug_Line(LINE1, parts, 2);
                        Debug.Log("======================================================================================================");

                    }
                    // The copy is refilled with largest-area parts instead. Its parts are marked
                    // only for the fill and released afterwards, so the next variant sees the same
                    // counts.
                    Helper.SET_ON_Parts_in_Line(parts, LINE1_M1);
                    Continue_Line_LENGTH_CUT(LINE1_M1, parts, true, OptiON);
                    if (LINE1.W == 6500)
                    {
                        Debug.Log("6550 " + (LINE1_M1.Parts_Sq / 1000));
                        Helper.Debug_Line(LINE1_M1, parts, 2);
                        Debug.Log("======================================================================================================");
                    }
                    Helper.SET_OFF_Parts_in_Line(parts, LINE1_M1);
                    //determing better solotuon
                    if (LINE1 != null && LINE1_M1 != null && LINE1_M1.Parts_Sq > LINE1.Parts_Sq)
                    {
                        // The area-filled copy is kept only if it covers strictly more part area.
                        LINE1 = LINE1_M1;
                    }

                    // Variant B opens with the start part alone plus exact-width parts. Here the
                    // returned line and the out copy swap roles: LINE2_M1 is the widest-fill
                    // result and LINE2 the largest-area one.
                    LINE2_M1 = MakeLine(BasePanel, parts, SAMEPART, CutDirection.VERT, false, false, OptiON, out LINE2);
                    if (LINE1.W == 6500)
                    {
                        Debug.Log("6550 " + (LINE2_M1.Parts_Sq / 1000));
                        Helper.Debug_Line(LINE2_M1, parts, 2);
                        Debug.Log("======================================================================================================");
                    }
                    Helper.SET_ON_Parts_in_Line(parts, LINE2);
                    Continue_Line_LENGTH_CUT(LINE2, parts, true, OptiON);
                    Helper.SET_OFF_Parts_in_Line(parts, LINE2);

                    if (LINE1.W == 6500)
                    {
                        Debug.Log("6550 * " + (LINE2.Parts_Sq / 1000));
                        Helper.Debug_Line(LINE2, parts, 2);
                        Debug.Log("********************************************************************************************************");

                    }
                    // LINE2 replaces LINE2_M1 only if its part area is strictly larger.
                    if (LINE2_M1 != null && LINE2 != null && LINE2_M1.Parts_Sq < LINE2.Parts_Sq)
                    {
                        LINE2_M1 = LINE2;
                    }

                    if (LINE1 != null && LINE2_M1 != null)
                    {
                        // Fillings are compared as their difference times 100, truncated toward
                        // zero, so gaps under one hundredth count as ties. For 0.80 against 0.812
                        // the difference gives -1.2, truncated to -1, and B wins. For 0.81 against
                        // 0.815 it gives 0, and the longer line wins.
                        if ((int)((LINE1.Filling - LINE2_M1.Filling) * 100) < 0)
                        {
                            LINE1 = LINE2_M1;
                        }
                        else if ((int)((LINE1.Filling - LINE2_M1.Filling) * 100) == 0 && LINE1.L < LINE2_M1.L)
                        {
                            LINE1 = LINE2_M1;
                        }
                    }
                    else if (LINE1 == null && LINE2_M1 != null)
                    {
                        LINE1 = LINE2_M1;
                    }


                    // Decodes the start reference to a part index: a turned reference -i-2 maps
                    // back to i, so -5 gives 3.
                    int PartId = SAMEPART;
                    if (SAMEPART < -1)
                    {
                        PartId = SAMEPART * -1 - 2;
                    }

                    if (parts[PartId].Turn)
                    {
                        // The opposite orientation is tried only if it fits the open space: the
                        // stored orientation for a turned start, the turned one for a stored
                        // start.
                        if ((SAMEPART < -1 && MAX_L >= parts[PartId].L && MAX_W >= parts[PartId].W) || (SAMEPART > -1 && MAX_L >= parts[PartId].W && MAX_W >= parts[PartId].L))
                        {
                            // SAMEPART * -1 - 2 flips the orientation, since x maps to -x-2: 3
                            // becomes -5 and -5 becomes 3. Both ways of starting and both ways of
                            // filling are then built again for that orientation.
                            tmp1 = MakeLine(BasePanel, parts, SAMEPART * -1 - 2, CutDirection.VERT, true, false, OptiON, out tmp2);
                            Helper.SET_ON_Parts_in_Line(parts, tmp2);
                            Continue_Line_LENGTH_CUT(tmp2, parts, true, OptiON);
                            Helper.SET_OFF_Parts_in_Line(parts, tmp2);

                            tmp3 = MakeLine(BasePanel, parts, SAMEPART * -1 - 2, CutDirection.VERT, false, false, OptiON, out tmp4);
                            Helper.SET_ON_Parts_in_Line(parts, tmp4);
                            Continue_Line_LENGTH_CUT(tmp4, parts, true, OptiON);
                            Helper.SET_OFF_Parts_in_Line(parts, tmp4);
                            Debug.Log("FILLA T1 pSQ " + tmp1.Parts_Sq + "  SQ " + tmp1.SQ);
                            Debug.Log("FILLA T2 pSQ " + tmp2.Parts_Sq + "  SQ " + tmp2.SQ);
                            Debug.Log("FILLA T3 pSQ " + tmp3.Parts_Sq + "  SQ " + tmp3.SQ);
                            Debug.Log("FILLA T4 pSQ " + tmp4.Parts_Sq + "  SQ " + tmp4.SQ);

                        }
                        // The four flipped variants are built together, so the null checks pass
                        // together. tmp1 ends holding the one with the largest part area.
                        if (tmp1 != null && tmp3 != null && tmp4 != null)
                        {
                            if (tmp2.Parts_Sq > tmp1.Parts_Sq)
                            {
                                tmp1 = tmp2;
                            }
                            if (tmp3.Parts_Sq > tmp1.Parts_Sq)
                            {
                                tmp1 = tmp3;
                            }
                            if (tmp4.Parts_Sq > tmp1.Parts_Sq)
                            {
                                tmp1 = tmp4;
                            }
                        }
                    }

                    if (LINE1 != null && tmp1 != null)
                    {
                        // A flipped variant replaces the current best only if its truncated
                        // filling difference is at least one hundredth in its favour; there is no
                        // length tie-break here.
                        if ((int)((LINE1.Filling - tmp1.Filling) * 100) < 0)
                        {
                            Debug.Log("FILL_A> " + LINE1.Filling + "  " + tmp1.Filling + "  " + ((LINE1.Filling - tmp1.Filling) * 100));
                            Debug.Log("FILL_A> L pSQ " + LINE1.Parts_Sq + "  SQ " + LINE1.SQ + " Fill " + (LINE1.Parts_Sq / LINE1.SQ));

                            Debug.Log("FILL_A> L pSQ " + (tmp1.L / 10) + "X" + (tmp1.W / 10) + "       " + tmp1.Parts_Sq + "  SQ " + tmp1.SQ + " Fill " + (tmp1.Parts_Sq / tmp1.SQ));
                            Helper.Debug_Line(tmp1, parts, 1);
                            LINE1 = tmp1;
                        }
           
                    }
                }


                if (LINE1 != null)
                {
                    // Marks the chosen line's parts placed, so later rounds skip them. GetCutSheet
                    // releases them again if this line is not put on the sheet.
                    Helper.SET_ON_Parts_in_Line(parts, LINE1); //add parts to line
                    Lines.Add(LINE1);
                    if (LINE1.W == 6500 && parts.Count > 3)
                    {
                        Debug.Log("6550 FINAL " + (LINE1.Parts_Sq / 1000) + "    4P " + parts[3].Plased + "   " + (parts[3].L / 10) + "X" + (parts[3].W / 10));

                    }
                    // Charges the line and one GAP against the width still open in this pass.
                    MAX_W = MAX_W - GAP - LINE1.W;

                    // When nothing fits the leftover, the budget resets to a full panel and
                    // generation continues. If the check fails even for a full panel, generation
                    // ends.
                    if (!Helper.FastFindFirstPart(parts, MAX_L, MAX_W))
                    {
                        MAX_L = maxL;
                        MAX_W = maxW;

                        if (!Helper.FastFindFirstPart(parts, MAX_L, MAX_W))
                        {
                            stop = true;
                        }
                    }
                }
                else
                {
                    stop = true;
                }

                double time_Lines = DateTime.Now.TimeOfDay.TotalMilliseconds - ST;
                // Stops once the elapsed time exceeds TIME_GET_LINES_LIMIT by roughly a tenth of a
                // second or more, because the excess is scaled by ten and truncated. With the
                // limit at 2, 2.05 s gives 0 and continues, while 2.2 s gives 2 and stops.
                int f1 = ((int)(((time_Lines / 1000)-TIME_GET_LINES_LIMIT) * 10));

                if (f1 > 0)
                {
                    stop = true;
                }
            }

            return Lines;
        }



        /// <summary>
        /// Builds one line with the base line's length and the start part's width in the
        /// orientation the reference gives. It returns the line after filling it and hands out
        /// PreCut, a copy taken before the fill. With THE_SAME_MAX the line opens with a run of
        /// same-width pieces; otherwise it opens with startPart and adds only parts whose width
        /// exactly matches the smallest free space. Every part the line took is released before
        /// returning, so callers mark them again with SET_ON before refilling either line.
        /// </summary>
        private CutLine MakeLine(CutLine BaseLine, List<CPart> parts, int startPart, CutDirection Direction, bool THE_SAME_MAX, bool MaxWay, bool OptiOn, out CutLine PreCut)
        {
            int ID, Ld, Wd;
            Get_ID_LD_WD(parts, startPart, out ID, out Ld, out Wd);
            // Margins come from Helper.Get_Margins of the base line, and lines made here are never
            // flagged as end panels.
            CutLine Line = new CutLine(BaseLine.L, Wd, Helper.Get_Margins(BaseLine, false), Direction, false);

            Debug.Log("MAKE LINE " + (Line.L / 10) + "X" + (Line.W / 10) + " start part " + (parts[ID].L / 10) + "X" + (parts[ID].W / 10));
            if (THE_SAME_MAX) //start line with full wide parts using GetStartParts_for_Line / only from selected width
            {
                int MinL, TotalPartesLength;
                // FixWidth holds one entry per remaining piece of this width in either
                // orientation. GetStartParts_for_Line_LENGTH_CUT removes the entries it uses.
                List<int> FixWidth = Get_Parts_with_FixWidth(parts, Wd, Line.W, out MinL, out TotalPartesLength);

                List<int> CParts = GetStartParts_for_Line_LENGTH_CUT(parts, FixWidth, Line.AvailableSpace.L, MinL);
                for (int i = 0; i < CParts.Count; i++)
                {
                    Helper.Add_Part_to_Line(Line, parts, CParts[i], Direction);
                }
            }
            else
            {//places first could be not with same wide
                Helper.Add_Part_to_Line(Line, parts, startPart, Direction);

                CutLine TO_FILL = Helper.Search_Smalest_Space(Line, parts); //search line with min Squere; put parts on it 
                if (TO_FILL != null)
                {
                    bool stop2 = false;
                    int placed = -1;
                    // Ends only when Find_THE_SAME_WIDTH_part returns -1 for the free space's
                    // current size, which is read again on every pass.
                    while (!stop2)
                    {
                        int maxL = TO_FILL.AvailableSpace.L;
                        int maxW = TO_FILL.AvailableSpace.W;
                        placed = Find_THE_SAME_WIDTH_part(parts, maxL, maxW);
                        if (placed != -1)
                        {
                            Helper.Add_Part_to_Line(Line, parts, placed, Direction);
                        }
                        else
                        {
                            stop2 = true;
                        }
                    }
                }
            }

            // Snapshot taken before the fill, so the caller can try a second fill strategy on the
            // same opening.
            PreCut = Helper.CopyLine_WITHOUT_MARKS(Line);

            Continue_Line_LENGTH_CUT(Line, parts, MaxWay, OptiOn);                   

            // Releases what the line used, so the caller's next variant starts from the same
            // counts.
            Helper.SET_OFF_Parts_in_Line(parts, Line);
            Debug.Log("MAKE LINE END " + (Line.L / 10) + "X" + (Line.W / 10) + " p SQ " + Line.Parts_Sq);
            return Line;
        }


        //||||||||||||||||||||||||||||LENGHT why could be parts less than max_W - put in queue||||||||||||||||||||||||||||
        private void Continue_Line_LENGTH_CUT(CutLine LINE, List<CPart> parts, bool MaxWay, bool OptiON)
        {

            // Fills LINE's free spaces one at a time, always working on the space
            // Helper.Search_Smalest_Space returns, until it returns null. MaxWay picks the
            // largest-area part that fits; otherwise the widest fitting part, with a turnable part
            // that fits both ways taking its longer side as width. When no part is found, nothing
            // is added in that pass.
            Debug.Log("CONT LINE " + (LINE.L / 10) + "X" + (LINE.W / 10));
            int placed = -1; //get part to be placed (wide one) 

            /////LENGTH             
            CutLine TO_FILL = Helper.Search_Smalest_Space(LINE, parts); //search line with min Squere; put parts on it 
            while (TO_FILL != null) {
                int maxL = TO_FILL.AvailableSpace.L; //3380
                int maxW = TO_FILL.AvailableSpace.W;
                if (MaxWay)
                {
                    placed = Helper.FindMaxSqPart(parts, maxL, maxW);
                }
                else
                {
                    placed = Find_WIDTH_part(parts, maxL, maxW, true);
                }

                // Logging only, for one particular line width.
                if (LINE.W == 6500 & MaxWay)
                {
                    int ID, Ld, Wd;
                    Get_ID_LD_WD(parts, placed, out ID, out Ld, out Wd);
                    Debug.Log("CP " + ID + " " + parts[ID].L + "X" + parts[ID].W);
                }
                if (placed != -1)
                {
                    if (OptiON) { Debug.Log(">>ln OPTI"); 
                        // The helper's proposal is used instead of the chosen part only if its
                        // first entry is neither -1 nor the chosen part; Add_2_Parts then places
                        // it.
                        int[] prom = Helper.Check_part_for_last_in_Line(parts, TO_FILL, placed); 
                        if (placed != prom[0] && prom[0] != -1)
                        {
                            Helper.Add_2_Parts(TO_FILL, parts, prom);
                        }
                        else {
                            Helper.AddPart(TO_FILL, parts, placed); 
                        }                      
                    }
                    else {
                        Helper.AddPart(TO_FILL, parts, placed);
                    }                                      
                }
                TO_FILL = Helper.Search_Smalest_Space(LINE, parts);
            }

            
            // Logging only, for one particular line size.
            if (LINE.L / 10 == 1488 && LINE.W / 10 == 1000)
            {
                Debug.Log("CONT END " + (LINE.L / 10) + "X" + (LINE.W / 10) + " p SQ " + LINE.Parts_Sq);
                Helper.Debug_Line(LINE, parts,1);
                Debug.Log("*/*/*/*/*/*/");
            }
        }


        /// <summary>
        /// Returns the unplaced part with the largest area whose width equals WO exactly and whose
        /// length fits LO, or -1. The result is a signed reference, -i-2 when the part matches only
        /// turned, and equal areas keep the earlier index. A turnable 600 by 300 part with LO 1000
        /// and WO 600 fails as stored (width 300) but matches turned, so it comes back as -i-2.
        /// </summary>
        private int Find_THE_SAME_WIDTH_part(List<CPart> parts, int LO, int WO)
        {
            int partID = -1;
            long max_Sq = 0;

            for (int i = 0; i < parts.Count; i++)
            {
                if (parts[i].Plased < parts[i].Qty) //L s/not turned
                {
                    if (!parts[i].Turn)
                    {
                        if (LO >= parts[i].L && WO == parts[i].W && parts[i].SQ > max_Sq)
                        {
                            max_Sq = parts[i].SQ;
                            partID = i;
                        }
                    }
                    else if (parts[i].Turn) //or turned 
                    {
                        int max_width = 0;
                        if (LO >= parts[i].L && WO == parts[i].W)
                        {
                            max_width = parts[i].W;
                        }
                        else if (LO >= parts[i].W && WO == parts[i].L)
                        {
                            max_width = parts[i].L;
                        }

                        if (max_width > 0 && parts[i].SQ > max_Sq)
                        {
                            max_Sq = parts[i].SQ;
                            // A square part passes the first test with max_width equal to its W,
                            // so it is returned as stored.
                            if (parts[i].W == max_width)
                            {
                                partID = i;
                            }
                            else
                            {
                                partID = (-1) * i - 2;
                            }
                        }
                    }
                }
            }

            return partID;//if there is no part = -1
        }

        /// <summary>
        /// Returns the unplaced part fitting LO by WO with the greatest width along WO, or -1, as a
        /// signed reference. Ties in width go to the larger area, and equal areas keep the earlier
        /// index. A turnable part that fits both ways takes its longer side as width when Max_W is
        /// true and its shorter side otherwise. If it fits only one way, that way decides.
        /// </summary>
        private int Find_WIDTH_part(List<CPart> parts, int LO, int WO, bool Max_W)
        {
            int partID = -1;
            int tmp_width = 0;
            long sq = 0;

            for (int i = 0; i < parts.Count; i++)
            {
                if (parts[i].Plased < parts[i].Qty) //L s/not turned
                {
                    if (!parts[i].Turn)
                    {
                        if (LO >= parts[i].L && WO >= parts[i].W)
                        {
                            if (parts[i].W > tmp_width)
                            {
                                sq = parts[i].SQ;
                                tmp_width = parts[i].W;
                                partID = i;
                            }
                            else if (parts[i].W == tmp_width && parts[i].SQ > sq)
                            {
                                sq = parts[i].SQ;
                                tmp_width = parts[i].W;
                                partID = i;
                            }
                        }
                    }
                    else if (parts[i].Turn) //or turned 
                    {
                       int max_width = 0;
                       // With LO 3400 and WO 2470, a turnable 800 by 500 part fits both ways:
                       // Max_W true gives width 800 and reference -i-2, while Max_W false gives
                       // width 500 and reference i.
                       if (LO >= parts[i].L && WO >= parts[i].W && LO >= parts[i].W && WO >= parts[i].L) //width 320 works both 
                       {
                            if (Max_W)
                            {
                                if (parts[i].L >= parts[i].W)
                                {
                                    max_width = parts[i].L;
                                }
                                else
                                {
                                    max_width = parts[i].W;
                                }
                            }
                            else
                            {
                                if (parts[i].L >= parts[i].W)
                                {
                                    max_width = parts[i].W;
                                }
                                else
                                {
                                    max_width = parts[i].L;
                                }
                            }
                        }
                        else if (LO >= parts[i].L && WO >= parts[i].W && (LO < parts[i].W || WO < parts[i].L))//L s/ T WOrks W
                        {
                            max_width = parts[i].W;
                        }
                        else if ((LO < parts[i].L || WO < parts[i].W) && LO >= parts[i].W && WO >= parts[i].L) //L c wont work W c/ T works
                        {
                            max_width = parts[i].L;
                        }

                        if (max_width > tmp_width)
                        {
                            sq = parts[i].SQ;
                            tmp_width = max_width;
                            if (parts[i].W == max_width)
                            {
                                partID = i;
                            }
                            else
                            {
                                partID = (-1) * i - 2;
                            }
                        }
                        else if (max_width == tmp_width && parts[i].SQ > sq)
                        {
                            sq = parts[i].SQ;
                            tmp_width = max_width;
                            if (parts[i].W == max_width)
                            {
                                partID = i;
                            }
                            else
                            {
                                partID = (-1) * i - 2;
                            }
                        }
                    }
                }
            }

            // Logging only, for one particular WO value.
            if (WO == 3220)
            {
                int ID, Ld, Wd;
                Get_ID_LD_WD(parts, partID, out ID, out Ld, out Wd);
                Debug.Log("CONT 322  FW " + ID + ".  " + (Ld / 10) + "X" + (Wd / 10));
            }

            return partID;//if there is no part = -1
        }


        /// <summary>
        /// Searches the lines not on the sheet for one, two or three whose widths fit within WO,
        /// with one GAP between neighbours, and maximises their total width. At equal width, a set
        /// with at least the stored area replaces it, so later sets win ties. Returns indices into
        /// Lines padded with -1, and sets check when any set was stored.
        /// </summary>
        private int[] Find_Zamena_Lines_LENGTH_CUT(List<CutLine> Lines, int WO, int Minimal_W, int GAP, out bool check)
        {
            int[] res = new int[3];
            res[0] = -1; res[1] = -1; res[2] = -1;
            check = false;

            int max_width = 0;//width values comparisons 

            for (int i = 0; i < Lines.Count; i++)
            {
                int tmp = Lines[i].W;
                if (!Lines[i].onSheet)
                {

                    if (WO >= tmp)
                    {
        
                        if (tmp > max_width)
                        {
                            res[0] = i; res[1] = -1; res[2] = -1;
                            max_width = tmp;
                            check = true;
                        }                        
                       else if (tmp == max_width)
                        {
                            // rez_sq is the part area of the set currently stored, recomputed from
                            // res each time.
                            long rez_sq = 0;
                            for (int r = 0; r < 3; r++)
                            {
                                if (res[r] != -1)
                                {
                                    rez_sq += Lines[res[r]].Parts_Sq;
                                }
                            }
                            if (Lines[i].Parts_Sq >= rez_sq)
                            {
                                res[0] = i; res[1] = -1; res[2] = -1;
                                max_width = tmp;
                                check = true;
                            }
                        }

                        // A second line is looked for only if a GAP and the narrowest width still
                        // fit after this one. Example with WO 2000, GAP 4 and Minimal_W 300:
                        // widths 1200 and 700 give 2000-1200-4-300 = 496, so pairs are tried.
                        // 1200+4+700 = 1904 fits, and the total 1900 beats 1200 alone. The
                        // third-line test gives 2000-1200-4-700-4-300 = -208, so no triple is
                        // tried.
                        if (WO - tmp - GAP - Minimal_W >= 0)
                        {
                            for (int i2 = i + 1; i2 < Lines.Count; i2++)
                            {
                                int tmp2 = Lines[i2].W;

                                if (!Lines[i2].onSheet)
                                {
                                    if (WO >= tmp2)
                                    {                                                                         
                                        if (WO - tmp - GAP - tmp2 >= 0) // put on sheet if sq > max_sq;
                                        {                                            
                                            // Totals compare line widths only; gaps count only in
                                            // the fit tests.
                                            if (tmp + tmp2 - max_width > 0)
                                            {
                                                res[0] = i; res[1] = i2; res[2] = -1;
                                                max_width = tmp + tmp2;
                                                check = true;
                                            }
                                            else if (tmp + tmp2 - max_width == 0)                                            
                                            {
                                                long rez_sq = 0;
                                                for (int r = 0; r < 3; r++)
                                                {
                                                    if (res[r] != -1)
                                                    {
                                                        rez_sq += Lines[res[r]].Parts_Sq;
                                                    }
                                                }
                                                if (Lines[i].Parts_Sq + Lines[i2].Parts_Sq - rez_sq >= 0)
                                                {                                                  
                                                    res[0] = i; res[1] = i2; res[2] = -1;
                                                    max_width = tmp + tmp2;
                                                    check = true;
                                                }
                                            }
                                        }

                                        if (WO - tmp - GAP - tmp2 - GAP - Minimal_W >= 0)
                                        {                                             
                                            for (int i3 = i2 + 1; i3 < Lines.Count; i3++)                                            
                                            {                                                
                                                int tmp3 = Lines[i3].W;
                                                if (!Lines[i3].onSheet)
                                                {
                                                    if (WO >= tmp3 && WO - tmp - GAP - tmp2 - GAP - tmp3 >= 0)  // put on sheet  
                                                    {
                                                        if (tmp + tmp2 + tmp3 - max_width > 0)
                                                        {
                                                            res[0] = i; res[1] = i2; res[2] = i3;
                                                            max_width = tmp + tmp2 + tmp3;
                                                            check = true;
                                                        }
                                                        else if (tmp + tmp2 + tmp3 - max_width == 0)
                                                        {
                                                            long rez_sq = 0;
                                                            for (int r = 0; r < 3; r++)
                                                            {
                                                                if (res[r] != -1)
                                                                {
                                                                    rez_sq += Lines[res[r]].Parts_Sq;
                                                                }
                                                            }
                                                            if (Lines[i].Parts_Sq + Lines[i2].Parts_Sq + Lines[i3].Parts_Sq - rez_sq >= 0)
                                                            {
                                                                res[0] = i; res[1] = i2; res[2] = i3;
                                                                max_width = tmp + tmp2 + tmp3;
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
                    }
                }
            }
            return res;
        }


        /// <summary>
        /// Over positions in Fix, finds one, two or three pieces whose lengths, with B between
        /// neighbours, fit in WO and whose sum is strictly greater than max_L on entry and than any
        /// set found before; equal sums never replace. Returns positions in Fix, not part
        /// references, padded with -1, and sets check when something beat max_L. One part can
        /// appear several times, since Fix lists each remaining piece.
        /// </summary>
        private int[] Find_Zamena_PARTS_LENGTH_CUT(List<int> Fix, List<CPart> parts, int WO, int max_L, int Minimal_L, out bool check)
        {
            int[] res = new int[3];
            res[0] = -1; res[1] = -1; res[2] = -1;
            check = false;

            for (int i = 0; i < Fix.Count; i++)
            {
                int Ld;

                // Length along the line: L for a stored reference, W for a turned one (-i-2).
                if (Fix[i] > -1) { Ld = parts[Fix[i]].L; }
                else { Ld = parts[Fix[i] * -1 - 2].W; }

                if (WO >= Ld)
                {
                    if (Ld > max_L)
                    {
                        res[0] = i; res[1] = -1; res[2] = -1;
                        max_L = Ld;
                        check = true;
                    }

                    // A second piece is tried only if a blade cut and the shortest piece still fit
                    // after this one.
                    if (WO - Ld - B - Minimal_L >= 0)
                    {
                        for (int i2 = i + 1; i2 < Fix.Count; i2++)
                        {
                            int tmp2 = 0;

                            if (Fix[i2] > -1) { tmp2 = parts[Fix[i2]].L; }
                            else { tmp2 = parts[Fix[i2] * -1 - 2].W; }

                            if (WO - Ld - B - tmp2 >= 0)
                            {
                                if (Ld + tmp2 - max_L > 0)
                                {
                                    res[0] = i; res[1] = i2; res[2] = -1;
                                    max_L = Ld + tmp2;
                                    check = true;
                                }
                            }

                            if (WO - Ld - B - tmp2 - B - Minimal_L >= 0)
                            {
                                for (int i3 = i2 + 1; i3 < Fix.Count; i3++)
                                {
                                    int tmp3 = 0;
                                    if (Fix[i3] > -1) { tmp3 = parts[Fix[i3]].L; }
                                    else { tmp3 = parts[Fix[i3] * -1 - 2].W; }

                                    if (WO - Ld - B - tmp2 - B - tmp3 >= 0)
                                    {
                                        if (Ld + tmp2 + tmp3 - max_L > 0)
                                        {
                                            res[0] = i; res[1] = i2; res[2] = i3;
                                            max_L = Ld + tmp2 + tmp3;
                                            check = true;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }

            return res;
        }


        /// <summary>
        /// Decodes a signed part reference. i gives part i with its stored length and width. -i-2
        /// gives part i with length and width swapped, so -5 gives part 3 with LD = W and WD = L.
        /// -1 sets all three outputs to -1.
        /// </summary>
        private void Get_ID_LD_WD(List<CPart> parts, int id, out int ID, out int LD, out int WD)
        {
            if (id > -1) { ID = id; LD = parts[id].L; WD = parts[id].W; }
            else if (id < -1) { ID = id * -1 - 2; LD = parts[ID].W; WD = parts[ID].L; }
            else { ID = -1; LD = -1; WD = -1; }
        }


        //get all parts with fixed width: include partID to list, count max L, count how many L have parts 
        private List<int> Get_Parts_with_FixWidth(List<CPart> parts, int W, int L, out int Min_L, out int Total_Length)
        {
            // Lists every remaining piece that can lie with width W, one entry per unplaced unit.
            // An entry is i when the stored width equals W, and -i-2 when a turnable part's length
            // equals W; a part that matches as stored is never also listed turned. Min_L starts at
            // the line length L and drops to the shortest listed length, and Total_Length sums all
            // listed lengths.
            List<int> lst = new List<int>();
            Min_L = L;
            Total_Length = 0;

            CPart prt;
            for (int i = 0; i < parts.Count; i++)
            {
                prt = parts[i];

                if (prt.Qty > prt.Plased)
                {
                    if (prt.W == W)
                    {
                        for (int i2 = 0; i2 < prt.Qty - prt.Plased; i2++)
                        {
                            lst.Add(i);
                            Total_Length = Total_Length + prt.L;
                        }
                        if (Min_L > prt.L) { Min_L = prt.L; }
                    }
                    else if (prt.Turn && prt.L == W)
                    {
                        for (int i2 = 0; i2 < prt.Qty - prt.Plased; i2++)
                        {
                            lst.Add(i * -1 - 2);
                            Total_Length = Total_Length + prt.W;
                        }
                        if (Min_L > prt.W) { Min_L = prt.W; }
                    }
                    // Checked only after all of a part's pieces are listed, so the list can
                    // overshoot: 20 listed plus a part with 10 left gives 30 before the scan
                    // stops.
                    if (lst.Count > THE_SAME_PARTS_LIMIT) //thisis actual if L "transform" to more status parts count... because may be 3-10 parts (some kind of part)
                    {
                        i = parts.Count;
                    }
                }
            }
            return lst;
        }

        //for WID of line select from parts with this width most of them to fill line, second part (place by place filling) - only one part per place 
        private List<int> GetStartParts_for_Line_LENGTH_CUT(List<CPart> parts, List<int> FixWidth, int LineLength, int Minimal_L)
        {
            // Chooses the pieces that open a line. A first-fit pass through FixWidth comes first,
            // then up to PARTS_SORT_LIMIT passes that each swap two chosen pieces for up to three
            // unchosen ones of greater total length. FixWidth belongs to the caller and loses
            // every entry moved into Start. available_l is the line length minus each chosen
            // length and one B per chosen piece, including the last.
            List<int> Start = new List<int>();
            int available_l = LineLength;
            int ID, Ld, Wd;

            for (int i = 0; i < FixWidth.Count; i++) {
                Get_ID_LD_WD(parts, FixWidth[i], out ID, out Ld, out Wd);
                CPart prt = parts[ID];

                // Each piece that fits moves to Start. i steps back because RemoveAt shifts the
                // next entry into position i, and the pass ends once the remaining length drops
                // below Minimal_L.
                if (available_l >= Ld) {
                    available_l = available_l - Ld - B;  //values change
                    Start.Add(FixWidth[i]);
                    FixWidth.RemoveAt(i);
                    i--;
                    if (available_l < Minimal_L) { i = FixWidth.Count; }
                }
            }

            bool stop = false;
            int kk = 0;
            int max_width_use = 0;
            while (!stop && kk < PARTS_SORT_LIMIT) {
                kk++;
                max_width_use = 0;
                bool res = false;
                int m1 = -1;
                int m2 = -1;
                int pm1 = 0;
                int pm2 = 0;
                int[] m3 = null;
                for (int i = 0; i < Start.Count - 1; i++)
                {
                    for (int j = i + 1; j < Start.Count; j++)
                    {
                        // The pair is appended to FixWidth so the search may pick them again. Both
                        // are removed from the end afterwards, restoring the list exactly.
                        FixWidth.Add(Start[i]);
                        FixWidth.Add(Start[j]);

                        int ID1, Ld1, Wd1;
                        Get_ID_LD_WD(parts, Start[i], out ID1, out Ld1, out Wd1);

                        int ID2, Ld2, Wd2;
                        Get_ID_LD_WD(parts, Start[j], out ID2, out Ld2, out Wd2);

                        // Length the pair would free, including their two blade cuts: 200 left, B
                        // 4 and lengths 800 and 700 give 200+4+800+4+700 = 1708. A replacement
                        // must then total more than 1500.
                        int NLL = available_l + B + Ld1 + B + Ld2;
                        int[] zamena = Find_Zamena_PARTS_LENGTH_CUT(FixWidth, parts, NLL, Ld1 + Ld2, Minimal_L, out res);

                        if (res)
                        {
                            int total = 0;
                            for (int r = 0; r < zamena.Length; r++)
                            {
                                if (zamena[r] != -1)
                                {
                                    int ID3, Ld3, Wd3;
                                    Get_ID_LD_WD(parts, FixWidth[zamena[r]], out ID3, out Ld3, out Wd3);

                                    total = total + B + Ld3;
                                }
                            }

                            // The score adds each replacement piece's length plus one B; the pair
                            // with the highest score over all pairs is applied.
                            if (total > max_width_use)
                            {
                                m1 = i; m2 = j; pm1 = Ld1; pm2 = Ld2; m3 = zamena;
                                max_width_use = total;
                            }
                        }
                        FixWidth.RemoveAt(FixWidth.Count - 1);
                        FixWidth.RemoveAt(FixWidth.Count - 1);

                    }
                }

                if (m1 != -1 && m2 != -1)//@THE 3-2-1 block 
                {
                    // The chosen pair is appended exactly as during its trial, so the positions in
                    // m3 point at the same entries again.
                    FixWidth.Add(Start[m1]);
                    FixWidth.Add(Start[m2]);

                    Start.RemoveAt(m1); //remove from start, add to the end 
                    // m1 is less than m2, so the second removal uses m2 - 1.
                    Start.RemoveAt(m2 - 1);
                    available_l = available_l + B + pm1 + B + pm2;

                    for (int k = 0; k < m3.Length; k++)
                    {
                        if (m3[k] != -1)
                        {
                            Start.Add(FixWidth[m3[k]]);
                            int ID4, Ld4, Wd4;
                            Get_ID_LD_WD(parts, FixWidth[m3[k]], out ID4, out Ld4, out Wd4);
                            available_l = available_l - B - Ld4;
                        }
                    }

                    int cou = 0;
                    for (int k = 0; k < m3.Length; k++)
                    {
                        if (m3[k] != -1)
                        {
                            // Positions in m3 ascend, so each removal shifts the later ones down
                            // by one, hence m3[k] - cou. The pieces were copied into Start before
                            // any removal.
                            FixWidth.RemoveAt(m3[k] - cou); cou++;
                        }
                    }

                }
                else
                {
                    stop = true;
                }

            }


            for (int i = 0; i < Start.Count - 1; i++)//order so that least width part is last - for some stupid macign limits TMP s
            {
                for (int j = i + 1; j < Start.Count; j++)
                {
                    int IDprt, LDprt, WDprt;
                    Get_ID_LD_WD(parts, Start[i], out IDprt, out LDprt, out WDprt);
                    int IDprt2, LDprt2, WDprt2;
                    Get_ID_LD_WD(parts, Start[j], out IDprt2, out LDprt2, out WDprt2);


                    // Exchange sort that moves entries with greater width, in their listed
                    // orientation, to the front.
                    if (WDprt2 > WDprt)
                    {
                        int tmp = Start[i];
                        Start[i] = Start[j];
                        Start[j] = tmp;
                    }
                }
            }

            return Start;
        }

        /// <summary>
        /// Cuts a whole order. It converts the order's parts and builds length-method parameters
        /// from the order's sheet size, blade and one padding value used for all four margins. It
        /// then requests sheets while a remaining part fits a full sheet, and finally writes the
        /// sheets back to the order through Helper.
        /// </summary>
        public List<CutSheet> Debug_Cut(Order o, bool SameMax, bool MaxSq, bool Opti_on, bool Turn_On)
        {
            // Helper can still be null on a first call; GetCutSheet replaces it on every sheet
            // anyway.
            if (Helper == null)
            {
                Helper = new CutHelper(o.parameters.Blade_U);
            }

            List<CPart> parts = Helper.ConvertParts_to_CParts(o);
            int mapL = o.parameters.ListLength_U;
            int mapW = o.parameters.ListWidth_U;

            List<CutSheet> Sheets = new List<CutSheet>();

            CutParameters p = new CutParameters(o.parameters.ListLength_U, o.parameters.ListWidth_U, o.parameters.Blade_U, new UMargins(o.parameters.Padding_U, o.parameters.Padding_U, o.parameters.Padding_U, o.parameters.Padding_U), CutAlgoritm.LENGTH);
            LW16 S_lw = new LW16(SameMax, MaxSq, Opti_on, Turn_On);

            int Sheet_Nr = 1;
            // Progress depends on each GetCutSheet call leaving its used parts marked placed, so
            // that this check eventually fails.
            while (Helper.FastFindFirstPart(parts, mapL, mapW))
            {
                list++;
                CutSheet K1 = GetCutSheet(parts, p, true);
                // A sheet with no lines ends the loop; otherwise parts that still fit but can
                // never be placed would keep it running.
                if (K1.BasePanel.Lines.Count == 0)
                {
                    break;
                }
                Sheets.Add(K1);

                Sheet_Nr = Sheet_Nr + 1;
            }
            Helper.Write_Sheets_to_Order(o, Sheets, parts);
            if (Sheets.Count > 0 && Sheets[0].BasePanel.Lines.Count > 0)
            {
                Debug.Log("pids " + Sheets[0].BasePanel.Lines[0].OrderPart_IDs.Count);
            }

            return Sheets;
        }
    }



}
