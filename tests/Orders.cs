/*
 * Builds small orders for the tests in memory. Each size is kept as the typed string and is also
 * converted to internal units using the order's unit setting. Make sets millimetres first, because
 * every later conversion, including AddPart's and AddSnip's, reads o.parameters.Units.
 */
using System.Collections.Generic;

// Small orders for the tests, typed as the parts table and the parameters window fill them.
static class Orders
{
    internal static Order Make(string length, string width, string blade, string padding, params (string L, string W, int Qty, bool Turn)[] parts)
    {
        Order o = new Order();
        Parameters P = o.parameters;
        P.Units = Constants.UNITS_MM;
        P._ListLength = length; P._ListWidth = width; P._Blade = blade; P._Padding = padding;
        P.ListLength_U = Sk_Utils.GetSize_in_U(length, P.Units);
        P.ListWidth_U = Sk_Utils.GetSize_in_U(width, P.Units);
        P.Blade_U = Sk_Utils.GetSize_in_U(blade, P.Units);
        P.Padding_U = Sk_Utils.GetSize_in_U(padding, P.Units);
        foreach (var p in parts) AddPart(o, p.L, p.W, p.Qty, p.Turn);
        return o;
    }

    internal static Part AddPart(Order o, string length, string width, int qty, bool turn)
    {
        // Numbering follows the current count, so the first part gets 1 and the name "Part1", and
        // a part added to an order of three parts gets 4.
        Part p = new Part { Npart = o.Parts.Count + 1, Name = "Part" + (o.Parts.Count + 1), _length = length, _width = width, Amount = qty, Turn = turn };
        p.Length_U = Sk_Utils.GetSize_in_U(length, o.parameters.Units);
        p.Width_U = Sk_Utils.GetSize_in_U(width, o.parameters.Units);
        // Multiplying after the cast to long keeps products above int's range, such as 50000 ×
        // 50000 = 2,500,000,000.
        p.Sq_U = (long)p.Length_U * p.Width_U;
        // One Coord is added per piece, so Coords.Count equals Amount; a quantity of zero or less
        // adds none.
        for (int i = 0; i < qty; i++) p.Coords.Add(new Coord(0, 0, -1, -1, false));
        o.Parts.Add(p);
        return p;
    }

    internal static Snip AddSnip(Order o, string length, string width, int qty)
    {
        Snip s = new Snip { _length = length, _width = width, Amount = qty };
        s.Length_U = Sk_Utils.GetSize_in_U(length, o.parameters.Units);
        s.Width_U = Sk_Utils.GetSize_in_U(width, o.parameters.Units);
        s.Sq_U = (long)s.Length_U * s.Width_U;
        o.Snips.Add(s);
        return s;
    }
}
