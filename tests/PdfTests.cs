/*
 * Checks PDF export and printing against the files they produce. Each test cuts a two-part order
 * and loads it into a fresh player. It then opens a window through WindowsManager, steps frames so
 * the window's scripts exist, and drives its controls directly. The PDFs are read with the pdfinfo
 * and pdftotext tools and Printed's helpers. Every test ends with Play.Quit so the next one can
 * start a new scene.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PdfTests
{
    static Order CutOrder() => CuttingTests.Cut(Orders.Make("2800", "2070", "4", "10", ("1200", "800", 4, true), ("720", "560", 6, true)));

    /// <summary>
    /// Takes the number after "Pages:" in pdfinfo's report; if that line is missing, the group is
    /// empty and int.Parse throws.
    /// </summary>
    static int Pages(string pdf) => int.Parse(System.Text.RegularExpressions.Regex.Match(Printed.Tool("pdfinfo", "\"" + pdf + "\""), @"Pages:\s+(\d+)").Groups[1].Value);

    [Fact]
    public void Pdf_SavedFromTheFileDialog_HasTheReportsPages_AndASectionOffRemovesItsPages()
    {
        Order o = CutOrder();
        string dir = Play.NewDir();
        GameObject gi = Play.Start();
        gi.GetComponent<GlobalParameters>().Set_Order(o, dir, "pdf.sct");
        gi.GetComponent<WindowsManager>().ChangeWindow(Constants.EXPORT_PDF_DIALOG);
        Play.Steps(2);
        NewDialogScript dialog = UnityEngine.Object.FindObjectOfType<NewDialogScript>();
        dialog.ActivePathText.text = dir;
        dialog.IF.text = "all";
        dialog.OK_Click();
        // The dialog writes the typed name plus ".pdf" into the chosen folder; "-" makes pdftotext
        // print the text instead of writing a file.
        string text = Printed.Tool("pdftotext", "\"" + Path.Combine(dir, "all.pdf") + "\" -");
        Assert.Contains("Part1", text);
        Assert.Contains("1200", text);
        Assert.Contains("2800 X 2070", text);
        int all = Pages(Path.Combine(dir, "all.pdf"));

        PDF_and_PrintPanel panel = dialog.PDF_Panel.GetComponentInChildren<PDF_and_PrintPanel>();
        panel.Cutting_Layouts_Toggle.isOn = false;
        panel.CheckToggles();
        dialog.IF.text = "nolayouts";
        dialog.OK_Click();
        // Turning off the layouts removes one page per cut sheet: with 7 pages and 2 sheets, 5
        // remain.
        Assert.Equal(all - o.cutSheets.Count, Pages(Path.Combine(dir, "nolayouts.pdf")));

        // The panel's preview shows the report's pages; its options redraw them.
        panel.Cutting_Layouts_Toggle.isOn = true;
        panel.CheckToggles();
        panel.ShowPDFPreview();
        PDF_Preview_Window_Script preview = UnityEngine.Object.FindObjectOfType<PDF_Preview_Window_Script>();
        // The preview holds one child per page, so its count must match the saved PDF's page
        // count.
        Assert.Equal(all, preview.Preview.PreviewContent.transform.childCount);
        preview.Options.Cutting_Layouts_Toggle.isOn = false;
        preview.Options.CheckToggles();
        Assert.Equal(all - o.cutSheets.Count, preview.Preview.PreviewContent.transform.childCount);
        Play.Quit();
    }

    [Fact]
    public void PrintWindow_PrintsThroughSkprn_OnThePrinter()
    {
        Order o = CutOrder();
        GameObject gi = Play.Start();
        gi.GetComponent<GlobalParameters>().Set_Order(o, Play.NewDir(), "print.sct");
        gi.GetComponent<WindowsManager>().ChangeWindow(Constants.PRINT_WINDOW);
        Play.Steps(3);
        Print_Script print = UnityEngine.Object.FindObjectOfType<Print_Script>();
        Assert.True(Print_Script.PageCount > 1);
        // The toggle is a private field, so reflection reaches it; it is switched on before the
        // print click.
        var utility = (UnityEngine.UI.Toggle)typeof(Print_Script).GetField("ExtPrinting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(print);
        utility.isOn = true;
        // Set one second early so a PDF stamped within the same second as the click still counts
        // as new.
        DateTime start = DateTime.Now.AddSeconds(-1);
        print.PrintClick();
        string pdf = Printed.WaitForPdf(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF"), start);
        Assert.Equal(Print_Script.PageCount, Pages(pdf));
        // At least 1% of the first printed page must be darker than near-white.
        Assert.True(Printed.DarkShare(pdf) > 0.01);
        Play.Quit();
    }
}
