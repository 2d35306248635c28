using System.Collections.Generic;

/// <summary>
///     Обрезок с деталями и кусками для вывода в PDF
/// </summary>
public class ChSheet
{
    public int ID;
    public int Qty;
    public List<OldModel.ChPart> Parts;
    public List<OldModel.ChPart> NSnips;
}
