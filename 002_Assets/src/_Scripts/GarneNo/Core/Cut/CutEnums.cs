/*
 * Cut direction, horizontal or vertical, and whether a sheet is full stock or a remnant.
 */
namespace GarneNo.Core.Cut
{
    public enum CutDirection
    {
        HORZ = 0,
        VERT = 1
    }

    public enum CutSheetType
    {
        SHEET = 0,
        REMNANT = 1
    }
}
