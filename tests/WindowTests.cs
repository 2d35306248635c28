/*
 * Drives the program's windows, with one player per test. An order is set through GlobalParameters
 * and a window is opened through WindowsManager. Frames are stepped so the window's objects exist;
 * the test then writes into named UI objects and calls the window script's own read, click and row
 * methods. Results are checked in the window and in the order; a refused read leaves the order as
 * it was.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WindowTests
{
    [Fact]
    public void PartsTable_RowTypedIn_IsReadIntoTheOrder()
    {
        GameObject gi = Play.Start();
        GlobalParameters gp = gi.GetComponent<GlobalParameters>();
        gp.Set_Order(Orders.Make("2800", "2070", "4", "10"), Play.NewDir(), "");
        gi.GetComponent<WindowsManager>().ChangeWindow(Constants.PARTS_WINDOW);
        Play.Steps(2);
        PartsWindowScript parts = Object.FindObjectOfType<PartsWindowScript>();
        // Two empty rows are added, and a frame is stepped so their objects can be found by name.
        parts.AddRow();
        parts.AddRow();
        Play.Steps(1);
        string[][] typed = { new[] { "600", "400", "2" }, new[] { "3000", "400", "1" } };
        for (int i = 0; i < typed.Length; i++)
        {
            GameObject.Find("LRow" + i).GetComponent<Text>().text = typed[i][0];
            GameObject.Find("WRow" + i).GetComponent<Text>().text = typed[i][1];
            GameObject.Find("ARow" + i).GetComponent<Text>().text = typed[i][2];
        }
        // The only change between the refused and the accepted read is the second length, 3000
        // against 1000 on a 2800 sheet.
        Assert.False(parts.ReadParts());
        GameObject.Find("LRow1").GetComponent<Text>().text = "1000";
        Assert.True(parts.ReadParts());
        Assert.Equal(new[] { "600x400x2", "1000x400x1" }, gp.order.Parts.ConvertAll(p => p._length + "x" + p._width + "x" + p.Amount));
        // 600 is stored as 6000 units, ten per millimetre.
        Assert.Equal(6000, gp.order.Parts[0].Length_U);
        Play.Quit();
    }

    [Fact]
    public void SettingsWindow_FromTheMenu_AppliesUnitsAndLanguage_ShowsAWrongFolderRed_AndItsResetGivesTheNextStartDefaults()
    {
        string persistent = Play.NewDir();
        GlobalParameters gp = Play.Start(persistent).GetComponent<GlobalParameters>();
        // The language before any change, compared after the reset and restart.
        string lng = gp.LNG;
        gp.Set_Order(Orders.Make("2800", "2070", "4", "10"), persistent, "");
        gp.GetComponent<WindowsManager>().ChangeWindow(14);
        Play.Steps(2);
        AppSettingsScript settings = Object.FindObjectOfType<AppSettingsScript>();
        settings.DI_T.isOn = true;
        settings.Units_Apply();
        settings.RUS_T.isOn = true;
        settings.LNG_Apply_Click();
        Assert.Equal(Constants.UNITS_DECIMAL_INCHES, gp.order.parameters.Units);
        Assert.Equal("RUS", gp.LNG);
        settings.Projects_IF.text = "/no/such/folder";
        settings.IF_Projects_EndEdit();
        // A folder that does not exist shows red, an existing one black, and an empty entry red
        // again.
        Assert.Equal(Color.red, settings.Projects_IF.GetComponent<Text>().color);
        settings.Projects_IF.text = persistent;
        settings.IF_Projects_EndEdit();
        Assert.Equal(Color.black, settings.Projects_IF.GetComponent<Text>().color);
        settings.Projects_IF.text = "";
        settings.IF_Projects_EndEdit();
        Assert.Equal(Color.red, settings.Projects_IF.GetComponent<Text>().color);
        settings.ClearOptions();
        Play.Quit();
        // After ClearOptions and a restart on the same persistent folder, the language is back to
        // its value before the change.
        Assert.Equal(lng, Play.Start(persistent).GetComponent<GlobalParameters>().LNG);
        Play.Quit();
    }

    [Fact]
    public void Tables_ClickedCell_MakesItsRowTheActiveRow()
    {
        GameObject gi = Play.Start();
        GlobalParameters gp = gi.GetComponent<GlobalParameters>();
        Order o = Orders.Make("2800", "2070", "4", "10", ("100", "100", 1, true), ("200", "100", 1, true), ("300", "100", 1, true));
        foreach (string l in new[] { "1000", "900", "800" }) Orders.AddSnip(o, l, "500", 1);
        gp.Set_Order(o, Play.NewDir(), "");
        WindowsManager wm = gi.GetComponent<WindowsManager>();
        wm.ChangeWindow(Constants.SNIPS_WINDOW);
        Play.Steps(2);
        SnipsWindowScript snips = Object.FindObjectOfType<SnipsWindowScript>();
        // Snip rows are numbered from 1, so WRowS2 is the 900 row; clicking it makes it the row
        // DeleteRow removes.
        GameObject.Find("WRowS2").GetComponent<EditTextSelect>().OnClick();
        snips.DeleteRow();
        Assert.True(snips.ReadSnips());
        Assert.Equal(new[] { "1000", "800" }, gp.order.Snips.Select(s => s._length));
        wm.ChangeWindow(Constants.PARTS_WINDOW);
        Play.Steps(2);
        PartsWindowScript parts = Object.FindObjectOfType<PartsWindowScript>();
        // Part rows start at 0, so LRow1 is the 200 part.
        GameObject.Find("LRow1").GetComponent<EditTextSelect>().OnClick();
        parts.DeleteRow();
        GameObject.Find("NamePartRow0").GetComponent<InputField>().Select();
        // With row 0 selected, the new empty row goes below it, between 100 and 300.
        parts.InsertRow();
        Play.Steps(2);
        Assert.Equal(new[] { "100", "", "300" }, Enumerable.Range(0, 3).Select(i => GameObject.Find("LRow" + i).GetComponent<Text>().text));
        Play.Quit();
    }

    [Fact]
    public void Windows_RefuseEmptyZeroAndWrongSizes_OrderUnchanged()
    {
        GameObject gi = Play.Start();
        GlobalParameters gp = gi.GetComponent<GlobalParameters>();
        Order o = Orders.Make("2800", "2070", "4", "10");
        for (int i = 0; i < 8; i++) Orders.AddPart(o, "100", "100", 1, true);
        Orders.AddSnip(o, "1000", "500", 1);
        gp.Set_Order(o, Play.NewDir(), "");
        WindowsManager wm = gi.GetComponent<WindowsManager>();
        // Closes the warning with OK and returns its text; if no warning is open, w is null and
        // the call throws.
        System.Func<string> warned = () => { WarningScript w = Object.FindObjectOfType<WarningScript>(); w.OKClick(); return w.Message.text; };
        wm.ChangeWindow(Constants.SNIPS_WINDOW);
        Play.Steps(2);
        GameObject.Find("LRowS1").GetComponent<Text>().text = "";
        Assert.False(Object.FindObjectOfType<SnipsWindowScript>().ReadSnips());
        Assert.Equal("There are empty cells!\n", warned());
        // The refused read leaves the snip at 1000.
        Assert.Equal("1000", gp.order.Snips[0]._length);
        GameObject.Find("LRowS1").GetComponent<Text>().text = "0";
        Assert.False(Object.FindObjectOfType<SnipsWindowScript>().ReadSnips());
        Assert.Equal("Size cannot be zero!\n", warned());
        GameObject.Find("LRowS1").GetComponent<Text>().text = "1000";
        // A letter O in place of a zero and a negative length are both refused.
        foreach (string typed in new[] { "28O0", "-2800" })
        {
            wm.ChangeWindow(Constants.SETTINGS_WINDOW);
            Play.Steps(2);
            Object.FindObjectOfType<ParametersScript>().ListLength.text = typed;
            Assert.False(Object.FindObjectOfType<ParametersScript>().ReadParameters());
            Assert.Equal("Error reading sizes!", warned());
            Object.FindObjectOfType<ParametersScript>().ListLength.text = "2800";
            wm.ChangeWindow(Constants.RESULT_WINDOW);
            Play.Steps(2);
            Object.FindObjectOfType<ResultsStartScript>().LLText.text = typed;
            Object.FindObjectOfType<ResultsStartScript>().OKClick_MultiThreads();
            Assert.Equal("Error reading sizes!", warned());
            // The results window reads the same size and gives the same warning, and no
            // please-wait window appears.
            Assert.Null(GameObject.Find("PleaseWaitWindow"));
            Object.FindObjectOfType<ResultsStartScript>().CancelClick();
        }
        wm.ChangeWindow(Constants.PARTS_WINDOW);
        Play.Steps(2);
        PartsWindowScript parts = Object.FindObjectOfType<PartsWindowScript>();
        GameObject.Find("LRow0").GetComponent<Text>().text = "0";
        Assert.False(parts.ReadParts());
        Assert.Equal("Size cannot be zero!\n", warned());
        GameObject.Find("LRow0").GetComponent<Text>().text = "100";
        parts.AddRow();
        Play.Steps(1);
        // The added empty row makes the whole read fail.
        Assert.False(parts.ReadParts());
        Assert.Equal("There are empty cells!\n", warned());
        Assert.Equal(Enumerable.Repeat("100", 8), gp.order.Parts.Select(p => p._length));
        // After every refusal the order still has its eight 100 parts and a sheet of 28000 units,
        // 2800 × 10.
        Assert.Equal(28000, gp.order.parameters.ListLength_U);
        Play.Quit();
    }

    [Fact]
    public void PartsTable_FourFullSheetParts_ShowTheirArea()
    {
        GameObject gi = Play.Start();
        gi.GetComponent<GlobalParameters>().Set_Order(Orders.Make("2800", "2070", "4", "10", ("2780", "2050", 4, true)), Play.NewDir(), "");
        gi.GetComponent<WindowsManager>().ChangeWindow(Constants.PARTS_WINDOW);
        Play.Steps(2);
        // 2780 × 2050 mm is 5.699 m², and four of them make 22.796; the text is parsed with the
        // invariant culture and compared to three decimals.
        Assert.Equal(22.796f, float.Parse(GameObject.Find("SqParts").GetComponent<Text>().text, System.Globalization.CultureInfo.InvariantCulture), 3);
        Play.Quit();
    }

    [Fact]
    public void ParametersWindow_ReloadedOnResize_KeepsManagerAndCustomer()
    {
        GameObject gi = Play.Start();
        GlobalParameters gp = gi.GetComponent<GlobalParameters>();
        gp.Set_Order(Orders.Make("2800", "2070", "4", "10"), Play.NewDir(), "");
        gp.order.Manager = "Ivan";
        gp.order.Customer = "ACME";
        WindowsManager wm = gi.GetComponent<WindowsManager>();
        wm.ChangeWindow(Constants.SETTINGS_WINDOW);
        Play.Steps(2);
        // The window is reloaded for the screen, and the read afterwards must still return the
        // manager and customer set above.
        wm.Set_UI_To_Screen();
        Play.Steps(2);
        Assert.True(Object.FindObjectOfType<ParametersScript>().ReadParameters());
        Assert.Equal(new[] { "Ivan", "ACME" }, new[] { gp.order.Manager, gp.order.Customer });
        Play.Quit();
    }
}
