/*
 * Builds and logs combinations of pieces that fill a line of length LO with gaps B between them,
 * then writes the listing to a text file. Test feeds the fixed width and count arrays into
 * LinearLine2, which stores each entry as the remaining length followed by its pieces and keeps
 * all entries in one list. LinearLine follows the scheme of L_Perfect.Get_Lines_Widthes instead,
 * with the total piece width first and open and finished entries in separate lists, runs six
 * rounds and adds trace logging. Both call Get_Count for the fit count and cap it by the allowed
 * count themselves; Click triggers a save on another scene object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using IO = System.IO;
using Reflect = System.Reflection;

public class Linear_Cut : MonoBehaviour
{
    /// <summary>
    /// Widths in ascending order, so ar[0] = 100 is the smallest, which both methods use as the
    /// threshold for extending an entry; co[i] is the allowed count of ar[i], and the two arrays
    /// must keep the same length (21 each).
    /// </summary>
    private int[] ar = {100, 400, 440, 445, 447, 450, 455, 460, 467, 480, 490, 500, 600, 700, 800, 900, 1100, 1200, 1300, 1500, 1750};
    private int[] co = {25, 4, 5, 6, 7, 2, 7, 2, 4, 5, 1, 3, 2, 5, 3, 2, 1, 5, 3, 2, 3};
    /// <summary>
    /// Output file, created or overwritten by each call to LinearLine or LinearLine2.
    /// </summary>
    private string filePath = @"D:\Tests\testLinear.txt";
    /// <summary>
    /// Runs LinearLine2 on the stored arrays with a line length of 2200 and a gap of 4.
    /// </summary>
    public void Test()
    {
        LinearLine2(ar, co, 2200, 4);
    }
    /// <summary>
    /// Each entry in res is the remaining length after its pieces and one gap per piece, followed
    /// by the pieces; nothing is returned, and the result goes to the log and to filePath.
    /// </summary>
    public void LinearLine2(int[] array, int[] count, int LO, int B)
    {
        double TM = System.DateTime.Now.TimeOfDay.TotalMilliseconds; 
        List<List<int>> res = new List<List<int>>();
        int Sum_C = 0;
        
        
        for (int i = 0; i< array.Length; i++)
        {
            if (array[i] <= LO)
            {
                Sum_C += count[i];
            }
        }

        
        // Seeds one entry per feasible copy count of each width: width 500 with LO = 2200, B = 4
        // fits 4, capped to count 3, giving [1696, 500], [1192, 500, 500] and [688, 500, 500,
        // 500].
        for (int i = 0; i < array.Length; i++)
            {
                if (array[i] <= LO)
                {
                    // Get_Count does not cap, so the limit from count[i] is applied here.
                    int k = Get_Count(LO, array[i], B);
                    if(k > count[i])
                    {
                        k = count[i];
                    }
                    for (int j = 0; j < k; j++)
                    {
                        res.Add(new List<int>());
                        // Remaining length after j + 1 pieces, each taking its width plus one gap;
                        // width 1750 gives 2200 - 1754 = 446.
                        res[res.Count - 1].Add(LO - (j+1)*(B + array[i]));
                        for (int m = 1; m <= j + 1; m++)
                        {
                            res[res.Count - 1].Add(array[i]);
                        }
                    }
                }
            }


        // k0r..k0 is the slice of res produced by the previous round; kk0 stays at the seed count
        // and k1 ends as the count before the last round, used for separators in the listing.
        int k0 = 0;
        int kk0 = res.Count;
        int k1 = res.Count;
        int min_o_l = array[0];

        List<List<int>> results = new List<List<int>>();

        // Four rounds, so an entry holds at most five distinct widths; entries created in the last
        // round are never extended.
        for (int q = 0; q < 4; q++)
        {
            k1 = res.Count;
            int k0r = k0;
            k0 = res.Count;
            

            // k0 is fixed before the loop, so entries appended to res during this round are read
            // only in the next one.
            for(int i = k0r; i < k0; i++)
            {
                // An entry is extended only while its remaining length can still take the smallest
                // width.
                if (res[i][0] >= array[0])
                {
                    for (int j = 0; j < array.Length; j++)
                    {
                        // The new width must fit and be no larger than the last piece; together
                        // with the duplicate check, widths strictly decrease along an entry, so
                        // each set of widths appears in one order only.
                        if(res[i][0]  >= array[j]
                        && res[i][res[i].Count - 1] >= array[j])
                        {
                            bool mus_a = true;
                            // Starts at 1 to skip the remaining length stored in element 0;
                            // setting n to the count ends the scan at the first match.
                            for(int n = 1; n < res[i].Count; n++)
                            {
                                if(res[i][n] == array[j])
                                {
                                    mus_a = false;
                                    n = res[i].Count;
                                }
                            }
                            if (mus_a)
                            {

                                // With 446 remaining and width 440, 446 / 440 = 1 and 446 - 440 =
                                // 6 fits, so one copy at most.
                                int cok = Get_Count(res[i][0], array[j], B);
                                if(cok > count[j])
                                {
                                    cok = count[j];
                                }
                                for (int k = 1; k<= cok; k++)
                                {
                                    // Get_Count only makes room for k - 1 gaps while this takes
                                    // off k, so dop can go as low as -B; 446 and one piece of 440
                                    // leave 2.
                                    int dop = res[i][0] - k * (B + array[j]);
                                    List<int> add = new List<int>();
                                    add.Add(dop);
                                    for(int l = 1; l < res[i].Count; l++)
                                    {
                                        add.Add(res[i][l]);
                                    }
                                    for (int l = 1; l <= k; l++)
                                    {
                                        add.Add(array[j]);
                                    }
                                    // Every extension stays in res next to its parent, so the
                                    // listing holds all partial and full combinations.
                                    res.Add(add);
                                }
                            }
                        }
                    }
                }
            }
        }

        // Logs Get_Count(500, 520, 10): 500 / 520 = 0 and 500 + 10 is not negative, so it prints
        // "GC 0".
        Debug.Log("GC " + Get_Count(500,520,10).ToString());
        
        string mus = "";
        // mus collects the same lines that go to the log so they can be written to the file below.
        for (int i = 0; i < res.Count; i++)
            {
                string ss = (i + 1).ToString() + ". ";
                for (int j = 0; j < res[i].Count; j++)
                {
                    if (j == 0)
                    {
                        ss = ss + " " + res[i][j].ToString() + "  >>  ";
                    }
                    else
                    {
                        ss = ss + " " + res[i][j].ToString();
                    }
                }
                Debug.Log(ss);
                mus = mus + "\n" + ss;


                // Separators follow the last seed and the last entry that existed before the final
                // round.
                if(i == (kk0 - 1))
                {
                    mus = mus + "\n-----------";
                    Debug.Log("-----------");
                }
                if (i == (k1 - 1))
                {
                    mus = mus + "\n************";
                    Debug.Log("************");
                }
            }
        

        Debug.Log("====================================================================================");



        Debug.Log("Linear Lines Time " + (((double)System.DateTime.Now.TimeOfDay.TotalMilliseconds - TM)/1000d).ToString());


        // CreateText creates the file or truncates an existing one, and throws if the folder does
        // not exist.
        IO.StreamWriter sw = new IO.FileInfo(filePath).CreateText();
        // File layout: a header line, the widths, a rule, then the listing built in mus.
        sw.WriteLine("<V4.0>");
        string str = "array ";
        for (int i = 0; i < array.Length; i++)
        {
            str = str + "  " + array[i].ToString();
        }
        sw.WriteLine(str);
        Debug.Log("====================================================================================");
        sw.WriteLine("====================================================================================");
        sw.WriteLine(mus);
        sw.Close();
    }


    /// <summary>
    /// Same search as L_Perfect.Get_Lines_Widthes but capping with Get_Count, running six rounds
    /// and writing the open entries to filePath; entries are the total piece width followed by the
    /// pieces.
    /// </summary>
    public void LinearLine(int[] array, int[] count, int LO, int B)
    {
        double TM = System.DateTime.Now.TimeOfDay.TotalMilliseconds;
        List<List<int>> results = new List<List<int>>();
        int Sum_C = 0;
        
        
        for (int i = 0; i< array.Length; i++)
        {
            Sum_C += count[i];
        }
        bool d = false;
        bool t = false;
        bool o = false;
        bool c = false;
        // Fin_M starts at LO and is printed in the trace lines for width 900.
        int Fin_M = LO;
        int Fin_C = Sum_C;
        // min_o_l, the smallest width, decides whether an entry is finished (leftover at or below
        // it for seeds, below it for extensions) or stays open in results.
        int min_o_l = array[0];

        // oddRes collects finished entries; results holds open ones, which the rounds below
        // extend.
        List<List<int>> oddRes = new List<List<int>>();
        
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] <= LO)
            {
                int t_cok = Get_Count(LO, array[i], B);
                if (t_cok > count[i])
                {
                    t_cok = count[i];
                }
                for (int j = 1; j <= t_cok; j++)
                {
                    // Leftover after j pieces with one gap each; 1750 with LO = 2200 and B = 4
                    // leaves 446, above 100, so it stays open.
                    int tas_w = LO - j*(B + array[i]);
                    d = false; t = false; o = false; c = false;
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
                                    Fin_M = tas_w;
                                    Fin_C = add3.Count - 1;
                                }
                    }
                }
            }
        }

        int K0 = 0;
        int min_i = Sum_C;
        int kk0 = results.Count;
        int kk1 = results.Count;
        bool mus = false;
        // Six rounds, so an entry holds at most seven distinct widths; K0r..K0 is the previous
        // round's slice.
        for (int q = 0; q < 6; q++)
        {
            kk1 = results.Count;
            int K0r = K0;
            K0 = results.Count;
            min_i = Sum_C;
            
            for (int i = K0r; i < K0; i++)
            {
                // Free space is LO minus total width and one gap per piece; [1750, 1750] leaves
                // 2200 - 1750 - 4 = 446.
                int prd = LO - (results[i][0] + B * (results[i].Count - 1));
                // mus marks entries whose last piece is 1750; for those, each step with width 900
                // logs a marker, with BR meaning the new entry was finished and ADD2SUM that it
                // stayed open.
                if (results[i][results[i].Count - 1] == 1750)
                {
                    mus = true;
                }
                else
                {
                    mus = false;
                }
                if (mus == true)
                {
                    Debug.Log("1750  prd " + prd.ToString());
                }
                if (prd >= array[0])
                {
                    for (int j = 0; j < array.Length; j++)
                    {
                        if(mus == true && array[j] == 900)
                        {
                            Debug.Log("900!!!");
                        }
                        // The new width must fit and not exceed the last piece, and the scan below
                        // rejects widths already present, so widths strictly decrease along an
                        // entry.
                        if (prd  >= array[j]
                        && results[i][results[i].Count - 1] >= array[j])
                        {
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

                                int cok = Get_Count(prd, array[j], B);
                                if(cok > count[j])
                                {
                                    cok = count[j];
                                }
                                if (mus == true && array[j] == 900)
                                {
                                    Debug.Log("900!!! co = " + cok.ToString());
                                }
                                for (int k = 1; k<= cok; k++)
                                {
                                    int tas_w = prd - k * (B + array[j]);
                                    d = false; t = false; o = false; c = false;
                                    if (mus == true && array[j] == 900)
                                    {
                                        Debug.Log("900!!! o = " + tas_w.ToString() + "  ml = " + min_o_l.ToString() + " Fm = " + Fin_M.ToString());

                                    }
                                        // Strict comparison, unlike the seed pass, so leftover
                                        // equal to min_o_l keeps an extended entry open.
                                        if(tas_w < min_o_l)
                                        {
                                            d = true;
                                        }
                                        else
                                        {
                                            t = true;
                                        }
                                        if (mus == true && array[j] == 900)
                                        {
                                            Debug.Log("900!!! 1");
                                        }
                                        if (!c)
                                        {
                                            List<int> add3 = new List<int>();
                                            // The new total adds k copies; the parent entry stays
                                            // in results, so both are listed.
                                            add3.Add(results[i][0] + k * array[j]);
                                            for (int l = 1; l < results[i].Count; l++)
                                            {
                                                add3.Add(results[i][l]);
                                            }
                                            for (int l = 1; l <= k; l++)
                                            {
                                                add3.Add(array[j]);
                                            }
                                            // min_i ends each round as the smallest piece count
                                            // among entries built in it, or Sum_C if none were
                                            // built.
                                            if ((add3.Count - 1) < min_i)
                                            {
                                                min_i = add3.Count - 1;
                                            }
                                        if (mus == true && array[j] == 900)
                                        {
                                            Debug.Log("900!!! 2");
                                        }
                                        if (d == true)
                                        {
                                            if (mus == true && array[j] == 900)
                                            {
                                                Debug.Log("900!!! BR");
                                            }
                                            oddRes.Add(add3);
                                        }
                                        else if (t == true)
                                            {
                                                if (mus == true && array[j] == 900)
                                                {
                                                    Debug.Log("900!!! ADD2SUM");
                                                }
                                                results.Add(add3);
                                            }
                                            else if (o == true)
                                                {
                                                    if (mus == true && array[j] == 900)
                                                    {
                                                        Debug.Log("900!!! NR");
                                                    }
                                                    oddRes.Clear();
                                            oddRes.Add(add3);
                                                    Fin_M = tas_w;
                                                    Fin_C = add3.Count - 1;
                                                }
                                        }
                                }
                            }
                        }
                    }
                }
            }
            // Per-round trace of min_i and Fin_C, which keeps the total of all counts.
            Debug.Log("q " + q.ToString() + "  min_i " + min_i.ToString() + "  F_C " + Fin_C.ToString());
        }

        string mus_z = "";
        // Open entries are listed unscaled, with the same separators as LinearLine2.
        for (int i = 0; i < results.Count; i++)
            {
                string ss = (i + 1).ToString() + ". ";
                for (int j = 0; j < results[i].Count; j++)
                {
                    if (j == 0)
                    {
                        ss = ss + " " + results[i][j].ToString() + "  >>  ";
                    }
                    else
                    {
                        ss = ss + " " + results[i][j].ToString();
                    }
                }
                Debug.Log(ss);
                mus_z = mus_z + "\n" + ss;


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
        // Finished entries are logged with total, leftover and the ratio K.
        for (int i = 0; i < oddRes.Count; i++)
            {
                string ss = (i + 1).ToString() + ". ";
                for (int j = 0; j < oddRes[i].Count; j++)
                {
                    if (j == 0)
                    {
                        // Clamping the leftover to 1 keeps the divisor of K positive.
                        int rem = LO - oddRes[i][0] - B * (oddRes[i].Count - 1);
                        if (rem <= 0)
                            rem = 1;
                        int sum = oddRes[i][j];
                        int part_c = oddRes[i].Count - 1;
                        int s_b = part_c * B;
                        int to_rat = rem + s_b;
                        // K = total / (pieces * (leftover + pieces * B)); total 2100 from two
                        // pieces gives 92 leftover, to_rat 100 and K = 10.5.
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

            // Only the open-entry listing in mus_z goes to the file; finished entries appear in
            // the log alone.
            IO.StreamWriter sw = new IO.FileInfo(filePath).CreateText();
        sw.WriteLine("<V4.0>");
        string str = "array ";
        for (int i = 0; i < array.Length; i++)
        {
            str = str + "  " + array[i].ToString();
        }
        sw.WriteLine(str);
        Debug.Log("====================================================================================");
        sw.WriteLine("====================================================================================");
        sw.WriteLine(mus_z);
            sw.Close();
        
    }

    /// <summary>
    /// Largest cok for which cok pieces of L plus cok - 1 gaps of B fit in LO, found by stepping
    /// down from LO / L; 2200 and 550 with B = 4 give 3, and L must not be zero.
    /// </summary>
    private int Get_Count(int LO, int L, int B)
    {
        int cok = (LO / L);
        while (LO - (L * cok) - ((B) * (cok - 1)) < 0)
        {
            cok--;
        }
        return cok;
    }

    public void Click()
    {
        // GameObject.Find returns null when no active object is named "GI", and then this line
        // throws, as it also does when the object lacks an AutoSaveScript.
        GameObject.Find("GI").GetComponent<AutoSaveScript>().Save(true);
    }
}
