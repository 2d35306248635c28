/*
 * Calls the older cutters and line helpers directly, without the progress window, and checks that
 * they finish and place what fits. It also checks that saved app settings and the language tables
 * load. Each Debug_Cut call starts from an order cleared by ClearCuttingInfo.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class OlderTests
{
    [Fact]
    public void OlderCutter_DebugCut_PlacesEveryPart_WithoutOverlap()
    {
        Order o = Orders.Make("2800", "2100", "4", "10", ("500", "300", 3, true), ("1200", "750", 2, false), ("300", "300", 5, true));
        Sk_Utils.ClearCuttingInfo(o);
        new OldModel_temp.CutOptimal().Debug_Cut(o, false, false, true, true);
        // 3 + 2 + 5 = 10 copies.
        Assert.Equal(10, o.PartsPlased);
        Assert.All(o.Parts, p => Assert.Equal(p.Amount, p.Coords.Count(c => c.onList)));
        CuttingTests.CheckLayout(o);
    }

    [Fact]
    public void OlderCutters_DebugCut_End_WhenAPartFitsTheSheetButNotInsideTheOffsets()
    {
        // the 2790 part is kept for the uncut remnant (remnants first), fits the sheet, but not the sheet less two offsets
        var cutters = new System.Func<Order, object>[] {
            o => new OldModel_temp.CutLength_NG().Debug_Cut(o, false, false, true, true),
            o => new OldModel_temp.NGLength_Alg().Debug_Cut(o, false, false, true, true),
            o => new OldModel_temp.CutWidth_16().Debug_Cut(o, false, false, true, true),
            o => new OldModel_temp.CutWidth_Alg().Debug_Cut(o, false, false, true, true),
            o => new OldModel_temp.CutOptimal().Debug_Cut(o, false, false, true, true) };
        foreach (var cut in cutters)
        {
            Order o = Orders.Make("2800", "2070", "4", "10", ("600", "400", 2, true), ("2790", "500", 1, false));
            o.parameters.SnipsCutFirst = true;
            Orders.AddSnip(o, "2800", "2070", 1);
            Sk_Utils.ClearCuttingInfo(o);
            // Each cutter runs on a task with a 20-second wait, so one that never returns fails
            // the test instead of hanging it. The two 600x400 copies get placed and the 2790 part
            // does not.
            Assert.True(System.Threading.Tasks.Task.Run(() => cut(o)).Wait(20000), "cutting did not end");
            Assert.Equal(2, o.PartsPlased);
        }
        Order m = Orders.Make("2800", "2070", "4", "10", ("600", "400", 2, true), ("2790", "500", 1, false));
        // The same order without the remnant, cut by GetMaps, must also stop with the two small
        // copies placed.
        Assert.True(System.Threading.Tasks.Task.Run(() => CutMethods.GetMaps(3, m, true)).Wait(20000), "cutting did not end");
        Assert.Equal(2, m.PartsPlased);
    }

    [Fact]
    public void OlderCutter_DebugCut_CutsA650WidePart()
    {
        Order o = Orders.Make("2800", "2070", "4", "10", ("1000", "650", 2, false));
        Sk_Utils.ClearCuttingInfo(o);
        new OldModel_temp.CutOptimal().Debug_Cut(o, false, false, true, true);
        Assert.Equal(2, o.PartsPlased);
        CuttingTests.CheckLayout(o);
    }

    [Fact]
    public void OlderLinearCutter_CutsItsWidthsAgain_OnASecondStart()
    {
        Linear linear = new GameObject("Linear").AddComponent<Linear>();
        linear.startCut();
        linear.startCut1();
        // There is no assert: the test passes if the second and third starts run without throwing.
        linear.startCut1();
    }

    [Fact]
    public void OlderLineCutter_ReturnsTheFilledLine_OrNoneWhenThePartsCanNotFillIt()
    {
        L_Perfect perfect = new GameObject("L_Perfect").AddComponent<L_Perfect>();
        Assert.Equal(new[] { 1200, 600, 600 }, perfect.Get_Lines_Widthes(new List<int> { 600 }, new[] { 3 }, 1250, 4));
        // Two 500 widths cannot fill a line of 3000, so no widths come back.
        Assert.Empty(perfect.Get_Lines_Widthes(new List<int> { 500 }, new[] { 2 }, 3000, 4));
    }

    [Fact]
    public void AppState_ReadsTheSavedUnitsSheetsAndLanguage()
    {
        Play.Start();
        PlayerPrefs.SetInt("Units", 4);
        PlayerPrefs.SetInt("SheetSizeCount", 2);
        PlayerPrefs.SetString("SheetSizeL1", "275");
        PlayerPrefs.SetString("SheetSizeW1", "183");
        // The second stored sheet has a non-numeric length, so only the first becomes a panel.
        PlayerPrefs.SetString("SheetSizeL2", "abc");
        PlayerPrefs.SetString("SheetSizeW2", "122");
        PlayerPrefs.SetString("LNG", "RUS");
        // Panels are cleared first so only the sizes read here are counted.
        AppState.Panels.Clear();
        Assert.True(AppState.INITIALIZE_APP(null));
        Assert.Equal(Dimensions_Units.SM, AppState.App_Units);
        Assert.Equal("RUS", AppState.App_LNG);
        Assert.Equal("Меню", AppState.App_Dict["k_menu"]);
        Assert.Equal("275", Assert.Single(AppState.Panels).Length);
        Play.Quit();
    }
}

/// <summary>
/// The German table lacks k_menu, so both GetPhrase and Languages.GER_ give the English Menu.
/// k_apply, a key the German table has, comes back in German.
/// </summary>
public class LanguageTests
{
    [Fact]
    public void Phrase_InRussianAndEnglish_AndAnotherLanguageFallsBackToEnglish()
    {
        Assert.Equal("Меню", LNG.GetPhrase("k_menu", "RUS"));
        Assert.Equal("Menu", LNG.GetPhrase("k_menu", "ENG"));
        Assert.False(LNG_TEMP.GER_.ContainsKey("k_menu"));
        Assert.Equal("Menu", LNG.GetPhrase("k_menu", "GER"));
        Assert.Equal("Menu", Languages.GER_["k_menu"]);
        Assert.Equal("Anwenden", LNG.GetPhrase("k_apply", "GER"));
    }
}
