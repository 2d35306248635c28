/*
 * Starts the player on a persistent folder, checks the first window, and checks that an autosave
 * comes back on a second start on the same folder. CommandLineTests starts Player.exe as its own
 * process with a file argument and reads its log.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void Start_OpensMenu_AndRestoresTheAutosave()
    {
        string persistent = Play.NewDir();
        GameObject gi = Play.Start(persistent);
        WindowsManager wm = gi.GetComponent<WindowsManager>();
        GlobalParameters gp = gi.GetComponent<GlobalParameters>();
        Assert.True(wm.WM_is_Started);
        // Window 1 is the active one right after start.
        Assert.Equal(1, wm.ActiveWindow);
        Orders.AddPart(gp.order, "600", "400", 2, true);
        Assert.True(gi.GetComponent<AutoSaveScript>().Save(true));
        Play.Quit();

        // Same folder as before, so the part added before the autosave must come back as the
        // order's only part.
        gi = Play.Start(persistent);
        Assert.Equal(1, gi.GetComponent<WindowsManager>().ActiveWindow);
        Part p = Assert.Single(gi.GetComponent<GlobalParameters>().order.Parts);
        Assert.Equal("600", p._length);
        Play.Quit();
    }
}

public class CommandLineTests
{
    // A project saved through the program's own file code.
    internal static string SaveProject(Order o, string dir, string file)
    {
        GameObject gi = Play.Start();
        gi.GetComponent<GlobalParameters>().Set_Order(o, dir, file);
        // Starts and quits its own player, so it is called while no other player is running.
        Assert.True(gi.GetComponent<IOScript>().SaveFile(dir, file));
        Play.Quit();
        return Path.Combine(dir, file);
    }

    [Fact]
    public void OneArgument_OpensTheProject_OrRefusesAFileThatIsNot()
    {
        string dir = Play.NewDir();
        string project = SaveProject(Orders.Make("2800", "2070", "4", "10", ("600", "400", 2, true)), dir, "p1.sct");
        string output;
        // Each run gets a new persistent folder; output is read until the given line appears, and
        // the process is then stopped.
        Play.Run(Play.NewDir(), "\"" + project + "\"", out output, "PARAM START END");
        Assert.Contains("Command Row result: True", output);
        Assert.Contains("Set_Order PATH " + dir, output);

        string other = Path.Combine(dir, "other.sct");
        File.WriteAllText(other, "not a project");
        // A file that is not a project is refused, and the order's path is never set to its
        // folder.
        Play.Run(Play.NewDir(), "\"" + other + "\"", out output, "MENU Loc");
        Assert.Contains("Command Row result: False", output);
        Assert.DoesNotContain("Set_Order PATH " + dir, output);
    }
}
