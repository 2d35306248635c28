/*
 * Cuts orders through the progress window the results view uses, then checks the layout geometry
 * and how the cutting and editor windows show the result. The other test classes use Cut and
 * CheckLayout as well. Cut opens and quits its own Play session, so a caller starts a new session
 * to view the cut order. CheckLayout works in U and takes negative sheet numbers as remnants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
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
        // The window becomes null once it is destroyed at the end of cutting. The 120-second limit
        // turns a cut that never finishes into a failed assert instead of a hung test.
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
                // A sheet keeps an offset on every edge. For example, a piece 12000 U long on a
                // 28000 U sheet with offset p must start between p and 16000 - p.
                if (c.list >= 0)
                {
                    Assert.InRange(c.X, P.Padding_U, P.ListLength_U - P.Padding_U - l);
                    Assert.InRange(c.Y, P.Padding_U, P.ListWidth_U - P.Padding_U - w);
                }
                else
                {
                    // A negative list number is a remnant: -2 is Snips[0] and -3 is Snips[1]. A
                    // remnant is checked against its own size, with no offset.
                    Snip s = o.Snips[-c.list - 2];
                    Assert.InRange(c.X, 0, s.Length_U - l);
                    Assert.InRange(c.Y, 0, s.Width_U - w);
                }
            }
        // Any two pieces on the same sheet copy (same list and nlist) must be at least a blade
        // apart on one axis. With a at x 100 and length 6000, and a blade of 40, b passes at x
        // 6140 or more.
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
        // 5 + 7 + 4 = 16 copies in all, which the count below expects.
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
        // The four turnable 600x400 copies fit the 1300x900 remnant two by two, 1200x800 plus the
        // blade gaps. The 3000 part is longer than both sides of the 2800x2070 sheet and is not
        // turnable, so it stays unplaced.
        Order o = Orders.Make("2800", "2070", "4", "10", ("600", "400", 4, true), ("3000", "500", 1, false));
        o.parameters.SnipsCutFirst = true;
        Orders.AddSnip(o, "1300", "900", 1);
        Cut(o);
        Assert.Equal(1, o.Snips[0].nCutted);
        Assert.Equal(4, o.Parts[0].Coords.Count(c => c.onList && c.list < 0));
        Assert.DoesNotContain(o.Parts[1].Coords, c => c.onList);
        CheckLayout(o);
    }

    [Fact]
    public void CuttingView_ShowsFreePiecesInMm_AndOpensARemnantsOnlyCutOnItsFirstCopy()
    {
        Order o = Cut(Orders.Make("2800", "2070", "4", "10", ("1200", "700", 5, true), ("600", "400", 7, true)));
        GameObject gi = Play.Start();
        gi.GetComponent<GlobalParameters>().Set_Order(o, Play.NewDir(), "view.sct");
        gi.GetComponent<WindowsManager>().ChangeWindow(Constants.RESULT_WINDOW);
        Play.Steps(2);
        // The free pieces' sizes are noted here so the check below can show that opening the
        // cutting view leaves them unchanged.
        var sizes = o.NSnips.ConvertAll(n => n._length + "x" + n._width);
        gi.GetComponent<WindowsManager>().ChangeWindow(Constants.FILE_MENU);
        Play.Steps(1);
        UnityEngine.Object.FindObjectOfType<MenuScript>().Click(8);
        Play.Steps(2);
        // A free piece 27800 U long must read 2780 in the mm view, since 1000 mm is 10000 U.
        Assert.Equal("2780", GameObject.Find("lengthsnipText" + o.NSnips.FindIndex(n => n.Length_U == 27800)).GetComponent<Text>().text);
        Assert.Equal(sizes, o.NSnips.ConvertAll(n => n._length + "x" + n._width));
        Play.Quit();

        o = Orders.Make("2800", "2070", "4", "10", ("600", "400", 5, true));
        o.parameters.SnipsCutFirst = true;
        o.parameters.ActiveSheet = 1; // the view was last on a sheet
        // Five copies against a three-copy remnant: four fit the first copy and the fifth goes on
        // the second. No sheet is used, so the view must open on the remnant even though
        // ActiveSheet is 1.
        Orders.AddSnip(o, "1300", "900", 3);
        Cut(o);
        gi = Play.Start();
        gi.GetComponent<GlobalParameters>().Set_Order(o, Play.NewDir(), "remnants.sct");
        gi.GetComponent<WindowsManager>().ChangeWindow(Constants.CUT_WINDOW);
        Play.Steps(2);
        Assert.Equal("1300X900 - 1 (2)", GameObject.Find("listtext-3").GetComponent<Text>().text);
        Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<PartCutScript>().Length);
        UnityEngine.Object.FindObjectOfType<CuttingWindowScript>().ForwardSheetClick();
        Assert.Equal("1300X900 - 2 (2)", GameObject.Find("listtext-4").GetComponent<Text>().text);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<PartCutScript>());
        Play.Quit();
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
        gi.GetComponent<WindowsManager>().ChangeWindow(Constants.EDIT_WINDOW);
        Play.Steps(2);
        EditorWindowScript editor = UnityEngine.Object.FindObjectOfType<EditorWindowScript>();
        int sheets = o.SheetCount;
        editor.AddListClick();
        Assert.Equal(sheets + 1, o.SheetCount);
        // The new sheet's number equals the new SheetCount, which picks out its free piece.
        int free = o.NSnips.FindIndex(n => n.list == o.SheetCount);
        Assert.True(editor.PlacePartToSnip(o.Parts.IndexOf(extra), -1, free));
        Coord c = extra.Coords[0];
        Assert.True(c.onList);
        Assert.Equal(o.SheetCount, c.list);
        // The part lands in the free piece's corner, 100 U (10 mm) in on both axes.
        Assert.Equal(new[] { 100, 100 }, new[] { c.X, c.Y });
        CuttingTests.CheckLayout(o);
        Play.Quit();
    }

    [Fact]
    public void Editor_ShowsAnAddedRemnant_AndKeepsTheFreeAreasAfterAMove()
    {
        Order o = Orders.Make("2800", "2070", "4", "10", ("1200", "700", 3, true), ("600", "400", 3, true));
        Orders.AddSnip(o, "1300", "900", 1);
        CuttingTests.Cut(o);
        GameObject gi = Play.Start();
        gi.GetComponent<GlobalParameters>().Set_Order(o, Play.NewDir(), "edit.sct");
        WindowsManager wm = gi.GetComponent<WindowsManager>();
        wm.ChangeWindow(Constants.RESULT_WINDOW);
        Play.Steps(2);
        // Free area plus waste is the part of the sheets that parts do not cover. The edits below
        // may move area between the two, but the sum must not change.
        float freeAndWaste = o.NSnips_Sq + o.Waste_Sq;
        wm.EditorToggle.isOn = true;
        Play.Steps(2);
        EditorWindowScript editor = UnityEngine.Object.FindObjectOfType<EditorWindowScript>();
        editor.AddSnipClick();
        Play.Steps(1);
        GameObject.Find("SSRow0").GetComponent<Toggle>().isOn = true;
        UnityEngine.Object.FindObjectOfType<EditorSS_Script>().OKClick();
        Assert.NotNull(GameObject.Find("list0_1"));
        editor.DeleteSheet();
        Assert.Equal(0, o.Snips[0].nCutted);
        Assert.NotNull(GameObject.Find("list1"));
        Play.Steps(1);
        // the second 600x400 (at 1618,714) is dragged off the sheet (the parts' list put beside it) and dropped at the right edge
        // of the bottom free piece (the stand-in centres all pieces on the sheet: only that widest one holds the point)
        GameObject.Find("EditPartsScroll").transform.position = new Vector3(1000, 0, 0);
        PartEditScript part = GameObject.Find("part_1_1").GetComponent<PartEditScript>();
        part.OnBeginDrag(new PointerEventData());
        RectTransform bottom = UnityEngine.Object.FindObjectsOfType<SnipEditScript>().First(s => o.NSnips[s.IS].Y == 14180).GetComponent<RectTransform>();
        // rect.position is the rect's lower-left corner relative to its pivot, so this point sits
        // 0.1 left of the piece's right edge and 1 above its bottom.
        part.OnEndDrag(new PointerEventData { position = (Vector2)bottom.position + bottom.rect.position + new Vector2(bottom.rect.width - 0.1f, 1) });
        // The copy takes the piece's Y, 14180, and X 100, although it was dropped at the piece's
        // right edge. The drop picks the piece, not the exact spot.
        Assert.Equal(new[] { 100, 14180 }, new[] { o.Parts[1].Coords[1].X, o.Parts[1].Coords[1].Y });
        wm.ChangeWindow(Constants.RESULT_WINDOW);
        Play.Steps(2);
        // Only pieces over 20000 U² (200 mm²) count as free, so the expected free area sums only
        // those larger pieces.
        float free = Sk_Utils.GetSq_in_KV_M(o.NSnips.Where(n => (long)n.Length_U * n.Width_U > 20000).Sum(n => (long)n.Length_U * n.Width_U));
        Assert.Equal(free, o.NSnips_Sq, 3);
        Assert.Equal(freeAndWaste - free, o.Waste_Sq, 3);
        CuttingTests.CheckLayout(o);
        Play.Quit();
    }
}
