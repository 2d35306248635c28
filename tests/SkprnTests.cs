/*
 * Runs skprn.exe as its own process on a work folder. Each test checks the exit code, whether the
 * folder is left behind and, for printing, the PDF the print system produces. A print job is a
 * list file named 111 in the folder: a first line, a count, then that many image paths. Printed
 * holds the external-tool helpers shared with the player's print test: running a tool, waiting for
 * a printed PDF and measuring how dark a page is.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

public class SkprnTests
{
    static string Skprn => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "skprn.exe");

    internal static int Run(string exe, string args)
    {
        var p = Process.Start(new ProcessStartInfo(exe, args) { UseShellExecute = false });
        // Waits up to two minutes; reading ExitCode of a process that is still running then
        // throws.
        p.WaitForExit(120000);
        return p.ExitCode;
    }

    static string NewDir()
    {
        string d = Path.Combine(Path.GetTempPath(), "skprn_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(d);
        return d;
    }

    [Fact]
    public void Check_DeletesFolder()
    {
        string d = NewDir();
        File.WriteAllText(Path.Combine(d, "x"), "x");
        // The first -check removes the folder with its file and returns 220; the same call on the
        // now missing folder returns 222.
        Assert.Equal(220, Run(Skprn, "\"" + d + "\" -check"));
        Assert.False(Directory.Exists(d));
        Assert.Equal(222, Run(Skprn, "\"" + d + "\" -check"));
    }

    [Fact]
    public void Print_WithoutListFile_Is251()
    {
        // The new folder is empty, so there is no 111 list.
        Assert.Equal(251, Run(Skprn, "\"" + NewDir() + "\" -print"));
    }

    [Fact]
    public void Print_WithNoPrinterToPrintOn_IsAPrintError()
    {
        string d = NewDir();
        string png = Path.Combine(d, "1.png");
        using (var bmp = new Bitmap(21, 30))
            bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
        // One image listed under an empty first line.
        File.WriteAllLines(Path.Combine(d, "111"), new[] { "", "1", png });
        // no print server answers: there is no default printer
        var psi = new ProcessStartInfo(Skprn, "\"" + d + "\" -print") { UseShellExecute = false };
        // The socket path lies inside the work folder and is never created.
        psi.EnvironmentVariables["CUPS_SERVER"] = Path.Combine(d, "no_cups.sock");
        var p = Process.Start(psi);
        p.WaitForExit(120000);
        Assert.Equal(252, p.ExitCode);
    }

    [Fact]
    public void Print_TwoPngs_GivesTwoPagePdfWithImages()
    {
        string d = NewDir();
        string[] pngs = { Path.Combine(d, "1.png"), Path.Combine(d, "2.png") };
        foreach (string png in pngs)
            using (var bmp = new Bitmap(210, 297))
            using (var g = Graphics.FromImage(bmp))
            {
                // Black pages, so the printed PDF should be mostly dark.
                g.Clear(Color.Black);
                bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            }
        File.WriteAllLines(Path.Combine(d, "111"), new[] { "PDF", "2", pngs[0], pngs[1] });
        string pdfDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
        DateTime start = DateTime.Now.AddSeconds(-1);

        // The job returns 250 and the work folder is removed afterwards.
        Assert.Equal(250, Run(Skprn, "\"" + d + "\" -print"));
        Assert.False(Directory.Exists(d));

        string pdf = Printed.WaitForPdf(pdfDir, start);
        Assert.Contains("Pages:           2", Printed.Tool("pdfinfo", "\"" + pdf + "\""));
        Assert.True(Printed.DarkShare(pdf) > 0.5);
    }
}

static class Printed
{
    internal static string Tool(string exe, string args)
    {
        // Standard output is read to its end before waiting, so a full pipe cannot stall the tool;
        // standard error is not captured.
        var p = Process.Start(new ProcessStartInfo(exe, args) { UseShellExecute = false, RedirectStandardOutput = true });
        string s = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return s;
    }

    // The newest PDF that the cups-pdf printer wrote after start, once the print queue is empty.
    internal static string WaitForPdf(string dir, DateTime start)
    {
        // Up to 120 rounds of at least half a second each, so a minute or more passes before it
        // gives up.
        for (int i = 0; i < 120; i++)
        {
            // Any job still listed by lpstat -o means the queue is busy.
            if (Tool("lpstat", "-o").Trim() != "") { Thread.Sleep(500); continue; }
            // Takes the newest PDF written at or after start; a folder that does not exist yet
            // counts as none.
            var f = Directory.Exists(dir) ? new DirectoryInfo(dir).GetFiles("*.pdf").Where(x => x.LastWriteTime >= start).OrderBy(x => x.LastWriteTime).LastOrDefault() : null;
            if (f != null && f.Length > 0)
            {
                Thread.Sleep(500);
                return f.FullName;
            }
            Thread.Sleep(500);
        }
        throw new TimeoutException("no printed PDF in " + dir);
    }

    // Share of not white pixels of the first page, rendered by pdftoppm.
    internal static double DarkShare(string pdf)
    {
        string png = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        // -singlefile writes the path plus ".png", rendered at 30 dots per inch.
        Tool("pdftoppm", "-r 30 -png -singlefile \"" + pdf + "\" \"" + png + "\"");
        using (var bmp = new Bitmap(png + ".png"))
        {
            int dark = 0;
            for (int x = 0; x < bmp.Width; x++)
                for (int y = 0; y < bmp.Height; y++)
                    if (bmp.GetPixel(x, y).GetBrightness() < 0.9f) dark++;
            // For example, 300 dark pixels out of 1000 give 0.3.
            return (double)dark / (bmp.Width * bmp.Height);
        }
    }
}
