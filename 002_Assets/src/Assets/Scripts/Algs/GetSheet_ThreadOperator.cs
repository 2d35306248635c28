/*
 * Cuts one sheet for a list of parts with one fixed set of LW16 options. The constructor fixes the
 * parts, the algorithm code and the options. SetNewSheetSize then gives the sheet and saw sizes,
 * which are zero until set and are read by both other methods. GET_SHEET_THREAD leaves its result
 * in Sheet, and CheckParts_for_ActualSheet uses the parts' Plased counts to tell whether another
 * sheet of this size could still take a part.
 */
using System.Collections.Generic;
using OldModel;

/// <summary>
///     Раскрой одного листа в отдельном потоке с одним набором параметров LW16
/// </summary>
public class GetSheet_ThreadOperator
{
    public List<CPart> Parts;
    public CSheet Sheet;

    private int Algoritm;
    private LW16 PARAMS;
    private int LL, LW, Blade, Padding, Sable_U;
    private bool DoublePadding, Sable;

    /// <summary>
    /// Default options: SameMax and MaxSq off, Opti_on on, Turn_On off.
    /// </summary>
    public GetSheet_ThreadOperator(List<CPart> parts, Order o, int alg) : this(parts, o, false, false, true, false, alg)
    {
    }

    public GetSheet_ThreadOperator(List<CPart> parts, Order o, bool SameMax, bool MaxSq, bool Opti_on, bool Turn_On, int alg)
    {
        Parts = parts;
        Algoritm = alg;
        PARAMS = new LW16(SameMax, MaxSq, Opti_on, Turn_On);
    }

    public void SetNewSheetSize(int ListLength, int ListWidth, int blade, int padding, bool doublePadding, bool sable, int sable_U)
    {
        LL = ListLength;
        LW = ListWidth;
        Blade = blade;
        Padding = padding;
        DoublePadding = doublePadding;
        Sable = sable;
        Sable_U = sable_U;
    }

    public void GET_SHEET_THREAD()
    {
        long PPSQ;
        // 1 is length cutting, 2 is width cutting and 3 is the better of the two; any other code
        // leaves Sheet as it was.
        switch (Algoritm)
        {
            case 1:
                Sheet = new Length_Alg().GetCSheet(Parts, LL, LW, Blade, Padding, DoublePadding, Sable, Sable_U, PARAMS);
                break;
            case 2:
                Sheet = new Width2().GetCSheet_WIDTH_CUT(Parts, LL, LW, Blade, Padding, DoublePadding, Sable, Sable_U, PARAMS, 0, 0, out PPSQ);
                break;
            case 3:
                Sheet = new Opt_Alg_Width_and_Length().GetCSheet(Parts, LL, LW, Blade, Padding, DoublePadding, PARAMS);
                break;
        }
    }

    //есть ли неуложенная деталь, которая входит в рабочий размер листа
    public bool CheckParts_for_ActualSheet()
    {
        int L = LL - Padding;
        int W = LW - Padding;
        if (DoublePadding)
        {
            L = LL - 2 * Padding;
            W = LW - 2 * Padding;
        }
        // With the sable, the strip direction loses the sable's extra width over the blade, and
        // padding counts twice whatever DoublePadding says; e.g. LW 2070, Sable_U 60, Blade 40 and
        // Padding 100 give W 1850.
        if (Sable && Algoritm == 1) W = LW - (Sable_U - Blade) - 2 * Padding;
        if (Sable && Algoritm == 2) L = LL - (Sable_U - Blade) - 2 * Padding;

        for (int i = 0; i < Parts.Count; i++)
        {
            if (Parts[i].Plased < Parts[i].Qty)
            {
                // A part fits as given, or turned when its Turn flag allows.
                if ((L >= Parts[i].L && W >= Parts[i].W) || (Parts[i].Turn && L >= Parts[i].W && W >= Parts[i].L))
                    return true;
            }
        }
        return false;
    }
}
