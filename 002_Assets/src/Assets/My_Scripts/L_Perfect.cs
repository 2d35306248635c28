/*
 * Enumerates ways to fill a line of length LO with pieces of the given widths, separated by gaps
 * of B, and returns one finished layout. Get_Lines_Widthes first seeds entries made of a single
 * width, then extends the open entries for three rounds, each round reading only the entries the
 * previous round added. Get_Fit_Count supplies how many copies of a width fit in a space. Every
 * entry is a list whose first element is the total piece width and whose other elements are the
 * pieces. Entries whose leftover space falls to the smallest width go to a finished list, and the
 * first of these is returned; the rest is logging.
 */
using System;
using System.Collections.Generic;
using OldModel;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class L_Perfect : MonoBehaviour
{
    public CSheet Get_Sheet(int Sheet_L, int Sheet_W, List<CPart> Parts, int B)
    {
        CSheet z_finalsheet = new CSheet();

        return z_finalsheet;
    }


    /// <summary>
    /// array holds the widths and count[i] the copies allowed of array[i]; array[0] is treated as
    /// the smallest width when deciding whether leftover space can take another piece. Returns the
    /// first finished entry (total width, then pieces) or an empty list.
    /// </summary>
    public List<int> Get_Lines_Widthes(List<int> array, int[] count, int LO, int B)
    {
        // Start time of day in milliseconds, used for the elapsed time logged after the listing.
        double TM = System.DateTime.Now.TimeOfDay.TotalMilliseconds;
        string width = "WIDTHES: ";
        string _count = " Count: ";
        // count must have at least array.Count elements, since count[i] is read for every width.
        for(int i = 0; i < array.Count; i++)
        {
            width = width + " " + array[i].ToString();
            _count = _count + "   " + count[i].ToString();
        }
        Debug.Log(width);
        Debug.Log(_count);

        List<List<int>> results = new List<List<int>>();
        int Sum_C = 0;
        
        
        for (int i = 0; i< array.Count; i++)
        {
            // Sum_C is the total of all counts and the starting value of Fin_C, the largest piece
            // count a seed may have and still be finished.
            Sum_C += count[i];
        }
        bool d = false;
        bool t = false;
        bool o = false;
        bool c = false;
        int Fin_C = Sum_C;
        // min_o_l is the leftover threshold: at or below it (seeds) or below it (extensions) an
        // entry is finished rather than open.
        int min_o_l = array[0];

        // oddRes collects finished entries; results holds entries that still have room and are
        // extended in the rounds below.
        List<List<int>> oddRes = new List<List<int>>();
        
        for (int i = 0; i < array.Count; i++)
        {
            // Widths longer than LO are skipped, so they never appear in any entry.
            if (array[i] <= LO)
            {
                int t_cok = Get_Fit_Count(LO, array[i], count[i], B);
                for (int j = 1; j <= t_cok; j++)
                {
                    // Leftover after j pieces, taking one gap B per piece; with LO = 2200, B = 4
                    // and width 500, j = 3 leaves 2200 - 3 * 504 = 688.
                    int tas_w = LO - j*(B + array[i]);
                    d = false; t = false; o = false; c = false;
                    // A seed that leaves no more than min_o_l is finished; anything larger stays
                    // open in results.
                    if(tas_w <= min_o_l)
                    {
                        if (j <= Fin_C)
                            d = true;
                    }
                    else
                    {
                        t = true;
                    }
                    if (!c)
                    {
                        // Entry layout is the total width followed by j copies, so three pieces of
                        // 500 give [1500, 500, 500, 500].
                        List<int> add3 = new List<int>();
                        add3.Add(j * array[i]);
                        for (int k = 1; k <= j; k++)
                        {
                            add3.Add(array[i]);
                        }
                        if (d == true)
                        {
                            oddRes.Add(add3);
                        }
                        else if (t == true)
                            {
                                results.Add(add3);
                            }
                            else if (o == true)
                                {
                                    oddRes.Clear();
                        oddRes.Add(add3);
                                    Fin_C = add3.Count - 1;
                                }
                    }
                }
            }
        }

        // K0r..K0 is the slice of results produced by the previous round; kk0 keeps the seed
        // count, and kk1 ends as the count before the last round, both used only for log
        // separators.
        int K0 = 0;
        int min_i = Sum_C;
        int kk0 = results.Count;
        int kk1 = results.Count;
        for (int q = 0; q < 3; q++)
        {
            kk1 = results.Count;
            int K0r = K0;
            K0 = results.Count;
            min_i = Sum_C;
            
            // The bound K0 is fixed before the loop, so entries appended during a round wait for
            // the next one; after three rounds an entry holds at most four distinct widths, and
            // entries from the last round are never extended.
            for (int i = K0r; i < K0; i++)
            {
                // Space still free: LO minus the pieces and one gap per piece, so [1500, 500, 500,
                // 500] with LO = 2200 and B = 4 leaves 2200 - 1500 - 12 = 688.
                int prd = LO - (results[i][0] + B * (results[i].Count - 1));
                if (prd >= array[0])
                {
                    for (int j = 0; j < array.Count; j++)
                    {
                        // The new width must fit in prd and be no larger than the last piece; with
                        // the duplicate check below, widths strictly decrease along an entry, so
                        // each mix of widths is built in only one order.
                        if (prd  >= array[j]
                        && results[i][results[i].Count - 1] >= array[j])
                        {
                            // The scan starts at 1 to skip the total and rejects widths already in
                            // the entry, since all copies of a width are added in one step.
                            bool fg = true;
                            for(int fj = 1; fj < results[i].Count; fj++)
                            {
                                if(results[i][fj] == array[j])
                                {
                                    fg = false;
                                    fj = results[i].Count;
                                }
                            }
                            if (fg)
                            {

                                // With prd = 688 and width 440: 688 / 440 = 1, and 688 - 440 = 248
                                // fits, so one copy at most.
                                int cok = Get_Fit_Count(prd, array[j], count[j], B);
                                for (int k = 1; k<= cok; k++)
                                {
                                    int tas_w = prd - k * (B + array[j]);
                                    d = false; t = false; o = false; c = false;
                                        // Strict comparison here, unlike the seed pass, so
                                        // leftover equal to min_o_l keeps an extended entry open.
                                        if(tas_w < min_o_l)
                                        {
                                            d = true;
                                        }
                                        else
                                        {
                                            t = true;
                                        }
                                        if (!c)
                                        {
                                            List<int> add3 = new List<int>();
                                            // The new entry copies the old pieces and adds k
                                            // copies; the old entry stays in results, so shorter
                                            // and longer variants are both listed.
                                            add3.Add(results[i][0] + k * array[j]);
                                            for (int l = 1; l < results[i].Count; l++)
                                            {
                                                add3.Add(results[i][l]);
                                            }
                                            for (int l = 1; l <= k; l++)
                                            {
                                                add3.Add(array[j]);
                                            }
                                            if ((add3.Count - 1) < min_i)
                                            {
                                                min_i = add3.Count - 1;
                                            }
                                        if (d == true)
                                        {
                                            oddRes.Add(add3);
                                        }
                                        else if (t == true)
                                            {
                                                results.Add(add3);
                                            }
                                            else if (o == true)
                                                {
                                                    oddRes.Clear();
                                            oddRes.Add(add3);
                                                    Fin_C = add3.Count - 1;
                                                }
                                        }
                                }
                            }
                        }
                    }
                }
            }
        }

        string mus_z = "";
        Debug.Log("---===LINEAR ===---  Sum Count = " + results.Count.ToString());
        // Lists every open entry with values integer-divided by 10 for display, so 1755 prints as
        // 175.
        for (int i = 0; i < results.Count; i++)
            {
                string ss = (i + 1).ToString() + ". ";
                for (int j = 0; j < results[i].Count; j++)
                {
                    if (j == 0)
                    {
                        ss = ss + " " + (results[i][j]/10).ToString() + "  >>  ";
                    }
                    else
                    {
                        ss = ss + " " + (results[i][j]/10).ToString();
                    }
                }
                Debug.Log(ss);
                mus_z = mus_z + "\n" + ss;


                // Separators mark the end of the seeds and the end of the entries that existed
                // before the last round.
                if(i == (kk0 - 1))
                {
                    mus_z = mus_z + "\n-----------";
                    Debug.Log("-----------");
                }
                if (i == (kk1 - 1))
                {
                    mus_z = mus_z + "\n************";
                    Debug.Log("************");
                }
            }
        

        Debug.Log("====================================================================================");



        Debug.Log("Linear Lines Time " + (((double)System.DateTime.Now.TimeOfDay.TotalMilliseconds - TM)/1000d).ToString());



        Debug.Log("---===RESULTS===---  Sum Count = " + results.Count.ToString());
        // Lists each finished entry with its total, leftover and a ratio K.
        for (int i = 0; i < oddRes.Count; i++)
            {
                string ss = (i + 1).ToString() + ". ";
                for (int j = 0; j < oddRes[i].Count; j++)
                {
                    if (j == 0)
                    {
                        // Leftover is clamped to 1 so the divisor below is never zero or negative.
                        int rem = LO - oddRes[i][0] - B * (oddRes[i].Count - 1);
                        if (rem <= 0)
                            rem = 1;
                        int sum = oddRes[i][j];
                        int part_c = oddRes[i].Count - 1;
                        int s_b = part_c * B;
                        int to_rat = rem + s_b;
                        // K = total / (pieces * (leftover + pieces * B)); total 2100 from two
                        // pieces leaves 2200 - 2100 - 8 = 92, so to_rat = 100 and K = 2100 / 200 =
                        // 10.5.
                        float res = ((float)sum / (float)(part_c * to_rat));
                        ss = ss + " L_D = " + sum.ToString() + " LO = " + rem.ToString() + " K = " + res.ToString() + "  >>  ";
                    }
                    else
                    {
                        ss = ss + " " + oddRes[i][j].ToString();
                    }
                }
                Debug.Log(ss);
            }

        // The returned list still starts with the total width, followed by the pieces.
        if (oddRes.Count == 0)
            return new List<int>();
        return (oddRes[0]);
    }

    /// <summary>
    /// Starts from LO / L and decreases until cok pieces plus cok - 1 gaps fit, then caps at co; LO
    /// = 2200, L = 550, B = 4 gives 4, which overflows by 12, then 3, which leaves 542. L must not
    /// be zero, and at cok = 0 the test reads LO + B, which ends the loop for non-negative inputs.
    /// </summary>
    private int Get_Fit_Count(int LO, int L, int co, int B)
    {
        int cok = (LO / L);
        while (LO - (L * cok) - ((B) * (cok - 1)) < 0)
        {
            cok--;
        }
        if(cok > co)
        {
            cok = co;
        }
        return cok;
    }
}
