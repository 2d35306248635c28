/*
 * Holds one column's template for a row: its cell type, its width, and the prefab that gets
 * instantiated.
 */
using UnityEngine;

public class TableCellOptions 
{
    public CellType Type;
    public float Width;
    public GameObject Prefab;

    public TableCellOptions(CellType type, float width, GameObject CellPrefab) 
    { 
        Type = type;
        Width = width; 
        Prefab = CellPrefab;
    }

}
