using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CuttingTests
{
    // Cuts the order as the results window does: a progress window with CutWindowScript.
    internal static Order Cut(Order o)
    {
        GameObject gi = Play.Start();
        gi.GetComponent<GlobalParameters>().Set_Order(o, Play.NewDir(), "cut.sct");
        GameObject window = UnityEngine.Object.Instantiate(PlayerLoop.Prefab("CutProgress", typeof(RectTransform), typeof(CutWindowScript)));
        window.GetComponent<CutWindowScript>().StartCutting(o, false);
        DateTime end = DateTime.Now.AddSeconds(120);
        while (window != null && DateTime.Now < end)
        {
            PlayerLoop.Step();
            System.Threading.Thread.Sleep(5);
        }
        Assert.True(window == null, "cutting did not end");
        Play.Quit();
        return o;
    }

    // Every placed piece inside its sheet less the offset, the blade between neighbours.
    internal static void CheckLayout(Order o)
    {
        var P = o.parameters;
        var pieces = new List<(int list, int nlist, int x, int y, int l, int w)>();
        foreach (Part p in o.Parts)
            foreach (Coord c in p.Coords.Where(c => c.onList))
            {
                int l, w;
                p.GetSize_withProcessing_U(o, out l, out w);
                if (c.isTurn) { int t = l; l = w; w = t; }
                pieces.Add((c.list, c.nlist, c.X, c.Y, l, w));
                if (c.list >= 0)
                {
                    Assert.InRange(c.X, P.Padding_U, P.ListLength_U - P.Padding_U - l);
                    Assert.InRange(c.Y, P.Padding_U, P.ListWidth_U - P.Padding_U - w);
                }
                else
                {
                    Snip s = o.Snips[-c.list - 2];
                    Assert.InRange(c.X, 0, s.Length_U - l);
                    Assert.InRange(c.Y, 0, s.Width_U - w);
                }
            }
        foreach (var a in pieces)
            foreach (var b in pieces)
                if (!a.Equals(b) && a.list == b.list && a.nlist == b.nlist)
                    Assert.True(b.x >= a.x + a.l + P.Blade_U || a.x >= b.x + b.l + P.Blade_U
                             || b.y >= a.y + a.w + P.Blade_U || a.y >= b.y + b.w + P.Blade_U, "pieces overlap or touch: " + a + " " + b);
    }

    [Theory]
    [InlineData(Constants.ALGORITM_LENGTH)]
    [InlineData(Constants.ALGORITM_WIDTH)]
    [InlineData(Constants.ALGORITM_OPT)]
    public void Cut_PlacesEveryPart_InsideTheSheet_WithTheBladeBetween(int algoritm)
    {
        Order o = Orders.Make("2800", "2070", "4", "10", ("1200", "700", 5, true), ("600", "400", 7, true), ("900", "300", 4, false));
        o.parameters.Algoritm = algoritm;
        Cut(o);
        Assert.All(o.Parts, p => Assert.Equal(p.Amount, p.Coords.Count(c => c.onList)));
        Assert.Equal(16, o.PartsPlased);
        Assert.True(o.SheetCount >= 1);
        CheckLayout(o);
    }

    [Fact]
    public void Cut_UsesRemnantsFirst_AndLeavesAPartBiggerThanTheSheet()
    {
        Order o = Orders.Make("2800", "2070", "4", "10", ("600", "400", 4, true), ("3000", "500", 1, false));
        o.parameters.SnipsCutFirst = true;
        Orders.AddSnip(o, "1300", "900", 1);
        Cut(o);
        Assert.Equal(1, o.Snips[0].nCutted);
        Assert.Equal(4, o.Parts[0].Coords.Count(c => c.onList && c.list < 0));
        Assert.DoesNotContain(o.Parts[1].Coords, c => c.onList);
        CheckLayout(o);
    }
}

public class EditorTests
{
    [Fact]
    public void Editor_PlacesAPartIntoTheFreePieceOfANewSheet()
    {
        Order o = CuttingTests.Cut(Orders.Make("2800", "2070", "4", "10", ("1200", "700", 3, true)));
        Part extra = Orders.AddPart(o, "900", "700", 1, false);
        GameObject gi = Play.Start();
        gi.GetComponent<GlobalParameters>().Set_Order(o, Play.NewDir(), "edit.sct");
        gi.GetComponent<WindowsManager>().ChangeWindow(7);
        Play.Steps(2);
        EditorWindowScript editor = UnityEngine.Object.FindObjectOfType<EditorWindowScript>();
        int sheets = o.SheetCount;
        editor.AddListClick();
        Assert.Equal(sheets + 1, o.SheetCount);
        int free = o.NSnips.FindIndex(n => n.list == o.SheetCount);
        Assert.True(editor.PlacePartToSnip(o.Parts.IndexOf(extra), -1, free));
        Coord c = extra.Coords[0];
        Assert.True(c.onList);
        Assert.Equal(o.SheetCount, c.list);
        Assert.Equal(new[] { 100, 100 }, new[] { c.X, c.Y });
        CuttingTests.CheckLayout(o);
        Play.Quit();
    }
}
