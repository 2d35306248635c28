/*
 * Holds one row of part data: a name, the size values as strings, an integer amount and a
 * material, all set together by the constructor.
 */
using UnityEngine;
public class P100_Data
{
    public string Name = "";
    public string Length = "";
    public string EL = "";
    public string Width = "";
    public string EW = "";
    public string Thick = "";
    public int Amount;
    public string Material = "";

    public P100_Data(string name, string length, string eL, string width, string eW, string thick, int amount, string material)
    {
        Name = name;
        Length = length;
        EL = eL;
        Width = width;
        EW = eW;
        Thick = thick;
        Amount = amount;
        Material = material;
    }
}
