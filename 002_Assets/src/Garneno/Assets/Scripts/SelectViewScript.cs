/*
 * Holds a row index and a column index, each starting at -1.
 */
using UnityEngine;

public class SelectViewScript : MonoBehaviour
{
    public int Row_Index = -1;
    public int Col_Index =-1;
}
