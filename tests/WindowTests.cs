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
        Assert.False(parts.ReadParts());
        GameObject.Find("LRow1").GetComponent<Text>().text = "1000";
        Assert.True(parts.ReadParts());
        Assert.Equal(new[] { "600x400x2", "1000x400x1" }, gp.order.Parts.ConvertAll(p => p._length + "x" + p._width + "x" + p.Amount));
        Assert.Equal(6000, gp.order.Parts[0].Length_U);
        Play.Quit();
    }

    [Fact]
    public void SettingsWindow_FromTheMenu_AppliesUnitsAndLanguage_ShowsAWrongFolderRed_AndItsResetGivesTheNextStartDefaults()
    {
        string persistent = Play.NewDir();
        GlobalParameters gp = Play.Start(persistent).GetComponent<GlobalParameters>();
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
        Assert.Equal(Color.red, settings.Projects_IF.GetComponent<Text>().color);
        settings.ClearOptions();
        Play.Quit();
        Assert.Equal(lng, Play.Start(persistent).GetComponent<GlobalParameters>().LNG);
        Play.Quit();
    }
}
