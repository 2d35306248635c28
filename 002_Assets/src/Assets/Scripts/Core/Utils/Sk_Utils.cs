/*
 * Order helpers that work in integer units U: a tenth of a millimetre for mm and cm, and a
 * thousandth of an inch for both inch codes, as GetFloat_from_U and GetLength show. They parse,
 * check and convert size strings, recompute an order in new units, and work out edging allowances
 * and overhangs, the order's totals, and the maps of sheets and cut offcuts. Size strings are the
 * stored values and the _U fields are derived from them, so a change of units rewrites both. The
 * results read the parts' Coord entries and the NSnips list, and ClearCuttingInfo resets them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GarneNo.Core.Utils;
using OldModel;
using UnityEngine;

/// <summary>
/// Утилиты заказа (Order): размеры и единицы (коды 1 мм, 2 дюйм, 3 дробный дюйм, 4 см), результаты раскроя, карты листов и обрезков.
/// Перевод размеров - через Core_Utils, подсчёты по деталям - через CutMethods.
/// </summary>
public static class Sk_Utils
{
    #region Размеры и единицы

    /// <summary>
    /// Unknown codes fall back to millimetres.
    /// </summary>
    private static Dimensions_Units GetUnits(int Units)
    {
        switch (Units)
        {
            case Constants.UNITS_DECIMAL_INCHES: return Dimensions_Units.DI;
            case Constants.UNITS_IMPERIAL_INCHES: return Dimensions_Units.FI;
            case Constants.UNITS_SANTIMETERS: return Dimensions_Units.SM;
            default: return Dimensions_Units.MM;
        }
    }

    private static bool isMetric(int Units)
    {
        return Units == Constants.UNITS_MM || Units == Constants.UNITS_SANTIMETERS;
    }

    public static int GetSize_in_U(string Size, int Units)
    {
        // An empty or null string gives 0 without calling Core_Utils.
        if (string.IsNullOrEmpty(Size)) return 0;
        return Core_Utils.GetSize_in_U(Size, GetUnits(Units));
    }

    public static string GetSize_from_U(int Size_U, int Units)
    {
        return Core_Utils.GetSize_from_U(Size_U, GetUnits(Units));
    }

    public static string ConvertSize(string Size, int oldUnits, int newUnits)
    {
        return Core_Utils.ConvertSize(Size, GetUnits(oldUnits), GetUnits(newUnits));
    }

    /// <summary>
    /// Размер в единицах заказа числом (дробные дюймы - десятичными).
    /// </summary>
    public static float GetFloat_from_U(int Size_U, int Units)
    {
        switch (Units)
        {
            // e.g. 12345 U gives 1234.5 mm.
            case Constants.UNITS_MM: return Size_U / 10f;
            case Constants.UNITS_SANTIMETERS: return Size_U / 100f;
            // Covers both inch codes, so fractional inches come out decimal; e.g. 1500 U gives
            // 1.5.
            default: return Size_U / 1000f;
        }
    }

    public static float GetFloat_from_Size(string Size, int Units)
    {
        return GetFloat_from_U(GetSize_in_U(Size, Units), Units);
    }

    public static int GetMaxLimit(int Units)
    {
        // The metric codes share one limit and the inch codes another, matching the two scales of
        // U.
        return isMetric(Units) ? Constants.MAX_LENGTH_LIMIT_MM_U : Constants.MAX_LENGTH_LIMIT_II_U;
    }

    /// <summary>
    /// Исправленная строка размера (лишние пробелы, запятая, символы); при ошибке - исходная строка.
    /// </summary>
    public static string Correct_String(string Size, int Units)
    {
        // The error is discarded here; callers that need it use Correct_Size.
        return Core_Utils.Correct_Size(Size, GetUnits(Units), out STRING_ERRORS Error);
    }

    public static string Correct_Size(string Size, int Units, out bool Error)
    {
        Size = Core_Utils.Correct_Size(Size, GetUnits(Units), out STRING_ERRORS Str_Error);
        Error = Str_Error != STRING_ERRORS.STRING_OK;
        return Size;
    }

    /// <summary>
    /// Проверка строки размера: Constants.SIZE_OK, SIZE_BIG (больше MaxLimit_U), SIZE_ERROR, SIZE_NULL (ноль), SIZE_EMPTY.
    /// </summary>
    public static int CheckString(string Size, int Units, int MaxLimit_U)
    {
        // Errors not mapped here fall through to the parsing below.
        Core_Utils.Check_Size(Size, GetUnits(Units), MaxLimit_U, out SIZE_ERRORS Error);
        switch (Error)
        {
            case SIZE_ERRORS.SIZE_IS_EMPTY_OR_NULL: return Constants.SIZE_EMPTY;
            case SIZE_ERRORS.INVALID_SIZE: return Constants.SIZE_ERROR;
            case SIZE_ERRORS.SIZE_IS_BIGGER: return Constants.SIZE_BIG;
        }
        int Size_U; // строка как введена (её и читают вызывающие)
        // A string that still fails to parse counts as an error rather than throwing.
        try { Size_U = GetSize_in_U(Size, Units); } catch { return Constants.SIZE_ERROR; }
        // Zero gives SIZE_NULL, and a negative value gives SIZE_ERROR.
        return Size_U > 0 ? Constants.SIZE_OK : Size_U == 0 ? Constants.SIZE_NULL : Constants.SIZE_ERROR;
    }

    /// <summary>
    /// Проверка значения обработки кромки (префуговка, свес) в единицах заказа, ноль допустим.
    /// </summary>
    public static bool CheckValue(Order o, string Value, out string Result)
    {
        // Result is the corrected string, so callers read the value in its cleaned form.
        Result = Correct_String(Value, o.parameters.Units);
        int check = CheckString(Result, o.parameters.Units, GetMaxLimit(o.parameters.Units));
        // Zero passes, so an edge setting of 0 is valid.
        return check == Constants.SIZE_OK || check == Constants.SIZE_NULL;
    }

    /// <summary>
    /// Индекс начала числа в конце имени ("Column12" -> 6).
    /// </summary>
    public static int GetNumberIndex(string Name)
    {
        // Walks back over the trailing digits; a name of only digits gives 0, and a name with none
        // gives its length.
        int i = Name.Length;
        while (i > 0 && char.IsDigit(Name[i - 1])) i--;
        return i;
    }

    private static string ConvertString(string Size, int oldUnits, int newUnits)
    {
        // Empty fields stay empty instead of being converted.
        if (string.IsNullOrEmpty(Size)) return Size;
        return ConvertSize(Size, oldUnits, newUnits);
    }

    /// <summary>
    /// Перевод заказа и списка листов в другие единицы. При смене системы (метрическая/дюймы) меняется U, карты раскроя сбрасываются.
    /// Листы - в единицах открытого заказа (sheetsUnits, GP.order), по умолчанию - в единицах заказа o.
    /// </summary>
    public static void ChangeUnits(Order o, List<Sheet> Sheets, int newUnits, out List<Sheet> newSheets, int? sheetsUnits = null)
    {
        int oldUnits = o.parameters.Units;
        Parameters P = o.parameters;

        newSheets = new List<Sheet>();
        for (int i = 0; i < Sheets.Count; i++)
        {
            // Sheets are converted even when the order's units stay the same, since they may be in
            // sheetsUnits.
            newSheets.Add(new Sheet(ConvertString(Sheets[i]._length, sheetsUnits ?? oldUnits, newUnits), ConvertString(Sheets[i]._width, sheetsUnits ?? oldUnits, newUnits)));
        }
        // When the units stay the same, nothing else changes.
        if (oldUnits == newUnits) return;

        P._ListLength = ConvertString(P._ListLength, oldUnits, newUnits);
        P._ListWidth = ConvertString(P._ListWidth, oldUnits, newUnits);
        P._Blade = ConvertString(P._Blade, oldUnits, newUnits);
        P._Padding = ConvertString(P._Padding, oldUnits, newUnits);
        P.Slot_Width = ConvertString(P.Slot_Width, oldUnits, newUnits);
        P.Slot_Offset = ConvertString(P.Slot_Offset, oldUnits, newUnits);
        P.Slot_Deep = ConvertString(P.Slot_Deep, oldUnits, newUnits);
        P.Units = newUnits;
        // The _U values are recomputed from the converted strings after Units is set, so they
        // match the new scale.
        P.ListLength_U = GetSize_in_U(P._ListLength, newUnits);
        P.ListWidth_U = GetSize_in_U(P._ListWidth, newUnits);
        P.Blade_U = GetSize_in_U(P._Blade, newUnits);
        P.Padding_U = GetSize_in_U(P._Padding, newUnits);

        o.Sable_Value = ConvertString(o.Sable_Value, oldUnits, newUnits);
        // An empty sable value keeps the old Sable_U.
        if (!string.IsNullOrEmpty(o.Sable_Value)) o.Sable_U = GetSize_in_U(o.Sable_Value, newUnits);
        Edging_Settings[] edgings = { o.Edging_1_Settings, o.Edging_2_Settings };
        foreach (Edging_Settings E in edgings)
        {
            E.PreMilling_value = ConvertString(E.PreMilling_value, oldUnits, newUnits);
            E.OverHang_value = ConvertString(E.OverHang_value, oldUnits, newUnits);
        }

        foreach (Part p in o.Parts)
        {
            p._length = ConvertString(p._length, oldUnits, newUnits);
            p._width = ConvertString(p._width, oldUnits, newUnits);
            // A part or offcut with an empty size keeps its old U values.
            if (string.IsNullOrEmpty(p._length) || string.IsNullOrEmpty(p._width)) continue;
            p.Length_U = GetSize_in_U(p._length, newUnits);
            p.Width_U = GetSize_in_U(p._width, newUnits);
            // The product is taken in long; e.g. two sizes of 50000 U give 2,500,000,000, which is
            // past the int range.
            p.Sq_U = (long)p.Length_U * p.Width_U;
        }
        foreach (Snip s in o.Snips)
        {
            s._length = ConvertString(s._length, oldUnits, newUnits);
            s._width = ConvertString(s._width, oldUnits, newUnits);
            if (string.IsNullOrEmpty(s._length) || string.IsNullOrEmpty(s._width)) continue;
            s.Length_U = GetSize_in_U(s._length, newUnits);
            s.Width_U = GetSize_in_U(s._width, newUnits);
            s.Sq_U = (long)s.Length_U * s.Width_U;
        }

        // Between metric and inch the scale of U changes, so the cutting results are cleared.
        // Within one system U keeps its scale, and only the free pieces' strings are rewritten
        // from their U values.
        if (isMetric(oldUnits) != isMetric(newUnits))
        {
            ClearCuttingInfo(o);
        }
        else
        {
            foreach (Snip s in o.NSnips)
            {
                s._length = GetSize_from_U(s.Length_U, newUnits);
                s._width = GetSize_from_U(s.Width_U, newUnits);
            }
        }
        // Flags the order's parameters as changed.
        o.ChangeParameters = true;
    }

    #endregion

    #region Кромка

    // Толщина кромки всегда в мм ("2", "0.4", "2 mm")
    private static int GetEdgingThickness_U(string Thickness, int Units)
    {
        // "mm" is stripped, and the rest is read as millimetres whatever the order's units.
        Thickness = Correct_String((Thickness ?? "").Replace("mm", ""), Constants.UNITS_MM);
        // An invalid or zero thickness counts as no thickness.
        if (CheckString(Thickness, Constants.UNITS_MM, Constants.MAX_LENGTH_LIMIT_MM_U) != Constants.SIZE_OK) return 0;
        if (isMetric(Units)) return GetSize_in_U(Thickness, Constants.UNITS_MM);
        // For inch orders the millimetre value is first converted to decimal inches; e.g. 25.4 mm
        // becomes 1 inch, or 1000 U.
        return GetSize_in_U(ConvertSize(Thickness, Constants.UNITS_MM, Constants.UNITS_DECIMAL_INCHES), Constants.UNITS_DECIMAL_INCHES);
    }

    // Припуск на одну кромленую сторону: префуговка минус толщина кромки (только при включенной префуговке)
    private static int GetEdgeSide_U(Order o, Edging_Settings E, string Thickness)
    {
        // There is no allowance unless pre-milling is enabled.
        if (E == null || !E.PreMilling) return 0;
        string value;
        int preMilling_U = CheckValue(o, E.PreMilling_value, out value) ? GetSize_in_U(value, o.parameters.Units) : 0;
        // e.g. pre-milling of 1 mm (10 U) and edging of 0.4 mm (4 U) give 6 U per side.
        return preMilling_U - GetEdgingThickness_U(Thickness, o.parameters.Units);
    }

    /// <summary>
    /// Изменение размера детали (U) от кромки со стороны с кодом EdgeCode (Part.ELength/EWidth).
    /// </summary>
    internal static int GetEdgingProcessing_U(Order o, int EdgeCode)
    {
        int type1, type2;
        // Codes outside 1..5 give no sides and so a result of 0.
        GetEdgeSides(EdgeCode, out type1, out type2);
        int result = 0;
        // Each side counts once, so code 2 doubles the type 1 allowance.
        if (type1 > 0) result += type1 * GetEdgeSide_U(o, o.Edging_1_Settings, o.parameters.Edging1);
        if (type2 > 0) result += type2 * GetEdgeSide_U(o, o.Edging_2_Settings, o.parameters.Edging2);
        return result;
    }

    // Количество сторон кромки типа 1 и 2: 1 - тип 1, 2 - тип 1 с двух сторон, 3 - тип 2, 4 - тип 2 с двух сторон, 5 - тип 1 и тип 2
    private static void GetEdgeSides(int EdgeCode, out int type1, out int type2)
    {
        // Both counts stay 0 for any code not listed.
        type1 = 0; type2 = 0;
        switch (EdgeCode)
        {
            case 1: type1 = 1; break;
            case 2: type1 = 2; break;
            case 3: type2 = 1; break;
            case 4: type2 = 2; break;
            case 5: type1 = 1; type2 = 1; break;
        }
    }

    /// <summary>
    /// Свесы кромки: включен ли и корректен ли свес, и его длина (U) на один кусок кромки (с двух концов - вдвое).
    /// </summary>
    public static void Get_Edgings_Overhangs(Order o, out bool OverHang_1, out int OverHang_1_U, out bool OverHang_2, out int OverHang_2_U)
    {
        Get_Edging_Overhang(o, o.Edging_1_Settings, out OverHang_1, out OverHang_1_U);
        Get_Edging_Overhang(o, o.Edging_2_Settings, out OverHang_2, out OverHang_2_U);
    }

    private static void Get_Edging_Overhang(Order o, Edging_Settings E, out bool OverHang, out int OverHang_U)
    {
        string value = "";
        // && short-circuits, so CheckValue runs only for a setting that is present and enabled.
        OverHang = E != null && E.OverHang && CheckValue(o, E.OverHang_value, out value);
        // e.g. an overhang of 20 mm (200 U) on both ends gives 400 U per piece.
        OverHang_U = OverHang ? GetSize_in_U(value, o.parameters.Units) * (E.OverHang_TwoEnds ? 2 : 1) : 0;
    }

    #endregion

    #region Результаты раскроя

    public static int GetPartsCount(Order o)
    {
        return CutMethods.GetPartsCount(o);
    }

    public static long GetPartsSq_U(Order o)
    {
        return CutMethods.GetPartsSq(o);
    }

    public static long GetPartsSq_U_Processing(Order o)
    {
        long Sq = 0;
        foreach (Part p in o.Parts)
        {
            p.GetSize_withProcessing_U(o, out int L, out int W);
            // Each part's processed size counts Amount times, summed in long.
            Sq += (long)L * W * p.Amount;
        }
        return Sq;
    }

    public static float GetSq_in_KV_M(long Sq_U)
    {
        return CalcUtils.Get_SQ(Sq_U, Dimensions_Units.MM);
    }

    public static float GetSq_in_SQ_Feet(long Sq_U)
    {
        return CalcUtils.Get_SQ(Sq_U, Dimensions_Units.DI);
    }

    /// <summary>
    /// Square metres for metric orders, square feet otherwise.
    /// </summary>
    private static float GetSq(Order o, long Sq_U)
    {
        return isMetric(o.parameters.Units) ? GetSq_in_KV_M(Sq_U) : GetSq_in_SQ_Feet(Sq_U);
    }

    // Длина из U в метры или футы
    private static float GetLength(Order o, long Length_U)
    {
        // Metric uses 10000 U to the metre; inch uses 1000 U to the inch and 12 inches to the
        // foot, rounded to 3 places; e.g. 25000 U is 2.5 m and 24000 U is 2 ft.
        return (float)Math.Round(isMetric(o.parameters.Units) ? Length_U / 10000d : Length_U / 1000d / 12d, 3);
    }

    public static float Get_PV_ScK(float LL, float LW)
    {
        return CalcUtils.Get_PV_ScK((int)LL, (int)LW);
    }

    /// <summary>
    /// Процент заполнения: "85.3 %".
    /// </summary>
    public static string GetFilling(float PartsSq, float SheetSq)
    {
        // A sheet area of zero or less gives "0 %" instead of a division by it.
        if (SheetSq <= 0) return "0 %";
        // The invariant culture keeps the point as the separator; e.g. 8.53 of 10 gives "85.3 %".
        return Math.Round(PartsSq / SheetSq * 100f, 1).ToString(NumberFormatInfo.InvariantInfo) + " %";
    }

    /// <summary>
    /// Сброс раскроя: детали не размещены, обрезки не распилены, свободных кусков и карт нет.
    /// </summary>
    public static void ClearCuttingInfo(Order o)
    {
        // The free pieces, counts and stored maps go first; then every part copy and offcut is
        // marked as unused.
        o.NSnips.Clear();
        o.PartsPlased = 0;
        o.SheetCount = 0;
        o.UsedSnipsCount = 0;
        o.cutSheets = null;
        o.cutSnips = null;
        foreach (Part p in o.Parts)
        {
            p.nPlased = 0;
            foreach (Coord c in p.Coords)
            {
                // -1 for list, nlist and position marks a copy as not placed.
                c.list = -1;
                c.nlist = -1;
                c.X = -1;
                c.Y = -1;
                c.isTurn = false;
                c.onList = false;
                c.Cutted = false;
            }
        }
        foreach (Snip s in o.Snips)
        {
            s.nCutted = 0;
            s.nDrawed = 0;
        }
    }

    /// <summary>
    /// Итоги заказа по размещённым деталям: количества, площади (кв.м / кв.футы), длины реза, кромки и пазов (м / футы).
    /// </summary>
    public static void GetResultsOrder(Order o)
    {
        Parameters P = o.parameters;
        long placedSq_U = 0, cuts_U = 0;
        long edging1_U = 0, edging2_U = 0, slots_U = 0;
        int edging1_Count = 0, edging2_Count = 0, slots_Count = 0;
        // Recounted from the Coords below.
        o.PartsPlased = 0;
        foreach (Part p in o.Parts)
        {
            // Only the first Amount copies count, and none past the end of Coords.
            for (int j = 0; j < p.Amount && j < p.Coords.Count; j++)
            {
                if (!p.Coords[j].onList) continue;
                o.PartsPlased++;
                p.GetSize_withProcessing_U(o, out int L, out int W);
                placedSq_U += (long)L * W;
                // Each placed part adds its processed length plus width to the cut length.
                cuts_U += L + W;
            }
            int t1, t2;
            GetEdgeSides(p.ELength, out t1, out t2);
            // Edging is totalled over the whole Amount, placed or not; e.g. ELength 2 on a 5000 U
            // part with Amount 3 adds 30000 U and 6 pieces to type 1.
            edging1_U += (long)p.Length_U * t1 * p.Amount; edging1_Count += t1 * p.Amount;
            edging2_U += (long)p.Length_U * t2 * p.Amount; edging2_Count += t2 * p.Amount;
            GetEdgeSides(p.EWidth, out t1, out t2);
            edging1_U += (long)p.Width_U * t1 * p.Amount; edging1_Count += t1 * p.Amount;
            edging2_U += (long)p.Width_U * t2 * p.Amount; edging2_Count += t2 * p.Amount;
            // Паз: 1 - с одной стороны, 2 - с двух
            slots_U += ((long)p.Length_U * p.ESlotsLength + (long)p.Width_U * p.ESlotsWidth) * p.Amount;
            slots_Count += (p.ESlotsLength + p.ESlotsWidth) * p.Amount;
        }

        long usedSnipsSq_U = 0;
        foreach (Snip s in o.Snips)
        {
            usedSnipsSq_U += (long)s.Length_U * s.Width_U * s.nCutted;
        }
        // The area of one sheet from the order's sheet size, multiplied below by SheetCount.
        long sheetSq_U = (long)P.ListLength_U * P.ListWidth_U;

        o.PartsCount = GetPartsCount(o);
        o.PartsSq = GetSq(o, GetPartsSq_U(o));
        o.PartsSq_Processing = GetSq(o, GetPartsSq_U_Processing(o));
        o.SheetSq = GetSq(o, sheetSq_U);
        o.Sheets_Sq = GetSq(o, sheetSq_U * o.SheetCount);
        o.UsedSnipsSq = GetSq(o, usedSnipsSq_U);
        o.NSnips_Sq = GetSq(o, CutMethods.GetNSnipsSq(o));
        // Waste is the area of the sheets and cut offcuts, less the placed parts and the free
        // pieces.
        o.Waste_Sq = (float)Math.Round(o.Sheets_Sq + o.UsedSnipsSq - GetSq(o, placedSq_U) - o.NSnips_Sq, 3);
        o.Cuts_Length = GetLength(o, cuts_U);

        bool oh_1, oh_2;
        int oh_1_U, oh_2_U;
        Get_Edgings_Overhangs(o, out oh_1, out oh_1_U, out oh_2, out oh_2_U);
        o.Edging_Type1_Length = GetLength(o, edging1_U);
        o.Edging_Type2_Length = GetLength(o, edging2_U);
        // The overhang adds its length once per edging piece; e.g. 20000 U in 4 pieces with a 400
        // U overhang is 21600 U, or 2.16 m.
        o.Edging_Type1_Length_OH = oh_1 ? GetLength(o, edging1_U + (long)oh_1_U * edging1_Count) : 0;
        o.Edging_Type2_Length_OH = oh_2 ? GetLength(o, edging2_U + (long)oh_2_U * edging2_Count) : 0;
        o.Edging_Type1_Count = edging1_Count;
        o.Edging_Type2_Count = edging2_Count;
        o.Slots_Length = GetLength(o, slots_U);
        o.Slots_Count = slots_Count;
    }

    #endregion

    #region Карты листов и обрезков

    public static int CreateNew_NSnip(Order o, int list, int nlist, int X, int Y, int length, int width)
    {
        return CutMethods.CreateNew_NSnip(o, list, nlist, X, Y, length, width);
    }

    public static int[] GetMaxLengthAndWidth(Order o)
    {
        Vector2 size = CutMethods.GetMaxLengthAndWidth(o);
        // The sizes are truncated to int.
        return new int[] { (int)size.x, (int)size.y };
    }

    // Детали и свободные куски на одном листе (list > 0) или экземпляре обрезка (list = -id-2, nlist)
    private static void GetMap(Order o, int list, int nlist, out List<ChPart> Parts, out List<ChPart> Snips)
    {
        Parts = new List<ChPart>();
        Snips = new List<ChPart>();
        for (int i = 0; i < o.Parts.Count; i++)
        {
            // Only the first Amount copies are looked at.
            for (int j = 0; j < o.Parts[i].Amount && j < o.Parts[i].Coords.Count; j++)
            {
                Coord c = o.Parts[i].Coords[j];
                // Sheets match by number alone; an offcut's list is not positive, so its copy
                // number nlist must match too.
                if (c.onList && c.list == list && (list > 0 || c.nlist == nlist))
                {
                    Parts.Add(new ChPart { iD = i, co = j, L = o.Parts[i].Length_U, W = o.Parts[i].Width_U, X = c.X, Y = c.Y, list = c.list, nlist = c.nlist, isTurn = c.isTurn });
                }
            }
        }
        // Free pieces come from NSnips, with their index as iD.
        for (int i = 0; i < o.NSnips.Count; i++)
        {
            Snip s = o.NSnips[i];
            if (s.list == list && (list > 0 || s.nlist == nlist))
            {
                Snips.Add(new ChPart { iD = i, L = s.Length_U, W = s.Width_U, X = s.X, Y = s.Y, list = s.list, nlist = s.nlist });
            }
        }
    }

    // Ключ раскладки для поиска одинаковых карт
    private static string GetMapKey(List<ChPart> Parts, List<ChPart> Snips)
    {
        List<string> keys = new List<string>();
        // Parts are keyed by order index, position and turn, and free pieces by size and position,
        // so equal pieces match wherever they come from.
        foreach (ChPart p in Parts) keys.Add("P" + p.iD + ":" + p.X + ":" + p.Y + ":" + p.isTurn);
        foreach (ChPart s in Snips) keys.Add("S" + s.L + ":" + s.W + ":" + s.X + ":" + s.Y);
        // Sorting makes the key independent of the order in which parts and pieces were listed.
        keys.Sort(string.CompareOrdinal);
        return string.Join(";", keys.ToArray());
    }

    // Добавляет карту; при Check одинаковые карты объединяются (Qty - их количество)
    private static void AddMap(bool Check, List<ChPart> Parts, List<ChPart> Snips, List<string> Keys, List<int> Qty, List<List<ChPart>> AllParts, List<List<ChPart>> AllSnips)
    {
        string key = GetMapKey(Parts, Snips);
        // Without Check, every map is added on its own with Qty 1.
        int index = Check ? Keys.IndexOf(key) : -1;
        if (index >= 0)
        {
            Qty[index]++;
            return;
        }
        Keys.Add(key);
        Qty.Add(1);
        AllParts.Add(Parts);
        AllSnips.Add(Snips);
    }

    /// <summary>
    /// Карты листов 1..SheetCount: детали и свободные куски каждой; при Check одинаковые листы объединены, CheckedQty - их количество.
    /// </summary>
    public static void GetCheckedSheets(Order o, bool Check, out List<int> CheckedQty, out List<List<ChPart>> CheckedParts, out List<List<ChPart>> CheckedSnips)
    {
        CheckedQty = new List<int>();
        CheckedParts = new List<List<ChPart>>();
        CheckedSnips = new List<List<ChPart>>();
        List<string> keys = new List<string>();
        // Sheets are numbered from 1, and nlist -1 is ignored because list is greater than 0.
        for (int list = 1; list <= o.SheetCount; list++)
        {
            GetMap(o, list, -1, out List<ChPart> parts, out List<ChPart> snips);
            AddMap(Check, parts, snips, keys, CheckedQty, CheckedParts, CheckedSnips);
        }
    }

    /// <summary>
    /// Карты распиленных обрезков: для каждого обрезка с nCutted &gt; 0 (SnipsIDs) - его карты по экземплярам 1..nCutted;
    /// при Check одинаковые объединены, SnipsQty - их количество.
    /// </summary>
    public static void GetCheckedSnips(Order o, bool Check, out List<int> SnipsIDs, out List<List<int>> SnipsQty, out List<List<List<ChPart>>> SnipsParts, out List<List<List<ChPart>>> SnipsSnips)
    {
        SnipsIDs = new List<int>();
        SnipsQty = new List<List<int>>();
        SnipsParts = new List<List<List<ChPart>>>();
        SnipsSnips = new List<List<List<ChPart>>>();
        for (int id = 0; id < o.Snips.Count; id++)
        {
            if (o.Snips[id].nCutted <= 0) continue;
            // Keys are kept per offcut, so only maps of the same offcut merge.
            List<string> keys = new List<string>();
            List<int> qty = new List<int>();
            List<List<ChPart>> parts = new List<List<ChPart>>();
            List<List<ChPart>> snips = new List<List<ChPart>>();
            for (int n = 1; n <= o.Snips[id].nCutted; n++)
            {
                // The offcut id is stored in list as -id-2, so id 0 becomes -2 and never equals
                // -1, the not-placed mark.
                GetMap(o, -id - 2, n, out List<ChPart> p, out List<ChPart> s);
                AddMap(Check, p, s, keys, qty, parts, snips);
            }
            SnipsIDs.Add(id);
            SnipsQty.Add(qty);
            SnipsParts.Add(parts);
            SnipsSnips.Add(snips);
        }
    }

    #endregion

    #region Разное

    public static Color GetPartNEWColor()
    {
        return CalcUtils.Get_Random_Color().GetColor();
    }

    /// <summary>
    /// Номер в начале строки "12_Имя": ID = 12, Name = "Имя"; без номера ID = -1, Name - вся строка.
    /// </summary>
    public static void GetID(string Value, out int ID, out string Name)
    {
        ID = -1;
        Name = Value ?? "";
        // An underscore at index 0 gives no number, since i must be positive.
        int i = Name.IndexOf('_');
        // e.g. "12_A_B" splits at the first underscore into ID 12 and Name "A_B", while "X_1"
        // keeps ID -1.
        if (i > 0 && int.TryParse(Name.Substring(0, i), out int id))
        {
            ID = id;
            Name = Name.Substring(i + 1);
        }
    }

    /// <summary>
    /// Номер заказа из настроек ("orderId"); Next - взять следующий и сохранить.
    /// </summary>
    public static int GetOrderId(bool Next)
    {
        // 0 when no id has been stored.
        int id = PlayerPrefs.GetInt("orderId", 0);
        // Next increments and stores the id, so a later call without Next returns the same new
        // value.
        if (Next)
        {
            id++;
            PlayerPrefs.SetInt("orderId", id);
        }
        return id;
    }

    #endregion
}
