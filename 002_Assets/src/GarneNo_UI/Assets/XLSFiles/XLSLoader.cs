/*
 * Reads an Excel workbook through NPOI into an XLS_Book, one XLS_Table per sheet, and makes each
 * table a rectangular grid. Every row gets the same number of cells, and rows or cells that are
 * absent become empty XLS_Cell objects. Get_XLS wraps XLS_X_Reader and turns any exception into ok
 * = false, the exception text in error, and a null book.
 */
using System;
using System.IO;
using NPOI.SS.UserModel;

// Чтение .xls и .xlsx (NPOI) в XLS_Book
public class XLSLoader
{
    public XLS_Book Get_XLS(string path, out bool ok, out string error)
    {
        ok = true;
        error = "";
        try
        {
            return XLS_X_Reader(path);
        }
        catch (Exception e)
        {
            ok = false;
            error = "XLS Read error\n" + e.ToString();
            return null;
        }
    }

    public XLS_Book XLS_X_Reader(string path)
    {
        XLS_Book _Book = new XLS_Book();
        IWorkbook wb;
        // The file is closed right after the workbook is created, and every later read goes
        // through wb.
        using (FileStream fs = File.OpenRead(path))
        {
            wb = WorkbookFactory.Create(fs);
        }
        DataFormatter formatter = new DataFormatter();
        IFormulaEvaluator evaluator = wb.GetCreationHelper().CreateFormulaEvaluator();
        for (int t = 0; t < wb.NumberOfSheets; t++)
        {
            ISheet sheet = wb.GetSheetAt(t);
            XLS_Table tbl = new XLS_Table();
            tbl.Name = sheet.SheetName;
            tbl.RowsCount = sheet.LastRowNum + 1;
            for (int i = 0; i < tbl.RowsCount; i++)
            {
                IRow r = sheet.GetRow(i);
                // ColumnsCount is the largest LastCellNum over all rows, which NPOI gives as last
                // cell index plus one. Null rows add nothing.
                if (r != null && r.LastCellNum > tbl.ColumnsCount) tbl.ColumnsCount = r.LastCellNum;
            }
            tbl.ColumnsWidth = new float[tbl.ColumnsCount];
            for (int j = 0; j < tbl.ColumnsCount; j++)
            {
                // NPOI column width is in 1/256 of a character, so a width of 2560 becomes 10
                // characters.
                tbl.ColumnsWidth[j] = (float)sheet.GetColumnWidth(j) / 256;
            }
            for (int i = 0; i < tbl.RowsCount; i++)
            {
                IRow r = sheet.GetRow(i);
                XLS_Row row = new XLS_Row();
                for (int j = 0; j < tbl.ColumnsCount; j++)
                {
                    XLS_Cell celll = new XLS_Cell();
                    // A missing row or cell still adds an empty XLS_Cell, so every row has exactly
                    // ColumnsCount cells.
                    ICell c = r == null ? null : r.GetCell(j);
                    if (c != null)
                    {
                        celll.text = formatter.FormatCellValue(c, evaluator);
                        celll.format = c.CellStyle.GetDataFormatString();
                        // For a formula cell, the cached result type decides. A formula that
                        // yields a number therefore stores its raw number in value, while text
                        // keeps the formatted display.
                        NPOI.SS.UserModel.CellType type = c.CellType == NPOI.SS.UserModel.CellType.Formula ? c.CachedFormulaResultType : c.CellType;
                        // Numeric cells keep the unformatted double, written in the current
                        // culture's format, so 0.5 shown as "50%" gives value "0.5" and text
                        // "50%".
                        celll.value = type == NPOI.SS.UserModel.CellType.Numeric ? c.NumericCellValue.ToString() : celll.text;
                    }
                    row.Cells.Add(celll);
                }
                tbl.Rows.Add(row);
            }
            _Book.Tables.Add(tbl);
        }
        wb.Close();
        return _Book;
    }
}
