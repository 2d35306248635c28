/*
 * Converts sizes between the four Dimensions_Units modes and an integer internal unit, called U
 * here, and edits and validates the size text users type. GetSize_in_U and GetSize_from_U both go
 * through ConvertSize, which parses and formats plain decimal text and whole-plus-fraction FI
 * text. The area and length helpers scale U values. The Check_Input overloads grow a text value
 * one character at a time under per-unit digit limits; Correct_Size cleans finished text, and
 * Check_Size validates it by attempting a U conversion. The remaining helpers read or change parts
 * of a material: cut sizes with edging, colours, nesting info and turned cut parts.
 */
using GarneNo.Core.Lib;
using GarneNo.Core.Model;
using GarneNo.Core.Model.Options;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using GarneNo.Core.Cut;

namespace GarneNo.Core.Utils
{
    public static class CalcUtils
    {
        /// <summary>
        /// Divisor of 144 that Get_SQ applies for DI and FI, after it has divided the squared U
        /// count by one million.
        /// </summary>
        private const float SQ_FEET_KOEFICIENT = 12f * 12f;
        /// <summary>
        /// Starting denominator for FI fractions in ConvertSize. Each branch halves a local copy
        /// while the numerator is even, so the result comes out in lowest terms; for example 32/64
        /// is reduced step by step to 1/2.
        /// </summary>
        private const int FI_MAX_DENOMINATOR = 64;

        /// <summary>
        /// Multiplies the two sizes in U, so the result is in squared U with no scaling or
        /// rounding. A size given as "-1" makes its factor -1.
        /// </summary>
        public static float Get_SQ_U(string length, string width, Dimensions_Units Units)
        {
            return GetSize_in_U(length, Units) * GetSize_in_U(width, Units);
        }

        /// <summary>
        /// Converts both sizes to U and passes the product to the long overload. The cast applies
        /// to the first factor, so the multiplication runs in 64-bit arithmetic: 60000 U by 50000 U
        /// gives 3,000,000,000, which is above the int range but held exactly by a long.
        /// </summary>
        public static float Get_SQ(string length, string width, Dimensions_Units Units)
        {
            return Get_SQ((long)GetSize_in_U(length, Units) * GetSize_in_U(width, Units), Units);
        }

        /// <summary>
        /// Scales a squared-U value to the reported area, rounded to three decimals. MM and SM
        /// share one scale because GetSize_in_U stores both as tenths of an MM unit.
        /// </summary>
        public static float Get_SQ(long Sq_U, Dimensions_Units Units)
        {
            if (Units == Dimensions_Units.MM || Units == Dimensions_Units.SM)
            {
                // One squared U is a hundredth of a squared MM unit, so 1e8 squared U equal one
                // million squared MM units. For example, 5000 U by 2000 U gives 1e7, and the
                // method returns 0.01.
                return (float)Math.Round(Sq_U / 1e+8f, 3);
            }
            else
            {
                // For DI and FI one U is a thousandth of a DI unit, so one million squared U make
                // one squared DI unit; dividing by 144 then applies the twelve-by-twelve factor.
                // For example, 12000 U by 12000 U gives 144,000,000, then 144, then 1.
                return (float)Math.Round(Sq_U / 1000000L / SQ_FEET_KOEFICIENT, 3);
            }
        }

        /// <summary>
        /// Turns size text into integer U. MM and SM text is first converted to MM and multiplied
        /// by 10; DI and FI text is converted to DI and multiplied by 1000. The product is rounded
        /// to the nearest integer. Parse failures propagate as exceptions, and Correct_Size and
        /// Check_Size rely on them to detect bad text.
        /// </summary>
        public static int GetSize_in_U(string Size, Dimensions_Units Units)
        {
            int size_U;
            // The exact text "-1" is passed through as the U value -1 without parsing. Any other
            // text, including an empty string, goes through ConvertSize and float.Parse.
            if (!Size.Equals("-1"))
            {
                if (Units == Dimensions_Units.MM || Units == Dimensions_Units.SM)
                {
                    // Example: SM text "2.5" becomes "25" in MM and then 250 U; MM text "12.5" is
                    // kept as is and becomes 125 U.
                    size_U = Mathf.RoundToInt(float.Parse(ConvertSize(Size, Units, Dimensions_Units.MM), NumberFormatInfo.InvariantInfo) * 10f);
                }
                else
                {
                    // Example: FI text "1 1/2" becomes DI text "1.5" and then 1500 U; DI text
                    // "0.125" becomes 125 U.
                    size_U = Mathf.RoundToInt(float.Parse(ConvertSize(Size, Units, Dimensions_Units.DI), NumberFormatInfo.InvariantInfo) * 1000f);
                }
            }
            else
            {
                size_U = -1;
            }
            return size_U;
        }

        /// <summary>
        /// Formats a U value back into text in the requested units. Invariant formatting makes any
        /// decimal separator a dot. Units outside the four handled cases give an empty string.
        /// </summary>
        public static string GetSize_from_U(int Size_U, Dimensions_Units Units)
        {
            string Size = "";

            switch (Units)
            {
                case Dimensions_Units.MM:
                    // MM text is U divided by 10, so 125 U gives "12.5".
                    Size = (Size_U / 10f).ToString(NumberFormatInfo.InvariantInfo);
                    break;
                case Dimensions_Units.SM:
                    // SM uses a divisor of 100 because SM text is a tenth of the MM value, so 125
                    // U gives "1.25".
                    Size = (Size_U / 100f).ToString(NumberFormatInfo.InvariantInfo);
                    break;
                case Dimensions_Units.DI:
                    Size = (Size_U / 1000f).ToString(NumberFormatInfo.InvariantInfo);
                    break;
                case Dimensions_Units.FI:
                    // FI goes through DI text first, so 1500 U becomes "1.5" and then "1 1/2". A U
                    // value with no sixty-fourths fraction comes back as the DI text, for example
                    // "2".
                    Size = ConvertSize((Size_U / 1000f).ToString(NumberFormatInfo.InvariantInfo), Dimensions_Units.DI, Dimensions_Units.FI);
                    break;
            }
            return Size;
        }

        /// <summary>
        /// Converts size text between any two of the four units and returns the result as text.
        /// Commas become dots and the first double quote is dropped before parsing. Decimal results
        /// are rounded with midpoints away from zero and formatted invariantly. A same-unit pair
        /// returns the cleaned text without parsing it, a unit outside the four gives an empty
        /// string, and text the parsers reject raises an exception to the caller.
        /// </summary>
        public static string ConvertSize(string Size, Dimensions_Units oldUnits, Dimensions_Units newUnits)
        {
            string ResultSize = "";
            NumberFormatInfo numInfo = NumberFormatInfo.InvariantInfo;
            CultureInfo cInfo = CultureInfo.InvariantCulture;
            MidpointRounding mr = MidpointRounding.AwayFromZero;
            int denomFi = FI_MAX_DENOMINATOR;

            // Lets comma-decimal text such as "12,5" parse with the invariant, dot-based format
            // used below.
            if (Size.IndexOf(',') != -1)
            {
                Size = Size.Replace(',', '.');
            }
            // Only the first double quote is removed, so text written with a trailing inch mark
            // parses the same as text without one.
            if (Size.IndexOf("\"") != -1)
            {
                Size = Size.Remove(Size.IndexOf("\""), 1);
            }
            switch (oldUnits)
            {
                case Dimensions_Units.MM:
                    switch (newUnits)
                    {
                        case Dimensions_Units.MM:
                            ResultSize = Size;
                            break;
                        case Dimensions_Units.SM:
                            // Divides by 10 and keeps two decimals, so "125" becomes "12.5".
                            ResultSize = Math.Round(double.Parse(Size, cInfo.NumberFormat) / 10, 2, mr).ToString(numInfo) ?? "";
                            break;
                        case Dimensions_Units.DI:
                            // Divides by 25.4 and keeps three decimals, so "38.1" becomes "1.5".
                            ResultSize = Math.Round(double.Parse(Size, cInfo.NumberFormat) / 25.4f, 3, mr).ToString(numInfo) ?? "";
                            break;
                        case Dimensions_Units.FI:
                            float Size_MM = float.Parse(Size, cInfo.NumberFormat);
                            // The whole part is the truncated quotient. The remainder is then
                            // expressed in sixty-fourths and rounded to the nearest count.
                            // Example: "38.1" gives a whole part of 1, a remainder of 12.7, and
                            // 12.7 / 25.4 * 64 = 32 sixty-fourths.
                            int TmpLength_FI = (int)(Size_MM / 25.4f);
                            double num_Total_Info = Size_MM - (TmpLength_FI * 25.4);
                            int num_Nominator = Mathf.RoundToInt(((float)(num_Total_Info / 25.4f * denomFi)));
                            // A count of zero gives only the whole number, so "254" yields "10".
                            if (num_Nominator != 0)
                            {
                                bool Looping;

                                // Halves the numerator and denominator together while the
                                // numerator is even, which reduces the fraction: 32/64 passes
                                // through 16/32, 8/16, 4/8 and 2/4 to 1/2. The loop stops at the
                                // first odd numerator, and because the denominator starts at 64 it
                                // cannot go below 1.
                                for (Looping = true; Looping;)
                                {
                                    if ((num_Nominator % 2) == 0 && num_Nominator != 0)
                                    {
                                        num_Nominator /= 2;
                                        denomFi /= 2;
                                    }
                                    else
                                    {
                                        Looping = false;
                                    }
                                }
                                // The output is the whole number, a space, then
                                // numerator/denominator, for example "1 1/2". A whole part of zero
                                // is still written, as in "0 3/8".
                                ResultSize = TmpLength_FI.ToString() + " " + num_Nominator.ToString() + "/" + denomFi.ToString();
                            }
                            else
                            {
                                ResultSize = TmpLength_FI.ToString() ?? "";
                            }
                            break;
                    }
                    break;
                case Dimensions_Units.SM:
                    switch (newUnits)
                    {
                        case Dimensions_Units.MM:
                            ResultSize = Math.Round(double.Parse(Size, cInfo.NumberFormat) * 10, 1, mr).ToString(numInfo) ?? "";
                            break;
                        case Dimensions_Units.SM:
                            ResultSize = Size;
                            break;
                        case Dimensions_Units.DI:
                            ResultSize = Math.Round(float.Parse(Size, cInfo.NumberFormat) / 2.54f, 3, mr).ToString(numInfo) ?? "";
                            break;
                        case Dimensions_Units.FI:
                            float Size_SM = float.Parse(Size, cInfo.NumberFormat);
                            int TmpLength_FI = (int)(Size_SM / 2.54f);
                            float num_Total_Info = Size_SM - (TmpLength_FI * 2.54f);
                            // Same scheme as the MM branch with 2.54 as the divisor, except that
                            // the cast truncates the sixty-fourths count instead of rounding it. A
                            // remainder just under a step therefore drops to the lower count.
                            int num_Nominator = (int)(num_Total_Info / 2.54f * denomFi);
                            if (num_Nominator != 0)
                            {
                                bool Looping;

                                for (Looping = true; Looping;)
                                {
                                    if ((num_Nominator % 2) == 0 && num_Nominator != 0)
                                    {
                                        num_Nominator /= 2;
                                        denomFi /= 2;
                                    }
                                    else
                                    {
                                        Looping = false;
                                    }
                                }
                                ResultSize = TmpLength_FI.ToString() + " " + num_Nominator.ToString() + "/" + denomFi.ToString();
                            }
                            else
                            {
                                ResultSize = TmpLength_FI.ToString() ?? "";
                            }
                            break;
                    }
                    break;
                case Dimensions_Units.DI:
                    switch (newUnits)
                    {
                        case Dimensions_Units.MM:
                            ResultSize = Math.Round(float.Parse(Size, cInfo.NumberFormat) * 25.4f, 1, mr).ToString(numInfo) ?? "";
                            break;
                        case Dimensions_Units.SM:
                            ResultSize = Math.Round(double.Parse(Size, cInfo.NumberFormat) * 2.54f, 2, mr).ToString(numInfo) ?? "";
                            break;
                        case Dimensions_Units.DI:
                            ResultSize = Size;
                            break;
                        case Dimensions_Units.FI:
                            float Size_DI = float.Parse(Size, cInfo.NumberFormat);

                            // DI text is already in whole units, so the whole part is its
                            // truncation and the fraction is the decimal part times 64, rounded.
                            // Example: "2.75" gives 2 and 48/64, which reduces to 3/4.
                            int TmpLength_FI = (int)Math.Truncate(Size_DI);
                            int num_Nominator = (int)Math.Round((Size_DI - TmpLength_FI) * denomFi);
                            if (num_Nominator == 0)
                            {
                                // When the fraction rounds to zero sixty-fourths, the input text
                                // is returned as given rather than just the whole part. So "2"
                                // stays "2", and "2.005" also comes back as "2.005".
                                ResultSize = Size;
                            }
                            else
                            {
                                bool Looping;

                                for (Looping = true; Looping;)
                                {
                                    if ((num_Nominator % 2) == 0 && num_Nominator != 0)
                                    {
                                        num_Nominator /= 2;
                                        denomFi /= 2;
                                    }
                                    else
                                    {
                                        Looping = false;
                                    }
                                }
                                ResultSize = TmpLength_FI.ToString() + " " + num_Nominator.ToString() + "/" + denomFi.ToString();
                            }
                            break;
                    }
                    break;
                case Dimensions_Units.FI:
                    switch (newUnits)
                    {
                        case Dimensions_Units.MM:
                            float FI_mymm = 0;
                            float FIF_mymm = 0;
                            // Parses the whole part before the space only when at least three
                            // characters follow the space, which is enough for a fraction such as
                            // 1/2. That part is converted and rounded to two decimals.
                            if (Size.IndexOf(" ") != -1 && Size.IndexOf(" ") < Size.Length - 3)
                            {
                                FI_mymm = (float)Math.Round(float.Parse(Size.Substring(0, Size.IndexOf(" ")), cInfo.NumberFormat) * 25.4f, 2, mr);
                            }
                            // Text with neither a space nor a slash is a plain number, so "2"
                            // becomes 50.8.
                            if (Size.IndexOf(" ") == -1 && Size.IndexOf("/") == -1)
                            {
                                FI_mymm = (float)Math.Round(float.Parse(Size, numInfo) * 25.4f, 2, mr);
                            }
                            // Removes a trailing space and parses the rest as a whole number, so
                            // "3 " is treated like "3".
                            if (Size.IndexOf(" ") != -1 && Size.IndexOf(" ") == Size.Length - 1)
                            {
                                Size = Size.Remove(Size.IndexOf(" "), 1);
                                FI_mymm = (float)Math.Round(float.Parse(Size, numInfo) * 25.4f, 2, mr);
                            }
                            if (Size.IndexOf("/") != -1)
                            {
                                string tmp_ccc;
                                float tmp_aaa, tmp_bbb;
                                // The numerator runs from just after the space up to the slash.
                                // With no space, IndexOf returns -1, so the start becomes 0 and
                                // plain fractions such as "3/4" also parse. The denominator is
                                // everything after the slash.
                                tmp_ccc = Size.Substring(Size.IndexOf(" ") + 1, Size.IndexOf("/") - Size.IndexOf(" ") - 1);
                                tmp_aaa = float.Parse(tmp_ccc);
                                tmp_ccc = Size.Substring(Size.IndexOf("/") + 1, Size.Length - Size.IndexOf("/") - 1);
                                tmp_bbb = float.Parse(tmp_ccc);
                                FIF_mymm = (float)Math.Round((float)(tmp_aaa / tmp_bbb) * 25.4f, 2, mr);
                            }
                            FIF_mymm += FI_mymm;

                            // The whole and fraction parts, each already rounded to two decimals,
                            // are added and the sum is rounded to one decimal: "1 1/2" gives 25.4
                            // + 12.7 = "38.1".
                            ResultSize = Math.Round(FIF_mymm, 1, mr).ToString(numInfo) ?? "";
                            break;
                        case Dimensions_Units.SM:
                            float FI_my2SM = 0;
                            float FIF_my2SM = 0;
                            if (Size.IndexOf(" ") != -1 && Size.IndexOf(" ") < Size.Length - 3)
                            {
                                FI_my2SM = (float)Math.Round(float.Parse(Size.Substring(0, Size.IndexOf(" ")), cInfo.NumberFormat) * 2.54f, 2, mr);
                            }
                            if (Size.IndexOf(" ") == -1 && Size.IndexOf("/") == -1)
                            {
                                FI_my2SM = (float)Math.Round(float.Parse(Size, numInfo) * 2.54f, 2, mr);
                            }
                            if (Size.IndexOf(" ") != -1 && Size.IndexOf(" ") == Size.Length - 1)
                            {
                                Size = Size.Remove(Size.IndexOf(" "), 1);
                                FI_my2SM = (float)Math.Round(float.Parse(Size, numInfo) * 2.54f, 2, mr);
                            }
                            if (Size.IndexOf("/") != -1)
                            {
                                string tmp_ccc;
                                float tmp_aaa, tmp_bbb;
                                tmp_ccc = Size.Substring(Size.IndexOf(" ") + 1, Size.IndexOf("/") - Size.IndexOf(" ") - 1);
                                tmp_aaa = float.Parse(tmp_ccc);
                                tmp_ccc = Size.Substring(Size.IndexOf("/") + 1, Size.Length - Size.IndexOf("/") - 1);
                                tmp_bbb = float.Parse(tmp_ccc);
                                FIF_my2SM = (float)Math.Round((float)(tmp_aaa / tmp_bbb) * 2.54f, 2, mr);
                            }
                            // Parses the same way as the MM case with 2.54 as the factor, but
                            // keeps the sum to two decimals: "1 1/2" gives 2.54 + 1.27 = "3.81".
                            FIF_my2SM = (float)Math.Round(FIF_my2SM + FI_my2SM, 2, mr);
                            ResultSize = FIF_my2SM.ToString(numInfo) ?? "";
                            break;
                        case Dimensions_Units.DI:
                            // Cuts off everything from the first remaining double quote onward;
                            // the step near the top of the method has already removed one.
                            if (Size.IndexOf("\"") != -1)
                            {
                                Size = Size.Remove(Size.IndexOf("\""));
                            }
                            float FDI_myinch = 0;
                            float IT_myinch = 0;
                            // The whole part is the text before a space, or the whole text when
                            // there is neither a space nor a slash. A bare fraction such as "3/8"
                            // leaves the whole part at 0.
                            if (Size.IndexOf(" ") != -1)
                            {
                                FDI_myinch = float.Parse(Size.Substring(0, Size.IndexOf(" ")), numInfo);
                            }
                            else if (Size.IndexOf("/") == -1)
                            {
                                FDI_myinch = float.Parse(Size, numInfo);
                            }
                            if (Size.IndexOf("/") != -1)
                            {
                                string tmp_ccc;
                                int tmp_aaa, tmp_bbb;
                                // Parses the numerator and denominator as integers, so a decimal
                                // inside the fraction throws. The quotient is rounded to three
                                // decimals: 3/8 gives 0.375 and 1/3 gives 0.333.
                                tmp_ccc = Size.Substring(Size.IndexOf(" ") + 1, Size.IndexOf("/") - Size.IndexOf(" ") - 1);
                                tmp_aaa = int.Parse(tmp_ccc);
                                tmp_ccc = Size.Substring(Size.IndexOf("/") + 1, Size.Length - Size.IndexOf("/") - 1);
                                tmp_bbb = int.Parse(tmp_ccc);
                                IT_myinch = (float)Math.Round((float)tmp_aaa / (float)tmp_bbb, 3, mr);
                            }
                            // Adds the fraction only when it is at least one thousandth after
                            // rounding. So "1 1/2" yields "1.5" and "3/8" yields "0.375".
                            if ((int)(IT_myinch * 1000f) > 0)
                            {
                                ResultSize = (FDI_myinch + IT_myinch).ToString(numInfo) ?? "";
                            }
                            else
                            {
                                ResultSize = (FDI_myinch).ToString(numInfo) ?? "";
                            }

                            break;
                        case Dimensions_Units.FI:
                            ResultSize = Size;
                            break;
                    }
                    break;

            }

            // ResultSize is still the empty string here when oldUnits or newUnits is outside the
            // four handled values.
            return ResultSize;


        }

        /// <summary>
        /// Converts a U length to the larger reported unit, rounded to three decimals. For MM and
        /// SM, 10000 U (1000 MM units) gives 1. For DI and FI, U is divided by 1000 and then by 12,
        /// so 12000 U gives 1.
        /// </summary>
        public static float Get_Length_in_Meters_or_Feet(int Length_U, Dimensions_Units Units)
        {
            if (Units == Dimensions_Units.MM || Units == Dimensions_Units.SM)
            {
                return (float)Math.Round(Length_U / 10000f, 3);
            }
            else
            {
                // Uses double arithmetic, so 6000 U gives exactly 0.5.
                return (float)Math.Round(Length_U / 1000d / 12d, 3);
            }
        }

        /// <summary>
        /// Applies one key press to the text being typed and returns the new text; a key that would
        /// break the format for the given units leaves the text unchanged. Backspace drops the last
        /// character and Delete clears everything. Apart from those, only top-row and keypad
        /// digits, space, slash, comma and period are acted on. Every call logs its input and its
        /// result to the Unity console.
        /// </summary>
        public static string Check_Input(string size, KeyCode key, Dimensions_Units Units) // Value Checking function. 
        {
            Debug.Log("Check Input (" + size + ") " + key.ToString());

            string Value = size;
            string AddValue = "";

            switch (key)
            {
                // Backspace on empty text returns the empty text unchanged.
                case KeyCode.Backspace:
                    if (size.Length > 0)
                    {
                        Value = size.Substring(0, size.Length - 1);
                    }
                    break;

                case KeyCode.Delete:
                    Value = "";
                    break;

                default:
                    bool isPoint = false;
                    // Comma and period both count as the decimal point.
                    if (key == KeyCode.Comma || key == KeyCode.Period)
                    {
                        isPoint = true;
                    }

                    bool isSpace = false;
                    if (key == KeyCode.Space)
                    {
                        isSpace = true;
                    }

                    bool isSlash = false;
                    if (key == KeyCode.Slash)
                    {
                        isSlash = true;
                    }

                    bool isZero = false;
                    if (key == KeyCode.Alpha0 || key == KeyCode.Keypad0)
                    {
                        isZero = true;
                    }

                    bool isIndexNumber = false;
                    switch (key)
                    {
                        case KeyCode.Alpha1:
                        case KeyCode.Keypad1:
                        case KeyCode.Alpha2:
                        case KeyCode.Keypad2:
                        case KeyCode.Alpha3:
                        case KeyCode.Keypad3:
                        case KeyCode.Alpha4:
                        case KeyCode.Keypad4:
                        case KeyCode.Alpha5:
                        case KeyCode.Keypad5:
                        case KeyCode.Alpha6:
                        case KeyCode.Keypad6:
                        case KeyCode.Alpha7:
                        case KeyCode.Keypad7:
                        case KeyCode.Alpha8:
                        case KeyCode.Keypad8:
                        case KeyCode.Alpha9:
                        case KeyCode.Keypad9:
                            {
                                isIndexNumber = true;
                            }
                            break;
                    }
                    // Any other key, such as a letter, leaves the text unchanged.
                    if ((isPoint || isSpace || isSlash || isZero || isIndexNumber))
                    {
                        switch (key)
                        {
                            case KeyCode.Space:
                                AddValue = " ";
                                break;
                            // Comma maps to a dot so the stored text always uses a dot as
                            // separator.
                            case KeyCode.Comma:
                                AddValue = ".";
                                break;
                            case KeyCode.Slash:
                                AddValue = "/";
                                break;
                            case KeyCode.Alpha0:
                            case KeyCode.Keypad0:
                                AddValue = "0";
                                break;
                            case KeyCode.Alpha1:
                            case KeyCode.Keypad1:
                                AddValue = "1";
                                break;
                            case KeyCode.Alpha2:
                            case KeyCode.Keypad2:
                                AddValue = "2";
                                break;
                            case KeyCode.Alpha3:
                            case KeyCode.Keypad3:
                                AddValue = "3";
                                break;
                            case KeyCode.Alpha4:
                            case KeyCode.Keypad4:
                                AddValue = "4";
                                break;
                            case KeyCode.Alpha5:
                            case KeyCode.Keypad5:
                                AddValue = "5";
                                break;
                            case KeyCode.Alpha6:
                            case KeyCode.Keypad6:
                                AddValue = "6";
                                break;
                            case KeyCode.Alpha7:
                            case KeyCode.Keypad7:
                                AddValue = "7";
                                break;
                            case KeyCode.Alpha8:
                            case KeyCode.Keypad8:
                                AddValue = "8";
                                break;
                            case KeyCode.Alpha9:
                            case KeyCode.Keypad9:
                                AddValue = "9";
                                break;
                            case KeyCode.Minus:
                                break;
                            case KeyCode.Period:
                                AddValue = ".";
                                break;
                        }

                        // On empty text only a digit or a point can start the value. A 0 gives
                        // "0"; a point gives "0.", except in FI, which never accepts a point; 1 to
                        // 9 give that digit. A leading space or slash is ignored.
                        if (string.IsNullOrEmpty(size))
                        {
                            if (isZero)
                            {
                                Value = "0";
                            }
                            else if (isPoint)
                            {
                                if (Units != Dimensions_Units.FI)
                                {
                                    Value = "0.";
                                }
                            }
                            else if (isIndexNumber)
                            {
                                Value = AddValue;
                            }
                        }
                        else
                        {
                            // The positions of the first point, space and slash decide which part
                            // of the number is being typed; -1 means that character is absent.
                            int indexPoint = size.IndexOf('.');
                            int indexSpace = size.IndexOf(' ');
                            int indexSlash = size.IndexOf('/');

                            switch (Units)
                            {
                                // MM allows up to four integer digits and one decimal. Without a
                                // point, a digit typed after a lone "0" or after four digits goes
                                // behind an inserted point: "0" then 5 gives "0.5", and "1234"
                                // then 5 gives "1234.5". Shorter text simply grows.
                                case Dimensions_Units.MM:
                                    if (indexPoint == -1)
                                    {
                                        if ((isZero || isIndexNumber))
                                        {
                                            if (size.Equals("0") || size.Length == 4)
                                            {
                                                Value = Value + "." + AddValue;
                                            }
                                            else if (size.Length < 4)
                                            {
                                                Value += AddValue;
                                            }
                                        }
                                        else if (isPoint)
                                        {
                                            Value += AddValue;
                                        }
                                    }
                                    else if (size.Length - indexPoint == 1 && (isZero || isIndexNumber))
                                    {
                                        // With a point present, a digit is accepted only while the
                                        // point is the last character, which limits MM to one
                                        // decimal. So "12." then 3 gives "12.3", and any further
                                        // digit is ignored. A second point is always ignored.
                                        Value += AddValue;
                                    }
                                    break;
                                // SM allows up to three integer digits and two decimals. A fourth
                                // integer digit, or a digit after a lone "0", goes behind an
                                // inserted point, so "123" then 4 gives "123.4".
                                case Dimensions_Units.SM:
                                    //0.00"
                                    if (indexPoint == -1)
                                    {
                                        if (isZero || isIndexNumber)
                                        {
                                            if (size.Equals("0") || size.Length == 3)
                                            {
                                                Value = Value + "." + AddValue;
                                            }
                                            else if (size.Length < 3)
                                            {
                                                Value += AddValue;
                                            }
                                        }
                                        else if (isPoint)
                                        {
                                            Value += AddValue;
                                        }
                                    }
                                    else if (size.Length - indexPoint <= 2 && (isZero || isIndexNumber))
                                    {
                                        // Accepts a digit while at most one decimal is present:
                                        // "1.2" then 3 gives "1.23", after which digits are
                                        // ignored.
                                        Value += AddValue;
                                    }
                                    break;
                                // DI uses the SM rules for the integer part but allows three
                                // decimals.
                                case Dimensions_Units.DI:
                                    //0.000"
                                    if (indexPoint == -1)
                                    {
                                        if (isPoint)
                                        {
                                            Value += AddValue;
                                        }
                                        else if (isZero || isIndexNumber)
                                        {
                                            if (size.Equals("0") || size.Length == 3)
                                            {
                                                Value = Value + "." + AddValue;
                                            }
                                            else if (size.Length < 3)
                                            {
                                                Value += AddValue;
                                            }
                                        }
                                    }
                                    else if (size.Length - indexPoint <= 3 && (isZero || isIndexNumber))
                                    {
                                        // At most two decimals may already be present, so "0.12"
                                        // then 5 gives "0.125" and the next digit is ignored.
                                        Value += AddValue;
                                    }
                                    break;
                                // FI text is built as whole number, space, numerator, slash,
                                // denominator. Each piece is limited to a few characters, and no
                                // decimal point is accepted.
                                case Dimensions_Units.FI:
                                    if (indexSpace == -1)
                                    {
                                        if (indexSlash == -1)
                                        {
                                            if (isSpace)
                                            {
                                                // Before any space or slash exists, a space can
                                                // always be typed to close the whole number.
                                                Value += AddValue;
                                            }
                                            else if (isSlash && size.Length <= 2 && !size.Equals("0"))
                                            {
                                                // A slash right after one or two characters starts a
                                                // plain fraction such as "3/"; after a lone "0" it
                                                // is refused.
                                                Value += AddValue;
                                            }
                                            else if (isZero || isIndexNumber)
                                            {
                                                if (!isZero)
                                                {
                                                    if (size.Equals("0") || size.Length == 3)
                                                    {
                                                        // A nonzero digit after "0" or after three
                                                        // characters starts the numerator behind an inserted
                                                        // space. So "0" then 3 gives "0 3", and "120" then 5
                                                        // gives "120 5".
                                                        Value = Value + " " + AddValue;
                                                    }
                                                    else if (size.Length < 3)
                                                    {
                                                        Value += AddValue;
                                                    }
                                                }
                                                else if (size.Length < 3)
                                                {
                                                    // A zero is added only while the whole number has
                                                    // fewer than three characters. A fourth character
                                                    // that is zero is dropped rather than moved into the
                                                    // numerator.
                                                    Value += AddValue;
                                                }
                                            }
                                        }
                                        else if (isZero && indexSlash == size.Length - 2)
                                        {
                                            // In a plain fraction a zero is accepted only as the
                                            // second denominator digit. So "1/6" then 0 gives
                                            // "1/60", while "1/" then 0 is ignored.
                                            Value += AddValue;
                                        }
                                        else if (isIndexNumber && size.Length - indexSlash <= 2)
                                        {
                                            // A nonzero digit is accepted while the denominator
                                            // has at most one digit. Typing 6 and then 4 after
                                            // "3/" gives "3/64", and further digits are ignored.
                                            Value += AddValue;
                                        }
                                    }
                                    else if (indexSlash == -1)
                                    {
                                        if (isSlash && size.Length - indexSpace >= 2)
                                        {
                                            // After the space and before any slash, a slash needs
                                            // at least one numerator character. So "1 " then / is
                                            // ignored, but "1 3" then / gives "1 3/".
                                            Value += AddValue;
                                        }
                                        else if (isZero && size.Length - indexSpace == 2)
                                        {
                                            // A zero is accepted only as the second numerator
                                            // character, as when "1 1" becomes "1 10".
                                            Value += AddValue;
                                        }
                                        else if (isIndexNumber)
                                        {
                                            if (size.Length - indexSpace <= 2)
                                            {
                                                Value += AddValue;
                                            }
                                            else if (size.Length - indexSpace == 3)
                                            {
                                                // The numerator takes at most two characters. A
                                                // third nonzero digit goes into the denominator
                                                // behind an inserted slash, so "1 12" then 8 gives
                                                // "1 12/8".
                                                Value = Value + "/" + AddValue;
                                            }
                                        }
                                    }
                                    else if (isZero && indexSlash == size.Length - 2)
                                    {
                                        // With both a space and a slash present, the
                                        // plain-fraction denominator rules apply: a zero only as
                                        // its second digit, and a nonzero digit only while it has
                                        // at most one digit.
                                        Value += AddValue;
                                    }
                                    else if (isIndexNumber && size.Length - indexSlash <= 2)
                                    {
                                        Value += AddValue;
                                    }
                                    break;
                            }
                        }
                    }
                    break;
            }
            Debug.Log("Check Input (" + size + ") result = " + Value);
            return Value;
        }

        /// <summary>
        /// String-based twin of the key overload. Here add is a single character or the command
        /// text "Backspace" or "Delete", and the same per-unit rules decide the returned text. Any
        /// other text, such as a letter or a multi-character string, leaves the value unchanged.
        /// </summary>
        public static string Check_Input(string size, int pos, string add, Dimensions_Units Units, out bool isCorrect) // Value Checking function. 
        {
            isCorrect = true;

            Debug.Log("Check Input (" + size + ") add " + add);

            string Value = size;

            // Commands are matched by exact, case-sensitive text, so "backspace" is treated as an
            // ordinary string that is not accepted.
            switch (add)
            {
                case "Backspace":
                    if (size.Length > 0)
                    {
                        Value = size.Substring(0, size.Length - 1);
                    }
                    break;

                case "Delete":
                    Value = "";
                    break;

                default:
                    bool isPoint = false;
                    if (add.Equals(".") || add.Equals(","))
                    {
                        isPoint = true;
                        // Rewriting add here lets the appending code below use it directly, so a
                        // typed comma is stored as a dot.
                        add = ".";
                    }

                    bool isSpace = false;
                    if (add.Equals(" "))
                    {
                        isSpace = true;
                    }

                    bool isSlash = false;
                    if (add.Equals("/"))
                    {
                        isSlash = true;
                    }

                    bool isZero = false;
                    if (add.Equals("0"))
                    {
                        isZero = true;
                    }

                    bool isIndexNumber = false;
                    if (add.Equals("1") || add.Equals("2") || add.Equals("3") || add.Equals("4") || add.Equals("5") || add.Equals("6") || add.Equals("7") || add.Equals("8") || add.Equals("9"))
                    {
                        isIndexNumber = true;
                    }
                    if (isPoint || isSpace || isSlash || isZero || isIndexNumber)
                    {
                        // From here on the rules match the key overload case by case, with add
                        // taking the place of the mapped key text.
                        if (string.IsNullOrEmpty(size))
                        {
                            if (isZero)
                            {
                                Value = "0";
                            }
                            else if (isPoint)
                            {
                                if (Units != Dimensions_Units.FI)
                                {
                                    Value = "0.";
                                }
                            }
                            else if (isIndexNumber)
                            {
                                Value = add;
                            }
                        }
                        else
                        {
                            int indexPoint = size.IndexOf('.');
                            int indexSpace = size.IndexOf(' ');
                            int indexSlash = size.IndexOf('/');

                            switch (Units)
                            {
                                case Dimensions_Units.MM:
                                    if (indexPoint == -1)
                                    {
                                        if ((isZero || isIndexNumber))
                                        {
                                            if (size.Equals("0") || size.Length == 4)
                                            {
                                                Value = Value + "." + add;
                                            }
                                            else if (size.Length < 4)
                                            {
                                                Value += add;
                                            }
                                        }
                                        else if (isPoint)
                                        {
                                            Value += add;
                                        }
                                    }
                                    else if (size.Length - indexPoint == 1 && (isZero || isIndexNumber))
                                    {
                                        Value += add;
                                    }
                                    break;
                                case Dimensions_Units.SM:
                                    //0.00"
                                    if (indexPoint == -1)
                                    {
                                        if (isZero || isIndexNumber)
                                        {
                                            if (size.Equals("0") || size.Length == 3)
                                            {
                                                Value = Value + "." + add;
                                            }
                                            else if (size.Length < 3)
                                            {
                                                Value += add;
                                            }
                                        }
                                        else if (isPoint)
                                        {
                                            Value += add;
                                        }
                                    }
                                    else if (size.Length - indexPoint <= 2 && (isZero || isIndexNumber))
                                    {
                                        Value += add;
                                    }
                                    break;
                                case Dimensions_Units.DI:
                                    //0.000"
                                    if (indexPoint == -1)
                                    {
                                        if (isPoint)
                                        {
                                            Value += add;
                                        }
                                        else if (isZero || isIndexNumber)
                                        {
                                            if (size.Equals("0") || size.Length == 3)
                                            {
                                                Value = Value + "." + add;
                                            }
                                            else if (size.Length < 3)
                                            {
                                                Value += add;
                                            }
                                        }
                                    }
                                    else if (size.Length - indexPoint <= 3 && (isZero || isIndexNumber))
                                    {
                                        Value += add;
                                    }
                                    break;
                                case Dimensions_Units.FI:
                                    if (indexSpace == -1)
                                    {
                                        if (indexSlash == -1)
                                        {
                                            if (isSpace)
                                            {
                                                Value += add;
                                            }
                                            else if (isSlash && size.Length <= 2 && !size.Equals("0"))
                                            {
                                                Value += add;
                                            }
                                            else if (isZero || isIndexNumber)
                                            {
                                                if (!isZero)
                                                {
                                                    if (size.Equals("0") || size.Length == 3)
                                                    {
                                                        Value = Value + " " + add;
                                                    }
                                                    else if (size.Length < 3)
                                                    {
                                                        Value += add;
                                                    }
                                                }
                                                else if (size.Length < 3)
                                                {
                                                    Value += add;
                                                }
                                            }
                                        }
                                        else if (isZero && indexSlash == size.Length - 2)
                                        {
                                            Value += add;
                                        }
                                        else if (isIndexNumber && size.Length - indexSlash <= 2)
                                        {
                                            Value += add;
                                        }
                                    }
                                    else if (indexSlash == -1)
                                    {
                                        if (isSlash && size.Length - indexSpace >= 2)
                                        {
                                            Value += add;
                                        }
                                        else if (isZero && size.Length - indexSpace == 2)
                                        {
                                            Value += add;
                                        }
                                        else if (isIndexNumber)
                                        {
                                            if (size.Length - indexSpace <= 2)
                                            {
                                                Value += add;
                                            }
                                            else if (size.Length - indexSpace == 3)
                                            {
                                                Value = Value + "/" + add;
                                            }
                                        }
                                    }
                                    else if (isZero && indexSlash == size.Length - 2)
                                    {
                                        Value += add;
                                    }
                                    else if (isIndexNumber && size.Length - indexSlash <= 2)
                                    {
                                        Value += add;
                                    }
                                    break;
                            }
                        }
                    }
                    break;
            }
            Debug.Log("Check Input (" + size + ") result = " + Value);
            return Value;
        }

        /// <summary>
        /// Checks text with no upper limit; a MaxLimit_U of zero disables the size comparison.
        /// </summary>
        public static SIZE_STATE Check_Size(string Size, Dimensions_Units Units)
        {
            return Check_Size(Size, 0, Units);
        }

        /// <summary>
        /// Classifies size text. Correct_Size cleans it first, and a cleaning failure gives
        /// INVALID_SIZE. An empty result gives SIZE_IS_EMPTY_OR_NULL. Otherwise the U value is
        /// compared with MaxLimit_U, inclusively, when that limit is nonzero. For example, with MM
        /// units and a limit of 10000 U, "1000" (10000 U) is SIZE_OK and "1000.1" is
        /// SIZE_IS_TOO_BIG.
        /// </summary>
        public static SIZE_STATE Check_Size(string Size, int MaxLimit_U, Dimensions_Units Units) // Length checking Function. 
        {
            SIZE_STATE Size_State = SIZE_STATE.SIZE_OK;
            bool Error;

            // The cleaned text replaces Size only inside this method; the caller does not get it
            // back.
            Size = Correct_Size(Size, Units, out Error);

            if (!Error)
            {
                // An empty string comes back from Correct_Size unchanged and without error, and
                // that is how this branch is reached.
                if (Size.Length == 0)
                {
                    Size_State = SIZE_STATE.SIZE_IS_EMPTY_OR_NULL;
                }
                else
                {
                    try
                    {
                        if (MaxLimit_U != 0)
                        {
                            if (GetSize_in_U(Size, Units) <= MaxLimit_U)
                            { Size_State = SIZE_STATE.SIZE_OK; }
                            else
                            { Size_State = SIZE_STATE.SIZE_IS_TOO_BIG; }
                        }
                    }
                    catch
                    {
                        // A conversion failure during the limit check is reported as INVALID_SIZE
                        // instead of being thrown.
                        Size_State = SIZE_STATE.INVALID_SIZE;
                    }
                }
            }
            else
            {
                Size_State = SIZE_STATE.INVALID_SIZE;
            }
            return Size_State;
        }

        /// <summary>
        /// Normalises size text and uses Error to report whether it converts to U. Null or empty
        /// text is returned unchanged with Error false. On any exception the failure is logged,
        /// Error becomes true and null is returned, so callers must check Error before using the
        /// result.
        /// </summary>
        public static string Correct_Size(string Size, Dimensions_Units SizeUnits, out bool Error)  // Correction Length String Function. 
        {
            Error = false;

            if (!string.IsNullOrEmpty(Size))
            {
                try
                {

                    // The first double quote is dropped for every unit, so a value typed with a
                    // trailing quote mark is read as the bare number.
                    if (Size.IndexOf("\"") != -1)
                    {
                        Size = Size.Remove(Size.IndexOf("\""), 1);
                    }
                    // DI and FI keep one separating space, because FI text such as "1 1/2" needs
                    // it.
                    if (SizeUnits == Dimensions_Units.FI || SizeUnits == Dimensions_Units.DI)
                    {
                        if (Size.IndexOf(" ") != -1)
                        {
                            // A trailing space that is also the first space, as in "3 ", is
                            // removed first.
                            if (Size.Length == Size.IndexOf(" ") + 1)
                            {
                                Size = Size.Remove(Size.IndexOf(" "), 1);
                            }
                            if (Size.IndexOf(" ") != -1)
                            {

                                // Strips leading spaces by checking the first character again
                                // after each removal until it is not a space.
                                for (int i = 0; i < Size.Length; i++)
                                {
                                    if (Size[0].Equals(' '))
                                    {
                                        Size = Size.Remove(0, 1);
                                    }
                                    else
                                    {
                                        i = Size.Length;
                                    }
                                }
                                // Collapses a run of spaces after the first space down to one, so
                                // "1   1/2" becomes "1 1/2".
                                for (int i = Size.IndexOf(" "); i < Size.Length; i++)
                                {
                                    if (Size.IndexOf(" ") + 1 < Size.Length)
                                    {
                                        if (Size[Size.IndexOf(" ") + 1].Equals(' '))
                                        {
                                            Size = Size.Remove(Size.IndexOf(" ") + 1, 1);
                                        }
                                        else
                                        {
                                            i = Size.Length;
                                        }
                                    }
                                    else
                                    {
                                        i = Size.Length;
                                    }
                                }
                                // Removes every further space after that, so only the first space
                                // survives; "1 1 /2" becomes "1 1/2".
                                for (int i = Size.IndexOf(" ") + 1; i < Size.Length; i++)
                                {
                                    if (Size[i].Equals(' '))
                                    {
                                        Size = Size.Remove(i, 1);
                                        i--;
                                    }
                                }
                                // Drops a space left as the last character. For example "  2   "
                                // ends up here as "2 " and is returned as "2".
                                if (Size.Length == Size.LastIndexOf(" ") + 1)
                                {
                                    Size = Size.Remove(Size.LastIndexOf(" "), 1);
                                }
                            }
                        }
                        // The conversion runs only for its exception: text it cannot parse lands
                        // in the catch block and is flagged as an error. The U value itself is
                        // discarded.
                        GetSize_in_U(Size, SizeUnits);
                    }
                    else
                    {
                        // For MM and SM, every space is removed wherever it appears.
                        if (Size.IndexOf(" ") != -1)
                        {
                            for (int i = 0; i < Size.Length; i++)
                            {
                                if (Size[i].Equals(' '))
                                {
                                    Size = Size.Remove(i, 1);
                                    i--;
                                }
                            }
                        }

                        if (Size.IndexOf(',') != -1)
                        {
                            Size = Size.Replace(',', '.');
                        }
                        // A trailing point is removed, so "12." becomes "12".
                        if (Size.IndexOf(".") != -1)
                        {
                            if (Size.Length == Size.IndexOf(".") + 1)
                            {
                                Size = Size.Remove(Size.IndexOf("."), 1);
                            }
                        }

                        // Keeps digits and only the first point, deleting every later point and
                        // every other character, including a minus sign. Example: "12,5.3x"
                        // becomes "12.5.3x" at the comma step and then "12.53".
                        bool isOneTimes = false;
                        for (int i = 0; i < Size.Length; i++)
                        {
                            if (!isOneTimes)
                            {
                                if (!char.IsNumber(Size[i]))
                                {
                                    if (!Size[i].Equals('.'))
                                    {
                                        Size = Size.Remove(i, 1);
                                        // Stepping i back keeps the scan on the character that
                                        // moved into the removed position.
                                        i--;
                                        continue;
                                    }
                                }
                                if (Size[i].Equals('.'))
                                {
                                    isOneTimes = true;
                                }
                            }
                            else
                            {
                                if (!char.IsNumber(Size[i]))
                                {
                                    Size = Size.Remove(i, 1);
                                    i--;
                                }
                            }
                        }
                        // As in the DI and FI branch, this call only tests whether the text can be
                        // parsed.
                        GetSize_in_U(Size, SizeUnits);
                    }
                }
                catch (Exception ex)
                {
                    // The text is logged before it is set to null, so the log shows the partly
                    // cleaned value.
                    Debug.Log("Correct Size Error Size = " + Size + "\n" + ex.ToString());
                    Error = true;
                    Size = null;
                }
            }
            return Size;
        }

        /// <summary>
        /// Returns a random opaque colour drawn from one of three pale ranges. The integer overload
        /// of UnityEngine.Random.Range excludes its upper bound, so Range(1, 4) yields 1, 2 or 3,
        /// and Range(70, 95) * 0.01 lies between 0.70 and 0.94.
        /// </summary>
        public static SK_Color Get_Random_Color()
        {
            int rnd = UnityEngine.Random.Range(1, 4);
            SK_Color col;
            switch (rnd)
            {
                case 1:
                    // First range: first argument fixed at 1, second from 0.70 to 0.94, third from
                    // 0.30 to 0.79.
                    col = new SK_Color(1, UnityEngine.Random.Range(70, 95) * 0.01f, UnityEngine.Random.Range(30, 80) * 0.01f, 1f);
                    break;
                case 2:
                    // Second range: second argument fixed at 1, first from 0.80 to 0.94, third
                    // from 0.50 to 0.96.
                    col = new SK_Color(UnityEngine.Random.Range(80, 95) * 0.01f, 1, UnityEngine.Random.Range(50, 97) * 0.01f, 1f);
                    break;
                case 3:
                    // Third range: first argument from 0.70 to 0.84, second and third each from
                    // 0.95 to 0.97.
                    col = new SK_Color(UnityEngine.Random.Range(70, 85) * 0.01f, UnityEngine.Random.Range(95, 98) * 0.01f, UnityEngine.Random.Range(95, 98) * 0.01f, 1f);
                    break;
                default:
                    col = new SK_Color(UnityEngine.Random.Range(80, 95) * 0.01f, UnityEngine.Random.Range(80, 95) * 0.01f, 0.9f, 1f);
                    break;
            }
            return col;
        }

        /// <summary>
        /// Computes a part's cut size as text. Each edge whose edging index is not -1 looks up its
        /// entry in the material's Edging_List and adds that entry's extra processing width in U.
        /// The L1 and L2 sum goes onto the width and the W1 and W2 sum onto the length, and both
        /// results are formatted back in the given units. Example in MM: a length of "500" plus a
        /// W1 entry with extra processing "2" gives 5000 + 20 = 5020 U, returned as "502".
        /// </summary>
        public static void GetCutSize(Material_2D material, int Part_ID, Dimensions_Units Units, out string _length, out string _width)
        {
            Part_2D part = material.Parts[Part_ID];

            int Additional_Length_U = 0;
            int Additional_Width_U = 0;

            Part_Edging Edging = part.Edging;
            // An index of -1 marks an edge with no edging; any other value must be a valid index
            // into Edging_List.
            if (Edging.L1 != -1)
            {
                Additional_Length_U += Get_EdgingWidth_in_U(material.Edging_List[Edging.L1], Units);
            }
            if (Edging.L2 != -1)
            {
                Additional_Length_U += Get_EdgingWidth_in_U(material.Edging_List[Edging.L2], Units);
            }
            if (Edging.W1 != -1)
            {
                Additional_Width_U += Get_EdgingWidth_in_U(material.Edging_List[Edging.W1], Units);
            }
            if (Edging.W2 != -1)
            {
                Additional_Width_U += Get_EdgingWidth_in_U(material.Edging_List[Edging.W2], Units);
            }

            _length = GetSize_from_U(GetSize_in_U(part.Length, Units) + Additional_Width_U, Units);
            _width = GetSize_from_U(GetSize_in_U(part.Width, Units) + Additional_Length_U, Units);
        }

        /// <summary>
        /// Returns the Unity colour of the part at Part_ID, obtained from the part's own colour
        /// object. Part_ID indexes material.Parts directly.
        /// </summary>
        public static UnityEngine.Color GetColor(Material_2D material, int Part_ID)
        {
            return material.Parts[Part_ID].Color.GetColor();
        }

        /// <summary>
        /// Only edgings flagged with isExtraProcessing contribute; their ExtraProcessing text is
        /// converted to U in the given units. Every other edging counts as 0.
        /// </summary>
        private static int Get_EdgingWidth_in_U(EdgeProcessing Edging, Dimensions_Units Units)
        {
            if (Edging.isExtraProcessing)
            {
                return GetSize_in_U(Edging.ExtraProcessing, Units);
            }
            return 0;
        }

        /// <summary>
        /// Clears nesting information on every part of the order's active material only; parts of
        /// other materials are left as they are.
        /// </summary>
        public static void ClearCuttingInfo(Order_2D o)
        {
            Material_2D m_Material = o.Get_Active_Material();

            for (int i = 0; i < m_Material.Parts.Count; i++)
            {
                m_Material.Parts[i].Clear_Nesting_Info();
            }
        }

        /// <summary>
        /// Returns the smaller of 100 / LL and 75 / LW, which is the largest factor at which an LL
        /// by LW rectangle still fits within 100 by 75. Example: LL = 200 and LW = 100 give 0.5 and
        /// 0.75, so 0.5 is returned.
        /// </summary>
        public static float Get_PV_ScK(int LL, int LW)
        {
            float PV_ScK;

            float dLL = 100f / LL;
            float dLW = 75f / LW;
            // The ratios are compared after scaling by 10000 and truncating to int. When they
            // differ by less than 0.0001, the difference truncates to 0 and dLW is chosen.
            if ((int)(dLL * 10000 - dLW * 10000) < 0)
            {
                PV_ScK = dLL;
            }
            else
            {
                PV_ScK = dLW;
            }
            return PV_ScK;
        }

        /// <summary>
        /// Turns a cut part a quarter turn by swapping its L and W on the object itself and
        /// flipping Turned. The new sides are also returned through L and W. Calling it twice
        /// restores the original state.
        /// </summary>
        public static void Turn_CutPart(CutPart cpart, out int L, out int W)
        {
            Debug.Log(" AU Turn cpart.Turned " + cpart.Turned);
            int a;
            a = cpart.L;
            cpart.L = cpart.W;
            cpart.W = a;
            cpart.Turned = !cpart.Turned;
            L = cpart.L;
            W = cpart.W;

        }

    }
}
