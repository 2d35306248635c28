/*
 * Indexes an order's parts by size so that a cutting routine can ask for the widest, then longest,
 * part that fits a free area and still has copies left. The constructor zeroes each order part's
 * placed count and copies the parts into Part2D records. It then builds sorted, distinct length
 * and width lists and fills a grid whose cell [length index][width index] lists the parts of
 * exactly that size. Turnable parts appear a second time, in their rotated cell, under an encoded
 * negative index. Placements reported back through Write_Cutted update the same Part2D records
 * that later searches check.
 */
using OldModel;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Cut_Matrix
{
    /// <summary>
    /// Sorted, distinct lengths of all parts, plus the width of each turnable part; positions in
    /// this list are the first grid index.
    /// </summary>
    List<int> Leno;
    /// <summary>
    /// Sorted, distinct widths of all parts, plus the length of each turnable part; positions in
    /// this list are the second grid index.
    /// </summary>
    List<int> Wido;
    List<Part2D> cParts;
    /// <summary>
    /// A cell is null when no part has that size; a rotated entry for part i is stored as -i-2, so
    /// part 0 becomes -2 and part 3 becomes -5, which is never -1.
    /// </summary>
    List<List<List<int>>> Matrix;//x,y,n-глубина

    public Cut_Matrix(Order order)
    {
        // Zeroing every nPlased first means Parts_to_Part2D takes each part's full Amount as its
        // remaining quantity.
        for (int i = 0; i < order.Parts.Count; i++)
        {
            order.Parts[i].nPlased = 0;
        }
        cParts = Parts_to_Part2D(order);
        // The size lists must exist before FillMatrix, which looks up each part's position in
        // them.
        Get_Leno_Wido(cParts,out Leno, out Wido);
        FillMatrix();
       
    }

    /// <summary>
    /// Returns the index of the first part with Placed below Qty, or -1 if none is found. It scans
    /// widths from the largest not above WO downward and, for each width, lengths from the largest
    /// not above LO downward. The parts list must be indexed like cParts.
    /// </summary>
    public int MAX_WIDTH_Part(List<Part2D> parts, int LO, int WO, bool Max_W)
    {
        Debug.Log("LO x WO " + LO + " x " + WO);
        string s;
        int Row, Column, Result;
        s = "";
        for (int i = 0; i < Leno.Count; i++)
        {
            s = s + "  " + Leno[i];
        }
        Debug.Log("Leno " + s);
        s = "";
        for (int i = 0; i < Wido.Count; i++)
        {
            s = s + "  " + Wido[i];
        }
        Debug.Log("Wido " + s);
        // The soft search gives the largest listed size not above the limit, or -1 when the limit
        // is below every size; in that case the loops do not run and -1 is returned.
        Row = BinarySearch_Soft(Wido, WO);
        Column = BinarySearch_Soft(Leno, LO);
        if (Row >= 0 && Column >= 0)
            Debug.Log("Row = " + Wido[Row] + " (" + Row + ")" + "   Max Column = " + Leno[Column] + " (" + Column + ")");
        Result = -1;
        Debug.Log("Search>>>");
        for (int j = Row; j >= 0; j--)
            for (int k = Column; k >= 0; k--)
                if (Matrix[k][j] != null)
                {
                    int first = Matrix[k][j][0];
                    if (first < -1) first = first * (-1) - 2;
                    Debug.Log(k + " " + j + "  " + parts[first].L + " x " + parts[first].W + "  Count = " + Matrix[k][j].Count);
                    for (int i = 0; i < Matrix[k][j].Count; i++)
                    {
                        int ind = Matrix[k][j][i];
                        if (ind != -1)
                        {
                            // A turned entry is decoded back to its part index before its stock is
                            // checked.
                            if (ind < -1) ind = ind * (-1) - 2;
                            int P = parts[ind].Placed;
                            int Q = parts[ind].Qty;
                            if (P < Q)
                            {
                                Result = Matrix[k][j][i];
                                // Moving i past the end stops the cell scan at the first part
                                // still in stock; k and j are set to -1 below to leave both outer
                                // loops the same way.
                                i = Matrix[k][j].Count;
                            }

                        }
                    }
                    if (Result != -1)
                    {
                        k = -1;
                        j = -1;
                    }
                }
        if(Result!=-1)
        {
            // The decode also changes the returned value, so callers receive a plain cParts index
            // and not the rotation encoding.
            if (Result < -1) Result = Result * (-1) - 2;
            Debug.Log("End Search<<<<   Result " + parts[Result].L + " X " + parts[Result].W);
        }
        return Result;
    }
    public List<Part2D> GetParts()
    {
        return cParts;
    }
    /// <summary>
    /// Both minimums start at a large sentinel, which is returned unchanged when there are no
    /// parts; a turnable part also offers its width as a length and its length as a width.
    /// </summary>
    public List<Part2D> GetParts(out int minL, out int minW)
    {
        minL = 1000000000;
        minW = 1000000000;
        for (int i = 0; i < cParts.Count; i++)
        {
            if (cParts[i].L < minL) minL = cParts[i].L;
            if (cParts[i].W < minW) minW = cParts[i].W;
            if (cParts[i].Turn)
            {
                if (cParts[i].L < minW) minW = cParts[i].L;
                if (cParts[i].W < minL) minL = cParts[i].W;
            }

        }
        return cParts;
    }//кроме деталей возвращает размер наименьшей детали

    /// <summary>
    /// Every part's sizes are already in Leno and Wido, so the exact searches in Get_X_Y find them
    /// and the cell indexes are valid.
    /// </summary>
    private void FillMatrix()
    {
        Matrix = new List<List<List<int>>>();
        for (int i = 0; i < Leno.Count; i++)
        {
            Matrix.Add(new List<List<int>>());
            for (int j = 0; j < Wido.Count; j++)
            {
                Matrix[i].Add(null);
            }
        }
        for (int i = 0; i < cParts.Count; i++)
        {
            int x1, y1, x2, y2;
            Get_X_Y(cParts[i], out x1, out y1, out x2, out y2);
            if(Matrix[x1][y1] == null)
            {
                Matrix[x1][y1] = new List<int>();
            }
            Matrix[x1][y1].Add(i);
            if (cParts[i].Turn)
            {
                if (Matrix[x2][y2] == null)
                {
                    Matrix[x2][y2] = new List<int>();
                }
                // The entry is stored encoded; MAX_WIDTH_Part decodes it with the same -x-2
                // formula.
                Matrix[x2][y2].Add(i* (-1) - 2);
            }
        }
    }
    private void Get_X_Y(Part2D part,out int x1, out int y1,out int x2,out int y2)
    {
        // x2 and y2 stay -1 for parts that cannot be turned.
        x2 = -1;
        y2 = -1;

        x1 = BinarySearch_Strong(Leno, part.L);
        y1 = BinarySearch_Strong(Wido, part.W);

        if (part.Turn)
        {
            x2 = BinarySearch_Strong(Leno,part.W);
            y2 = BinarySearch_Strong(Wido, part.L);
        }
    }
    
    private void Get_Leno_Wido(List<Part2D> parts, out List<int> leno, out List<int> wido)
    {
        leno = new List<int>();
        wido = new List<int>();
        for (int i = 0; i < parts.Count; i++)
        {
            leno.Add(parts[i].L);
            wido.Add(parts[i].W);
            if (parts[i].Turn)
            {
                leno.Add(parts[i].W);
                wido.Add(parts[i].L);
            }
        }
        leno.Sort();
        // After sorting, equal values sit next to each other; removing the next one and stepping i
        // back rechecks the same position, so [400,400,400,600] becomes [400,600].
        for (int i = 0; i < leno.Count - 1; i++)
            if (leno[i] == leno[i + 1])
            {
                leno.RemoveAt(i + 1);
                i--;
            }
        wido.Sort();
        for (int i = 0; i < wido.Count - 1; i++)
            if (wido[i] == wido[i + 1])
            {
                wido.RemoveAt(i + 1);
                i--;
            }
        
    }

    /// <summary>
    /// Only parts with copies still to place are copied, so a cParts index can differ from the
    /// order index; iD_in_Order keeps the link between them.
    /// </summary>
    private List<Part2D> Parts_to_Part2D(Order o)
    {
        List<Part> parts = o.Parts;
        List<Part2D> partsResult = new List<Part2D>();
        for (int i = 0; i < parts.Count; i++)
        {
            if (parts[i].nPlased < parts[i].Amount)
            {
                Part2D np = new Part2D();
                np.L = parts[i].Length_U;
                np.W = parts[i].Width_U;
                np.Qty = parts[i].Amount - parts[i].nPlased;
                np.iD_in_Order = i;
                np.Turn = parts[i].Turn;
                np.Placed = 0;
                partsResult.Add(np);
            }
        }
        return partsResult;
    }

    /// <summary>
    /// Adds placement counts position by position, so Cutted must follow cParts order and be at
    /// least as long.
    /// </summary>
    public void Write_Cutted(List<Part2D> Cutted)
    {
        for (int i = 0; i < cParts.Count; i++)
        {
            cParts[i].Placed = cParts[i].Placed + Cutted[i].Placed;
        }
    }
    /// <summary>
    /// Sorts ascending by Sq in place, alternately bubbling the smallest remaining item to the left
    /// edge and the largest to the right, then narrowing both bounds.
    /// </summary>
    private void ShakerSort_SQ(List<Part2D> parts)
    {
        if (parts != null)
        {
            int left = 0;
            int right = parts.Count - 1;

            while (left <= right)
            {
                for (int i = right; i > left; --i)
                    if (parts[i - 1].Sq > parts[i].Sq)
                    {
                        Part2D temp = parts[i - 1];
                        parts[i - 1] = parts[i];
                        parts[i] = temp;
                    }
                left++;
                for (int i = left; i < right; i++)
                    if (parts[i].Sq > parts[i + 1].Sq)
                    {
                        Part2D temp = parts[i];
                        parts[i] = parts[i + 1];
                        parts[i + 1] = temp;
                    }

                right--;
            }

        }
    }
    /// <summary>
    /// Returns the position of an exact match in a list sorted ascending, or -1 when the value is
    /// absent, outside the list's range, or the list is null or empty.
    /// </summary>
    private int BinarySearch_Strong(List<int> array, int searchedValue)
    {
        int low = 0;
        int high = 0;
        int result;
        result = -1;

        if ((array != null)&&(array.Count>0))
        {
            high = array.Count - 1;
            if (array[array.Count - 1] < searchedValue)
            {
                result = -1;
            }
            else if (array[0] <= searchedValue)
            {
                while (low <= high)
                {
                    int mid = (low + high) / 2;
                    if (searchedValue == array[mid])
                    {
                        result = mid;
                        low = high + 1;
                    }
                    else if (searchedValue < array[mid])
                    {
                        high = mid - 1;
                    }
                    else
                    {
                        low = mid + 1;
                    }
                }
            }
               
        }
        return result;
    }
    /// <summary>
    /// Returns the position of the largest element not greater than the value: the last position
    /// when the value exceeds all elements, and -1 when it is below the first. For [300,500,800]
    /// and 600, mid 1 (500 &lt; 600) records 1 and moves right, mid 2 (800) moves left, and the
    /// result is 1.
    /// </summary>
    private int BinarySearch_Soft(List<int> array, int searchedValue)
    {
        int low = 0;
        int high = 0;
        int result;
        result = -1;
        

        if ((array != null) && (array.Count > 0))
        {
            high = array.Count - 1;
            if (array[array.Count - 1] < searchedValue)
            {
                result = array.Count - 1;

            }
                
            else if (array[0] <= searchedValue)
            {
                while (low <= high)
                {
                    int mid = (low + high) / 2;
                    if (searchedValue == array[mid])
                    {
                        result = mid;
                        low = high + 1;
                    }
                    else if (array[mid] < searchedValue)
                    {
                        result = mid;
                        low = mid + 1;
                    }
                    else high = mid - 1;

                }
            }

        }

        return result;
    }
}
