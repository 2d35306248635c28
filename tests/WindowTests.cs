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
}
