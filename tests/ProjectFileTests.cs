/*
 * Exercises the program's project-file code. It covers the save-and-open round trip, autosave,
 * Save As into a missing folder, folder handling in IOScript, and opening a project whose units
 * differ from the session's. Projects are written by CommandLineTests.SaveProject, which starts
 * and quits its own player, so it is called before the test's own Play.Start. All files go into
 * new temporary folders.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class ProjectFileTests
{
    [Fact]
    public void SavedProject_OpensAgainAsItWas_ResultsIncluded()
    {
        Order o = CuttingTests.Cut(Orders.Make("2800", "2070", "4", "10", ("1200", "700", 3, true), ("600", "400", 5, true)));
        // These non-default values must also survive the round trip.
        o.Parts[0].ELength = 2;
        o.Customer = "Petrov";
        string dir = Play.NewDir();
        string file = CommandLineTests.SaveProject(o, dir, "p.sct");
        Assert.StartsWith(Constants.V4, File.ReadAllText(file));

        GameObject gi = Play.Start();
        bool right;
        string message;
        Order back = gi.GetComponent<IOScript>().readFile(file, out right, out message);
        Assert.True(right);
        // Comparing the JSON of both orders checks every serialized field at once, the cut results
        // included.
        Assert.Equal(JsonConvert.SerializeObject(o), JsonConvert.SerializeObject(back));
        Assert.NotEmpty(back.cutSheets);

        File.WriteAllText(Path.Combine(dir, "text.sct"), "plain text");
        // A file that is not a project gives null, right false and a non-empty message.
        Assert.Null(gi.GetComponent<IOScript>().readFile(Path.Combine(dir, "text.sct"), out right, out message));
        Assert.False(right);
        Assert.NotEmpty(message);
        Play.Quit();
    }

    [Fact]
    public void Autosave_OfAnUnnamedAndOfANamedProject_IsLoadedBack()
    {
        GameObject gi = Play.Start();
        GlobalParameters gp = gi.GetComponent<GlobalParameters>();
        AutoSaveScript auto = gi.GetComponent<AutoSaveScript>();
        string dir = Play.NewDir(), path, file, name;
        bool ok;
        // An empty file name leaves the project unnamed; its autosave is then reported back with
        // the persistent data folder as its path.
        gp.Set_Order(Orders.Make("2800", "2070", "4", "10", ("600", "400", 2, true)), dir, "");
        Assert.True(auto.Save(true));
        Order back = auto.LoadAutoSave(out path, out file, out ok, out name);
        Assert.True(ok);
        Assert.Equal(Application.persistentDataPath, path);
        Assert.Equal("600", back.Parts[0]._length);

        gp.Set_Order(back, dir, "named.sct");
        // Once the project is named, the autosave points back at its own folder and file name, and
        // that file exists there.
        Assert.True(auto.Save(false));
        auto.LoadAutoSave(out path, out file, out ok, out name);
        Assert.Equal(dir, path);
        Assert.Equal("named.sct", file);
        Assert.True(File.Exists(Path.Combine(dir, "named.sct")));
        Play.Quit();
    }

    [Fact]
    public void SaveAs_IntoAFolderThatIsGone_KeepsTheDialogOpen_AndTheOldName()
    {
        GameObject gi = Play.Start();
        gi.GetComponent<GlobalParameters>().Set_Order(Orders.Make("2800", "2070", "4", "10", ("600", "400", 2, true)), Play.NewDir(), "old.sct");
        gi.GetComponent<WindowsManager>().ChangeWindow(Constants.SAVE_AS_FILE_DIALOG);
        Play.Steps(2);
        NewDialogScript dialog = Object.FindObjectOfType<NewDialogScript>();
        // A subfolder of a new temporary folder that is never created.
        dialog.ActivePathText.text = Path.Combine(Play.NewDir(), "gone");
        dialog.IF.text = "new";
        dialog.OK_Click();
        Play.Steps(2);
        Assert.True(Object.FindObjectOfType<NewDialogScript>() != null);
        // The dialog stays open and the shown file name is still the old one.
        Assert.Equal("old.sct", GameObject.Find("ActiveFileNameText").GetComponent<UnityEngine.UI.Text>().text);
        Play.Quit();
    }

    [Fact]
    public void Folders_AreCreatedAndDeleted_ThroughIOScript()
    {
        GameObject gi = Play.Start();
        IOScript io = gi.GetComponent<IOScript>();
        string dir = Play.NewDir(), folder, error;
        Assert.True(io.CreateFolder(dir, "Sub", out folder));
        Assert.True(io.Check_is_Folder_Existed(dir, "Sub"));
        // An empty file is enough to give DeleteFile something to remove.
        File.WriteAllText(Path.Combine(folder, "a.sct"), "");
        Assert.True(io.DeleteFile(Path.Combine(folder, "a.sct"), out error));
        Assert.False(io.Check_is_File_Existed(folder, "a.sct"));
        Assert.True(io.DeleteFolder(folder, out error));
        Assert.False(Directory.Exists(folder));
        Play.Quit();
    }

    [Fact]
    public void InchProject_OpenedInAMillimetreSession_GivesTheStockSheetsInInches()
    {
        Order inch = Orders.Make("96", "48", "0.125", "0");
        inch.parameters.Units = Constants.UNITS_DECIMAL_INCHES;
        string dir = Play.NewDir();
        CommandLineTests.SaveProject(inch, dir, "inch.sct");
        GameObject gi = Play.Start();
        GlobalParameters gp = gi.GetComponent<GlobalParameters>();
        // The session's stock list is in millimetres, so opening the inch project has to convert
        // it.
        gp.Sheets = new List<Sheet> { new Sheet("2440", "1830") };
        gi.GetComponent<WindowsManager>().ChangeWindow(Constants.OPEN_FILE_DIALOG);
        Play.Steps(2);
        NewDialogScript dialog = Object.FindObjectOfType<NewDialogScript>();
        dialog.ActivePathText.text = dir;
        // Refreshes the listing for the typed folder; the frames that follow let its rows be built
        // before the project's row is clicked to select it.
        dialog.ChangeDropDownValue();
        Play.Steps(2);
        dialog.FileContainer.GetComponentsInChildren<FileClickScript>().First(r => r.FileNameText.text == "inch.sct").OnPointerClick(null);
        dialog.OK_Click();
        Assert.Equal(Constants.UNITS_DECIMAL_INCHES, gp.order.parameters.Units);
        // 2440 mm is 2440 / 25.4 = 96.0629… inches, shown with three decimals as 96.063.
        Assert.Equal("96.063", gp.Sheets[0]._length);
        Play.Quit();
    }
}
