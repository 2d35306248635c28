using System.Collections.Generic;

// Книга Excel (или CSV), прочитанная в таблицы строк и ячеек
public class XLS_Book
{
    public List<XLS_Table> Tables = new List<XLS_Table>();
}

public class XLS_Table
{
    public string Name = "";
    public List<XLS_Row> Rows = new List<XLS_Row>();
    public int RowsCount;
    public int ColumnsCount;
    public float[] ColumnsWidth;    // in characters
}

public class XLS_Row
{
    public List<XLS_Cell> Cells = new List<XLS_Cell>();
}

public class XLS_Cell
{
    public string value = "";   // the value (numbers unformatted)
    public string text = "";    // the value as Excel shows it
    public string format = "";  // the number format of the cell
}
