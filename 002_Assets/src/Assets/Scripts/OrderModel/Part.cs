using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Деталь заказа: размеры, количество, кромка и пазы, координаты каждого экземпляра на картах.
/// </summary>
[System.Serializable]
public class Part
{
    public int Npart;
    public string Name = "";
    public string _length = "";
    public string _width = "";
    public int Length_U;
    public int Width_U;
    public long Sq_U;
    public int Amount;
    public bool Turn;
    public bool editTurn;
    public bool PP;
    public Color color = Color.white;
    public int nPlased;
    public int i1;

    // Кромка по длинным сторонам / по ширине: 0 нет, 1 тип 1, 2 тип 1 с двух сторон, 3 тип 2, 4 тип 2 с двух сторон, 5 тип 1 и тип 2
    public int ELength;
    public int EWidth;
    // Паз: 0 нет, 1 с одной стороны, 2 с двух сторон
    public int ESlotsLength;
    public int ESlotsWidth;

    public List<Coord> Coords = new List<Coord>();

    /// <summary>
    /// Размер детали для распила (U): при включенной префуговке по каждой кромленой стороне
    /// минус толщина кромки плюс префуговка. Кромка по длине меняет ширину, по ширине - длину.
    /// </summary>
    public void GetSize_withProcessing_U(Order o, out int length_U, out int width_U)
    {
        length_U = Length_U + Sk_Utils.GetEdgingProcessing_U(o, EWidth);
        width_U = Width_U + Sk_Utils.GetEdgingProcessing_U(o, ELength);
    }

    public void GetSize_withProcessing_Str(Order o, out string length, out string width)
    {
        GetSize_withProcessing_U(o, out int length_U, out int width_U);
        length = length_U == Length_U ? _length : Sk_Utils.GetSize_from_U(length_U, o.parameters.Units);
        width = width_U == Width_U ? _width : Sk_Utils.GetSize_from_U(width_U, o.parameters.Units);
    }
}

/// <summary>
/// Положение одного экземпляра детали: лист (list &gt; 0) или обрезок (list = -id-2, nlist - номер экземпляра обрезка).
/// </summary>
[System.Serializable]
public class Coord
{
    public int list;
    public int nlist;
    public int X;
    public int Y;
    public bool isTurn;
    public bool onList;
    public bool Cutted;

    public Coord() { }

    public Coord(int list, int nlist, int X, int Y, bool onList)
    {
        this.list = list;
        this.nlist = nlist;
        this.X = X;
        this.Y = Y;
        this.onList = onList;
    }

    public Coord(int list, int nlist, int X, int Y, bool onList, bool isTurn, bool Cutted) : this(list, nlist, X, Y, onList)
    {
        this.isTurn = isTurn;
        this.Cutted = Cutted;
    }
}
