using System.Collections.Generic;

/// <summary>
/// Заказ (проект): шапка, параметры раскроя, детали, обрезки и результаты раскроя.
/// </summary>
[System.Serializable]
public class Order
{
    // Шапка заказа
    public string _Order = "";
    public string Customer = "";
    public string Manager = "";
    public string Material = "";
    public string Thickness = "";
    public string Date = "";
    public string ReadyDate = "";
    public string Info = "";
    public string FileName = "";

    public Parameters parameters = new Parameters();

    public List<Part> Parts = new List<Part>();
    // Обрезки со склада
    public List<Snip> Snips = new List<Snip>();
    // Свободные куски на раскроенных листах и обрезках
    public List<Snip> NSnips = new List<Snip>();

    // Карты распила листов и обрезков
    public List<OldModel.CSheet> cutSheets;
    public List<OldModel.CSheet> cutSnips;

    // Флаги изменений
    public bool ChangeParameters;
    public bool ChangeParts;
    public bool ChangeSnips;
    public bool ChangeEdging;
    public bool ChangeMaps;
    public bool Edited;

    // Результаты раскроя (площади в кв.м или кв.футах, длины в м или футах)
    public int PartsCount;
    public int PartsPlased;
    public float PartsSq;
    public float PartsSq_Processing;
    public int SheetCount;
    public float SheetSq;
    public float Sheets_Sq;
    public int SnipsCount;
    public int UsedSnipsCount;
    public float UsedSnipsSq;
    public float NSnips_Sq;
    public float Waste_Sq;
    public float Cuts_Length;
    public float Slots_Length;
    public int Slots_Count;
    public float Edging_Type1_Length;
    public float Edging_Type2_Length;
    public float Edging_Type1_Length_OH;
    public float Edging_Type2_Length_OH;
    public int Edging_Type1_Count;
    public int Edging_Type2_Count;

    // Минимальные размеры неразмещённых деталей (U)
    public int MinLength;
    public int MinWidth;

    // Сабля (подрезка)
    public bool Sable;
    public int Sable_U;
    public string Sable_Value = "";

    public PDF_Setting pdf = new PDF_Setting();
    public Edging_Settings Edging_1_Settings = new Edging_Settings();
    public Edging_Settings Edging_2_Settings = new Edging_Settings();

    public bool PRINTING_EXTERNAL;
}
