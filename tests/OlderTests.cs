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
        Assert.Equal(10, o.PartsPlased);
        Assert.All(o.Parts, p => Assert.Equal(p.Amount, p.Coords.Count(c => c.onList)));
        CuttingTests.CheckLayout(o);
    }

    [Fact]
    public void AppState_ReadsTheSavedUnitsSheetsAndLanguage()
    {
        Play.Start();
        PlayerPrefs.SetInt("Units", 4);
        PlayerPrefs.SetInt("SheetSizeCount", 2);
        PlayerPrefs.SetString("SheetSizeL1", "275");
        PlayerPrefs.SetString("SheetSizeW1", "183");
        PlayerPrefs.SetString("SheetSizeL2", "abc");
        PlayerPrefs.SetString("SheetSizeW2", "122");
        PlayerPrefs.SetString("LNG", "RUS");
        AppState.Panels.Clear();
        Assert.True(AppState.INITIALIZE_APP(null));
        Assert.Equal(Dimensions_Units.SM, AppState.App_Units);
        Assert.Equal("RUS", AppState.App_LNG);
        Assert.Equal("Меню", AppState.App_Dict["k_menu"]);
        Assert.Equal("275", Assert.Single(AppState.Panels).Length);
        Play.Quit();
    }
}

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
