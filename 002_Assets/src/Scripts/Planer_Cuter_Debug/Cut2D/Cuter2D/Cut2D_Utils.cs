/*
 * Provides the placement and search helpers of a sheet cutting layout: parts carry Qty and Placed
 * counters, rests are free rectangles, and lines are strips that hold parts and child lines.
 * Search methods scan the part list for the best part that fits a rectangle, skipping any part
 * whose Placed count has reached Qty. They return the part's index, encoded as -index-2 when the
 * part is to be used turned with length and width swapped, or -1 when nothing fits. Placement
 * methods write a part's coordinate into a line, raise its Placed count and shrink or split the
 * rests by the part size plus the blade width B. The sort methods swap strips on a sheet for
 * better-filled off-sheet strips, and each timed method adds its elapsed seconds and a call count
 * to the shared CT object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using OldModel;

/// <summary>
/// Keeps no part list of its own: callers pass the list to each method, and the Placed counters on
/// its entries are the state that the searches read and the placements change, so a chosen part has
/// to be placed before the next search for it to be excluded.
/// </summary>
public class Cut2D_Utils
{
    /// <summary>
    /// Accumulates time in seconds and a call count per operation; each timed method reads the
    /// clock on entry and adds the difference on exit.
    /// </summary>
    CutCutTimes CT;

    /// <summary>
    /// Blade width: each placement leaves a gap of B between a piece and what is cut next to it, so
    /// each leftover size shrinks by the piece size plus B.
    /// </summary>
    int B;
    /// <summary>
    /// Padding as passed to the constructor or to Set_Utils_Parameters.
    /// </summary>
    int P;

    /// <summary>
    /// Smallest leftover length and width worth searching: Get_Squares_for_Rests skips any
    /// rectangle below them, and Are_There_Other_Parts only looks for a second part when the
    /// remainder reaches minL. Both are public, start at 0 and are set from outside.
    /// </summary>
    public int minL;
    public int minW;

    /// <summary>
    /// Get_Parts_with_Fix_Size checks this only after all copies of one part have been added, so
    /// the returned list can exceed it by the copies of the last part taken.
    /// </summary>
    public int THE_SAME_PARTS_LIMIT = 25; // Максимальное количество одинвковых деталей, по которым поиск следующей одинаковой детали
    public int LINES_LIMIT = 200; // Полос, разбираемых при поиске 2-х линий для замены
    /// <summary>
    /// Bounds the rounds of Sort_Lines_Vertical and Sort_Lines_Horizon; each round replaces at most
    /// one pair of strips.
    /// </summary>
    public int LINES_SORT_ITERS_LIMIT = 4; // Максимальное число попыток поиска 2-х линий для замены
    public int PARTS_SORT_LIMIT = 2; // Не используется
    public double TIME_GET_LINES_LIMIT = 3.0; // Ограничение по времени на поиск полос

    /// <summary>
    /// Counter printed at the start of the Place_Part_to_Line_NEW log line; each
    /// Get_Parts_with_Fix_Size call also advances it.
    /// </summary>
    int tr = 0;

    /// <summary>
    /// Takes padding before blade, the reverse of the argument order in Set_Utils_Parameters.
    /// </summary>
    public Cut2D_Utils(int Padding, int Blade)
    {
        P = Padding;
        B = Blade;
        CT = new CutCutTimes();
    }

    // Очистка массива деталей от полностью размещенных
    public List<Part2D> Clean_CParts(List<Part2D> P)
    {

        // Works in place on the list passed in and returns that same list. A part with some copies
        // placed keeps only its unplaced copies as the new Qty, a fully placed part is dropped,
        // and a part with nothing placed stays as it is.
        for (int i = 0; i < P.Count; i++)
        {
            // Example: Qty 5 with Placed 2 becomes Qty 3 with Placed 0, so the next pass counts
            // from zero.
            if (P[i].Qty > P[i].Placed && P[i].Placed != 0)
            {
                P[i].Qty = P[i].Qty - P[i].Placed;
                P[i].Placed = 0;
            }
            else if (P[i].Qty == P[i].Placed)
            {
                // Removing shifts each later part down one index, so i is stepped back to check
                // the part that moved into this slot; any part index stored before this call may
                // now name a different part.
                P.RemoveAt(i);
                i--;
            }
        }

        return P;
    }

    // быстрый поиск из массива деталей, есть ли хотя бы одна 
    // деталь по размерам LO и WO (Длина, ширина)
    public bool FastFindFirstPart(List<Part2D> parts, int LO, int WO)
    {
        // Wall-clock start for the CT.FAST_FIND_PART_TIME total.
        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        bool rez = false;

        // A rectangle with a zero or negative side fits nothing, so the answer is false without
        // scanning.
        if (LO > 0 && WO > 0)
        {
            // Scans from the last part backwards and stops at the first fitting part with unplaced
            // copies; it answers only whether one exists, not which one.
            for (int q = parts.Count - 1; q >= 0; q--)
            {
                if (parts[q].Placed < parts[q].Qty)
                    {
                        // Because && binds tighter than ||, this reads: fits as given, or the part
                        // may turn and fits with length and width swapped.
                        if(LO >= parts[q].L && WO >= parts[q].W || parts[q].Turn && LO >= parts[q].W && WO >= parts[q].L)
                        {
                            rez = true;
                            // With q at -1 the loop condition fails after the decrement, ending
                            // the scan.
                            q = -1;
                        }
                    }
            }
        }

        CT.FAST_FIND_PART_TIME = CT.FAST_FIND_PART_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.FAST_FIND_PART_COUNT++;

        return rez;
    }

    // Из int выдает, id в массиве деталей, длину и ширину детали
    // Нужно, если id слегка зашифрован (Для повернутых деталей id * -1 - 2, длина и ширина меняются местами)...
    public void Get_ID_LD_WD(List<Part2D> parts, int id, out int ID, out int LD, out int WD)
    {
        // Non-negative ids are plain list indices, with sizes as stored.
        if (id > -1)
        {
            ID = id;
            LD = parts[id].L;
            WD = parts[id].W;
        }
        else if (id < -1)
        {
            // Turned ids are stored as -index-2, so -2 decodes to part 0 and -5 to part 3, and the
            // returned length and width are swapped to the turned orientation.
            ID = id * -1 - 2;
            LD = parts[ID].W;
            WD = parts[ID].L;
        }
        else
        {
            // -1 is the 'no part' value the searches return; all three outputs become -1, so
            // callers can test ID alone.
            ID = -1;
            LD = -1;
            WD = -1;
        }

    }

    // Поставить на метку Placed для всех деталей полосы 1 (Когда деталь на полосе)
    public void SET_ON_Parts_in_Line(List<Part2D> parts, Line2D line)
    {

        Debug.Log("Set Line ON");

        // Counts each id on the line as one more placed copy, decoding turned ids first; a part
        // listed twice on the line gets two increments. Parts_Sq and the coordinates are not
        // touched.
        for (int i = 0; i < line.PartIDs.Count; i++)
        {
            if (line.PartIDs[i] < -1)
            {
                parts[line.PartIDs[i] * -1 - 2].Placed++;
            }
            else
            {
                parts[line.PartIDs[i]].Placed++;
            }
        }
    }

    // Поставить на метку Placed для всех деталей полосы 0 (Когда деталь с полосы удаляется)
    public void SET_OFF_Parts_in_Line(List<Part2D> parts, Line2D line)
    {

        Debug.Log("Set Line OFF");

        // Reverse of SET_ON_Parts_in_Line with one decrement per id, so calling both for the same
        // line returns every Placed count to its earlier value.
        for (int i = 0; i < line.PartIDs.Count; i++)
        {
            if (line.PartIDs[i] < -1)
            {
                parts[line.PartIDs[i] * -1 - 2].Placed--;
            }
            else
            {
                parts[line.PartIDs[i]].Placed--;
            }
        }
    }

    // Создать остаток Rest2D
    public Rest2D Create_Rest2D(int X, int Y, int length, int width)
    {
        // The Rest2D constructor takes length and width before the coordinate, while this helper
        // takes X and Y first.
        return new Rest2D(length, width, new Crd2D(X, Y));
    }

    // Изменить параметры остатка (Положение и/или длину/ширину)
    public void Resize_Rest2D(Rest2D rest, int X, int Y, int length, int width)
    {
        // Changes the existing object in place, so every list or line holding this rest sees the
        // new size and position.
        rest.L = length;
        rest.W = width;
        rest.Crd.X = X;
        rest.Crd.Y = Y;
    }

    // Разместить деталь на полосе с остатком с индексом io
    public void Place_Part_to_Line(Line2D line, List<Part2D> parts, int part_id, int io, bool _rez)
    {
        // Places part_id at the corner of rest io, records it on the line and then splits or
        // shrinks that rest around the part, using FastFindFirstPart to decide which leftover
        // piece keeps a full side.
        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        int ID;
        int LD;
        int WD;

        // Decodes part_id, so LD and WD are the sizes in the orientation the part is placed in,
        // while ID indexes parts.
        Get_ID_LD_WD(parts, part_id, out ID, out LD, out WD);

        line.Parts_Sq += parts[ID].Sq;

        // The encoded id is stored as is, keeping the turn flag for later decoding; its
        // coordinate, the rest's Crd, goes into Parts_Crds at the same position.
        line.PartIDs.Add(part_id);
        Crd2D part_crd = new Crd2D(line.Rests[io].Crd.X, line.Rests[io].Crd.Y);
        line.Parts_Crds.Add(part_crd);

        // Raised before the split below calls FastFindFirstPart, so that search already excludes
        // this copy.
        parts[ID].Placed++;

        int iLO = line.Rests[io].L;
        int iWO = line.Rests[io].W;

        // Only a part smaller than the rest in both directions splits it into two; a part matching
        // one side just shrinks the rest, and a part larger than the rest on either side falls
        // through every branch and leaves the rest unchanged.
        if (iLO > LD && iWO > WD)
        {
            // _rez picks where the new rest goes: true puts it beside the part along X, false puts
            // it past the part along Y.
            if (_rez)
            {
                // Example with B = 4, rest 1000x500 at (0,0) and part 300x200: the strip beside
                // the part is 696 long, starting at X = 304.
                int nlO = iLO - LD - B;
                int nwO = iWO;
                int nXO = line.Rests[io].Crd.X + LD + B;
                int nYO = line.Rests[io].Crd.Y;
                // If some part fits the full 696x500 strip, the strip keeps the whole width and
                // the old rest becomes only the 300x296 area past the part at (0,204); otherwise
                // the strip is cut to the part's width, 696x200, and the old rest keeps the full
                // length, 1000x296.
                if (FastFindFirstPart(parts, nlO, nwO))
                {
                    line.Rests.Add(Create_Rest2D(nXO, nYO, nlO, nwO));
                    Resize_Rest2D(line.Rests[io], line.Rests[io].Crd.X, line.Rests[io].Crd.Y + WD + B, LD, iWO - WD - B);
                }
                else
                {
                    line.Rests.Add(Create_Rest2D(nXO, nYO, nlO, WD));
                    Resize_Rest2D(line.Rests[io], line.Rests[io].Crd.X, line.Rests[io].Crd.Y + WD + B, iLO, iWO - WD - B);
                }
            }
            else
            {
                // Mirror case: the new rest lies past the part along Y, and the full-size test
                // runs on the iLO x (iWO - WD - B) strip.
                int nl = iLO;
                int nw = iWO - WD - B;
                int nX = line.Rests[io].Crd.X;
                int nY = line.Rests[io].Crd.Y + WD + B;
                // With the example sizes this strip is 1000x296 at (0,204); if a part fits it, the
                // old rest becomes just the 696x200 area beside the part at (304,0), otherwise the
                // strip shrinks to 300x296 and the old rest keeps the full width, 696x500.
                if (FastFindFirstPart(parts, nl, nw))
                {
                    line.Rests.Add(Create_Rest2D(nX, nY, nl, nw));
                    Resize_Rest2D(line.Rests[io], line.Rests[io].Crd.X + LD + B, line.Rests[io].Crd.Y, iLO - LD - B, WD);
                }
                else
                {
                    line.Rests.Add(Create_Rest2D(nX, nY, LD, nw));
                    Resize_Rest2D(line.Rests[io], line.Rests[io].Crd.X + LD + B, line.Rests[io].Crd.Y, iLO - LD - B, iWO);
                }
            }
        }
        else if (LD == iLO && WD < iWO)
        {
            // Same length as the rest: only the area past the part along Y remains, e.g. rest
            // 300x500 with part 300x200 and B = 4 leaves 300x296 at Y + 204.
            Resize_Rest2D(line.Rests[io], line.Rests[io].Crd.X, line.Rests[io].Crd.Y + WD + B, iLO, iWO - WD - B);
        }
        else if (LD < iLO && WD == iWO)
        {
            // Same width as the rest: the remainder lies along X, shorter by LD + B.
            Resize_Rest2D(line.Rests[io], line.Rests[io].Crd.X + LD + B, line.Rests[io].Crd.Y, iLO - LD - B, iWO);
        }
        else if (LD == iLO && WD == iWO)
        {
            // Exact fit: the rest keeps its position but drops to 0x0, so FastFindFirstPart and
            // FindSmallSnip never pick it again.
            Resize_Rest2D(line.Rests[io], line.Rests[io].Crd.X, line.Rests[io].Crd.Y, 0, 0);
        }

        CT.PART_TO_LINE_TIME = CT.PART_TO_LINE_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.PART_TO_LINE_COUNT++;
    }

    /// <summary>
    /// Single-rest variant: the line has one Rest, and each part goes at that rest's current
    /// corner. Unlike Place_Part_to_Line it never splits the rest; it moves the corner past the
    /// part along the line's direction and shrinks the rest by the part size plus B. It also adds
    /// to Parts_Sq and raises the part's Placed count.
    /// </summary>
    public void Place_Part_to_Line_NEW(Line2D line, List<Part2D> parts, int part_id)
    {
        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        int ID;
        int LD;
        int WD;

        Get_ID_LD_WD(parts, part_id, out ID, out LD, out WD);

        line.PartIDs.Add(part_id);
        line.Parts_Sq += parts[ID].Sq;
        Crd2D part_crd = new Crd2D(line.Rest.Crd.X, line.Rest.Crd.Y);
        line.Parts_Crds.Add(part_crd);

        parts[ID].Placed++;

        // L_Rest is the same object as line.Rest, so resizing it changes the line directly.
        Rest2D L_Rest = line.Rest;

        // A horizontal line fills along X: rest 1000x300 at (0,0), part 250x300 and B = 4 move the
        // rest to (254,0) at 746x300. A vertical line fills along Y in the same way using the
        // part's width.
        if (line.REZ == CutDirection.Horizon)
        {
            Resize_Rest2D(L_Rest, L_Rest.Crd.X + B + LD, L_Rest.Crd.Y, L_Rest.L - B - LD, L_Rest.W);
        }
        else
        {
            Resize_Rest2D(L_Rest, L_Rest.Crd.X, L_Rest.Crd.Y + B + WD, L_Rest.L, L_Rest.W - B - WD);
        }

        // The log reads the rest after the resize, so both size pairs print the same values.
        Debug.Log(tr.ToString() + " + Деталь на полосу partid " + part_id.ToString() + " id " + ID.ToString() + "   " + LD.ToString() + "X" + WD.ToString() + " count " + parts[ID].Qty.ToString() + " placed " + parts[ID].Placed.ToString() + "  Rest " + L_Rest.L.ToString() + "x" + L_Rest.W.ToString()
              + "Остаток после размещения " + L_Rest.L.ToString() + "X" + L_Rest.W.ToString());

        // tr numbers these log lines and is shared with Get_Parts_with_Fix_Size.
        tr++;

        CT.PART_TO_LINE_TIME = CT.PART_TO_LINE_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.PART_TO_LINE_COUNT++;
    }

    /// <summary>
    /// Same placement as Place_Part_to_Line_NEW, except that it leaves line.Parts_Sq unchanged and
    /// does not advance tr; Calculate_Squares can total a line's area from PartIDs instead.
    /// </summary>
    public void Place_Part_to_Line_Recur(Line2D line, List<Part2D> parts, int part_id)
    {
        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        int ID;
        int LD;
        int WD;

        Get_ID_LD_WD(parts, part_id, out ID, out LD, out WD);

        line.PartIDs.Add(part_id);
        Rest2D L_Rest = line.Rest;

        // The part's coordinate is taken from the rest before the rest moves past it.
        int rez0 = L_Rest.Crd.X;
        int rez1 = L_Rest.Crd.Y;
        Crd2D part_crd = new Crd2D(rez0, rez1);
        line.Parts_Crds.Add(part_crd);

        parts[ID].Placed++;

        if (line.REZ == CutDirection.Horizon)
        {
            Resize_Rest2D(L_Rest, L_Rest.Crd.X + B + LD, L_Rest.Crd.Y, L_Rest.L - B - LD, L_Rest.W);
        }
        else
        {
            Resize_Rest2D(L_Rest, L_Rest.Crd.X, L_Rest.Crd.Y + B + WD, L_Rest.L, L_Rest.W - B - WD);
        }

        Debug.Log("Деталь на полосу partid " + part_id.ToString() + " id " + ID.ToString() + "   " + LD.ToString() + "X" + WD.ToString() + " count " + parts[ID].Qty.ToString() + " placed " + parts[ID].Placed.ToString() + "  Rest " + L_Rest.L.ToString() + "x" + L_Rest.W.ToString()
              + "Остаток после размещения " + L_Rest.L.ToString() + "X" + L_Rest.W.ToString());

        CT.PART_TO_LINE_TIME = CT.PART_TO_LINE_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.PART_TO_LINE_COUNT++;
    }

    // Установить параметры рез и падинг
    public void Set_Utils_Parameters(int Blade, int Padding)
    {
        // Arguments are blade then padding, the reverse of the constructor.
        B = Blade;
        P = Padding;
    }

    /// <summary>
    /// Totals the area of every part on this line and, recursively, on all its child lines, working
    /// from PartIDs rather than Parts_Sq, so it also covers lines filled by
    /// Place_Part_to_Line_Recur.
    /// </summary>
    public long Calculate_Squares(Line2D line, List<Part2D> parts)
    {
        long Qparts = 0;

        for (int i = 0; i < line.PartIDs.Count; i++)
        {
            int ID = line.PartIDs[i];
            // Turned ids are decoded; area does not depend on orientation.
            if (ID < -1)
            {
                ID = ID * -1 - 2;
            }
            Qparts += parts[ID].Sq;
        }

        // Each child adds the total of its own subtree, so trees of any depth are summed.
        for (int i = 0; i < line.Childs.Count; i++)
        {
            Qparts += Calculate_Squares(line.Childs[i], parts);
        }

        return Qparts;
    }

    /// <summary>
    /// Places part _2parts[0] at the corner of rest io and, when _2parts[1] is not -1, a second
    /// part either beside it along X or past it along Y. For each arrangement that fits, it scores
    /// ways of cutting the leftover into up to three rests by how much part area
    /// Get_Squares_for_Rests could still place in them, keeps the arrangement with the least
    /// estimated waste, then resizes rest io and appends the new rests. Placed counts, PartIDs,
    /// Parts_Crds and Parts_Sq are updated for each part placed.
    /// </summary>
    public void Place_2_Parts_to_Line(Line2D line, List<Part2D> parts, int[] _2parts, int io)
    {
        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        // Corner and size of rest io are read once up front; every case below computes the new
        // rests from these values, since rest io itself is resized in place.
        int LO = line.Rests[io].L;
        int WO = line.Rests[io].W;
        int XO = line.Rests[io].Crd.X;
        int YO = line.Rests[io].Crd.Y;

        int l1 = 0;
        int w1 = 0;
        int l2 = 0;
        int w2 = 0;

        int part1 = _2parts[0];
        int part2 = _2parts[1];

        // Decodes the first id into its list index and its sizes in the placed orientation.
        if (part1 >= 0)
        {
            l1 = parts[part1].L;
            w1 = parts[part1].W;
        }
        else
        {
            part1 = part1 * -1 - 2;
            l1 = parts[part1].W;
            w1 = parts[part1].L;
        }

        line.Parts_Sq += parts[part1].Sq;

        // -1 in the second slot means a single part: l2 and w2 stay 0 and only the two-rest split
        // at the end runs.
        if (part2 != -1)
        {
            if (part2 >= 0)
            {
                l2 = parts[part2].L;
                w2 = parts[part2].W;
            }
            else
            {
                part2 = part2 * -1 - 2;
                l2 = parts[part2].W;
                w2 = parts[part2].L;
            }

            line.Parts_Sq += parts[part2].Sq;
        }


        Crd2D part_crd = new Crd2D(line.Rests[io].Crd.X, line.Rests[io].Crd.Y);
        line.Parts_Crds.Add(part_crd);

        // The first part is recorded before any arrangement is chosen, since it sits at the rest's
        // corner in every case.
        line.PartIDs.Add(_2parts[0]);
        parts[part1].Placed++;

        if (part2 != -1)
        {
            // Arrangement 1 (negative codes in waysvar) puts part 2 beside part 1 along X in the
            // LO - B - l1 strip; arrangement 2 (positive codes) puts it past part 1 along Y in the
            // WO - B - w1 strip.
            int variant1l = LO - B - l1;
            int variant1w = WO;

            int variant2l = LO;
            int variant2w = WO - B - w1;

            bool variant1fits = false;
            bool variant2fits = false;

            // Example with B = 4, rest 1000x500, part 1 300x200 and part 2 250x150: beside needs
            // 250 <= 696 and 150 <= 500, past needs 250 <= 1000 and 150 <= 296, so both fit.
            if (l2 <= variant1l && w2 <= variant1w)
            {
                variant1fits = true;
            }
            if (l2 <= variant2l && w2 <= variant2w)
            {
                variant2fits = true;
            }

            int variant1 = -1;
            int variant2 = -1;

            // vvq and vvq2 start as the same area left after both parts; each is then reduced by
            // the best part area its arrangement's leftover rests could still take, leaving an
            // estimate of waste.
            long vvq = line.Rests[io].Sq - parts[part1].Sq - parts[part2].Sq;

            long vvq2 = line.Rests[io].Sq - parts[part1].Sq - parts[part2].Sq;

            if (variant1fits)
            {
                // With part 1 wider than part 2 there is a gap past part 2 along Y, and four
                // layouts of the three leftover rests are scored (codes 1 to 4), matching cases -1
                // to -4 of the switch below.
                if (w1 > w2)
                {
                    // Each call sums the area of the largest part fitting each of three
                    // rectangles; a zero result means none of them can take a part.
                    long variant1_1 = Get_Squares_for_Rests(parts, LO, WO - w1 - B, l2, w1 - w2 - B, LO - l1 - l2 - 2 * B, w1);
                    long variant1_2 = Get_Squares_for_Rests(parts, l1, WO - w1 - B, l2, WO - w2 - B, LO - l1 - l2 - 2 * B, WO);
                    long variant1_3 = Get_Squares_for_Rests(parts, l1, WO - w1 - B, LO - l1 - B, WO - w2 - B, LO - l1 - l2 - 2 * B, w2);
                    long variant1_4 = Get_Squares_for_Rests(parts, LO, WO - w1 - B, LO - l1 - B, w1 - w2 - B, LO - l1 - l2 - 2 * B, w2);

                    // The better of layouts 1 and 2 by filled area is kept, ties going to 1;
                    // variant1_1 is overwritten to hold the winner's score.
                    int variant1S = -1;
                    if (variant1_1 == 0 && variant1_2 == 0)
                    {
                        variant1S = -1;
                    }
                    else if (variant1_1 != 0 && variant1_2 == 0)
                    {
                        variant1S = 1;
                    }
                    else if (variant1_1 == 0 && variant1_2 != 0)
                    {
                        variant1S = 2;
                        variant1_1 = variant1_2;
                    }
                    else if (variant1_1 != 0 && variant1_2 != 0)
                    {
                        if (variant1_1 >= variant1_2)
                        {
                            variant1S = 1;
                        }
                        else
                        {
                            variant1S = 2;
                            variant1_1 = variant1_2;
                        }
                    }

                    // The same choice between layouts 3 and 4, with the winner's score moved into
                    // variant1_3.
                    int variant2S = -1;
                    if (variant1_3 == 0 && variant1_4 == 0)
                    {
                        variant2S = -1;
                    }
                    else if (variant1_3 != 0 && variant1_4 == 0)
                    {
                        variant2S = 3;
                    }
                    else if (variant1_3 == 0 && variant1_4 != 0)
                    {
                        variant2S = 4;
                        variant1_3 = variant1_4;
                    }
                    else if (variant1_3 != 0 && variant1_4 != 0)
                    {
                        if (variant1_3 >= variant1_4)
                        {
                            variant2S = 3;
                        }
                        else
                        {
                            variant2S = 4;
                            variant1_3 = variant1_4;
                        }
                    }

                    // Combining the pairs: if neither pair fills anything, layout 1 with score 0
                    // is used; if both do, the second pair wins only on a strictly larger score.
                    if (variant1S == -1 && variant2S == -1)
                    {
                        variant1S = 1;
                        variant1_1 = variant1_1;
                    }
                    else if (variant1S != -1 && variant2S == -1)
                    {
                        variant1S = variant1S;
                        variant1_1 = variant1_1;
                    }
                    else if (variant1S == -1 && variant2S != -1)
                    {
                        variant1S = variant2S;
                        variant1_1 = variant1_3;
                    }
                    else if (variant1S != -1 && variant2S != -1)
                    {
                        if (variant1_1 < variant1_3)
                        {
                            variant1S = variant2S;
                            variant1_1 = variant1_3;
                        }
                    }

                    // Estimated waste of arrangement 1 once the chosen layout's part area is taken
                    // off.
                    vvq = vvq - variant1_1;

                    variant1 = variant1S;
                }
                else
                {
                    // With part 2 at least as wide as part 1, layout 5 leaves two rests (a
                    // full-length one past part 1 along Y and one beyond part 2 along X that is w1
                    // wide) and layout 6 leaves three (one past each part along Y and a full-width
                    // one beyond part 2).
                    long variant1_1 = Get_Squares_for_Rests(parts, LO, WO - w1 - B, LO - l1 - l2 - 2 * B, w1, 0, 0);
                    long variant1_2 = Get_Squares_for_Rests(parts, l1, WO - w1 - B, l2, WO - w2 - B, LO - l1 - l2 - 2 * B, WO);

                    int variant1S = -1;
                    if (variant1_1 == 0 && variant1_2 == 0)
                    {
                        variant1S = -1;
                    }
                    else if (variant1_1 != 0 && variant1_2 == 0)
                    {
                        variant1S = 5;
                    }
                    else if (variant1_1 == 0 && variant1_2 != 0)
                    {
                        variant1S = 6;
                        variant1_1 = variant1_2;
                    }
                    else if (variant1_1 != 0 && variant1_2 != 0)
                    {
                        if (variant1_1 >= variant1_2)
                        {
                            variant1S = 5;
                        }
                        else
                        {
                            variant1S = 6;
                            variant1_1 = variant1_2;
                        }
                    }

                    // No layout could place another part: layout 5 is used and nothing is
                    // subtracted from vvq.
                    if (variant1S == -1)
                    {
                        variant1_1 = 0;
                        variant1S = 5;
                    }

                    vvq = vvq - variant1_1;

                    variant1 = variant1S;
                }
            }

            // Arrangement 2 is scored the same way with part 2 past part 1 along Y: a longer part
            // 1 leaves a gap beside part 2 along X and four layouts (codes 1 to 4) are compared,
            // otherwise codes 5 and 6.
            if (variant2fits)
            {
                if (l1 > l2)
                {
                    long variant2_1 = Get_Squares_for_Rests(parts, LO - l1 - B, WO, l1 - l2 - B, w2, l1, WO - w1 - w2 - 2 * B);
                    long variant2_2 = Get_Squares_for_Rests(parts, LO - l1 - B, WO, l1 - l2 - B, WO - w1 - B, l2, WO - w1 - w2 - 2 * B);
                    long variant2_3 = Get_Squares_for_Rests(parts, LO - l1 - B, w1, LO - l2 - B, w2, LO, WO - w1 - w2 - 2 * B);
                    long variant2_4 = Get_Squares_for_Rests(parts, LO - l1 - B, w1, LO - l2 - B, WO - w1 - B, l2, WO - w1 - w2 - 2 * B);

                    int variant2S = -1;
                    if (variant2_1 == 0 && variant2_2 == 0)
                    {
                        variant2S = -1;
                    }
                    else if (variant2_1 != 0 && variant2_2 == 0)
                    {
                        variant2S = 1;
                    }
                    else if (variant2_1 == 0 && variant2_2 != 0)
                    {
                        variant2S = 2;
                        variant2_1 = variant2_2;
                    }
                    else if (variant2_1 != 0 && variant2_2 != 0)
                    {
                        if (variant2_1 >= variant2_2)
                        {
                            variant2S = 1;
                        }
                        else
                        {
                            variant2S = 2;
                            variant2_1 = variant2_2;
                        }
                    }

                    int variant2S2 = -1;
                    if (variant2_3 == 0 && variant2_4 == 0)
                    {
                        variant2S2 = -1;
                    }
                    else if (variant2_3 != 0 && variant2_4 == 0)
                    {
                        variant2S2 = 3;
                    }
                    else if (variant2_3 == 0 && variant2_4 != 0)
                    {
                        variant2S2 = 4;
                        variant2_3 = variant2_4;
                    }
                    else if (variant2_3 != 0 && variant2_4 != 0)
                    {
                        if (variant2_3 >= variant2_4)
                        {
                            variant2S2 = 3;
                        }
                        else
                        {
                            variant2S2 = 4;
                            variant2_3 = variant2_4;
                        }
                    }

                    // Same combination rule as arrangement 1: fall back to layout 1, and the
                    // second pair replaces the first only on a strictly larger score.
                    if (variant2S == -1 && variant2S2 == -1)
                    {
                        variant2S = 1;
                        variant2_1 = variant2_1;
                    }
                    else if (variant2S != -1 && variant2S2 == -1)
                    {
                        variant2S = variant2S;
                        variant2_1 = variant2_1;
                    }
                    else if (variant2S == -1 && variant2S2 != -1)
                    {
                        variant2S = variant2S2;
                        variant2_1 = variant2_3;
                    }
                    else if (variant2S != -1 && variant2S2 != -1)
                    {
                        if (variant2_1 < variant2_3)
                        {
                            variant2S = variant2S2;
                            variant2_1 = variant2_3;
                        }
                    }

                    vvq2 = vvq2 - variant2_1;

                    variant2 = variant2S;
                }
                else
                {
                    long variant2_1 = Get_Squares_for_Rests(parts, LO - l1 - B, WO, l2, WO - w1 - w2 - 2 * B, 0, 0);
                    long variant2_2 = Get_Squares_for_Rests(parts, LO - l1 - B, w1, LO - l1 - B, w2, LO, WO - w1 - w2 - 2 * B);

                    int variant2S = -1;
                    if (variant2_1 == 0 && variant2_2 == 0)
                    {
                        variant2S = -1;
                    }
                    else if (variant2_1 != 0 && variant2_2 == 0)
                    {
                        variant2S = 5;
                    }
                    else if (variant2_1 == 0 && variant2_2 != 0)
                    {
                        variant2S = 6;
                        variant2_1 = variant2_2;
                    }
                    else if (variant2_1 != 0 && variant2_2 != 0)
                    {
                        if (variant2_1 >= variant2_2)
                        {
                            variant2S = 5;
                        }
                        else
                        {
                            variant2S = 6;
                            variant2_1 = variant2_2;
                        }
                    }

                    // No layout could place another part: layout 5 is used and nothing is
                    // subtracted from vvq2.
                    if (variant2S == -1)
                    {
                        variant2_1 = 0;
                        variant2S = 5;
                    }

                    vvq2 = vvq2 - variant2_1;

                    variant2 = variant2S;
                }
            }

            // waysvar starts at 1 and keeps that value only when neither arrangement fits.
            int waysvar = 1;

            // Lower estimated waste wins. On equal waste a rest at least as long as it is wide
            // (e.g. 1000 >= 500) puts part 2 past part 1 along Y, otherwise beside it; arrangement
            // 1's code is negated so the sign carries the direction.
            if (variant1fits && variant2fits)
            {
                if (vvq == vvq2)
                {
                    if (LO >= WO)
                    {
                        waysvar = variant2;
                    }
                    else
                    {
                        waysvar = variant1 * -1;
                    }
                }
                else if (vvq2 < vvq)
                {
                    waysvar = variant2;
                }
                else
                {
                    waysvar = variant1 * -1;
                }
            }
            else
            {
                if (variant1fits)
                {
                    waysvar = variant1 * -1;
                }
                if (variant2fits)
                {
                    waysvar = variant2;
                }
            }

            // Part 2's corner: beside part 1 at X + l1 + B for negative codes, past it at Y + w1 +
            // B for positive ones; with the example, (304,0) or (0,204).
            Crd2D part_crd2 = new Crd2D();

            if (waysvar < 0)
            {
                part_crd2.X = XO + l1 + B;
                part_crd2.Y = YO;
            }
            else
            {
                part_crd2.X = XO;
                part_crd2.Y = YO + w1 + B;
            }


            line.Parts_Crds.Add(part_crd2);
            line.PartIDs.Add(_2parts[1]);
            // part2 here is already the decoded index, while PartIDs keeps the encoded id from
            // _2parts.
            parts[part2].Placed++;

            switch (waysvar)
            {
                case -1: // Проходит 1-й вариант, вертикальная, деталь_1 вправо       1  2  3 //       4  _  3 //       5  _  _

                    // With the example sizes, case -1 makes rest io 1000x296 at (0,204), the gap
                    // past part 2 250x46 at (304,154), and the strip beyond part 2 442x200 at
                    // (558,0).
                    Resize_Rest2D(line.Rests[io], XO, YO + w1 + B, LO, WO - w1 - B);

                    line.Rests.Add(Create_Rest2D(XO + l1 + B, YO + w2 + B, l2, w1 - w2 - B));
                    line.Rests.Add(Create_Rest2D(XO + l1 + l2 + B * 2, YO, LO - l1 - l2 - B * 2, w1));

                    break;
                case -2:  // Проходит 1-й вариант, вертикальная, деталь_2 вправо       1  2  3 //       4  _  _ //       5  _  _

                    Resize_Rest2D(line.Rests[io], XO, YO + w1 + B, l1, WO - w1 - B);

                    line.Rests.Add(Create_Rest2D(XO + l1 + B, YO + w2 + B, l2, WO - w2 - B));
                    line.Rests.Add(Create_Rest2D(XO + l1 + l2 + B * 2, YO, LO - l1 - l2 - B * 2, WO));

                    break;
                case -3:  // Проходит 1-й вариант, вертикальная, деталь_1 влево        1  2  _ //       4  _  5 //       3  _  _

                    Resize_Rest2D(line.Rests[io], XO, YO + w1 + B, l1, WO - w1 - B);

                    line.Rests.Add(Create_Rest2D(XO + l1 + B, YO + w2 + B, LO - l1 - B, WO - w2 - B));
                    line.Rests.Add(Create_Rest2D(XO + l1 + l2 + B * 2, YO, LO - l1 - l2 - B * 2, w2));

                    break;
                case -4:  // Проходит 1-й вариант, вертикальная, деталь_2 влево        1  2  _ //       4  _  _ //       3  _  5

                    Resize_Rest2D(line.Rests[io], XO, YO + w1 + B, LO, WO - w1 - B);

                    line.Rests.Add(Create_Rest2D(XO + l1 + B, YO + w2 + B, LO - l1 - B, w1 - w2 - B));
                    line.Rests.Add(Create_Rest2D(XO + l1 + l2 + B * 2, YO, LO - l1 - l2 - B * 2, w2));

                    break;
                case -5:  // Проходит 1-й вариант, вертикальная          1  2  3 //       4  5  5 //       _  _  _

                    Resize_Rest2D(line.Rests[io], XO, YO + w1 + B, LO, WO - w1 - B);

                    line.Rests.Add(Create_Rest2D(XO + l1 + l2 + B * 2, YO, LO - l1 - l2 - B * 2, w1));

                    break;
                case -6:  // Проходит 1-й вариант, вертикальная, деталь_2 вправо       1  2  _ //       _  3  _ //       _  4  5

                    Resize_Rest2D(line.Rests[io], XO, YO + w1 + B, l1, WO - w1 - B);

                    line.Rests.Add(Create_Rest2D(XO + l1 + B, YO + w2 + B, l2, WO - w2 - B));
                    line.Rests.Add(Create_Rest2D(XO + l1 + l2 + B * 2, YO, LO - l1 - l2 - B * 2, WO));

                    break;

                case 1:  // Проходит 1-й вариант, горизонтальная, деталь_1 вправо    1  2  3 //       _  4  3 //       _  5  _

                    // With the example sizes and part 2 past part 1, case 1 makes rest io 696x500
                    // at (304,0), the gap beside part 2 46x150 at (254,204), and the area past
                    // both parts 300x142 at (0,358).
                    Resize_Rest2D(line.Rests[io], XO + l1 + B, YO, LO - l1 - B, WO);

                    line.Rests.Add(Create_Rest2D(XO + l2 + B, YO + w1 + B, l1 - l2 - B, w2));
                    line.Rests.Add(Create_Rest2D(XO, YO + w1 + w2 + B * 2, l1, WO - w1 - w2 - B * 2));

                    break;
                case 2:  // Проходит 1-й вариант, горизонтальная, деталь_2 вправо    1  2  3 //       _  4  _ //       _  5  _

                    Resize_Rest2D(line.Rests[io], XO + l1 + B, YO, LO - l1 - B, WO);

                    line.Rests.Add(Create_Rest2D(XO + l2 + B, YO + w1 + B, l1 - l2 - B, WO - w1 - B));
                    line.Rests.Add(Create_Rest2D(XO, YO + w1 + w2 + B * 2, l2, WO - w1 - w2 - B * 2));

                    break;
                case 3:  // Проходит 1-й вариант, горизонтальная, деталь_1 влево     1  2  _ //       _  4  5 //       _  _  3

                    Resize_Rest2D(line.Rests[io], XO + l1 + B, YO, LO - l1 - B, w1);

                    line.Rests.Add(Create_Rest2D(XO + l2 + B, YO + w1 + B, LO - l2 - B, w2));
                    line.Rests.Add(Create_Rest2D(XO, YO + w1 + w2 + B * 2, LO, WO - w1 - w2 - B * 2));

                    break;
                case 4:  // Проходит 1-й вариант, горизонтальная, деталь_2 влево     1  2  _ //       _  4  _ //       _  _  5

                    Resize_Rest2D(line.Rests[io], XO + l1 + B, YO, LO - l1 - B, w1);

                    line.Rests.Add(Create_Rest2D(XO + l2 + B, YO + w1 + B, LO - l2 - B, WO - w1 - B));
                    line.Rests.Add(Create_Rest2D(XO, YO + w1 + w2 + B * 2, l2, WO - w1 - w2 - B * 2));

                    break;
                case 5:  // Проходит 1-й вариант, горизонтальная                1  2  3 //       _  4  5 //       _  _  _

                    Resize_Rest2D(line.Rests[io], XO + l1 + B, YO, LO - l1 - B, WO);

                    line.Rests.Add(Create_Rest2D(XO, YO + w1 + w2 + B * 2, l2, WO - w1 - w2 - B * 2));

                    break;
                case 6:  // Проходит 1-й вариант, горизонтальная, деталь_2 влево   1  2  _ //       _  4  5 //       _  _  3

                    Resize_Rest2D(line.Rests[io], XO + l1 + B, YO, LO - l1 - B, w1);

                    line.Rests.Add(Create_Rest2D(XO + l2 + B, YO + w1 + B, LO - l2 - B, w2));
                    line.Rests.Add(Create_Rest2D(XO, YO + w1 + w2 + B * 2, LO, WO - w1 - w2 - B * 2));

                    break;

                default:
                    break;
            }
        }
        else
        {

            // Single part: two ways to split what is left. Layout 1 gives rest io only the area
            // past the part along Y, l1 wide, plus a full-width rest beside the part; layout 2
            // gives rest io the full length and the rest beside the part only w1 wide.
            long v1L1 = Get_Squares_for_Rests(parts, l1, WO - w1 - B, LO - l1 - B, WO, 0, 0);
            long v1L2 = Get_Squares_for_Rests(parts, LO, WO - w1 - B, LO - l1 - B, w1, 0, 0);

            int variant1 = -1;
            if (v1L1 == 0 && v1L2 == 0)
            {
                variant1 = -1;
            }
            else if (v1L1 != 0 && v1L2 == 0)
            {
                variant1 = 1;
            }
            else if (v1L1 == 0 && v1L2 != 0)
            {
                variant1 = 2;
            }
            else if (v1L1 != 0 && v1L2 != 0)
            {
                if (v1L1 >= v1L2)
                {
                    variant1 = 1;
                }
                else
                {
                    variant1 = 2;
                }
            }

            // When neither leftover can take a part, layout 1 is used.
            if (variant1 == -1)
            {
                variant1 = 1;
            }


            switch (variant1)
            {
                case 1:  // Горизонтальная, А1   1  _ // _  2

                    Resize_Rest2D(line.Rests[io], XO, YO + w1 + B, l1, WO - w1 - B);

                    line.Rests.Add(Create_Rest2D(XO + l1 + B, YO, LO - l1 - B, WO));

                    break;
                case 2:  // Вертикальная, А2   1  _ // _  2

                    Resize_Rest2D(line.Rests[io], XO, YO + w1 + B, LO, WO - w1 - B);

                    line.Rests.Add(Create_Rest2D(XO + l1 + B, YO, LO - l1 - B, w1));

                    break;
                default:
                    Resize_Rest2D(line.Rests[io], XO, YO + w1 + B, l1, WO - w1 - B);

                    line.Rests.Add(Create_Rest2D(XO + l1 + B, YO, LO - l1 - B, WO));
                    break;
            }

        }


        CT.TWO_PART_TO_LINE_TIME = CT.TWO_PART_TO_LINE_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.TWO_PART_TO_LINE_COUNT++;
    }

    /// <summary>
    /// Estimates how much part area could still be placed in up to three rectangles: for each one
    /// at least minL by minW it takes the largest-area fitting part from MAX_SQ_Part and adds that
    /// area. Passing 0, 0 drops a rectangle, since MAX_SQ_Part finds nothing for a zero side.
    /// </summary>
    private long Get_Squares_for_Rests(List<Part2D> parts, int LO1, int WO1, int LO2, int WO2, int LO3, int WO3)
    {
        long rez = 0;
        int id1 = -1;
        int id2 = -1;
        int id3 = -1;

        if (LO1 >= minL && WO1 >= minW)
        {
            id1 = MAX_SQ_Part(parts, LO1, WO1);
            if (id1 != -1)
            {
                if (id1 < -1)
                {
                    id1 = id1 * -1 - 2;
                }
                rez = rez + parts[id1].Sq;
            }
        }

        // The first pick counts as placed while the later rectangles are searched, so a part with
        // one unplaced copy is not counted twice; e.g. Qty 2, Placed 1 can fill rectangle 1 but is
        // then full for rectangle 2.
        if (id1 != -1)
        {
            parts[id1].Placed = parts[id1].Placed + 1;
        }

        if (LO2 >= minL && WO2 >= minW)
        {
            id2 = MAX_SQ_Part(parts, LO2, WO2);
            if (id2 != -1)
            {
                if (id2 < -1)
                {
                    id2 = id2 * -1 - 2;
                }
                rez = rez + parts[id2].Sq;
            }
        }

        if (id2 != -1)
        {
            parts[id2].Placed = parts[id2].Placed + 1;
        }

        // The third pick needs no temporary count, since no search follows it.
        if (LO3 >= minL && WO3 >= minW)
        {
            id3 = MAX_SQ_Part(parts, LO3, WO3);
            if (id3 != -1)
            {
                if (id3 < -1)
                {
                    id3 = id3 * -1 - 2;
                }
                rez = rez + parts[id3].Sq;
            }
        }

        // Both temporary increments are undone, so the part list leaves this method with the
        // Placed counts it came in with.
        if (id1 != -1)
        {
            parts[id1].Placed = parts[id1].Placed - 1;
        }

        if (id2 != -1)
        {
            parts[id2].Placed = parts[id2].Placed - 1;
        }

        return rez;
    }


    // Выдает ID остатка с минимальной площадью, где можно разместить хотя бы одну деталь
    public int FindSmallSnip(List<Rest2D> rests, List<Part2D> parts)
    {
        // m starts at a large bound so that the first fitting rest replaces it.
        int look_id = -1;
        long m = 10000000000000;

        for (int q = 0; q < rests.Count; q++)
        {
            // The cheap area test runs first, so FastFindFirstPart is only called for rests
            // smaller than the best so far; equal areas keep the earlier rest, and -1 is returned
            // when no rest can take a part.
            if (m > rests[q].Sq)
            {
                if (FastFindFirstPart(parts, rests[q].L, rests[q].W))
                {
                    m = rests[q].Sq;
                    look_id = q;
                }
            }
        }

        return look_id;
    }

    // Проверка, является ли деталь последней в полосе с направлением reziz (Horizon/Vertical)
    public bool Part_is_last_in_Line(List<Part2D> parts, int LO, int WO, int id, CutDirection current_Dir)
    {
        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        Debug.Log("Check for last " + LO.ToString() + "X" + WO.ToString());

        // True when, after part id is cut from a rest LO x WO along current_Dir, no unplaced part
        // fits in what remains. The part itself is not counted as placed here, so its own
        // remaining copies can make the answer false.
        bool rez = true;

        int ID;
        int LD;
        int WD;

        Get_ID_LD_WD(parts, id, out ID, out LD, out WD);

        // Horizontal: the remainder is shorter by the part length plus B; vertical: narrower by
        // the part width plus B. Example: rest 1000x300, part 400x300, B = 4, horizontal checks
        // 596x300.
        if (current_Dir == CutDirection.Horizon)
        {
            int LO2 = LO - LD - B;
            int WO2 = WO;

            if (FastFindFirstPart(parts, LO2, WO2))
            {
                rez = false;
            }
        }
        else
        {
            int LO2 = LO;
            int WO2 = WO - WD - B;

            if (FastFindFirstPart(parts, LO2, WO2))
            {
                rez = false;
            }
        }

        Debug.Log("Check for last end Rest = " + LO.ToString() + "X" + WO.ToString() + "   part " + LD.ToString() + "X" + WD.ToString() + "       result = " + rez.ToString());

        CT.CHECK_FOR_LAST_PART_TIME = CT.CHECK_FOR_LAST_PART_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.CHECK_FOR_LAST_PART_COUNT++;
        return rez;
    }

    // Проверка деталей на возможность разместить в полосе две детали колонкой
    public bool Are_There_Other_Parts(List<Part2D> parts, int LO, int WO, CutDirection input_Rez, out int[] _2Parts, out long PartsSq, out CutDirection prefered_Rez)
    {
        // Finds the first part, and if possible a second, with the largest combined area when cut
        // side by side from the LO x WO rest. Each unplaced part is tried as the first part four
        // ways (along X or Y, as given or turned), and Get_i2 finds the largest part for the
        // leftover strip, excluding one copy of the first. The direction with the larger total
        // wins; _2Parts holds encoded ids, PartsSq the total area, and the result is true when a
        // first part was found.
        Debug.Log("Are_There_2_Parts " + LO.ToString() + "X" + WO.ToString());

        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        // listik2 collects the best pair for a cut along X (Horizon), listik3 for a cut along Y
        // (Vertical); -1 marks an empty slot.
        int[] listik2 = new int[2];
        listik2[0] = -1;
        listik2[1] = -1;

        int[] listik3 = new int[2];
        listik3[0] = -1;
        listik3[1] = -1;

        long qq = 0;
        long qh = 0;
        long qv = 0;

        // Best total areas so far per direction; a candidate has to beat them strictly, so on ties
        // the earlier part in the list is kept.
        long m1h = 0;
        long m1v = 0;

        int _lO = 0;
        int _wO = 0;

        bool rez = false;


        for (int i = 0; i < parts.Count; i++)
        {
            qq = 0;
            qh = 0;
            qv = 0;

            // Parts with no unplaced copies are not tried as the first part.
            if (parts[i].Placed < parts[i].Qty)
            {

                qq = parts[i].Sq;

                // Along X the leftover strip keeps the full width WO; only its length changes.
                _wO = WO;

                if (LO >= parts[i].L && WO >= parts[i].W)
                {
                    // Example: LO 1000, B 4 and part length 300 leave a 696 x WO strip for the
                    // second part.
                    _lO = LO - B - parts[i].L;

                    int id = -1;

                    qh = 0;
                    // A strip shorter than minL is not searched, so id stays -1 and the pair is
                    // the single part alone.
                    if (_lO >= minL)
                    {
                        id = Get_i2(parts, _lO, _wO, i, out qh);
                    }

                    // Same test as qq + qh > m1h.
                    if (m1h - qq - qh < 0)
                    {
                        m1h = qq + qh;

                        listik2[0] = i;
                        listik2[1] = id;
                    }
                }

                if (parts[i].Turn)
                {
                    // Turned, the part's width lies along X, so the strip length becomes LO - B -
                    // W.
                    if (WO >= parts[i].L && LO >= parts[i].W)
                    {
                        _lO = LO - B - parts[i].W;

                        int id = -1;

                        qh = 0;
                        if (_lO >= minL)
                        {
                            id = Get_i2(parts, _lO, _wO, i, out qh);
                        }

                        if (m1h - qq - qh < 0)
                        {
                            m1h = qq + qh;

                            // Stored with the encoding -i-2 so the caller places the part turned.
                            listik2[0] = i * -1 - 2;
                            listik2[1] = id;
                        }
                    }
                }

                // Along Y the strip keeps the full length LO and loses the part width plus B.
                _lO = LO;

                if (LO >= parts[i].L && WO >= parts[i].W)
                {
                    _wO = WO - B - parts[i].W;

                    int id = -1;

                    qv = 0;
                    if (_wO >= minL)
                    {
                        id = Get_i2(parts, _lO, _wO, i, out qv);
                    }

                    if (m1v - qq - qv < 0)
                    {
                        m1v = qq + qv;

                        listik3[0] = i;
                        listik3[1] = id;
                    }
                }

                if (parts[i].Turn)
                {
                    if (WO >= parts[i].L && LO >= parts[i].W)
                    {
                        // Turned, the part's length lies along Y, so the strip loses L plus B.
                        _wO = WO - B - parts[i].L;

                        int id = -1;

                        qv = 0;
                        if (_wO >= minL)
                        {
                            id = Get_i2(parts, _lO, _wO, i, out qv);
                        }

                        if (m1v - qq - qv < 0)
                        {
                            m1v = qq + qv;

                            listik3[0] = i * -1 - 2;
                            listik3[1] = id;
                        }
                    }
                }
            }
        }

        prefered_Rez = CutDirection.Horizon;

        PartsSq = m1h;

        // On equal totals the horizontal pair wins.
        if (m1h >= m1v)
        {
            PartsSq = m1h;

            prefered_Rez = CutDirection.Horizon;

            if (listik2[0] != -1 && listik2[1] != -1)
            {
                int w1, l1, ww1;
                Get_ID_LD_WD(parts, listik2[0], out w1, out l1, out ww1);

                int w2, l2, ww2;
                Get_ID_LD_WD(parts, listik2[1], out w2, out l2, out ww2);

                // Puts the longer part first, comparing oriented lengths from the second output of
                // Get_ID_LD_WD.
                if (l2 > l1)
                {
                    int saviet = listik2[0];
                    listik2[0] = listik2[1];
                    listik2[1] = saviet;
                }
            }

            _2Parts = listik2;

            // A first part with no second still counts as success.
            if (_2Parts[0] != -1)
            {
                rez = true;
            }
        }
        else
        {
            PartsSq = m1v;

            prefered_Rez = CutDirection.Vertical;

            if (listik3[0] != -1 && listik3[1] != -1)
            {
                int w1, l1, ww1;
                Get_ID_LD_WD(parts, listik3[0], out w1, out l1, out ww1);

                int w2, l2, ww2;
                Get_ID_LD_WD(parts, listik3[1], out w2, out l2, out ww2);

                if (l2 > l1)
                {
                    int saviet = listik3[0];
                    listik3[0] = listik3[1];
                    listik3[1] = saviet;
                }
            }

            _2Parts = listik3;

            if (_2Parts[0] != -1)
            {
                rez = true;
            }
        }




        // The order is then set again by the caller's direction: for Horizon the wider part goes
        // first, otherwise the longer; this can undo the swap above.
        if (input_Rez == CutDirection.Horizon)
        {
            if (_2Parts[0] != -1 && _2Parts[1] != -1)
            {
                int w1, l1, ww1;
                Get_ID_LD_WD(parts, _2Parts[0], out w1, out l1, out ww1);

                int w2, l2, ww2;
                Get_ID_LD_WD(parts, _2Parts[1], out w2, out l2, out ww2);

                if (ww2 > ww1)
                {
                    int saviet = _2Parts[0];
                    _2Parts[0] = _2Parts[1];
                    _2Parts[1] = saviet;
                }
            }
        }
        else
        {
            if (_2Parts[0] != -1 && _2Parts[1] != -1)
            {
                int w1, l1, ww1;
                Get_ID_LD_WD(parts, _2Parts[0], out w1, out l1, out ww1);

                int w2, l2, ww2;
                Get_ID_LD_WD(parts, _2Parts[1], out w2, out l2, out ww2);

                if (l2 > l1)
                {
                    int saviet = _2Parts[0];
                    _2Parts[0] = _2Parts[1];
                    _2Parts[1] = saviet;
                }
            }
        }

        Debug.Log("Are_There_2_Parts result " + rez.ToString());
        string PRRR = "   ";
        if (_2Parts[0] != -1)
        {
            int w3, l3, ww3;
            Get_ID_LD_WD(parts, _2Parts[0], out w3, out l3, out ww3);
            // Logs 1-based part numbers with oriented sizes.
            PRRR = PRRR + (w3 + 1).ToString() + "  " + l3.ToString() + "X" + ww3.ToString();
            if (_2Parts[1] != -1)
            {
                int w4, l4, ww4;
                Get_ID_LD_WD(parts, _2Parts[1], out w4, out l4, out ww4);
                PRRR = PRRR + "  " + (w4 + 1).ToString() + "  " + l4.ToString() + "X" + ww4.ToString();
            }
        }
        Debug.Log(PRRR);


        CT.FIND_2_PARTS_TIME = CT.FIND_2_PARTS_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.FIND_2_PARTS_COUNT++;
        return rez;
    }

    /// <summary>
    /// Returns the largest-area part fitting LO x WO apart from one copy of part krome, with its
    /// area in sq2; sq2 stays 0 when none fits.
    /// </summary>
    private int Get_i2(List<Part2D> parts, int LO, int WO, int krome, out long sq2)
    {
        int rez = MAX_SQ_Part_KROME(parts, LO, WO, krome);

        sq2 = 0;

        if (rez != -1)
        {
            if (rez < -1)
            {
                sq2 = parts[rez * -1 - 2].Sq;
            }
            else
            {
                sq2 = parts[rez].Sq;
            }
        }

        return rez;
    }

    // Выдает массив деталей с размером Fix_Size и длиной Limit и рез rez
    public List<int> Get_Parts_with_Fix_Size(List<Part2D> parts, int FixSize, int Limit, CutDirection rez, out int Min_Length, out int Total_Length)
    {
        // Builds a run of parts for one strip: each unplaced part whose cross size equals FixSize
        // exactly and whose size along the strip is at most Limit adds as many copies as fit alone
        // in Limit, capped by its unplaced count. Turned copies are encoded, the list is sorted
        // largest first along the strip, and Min_Length and Total_Length report the shortest copy
        // and the summed copy sizes without blade gaps.
        Debug.Log("Fix Size Размер " + FixSize + " Длина " + Limit + " Рез " + rez);

        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        List<int> resulting_array = new List<int>();

        // Min_Length starts at Limit, so it stays Limit when nothing matches.
        Min_Length = Limit;

        Total_Length = 0;

        for (int i = 0; i < parts.Count; i++)
        {
            Part2D let_it = parts[i];

            if (let_it.Qty > let_it.Placed)
            {
                int lll = let_it.L;
                int www = let_it.W;

                // For Horizon the width must equal FixSize and the length runs along the strip;
                // for Vertical the reverse.
                if (rez == CutDirection.Horizon)
                {
                    lll = let_it.W;
                    www = let_it.L;
                }

                if (lll == FixSize && www <= Limit)
                {
                    // Example: Limit 1000 and a size of 300 along the strip give 1000 / 300 = 3
                    // copies, or fewer if fewer are unplaced; the integer division ignores blade
                    // width.
                    int count = Limit / www;

                    if (count > let_it.Qty - let_it.Placed)
                    {
                        count = let_it.Qty - let_it.Placed;
                    }

                    for (int y = 0; y < count; y++)
                    {
                        resulting_array.Add(i);
                        Total_Length = Total_Length + www;
                    }

                    if (Min_Length > www)
                    {
                        Min_Length = www;
                    }
                }
                else if (let_it.Turn)
                {
                    // A turnable part is tried turned only when it did not match as given, so one
                    // part never adds both orientations.
                    lll = let_it.W;
                    www = let_it.L;

                    if (rez == CutDirection.Horizon)
                    {
                        lll = let_it.L;
                        www = let_it.W;
                    }

                    if (lll == FixSize && www <= Limit)
                    {
                        int count = Limit / www;

                        if (count > let_it.Qty - let_it.Placed)
                        {
                            count = let_it.Qty - let_it.Placed;
                        }

                        for (int y = 0; y < count; y++)
                        {
                            resulting_array.Add(i * -1 - 2);
                            Total_Length = Total_Length + www;
                        }

                        if (Min_Length > www)
                        {
                            Min_Length = www;
                        }
                    }
                }

                // Setting i to parts.Count ends the outer loop.
                if (resulting_array.Count > THE_SAME_PARTS_LIMIT)
                {
                    i = parts.Count;
                }
            }
        }

        // Exchange sort, largest first: for Horizon by oriented length, for Vertical by oriented
        // width, in both cases the size along the strip.
        for (int u = 0; u < resulting_array.Count-1; u++)
        {
            for (int i1 = u+1; i1 < resulting_array.Count; i1++)
            {
                int w1, l1, ww1;
                Get_ID_LD_WD(parts, resulting_array[u], out w1, out l1, out ww1);

                int w2, l2, ww2;
                Get_ID_LD_WD(parts, resulting_array[i1], out w2, out l2, out ww2);

                if (rez == CutDirection.Horizon)
                {
                    if (l2 > l1)
                    {
                        int saviet = resulting_array[u];
                        resulting_array[u] = resulting_array[i1];
                        resulting_array[i1] = saviet;
                    }
                }
                else
                {
                    if (ww2 > ww1)
                    {
                        int saviet = resulting_array[u];
                        resulting_array[u] = resulting_array[i1];
                        resulting_array[i1] = saviet;
                    }
                }
            }
        }

        // Advances the shared log counter tr.
        tr++;
        string prr = "";
        for (int g = 0; g < resulting_array.Count; g++)
        {
            int w1, l1, ww1;
            Get_ID_LD_WD(parts, resulting_array[g], out w1, out l1, out ww1);

            prr = prr + "   " + (w1 + 1).ToString() + ". (" + resulting_array[g].ToString() + ")  "  + l1.ToString() + "X" + ww1.ToString();
        }
        Debug.Log(prr);

        CT.GET_PARTS_FIX_WIDTH_TIME = CT.GET_PARTS_FIX_WIDTH_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.GET_PARTS_FIX_WIDTH_COUNT++;

        return resulting_array;
    }

    /// <summary>
    /// Picks the largest-area unplaced part whose width equals WO exactly and whose length fits LO;
    /// a turnable part may match turned, with its length equal to WO, and is then returned as -q-2.
    /// Returns -1 when none matches; equal areas keep the earlier part.
    /// </summary>
    public int THE_SAME_WIDTH_Part(List<Part2D> parts, int LO, int WO)
    {
        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        int index = -1;
        long sq = 0;
        for (int q = 0; q < parts.Count; q++)
        {
            if (parts[q].Placed < parts[q].Qty)
            {
                if (parts[q].Turn == false)
                {
                    if (LO >= parts[q].L && WO == parts[q].W)
                    {
                        if (parts[q].Sq > sq)
                        {
                            sq = parts[q].Sq;
                            index = q;
                        }
                    }
                }
                else
                {
                    if (parts[q].Turn)
                    {
                        // The as-given match is tested first, so a part matching both ways, such
                        // as a square, is returned unturned.
                        int des = 0;
                        if (LO >= parts[q].L && WO == parts[q].W)
                        {
                            des = parts[q].W;
                        }
                        else if (LO >= parts[q].W && WO == parts[q].L)
                        {
                            des = parts[q].L;
                        }

                        if (des > 0)
                        {
                            if (parts[q].Sq > sq)
                            {
                                sq = parts[q].Sq;
                                // des records which side matched: equal to W means as given,
                                // otherwise turned.
                                if (parts[q].W == des)
                                {
                                    index = q;
                                }
                                else
                                {
                                    index = -1 * q - 2;
                                }
                            }
                        }
                    }
                }
            }
        }

        CT.THE_SAME_WIDTH_TIME = CT.THE_SAME_WIDTH_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.THE_SAME_WIDTH_COUNT++;

        return index;
    }

    /// <summary>
    /// Mirror of THE_SAME_WIDTH_Part: the length must equal LO exactly and the width fit within WO.
    /// </summary>
    public int THE_SAME_LENGTH_Part(List<Part2D> parts, int LO, int WO)
    {
        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        int index = -1;
        long sq = 0;
        for (int q = 0; q < parts.Count; q++)
        {
            if (parts[q].Placed < parts[q].Qty)
            {
                if (parts[q].Turn == false)
                {
                    if (LO == parts[q].L && WO >= parts[q].W)
                    {
                        if (parts[q].Sq > sq)
                        {
                            sq = parts[q].Sq;
                            index = q;
                        }
                    }
                }
                else
                {
                    if (parts[q].Turn)
                    {
                        int des = 0;
                        if (LO == parts[q].L && WO >= parts[q].W)
                        {
                            des = parts[q].L;
                        }
                        else if (LO == parts[q].W && WO >= parts[q].L)
                        {
                            des = parts[q].W;
                        }

                        if (des > 0)
                        {
                            if (parts[q].Sq > sq)
                            {
                                sq = parts[q].Sq;
                                if (parts[q].L == des)
                                {
                                    index = q;
                                }
                                else
                                {
                                    index = -1 * q - 2;
                                }
                            }
                        }
                    }
                }
            }
        }

        CT.THE_SAME_LENGTH_TIME = CT.THE_SAME_LENGTH_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.THE_SAME_LENGTH_COUNT++;

        return index;
    }

    public int NEXT_THE_SAME_SIZE_PART(List<Part2D> parts, int LO, int WO, CutDirection rez)
    {
        int index;

        // Horizon looks for a part of the same width WO, Vertical for one of the same length LO.
        if (rez == CutDirection.Horizon)
        {
            index = THE_SAME_WIDTH_Part(parts, LO, WO);
        }
        else
        {
            index = THE_SAME_LENGTH_Part(parts, LO, WO);
        }

        return index;
    }

    /// <summary>
    /// Chooses the fitting unplaced part with the largest side along WO, breaking ties by larger
    /// area. A turnable part that fits both ways is used as given unless Max_Size is set and its
    /// length is at least its width, in which case it is turned so the longer side lies along WO.
    /// </summary>
    public int MAX_WIDTH_Part(List<Part2D> parts, int LO, int WO, bool Max_Size)
    {
        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        int index = -1;
        int wid = 0;
        long sq = 0;
        for (int q = 0; q < parts.Count; q++)
        {
            if (parts[q].Placed < parts[q].Qty)
            {
                if (parts[q].Turn == false)
                {
                    if (LO >= parts[q].L && WO >= parts[q].W)
                    {
                        if (parts[q].W > wid)
                        {
                            sq = parts[q].Sq;
                            wid = parts[q].W;
                            index = q;
                        }
                        else if (parts[q].W == wid && parts[q].Sq > sq)
                        {
                            sq = parts[q].Sq;
                            wid = parts[q].W;
                            index = q;
                        }
                    }
                }
                else
                {
                    if (parts[q].Turn)
                    {
                        int des = 0;
                        bool turned = false;
                        if (LO >= parts[q].L && WO >= parts[q].W)
                        {
                            if (LO >= parts[q].W && WO >= parts[q].L)
                            {
                                // Example: a turnable 600x400 part in a 1000x1000 rest with
                                // Max_Size is turned, giving width 600 instead of 400.
                                if (Max_Size && parts[q].L >= parts[q].W)
                                {
                                    des = parts[q].L;
                                    turned = true;
                                }
                                else
                                {
                                    des = parts[q].W;
                                }
                            }
                            else
                            {
                                des = parts[q].W;
                            }
                        }
                        else if (LO >= parts[q].W && WO >= parts[q].L)
                        {
                            // Only the turned orientation fits, so the part is used turned.
                            des = parts[q].L;
                            turned = true;
                        }

                        // A strictly larger side wins; an equal side wins only with a strictly
                        // larger area.
                        if (des > wid)
                        {
                            sq = parts[q].Sq;
                            wid = des;
                            if (turned)
                            {
                                index = q * -1 - 2;
                            }
                            else
                            {
                                index = q;
                            }
                        }
                        else if (des == wid && parts[q].Sq > sq)
                        {
                            sq = parts[q].Sq;
                            wid = des;
                            if (turned)
                            {
                                index = q * -1 - 2;
                            }
                            else
                            {
                                index = q;
                            }
                        }
                    }
                }
            }
        }
        CT.MAX_WIDTH_TIME = CT.MAX_WIDTH_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.MAX_WIDTH_COUNT++;

        return index;
    }

    /// <summary>
    /// Mirror of MAX_WIDTH_Part for the side along LO: with Max_Size, a turnable part fitting both
    /// ways is turned when its width is at least its length.
    /// </summary>
    public int MAX_LENGTH_Part(List<Part2D> parts, int LO, int WO, bool Max_Size)
    {
        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        int index = -1;
        int lng = 0;
        long sq = 0;
        for (int q = 0; q < parts.Count; q++)
        {
            if (parts[q].Placed < parts[q].Qty)
            {
                if (parts[q].Turn == false)
                {
                    if (LO >= parts[q].L && WO >= parts[q].W)
                    {
                        if (parts[q].L > lng)
                        {
                            sq = parts[q].Sq;
                            lng = parts[q].L;
                            index = q;
                        }
                        else if (parts[q].L == lng && parts[q].Sq > sq)
                        {
                            sq = parts[q].Sq;
                            lng = parts[q].L;
                            index = q;
                        }
                    }
                }
                else
                {
                    if (parts[q].Turn)
                    {
                        int des = 0;
                        bool turned = false;
                        if (LO >= parts[q].L && WO >= parts[q].W)
                        {
                            if (LO >= parts[q].W && WO >= parts[q].L)
                            {
                                // Example: a turnable 400x600 part with Max_Size is turned, so its
                                // length along LO becomes 600.
                                if (Max_Size && parts[q].W >= parts[q].L)
                                {
                                    des = parts[q].W;
                                    turned = true;
                                }
                                else
                                {
                                    des = parts[q].L;
                                }
                            }
                            else
                            {
                                des = parts[q].L;
                            }
                        }
                        else if (LO >= parts[q].W && WO >= parts[q].L)
                        {
                            des = parts[q].W;
                            turned = true;
                        }

                        if (des > lng)
                        {
                            sq = parts[q].Sq;
                            lng = des;
                            if (turned)
                            {
                                index = q * -1 - 2;
                            }
                            else
                            {
                                index = q;
                            }
                        }
                        else if (des == lng && parts[q].Sq > sq)
                        {
                            sq = parts[q].Sq;
                            lng = des;
                            if (turned)
                            {
                                index = q * -1 - 2;
                            }
                            else
                            {
                                index = q;
                            }
                        }
                    }
                }
            }
        }
        CT.MAX_WIDTH_TIME = CT.MAX_WIDTH_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.MAX_WIDTH_COUNT++;

        return index;
    }

    /// <summary>
    /// Returns the unplaced part with the largest area fitting LO x WO, as given or, for turnable
    /// parts, turned; -1 when none fits or a side is not positive. Equal areas keep the earlier
    /// part.
    /// </summary>
    public int MAX_SQ_Part(List<Part2D> parts, int LO, int WO)
    {
        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        int index = -1;
        long sq = 0;

        if (LO > 0 && WO > 0)
        {
            for (int q = 0; q < parts.Count; q++)
            {
                if (parts[q].Placed < parts[q].Qty)
                {
                    // The as-given fit is checked first and the turned fit only when it fails, so
                    // a part fitting both ways is returned unturned.
                    if (parts[q].L <= LO && parts[q].W <= WO)
                    {
                        if (parts[q].Sq > sq)
                        {
                            index = q;
                            sq = parts[q].Sq;
                        }
                    }
                    else if (parts[q].Turn && parts[q].L <= WO && parts[q].W <= LO)
                    {
                        if (parts[q].Sq > sq)
                        {
                            index = q * -1 - 2;
                            sq = parts[q].Sq;
                        }
                    }
                }
            }
        }

        CT.MAX_SQ_PART_TIME = CT.MAX_SQ_PART_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.MAX_SQ_PART_COUNT++;

        Debug.Log("Max SQ Part " + index.ToString());

        return index;
    }


    /// <summary>
    /// Same search as MAX_SQ_Part, but one copy of part krome counts as already used, so a pair
    /// never takes the only remaining copy of its first part twice.
    /// </summary>
    public int MAX_SQ_Part_KROME(List<Part2D> parts, int LO, int WO, int krome)
    {
        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        int index = -1;
        long sq = 0;

        // krome may arrive encoded as turned; it is decoded to a plain index before comparing with
        // q.
        if (krome < -1)
        {
            krome = krome * -1 - 2;
        }


        if (LO > 0 && WO > 0)
        {
            for (int q = 0; q < parts.Count; q++)
            {
                int kolvo = parts[q].Qty;

                // Example: Qty 1, Placed 0 gives kolvo 0, so the part is skipped; Qty 3, Placed 1
                // gives kolvo 2 and it is still available.
                if (q == krome)
                {
                    kolvo--;
                }

                if (parts[q].Placed < kolvo)
                {
                    if (parts[q].L <= LO && parts[q].W <= WO)
                    {
                        if (parts[q].Sq > sq)
                        {
                            index = q;
                            sq = parts[q].Sq;
                        }
                    }
                    else if (parts[q].Turn && parts[q].L <= WO && parts[q].W <= LO)
                    {
                        if (parts[q].Sq > sq)
                        {
                            index = q * -1 - 2;
                            sq = parts[q].Sq;
                        }
                    }
                }

            }
        }

        CT.MAX_SQ_PART_TIME = CT.MAX_SQ_PART_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.MAX_SQ_PART_COUNT++;

        return index;
    }

    // Определяет существует ли еще деталь с такой же шириной или длиной
    public bool Same_or_Larger(List<Part2D> parts, int ip, PartSide Side)
    {
        // Answers whether at least two unplaced copies exist, across all parts, whose chosen side
        // is at least as large as that side of ip in its placed orientation.
        int id;
        int ld;
        int wd;

        Get_ID_LD_WD(parts, ip, out id, out ld, out wd);

        bool rez = false;

        int current_lenght = ld;

        if (Side == PartSide.Width)
        {
            current_lenght = wd;
        }

        // More than one copy of ip itself left is enough.
        if (parts[id].Qty - parts[id].Placed > 1)
        {
            rez = true;
        }
        else
        {
            int Qty = 0;

            int Lenght = 0;

            // Otherwise each part is checked, ip included; a turnable part whose side is too short
            // may count with its other side.
            for (int i = 0; i < parts.Count; i++)
            {
                if (Side == PartSide.Width)
                {
                    Lenght = parts[i].W;
                }
                else
                {
                    Lenght = parts[i].L;
                }

                if (Lenght >= current_lenght)
                {
                    Qty = Qty + (parts[i].Qty - parts[i].Placed);
                }
                else if (parts[i].Turn)
                {
                    if (Side == PartSide.Width)
                    {
                        Lenght = parts[i].L;
                    }
                    else
                    {
                        Lenght = parts[i].W;
                    }

                    if (Lenght >= current_lenght)
                    {
                        Qty = Qty + (parts[i].Qty - parts[i].Placed);
                    }
                }

                // Once the running total passes 1 the answer is true; later parts cannot reset
                // rez.
                if (Qty > 1)
                {
                    rez = true;
                    Qty = parts.Count;
                }
            }
        }

        return rez;
    }

    public void DebugTime()
    {
        // Passes the collected timings to CT.Deb_Utils.
        CT.Deb_Utils();
    }

    // Ищет самую лучшую деталь, с которой стоит начинать выбор очередности
    public int Start_Part2D(List<Part2D> parts, int LO, int WO, CutDirection Parent_REZ, CutOptions CutO)
    {
        // Chooses the first part for a new line. With GET_MAX_SQ it is the largest-area part;
        // otherwise the part with the largest width or length, picked by the algorithm setting
        // when First_Part_is_depended_on_Alg is set and by the parent line's direction otherwise.
        // The id is returned still encoded, or -1.
        int id = -1;

        if (CutO.GET_MAX_SQ)
        {
            id = MAX_SQ_Part(parts, LO, WO);
        }
        else if (CutO.First_Part_is_depended_on_Alg)
        {
            if (CutO.Alg == Algorithms.Length_Alg)
            {
                id = MAX_WIDTH_Part(parts, LO, WO, CutO.GET_MAX_SIZE);
            }
            else
            {
                id = MAX_LENGTH_Part(parts, LO, WO, CutO.GET_MAX_SIZE);
            }
        }
        else
        {
            if (Parent_REZ == CutDirection.Horizon)
            {
                id = MAX_WIDTH_Part(parts, LO, WO, CutO.GET_MAX_SIZE);
            }
            else
            {
                id = MAX_LENGTH_Part(parts, LO, WO, CutO.GET_MAX_SIZE);
            }
        }

        int ID;
        int LD;
        int WD;

        // Decoded only for the 1-based log line; the caller gets the encoded id.
        Get_ID_LD_WD(parts, id, out ID, out LD, out WD);

        if (ID != -1)
        {
            Debug.Log("StartPart " + (ID + 1).ToString() + ".  " + LD.ToString() + "x" + WD.ToString() + " - " + parts[ID].Qty.ToString() + " (" + parts[ID].Placed.ToString() + ")   MaxSQ = " + CutO.GET_MAX_SQ.ToString());
        }

        return id;
    }

    // Добавляет линию Child в родительскую линию Parent
    public void Add_Line_to_Parent(Line2D Parent, Line2D Child)
    {
        // Appends Child to Parent and takes its space out of Parent's rest: a vertical child uses
        // its length along X, a horizontal one its width along Y, each plus B. Example: parent
        // rest 2000x1000 at (0,0), vertical child of length 600, B = 4: the rest becomes 1396x1000
        // at (604,0).
        Rest2D L_Rest = Parent.Rest;

        Parent.Childs.Add(Child);

        if (Child.REZ == CutDirection.Vertical)
        {
            Resize_Rest2D(L_Rest, L_Rest.Crd.X + B + Child.L, L_Rest.Crd.Y, L_Rest.L - B - Child.L, L_Rest.W);
        }
        else
        {
            Resize_Rest2D(L_Rest, L_Rest.Crd.X, L_Rest.Crd.Y + B + Child.W, L_Rest.L, L_Rest.W - B - Child.W);
        }

    }

    /// <summary>
    /// Improves the set of vertical strips on a sheet: Result_Lines are the strips on the sheet,
    /// Indexes their positions in Lines, and ostatok the free width. Each round tries every pair on
    /// the sheet, asks Find_Zamena_Lines_Vertical for the best one to three off-sheet strips
    /// fitting the width the pair would free, and swaps in the candidate with the largest content
    /// area that is at least as wide and as full as the pair.
    /// </summary>
    public void Sort_Lines_Vertical(List<Line2D> Result_Lines, List<int> Indexes, List<Line2D> Lines, int ostatok, int Minimal_W, out int Ostatok)
    {
        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        bool end = false;
        int iter = 0;

        // Ostatok follows each swap and is returned through the out parameter.
        Ostatok = ostatok;

        Debug.Log("Sort VERT Lines Count " + Lines.Count.ToString());

        while (!end && iter < LINES_SORT_ITERS_LIMIT)
        {
            iter++;

            bool qu = false;

            int Line_1 = -1;
            int Line_2 = -1;

            int[] Zamena_Lines = null;

            long sq_best = 0;

            for (int w = 0; w < Result_Lines.Count - 1; w++)
            {
                for (int q = w + 1; q < Result_Lines.Count; q++)
                {

                    // The pair is marked off the sheet while searching so the replacement search
                    // may pick either of them again; both are marked back after each pair.
                    Result_Lines[w].onSheet = false;
                    Result_Lines[q].onSheet = false;

                    // Width freed by removing the pair: e.g. Ostatok 100, B 4 and widths 300 and
                    // 200 give 100 + 4 + 300 + 4 + 200 = 608.
                    int CurOst = Ostatok + B + Result_Lines[w].W + B + Result_Lines[q].W;

                    int[] Zamena = Find_Zamena_Lines_Vertical(Lines, CurOst, Minimal_W, out qu);

                    // A replacement that is the same two strips in the same order, with no third,
                    // is no change and is skipped.
                    if (Indexes[w] != Zamena[0] || Indexes[q] != Zamena[1] || Zamena[2] != -1)
                    {
                        int ww = Result_Lines[w].W + Result_Lines[q].W;
                        long WW = Result_Lines[w].Content_Sq + Result_Lines[q].Content_Sq;

                        int nww = 0;
                        long Nww = 0;

                        // Sums width and content area of up to three replacement strips, skipping
                        // -1 slots.
                        for (int e = 0; e < 3; e++)
                        {
                            if (Zamena[e] != -1)
                            {
                                Nww = Nww + Lines[Zamena[e]].Content_Sq;
                                nww = nww + Lines[Zamena[e]].W;
                            }
                        }

                        // The replacement must not lose width or content area against the pair.
                        if (nww >= ww && Nww >= WW)
                        {
                            // Among qualifying pairs the one whose replacement has the most
                            // content area is kept; on equal area, the new width is compared with
                            // the widths of the pair stored so far.
                            if (Nww > sq_best || (Nww == sq_best && nww - Result_Lines[Line_1].W - Result_Lines[Line_2].W > 0))
                            {
                                Line_1 = w;
                                Line_2 = q;
                                Zamena_Lines = Zamena;
                                sq_best = Nww;
                            }
                        }
                    }

                    Result_Lines[w].onSheet = true;
                    Result_Lines[q].onSheet = true;
                }
            }

            if (Line_1 != -1 && Line_2 != -1)
            {
                Debug.Log("ZAMENA VERT");

                // The pair's width and blades go back to Ostatok before the replacements' are
                // taken out; with the example and replacements of 350 and 250, Ostatok ends at 608
                // - 354 - 254 = 0.
                Ostatok = Ostatok + B + Result_Lines[Line_1].W + B + Result_Lines[Line_2].W;

                Result_Lines[Line_1].onSheet = false;
                Result_Lines[Line_2].onSheet = false;

                // Line_2 is above Line_1, so after removing Line_1 the second strip has moved down
                // one index.
                Result_Lines.Remove(Result_Lines[Line_1]);
                Result_Lines.Remove(Result_Lines[Line_2 - 1]);

                // Indexes is kept parallel to Result_Lines through the same removals and
                // additions.
                Indexes.RemoveAt(Line_1);
                Indexes.RemoveAt(Line_2 - 1);

                // Each replacement is marked on the sheet and its width plus one blade gap is
                // taken from Ostatok.
                for (int t = 0; t < 3; t++)
                {
                    if (Zamena_Lines[t] != -1)
                    {
                        Result_Lines.Add(Lines[Zamena_Lines[t]]);
                        Indexes.Add(Zamena_Lines[t]);
                        Lines[Zamena_Lines[t]].onSheet = true;

                        Ostatok = Ostatok - B - Lines[Zamena_Lines[t]].W;
                    }
                }
            }
            else
            {
                end = true;
            }
        }

        CT.SORT_LINES_VERT_TIME = CT.SORT_LINES_VERT_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.SORT_LINES_VERT_COUNT++;
    }

    /// <summary>
    /// Same procedure as Sort_Lines_Vertical, using strip lengths and Minimal_L instead of widths.
    /// </summary>
    public void Sort_Lines_Horizon(List<Line2D> Result_Lines, List<int> Indexes, List<Line2D> Lines, int ostatok, int Minimal_L, out int Ostatok)
    {
        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;
        Debug.Log("Sort HOR Lines Count " + Lines.Count.ToString());

        bool end = false;
        int iter = 0;

        Ostatok = ostatok;

        while (!end && iter < LINES_SORT_ITERS_LIMIT)
        {
            iter++;

            bool qu = false;

            int Line_1 = -1;
            int Line_2 = -1;

            int[] Zamena_Lines = null;

            long sq_best = 0;

            for (int w = 0; w < Result_Lines.Count - 1; w++)
            {
                for (int q = w + 1; q < Result_Lines.Count; q++)
                {

                    Result_Lines[w].onSheet = false;
                    Result_Lines[q].onSheet = false;

                    int CurOst = Ostatok + B + Result_Lines[w].L + B + Result_Lines[q].L;

                    int[] Zamena = Find_Zamena_Lines_Horizon(Lines, CurOst, Minimal_L, out qu);

                    if (Indexes[w] != Zamena[0] || Indexes[q] != Zamena[1] || Zamena[2] != -1)
                    {
                        int ww = Result_Lines[w].L + Result_Lines[q].L;
                        long WW = Result_Lines[w].Content_Sq + Result_Lines[q].Content_Sq;

                        int nww = 0;
                        long Nww = 0;

                        for (int e = 0; e < 3; e++)
                        {
                            if (Zamena[e] != -1)
                            {
                                Nww = Nww + Lines[Zamena[e]].Content_Sq;
                                nww = nww + Lines[Zamena[e]].L;
                            }
                        }

                        if (nww >= ww && Nww >= WW)
                        {
                            if (Nww > sq_best || (Nww == sq_best && nww - Result_Lines[Line_1].L - Result_Lines[Line_2].L > 0))
                            {
                                Line_1 = w;
                                Line_2 = q;
                                Zamena_Lines = Zamena;
                                sq_best = Nww;
                            }
                        }

                    }

                    Result_Lines[w].onSheet = true;
                    Result_Lines[q].onSheet = true;
                }
            }

            if (Line_1 != -1 && Line_2 != -1)
            {
                Debug.Log("ZAMENA HOR");

                Ostatok = Ostatok + B + Result_Lines[Line_1].L + B + Result_Lines[Line_2].L;

                Result_Lines[Line_1].onSheet = false;
                Result_Lines[Line_2].onSheet = false;

                Result_Lines.Remove(Result_Lines[Line_1]);
                Result_Lines.Remove(Result_Lines[Line_2 - 1]);

                Indexes.RemoveAt(Line_1);
                Indexes.RemoveAt(Line_2 - 1);

                for (int t = 0; t < 3; t++)
                {
                    if (Zamena_Lines[t] != -1)
                    {
                        Result_Lines.Add(Lines[Zamena_Lines[t]]);
                        Indexes.Add(Zamena_Lines[t]);
                        Lines[Zamena_Lines[t]].onSheet = true;

                        Ostatok = Ostatok - B - Lines[Zamena_Lines[t]].L;
                    }
                }
            }
            else
            {
                end = true;
            }
        }

        CT.SORT_LINES_HOR_TIME = CT.SORT_LINES_HOR_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.SORT_LINES_HOR_COUNT++;
    }

    // Найдет полосу или пару полос, которые больше и площадь их совокупная больше, после этого можно будет добавить на полосу новую деталь
    private int[] Find_Zamena_Lines_Vertical(List<Line2D> Lines, int WO, int Minimal_W, out bool check)
    {
        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        // Searches off-sheet strips for one, two or three whose widths plus the blade gaps between
        // them fit WO, maximizing total width without gaps and, on equal width, taking a set with
        // at least as much content area, so a later set wins ties. Returns indices into Lines with
        // -1 in unused slots; check is true when any set was found.
        int[] rez = new int[3];
        rez[0] = -1;
        rez[1] = -1;
        rez[2] = -1;

        check = false;

        int rww = 0;

        for (int qqq = 0; qqq < Lines.Count; qqq++)
        {
            int undW = Lines[qqq].W;

            // Strips already on the sheet, or wider than WO alone, are skipped as first members.
            if (Lines[qqq].onSheet == false && WO >= undW)
            {
                if (undW > rww)
                {
                    rez[0] = qqq;
                    rez[1] = -1;
                    rez[2] = -1;

                    rww = undW;

                    check = true;
                }
                else if (undW == rww)
                {
                    long VV = 0;
                    for (int q = 0; q < 3; q++)
                    {
                        if (rez[q] != -1)
                        {
                            VV = VV + Lines[rez[q]].Content_Sq;
                        }
                    }

                    if (Lines[qqq].Content_Sq >= VV)
                    {
                        rez[0] = qqq;
                        rez[1] = -1;
                        rez[2] = -1;

                        rww = undW;

                        check = true;
                    }
                }

                // Pairs are only tried when this strip plus a blade still leaves room for a strip
                // of at least Minimal_W.
                if (WO - undW - B - Minimal_W >= 0)
                {
                    for (int w = qqq + 1; w < Lines.Count; w++)
                    {
                        int undW2 = Lines[w].W;

                        if (Lines[w].onSheet == false && WO >= undW2)
                        {
                            // Example: WO 608, B 4, widths 350 and 250: 350 + 4 + 250 = 604 fits,
                            // giving a total width of 600.
                            if (WO - undW - B - undW2 >= 0)
                            {
                                if (undW + undW2 - rww > 0)
                                {
                                    rez[0] = qqq;
                                    rez[1] = w;
                                    rez[2] = -1;

                                    rww = undW + undW2;

                                    check = true;
                                }
                                else if (undW + undW2 - rww == 0)
                                {
                                    long VV = 0;
                                    for (int q = 0; q < 3; q++)
                                    {
                                        if (rez[q] != -1)
                                        {
                                            VV = VV + Lines[rez[q]].Content_Sq;
                                        }
                                    }

                                    if (Lines[qqq].Content_Sq + Lines[w].Content_Sq - VV >= 0)
                                    {
                                        rez[0] = qqq;
                                        rez[1] = w;
                                        rez[2] = -1;

                                        rww = undW + undW2;

                                        check = true;
                                    }
                                }
                            }

                            // Triples need room for a second blade and another strip of at least
                            // Minimal_W.
                            if (WO - undW - B - undW2 - B - Minimal_W >= 0)
                            {
                                for (int e = w + 1; e < Lines.Count; e++)
                                {
                                    int undW3 = Lines[e].W;

                                    if (Lines[e].onSheet == false && WO >= undW3 && WO - undW - B - undW2 - B - undW3 >= 0)
                                    {
                                        if (undW + undW2 + undW3 - rww > 0)
                                        {
                                            rez[0] = qqq;
                                            rez[1] = w;
                                            rez[2] = e;

                                            rww = undW + undW2 + undW3;

                                            check = true;
                                        }
                                        else if (undW + undW2 + undW3 - rww == 0)
                                        {
                                            long VV = 0;
                                            for (int q = 0; q < 3; q++)
                                            {
                                                if (rez[q] != -1)
                                                {
                                                    VV = VV + Lines[rez[q]].Content_Sq;
                                                }
                                            }

                                            if (Lines[qqq].Content_Sq + Lines[w].Content_Sq + Lines[e].Content_Sq - VV >= 0)
                                            {
                                                rez[0] = qqq;
                                                rez[1] = w;
                                                rez[2] = e;

                                                rww = undW + undW2 + undW3;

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

        CT.ZAMENA_LINES_TIME = CT.ZAMENA_LINES_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.ZAMENA_LINES_COUNT++;

        return rez;
    }

    private int[] Find_Zamena_Lines_Horizon(List<Line2D> Lines, int LO, int Minimal_L, out bool check)
    {
        // Same search as Find_Zamena_Lines_Vertical on strip lengths, against LO and Minimal_L.
        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        int[] rez = new int[3];
        rez[0] = -1;
        rez[1] = -1;
        rez[2] = -1;

        check = false;

        int rww = 0;

        for (int qqq = 0; qqq < Lines.Count; qqq++)
        {
            int undL = Lines[qqq].L;

            if (Lines[qqq].onSheet == false && LO >= undL)
            {
                if (undL > rww)
                {
                    rez[0] = qqq;
                    rez[1] = -1;
                    rez[2] = -1;

                    rww = undL;

                    check = true;
                }
                else if (undL == rww)
                {
                    long VV = 0;
                    for (int q = 0; q < 3; q++)
                    {
                        if (rez[q] != -1)
                        {
                            VV = VV + Lines[rez[q]].Content_Sq;
                        }
                    }

                    if (Lines[qqq].Content_Sq >= VV)
                    {
                        rez[0] = qqq;
                        rez[1] = -1;
                        rez[2] = -1;

                        rww = undL;

                        check = true;
                    }
                }

                if (LO - undL - B - Minimal_L >= 0)
                {
                    for (int w = qqq + 1; w < Lines.Count; w++)
                    {
                        int undL2 = Lines[w].L;

                        if (Lines[w].onSheet == false && LO >= undL2)
                        {
                            if (LO - undL - B - undL2 >= 0)
                            {
                                if (undL + undL2 - rww > 0)
                                {
                                    rez[0] = qqq;
                                    rez[1] = w;
                                    rez[2] = -1;

                                    rww = undL + undL2;

                                    check = true;
                                }
                                else if (undL + undL2 - rww == 0)
                                {
                                    long VV = 0;
                                    for (int q = 0; q < 3; q++)
                                    {
                                        if (rez[q] != -1)
                                        {
                                            VV = VV + Lines[rez[q]].Content_Sq;
                                        }
                                    }

                                    if (Lines[qqq].Content_Sq + Lines[w].Content_Sq - VV >= 0)
                                    {
                                        rez[0] = qqq;
                                        rez[1] = w;
                                        rez[2] = -1;

                                        rww = undL + undL2;

                                        check = true;
                                    }
                                }
                            }

                            if (LO - undL - B - undL2 - B - Minimal_L >= 0)
                            {
                                for (int e = w + 1; e < Lines.Count; e++)
                                {
                                    int undL3 = Lines[e].L;

                                    if (Lines[e].onSheet == false && LO >= undL3 && LO - undL - B - undL2 - B - undL3 >= 0)
                                    {
                                        if (undL + undL2 + undL3 - rww > 0)
                                        {
                                            rez[0] = qqq;
                                            rez[1] = w;
                                            rez[2] = e;

                                            rww = undL + undL2 + undL3;

                                            check = true;
                                        }
                                        else if (undL + undL2 + undL3 - rww == 0)
                                        {
                                            long VV = 0;
                                            for (int q = 0; q < 3; q++)
                                            {
                                                if (rez[q] != -1)
                                                {
                                                    VV = VV + Lines[rez[q]].Content_Sq;
                                                }
                                            }

                                            if (Lines[qqq].Content_Sq + Lines[w].Content_Sq + Lines[e].Content_Sq - VV >= 0)
                                            {
                                                rez[0] = qqq;
                                                rez[1] = w;
                                                rez[2] = e;

                                                rww = undL + undL2 + undL3;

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

        CT.ZAMENA_LINES_TIME = CT.ZAMENA_LINES_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.ZAMENA_LINES_COUNT++;

        return rez;
    }

    /// <summary>
    /// Builds a new Line2D with the same node, parent, direction, size and local coordinate, then
    /// takes over the part data and the rest values.
    /// </summary>
    public Line2D CopyLine(Line2D LINE)
    {
        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        Line2D copy = new Line2D(LINE.Node_Line, LINE.Parent, LINE.REZ, LINE.L, LINE.W, LINE.local_crd);
        // PartIDs and Parts_Crds are assigned from the source rather than rebuilt here.
        copy.PartIDs = LINE.PartIDs;
        copy.Parts_Crds = LINE.Parts_Crds;
        copy.Parts_Sq = LINE.Parts_Sq;
        // The rest is written field by field onto the copy's own Rest object, which the Line2D
        // constructor has to provide.
        copy.Rest.L = LINE.Rest.L;
        copy.Rest.W = LINE.Rest.W;
        copy.Rest.Crd.X = LINE.Rest.Crd.X;
        copy.Rest.Crd.Y = LINE.Rest.Crd.Y;

        CT.COPY_LINE_TIME = CT.COPY_LINE_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start_time) / 1000.0;
        CT.COPY_LINE_COUNT++;

        return copy;
    }
}
