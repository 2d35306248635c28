/*
 * Packs parts of given widths into lines of fixed length with a greedy first-fit pass and logs the
 * result, then searches one line for a part that a pair of widths could take the place of. Cut
 * fills one L_Line at a time: it asks SearchSize for the first width, in list order, that still
 * has parts left and fits the remainder, and it collects the lines in an LLines. GetSums builds
 * every pair of widths as Sum2 objects, including a width paired with itself. startCut and
 * startCut1 test each part of a line against those pairs through LLines.SumIsPossible. W and C are
 * parallel lists indexed by part type, and the IDs stored in lines are indexes into them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Linear : MonoBehaviour
{
    List<int> W;      //Ширины деталей
    List<int> C;     //Количество деталей

    /// <summary>
    /// Pairs from GetSums; each start method rebuilds this list before the search, which indexes
    /// into it.
    /// </summary>
    List<Sum2> Sums;

    /// <summary>
    /// Seeds three part types with widths 900, 700 and 500 and five parts of each; index i of W and
    /// C describes the same type.
    /// </summary>
    public Linear()
    {
        List<int> w = new List<int>();
        w.Add(900);
        w.Add(700);
        w.Add(500);
        W = w;

        List<int> c = new List<int>();
        c.Add(5);
        c.Add(5);
        c.Add(5);
        C = c;
    }

    /// <summary>
    /// Cuts the parts into lines of length 3000. For each part of the last line it looks for the
    /// pair from Sums with the largest sum that fits the space the part would free and is wider
    /// than the part itself. It keeps that pair in ChangeIndexOfSum and the part in
    /// ChangeIndexOfLine.
    /// </summary>
    public void startCut()
    {
        Sums = GetSums();
        LLines lines = Cut(3000, W, C);

        lines.DebugLines();


        if (lines.LinesCount > 1)   //Если линий больше одной - то пробуем сложить
        {
            int lastLineIndex = lines.LinesCount - 1;
            L_Line lastLine = lines.GetLine(lastLineIndex);

            int ChangeIndexOfLine = -1;       //Индекс удаляемой детали
            int ChangeIndexOfSum = -1;


            for (int partID = 0; partID < lastLine.PartsCount; partID++)
            {
                int deletedWidth = lastLine.GetWidthes[partID];    //Ширина удаляемой детали
                // Space that removing this part would leave is its width plus the line's unused
                // remainder; a 500 part on a line with 1000 left gives 1500.
                int currOstatok = deletedWidth + lastLine.Ostatok;

                for (int i = 0; i < Sums.Count; i++)
                {
                    int line1;
                    int line2;
                    // Only pairs that SumIsPossible accepts against the lines after the last one
                    // are considered; line1 and line2 receive the indexes it reports.
                    if (lines.SumIsPossible(Sums[i],  lastLineIndex, out line1, out line2))
                    {
                        // The pair must fit the freed space and be wider than the removed part.
                        // With 1500 freed by a 500 part, 900 + 500 = 1400 qualifies, and so does
                        // 500 + 500 = 1000.
                        if (currOstatok >= Sums[i].sum && deletedWidth < Sums[i].sum)
                        {
                            // Takes the first qualifying pair, then switches only to a strictly
                            // larger sum, so on a tie the earlier pair and part win.
                            if (ChangeIndexOfSum == -1 || (ChangeIndexOfSum != -1 && Sums[i].sum > Sums[ChangeIndexOfSum].sum))
                            {
                                ChangeIndexOfSum = i;
                                ChangeIndexOfLine = partID;
                            }
                        }
                    }
                }
            }
            if (ChangeIndexOfLine != -1)
            {
            }
        }
        
    }


    /// <summary>
    /// Runs the same search as startCut, but on a deep copy stored at level 0 of CalcMatrix, and on
    /// line index 0, the first line, instead of the last.
    /// </summary>
    public void startCut1()
    {
        Sums = GetSums();
        LLines lines = Cut(3000, W, C);

        lines.DebugLines();

        List<LLines> CalcMatrix = new List<LLines>();
        // GetCopy rebuilds every line, so changes to the copy leave lines untouched.
        CalcMatrix.Add(lines.GetCopy());

        int lvl = 0;
        int lastLine = 0;

        LLines matrix = CalcMatrix[lvl];

        // GetLine returns null for an index out of range, so with no lines at all the PartsCount
        // read below would throw.
        L_Line LastLine = matrix.GetLine(lastLine);

        int ChangeIndexOfLine = -1;       //Индекс удаляемой детали
        int ChangeIndexOfSum = -1;


        for (int partID = 0; partID < LastLine.PartsCount; partID++)
        {
            int deletedWidth = LastLine.GetWidthes[partID];    //Ширина удаляемой детали
            int currOstatok = deletedWidth + LastLine.Ostatok;

            for (int i = 0; i < Sums.Count; i++)
            {
                int line1;
                int line2;
                if (matrix.SumIsPossible(Sums[i], lastLine, out line1, out line2))
                {
                    if (currOstatok >= Sums[i].sum && deletedWidth < Sums[i].sum)
                    {
                        if (ChangeIndexOfSum == -1 || (ChangeIndexOfSum != -1 && Sums[i].sum > Sums[ChangeIndexOfSum].sum))
                        {
                            ChangeIndexOfSum = i;
                            ChangeIndexOfLine = partID;
                        }
                    }

                }
            }
        }

        if (ChangeIndexOfLine != -1)
        {
        }
    }

    /// <summary>
    /// Builds each unordered pair of widths by starting j at i, so a width also pairs with itself.
    /// Three widths give six pairs, from 900 + 900 = 1800 down to 500 + 500 = 1000; ID1 and ID2
    /// keep the indexes into W.
    /// </summary>
    private List<Sum2> GetSums()
    {
        List<Sum2> sm = new List<Sum2>();
        for (int i = 0; i < W.Count; i++)
        {
            for (int j = i; j < W.Count; j++)
            {
                sm.Add(new Sum2(W[i], W[j], i, j));
                Debug.Log(" " + W[i].ToString() + " + " + W[j].ToString() + " = " + (W[i] + W[j]).ToString());
            }
        }
        return sm;
    }


    /// <summary>
    /// Greedy first-fit: it opens a new line while any remaining part fits an empty one, then keeps
    /// adding the first type in list order that fits the remainder. With the defaults the first
    /// line takes 900 three times and is left with 300, since neither 700 nor 500 fits.
    /// </summary>
    LLines Cut(int size, List<int> widthes, List<int> counts)
    {
        // Works on a copy of the counts, so the caller's list keeps its values and the method can
        // run again.
        counts = new List<int>(counts);
        LLines lines = new LLines();
        while (SearchSize(size, widthes, counts) != -1)
        {
            L_Line lineW = new L_Line(size);

            bool LineIsFinished = false;
            while (!LineIsFinished)
            {
                int canfit = SearchSize(lineW.Ostatok, widthes, counts);
                if (canfit == -1)
                {
                    LineIsFinished = true;
                }
                else
                {
                    lineW.AddWidth(canfit, widthes[canfit]);
                    // Taking a part decrements its count, and SearchSize skips a type once its
                    // count reaches zero.
                    counts[canfit]--;
                }
            }

            // Only lines that received at least one part are kept.
            if (lineW.PartsCount > 0)
            {
                lines.AddLine(lineW);
            }
        }
        return lines;
    }

    /// <summary>
    /// Returns the index of the first type, in list order, that still has parts and is no wider
    /// than size, or -1 when none does; the order of W therefore sets priority.
    /// </summary>
    private int SearchSize(int size, List<int> widthes, List<int> counts)
    {
        int canfit = -1;
        for (int i = 0; i < widthes.Count; i++)
        {
            if (counts[i] > 0)
            {
                if (widthes[i] <= size)
                {
                    canfit = i;
                    // Setting i past the end stops the loop at the first match.
                    i = widthes.Count;
                }
            }
        }
        return canfit;
    }
}


/// <summary>
/// A pair of part widths with the indexes of their types; sum is recomputed from both widths on
/// each read.
/// </summary>
internal class Sum2
{
    int _v1;
    int _v2;
    public int ID1;
    public int ID2;
    public int sum
    {
        get
        {
            return _v1 + _v2;
        }
    }

    public Sum2(int v1, int v2, int id1, int id2)
    {
        _v1 = v1;
        _v2 = v2;
        ID1 = id1;
        ID2 = id2;
    }
}

/// <summary>
/// One cut line: parallel lists of part widths and type IDs, the total size and the length still
/// unused (Ostatok). AddWidth and RemoveID keep the lists and the remainder in step.
/// </summary>
internal class L_Line
{
    /// <summary>
    /// Returns the list itself, so changes made through it alter the line without updating Ostatok.
    /// </summary>
    public List<int> GetIDs
    {
        get
        {
            return IDs;
        }
    }

    public List<int> GetWidthes
    {
        get
        {
            return Widthes;
        }
    }

    public int Size
    {
        get
        {
            return _size;
        }
    }

    public int Ostatok
    {
        get
        {
            return _ostatok;
        }
    }

    public int PartsCount
    {
        get
        {
            return IDs.Count;
        }
    }

    private List<int> Widthes;
    private List<int> IDs;


    private int _size;      //Длинна линии
    private int _ostatok;    //Остаток от линии

    #region Methods

    /// <summary>
    /// Appends to both lists at the same position and subtracts the width from the remainder.
    /// </summary>
    public void AddWidth(int id, int part_size)
    {
        Widthes.Add(part_size);
        IDs.Add(id);
        _ostatok = Ostatok - part_size;
    }

    public L_Line(int Line_Size)
    {
        Widthes = new List<int>();
        IDs = new List<int>();
        _ostatok = Line_Size;
        _size = Line_Size;
    }

    /// <summary>
    /// Rebuilds the line through AddWidth, so the copy's remainder is recomputed from Size rather
    /// than copied.
    /// </summary>
    public L_Line GetCopy()
    {
        L_Line line = new L_Line(Size);
        for (int i = 0; i < PartsCount; i++)
        {
            line.AddWidth(IDs[i], Widthes[i]);
        }
        return line;
    }

    /// <summary>
    /// Reports the positions of id1 and id2 in IDs, with -1 for one not found, and stops once both
    /// are known. A later repeat of an ID overwrites its earlier position until both are found. If
    /// id1 equals id2, only id1_index is set, because of the else.
    /// </summary>
    public void checkIDs(int id1, int id2, out int id1_index, out int id2_index)
    {
        id1_index = -1;
        id2_index = -1;
        for (int i = 0; i < IDs.Count; i++)
        {
            if (IDs[i] == id1)
            {
                id1_index = i;
            }
            else if (IDs[i] == id2)
            {
                id2_index = i;
            }
            if (id1_index != -1 && id2_index != -1)           //Исключаем лишние циклы
            {
                i = IDs.Count;
            }
        }
    }

    /// <summary>
    /// Removes only the last occurrence of id by scanning from the end, and gives its width back to
    /// the remainder. The width is read before its entry is removed, which keeps the two lists
    /// aligned; setting i to -1 ends the scan.
    /// </summary>
    public void RemoveID(int id)
    {
        for (int i = IDs.Count - 1; i >= 0; i--)
        {
            if (IDs[i] == id)
            {
                IDs.RemoveAt(i);
                _ostatok = _ostatok + Widthes[i];
                Widthes.RemoveAt(i);
                i = -1;
            }
        }
    }

    #endregion

}

/// <summary>
/// An ordered collection of cut lines as produced by Cut.
/// </summary>
internal class LLines
{
    List<L_Line> Lines = new List<L_Line>();

    public int LinesCount
    {
        get
        {
            return Lines.Count;
        }
    }

    /// <summary>
    /// Remainder of the last line; it throws ArgumentOutOfRangeException when there are no lines.
    /// </summary>
    public int LastOstatok
    {
        get
        {
            return Lines[Lines.Count - 1].Ostatok;
        }
    }

    public void AddLine(L_Line line)
    {
        Lines.Add(line);
    }

    /// <summary>
    /// Logs one row per line, numbered from 1, with its widths and its remainder in brackets, for
    /// example 1.  900  900  900   ( 300).
    /// </summary>
    public void DebugLines()
    {
        Debug.Log("---=== Lines ===---");
        for (int i = 0; i < LinesCount; i++)
        {
            string str = (i + 1).ToString() + ".  ";
            List<int> wds = Lines[i].GetWidthes;
            for (int y = 0; y < wds.Count; y++)
            {
                str = str + wds[y].ToString() + "  ";
            }
            str = str + " ( " + Lines[i].Ostatok.ToString() + ")";
            Debug.Log(str);
        }
        Debug.Log(">>>> END Lines <<<<");
    }

    /// <summary>
    /// Deep copy: each line is copied through L_Line.GetCopy.
    /// </summary>
    public LLines GetCopy()
    {
        LLines lines = new LLines();
        for (int i = 0; i < LinesCount; i++)
        {
            lines.AddLine(Lines[i].GetCopy());
        }
        return lines;
    }

    public L_Line GetLine(int index)
    {
        if (index >= 0 && index < LinesCount)
        {
            return Lines[index];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Sets both out indexes to -1 and returns true only when both insert flags are set;
    /// checkedLine is the line whose later neighbours are scanned.
    /// </summary>
    public bool SumIsPossible(Sum2 sum, int checkedLine, out int l1, out int l2)
    {
        bool CanWeInsertSumFirst = false;
        bool CanWeInsertSumSeconf = false;

        l1 = -1;
        l2 = -1;

        if (checkedLine + 1 < LinesCount)
        {
            for (int i = checkedLine + 1; i < LinesCount; i++)
            {

            }
        }

        if (CanWeInsertSumFirst && CanWeInsertSumSeconf)
        {
            return true;
        }

        return false;
    }
}
