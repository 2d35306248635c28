using System.IO;
using System.Linq;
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

        Assert.Equal(Constants.NO_ERRORS, Play.Run(Play.NewDir(), "\"" + project + "\" -auto -xls -pdf", out output));
        Assert.Contains("<V4.0>", File.ReadAllText(project));
        Assert.Contains("Pages:", Printed.Tool("pdfinfo", "\"" + Path.Combine(dir, "batch.pdf") + "\""));
        int error;
        Order report = new CutxReader().CUTX_Reader(Path.Combine(dir, "batch.xlsx"), true, true, true, true, true, true, true, true, out error);
        Assert.Equal(0, error);
        Assert.Equal(new[] { 3, 2 }, report.Parts.Select(p => p.Coords.Count(c => c.onList)));

        Assert.Equal(Constants.FILE_DOES_NOT_EXIST, Play.Run(Play.NewDir(), "\"" + Path.Combine(dir, "none.sct") + "\" -auto -xls -pdf", out output));
        File.WriteAllText(Path.Combine(dir, "junk.sct"), "junk");
        Assert.Equal(Constants.ERROR_ON_READING_FILE, Play.Run(Play.NewDir(), "\"" + Path.Combine(dir, "junk.sct") + "\" -auto -xls -pdf", out output));
    }
}
