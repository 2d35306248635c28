/*
 * A console tool that takes a folder path and a command from the command line, logs to a text file
 * in the temp folder and reports its result through the process exit code. With "-check" it
 * deletes the folder and everything in it. With "-print" it reads a manifest named "111" in that
 * folder, loads the listed images, prints one image per page, then disposes the images and deletes
 * the folder. Main, Print and the page handler share all their state through static fields, and
 * exitCode keeps the value of the last stage that set it.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;

namespace GarneNo_Print_Utility
{
    class Program
    {

        static string path;
        static string PrinterName;
        static FileInfo f;
        static StreamWriter sw;
        static string LogPath;
        static string[] Args;


        /// <summary>
        /// Once a load failure sets this to false, every later Log call writes nothing for the rest
        /// of the run.
        /// </summary>
        static bool Logging = true;
        static bool PrintingDataIsLoaded = false;


        /// <summary>
        /// Index of the next image the page handler draws; it starts at zero and only goes up.
        /// </summary>
        static int cursor = 0;
        static int PageCount = 0;
        static string[] pngs_path = new string[0];
        static Image[] pngs = new Image[0];
        /// <summary>
        /// 200 means no command was given, 22x codes come from -check, and 25x codes mark which
        /// stage of -print set the result.
        /// </summary>
        const int NO_COMMAND = 200;
        const int CHECK_OK = 220; 
        const int CHECK_FAULT = 222;
        const int PRINT_OK = 250;
        const int PRINT_ERROR1 = 251;
        const int PRINT_ERROR2 = 252;
        const int PRINT_ERROR3 = 253;
        const int PRINT_ERROR4 = 254;

        static int exitCode;

        static void Main(string[] args)
        {
            exitCode = CHECK_OK;
            // Unlike Main's args, this array holds the executable path at index 0, so the folder
            // is at index 1 and the command at index 2.
            Args = Environment.GetCommandLineArgs();
            // CreateText replaces any log left by an earlier run.
            f = new FileInfo(Path.Combine(Path.GetTempPath(),"GarneNo_Printing.log"));
            sw = f.CreateText();
            Log("Start Printing");
            Log("Args");
            for (int i = 0; i < Args.Length; i++)
            {
                Log(Args[i]);
            }
            path = Args[1];
            string command = null;
            if (Args.Length > 2)
            {
                command = Args[2];
            }
            // An unknown command reaches the default case and leaves the code at CHECK_OK, 220.
            if (command == null)
            {
                exitCode = NO_COMMAND;
            }
            switch (command)
            {
                case "-check":
                    Check_Path();
                    break;
                case "-print":
                    Print();
                    break;
                default:
                    break;

            }
            Log("Exit skprn exitCode = " + exitCode + "\n" + DateTime.Now.ToLongTimeString());
            sw.Close();
            Environment.ExitCode = exitCode;
        }

        static bool Print()
        {
            bool flag = true;
            exitCode = PRINT_OK;
            try
            {
                // The manifest holds the printer name, then the page count, then one image path
                // per line.
                StreamReader sr = new StreamReader(Path.Combine(path, "111"));
                PrinterName = sr.ReadLine();
                // A count that is not a number throws here and is caught below as PRINT_ERROR1,
                // 251.
                PageCount = int.Parse(sr.ReadLine());
                pngs_path = new string[PageCount];
                pngs = new Image[PageCount];
                for (int i = 0; i < PageCount; i++)
                {
                    pngs_path[i] = sr.ReadLine();
                    Log(pngs_path[i]+"\n");
                }
                for (int i = 0; i < PageCount; i++)
                {
                    pngs[i] = Image.FromFile(pngs_path[i]);
                }
                sr.Close();
                PrintingDataIsLoaded = true;
            }
            catch (Exception e)
            {
                Log("Print Error 1 \n" + e.ToString());
                PrintingDataIsLoaded = false;
                // Logging is switched off here, so the "Error on loading" line below is not
                // written.
                Logging = false;
                exitCode = PRINT_ERROR1;
            }
            if (!(PrintingDataIsLoaded))
            {
                Log("Error on loading");
                return false;
            }
            try
            {
                PrintDocument pd = new PrintDocument();
                pd.DocumentName = "GarneNo Printable Document";
                pd.PrintPage += PrintFirstPageHandler;
                // An empty first line in the manifest leaves the default printer selected.
                if (!string.IsNullOrEmpty(PrinterName))
                {
                    pd.PrinterSettings.PrinterName = PrinterName;
                }
                Log("\nPrinter -- " + PrinterName);
                if (pd.PrinterSettings.IsValid)
                {
                    pd.Print();
                }
                else
                {
                    Log("Printer is not valid");
                    exitCode = PRINT_ERROR2;
                }
                pd.Dispose();
            }
            catch (Exception e)
            {
                Log("Print Error 2 \n" + e.ToString());
                exitCode = PRINT_ERROR2;
            }
            // The images are disposed before the delete because Image.FromFile keeps their files
            // locked while they are loaded.
            try
            {
                for (int i = 0; i < PageCount; i++)
                {
                    pngs[i].Dispose();
                }
                DirectoryInfo di = new DirectoryInfo(path);
                di.Delete(true);

            }
            catch (Exception e)
            {
                Log("Print Error 3 \n" + e.ToString());
                exitCode = PRINT_ERROR3;
            }
            return flag;
        }

        /// <summary>
        /// Deletes the folder recursively and returns true, or returns false with CHECK_FAULT, 222,
        /// if the delete throws.
        /// </summary>
        static bool Check_Path()
        {   
            bool flag = true;
            try
            {
                DirectoryInfo di = new DirectoryInfo(path);
                di.Delete(true);              
            }
            catch(Exception e)
            {
                flag = false;
                exitCode = CHECK_FAULT;
                Log("CheckPath Error \n"+path +"\n"+e.ToString());
            }
            return flag;
        }
        static void Log(String s)
        {
            if (Logging)
            {
                sw.WriteLine(s);
            }
        }

        /// <summary>
        /// PrintDocument calls this once per page and draws each image stretched to the page
        /// bounds. With 3 pages, calls at cursor 0 and 1 draw and request another page, and the
        /// call at cursor 2 draws the last image and ends the job.
        /// </summary>
        private static void PrintFirstPageHandler(object sender, PrintPageEventArgs e)
        {
            try
            {
                if (cursor < PageCount - 1)
                {
                    e.Graphics.DrawImage(pngs[cursor], e.PageBounds);
                    cursor++;
                    e.HasMorePages = true;
                }
                else
                {
                    e.Graphics.DrawImage(pngs[cursor], e.PageBounds);
                    e.HasMorePages = false;
                }
            }
            catch(Exception exc)
            {
                Log("Print Error 4 \n"+exc.ToString());
                exitCode = PRINT_ERROR4;
            }
        }
    }
}
