using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PdfTests
{
    static Order CutOrder() => CuttingTests.Cut(Orders.Make("2800", "2070", "4", "10", ("1200", "800", 4, true), ("720", "560", 6, true)));

    static int Pages(string pdf) => int.Parse(System.Text.RegularExpressions.Regex.Match(Printed.Tool("pdfinfo", "\"" + pdf + "\""), @"Pages:\s+(\d+)").Groups[1].Value);

    [Fact]
    public void Pdf_HasTheReportsPages_WithNamesAndSizes_AndASectionOffRemovesItsPages()
    {
        Order o = CutOrder();
        string dir = Play.NewDir();
        Assert.True(new PDF_Writer().Export_to_PDF(dir, "all.pdf", "ENG", o, "", "1.0.0"));
        string text = Printed.Tool("pdftotext", "\"" + Path.Combine(dir, "all.pdf") + "\" -");
        Assert.Contains("Part1", text);
        Assert.Contains("1200", text);
        Assert.Contains("2800 X 2070", text);
        int all = Pages(Path.Combine(dir, "all.pdf"));

        o.pdf.Cutting_Layouts = false;
        Assert.True(new PDF_Writer().Export_to_PDF(dir, "nolayouts.pdf", "ENG", o, "", "1.0.0"));
        Assert.Equal(all - o.cutSheets.Count, Pages(Path.Combine(dir, "nolayouts.pdf")));
    }

    [Fact]
    public void PrintWindow_PrintsThroughSkprn_OnThePrinter()
    {
        Order o = CutOrder();
        GameObject gi = Play.Start();
        gi.GetComponent<GlobalParameters>().Set_Order(o, Play.NewDir(), "print.sct");
        gi.GetComponent<WindowsManager>().ChangeWindow(30);
        Play.Steps(3);
        Print_Script print = UnityEngine.Object.FindObjectOfType<Print_Script>();
        Assert.True(Print_Script.PageCount > 1);
        var utility = (UnityEngine.UI.Toggle)typeof(Print_Script).GetField("ExtPrinting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(print);
        utility.isOn = true;
        DateTime start = DateTime.Now.AddSeconds(-1);
        print.PrintClick();
        string pdf = Printed.WaitForPdf(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF"), start);
        Assert.Equal(Print_Script.PageCount, Pages(pdf));
        Assert.True(Printed.DarkShare(pdf) > 0.01);
        Play.Quit();
    }
}
