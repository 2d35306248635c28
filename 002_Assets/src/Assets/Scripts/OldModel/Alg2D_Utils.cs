/*
 * Builds a size grid for cutting rectangular parts out of an LO by WO area, and tests whether any
 * unplaced part still fits a given free area. Get_Cut_Matrix keeps only parts that fit the area
 * and lists every length and width, a turnable part also giving its swapped sizes under a negative
 * ID. It then sorts both lists with their IDs, merges equal sizes while summing the remaining
 * material, and fills a width-by-length grid of part IDs through exact binary search.
 * FastFindFirstPart scans either that grid or the part list, adding its time and call count to a
 * CutTimes object. The remaining helpers count pieces laid along a length with gaps, and shrink or
 * drop placed parts.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Drawing.Chart;

namespace OldModel
{
    /// <summary>
    /// The class holds no state; every method works only on its arguments. IDs follow one
    /// convention shared by the methods: part index i is stored as i when unturned and as -i-2 when
    /// taken turned by 90 degrees, so any ID below -1 decodes with -ID-2 (for example -2 gives 0
    /// and -5 gives 3).
    /// </summary>
    public class Alg2D_Utils
    {
        public void Get_Coords_for_Matrix(int[] LENGTHes, int[] WIDTHes, int L, int W, out int I, out int J)
        {
            I = BS_Equal(WIDTHes, W);
            J = BS_Equal(LENGTHes, L);
        }

        //==============================================================================

        private int GetLengthPart(SCutMatrix M, List<CPart> Parts, int LO, int WO)
        {
            int result = -1;

            return result;
        }

        //==============================================================================

        public SCutMatrix Get_Cut_Matrix(List<CPart> inputParts, int LO, int WO)
        {
            // Returns a grid whose rows follow the distinct widths and whose columns follow the
            // distinct lengths of the parts that fit the LO by WO area; each non-null cell holds
            // the IDs of parts of exactly that size.
            Debug.Log("Get Cut Matrix Parts Count " + inputParts.Count.ToString() + "  LO = " + LO.ToString() + "  WO = " + WO.ToString());

            // Start time in milliseconds of the day, used only for the duration logged below.
            double dT_Start = DateTime.Now.TimeOfDay.TotalMilliseconds;

            SCutMatrix M = new SCutMatrix();
            M.Matrix = new List<List<List<int>>>(); // PackIDs
            M.LENGTHes = new List<int>();
            M.WIDTHes = new List<int>();
            List<int> LenthesIDs = new List<int>();
            List<int> WidthesIDs = new List<int>();
            List<CPart> Parts = new List<CPart>();

            // A part with Turn set passes if it fits either way round; any other part passes only
            // with L along LO and W along WO. Example: area 1000 by 500, part 400 by 700 fails
            // directly (700 > 500) but fits turned, so it is kept only when Turn is set. IDs in
            // the grid index this filtered Parts list, not inputParts.
            for (int i = 0; i < inputParts.Count; i++)
            {
                if (inputParts[i].Turn == true) ///  for Turn == true
                {
                    if ((LO >= inputParts[i].W) && (WO >= inputParts[i].L) || ((LO >= inputParts[i].L) && (WO >= inputParts[i].W)))
                    {
                        Parts.Add(inputParts[i]);
                    }
                }
                else ///     for Turn == false
                {
                    if ((LO >= inputParts[i].L) && (WO >= inputParts[i].W))
                    {
                        Parts.Add(inputParts[i]);
                    }
                }
            }

            // данные каждой детали заносим как для А,В, так и,  при наличии Turn == true , - еще и для В,А
            for (int i = 0; i < Parts.Count; i++)
            {
                // For a turnable part the swapped entry goes in first with ID -i-2, its W counted
                // as a length and its L as a width. IDs are pushed in step with sizes, so index k
                // of each ID list belongs to index k of its size list.
                if (Parts[i].Turn)
                {
                    M.LENGTHes.Add(Parts[i].W);
                    M.WIDTHes.Add(Parts[i].L);

                    LenthesIDs.Add(i * -1 - 2);
                    WidthesIDs.Add(i * -1 - 2);
                }

                M.LENGTHes.Add(Parts[i].L);
                M.WIDTHes.Add(Parts[i].W);

                LenthesIDs.Add(i);
                WidthesIDs.Add(i);
            }

            // Sorting moves each ID together with its size; Pack_Lengthes and the binary searches
            // in MakeMatrix both depend on ascending order.
            Sort_ints(M.LENGTHes, LenthesIDs);
            Sort_ints(M.WIDTHes, WidthesIDs);

            // After merging, both lists hold distinct ascending sizes. L_Total[k] sums width times
            // remaining quantity over entries of length LENGTHes[k], and W_Total does the same
            // with lengths for each width. This has to run before MakeMatrix, because exact search
            // only gives one index per size once duplicates are gone.
            Pack_Lengthes(M.LENGTHes, LenthesIDs, Parts, true, out M.L_Total);
            Pack_Lengthes(M.WIDTHes, WidthesIDs, Parts, false, out M.W_Total);

            M.Matrix = MakeMatrix(Parts, M);

            Debug.Log("Get CutMatrix Time  = " + ((DateTime.Now.TimeOfDay.TotalMilliseconds - dT_Start) / 1000).ToString());

            // Fast Find First part
            Debug.Log("FFFF " + FastFindFirstPart(M, Parts, 50000, 50000, new CutTimes()).ToString());

            return M;
        }

        //============================================================================================

        public bool FastFindFirstPart(SCutMatrix Mx, List<CPart> parts, int LO, int WO, CutTimes CT, bool bl)
        {
            // Scans the grid row by row for the first ID whose part still has unplaced pieces and
            // fits LO by WO, directly or, when turnable, turned. parts must be the same list the
            // grid was built from, since the IDs index it.
            double T0 = DateTime.Now.TimeOfDay.TotalMilliseconds;
            bool res = false;

            // LENGTHes[0] and WIDTHes[0] are the smallest sizes after sorting, so an area smaller
            // than them is rejected without scanning.
            if ((LO >= Mx.LENGTHes[0]) && (WO >= Mx.WIDTHes[0]))
            {
                for (int i = 0; i < Mx.Matrix.Count; i++)
                {

                    for (int j = 0; j < Mx.Matrix[i].Count; j++)
                    {
                        if (Mx.Matrix[i][j] != null)
                        {
                            for (int k = 0; k < Mx.Matrix[i][j].Count; k++)
                            {
                                // Turned IDs are decoded to the plain index; the fit test below
                                // tries both orientations itself, so either encoding of a part
                                // gives the same answer.
                                int ID = Mx.Matrix[i][j][k];
                                if (ID < -1)
                                {
                                    ID = ID * -1 - 2;
                                }

                                if (parts[ID].Qty - parts[ID].Plased > 0)
                                {
                                    if (((LO >= parts[ID].L) && (WO >= parts[ID].W)) || ((parts[ID].Turn == true) && (LO >= parts[ID].W) && (WO >= parts[ID].L)))
                                    {
                                        res = true;
                                        // Pushing k, then j and i, past their ends stops all three
                                        // loops once a match is found.
                                        k = Mx.Matrix[i][j].Count;
                                    }
                                }
                            }

                            if (res)
                            {
                                j = Mx.Matrix[i].Count;
                            }
                        }
                    }

                    if (res)
                    {
                        i = Mx.Matrix.Count;
                    }
                }
            }

            // Adds the elapsed seconds and one call to the shared CutTimes counters, whether or
            // not a part was found.
            CT.T_FastFindFirstPart += (DateTime.Now.TimeOfDay.TotalMilliseconds - T0) / 1000;
            CT.C_FastFindFirstPart++;

            return res;
        }

        public bool FastFindFirstPart(SCutMatrix Mx, List<CPart> parts, int LO, int WO, CutTimes CT)
        {
            // This overload ignores the grid and checks the parts list from last to first,
            // returning true as soon as one part with Plased below Qty fits either way allowed by
            // Turn. A zero or negative side returns false without scanning.
            double T0 = DateTime.Now.TimeOfDay.TotalMilliseconds;
            bool res = false;

            if ((LO > 0) && (WO > 0))
            {
                for (int i = parts.Count - 1; i >= 0; i--)
                {
                    if (parts[i].Plased < parts[i].Qty)
                    {
                        if (((LO >= parts[i].L) && (WO >= parts[i].W)) || ((parts[i].Turn == true) && (LO >= parts[i].W) && (WO >= parts[i].L)))
                        {
                            res = true;
                            // Setting i to -1 ends the loop after the first match.
                            i = -1;
                        }
                    }
                }
            }

            CT.T_FastFindFirstPart += (DateTime.Now.TimeOfDay.TotalMilliseconds - T0) / 1000;
            CT.C_FastFindFirstPart++;

            return res;
        }

        /// <summary>
        /// Enumerates ways to lay pieces of the sizes in array along a length LO, with gap B
        /// between pieces and each size used at most count[i] times, then writes them to a text log
        /// and the Unity console. Each line is a list whose first element is the remaining length
        /// and whose other elements are the pieces placed. array[0] is taken as the smallest size,
        /// so array is expected ascending.
        /// </summary>
        private void LinearLine(int[] array, int[] count, int LO, int B)
        {
            List<List<int>> Lines = new List<List<int>>();

            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] <= LO)
                {
                    // The first round makes one line per run of a single size. Example: LO 1000,
                    // size 300, B 10 gives N = 3 and lines with remainders 690, 380 and 70, each
                    // piece taking its size plus one gap.
                    int N = Get_Count(LO, array[i], B); // обсчет начальных данных

                    if (N > count[i])
                    {
                        N = count[i];
                    }

                    for (int j = 0; j < N; j++)
                    {
                        Lines.Add(new List<int>());

                        Lines[Lines.Count - 1].Add(LO - (j + 1) * (B + array[i]));

                        for (int k = 1; k <= j + 1; k++)
                        {
                            Lines[Lines.Count - 1].Add(array[i]);
                        }
                    }
                }
            }

            // B_0 and B0 bound the lines made in the previous round, so each of the four rounds
            // extends only the newest lines. N1 marks the end of the first round, and N2 ends up
            // as the line count before the last round; both are used only as separators in the
            // log.
            int B0 = 0, N1 = Lines.Count;
            int N2 = Lines.Count;

            for (int l = 0; l < 4; l++)
            {
                N2 = Lines.Count;
                int B_0 = B0;
                B0 = Lines.Count;

                for (int i = B_0; i < B0; i++)
                {
                    // A remainder below the smallest size cannot take another piece, so the line
                    // is not extended.
                    if (Lines[i][0] >= array[0])
                    {
                        for (int j = 0; j < array.Length; j++)
                        {
                            // Only sizes no larger than the remainder and no larger than the last
                            // piece placed are added, so the pieces in a line never increase and
                            // the same mix is not produced in another order. The loop below also
                            // skips a size the line already holds.
                            if ((Lines[i][0] >= array[j]) && (Lines[i][Lines[i].Count - 1] >= array[j]))
                            {
                                bool bl1 = true;
                                for (int k = 1; k < Lines[i].Count; k++)
                                {
                                    if (Lines[i][k] == array[j])
                                    {
                                        bl1 = false;
                                        k = Lines[i].Count;
                                    }
                                }

                                if (bl1)
                                {
                                    int N = Get_Count(Lines[i][0], array[j], B); // обсчет начальных данных швы

                                    if (N > count[j])
                                    {
                                        N = count[j];
                                    }

                                    // Each new line copies the parent's pieces and appends k+1
                                    // pieces of the new size, its remainder reduced by that many
                                    // pieces plus one gap each.
                                    for (int k = 0; k < N; k++)
                                    {
                                        Lines.Add(new List<int>());

                                        Lines[Lines.Count - 1].Add(Lines[i][0] - (k + 1) * (B + array[j]));

                                        for (int m = 1; m < Lines[i].Count; m++)
                                        {
                                            Lines[Lines.Count - 1].Add(Lines[i][m]);
                                        }

                                        for (int m = 1; m <= k + 1; m++)
                                        {
                                            Lines[Lines.Count - 1].Add(array[j]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            Debug.Log("GC " + Get_Count(500, 520, 10).ToString());
            // The log lists the array, then every line with its remainder before ">>", with
            // separator rows after the first round and after all rounds but the last.
            StreamWriter log = new FileInfo("C:\\TestAlgs\\sort.txt").CreateText();
            log.WriteLine("<V4.0>");

            string str1 = "array ";
            for (int j = 0; j < array.Length; j++)
            {
                str1 += "  " + array[j].ToString();
            }
            log.WriteLine(str1);

            Debug.Log("====================================================================================");
            log.WriteLine("====================================================================================");

            for (int i = 0; i < Lines.Count; i++)
            {
                string str = (i + 1).ToString() + ".                           ";
                for (int j = 0; j < Lines[i].Count; j++)
                {
                    if (j == 0)
                    {
                        str += " " + Lines[i][j].ToString() + "  >>  ";
                    }
                    else
                    {
                        str += " " + Lines[i][j].ToString();
                    }
                }

                Debug.Log(str);
                log.WriteLine(str);

                if (i == N1 - 1)
                {
                    log.WriteLine("-----------");
                    Debug.Log("-----------");
                }

                if (i == N2 - 1)
                {
                    log.WriteLine("************");
                    Debug.Log("************");
                }
            }

            log.Close();

            Debug.Log("====================================================================================");
        }

        /// <summary>
        /// Returns the largest count C of pieces of length L for which L*C + B*(C-1) &lt;= LO, that
        /// is C pieces with gaps only between them, counting down from LO/L. Example: LO 1000, L
        /// 300, B 10 starts at 3 and 920 fits, so 3; LO 915 drops to 2, as 920 &gt; 915 and 610
        /// fits. When L exceeds a nonnegative LO, LO/L is 0 and 0 is returned.
        /// </summary>
        private int Get_Count(int LO, int L, int B)
        {
            int C = LO / L;

            while ((LO - L * C - B * (C - 1)) < 0)
            {
                C--;
            }

            return C;
        }

        //==============================================================================

        private List<List<List<int>>> MakeMatrix(List<CPart> Parts, SCutMatrix M)
        {
            // One row per width and one column per length; a cell stays null until some part
            // matches it, so readers must check for null before reading a cell.
            List<List<List<int>>> result = new List<List<List<int>>>();
            List<int> Lengthes = M.LENGTHes;
            List<int> Widthes = M.WIDTHes;

            for (int i = 0; i < Widthes.Count; i++)
            {
                result.Add(new List<List<int>>());
                for (int j = 0; j < Lengthes.Count; j++)
                {
                    result[i].Add(null);
                }
            }

            for (int i = 0; i < Parts.Count; i++)
            {
                // Обработка трансформации деталей при их поворотах на 90 градусов turn!)
                int X = Parts[i].L, Y = Parts[i].W;

                // A turnable part is also entered turned: its W is looked up as a length and its L
                // as a width, under ID -i-2. Example: part 0 of L 400, W 700 lands as 0 in the
                // cell of width 700 and length 400, and as -2 in the cell of width 400 and length
                // 700. A square part lands twice in one cell.
                if (Parts[i].Turn)
                {
                    int Ia, Ja;

                    Get_Coords_for_Matrix(Lengthes.ToArray(), Widthes.ToArray(), Y, X, out Ia, out Ja);

                    if (Ia != -1 && Ja != -1)
                    {
                        if (result[Ia][Ja] == null)
                        {
                            result[Ia][Ja] = new List<int>();
                        }

                        result[Ia][Ja].Add((i * -1 - 2));
                    }
                }

                // Обработка детали без трансформации
                int I, J;

                Get_Coords_for_Matrix(Lengthes.ToArray(), Widthes.ToArray(), Parts[i].L, Parts[i].W, out I, out J);

                if (I != -1 && J != -1)
                {
                    if (result[I][J] == null)
                    {
                        result[I][J] = new List<int>();
                    }

                    result[I][J].Add(i);
                }
            }

            // Console output only: each size is shown divided by 10, and each row is labelled with
            // its width and its W_Total.
            Debug.Log("Rows    = " + result.Count.ToString() + " Columns  = " + (result.Count > 0 ? result[0].Count : 0).ToString());
            Debug.Log("Widthes = " + Widthes.Count.ToString() + " Lengthes = " + Lengthes.Count.ToString());

            string str1 = "                             ", str2 = "       ";
            string str = str1;
            for (int i = 0; i < Lengthes.Count; i++)
            {
                str += str2 + (Lengthes[i] / 10).ToString();
            }

            Debug.Log("-----------------------------------------------------------------------------------------------------------------------------------------------------------");
            Debug.Log(str);

            str = "";
            for (int i = 0; i < result.Count; i++)
            {
                str += (Widthes[i] / 10).ToString() + " (" + (M.W_Total[i] / 10).ToString() + ")" + str1;

                for (int j = 0; j < result[i].Count; j++)
                {
                    if (result[i][j] == null)
                    {
                        str += str2 + "null";
                    }
                    else
                    {
                        str += str2;
                        for (int k = 0; k < result[i][j].Count; k++)
                        {
                            str += result[i][j][k].ToString() + '.';
                        }
                    }
                }
                Debug.Log(str); str = "";
            }

            return result;
        }

        //==============================================================================

        private void Pack_Lengthes(List<int> Sizes, List<int> iDs, List<CPart> Parts, bool LengthWay, out List<int> Total)
        {
            // Walks the sorted Sizes; at each index it removes following entries equal to it from
            // Sizes and iDs together, adding their totals, so Sizes ends up distinct and Total
            // runs parallel to it. Example: sizes 300, 300, 500 with totals 400, 100, 250 become
            // 300, 500 with 500, 250. Only the first ID of a merged run survives, so iDs no longer
            // names every part of that size.
            Total = new List<int>();
            bool b = false;
            int total_length = 0;
            int count = 0;

            for (int i = 0; i < Sizes.Count; i++)
            {
                total_length = Get_Total_Length(Parts, iDs[i], LengthWay);
                b = false;

                while (!b)
                {
                    if (i < Sizes.Count - 1)
                    {
                        if (Sizes[i] == Sizes[i + 1])
                        {
                            total_length += Get_Total_Length(Parts, iDs[i + 1], LengthWay);
                            Sizes.RemoveAt(i + 1);
                            iDs.RemoveAt(i + 1);
                        }
                        else
                        {
                            b = true;
                        }
                    }
                    else
                    {
                        b = true;
                    }
                }

                count++;
                Total.Add(total_length);
            }
        }

        private int Get_Total_Length(List<CPart> Parts, int ID, bool LengthWay)
        {
            // Returns the remaining material for one ID across the other dimension: with
            // LengthWay, width times unplaced quantity, otherwise length times it. A turned ID has
            // its sizes swapped first, so the value matches the size it was listed under. Example:
            // L 300, W 200, Qty 3, Plased 1 gives 400 with LengthWay and 600 without.
            int id = ID;
            if (ID < -1)
            {
                id = id * -1 - 2;
            }

            int L = Parts[id].L, W = Parts[id].W;
            int lost = Parts[id].Qty - Parts[id].Plased;

            if (ID < -1)
            {
                int B = L;
                L = W;
                W = B;
            }

            if (LengthWay)
            {
                return W * lost;
            }
            else
            {
                return L * lost;
            }
        }
        //=======================================================================================


        public void Sort_ints(List<int> Sizes, List<int> iDs)
        {
            // Cocktail sort, ascending: a backward pass sinks the smallest remaining value to
            // first, a forward pass lifts the largest to last, and the range shrinks from both
            // ends. Each swap moves the matching ID too. Only a strictly greater neighbour is
            // swapped, so equal sizes keep their order, and an empty list ends at once because
            // last starts at -1.
            int first = 0, last = Sizes.Count - 1, x = 0;
            while (first <= last)
            {
                for (int i = last; i > first; i--)
                {
                    x++;
                    if (Sizes[i - 1] > Sizes[i])
                    {
                        int a = Sizes[i - 1];
                        Sizes[i - 1] = Sizes[i];
                        Sizes[i] = a;

                        a = iDs[i - 1];
                        iDs[i - 1] = iDs[i];
                        iDs[i] = a;
                    }
                }
                first++;
                for (int i = first; i < last; i++)
                {
                    x++;
                    if (Sizes[i] > Sizes[i + 1])
                    {
                        int a = Sizes[i];
                        Sizes[i] = Sizes[i + 1];
                        Sizes[i + 1] = a;

                        a = iDs[i];
                        iDs[i] = iDs[i + 1];
                        iDs[i + 1] = a;
                    }
                }

                last--;
            }
        }

        //==============================================================================

        private int BS_Equal(int[] array, int searchedValue)
        {
            // Exact binary search on an ascending array: it returns the index of searchedValue, or
            // -1 for no match, a null or empty array, or a value below the first element. With
            // duplicates any matching index may come back, which is why the grid lists are merged
            // first.
            int result = -1;

            if (array != null && array.Length != 0 && array[0] <= searchedValue)
            {
                int middle;
                int first = 0;
                int last = array.Length - 1;

                while (first <= last)
                {
                    middle = (first + last) / 2;

                    if (searchedValue == array[middle])
                    {
                        result = middle;
                        // Moving first past last ends the loop on a hit.
                        first = last + 1;
                    }
                    else if (searchedValue < array[middle])
                    {
                        last = middle - 1;
                    }
                    else
                    {
                        first = middle + 1;
                    }
                }
            }

            return result;
        }

        private int BS_Equal_or_Less(int[] array, int searchedValue)
        {
            Debug.Log("BS_Equal_or_less value " + searchedValue.ToString());
            // Returns the index of the largest element not above searchedValue, or -1 when every
            // element is larger. A middle equal to it ends the search; a smaller middle becomes
            // the candidate when it beats Max, and the search moves right. Example: 100, 200, 300
            // with 250 takes 200 at index 1, then 300 moves Last to 1, so the result is 1. iter
            // caps the first loop at 100 steps.
            int Result = -1;
            if (array != null && array.Length != 0 && array[0] <= searchedValue)
            {
                int iter = 0;
                int First = 0;
                int Last = array.Length - 1; // Assume array is sorted in ascending order

                int Equal_or_less = -1, Max = 0;
                while (First <= Last && iter < 100)
                {
                    iter++;
                    int middle = (First + Last) / 2;

                    if (searchedValue == array[middle])
                    {
                        Equal_or_less = middle;
                        Max = array[middle];
                        First = Last + 1;
                    }
                    else if (array[middle] > searchedValue)
                    {
                        Last = middle - 1;
                    }
                    else     //array[middle] < searchedValue
                    {
                        if (Max < array[middle])
                        {
                            Max = array[middle];
                            Equal_or_less = middle;
                        }

                        First = middle + 1;
                    }
                }

                if (Equal_or_less != -1)
                {
                    First = 0; Last = Equal_or_less;

                    while (First <= Last)
                    {
                        iter++;
                        int middle = (First + Last) / 2;
                        if (array[middle] == Max)
                        {
                            Last = middle - 1;
                        }
                        else if (array[middle] < Max)
                        {
                            First = middle + 1;
                        }
                    }

                    First = Equal_or_less;
                    Last = array.Length - 1;

                    while (First <= Last)
                    {
                        iter++;
                        int middle = (First + Last) / 2;
                        if (array[middle] == Max)
                        {
                            First = middle + 1;
                        }
                        else if (array[middle] > Max)
                        {
                            Last = middle - 1;
                        }
                    }

                    Result = Equal_or_less;
                }

            }
            Debug.Log("BS_E_or_less result " + Result.ToString());
            return Result;
        }

        //============================================================================================
        //============================================================================================
        //============================================================================================

        public List<CPart> Clean_CParts(List<CPart> P)
        {
            // Rewrites the list in place and returns it. A partly placed part keeps only its
            // unplaced count as Qty, with Plased reset to 0; a part whose Plased equals Qty, both
            // zero included, is removed. Example: Qty 5, Plased 2 becomes Qty 3, Plased 0. A part
            // with Plased above Qty stays as it is.
            for (int i = 0; i < P.Count; i++)
            {
                if ((P[i].Qty > P[i].Plased) && (P[i].Plased != 0))
                {
                    P[i].Qty = P[i].Qty - P[i].Plased;
                    P[i].Plased = 0;
                }
                else
                {
                    if (P[i].Qty == P[i].Plased)
                    {
                        P.RemoveAt(i);
                        // RemoveAt shifts the next part into index i, so stepping back keeps it
                        // from being skipped.
                        i--;
                    }
                }
            }

            return P;
        }
    }
}
