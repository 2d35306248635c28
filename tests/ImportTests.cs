/*
 * Writes the same rows as xlsx (EPPlus), xls (NPOI) and semicolon CSV, plus a tab-separated text
 * file. It then drives the file dialog's add-to-project action and the import windows to see which
 * rows become parts or remnants. Two more tests call the CSV reader directly, and write a cut
 * order as a report and read it back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using OfficeOpenXml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ImportTests
{
    /// <summary>
    /// The header and two good rows come first, then a row with a non-numeric length and one with
    /// an empty length; an import must refuse both.
    /// </summary>
    static readonly object[][] Rows =
    {
        new object[] { "Name", "Length", "Width", "Qty", "Turn" },
        new object[] { "Side", 720.0, 560.0, 2.0, "1" },
        new object[] { "Shelf", 764.5, 540.0, 3.0, "0" },
        new object[] { "Bad", "abc", 300.0, 1.0, "1" },
        new object[] { "Empty", "", 300.0, 1.0, "1" },
    };

    static void Write(string dir)
    {
        using (var p = new ExcelPackage())
        {
            var ws = p.Workbook.Worksheets.Add("Parts");
            for (int i = 0; i < Rows.Length; i++) for (int j = 0; j < Rows[i].Length; j++) ws.Cells[i + 1, j + 1].Value = Rows[i][j];
            p.SaveAs(new FileInfo(Path.Combine(dir, "parts.xlsx")));
        }
        var wb = new HSSFWorkbook();
        var sheet = wb.CreateSheet("Parts");
        for (int i = 0; i < Rows.Length; i++)
        {
            var row = sheet.CreateRow(i);
            for (int j = 0; j < Rows[i].Length; j++)
                if (Rows[i][j] is double) row.CreateCell(j).SetCellValue((double)Rows[i][j]); else row.CreateCell(j).SetCellValue((string)Rows[i][j]);
        }
        using (var fs = File.Create(Path.Combine(dir, "parts.xls"))) wb.Write(fs);
        var csv = Rows.Select(r => string.Join(";", r.Select(v => System.Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)))).ToList();
        // Index 2 puts the blank line right after the first data row.
        csv.Insert(2, ""); // a blank line
        File.WriteAllLines(Path.Combine(dir, "parts.csv"), csv);
        // Two parts rows, then a line with no tabs at all.
        File.WriteAllLines(Path.Combine(dir, "p100.txt"), new[] { "Side\t720\t—\t560\t=\t16\t2\tOak", "Shelf\t764\t\t540\t—\t18\t3\tWhite", "junk line" });
    }

    /// <summary>
    /// Reads an instance field by name, public or not. A misspelt name makes GetField return null,
    /// and GetValue then throws.
    /// </summary>
    static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(o);

    // The file dialog's "add to project": the file type, the folder, the file clicked, the action.
    static GlobalParameters AddToProject(string dir, int type, string file)
    {
        GameObject gi = Play.Start();
        GlobalParameters gp = gi.GetComponent<GlobalParameters>();
        // The order starts empty, so every part found afterwards came from the import.
        Order o = Orders.Make("2800", "2070", "4", "10");
        gp.Set_Order(o, dir, "");
        gi.GetComponent<WindowsManager>().ChangeWindow(Constants.XLS_OPEN_WINDOW);
        Play.Steps(2);
        var dialog = Object.FindObjectOfType<NewDialogScript>();
        dialog.ActivePathText.text = dir;
        dialog.FileTypes_DD.value = type;
        dialog.ChangeDropDownValue();
        Play.Steps(2);
        dialog.FileContainer.GetComponentsInChildren<FileClickScript>().First(r => r.FileNameText.text == file).OnPointerClick(null);
        // Semicolon is listed first, matching the CSV written above.
        dialog.CSV_Delimiter_DD.options = new List<Dropdown.OptionData> { new Dropdown.OptionData(";"), new Dropdown.OptionData(",") };
        dialog.ExtraAction_Click();
        Play.Steps(3);
        return gp;
    }

    [Theory]
    [InlineData(1, "parts.xlsx")]
    [InlineData(1, "parts.xls")]
    [InlineData(2, "parts.csv")]
    public void Table_ImportsMappedColumns_TimesTheQuantity_AndRefusesWrongRows(int type, string file)
    {
        string dir = Play.NewDir();
        Write(dir);
        GlobalParameters gp = AddToProject(dir, type, file);
        var import = Object.FindObjectOfType<XlsImportScript>();
        import.DrawTable(0);
        Field<Toggle>(import, "MMToggle").isOn = true;
        import.OnChangeUnits();
        int[] map = { 4, 1, 2, 3, 5 };
        for (int i = 0; i < map.Length; i++)
        {
            GameObject column = GameObject.Find("xlsColumn" + i);
            column.GetComponent<Dropdown>().value = map[i];
            import.ChangeColumnValue(column);
        }
        import.Select_All_Rows();
        import.Qty_IF.text = "2";
        import.Import();
        // The typed quantity of 2 multiplies each row's Qty: Side 2 x 2 = 4 and Shelf 3 x 2 = 6.
        // The Bad and Empty rows add nothing, and 764.5 keeps its decimal in mm.
        Assert.Equal(new[] { "Side 720x560 4", "Shelf 764.5x540 6" }, gp.order.Parts.Select(p => p.Name + " " + p._length + "x" + p._width + " " + p.Amount));
        Play.Quit();
    }

    [Fact]
    public void Stock_AfterSavedPartColumns_TakesTheAmountFromTheQtyColumn()
    {
        string dir = Play.NewDir();
        Write(dir);
        GlobalParameters gp = AddToProject(dir, 1, "parts.xlsx");
        string[] saved = { "PARTS_NAME_COLUMN_ADRES", "PARTS_LENGTH_COLUMN_ADRES", "PARTS_WIDTH_COLUMN_ADRES", "PARTS_COUNT_COLUMN_ADRES", "PARTS_ROTATE_COLUMN_ADRES" };
        for (int i = 0; i < saved.Length; i++) PlayerPrefs.SetInt(saved[i], i); // the columns an earlier parts import saved
        var import = Object.FindObjectOfType<XlsImportScript>();
        Field<Toggle>(import, "MMToggle").isOn = true;
        import.OnChangeUnits();
        // Turning the parts toggle off switches the import to remnants.
        Field<Toggle>(import, "PartsToggle").isOn = false;
        import.PartsSnipsToggleChange();
        import.ChangeColumnValue(GameObject.Find("xlsColumn1"));
        import.Select_All_Rows();
        import.Import();
        // Only the Side row becomes a remnant, with its amount of 2.
        Assert.Equal(new[] { "720x560 2" }, gp.order.Snips.Select(x => x._length + "x" + x._width + " " + x.Amount));
        Play.Quit();
    }

    [Fact]
    public void Csv_QuotedFieldWithTheDelimiter_StaysOneCell()
    {
        string dir = Play.NewDir();
        // The first field is quoted and holds the delimiter; the second line has a stray quote at
        // the end of its first field.
        File.WriteAllLines(Path.Combine(dir, "quoted.csv"), new[] { "\"Side; left\";720;560;2", "Door 24\";610;305;1" });
        bool ok;
        string error;
        XLS_Book book = new GarneNo.Core.Utils.CSV_Utils().Read_CSV(dir, "quoted.csv", GarneNo.Core.Utils.CSV_Delimiter.Semicolon, out ok, out error);
        // The quotes are dropped from both cells, and the quoted delimiter stays inside the first
        // cell.
        Assert.Equal(new[] { "Side; left|720|560|2", "Door 24|610|305|1" }, book.Tables[0].Rows.Select(r => string.Join("|", r.Cells.Select(c => c.value))));
    }

    [Fact]
    public void Pro100Text_AddsTheChosenRows()
    {
        string dir = Play.NewDir();
        Write(dir);
        GlobalParameters gp = AddToProject(dir, 3, "p100.txt");
        var upload = Object.FindObjectOfType<Add_To_Project_Script>();
        // Unchecking the last row leaves only Side, so the junk line made no row.
        upload.gameObject.GetComponentsInChildren<Add_TXT_row_Script>().Last().TXT_Check.isOn = false;
        upload.Qty_IF.text = "2";
        upload.UploadClick();
        Part side = Assert.Single(gp.order.Parts);
        // Amount 4 is the file's 2 times the 2 typed in.
        Assert.Equal(new[] { "Side", "720", "560", "4" }, new[] { side.Name, side._length, side._width, side.Amount.ToString() });
        Play.Quit();
    }

    [Fact]
    public void Report_WrittenAndReadBack_HasTheSamePartsAndPlacements()
    {
        Order o = CuttingTests.Cut(Orders.Make("2800", "2070", "4", "10", ("1200", "700", 3, true), ("600", "400", 5, true)));
        string path = Path.Combine(Play.NewDir(), "report.cutx");
        Assert.True(new CutxSaver().XLSX_Saver(o, path, Languages.ENG_, true, true, true, true, true, true, true, true, true));
        int error;
        Order back = new CutxReader().CUTX_Reader(path, true, true, true, true, true, true, true, true, out error);
        Assert.Equal(0, error);
        // Each copy is written as size@sheet:X,Y, with T when turned, in part and copy order. The
        // read-back must therefore keep the order as well as the values.
        System.Func<Order, string[]> placements = x => x.Parts.SelectMany(p => p.Coords.Select(c => p._length + "x" + p._width + "@" + c.list + ":" + c.X + "," + c.Y + (c.isTurn ? "T" : ""))).ToArray();
        Assert.Equal(placements(o), placements(back));
    }
}
