/*
 * Finds, in an ascending int array, the index of the largest value not above a target, and sorts
 * data with cocktail (shaker) passes that alternate a backward and a forward bubble pass. The int
 * shaker sort reorders its array in place. The part sorts leave the part list untouched and
 * instead reorder a list of indices into it, comparing by length and breaking ties by Sq. In the
 * all-orientations variant, a rotatable part also gets a negative encoded entry whose length is
 * its W. Starttt only exercises the search and the int sort on fixed sample data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BiSearch : MonoBehaviour
{
    /// <summary>
    /// With V = 1509 above the last element 980, BinarySearch returns the last index, 48, before
    /// any loop runs; the second sample is sorted in place and never logged.
    /// </summary>
    public void Starttt()
    {
        int[] ArrayTest = new int[49] { 333, 335, 425, 427, 428,
428, 428, 428, 428, 428, 428, 428, 428, 428, 440,
440, 441, 500, 654, 705, 705, 705, 705, 705, 705,
705, 705, 705, 705, 705, 705, 705, 705, 705, 705,
705, 705, 705, 705, 705, 705, 705, 705, 710, 710, 821,
915, 965, 980};

        int V = 1509;
        int R = BinarySearch(ArrayTest, V);
        Debug.Log("BiSearch V = " + V + "  Result = " + R);

        int[] iii = new int[10] { 987, 564, 123, 765, 123, 800, 876, 300, 500, 501 };

        ShakerSort(iii);
    }


    /// <summary>
    /// Returns the index of the largest element not greater than searchedValue, or -1 when the
    /// array is null, empty or starts above it, and relies on ascending order. Example with 430 on
    /// the test array: midpoints 24 (705), 11 (428, recorded), 17, 14, 12 and 13 leave imax = 11.
    /// </summary>
    int BinarySearch(int[] array, int searchedValue)
    {
        int Result = -1;
        if (array == null || (array.Length == 0))
            return Result;

        if (array[array.Length - 1] < searchedValue)
        {
            return array.Length - 1;
        }

        if (array[0] > searchedValue)
            return Result;




        // iLimit caps the first loop at 100 passes; the later loops keep adding to it only for the
        // log.
        int iLimit = 0;
        int iStart = 0, iEnd = array.Length - 1;
        int imax = -1;
        int vmax = 0;
        int il = -1, ir = -1;
        while (iStart <= iEnd && iLimit < 100)
        {
            iLimit++;
            var iMiddle = (iStart + iEnd) / 2;
            Debug.Log(searchedValue + "    " + array[iMiddle] + "   " + iMiddle + "  " + iStart + "   " + iEnd);
            if (searchedValue == array[iMiddle])
            {
                imax = iMiddle;
                vmax = array[iMiddle];
                // An exact hit ends the loop by pushing iStart past iEnd.
                iStart = iEnd + 1;
            }
            else
            {
                if (searchedValue < array[iMiddle])
                    iEnd = iMiddle - 1;
                else
                {
                    // Moving right means the middle value is below the target, so it is a
                    // candidate, and only a strictly larger one replaces the kept imax.
                    if (vmax < array[iMiddle])
                    {
                        vmax = array[iMiddle];
                        imax = iMiddle;
                    }
                    iStart = iMiddle + 1;
                }
            }
        }

        // The two extra searches find the first and last positions of vmax, 4 and 13 for 428 in
        // the example; they are only logged, and Result stays imax.
        if (imax != -1)
        {
            // CHECK LEFT
            iStart = 0;
            iEnd = imax;
            while (iStart <= iEnd)
            {
                iLimit++;
                var iMiddle = (iStart + iEnd) / 2;
                Debug.Log("left " + vmax + "    " + array[iMiddle] + "   " + iMiddle + "  " + iStart + "   " + iEnd);
                if (array[iMiddle] == vmax)
                {
                    il = iMiddle;
                    iEnd = iMiddle-1;
                }
                else
                {
                    if (array[iMiddle]<vmax)
                        iStart = iMiddle + 1;
                }
            }


            // CHECK RIGHT
            iStart = imax;
            iEnd = array.Length-1;
            while (iStart <= iEnd)
            {
                iLimit++;
                var iMiddle = (iStart + iEnd) / 2;
                if (array[iMiddle] == vmax)
                {
                    ir = iMiddle;
                    iStart = iMiddle + 1;
                }
                else
                {
                    if (array[iMiddle] > vmax)
                        iEnd = iMiddle - 1;
                }
            }

            Result = imax;

            Debug.Log(array[imax] + "steps = " + iLimit + " left = " + il + "  right = " + ir);

        }

        return Result;
    }

    public List<Part> Sort_LENGTH(List<Part> iParts, bool Rotation)
    {
        List<Part> ltmp = new List<Part>();

        return ltmp;
    }
    void ShakerSort(int[] values)
    {
        if (values == null)
        {
            return;
        }
        // Each round bubbles the smallest remaining value down to i, then the largest up to j,
        // shrinking the unsorted window from both ends; an empty array skips the loop because j
        // starts at -1.
        for (int i = 0, j = values.Length - 1; i <= j; j--)
        {
            for (int k = j; k > i; k--)
            {
                if (values[k - 1] > values[k])
                {
                    int t = values[k - 1];
                    values[k - 1] = values[k];
                    values[k] = t;
                }
            }
            i++;
            for (int k = i; k < j; k++)
            {
                if (values[k] > values[k + 1])
                {
                    int t = values[k];
                    values[k] = values[k + 1];
                    values[k + 1] = t;
                }
            }
        }
    }



    // List<OldModel.CPart> cparts сортируем по длине
    public List<int> ShakerSort_LENGTH(List<OldModel.CPart> cparts, bool Turn, bool Minimal_L)
    {
        // Returns indices into cparts in ascending length order, or null for a null list, while
        // cparts itself keeps its order. With Turn set, a rotatable part's length becomes its
        // smaller side when Minimal_L is true, and its larger side otherwise.
        List<int> Sorted = new List<int>();
        if (cparts == null)
        {
            return null;
        }
        for (int i = 0; i < cparts.Count; i++)
        {
            Sorted.Add(i);
        }

        for (int i = 0, j = Sorted.Count - 1; i <= j; j--)
        {
            for (int k = j; k > i; k--)
            {
                Compare_LENGTH(cparts, Sorted, k - 1, k, Turn, Minimal_L);
            }
            i++;
            for (int k = i; k < j; k++)
            {
                Compare_LENGTH(cparts, Sorted, k, k + 1, Turn, Minimal_L);
            }
        }

        return Sorted;
    }

    /// <summary>
    /// Swaps the two index entries when the first part is longer, or equally long with larger Sq,
    /// so equal lengths end up in ascending Sq.
    /// </summary>
    void Compare_LENGTH(List<OldModel.CPart> cparts, List<int> Sorted, int i1, int i2, bool Turn, bool Minimal_L)
    {
        OldModel.CPart c1 = cparts[Sorted[i1]];
        OldModel.CPart c2 = cparts[Sorted[i2]];
        int CheckedLength_1 = c1.L;
        int CheckedLength_2 = c2.L;
        if (Turn)
        {
            if (Minimal_L)
            {
                if (c1.Turn)
                {
                    if (c1.W < c1.L)
                        CheckedLength_1 = c1.W;
                }
                if (c2.Turn)
                {
                    if (c2.W < c2.L)
                        CheckedLength_2 = c2.W;
                }
            }
            else
            {
                if (c1.Turn)
                {
                    if (c1.W > c1.L)
                        CheckedLength_1 = c1.W;
                }
                if (c2.Turn)
                {
                    if (c2.W > c2.L)
                        CheckedLength_2 = c2.W;
                }
            }
        }

        if ((CheckedLength_1 > CheckedLength_2) ||
            ((CheckedLength_1 == CheckedLength_2) && (c1.Sq > c2.Sq)))
        {
            int t = Sorted[i1];
            Sorted[i1] = Sorted[i2];
            Sorted[i2] = t;
        }
    }

    /// <summary>
    /// Returns null for a null list. Each part contributes its index, and a part with Turn also
    /// adds -(i+2), so index 0 becomes -2 and index 3 becomes -5. Encoded entries are therefore at
    /// most -2 and never clash with real indices; whoever reads the result must decode negatives
    /// the same way.
    /// </summary>
    public List<int> ShakerSort_LENGTH_ALL(List<OldModel.CPart> cparts)
    {
        List<int> Sorted = new List<int>();
        if (cparts == null)
        {
            return null;
        }
        Debug.Log("CPARTS COUNT = " + cparts.Count);
        for (int i = 0; i < cparts.Count; i++)
        {
            Sorted.Add(i);
            if (cparts[i].Turn)
                Sorted.Add( (i+2)*-1 );
        }
        Debug.Log("SORTED COUNT = " + Sorted.Count);

        for (int i = 0, j = Sorted.Count - 1; i <= j; j--)
        {
            for (int k = j; k > i; k--)
            {
                Compare_LENGTH_ALL(cparts, Sorted, k - 1, k);
            }
            i++;
            for (int k = i; k < j; k++)
            {
                Compare_LENGTH_ALL(cparts, Sorted, k, k + 1);
            }
        }

        return Sorted;
    }


    void Compare_LENGTH_ALL(List<OldModel.CPart> cparts, List<int> Sorted, int i1, int i2)
    {
        int L1 = 0;
        int L2 = 0;

        int index_1 = Sorted[i1];
        int index_2 = Sorted[i2];

        // Если повернуто
        if (index_1 < 0)
        {
            // Reverses the encoding, for example -5 * -1 - 2 = 3; a rotated entry takes W as its
            // length.
            index_1 = index_1 * -1 - 2;
            L1 = cparts[index_1].W;
        }
        else
        {
            L1 = cparts[index_1].L;
        }

        // Если повернуто
        if (index_2 < 0)
        {
            index_2 = index_2 * -1 - 2;
            L2 = cparts[index_2].W;
        }
        else
        {
            L2 = cparts[index_2].L;
        }

        // Ties on length fall back to Sq of the decoded parts, so two entries for the same part
        // with equal length never swap.
        if ((L1 > L2) ||
            ((L1 == L2) && (cparts[index_1].Sq > cparts[index_2].Sq)))
        {
            int t = Sorted[i1];
            Sorted[i1] = Sorted[i2];
            Sorted[i2] = t;
        }
    }
}
