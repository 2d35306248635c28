/// <summary>
/// Разделы PDF-отчёта и режим цвета (COLOR_ALL, COLOR_GRAYSCALE, COLOR_BLACK_WHITE).
/// </summary>
[System.Serializable]
public class PDF_Setting
{
    public bool Results_Page = true;
    public bool Remnants_List = true;
    public bool Parts_List = true;
    public bool Parts_List_Edging = true;
    public bool Parts_List_Grooves = true;
    /// <summary>
    /// A bool field without an initializer starts as false. So these three CUT_SIZE sections are
    /// off in new settings, while the sections above start on.
    /// </summary>
    public bool CUT_SIZE_Parts_List;
    public bool CUT_SIZE_Parts_List_Edging;
    public bool CUT_SIZE_Parts_List_Grooves;
    public bool Cutting_Layouts = true;
    public bool Cutting_Layouts_Edging = true;
    public bool Cutting_Layouts_Grooves = true;
    public bool Cutting_Layouts_Description = true;
    public bool Cutting_Layouts_Rests = true;
    public bool Cutting_Layouts_Rests_Sizes = true;
    /// <summary>
    /// Starts in full color. The class summary lists COLOR_GRAYSCALE and COLOR_BLACK_WHITE as the
    /// other modes.
    /// </summary>
    public int PDF_Color = Constants.COLOR_ALL;
}

/// <summary>
/// Настройки типа кромки: префуговка и свес (значения строкой в единицах заказа).
/// </summary>
[System.Serializable]
public class Edging_Settings
{
    public bool PreMilling;
    /// <summary>
    /// These values are kept as strings in the order's units, with "0" as the starting text.
    /// </summary>
    public string PreMilling_value = "0";
    public bool OverHang;
    public string OverHang_value = "0";
    public bool OverHang_TwoEnds;
}

/// <summary>
/// Коды единиц измерения.
/// </summary>
public static class M_Epsilon
{
    /// <summary>
    /// These are const aliases of the Constants unit codes. Their values are compiled into any code
    /// that uses them.
    /// </summary>
    public const int UNITS_MM = Constants.UNITS_MM;
    public const int UNITS_DI = Constants.UNITS_DECIMAL_INCHES;
    public const int UNITS_II = Constants.UNITS_IMPERIAL_INCHES;
    public const int UNITS_SM = Constants.UNITS_SANTIMETERS;
}

public static class WinTypes
{
    /// <summary>
    /// The enum has a single member whose value equals Constants.PARTS_WINDOW, so casting that
    /// constant to WinPartTypes gives MainWin_V1.
    /// </summary>
    public enum WinPartTypes
    {
        MainWin_V1 = Constants.PARTS_WINDOW
    }
}
