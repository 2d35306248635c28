/*
 * Runs the program from the command line on saved projects with -auto, then checks its exit code
 * and the reports it writes. The first test cuts a project into an xlsx and a PDF and reads the
 * xlsx back with CutxReader. It then runs a missing project and an unreadable one. The second test
 * checks how the xlsx records a part cut from a remnant and a part that is not placed.
 */
using System.IO;
using System.Linq;
using OfficeOpenXml;
using Xunit;

public class BatchTests
{
    [Fact]
    public void Auto_CutsTheProject_WritesXlsxAndPdf_AndExitsWithItsCode()
    {
        string dir = Play.NewDir();
        Order o = Orders.Make("2800", "2070", "4", "10", ("600", "400", 3, true), ("1200", "500", 2, false));
        string project = CommandLineTests.SaveProject(o, dir, "batch.sct");
        string output;

        // The project path is quoted so a folder with spaces stays one argument. The run gets its
        // own fresh folder, yet the reports land next to the project, in dir.
        Assert.Equal(Constants.NO_ERRORS, Play.Run(Play.NewDir(), "\"" + project + "\" -auto -xls -pdf", out output));
        Assert.Contains("<V4.0>", File.ReadAllText(project));
        Assert.Contains("Pages:", Printed.Tool("pdfinfo", "\"" + Path.Combine(dir, "batch.pdf") + "\""));
        int error;
        Order report = new CutxReader().CUTX_Reader(Path.Combine(dir, "batch.xlsx"), true, true, true, true, true, true, true, true, out error);
        Assert.Equal(0, error);
        // Every copy is placed: 3 of the first part and 2 of the second, counted per part in the
        // order read back.
        Assert.Equal(new[] { 3, 2 }, report.Parts.Select(p => p.Coords.Count(c => c.onList)));

        Assert.Equal(Constants.FILE_DOES_NOT_EXIST, Play.Run(Play.NewDir(), "\"" + Path.Combine(dir, "none.sct") + "\" -auto -xls -pdf", out output));
        File.WriteAllText(Path.Combine(dir, "junk.sct"), "junk");
        Assert.Equal(Constants.ERROR_ON_READING_FILE, Play.Run(Play.NewDir(), "\"" + Path.Combine(dir, "junk.sct") + "\" -auto -xls -pdf", out output));
    }

    [Fact]
    public void Auto_CutsAPartThatFitsOnlyARemnant_AndTheReportMarksAPartNotPlaced()
    {
        string dir = Play.NewDir();
        // The 2600x1300 part is bigger than the 2440x1220 sheet but fits the 2800x1500 remnant;
        // the 3000x1600 part fits neither.
        Order o = Orders.Make("2440", "1220", "4", "10", ("2600", "1300", 1, false), ("3000", "1600", 1, false));
        o.parameters.SnipsCutFirst = true;
        Orders.AddSnip(o, "2800", "1500", 1);
        string output;
        Assert.Equal(Constants.NO_ERRORS, Play.Run(Play.NewDir(), "\"" + CommandLineTests.SaveProject(o, dir, "rest.sct") + "\" -auto -xls", out output));
        using (var p = new ExcelPackage(new FileInfo(Path.Combine(dir, "rest.xlsx"))))
        {
            ExcelWorksheet coords = p.Workbook.Worksheets["Coords"];
            // Part1 cut from remnant 1; Part2 (bigger than the sheet and the remnant) on sheet -1: not placed
            Assert.Equal(new[] { 1, 1, -1 }, new[] { coords.Cells[5, 6], coords.Cells[5, 11], coords.Cells[6, 10] }.Select(c => System.Convert.ToInt32(c.Value)));
        }
    }
}
