/*
 * Lays out rectangular parts from an Order onto free rectangles cut from full sheets and from
 * stocked offcuts, using guillotine splits with a blade allowance. GetMaps resets or reopens the
 * placement state and then dispatches to OldAlgoritm or Optimum2. Both loops repeat the same
 * cycle: take the smallest open free rectangle that can still hold a part, place parts at its
 * corner through DetaltoList, and open a new sheet or offcut when no such rectangle is left.
 * Optimum2 first simulates the two possible splits in Search2, using the per-part i1 counters as
 * temporary reservations that clearI wipes. All results live in the Order itself (NSnips, Coords,
 * counters); the only class-level state is the static PartsCount, which each entry point refreshes
 * before its loop.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using System.Net.Http;
using Newtonsoft.Json;

/// <summary>
/// Nearly every method is static and works by mutating the Order passed in. Part choices are passed
/// around as one int: i for part i in its own orientation, (-i - 2) for part i turned 90 degrees,
/// and -1 for nothing; for example part 3 turned is -5, and (-5 * -1) - 2 gives 3 back.
/// </summary>
public class CutMethods
{
    #region Основные методы
    
    /// <summary>
    /// Метод на разметку отклечки. Выбор разных алгоритмов разметки.
    /// </summary>
    /// <param name="alg">Номер алгоритма</param>
    /// <param name="o">Входной лист</param>
    /// <param name="CUT_ALL">Указатель на раскройку</param>
    public static void GetMaps2(int alg,Order o, bool CUT_ALL)
    {
        // Overwrites the shared static PartsCount, the same field GetMaps and the algorithms
        // reassign.
        PartsCount = Sk_Utils.GetPartsCount(o);
        List<Piece2D> Pieces;

        #region Сброс нераскроеного
        // A full recut throws away every free rectangle and every placement. Each copy goes back
        // to X = Y = -1, off sheet, and each offcut's usage counters go back to zero.
        if (CUT_ALL)
        {
            o.NSnips.Clear();
            o.PartsPlased = 0;
            o.SheetCount = 0;
            o.UsedSnipsCount = 0;

            for (int i = 0; i < o.Parts.Count; i++)
            {
                o.Parts[i].nPlased = 0;
                // Walks Amount entries, so every part's Coords must hold at least Amount items.
                for (int j = 0; j < o.Parts[i].Amount; j++)
                {
                    o.Parts[i].Coords[j].isTurn = false;
                    o.Parts[i].Coords[j].list = 0;
                    o.Parts[i].Coords[j].nlist = 0;
                    o.Parts[i].Coords[j].onList = false;
                    o.Parts[i].Coords[j].X = -1;
                    o.Parts[i].Coords[j].Y = -1;
                }
            }
            for (int i = 0; i < o.Snips.Count; i++)
            {
                o.Snips[i].nCutted = 0;
                o.Snips[i].nDrawed = 0;
            }
        }
        else
        {
            // A partial run keeps the existing free rectangles and only clears their full flags.
            // Find_Small_Snip_OLD sets those flags again for rectangles that turn out to be
            // useless.
            for (int i = 0; i < o.NSnips.Count; i++)
            {
                o.NSnips[i].full = false;
            }
        }
        #endregion

        Pieces = new List<Piece2D>();

        #region Зополнение массивов по каждой детали
        // Only parts with a positive Amount get a working entry. Its Qty is what is still left to
        // place, so Amount 5 with nPlased 2 gives Qty 3.
        for (int i = 0; i < o.Parts.Count; i++)
        {
            if (o.Parts[i].Amount > 0)
            {
                Piece2D P = new Piece2D();
                P.ind = i;
                P.L = o.Parts[i].Length_U;
                P.W = o.Parts[i].Width_U;
                P.Qty = o.Parts[i].Amount - o.Parts[i].nPlased;
                P.Cutted = 0;
                P.X = -1;
                P.Y = -1;
                P.isTurned = false;
                P.Turn = o.Parts[i].Turn;
                P.Sq = P.L * P.W;
                Pieces.Add(P);
            }
        }
        #endregion

    }

    private OldModel.Sheet2D GetSheet_Length(int Length, int Width, List<Piece2D> iPieces, CutPar cutPar)
    {
        return null;
    }
    /// <summary>
    /// Picks, among pieces with Cutted &lt; Qty that fit an LO x WO area, the one whose extent
    /// across the width (its W in the chosen orientation) is largest, with ties going to the larger
    /// Sq. The result uses the usual index encoding, so a turned piece 2 comes back as -4, and -1
    /// means nothing fits.
    /// </summary>
    int Get_Piece_Length(int LO, int WO, List<Piece2D> Pieces)
    {
        int id = -1;
        long Sq_Max = 0;
        int W_Max = 0;

        for (int i = 0; i < Pieces.Count; i++)
        {
            if (Pieces[i].Cutted < Pieces[i].Qty)
            {

                // A piece fits if it fits as is, or if it may turn (Turn) and fits with its sides
                // swapped.
                if ((LO >= Pieces[i].L && WO >= Pieces[i].W) || (Pieces[i].Turn && LO >= Pieces[i].W && WO >= Pieces[i].L))
                {
                    if (!Pieces[i].Turn)
                    {
                        if (Pieces[i].W > W_Max)
                        {
                            Sq_Max = Pieces[i].Sq;
                            W_Max = Pieces[i].W;
                            id = i;
                        }
                        else
                        {
                            if (Pieces[i].W == W_Max)
                            {
                                if (Sq_Max < Pieces[i].Sq)
                                {
                                    Sq_Max = Pieces[i].Sq;
                                    W_Max = Pieces[i].W;
                                    id = i;
                                }
                            }
                        }
                    }
                    else
                    {
                        int LPO = Pieces[i].W;
                        bool turned = false;
                        // When a turnable piece fits both ways, the orientation with the smaller
                        // width is taken. For example, a 300 x 500 piece in a 1000 x 1000 area is
                        // turned so that its width becomes 300.
                        if ((LO >= Pieces[i].L && WO >= Pieces[i].W) && (LO >= Pieces[i].W && WO >= Pieces[i].L))
                        {
                            if (Pieces[i].W > Pieces[i].L)
                            {
                                LPO = Pieces[i].L;
                                turned = true;
                            }
                        }
                        else
                        {
                            if ((LO >= Pieces[i].L && WO >= Pieces[i].W))
                            {
                                LPO = Pieces[i].W;
                                turned = false;
                            }
                            else if ((LO >= Pieces[i].W && WO >= Pieces[i].L))
                            {
                                LPO = Pieces[i].L;
                                turned = true;
                            }
                        }

                        // Turned and unturned candidates compete on the same W_Max and Sq_Max, and
                        // equal widths are settled by strictly larger area.
                        if (LPO > W_Max)
                        {
                            Sq_Max = Pieces[i].Sq;
                            W_Max = LPO;
                            if (turned)
                                id = (-1 * i) - 2;
                            else
                                id = i;
                        }
                        else
                        {
                            if (LPO == W_Max)
                            {
                                if (Sq_Max < Pieces[i].Sq)
                                {
                                    Sq_Max = Pieces[i].Sq;
                                    W_Max = LPO;
                                    if (turned)
                                        id = (-1 * i) - 2;
                                    else
                                        id = i;
                                }
                            }
                        }
                    }
                }
            }
        }
        return id;
    }


    public static Order GetMaps(int alg, Order o, bool CUT_ALL)
    {
        // Unlike GetMaps2, this entry point uses the class's own GetPartsCount, which is the sum
        // of Amount over all parts.
        PartsCount = GetPartsCount(o);
        #region Сброс нераскроеного
        if (CUT_ALL)
        {
            o.NSnips.Clear();
            o.PartsPlased = 0;
            o.SheetCount = 0;
            o.UsedSnipsCount = 0;

            for (int i = 0; i < o.Parts.Count; i++)
            {
                o.Parts[i].nPlased = 0;
                for (int j = 0; j < o.Parts[i].Amount; j++)
                {
                    o.Parts[i].Coords[j].isTurn = false;
                    o.Parts[i].Coords[j].list = 0;
                    o.Parts[i].Coords[j].nlist = 0;
                    o.Parts[i].Coords[j].onList = false;
                    o.Parts[i].Coords[j].X = -1;
                    o.Parts[i].Coords[j].Y = -1;
                }
            }
            for (int i = 0; i < o.Snips.Count; i++)
            {
                o.Snips[i].nCutted = 0;
                o.Snips[i].nDrawed = 0;
            }
        }
        else
        {
            for (int i = 0; i < o.NSnips.Count; i++)
            {
                o.NSnips[i].full = false;
            }
        }
        #endregion
        #region Выбор алгоритма
        // Cases 1 and 2 run the same greedy routine with its flag false or true, and case 3 runs
        // the lookahead routine. Any other alg value returns the Order with only the reset
        // applied.
        switch (alg)
        {
            case 2:
                o = OldAlgoritm(o, true);
                break;
            case 1:
                o = OldAlgoritm(o, false);
                break;
            case 3:
                o = Optimum2(o);
                break;
        }
        #endregion
        return o;
    }
    #endregion

    #region Старый алгоритм
    /// <summary>
    /// Total copies to place; the main loops stop once o.PartsPlased reaches it.
    /// </summary>
    static int PartsCount = 0;
    /// <summary>
    /// Starting upper bound for the smallest-area searches. Find_Small_Snip_OLD uses strict &lt;,
    /// so a free rectangle of this area or more is never selected there.
    /// </summary>
    static long MaxSnipSq = 1000000000;
    //ищет самый длинный отрезок
    private static Order OldAlgoritm(Order o,bool alg)
    {
        PartsCount = GetPartsCount(o);
        // Must run before any Find_Small_Snip_OLD call, because that search filters rectangles by
        // o.MinLength and o.MinWidth.
        SetMinimals(o);

        #region врезка в обрезки
        // Stocked offcuts are used before any new full sheet is opened.
        if (o.Snips.Count > 0)
            o = SnipsCut(o);
        #endregion

        while (o.PartsPlased < PartsCount)
        {
            int iSmallSnip = Find_Small_Snip_OLD(o);
            if (iSmallSnip == -1)
            {
                // No open rectangle is left, so the loop checks whether any remaining part fits a
                // fresh sheet's inner area, meaning sheet size minus padding on both sides (for
                // example 2800 x 2070 with padding 10 gives 2780 x 2050). If nothing fits, the
                // loop stops with parts unplaced rather than adding empty sheets forever.
                if (!SimpleFindPart_OLD(o, o.parameters.ListLength_U - o.parameters.Padding_U * 2, o.parameters.ListWidth_U - o.parameters.Padding_U * 2))
                    break;
                // The minimums are recomputed after the new sheet, because the set of remaining
                // parts has changed since they were last computed.
                AddListOLD(o);
                SetMinimals(o);
                continue;
            }
            
            // FindLongPart_OLD is evaluated twice per pass, once as the test and once for
            // placement. Each placement shrinks NSnips[iSmallSnip], so the loop ends when nothing
            // fits that rectangle; rectangles split off during filling are picked up by later
            // outer passes.
            while (FindLongPart_OLD(o, iSmallSnip, alg) != -1)
                DetaltoList(o, FindLongPart_OLD(o, iSmallSnip, alg), iSmallSnip, alg); 
        }

        return o;
    }
    /// <summary>
    /// Returns true as soon as any part with copies left fits LO x WO, either as is or turned when
    /// Turn allows it. Setting i to Count is what ends the loop early.
    /// </summary>
    private static bool SimpleFindPart_OLD(Order o, int LO, int WO)
    {
        bool rez = false;
        //основные детали
        List<Part> O_detal = o.Parts;

        for (int i = 0; i < O_detal.Count; i++)
        {
            if (O_detal[i].nPlased < O_detal[i].Amount)
            {
                if ((LO >= O_detal[i].Length_U && WO >= O_detal[i].Width_U))
                {
                    rez = true;
                    i = O_detal.Count;
                }
                else
                {
                    if (O_detal[i].Turn)
                    {
                        if ((LO >= O_detal[i].Width_U && WO >= O_detal[i].Length_U))
                        {
                            rez = true;
                            i = O_detal.Count;
                        }
                    }
                }
            }
        }
        return rez;
    }
    /// <summary>
    /// Chooses the part to place in free rectangle io. With rez true it maximises the extent along
    /// the rectangle's length (Length_U, or Width_U for a turned part); with rez false it maximises
    /// the extent along the width. Ties go to the larger area.
    /// </summary>
    private static int FindLongPart_OLD(Order o, int io, bool rez)
    {
        int id = -1;
        //основные детали
        List<Part> O_detal = o.Parts;

        int LO = o.NSnips[io].Length_U;
        int WO = o.NSnips[io].Width_U;

        int Length_Max = 0;
        long Sq_Max = 0;
        long CurSq;

        // The turned orientation is tried only when the part does not fit as is, so a part that
        // fits both ways is never turned here.
        if (rez)
        {
            for (int i = 0; i < O_detal.Count; i++)
            {
                if (O_detal[i].nPlased < O_detal[i].Amount)
                {
                    if ((LO >= O_detal[i].Length_U && WO >= O_detal[i].Width_U))
                    {
                        if (O_detal[i].Length_U > Length_Max)
                        {
                            Sq_Max = O_detal[i].Length_U * O_detal[i].Width_U;
                            Length_Max = O_detal[i].Length_U;
                            id = i;
                        }
                        else if (O_detal[i].Length_U == Length_Max)
                        {
                            CurSq = O_detal[i].Length_U * O_detal[i].Width_U;
                            if (Sq_Max < CurSq)
                            {
                                Sq_Max = CurSq;
                                Length_Max = O_detal[i].Length_U;
                                id = i;
                            }
                        }
                    }
                    else
                    {
                        if (O_detal[i].Turn)
                        {
                            if ((LO >= O_detal[i].Width_U && WO >= O_detal[i].Length_U))
                            {
                                if (O_detal[i].Width_U > Length_Max)
                                {
                                    Sq_Max = O_detal[i].Length_U * O_detal[i].Width_U;
                                    Length_Max = O_detal[i].Width_U;
                                    // Encodes a turned choice; part 4 turned becomes -6.
                                    id = (-1 * i) - 2;
                                }
                                else if (O_detal[i].Width_U == Length_Max)
                                {
                                    CurSq = O_detal[i].Length_U * O_detal[i].Width_U;
                                    if (Sq_Max < CurSq)
                                    {
                                        Sq_Max = CurSq;
                                        Length_Max = O_detal[i].Width_U;
                                        id = (-1 * i) - 2;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < O_detal.Count; i++)
            {
                if (O_detal[i].nPlased < O_detal[i].Amount)
                {
                    if ((LO >= O_detal[i].Length_U && WO >= O_detal[i].Width_U))
                    {
                        if (O_detal[i].Width_U > Length_Max)
                        {
                            Sq_Max = O_detal[i].Length_U * O_detal[i].Width_U;
                            Length_Max = O_detal[i].Width_U;
                            id = i;
                        }
                        else if (O_detal[i].Width_U == Length_Max)
                        {
                            CurSq = O_detal[i].Length_U * O_detal[i].Width_U;
                            if (Sq_Max < CurSq)
                            {
                                Sq_Max = CurSq;
                                Length_Max = O_detal[i].Width_U;
                                id = i;
                            }
                        }
                    }
                    else
                    {
                        if (O_detal[i].Turn)
                        {
                            if ((LO >= O_detal[i].Width_U && WO >= O_detal[i].Length_U))
                            {
                                if (O_detal[i].Length_U > Length_Max)
                                {
                                    Sq_Max = O_detal[i].Length_U * O_detal[i].Width_U;
                                    Length_Max = O_detal[i].Length_U;
                                    id = (-1 * i) - 2;
                                }
                                else if (O_detal[i].Length_U == Length_Max)
                                {
                                    CurSq = O_detal[i].Length_U * O_detal[i].Width_U;
                                    if (Sq_Max < CurSq)
                                    {
                                        Sq_Max = CurSq;
                                        Length_Max = O_detal[i].Length_U;
                                        id = (-1 * i) - 2;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return id;
    }

    /// <summary>
    /// Returns the open free rectangle with the smallest Sq_U that still fits some remaining part,
    /// or -1. As a side effect it marks as full the rectangles that are below the minimum size, and
    /// the rectangles that fit no part.
    /// </summary>
    private static int Find_Small_Snip_OLD(Order o)
    {
        int iSS = -1;
        long SQ = MaxSnipSq;

        for (int i = 0; i < o.NSnips.Count; i++)
        {
            if (!o.NSnips[i].full && o.NSnips[i].Length_U >= o.MinLength && o.NSnips[i].Width_U >= o.MinWidth)
            {
                long Square = o.NSnips[i].Sq_U;
                // Only rectangles smaller than the best found so far are tested with
                // SimpleFindPart_OLD. A larger rectangle that fits nothing is therefore left
                // unmarked on this pass.
                if (Square < SQ)
                {
                    if (SimpleFindPart_OLD(o, o.NSnips[i].Length_U, o.NSnips[i].Width_U))
                    {
                        SQ = Square;
                        iSS = i;
                    }
                    else
                    {
                        o.NSnips[i].full = true;
                    }
                }
            }
            else
            {
                o.NSnips[i].full = true;
            }
        }
        return iSS;
    }

    /// <summary>
    /// Finds the smallest length and smallest width among parts still to place, starting from the
    /// sheet size; a turnable part feeds both of its sides into both minimums. For example, a
    /// turnable 600 x 400 and a fixed 500 x 450 give 400 and 400. Any rectangle shorter or narrower
    /// than these can hold no remaining part in any allowed orientation, which makes them a cheap
    /// pre-filter.
    /// </summary>
    private static void SetMinimals(Order o)
    {
        int iLength_U = o.parameters.ListLength_U;
        int iWidth_U = o.parameters.ListWidth_U;

        for (int i = 0; i < o.Parts.Count; i++)
        {
            if (o.Parts[i].nPlased < o.Parts[i].Amount)
            {
                if (o.Parts[i].Length_U < iLength_U)
                    iLength_U = o.Parts[i].Length_U;

                if (o.Parts[i].Width_U < iWidth_U)
                    iWidth_U = o.Parts[i].Width_U;

                if (o.Parts[i].Turn)
                {
                    if (o.Parts[i].Length_U < iWidth_U)
                        iWidth_U = o.Parts[i].Length_U;

                    if (o.Parts[i].Width_U < iLength_U)
                        iLength_U = o.Parts[i].Width_U;
                }
            }
        }
        o.MinLength = iLength_U;
        o.MinWidth = iWidth_U;
    }

    private static void AddListOLD(Order o)
    {
        // The new sheet's rectangle starts at (Padding, Padding) and is smaller by twice the
        // padding each way.
        int L = o.parameters.ListLength_U;
        int W = o.parameters.ListWidth_U;
        int C = o.parameters.Padding_U;

        // SheetCount is incremented first, so sheets are numbered from 1; the list value recorded
        // on placed copies is this number, and nlist is -1 for sheets.
        o.SheetCount++;
        CreateNew_NSnip(o, o.SheetCount, -1, C, C, L - C * 2, W - C * 2);
    }
    #endregion
    /// <summary>
    /// осуществляет раскрой
    /// </summary>
    /// <param name="o"></param>
    /// <param name="id"> id самой длинной детали в снипс</param>
    /// <param name="io">id снипса</param>
    /// <param name="dir">указатель - с какой стороны врезать detal</param>
    private static void DetaltoList(Order o, int id, int io, bool dir)
    {
        // Blade_U is the kerf taken out between the part and every leftover piece.
        int _Blade = o.parameters.Blade_U;
        o.PartsPlased++;                //Кол-во раскроенного

        int D_L, D_W;
        // Decodes the choice; for a turned part the sides are swapped so that D_L always runs
        // along the rectangle's length.
        if (id >= 0)
        {
            D_L = o.Parts[id].Length_U;
            D_W = o.Parts[id].Width_U;
            o.Parts[id].Coords[o.Parts[id].nPlased].isTurn = false;
        }
        else
        {
            id = (id * -1) - 2;
            D_L = o.Parts[id].Width_U;
            D_W = o.Parts[id].Length_U;
            o.Parts[id].Coords[o.Parts[id].nPlased].isTurn = true;
        }

        // The copy is put at the rectangle's top-left corner (X, Y), and it inherits the
        // rectangle's sheet or offcut identity through list and nlist.
        o.Parts[id].Coords[o.Parts[id].nPlased].onList = true;
        o.Parts[id].Coords[o.Parts[id].nPlased].list = o.NSnips[io].list;
        o.Parts[id].Coords[o.Parts[id].nPlased].X = o.NSnips[io].X;
        o.Parts[id].Coords[o.Parts[id].nPlased].Y = o.NSnips[io].Y;
        o.Parts[id].Coords[o.Parts[id].nPlased].nlist = o.NSnips[io].nlist;
        //последний список в котором может лежать деталь

        o.Parts[id].nPlased++;

        // When the part is smaller both ways, the leftover space is split in two. With dir true, a
        // new rectangle takes the full width to the right of the part, and the current one shrinks
        // to the strip below the part, with the part's length. With dir false, a new rectangle
        // takes the full length below the part, and the current one shrinks to the strip to its
        // right, with the part's width. Example: a 1000 x 600 rectangle at (10,10), a 400 x 200
        // part and blade 4 with dir true give a new 596 x 600 at (414,10) and shrink the current
        // one to 400 x 396 at (10,214).
        if (D_L < o.NSnips[io].Length_U && D_W < o.NSnips[io].Width_U)
        {
            if (dir)
            {
                CreateNew_NSnip(o, o.NSnips[io].list, o.NSnips[io].nlist, o.NSnips[io].X + D_L + _Blade, o.NSnips[io].Y, o.NSnips[io].Length_U - D_L - _Blade, o.NSnips[io].Width_U);
                // The length argument also assigns D_L to the rectangle's Length_U before the
                // call, and ResizeSnip then stores the same value.
                ResizeSnip(o, io, o.NSnips[io].X, o.NSnips[io].Y + D_W + _Blade, o.NSnips[io].Length_U = D_L, o.NSnips[io].Width_U - D_W - _Blade);
            }
            else
            {
                CreateNew_NSnip(o, o.NSnips[io].list, o.NSnips[io].nlist, o.NSnips[io].X, o.NSnips[io].Y + D_W + _Blade, o.NSnips[io].Length_U, o.NSnips[io].Width_U - D_W - _Blade);
                ResizeSnip(o, io, o.NSnips[io].X + D_L + _Blade, o.NSnips[io].Y, o.NSnips[io].Length_U = o.NSnips[io].Length_U - D_L - _Blade, D_W);
            }
        }

        else if (D_L == o.NSnips[io].Length_U && D_W < o.NSnips[io].Width_U)
        {
            ResizeSnip(o, io, o.NSnips[io].X, o.NSnips[io].Y + D_W + _Blade, o.NSnips[io].Length_U, o.NSnips[io].Width_U - D_W - _Blade);
        }

        else if (D_L < o.NSnips[io].Length_U && D_W == o.NSnips[io].Width_U)
        {
            ResizeSnip(o, io, o.NSnips[io].X + D_L + _Blade, o.NSnips[io].Y, o.NSnips[io].Length_U - D_L - _Blade, o.NSnips[io].Width_U);
        }

        else if (D_L == o.NSnips[io].Length_U && D_W == o.NSnips[io].Width_U)
        {
            ResizeSnip(o, io, o.NSnips[io].X, o.NSnips[io].Y, 0, 0);
        }

    }
    /// <summary>
    /// Rewrites a free rectangle in place. A non-positive side, as when the leftover is no wider
    /// than the blade (202 - 200 - 4 = -2), marks the rectangle as full with area 0 so that no
    /// search picks it again.
    /// </summary>
    public static void ResizeSnip(Order o, int io, int X, int Y, int length, int width)
    {
        if (length > 0 && width > 0)
        {
            o.NSnips[io].Length_U = length;
            o.NSnips[io].Width_U = width;
            o.NSnips[io].X = X;
            o.NSnips[io].Y = Y;
            o.NSnips[io].onList = true;
            o.NSnips[io].Sq_U = length * width;
        }
        else
        {
            o.NSnips[io].Length_U = length;
            o.NSnips[io].Width_U = width;
            o.NSnips[io].X = X;
            o.NSnips[io].Y = Y;
            o.NSnips[io].onList = true;
            o.NSnips[io].full = true;
            o.NSnips[io].Sq_U = 0;
        }
    }
    /// <summary>
    /// Вписывает мелкие обрезки, создаёт NSnip из обрезков.
    /// </summary>
    /// <param name="o">Входной лист.</param>
    /// <returns>Обработаный лист.</returns>
    private static Order SnipsCut(Order o)
    {
        GetSnipsCount(o);
        int i_SS = 0;
        int id, TurnDir;

        while (i_SS != -1)
        {
            i_SS = Find_Small_Snip_OLD(o);
            //нет обрезков
            if (i_SS == -1)
                i_SS = CreateNSnipFromSnips(o);
            else
            {
                // The fill strategy here comes from o.parameters.Algoritm, not from the alg
                // argument given to GetMaps. Cases 1 and 2 match OldAlgoritm, and case 3 matches
                // one pass of Optimum2.
                switch (o.parameters.Algoritm)
                {
                    case 1:
                        while (FindLongPart_OLD(o, i_SS, false) != -1)
                            DetaltoList(o, FindLongPart_OLD(o, i_SS, false), i_SS, false);
                        break;
                    case 2:
                        while (FindLongPart_OLD(o, i_SS, true) != -1)
                            DetaltoList(o, FindLongPart_OLD(o, i_SS, true), i_SS, true);
                        break;
                    case 3:
                        // FindPart always gives a plain index here, because Find_Small_Snip_OLD
                        // only returns a rectangle that some part fits.
                        id = FindPart(o, i_SS);
                        TurnDir = GetBestWay2(o, i_SS, id);

                        switch (TurnDir)
                        {
                            case 1:
                                DetaltoList(o, id, i_SS, true);
                                int FOND = FindSameLengthPart(o, o.NSnips[i_SS].Length_U, o.NSnips[i_SS].Width_U);
                                while (FOND != -1)
                                {
                                    DetaltoList(o, FOND, i_SS, true);
                                    FOND = FindSameLengthPart(o, o.NSnips[i_SS].Length_U, o.NSnips[i_SS].Width_U);
                                }
                                break;
                            case 2:
                                DetaltoList(o, id, i_SS, false);
                                int FONLP = FindSameWidthPart(o, o.NSnips[i_SS].Length_U, o.NSnips[i_SS].Width_U);
                                while (FONLP != -1)
                                {
                                    DetaltoList(o, FONLP, i_SS, false);
                                    FONLP = FindSameWidthPart(o, o.NSnips[i_SS].Length_U, o.NSnips[i_SS].Width_U);
                                }
                                break;
                            case 3:
                                DetaltoList(o, (id * -1) - 2, i_SS, true);
                                int FOTLP = FindSameLengthPart(o, o.NSnips[i_SS].Length_U, o.NSnips[i_SS].Width_U);
                                while (FOTLP != -1)
                                {
                                    DetaltoList(o, FOTLP, i_SS, true);
                                    FOTLP = FindSameLengthPart(o, o.NSnips[i_SS].Length_U, o.NSnips[i_SS].Width_U);
                                }
                                break;
                            case 4:
                                DetaltoList(o, (id * -1) - 2, i_SS, false);
                                int FOWP = FindSameWidthPart(o, o.NSnips[i_SS].Length_U, o.NSnips[i_SS].Width_U);
                                while (FOWP != -1)
                                {
                                    DetaltoList(o, FOWP, i_SS, false);
                                    FOWP = FindSameWidthPart(o, o.NSnips[i_SS].Length_U, o.NSnips[i_SS].Width_U);
                                }
                                break;

                        }
                        break;
                }
            }
        }
        return o;
    }
    #region Оптимальный алгоритм
    /// <summary>
    /// Раскрой входной области.
    /// </summary>
    /// <param name="o">Входной лист.</param>
    /// <returns>Обработанный лист.</returns>
	private static Order Optimum2(Order o)
	{
        // Same outer structure as OldAlgoritm: refresh the count and minimums, use up offcuts
        // first, then open sheets only while some remaining part fits one.
        PartsCount = GetPartsCount(o);


		SetMinimals(o);
		#region spisavshie snipsi

		if (o.Snips.Count > 0)
			o = SnipsCut(o); 

		#endregion

		int i_SS;


        #region glavniy

        int count1 = 0;

        while (o.PartsPlased < PartsCount)
        {
            count1++;

            i_SS = Find_Small_Snip_OLD(o);
            if (i_SS == -1)
            {
                if (!SimpleFindPart_OLD(o, o.parameters.ListLength_U - o.parameters.Padding_U * 2, o.parameters.ListWidth_U - o.parameters.Padding_U * 2))
                    break;
                AddListOLD(o);
                SetMinimals(o);
                continue;
            }

            // FindPart picks which part to place, and GetBestWay2 decides orientation and split
            // direction. Code 1 means as is with dir true, 2 as is with dir false, 3 turned with
            // dir true, and 4 turned with dir false.
            int id = FindPart(o, i_SS);
            int TurnDir = GetBestWay2(o, i_SS, id);


            switch (TurnDir)
            {
                case 1:
                    DetaltoList(o, id, i_SS, true);
                    // After a dir-true split the current rectangle is the strip below the part, as
                    // long as the part, so same-length parts are stacked down it until none is
                    // left.
                    int FOND = FindSameLengthPart(o, o.NSnips[i_SS].Length_U, o.NSnips[i_SS].Width_U);
                    while (FOND != -1)
                    {
                        DetaltoList(o, FOND, i_SS, true);
                        FOND = FindSameLengthPart(o, o.NSnips[i_SS].Length_U, o.NSnips[i_SS].Width_U);
                    }
                    break;
                case 2:
                    DetaltoList(o, id, i_SS, false);
                    // After a dir-false split the current rectangle is the strip to the right of
                    // the part, as wide as the part, so same-width parts are lined up along it.
                    int FONLP = FindSameWidthPart(o, o.NSnips[i_SS].Length_U, o.NSnips[i_SS].Width_U);
                    while (FONLP != -1)
                    {
                        DetaltoList(o, FONLP, i_SS, false);
                        FONLP = FindSameWidthPart(o, o.NSnips[i_SS].Length_U, o.NSnips[i_SS].Width_U);
                    }
                    break;
                case 3:
                    // Codes 3 and 4 encode the index as turned before placing, which swaps the
                    // sides inside DetaltoList.
                    DetaltoList(o, (id * -1) - 2, i_SS, true);
                    int FOTLP = FindSameLengthPart(o, o.NSnips[i_SS].Length_U, o.NSnips[i_SS].Width_U);
                    while (FOTLP != -1)
                    {
                        DetaltoList(o, FOTLP, i_SS, true);
                        FOTLP = FindSameLengthPart(o, o.NSnips[i_SS].Length_U, o.NSnips[i_SS].Width_U);
                    }
                    break;
                case 4:
                    DetaltoList(o, (id * -1) - 2, i_SS, false);
                    int FOWP = FindSameWidthPart(o, o.NSnips[i_SS].Length_U, o.NSnips[i_SS].Width_U);
                    while (FOWP != -1)
                    {
                        DetaltoList(o, FOWP, i_SS, false);
                        FOWP = FindSameWidthPart(o, o.NSnips[i_SS].Length_U, o.NSnips[i_SS].Width_U);
                    }
                    break;
            }
        }
        #endregion

        return o;
	} 
    #endregion
    #region Методы для Оптимального алгоритма
    /// <summary>
    /// Returns a plain index, with the orientation left to GetBestWay2. Each fitting orientation
    /// compares both sides of the part against W_Max, so in effect it picks the part with the
    /// longest side among those that fit, and ties go to the larger Sq_U. For example, a 1200 x 300
    /// part beats a 900 x 800 part.
    /// </summary>
    private static int FindPart(Order o, int io)
    {
        int id = -1;
        int LO = o.NSnips[io].Length_U;
        int WO = o.NSnips[io].Width_U;

        List<Part> O_detal = o.Parts;

        long Sq_Max = 0;
        int W_Max = 0;

        for (int i = 0; i < o.Parts.Count; i++)
        {
            if (O_detal[i].nPlased < O_detal[i].Amount)
            {
                if (LO >= O_detal[i].Length_U && WO >= O_detal[i].Width_U)
                {
                    if (O_detal[i].Length_U > W_Max ||
                       (O_detal[i].Length_U == W_Max && Sq_Max < O_detal[i].Sq_U))
                    {
                        Sq_Max = O_detal[i].Sq_U;
                        W_Max = O_detal[i].Length_U;
                        id = i;
                    }

                    if (O_detal[i].Width_U > W_Max ||
                       (O_detal[i].Width_U == W_Max && Sq_Max < O_detal[i].Sq_U))
                    {
                        Sq_Max = O_detal[i].Sq_U;
                        W_Max = O_detal[i].Width_U;
                        id = i;
                    }

                }

                // Turned fit is checked separately and can also update the choice. It only takes
                // over on a longer side or, at equal side, a strictly larger area.
                if (O_detal[i].Turn && LO >= O_detal[i].Width_U && WO >= O_detal[i].Length_U)
                {
                    if (O_detal[i].Width_U > W_Max ||
                       (O_detal[i].Width_U == W_Max && Sq_Max < O_detal[i].Sq_U))
                    {
                        Sq_Max = O_detal[i].Sq_U;
                        W_Max = O_detal[i].Width_U;
                        id = i;
                    }

                    if (O_detal[i].Length_U > W_Max ||
                       (O_detal[i].Length_U == W_Max && Sq_Max < O_detal[i].Sq_U))
                    {
                        Sq_Max = O_detal[i].Sq_U;
                        W_Max = O_detal[i].Length_U;
                        id = i;
                    }

                }
            }
        }
        return id;

    }
    /// <summary>
    /// Assumes id is a valid plain index. nPlased is raised temporarily so that Search2's lookahead
    /// does not count the copy being placed, and it is lowered again before returning; the two
    /// steps must stay paired.
    /// </summary>
    private static int GetBestWay2(Order o, int io, int id)
    {
        int num = 0;

        int LiO = o.NSnips[io].Length_U;
        int WiO = o.NSnips[io].Width_U;

        int LD = o.Parts[id].Length_U;
        int WD = o.Parts[id].Width_U;

        o.Parts[id].nPlased++;
        float search;

        if (o.Parts[id].Turn) //если деталь может быть перевернута
        {
            // If both orientations fit, each is simulated. The sign of each Search2 result says
            // which split wins, positive for dir true and negative for dir false, and its
            // magnitude is the fill ratio.
            if ((LD <= LiO && WD <= WiO) && (LD <= WiO && WD <= LiO))
            {
                search = Search2(o, io, LD, WD);
                float search1 = Search2(o, io, WD, LD);

                bool nTopD, nTopS;
                nTopD = nTopS = false;


                if (search > 0.0001f)
                    nTopD = false;
                else
                {
                    nTopD = true;
                    search *= -1;
                }

                if (search1 > 0.0001f)
                    nTopS = false;
                else
                {
                    nTopS = true;
                    search1 *= -1;
                }

                // The unturned orientation wins only if its ratio is higher by at least 0.0001.
                // For example, 0.80 against a turned -0.85 compares 0.80 with 0.85, so the turned
                // orientation with dir false is chosen, giving code 4.
                if ((search - search1) >= 0.0001f)
                {
                    if (!nTopD)
                        num = 1;
                    else
                        num = 2;
                }
                else if (!nTopS)
                    num = 3;
                else
                    num = 4;
            }
            else if (LD <= WiO && WD <= LiO)
            {
                search = Search2(o, io, WD, LD);

                if (search >= 0.0001f)
                    num = 3;
                else
                    num = 4;
            }
            else
            {
                search = Search2(o, io, LD, WD);

                if (search >= 0.0001f)
                    num = 1;
                else
                    num = 2;
            }
        }
        else
        {
            search = Search2(o, io, LD, WD);

            if (search >= 0.0001f)
                num = 1;
            else
                num = 2;
        }
        o.Parts[id].nPlased--;

        return num;
    }
    
    /// <summary>
    /// Simulates placing an LD x WD part at the corner of rectangle io under both guillotine splits
    /// and scores each one. The score is the area the simulation manages to fill divided by the
    /// area of the column or row the part opens.
    /// </summary>
    static float Search2(Order o, int io, int LD, int WD)
    {
        #region root
        int _Blade = o.parameters.Blade_U;
        int LiO = o.NSnips[io].Length_U;
        int WiO = o.NSnips[io].Width_U;
        int L = o.NSnips[io].Length_U;
        int W = o.NSnips[io].Width_U;
        bool nWidth = true;
        List<Snip> S = new List<Snip>();
        //начальная доска
        Snip uS = new Snip();
        Snip nS = new Snip();
        // ML is the band the first split commits to: the part's length times the full width. MO
        // starts with the part's own area and grows with every part placed in the simulation.
        long ML = LD * WiO;
        long MO = LD * WD;

        // The first plan's leftover strip sits below the part and is as long as the part. When the
        // part already spans the full width, the strip to its right is used instead; the first and
        // last branches give the same strip. Negative sizes are clamped to 0.
        if (LD == LiO)
        {
            uS.Length_U = LD;
            uS.Width_U = WiO - WD - _Blade;
            if (uS.Width_U < 0)
                uS.Width_U = 0;
        }
        else if (WD == WiO)
        {
            uS.Length_U = LiO - LD - _Blade;
            if (uS.Length_U < 0)
                uS.Length_U = 0;
            uS.Width_U = WiO;
        }
        else
        {
            uS.Length_U = LD;
            uS.Width_U = WiO - WD - _Blade;
            if (uS.Width_U < 0)
                uS.Width_U = 0;
        }
        #endregion
        #region i1

        #region continue
        // Same-length parts are stacked into the strip first, which mirrors the real fill done
        // after DetaltoList. Each pick reserves a copy through i1, so the loop runs out when the
        // parts do.
        int FOLP = FindSameLengthPart(o, uS.Length_U, uS.Width_U);

        while (FOLP != -1)
        {
            // A turned part lies with its Length_U across the strip's width, so that side is the
            // one taken off.
            if (FOLP < -1)
            {
                FOLP = (FOLP * -1) - 2;
                o.Parts[FOLP].i1++;
                uS.Width_U = uS.Width_U - o.Parts[FOLP].Length_U - _Blade;
                MO += o.Parts[FOLP].Sq_U;
                if (uS.Width_U < 0)
                    uS.Width_U = 0;
            }
            else if (FOLP >= 0)
            {
                o.Parts[FOLP].i1++;
                uS.Width_U = uS.Width_U - o.Parts[FOLP].Width_U - _Blade;
                MO += o.Parts[FOLP].Sq_U;
                if (uS.Width_U < 0)
                    uS.Width_U = 0;
            }
            FOLP = FindSameLengthPart(o, uS.Length_U, uS.Width_U);
        }

        #endregion
        #region second
        // The strip then goes into a scratch list, which is filled greedily: take the smallest
        // usable scratch rectangle, put the best part in it and split what is left. This continues
        // until FindSnipSearch finds nothing. List items are changed in place, so Snip is a
        // reference type.
        S.Add(uS);

        while (nWidth)
        {
            int iFs = FindSnipSearch(o, S);

            if (iFs >= 0)
            {
                int Fp = FindPartSearch(o, S, iFs);
                if (Fp >= 0)
                {
                    L = o.Parts[Fp].Length_U;
                    W = o.Parts[Fp].Width_U;
                    o.Parts[Fp].i1 += 1;
                    MO += o.Parts[Fp].Sq_U;
                }
                else
                {
                    Fp = (Fp * -1) - 2;
                    L = o.Parts[Fp].Width_U;
                    W = o.Parts[Fp].Length_U;
                    o.Parts[Fp].i1 += 1;
                    MO += o.Parts[Fp].Sq_U;
                }

                int l1 = S[iFs].Length_U;
                int w1 = S[iFs].Width_U;

                // If the part matches the rectangle's length, only the width shrinks; if it
                // matches the width, only the length shrinks. Otherwise the current rectangle
                // becomes the piece below the part, as long as the part, and a new scratch
                // rectangle takes the full-width piece to its right.
                if (L == l1) //длина не меняется
                {
                    S[iFs].Length_U = l1;
                    S[iFs].Width_U = w1 - W - _Blade;
                    if (S[iFs].Width_U < 0)
                        S[iFs].Width_U = 0;
                }
                else if (W == w1)
                {
                    S[iFs].Length_U = l1 - L - _Blade;
                    if (S[iFs].Length_U < 0)
                        S[iFs].Length_U = 0;
                    S[iFs].Width_U = w1;
                }
                else //новый
                {
                    S[iFs].Length_U = L;
                    S[iFs].Width_U = w1 - W - _Blade;

                    if (S[iFs].Width_U < 0)
                        S[iFs].Width_U = 0;


                    nS = new Snip();
                    nS.Length_U = l1 - L - _Blade;
                    if (nS.Length_U < 0)
                        nS.Length_U = 0;
                    nS.Width_U = w1;
                    S.Add(nS);
                }
            }
            else
                nWidth = false;
        }
        // The scratch list and every i1 reservation are cleared, so the second plan starts from
        // the real placement state.
        S.Clear();
        clearI(o);
        #endregion
        #endregion
        #region 2
        uS = new Snip();
        nS = new Snip();

        LiO = o.NSnips[io].Length_U;
        WiO = o.NSnips[io].Width_U;

        // The second plan is the dir-false split. Its band is the part's width times the full
        // rectangle length, and its strip runs to the right of the part with the part's width.
        long ML1 = WD * LiO;
        long MO2 = LD * WD;

        if (LD == LiO)
        {
            uS.Length_U = LiO;
            uS.Width_U = WiO - WD - _Blade;
            if (uS.Width_U < 0)
                uS.Width_U = 0;
        }
        else if (WD == WiO)
        {
            uS.Length_U = LiO - LD - _Blade;
            if (uS.Length_U < 0)
                uS.Length_U = 0;
            uS.Width_U = WiO;
        }
        else
        {
            uS.Length_U = LiO - LD - _Blade;
            if (uS.Length_U < 0)
                uS.Length_U = 0;
            uS.Width_U = WD;
        }

        //i2
        #region continue
        FOLP = FindSameWidthPart(o, uS.Length_U, uS.Width_U);

        while (FOLP != -1)
        {
            // In this strip a turned part uses up its Width_U along the length, and an unturned
            // part uses up its Length_U.
            if (FOLP < -1)
            {
                FOLP = (FOLP * -1) - 2;
                o.Parts[FOLP].i1++;
                uS.Length_U = uS.Length_U - o.Parts[FOLP].Width_U - _Blade;
                if (uS.Length_U < 0)
                    uS.Length_U = 0;
                MO2 += o.Parts[FOLP].Sq_U;
            }
            else
            {
                o.Parts[FOLP].i1++;
                uS.Length_U = uS.Length_U - o.Parts[FOLP].Length_U - _Blade;
                if (uS.Length_U < 0)
                    uS.Length_U = 0;
                MO2 += o.Parts[FOLP].Sq_U;
            }
            FOLP = FindSameWidthPart(o, uS.Length_U, uS.Width_U);
        }

        #endregion
        //second
        S.Add(uS);
        nWidth = true;

        while (nWidth)
        {
            int iFs = FindSnipSearch(o, S);

            if (iFs >= 0)
            {

                int Fp = FindPartSearch(o, S, iFs);
                if (Fp >= 0)
                {
                    L = o.Parts[Fp].Length_U;
                    W = o.Parts[Fp].Width_U;
                    o.Parts[Fp].i1 += 1;
                    MO2 += o.Parts[Fp].Sq_U;
                }
                else
                {
                    Fp = (Fp * -1) - 2;
                    L = o.Parts[Fp].Width_U;
                    W = o.Parts[Fp].Length_U;
                    o.Parts[Fp].i1 += 1;
                    MO2 += o.Parts[Fp].Sq_U;
                }

                int l1 = S[iFs].Length_U;
                int w1 = S[iFs].Width_U;

                if (L == l1) //длина не меняется
                {
                    S[iFs].Length_U = l1;
                    S[iFs].Width_U = w1 - W - _Blade;
                    if (S[iFs].Width_U < 0)
                        S[iFs].Width_U = 0;
                }
                else if (W == w1)
                {
                    S[iFs].Length_U = l1 - L - _Blade;
                    if (S[iFs].Length_U < 0)
                        S[iFs].Length_U = 0;
                    S[iFs].Width_U = w1;
                }
                else //новый
                {
                    // This mirrors the first plan's split: the current rectangle keeps the part's
                    // width to its right, and a new full-length rectangle covers the rest below.
                    S[iFs].Length_U = l1 - L - _Blade;
                    if (S[iFs].Length_U < 0)
                        S[iFs].Length_U = 0;
                    S[iFs].Width_U = W;

                    nS = new Snip();
                    nS.Length_U = l1;
                    nS.Width_U = w1 - W - _Blade;
                    if (nS.Width_U < 0)
                        nS.Width_U = 0;
                    S.Add(nS);
                }
            }
            else
                nWidth = false;
        }
        S.Clear();
        clearI(o);

        #endregion

        // Example: a 1000 x 600 rectangle, a 400 x 200 part and blade 4 give ML = 240000. If a
        // same-length 400 x 300 part also fits the 400 x 396 strip, MO = 200000 and nn1 is about
        // 0.833.
        float nn1 = (float)MO / (float)ML;
        float nn2 = (float)MO2 / (float)ML1;


        // nn1 wins only if it leads by at least 0.0001, and it is returned positive. Otherwise nn2
        // is returned negated; GetBestWay2 reads the sign to choose between dir true and dir
        // false.
        if ((nn1 - nn2) >= 0.0001f)
            return nn1;
        else
            return nn2 * -1;
    }

    /// <summary>
    /// Picks the scratch rectangle with the smallest area, no larger than a full sheet, that meets
    /// the minimum sizes and that some unreserved part fits. With equal areas a later index wins,
    /// because the comparison is &lt;=. Rectangles below the minimums are marked full.
    /// </summary>
    private static int FindSnipSearch(Order o, List<Snip> S)
    {
        int io = -1;
        int Sq_Max = o.parameters.ListLength_U * o.parameters.ListWidth_U;

        for (int i = 0; i < S.Count; i++)
        {
            if (!S[i].full)
            {
                if (S[i].Length_U >= o.MinLength && S[i].Width_U >= o.MinWidth)
                {
                    if (S[i].Length_U * S[i].Width_U <= Sq_Max)
                    {
                        if (FindPartSearch(o, S, i) != -1)
                        {
                            Sq_Max = S[i].Length_U * S[i].Width_U;
                            io = i;
                        }
                    }
                }
                else
                {
                    S[i].full = true;
                }
            }
        }
        return io;
    }
    /// <summary>
    /// A part is available while nPlased plus its i1 reservations is below Amount. A candidate
    /// replaces the current choice only if one of its sides is at least the best side so far and
    /// its area is strictly larger. Because of this, a part that fits both ways keeps its unturned
    /// orientation.
    /// </summary>
    private static int FindPartSearch(Order o, List<Snip> S, int io)
    {
        int id = -1;
        int LiO = S[io].Length_U;
        int WiO = S[io].Width_U;
        int W_Max = 0;
        long Sq_Max = 0;

        for (int i = 0; i < o.Parts.Count; i++)
        {
            if (o.Parts[i].nPlased + o.Parts[i].i1 < o.Parts[i].Amount)
            {
                if (LiO >= o.Parts[i].Length_U && WiO >= o.Parts[i].Width_U)
                {
                    if ((o.Parts[i].Length_U >= W_Max) && (Sq_Max < o.Parts[i].Length_U * o.Parts[i].Width_U))
                    {
                        Sq_Max = o.Parts[i].Length_U * o.Parts[i].Width_U;
                        W_Max = o.Parts[i].Length_U;
                        id = i;
                    }

                    if ((o.Parts[i].Width_U >= W_Max) && (Sq_Max < o.Parts[i].Length_U * o.Parts[i].Width_U))
                    {
                        Sq_Max = o.Parts[i].Length_U * o.Parts[i].Width_U;
                        W_Max = o.Parts[i].Width_U;
                        id = i;
                    }
                }
                if (o.Parts[i].Turn && LiO >= o.Parts[i].Width_U && WiO >= o.Parts[i].Length_U)
                {
                    if ((o.Parts[i].Width_U >= W_Max) && (Sq_Max < o.Parts[i].Length_U * o.Parts[i].Width_U))
                    {
                        Sq_Max = o.Parts[i].Length_U * o.Parts[i].Width_U;
                        W_Max = o.Parts[i].Width_U;
                        id = (i) * -1 - 2;
                    }

                    if ((o.Parts[i].Length_U >= W_Max) && (Sq_Max < o.Parts[i].Length_U * o.Parts[i].Width_U))
                    {
                        Sq_Max = o.Parts[i].Length_U * o.Parts[i].Width_U;
                        W_Max = o.Parts[i].Length_U;
                        id = (i) * -1 - 2;
                    }
                }
            }
        }
        return id;

    }
    /// <summary>
    /// Looks for the largest-area available part whose side along the length equals L exactly and
    /// whose other side is strictly less than W. A turnable part is also tried turned, but the
    /// turned form of the same part never wins, since its area is not strictly larger.
    /// </summary>
    private static int FindSameLengthPart(Order o, int L, int W)
    {
        int id = -1;
        long SQ = 0;

        for (int i = 0; i < o.Parts.Count; i++)
        {
            if (o.Parts[i].nPlased + o.Parts[i].i1 < o.Parts[i].Amount)
            {
                if (o.Parts[i].Length_U == L && o.Parts[i].Width_U < W && o.Parts[i].Sq_U > SQ)
                {
                    SQ = o.Parts[i].Sq_U;
                    id = i;
                }

                if (o.Parts[i].Turn && o.Parts[i].Width_U == L && o.Parts[i].Length_U < W && o.Parts[i].Sq_U > SQ)
                {
                    SQ = o.Parts[i].Sq_U;
                    id = (i) * -1 - 2;
                }
            }
        }
        return id;
    }
    /// <summary>
    /// Same as FindSameLengthPart with the roles swapped: the width must equal W and the length may
    /// be equal to or less than L.
    /// </summary>
    private static int FindSameWidthPart(Order o, int L, int W)
    {
        int id = -1;
        int S_max = 0;

        for (int i = 0; i < o.Parts.Count; i++)
        {
            if (o.Parts[i].nPlased + o.Parts[i].i1 < o.Parts[i].Amount)
            {
                if (o.Parts[i].Width_U == W && o.Parts[i].Length_U <= L && o.Parts[i].Length_U * o.Parts[i].Width_U > S_max)
                {
                    S_max = o.Parts[i].Length_U * o.Parts[i].Width_U;
                    id = i;
                }

                if (o.Parts[i].Turn && o.Parts[i].Length_U == W && o.Parts[i].Width_U <= L && o.Parts[i].Length_U * o.Parts[i].Width_U > S_max)
                {
                    S_max = o.Parts[i].Length_U * o.Parts[i].Width_U;
                    id = (i) * -1 - 2;
                }
            }
        }
        return id;
    }
    /// <summary>
    /// Drops every lookahead reservation. It must follow each simulated plan, or the reserved
    /// copies would be hidden from later searches.
    /// </summary>
    private static void clearI(Order o)
    {
        for (int i = 0; i < o.Parts.Count; i++)
        {
            o.Parts[i].i1 = 0;
        }
    } 
    #endregion
    #region Методы энальза раскроя

    /// <summary>
    /// Takes the largest length and the largest width separately, across the sheet size and all
    /// offcuts, so the two values may come from different sources.
    /// </summary>
    public static Vector2 GetMaxLengthAndWidth(Order o)
    {
        Vector2 size = new Vector2(o.parameters.ListLength_U, o.parameters.ListWidth_U);
        for (int i = 0; i < o.Snips.Count; i++)
        {
            if (o.Snips[i].Length_U > size[0])
                size[0] = o.Snips[i].Length_U;
            if (o.Snips[i].Width_U > size[1])
                size[1] = o.Snips[i].Width_U;
        }
        return size;
    }
    /// <summary>
    /// Returns the plain index of the largest-area remaining part that fits lo x wo as is or, when
    /// Turn allows it, turned.
    /// </summary>
    private static int _GetMaxSqPart(Order o, int lo, int wo)
    {
        int id = -1;
        long maxsq = 0;
        for (int i = 0; i < o.Parts.Count; i++)
        {
            if (o.Parts[i].nPlased < o.Parts[i].Amount)
            {
                if (((lo >= o.Parts[i].Length_U && wo >= o.Parts[i].Width_U) && maxsq < o.Parts[i].Sq_U) ||

                    (o.Parts[i].Turn && wo >= o.Parts[i].Length_U && lo >= o.Parts[i].Width_U && maxsq < o.Parts[i].Sq_U))
                {
                    maxsq = o.Parts[i].Sq_U;
                    id = i;
                }
            }
        }
        return id;
    }
    /// <summary>
    /// Same search with up to three part indices excluded. Passing -1 excludes nothing, because
    /// indices are never negative.
    /// </summary>
    private static int GetMaxSqPartExept(Order o, int ExID1, int ExID2, int ExID3, int lo, int wo)
    {
        int id = -1;
        long maxsq = 0;
        for (int i = 0; i < o.Parts.Count; i++)
        {
            if ((ExID1 != i && ExID2 != i && ExID3 != i) && o.Parts[i].nPlased < o.Parts[i].Amount)
            {

                if (((lo >= o.Parts[i].Length_U && wo >= o.Parts[i].Width_U) && maxsq < o.Parts[i].Sq_U) ||

                    (o.Parts[i].Turn && wo >= o.Parts[i].Length_U && lo >= o.Parts[i].Width_U && maxsq < o.Parts[i].Sq_U))
                {
                    maxsq = o.Parts[i].Sq_U;
                    id = i;
                }
            }
        }
        return id;
    }

    /// <summary>
    /// Opens the next stocked offcut as a free rectangle and returns its NSnips index, or -1 if no
    /// offcut with copies left can hold a remaining part.
    /// </summary>
    private static int CreateNSnipFromSnips(Order o)
    {
        int s_io = -1;
        
        #region Поиск наименьшего подходящего обрезка
        int S_L_O = -1;
        long S_L_O_Max = MaxSnipSq;

        for (int i = 0; i < o.Snips.Count; i++)
        {
            if (o.Snips[i].nCutted < o.Snips[i].Amount)
            {
                // With >=, a later offcut of equal area replaces an earlier one, so the last
                // smallest fitting offcut is taken.
                if (S_L_O_Max >= o.Snips[i].Sq_U)
                {
                    if (SimpleFindPart_OLD(o, o.Snips[i].Length_U, o.Snips[i].Width_U))
                    {
                        S_L_O_Max = o.Snips[i].Sq_U;
                        S_L_O = i;
                    }
                }
            }
        }
        #endregion

        if (S_L_O >= 0)
        {
            // nCutted is raised first, so the new rectangle's nlist is the 1-based copy number of
            // that offcut.
            o.Snips[S_L_O].nCutted++;
            int Length, Width, LengthP, WidthP;
            // Offcuts flagged offcut lose the padding on every side and start at (Padding,
            // Padding). Other offcuts are used whole from (0, 0).
            if (o.Snips[S_L_O].offcut)
            {
                Length = o.Snips[S_L_O].Length_U - o.parameters.Padding_U * 2;
                Width = o.Snips[S_L_O].Width_U - o.parameters.Padding_U * 2;
                LengthP = o.parameters.Padding_U;
                WidthP = o.parameters.Padding_U;
            }
            else
            {
                Length = o.Snips[S_L_O].Length_U;
                Width = o.Snips[S_L_O].Width_U;
                LengthP = 0;
                WidthP = 0;
            }
            // The list value encodes the offcut index as -(index) - 2, so offcut 0 gives -2. This
            // keeps offcut-based placements negative and apart from sheet numbers.
            s_io = CreateNew_NSnip(o, (S_L_O * -1) - 2, o.Snips[S_L_O].nCutted, LengthP, WidthP, Length, Width);

        }

        if (s_io != -1)
            o.UsedSnipsCount++;

        return s_io;
    }

    #endregion

    #region  подсчет

    public static int GetPartsCount(Order o)
    {
        int cout = 0;
        for (int i = 0; i < o.Parts.Count; i++)
            cout += o.Parts[i].Amount;
        return cout;
    }
    public static int GetUsedSnipsCount(Order o)
    {
        int cout = 0;
        for (int i = 0; i < o.Snips.Count; i++)
            cout += o.Snips[i].nCutted;
        return cout;
    }
    /// <summary>
    /// The cast to long comes before the multiplication, so the product of a large area and Amount
    /// is computed in 64 bits.
    /// </summary>
    public static long GetPartsSq(Order o)
    {
        long Sq = 0;
        for (int i = 0; i < o.Parts.Count; i++)
            Sq += o.Parts[i].Amount * (long)o.Parts[i].Sq_U;
        return Sq;
    }
    public static int GetSnipsCount(Order o)
    {
        int s_count = 0;
        for (int i = 0; i < o.Snips.Count; i++)
            s_count += o.Snips[i].Amount;
        return s_count;
    }
    public static int GetPartsPlased(Order o)
    {
        int cout = 0;
        for (int i = 0; i < o.Parts.Count; i++)
            cout += o.Parts[i].nPlased;
        return cout;
    }
    /// <summary>
    /// The highest sheet number among placed copies. Copies on offcuts carry negative list values
    /// and never raise it, so the result is 0 when nothing is on a sheet.
    /// </summary>
    public static int GetSheetsCount(Order o)
    {
        int count = 0;
        for (int i = 0; i < o.Parts.Count; i++)
            for (int j = 0; j < o.Parts[i].nPlased; j++)
                if (count < o.Parts[i].Coords[j].list)
                    count = o.Parts[i].Coords[j].list;
        return count;
    }

    public static long GetMaxSquareOfSnips(Order o)
    {
        long max = o.parameters.ListLength_U * o.parameters.ListWidth_U;
        for (int i = 0; i < o.Snips.Count; i++)
            if (max < o.Snips[i].Length_U * o.Snips[i].Width_U)
                max = o.Snips[i].Length_U * o.Snips[i].Width_U;
        return max;
    }

    /// <summary>
    /// Adds up the areas of free rectangles, counting only those whose Sq_U is above 20000.
    /// </summary>
    public static long GetNSnipsSq(Order o)
    {
        long result = 0;
        for (int i = 0; i < o.NSnips.Count; i++)
            if (o.NSnips[i].Sq_U > 20000)
                result += o.NSnips[i].Sq_U;
        return result;
    }
    #endregion

    #region Создание элементов таблицы

    /// <summary>
    /// Appends a free rectangle and returns its index. A rectangle with a non-positive side is
    /// stored already full, and its Sq_U is made non-positive: for example, -2 x -3 gives 6, which
    /// is turned into -6.
    /// </summary>
    public static int CreateNew_NSnip(Order o, int list, int nlist, int X, int Y, int length, int width)
    {
        Snip NS = new Snip();
        NS.Length_U = length;
        NS.Width_U = width;
        NS.Sq_U = length * width;
        NS.X = X;
        NS.Y = Y;
        NS.onList = true;
        NS.list = list;
        NS.nlist = nlist;

        if (length <= 0 || width <= 0)
        {
            if (NS.Sq_U > 0)
            NS.Sq_U = length * width * -1;
            NS.full = true;
        }

        o.NSnips.Add(NS);
        return o.NSnips.Count - 1;
    }
    #endregion
    /// <summary>
    /// The same total as GetPartsSq, computed without the cast to long.
    /// </summary>
    private static long GetSqParts(Order o)
    {
        long Sq = 0;
        for (int i = 0; i < o.Parts.Count; i++)
            Sq += o.Parts[i].Sq_U * o.Parts[i].Amount;
        return Sq;
    }
    /// <summary>
    /// Tells whether part id, given plain or turned-encoded, fits any open free rectangle other
    /// than io or any offcut with copies left. For offcuts flagged offcut, twice the padding is
    /// first taken off each side.
    /// </summary>
    private static bool CheckSnipForPart(Order o, int id, int io)
    {
        int _Padding = o.parameters.Padding_U;
        bool rez = false;
        if (id < 0 && id != -1)
            id = (id * -1) - 2;

        for (int i = 0; i < o.NSnips.Count; i++)
        {
            if (!o.NSnips[i].full && i != io)
            {
                if ((o.Parts[id].Length_U <= o.NSnips[i].Length_U && o.Parts[id].Width_U <= o.NSnips[i].Width_U) ||
                    (o.Parts[id].Turn && o.Parts[id].Width_U <= o.NSnips[i].Length_U && o.Parts[id].Length_U <= o.NSnips[i].Width_U))
                {
                    rez = true;
                    i = o.NSnips.Count;
                }
            }
        }
        if (!rez)
            for (int i = 0; i < o.Snips.Count; i++)
            {
                if (o.Snips[i].nCutted < o.Snips[i].Amount)
                {
                    if (o.Snips[i].offcut)
                    {
                        if ((o.Parts[id].Length_U <= o.Snips[i].Length_U - 2 * _Padding && o.Parts[id].Width_U <= o.Snips[i].Width_U - 2 * _Padding) ||
                            (o.Parts[id].Turn && o.Parts[id].Width_U <= o.Snips[i].Length_U - 2 * _Padding && o.Parts[id].Length_U <= o.Snips[i].Width_U - 2 * _Padding))
                        {
                            rez = true;
                            i = o.Snips.Count;
                        }
                    }
                    else if ((o.Parts[id].Length_U <= o.Snips[i].Length_U && o.Parts[id].Width_U <= o.Snips[i].Width_U) ||
                             (o.Parts[id].Turn && o.Parts[id].Width_U <= o.Snips[i].Length_U && o.Parts[id].Length_U <= o.Snips[i].Width_U))
                    {
                        rez = true;
                        i = o.Snips.Count;
                    }
                }
            }
        return rez;
    }

    /// <summary>
    /// Works like FindLongPart_OLD but counts each ExID slot equal to i as one reserved copy. For
    /// example, the same index passed in two slots needs nPlased + 2 &lt; Amount.
    /// </summary>
    private static int FindPart_forSize(Order o, int LO, int WO, bool rez, int ExID1, int ExID2, int ExID3, int ExID4)
    {
        int id = -1;

        int Length_Max = 0;
        long Sq_Max = 0;
        long CurSq;

        List<Part> O_detal = o.Parts;
        int UU = 0;

        if (rez)
        {
            for (int i = 0; i < O_detal.Count; i++)
            {
                UU = 0;

                if (i == ExID1 || i == ExID2 || i == ExID3 || i == ExID4)
                {
                    if (i == ExID1)
                        UU++;
                    if (i == ExID2)
                        UU++;
                    if (i == ExID3)
                        UU++;
                    if (i == ExID4)
                        UU++;
                }
                if (O_detal[i].nPlased + UU < O_detal[i].Amount)
                {
                    if ((LO >= O_detal[i].Length_U && WO >= O_detal[i].Width_U))
                    {
                        if (O_detal[i].Length_U > Length_Max)
                        {
                            Sq_Max = O_detal[i].Length_U * O_detal[i].Width_U;
                            Length_Max = O_detal[i].Length_U;
                            id = i;
                        }
                        else if (O_detal[i].Length_U == Length_Max)
                        {
                            CurSq = O_detal[i].Length_U * O_detal[i].Width_U;
                            if (Sq_Max < CurSq)
                            {
                                Sq_Max = CurSq;
                                Length_Max = O_detal[i].Length_U;
                                id = i;
                            }
                        }
                    }
                    else
                    {
                        if (O_detal[i].Turn)
                        {
                            if ((LO >= O_detal[i].Width_U && WO >= O_detal[i].Length_U))
                            {
                                if (O_detal[i].Width_U > Length_Max)
                                {
                                    Sq_Max = O_detal[i].Length_U * O_detal[i].Width_U;
                                    Length_Max = O_detal[i].Width_U;
                                    id = (-1 * i) - 2;
                                }
                                else if (O_detal[i].Width_U == Length_Max)
                                {
                                    CurSq = O_detal[i].Length_U * O_detal[i].Width_U;
                                    if (Sq_Max < CurSq)
                                    {
                                        Sq_Max = CurSq;
                                        Length_Max = O_detal[i].Width_U;
                                        id = (-1 * i) - 2;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < O_detal.Count; i++)
            {
                UU = 0;

                if (i == ExID1 || i == ExID2 || i == ExID3 || i == ExID4)
                {
                    if (i == ExID1)
                        UU++;
                    if (i == ExID2)
                        UU++;
                    if (i == ExID3)
                        UU++;
                    if (i == ExID4)
                        UU++;
                }
                if (O_detal[i].nPlased + UU < O_detal[i].Amount)
                {
                    if ((LO >= O_detal[i].Length_U && WO >= O_detal[i].Width_U))
                    {
                        if (O_detal[i].Width_U > Length_Max)
                        {
                            Sq_Max = O_detal[i].Length_U * O_detal[i].Width_U;
                            Length_Max = O_detal[i].Width_U;
                            id = i;
                        }
                        else if (O_detal[i].Width_U == Length_Max)
                        {
                            CurSq = O_detal[i].Length_U * O_detal[i].Width_U;
                            if (Sq_Max < CurSq)
                            {
                                Sq_Max = CurSq;
                                Length_Max = O_detal[i].Width_U;
                                id = i;
                            }
                        }
                    }
                    else
                    {
                        if (LO >= O_detal[i].Width_U && WO >= O_detal[i].Length_U)
                        {
                            if (O_detal[i].Length_U > Length_Max)
                            {
                                Sq_Max = O_detal[i].Length_U * O_detal[i].Width_U;
                                Length_Max = O_detal[i].Length_U;
                                id = (-1 * i) - 2;
                            }
                            else if (O_detal[i].Length_U == Length_Max)
                            {
                                CurSq = O_detal[i].Length_U * O_detal[i].Width_U;
                                if (Sq_Max < CurSq)
                                {
                                    Sq_Max = CurSq;
                                    Length_Max = O_detal[i].Length_U;
                                    id = (-1 * i) - 2;
                                }
                            }
                        }
                    }
                }
            }
        }

        return id;
    }
}
