/*
 * Provides debugging and settings helpers for a cutting layout routine. Debugs writes parts, 2D
 * parts and sheet line sizes to the Unity console as one message per item. CutCutTimes holds
 * per-step timing totals and call counts, and prints them in two groups. CutOptions bundles
 * behaviour flags and an algorithm choice, all set through its constructor. The three classes
 * share no state; every value they log or hold comes from their callers.
 */
using System.Collections.Generic;
using UnityEngine;

public class Debugs
{
    /// <summary>
    /// Logs one line per part, framed by a header and a footer line. Each line has a 1-based index,
    /// length X width, amount and placed count in brackets, then Turn. For example, the first part
    /// at 600 by 400 with amount 3 and 1 placed starts "1 600 X 400 - 3 (1)". The order and its
    /// Parts list must be non-null; an empty list logs only the header and footer.
    /// </summary>
    public void LogParts(Order o)
    {
        List<Part> Pts = o.Parts;
        Debug.Log("-------------------------- PARTS -------------------------------------");
        for (int i = 0; i < Pts.Count; i++)
        {
            Debug.Log(((i + 1).ToString() + " " + Pts[i]._length + " X " + Pts[i]._width + " - " + (Pts[i].Amount).ToString() + " (" + Pts[i].nPlased.ToString() + ") " + Pts[i].Turn.ToString()));
        }
        Debug.Log("============= PARTS ======================");
    }

    /// <summary>
    /// Uses the same line layout as LogParts but reads L, W, Qty and Placed from the older 2D part
    /// type.
    /// </summary>
    public void LogParts2D(List<OldModel.Part2D> P)
    {
        Debug.Log("-------------------------- PARTS 2D -------------------------------------");
        for (int i = 0; i < P.Count; i++)
        {
            Debug.Log(((i + 1).ToString() + " " + P[i].L.ToString() + " X " + P[i].W.ToString() + " - " + (P[i].Qty).ToString() + " (" + P[i].Placed.ToString() + ") " + P[i].Turn.ToString()));
        }
        Debug.Log("======================== PARTS 2D =========================");
    }

    /// <summary>
    /// Logs the line count, then all line sizes joined into a single message, then hands each line
    /// to LogLine2D.
    /// </summary>
    public void LogSheet2D(OldModel.Sheet2D sh)
    {
        Debug.Log("----Sheet Lines Count " + sh.Lines.Count.ToString());
        string s = "";
        for (int i = 0; i < sh.Lines.Count; i++)
        {
            s = s + "   " + sh.Lines[i].L.ToString() + "x" + sh.Lines[i].W.ToString();
        }
        Debug.Log("Lines: " + s);
        for (int i = 0; i < sh.Lines.Count; i++)
        {
            LogLine2D(sh.Lines[i]);
        }
    }

    public void LogLine2D(OldModel.Line2D line)
    {
    }
}


/// <summary>
/// Groups elapsed time (double) and call count (long) fields by named step. GET_SHEET_TIME and
/// GET_LINES_TIME have no count. Nothing in this class sets the values, so they stay zero until a
/// caller assigns them. No unit is fixed here.
/// </summary>
public class CutCutTimes
{
    public double GET_SHEET_TIME;
    public double GET_LINES_TIME;
    public double NEW_LINE_TIME;
    public long NEW_LINE_COUNT;
    public double CONT_LINE_TIME;
    public long CONT_LINE_COUNT;
    public double COPY_LINE_TIME;
    public long COPY_LINE_COUNT;
    public double ZAMENA_LINES_TIME;
    public long ZAMENA_LINES_COUNT;
    public double START_PARTS_TIME;
    public long START_PARTS_COUNT;
    public double ZAMENA_PARTS_TIME;
    public long ZAMENA_PARTS_COUNT;
    public double FAST_FIND_PART_TIME;
    public long FAST_FIND_PART_COUNT;
    public double CHECK_FOR_LAST_PART_TIME;
    public long CHECK_FOR_LAST_PART_COUNT;
    public double PART_TO_LINE_TIME;
    public long PART_TO_LINE_COUNT;
    public double TWO_PART_TO_LINE_TIME;
    public long TWO_PART_TO_LINE_COUNT;
    public double MAX_SQ_PART_TIME;
    public long MAX_SQ_PART_COUNT;
    public double FIND_2_PARTS_TIME;
    public long FIND_2_PARTS_COUNT;
    public double GET_PARTS_FIX_WIDTH_TIME;
    public long GET_PARTS_FIX_WIDTH_COUNT;
    public double THE_SAME_WIDTH_TIME;
    public long THE_SAME_WIDTH_COUNT;
    public double THE_SAME_LENGTH_TIME;
    public long THE_SAME_LENGTH_COUNT;
    public double MAX_WIDTH_TIME;
    public long MAX_WIDTH_COUNT;
    public double MAX_LENGTH_TIME;
    public long MAX_LENGTH_COUNT;
    public double SORT_LINES_VERT_TIME;
    public long SORT_LINES_VERT_COUNT;
    public double SORT_LINES_HOR_TIME;
    public long SORT_LINES_HOR_COUNT;
    public double GET_ID_TIME;
    public long GET_ID_COUNT;

    /// <summary>
    /// Prints the line, part-replacement and sorting steps. The first two rows show the time only;
    /// the other rows show the count first and then the time.
    /// </summary>
    public void Deb_Alg()
    {
        Debug.Log("-------> ALG <-------");
        Debug.Log("GET_SHEET_TIME                " + GET_SHEET_TIME.ToString());
        Debug.Log("GET_LINES_TIME                " + GET_LINES_TIME.ToString());
        Debug.Log("NEW_LINE_TIME                 " + NEW_LINE_COUNT.ToString() + "        " + NEW_LINE_TIME.ToString());
        Debug.Log("CONT_LINE_TIME                " + CONT_LINE_COUNT.ToString() + "        " + CONT_LINE_TIME.ToString());
        Debug.Log("COPY_LINE_TIME                " + COPY_LINE_COUNT.ToString() + "        " + COPY_LINE_TIME.ToString());
        Debug.Log("ZAMENA_LINES_TIME             " + ZAMENA_LINES_COUNT.ToString() + "        " + ZAMENA_LINES_TIME.ToString());
        Debug.Log("START_PARTS_TIME              " + START_PARTS_COUNT.ToString() + "        " + START_PARTS_TIME.ToString());
        Debug.Log("ZAMENA_PARTS_TIME             " + ZAMENA_PARTS_COUNT.ToString() + "        " + ZAMENA_PARTS_TIME.ToString());
        Debug.Log("THE_SAME_WIDTH_TIME            " + THE_SAME_WIDTH_COUNT.ToString() + "        " + THE_SAME_WIDTH_TIME.ToString());
        Debug.Log("SORT LINES VERT                " + SORT_LINES_VERT_COUNT.ToString() + "        " + SORT_LINES_VERT_TIME.ToString());
        Debug.Log("SORT LINES HOR                 " + SORT_LINES_HOR_COUNT.ToString() + "        " + SORT_LINES_HOR_TIME.ToString());
    }

    /// <summary>
    /// Prints the part lookup and placement helper steps as count then time, ending with a footer
    /// line. THE_SAME_WIDTH also appears in Deb_Alg, so it is logged by both methods.
    /// </summary>
    public void Deb_Utils()
    {
        Debug.Log("---->>>> Utils <<<-----");
        Debug.Log("FAST_FIND_PART                 " + FAST_FIND_PART_COUNT.ToString() + "        " + FAST_FIND_PART_TIME.ToString());
        Debug.Log("MAX_SQ_PART_TIME               " + MAX_SQ_PART_COUNT.ToString() + "        " + MAX_SQ_PART_TIME.ToString());
        Debug.Log("MAX_WIDTH_TIME                 " + MAX_WIDTH_COUNT.ToString() + "        " + MAX_WIDTH_TIME.ToString());
        Debug.Log("MAX_LENGTH_TIME                " + MAX_LENGTH_COUNT.ToString() + "        " + MAX_LENGTH_TIME.ToString());
        Debug.Log("THE_SAME_WIDTH_TIME            " + THE_SAME_WIDTH_COUNT.ToString() + "        " + THE_SAME_WIDTH_TIME.ToString());
        Debug.Log("GET_PARTS_FIX_WIDTH_TIME       " + GET_PARTS_FIX_WIDTH_COUNT.ToString() + "        " + GET_PARTS_FIX_WIDTH_TIME.ToString());
        Debug.Log("FIND_2_PARTS_TIME              " + FIND_2_PARTS_COUNT.ToString() + "        " + FIND_2_PARTS_TIME.ToString());
        Debug.Log("CHECK_FOR_LAST_PART            " + CHECK_FOR_LAST_PART_COUNT.ToString() + "        " + CHECK_FOR_LAST_PART_TIME.ToString());
        Debug.Log("PART_TO_LINE                   " + PART_TO_LINE_COUNT.ToString() + "        " + PART_TO_LINE_TIME.ToString());
        Debug.Log("TWO_PART_TO_LINE_TIME          " + TWO_PART_TO_LINE_COUNT.ToString() + "        " + TWO_PART_TO_LINE_TIME.ToString());
        Debug.Log("GET ID                         " + GET_ID_COUNT.ToString() + "        " + GET_ID_TIME.ToString());
        Debug.Log("================================");
    }
}


/// <summary>
/// The field initializers give defaults of true and Length_Alg. The only constructor assigns every
/// field, so those defaults are always replaced.
/// </summary>
public class CutOptions
{
    public bool SORT_SAME_PARTS = true;
    public bool GET_MAX_SIZE = true;
    public bool GET_MAX_SQ = true;
    public bool OPTI_ON = true;
    public bool FREE_CUT_DIRECTION = true;
    public OldModel.Algorithms Alg = OldModel.Algorithms.Length_Alg;
    public bool First_Part_is_depended_on_Alg = true;
    public bool TURN_ON = true;

    /// <summary>
    /// The parameter order differs from the field order because Turn_ON comes before
    /// _FREE_CUT_DIRECTION. Callers passing arguments by position must follow the parameter list,
    /// or those two flags get swapped.
    /// </summary>
    public CutOptions(bool _SORT_SAME_PARTS, bool _GET_MAX_SIZE, bool _GET_MAX_SQ, bool _OPTI_ON, bool Turn_ON, bool _FREE_CUT_DIRECTION, OldModel.Algorithms ALG, bool First_Part_Dependence)
    {
        SORT_SAME_PARTS = _SORT_SAME_PARTS;
        GET_MAX_SIZE = _GET_MAX_SIZE;
        GET_MAX_SQ = _GET_MAX_SQ;
        OPTI_ON = _OPTI_ON;
        TURN_ON = Turn_ON;
        FREE_CUT_DIRECTION = _FREE_CUT_DIRECTION;
        Alg = ALG;
        First_Part_is_depended_on_Alg = First_Part_Dependence;
    }
}
