/*
 * Lays out rectangular parts on a sheet as full-length strips ("lines") stacked across its width.
 * GetCSheet_LENGTH_CUT drives one sheet: GetCLines_LENGTH_CUT makes candidate lines
 * (MakeLine_LENGTH_CUT picks the start, Continue_Line_LENGTH_CUT packs the rest), a width-fitting
 * subset is kept and improved by swaps, then leftover snips and the free remainder are filled. The
 * helpers share the parts list, whose Plased counters mark copies in use, so trial placements are
 * counted on and later off. They also read the gap and padding fields that GetCSheet_LENGTH_CUT
 * sets first. A part reference i is part i as given, -i-2 the same part turned, and -1 none.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using System.Xml.Linq;
using System.Net.Http;

public class Length2
{
    /////////////////////////////////       WORK FIELDS     ///////////////////////

    int minL;
    /// <summary>
    /// minL and minW are the smallest leftover length and width worth searching:
    /// Check_part_for_last_in_Line, GetSqPartsForSnips and Find_2_Parts skip a leftover rectangle
    /// that falls below them.
    /// </summary>
    int minW;
    int P; //padding
    /// <summary>
    /// Also the gap the placement helpers leave between a placed part and the snips cut next to it;
    /// assigned from Blade in GetCSheet_LENGTH_CUT, so the helpers see the value of the latest
    /// sheet call.
    /// </summary>
    int B; //blade
    int L_L; //lenght of spreading list
    int L_W; //width of spreading list
    /// <summary>
    /// When Sable is set, S_U replaces B as the gap between neighbouring lines on the sheet and
    /// also narrows the usable sheet width by S_U - B; both are copied from the arguments of
    /// GetCSheet_LENGTH_CUT.
    /// </summary>
    bool Sable = false;
    int S_U = 0; //sablya_U
    OldModel.CutTimeResults CR = null;

    //////////////////////////////////////////      случай closed list, сгенерирующий для всех вариантов закрытия
    //NRND = "no rnd"              - 1-ый вариант закрытия
    //NOTURN = "no turns"         - 2-ой вариант закрытия (только без поворотов)
    //false                       - 3-ий вариант закрытия (без даблпаддинга)
    List<OldModel.CPart> CP_T_T_T_T = null;  //         LXT, NRND, 1 lvl, !TURN_ON, MAX_SQ
    /// <summary>
    /// The four groups of sixteen (part lists, sheet lists, LW16 parameter sets, PSQ values) are
    /// parallel: one T/F suffix names one combination of options, and StartCutting builds each LW16
    /// with its suffix as constructor arguments, so T_F_T_F becomes LW16(true, false, true, false).
    /// </summary>
    List<OldModel.CPart> CP_T_T_T_F = null;  //!MAX_SQ  LXT, NRND, 1 lvl, !TURN_ON, !MAX_SQ
    List<OldModel.CPart> CP_T_T_F_T = null;  //!NOTURN  LXT, NRND, 1 lvl, TURN_ON,  MAX_SQ
    List<OldModel.CPart> CP_T_T_F_F = null;  //!MAX_SQ   LXT, NRND, 1 lvl, TURN_ON,  !MAX_SQ

    List<OldModel.CPart> CP_T_F_T_T = null;  //         LXT, !RND, 1 lvl, !TURN_ON, MAX_SQ
    List<OldModel.CPart> CP_T_F_T_F = null;  //!MAX_SQ  LXT, !RND, 1 lvl, !TURN_ON, !MAX_SQ
    List<OldModel.CPart> CP_T_F_F_T = null;  //!NOTURN  LXT, !RND, 1 lvl, TURN_ON, MAX_SQ
    List<OldModel.CPart> CP_T_F_F_F = null;  //!MAX_SQ   LXT, !RND, 1 lvl, TURN_ON, !MAX_SQ

    List<OldModel.CPart> CP_F_T_T_T = null;  //         LXT, NRND, 2 lvl, !TURN_ON, MAX_SQ
    List<OldModel.CPart> CP_F_T_T_F = null;  //!MAX_SQ  LXT, NRND, 2 lvl, !TURN_ON, !MAX_SQ
    List<OldModel.CPart> CP_F_T_F_T = null;  //!NOTURN  LXT, NRND, 2 lvl, TURN_ON,  MAX_SQ
    List<OldModel.CPart> CP_F_T_F_F = null;  //!MAX_SQ   LXT, NRND, 2 lvl, TURN_ON,  !MAX_SQ

    List<OldModel.CPart> CP_F_F_T_T = null;  //         LXT, !RND, 2 lvl, !TURN_ON, MAX_SQ
    List<OldModel.CPart> CP_F_F_T_F = null;  //!MAX_SQ  LXT, !RND, 2 lvl, !TURN_ON, !MAX_SQ
    List<OldModel.CPart> CP_F_F_F_T = null;  //!NOTURN  LXT, !RND, 2 lvl, TURN_ON, MAX_SQ
    List<OldModel.CPart> CP_F_F_F_F = null;  //!MAX_SQ   LXT, !RND, 2 lvl, TURN_ON, !MAX_SQ

    //////////////////////////////////////////      случай variable list, сгенерирующий для всех вариантов закрытия
    //NRND = "no rnd"              - 1-ый вариант закрытия
    //NOTURN = "no turns"         - 2-ой вариант закрытия (только без поворотов)
    //false                       - 3-ий вариант закрытия (без даблпаддинга)
    List<OldModel.CSheet> SHEETS = null;
    /// <summary>
    /// StartCutting replaces each of these with a new empty list on every call; SH_T_F_T_F is the
    /// one it passes, together with CP_T_F_T_F, to Write_Sheets_to_Order_LENGTH_CUT.
    /// </summary>
    List<OldModel.CSheet> SH_T_T_T_T = null;  //         LXT, NRND, 1 lvl, !TURN_ON, MAX_SQ
    List<OldModel.CSheet> SH_T_T_T_F = null;  //!MAX_SQ  LXT, NRND, 1 lvl, !TURN_ON, !MAX_SQ
    List<OldModel.CSheet> SH_T_T_F_T = null;  //!NOTURN  LXT, NRND, 1 lvl, TURN_ON,  MAX_SQ
    List<OldModel.CSheet> SH_T_T_F_F = null;  //!MAX_SQ   LXT, NRND, 1 lvl, TURN_ON,  !MAX_SQ

    List<OldModel.CSheet> SH_T_F_T_T = null;  //         LXT, !RND, 1 lvl, !TURN_ON, MAX_SQ
    List<OldModel.CSheet> SH_T_F_T_F = null;  //!MAX_SQ  LXT, !RND, 1 lvl, !TURN_ON, !MAX_SQ
    List<OldModel.CSheet> SH_T_F_F_T = null;  //!NOTURN  LXT, !RND, 1 lvl, TURN_ON, MAX_SQ
    List<OldModel.CSheet> SH_T_F_F_F = null;  //!MAX_SQ   LXT, !RND, 1 lvl, TURN_ON, !MAX_SQ

    List<OldModel.CSheet> SH_F_T_T_T = null;  //         LXT, NRND, 2 lvl, !TURN_ON, MAX_SQ
    List<OldModel.CSheet> SH_F_T_T_F = null;  //!MAX_SQ  LXT, NRND, 2 lvl, !TURN_ON, !MAX_SQ
    List<OldModel.CSheet> SH_F_T_F_T = null;  //!NOTURN  LXT, NRND, 2 lvl, TURN_ON,  MAX_SQ
    List<OldModel.CSheet> SH_F_T_F_F = null;  //!MAX_SQ   LXT, NRND, 2 lvl, TURN_ON,  !MAX_SQ

    List<OldModel.CSheet> SH_F_F_T_T = null;  //         LXT, !RND, 2 lvl, !TURN_ON, MAX_SQ
    List<OldModel.CSheet> SH_F_F_T_F = null;  //!MAX_SQ  LXT, !RND, 2 lvl, !TURN_ON, !MAX_SQ
    List<OldModel.CSheet> SH_F_F_F_T = null;  //!NOTURN  LXT, !RND, 2 lvl, TURN_ON, MAX_SQ
    List<OldModel.CSheet> SH_F_F_F_F = null;  //!MAX_SQ   LXT, !RND, 2 lvl, TURN_ON, !MAX_SQ


    //////////////////////////////////////////      случай output_LW16[16], сгенерирующий для всех вариантов закрытия
    //NRND = "no rnd"              - 1-ый вариант закрытия
    //NOTURN = "no turns"         - 2-ой вариант закрытия (только без поворотов)
    //false                       - 3-ий вариант закрытия (без даблпаддинга)
    OldModel.LW16 T_T_T_T = null;  //         LXT, NRND, 1 lvl, !TURN_ON, MAX_SQ
    /// <summary>
    /// The search methods read four flags from the LW16 they receive: MAX_SQ (pick by largest area
    /// instead of widest strip), TURN_ON (changes how turned orientations are chosen), SAME_MAX
    /// (start a line from parts of one exact width) and OPTI_ON (let a snip's last slot take two
    /// parts).
    /// </summary>
    OldModel.LW16 T_T_T_F = null;  //!MAX_SQ  LXT, NRND, 1 lvl, !TURN_ON, !MAX_SQ
    OldModel.LW16 T_T_F_T = null;  //!NOTURN  LXT, NRND, 1 lvl, TURN_ON,  MAX_SQ
    OldModel.LW16 T_T_F_F = null;  //!MAX_SQ   LXT, NRND, 1 lvl, TURN_ON,  !MAX_SQ

    OldModel.LW16 T_F_T_T = null;  //         LXT, !RND, 1 lvl, !TURN_ON, MAX_SQ
    OldModel.LW16 T_F_T_F = null;  //!MAX_SQ  LXT, !RND, 1 lvl, !TURN_ON, !MAX_SQ
    OldModel.LW16 T_F_F_T = null;  //!NOTURN  LXT, !RND, 1 lvl, TURN_ON, MAX_SQ
    OldModel.LW16 T_F_F_F = null;  //!MAX_SQ   LXT, !RND, 1 lvl, TURN_ON, !MAX_SQ

    OldModel.LW16 F_T_T_T = null;  //         LXT, NRND, 2 lvl, !TURN_ON, MAX_SQ
    OldModel.LW16 F_T_T_F = null;  //!MAX_SQ  LXT, NRND, 2 lvl, !TURN_ON, !MAX_SQ
    OldModel.LW16 F_T_F_T = null;  //!NOTURN  LXT, NRND, 2 lvl, TURN_ON,  MAX_SQ
    OldModel.LW16 F_T_F_F = null;  //!MAX_SQ   LXT, NRND, 2 lvl, TURN_ON,  !MAX_SQ

    OldModel.LW16 F_F_T_T = null;  //         LXT, !RND, 2 lvl, !TURN_ON, MAX_SQ
    OldModel.LW16 F_F_T_F = null;  //!MAX_SQ  LXT, !RND, 2 lvl, !TURN_ON, !MAX_SQ
    OldModel.LW16 F_F_F_T = null;  //!NOTURN  LXT, !RND, 2 lvl, TURN_ON, MAX_SQ
    OldModel.LW16 F_F_F_F = null;  //!MAX_SQ   LXT, !RND, 2 lvl, TURN_ON, !MAX_SQ


    //////////////////////////////////////////      случай PSQ, сгенерирующий для всех вариантов закрытия
    //NRND = "no rnd"              - 1-ый вариант закрытия
    //NOTURN = "no turns"         - 2-ой вариант закрытия (только без поворотов)
    //false                       - 3-ий вариант закрытия (без даблпаддинга)
    double PSQ_T_T_T_T = -1d;  //         LXT, NRND, 1 lvl, !TURN_ON, MAX_SQ
    double PSQ_T_T_T_F = -1d;  //!MAX_SQ  LXT, NRND, 1 lvl, !TURN_ON, !MAX_SQ
    double PSQ_T_T_F_T = -1d;  //!NOTURN  LXT, NRND, 1 lvl, TURN_ON,  MAX_SQ
    double PSQ_T_T_F_F = -1d;  //!MAX_SQ   LXT, NRND, 1 lvl, TURN_ON,  !MAX_SQ

    double PSQ_T_F_T_T = -1d;  //         LXT, !RND, 1 lvl, !TURN_ON, MAX_SQ
    double PSQ_T_F_T_F = -1d;  //!MAX_SQ  LXT, !RND, 1 lvl, !TURN_ON, !MAX_SQ
    double PSQ_T_F_F_T = -1d;  //!NOTURN  LXT, !RND, 1 lvl, TURN_ON, MAX_SQ
    double PSQ_T_F_F_F = -1d;  //!MAX_SQ   LXT, !RND, 1 lvl, TURN_ON, !MAX_SQ

    double PSQ_F_T_T_T = -1d;  //         LXT, NRND, 2 lvl, !TURN_ON, MAX_SQ
    double PSQ_F_T_T_F = -1d;  //!MAX_SQ  LXT, NRND, 2 lvl, !TURN_ON, !MAX_SQ
    double PSQ_F_T_F_T = -1d;  //!NOTURN  LXT, NRND, 2 lvl, TURN_ON,  MAX_SQ
    double PSQ_F_T_F_F = -1d;  //!MAX_SQ   LXT, NRND, 2 lvl, TURN_ON,  !MAX_SQ

    double PSQ_F_F_T_T = -1d;  //         LXT, !RND, 2 lvl, !TURN_ON, MAX_SQ
    double PSQ_F_F_T_F = -1d;  //!MAX_SQ  LXT, !RND, 2 lvl, !TURN_ON, !MAX_SQ
    double PSQ_F_F_F_T = -1d;  //!NOTURN  LXT, !RND, 2 lvl, TURN_ON, MAX_SQ
    double PSQ_F_F_F_F = -1d;  //!MAX_SQ   LXT, !RND, 2 lvl, TURN_ON, !MAX_SQ

    double PartsSq = -1d;

    double ListSQ = -1d;
    bool cutstart = true;
    int tr = 0;

    /// <summary>
    /// Caps the same-width candidate list in Get_Parts_with_FixWidth; the check runs after all
    /// copies of one part have been added, so the list can end a few entries above 30.
    /// </summary>
    const int THE_SAME_PARTS_LIMIT = 30;

    /// <summary>
    /// Upper bound on how many lines one GetCLines_LENGTH_CUT call may generate, applied alongside
    /// the time limit.
    /// </summary>
    const int LINES_LIMIT = 200;
    /// <summary>
    /// Maximum number of line-exchange passes GetCSheet_LENGTH_CUT runs while improving the lines
    /// kept on a sheet.
    /// </summary>
    const int LINES_SORT_ITERS_LIMIT = 4;

    /// <summary>
    /// Maximum number of part-exchange passes in GetStartParts_for_Line_LENGTH_CUT.
    /// </summary>
    const int PARTS_SORT_LIMIT = 2;

    /// <summary>
    /// Seconds GetCLines_LENGTH_CUT may spend before it stops adding lines; public so callers can
    /// change it. The check truncates (elapsed - limit) * 10, so with 1 the loop ends once 1.1 s
    /// have passed: at 1.15 s the value 1.5 truncates to 1 and stops, at 1.05 s the value 0.5
    /// truncates to 0 and continues.
    /// </summary>
    public double TIME_GET_LINES_LIMIT = 1;

    /// <summary>
    /// Returns the total area of a part list as the sum of Sq times Qty, accumulated in a long; for
    /// example entries Sq 500 x Qty 3 and Sq 200 x Qty 1 give 1700. Placed counts play no part, and
    /// an empty list gives 0.
    /// </summary>
    public long GetCPartsSq(List<OldModel.CPart> parts)
    {
        long SQ = 0;
        for (int i = 0; i < parts.Count; i++)
        {
            SQ = SQ + parts[i].Sq * parts[i].Qty;
        }
        return SQ;
    }

    /// <summary>
    /// Entry point for one cutting run on an order: calls Sk_Utils.ClearCuttingInfo, gives SHEETS
    /// and each SH_ sheet list a new empty list and each LW16 field a new option set, then writes
    /// the SH_T_F_T_F sheets into the order.
    /// </summary>
    public void StartCutting(Order order)
    {
        // Runs before the lists are rebuilt and before Write_Sheets_to_Order_LENGTH_CUT adds
        // coordinates, part counts and snips to the order.
        Sk_Utils.ClearCuttingInfo(order);

        #region Работа с листами

        //////////////////////////////////////////      случай variable list, сгенерирующий для всех вариантов закрытия
        //NRND = "no rnd"              - 1-ый вариант закрытия
        //NOTURN = "no turns"         - 2-ой вариант закрытия (только без поворотов)
        //false                       - 3-ий вариант закрытия (без даблпаддинга)
        SHEETS = new List<OldModel.CSheet>();
        SH_T_T_T_T = new List<OldModel.CSheet>();  //         LXT, NRND, 1 lvl, !TURN_ON, MAX_SQ
        SH_T_T_T_F = new List<OldModel.CSheet>();  //!MAX_SQ  LXT, NRND, 1 lvl, !TURN_ON, !MAX_SQ
        SH_T_T_F_T = new List<OldModel.CSheet>();  //!NOTURN  LXT, NRND, 1 lvl, TURN_ON,  MAX_SQ
        SH_T_T_F_F = new List<OldModel.CSheet>();  //!MAX_SQ   LXT, NRND, 1 lvl, TURN_ON,  !MAX_SQ

        SH_T_F_T_T = new List<OldModel.CSheet>();  //         LXT, !RND, 1 lvl, !TURN_ON, MAX_SQ
        SH_T_F_T_F = new List<OldModel.CSheet>();  //!MAX_SQ  LXT, !RND, 1 lvl, !TURN_ON, !MAX_SQ
        SH_T_F_F_T = new List<OldModel.CSheet>();  //!NOTURN  LXT, !RND, 1 lvl, TURN_ON, MAX_SQ
        SH_T_F_F_F = new List<OldModel.CSheet>();  //!MAX_SQ   LXT, !RND, 1 lvl, TURN_ON, !MAX_SQ

        SH_F_T_T_T = new List<OldModel.CSheet>();  //         LXT, NRND, 2 lvl, !TURN_ON, MAX_SQ
        SH_F_T_T_F = new List<OldModel.CSheet>();  //!MAX_SQ  LXT, NRND, 2 lvl, !TURN_ON, !MAX_SQ
        SH_F_T_F_T = new List<OldModel.CSheet>();  //!NOTURN  LXT, NRND, 2 lvl, TURN_ON,  MAX_SQ
        SH_F_T_F_F = new List<OldModel.CSheet>();  //!MAX_SQ   LXT, NRND, 2 lvl, TURN_ON,  !MAX_SQ

        SH_F_F_T_T = new List<OldModel.CSheet>();  //         LXT, !RND, 2 lvl, !TURN_ON, MAX_SQ
        SH_F_F_T_F = new List<OldModel.CSheet>();  //!MAX_SQ  LXT, !RND, 2 lvl, !TURN_ON, !MAX_SQ
        SH_F_F_F_T = new List<OldModel.CSheet>();  //!NOTURN  LXT, !RND, 2 lvl, TURN_ON, MAX_SQ
        SH_F_F_F_F = new List<OldModel.CSheet>();  //!MAX_SQ   LXT, !RND, 2 lvl, TURN_ON, !MAX_SQ


        //////////////////////////////////////////      случай output_LW16[16], сгенерирующий для всех вариантов закрытия
        //NRND = "no rnd"              - 1-ый вариант закрытия
        //NOTURN = "no turns"         - 2-ой вариант закрытия (только без поворотов)
        //false                       - 3-ий вариант закрытия (без даблпаддинга)
        T_T_T_T = new OldModel.LW16(true, true, true, true);  //         LXT, NRND, 1 lvl, !TURN_ON, MAX_SQ
        T_T_T_F = new OldModel.LW16(true, true, true, false);  //!MAX_SQ  LXT, NRND, 1 lvl, !TURN_ON, !MAX_SQ
        T_T_F_T = new OldModel.LW16(true, true, false, true);  //!NOTURN  LXT, NRND, 1 lvl, TURN_ON,  MAX_SQ
        T_T_F_F = new OldModel.LW16(true, true, false, false);  //!MAX_SQ   LXT, NRND, 1 lvl, TURN_ON,  !MAX_SQ

        T_F_T_T = new OldModel.LW16(true, false, true, true);  //         LXT, !RND, 1 lvl, !TURN_ON, MAX_SQ
        T_F_T_F = new OldModel.LW16(true, false, true, false);  //!MAX_SQ  LXT, !RND, 1 lvl, !TURN_ON, !MAX_SQ
        T_F_F_T = new OldModel.LW16(true, false, false, true);  //!NOTURN  LXT, !RND, 1 lvl, TURN_ON, MAX_SQ
        T_F_F_F = new OldModel.LW16(true, false, false, false);  //!MAX_SQ   LXT, !RND, 1 lvl, TURN_ON, !MAX_SQ

        F_T_T_T = new OldModel.LW16(false, true, true, true);  //         LXT, NRND, 2 lvl, !TURN_ON, MAX_SQ
        F_T_T_F = new OldModel.LW16(false, true, true, false);  //!MAX_SQ  LXT, NRND, 2 lvl, !TURN_ON, !MAX_SQ
        F_T_F_T = new OldModel.LW16(false, true, false, true);  //!NOTURN  LXT, NRND, 2 lvl, TURN_ON,  MAX_SQ
        F_T_F_F = new OldModel.LW16(false, true, false, false);  //!MAX_SQ   LXT, NRND, 2 lvl, TURN_ON,  !MAX_SQ

        F_F_T_T = new OldModel.LW16(false, false, true, true);  //         LXT, !RND, 2 lvl, !TURN_ON, MAX_SQ
        F_F_T_F = new OldModel.LW16(false, false, true, false);  //!MAX_SQ  LXT, !RND, 2 lvl, !TURN_ON, !MAX_SQ
        F_F_F_T = new OldModel.LW16(false, false, false, true);  //!NOTURN  LXT, !RND, 2 lvl, TURN_ON, MAX_SQ
        F_F_F_F = new OldModel.LW16(false, false, false, false);  //!MAX_SQ   LXT, !RND, 2 lvl, TURN_ON, !MAX_SQ

        PartsSq = GetCPartsSq(CP_T_T_T_T);

        bool passedAll = false;
        int counter = 0;

        while (!passedAll)
        {
            passedAll = true;
            counter++;
        }
        #endregion

        // Hands the SH_T_F_T_F sheets and the matching CP_T_F_T_F parts to
        // Write_Sheets_to_Order_LENGTH_CUT, which empties each sheet's Lines as it writes them.
        Write_Sheets_to_Order_LENGTH_CUT(order, SH_T_F_T_F, CP_T_F_T_F);
    }

    //---------------------------------------------------------------------------   ПРОГРАММА РАСПИЛА ЛИСТОВ
    public OldModel.CSheet GetCSheet_LENGTH_CUT(
        List<OldModel.CPart> parts,                          //список деталей
        int ListLength, int ListWidth, int Blade, int Padding, bool DoublePadding, //параметры форматки
        bool sable, int sable_U, 
        OldModel.LW16 PARAMS, long PSQ, long PPSQ, out long PPSQ_OUT)                                        //параметры оптимизации
    {
        // Builds one sheet: stores size, padding and gap in fields for the helpers, generates
        // candidate lines over the usable area, keeps those that fit its width, exchanges pairs of
        // kept lines for up to three unused ones when that gains area without losing width, packs
        // each kept line's snips and then the strip left below them, and returns the sheet with
        // its Remain. Parts of unused candidate lines are released, so on return the Plased
        // counters hold what this sheet uses.
        L_L = ListLength;
        L_W = ListWidth;
        P = Padding;
        B = Blade;
        Sable = sable;
        S_U = sable_U;
        // Gap left between lines on this sheet: the blade B normally, S_U when Sable is set. It is
        // passed to the line generator and used in the width bookkeeping below.
        int bladeEQsable = B;
        if (Sable) bladeEQsable = S_U;

        OldModel.CSheet One = new OldModel.CSheet();
        One.Alg = 1;
        One.Lines = new List<OldModel.CLine>();
        One.Lines_index = new List<int>();

        One.L = L_L;
        One.W = L_W;
        // Usable area: padding is taken once from each dimension, or twice with DoublePadding.
        // Example: a 2800 x 2070 sheet with P = 10 gives 2790 x 2060, or 2780 x 2050 with
        // DoublePadding.
        int Length = One.L - P;
        int Width = One.W - P;
        if (DoublePadding)
        {
            Length = One.L - 2 * P;
            Width = One.W - 2 * P;
        }
        // With Sable the width loses the extra gap S_U - B and always two paddings, whatever
        // DoublePadding says; for W 2070, P 10, B 4 and S_U 8 that is 2070 - 4 - 20 = 2046.
        if (Sable) Width = One.W - (S_U - B) - 2 * P;

        // The lines come back with their parts counted as placed, since GetCLines_LENGTH_CUT calls
        // SET_ON_Parts_in_Line for each line it keeps; that is why lines left off the sheet are
        // released further down.
        List<OldModel.CLine> lines = GetCLines_LENGTH_CUT(parts, Length, Width, bladeEQsable, PARAMS);

        // Minwidth ends as the narrowest line width, or Width when there are no lines; it later
        // ends the first-fit loop early and limits which extra lines the exchange search
        // considers.
        int Minwidth = Width;
        int TOTALwidth = 0;
        for (int i = 0; i < lines.Count; i++)
        {
            if (Minwidth > lines[i].W)
                Minwidth = lines[i].W;
            TOTALwidth = TOTALwidth + lines[i].W;
        }
        int Minimal_W = Minwidth;
        int FreeLinesWidth = Width;

        // First fit in generation order: each line that fits the free width goes on the sheet and
        // costs its width plus one gap. Example: Width 2050, gap 4, widths 800, 700, 600, 400: 800
        // leaves 1246, 700 leaves 542, 600 is skipped, 400 leaves 138 and the loop stops.
        for (int i = 0; i < lines.Count; i++)
        {
            if (FreeLinesWidth >= lines[i].W)
            {
                FreeLinesWidth = FreeLinesWidth - lines[i].W - bladeEQsable;
                One.Lines.Add(lines[i]);
                // Lines_index[k] is the position of One.Lines[k] inside lines; the exchange pass
                // below relies on the two lists staying in step, since the replacement search
                // returns positions in lines.
                One.Lines_index.Add(i);
                lines[i].onSheet = true;
                // Setting i past the end stops the loop once the free width is no more than the
                // narrowest line's width.
                if (Minimal_W >= FreeLinesWidth) i = lines.Count + 1;
            }
        }

        #region начало цикла СОРТИРОВКИ ЛИСТА
        // Improvement passes, at most LINES_SORT_ITERS_LIMIT: each pass looks at every pair of
        // kept lines, asks which unused lines would best fill the width freed by removing that
        // pair, and applies the single best exchange found; a pass with no acceptable exchange
        // ends the loop.
        bool isSorted = false;
        int NW = 0;
        while (!isSorted && NW < LINES_SORT_ITERS_LIMIT)
        {
            NW++;
            bool check = false;

            int index1 = -1;
            int index2 = -1;
            int[] IND = null;

            long NewSq = 0;

            for (int i = 0; i < (One.Lines.Count - 1); i++)
            {
                for (int j = (i + 1); j < One.Lines.Count; j++)
                {
                    // The pair is marked off so Find_Zamena_Lines_LENGTH_CUT may pick either line
                    // again; both are marked back on after the test.
                    One.Lines[i].onSheet = false;
                    One.Lines[j].onSheet = false;

                    // Width that would be free if lines i and j left: the current free width plus
                    // both widths and the gap each one took. Example: free 138, gap 4, widths 800
                    // and 400 give 138 + 4 + 800 + 4 + 400 = 1346.
                    int widthForCheck = FreeLinesWidth + bladeEQsable + One.Lines[i].W + bladeEQsable + One.Lines[j].W;

                    // Returns up to three positions in lines (not in One.Lines), -1 for empty
                    // slots, chosen to fill widthForCheck with as much width as possible.
                    int[] ind = Find_Zamena_Lines_LENGTH_CUT(lines, widthForCheck, Minimal_W, bladeEQsable, out check);

                    // Skips the case where the best choice is the same pair in the same order with
                    // no third line, which would change nothing.
                    if (One.Lines_index[i] != ind[0] || One.Lines_index[j] != ind[1] || ind[2] != -1)
                    {
                        int WForCheck = One.Lines[i].W + One.Lines[j].W;

                        long SQ_forCheck = One.Lines[i].Parts_Sq + One.Lines[j].Parts_Sq;
                        int W1 = 0;
                        long SQ1 = 0;
                        for (int k = 0; k < 3; k++)
                        {
                            if (ind[k] != -1)
                            {
                                SQ1 = SQ1 + lines[ind[k]].Parts_Sq;
                                W1 = W1 + lines[ind[k]].W;
                            }
                        }
                        // An exchange is acceptable only when it loses neither width nor placed
                        // area compared with the pair it replaces.
                        if (W1 >= WForCheck && SQ1 >= SQ_forCheck)
                        {
                            // Among acceptable exchanges the one with the most placed area wins;
                            // on equal area the new candidate wins when its width exceeds the
                            // combined width of the pair recorded so far.
                            if (SQ1 > NewSq || (SQ1 == NewSq && (W1 - (One.Lines[index1].W + One.Lines[index2].W)) > 0))
                            {
                                index1 = i;
                                index2 = j;
                                IND = ind;
                                NewSq = SQ1;
                            }
                        }
                    }
                    One.Lines[i].onSheet = true;
                    One.Lines[j].onSheet = true;
                }
            }
            // Applies the best exchange: gives back the pair's widths and gaps, removes both
            // lines, then adds the chosen replacements and charges their widths and gaps.
            if (index1 != -1 && index2 != -1)
            {
                FreeLinesWidth = FreeLinesWidth + bladeEQsable + One.Lines[index1].W + bladeEQsable + One.Lines[index2].W;
                One.Lines[index1].onSheet = false;
                One.Lines[index2].onSheet = false;
                // index1 is below index2 because j starts at i + 1, so after the first removal the
                // second line sits one place earlier, hence index2 - 1 in both lists.
                One.Lines.Remove(One.Lines[index1]);
                One.Lines.Remove(One.Lines[index2 - 1]);
                One.Lines_index.RemoveAt(index1);
                One.Lines_index.RemoveAt(index2 - 1);
                for (int i = 0; i < 3; i++)
                {
                    if (IND[i] != -1)
                    {
                        One.Lines.Add(lines[IND[i]]);
                        One.Lines_index.Add(IND[i]);
                        lines[IND[i]].onSheet = true;
                        FreeLinesWidth = FreeLinesWidth - bladeEQsable - lines[IND[i]].W;
                    }
                }
            }
            else
            {
                // No pair could be improved, and with nothing changed a further pass would repeat
                // the same search.
                isSorted = true;
            }

        }
        #endregion

        #region создание остатка
        // The remainder is the strip beyond the kept lines: full usable length by the free width
        // left after their widths and gaps.
        One.Remain = new OldModel.CSnip();
        One.Remain.L = Length;
        One.Remain.W = FreeLinesWidth;

        #endregion


        // Orders the kept lines widest first, swapping Lines_index along with Lines so the mapping
        // into lines stays intact.
        for (int i = 0; i < One.Lines.Count - 1; i++)
        {
            for (int j = i + 1; j < One.Lines.Count; j++)
            {
                if (One.Lines[j].W > One.Lines[i].W)
                {
                    int idtmp = One.Lines_index[i];
                    One.Lines_index[i] = One.Lines_index[j];
                    One.Lines_index[j] = idtmp;

                    OldModel.CLine tmp = One.Lines[i];
                    One.Lines[i] = One.Lines[j];
                    One.Lines[j] = tmp;
                }
            }
        }
        // Every generated line was counted on by GetCLines_LENGTH_CUT; lines that did not end on
        // the sheet give their parts back so the fill steps below can use them.
        for (int i = 0; i < lines.Count; i++)
        {
            if (!lines[i].onSheet)
                SET_OFF_Parts_in_Line(parts, lines[i]);
        }

        #region продолжение листа
        // Lines are visited from last to first, which after the sort is narrowest first, so narrow
        // lines get the first pick of released parts; the sheet's area total is rebuilt from the
        // final line totals.
        One.Parts_Sq = 0;
        for (int i = (One.Lines.Count - 1); i >= 0; i--)
        {
            Continue_Line_LENGTH_CUT(One.Lines[i], parts, PARAMS);

            One.Parts_Sq = One.Parts_Sq + One.Lines[i].Parts_Sq;
        }

        bool isContinued = false;
        // While some remaining part fits the remainder, a new line is opened there with the
        // remainder's length and the width of the widest fitting part, then packed like the
        // others. Each new line takes its width plus one gap off the remainder; once that width
        // reaches zero or below, FastFindFirstPart returns false and the loop ends.
        while (!isContinued)
        {
            if (FastFindFirstPart(parts, One.Remain.L, One.Remain.W))
            {
                OldModel.CLine lineC = new OldModel.CLine();
                OldModel.CSnip cs = new OldModel.CSnip();
                lineC.Snips = new List<OldModel.CSnip>();
                lineC.PartIDs = new List<int>();
                lineC.Parts_Crds = new List<OldModel.Crd>();


                // The widest-part search runs with TURN_ON true here, so a turnable part that fits
                // both ways is laid with its longer side across the line.
                int sID = Find_WIDTH_part(parts, One.Remain.L, One.Remain.W, true);
                int sID_ID, sLor, sWor;
                Get_ID_LD_WD(parts, sID, out sID_ID, out sLor, out sWor);


                lineC.W = sWor;
                lineC.L = One.Remain.L;
                cs.CRD = new OldModel.Crd();
                cs.CRD.X = 0;
                cs.CRD.Y = 0;
                cs.L = lineC.L;
                cs.W = lineC.W;
                lineC.Snips.Add(cs);

                // The new line has a single snip, so the part goes to that snip's origin.
                int index = FindSmallSnip(lineC.Snips, parts);
                Place_Part_to_Line(lineC, parts, sID, index, false);
                Continue_Line_LENGTH_CUT(lineC, parts, PARAMS);



                One.Remain.W = One.Remain.W - bladeEQsable - lineC.W;
                One.Lines.Add(lineC);
                One.Parts_Sq = One.Parts_Sq + lineC.Parts_Sq;
            }
            else
            {
                isContinued = true;
            }
        }
        #endregion

        // PPSQ_OUT carries a running total of placed area across sheets: the caller's PPSQ plus
        // this sheet's Parts_Sq.
        PPSQ_OUT = PPSQ + One.Parts_Sq;
        return One;
    }

    /// <summary>
    /// Generates candidate lines of length LL until no remaining part fits, LINES_LIMIT lines
    /// exist, or the time limit passes. Each line is counted on as soon as it is accepted, so later
    /// lines are built from what is left. LWMinus tracks the width still free in the current
    /// sheet-sized pass; when nothing fits there it restarts at the full width LW, so the result
    /// can hold more lines than one sheet takes and the caller chooses among them.
    /// </summary>
    private List<OldModel.CLine> GetCLines_LENGTH_CUT(List<OldModel.CPart> parts, int LL, int LW, int Gap, OldModel.LW16 PARAMS)
    {
        // Wall-clock start in milliseconds since midnight, compared against TIME_GET_LINES_LIMIT
        // at the end of each round.
        double START_TIME = DateTime.Now.TimeOfDay.TotalMilliseconds;

        List<OldModel.CLine> lines = new List<OldModel.CLine>();
        OldModel.CLine LINE;
        OldModel.CLine LP;
        OldModel.CLine EL;
        OldModel.CLine EL_PRE;

        int first_part = -1;

        int LineLENGTH = LL;
        int FreeWidth = LW;
        int linescounter = 0;
        bool endlines = false;

        int LLMinus = LineLENGTH;
        int LWMinus = FreeWidth;

        
        while (!endlines && linescounter < LINES_LIMIT)
        {
            linescounter++;
            LINE = null;
            LP = null;
            EL_PRE = null;
            EL = null;

            // In MAX_SQ mode the start part is the largest-area fit in the full LL x LW area;
            // otherwise it is the part giving the widest line within the remaining LLMinus x
            // LWMinus, searched with TURN_ON false so a turnable part fitting both ways lies with
            // its shorter side across.
            if (PARAMS.MAX_SQ)
                first_part = FindMaxSqPart(parts, LL, LW);
            else
                first_part = Find_WIDTH_part(parts, LLMinus, LWMinus, false);

            if (first_part != -1)
            {
                // MakeLine_LENGTH_CUT builds and packs a trial line but counts its parts off
                // again, so nothing is held until the line is accepted below.
                LINE = MakeLine_LENGTH_CUT(parts, first_part, LLMinus, LWMinus, PARAMS, out LP);
                if (PARAMS.TURN_ON)
                {
                    // Tries the same start part in its other orientation: first_part * -1 - 2
                    // flips the encoding in both directions, 3 becomes -5 and -5 becomes 3.
                    // chek_part is the plain index needed to read the part's data.
                    int chek_part = first_part;
                    if (first_part < -1)
                        chek_part = first_part * -1 - 2;
                    if (parts[chek_part].Turn)
                    {
                        // The other orientation must fit the remaining area: if the start was
                        // turned, the plain L x W must fit; if it was plain, the turned W x L must
                        // fit.
                        if (
                            (first_part < -1 && LLMinus >= parts[chek_part].L && LWMinus >= parts[chek_part].W) ||
                            (first_part > -1 && LLMinus >= parts[chek_part].W && LWMinus >= parts[chek_part].L)
                        )
                        {
                            EL = MakeLine_LENGTH_CUT(parts, first_part * -1 - 2, LLMinus, LWMinus, PARAMS, out EL_PRE);
                        }
                    }
                    if (LINE != null && EL != null)
                    {
                        // The turned variant replaces the first line only when its Filling is
                        // higher by roughly 0.01 or more, since the difference times 100 is
                        // truncated toward zero: 0.80 against 0.805 gives -0.5, truncated to 0,
                        // first line kept; 0.80 against 0.82 gives -2, replaced.
                        if ((int)((LINE.Filling - EL.Filling) * 100) < 0)
                            LINE = EL;
                    }
                }
            }

            if (LINE != null)
            {
                // Accepting a line counts its parts as placed, so the next search sees only what
                // is left; GetCSheet_LENGTH_CUT later releases the lines it does not use.
                SET_ON_Parts_in_Line(parts, LINE);
                lines.Add(LINE);

                // Charges the line width and one gap; when nothing fits the rest of the width a
                // new pass starts at full width, and if nothing fits even there generation ends.
                LWMinus = LWMinus - Gap - LINE.W;
                if (!FastFindFirstPart(parts, LLMinus, LWMinus))
                {
                    LLMinus = LineLENGTH;
                    LWMinus = FreeWidth;

                    if (!FastFindFirstPart(parts, LLMinus, LWMinus))
                        endlines = true;
                }
            }
            else
            {
                endlines = true;
            }
            // Ends generation once the elapsed seconds exceed TIME_GET_LINES_LIMIT by 0.1 or more,
            // as worked out at the field.
            if ((int)(((DateTime.Now.TimeOfDay.TotalMilliseconds - START_TIME) / (double)1000 - TIME_GET_LINES_LIMIT) * 10) > 0)
                endlines = true;
        }

        return lines;
    }

    /// <summary>
    /// Builds one trial line of length LineLength whose width is the start part's width in the
    /// orientation its reference encodes. With SAME_MAX the line starts with a chosen set of parts
    /// of exactly that width; otherwise with the start part followed by same-width parts. PreCut
    /// receives a copy of that state before Continue_Line_LENGTH_CUT packs the rest. Every Plased
    /// increment made while building is undone at the end, so the caller decides whether to count
    /// the line on.
    /// </summary>
    private OldModel.CLine MakeLine_LENGTH_CUT(List<OldModel.CPart> parts, int startPart, int LineLength, int LineWidth, OldModel.LW16 PARAMS, out OldModel.CLine PreCut)
    {
        OldModel.CLine One = new OldModel.CLine();
        OldModel.CSnip sn = new OldModel.CSnip();
        One.Snips = new List<OldModel.CSnip>();
        One.PartIDs = new List<int>();
        One.Parts_Crds = new List<OldModel.Crd>();

        int idOfstart_part, L, W;
        Get_ID_LD_WD(parts, startPart, out idOfstart_part, out L, out W);

        bool _rez = false;
        One.W = W;
        One.L = LineLength;

        sn.CRD = new OldModel.Crd();
        sn.CRD.X = 0;
        sn.CRD.Y = 0;
        sn.L = One.L;
        sn.W = One.W;
        // The line begins as one snip covering it whole; each placement cuts that snip and may
        // append new ones.
        One.Snips.Add(sn);

        int index = 0;
        if (PARAMS.SAME_MAX)
        {
            int WidthForSame = 0;
            int Minimal_L1;
            // Collects one entry per remaining copy of parts whose laid width equals W, capped
            // near THE_SAME_PARTS_LIMIT, with Minimal_L1 as a length bound;
            // GetStartParts_for_Line_LENGTH_CUT then picks which of them fill the line's length.
            List<int> withFixWidth = Get_Parts_with_FixWidth(parts, W, One.W, PARAMS.TURN_ON, out Minimal_L1, out WidthForSame);
            List<int> StartParts = GetStartParts_for_Line_LENGTH_CUT(parts, withFixWidth, One.L, Minimal_L1);

            // The index is taken once: a part as wide as the line shrinks that snip to the stretch
            // right of it, so each following start part lands next to the previous one.
            index = FindSmallSnip(One.Snips, parts);
            for (int i = 0; i < StartParts.Count; i++)
            {
                Place_Part_to_Line(One, parts, StartParts[i], index, _rez);
            }
        }
        else
        {
            Place_Part_to_Line(One, parts, startPart, index, _rez);

            bool isTheSameDone = false;
            int tsPart = -1;


            // Same-width fill: in the smallest usable snip, keep adding the largest-area part
            // whose width equals that snip's width exactly and whose length fits, until none is
            // left.
            index = FindSmallSnip(One.Snips, parts);
            if (index != -1)
            {
                while (!isTheSameDone)
                {
                    int LMinus = One.Snips[index].L;
                    int WMinus = One.Snips[index].W;

                    tsPart = Find_THE_SAME_WIDTH_part(parts, LMinus, WMinus, PARAMS.TURN_ON);

                    if (tsPart != -1)
                        Place_Part_to_Line(One, parts, tsPart, index, _rez);
                    else
                        isTheSameDone = true;
                }
            }
        }

        // Snapshot before packing; the snips are rebuilt as new objects, so the resizing done by
        // packing does not reach the copy.
        PreCut = CopyLine_WITHOUT_MARKS(One);

        Continue_Line_LENGTH_CUT(One, parts, PARAMS);

        // Undoes every Plased increment made for this line, including those from packing, because
        // each placement also appended its reference to PartIDs.
        SET_OFF_Parts_in_Line(parts, One);

        return One;
    }

    /// <summary>
    /// Packs a line: repeatedly takes the smallest snip in which some remaining part still fits,
    /// chooses a part for it (largest area in MAX_SQ mode, otherwise widest with turning preferred)
    /// and places it, or with OPTI_ON possibly a pair. Each placement counts the part on and
    /// reshapes the snips, and the loop ends when no snip holds a fitting part.
    /// </summary>
    private void Continue_Line_LENGTH_CUT(OldModel.CLine LINE, List<OldModel.CPart> parts, OldModel.LW16 PARAMS)
    {
        int FindedPart = -1;

        int index = FindSmallSnip(LINE.Snips, parts);
        while (index >= 0)
        {
            int LMinus = LINE.Snips[index].L;
            int WMinus = LINE.Snips[index].W;

            if (PARAMS.MAX_SQ)
                FindedPart = FindMaxSqPart(parts, LMinus, WMinus);
            else
                FindedPart = Find_WIDTH_part(parts, LMinus, WMinus, true);

            if (FindedPart != -1)
            {
                if (PARAMS.OPTI_ON)
                {
                    // Check_part_for_last_in_Line keeps the single part unless it would leave
                    // nothing usable in the snip, in which case it may return a better pair.
                    int[] two = Check_part_for_last_in_Line(parts, LMinus, WMinus, FindedPart);

                    // A pair is placed only when one was returned and it starts with a different
                    // reference than the part found; otherwise the found part goes in alone.
                    if (FindedPart != two[0] && two[0] != -1) //place 2 parts
                        Place_2_Parts_to_Line(LINE, parts, two, index);
                    else
                        Place_Part_to_Line(LINE, parts, FindedPart, index, false);
                }
                else
                {
                    Place_Part_to_Line(LINE, parts, FindedPart, index, false);
                }
            }
            index = FindSmallSnip(LINE.Snips, parts);
        }
    }

    /// <summary>
    /// Copies a line's size, area, part references and coordinate entries into new lists and
    /// rebuilds each snip as a new CSnip with a new Crd, so Resize_CSnip on the original does not
    /// reach the copy. onSheet is not copied.
    /// </summary>
    private OldModel.CLine CopyLine_WITHOUT_MARKS(OldModel.CLine LINE)
    {
        OldModel.CLine newLine = new OldModel.CLine
        {
            Snips = new List<OldModel.CSnip>(),
            PartIDs = new List<int>(),
            Parts_Crds = new List<OldModel.Crd>(),
            L = LINE.L,
            W = LINE.W,
            Parts_Sq = LINE.Parts_Sq
        };
        for (int i = 0; i < LINE.PartIDs.Count; i++)
        {
            newLine.PartIDs.Add(LINE.PartIDs[i]);
            newLine.Parts_Crds.Add(LINE.Parts_Crds[i]);
        }
        for (int i = 0; i < LINE.Snips.Count; i++)
        {
            OldModel.CSnip newSnip = new OldModel.CSnip();
            newSnip.L = LINE.Snips[i].L;
            newSnip.W = LINE.Snips[i].W;
            newSnip.CRD = new OldModel.Crd();
            newSnip.CRD.X = LINE.Snips[i].CRD.X;
            newSnip.CRD.Y = LINE.Snips[i].CRD.Y;
            newLine.Snips.Add(newSnip);
        }
        return newLine;
    }

    /// <summary>
    /// Looks for two different lines not on the sheet that fit side by side in size with one B
    /// between them and whose combined Parts_Sq exceeds SQ; among those the pair with the largest
    /// combined area wins. REZ compares line lengths instead of widths. Check reports success, V
    /// holds the two positions or -1, and SQ_zamena the pair's area, 0 when none was found.
    /// </summary>
    private int[] Find_2_Lines(List<OldModel.CLine> Lines, int size, long SQ, bool REZ, out bool Check, out long SQ_zamena)
    {
        int[] V = new int[2];
        V[0] = -1;
        V[1] = -1;

        Check = false;
        int ret = -1;
        int ret_two = -1;
        SQ_zamena = 0;
        int _L1 = 0;
        int _L2 = 0;
        long SQ_Minus_start = SQ;
        for (int i = 0; i < Lines.Count; i++)
        {
            if (!Lines[i].onSheet)
            {
                if (!REZ)
                    _L1 = Lines[i].W;
                else
                    _L1 = Lines[i].L;
                if (size >= _L1)
                {
                    for (int j = 0; j < Lines.Count; j++)
                    {
                        if (i != j && !Lines[j].onSheet)
                        {
                            if (!REZ)
                                _L2 = Lines[j].W;
                            else
                                _L2 = Lines[j].L;

                            // Example: size 1000, B 4, widths 600 and 390 leave 1000 - 994 = 6, so
                            // the pair fits.
                            if (size - (_L1 + B + _L2) >= 0)
                            {
                                // Raising SQ_Minus_start to each accepted pair's area means later
                                // pairs must beat that pair, not just the original SQ.
                                if (Lines[i].Parts_Sq + Lines[j].Parts_Sq - SQ_Minus_start > 0)
                                {
                                    SQ_Minus_start = Lines[i].Parts_Sq + Lines[j].Parts_Sq;
                                    ret = i;
                                    ret_two = j;
                                    Check = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        V[0] = ret;
        V[1] = ret_two;
        if (Check)
        {
            SQ_zamena = Lines[ret].Parts_Sq + Lines[ret_two].Parts_Sq;
        }
        return V;
    }

    /// <summary>
    /// True when a part with copies left fits LO x WO as given or, if it may turn, with sides
    /// swapped. Non-positive sizes return false at once, which ends several callers' loops when a
    /// remainder is used up. The scan runs from the last part and stops at the first fit by setting
    /// i to -1.
    /// </summary>
    private bool FastFindFirstPart(List<OldModel.CPart> parts, int LO, int WO)
    {
        bool THE_END = false;
        if (LO > 0 && WO > 0)
        {
            for (int i = parts.Count - 1; i >= 0; i--)
            {
                if (parts[i].Plased < parts[i].Qty)
                {
                    if (
                        (LO >= parts[i].L && WO >= parts[i].W) ||
                        (parts[i].Turn && LO >= parts[i].W && WO >= parts[i].L)
                        )
                    {
                        THE_END = true;
                        i = -1;
                    }
                }
            }
        }
        return THE_END;
    }

    /// <summary>
    /// Returns the reference of the part with copies left that yields the widest strip while
    /// fitting LO x WO, ties going to the larger Sq, or -1 when none fits. A non-turnable part
    /// offers its W. A turnable part that fits both ways offers its longer side with TURN_ON and
    /// its shorter side without; one that fits only one way offers that way's width.
    /// </summary>
    private int Find_WIDTH_part(List<OldModel.CPart> parts, int LO, int WO, bool TURN_ON)
    {
        int return_id = -1;
        int return_WIDTH = 0;
        long return_SQ = 0;
        for (int i = 0; i < parts.Count; i++)
        {
            if (parts[i].Plased < parts[i].Qty)
            {
                if (parts[i].Turn == false)
                {
                    if (LO >= parts[i].L && WO >= parts[i].W)
                    {
                        if (parts[i].W > return_WIDTH)
                        {
                            return_SQ = parts[i].Sq;
                            return_WIDTH = parts[i].W;
                            return_id = i;
                        }
                        else if (parts[i].W == return_WIDTH && parts[i].Sq > return_SQ)
                        {
                            return_SQ = parts[i].Sq;
                            return_WIDTH = parts[i].W;
                            return_id = i;
                        }
                    }
                }
                else if (parts[i].Turn == true)
                {
                    // -1000 marks a part that fits in neither orientation; it can never beat
                    // return_WIDTH, which starts at 0.
                    int TURN_WIDTH = -1000;
                    if (LO >= parts[i].L && WO >= parts[i].W && LO >= parts[i].W && WO >= parts[i].L)
                    {
                        if (TURN_ON)
                        {
                            if (parts[i].L >= parts[i].W)
                                TURN_WIDTH = parts[i].L;
                            else
                                TURN_WIDTH = parts[i].W;
                        }
                        else
                        {
                            if (parts[i].L >= parts[i].W)
                                TURN_WIDTH = parts[i].W;
                            else
                                TURN_WIDTH = parts[i].L;
                        }
                    }
                    else
                    {
                        if ((LO >= parts[i].L && WO >= parts[i].W && (LO < parts[i].W || WO < parts[i].L)))
                        {
                            TURN_WIDTH = parts[i].W;
                        }
                        else if ((LO < parts[i].L || WO < parts[i].W) && LO >= parts[i].W && WO >= parts[i].L)
                        {
                            TURN_WIDTH = parts[i].L;
                        }
                    }
                    // The reference is plain when the chosen width is the part's own W and turned
                    // otherwise. Example: part 0 with L 600 and W 400 fitting both ways: TURN_ON
                    // gives width 600, which is not W, so -2 is returned; without TURN_ON width
                    // 400 returns 0. A square part always comes back plain.
                    if (TURN_WIDTH > return_WIDTH)
                    {
                        return_SQ = parts[i].Sq;
                        return_WIDTH = TURN_WIDTH;
                        if (parts[i].W == TURN_WIDTH)
                            return_id = i;
                        else
                            return_id = -1 * i - 2;
                    }
                    else if (TURN_WIDTH == return_WIDTH && parts[i].Sq > return_SQ)
                    {
                        return_SQ = parts[i].Sq;
                        return_WIDTH = TURN_WIDTH;
                        if (parts[i].W == TURN_WIDTH)
                            return_id = i;
                        else
                            return_id = -1 * i - 2;
                    }
                }
            }
        }
        return return_id;
    }

    /// <summary>
    /// Finds the part with the largest Sq whose width, in an allowed orientation, equals WO exactly
    /// and whose length fits LO; -1 if none. The outer test needs Sq strictly above the best so
    /// far, so on equal area the earlier part stays.
    /// </summary>
    private int Find_THE_SAME_WIDTH_part(List<OldModel.CPart> parts, int LO, int WO, bool TURN_ON)
    {
        int return_id = -1;
        long return_SQ = 0;

        for (int i = 0; i < parts.Count; i++)
        {
            if (parts[i].Plased < parts[i].Qty && parts[i].Sq > return_SQ)
            {
                // Without TURN_ON a turnable part is tried only lying with its longer side along
                // the line: turned when W > L, as given when L > W.
                if (!TURN_ON)
                {
                    if (parts[i].Turn == false)
                    {
                        if (LO >= parts[i].L && WO == parts[i].W)
                        {
                            return_SQ = parts[i].Sq;
                            return_id = i;
                        }
                    }
                    else if (parts[i].Turn == true)
                    {
                        if (parts[i].W > parts[i].L && LO >= parts[i].W && WO == parts[i].L)
                        {
                            return_SQ = parts[i].Sq;
                            return_id = i * -1 - 2;
                        }
                        else if (parts[i].L > parts[i].W && LO >= parts[i].L && WO == parts[i].W)
                        {
                            return_SQ = parts[i].Sq;
                            return_id = i;
                        }
                    }
                }
                else if (LO >= parts[i].L && WO == parts[i].W)
                {
                    return_SQ = parts[i].Sq;
                    return_id = i;
                }
                else if (parts[i].Turn == true && LO >= parts[i].W && WO == parts[i].L)
                {
                    return_SQ = parts[i].Sq;
                    return_id = i * -1 - 2;
                }
            }
        }
        return return_id;
    }

    /// <summary>
    /// Puts the referenced part at the origin of snip io, adds its area, reference and coordinate
    /// to the line (PartIDs and Parts_Crds grow together, index for index), counts it on and cuts
    /// the snip around it. Snip io is reused for one piece and a new snip may be appended; a snip
    /// the part fills exactly becomes 0 x 0, which FindSmallSnip then passes over. The caller must
    /// make sure the part fits.
    /// </summary>
    private void Place_Part_to_Line(OldModel.CLine line, List<OldModel.CPart> parts, int part_id, int io, bool _rez)
    {
        int idPart;
        int L;
        int W;
        Get_ID_LD_WD(parts, part_id, out idPart, out L, out W);

        line.Parts_Sq = line.Parts_Sq + parts[idPart].Sq;

        line.PartIDs.Add(part_id);

        OldModel.Crd crd = new OldModel.Crd();
        crd.X = line.Snips[io].CRD.X;
        crd.Y = line.Snips[io].CRD.Y;
        crd.id_in_order = parts[idPart].iD_in_Order;
        line.Parts_Crds.Add(crd);

        parts[idPart].Plased++;

        int LO = line.Snips[io].L;
        int WO = line.Snips[io].W;

        // Part smaller both ways: two leftovers remain, one beside the part and one below it, and
        // one of the two spans the full snip.
        if (LO > L && WO > W)
        {
            //детерминированный срез
            if (_rez)
            {
                int newL1 = LO - L - B;
                int newW1 = WO;

                int newX1 = line.Snips[io].CRD.X + L + B;
                int newY1 = line.Snips[io].CRD.Y;

                bool ff = FastFindFirstPart(parts, newL1, newW1);

                if (ff)
                {
                    OldModel.CSnip cs1 = Create_CSnip(newX1, newY1, newL1, newW1);
                    line.Snips.Add(cs1);

                    Resize_CSnip(line.Snips[io], line.Snips[io].CRD.X, line.Snips[io].CRD.Y + W + B, L, WO - W - B);
                }
                else
                {
                    OldModel.CSnip cs1 = Create_CSnip(newX1, newY1, newL1, W);
                    line.Snips.Add(cs1);

                    Resize_CSnip(line.Snips[io], line.Snips[io].CRD.X, line.Snips[io].CRD.Y + W + B, LO, WO - W - B);
                }
            }
            else
            {
                // Without _rez the piece below is tried first. Example: snip 1000 x 500, part 300
                // x 200, B 4: if something fits 1000 x 296 below, that strip keeps the full length
                // and the right piece is 696 x 200; otherwise below is 300 x 296 and the right
                // piece is 696 x 500.
                int newL0 = LO;
                int newW0 = WO - W - B;

                int newX0 = line.Snips[io].CRD.X;
                int newY0 = line.Snips[io].CRD.Y + W + B;
                bool ff = FastFindFirstPart(parts, newL0, newW0);
                if (ff)
                {
                    OldModel.CSnip cs0 = Create_CSnip(newX0, newY0, newL0, newW0);
                    line.Snips.Add(cs0);

                    Resize_CSnip(line.Snips[io], line.Snips[io].CRD.X + L + B, line.Snips[io].CRD.Y, LO - L - B, W);
                }
                else
                {
                    OldModel.CSnip cs0 = Create_CSnip(newX0, newY0, L, newW0);
                    line.Snips.Add(cs0);

                    Resize_CSnip(line.Snips[io], line.Snips[io].CRD.X + L + B, line.Snips[io].CRD.Y, LO - L - B, WO);
                }
            }
        }
        else if (L == LO && W < WO)
        {
            // Part as long as the snip: only the piece below it remains.
            Resize_CSnip(line.Snips[io], line.Snips[io].CRD.X, line.Snips[io].CRD.Y + W + B, LO, WO - W - B);
        }
        else if (L < LO && W == WO)
        {
            // Part as wide as the snip: only the piece to its right remains.
            Resize_CSnip(line.Snips[io], line.Snips[io].CRD.X + L + B, line.Snips[io].CRD.Y, LO - L - B, WO);
        }
        else if (L == LO && W == WO)
        {
            // Exact fit: the snip becomes 0 x 0 and stays in the list.
            Resize_CSnip(line.Snips[io], line.Snips[io].CRD.X, line.Snips[io].CRD.Y, 0, 0);
        }
    }

    /// <summary>
    /// Places a pair from _2parts in snip io: the first at the snip's origin, the second either
    /// right of it or below it, then splits what is left into up to three snips. Each candidate
    /// split is scored with GetSqPartsForSnips, which estimates how much area the largest remaining
    /// parts could fill in it, and the split leaving the least unused area is taken. When
    /// _2parts[1] is -1 only the first part is placed and one of two two-piece splits is picked the
    /// same way.
    /// </summary>
    private void Place_2_Parts_to_Line(OldModel.CLine line, List<OldModel.CPart> parts, int[] _2parts, int io)
    {
        int LO = line.Snips[io].L;
        int WO = line.Snips[io].W;

        int OX = line.Snips[io].CRD.X;
        int OY = line.Snips[io].CRD.Y;

        int L1, W1;
        int L2 = 0;
        int W2 = 0;

        int id1 = _2parts[0];
        int id2 = _2parts[1];

        // Decodes the references: a turned part swaps L and W, so -4 names part 2 laid W x L.
        if (id1 >= 0)
        {
            L1 = parts[id1].L;
            W1 = parts[id1].W;
        }
        else
        {
            id1 = id1 * -1 - 2;
            L1 = parts[id1].W;
            W1 = parts[id1].L;
        }

        line.Parts_Sq = line.Parts_Sq + parts[id1].Sq;

        if (id2 != -1)
        {
            if (id2 >= 0)
            {
                L2 = parts[id2].L;
                W2 = parts[id2].W;
            }
            else
            {
                id2 = id2 * -1 - 2;
                L2 = parts[id2].W;
                W2 = parts[id2].L;
            }
            line.Parts_Sq = line.Parts_Sq + parts[id2].Sq;
        }

        OldModel.Crd crd = new OldModel.Crd();
        crd.X = line.Snips[io].CRD.X;
        crd.Y = line.Snips[io].CRD.Y;
        crd.id_in_order = parts[id1].iD_in_Order;
        line.Parts_Crds.Add(crd);
        // Stores the original reference, so the turned flag survives for
        // Write_Sheets_to_Order_LENGTH_CUT.
        line.PartIDs.Add(_2parts[0]);
        parts[id1].Plased++;

        if (id2 != -1)
        {
            int RW1L1, RW1W1, RW2L2, RW2W2;
            bool check_RW1 = false;
            bool check_RW2 = false;

            // RW1 is the area right of the first part (LO - B - L1 by WO), RW2 the area below it
            // (LO by WO - B - W1); check_RW1 and check_RW2 say whether the second part fits in
            // each.
            RW1L1 = LO - B - L1;
            RW1W1 = WO;
            RW2L2 = LO;
            RW2W2 = WO - B - W1;

            if (L2 <= RW1L1 && W2 <= RW1W1) check_RW1 = true;
            if (L2 <= RW2L2 && W2 <= RW2W2) check_RW2 = true;
            int sideRW1 = -1;
            int sideRW2 = -1;
            // revSQ and REV_SQ both start as the snip's Sq minus both parts; each is then reduced
            // by the best estimated fill for the right (revSQ) or below (REV_SQ) position, leaving
            // the expected unused area of each.
            long revSQ = line.Snips[io].Sq - parts[id1].Sq - parts[id2].Sq;

            long REV_SQ = line.Snips[io].Sq - parts[id1].Sq - parts[id2].Sq;
            if (check_RW1)
            {
                // Second part to the right and narrower than the first: four layouts differ in
                // which leftover spans the full length or width; r11, r12, r1r and r21 estimate
                // the fill of layouts 1 to 4, later stored negated as -1 to -4.
                if (W1 > W2)
                {
                    long r11 = GetSqPartsForSnips(parts,
                        LO, WO - W1 - B,
                        L2, W1 - W2 - B,
                        LO - L1 - L2 - 2 * B, W1);

                    long r12 = GetSqPartsForSnips(parts,
                        L1, WO - W1 - B,
                        L2, WO - W2 - B,
                        LO - L1 - L2 - 2 * B, WO);

                    long r1r = GetSqPartsForSnips(parts,
                        L1, WO - W1 - B,
                        LO - L1 - B, WO - W2 - B,
                        LO - L1 - L2 - 2 * B, W2);

                    long r21 = GetSqPartsForSnips(parts,
                        LO, WO - W1 - B,
                        LO - L1 - B, W1 - W2 - B,
                        LO - L1 - L2 - 2 * B, W2);

                    // Picks the better of layouts 1 and 2 into rrr1 and r11, and of 3 and 4 into
                    // rrr2 and r1r, -1 meaning neither layout had a fitting part; equal estimates
                    // prefer the lower layout number.
                    int rrr1 = -1;
                    if (r11 == 0 && r12 == 0)
                        rrr1 = -1;
                    else if (r11 != 0 && r12 == 0)
                        rrr1 = 1;
                    else if (r11 == 0 && r12 != 0)
                    {
                        rrr1 = 2;
                        r11 = r12;
                    }
                    else if (r11 != 0 && r12 != 0)
                    {
                        if (r11 >= r12)
                            rrr1 = 1;
                        else
                        {
                            rrr1 = 2;
                            r11 = r12;
                        }
                    }
                    int rrr2 = -1;
                    if (r1r == 0 && r21 == 0)
                        rrr2 = -1;
                    else if (r1r != 0 && r21 == 0)
                        rrr2 = 3;
                    else if (r1r == 0 && r21 != 0)
                    {
                        rrr2 = 4;
                        r1r = r21;
                    }
                    else if (r1r != 0 && r21 != 0)
                    {
                        if (r1r >= r21)
                            rrr2 = 3;
                        else
                        {
                            rrr2 = 4;
                            r1r = r21;
                        }
                    }

                    // Combines the two choices, keeping the larger estimate; when no layout fits
                    // anything, layout 1 is used with r11 equal to 0.
                    if (rrr1 == -1 && rrr2 == -1)
                    {
                        rrr1 = 1;
                        r11 = r11;
                    }
                    else if (rrr1 != -1 && rrr2 == -1)
                    {
                        rrr1 = rrr1;
                        r11 = r11;
                    }
                    else if (rrr1 == -1 && rrr2 != -1)
                    {
                        rrr1 = rrr2;
                        r11 = r1r;
                    }
                    else if (rrr1 != -1 && rrr2 != -1)
                    {
                        if (r11 >= r1r)
                        {
                            rrr1 = rrr1;
                            r11 = r11;
                        }
                        else
                        {
                            rrr1 = rrr2;
                            r11 = r1r;
                        }
                    }

                    revSQ = revSQ - r11;
                    sideRW1 = rrr1;
                }
                else
                {
                    // Second part at least as wide as the first: layout 5 (a full-length strip
                    // below the first part plus the piece after the second) or layout 6 (three
                    // pieces); a tie or no fit chooses 5.
                    long r1 = GetSqPartsForSnips(parts,
                        LO, WO - W1 - B,
                        LO - L1 - L2 - 2 * B, W1,
                        0, 0);

                    long r2 = GetSqPartsForSnips(parts,
                        L1, WO - W1 - B,
                        L2, WO - W2 - B,
                        LO - L1 - L2 - 2 * B, WO);

                    int rrr = -1;
                    if (r1 == 0 && r2 == 0)
                        rrr = -1;
                    else if (r1 != 0 && r2 == 0)
                        rrr = 5;
                    else if (r1 == 0 && r2 != 0)
                    {
                        rrr = 6;
                        r1 = r2;
                    }
                    else if (r1 != 0 && r2 != 0)
                    {
                        if (r1 >= r2)
                            rrr = 5;
                        else
                        {
                            rrr = 6;
                            r1 = r2;
                        }
                    }
                    if (rrr == -1)
                    {
                        r1 = 0;
                        rrr = 5;
                    }

                    revSQ = revSQ - r1;
                    sideRW1 = rrr;
                }
            }
            if (check_RW2)
            {
                // Second part below and shorter than the first: the same four-way comparison for
                // the layouts under the first part, giving layouts 1 to 4 kept positive.
                if (L1 > L2)
                {
                    long r1r = GetSqPartsForSnips(parts,
                        LO - L1 - B, WO,
                        L1 - L2 - B, W2,
                        L1, WO - W1 - W2 - 2 * B);

                    long r21 = GetSqPartsForSnips(parts,
                        LO - L1 - B, WO,
                        L1 - L2 - B, WO - W1 - B,
                        L2, WO - W1 - W2 - 2 * B);

                    long r2r = GetSqPartsForSnips(parts,
                        LO - L1 - B, W1,
                        LO - L2 - B, W2,
                        LO, WO - W1 - W2 - 2 * B);

                    long r22 = GetSqPartsForSnips(parts,
                        LO - L1 - B, W1,
                        LO - L2 - B, WO - W1 - B,
                        L2, WO - W1 - W2 - 2 * B);

                    int _2r1 = -1;
                    if (r1r == 0 && r21 == 0)
                        _2r1 = -1;
                    else if (r1r != 0 && r21 == 0)
                        _2r1 = 1;
                    else if (r1r == 0 && r21 != 0)
                    {
                        _2r1 = 2;
                        r1r = r21;
                    }
                    else if (r1r != 0 && r21 != 0)
                    {
                        if (r1r >= r21)
                            _2r1 = 1;
                        else
                        {
                            _2r1 = 2;
                            r1r = r21;
                        }
                    }
                    int _2r2 = -1;
                    if (r2r == 0 && r22 == 0)
                        _2r2 = -1;
                    else if (r2r != 0 && r22 == 0)
                        _2r2 = 3;
                    else if (r2r == 0 && r22 != 0)
                    {
                        _2r2 = 4;
                        r2r = r22;
                    }
                    else if (r2r != 0 && r22 != 0)
                    {
                        if (r2r >= r22)
                            _2r2 = 3;
                        else
                        {
                            _2r2 = 4;
                            r2r = r22;
                        }
                    }

                    if (_2r1 == -1 && _2r2 == -1)
                    {
                        _2r1 = 1;
                        r1r = r1r;
                    }
                    else if (_2r1 != -1 && _2r2 == -1)
                    {
                        _2r1 = _2r1;
                        r1r = r1r;
                    }
                    else if (_2r1 == -1 && _2r2 != -1)
                    {
                        _2r1 = _2r2;
                        r1r = r2r;
                    }
                    else if (_2r1 != -1 && _2r2 != -1)
                    {
                        if (r1r >= r2r)
                        {
                            _2r1 = _2r1;
                            r1r = r1r;
                        }
                        else
                        {
                            _2r1 = _2r2;
                            r1r = r2r;
                        }
                    }
                    REV_SQ = REV_SQ - r1r;
                    sideRW2 = _2r1;
                }
                else
                {
                    // Second part below and at least as long as the first: layout 5 or 6, with
                    // ties and no fit choosing 5.
                    long _2r1 = GetSqPartsForSnips(parts,
                        LO - L1 - B, WO,
                        L2, WO - W1 - W2 - 2 * B,
                        0, 0);

                    long _2r2 = GetSqPartsForSnips(parts,
                        LO - L1 - B, W1,
                        LO - L1 - B, W2,
                        LO, WO - W1 - W2 - 2 * B);

                    int rr = -1;
                    if (_2r1 == 0 && _2r2 == 0)
                        rr = -1;
                    else if (_2r1 != 0 && _2r2 == 0)
                        rr = 5;
                    else if (_2r1 == 0 && _2r2 != 0)
                    {
                        rr = 6;
                        _2r1 = _2r2;
                    }
                    else if (_2r1 != 0 && _2r2 != 0)
                    {
                        if (_2r1 >= _2r2)
                            rr = 5;
                        else
                        {
                            rr = 6;
                            _2r1 = _2r2;
                        }
                    }
                    if (rr == -1)
                    {
                        _2r1 = 0;
                        rr = 5;
                    }
                    REV_SQ = REV_SQ - _2r1;
                    sideRW2 = rr;
                }
            }

            // Lower expected waste wins between right (negative layout) and below (positive
            // layout); on equal waste a snip at least as long as it is wide puts the second part
            // below. When only one position fits it is used; when neither does, layout 1 is used.
            int side2;
            if (check_RW1 && check_RW2)
            {
                if (REV_SQ == revSQ)
                {
                    if (LO >= WO)
                        side2 = sideRW2;
                    else
                        side2 = sideRW1 * -1;
                }
                else if (REV_SQ < revSQ)
                    side2 = sideRW2;
                else
                    side2 = sideRW1 * -1;
            }
            else
            {
                if (check_RW1)
                    side2 = sideRW1 * -1;
                else if (check_RW2)
                    side2 = sideRW2;
                else
                    side2 = 1;
            }

            OldModel.Crd crd2 = new OldModel.Crd();
            // Negative side2 puts the second part right of the first at X + L1 + B; positive puts
            // it below at Y + W1 + B.
            if (side2 < 0)
            {
                crd2.X = OX + L1 + B;
                crd2.Y = OY;
            }
            else
            {
                crd2.X = OX;
                crd2.Y = OY + W1 + B;
            }

            crd2.id_in_order = parts[id2].iD_in_Order;
            line.Parts_Crds.Add(crd2);
            line.PartIDs.Add(_2parts[1]);
            parts[id2].Plased++;

            // Each case reshapes snip io into one leftover and appends one or two more. Example
            // for 1 with snip 1000 x 500, first part 300 x 200, second 250 x 150 below it, B 4: io
            // becomes the 696 x 500 piece right of the first part, a 46 x 150 piece sits beside
            // the second, and a 300 x 142 piece lies under both.
            switch (side2)
            {
                case -1:
                    {
                        Resize_CSnip(line.Snips[io], OX, OY + W1 + B, LO, WO - W1 - B);
                        OldModel.CSnip cs2 = Create_CSnip(OX + L1 + B, OY + W2 + B, L2, W1 - W2 - B);
                        line.Snips.Add(cs2);

                        OldModel.CSnip cs1 = Create_CSnip(OX + L1 + L2 + 2 * B, OY, LO - L1 - L2 - 2 * B, W1);
                        line.Snips.Add(cs1);

                        break;
                    }
                case -2:
                    {
                        Resize_CSnip(line.Snips[io], OX, OY + W1 + B, L1, WO - W1 - B);
                        OldModel.CSnip cs2 = Create_CSnip(OX + L1 + B, OY + W2 + B, L2, WO - W2 - B);
                        line.Snips.Add(cs2);

                        OldModel.CSnip cs1 = Create_CSnip(OX + L1 + L2 + 2 * B, OY, LO - L1 - L2 - 2 * B, WO);
                        line.Snips.Add(cs1);

                        break;
                    }
                case -3:
                    {
                        Resize_CSnip(line.Snips[io], OX, OY + W1 + B, L1, WO - W1 - B);
                        OldModel.CSnip cs2 = Create_CSnip(OX + L1 + B, OY + W2 + B, LO - L1 - B, WO - W2 - B);
                        line.Snips.Add(cs2);

                        OldModel.CSnip cs1 = Create_CSnip(OX + L1 + L2 + 2 * B, OY, LO - L1 - L2 - 2 * B, W2);
                        line.Snips.Add(cs1);

                        break;
                    }
                case -4:
                    {
                        Resize_CSnip(line.Snips[io], OX, OY + W1 + B, LO, WO - W1 - B);
                        OldModel.CSnip cs2 = Create_CSnip(OX + L1 + B, OY + W2 + B, LO - L1 - B, W1 - W2 - B);
                        line.Snips.Add(cs2);

                        OldModel.CSnip cs1 = Create_CSnip(OX + L1 + L2 + 2 * B, OY, LO - L1 - L2 - 2 * B, W2);
                        line.Snips.Add(cs1);

                        break;
                    }
                case -5:
                    {
                        Resize_CSnip(line.Snips[io], OX, OY + W1 + B, LO, WO - W1 - B);
                        OldModel.CSnip cs1 = Create_CSnip(OX + L1 + L2 + 2 * B, OY, LO - L1 - L2 - 2 * B, W1);
                        line.Snips.Add(cs1);

                        break;
                    }
                case -6:
                    {
                        Resize_CSnip(line.Snips[io], OX, OY + W1 + B, L1, WO - W1 - B);
                        OldModel.CSnip cs2 = Create_CSnip(OX + L1 + B, OY + W2 + B, L2, WO - W2 - B);
                        line.Snips.Add(cs2);

                        OldModel.CSnip cs1 = Create_CSnip(OX + L1 + L2 + 2 * B, OY, LO - L1 - L2 - 2 * B, WO);
                        line.Snips.Add(cs1);

                        break;
                    }
                case 1:
                    {
                        Resize_CSnip(line.Snips[io], OX + L1 + B, OY, LO - L1 - B, WO);
                        OldModel.CSnip cs2 = Create_CSnip(OX + L2 + B, OY + W1 + B, L1 - L2 - B, W2);
                        line.Snips.Add(cs2);

                        OldModel.CSnip cs1 = Create_CSnip(OX, OY + W1 + W2 + 2 * B, L1, WO - W1 - W2 - 2 * B);
                        line.Snips.Add(cs1);

                        break;
                    }
                case 2:
                    {
                        Resize_CSnip(line.Snips[io], OX + L1 + B, OY, LO - L1 - B, WO);
                        OldModel.CSnip cs2 = Create_CSnip(OX + L2 + B, OY + W1 + B, L1 - L2 - B, WO - W1 - B);
                        line.Snips.Add(cs2);

                        OldModel.CSnip cs1 = Create_CSnip(OX, OY + W1 + W2 + 2 * B, L2, WO - W1 - W2 - 2 * B);
                        line.Snips.Add(cs1);

                        break;
                    }
                case 3:
                    {
                        Resize_CSnip(line.Snips[io], OX + L1 + B, OY, LO - L1 - B, W1);
                        OldModel.CSnip cs2 = Create_CSnip(OX + L2 + B, OY + W1 + B, LO - L2 - B, W2);
                        line.Snips.Add(cs2);

                        OldModel.CSnip cs1 = Create_CSnip(OX, OY + W1 + W2 + 2 * B, LO, WO - W1 - W2 - 2 * B);
                        line.Snips.Add(cs1);

                        break;
                    }
                case 4:
                    {
                        Resize_CSnip(line.Snips[io], OX + L1 + B, OY, LO - L1 - B, W1);
                        OldModel.CSnip cs2 = Create_CSnip(OX + L2 + B, OY + W1 + B, LO - L2 - B, WO - W1 - B);
                        line.Snips.Add(cs2);

                        OldModel.CSnip cs1 = Create_CSnip(OX, OY + W1 + W2 + 2 * B, L2, WO - W1 - W2 - 2 * B);
                        line.Snips.Add(cs1);

                        break;
                    }
                case 5:
                    {
                        Resize_CSnip(line.Snips[io], OX + L1 + B, OY, LO - L1 - B, WO);
                        OldModel.CSnip cs1 = Create_CSnip(OX, OY + W1 + W2 + 2 * B, L2, WO - W1 - W2 - 2 * B);
                        line.Snips.Add(cs1);

                        break;
                    }
                case 6:
                    {
                        Resize_CSnip(line.Snips[io], OX + L1 + B, OY, LO - L1 - B, W1);
                        OldModel.CSnip cs2 = Create_CSnip(OX + L2 + B, OY + W1 + B, LO - L2 - B, W2);
                        line.Snips.Add(cs2);

                        OldModel.CSnip cs1 = Create_CSnip(OX, OY + W1 + W2 + 2 * B, LO, WO - W1 - W2 - 2 * B);
                        line.Snips.Add(cs1);

                        break;
                    }
            }
        }
        else
        {
            // Single part: option 1 keeps the piece right of it at full width and limits the piece
            // below to its length; option 2 keeps the piece below at full length and limits the
            // right piece to its width. The option the largest remaining parts would fill more is
            // used; equal non-zero estimates pick option 2, and no fit at all picks option 1.
            int RW3L1, RW3W1;

            RW3W1 = WO - W1 - B;

            long SQonRW1W3 = GetSqPartsForSnips(parts,
                L1, RW3W1,
                LO - L1 - B, WO,
                0, 0);

            RW3L1 = LO - L1 - B;
            RW3W1 = W1;

            long SQonRW2W3 = GetSqPartsForSnips(parts,
                LO, WO - W1 - B,
                RW3L1, RW3W1,
                0, 0);

            int someSide = -1;
            if (SQonRW1W3 == 0 && SQonRW2W3 == 0)
                someSide = -1;
            else if (SQonRW1W3 != 0 && SQonRW2W3 == 0)
                someSide = 1;
            else if (SQonRW1W3 == 0 && SQonRW2W3 != 0)
                someSide = 2;
            else if (SQonRW1W3 != 0 && SQonRW2W3 != 0)
            {
                if (SQonRW1W3 > SQonRW2W3)
                    someSide = 1;
                else
                    someSide = 2;
            }

            if (someSide == -1)
                someSide = 1;

            switch (someSide)
            {
                case 1:
                    {
                        Resize_CSnip(line.Snips[io], OX, OY + W1 + B, L1, WO - W1 - B);
                        OldModel.CSnip cs1 = Create_CSnip(OX + L1 + B, OY, LO - L1 - B, WO);
                        line.Snips.Add(cs1);

                        break;
                    }
                case 2:
                    {
                        Resize_CSnip(line.Snips[io], OX, OY + W1 + B, LO, WO - W1 - B);
                        OldModel.CSnip cs1 = Create_CSnip(OX + L1 + B, OY, LO - L1 - B, W1);
                        line.Snips.Add(cs1);

                        break;
                    }
                default:
                    {
                        Resize_CSnip(line.Snips[io], OX, OY + W1 + B, L1, WO - W1 - B);
                        OldModel.CSnip cs1 = Create_CSnip(OX + L1 + B, OY, LO - L1 - B, WO);
                        line.Snips.Add(cs1);

                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Decides whether part id should stay a single placement in snip LO x WO. If, in either way of
    /// cutting around it, some remaining part still fits a leftover of at least minL x minW, it
    /// returns {id, -1}. Only when it would be the last part there does it ask Find_2_Parts for a
    /// pair, returning that pair if their combined Sq exceeds the single part's, and {-1, -1}
    /// otherwise.
    /// </summary>
    private int[] Check_part_for_last_in_Line(List<OldModel.CPart> parts, int LO, int WO, int id)
    {
        int[] two = new int[2];
        two[0] = -1;
        two[1] = -1;

        int L, W;

        int new_id = id;
        if (new_id >= 0)
        {
            L = parts[new_id].L;
            W = parts[new_id].W;
        }
        else
        {
            new_id = id * -1 - 2;
            L = parts[new_id].W;
            W = parts[new_id].L;
        }

        long SQ = parts[new_id].Sq;

        int L1, W1, L2, W2;

        // First way: below the part a strip as long as the part, right of it a piece with the full
        // snip width.
        L1 = L;
        W1 = WO - W - B;

        L2 = LO - L - B;
        W2 = WO;

        bool rw1 = false;
        bool rw2 = false;

        // Leftovers smaller than minL x minW are not searched and count as unusable.
        if (L1 >= minL && W1 >= minW)
            rw1 = FastFindFirstPart(parts, L1, W1);

        if (L2 >= minL && W2 >= minW)
            rw2 = FastFindFirstPart(parts, L2, W2);

        if (rw1 || rw2)
        {
            two[0] = id;
        }
        else
        {
            // Second way: right of the part a strip as wide as the part, below it a piece with the
            // full snip length.
            L1 = LO - L - B;
            W1 = W;

            L2 = LO;
            W2 = WO - W - B;

            rw1 = false;
            rw2 = false;
            if (L1 >= minL && W1 >= minW)
                rw1 = FastFindFirstPart(parts, L1, W1);

            if (L2 >= minL && W2 >= minW)
                rw2 = FastFindFirstPart(parts, L2, W2);

            if (rw1 || rw2)
            {
                two[0] = id;
            }
            else
            {
                int[] _2_parts = Find_2_Parts(parts, LO, WO);

                long REV_SQ = 0;
                if (_2_parts[0] != -1)
                {
                    if (_2_parts[0] < -1)
                        REV_SQ = REV_SQ + parts[_2_parts[0] * -1 - 2].Sq;
                    else
                        REV_SQ = REV_SQ + parts[_2_parts[0]].Sq;
                }
                if (_2_parts[1] != -1)
                {
                    if (_2_parts[1] < -1)
                        REV_SQ = REV_SQ + parts[_2_parts[1] * -1 - 2].Sq;
                    else
                        REV_SQ = REV_SQ + parts[_2_parts[1]].Sq;
                }

                if (REV_SQ > SQ)
                    two = _2_parts;
            }
        }

        return two;
    }

    private OldModel.CSnip Create_CSnip(int X, int Y, int length, int width)
    {
        OldModel.CSnip csn = new OldModel.CSnip();
        csn.L = length;
        csn.W = width;
        csn.CRD = new OldModel.Crd();
        csn.CRD.X = X;
        csn.CRD.Y = Y;

        return csn;
    }
    private void Resize_CSnip(OldModel.CSnip snip, int X, int Y, int length, int width)
    {
        snip.L = length;
        snip.W = width;
        snip.CRD.X = X;
        snip.CRD.Y = Y;
    }

    /// <summary>
    /// Estimates how much area up to three leftover rectangles could take by putting the
    /// largest-area remaining part in each, in order. The parts picked for the first two are
    /// counted on while later rectangles are searched, so one copy is not counted twice, and are
    /// counted off before returning, leaving Plased as it was. A rectangle below minL x minW, or
    /// the 0 x 0 that callers pass for an unused slot, adds nothing, because FindMaxSqPart returns
    /// -1 for non-positive sizes.
    /// </summary>
    private long GetSqPartsForSnips(
        List<OldModel.CPart> parts,
        int LO1, int WO1,
        int LO2, int WO2,
        int LO3, int WO3)
    {
        long SQ = 0;

        int id1 = -1;
        int id2 = -1;
        int id3 = -1;

        if (LO1 >= minL && WO1 >= minW)
        {
            id1 = FindMaxSqPart(parts, LO1, WO1);
            if (id1 != -1)
            {
                if (id1 < -1)
                    id1 = id1 * -1 - 2;
                SQ = SQ + parts[id1].Sq;
            }
        }
        if (id1 != -1)
            parts[id1].Plased++;

        if (LO2 >= minL && WO2 >= minW)
        {
            id2 = FindMaxSqPart(parts, LO2, WO2);
            if (id2 != -1)
            {
                if (id2 < -1)
                    id2 = id2 * -1 - 2;
                SQ = SQ + parts[id2].Sq;
            }
        }
        if (id2 != -1)
            parts[id2].Plased++;

        if (LO3 >= minL && WO3 >= minW)
        {
            id3 = FindMaxSqPart(parts, LO3, WO3);
            if (id3 != -1)
            {
                if (id3 < -1)
                    id3 = id3 * -1 - 2;
                SQ = SQ + parts[id3].Sq;
            }
        }

        if (id1 != -1)
            parts[id1].Plased--;
        if (id2 != -1)
            parts[id2].Plased--;

        return SQ;
    }

    /// <summary>
    /// Returns the reference of the remaining part with the largest Sq that fits LO x WO: plain if
    /// it fits as given, turned only if it does not but may turn; -1 when none fits or a size is
    /// not positive. The strict comparison keeps the earliest part among equal areas.
    /// </summary>
    private int FindMaxSqPart(List<OldModel.CPart> parts, int LO, int WO)
    {
        int id = -1;
        long mxSQ = 0;

        if (LO > 0 && WO > 0)
        {
            for (int i = 0; i < parts.Count; i++)
            {
                if (parts[i].Plased < parts[i].Qty)
                {
                    if (parts[i].L <= LO && parts[i].W <= WO)
                    {
                        if (parts[i].Sq > mxSQ)
                        {
                            id = i;
                            mxSQ = parts[i].Sq;
                        }
                    }
                    else if (parts[i].Turn)
                    {
                        if (parts[i].L <= WO && parts[i].W <= LO)
                        {
                            if (parts[i].Sq > mxSQ)
                            {
                                id = i * -1 - 2;
                                mxSQ = parts[i].Sq;
                            }
                        }
                    }
                }
            }
        }

        return id;
    }

    /// <summary>
    /// Same search, except one copy of part krome (plain or turned reference) is treated as already
    /// used, so a part being tested is offered as its own partner only if another copy remains.
    /// Example: part 2 with Qty 2 and Plased 1 has no copy left here when krome is 2 or -4.
    /// </summary>
    private int FindMaxSqPart(List<OldModel.CPart> parts, int LO, int WO, int krome)
    {
        int id = -1;
        long mxSQ = 0;

        int krome_id = krome;
        if (krome < -1) krome_id = krome * -1 - 2;

        if (LO > 0 && WO > 0)
        {
            for (int i = 0; i < parts.Count; i++)
            {
                int qty = parts[i].Qty;

                if (i == krome_id) qty--;

                if (parts[i].Plased < qty)
                {
                    if (parts[i].L <= LO && parts[i].W <= WO)
                    {
                        if (parts[i].Sq > mxSQ)
                        {
                            id = i;
                            mxSQ = parts[i].Sq;
                        }
                    }
                    else if (parts[i].Turn)
                    {
                        if (parts[i].L <= WO && parts[i].W <= LO)
                        {
                            if (parts[i].Sq > mxSQ)
                            {
                                id = i * -1 - 2;
                                mxSQ = parts[i].Sq;
                            }
                        }
                    }
                }
            }
        }

        return id;
    }

    /// <summary>
    /// Returns the index of the snip with the smallest Sq in which some remaining part fits, or -1;
    /// the strict comparison keeps the first of equal-area snips.
    /// </summary>
    private int FindSmallSnip(List<OldModel.CSnip> snips, List<OldModel.CPart> parts)
    {
        int ret = -1;
        long min_SQ = 10000000000000;
        for (int i = 0; i < snips.Count; i++)
        {
            if (min_SQ > snips[i].Sq && FastFindFirstPart(parts, snips[i].L, snips[i].W))
            {
                min_SQ = snips[i].Sq;
                ret = i;
            }
        }
        return ret;
    }

    /// <summary>
    /// Looks for the best pair of remaining parts for snip LO x WO. For each part in each allowed
    /// orientation it adds the largest partner (FindMaxSqPart excluding one copy of that part) that
    /// fits beside it after a B gap along the length (mode 0) or below it after a B gap across the
    /// width (mode 1), keeping the pair with the largest total area per mode. Returns {first,
    /// second, mode} for the mode with more area.
    /// </summary>
    private int[] Find_2_Parts(List<OldModel.CPart> parts, int LO, int WO)
    {
        int[] return_RW1 = new int[3];
        return_RW1[0] = -1;
        return_RW1[1] = -1;
        return_RW1[2] = 0;

        int[] return_RW2 = new int[3];
        return_RW2[0] = -1;
        return_RW2[1] = -1;
        return_RW2[2] = 1;

        long _SQ = 0;
        long _SQ1 = 0;
        long _SQ2 = 0;
        long _SQ_ = 0;

        long SQ1I = 0;
        long SQ2I = 0;
        long SQI = 0;

        int id = -1;
        for (int i = 0; i < parts.Count; i++)
        {
            _SQ = 0;
            _SQ1 = 0;
            _SQ2 = 0;
            _SQ_ = 0;

            if (parts[i].Plased < parts[i].Qty)
            {
                if (LO >= parts[i].L && WO >= parts[i].W)
                {
                    _SQ = parts[i].Sq;

                    int W1, L1;
                    long SQ1;
                    L1 = LO - B - parts[i].L;
                    W1 = WO;
                    
                    // The partner search is skipped when the leftover length beside the part is
                    // under minL, leaving the part alone with partner -1.
                    if (L1 >= minL)
                    {
                        id = FindMaxSqPart(parts, L1, W1, i);
                        if (id != -1)
                        {
                            if (id < -1)
                                SQ1 = parts[id * -1 - 2].Sq;
                            else
                                SQ1 = parts[id].Sq;
                        }
                        else
                            SQ1 = 0;
                    }
                    else
                    {
                        id = -1;
                        SQ1 = 0;
                    }

                    if (SQI - (_SQ + SQ1) < 0)
                    {
                        SQI = _SQ + SQ1;
                        return_RW1[0] = i;
                        return_RW1[1] = id;
                    }
                }
                // The turned orientation is tried as well, and replaces the plain result when its
                // total is larger.
                if (parts[i].Turn && WO >= parts[i].L && LO >= parts[i].W)
                {
                    _SQ = parts[i].Sq;
                    {
                        int W1, L1;
                        long SQ1;
                        L1 = LO - B - parts[i].W;
                        W1 = WO;
                        if (L1 >= minL)
                        {
                            id = FindMaxSqPart(parts, L1, W1, i);

                            if (id != -1)
                            {
                                if (id < -1)
                                    SQ1 = parts[id * -1 - 2].Sq;
                                else
                                    SQ1 = parts[id].Sq;
                            }
                            else
                                SQ1 = 0;
                        }
                        else
                        {
                            id = -1;
                            SQ1 = 0;
                        }
                        if (SQI - (_SQ + SQ1) < 0)
                        {
                            SQI = _SQ + SQ1;
                            return_RW1[0] = i * -1 - 2;//next_part
                            return_RW1[1] = id;
                        }
                    }
                }

                if (LO >= parts[i].L && WO >= parts[i].W)
                {
                    _SQ_ = parts[i].Sq;
                    int W1, L1;
                    long SQ1;
                    L1 = LO;
                    W1 = WO - B - parts[i].W;
                    if (W1 >= minL)
                    {
                        id = FindMaxSqPart(parts, L1, W1, i);
                        if (id != -1)
                        {
                            if (id < -1)
                                SQ1 = parts[id * -1 - 2].Sq;
                            else
                                SQ1 = parts[id].Sq;
                        }
                        else
                            SQ1 = 0;
                    }
                    else
                    {
                        id = -1;
                        SQ1 = 0;
                    }
                    if (SQ2I - (_SQ_ + SQ1) < 0)
                    {
                        SQ2I = _SQ_ + SQ1;
                        return_RW2[0] = i;
                        return_RW2[1] = id;
                    }
                }
                else if (parts[i].Turn && WO >= parts[i].L && LO >= parts[i].W)
                {
                    // For the stacked mode the turned orientation is tried only when the plain one
                    // does not fit, unlike the side-by-side search above, which tries both.
                    _SQ_ = parts[i].Sq;
                    int W1, L1;
                    long SQ1;
                    L1 = LO;
                    W1 = WO - B - parts[i].L;
                    if (W1 >= minL)
                    {
                        id = FindMaxSqPart(parts, L1, W1, i);
                        if (id != -1)
                        {
                            if (id < -1)
                                SQ1 = parts[id * -1 - 2].Sq;
                            else
                                SQ1 = parts[id].Sq;
                        }
                        else
                            SQ1 = 0;
                    }
                    else
                    {
                        id = -1;
                        SQ1 = 0;
                    }
                    if (SQ2I - (_SQ_ + SQ1) < 0)
                    {
                        SQ2I = _SQ_ + SQ1;
                        return_RW2[0] = i * -1 - 2;
                        return_RW2[1] = id;
                    }
                }
            }
        }

        // Reorders a side-by-side pair so the wider part comes first.
        if (return_RW1[0] != -1 && return_RW1[1] != -1)
        {
            int idS = return_RW1[0];
            int LS, WS;
            if (idS < -1)
            {
                idS = idS * -1 - 2;
                LS = parts[idS].W;
                WS = parts[idS].L;
            }
            else
            {
                LS = parts[idS].L;
                WS = parts[idS].W;
            }

            int idL = return_RW1[1];
            int LL, WL;
            if (idL < -1)
            {
                idL = idL * -1 - 2;

                LL = parts[idL].W;
                WL = parts[idL].L;
            }
            else
            {
                LL = parts[idL].L;
                WL = parts[idL].W;
            }

            if (WL > WS)
            {
                int tmp = return_RW1[0];
                return_RW1[0] = return_RW1[1];
                return_RW1[1] = tmp;
            }
        }

        // Reorders a stacked pair so the longer part comes first.
        if (return_RW2[0] != -1 && return_RW2[1] != -1)
        {
            int idS = return_RW2[0];
            int WS, LS;
            if (idS < -1)
            {
                idS = idS * -1 - 2;
                LS = parts[idS].W;
                WS = parts[idS].L;
            }
            else
            {
                LS = parts[idS].L;
                WS = parts[idS].W;
            }
            int idL = return_RW2[1];
            int WL, LL;
            if (idL < -1)
            {
                idL = idL * -1 - 2;

                LL = parts[idL].W;
                WL = parts[idL].L;
            }
            else
            {
                LL = parts[idL].L;
                WL = parts[idL].W;
            }
            if (LL > LS)
            {
                int tmp = return_RW2[0];
                return_RW2[0] = return_RW2[1];
                return_RW2[1] = tmp;
            }
        }

        // The side-by-side result needs strictly more area; on equal area the stacked one is
        // returned.
        if (SQI > SQ2I)
            return return_RW1;

        return return_RW2;
    }

    /// <summary>
    /// Chooses one, two or three lines not on the sheet, at increasing positions, whose widths plus
    /// one GAP between neighbours fit in WO, maximising total width and, on equal width, taking a
    /// set with at least the placed area of the current best. Minimal_W prunes: a further line is
    /// tried only when the width left could still hold the narrowest line. Returns positions in
    /// Lines with -1 for empty slots; check says whether anything was found.
    /// </summary>
    private int[] Find_Zamena_Lines_LENGTH_CUT(List<OldModel.CLine> Lines, int WO, int Minimal_W, int GAP, out bool check)
    {
        int[] ret = new int[3];
        ret[0] = -1;
        ret[1] = -1;
        ret[2] = -1;

        check = false;


        int max_W = 0;
        for (int i = 0; i < Lines.Count; i++)
        {
            int _Line_W1 = Lines[i].W;

            if (!Lines[i].onSheet)
            {
                if (WO >= _Line_W1)
                {
                    if (_Line_W1 > max_W)
                    {
                        ret[0] = i;
                        ret[1] = -1;
                        ret[2] = -1;

                        max_W = _Line_W1;

                        check = true;
                    }
                    else if (_Line_W1 == max_W)
                    {
                        // Equal width: the single line replaces the current set when its placed
                        // area is at least the set's, so later lines win exact ties.
                        long SQ_U = 0;
                        for (int k = 0; k < 3; k++)
                        {
                            if (ret[k] != -1)
                                SQ_U = SQ_U + Lines[ret[k]].Parts_Sq;
                        }
                        if (Lines[i].Parts_Sq >= SQ_U)
                        {
                            ret[0] = i;
                            ret[1] = -1;
                            ret[2] = -1;

                            max_W = _Line_W1;

                            check = true;
                        }
                    }

                    if (WO - _Line_W1 - GAP - Minimal_W >= 0)
                    {
                        for (int j = (i + 1); j < Lines.Count; j++)
                        {
                            int _Line_W2 = Lines[j].W;
                            if (!Lines[j].onSheet && WO >= _Line_W2)
                            {
                                // Example: WO 1346, GAP 4, widths 800 and 500: 1346 - 800 - 4 -
                                // 500 = 42, so the pair fits with total width 1300.
                                if (WO - _Line_W1 - GAP - _Line_W2 >= 0)
                                {
                                    if (_Line_W1 + _Line_W2 - max_W > 0)
                                    {
                                        ret[0] = i;
                                        ret[1] = j;
                                        ret[2] = -1;

                                        max_W = _Line_W1 + _Line_W2;

                                        check = true;
                                    }
                                    else if (_Line_W1 + _Line_W2 - max_W == 0)
                                    {
                                        long SQ_U = 0;
                                        for (int k = 0; k < 3; k++)
                                        {
                                            if (ret[k] != -1)
                                                SQ_U = SQ_U + Lines[ret[k]].Parts_Sq;
                                        }

                                        long thisSQ = Lines[i].Parts_Sq + Lines[j].Parts_Sq;

                                        if (thisSQ - SQ_U >= 0)
                                        {
                                            ret[0] = i;
                                            ret[1] = j;
                                            ret[2] = -1;

                                            max_W = _Line_W1 + _Line_W2;

                                            check = true;
                                        }
                                    }
                                }
                                if (WO - _Line_W1 - GAP - _Line_W2 - GAP - Minimal_W >= 0)
                                {
                                    for (int t = (j + 1); t < Lines.Count; t++)
                                    {
                                        int _Line_W3 = Lines[t].W;
                                        if (!Lines[t].onSheet && WO >= _Line_W3)
                                            if (WO - _Line_W1 - GAP - _Line_W2 - GAP - _Line_W3 >= 0)
                                            {
                                                if (_Line_W1 + _Line_W2 + _Line_W3 - max_W > 0)
                                                {
                                                    ret[0] = i;
                                                    ret[1] = j;
                                                    ret[2] = t;

                                                    max_W = _Line_W1 + _Line_W2 + _Line_W3;

                                                    check = true;
                                                }
                                                else if (_Line_W1 + _Line_W2 + _Line_W3 - max_W == 0)
                                                {
                                                    long SQ_U = 0;
                                                    for (int k = 0; k < 3; k++)
                                                    {
                                                        if (ret[k] != -1)
                                                            SQ_U = SQ_U + Lines[ret[k]].Parts_Sq;
                                                    }

                                                    long thisSQ = Lines[i].Parts_Sq + Lines[j].Parts_Sq + Lines[t].Parts_Sq;

                                                    if (thisSQ - SQ_U >= 0)
                                                    {
                                                        ret[0] = i;
                                                        ret[1] = j;
                                                        ret[2] = t;

                                                        max_W = _Line_W1 + _Line_W2 + _Line_W3;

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
        return ret;
    }

    /// <summary>
    /// From the part references in Fix, picks one entry, or two at increasing positions, whose
    /// lengths fit in WO (one B between two) with a total strictly above max_L; returns positions
    /// in Fix, not part indices, with -1 for empty slots. A second entry is tried only when at
    /// least Minimal_L plus a gap would remain after the first. Plased is not consulted; Fix
    /// already lists one entry per free copy.
    /// </summary>
    private int[] Find_Zamena_PARTS_LENGTH_CUT(
        List<int> Fix,
        List<OldModel.CPart> parts,
        int WO, int max_L, int Minimal_L, out bool check)
    {
        int[] ret = new int[3];
        ret[0] = -1;
        ret[1] = -1;
        ret[2] = -1;

        check = false;


        int L1, L2;
        for (int i = 0; i < Fix.Count; i++)
        {
            if (Fix[i] > -1)
                L1 = parts[Fix[i]].L;
            else
                L1 = (parts[Fix[i] * -1 - 2].W);


            if (WO >= L1)
            {
                if (L1 > max_L)
                {
                    ret[0] = i;
                    ret[1] = -1;
                    ret[2] = -1;

                    max_L = L1;

                    check = true;
                }
                if (WO - L1 - B - Minimal_L >= 0)
                    for (int j = (i + 1); j < Fix.Count; j++)
                    {
                        if (Fix[j] > -1)
                            L2 = parts[Fix[j]].L;
                        else
                            L2 = (parts[Fix[j] * -1 - 2].W);

                        if (WO - L1 - B - L2 >= 0)
                        {
                            if (L1 + L2 - max_L > 0)
                            {
                                ret[0] = i;
                                ret[1] = j;
                                ret[2] = -1;

                                max_L = L1 + L2;

                                check = true;
                            }
                        }
                    }
            }
        }
        return ret;
    }

    /// <summary>
    /// Copies each sheet into the order as sheet number k + 1. Lines are taken widest first (equal
    /// widths: more placed area first) and stacked downward from the top padding, each one B below
    /// the previous; each part gets the next free Coords slot of its order part, offset by padding,
    /// and each line snip and the sheet's Remain become Snip entries. Lines are removed from the
    /// sheet as they are written, so its Lines list is empty afterwards.
    /// </summary>
    private void Write_Sheets_to_Order_LENGTH_CUT(Order o, List<OldModel.CSheet> Ss, List<OldModel.CPart> CPARTS)
    {
        for (int k = 0; k < Ss.Count; k++)
        {
            int PaddingX = P;
            int PaddingY = P;
            int u;

            while (Ss[k].Lines.Count > 0)
            {
                //поиск самой широкой полосы в листе
                u = 0;
                int t = -1;
                for (int i = 0; i < Ss[k].Lines.Count; i++)
                {
                    // t starts at -1; the first line with positive width sets it through the width
                    // test before the area comparison is reached.
                    if (
                        Ss[k].Lines[i].W > u ||
                        (Ss[k].Lines[i].W == u && Ss[k].Lines[i].Parts_Sq > Ss[k].Lines[t].Parts_Sq)
                        )
                    {
                        t = i;
                        u = Ss[k].Lines[i].W;
                    }
                }

                for (int j = 0; j < Ss[k].Lines[t].PartIDs.Count; j++)
                {
                    int ID_CP;
                    bool rotated = false;

                    // A turned reference -i-2 maps back to part i and sets isTurn; -3, for
                    // example, is part 1 turned.
                    if (Ss[k].Lines[t].PartIDs[j] < -1)
                    {
                        ID_CP = Ss[k].Lines[t].PartIDs[j] * (-1) - 2;
                        rotated = true;
                    }
                    else
                    {
                        ID_CP = Ss[k].Lines[t].PartIDs[j];
                    }

                    OldModel.Crd crdd = Ss[k].Lines[t].Parts_Crds[j];

                    OldModel.CPart cp = CPARTS[ID_CP];
                    // The order part is found through the cut part's iD_in_Order, and its nPlased
                    // is the slot filled, so that part's Coords must already have room for each
                    // copy placed.
                    Part od_P = o.Parts[cp.iD_in_Order];

                    int plased = od_P.nPlased;
                    od_P.Coords[plased].X = PaddingX + crdd.X;
                    od_P.Coords[plased].Y = PaddingY + crdd.Y;
                    od_P.Coords[plased].isTurn = rotated;
                    od_P.Coords[plased].list = k + 1;
                    od_P.Coords[plased].nlist = -1;
                    od_P.Coords[plased].Cutted = true;
                    od_P.Coords[plased].onList = true;
                    od_P.nPlased++;
                    o.PartsPlased++;
                }
                for (int i = 0; i < Ss[k].Lines[t].Snips.Count; i++)
                {
                    OldModel.CSnip _cs = Ss[k].Lines[t].Snips[i];

                    Snip short_s = new Snip();

                    short_s.Length_U = _cs.L;
                    short_s.Width_U = _cs.W;

                    short_s.onList = true;

                    short_s.Sq_U = short_s.Length_U * short_s.Width_U;
                    short_s.list = k + 1;
                    short_s.nlist = -1;
                    short_s.Amount = 1;
                    short_s.X = PaddingX + _cs.CRD.X;
                    short_s.Y = PaddingY + _cs.CRD.Y;
                    o.NSnips.Add(short_s);
                }
                // The next line starts one B below this one, at the current offset plus this
                // line's width.
                PaddingY = PaddingY + B + Ss[k].Lines[t].W;

                Ss[k].Lines.RemoveAt(t);
            }
            // The remainder is placed at the left padding, under the last line written.
            OldModel.CSnip cs = Ss[k].Remain;

            Snip snip = new Snip();

            snip.Length_U = cs.L;
            snip.Width_U = cs.W;

            snip.onList = true;

            snip.Sq_U = snip.Length_U * snip.Width_U;
            snip.list = k + 1;
            snip.nlist = -1;
            snip.Amount = 1;
            snip.X = PaddingX;
            snip.Y = PaddingY;
            o.NSnips.Add(snip);

            o.SheetCount++;
        }
    }

    /// <summary>
    /// Counts one copy of each part in the line as placed, decoding turned references;
    /// SET_OFF_Parts_in_Line is its exact inverse.
    /// </summary>
    private void SET_ON_Parts_in_Line(List<OldModel.CPart> parts, OldModel.CLine line)
    {
        for (int i = 0; i < line.PartIDs.Count; i++)
        {
            if (line.PartIDs[i] < -1)
                parts[line.PartIDs[i] * -1 - 2].Plased++;
            else
                parts[line.PartIDs[i]].Plased++;
        }
    }

    /// <summary>
    /// Undoes SET_ON_Parts_in_Line for a line, one copy per PartIDs entry.
    /// </summary>
    private void SET_OFF_Parts_in_Line(List<OldModel.CPart> parts, OldModel.CLine line)
    {
        for (int i = 0; i < line.PartIDs.Count; i++)
        {
            if (line.PartIDs[i] < -1)
                parts[line.PartIDs[i] * -1 - 2].Plased--;
            else
                parts[line.PartIDs[i]].Plased--;
        }
    }

    /// <summary>
    /// Decodes a part reference into the part index and the length and width as laid: plain i gives
    /// part i's L and W, turned -i-2 gives part i with L and W swapped, and -1 gives -1 for all
    /// three. Example: -4 gives part 2 with LD equal to its W and WD equal to its L.
    /// </summary>
    private void Get_ID_LD_WD(List<OldModel.CPart> parts, int id, out int ID, out int LD, out int WD)
    {
        if (id > -1)
        {
            ID = id;
            LD = parts[ID].L;
            WD = parts[ID].W;
        }
        else if (id < -1)
        {
            ID = id * -1 - 2;
            LD = parts[ID].W;
            WD = parts[ID].L;
        }
        else
        {
            ID = -1;
            LD = -1;
            WD = -1;
        }
    }

    /// <summary>
    /// Lists one reference per remaining copy of parts whose laid width equals W, adding each
    /// copy's laid length to Total_Length, and may lower Min_L below min_in. Without TURN_ON a
    /// turnable part counts only with its shorter side as width (turned when W &gt; L); with
    /// TURN_ON a part matching as given is taken plain, otherwise a turnable one whose L equals W
    /// is taken turned. Scanning stops after the part that pushes the list above
    /// THE_SAME_PARTS_LIMIT.
    /// </summary>
    private List<int> Get_Parts_with_FixWidth(List<OldModel.CPart> parts, int W, int min_in, bool TURN_ON, out int Min_L, out int Total_Length)
    {
        List<int> fixWidth = new List<int>();

        Min_L = min_in;
        Total_Length = 0;
        for (int i = 0; i < parts.Count; i++)
        {

            OldModel.CPart p = parts[i];

            if (p.Qty > p.Plased)
            {
                if (!TURN_ON)
                {
                    int width = p.W;

                    if (!p.Turn)
                    {
                        if (p.W == W)
                        {
                            // Example: a part with Qty 5 and Plased 2 adds three identical entries
                            // and three times its length.
                            for (int j = 0; j < (p.Qty - p.Plased); j++)
                            {
                                fixWidth.Add(i);
                                Total_Length = Total_Length + p.L;
                            }
                            if (Min_L > p.L)
                                Min_L = p.L;
                        }
                    }
                    else if (p.Turn)
                    {
                        bool _rotated = false;
                        if (p.W <= p.L)
                        {
                            width = p.W;
                            _rotated = false;
                        }
                        else
                        {
                            width = p.L;
                            _rotated = true;
                        }

                        if (width == W)
                        {
                            for (int j = 0; j < (p.Qty - p.Plased); j++)
                            {
                                if (_rotated)
                                {
                                    fixWidth.Add(i * -1 - 2);
                                    Total_Length = Total_Length + p.W;
                                }
                                else
                                {
                                    fixWidth.Add(i);
                                    Total_Length = Total_Length + p.L;
                                }
                            }
                            if (_rotated)
                            {
                                if (Min_L > p.W)
                                    Min_L = p.W;
                                else if (Min_L > p.L)
                                    Min_L = p.L;
                            }
                        }
                    }
                }
                else
                {
                    if (p.W == W)
                    {
                        for (int j = 0; j < (p.Qty - p.Plased); j++)
                        {
                            fixWidth.Add(i);
                            Total_Length = Total_Length + p.L;
                        }
                        if (Min_L > p.L)
                            Min_L = p.L;
                    }
                    else if (p.Turn && p.L == W)
                    {
                        for (int j = 0; j < (p.Qty - p.Plased); j++)
                        {
                            fixWidth.Add(i * -1 - 2);
                            Total_Length = Total_Length + p.W;
                        }
                        if (Min_L > p.W)
                            Min_L = p.W;
                    }
                }
            }
            if (fixWidth.Count > THE_SAME_PARTS_LIMIT)
                i = parts.Count;
        }
        return fixWidth;
    }

    /// <summary>
    /// Chooses which same-width parts start a line of LineLength. A greedy pass moves entries from
    /// FixWidth into the line in list order while they fit, each costing its length plus B, and
    /// stops once less than Minimal_L remains. Up to PARTS_SORT_LIMIT passes then test, for each
    /// pair in the line, whether one or two pool entries would fill the length that pair frees with
    /// more length, applying the best exchange per pass. The result is sorted longest first, and
    /// FixWidth is changed in place.
    /// </summary>
    private List<int> GetStartParts_for_Line_LENGTH_CUT(List<OldModel.CPart> parts, List<int> FixWidth, int LineLength, int Minimal_L)
    {
        List<int> start_Parts = new List<int>();

        int LLminus = LineLength;

        int partIDonTEMP, LTEMP, WTEMP;

        for (int i = 0; i < FixWidth.Count; i++)
        {
            Get_ID_LD_WD(parts, FixWidth[i], out partIDonTEMP, out LTEMP, out WTEMP);
            OldModel.CPart p = parts[partIDonTEMP];
            // Example: length 2000, B 4, lengths 900, 900, 300: the first 900 leaves 1096, the
            // second leaves 192, and 300 does not fit.
            if (LLminus >= LTEMP)
            {
                LLminus = LLminus - LTEMP - B;
                start_Parts.Add(FixWidth[i]);
                // Removing entry i shifts the list, so i steps back to visit the next entry;
                // setting i to FixWidth.Count ends the loop.
                FixWidth.RemoveAt(i);
                i--;

                if (LLminus < Minimal_L) i = FixWidth.Count;
            }
        }

        bool zamena = false;
        int index = 0;
        int ind1 = 0;
        int ind2 = 0;
        while (!zamena && index < PARTS_SORT_LIMIT)
        {
            index++;

            ind1 = 0;

            bool check = false;

            int index1 = -1;
            int index2 = -1;

            int _l1 = 0;
            int _l2 = 0;

            int[] IND = null;

            int L1, L2;

            for (int i = 0; i < (start_Parts.Count - 1); i++)
            {
                for (int j = (i + 1); j < start_Parts.Count; j++)
                {
                    // The pair is appended to the pool so it can be chosen again; both sit at the
                    // last two positions and are removed after the test, which keeps the positions
                    // returned by Find_Zamena_PARTS_LENGTH_CUT valid when the same two are
                    // appended again below.
                    FixWidth.Add(start_Parts[i]);
                    FixWidth.Add(start_Parts[j]);
                    if (start_Parts[i] > -1)
                        L1 = parts[start_Parts[i]].L;
                    else
                        L1 = (parts[start_Parts[i] * -1 - 2].W);

                    if (start_Parts[j] > -1)
                        L2 = parts[start_Parts[j]].L;
                    else
                        L2 = (parts[start_Parts[j] * -1 - 2].W);

                    // Length free if both left: the current rest plus both lengths and their gaps;
                    // passing L1 + L2 as max_L admits only replacements longer than the pair.
                    // Example: rest 192, B 4, lengths 900 and 900 give 192 + 4 + 900 + 4 + 900 =
                    // 2000.
                    int sLLML = LLminus + B + L1 + B + L2;
                    int[] ind = Find_Zamena_PARTS_LENGTH_CUT(FixWidth, parts, sLLML, L1 + L2, Minimal_L, out check);

                    if (check)
                    {
                        int LLMinus = 0;
                        for (int k = 0; k < ind.Length; k++)
                        {
                            if (ind[k] != (-1))
                            {
                                int partIDon, L, W;
                                Get_ID_LD_WD(parts, FixWidth[ind[k]], out partIDon, out L, out W);

                                // Sums B plus laid length for each chosen replacement; the
                                // exchange using the most length across all pairs wins.
                                LLMinus = LLMinus + B + L;
                            }
                        }

                        if (LLMinus > ind1)
                        {
                            index1 = i;
                            index2 = j;
                            _l1 = L1;
                            _l2 = L2;
                            IND = ind;

                            ind1 = LLMinus;
                        }
                    }
                    FixWidth.RemoveAt(FixWidth.Count - 1);
                    FixWidth.RemoveAt(FixWidth.Count - 1);
                }
            }
            if (index1 != -1 && index2 != -1)
            {
                // Appended in the same order as during the test, so IND still points at the right
                // entries.
                FixWidth.Add(start_Parts[index1]);
                FixWidth.Add(start_Parts[index2]);
                start_Parts.RemoveAt(index1);
                start_Parts.RemoveAt(index2 - 1);

                LLminus = LLminus + B + _l1 + B + _l2;

                for (int i = 0; i < IND.Length; i++)
                {
                    if (IND[i] != -1)
                    {
                        start_Parts.Add(FixWidth[IND[i]]);

                        int partIDon, L, W;
                        Get_ID_LD_WD(parts, FixWidth[IND[i]], out partIDon, out L, out W);

                        LLminus = LLminus - B - L;
                    }
                }
                int del = 0;
                // IND positions ascend, so each earlier removal shifts later ones down by one: IND
                // 3 and 7 remove position 3 and then position 6.
                for (int i = 0; i < IND.Length; i++)
                {
                    if (IND[i] != -1)
                    {
                        FixWidth.RemoveAt(IND[i] - del);
                        del++;
                    }
                }
            }
            else
            {
                zamena = true;
            }
        }

        // Sorts the start parts longest first by laid length, swapping whenever a later entry is
        // longer.
        for (int i = 0; i < (start_Parts.Count - 1); i++)
        {
            for (int j = (i + 1); j < start_Parts.Count; j++)
            {
                int partIDon, LID, WID, partIDon1, LID1, WID1;

                Get_ID_LD_WD(parts, start_Parts[i], out partIDon, out LID, out WID);
                Get_ID_LD_WD(parts, start_Parts[j], out partIDon1, out LID1, out WID1);

                if (LID1 > LID)
                {
                    int tmp = start_Parts[i];
                    start_Parts[i] = start_Parts[j];
                    start_Parts[j] = tmp;
                }
            }
        }
        return start_Parts;
    }
}
