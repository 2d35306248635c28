/*
 * Holds private line fields, including a parent LLine link; the constructor sets none.
 */
using System.Collections.Generic;
using UnityEngine;

public class LLine
{
    private LLine Parent;
    private int PrCount;
    private List<int> Sizes;
    private int Remain;
    private int Total;
    private int[] co;
    public LLine()
    {
    }
}
