/*
 * Provides the searches and bookkeeping for laying rectangular parts into strips (lines) and their
 * free rectangles (rests). All state lives in the shared parts array, whose Placed counters every
 * search reads and every placement changes. Part ids are encoded as ints: i >= 0 is part i as
 * stored, -1 means none, and any value below -1 is part -i - 2 turned so that its L and W swap;
 * Get_ID_LD_WD decodes them. The selectors (MAX_*, THE_SAME_*, Start_Part2D,
 * Are_There_Other_Parts) pick from what is still unplaced, and the Place_* methods record a part,
 * raise Placed and shrink or split the rest by the part plus gap B. SET_OFF/SET_ON undo or redo a
 * line tree's counts, while Get_Parts_with_Fix_Size, Get_Start_Parts_for_Line and the
 * Sort_Lines/Find_Zamena methods fill a length greedily and then swap members for longer or fuller
 * combinations.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Methods take the dimensions of the line or rest they work on as arguments and keep only parts, B
/// and the limits below as state. One instance therefore serves every line built over the same
/// parts array.
/// </summary>
public class Cut2D_Utils_Rec
{
    /// <summary>
    /// Holds the caller's array itself, not a copy, so Placed changes made here are seen by the
    /// caller and by every later search. The encoded ids index into this array.
    /// </summary>
    private OldModel.Part2D[] parts;
    /// <summary>
    /// Timed methods add their elapsed seconds here, from the DateTime.Now.TimeOfDay millisecond
    /// difference divided by 1000, into a *_TIME field and increment the matching *_COUNT field.
    /// </summary>
    private CutCutTimes CT;

    /// <summary>
    /// Get_Parts_with_Fix_Size stops scanning further parts once its result holds more than this
    /// many ids. The check runs after a part's copies are added, so the list can end larger, e.g.
    /// 24 ids plus 5 copies gives 29.
    /// </summary>
    public int THE_SAME_PARTS_LIMIT = 25;
    public int LINES_LIMIT = 200;
    /// <summary>
    /// Upper bound on improvement passes in Sort_Lines_Vertical and Sort_Lines_Horizon; each pass
    /// applies at most one swap.
    /// </summary>
    public int LINES_SORT_ITERS_LIMIT = 4;
    /// <summary>
    /// Upper bound on swap passes in Get_Start_Parts_for_Line; each pass replaces at most one pair
    /// of parts.
    /// </summary>
    public int PARTS_SORT_LIMIT = 2;
    public double TIME_GET_LINES_LIMIT = 3;

    /// <summary>
    /// Set from the Blade argument; the splits, shrinks and fit sums here subtract one B between
    /// neighbouring pieces.
    /// </summary>
    private int B;
    private int P;
    /// <summary>
    /// Read by Are_There_Other_Parts, which looks for a second part only when the leftover beside
    /// or above the first one is at least minL.
    /// </summary>
    public int minL;
    public int minW;

     /// <summary>
     /// Numbers the log lines of Place_Part_to_Line_NEW.
     /// </summary>
     int tr = 0;
    /// <summary>
    /// The argument order is Padding, Blade, the reverse of Set_Utils_Parameters(Blade, Padding).
    /// </summary>
    public Cut2D_Utils_Rec(int Padding, int Blade, OldModel.Part2D[] Parts)
    {
        P = Padding;
        B = Blade;
        parts = Parts;
        CT = new CutCutTimes();
    }
    /// <summary>
    /// Reduces a list of parts to what is still to be cut, mutating and returning the same list. A
    /// partly placed part has its Qty cut to the remainder and Placed reset, e.g. Qty 5 with Placed
    /// 2 becomes Qty 3 with Placed 0. A part whose Placed equals Qty is removed. Parts with Placed
    /// 0, or with Placed above Qty, are left as they are.
    /// </summary>
    public List<OldModel.Part2D> Clean_CParts(List<OldModel.Part2D> P)
    {
        for (int i = 0; i < P.Count; i++)
        {
            if (P[i].Qty > P[i].Placed && P[i].Placed != 0)
            {
                P[i].Qty = P[i].Qty - P[i].Placed;
                P[i].Placed = 0;
            }
            else if (P[i].Qty == P[i].Placed)
            {
                // Also hit when Qty and Placed are both 0. The i-- below makes the loop re-examine
                // the element that RemoveAt shifted into slot i; without it, the part after each
                // removed one would be skipped.
                P.RemoveAt(i);
                i--;
            }
        }
        return P;
    }
    /// <summary>
    /// Answers whether any still-unplaced part fits in LO by WO, either as stored or, when Turn is
    /// set, rotated. It scans from the last part down and stops at the first hit. A non-positive LO
    /// or WO returns false without scanning. The placement code calls it on a prospective leftover
    /// to choose the split, after Placed has already been raised for the part just placed.
    /// </summary>
    public bool FastFindFirstPart(int LO, int WO)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;
        bool check = false;
        if (LO > 0 && WO > 0)
        {
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (parts[i].Placed < parts[i].Qty)
                {

                    // The fit test used throughout: as stored, the part needs LO >= L and WO >= W;
                    // turned, it needs LO >= W and WO >= L, which is allowed only with Turn.
                    if ((LO >= parts[i].L && WO >= parts[i].W) || (parts[i].Turn && LO >= parts[i].W && WO >= parts[i].L))
                    {
                        check = true;
                        // Ends the loop after the first fitting part: the loop's i-- then takes i
                        // to -2, which fails i >= 0.
                        i = -1;
                    }
                }
            }
        }
        CT.FAST_FIND_PART_TIME = CT.FAST_FIND_PART_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.FAST_FIND_PART_COUNT++;
        return check;
    }


    /// <summary>
    /// Decodes an encoded part id into the array index ID and the length LD and width WD in the
    /// orientation the id stands for. For id 3 it returns ID 3 with L and W as stored; for id -5 it
    /// returns ID 3 (5 - 2) with L and W swapped. Id -1 yields -1 for all three, which callers use
    /// as the not-found test.
    /// </summary>
    public void Get_ID_LD_WD(int id, out int ID, out int LD, out int WD)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;
        if (id > -1)
        {
            ID = id;
            LD = parts[id].L;
            WD = parts[id].W;
        }
        else if (id < -1)
        {
            // Inverse of the i * -1 - 2 encoding used by the selectors: -2 maps to 0, -3 to 1, and
            // so on.
            ID = id * (-1) - 2;
            LD = parts[ID].W;
            WD = parts[ID].L;
        }
        else
        {
            ID = -1;
            LD = -1;
            WD = -1;
        }
        CT.GET_ID_TIME = CT.GET_ID_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.GET_ID_COUNT++;
    }
    /// <summary>
    /// Builds a free rectangle of length by width with its corner at X, Y; the Rest2D constructor
    /// takes the sizes before the coordinate.
    /// </summary>
    public OldModel.Rest2D Create_Rest2D(int X, int Y, int length, int width)
    {
        return new OldModel.Rest2D(length, width, new OldModel.Crd2D(X, Y));
    }
    /// <summary>
    /// Overwrites the corner and size of the given rest. The placement methods use it to move a
    /// rest's corner past a placed piece and shrink the rest by the piece plus B.
    /// </summary>
    public void Resize_Rest2D(OldModel.Rest2D rest, int X, int Y, int length, int width)
    {
        rest.L = length;
        rest.W = width;
        rest.Crd.X = X;
        rest.Crd.Y = Y;
    }
    /// <summary>
    /// Puts part_id at the corner of line.Rests[io]. It records the part in PartIDs, Parts_Crds and
    /// Parts_Sq, raises its Placed count, then cuts the space left in that rest. When the part is
    /// smaller in both directions, the space is split into two rests: a new one appended to Rests
    /// and the old one at io resized. _rez picks whether the first cut runs beside the part (true)
    /// or above it (false). FastFindFirstPart on the full-size leftover decides which of the two
    /// pieces gets the full extent.
    /// </summary>
    public void Place_Part_to_Line(OldModel.Line2D line, int part_id, int io, bool _rez)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;
        int ID, LD, WD;
        Get_ID_LD_WD(part_id, out ID, out LD, out WD);
        // The area comes from the stored part, so turning does not change it.
        line.Parts_Sq = line.Parts_Sq + parts[ID].Sq;

        line.PartIDs.Add(part_id);
        // The part sits at the rest's corner as it is before the split below moves it; a new Crd2D
        // is built from the two ints, so resizing the rest later does not move the recorded
        // position.
        OldModel.Crd2D crd = new OldModel.Crd2D(line.Rests[io].Crd.X, line.Rests[io].Crd.Y);
        line.Parts_Crds.Add(crd);
        // Raised before the split, so the FastFindFirstPart checks below already treat this copy
        // as used.
        parts[ID].Placed++;

        int Length = line.Rests[io].L;
        int Width = line.Rests[io].W;

        // Both sides leave room, so two rests result. Example with rest 1000 x 500 at (0,0), part
        // 300 x 200, B 4 and _rez true: the right piece starts at (304,0) with length 696. If some
        // part fits 696 x 500, that piece keeps width 500 and the old rest becomes 300 x 296 at
        // (0,204). Otherwise it is only 200 wide and the old rest becomes 1000 x 296 at (0,204).
        if (Length > LD && Width > WD)
        {
            if (_rez)
            {
                int _Length_ = Length - LD - B;
                int _Width_ = Width;
                int _X_ = (line.Rests[io].Crd.X + LD + B);
                int _Y_ = (line.Rests[io].Crd.Y);
                if (FastFindFirstPart(_Length_, _Width_))
                {
                    line.Rests.Add(Create_Rest2D(_X_, _Y_, _Length_, _Width_)); //90
                    Resize_Rest2D(line.Rests[io], line.Rests[io].Crd.X, line.Rests[io].Crd.Y + (WD + B), LD, Width - WD - B);
                }
                else
                {
                    line.Rests.Add(Create_Rest2D(_X_, _Y_, _Length_, WD)); //90
                    Resize_Rest2D(line.Rests[io], line.Rests[io].Crd.X, line.Rests[io].Crd.Y + (WD + B), Length, Width - WD - B);
                }

            }
            else
            {
                // With _rez false, the piece above the part at (X, Y + WD + B) is tried at full
                // length. If a part fits there, it keeps that length and the old rest becomes the
                // strip right of the part, only WD wide. Otherwise the new rest is cut to LD and
                // the old rest keeps the full width to the right.
                int _Length_ = Length;
                int _Width_ = Width - WD - B;
                int _X_ = line.Rests[io].Crd.X;
                int _Y_ = line.Rests[io].Crd.Y + (WD + B);
                if (FastFindFirstPart(_Length_, _Width_))
                {
                    line.Rests.Add(Create_Rest2D(_X_, _Y_, _Length_, _Width_)); //90
                    Resize_Rest2D(line.Rests[io], line.Rests[io].Crd.X + LD + B, line.Rests[io].Crd.Y, Length-LD-B, WD);
                }
                else
                {
                    line.Rests.Add(Create_Rest2D(_X_, _Y_, LD, _Width_)); //90
                    Resize_Rest2D(line.Rests[io], line.Rests[io].Crd.X + LD + B, line.Rests[io].Crd.Y, Length - LD - B, Width);
                }
            }
        }
        else if (LD == Length && WD < Width)
        {
            // The part spans the whole length, so the rest moves up by WD + B and loses that much
            // width; no new rest is added.
            Resize_Rest2D(line.Rests[io], line.Rests[io].Crd.X, line.Rests[io].Crd.Y + (WD + B), Length, Width - WD - B); //90
        }
        else if (LD < Length && WD == Width)
        {
            // The part spans the whole width, so the rest moves right by LD + B and loses that
            // much length.
            Resize_Rest2D(line.Rests[io], line.Rests[io].Crd.X + LD + B, line.Rests[io].Crd.Y, Length - LD - B, Width); //10
        }
        else if (LD == Length && WD == Width)
        {
            // A part larger than the rest in some direction matches none of these branches and
            // leaves the rest unchanged.
            Resize_Rest2D(line.Rests[io], line.Rests[io].Crd.X, line.Rests[io].Crd.Y, 0, 0); //stands for -> l = w = 0; x & y -> same
        }
        CT.PART_TO_LINE_TIME = CT.PART_TO_LINE_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.PART_TO_LINE_COUNT++;
    }
    /// <summary>
    /// Single-rest variant: places part_id at the corner of line.Rest and shrinks that rest along
    /// the line's cut direction only, with no split. For REZ Horizon the rest moves right by LD +
    /// B, otherwise up by WD + B. E.g. rest 1000 x 300, part with LD 400, B 4, Horizon gives a rest
    /// of 596 x 300 at X + 404. Unlike Place_Part_to_Line_Recur, it also adds the part's Sq to
    /// Parts_Sq.
    /// </summary>
    public void Place_Part_to_Line_NEW(OldModel.Line2D line, int part_id)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;
        int ID, LD, WD;
        Get_ID_LD_WD(part_id, out ID, out LD, out WD);

        line.PartIDs.Add(part_id);
        line.Parts_Sq = line.Parts_Sq + parts[ID].Sq;

        OldModel.Crd2D crd = new OldModel.Crd2D(line.Rest.Crd.X, line.Rest.Crd.Y);
        line.Parts_Crds.Add(crd);
        parts[ID].Placed++;
        

        // R refers to the line's rest, so Resize_Rest2D below changes line.Rest itself.
        OldModel.Rest2D R=line.Rest;
        if (line.REZ == OldModel.CutDirection.Horizon)
        {
            Resize_Rest2D(R, R.Crd.X + B + LD, R.Crd.Y, R.L - B - LD, R.W); //10
        }

        else
        {
            Resize_Rest2D(R, R.Crd.X, R.Crd.Y + B + WD, R.L, R.W - B - WD); //90
        }

        Debug.Log(tr.ToString() + " + Деталь на полосу partid " + part_id+" id "+ ID.ToString()+ "   " + LD.ToString() + "X" + WD.ToString()+" count "+parts[ID].Qty.ToString()+" placed "+parts[ID].Placed.ToString()
            + "  Rest " + line.Rest.L.ToString() + "x" + line.Rest.W.ToString()+ "Остаток после размещения " + R.L.ToString() + "X" + R.W.ToString());
        
        tr++;

        CT.PART_TO_LINE_TIME = CT.PART_TO_LINE_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.PART_TO_LINE_COUNT++;
    }
    /// <summary>
    /// The same placement and shrink as Place_Part_to_Line_NEW, but Parts_Sq is left untouched. The
    /// area of lines built this way can be recomputed from PartIDs with Calculate_Squares.
    /// </summary>
    public void Place_Part_to_Line_Recur(OldModel.Line2D line, int part_id)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;
        int ID, LD, WD;
        Get_ID_LD_WD(part_id, out ID, out LD, out WD);

        line.PartIDs.Add(part_id);

        
        OldModel.Rest2D rest = line.Rest;
        int x = rest.Crd.X;
        int y = rest.Crd.Y;
        OldModel.Crd2D crd = new OldModel.Crd2D(x, y);
        line.Parts_Crds.Add(crd);
        parts[ID].Placed++;

        if (line.REZ == OldModel.CutDirection.Horizon)
        {
            Resize_Rest2D(rest, rest.Crd.X + B + LD, rest.Crd.Y, rest.L - B - LD, rest.W); //10
            
        }

        else
        {
            Resize_Rest2D(rest, rest.Crd.X, rest.Crd.Y + B + WD, rest.L, rest.W - B - WD); //90
            
        }

        Debug.Log("Деталь на полосу partid "+part_id+" id "+ ID.ToString()+ "   " + LD.ToString() + "X" + WD.ToString()+" count "+parts[ID].Qty.ToString()+" placed "+parts[ID].Placed.ToString()
            + "  Rest " + line.Rest.L.ToString()+ "x"+line.Rest.W.ToString()+ "Остаток после размещения "+ rest.L.ToString() + "X" + rest.W.ToString());

                
        CT.PART_TO_LINE_TIME = CT.PART_TO_LINE_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.PART_TO_LINE_COUNT++;
    }
    /// <summary>
    /// Changes the gap for later calls only; rests already cut keep the gap used when they were
    /// cut. It takes Blade first, the reverse of the constructor.
    /// </summary>
    public void Set_Utils_Parameters(int Blade, int Padding)
    {
        B = Blade;
        P = Padding;
    }
    /// <summary>
    /// Sums Sq over every part id in the line, decoding turned ids to their array index, then
    /// recurses into Childs, so the result covers the whole subtree. E.g. ids 0 and -3 plus a child
    /// holding id 1 give Sq[0] + Sq[1] + Sq[1].
    /// </summary>
    public long Calculate_Squares(OldModel.Line2D line)
    {
        long result = 0;
        for (int i = 0; i < line.PartIDs.Count; i++)
        {
            int id = line.PartIDs[i];
            if (id < -1)
            {
                id = id * -1 - 2;
            }
            result = result + parts[id].Sq;
        }
        for (int i = 0; i < line.Childs.Count; i++)
        {
            result = result + Calculate_Squares(line.Childs[i]);
        }
        return result;

    }
    /// <summary>
    /// Returns true when, after cutting part id in its encoded orientation from an LO x WO rest
    /// along current_Dir, no unplaced part fits in what is left. Horizon leaves LO - LD - B by WO,
    /// and any other direction leaves LO by WO - WD - B. E.g. 1000 x 600 with LD 700, B 4 and
    /// Horizon leaves 296 x 600. Current Placed counts are used, so a remaining copy of the same
    /// part counts as something that still fits.
    /// </summary>
    public bool Part_is_last_in_Line(int LO, int WO, int id, OldModel.CutDirection current_Dir)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;

        Debug.Log("Check for last "+LO.ToString()+"X"+WO.ToString());

        bool Check = true;
        int ID, LD, WD;
        Get_ID_LD_WD(id, out ID, out LD, out WD);

        if (current_Dir == OldModel.CutDirection.Horizon)
        {
            int nl2 = LO - LD - B;
            int nw2 = WO;
            if (FastFindFirstPart(nl2, nw2))
            {
                Check = false;
            }
        }
        else
        {
            int nl2 = LO;
            int nw2 = WO - WD - B;
            if (FastFindFirstPart(nl2, nw2))
            {
                Check = false;
            }
        }
        Debug.Log("Check for last end Rest = " + LO.ToString() + "X" + WO.ToString() + "   part "+LD.ToString()+"X"+WD.ToString()+"       result = "+Check.ToString());
        CT.CHECK_FOR_LAST_PART_TIME = CT.CHECK_FOR_LAST_PART_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.CHECK_FOR_LAST_PART_COUNT++;
        return Check;
    }
    /// <summary>
    /// Looks for the best one- or two-part filling of an LO x WO rest. Each unplaced part, in each
    /// allowed orientation, is taken as the first piece, and Get_i2 finds the largest-area part
    /// that fits in the leftover beside it (Horizon) or above it (Vertical). The best total area
    /// per direction is kept in Result1 and Result2, and the direction with the larger total wins.
    /// _2Parts returns the two encoded ids (the second is -1 if there is none), and PartsSq their
    /// area. The result is true when a first part was found.
    /// </summary>
    public bool Are_There_Other_Parts(int LO, int WO, OldModel.CutDirection input_Rez, out int[] _2Parts, out long PartsSq, out OldModel.CutDirection prefered_Rez)
    {
        Debug.Log("Are_There_2_Parts " + LO.ToString() + "X" + WO.ToString());

        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;
        int[] Result1 = new int[2] { -1, -1 };
        int[] Result2 = new int[2] { -1, -1 };                          
        long Summary_Sq_H = 0;
        long Summary_Sq_V = 0;
        long Part_Sq = 0;
        long Sq_2_T = 0;
        long Sq_2_VER = 0;
        int i2 = -1;
        int new_K = 0;
        int new_S = 0;
        bool check = false;
        // A total replaces the best only when strictly larger, so ties keep the earlier candidate.
        for (int i1 = 0; i1 < parts.Length; i1++)
        {
            Part_Sq = 0;
            Sq_2_T = 0;
            Sq_2_VER = 0;

            if (parts[i1].Placed < parts[i1].Qty)
            {
                Part_Sq = parts[i1].Sq;
                new_S = WO;

                #region (Horizon)

                // Horizontal, as stored: the second part must fit in LO - B - L by the full WO.
                // Example: LO 1000, WO 600, B 4, first part 500 x 600 leaves 496 x 600. A 400 x
                // 600 part fits there, so the pair scores the sum of both Sq values.
                if (LO >= parts[i1].L && WO >= parts[i1].W)
                {
                    new_K = LO - B - parts[i1].L;
                    i2 = -1;
                    Sq_2_T = 0;
                    if (new_K >= minL)
                    {
                        // Get_i2 holds back one copy of i1, so a part is paired with itself only
                        // when at least two copies remain.
                        i2 = Get_i2(new_K, new_S, i1, out Sq_2_T);
                    }
                    if ((Summary_Sq_H - (Part_Sq + Sq_2_T)) < 0)
                    {
                        Summary_Sq_H = Part_Sq + Sq_2_T;
                        Result1[0] = i1;
                        Result1[1] = i2;
                    }
                }
                // Turned first part: its W runs along LO, so the leftover is LO - B - W, and the
                // id is stored encoded as i1 * -1 - 2.
                if (parts[i1].Turn && WO >= parts[i1].L && LO >= parts[i1].W)
                {
                    new_K = LO - B - parts[i1].W;
                    i2 = -1;
                    Sq_2_T = 0;
                    if (new_K >= minL)
                    {
                        i2 = Get_i2(new_K, new_S, i1, out Sq_2_T);
                    }


                    if ((Summary_Sq_H - (Part_Sq + Sq_2_T)) < 0)
                    {
                        Summary_Sq_H = Part_Sq + Sq_2_T;
                        Result1[0] = i1 * -1 - 2;
                        Result1[1] = i2;
                    }
                }
                #endregion


                #region (VERTICAL)
                // new_K is reset to LO because the horizontal block changed it. In the vertical
                // case the leftover lies above the first part: LO long by WO - B - W, or WO - B -
                // L when turned. With the example above, 600 - 4 - 600 = -4 is below minL, so the
                // 500 x 600 part scores only its own Sq.
                new_K = LO;
                if (LO >= parts[i1].L && WO >= parts[i1].W)
                {
                    new_S = WO - B - parts[i1].W;
                    i2 = -1;
                    Sq_2_VER = 0;
                    if (new_S >= minL)
                    {
                        i2 = Get_i2(new_K, new_S, i1, out Sq_2_VER);
                    }
                    if ((Summary_Sq_V - (Part_Sq + Sq_2_VER)) < 0)
                    {
                        Summary_Sq_V = Part_Sq + Sq_2_VER;
                        Result2[0] = i1;
                        Result2[1] = i2;
                    }
                }
                if (parts[i1].Turn && WO >= parts[i1].L && LO >= parts[i1].W)
                {
                    new_S = WO - B - parts[i1].L;
                    i2 = -1;
                    Sq_2_VER = 0;
                    if (new_S >= minL)
                    {
                        i2 = Get_i2(new_K, new_S, i1, out Sq_2_VER);
                    }


                    if ((Summary_Sq_V - (Part_Sq + Sq_2_VER)) < 0)
                    {
                        Summary_Sq_V = Part_Sq + Sq_2_VER;
                        Result2[0] = i1 * -1 - 2;
                        Result2[1] = i2;
                    }
                }
                #endregion
            }
        }

        // if (prefer Horizon)
        prefered_Rez = OldModel.CutDirection.Horizon;
        PartsSq = Summary_Sq_H;
        // Horizontal wins ties. When both parts exist, they are ordered with the larger LD first;
        // the block after this may reorder them again.
        if (Summary_Sq_H >= Summary_Sq_V)
        {
            PartsSq = Summary_Sq_H;
            prefered_Rez = OldModel.CutDirection.Horizon;
            if (Result1[0] != -1 && Result1[1] != -1)
            {
                int ID0, LD0, WD0;
                Get_ID_LD_WD(Result1[0], out ID0, out LD0, out WD0);
                int ID1, LD1, WD1;
                Get_ID_LD_WD(Result1[1], out ID1, out LD1, out WD1);

                if (LD1 > LD0)
                {
                    int a = Result1[0];
                    Result1[0] = Result1[1];
                    Result1[1] = a;

                }
            }
            _2Parts = Result1;
            if (_2Parts[0] != -1)
            {
                check = true;
            }
        }
        else //if prefer Vertical
        {
            PartsSq = Summary_Sq_V;
            prefered_Rez = OldModel.CutDirection.Vertical;
            if (Result2[0] != -1 && Result2[1] != -1)
            {
                int ID0, LD0, WD0;
                Get_ID_LD_WD(Result2[0], out ID0, out LD0, out WD0);
                int ID1, LD1, WD1;
                Get_ID_LD_WD(Result2[1], out ID1, out LD1, out WD1);

                if (LD1 > LD0)
                {
                    int a = Result2[0];
                    Result2[0] = Result2[1];
                    Result2[1] = a;

                }
            }
            _2Parts = Result2;
            if (_2Parts[0] != -1)
            {
                check = true;
            }
        }

        //SORT

        if (input_Rez == OldModel.CutDirection.Horizon)
        {
            // The final order follows the caller's input_Rez, not the chosen direction: Horizon
            // puts the larger WD first, and any other value the larger LD. For Horizon input this
            // overrides the LD ordering above.
            if (_2Parts[0] != -1 && _2Parts[1] != -1)
            {
                int ID0, LD0, WD0;
                Get_ID_LD_WD(_2Parts[0], out ID0, out LD0, out WD0);
                int ID1, LD1, WD1;
                Get_ID_LD_WD(_2Parts[1], out ID1, out LD1, out WD1);

                if (WD1 > WD0)
                {
                    int a = _2Parts[0];
                    _2Parts[0] = _2Parts[1];
                    _2Parts[1] = a;

                }
            }
        }
        else
        {
            if (_2Parts[0] != -1 && _2Parts[1] != -1)
            {
                int ID0, LD0, WD0;
                Get_ID_LD_WD(_2Parts[0], out ID0, out LD0, out WD0);
                int ID1, LD1, WD1;
                Get_ID_LD_WD(_2Parts[1], out ID1, out LD1, out WD1);

                if (LD1 > LD0)
                {
                    int a = _2Parts[0];
                    _2Parts[0] = _2Parts[1];
                    _2Parts[1] = a;

                }
            }
        }


        Debug.Log("Are_There_2_Parts result " + check.ToString());
        // Builds a log line of the chosen parts with 1-based numbers (ID + 1) and their oriented
        // sizes.
        string s = "   ";
        if (_2Parts[0] != -1)
        {
            int ID0, LD0, WD0;
            Get_ID_LD_WD(_2Parts[0], out ID0, out LD0, out WD0);
            s = s + (ID0 + 1).ToString() + "  " + LD0.ToString() + "X" + WD0.ToString();
            if(_2Parts[1] != -1)
            {
                int ID1, LD1, WD1;
                Get_ID_LD_WD(_2Parts[1], out ID1, out LD1, out WD1);
                s = s + "  " + (ID1 + 1).ToString() + "  " + LD1.ToString() + "X" + WD1.ToString();
            }
            
        }
        Debug.Log(s);

        CT.FIND_2_PARTS_TIME = CT.FIND_2_PARTS_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.FIND_2_PARTS_COUNT++;
        return check;
    }
    /// <summary>
    /// Finds the largest-area part fitting LO x WO while holding back one copy of part krome. It
    /// returns that part's encoded id and puts its Sq in sq2; sq2 stays 0 when nothing fits and the
    /// id is -1.
    /// </summary>
    private int Get_i2(int LO, int WO, int krome, out long sq2)
    {
        int i2 = MAX_SQ_Part_KROME(LO, WO, krome);
        sq2 = 0;
        if (i2 != -1)
        {
            if (i2 < -1)
            {
                sq2 = parts[i2 * -1 - 2].Sq;
            }
            else
            {
                sq2 = parts[i2].Sq;
            }
        }
        return i2;
    }
    /// <summary>
    /// Collects copies of unplaced parts whose cross size equals FixSize exactly and whose size
    /// along the line fits in Limit. It adds one list entry per copy, encoded for orientation. For
    /// Horizon the cross size is W and the along size is L; for any other direction they are the
    /// reverse. A turnable part is tried the other way only when the first way fails. Total_Length
    /// sums the along sizes without gaps. Min_Length is the smallest along size, or Limit if
    /// nothing was added.
    /// </summary>
    public List<int> Get_Parts_with_Fix_Size(int FixSize, int Limit, OldModel.CutDirection rez, out int Min_Length, out int Total_Length)
    {
        Debug.Log("Fix Size Размер " + FixSize.ToString() + " Длина " + Limit.ToString() +" Рез "+rez.ToString());
        double start= DateTime.Now.TimeOfDay.TotalMilliseconds;
        List<int> result = new List<int>();
        Min_Length = Limit;
        Total_Length = 0;
        OldModel.Part2D part;
        for (int i = 0; i < parts.Length; i++)
        {
            part = parts[i];
            if (part.Qty > part.Placed)
            {
                int dl = part.L;
                int dw =part.W;
                if(rez==OldModel.CutDirection.Horizon)
                {
                    dl = part.W;
                    dw = part.L;
                }

                if (dl == FixSize && dw <= Limit)
                {
                    // Copies are taken as many as Limit holds end to end, ignoring B, capped by
                    // what is left. E.g. Limit 1000, along size 250, Qty 5 with Placed 1: 1000 /
                    // 250 = 4 copies, and Total_Length grows by 1000.
                    int n = Limit / dw;
                    if (n > (part.Qty - part.Placed))
                    {
                        n = (part.Qty - part.Placed);
                    }
                    for (int l = 0; l < n; l++)
                    {
                        result.Add(i);
                        Total_Length = Total_Length + dw;
                    }
                    if (Min_Length > dw)
                    {
                        Min_Length = dw;
                    }
                }
                else if (part.Turn)
                {
                    dl = part.W;
                    dw = part.L;
                    if (rez == OldModel.CutDirection.Horizon)
                    {
                        dl = part.L;
                        dw = part.W;
                    }
                    if (dl == FixSize && dw <= Limit)
                    {
                        int n = Limit / dw;
                        if (n > (part.Qty - part.Placed))
                        {
                            n = (part.Qty - part.Placed);
                        }
                        for (int l = 0; l < n; l++)
                        {
                            // Turned copies are stored as i * -1 - 2, so Get_ID_LD_WD swaps L and
                            // W back when they are read.
                            result.Add(i * -1 - 2);
                            Total_Length = Total_Length + dw;
                        }
                        if (Min_Length > dw)
                        {
                            Min_Length = dw;
                        }
                    }
                }
                if(result.Count>THE_SAME_PARTS_LIMIT)
                {
                    // Ends the part scan after the current part once the list is over
                    // THE_SAME_PARTS_LIMIT.
                    i = parts.Length;
                }
            }
        }
        //SORT RESULT
        int support;
        // Exchange sort, largest first. In both branches the key equals the along size used above:
        // for Horizon, LD is L as stored or W when turned; otherwise, WD is W as stored or L when
        // turned.
        for(int i=0;i<result.Count-1;i++)
        {
            for (int l=i+1;l<result.Count;l++)
            {
                int ID1, LD1, WD1;
                Get_ID_LD_WD(result[i], out ID1, out LD1, out WD1);
                int ID2, LD2, WD2;
                Get_ID_LD_WD(result[l], out ID2, out LD2, out WD2);
                if (rez == OldModel.CutDirection.Horizon)
                {
                    if(LD2>LD1)
                    {
                        support = result[i];
                        result[i] = result[l];
                        result[l] = support;
                    }
                }
                else
                {
                    if (WD2 > WD1)
                    {
                        support =result[i];
                        result[i] = result[l];
                        result[l] = support;
                    }
                }
            }
        }

        CT.GET_PARTS_FIX_WIDTH_TIME += (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.GET_PARTS_FIX_WIDTH_COUNT++;
        return result;
    }
    /// <summary>
    /// Returns the largest-area unplaced part whose width in the chosen orientation equals WO
    /// exactly and whose length fits in LO, or -1. A turnable part is taken as stored when that
    /// matches, and turned (encoded) only otherwise; ties in Sq keep the earlier part. E.g. LO 800,
    /// WO 300, turnable part 300 x 500: W 500 is not 300, but L 300 equals WO and 500 fits in 800,
    /// so the turned id is returned.
    /// </summary>
    public int THE_SAME_WIDTH_Part(int LO, int WO)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;
        int result = -1;
        long sq = 0;
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i].Placed < parts[i].Qty)
            {
                if (!parts[i].Turn)
                {
                    if (LO >= parts[i].L && WO == parts[i].W && parts[i].Sq > sq)
                    {
                        sq = parts[i].Sq;
                        result = i;
                    }
                }

                else if (parts[i].Turn)
                {
                    int fl = 0;
                    if (LO >= parts[i].L && WO == parts[i].W)
                    {
                        fl = parts[i].W;
                    }
                    else if (LO >= parts[i].W && WO == parts[i].L)
                    {
                        fl = parts[i].L;
                    }
                    if (fl > 0 && parts[i].Sq > sq)
                    {
                        sq = parts[i].Sq;
                        // fl holds the matched width, and comparing it with W tells which branch
                        // matched. For a square part both are equal and the unturned id is
                        // returned, which has the same sizes.
                        if (parts[i].W == fl)
                        {
                            result = i;
                        }
                        else
                        {
                            result = (-1) * i - 2;
                        }
                    }
                }
            }
        }

        CT.THE_SAME_WIDTH_TIME = CT.THE_SAME_WIDTH_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.THE_SAME_WIDTH_COUNT++;
        return result;
    }
    /// <summary>
    /// Mirror of THE_SAME_WIDTH_Part: the length must equal LO exactly and the width must fit in
    /// WO, with the same orientation preference and tie rule.
    /// </summary>
    public int THE_SAME_LENGTH_Part(int LO, int WO)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;
        int result = -1;
        long sq = 0;
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i].Placed < parts[i].Qty)
            {
                if (!parts[i].Turn)
                {
                    if (LO == parts[i].L && WO >= parts[i].W && parts[i].Sq > sq)
                    {
                        sq = parts[i].Sq;
                        result = i;
                    }
                }

                else if (parts[i].Turn)
                {
                    int fl = 0;
                    if (LO == parts[i].L && WO >= parts[i].W)
                    {
                        fl = parts[i].L;
                    }
                    else if (LO == parts[i].W && WO >= parts[i].L)
                    {
                        fl = parts[i].W;
                    }
                    if (fl > 0 && parts[i].Sq > sq)
                    {
                        sq = parts[i].Sq;
                        if (parts[i].L == fl)
                        {
                            result = i;
                        }
                        else
                        {
                            result = (-1) * i - 2;
                        }
                    }
                }
            }
        }
        CT.THE_SAME_LENGTH_TIME = CT.THE_SAME_LENGTH_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.THE_SAME_LENGTH_COUNT++;
        return result;
    }
    /// <summary>
    /// Exact-match lookup along the cut: Horizon needs a width equal to WO, and any other direction
    /// a length equal to LO.
    /// </summary>
    public int NEXT_THE_SAME_SIZE_PART(int LO, int WO, OldModel.CutDirection rez)
    {
        int result;
        if (rez == OldModel.CutDirection.Horizon)
        {
            result = THE_SAME_WIDTH_Part(LO, WO);
        }
        else
        {
            result = THE_SAME_LENGTH_Part(LO, WO);
        }
        return result;
    }

    /// <summary>
    /// Picks the unplaced part that fits LO x WO with the largest width in its placed orientation,
    /// breaks width ties by larger Sq, and returns its encoded id or -1. For a turnable part that
    /// fits both ways, Max_Size turns it when L &gt;= W so the larger side becomes the width;
    /// without Max_Size it stays as stored. A part that fits only turned is turned in either case.
    /// </summary>
    public int MAX_WIDTH_Part(int LO, int WO, bool Max_Size)
    {
        double start= DateTime.Now.TimeOfDay.TotalMilliseconds;
        int result = -1;
        int max_width = 0;
        long max_sq = 0;
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i].Placed < parts[i].Qty)
            {
                if (!parts[i].Turn)
                {
                    if (LO >= parts[i].L && WO >= parts[i].W)
                    {
                        if (parts[i].W > max_width)
                        {
                            max_sq = parts[i].Sq;
                            max_width = parts[i].W;
                            result = i;
                        }
                        else if (parts[i].W == max_width)
                        {
                            if (parts[i].Sq > max_sq)
                            {
                                max_sq = parts[i].Sq;
                                max_width = parts[i].W;
                                result = i;
                            }
                        }
                    }
                }

                else if (parts[i].Turn)
                {
                    // Example: LO 800, WO 600, turnable part 500 x 300 fits both ways. With
                    // Max_Size its width counts as 500 and the id is turned; without Max_Size the
                    // width is 300.
                    int maxW_turn = 0;
                    bool turned = false;
                    if (LO >= parts[i].L && WO >= parts[i].W)
                    {
                        if (LO >= parts[i].W && WO >= parts[i].L)
                        {
                            if (Max_Size && parts[i].L >= parts[i].W)
                            {
                                maxW_turn = parts[i].L;
                                turned = true;
                            }
                            else
                                maxW_turn = parts[i].W;
                        }
                        else maxW_turn = parts[i].W;
                    }
                    else if (LO >= parts[i].W && WO >= parts[i].L)
                    {
                        maxW_turn = parts[i].L;
                        turned = true;
                    }

                    if (maxW_turn > max_width)
                    {
                        max_sq = parts[i].Sq;
                        max_width = maxW_turn;
                        if (turned)
                        {
                            result = i * -1 - 2;       //  (-2, -3, -4,...)  ~  (0,1,2,...)
                        }
                        else result = i;
                    }
                    else if (maxW_turn == max_width)
                    {
                        if (parts[i].Sq > max_sq)
                        {
                            max_sq = parts[i].Sq;
                            max_width = maxW_turn;
                            if (turned)
                            {
                                result = i * -1 - 2;
                            }
                            else result = i;
                        }
                    }

                }

            }

        }

        CT.MAX_WIDTH_TIME = CT.MAX_WIDTH_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.MAX_WIDTH_COUNT++;
        return result;

    }
    /// <summary>
    /// Mirror of MAX_WIDTH_Part for length: the largest placed length wins, with ties broken by Sq.
    /// With Max_Size, a part that fits both ways is turned when W &gt;= L, so its larger side runs
    /// along LO.
    /// </summary>
    public int MAX_LENGTH_Part(int LO, int WO, bool Max_Size)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;
        int result = -1;
        int max_length = 0;
        long max_sq = 0;
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i].Placed < parts[i].Qty)
            {
                if (!parts[i].Turn)
                {
                    if (LO >= parts[i].L && WO >= parts[i].W)
                    {

                        if (parts[i].L > max_length)
                        {
                            max_sq = parts[i].Sq;
                            max_length = parts[i].L;
                            result = i;
                        }
                        else if (parts[i].L == max_length)
                        {
                            if (parts[i].Sq > max_sq)
                            {
                                max_sq = parts[i].Sq;
                                max_length = parts[i].L;
                                result = i;
                            }
                        }
                    }
                }
                else if (parts[i].Turn)
                {
                    // Example: LO 800, WO 600, turnable part 300 x 500 fits both ways. Max_Size
                    // turns it for a length of 500; otherwise its length is 300.
                    int maxF_turn = 0;
                    bool turned = false;
                    if (LO >= parts[i].L && WO >= parts[i].W)
                    {

                        if (LO >= parts[i].W && WO >= parts[i].L)
                        {
                            if (Max_Size && parts[i].W >= parts[i].L)
                            {
                                maxF_turn = parts[i].W;
                                turned = true;
                            }
                            else
                                maxF_turn = parts[i].L;
                        }
                        else maxF_turn = parts[i].L;
                    }
                    else if (LO >= parts[i].W && WO >= parts[i].L)
                    {
                        maxF_turn = parts[i].W;
                        turned = true;
                    }

                    if (maxF_turn > max_length)
                    {
                        max_sq = parts[i].Sq;
                        max_length = maxF_turn;
                        if (turned)
                        {
                            result = i * -1 - 2;
                        }
                        else result = i;
                    }
                    else if (maxF_turn == max_length)
                    {
                        if (parts[i].Sq > max_sq)
                        {
                            max_sq = parts[i].Sq;
                            max_length = maxF_turn;
                            if (turned)
                            {
                                result = i * -1 - 2;
                            }
                            else result = i;
                        }
                    }

                }
            }
        }
        CT.MAX_LENGTH_TIME = CT.MAX_LENGTH_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.MAX_LENGTH_COUNT++;
        return result;
    }
    /// <summary>
    /// Returns the largest-Sq unplaced part that fits LO x WO, as stored if possible, otherwise
    /// turned when allowed. Ties keep the earlier part. The result is -1 when nothing fits or a
    /// size is not positive.
    /// </summary>
    public int MAX_SQ_Part(int LO, int WO)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;
        int result = -1;
        long sq = 0;
        if (LO > 0 && WO > 0)
        {
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].Placed < parts[i].Qty)
                {
                    if ((parts[i].L <= LO && parts[i].W <= WO))
                    {
                        if (parts[i].Sq > sq)
                        {
                            result = i;
                            sq = parts[i].Sq;
                        }
                    }
                    else if (parts[i].Turn && parts[i].L <= WO && parts[i].W <= LO)
                    {
                        if (parts[i].Sq > sq)
                        {
                            result = i * -1 - 2;
                            sq = parts[i].Sq;
                        }
                    }
                }
            }
        }

        CT.MAX_SQ_PART_TIME = CT.MAX_SQ_PART_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.MAX_SQ_PART_COUNT++;

        Debug.Log("Max SQ Part " + result.ToString());

        return result;
    }
    /// <summary>
    /// The same search as MAX_SQ_Part, but part krome (given encoded or plain) counts one copy
    /// fewer, so it qualifies only while at least two copies are unplaced. Get_i2 uses it to pick a
    /// partner for a first part that is not yet placed. A krome of -1 holds nothing back, since no
    /// index equals -1.
    /// </summary>
    public int MAX_SQ_Part_KROME(int LO, int WO, int krome)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;
        int result = -1;
        long sq = 0;
        if (krome < -1)
        {
            krome = krome * -1 - 2;
        }

        if (LO > 0 && WO > 0)
        {
            for (int i = 0; i < parts.Length; i++)
            {
                int n = parts[i].Qty;
                if (i == krome)
                {
                    n--;
                }
                if (parts[i].Placed < n)
                {
                    if ((parts[i].L <= LO && parts[i].W <= WO))
                    {
                        if (parts[i].Sq > sq)
                        {
                            result = i;
                            sq = parts[i].Sq;
                        }
                    }
                    else if (parts[i].Turn && parts[i].L <= WO && parts[i].W <= LO)
                    {
                        if (parts[i].Sq > sq)
                        {
                            result = i * -1 - 2;
                            sq = parts[i].Sq;
                        }
                    }
                }
            }
        }
        CT.MAX_SQ_PART_TIME = CT.MAX_SQ_PART_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.MAX_SQ_PART_COUNT++;
        return result;
    }
    /// <summary>
    /// Tells whether at least two pieces are still available whose chosen Side is at least ip's
    /// size on that side, in ip's encoded orientation. If ip itself has two or more copies left,
    /// the result is true at once. Otherwise it sums remaining copies over all parts, ip included;
    /// a part counts by its stored side or, when turnable, by its other side, and the sum stops
    /// once it passes 1.
    /// </summary>
    public bool Same_or_Larger(int ip, OldModel.PartSide Side)
    {
        int ID, LD, WD;
        Get_ID_LD_WD(ip, out ID, out LD, out WD);
        bool check = false;
        // Example: ip is a single remaining 600 x 300 part as stored, with Side Width, so
        // side_part is 300. ip counts 1 (W 300); another part with W 350 and 2 left raises the sum
        // to 3, so the result is true.
        int side_part = LD;
        if (Side == OldModel.PartSide.Width)
        {
            side_part = WD;
        }
        if ((parts[ID].Qty - parts[ID].Placed) > 1)
        {
            check = true;
        }
        else
        {
            int Qty = 0;
            int i_i = 0;
            for (int i = 0; i < parts.Length; i++)
            {
                if (Side == OldModel.PartSide.Width)
                {
                    i_i = parts[i].W;
                }
                else
                {
                    i_i = parts[i].L;
                }
                if (i_i >= side_part)
                {
                    Qty = Qty + (parts[i].Qty - parts[i].Placed);
                }
                else if (parts[i].Turn)
                {
                    if (Side == OldModel.PartSide.Width)
                    {
                        i_i = parts[i].L;
                    }
                    else
                    {
                        i_i = parts[i].W;
                    }
                    if (i_i>= side_part)
                    {
                        Qty = Qty + (parts[i].Qty - parts[i].Placed);
                    }
                }
                // Stops the scan as soon as two pieces are counted; a scan that finishes with 0 or
                // 1 returns false.
                if (Qty > 1)
                {
                    check = true;
                    i = parts.Length;
                }
            }
        }
        return check;
    }

    /// <summary>
    /// Hands the accumulated timings to CT.Deb_Utils.
    /// </summary>
    public void DebugTime()
    {
        CT.Deb_Utils();
    }
    /// <summary>
    /// Chooses the first part for an LO x WO area and returns its encoded id, or -1. GET_MAX_SQ
    /// takes the largest area. Otherwise, with First_Part_is_depended_on_Alg set, Length_Alg asks
    /// for the widest part and any other algorithm for the longest. Without that flag, a Horizon
    /// parent asks for the widest part and any other parent direction for the longest. GET_MAX_SIZE
    /// is passed through as the turning choice for the larger side.
    /// </summary>
    public int Start_Part2D(int LO, int WO, OldModel.CutDirection Parent_REZ, CutOptions CutO)
    {
        int ID = -1;
        if (CutO.GET_MAX_SQ)
        {
            ID = MAX_SQ_Part(LO, WO);
        }
        else
        {
            if (CutO.First_Part_is_depended_on_Alg)
            {
                if (CutO.Alg == OldModel.Algorithms.Length_Alg)
                {
                    ID = MAX_WIDTH_Part(LO, WO, CutO.GET_MAX_SIZE);
                }
                else
                {
                    ID = MAX_LENGTH_Part(LO, WO, CutO.GET_MAX_SIZE);
                }
            }
            else if (Parent_REZ == OldModel.CutDirection.Horizon)
            {
                ID = MAX_WIDTH_Part(LO, WO, CutO.GET_MAX_SIZE);
            }
            else
            {
                ID = MAX_LENGTH_Part(LO, WO, CutO.GET_MAX_SIZE);
            }
        }
        int IDD, LDD, WDD;
        Get_ID_LD_WD(ID, out IDD, out LDD, out WDD);
        // Get_ID_LD_WD maps -1 to IDD -1, so nothing is logged when no part was found; the log
        // shows a 1-based number.
        if (IDD != -1)
        {
            Debug.Log("StartPart " + (IDD + 1).ToString() + ".  " + LDD.ToString() + "x" + WDD.ToString() + " - " + parts[IDD].Qty.ToString() + " (" + parts[IDD].Placed.ToString() + ")   MaxSQ = " + CutO.GET_MAX_SQ.ToString());
        }
        return ID;
    }
    /// <summary>
    /// Appends Child to Parent.Childs and takes the child's space out of Parent.Rest. A Vertical
    /// child uses Child.L + B along X, and any other child uses Child.W + B along Y. E.g. parent
    /// rest 2000 x 1000 at (0,0), Horizon child 2000 x 300, B 4: the rest becomes 2000 x 696 at
    /// (0,304).
    /// </summary>
    public void Add_Line_to_Parent(OldModel.Line2D Parent, OldModel.Line2D Child)
    {
        OldModel.Rest2D rest = Parent.Rest;

        Parent.Childs.Add(Child);

        if (Child.REZ == OldModel.CutDirection.Vertical)
        {
            Resize_Rest2D(rest, rest.Crd.X + B + Child.L, rest.Crd.Y, rest.L - B - Child.L, rest.W); //10
        }
        else Resize_Rest2D(rest, rest.Crd.X, rest.Crd.Y + B + Child.W, rest.L, rest.W - B - Child.W);//90
    }
    

    
    /// <summary>
    /// Improves the lines on the sheet by swapping two of them for up to three unused lines from
    /// Lines that give at least as much total width and content area. At most one swap is made per
    /// pass, over at most LINES_SORT_ITERS_LIMIT passes. Result_Lines and Indexes run in parallel,
    /// with Indexes holding each line's position in Lines, and onSheet marks which lines of Lines
    /// are in use. Ostatok starts as ostatok and changes by B plus the width of each line removed
    /// or added.
    /// </summary>
    public void Sort_Lines_Vertical(List<OldModel.Line2D> Result_Lines, List<int> Indexes, List<OldModel.Line2D> Lines, int ostatok, int Minimal_W, out int Ostatok)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;
        bool check = false;
        int Iters = 0;
        Ostatok = ostatok;
        Debug.Log("Sort VERT Lines Count " + Lines.Count.ToString());
        while (!check && Iters < LINES_SORT_ITERS_LIMIT)
        {
            Iters++;
            bool temp = false;
            int max_i = -1;
            int max_i2 = -1;
            int[] Zamena = null;
            long Sq = 0;

            // Every pair of lines on the sheet is tried, and the best swap over all pairs is
            // applied after the scan, so one pass changes at most one pair.
            for (int i = 0; i < Result_Lines.Count - 1; i++)
            {
                for (int i2 = i + 1; i2 < Result_Lines.Count; i2++)
                {
                    // The two lines are flagged off the sheet only during this test, so
                    // Find_Zamena_Lines_Vertical may reuse them in a replacement; the flags are
                    // set back afterwards.
                    Result_Lines[i].onSheet = false;
                    Result_Lines[i2].onSheet = false;
                    // The width free if both lines were taken out: e.g. Ostatok 50, B 4, widths
                    // 200 and 150 give 50 + 4 + 200 + 4 + 150 = 408.
                    int Space = Ostatok + B + Result_Lines[i].W + B + Result_Lines[i2].W;
                    int[] Temp_Zamena = Find_Zamena_Lines_Vertical(Lines, Space, Minimal_W, out temp);
                    if (Indexes[i] != Temp_Zamena[0] || Indexes[i2] != Temp_Zamena[1] || Temp_Zamena[2] != -1)// Если такая замена АБСОЛЮТНО идентична заменяемым линиям, то нет смысла вообще как то проверять .
                    {
                        int d = Result_Lines[i].W + Result_Lines[i2].W;
                        long s = Result_Lines[i].Content_Sq + Result_Lines[i2].Content_Sq;
                        int d2 = 0;
                        long s2 = 0;
                        for (int I = 0; I < 3; I++)
                        {
                            if (Temp_Zamena[I] != -1)
                            {
                                s2 += Lines[Temp_Zamena[I]].Content_Sq;
                                d2 += Lines[Temp_Zamena[I]].W;
                            }
                        }
                        // A replacement qualifies only if it loses neither width nor content area,
                        // and among qualifying pairs the largest replacement area s2 wins.
                        if ((d2 >= d && s2 >= s))
                        {
                            // On equal area, a later pair wins only when its replacement width
                            // exceeds the combined width of the lines currently chosen for
                            // removal.
                            if ((s2 > Sq || (s2 == Sq && ((d2 - Result_Lines[max_i].W - Result_Lines[max_i2].W) > 0))))
                            {
                                max_i = i;
                                max_i2 = i2;
                                Zamena = Temp_Zamena;
                                Sq = s2;
                            }
                        }
                    }
                    Result_Lines[i].onSheet = true;
                    Result_Lines[i2].onSheet = true;
                }
            }
            if (max_i != -1 && max_i2 != -1)
            {
                Debug.Log("ZAMENA VERT");
                // Applying the swap: the freed width returns to Ostatok first, then each added
                // line costs B plus its width. Continuing the example, adding lines of 250 and 150
                // leaves 408 - 254 - 154 = 0.
                Ostatok = Ostatok + B + Result_Lines[max_i].W + B + Result_Lines[max_i2].W;
                Result_Lines[max_i].onSheet = false;
                Result_Lines[max_i2].onSheet = false;
                Result_Lines.Remove(Result_Lines[max_i]);
                // max_i is less than max_i2 by the loop bounds, so after the first removal the
                // second line sits one slot lower; the same holds for Indexes.
                Result_Lines.Remove(Result_Lines[max_i2 - 1]);
                Indexes.RemoveAt(max_i);
                Indexes.RemoveAt(max_i2 - 1);

                for (int I = 0; I < 3; I++)
                {
                    if (Zamena[I] != -1)
                    {
                        Result_Lines.Add(Lines[Zamena[I]]);
                        Indexes.Add(Zamena[I]);
                        Lines[Zamena[I]].onSheet = true;
                        Ostatok = Ostatok - B - Lines[Zamena[I]].W;
                    }
                }

            }
            else
            {
                // No qualifying swap was found in this pass, so the loop ends before the limit.
                check = true;
            }
        }
        CT.SORT_LINES_VERT_TIME += (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.SORT_LINES_VERT_COUNT++;
    }
    /// <summary>
    /// The same swap search as Sort_Lines_Vertical, measured in line length L instead of width,
    /// using Find_Zamena_Lines_Horizon and Minimal_L.
    /// </summary>
    public void Sort_Lines_Horizon(List<OldModel.Line2D> Result_Lines, List<int> Indexes, List<OldModel.Line2D> Lines, int ostatok, int Minimal_L, out int Ostatok)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;
        Debug.Log("Sort HOR Lines Count " + Lines.Count.ToString());
        bool check = false;
        int Iters = 0;
        Ostatok = ostatok;
        while (!check && Iters < LINES_SORT_ITERS_LIMIT)
        {
            Iters++;
            bool temp = false;
            int max_i = -1;
            int max_i2 = -1;
            int[] Zamena = null;
            long Sq = 0;

            for (int i = 0; i < Result_Lines.Count - 1; i++)
            {
                for (int i2 = i + 1; i2 < Result_Lines.Count; i2++)
                {
                    Result_Lines[i].onSheet = false;
                    Result_Lines[i2].onSheet = false;
                    // The length free if both lines were taken out, each having cost B plus its
                    // length.
                    int Space = Ostatok + B + Result_Lines[i].L + B + Result_Lines[i2].L;
                    int[] Temp_Zamena = Find_Zamena_Lines_Horizon(Lines, Space, Minimal_L, out temp);
                    if (Indexes[i] != Temp_Zamena[0] || Indexes[i2] != Temp_Zamena[1] || Temp_Zamena[2] != -1)// Если такая замена АБСОЛЮТНО идентична заменяемым линиям, то нет смысла вообще как то проверять .
                    {
                        int d = Result_Lines[i].L + Result_Lines[i2].L;
                        long s = Result_Lines[i].Content_Sq + Result_Lines[i2].Content_Sq;
                        int d2 = 0;
                        long s2 = 0;


                        for (int I = 0; I < 3; I++)
                        {
                            if (Temp_Zamena[I] != -1)
                            {
                                s2 += Lines[Temp_Zamena[I]].Content_Sq;
                                d2 += Lines[Temp_Zamena[I]].L;
                            }
                        }
                        if (d2 >= d && s2 >= s)
                        {
                            if (s2 > Sq || (s2 == Sq && ((d2 - Result_Lines[max_i].L - Result_Lines[max_i2].L) > 0)))
                            {
                                max_i = i;
                                max_i2 = i2;
                                Zamena = Temp_Zamena;
                                Sq = s2;
                            }
                        }

                    }
                    Result_Lines[i].onSheet = true;
                    Result_Lines[i2].onSheet = true;
                }
            }
            if (max_i != -1 && max_i2 != -1)
            {
                Debug.Log("ZAMENA HOR");
                Ostatok = Ostatok + B + Result_Lines[max_i].L + B + Result_Lines[max_i2].L;
                Result_Lines[max_i].onSheet = false;
                Result_Lines[max_i2].onSheet = false;
                Result_Lines.Remove(Result_Lines[max_i]);
                // max_i2 - 1 because removing max_i first shifts the later line down by one.
                Result_Lines.Remove(Result_Lines[max_i2 - 1]);
                Indexes.RemoveAt(max_i);
                Indexes.RemoveAt(max_i2 - 1);

                for (int I = 0; I < 3; I++)
                {
                    if (Zamena[I] != -1)
                    {
                        Result_Lines.Add(Lines[Zamena[I]]);
                        Indexes.Add(Zamena[I]);
                        Lines[Zamena[I]].onSheet = true;
                        Ostatok = Ostatok - B - Lines[Zamena[I]].L;
                    }
                }

            }
            else
            {
                check = true;
            }
        }
        CT.SORT_LINES_HOR_TIME += (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.SORT_LINES_HOR_COUNT++;
    }
    /// <summary>
    /// Tries every single line, pair and triple from Lines not flagged onSheet whose widths, with B
    /// between them, fit in WO. It returns the indices of the widest combination, with unused slots
    /// -1. At equal total width a later combination wins when its content area is at least the
    /// current one's. check reports whether anything fitted.
    /// </summary>
    private int[] Find_Zamena_Lines_Vertical(List<OldModel.Line2D> Lines, int WO, int Minimal_W, out bool check)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;
        int[] result = new int[3] { -1, -1, -1 };
        check = false;
        int MAX_W = 0;
        for (int i = 0; i < Lines.Count; i++)
        {
            int temp_W = Lines[i].W;
            if (!Lines[i].onSheet && WO >= temp_W)
            {
                if (temp_W > MAX_W)
                {
                    result[0] = i;
                    result[1] = -1;
                    result[2] = -1;
                    MAX_W = temp_W;
                    check = true;
                }
                else if (temp_W == MAX_W)
                {
                    long s = 0;
                    for (int i2 = 0; i2 < 3; i2++)
                    {
                        if (result[i2] != -1)
                        {
                            s = s + Lines[result[i2]].Content_Sq;
                        }
                    }
                    if (Lines[i].Content_Sq >= s)
                    {
                        result[0] = i;
                        result[1] = -1;
                        result[2] = -1;
                        MAX_W = temp_W;
                        check = true;
                    }
                }
                // A second line is tried only if Minimal_W more still fits after B, and a third
                // only with room for B plus Minimal_W after two. Example: WO 408, B 4, Minimal_W
                // 100, free widths 250, 150 and 120: the pair 250 + 150 needs 404 and wins with
                // 400, and no triple is tried since 408 - 404 - 4 < 100.
                if ((WO - temp_W - B - Minimal_W >= 0))
                {
                    for (int i2 = i + 1; i2 < Lines.Count; i2++)
                    {
                        int temp2_W = Lines[i2].W;
                        if (!Lines[i2].onSheet && WO >= temp2_W)
                        {
                            if ((WO - temp_W - B - temp2_W >= 0))
                            {
                                if ((temp_W + temp2_W - MAX_W > 0))
                                {
                                    result[0] = i;
                                    result[1] = i2;
                                    result[2] = -1;
                                    MAX_W = temp_W + temp2_W;
                                    check = true;
                                }
                                else if (temp_W + temp2_W - MAX_W == 0)
                                {
                                    long s = 0;
                                    for (int i3 = 0; i3 < 3; i3++)
                                    {
                                        if (result[i3] != -1)
                                        {
                                            s = s + Lines[result[i3]].Content_Sq;
                                        }
                                    }
                                    if ((Lines[i].Content_Sq + Lines[i2].Content_Sq - s >= 0))
                                    {
                                        result[0] = i;
                                        result[1] = i2;
                                        result[2] = -1;
                                        MAX_W = temp_W + temp2_W;
                                        check = true;
                                    }
                                }
                            }
                            if (((WO - temp_W - B - temp2_W - B - Minimal_W) >= 0))
                            {
                                for (int i3 = i2 + 1; i3 < Lines.Count; i3++)
                                {
                                    int temp3_W = Lines[i3].W;
                                    if (!Lines[i3].onSheet && WO >= temp3_W)
                                    {
                                        if ((WO - temp_W - B - temp2_W - B - temp3_W) >= 0)
                                        {
                                            if ((temp_W + temp2_W + temp3_W - MAX_W > 0))
                                            {
                                                result[0] = i;
                                                result[1] = i2;
                                                result[2] = i3;
                                                MAX_W = temp_W + temp2_W + temp3_W;
                                                check = true;
                                            }
                                            else if (temp_W + temp2_W + temp3_W - MAX_W == 0)
                                            {
                                                long s = 0;
                                                for (int i4 = 0; i4 < 3; i4++)
                                                {
                                                    if (result[i4] != -1)
                                                    {
                                                        s = s + Lines[result[i4]].Content_Sq;
                                                    }
                                                }
                                                if (((Lines[i].Content_Sq + Lines[i2].Content_Sq + Lines[i3].Content_Sq - s) >= 0))
                                                {
                                                    result[0] = i;
                                                    result[1] = i2;
                                                    result[2] = i3;
                                                    MAX_W = temp_W + temp2_W + temp3_W;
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
        CT.ZAMENA_LINES_TIME += (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.ZAMENA_LINES_COUNT++;
        return result;
    }
    /// <summary>
    /// Length counterpart of Find_Zamena_Lines_Vertical: the same single, pair and triple search
    /// over lines not on the sheet. It maximizes total L within LO with B between lines, breaks
    /// ties by content area, and gates extension by Minimal_L.
    /// </summary>
    private int[] Find_Zamena_Lines_Horizon(List<OldModel.Line2D> Lines, int LO, int Minimal_L, out bool check)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;
        int[] result = new int[3] { -1, -1, -1 };
        check = false;
        int MAX_L = 0;
        for (int i = 0; i < Lines.Count; i++)
            if (!Lines[i].onSheet && LO >= Lines[i].L)
            {
                int temp_length = Lines[i].L;
                if (temp_length > MAX_L)
                {
                    result[0] = i;
                    result[1] = -1;
                    result[2] = -1;
                    MAX_L = temp_length;
                    check = true;
                }
                else if (temp_length == MAX_L)
                {
                    long s = 0;
                    for (int i2 = 0; i2 < 3; i2++)
                    {
                        if (result[i2] != -1)
                        {
                            s = s + Lines[result[i2]].Content_Sq;
                        }
                    }
                    if (Lines[i].Content_Sq >= s)
                    {
                        result[0] = i;
                        result[1] = -1;
                        result[2] = -1;
                        MAX_L = temp_length;
                        check = true;
                    }
                }
                if ((LO - temp_length - B - Minimal_L >= 0))
                {
                    for (int i2 = i + 1; i2 < Lines.Count; i2++)
                    {
                        int temp2_length = Lines[i2].L;
                        if ((!Lines[i2].onSheet && LO >= temp2_length))
                        {

                            if ((LO - temp_length - B - temp2_length >= 0))
                            {
                                if ((temp_length + temp2_length - MAX_L > 0))
                                {
                                    result[0] = i;
                                    result[1] = i2;
                                    result[2] = -1;
                                    MAX_L = temp_length + temp2_length;
                                    check = true;
                                }
                                else if (temp_length + temp2_length - MAX_L == 0)
                                {
                                    long s = 0;
                                    for (int i3 = 0; i3 < 3; i3++)
                                    {
                                        if (result[i3] != -1)
                                        {
                                            s = s + Lines[result[i3]].Content_Sq;
                                        }
                                    }
                                    if ((Lines[i].Content_Sq + Lines[i2].Content_Sq - s >= 0))
                                    {
                                        result[0] = i;
                                        result[1] = i2;
                                        result[2] = -1;
                                        MAX_L = temp_length + temp2_length;
                                        check = true;
                                    }
                                }
                            }
                            if (LO - temp_length - B - temp2_length - B - Minimal_L >= 0)
                            {
                                for (int i3 = i2 + 1; i3 < Lines.Count; i3++)
                                {
                                    int temp3_length = Lines[i3].L;
                                    if ((!Lines[i3].onSheet && LO >= temp3_length))
                                    {
                                        if ((LO - temp_length - B - temp2_length - B - temp3_length >= 0))
                                        {
                                            if ((temp_length + temp2_length + temp3_length - MAX_L > 0))
                                            {
                                                result[0] = i;
                                                result[1] = i2;
                                                result[2] = i3;
                                                MAX_L = temp_length + temp2_length + temp3_length;
                                                check = true;
                                            }
                                            else if (temp_length + temp2_length + temp3_length - MAX_L == 0)
                                            {
                                                long s = 0;
                                                for (int i4 = 0; i4 < 3; i4++)
                                                {
                                                    if (result[i4] != -1)
                                                    {
                                                        s = s + Lines[result[i4]].Content_Sq;
                                                    }
                                                }
                                                if ((Lines[i].Content_Sq + Lines[i2].Content_Sq + Lines[i3].Content_Sq - s >= 0))
                                                {
                                                    result[0] = i;
                                                    result[1] = i2;
                                                    result[2] = i3;
                                                    MAX_L = temp_length + temp2_length + temp3_length;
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
        CT.ZAMENA_LINES_TIME += (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.ZAMENA_LINES_COUNT++;
        return result;
    }
    /// <summary>
    /// Makes a new Line2D from LINE's constructor arguments, assigns it LINE's PartIDs, Parts_Crds
    /// and Parts_Sq, and writes the rest's size and corner field by field into the new line's Rest.
    /// Childs and other members are not assigned here.
    /// </summary>
    public OldModel.Line2D CopyLine(OldModel.Line2D LINE)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;
        OldModel.Line2D l = new OldModel.Line2D(LINE.Node_Line, LINE.Parent, LINE.REZ, LINE.L, LINE.W, LINE.local_crd);
        l.PartIDs = LINE.PartIDs;
        l.Parts_Crds = LINE.Parts_Crds;
        l.Parts_Sq = LINE.Parts_Sq;
        l.Rest.L = LINE.Rest.L; //10
        l.Rest.W = LINE.Rest.W; //90
        l.Rest.Crd.X = LINE.Rest.Crd.X;
        l.Rest.Crd.Y = LINE.Rest.Crd.Y;


        CT.COPY_LINE_TIME = CT.COPY_LINE_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.COPY_LINE_COUNT++;
        return l;
    }
    /// <summary>
    /// Releases the placements of a line tree by lowering Placed once per id, decoding turned ids.
    /// With All false the line's own parts are kept and only its descendants are released, because
    /// children are processed with All true. Calling SET_ON_Parts_in_Line with the same arguments
    /// on the unchanged tree restores the counts.
    /// </summary>
    public void SET_OFF_Parts_in_Line(OldModel.Line2D line, bool All)
    {
        if (All)
        {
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

        for (int i = 0; i < line.Childs.Count; i++)
        {
            SET_OFF_Parts_in_Line(line.Childs[i], true);
        }
    }
    /// <summary>
    /// Inverse of SET_OFF_Parts_in_Line: raises Placed for the same ids, with the same All rule for
    /// the top line and full recursion into children.
    /// </summary>
    public void SET_ON_Parts_in_Line(OldModel.Line2D line, bool All)
    {
        if (All)
        {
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
        for (int i = 0; i < line.Childs.Count; i++)
        {
            SET_ON_Parts_in_Line(line.Childs[i], true);
        }
    }
    
    /// <summary>
    /// Builds the ordered list of part ids to lay along a line of LineLength. FIX is modified: the
    /// chosen ids are removed from it and swapped-out ids are appended to it. A greedy pass first
    /// takes ids in FIX order while they fit. Up to PARTS_SORT_LIMIT passes then swap two chosen
    /// parts for one to three from FIX that fill more length, and the list is finally sorted with
    /// the largest along size first. The along size is LD for Horizon and WD otherwise.
    /// </summary>
    public List<int> Get_Start_Parts_for_Line(List<int> FIX, int LineLength, int Min_Length, OldModel.CutDirection Rez)
    {
        double start=DateTime.Now.TimeOfDay.TotalMilliseconds;
        List<int> Parts_for_Line = new List<int>();
        int Ostatok = LineLength;
        for (int i = 0; i < FIX.Count; i++)
        {
            int ID, LD, WD;
            int tes;
            Get_ID_LD_WD(FIX[i], out ID, out LD, out WD);
            tes = LD;
            if (Rez == OldModel.CutDirection.Vertical)
            {
                tes = WD;
            }
            // Each taken part costs its size plus B. E.g. LineLength 1000, B 4, sizes 500 and 496:
            // 1000 - 504 = 496, then 496 - 500 = -4.
            if (Ostatok >= tes)
            {
                Ostatok = Ostatok - tes - B;
                Parts_for_Line.Add(FIX[i]);
                FIX.RemoveAt(i);
                i--;
                if (Ostatok < Min_Length)
                {
                    // Ends the greedy pass once less than Min_Length remains.
                    i = FIX.Count;
                }
            }
        }
        //SORT Parts_for_Line // Position change
        bool checK = false;
        int iters = 0;
        while (!checK && iters < PARTS_SORT_LIMIT)
        {
            iters++;
            long rez_Length = 0;
            bool tem = false;
            int to_first2 = -1;
            int to_second2 = -1;
            int rez2 = 0;
            int second2 = 0;
            int[] Zam = null;
            for (int i = 0; i < Parts_for_Line.Count - 1; i++)
            {
                for (int i2 = i + 1; i2 < Parts_for_Line.Count; i2++)
                {
                    // Both chosen parts are appended to FIX for this test, so the replacement
                    // search may pick them again; the two RemoveAt calls at the end of the inner
                    // loop drop them.
                    FIX.Add(Parts_for_Line[i]);
                    FIX.Add(Parts_for_Line[i2]);
                    int ID1, LD1, WD1;
                    Get_ID_LD_WD(Parts_for_Line[i], out ID1, out LD1, out WD1);
                    int ID2, LD2, WD2;
                    Get_ID_LD_WD(Parts_for_Line[i2], out ID2, out LD2, out WD2);
                    int iii = LD1;
                    int iii2 = LD2;
                    if (Rez == OldModel.CutDirection.Vertical)
                    {
                        iii = WD1;
                        iii2 = WD2;
                    }
                    int space = Ostatok + B + iii + B + iii2;
                    // max_L is the pair's own length, so Find_Zamena_PARTS reports only a
                    // combination longer than the pair it would replace.
                    int[] zam = Find_Zamena_PARTS(FIX, space, (iii + iii2), Min_Length, Rez, out tem);
                    if (tem)
                    {
                        int drez = 0;

                        for (int I = 0; I < zam.Length; I++)
                        {
                            if (zam[I] != -1)
                            {
                                int ID, LD, WD;
                                Get_ID_LD_WD(FIX[zam[I]], out ID, out LD, out WD);
                                int i_L = LD;
                                if (Rez == OldModel.CutDirection.Vertical)
                                {
                                    i_L = WD;
                                }
                                // drez charges B plus size for each replacement part, the same
                                // cost as the greedy pass, and the pair whose replacement is
                                // longest wins.
                                drez = drez + B + i_L;
                            }
                        }
                        if (drez > rez_Length)
                        {   
                            to_first2 = i;
                            to_second2 = i2;
                            rez2 = iii;
                            second2 = iii2;
                            Zam = zam;
                            rez_Length = drez;
                        }
                    }
                    FIX.RemoveAt(FIX.Count - 1);
                    FIX.RemoveAt(FIX.Count - 1);
                }
            }
            if (to_first2 != -1 && to_second2 != -1)
            {

                // The pair is appended to FIX in the same order as during the search, so the
                // indices in Zam, which may point at those last two slots, still name the same
                // entries.
                FIX.Add(Parts_for_Line[to_first2]);
                FIX.Add(Parts_for_Line[to_second2]);
                Parts_for_Line.RemoveAt(to_first2);
                Parts_for_Line.RemoveAt(to_second2 - 1);
                Ostatok = Ostatok + B + rez2 + B + second2;
                for (int I = 0; I < Zam.Length; I++)
                {
                    if (Zam[I] != -1)
                    {
                        Parts_for_Line.Add(FIX[Zam[I]]);

                        int ID, LD, WD;
                        Get_ID_LD_WD(FIX[Zam[I]], out ID, out LD, out WD);
                        int _lD = LD;
                        if (Rez == OldModel.CutDirection.Vertical)
                        {
                            _lD = WD;
                        }
                        Ostatok = Ostatok - B - _lD;
                    }
                }
                int Shag = 0;
                for (int I = 0; I < Zam.Length; I++)
                {
                    if (Zam[I] != -1)
                    {
                        // Zam indices are ascending (i < i2 < i3), so each removal shifts the
                        // later ones down by one, and Shag counts removals to compensate. The
                        // replacement ids were copied into Parts_for_Line above, while the indices
                        // still held.
                        FIX.RemoveAt(Zam[I] - Shag);
                        Shag++;
                    }
                }
            }
            else
            {
                checK = true;
            }
        }

        //Sort Parts by size
        for (int i = 0; i < Parts_for_Line.Count - 1; i++)
        {
            // Exchange sort by along size, largest first; the loop re-reads element i after each
            // swap through the i2 comparison only, so LD11/WD11 are those of the element first
            // seen at i.
            int ID11, LD11, WD11;
            Get_ID_LD_WD(Parts_for_Line[i], out ID11, out LD11, out WD11);
            for (int i2 = i + 1; i2 < Parts_for_Line.Count; i2++)
            {
                int ID22, LD22, WD22;
                Get_ID_LD_WD(Parts_for_Line[i2], out ID22, out LD22, out WD22);

                int iii = LD11;
                int iii2 = LD22;
                if (Rez == OldModel.CutDirection.Vertical)
                {
                    iii = WD11;
                    iii2 = WD22;
                }
                if (iii2 > iii)
                {
                    int int_swap;
                    int_swap = Parts_for_Line[i2];
                    Parts_for_Line[i2] = Parts_for_Line[i];
                    Parts_for_Line[i] = int_swap;
                }
            }
        }


        CT.START_PARTS_TIME = CT.START_PARTS_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.START_PARTS_COUNT++;
        return Parts_for_Line;
    }
    /// <summary>
    /// Searches positions in Fix for one, two or three entries whose along sizes, with B between
    /// them, fit in Space and whose total is strictly greater than the max_L passed in, keeping the
    /// largest total found. It returns their positions (ascending, unused slots -1) and sets check
    /// when any combination beat the threshold. Entries are chosen by position, so an id listed
    /// more than once in Fix can appear more than once in a combination.
    /// </summary>
    public int[] Find_Zamena_PARTS(List<int> Fix, int Space, int max_L, int Minimal_L, OldModel.CutDirection Rez, out bool check)
    {
        double start = DateTime.Now.TimeOfDay.TotalMilliseconds;
        int[] result = new int[3] { -1, -1, -1 };
        check = false;
        int l, l2, l3;
        for (int i = 0; i < Fix.Count; i++)
        {
            int ID, Size;
            Get_ID_LD_WD_FIX(Fix, i, Rez, out ID, out l, out Size);
            if (Space >= l)
            {
                if (l > max_L)
                {
                    result[0] = i;
                    result[1] = -1;
                    result[2] = -1;
                    max_L = l;
                    check = true;
                }
                // Example: Space 700, B 4, Minimal_L 100, max_L 600, entries 400, 300, 250. The
                // single 400 is not above 600, and 400 + 300 needs 704 and fails. 400 + 250 needs
                // 654 and gives 650, which beats 600, while 300 + 250 gives only 550.
                if ((Space - l - B - Minimal_L >= 0))
                {
                    for (int i2 = i + 1; i2 < Fix.Count; i2++)
                    {
                        int ID2, Size2;
                        Get_ID_LD_WD_FIX(Fix, i2, Rez, out ID2, out l2, out Size2);

                        if (Space - l - B - (l2) >= 0)
                        {
                            if (l + l2 - max_L > 0)
                            {
                                Debug.Log(l.ToString() + "   " + l2.ToString() + "   sum " + (l + l2).ToString() + "  maxL" + max_L.ToString());
                                result[0] = i;
                                result[1] = i2;
                                result[2] = -1;
                                max_L = l + l2;
                                check = true;
                            }
                        }
                        if (Space - l - B - (l2) - B - Minimal_L >= 0)
                        {
                            for (int i3 = i2 + 1; i3 < Fix.Count; i3++)
                            {
                                int ID3, Size3;
                                Get_ID_LD_WD_FIX(Fix, i3, Rez, out ID3, out l3, out Size3);

                                if (Space - l - B - l2 - B - l3 >= 0)
                                {
                                    if (l + l2 + l3 - max_L > 0)
                                    {
                                        Debug.Log(l.ToString() + "   " + l2.ToString() + "  " + l3.ToString() + " sum " + (l + l2 + l3).ToString() + "  maxL" + max_L.ToString());
                                        result[0] = i;
                                        result[1] = i2;
                                        result[2] = i3;
                                        max_L = l + l2 + l3;
                                        check = true;
                                    }
                                }
                            }
                        }
                        
                    }
                }
            }
        }
        CT.ZAMENA_PARTS_TIME = CT.ZAMENA_PARTS_TIME + (DateTime.Now.TimeOfDay.TotalMilliseconds - start) / 1000;
        CT.ZAMENA_PARTS_COUNT++;
        return result;
    }

    /// <summary>
    /// Decodes Fix[i_Fix] and returns its size along the cut in size and across it in size2: LD and
    /// WD for Horizon, swapped for any other direction.
    /// </summary>
    private void Get_ID_LD_WD_FIX(List<int> Fix, int i_Fix, OldModel.CutDirection Rez, out int ID, out int size, out int size2)
    {
        int s, w;
        Get_ID_LD_WD(Fix[i_Fix], out ID, out s, out w);
        if (Rez == OldModel.CutDirection.Horizon)
        {
            size = s;
            size2 = w;
        }
        else
        {
            size = w;
            size2 = s;
        }
    }


}
