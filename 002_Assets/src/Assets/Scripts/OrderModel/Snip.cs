using System.Collections.Generic;

/// <summary>
/// Обрезок со склада (Snips) или свободный кусок на раскроенном листе/обрезке (NSnips).
/// </summary>
[System.Serializable]
public class Snip
{
    public string _length = "";
    public string _width = "";
    public int Length_U;
    public int Width_U;
    public long Sq_U;
    public int Amount;
    // Обрезок с необрезанными краями (нужен отступ)
    public bool offcut;
    // Сколько экземпляров распилено / нарисовано
    public int nCutted;
    public int nDrawed;

    // Для NSnips: кусок заполнен (в него ничего не входит)
    public bool full;
    public int X;
    public int Y;
    public int list;
    public int nlist;
    public bool onList;

    public List<Coord> Coords = new List<Coord>();
}

/// <summary>
/// Размер стандартного листа из списка листов.
/// </summary>
[System.Serializable]
public class Sheet
{
    public string _length = "";
    public string _width = "";

    public Sheet() { }

    public Sheet(string length, string width)
    {
        _length = length;
        _width = width;
    }
}
