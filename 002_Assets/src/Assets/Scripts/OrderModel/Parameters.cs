/// <summary>
/// Параметры раскроя заказа: размеры как введены (строки в единицах заказа) и во внутренних единицах U.
/// </summary>
[System.Serializable]
public class Parameters
{
    public int Units = Constants.UNITS_MM;

    public string _ListLength = "";
    public string _ListWidth = "";
    public string _Blade = "";
    public string _Padding = "";

    public int ListLength_U;
    public int ListWidth_U;
    public int Blade_U;
    public int Padding_U;

    // 1 - по длине, 2 - по ширине, 3 - оптимальный
    public int Algoritm = Constants.ALGORITM_LENGTH;
    // Угол начала раскроя (LEFT_UP...RIGHT_DOWN)
    public int StartPoint = Constants.LEFT_UP;
    public Stripes_Sorting StripesSorting;
    public bool SnipsCutFirst;

    public int View_Color = Constants.COLOR_ALL;
    public bool ColorON = true;

    public int ActiveSheet;
    public int ActiveEditSheet;
    public bool EditCutDirection;

    // Кромка: толщина и название
    public string Edging1 = "";
    public string Edging2 = "";
    public string Edging1Note = "";
    public string Edging2Note = "";

    // Паз
    public string Slot_Width = "";
    public string Slot_Offset = "";
    public string Slot_Deep = "";
}
