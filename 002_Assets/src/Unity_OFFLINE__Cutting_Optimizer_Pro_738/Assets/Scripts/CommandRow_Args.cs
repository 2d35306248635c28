/*
 * Parses command-line arguments for running the optimizer on a file without the UI, and records
 * which report formats and sections to produce. The constructor expects the array from
 * Environment.GetCommandLineArgs, where index 0 is the program path and index 1 the input file;
 * switches follow from index 2. errorCode reports the result: 0 on success, 1 when args is null or
 * holds fewer than two entries, and 2 when the file does not exist. These match NO_ERRORS,
 * COMMAND_LINE_IS_EMPTY and FILE_DOES_NOT_EXIST in Core_Const.
 */
using System.IO;

public class CommandRow_Args {
		//Есть ли параметры
       public bool auto;
       /// <summary>
       /// Request for an Excel report; the xls_ fields choose its sections.
       /// </summary>
       public bool xls;
       public bool xls_parameters;
       public bool xls_parts_list;
       public bool xls_stock;
       public bool xls_coords;
       public bool xls_edging;
       public bool xls_rests;
       public bool xls_results;


       /// <summary>
       /// Request for a PDF report; the pdf_ fields choose its parts. Unlike -xls, -pdf alone
       /// switches on no part.
       /// </summary>
       public bool pdf;
       public bool pdf_description_ch;
       public bool pdf_result;
       public bool pdf_parts_list;
       public bool pdf_stock;
       public bool pdf_edging_pl;
       public bool pdf_edging_ch;
       public bool pdf_grooves_pl;
       public bool pdf_grooves_ch;
       public bool pdf_charts;
       public bool pdf_color;
       /// <summary>
       /// Input file path; it stays empty when parsing stops with an error.
       /// </summary>
       public string filename = "";
       public Order order;

       public CommandRow_Args(string[] args, out int errorCode)
       {
           errorCode = 0;
           if (args != null && args.Length >= 2)
           {
               // A missing file ends parsing at once and leaves every flag false.
               if (!File.Exists(args[1]))
               {
                   errorCode = 2;
                   return;
               }

               filename = args[1];

               for (int i = 2; i < args.Length; i++)
               {
                   // Switches match exactly and case-sensitively. An unknown switch is ignored,
                   // and a repeated one only sets its flag again.
                   switch (args[i])
                   {
                       case "-auto":
                           auto = true;
                           break;

                       case "-xls":
                           xls = true;
                           break;

                       case "-xls_parameters":
                           xls_parameters = true;
                           break;
                       case "-xls_parts_list":
                           xls_parts_list = true;
                           break;
                       case "-xls_stock":
                           xls_stock = true;
                           break;
                       case "-xls_coords":
                           xls_coords = true;
                           break;
                       case "-xls_edging":
                           xls_edging = true;
                           break;
                       case "-xls_rests":
                           xls_rests = true;
                           break;
                       case "-xls_results":
                           xls_results = true;
                           break;

                       case "-pdf":
                           pdf = true;
                           break;
                       // The switch is spelled -pdf_results, but the field it sets is pdf_result.
                       case "-pdf_results":
                           pdf_result = true;
                           break;
                       case "-pdf_parts_list":
                           pdf_parts_list = true;
                           break;
                       case "-pdf_stock":
                           pdf_stock = true;
                           break;
                       case "-pdf_edging_pl":
                           pdf_edging_pl = true;
                           break;
                       case "-pdf_edging_ch":
                           pdf_edging_ch = true;
                           break;
                       case "-pdf_grooves_pl":
                           pdf_grooves_pl = true;
                           break;
                       case "-pdf_grooves_ch":
                           pdf_grooves_ch = true;
                           break;
                       case "-pdf_description_ch":
                           pdf_description_ch = true;
                           break;
                       case "-pdf_charts":
                           pdf_charts = true;
                           break;
                       case "-pdf_color":
                           pdf_color = true;
                           break;
                   }
               }
               // -xls без разделов - весь отчет
               if (xls && !(xls_parameters || xls_parts_list || xls_stock || xls_coords || xls_edging || xls_rests || xls_results))
                   xls_parameters = xls_parts_list = xls_stock = xls_coords = xls_edging = xls_rests = xls_results = true;
           }
           else errorCode = 1;
       }
   }
