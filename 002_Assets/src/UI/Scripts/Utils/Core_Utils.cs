/*
 * Converts and validates sheet and part sizes across four unit types: MM, SM and DI take decimal
 * strings, and FI takes whole-plus-fraction inch strings such as "1 1/2". ConvertSize does the
 * string-to-string conversion between any two units. GetSize_in_U and GetSize_from_U go through it
 * to move between strings and an integer size, which is in tenths of a millimetre for MM and SM
 * and thousandths of an inch for DI and FI. Correct_Size cleans user input and proves it parses,
 * and Check_Size builds on it to compare against a limit. Default sheet sizes and the language
 * dictionary lookup also live here.
 */
using System.Collections.Generic;
using System.Globalization;
using System;
using UnityEngine;

/// <summary>
/// Utils functions container.
/// </summary>
public static class Core_Utils
{

    #region Size Converters

    /// <summary>
    /// Create integer value of size from string, and Dimension units
    /// </summary>
    /// <param name="Size">String with int or float value like 2750 or 2750,10</param>
    /// <param name="Units">Dimension units in which the size is recorded</param>
    /// <returns>Size in Âµ</returns>
    public static int GetSize_in_U(string Size, Dimensions_Units Units)
    {
        // The string "-1" is passed through as the integer -1 without parsing. Metric input is
        // first converted to millimetres and scaled by 10, and inch input to decimal inches and
        // scaled by 1000: "275" in SM becomes "2750" mm and then 27500, and "1 1/2" in FI becomes
        // "1.5" and then 1500. Unparseable text makes the parse throw, which Correct_Size relies
        // on to reject input; a null Size throws as well.
        int res;
        if (!Size.Equals("-1"))
        {
            if (Units == Dimensions_Units.MM || Units == Dimensions_Units.SM)
            {
                res = Mathf.RoundToInt(float.Parse(ConvertSize(Size, Units, Dimensions_Units.MM), CultureInfo.InvariantCulture.NumberFormat) * 10f);
            }
            else
                res = Mathf.RoundToInt(float.Parse(ConvertSize(Size, Units, Dimensions_Units.DI), CultureInfo.InvariantCulture.NumberFormat) * 1000f);

            return res;
        }
        else
            return -1;
    }

    /// <summary>
    /// Create string size value from integer (Âµ) value and Dimension units
    /// </summary>
    /// <param name="Size_U">Size in Âµ</param>
    /// <param name="Units">Dimension units in which the size is recorded</param>
    /// <returns></returns>
    public static string GetSize_from_U(int Size_U, Dimensions_Units Units)
    {
        // Inverse of GetSize_in_U with the same scale per unit: 27500 gives "2750" in MM and "275"
        // in SM, and 1500 gives "1.5" in DI and, after the DI to FI conversion, "1 1/2" in FI. An
        // unknown unit returns an empty string.
        string str_res = "";
        switch (Units)
        {
            case Dimensions_Units.MM:
                {
                    str_res = (Size_U / 10f).ToString(NumberFormatInfo.InvariantInfo);
                    break;
                }
            case Dimensions_Units.SM:
                {
                    str_res = (Size_U / 100f).ToString(NumberFormatInfo.InvariantInfo);
                    break;
                }
            case Dimensions_Units.DI:
                {
                    string str_size = (Size_U / 1000f).ToString(NumberFormatInfo.InvariantInfo);
                    str_res = str_size;
                    break;
                }
            case Dimensions_Units.FI:
                {
                    string str_size = (Size_U / 1000f).ToString(NumberFormatInfo.InvariantInfo);
                    str_res = ConvertSize(str_size, Dimensions_Units.DI, Dimensions_Units.FI);
                    break;
                }
        }

        return str_res;
    }

    /// <summary>
    /// Convert size  from Oldunits to NewUnits
    /// </summary>
    /// <param name="Size">Size to convert</param>
    /// <param name="oldUnits">Size measrement unit</param>
    /// <param name="newUnits">New measrement unit</param>
    /// <returns>Converted size as string</returns>
    public static string ConvertSize(string Size, Dimensions_Units oldUnits, Dimensions_Units newUnits)
    {
        // Input is normalised first: commas become dots and the first double quote is removed, so
        // "2750,5" and 12" both parse. Metric and decimal-inch targets are rounded away from zero
        // to 1 decimal for MM, 2 for SM and 3 for DI. Converting to the same unit returns the
        // normalised string unchanged, and a unit pair with no case returns an empty string.
        string result = "";
        NumberFormatInfo numberFormat = NumberFormatInfo.InvariantInfo;
        CultureInfo invariantCulture = CultureInfo.InvariantCulture;
        MidpointRounding mode = MidpointRounding.AwayFromZero;
        int decimals1 = 1;
        int decimals2 = 2;
        int decimals3 = 3;

        if(Size.IndexOf(',')!= -1)
        {
            Size = Size.Replace(',', '.');
        }

        if(Size.IndexOf("\"") != -1)
        {
            Size = Size.Remove(Size.IndexOf("\""), 1);
        }

        switch (oldUnits)
        {
            case Dimensions_Units.MM:
                switch (newUnits)
                {
                    case Dimensions_Units.MM:
                        result = Size;
                        break;
                    case Dimensions_Units.SM:
                        result = Math.Round(double.Parse(Size, invariantCulture.NumberFormat) / 10.0, decimals2, mode).ToString(numberFormat);
                        break;
                    case Dimensions_Units.DI:
                        // 25.4f is widened to double, so the divisor carries float precision; the
                        // result is still rounded to 3 decimals, so 2750 mm gives "108.268".
                        result = Math.Round(double.Parse(Size, invariantCulture.NumberFormat) / 25.4f, decimals3, mode).ToString(numberFormat);
                        break;
                    case Dimensions_Units.FI:
                        // Splits millimetres into whole inches plus a remainder in 64ths, rounded,
                        // then halves numerator and denominator while the numerator stays even.
                        // For example, 38.1 mm is 1 inch and 32/64, reduced through 16/32, 8/16,
                        // 4/8 and 2/4 to "1 1/2". A remainder of 0 gives just the whole number.
                        float di = float.Parse(Size, invariantCulture.NumberFormat);
                        int denominator = 64;
                        int numerator1 = (int)(di / 25.4f);
                        int numerator2 = Mathf.RoundToInt((float)((di - numerator1 * 25.4) / 25.4f * denominator));

                        if (numerator2 != 0)
                        {
                            bool IsDecimate = true;

                            while (IsDecimate)
                            {
                                if (numerator2 % 2 == 0 && numerator2 != 0)
                                {
                                    numerator2 /= 2;
                                    denominator /= 2;
                                }
                                else
                                    IsDecimate = false;
                            }

                            // The whole part is always written, so a size under one inch reads
                            // like "0 1/2".
                            result = numerator1.ToString() + " " + numerator2.ToString() + "/" + denominator.ToString();
                        }
                        else

                            result = numerator1.ToString();
                        break;
                }

                break;
            case Dimensions_Units.SM:
                switch (newUnits)
                {
                    case Dimensions_Units.MM:
                        result = Math.Round(double.Parse(Size, invariantCulture.NumberFormat) * 10.0, decimals1, mode).ToString(numberFormat);
                        break;
                    case Dimensions_Units.SM:
                        result = Size;
                        break;
                    case Dimensions_Units.DI:
                        result = Math.Round(float.Parse(Size, invariantCulture.NumberFormat) / 2.54f, decimals3, mode).ToString(numberFormat);
                        break;
                    case Dimensions_Units.FI:
                        // Builds the fraction the same way as the millimetre branch, except that
                        // the 64ths are cut off by the int cast rather than rounded.
                        float sm = float.Parse(Size, invariantCulture.NumberFormat);
                        int denominator = 64;
                        int numerator1 = (int)(sm / 2.54f);
                        int numerator2 = (int)((sm - numerator1 * 2.54f) / 2.54f * denominator);

                        if (numerator2 != 0)
                        {
                            bool IsDecimate = true;
                            
                            while (IsDecimate)
                            {
                                if (numerator2 % 2 == 0 && numerator2 != 0)
                                {
                                    numerator2 /= 2;
                                    denominator /= 2;
                                }
                                else
                                    IsDecimate = false;
                            }

                            result = numerator1.ToString() + " " + numerator2.ToString() + "/" + denominator.ToString();
                        }
                        else
                            result = numerator1.ToString();
                        break;
                }

                break;
            case Dimensions_Units.DI:
                switch (newUnits)
                {
                    case Dimensions_Units.MM:
                        result = Math.Round(float.Parse(Size, invariantCulture.NumberFormat) * 25.4f, decimals1, mode).ToString(numberFormat);
                        break;
                    case Dimensions_Units.SM:
                        result = Math.Round(double.Parse(Size, invariantCulture.NumberFormat) * 2.54f, decimals2, mode).ToString(numberFormat);
                        break;
                    case Dimensions_Units.DI:
                        result = Size;
                        break;
                    case Dimensions_Units.FI:
                        float inches = float.Parse(Size, invariantCulture.NumberFormat);
                        int denominator = 64;
                        // Whole inches are truncated and the remainder is rounded to the nearest
                        // 64th with the default to-even midpoint rule, then reduced: "2.375" gives
                        // 2 and 24/64, reduced to "2 3/8". When the remainder rounds to 0, the
                        // input string is returned as given, so "2.0" stays "2.0".
                        int numerator1 = (int)Math.Truncate(inches);
                        int numerator2 = (int)Math.Round((inches - numerator1) * denominator);

                        if(numerator2 == 0)
                        {
                            result = Size;
                            break;
                        }
                        else
                        {
                            bool IsDecimate = true;

                            while(IsDecimate)
                            {
                                if (numerator2 % 2 == 0 && numerator2 != 0)
                                {
                                    numerator2 /= 2;
                                    denominator /= 2;
                                }
                                else
                                    IsDecimate = false;
                            }

                            result = numerator1.ToString() + " " + numerator2.ToString() + "/" + denominator.ToString();
                            break;
                        }
                }
                break;
            case Dimensions_Units.FI:
                switch (newUnits)
                {
                    case Dimensions_Units.MM:
                        // Accepts the "W", "W N/D", "N/D" and "W " forms. The whole part is read
                        // from before the space only when at least three characters, enough for a
                        // fraction like "1/2", follow it. A trailing space is dropped and the rest
                        // is read as whole inches. The numerator starts after the space, or at
                        // index 0 when there is none. Whole and fraction are each converted and
                        // rounded to 2 decimals, then summed to 1 decimal: "1 1/2" gives 25.4 +
                        // 12.7 = "38.1".
                        float wholeMM = 0.0f;
                        float fractionMM = 0.0f;

                        if (Size.IndexOf(" ") != -1 && Size.IndexOf(" ") < Size.Length - 3)
                        {
                            wholeMM = (float)Math.Round(float.Parse(Size.Substring(0, Size.IndexOf(" ")), invariantCulture.NumberFormat) * 25.4f, 2, mode);
                        }

                        if (Size.IndexOf(" ") == -1 && Size.IndexOf("/") == -1)
                        {
                            wholeMM = (float)Math.Round(float.Parse(Size, NumberFormatInfo.InvariantInfo) * 25.4f, 2, mode);
                        }

                        if (Size.IndexOf(" ") != -1 && Size.IndexOf(" ") == Size.Length - 1)
                        {
                            Size = Size.Remove(Size.IndexOf(" "), 1);
                            wholeMM = (float)Math.Round(float.Parse(Size, NumberFormatInfo.InvariantInfo) * 25.4f, 2, mode);
                        }

                        if (Size.IndexOf("/") != -1)
                        {
                            float numeratorMM = float.Parse(Size.Substring(Size.IndexOf(" ") + 1, Size.IndexOf("/") - Size.IndexOf(" ") - 1));
                            float denominatorMM = float.Parse(Size.Substring(Size.IndexOf("/") + 1, Size.Length - Size.IndexOf("/") - 1));
                            fractionMM = (float)Math.Round(numeratorMM / denominatorMM * 25.4f, 2, mode);
                        }

                        float d1 = fractionMM + wholeMM;
                        result = Math.Round(d1, decimals1, mode).ToString(numberFormat);
                        break;
                    case Dimensions_Units.SM:
                        // Uses the same parsing as the millimetre branch with 2.54 per inch and
                        // the sum rounded to 2 decimals: "1 1/2" gives 2.54 + 1.27 = "3.81".
                        float wholeSM = 0.0f;
                        float d2 = 0.0f;

                        if(Size.IndexOf(" ") != -1 && Size.IndexOf(" ") < Size.Length - 3)
                        {
                            wholeSM = (float)Math.Round(float.Parse(Size.Substring(0, Size.IndexOf(" ")), invariantCulture.NumberFormat) * 2.54f, 2, mode);
                        }

                        if (Size.IndexOf(" ") == -1 && Size.IndexOf("/") == -1)
                        {
                            wholeSM = (float)Math.Round(float.Parse(Size, NumberFormatInfo.InvariantInfo) * 2.54f, 2, mode);
                        }

                        if (Size.IndexOf(" ") != -1 && Size.IndexOf(" ") == Size.Length - 1)
                        {
                            Size = Size.Remove(Size.IndexOf(" "), 1);
                            wholeSM = (float)Math.Round(float.Parse(Size, NumberFormatInfo.InvariantInfo) * 2.54f, 2, mode);
                        }

                        if (Size.IndexOf("/") != -1)
                        {
                            float numeratorSM = float.Parse(Size.Substring(Size.IndexOf(" ") + 1, Size.IndexOf("/") - Size.IndexOf(" ") - 1));
                            float denominatorSM = float.Parse(Size.Substring(Size.IndexOf("/") + 1, Size.Length - Size.IndexOf("/") - 1));
                            d2 = (float)Math.Round(numeratorSM / denominatorSM * 2.54f, 2, mode);
                        }

                        d2 = (float)Math.Round(d2 + wholeSM, decimals2, mode);
                        result = d2.ToString(numberFormat);
                        break;
                    case Dimensions_Units.DI:
                        // Anything from a second double quote onward is cut off, since the first
                        // one was already removed above.
                        if(Size.IndexOf("\"") != -1)
                        {
                            Size = Size.Remove(Size.IndexOf("\""));
                        }

                        float wholeDI = 0.0f;
                        float fractionDI = 0.0f;

                        if (Size.IndexOf(" ") != -1)
                        {
                            wholeDI = float.Parse(Size.Substring(0, Size.IndexOf(" ")), NumberFormatInfo.InvariantInfo);
                        }
                        else if (Size.IndexOf("/") == -1)
                            wholeDI = float.Parse(Size, NumberFormatInfo.InvariantInfo);

                        // The fraction is rounded to 3 decimals and added only when it is at least
                        // 0.001: "1 1/2" gives "1.5" and "1/3" gives "0.333". A whole number alone
                        // is returned as parsed.
                        if (Size.IndexOf("/") != -1)
                        {
                            int numeratorDI = int.Parse(Size.Substring(Size.IndexOf(" ") + 1, Size.IndexOf("/") - Size.IndexOf(" ") - 1));
                            int denominatorDI = int.Parse(Size.Substring(Size.IndexOf("/") + 1, Size.Length - Size.IndexOf("/") - 1));
                            fractionDI = (float)Math.Round((float)numeratorDI / denominatorDI, decimals3, MidpointRounding.AwayFromZero);
                        }

                        if((int)(fractionDI * 1000) > 0)
                        {
                            result = (wholeDI + fractionDI).ToString(NumberFormatInfo.InvariantInfo);
                        }
                        else
                        {
                            result = wholeDI.ToString(NumberFormatInfo.InvariantInfo);
                        }

                        break;
                    case Dimensions_Units.FI:
                        result = Size;
                        break;
                }
                break;
        }

        return result;
    }

    #endregion

    #region Sheet Size Check

    /// <summary>
    /// Checking the size string for correctness, if the string is correct - returns the string in the correct form, taking into account units of measurement (inches in the form of a fraction?) if it is not correct, returns STRING_ERROR and Invalid String
    /// </summary>
    /// <param name="Size">string with chheck</param>
    /// <param name="Units">Dimensions_Units</param>
    /// <param name="Error">STRING_ERRORS</param>
    /// <returns>corrected size string</returns>
    public static string Correct_Size(string Size, Dimensions_Units Units, out STRING_ERRORS Error)
    {
        // Cleans a typed size and proves it is usable by running GetSize_in_U on the cleaned
        // string; any exception there marks it INVALID_STRING. The cleaned string is returned only
        // on success; otherwise the original input comes back unchanged. Null or empty input
        // returns STRING_IS_EMPTY_OR_NULL without any parsing.
        string resCorrectSize = Size;
        Error = STRING_ERRORS.STRING_OK;

        if (String.IsNullOrEmpty(resCorrectSize))
        {
            Error = STRING_ERRORS.STRING_IS_EMPTY_OR_NULL;
            return Size;
        }

        try
        {
            if (resCorrectSize.IndexOf("\"") != -1)
            {
                resCorrectSize = resCorrectSize.Remove(resCorrectSize.IndexOf("\""), 1);
            }

            if (Units == Dimensions_Units.FI)
            {
                // Fractional inches keep exactly one space, between the whole part and the
                // fraction. A lone trailing space is dropped, leading spaces are removed and every
                // later space is deleted, so "  1   1 / 2" becomes "1 1/2".
                if (resCorrectSize.IndexOf(" ") != -1)
                {
                    if(resCorrectSize.Length == resCorrectSize.IndexOf(" ") + 1)
                    {
                        resCorrectSize = resCorrectSize.Remove(resCorrectSize.IndexOf(" "), 1);
                    }

                    if(resCorrectSize.IndexOf(" ") != -1)
                    {
                        for (int i = 0; i < resCorrectSize.Length; i++)
                        {
                            if (resCorrectSize[0].Equals(' '))
                            {
                                resCorrectSize = resCorrectSize.Remove(0, 1);
                            }
                            else
                                i = resCorrectSize.Length;
                        }

                        for (int i = resCorrectSize.IndexOf(" "); i < resCorrectSize.Length; i++)
                        {
                            if(resCorrectSize.IndexOf(" ") + 1 < resCorrectSize.Length)
                            {
                                if (resCorrectSize[resCorrectSize.IndexOf(" ") + 1].Equals(' '))
                                {
                                    resCorrectSize = resCorrectSize.Remove(resCorrectSize.IndexOf(" ") + 1, 1);
                                }
                                else
                                    i = resCorrectSize.Length;
                            }
                            else
                                i = resCorrectSize.Length;
                        }

                        for (int i = resCorrectSize.IndexOf(" ") + 1; i < resCorrectSize.Length; i++)
                        {
                            if (resCorrectSize[i].Equals(' '))
                            {
                                resCorrectSize = resCorrectSize.Remove(i, 1);
                                i--;
                            }

                        }

                        if(resCorrectSize.Length == resCorrectSize.LastIndexOf(" ") + 1)
                        {
                            resCorrectSize = resCorrectSize.Remove(resCorrectSize.LastIndexOf(" "), 1);
                        }
                    }
                }

                // The return value is discarded; the call is made only so that a malformed string
                // throws into the catch below.
                GetSize_in_U(resCorrectSize, Units);
            }
            else
            {
                // Decimal units lose every space, turn commas into dots and drop a trailing dot.
                // The filter then keeps digits and the first dot only: before that dot any other
                // character is removed, and after it every non-digit, further dots included. So "2
                // 750,5 mm" becomes "2750.5", "12.3.4" becomes "12.34", and a minus sign is
                // stripped.
                if (resCorrectSize.IndexOf(" ") != -1)
                {
                    for (int i = 0; i < resCorrectSize.Length; i++)
                    {
                        if (resCorrectSize[i].Equals(' '))
                        {
                            resCorrectSize = resCorrectSize.Remove(i, 1);
                            i--;
                        }
                    }
                }

                if (resCorrectSize.IndexOf(',') != -1)
                {
                    resCorrectSize = resCorrectSize.Replace(',', '.');
                }

                if (resCorrectSize.IndexOf('.') != -1 && resCorrectSize.Length == (resCorrectSize.IndexOf('.') + 1))
                {
                    resCorrectSize = resCorrectSize.Remove(resCorrectSize.IndexOf('.'), 1);
                }

                bool TheSecondPointIsFinded = false;
                
                for (int i = 0; i < resCorrectSize.Length; i++)
                {
                    if(!TheSecondPointIsFinded)
                    {
                        if (!Char.IsNumber(resCorrectSize[i]) && !(resCorrectSize[i].Equals('.')))
                        {
                            resCorrectSize = resCorrectSize.Remove(i, 1);
                            i--;
                            continue;
                        }

                        if (resCorrectSize[i].Equals('.'))
                        {
                            TheSecondPointIsFinded = true;
                        }
                    }
                    else
                    {
                        if (!Char.IsNumber(resCorrectSize[i]))
                        {
                            resCorrectSize = resCorrectSize.Remove(i, 1);
                            i--;
                        }
                    }
                }

                GetSize_in_U(resCorrectSize, Units);
            }
        }
        catch(Exception e)
        {
            // The exception is logged with the partly cleaned string, not the original input.
            Debug.Log("Correct Size Error Size = " + resCorrectSize + "\n" + e.ToString());
            Error = STRING_ERRORS.INVALID_STRING;
        }

        if (Error == STRING_ERRORS.STRING_OK)
        {
            return resCorrectSize;
        }
        else
            return Size;
    }

    /// <summary>
    /// Checking the size for correctness, size-corrected string if not - size_Error
    /// </summary>
    /// <param name="Size">string with size</param>
    /// <param name="Units">Dimensions_Units</param>
    /// <param name="MaxLimit_U">max Limit</param>
    /// <param name="Error">SIZE_ERRORS</param>
    /// <returns></returns>
    public static string Check_Size(string Size, Dimensions_Units Units, int MaxLimit_U, out SIZE_ERRORS Error)
    {
        // Runs Correct_Size first and maps its string error to a size error; only a parseable
        // string is measured. MaxLimit_U must be on the same integer scale that GetSize_in_U
        // returns for these units: tenths of a millimetre for MM and SM, or thousandths of an inch
        // for DI and FI. A size equal to the limit still counts as SIZE_OK. The cleaned string is
        // returned when cleaning succeeded, otherwise the original.
        Error = SIZE_ERRORS.SIZE_OK;
        Size = Correct_Size(Size, Units, out STRING_ERRORS Str_Error);

        switch (Str_Error)
        {
            case STRING_ERRORS.STRING_IS_EMPTY_OR_NULL:
                {
                    Error = SIZE_ERRORS.SIZE_IS_EMPTY_OR_NULL;
                    break;
                }
            case STRING_ERRORS.INVALID_STRING:
                {
                    Error = SIZE_ERRORS.INVALID_SIZE;
                    break;
                }
            case STRING_ERRORS.STRING_OK:
                {
                    try
                    {
                        if (GetSize_in_U(Size, Units) <= MaxLimit_U)
                        {
                            Error = SIZE_ERRORS.SIZE_OK;
                        }
                        else
                            Error = SIZE_ERRORS.SIZE_IS_BIGGER;
                    }
                    catch
                    {
                        Error = SIZE_ERRORS.INVALID_SIZE;
                    }
                    break;
                }

        }

        return Size;
    }

    #endregion

    #region Sheet/Strip Default Size Service

    /// <summary>
    /// Set string values of default sheet sizes
    /// for different types of dimension units
    /// </summary>
    /// <param name="units">Dimensions_Units</param>
    /// <param name="defLength">length</param>
    /// <param name="defWidth">width</param>
    /// <param name="defPadding">padding</param>
    /// <param name="defBlade">blade</param>
    public static void Get_Default_Sheet_Size(Dimensions_Units units, out string defLength, out string defWidth, out string defPadding, out string defBlade)
    {
        // Starts from the millimetre values, so a unit value with no case still gets a complete
        // set. Each unit has its own literal numbers, and the FI padding and blade are fractions
        // that the FI parsing in ConvertSize accepts.
        defLength = "2750";
        defWidth = "1830";
        defPadding = "10";
        defBlade = "4";

        switch (units)
        {
            case Dimensions_Units.MM:
                {
                    defLength = "2750";
                    defWidth = "1830";
                    defPadding = "10";
                    defBlade = "4";
                    break;
                }
            case Dimensions_Units.SM:
                {
                    defLength = "275";
                    // Centimetre values are the millimetre ones divided by 10.
                    defWidth = "183";
                    defPadding = "1";
                    defBlade = "0.4";
                    break;
                }
            case Dimensions_Units.DI:
                {
                    defLength = "100";
                    defWidth = "75";
                    defPadding = "0.5";
                    defBlade = "0.15";
                    break;
                }
            case Dimensions_Units.FI:
                {
                    defLength = "100";
                    defWidth = "75";
                    defPadding = "1/2";
                    defBlade = "1/8";
                    break;
                }
        }
    }

    public static Dictionary<string,string> Get_Dictionary(string LNG)
    {
        // Matches the language code exactly and case-sensitively; any other code, null included,
        // falls back to the English dictionary. Some codes and dictionary names differ, such as
        // NED and CHZ, so the mapping here is the reference for which code selects which
        // dictionary.
        switch (LNG)
        {
            case "RUS":
                {
                    return Languages.RUS_;
                }
            case "ENG":
                {
                    return Languages.ENG_;
                }
            case "POR":
                {
                    return Languages.POR_;
                }
            case "SPN":
                {
                    return Languages.SPN_;
                }
            case "GER":
                {
                    return Languages.GER_;
                }
            case "FRN":
                {
                    return Languages.FRN_;
                }
            case "NED":
                {
                    return Languages.HOL_;
                }
            case "CHZ":
                {
                    return Languages.CZH_;
                }
            case "BLG":
                {
                    return Languages.BLG_;
                }
            case "TRK":
                {
                    return Languages.TRK_;
                }
            case "IZR":
                {
                    return Languages.IZR_;
                }
            case "UZB":
                {
                    return Languages.UZB_;
                }
            case "UKR":
                {
                    return Languages.UKR_;
                }
            case "POL":
                {
                    return Languages.POL_;
                }
            case "ARM":
                {
                    return Languages.ARM_;
                }
            case "ITL":
                {
                    return Languages.ITL_;
                }
            case "IRN":
                {
                    return Languages.IRN_;
                }
            case "HNG":
                {
                    return Languages.HNG;
                }
            default:
                {
                    return Languages.ENG_;
                }
        }
    }
    #endregion
}
