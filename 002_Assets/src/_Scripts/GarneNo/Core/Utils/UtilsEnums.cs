/*
 * Choice of CSV delimiter, plus an internal code for whether parts or snips cross.
 */
namespace GarneNo.Core.Utils
{
    public enum CSV_Delimiter
    {
        Comma = 0,
        Semicolon = 1
    }

    internal enum Crossing
    {
        NO_CROSSING = 0,
        PARTS_CROSSING = 1,
        SNIPS_CROSSING = 2
    }
}
