/*
 * Writes a text file of C# dictionary-initializer lines, one per key of bas in its key order. Each
 * value is taken from cont, with an empty string where cont lacks the key. The file name comes
 * from cont's k_this_language entry. Counts of written and missing keys are logged at the end.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using Newtonsoft.Json;

using System.IO;


public class Lng_Utils
{
    public void Convert(Dictionary<string, string> bas, Dictionary<string, string> cont)
    {
        //Путь к файлу
        string path = @"D:\LNG\" + cont.GetValueOrDefault("k_this_language") + "_lng.txt";
        string[] ks = bas.Keys.ToArray();
        Debug.Log("Количество ключей " + ks.Length);
        int missKeys = 0;
        int writedKeys = 0;
        StreamWriter sw = new FileInfo(path).CreateText();
        int maxKeySpace = 32;
        int maxValueSpace = 24;

        for (int i = 0; i < ks.Length; i++)
        {
            // Keys are padded with spaces to 32 characters; longer keys get no padding.
            int curSpace = maxKeySpace - ks[i].Length;
            string curSp = "";
            for (int k = 0; k < curSpace; k++)
            {
                curSp += " ";
            }


            if (cont.TryGetValue(ks[i], out string k_value))
            {
                Debug.Log(ks[i]);
                int curValueSpace = maxValueSpace - k_value.Length;
                string curTab = "";
                if (curValueSpace < 1)
                {
                    curTab = "\t";
                }
                else
                {
                    // The integer division happens before the float cast, so the rounding does
                    // nothing: a 10-character value gets 14 / 4 = 3 tabs. At least one tab is
                    // always written.
                    int curTabNumber = Mathf.RoundToInt((float) (curValueSpace / 4));
                    if (curTabNumber < 1) curTabNumber = 1;
                    for (int t = 0; t < curTabNumber; t++)
                    {
                        curTab += "\t";
                    }
                }


                string s = "\t\t{\"" + ks[i] + "\"," + curSp + "\"" + k_value + "\"}," + curTab + "// " + i;
                sw.WriteLine(s);
                writedKeys++;
            }
            else
            {
                string s = "\t\t{\"" + ks[i] + "\"," + curSp + "\"\"},\t\t// " + i;
                sw.WriteLine(s);
                writedKeys++;
                missKeys++;
                Debug.Log("Не найден ключ " + ks[i]);
            }
        }

        sw.Close();

        Debug.Log("Не найдено ключей " + missKeys);
        Debug.Log("Записано ключей " + writedKeys);
    }
}
