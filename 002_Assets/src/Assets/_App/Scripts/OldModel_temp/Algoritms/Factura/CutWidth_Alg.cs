/*
 * Lays out rectangular parts on one sheet by splitting it into parallel strips ("lines").
 * GetCLines_WIDTH_CUT greedily builds a pool of candidate strips from the parts still unplaced.
 * GetCutSheet then takes a subset that fits the base panel and tries swapping pairs of chosen
 * strips for up to three better unused ones. Debug_Cut repeats this sheet by sheet until no part
 * fits a full sheet or a sheet gets no strip. Parts are referred to by an encoded index (i is part
 * i as stored, -i-2 is part i rotated, -1 is none), and part availability is shared state on the
 * CPart list that the helper marks and releases while strips are tried.
 */
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json.Linq;

namespace OldModel_temp
{
    public class CutWidth_Alg : MonoBehaviour
    {
        /// <summary>
        /// Upper bound on how many same-length part copies Get_Parts_with_FixLength collects before
        /// it stops scanning further parts; the part that crosses the bound still adds all of its
        /// remaining copies.
        /// </summary>
        public int THE_SAME_PARTS_LIMIT = 25;

        /// <summary>
        /// Maximum number of strips GetCLines_WIDTH_CUT may generate in one call, whatever the time
        /// limit allows.
        /// </summary>
        public int LINES_LIMIT = 200;
        /// <summary>
        /// Итерации сортировки и перебора полос 
        /// </summary>
        public int LINES_SORT_ITERS_LIMIT = 4;
        /// <summary>
        /// Итерации сортировки деталей внутри линии 
        /// </summary>
        public int PARTS_SORT_LIMIT = 2;
        /// <summary>
        /// Время выполнения нарезки в секундах.
        /// </summary>
        public double TIME_GET_LINES_LIMIT = 2;


        #region Local Variables
        private int minL;
        private int minW;
        /// <summary>
        /// Blade width copied from the cut parameters; it spaces parts inside a strip, while GAP
        /// spaces strips on the panel.
        /// </summary>
        private int B;

        /// <summary>
        /// Spacing between neighbouring strips: S_U when Sable is set, otherwise B.
        /// </summary>
        private int GAP;
        private bool Sable;
        private int S_U;
        #endregion

        /// <summary>
        /// Created anew by each GetCutSheet call with the current blade width; Debug_Cut creates
        /// one only if none exists yet.
        /// </summary>
        private CutHelper Helper;
        #region Cut_Algoritm

        /// <summary>
        /// Fills one sheet and returns it. The parts list is both input and output: availability of
        /// parts in strips left off the sheet is reset at the end, so the caller can cut the
        /// remainder on the next sheet. Opti_ON is passed down to strip building, where it lets the
        /// helper place a pair of final parts instead of one.
        /// </summary>
        public CutSheet GetCutSheet(List<CPart> parts, CutParameters CutParams, bool Opti_ON)
        {
            this.B = CutParams.B;
            this.Helper = new CutHelper(CutParams.B);
            this.Sable = CutParams.Sable;
            this.S_U = CutParams.Sable_Size;
            this.GAP = B;
            if (Sable)
            {
                this.GAP = S_U;
            }
            CutSheet Sheet = new CutSheet(CutParams);
            CutLine BasePanel = Sheet.BasePanel;
            int L = Sheet.L;
            int W = Sheet.W;
            // The candidate strips may together be much longer than the panel, because generation
            // restarts from the full panel length whenever the remaining length holds no part, so
            // this list is a pool to choose from.
            List<CutLine> Lines_WIDTH_CUT = GetCLines_WIDTH_CUT(parts, BasePanel, Opti_ON);
            // Shortest candidate strip length, starting from the sheet length; this local hides
            // the field of the same name and is used to stop the greedy fill and to prune
            // replacement searches.
            int minL = L;
            for (int i = 0; i < Lines_WIDTH_CUT.Count; i++)
            {
                if (minL > Lines_WIDTH_CUT[i].L)
                {
                    minL = Lines_WIDTH_CUT[i].L;
                }
            }
            // Free length left along the panel; each placed strip costs its own length plus one
            // GAP.
            int Need_for_Add_Lines = BasePanel.AvailableSpace.L;
            // Greedy first fit in generation order: a strip is taken if it fits what is left.
            // Example: free 2800, GAP 4, strips 1200, 1000, 900: after 1200 free is 1596, after
            // 1000 it is 592, and 900 no longer fits.
            for (int i = 0; i < Lines_WIDTH_CUT.Count; i++)
            {
                if (Need_for_Add_Lines >= Lines_WIDTH_CUT[i].L)
                {
                    Need_for_Add_Lines = Need_for_Add_Lines - Lines_WIDTH_CUT[i].L - GAP;
                    Helper.Add_Line(BasePanel, Lines_WIDTH_CUT[i]);
                    // Lines_index records each placed strip's position in Lines_WIDTH_CUT and is
                    // kept parallel to BasePanel.Lines by adding and removing its entries together
                    // with the helper calls.
                    Sheet.Lines_index.Add(i);
                    Lines_WIDTH_CUT[i].onSheet = true;
                    // Once the free length is no larger than the shortest candidate, scanning ends
                    // by pushing i past the end.
                    if (minL >= Need_for_Add_Lines)
                    {
                        i = Lines_WIDTH_CUT.Count;
                    }
                }
            }
            bool End_Sort = false;
            int SortIters = 0;
            // Improvement rounds: each round replaces the one pair of placed strips whose best
            // replacement gives the most parts area. Rounds stop when no pair qualifies or after
            // LINES_SORT_ITERS_LIMIT rounds.
            while (End_Sort == false && SortIters < LINES_SORT_ITERS_LIMIT)
            {
                SortIters++;
                bool check;
                int Remove_index1 = -1;
                int Remove_index2 = -1;
                int[] Add_indexs = null;
                long Parts_Sq_max = 0;
                for (int i = 0; i < BasePanel.Lines.Count - 1; i++)
                {
                    for (int j = i + 1; j < BasePanel.Lines.Count; j++)
                    {
                        // Both strips are marked off the sheet for the search so
                        // Find_Zamena_Lines_WIDTH_CUT may pick them again; the flags are restored
                        // at the end of the inner loop.
                        BasePanel.Lines[i].onSheet = false;
                        BasePanel.Lines[j].onSheet = false;
                        // Length that would be free if strips i and j were removed, counting back
                        // the GAP each of them used.
                        int WO = Need_for_Add_Lines + GAP + BasePanel.Lines[i].L + GAP + BasePanel.Lines[j].L;
                        int[] List = Find_Zamena_Lines_WIDTH_CUT(Lines_WIDTH_CUT, WO, minL, GAP, out check);
                        // A result naming the current pair (the same two candidate indices in the
                        // same order, with no third) is no change and is skipped.
                        if (Sheet.Lines_index[i] != List[0] || Sheet.Lines_index[j] != List[1] || List[2] != -1)
                        {
                            int L1 = BasePanel.Lines[i].L + BasePanel.Lines[j].L;
                            long Sq1 = BasePanel.Lines[i].Parts_Sq + BasePanel.Lines[j].Parts_Sq;
                            int L2 = 0;
                            long Perim2 = 0;
                            for (int k = 0; k < 3; k++)
                            {
                                if (List[k] != -1)
                                {
                                    Perim2 = Perim2 + Lines_WIDTH_CUT[List[k]].Parts_Sq;
                                    L2 = L2 + Lines_WIDTH_CUT[List[k]].L;
                                }
                            }
                            // A replacement must be at least as long as the removed pair and hold
                            // at least as much parts area; Perim2 is the summed parts area of the
                            // replacement.
                            if (L2 >= L1 && Perim2 >= Sq1)
                            {
                                // Among acceptable replacements the largest parts area wins; on
                                // equal area a longer replacement wins.
                                if (Perim2 > Parts_Sq_max || (Perim2 == Parts_Sq_max && L2 - (BasePanel.Lines[Remove_index1].L + BasePanel.Lines[Remove_index2].L) > 0))
                                {
                                    Remove_index1 = i;
                                    Remove_index2 = j;
                                    Add_indexs = List;
                                    Parts_Sq_max = Perim2;
                                }
                            }
                        }
                        BasePanel.Lines[i].onSheet = true;
                        BasePanel.Lines[j].onSheet = true;
                    }
                }
                if (Remove_index1 != -1 && Remove_index2 != -1)
                {
                    // Give back the removed pair's lengths and gaps before the replacement strips
                    // are charged against the free length.
                    Need_for_Add_Lines = Need_for_Add_Lines + GAP + BasePanel.Lines[Remove_index1].L + GAP + BasePanel.Lines[Remove_index2].L;
                    Helper.Remove_Line(BasePanel, BasePanel.Lines[Remove_index1]);
                    // Remove_index2 is always greater than Remove_index1, so after the first
                    // removal the second strip has moved down one position; the same shift applies
                    // to Lines_index below.
                    Helper.Remove_Line(BasePanel, BasePanel.Lines[Remove_index2 - 1]);
                    Sheet.Lines_index.RemoveAt(Remove_index1);
                    Sheet.Lines_index.RemoveAt(Remove_index2 - 1);
                    // Up to three replacement strips; -1 entries are empty slots.
                    for (int i = 0; i < 3; i++)
                    {
                        if (Add_indexs[i] != -1)
                        {
                            Helper.Add_Line(BasePanel, Lines_WIDTH_CUT[Add_indexs[i]]);
                            Sheet.Lines_index.Add(Add_indexs[i]);
                            Lines_WIDTH_CUT[Add_indexs[i]].onSheet = true;
                            Need_for_Add_Lines = Need_for_Add_Lines - GAP - Lines_WIDTH_CUT[Add_indexs[i]].L;
                        }
                    }
                }
                else
                {
                    End_Sort = true;
                }
            }
            // Candidates not kept on the sheet release their parts so those parts count as
            // unplaced for the next sheet; this relies on GetCLines_WIDTH_CUT leaving every
            // accepted candidate's parts marked.
            foreach (CutLine c in Lines_WIDTH_CUT)
            {
                if (!c.onSheet)
                {
                    Helper.SET_OFF_Parts_in_Line(parts, c);
                }
            }
            // Reorders placed strips longest first by pairwise swapping; a strip flagged
            // isEndPanel is never moved toward the front by this sort, and Lines_index is not
            // reordered along with the strips.
            for (int i = 0; i < BasePanel.Lines.Count - 1; i++)
            {
                for (int j = i + 1; j < BasePanel.Lines.Count; j++)
                {
                    if (BasePanel.Lines[i].L < BasePanel.Lines[j].L && !BasePanel.Lines[j].isEndPanel)
                    {
                        CutLine temp = BasePanel.Lines[i];
                        BasePanel.Lines[i] = BasePanel.Lines[j];
                        BasePanel.Lines[j] = temp;
                    }
                }
            }
            return Sheet;
        }

        #region Create_Lines_for_WIDTH_CUT
        /// <summary>
        /// Generates candidate strips one after another from the parts still unplaced, marking each
        /// accepted strip's parts so the next strip uses others. Each round builds several variants
        /// from the same start part and keeps the best. The loop ends when no start part is found,
        /// when no part fits even a fresh full panel, after LINES_LIMIT rounds, or when the time
        /// limit passes.
        /// </summary>
        private List<CutLine> GetCLines_WIDTH_CUT(List<CPart> parts, CutLine BasePanel, bool OptiON)
        {
            // Start time in milliseconds of the current day, compared against TIME_GET_LINES_LIMIT
            // at the end of each round.
            double TIME = DateTime.Now.TimeOfDay.TotalMilliseconds;

            List<CutLine> ListLine = new List<CutLine>();
            CutLine Line = null;
            CutLine CopyLine1 = null;
            CutLine Line_MaxWay = null;
            CutLine CopyLine1_MaxWay = null;
            CutLine NotOpti_Line = null;
            CutLine NotOpti_CopyLine1 = null;
            CutLine NotOpti_Line_MaxWay = null;
            CutLine NotOpti_CopyLine1_MaxWay = null;

            int empty = -1;
            // The working length L shrinks as strips are accepted; BiggestLineL and BiggestLineW
            // keep the full free area to restart from.
            int BiggestLineL = BasePanel.AvailableSpace.L;
            int BiggestLineW = BasePanel.AvailableSpace.W;
            int L = BiggestLineL;
            int W = BiggestLineW;
            int cntr = 0;
            bool End = false;
            while (End == false && cntr < LINES_LIMIT)
            {
                cntr++;

                Line = null;
                CopyLine1 = null;
                Line_MaxWay = null;
                CopyLine1_MaxWay = null;
                NotOpti_Line = null;
                NotOpti_CopyLine1 = null;
                NotOpti_Line_MaxWay = null;
                NotOpti_CopyLine1_MaxWay = null;
                // Start part: the longest part that fits the remaining L by W. With Max_L false, a
                // rotatable part that fits both ways is taken with its shorter side as length. The
                // result is an encoded index, or -1.
                empty = Find_LENGTH_part(parts, L, W, false);
                if (empty != -1)
                {
                    // Variant one packs parts of the start part's length across the width.
                    // CopyLine1 is its state before free spaces were filled; it is refilled by the
                    // largest-area rule, and the better of the two by parts area is kept.
                    Line = MakeLine(BasePanel, parts, empty, CutDirection.HORZ, true, false, OptiON, out CopyLine1);
                    // The copy's parts are marked only while it is refilled and then released
                    // again, so every variant is built from the same part availability.
                    Helper.SET_ON_Parts_in_Line(parts, CopyLine1);
                    Continue_Line_WIDTH_CUT(CopyLine1, parts, true, OptiON);
                    Helper.SET_OFF_Parts_in_Line(parts, CopyLine1);

                    if (Line != null && CopyLine1 != null)
                    {
                        if (CopyLine1.Parts_Sq > Line.Parts_Sq)
                        {
                            Line = CopyLine1;
                        }
                    }

                    // Variant two places the start part alone and then adds exact-length fills in
                    // the smallest space, with the same copy-and-refill comparison.
                    NotOpti_Line = MakeLine(BasePanel, parts, empty, CutDirection.HORZ, false, false, OptiON, out NotOpti_CopyLine1);
                    Helper.SET_ON_Parts_in_Line(parts, NotOpti_CopyLine1);
                    Continue_Line_WIDTH_CUT(NotOpti_CopyLine1, parts, true, OptiON);
                    Helper.SET_OFF_Parts_in_Line(parts, NotOpti_CopyLine1);

                    if (NotOpti_Line != null && NotOpti_CopyLine1 != null)
                    {
                        if (NotOpti_Line.Parts_Sq < NotOpti_CopyLine1.Parts_Sq)
                        {
                            NotOpti_Line = NotOpti_CopyLine1;
                        }
                    }
                    if (Line != null && NotOpti_Line != null)
                    {
                        // Fillings are compared in whole percentage points: Line is replaced only
                        // if it is worse by at least one point (0.83 versus 0.845 gives
                        // (int)(-1.5) = -1). Within one point, the longer strip wins.
                        if (((int)((Line.Filling - NotOpti_Line.Filling) * 100)) < 0) { Line = NotOpti_Line; }
                        else if (((int)((Line.Filling - NotOpti_Line.Filling) * 100)) == 0 && Line.L < NotOpti_Line.L) { Line = NotOpti_Line; }
                    }
                    else if (Line == null && NotOpti_Line != null) { Line = NotOpti_Line; }

                    // Decode the start part's list position: an encoded rotated index -i-2 maps
                    // back to i.
                    int emptyParts = empty;
                    if (empty < -1)
                    {
                        emptyParts = empty * -1 - 2;
                    }
                    // For a rotatable start part the opposite orientation is tried too. empty*-1-2
                    // flips the encoding (i becomes -i-2 and -i-2 becomes i), and the checks
                    // require the part in that orientation to fit the remaining L by W.
                    if (parts[emptyParts].Turn)
                    {
                        if ((empty < -1 && L >= parts[emptyParts].L && W >= parts[emptyParts].W) ||
                            (empty > -1 && L >= parts[emptyParts].W && W >= parts[emptyParts].L))
                        {
                            Line_MaxWay = MakeLine(BasePanel, parts, empty * -1 - 2,
                                CutDirection.HORZ, true, false, OptiON, out CopyLine1_MaxWay);
                            Helper.SET_ON_Parts_in_Line(parts, CopyLine1_MaxWay);
                            Continue_Line_WIDTH_CUT(CopyLine1_MaxWay, parts, true, OptiON);
                            Helper.SET_OFF_Parts_in_Line(parts, CopyLine1_MaxWay);

                            NotOpti_Line_MaxWay = MakeLine(BasePanel,
                                parts, empty * -1 - 2, CutDirection.HORZ,
                                false, false, OptiON, out NotOpti_CopyLine1_MaxWay);
                            Helper.SET_ON_Parts_in_Line(parts, NotOpti_CopyLine1_MaxWay);
                            Continue_Line_WIDTH_CUT(
                                NotOpti_CopyLine1_MaxWay, parts, true, OptiON);
                            Helper.SET_OFF_Parts_in_Line(
                                parts, NotOpti_CopyLine1_MaxWay);
                        }
                        // Keeps the best of the opposite-orientation variants by parts area.
                        if (Line_MaxWay != null &&
                            NotOpti_Line_MaxWay != null &&
                            NotOpti_CopyLine1_MaxWay != null)
                        {
                            if (CopyLine1_MaxWay.Parts_Sq > Line_MaxWay.Parts_Sq)
                            {
                                Line_MaxWay = CopyLine1_MaxWay;
                            }
                            if (NotOpti_Line_MaxWay.Parts_Sq >
                                Line_MaxWay.Parts_Sq)
                            {
                                Line_MaxWay = NotOpti_Line_MaxWay;
                            }
                            if (NotOpti_CopyLine1_MaxWay.Parts_Sq >
                                Line_MaxWay.Parts_Sq)
                            {
                                Line_MaxWay = NotOpti_CopyLine1_MaxWay;
                            }
                        }
                    }
                    // The opposite orientation replaces the current pick only if its filling is
                    // better by at least one percentage point.
                    if (Line != null &&
                        Line_MaxWay != null &&
                        ((int)((Line.Filling -
                        Line_MaxWay.Filling) * 100)) < 0)
                    {
                        Line = Line_MaxWay;
                    }
                }
                if (Line != null)
                {
                    Helper.SET_ON_Parts_in_Line(parts, Line);
                    ListLine.Add(Line);
                    // Charge the accepted strip's length plus one GAP against the remaining panel
                    // length.
                    L = L - GAP - Line.L;

                    // When nothing fits the remaining length, a fresh full-size panel is started
                    // in the pool; if nothing fits even that, generation is over.
                    if (Helper.FastFindFirstPart(parts, L, W) == false)
                    {
                        L = BiggestLineL;
                        W = BiggestLineW;
                        if (Helper.FastFindFirstPart(parts, L, W) == false)
                        {
                            End = true;
                        }
                    }
                }
                else
                {
                    End = true;
                }
                // Elapsed seconds minus the limit, times ten, truncated: generation stops only
                // once the limit is passed by at least 0.1 s. With a limit of 2, 2.05 s gives 0
                // and the loop continues, while 2.1 s gives 1 and it stops.
                if ((int)(((DateTime.Now.TimeOfDay.TotalMilliseconds -
                    TIME) / 1000 - TIME_GET_LINES_LIMIT) * 10) > 0)
                {
                    End = true;
                }
            }
            return ListLine;
        }

        /// <summary>
        /// Builds one strip across BaseLine's full width whose length is the start part's length in
        /// the orientation encoded by startPart. PreCut gets a copy taken after the initial
        /// placement but before free spaces are filled, so callers can fill it another way. The
        /// returned strip is filled by Continue_Line_WIDTH_CUT using MaxWay, and its parts are
        /// released with SET_OFF before returning.
        /// </summary>
        private CutLine MakeLine(CutLine BaseLine, List<CPart> parts, 
            int startPart, CutDirection Direction, bool THE_SAME_MAX, 
            bool MaxWay, bool OptiOn, out CutLine PreCut)
        {
            int ID_startPart;
            int Length;
            int Width;
            // Decode the start part into its list position and its oriented length and width.
            Get_ID_LD_WD(parts, startPart, out ID_startPart, out Length, out Width);
            CutLine cutLine = new CutLine(Length, BaseLine.W,
                Helper.Get_Margins(BaseLine, false), Direction, false);
            int MinPart = -1;
            int Total_Length = 0;
            // With THE_SAME_MAX, every remaining copy with exactly this length (in either
            // orientation) is collected, and a subset that fills the width is chosen. MinPart
            // starts at the strip width and becomes the smallest cross width found.
            if (THE_SAME_MAX)
            {
                List<int> Fix_P = Get_Parts_with_FixLength(parts,
                    Length, cutLine.W, cutLine.W, out MinPart, out Total_Length);
                List<int> FindParts = GetStartParts_for_Line_WIDTH_CUT
                    (parts, Fix_P, cutLine.AvailableSpace.W, MinPart);
                for (int i = 0; i < FindParts.Count; i++)
                {
                    Helper.Add_Part_to_Line(cutLine, parts, FindParts[i], Direction);
                }

            }
            else
            {
                Helper.Add_Part_to_Line(cutLine, parts, startPart, Direction);
                // Otherwise, place the start part and keep adding parts into the smallest free
                // space while a part's length exactly equals that space's length (largest area
                // first), until none matches.
                CutLine Find_LineTemp = Helper.Search_Smalest_Space(cutLine, parts);
                if (Find_LineTemp != null)
                {
                    bool End = false;
                    int findPartIndex = -1;
                    while (End == false)
                    {
                        int LO = Find_LineTemp.AvailableSpace.L;
                        int WO = Find_LineTemp.AvailableSpace.W;
                        findPartIndex = Find_THE_SAME_LENGTH_part(parts, LO, WO);
                        if (findPartIndex != -1)
                        {
                            Helper.Add_Part_to_Line(cutLine, parts, findPartIndex, Direction);
                        }
                        else
                        {
                            End = true;
                        }
                    } 
                }
            }        
            // The snapshot is taken here, before the max-way or longest-length fill below.
            PreCut = Helper.CopyLine_WITHOUT_MARKS(cutLine);
            Continue_Line_WIDTH_CUT(cutLine, parts, MaxWay, OptiOn);
            Helper.SET_OFF_Parts_in_Line(parts, cutLine);
            return cutLine; 
        }
            
        /// <summary>
        /// Fills LINE's free spaces until the helper reports none. For each smallest space it picks
        /// a part by largest area (MaxWay) or by longest length, using the longer side for
        /// rotatable parts. Spaces are queried again after every step because a placement changes
        /// them.
        /// </summary>
        private void Continue_Line_WIDTH_CUT(CutLine LINE, List<CPart> parts, bool MaxWay, bool OptiON)
        {
            int f;
            CutLine Find_Line = Helper.Search_Smalest_Space(LINE, parts);

            while (Find_Line != null)
            {
                int LO = Find_Line.AvailableSpace.L;
                int WO = Find_Line.AvailableSpace.W;

                if (MaxWay)
                {
                    f = Helper.FindMaxSqPart(parts, LO, WO);
                }
                else
                {
                    // With Max_L true, rotatable parts that fit both ways are measured by their
                    // longer side.
                    f = Find_LENGTH_part(parts, LO, WO, true);
                }
                if (f != -1)
                {
                    if (OptiON)
                    {
                        // With OptiON the helper may propose a pair of parts; the pair is placed
                        // when its first element differs from f and is not -1, otherwise the
                        // single part f is placed.
                        int[] Check_Last = Helper.Check_part_for_last_in_Line
                       (parts, LINE, f);
                        if (f != Check_Last[0] && Check_Last[0] != -1)
                        {
                            Helper.Place_2_Parts_to_Line(Find_Line, parts, Check_Last);
                        }
                        else
                        {
                            Helper.Add_Part_to_Line(Find_Line, parts, f, CutDirection.HORZ);
                        }
                    }
                    else
                    {
                        Helper.Add_Part_to_Line(Find_Line, parts, f, CutDirection.HORZ);
                    }
                }
                Find_Line = Helper.Search_Smalest_Space(LINE, parts);
            }
        }

        #endregion

        #region PARTS_for_WIDTH_CUT

        /// <summary>
        /// ПОИСК ДЕТАЛИ С ОДНИНАКОВОЙ ДЛИНОЙ.  
        /// </summary>
        private int Find_THE_SAME_LENGTH_part(List<CPart> parts, int LO, int WO)
        {
            // Returns the encoded index of the unplaced part with the largest area whose length
            // equals LO exactly and whose width fits WO. Rotatable parts may match by either side,
            // and a match on W yields the rotated code -i-2. Ties on area keep the earlier part;
            // the result is -1 if none matches.
            int find_num_part = -1; long Sq = 0;
            for (int i = 0; i < parts.Count; i++)
            {
                if (parts[i].Plased < parts[i].Qty)
                {
                    if (parts[i].Turn == false)
                    {
                        if (LO == parts[i].L && WO >= parts[i].W &&
                            parts[i].SQ > Sq)
                        {
                            Sq = parts[i].SQ;
                            find_num_part = i;
                        }
                    }
                    else
                    {
                        if (parts[i].Turn == true)
                        {
                            int emptyP1 = -1;
                            // For a rotatable square part both checks match, and the stored
                            // orientation is used.
                            if (LO == parts[i].L && WO >= parts[i].W)
                            { emptyP1 = parts[i].L; }
                            else if (LO == parts[i].W && WO >= parts[i].L)
                            { emptyP1 = parts[i].W; }
                            if (emptyP1 > -1 && parts[i].SQ > Sq)
                            {
                                Sq = parts[i].SQ;
                                if (parts[i].L == emptyP1) { find_num_part = i; }
                                else { find_num_part = (i * -1) - 2; }
                            }
                        }
                    }
                }
            }
            return find_num_part;
        }
        /// <summary>
        /// ПОИСК ДЕТАЛИ С САМОЙ БОЛЬШОЙ ДЛИНОЙ
        /// </summary>
        private int Find_LENGTH_part(List<CPart> parts, int LO, int WO, bool Max_L)
        {
            // Returns the encoded index of the unplaced part that fits LO by WO with the greatest
            // length in its chosen orientation, ties broken by larger area. Fixed parts count with
            // L only, and rotatable parts that fit one way take that way's length. For rotatable
            // parts that fit both ways, Max_L picks the longer side, otherwise the shorter: a
            // 600x400 part in 1000x1000 gives length 600 and code i with Max_L, and length 400 and
            // code -i-2 without.
            int Find_Length = -1;
            int Length = 0;
            long SQ = 0;
            for (int i = 0; i < parts.Count; i++)
            {
                if (parts[i].Plased < parts[i].Qty)
                {
                    if (parts[i].Turn == false)
                    {
                        if (LO >= parts[i].L && WO >= parts[i].W)
                        {
                            if (parts[i].L > Length)
                            {
                                SQ = parts[i].SQ;
                                Length = parts[i].L; Find_Length = i;
                            }
                            else if (parts[i].L == Length && parts[i].SQ > SQ)
                            {
                                {
                                    SQ = parts[i].SQ;
                                    Length = parts[i].L; Find_Length = i;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (parts[i].Turn == true)
                        {
                            int Find_LengthTemp = 0;
                            if (LO >= parts[i].L && WO >= parts[i].W &&
                                LO >= parts[i].W && WO >= parts[i].L)
                            {
                                if (Max_L)
                                {
                                    if (parts[i].L >= parts[i].W)
                                    {
                                        Find_LengthTemp = parts[i].L;
                                    }
                                    else
                                    {
                                        Find_LengthTemp = parts[i].W;
                                    }
                                }
                                else
                                {
                                    if (parts[i].L >= parts[i].W)
                                    {
                                        Find_LengthTemp = parts[i].W;
                                    }
                                    else
                                    {
                                        Find_LengthTemp = parts[i].L;
                                    }
                                }
                            }
                            else if (LO >= parts[i].L && WO >= parts[i].W &&
                                     (LO < parts[i].W || WO < parts[i].L))
                            {
                                Find_LengthTemp = parts[i].L;
                            }
                            else if ((LO < parts[i].L || WO < parts[i].W) &&
                                     (LO >= parts[i].W && WO >= parts[i].L))
                            {
                                Find_LengthTemp = parts[i].W;
                            }
                            if (Find_LengthTemp > Length)
                            {
                                SQ = parts[i].SQ;
                                Length = Find_LengthTemp;
                                // A length equal to the stored L means the stored orientation,
                                // otherwise the rotated code; a square part always takes the
                                // stored orientation.
                                if (parts[i].L == Find_LengthTemp)
                                {
                                    Find_Length = i;
                                }
                                else
                                {
                                    Find_Length = (i * -1) - 2;
                                }
                            }
                            else if (Find_LengthTemp == Length && parts[i].SQ > SQ)
                            {
                                SQ = parts[i].SQ;
                                Length = Find_LengthTemp;
                                if (parts[i].L == Find_LengthTemp)
                                {
                                    Find_Length = i;
                                }
                                else
                                {
                                    Find_Length = (i * -1) - 2;
                                }
                            }
                        }
                    }
                }
            }
            return Find_Length;
        }
        #endregion

        #region Line_Zamena_WIDTH_CUT
        /// <summary>
        /// Chooses one, two or three unused candidate strips in ascending positions whose lengths,
        /// plus a GAP between each, fit WO, maximizing total length. An equal total wins if its
        /// parts area is not smaller, so later equal combinations replace earlier ones. Returns
        /// positions in Lines with -1 in unused slots, and check reports whether anything was
        /// chosen. Example: WO 2000, GAP 4, strips 1200, 790, 500 give 1990 with 6 left, too little
        /// for a third.
        /// </summary>
        private int[] Find_Zamena_Lines_WIDTH_CUT(List<CutLine> Lines,
            int WO, int Minimal_L, int GAP, out bool check)
        {
            int[] r = new int[3];
            r[0] = -1; r[1] = -1; r[2] = -1;
            check = false;
            int L = 0;
            for (int FL = 0; FL < Lines.Count; FL++)
            {
                int LL1 = Lines[FL].L;
                if (!Lines[FL].onSheet && WO >= LL1)
                {
                    if (LL1 > L)
                    {
                        r[0] = FL; r[1] = -1; r[2] = -1;
                        L = LL1; check = true;
                    }
                    else if (LL1 == L)
                    {
                        long SqH = 0;
                        for (int b = 0; b < 3; b++)
                        {
                            if (r[b] != -1)
                            {
                                SqH = SqH + Lines[r[b]].Parts_Sq;
                            }
                        }
                        if (Lines[FL].Parts_Sq >= SqH)
                        {
                            r[0] = FL; r[1] = -1; r[2] = -1;
                            L = LL1; check = true;
                        }
                    }
                    // A second strip is looked for only if a gap and the shortest candidate can
                    // still fit after the first; the same pruning guards the third.
                    if (WO - LL1 - GAP - Minimal_L >= 0)
                    {
                        for (int SL = FL + 1; SL < Lines.Count; SL++)
                        {
                            int LL2 = Lines[SL].L;
                            if (!Lines[SL].onSheet && WO >= LL2)
                            {
                                if (WO - LL1 - GAP - LL2 >= 0)
                                {
                                    if (LL1 + LL2 - L > 0)
                                    {
                                        r[0] = FL; r[1] = SL; r[2] = -1;
                                        L = LL1 + LL2; check = true;
                                    }
                                    else if (LL1 + LL2 - L == 0)
                                    {
                                        long SqH = 0;
                                        for (int b = 0; b < 3; b++)
                                        {
                                            if (r[b] != -1)
                                            {
                                                SqH = SqH + Lines[r[b]].Parts_Sq;
                                            }
                                        }
                                        if (Lines[FL].Parts_Sq +
                                            Lines[SL].Parts_Sq - SqH >= 0)
                                        {
                                            r[0] = FL; r[1] = SL; r[2] = -1;
                                            L = LL1 + LL2; check = true;
                                        }
                                    }
                                }
                                if (WO - LL1 - GAP - LL2 - GAP - Minimal_L >= 0)
                                {
                                    for (int TL = SL + 1; TL < Lines.Count; TL++)
                                    {
                                        int LL3 = Lines[TL].L;
                                        if (!Lines[TL].onSheet && WO >= LL3 &&
                                            WO - LL1 - GAP - LL2 - GAP - LL3 >= 0)
                                        {
                                            if (LL1 + LL2 + LL3 - L > 0)
                                            {
                                                r[0] = FL; r[1] = SL; r[2] = TL;
                                                L = LL1 + LL2 + LL3; check = true;
                                            }
                                            else if (LL1 + LL2 + LL3 - L == 0)
                                            {
                                                long SqH = 0;
                                                for (int b = 0; b < 3; b++)
                                                {
                                                    if (r[b] != -1)
                                                    {
                                                        SqH = SqH + Lines[r[b]].Parts_Sq;
                                                    }
                                                }
                                                if (Lines[FL].Parts_Sq +
                                                    Lines[SL].Parts_Sq + Lines[TL].Parts_Sq -
                                                    SqH >= 0)
                                                {
                                                    r[0] = FL; r[1] = SL; r[2] = TL;
                                                    L = LL1 + LL2 + LL3; check = true;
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
            return r;
        }
        /// <summary>
        /// Returns positions in Fix, not part indices, of up to three same-length entries whose
        /// cross widths plus B between them fit WO and whose total strictly exceeds max_W. Width is
        /// W for stored entries and L for rotated ones, because the strip length is the other side.
        /// Example: WO 1000, B 4, max_W 700, widths 500, 300, 450: 500+450 = 950 with 46 left wins.
        /// </summary>
        private int[] Find_Zamena_PARTS_WIDTH_CUT(List<int> Fix, List<CPart> parts,
            int WO, int max_W, int Minimal_W, out bool check)
        {
            int[] r = new int[3];
            r[0] = -1; r[1] = -1; r[2] = -1;
            check = false;
            int W1;
            int W2;
            int W3;
            for (int FW = 0; FW < Fix.Count; FW++)
            {
                if (Fix[FW] > -1)
                {
                    W1 = parts[Fix[FW]].W;
                }
                else
                {
                    W1 = parts[(Fix[FW] * -1) - 2].L;
                }

                if (WO >= W1)
                {
                    if (W1 > max_W)
                    {
                        r[0] = FW; r[1] = -1; r[2] = -1;
                        max_W = W1; check = true;
                    }
                    // The second and third entries are searched only if the remaining width can
                    // still hold a blade cut and the narrowest entry.
                    if (WO - W1 - B - Minimal_W >= 0)
                    {
                        for (int SW = FW + 1; SW < Fix.Count; SW++)
                        {
                            if (Fix[SW] > -1)
                            {
                                W2 = parts[Fix[SW]].W;
                            }
                            else
                            {
                                W2 = parts[(Fix[SW] * -1) - 2].L;
                            }

                            if (WO - W1 - B - W2 >= 0 && W1 + W2 - max_W > 0)
                            {
                                r[0] = FW; r[1] = SW; r[2] = -1;
                                max_W = W1 + W2; check = true;
                            }
                            if (WO - W1 - B - W2 - B - Minimal_W >= 0)
                            {
                                for (int TW = SW + 1; TW < Fix.Count; TW++)
                                {
                                    if (Fix[TW] > -1)
                                    {
                                        W3 = parts[Fix[TW]].W;
                                    }
                                    else
                                    {
                                        W3 = parts[(Fix[TW] * -1) - 2].L;
                                    }
                                    if (WO - W1 - B - W2 - B - W3 >= 0 &&
                                        W1 + W2 + W3 - max_W > 0)
                                    {
                                        r[0] = FW; r[1] = SW; r[2] = TW;
                                        max_W = W1 + W2 + W3; check = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return r;
        }

        #endregion

        #region Parts_for_WIDTH_CUT

        private void Get_ID_LD_WD(List<CPart> parts, int id, out int ID,
            out int LD, out int WD)
        {
            // Decodes an encoded part index: i gives part i with its L and W, -i-2 gives part i
            // with L and W swapped, and -1 gives -1 for all three outputs.
            if (id > -1)
            {
                ID = id;
                LD = parts[id].L;
                WD = parts[id].W;
            }
            else if (id < -1)
            {
                ID = (id * -1) - 2;
                LD = parts[ID].W;
                WD = parts[ID].L;
            }
            else//(id == -1)
            {
                ID = -1;
                LD = -1;
                WD = -1;
            }
        }

        private List<int> Get_Parts_with_FixLength(List<CPart> parts, int L, int W,
            int min_in, out int Min_W, out int Total_Length)
        {
            // Lists one encoded entry per remaining unplaced copy of each part whose length is
            // exactly L: the stored orientation first, else rotated when a rotatable part's W
            // equals L. Total_Length sums the cross widths of all entries, and Min_W is the
            // smallest cross width but never above min_in. Example: L 600, W 300, Qty 3, Plased 1
            // adds two entries and 600 to Total_Length.
            List<int> Fix_P = new List<int>();
            Min_W = min_in;
            Total_Length = 0;
            for (int p = 0; p < parts.Count; p++)
            {
                CPart part = parts[p];
                if (part.Qty > part.Plased)
                {
                    if (part.L == L)
                    {
                        for (int i = 0; i < part.Qty - part.Plased; i++)
                        {
                            Fix_P.Add(p);
                            Total_Length = Total_Length + part.W;
                        }
                        if (Min_W > part.W)
                        {
                            Min_W = part.W;
                        }
                    }
                    else if (part.Turn == true && part.W == L)
                    {
                        for (int i = 0; i < part.Qty - part.Plased; i++)
                        {
                            Fix_P.Add((p * -1) - 2);
                            Total_Length = Total_Length + part.L;
                        }
                        if (Min_W > part.L)
                        {
                            Min_W = part.L;
                        }
                    }
                }
                // The limit is checked after each part, so the list can end above
                // THE_SAME_PARTS_LIMIT by that part's remaining copies; setting p to the count
                // ends the loop.
                if (Fix_P.Count > THE_SAME_PARTS_LIMIT)
                {
                    p = parts.Count;
                }
            }
            return Fix_P;
        }

        /// <summary>
        /// Получение списка одинаковых деталей по ширине.
        /// соптимизировано перебирание
        /// </summary>
        private List<int> GetStartParts_for_Line_WIDTH_CUT(List<CPart> parts, 
            List<int> FixLength, int LineWidth, int Minimal_W)
        {
            // Picks from FixLength, which it changes, the entries that go across the strip. It
            // uses a greedy first fit, then up to PARTS_SORT_LIMIT rounds that each swap one
            // chosen pair for up to three unused entries with strictly larger total width, then a
            // widest-first sort. Each entry costs its width plus B. Chosen entries are moved out
            // of FixLength, so on return FixLength holds only unchosen ones.
            List<int> FinalFixP = new List<int>();
            int W = LineWidth;
            for (int T = 0; T < FixLength.Count; T++)
            {
                int ID; int LD; int WD; 
                Get_ID_LD_WD(parts, FixLength[T], out ID,
                    out LD, out WD);
                // Greedy step: take the entry if it fits the remaining width W; RemoveAt with T--
                // keeps the scan on the entry that moved into this slot.
                if (W >= WD)
                {
                    W = W - WD - B;
                    FinalFixP.Add(FixLength[T]);
                    FixLength.RemoveAt(T);
                    T--;
                    // Stop once not even the narrowest entry could still fit.
                    if (W < Minimal_W)
                    {
                        T = FixLength.Count;
                    }
                }
            }
            bool End_Sky = false;
            int Skyboxes = 0;
            int Parts_Sq_MAX = 0;
            while (End_Sky == false && Skyboxes < PARTS_SORT_LIMIT)//сортировка деталей в задонной линии 
            {
                Skyboxes++;
                Parts_Sq_MAX = 0;
                bool Sky_check = false;
                int Temp_Remove_1 = -1;
                int Temp_Remove_2 = -1;
                int WS = 0;
                int WSS = 0;
                int[] Add_Sky = null;
                for (int FF = 0; FF < FinalFixP.Count - 1; FF++)
                {
                    for (int SS = FF + 1; SS < FinalFixP.Count; SS++)
                    {
                        // The pair is appended back to FixLength for the search so it may be
                        // chosen again, and is removed from the end afterwards. The same append
                        // order is repeated when a swap is applied, so the positions the search
                        // returned stay valid.
                        FixLength.Add(FinalFixP[FF]);
                        FixLength.Add(FinalFixP[SS]);
                        int ID_F; int LD_F; int WD_F;
                        Get_ID_LD_WD(parts, FinalFixP[FF], out ID_F,
                            out LD_F, out WD_F);
                        int ID_S; int LD_S; int WD_S;
                        Get_ID_LD_WD(parts, FinalFixP[SS], out ID_S,
                            out LD_S, out WD_S);
                        // Width that would be free without this pair, counting back their blade
                        // cuts; their summed width is the bar a replacement must beat.
                        int WO2 = W + B + WD_F + B + WD_S;
                        int wimin_x2 = WD_F + WD_S;
                        int[] List;
                        List = Find_Zamena_PARTS_WIDTH_CUT(FixLength, parts,
                            WO2, wimin_x2, Minimal_W, out Sky_check);

                        if (Sky_check)
                        {
                            // The score is the replacement's summed width plus one B per entry;
                            // the best-scoring pair over all pairs is the one swapped.
                            int S_Sky = 0;
                            for (int i = 0; i < List.Length; i++)
                            {
                                if (List[i] != -1)
                                {
                                    int ID; int LD; int WD; 
                                    Get_ID_LD_WD(parts, FixLength[List[i]], out ID,
                                        out LD, out WD);
                                    S_Sky = S_Sky + B + WD; 
                                }
                            }
                            if (S_Sky > Parts_Sq_MAX)
                            {
                                Temp_Remove_1 = FF; Temp_Remove_2 = SS;
                                WS = WD_F; WSS = WD_S; Add_Sky = List;
                                Parts_Sq_MAX = S_Sky;
                            }
                        }
                        FixLength.RemoveAt(FixLength.Count - 1);
                        FixLength.RemoveAt(FixLength.Count - 1);
                    }
                }
                if (Temp_Remove_1 != -1 && Temp_Remove_2 != -1)
                {
                    FixLength.Add(FinalFixP[Temp_Remove_1]);
                    FixLength.Add(FinalFixP[Temp_Remove_2]);
                    // Temp_Remove_2 is greater than Temp_Remove_1, so after the first removal the
                    // second entry has shifted down by one.
                    FinalFixP.RemoveAt(Temp_Remove_1);
                    FinalFixP.RemoveAt(Temp_Remove_2 - 1);
                    W = W + B + WS + B + WSS;
                    for (int i = 0; i < Add_Sky.Length; i++)
                    {
                        if (Add_Sky[i] != -1)
                        {
                            FinalFixP.Add(FixLength[Add_Sky[i]]);
                            int ID; int LD; int WD; 
                            Get_ID_LD_WD(parts, FixLength[Add_Sky[i]], out ID,
                                out LD, out WD);
                            W = W - B - WD; 
                        }
                    }
                    // Add_Sky positions are ascending, so each earlier removal shifts the later
                    // positions down by one; Count_Remove_Check corrects for that.
                    int Count_Remove_Check = 0;
                    for (int i = 0; i < Add_Sky.Length; i++)
                    {
                        if (Add_Sky[i] != -1)
                        {
                            FixLength.RemoveAt(Add_Sky[i] - Count_Remove_Check);
                            Count_Remove_Check++;
                        }
                    }
                }
                else
                {
                    End_Sky = true;
                }
            }
            // Pairwise swap sort by cross width, widest first.
            for (int FF = 0; FF < FinalFixP.Count - 1; FF++)
            {
                for (int SS = FF + 1; SS < FinalFixP.Count; SS++)
                {
                    int ID_F; int LD_F; int WD_F;
                    Get_ID_LD_WD(parts, FinalFixP[FF], out ID_F,
                        out LD_F, out WD_F);
                    int ID_S; int LD_S; int WD_S;
                    Get_ID_LD_WD(parts, FinalFixP[SS], out ID_S,
                        out LD_S, out WD_S);
                    if (WD_S > WD_F)
                    {
                        int T = FinalFixP[FF];
                        FinalFixP[FF] = FinalFixP[SS];
                        FinalFixP[SS] = T;
                    }
                }
            }
            return FinalFixP;
        }
        #endregion
        #endregion   

        /// <summary>
        /// Отладка
        /// </summary>
        public List<CutSheet> Debug_Cut(Order o, bool SameMax, bool MaxSq, bool Opti_on, bool Turn_On)
        {
            // Cuts a whole order. It converts the order's parts, builds sheet parameters with the
            // same padding on all four sides, and calls GetCutSheet until no remaining part fits a
            // full sheet. The sheets are then written back through the helper. Each GetCutSheet
            // call replaces Helper with one built from the parameters' blade width.
            if (this.Helper == null)
            {
                this.Helper = new CutHelper(o.parameters.Blade_U);
            }
            List<CPart> Cparts = Helper.
                ConvertParts_to_CParts(o);
            // W and H are the sheet length and width as given by ListLength_U and ListWidth_U.
            int W = o.parameters.ListLength_U;
            int H = o.parameters.ListWidth_U;
            List<CutSheet> Cut_Result = new List<CutSheet>();
            CutParameters CutParams = new CutParameters(
                                             o.parameters.ListLength_U, o.parameters.ListWidth_U,
                                             o.parameters.Blade_U,
                                             new UMargins(o.parameters.Padding_U,
                                             o.parameters.Padding_U,
                                             o.parameters.Padding_U,
                                             o.parameters.Padding_U), 
                                           
                                             CutAlgoritm.WIDTH);
            OldModel.LW16 LAL16 = new OldModel.LW16(SameMax, MaxSq, Opti_on, Turn_On);
            int sl_num = 1;
            while (Helper.FastFindFirstPart(Cparts, W, H))
            {
                CutSheet Sh = GetCutSheet(Cparts, CutParams, Opti_on);
                // A sheet with no strips means nothing more can be placed, so the loop ends
                // instead of producing the same empty sheet again.
                if (Sh.Lines_index.Count == 0)
                {
                    break;
                }
                Cut_Result.Add(Sh);
                sl_num++;
            }
            Helper.Write_Sheets_to_Order(o, Cut_Result, Cparts);
            return Cut_Result;
        }
    }
}
