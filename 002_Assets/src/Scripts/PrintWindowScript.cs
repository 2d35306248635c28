/*
 * Runs a print window for the PDF that Preview points at. Init links the options panel, the
 * preview and the printer dropdown. PrintClick calls Print, which opens the PDF and first tries
 * System.Drawing printing, where each PrintPage event renders one page to PNG and then to a
 * Bitmap. If that fails, it writes every page as a PNG together with a list file into a temporary
 * folder and starts skprn.exe with "-print". The page handlers are static, so the document, page
 * cursor and page count are kept in static fields that Print resets before each job.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using PDF_Print;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PrintWindowScript : MonoBehaviour
{
    [Header("Components")] 
    public PDF_Preview_Script Preview;
    public PDF_and_PrintPanel Options;

    [Header("UI")]
    public Dropdown PrintersDD;

    [Header("Texts")]
    public Text WindowHeader, PrintButtonText, CloseButtonText;

    private GlobalParameters gp;

    private ActionCallBack close;
    
    /// <summary>
    /// Static because the static GetPNG and page handlers read these. Print sets pdfDoc and resets
    /// cursor before any page is rendered.
    /// </summary>
    private static Paroxe.PdfRenderer.PDFDocument pdfDoc;
    private static int cursor;
    private static int PageCount;
    
    /// <summary>
    /// An empty name leaves PrintDocument on the system default printer in InternalPrinting.
    /// </summary>
    private string PrinterName = "";
    private string png_name = "png_";
    
    /// <summary>
    /// CHECK_OK is compared with the exit code of skprn.exe. CHECK_FAULT_1 to CHECK_FAULT_4 mark
    /// which step of CheckTempPrintingFolder failed.
    /// </summary>
    private const int NO_COMMAND = 200;
    private const int CHECK_OK = 220;
    private const int CHECK_FAULT_SKPRN = 222;
    private const int CHECK_FAULT_1 = 231;
    private const int CHECK_FAULT_2 = 232;
    private const int CHECK_FAULT_3 = 233;
    private const int CHECK_FAULT_4 = 234;
    private const int PRINT_OK = 250;
    private const int PRINT_ERROR1 = 251;
    private const int PRINT_ERROR2 = 252;
    private const int PRINT_ERROR3 = 253;
    private const int PRINT_ERROR4 = 254;

    private void Start()
    {
        // With no callback, close stays null unless Init is called again with one.
        Init(null);
    }


    public void Init(ActionCallBack closeAction)
    {
        gp = GameObject.Find("GI").GetComponent<GlobalParameters>();
        close = closeAction;
        Options.Init(gp.order.pdf, false, OptionsUpdated);
        Preview.Init(gp);
        SetPrinters();
        Localization();
    }

    private void Localization()
    {
        WindowHeader.text = LNG.GetPhrase("k_print", gp.LNG);
        PrintButtonText.text = LNG.GetPhrase("k_print", gp.LNG);
        CloseButtonText.text = LNG.GetPhrase("k_close", gp.LNG);
    }
    //****************************
    private void OptionsUpdated(object o1, object o2)
    {
        // Every options change redraws the preview, so the preview follows the panel.
        Preview.Draw_PDF();
    }
    //***********************
    private void SetPrinters()
    {
        // Stays 0 when no installed printer matches the default PrintDocument's printer name. It
        // also stays 0 when listing throws, and then only the options added before the exception
        // are kept.
        int _PrinterIndex = 0;
        Dropdown.OptionDataList newDL = new Dropdown.OptionDataList();
        try
        {
            var printers = System.Drawing.Printing.PrinterSettings.InstalledPrinters;
            int count = printers.Count;
            D("Printers count = " + count);

            System.Drawing.Printing.PrintDocument p = new System.Drawing.Printing.PrintDocument();

            for (int i = 0; i < count; i++)
            {
                Dropdown.OptionData optN = new Dropdown.OptionData();
                optN.text = printers[i];
                if (p.PrinterSettings.PrinterName.Equals(printers[i]))
                    _PrinterIndex = i;
                D("Printer " + i + " - " + optN.text);
                newDL.options.Add(optN);
            }
        }
        catch (Exception e)
        {
            D("Error on getting printers \n" + e.ToString());
        }
        PrintersDD.options = newDL.options;
        PrintersDD.value = _PrinterIndex;

        // Setting the value refreshes the caption, so PrinterName becomes the selected printer's
        // text.
        PrinterName = PrintersDD.captionText.text;
    }
    /// <summary>
    /// pageFormat and DPI are used only by the external fallback. The internal path sizes pages
    /// from the printer.
    /// </summary>
    private bool Print(PageFormat pageFormat, int DPI)
    {
        D("Print");
        bool result = true;
        cursor = 0;
        pdfDoc = new Paroxe.PdfRenderer.PDFDocument(Preview.PDF_file_path);
        if (!pdfDoc.Equals(null))
        {
            PageCount = (int) pdfDoc.GetPageCount();

            result = InternalPrinting();
            if (!result)
            {
                result = ExternalPrinting(pageFormat, DPI);
            }
        }
        else
        {
            result = false;
        }
        D("Printing End. Page Count " + PageCount);
        return result;
    }

    //*********************************
    #region - Печать пдф с помощью внешнего скрипта skprn.exe 
    private bool ExternalPrinting(PageFormat pageFormat, int DPI)
    {
        
        bool result = true;
        D("External Printing");
        
        try
        {
            // Sizes are landscape inches times DPI. At 300 DPI, A4 gives 3507×2480 and LETTER
            // gives 3295×2539; any other format keeps the A4 size.
            int width = (int) (11.6929f * DPI);
            int height = (int) (8.26772f * DPI);
            switch (pageFormat)
            {
                case PageFormat.A4:
                    width = (int) (11.6929f * DPI);
                    height = (int) (8.26772f * DPI);
                    break;
                case PageFormat.LETTER:
                    width = (int) (10.984252f * DPI);
                    height = (int) (8.464567f * DPI);
                    break;
            }
            
            // A two-digit number from 10 to 99 that names both the folder ("sk_" plus the number)
            // and the PNG files.
            int pref = (int) UnityEngine.Random.Range(10f, 99f);
            
            // result keeps the outcome of the folder check and is returned unless a later step
            // throws. Work carries on with the returned path either way.
            string temp_path = GetTempPrintingFolder(pref, true, out result);
            
            DirectoryInfo tdI = new DirectoryInfo(temp_path);
            // CheckTempPrintingFolder may delete the folder after checking it, so it is created
            // again here. Create does nothing if the folder already exists.
            tdI.Create();

            
            string[] PNG_Path = new string[PageCount];

            
            for (int p = 0; p < PageCount; p++)
            {
                // Arguments go in as (height, width), so at A4 and 300 DPI each page is rendered
                // 2480 pixels wide and 3507 tall.
                var png = GetPNG(p, height, width);
                
                // The name has no extension. For example, prefix 42 and page 3 give "png_423".
                string png_f_name = Path.Combine(temp_path, png_name + pref + p);
                D("path " + png_f_name);
                if (File.Exists(png_f_name))
                {
                    File.Delete(png_f_name);
                }

                File.WriteAllBytes(png_f_name, png);

                PNG_Path[p] = png_f_name;
            }

            D("312");
            // List file layout, one item per line: printer name, page count, then the PNG path of
            // each page in order.
            List<string> LData = new List<string>();

            LData.Add(PrinterName);
            LData.Add(PageCount.ToString());
            for (int i = 0; i < PageCount; i++)
            {
                LData.Add(PNG_Path[i]);
            }

            D("313");
            string dataFilePath = Path.Combine(temp_path, "111");


            File.WriteAllBytes(dataFilePath, new byte[0]);

            File.WriteAllLines(dataFilePath, LData , Encoding.UTF8);


            D("314");

            #region Для запуска внешней пдф печати

            D("");
            string path_app_exe = Path.Combine(Application.streamingAssetsPath, "skprn.exe");

            System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo()
            {
                FileName = path_app_exe,
                Arguments = "\"" + temp_path + "\" -print",
            };
            // The process is started and not waited for, so success here means skprn.exe was
            // launched, not that pages were printed.
            System.Diagnostics.Process.Start(start);

            #endregion

            D("External Printing - OK\nPrinter - " + PrinterName + "\n");
        }
        catch (Exception e)
        {
            D("External Printing Exception ex1\nPrinter - " + PrinterName + "\n" + e.ToString());
            result = false;
        }
        return result;
    }
    #endregion

    //*************************
    #region - Печать пдф с помощью встроенного визуализатора с unity3d
    private bool InternalPrinting()
    {
        bool result = true;
        D("Internal Printing");
        
        
            try
            {
                System.Drawing.Printing.PrintDocument pdd = new System.Drawing.Printing.PrintDocument();
                pdd.DocumentName = "GarneNo Printable Document";

                // Print() raises this handler once per page until it sets HasMorePages to false,
                // using the static cursor.
                pdd.PrintPage += PrintPageHandler_v2;
                if(!string.IsNullOrEmpty(PrinterName))
                    pdd.PrinterSettings.PrinterName = PrinterName;


                // An invalid printer name gives false here, and Print then tries the external
                // route.
                if (pdd.PrinterSettings.IsValid)
                {
                    pdd.Print();
                }
                else
                    result = false;


                pdd.Dispose();
                D("Internal Printing - OK   Printer - " + PrinterName);
            }
            catch (Exception e)
            {
                D("Internal Printing Exception ex1\nPrinter - " + PrinterName + "\n" + e.ToString());
                result = false;
            }
        return result;
    }

    private static byte[] GetPNG(int PageNumber, int w, int h)
    {
        // Needs pdfDoc opened by Print first. The texture is destroyed after encoding so that each
        // page does not keep a texture alive.
        Texture2D tmpTex = pdfDoc.Renderer.RenderPageToTexture(pdfDoc.GetPage(PageNumber), w, h);
        var bytes = tmpTex.EncodeToPNG();
        Destroy(tmpTex);
        return bytes;
    }

    private static System.Drawing.Image GetImage(int PageNumber, int width, int height)
    {
        System.Drawing.Image i = null;
        // Image.FromStream needs its stream for the image's whole life. Copying into a new Bitmap
        // lets both the stream and tmp be disposed, and the caller owns the copy.
        using (var ms = new MemoryStream(GetPNG(PageNumber, width, height)))
        {
            using (var tmp = System.Drawing.Image.FromStream(ms))
                i = new System.Drawing.Bitmap(tmp);
        }

        return i;
    }

    private static void PrintPageHandler_v1(object sender, System.Drawing.Printing.PrintPageEventArgs e)
    {
        try
        {
            if (PageCount > cursor && cursor >= 0)
            {
                var r = e.Graphics.VisibleClipBounds;
				// The page is rendered at twice the clip size and drawn at a 0.484 scale.
				var image = GetImage(cursor, (int)r.Width * 2, (int)r.Height * 2);
				var wdth = r.Width / image.Width;
                e.Graphics.ScaleTransform(0.484f, 0.484f);
				e.Graphics.DrawImage(image, 0, 0);
				e.Graphics.ResetTransform();
				cursor++;
                e.HasMorePages = cursor < PageCount;
            }
            else { e.HasMorePages = false; }

        }
        catch (Exception ex)
        {
            // print with error
            D("Ошибка при печати страницы: " + ex.Message);
        }
    }

    private static void PrintPageHandler_v2(object sender, System.Drawing.Printing.PrintPageEventArgs e)
    {
        try
        {
            if (PageCount > cursor && cursor >= 0)
            {
                // PageBounds is in hundredths of an inch. A4 portrait (827×1169) is rendered at
                // 1654×2338, and DrawImage scales it to fill the page.
                var r = e.PageBounds;
                var image = GetImage(cursor, (int) r.Width * 2, (int)r.Height *2);
                if (image != null)
                {
                    e.Graphics.DrawImage(image, e.PageBounds);
                }

                cursor++;
                e.HasMorePages = cursor < PageCount;
            }
            else
            {
                // Exceptions are only logged. If one is thrown before HasMorePages is set, it
                // keeps its default of false and the job ends after that page.
                e.HasMorePages = false;
            }

        }
        catch (Exception ex)
        {
            // print with error
            D("Ошибка при печати страницы: " + ex.Message);
        }
    }
    #endregion

                //**********************************
    private string GetTempPrintingFolder(int pref, bool External, out bool result)
    {
        result = true;
        var exit_code = CHECK_OK;
        
        string name_tep = "sk_" + pref;


        // Tries the system temp folder first, then persistentDataPath, then gp.PATHES.PDFs. It
        // returns the last path tried even when all three fail, and result then says false.
        string path_tempPath =Path.Combine( Path.GetTempPath(), name_tep);

        
        result = CheckTempPrintingFolder(path_tempPath, External , out exit_code);
        if (!result)
        {
            path_tempPath = Path.Combine(Application.persistentDataPath, name_tep);
            result = CheckTempPrintingFolder(path_tempPath, External, out exit_code);

            if (!result)
            {
                path_tempPath = Path.Combine(gp.PATHES.PDFs, name_tep);
                result = CheckTempPrintingFolder(path_tempPath, External, out exit_code);
            }
        }

        return path_tempPath;
    }
                //**********************************


    private bool CheckTempPrintingFolder(string path, bool External, out int exitCode)
    {
        bool result = true;
        exitCode = CHECK_OK;
        DirectoryInfo tdI = new DirectoryInfo(path);

        // An existing folder is deleted and recreated so each job starts empty. A failure at
        // either step gives CHECK_FAULT_1.
        if (tdI.Exists)
        {
            D("TD.Exists");
            try
            {
                tdI.Delete(true);
                tdI.Create();
            }
            catch (Exception e)
            {
                result = false;
                exitCode = CHECK_FAULT_1;
                D("CheckTempPrintingFolder er1 \n" + path + "\n" + e.ToString());
            }

        }
        else
        {
            D("TD not Exists");
            try
            {
                tdI.Create();
            }
            catch (Exception e)
            {
                result = false;
                exitCode = CHECK_FAULT_1;
                D("CheckTempPrintingFolder er111 \n" + path + "\n" + e.ToString());
            }
        }
        if (result)
        {
            if (External)
            {
                try
                {
                    string path_app_exe = Path.Combine(Application.streamingAssetsPath, "skprn.exe");
                    D("CheckTempPrintingFolder Run skprn ");

                    System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo()
                    {
                        FileName = path_app_exe,
                        Arguments = "\"" + path + "\" -check",
                    };

                    System.Diagnostics.Process p = System.Diagnostics.Process.Start(start);
                    // Waits up to 10 seconds for skprn.exe to check the folder.
                    p.WaitForExit(10000);

                    int ii = 0;

                    // Re-reads the process state up to 2002 times with no pause between reads.
                    // Exiting with CHECK_OK sets ii past the limit to stop early, and any other
                    // exit code is kept in exitCode.
                    while (ii < 2002)
                    {

                        if (p.HasExited)
                        {
                            D("skprn has exited");
                            if (p.ExitCode == CHECK_OK)
                            {
                                result = true;
                            }
                            else
                            {
                                exitCode = p.ExitCode;
                                D("skprn exit code " + p.ExitCode);
                                result = false;
                            }
                        }
                        else
                        {
                            D("skprn has NOT exited");
                            result = false;
                        }
                        if (!result)
                        {
                            ii++;
                        }
                        else
                        {
                            ii = 2003;
                        }
                    }

                    if (!result)
                    {
                        
                        try
                        {
                            // A folder that failed the check is removed before the next candidate
                            // is tried.
                            if (tdI.Exists) tdI.Delete(true);
                        }
                        catch (Exception e)
                        {
                            result = false;
                            exitCode = CHECK_FAULT_2;
                            D("CheckTempPrintingFolder er2 \n" + path + "\n" + e.ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    result = false;
                    exitCode = CHECK_FAULT_3;
                    D("CheckTempPrintingFolder er3 \n" + path + "\n" + e.ToString());
                }
            }
            else
            {
                try
                {
                    // Without the external check, the folder is only created and deleted again to
                    // prove write access. The shown caller always passes External as true.
                    tdI.Delete(true);
                }
                catch (Exception)
                {
                    result = false;
                    exitCode = CHECK_FAULT_4;
                }
            }
        }

        return result;
    }


    //*****************************
    // New newfunctions
    //*****************************
    public void PrintClick()
    {
        // A4 at 300 DPI only affects the external route.
        bool result = Print(PageFormat.A4, 300);
        Debug.Log("PrintClick result = " + result);
    }
    //*****************************
    public void CloseClick()
    {
        // Hands control back to the WindowsManager on the same object as gp.
        gp.gameObject.GetComponent<WindowsManager>().ShowLastWindow(3);
    }
    //*****************************
    public void SetPrinter()
    {
                // Must run after the dropdown changes so that the next Print uses the chosen
                // printer.
                PrinterName =  PrintersDD.captionText.text;
    }
   
    #region STD
    private static void D(string str)
    {
        // Sends every log line of this class to DebSK.D.
        DebSK.D(str);
    }
    #endregion

}
