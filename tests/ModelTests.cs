/*
 * Checks Sk_Utils' unit handling and result figures without Unity. Sizes go to and from U, the
 * integer unit orders store, and convert between units. Entered strings are checked, a whole order
 * changes units, and a placed order yields its areas.
 */
using System.Collections.Generic;
using Xunit;

public class ModelTests
{
    /// <summary>
    /// One U is 0.1 mm or 0.001 inch. So 1000 mm and 100 cm both give 10000, 39.375 in gives 39375,
    /// and the fraction 72 1/2 gives 72500.
    /// </summary>
    [Theory]
    [InlineData("1000", Constants.UNITS_MM, 10000)]
    [InlineData("100", Constants.UNITS_SANTIMETERS, 10000)]
    [InlineData("39.375", Constants.UNITS_DECIMAL_INCHES, 39375)]
    [InlineData("72 1/2", Constants.UNITS_IMPERIAL_INCHES, 72500)]
    public void Size_ConvertsToU_AndBack(string size, int units, int u)
    {
        Assert.Equal(u, Sk_Utils.GetSize_in_U(size, units));
        Assert.Equal(size, Sk_Utils.GetSize_from_U(u, units));
    }

    [Fact]
    public void ConvertSize_BetweenUnits()
    {
        Assert.Equal("100", Sk_Utils.ConvertSize("1000", Constants.UNITS_MM, Constants.UNITS_SANTIMETERS));
        Assert.Equal("10", Sk_Utils.ConvertSize("254", Constants.UNITS_MM, Constants.UNITS_DECIMAL_INCHES));
        Assert.Equal("1 1/2", Sk_Utils.ConvertSize("1.5", Constants.UNITS_DECIMAL_INCHES, Constants.UNITS_IMPERIAL_INCHES));
    }

    [Fact]
    public void CheckString_RejectsEmptyAndTooBig()
    {
        int max = Sk_Utils.GetMaxLimit(Constants.UNITS_MM);
        Assert.Equal(Constants.SIZE_EMPTY, Sk_Utils.CheckString("", Constants.UNITS_MM, max));
        Assert.Equal(Constants.SIZE_BIG, Sk_Utils.CheckString("200000", Constants.UNITS_MM, max));
        Assert.Equal(Constants.SIZE_OK, Sk_Utils.CheckString("600", Constants.UNITS_MM, max));
    }

    [Fact]
    public void ChangeUnits_ConvertsOrderPartsRemnantsAndSheets()
    {
        Order o = Orders.Make("2800", "2070", "4", "10", ("600", "400", 2, true));
        Orders.AddSnip(o, "1000", "500", 1);
        List<Sheet> sheets;
        Sk_Utils.ChangeUnits(o, new List<Sheet> { new Sheet("2500", "1250") }, Constants.UNITS_SANTIMETERS, out sheets);
        Assert.Equal(Constants.UNITS_SANTIMETERS, o.parameters.Units);
        Assert.Equal("280", o.parameters._ListLength);
        Assert.Equal("60", o.Parts[0]._length);
        // The text changes to cm while U stays at 6000, since 600 mm is exactly 60 cm.
        Assert.Equal(6000, o.Parts[0].Length_U);
        Assert.Equal("50", o.Snips[0]._width);
        Assert.Equal("250", sheets[0]._length);

        Sk_Utils.ChangeUnits(o, sheets, Constants.UNITS_DECIMAL_INCHES, out sheets);
        Assert.Equal(Sk_Utils.GetSize_in_U(o.Parts[0]._length, Constants.UNITS_DECIMAL_INCHES), o.Parts[0].Length_U);
        // 600 mm is 23.622 in. U is recomputed from the rounded inch text, so it is only checked
        // against a range.
        Assert.InRange(o.Parts[0].Length_U, 23620, 23625);
    }

    [Fact]
    public void GetResultsOrder_FiguresOfPlacedOrder()
    {
        Order o = Orders.Make("1000", "500", "0", "0", ("500", "500", 2, false));
        o.Parts[0].Coords[0] = new Coord(0, 0, 0, 0, true);
        // Two 500x500 copies, 5000 U apart, fill the 1000x500 sheet: 0.5 m² of sheet, 0.5 m² of
        // parts and no waste.
        o.Parts[0].Coords[1] = new Coord(0, 0, 5000, 0, true);
        o.SheetCount = 1;
        Sk_Utils.GetResultsOrder(o);
        Assert.Equal(2, o.PartsCount);
        Assert.Equal(2, o.PartsPlased);
        Assert.Equal(0.5f, o.Sheets_Sq, 3);
        Assert.Equal(0.5f, o.PartsSq, 3);
        Assert.Equal(0f, o.Waste_Sq, 3);
    }
}
