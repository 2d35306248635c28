/*
 * Supplies the starting settings and stock sheet sizes for each units code 1 to 4, building new
 * objects on every call so callers can edit the results freely. GetDefault_Parameters fills one
 * Parameters object with text values and matching numbers in the *_U fields, and GetDefault_Sheets
 * returns the preset sheet sizes for the same code. Default_Lib offers both as static calls, and
 * Default_Values repeats identical tables as instance methods on a component, so the two copies
 * must be edited together to stay in step.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Default_Lib
{

    /// <summary>
    /// Returns a new Parameters for the given units code. For codes 1 and 4 each *_U number is a
    /// literal typed beside its string, so changing one without the other leaves them out of step.
    /// For codes 2 and 3 the numbers are computed from the strings by Sk_Utils.GetSize_in_U.
    /// </summary>
    public static Parameters GetDefault_Parameters(int units)
    {
        Parameters P = new Parameters();
        P.Units = units;
        // There is no default branch, so an unmatched code returns an object in which this method
        // has set only Units.
        switch (units)
        {
            // Here each *_U is ten times its string: "4" gives 40, "10" gives 100 and "2750" gives
            // 27500.
            case 1:
                P._Blade = "4";
                P.Blade_U = 40;
                P._Padding = "10";
                P.Padding_U = 100;
                P.ListLength_U = 27500;
                P.ListWidth_U = 18300;
                // This default list size matches one of the presets GetDefault_Sheets gives for
                // the same code: 2750 by 1830 here, 275 by 183 for code 4 and 72 by 109 for codes
                // 2 and 3.
                P._ListLength = "2750";
                P._ListWidth = "1830";
                P.Slot_Deep = "8";
                P.Slot_Offset = "15";
                P.Slot_Width = "4";
                P.Edging1 = "2";
                P.Edging2 = "0.4";
                break;
            // Code 4 uses the code 1 strings divided by ten but keeps the same *_U numbers, so
            // here each *_U is a hundred times its string, for example "0.4" gives 40 and "275"
            // gives 27500.
            case 4:
                P._Blade = "0.4";
                P.Blade_U = 40;
                P._Padding = "1";
                P.Padding_U = 100;
                P.ListLength_U = 27500;
                P.ListWidth_U = 18300;
                P._ListLength = "275";
                P._ListWidth = "183";
                P.Slot_Deep = "0.8";
                P.Slot_Offset = "1.5";
                P.Slot_Width = "0.4";
                P.Edging1 = "2";
                P.Edging2 = "0.4";
                break;
            case 3:
                P._Blade = "1/8";
                // Each *_U is computed right after its string is set, because GetSize_in_U reads
                // the field just assigned; swapping the two lines would pass the earlier value
                // instead.
                P.Blade_U = Sk_Utils.GetSize_in_U(P._Blade, 3);
                P._Padding = "1/2";
                P.Padding_U = Sk_Utils.GetSize_in_U(P._Padding, 3);
                P.Slot_Deep = "1/4";
                P.Slot_Offset = "1/2";
                P.Slot_Width = "1/8";
                P._ListLength = "72";
                P._ListWidth = "109";
                P.ListLength_U = Sk_Utils.GetSize_in_U(P._ListLength, 3);
                P.ListWidth_U = Sk_Utils.GetSize_in_U(P._ListWidth, 3);
                // Unlike codes 1 and 4, the edging strings here carry a " mm" suffix, so code
                // reading Edging1 and Edging2 meets both forms.
                P.Edging1 = "2 mm";
                P.Edging2 = "0.5 mm";
                break;
            // Code 2 shares the list size and edging strings of code 3 but uses decimal rather
            // than fraction strings, converted with code 2.
            case 2:
                P._Blade = "0.15";
                P.Blade_U = Sk_Utils.GetSize_in_U(P._Blade, 2);
                P._Padding = "0.5";
                P.Padding_U = Sk_Utils.GetSize_in_U(P._Padding, 2);
                P.Slot_Deep = "0.3";
                P.Slot_Offset = "0.4";
                P.Slot_Width = "0.15";
                P._ListLength = "72";
                P._ListWidth = "109";
                P.ListLength_U = Sk_Utils.GetSize_in_U(P._ListLength, 2);
                P.ListWidth_U = Sk_Utils.GetSize_in_U(P._ListWidth, 2);
                P.Edging1 = "2 mm";
                P.Edging2 = "0.5 mm";
                break;
        }
        return P;
    }

    /// <summary>
    /// Returns a new list of preset sizes for the code, each Sheet built from two strings; an
    /// unmatched code gives an empty list, not null.
    /// </summary>
    public static List<Sheet> GetDefault_Sheets(int units)
    {
        List<Sheet> DefSheets = new List<Sheet>();
        switch (units)
        {
            // Seven presets; code 4 below lists the same seven with each number divided by ten, so
            // 2440 by 1830 becomes 244 by 183.
            case 1:
                DefSheets.Add(new Sheet("2440", "1830"));
                DefSheets.Add(new Sheet("2620", "1830"));
                DefSheets.Add(new Sheet("2750", "1830"));
                DefSheets.Add(new Sheet("2750", "1750"));
                DefSheets.Add(new Sheet("2800", "2070"));
                DefSheets.Add(new Sheet("2800", "1220"));
                DefSheets.Add(new Sheet("3200", "1830"));
                break;
            case 4:
                DefSheets.Add(new Sheet("244", "183"));
                DefSheets.Add(new Sheet("262", "183"));
                DefSheets.Add(new Sheet("275", "183"));
                DefSheets.Add(new Sheet("275", "175"));
                DefSheets.Add(new Sheet("280", "207"));
                DefSheets.Add(new Sheet("280", "122"));
                DefSheets.Add(new Sheet("320", "183"));
                break;
            // Codes 3 and 2 share the same ten presets, ordered by first value and then by second;
            // unlike codes 1 and 4, the first value is the smaller one.
            case 3:
                DefSheets.Add(new Sheet("49", "97"));
                DefSheets.Add(new Sheet("49", "109"));
                DefSheets.Add(new Sheet("49", "121"));
                DefSheets.Add(new Sheet("61", "97"));
                DefSheets.Add(new Sheet("61", "109"));
                DefSheets.Add(new Sheet("61", "121"));
                DefSheets.Add(new Sheet("61", "145"));
                DefSheets.Add(new Sheet("61", "193"));
                DefSheets.Add(new Sheet("72", "109"));
                DefSheets.Add(new Sheet("72", "121"));
                break;
            case 2:
                DefSheets.Add(new Sheet("49", "97"));
                DefSheets.Add(new Sheet("49", "109"));
                DefSheets.Add(new Sheet("49", "121"));
                DefSheets.Add(new Sheet("61", "97"));
                DefSheets.Add(new Sheet("61", "109"));
                DefSheets.Add(new Sheet("61", "121"));
                DefSheets.Add(new Sheet("61", "145"));
                DefSheets.Add(new Sheet("61", "193"));
                DefSheets.Add(new Sheet("72", "109"));
                DefSheets.Add(new Sheet("72", "121"));
                break;
        }
        return DefSheets;
    }
}

/// <summary>
/// Component form of Default_Lib: its two methods have the same bodies as the static ones, so they
/// return the same values but callers need a reference to this component.
/// </summary>
public class Default_Values : MonoBehaviour
{

    /// <summary>
    /// Same table as Default_Lib.GetDefault_Parameters; an edit to either must be copied to the
    /// other.
    /// </summary>
    public Parameters GetDefault_Parameters(int units)
    {
        Parameters P = new Parameters();
        P.Units = units;
        switch (units)
        {
            case 1:
                P._Blade = "4";
                P.Blade_U = 40;
                P._Padding = "10";
                P.Padding_U = 100;
                P.ListLength_U = 27500;
                P.ListWidth_U = 18300;
                P._ListLength = "2750";
                P._ListWidth = "1830";
                P.Slot_Deep = "8";
                P.Slot_Offset = "15";
                P.Slot_Width = "4";
                P.Edging1 = "2";
                P.Edging2 = "0.4";
                break;
            case 4:
                P._Blade = "0.4";
                P.Blade_U = 40;
                P._Padding = "1";
                P.Padding_U = 100;
                P.ListLength_U = 27500;
                P.ListWidth_U = 18300;
                P._ListLength = "275";
                P._ListWidth = "183";
                P.Slot_Deep = "0.8";
                P.Slot_Offset = "1.5";
                P.Slot_Width = "0.4";
                P.Edging1 = "2";
                P.Edging2 = "0.4";
                break;
            case 3:
                P._Blade = "1/8";
                P.Blade_U = Sk_Utils.GetSize_in_U(P._Blade, 3);
                P._Padding = "1/2";
                P.Padding_U = Sk_Utils.GetSize_in_U(P._Padding, 3);
                P.Slot_Deep = "1/4";
                P.Slot_Offset = "1/2";
                P.Slot_Width = "1/8";
                P._ListLength = "72";
                P._ListWidth = "109";
                P.ListLength_U = Sk_Utils.GetSize_in_U(P._ListLength, 3);
                P.ListWidth_U = Sk_Utils.GetSize_in_U(P._ListWidth, 3);
                P.Edging1 = "2 mm";
                P.Edging2 = "0.5 mm";
                break;
            case 2:
                P._Blade = "0.15";
                P.Blade_U = Sk_Utils.GetSize_in_U(P._Blade, 2);
                P._Padding = "0.5";
                P.Padding_U = Sk_Utils.GetSize_in_U(P._Padding, 2);
                P.Slot_Deep = "0.3";
                P.Slot_Offset = "0.4";
                P.Slot_Width = "0.15";
                P._ListLength = "72";
                P._ListWidth = "109";
                P.ListLength_U = Sk_Utils.GetSize_in_U(P._ListLength, 2);
                P.ListWidth_U = Sk_Utils.GetSize_in_U(P._ListWidth, 2);
                P.Edging1 = "2 mm";
                P.Edging2 = "0.5 mm";    
                break;
        }
        return P;
    }

    /// <summary>
    /// Same lists as Default_Lib.GetDefault_Sheets, and likewise empty for an unmatched code.
    /// </summary>
    public List<Sheet> GetDefault_Sheets(int units)
    {
        List<Sheet> DefSheets = new List<Sheet>();
        switch (units)
        {
            case 1:
                DefSheets.Add(new Sheet("2440", "1830"));
                DefSheets.Add(new Sheet("2620", "1830"));
                DefSheets.Add(new Sheet("2750", "1830"));
                DefSheets.Add(new Sheet("2750", "1750"));
                DefSheets.Add(new Sheet("2800", "2070"));
                DefSheets.Add(new Sheet("2800", "1220"));
                DefSheets.Add(new Sheet("3200", "1830"));
                break;
            case 4:
                DefSheets.Add(new Sheet("244", "183"));
                DefSheets.Add(new Sheet("262", "183"));
                DefSheets.Add(new Sheet("275", "183"));
                DefSheets.Add(new Sheet("275", "175"));
                DefSheets.Add(new Sheet("280", "207"));
                DefSheets.Add(new Sheet("280", "122"));
                DefSheets.Add(new Sheet("320", "183"));
                break;
            case 3:
                DefSheets.Add(new Sheet("49", "97"));
                DefSheets.Add(new Sheet("49", "109"));
                DefSheets.Add(new Sheet("49", "121"));
                DefSheets.Add(new Sheet("61", "97"));
                DefSheets.Add(new Sheet("61", "109"));
                DefSheets.Add(new Sheet("61", "121"));
                DefSheets.Add(new Sheet("61", "145"));
                DefSheets.Add(new Sheet("61", "193"));
                DefSheets.Add(new Sheet("72", "109"));
                DefSheets.Add(new Sheet("72", "121"));
                break;
            case 2:
                DefSheets.Add(new Sheet("49", "97"));
                DefSheets.Add(new Sheet("49", "109"));
                DefSheets.Add(new Sheet("49", "121"));
                DefSheets.Add(new Sheet("61", "97"));
                DefSheets.Add(new Sheet("61", "109"));
                DefSheets.Add(new Sheet("61", "121"));
                DefSheets.Add(new Sheet("61", "145"));
                DefSheets.Add(new Sheet("61", "193"));
                DefSheets.Add(new Sheet("72", "109"));
                DefSheets.Add(new Sheet("72", "121"));
                break;
        }
        return DefSheets;
    }
}
