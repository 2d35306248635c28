/*
 * Shows a large table inside a Unity ScrollRect while creating only enough row objects to fill the
 * viewport; scrolling rebinds those pooled rows to the Content rows starting at StartRow. Content
 * is either a list of Part objects or the first sheet of a loaded workbook turned into lists of
 * strings, and the column Template drives both row creation and which value lands in each cell.
 * Selection is a list of rectangular spans in absolute Content coordinates plus one active span
 * that can be extended. Row callbacks for clicks and drags, arrow keys read in Update, and a
 * coroutine that runs while a drag leaves the viewport all update the selection. Row edits change
 * Content first, then resize the scroll content, then redraw.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;


public class SK_DataTable : MonoBehaviour
{
    /// <summary>
    /// Pixel height of one row, read from the row prefab's RectTransform each time and truncated to
    /// int; it sets both the pooled row count and the scroll content height.
    /// </summary>
    public int RowHeight { get { return (int)Item.GetComponent<RectTransform>().sizeDelta.y;} }
    /// <summary>
    /// Backing field for StartRow; UpdateTable writes it directly when clamping, because assigning
    /// through the StartRow setter would call UpdateTable again.
    /// </summary>
    private int startrow;

    /// <summary>
    /// Extra scroll steps past the last full page, counted in rows in ScrollSteps, and added as
    /// pixels to the content height in Update_Container.
    /// </summary>
    public int BottomSpace = 3;
    /// <summary>
    /// Stays 0 until a SetWindow call assigns Content.
    /// </summary>
    private int RowCount { get { if (Content == null) { return 0; } return Content.Count; } }
    private int ColumnCount { get { return Template.Count; } }
    /// <summary>
    /// Viewport height minus the horizontal scrollbar's height when a scrollbar is assigned.
    /// </summary>
    private float visibleHeight { get	{float titleBarSize = 0;
                                            if (Scroll.horizontalScrollbar != null)
                                            {
                                                titleBarSize = Scroll.horizontalScrollbar.GetComponent<RectTransform>().rect.height;
                                            }	  
                                            return Scroll.gameObject.GetComponent<RectTransform>().rect.height - titleBarSize; } }
    /// <summary>
    /// Viewport width minus the vertical scrollbar's width when a scrollbar is assigned.
    /// </summary>
    private float visibleWidth { 
	    get
	    {
		    float titleBarSize = 0;
		    if (Scroll.verticalScrollbar != null)
		    {
                    titleBarSize = Scroll.verticalScrollbar.GetComponent<RectTransform>().rect.width;
		    }	  
		    return Scroll.gameObject.GetComponent<RectTransform>().rect.width - titleBarSize;
	    } 
    }
    /// <summary>
    /// Rounded up so a partly visible last row still gets a pooled row, e.g. 250 / 30 = 8.33 gives
    /// 9 rows.
    /// </summary>
    private int visibleRowCount { get { return Mathf.CeilToInt(visibleHeight / RowHeight); } }

    /// <summary>
    /// Number of discrete scrollbar positions. For example, 100 rows with 9 visible and BottomSpace
    /// 3 gives 100 - 9 + 3 = 94 steps; fewer rows than fit gives 0 and an exact fit gives 1.
    /// </summary>
    private int ScrollSteps {
        get {
                if (RowCount < visibleRowCount)
                {
                    return 0;
                }
                else if (RowCount == visibleRowCount)
                {
                    return 1;
                }
                else
                {
                    return RowCount - visibleRowCount + BottomSpace;
                }
            } 
    }
    /// <summary>
    /// Normalized distance between two neighbouring scrollbar steps; with 94 steps it is 1 / 93.
    /// </summary>
    private float stepValue { get { return 1.0f / (Scroll.verticalScrollbar.numberOfSteps - 1); } }

    /// <summary>
    /// Each assignment rebuilds every visible row, so callers compare before assigning.
    /// </summary>
    private int StartRow { get { return startrow; }
        set {   startrow = value;
                UpdateTable();}
    }

    [Header("Temp")]
    public Text srText;
    public Text stepsText;
    /// <summary>
    /// Gates EditedCellExist; while it is false the editing flag never turns on.
    /// </summary>
    public bool EditCell;

	void Start () {

        IOScript IOs = new IOScript();
        bool res;
        string message;
        
        Order order = IOs.readFile(@"D:\GarneNo\555.sct", out res, out message);
        Debug.Log("Read file " + order.Parts[0]._length + " X " + order.Parts[0]._width);

        List<Part> l = new List<Part>();
        for (int i = 0; i < 30 && i < order.Parts.Count; i++)
        {
            l.Add(order.Parts[i]);
        }
        
        // Must exist before SetWindow, because UpdateTable ends in SelectCells, which iterates
        // Spans.
        Spans = new List<CellsSpan>();

        SetWindow(System.IO.Path.Combine(@"C:\Temp\", "TestTable.xlsx"));
    }

    private void CreateTableHeader()
    {
        for (int i = 0; i < Template.Count; i++)
        {
            switch (Template[i].Type)
            {
                case CellType.LengthCell: break;
                case CellType.WidthCell: break;
                case CellType.QtyCell: break;
                case CellType.TurnCell: break;
                case CellType.NameCell: break;
                case CellType.APCell: break;
                default: break;
            }
        }
    }

    [Header("UI")]
    public ScrollRect Scroll;
    public GameObject TableHeader;
    public GameObject RowsContainer;
    /// <summary>
    /// Holds one row-number cell per pooled row. AddItem and DelLastItem keep its children in the
    /// same count and order as Items, so visible index j addresses both.
    /// </summary>
    public GameObject NRowsContainer;
    [Header("Row Prefab")]
    public GameObject Item;
    public GameObject N_Row_Cell_Prefab;
    [Header("Header Prefabs")]
    public GameObject TextHeaderPrefab;
    public GameObject TurnHeaderPrefab;
    public GameObject DropDownHeaderPrefab;
    [Header("Cells Prefabs")]
    public GameObject Length_X_Cell_Prefab;
    public GameObject Size_Cell_Prefab;
    public GameObject Turn_Toggle_Prefab;
    public GameObject AP_Toggle_Cell_Prefab;
    public GameObject InpField_Cell_Prefab;
    [Header("Colors")]
    public Color selColor;

    /// <summary>
    /// Decides how GetRowDatafromContent reads Content and whether Update_Container and the row
    /// edit methods do any work.
    /// </summary>
    private TableDataType DataType;
    /// <summary>
    /// One entry per column, giving cell type, pixel width and cell prefab.
    /// </summary>
    private List<TableCellOptions> Template;
    /// <summary>
    /// Untyped list because it holds Part objects or List&lt;string&gt; rows depending on DataType.
    /// </summary>
    private IList Content;
    /// <summary>
    /// Pooled row objects; Items[j] shows Content row StartRow + j.
    /// </summary>
    private List<GameObject> Items;
    /// <summary>
    /// All selection rectangles in absolute row and column indices. ActiveSpan is the one being
    /// extended and is also stored in this list.
    /// </summary>
    private List<CellsSpan> Spans;
    private CellsSpan ActiveSpan;
    /// <summary>
    /// Cell component of the active cell, null while that cell is scrolled out of the pool;
    /// ActiveRow and ActiveColumn keep its absolute position so UpdateTable can fetch it again
    /// after scrolling.
    /// </summary>
    private I_Cell ActiveCell;
    private int ActiveRow;
    private int ActiveColumn = 1;
    private bool editedExist;
    /// <summary>
    /// The setter ignores writes unless EditCell is on, and copies the value to the current
    /// ActiveCell, so ActiveCell has to be assigned before this is set to true.
    /// </summary>
    private bool EditedCellExist {
        get { return editedExist; }
        set { if (EditCell) { editedExist = value;
                if (ActiveCell != null) {
                    ActiveCell.isEditing = value;
                }
            }
        } }
    /// <summary>
    /// Loop condition of DragMouseCoroutine; EndDrag clears it.
    /// </summary>
    private bool DragIsStarted;
    private Coroutine MouseDragCoroutine;
    private XLS_Book XLSBook;
    /// <summary>
    /// Multiplier from workbook column width to pixels, e.g. width 12 becomes 96 px.
    /// </summary>
    private int XLS_Scale = 8;
    /// <summary>
    /// Full pixel width of a row including layout spacing and padding, computed in DrawExcelTable.
    /// </summary>
    private float TableWidth;

    public void SetWindow(IList dataContent, TableDataType dataType, List<TableCellOptions> template)
    {
        List<TableCellOptions> template_T = new List<TableCellOptions>();
        template_T.Add(new TableCellOptions(CellType.LengthCell, 100, Length_X_Cell_Prefab));
        template_T.Add(new TableCellOptions(CellType.WidthCell, 100, Size_Cell_Prefab));
        template_T.Add(new TableCellOptions(CellType.QtyCell, 80, Size_Cell_Prefab));
        template_T.Add(new TableCellOptions(CellType.TurnCell, 28, Turn_Toggle_Prefab));

        // Items is replaced with an empty list, so UpdateTable creates every pooled row again from
        // the new Template.
        Content = dataContent;
        DataType = dataType;
        Template = template;
        Items = new List<GameObject>();

        // The container is sized before rows are filled, because UpdateTable derives its counts
        // from the same row metrics.
        Update_Container();
        UpdateTable();
    }

    public void SetWindow(string ExcelFilePath)
    {
        bool res;
        string message;
        // When loading fails, XLSBook is null and no table is drawn; the result flag and message
        // are not inspected.
        XLSBook = new XLSLoader().Get_XLS(ExcelFilePath, out res, out message);
        if (XLSBook != null)
        {
            Debug.Log("Tables " + XLSBook.Tables.Count.ToString() + "  " + XLSBook.Tables[0].Rows[0].Cells[0].value);
        }
        DataType = TableDataType.XLSX;
        
        Items = new List<GameObject>();
        if (XLSBook!= null)
        {
            DrawExcelTable(0);
        }
    }
    /// <summary>
    /// Builds a string column for each sheet column and copies every sheet row into a
    /// List&lt;string&gt;, then installs both as Template and Content.
    /// </summary>
    private void DrawExcelTable(int PageNumber)
    {
        XLS_Table xlst = XLSBook.Tables[PageNumber];
        float Width = 0;
        List<TableCellOptions> listTemplate = new List<TableCellOptions>();
        for (int i = 0; i < xlst.ColumnsCount; i++)
        {
            listTemplate.Add(new TableCellOptions(CellType.StringCell, xlst.ColumnsWidth[i] * XLS_Scale, Size_Cell_Prefab));
            Width += xlst.ColumnsWidth[i];
        }

        // Example: column widths 10, 12 and 8 sum to 30, giving 240 px, plus two gaps of layout
        // spacing plus left and right padding.
        TableWidth = Width * XLS_Scale + (listTemplate.Count - 1) * Item.GetComponent<HorizontalLayoutGroup>().spacing + 
            Item.GetComponent<HorizontalLayoutGroup>().padding.left + Item.GetComponent<HorizontalLayoutGroup>().padding.right;
        Template = listTemplate;

        List<List<string>> ListContent = new List<List<string>>();
        for (int i = 0; i < xlst.RowsCount; i++)
        {
            List<string> rowData = new List<string>();
            // A sheet row may have fewer cells than ColumnsCount; GetRowDatafromContent pads the
            // missing ones with empty strings.
            for (int j = 0; j < xlst.Rows[i].Cells.Count; j++)
            {
                rowData.Add(xlst.Rows[i].Cells[j].value);
            }
            ListContent.Add(rowData);
        }
        // Content is set before Update_Container, which reads RowCount to size the scroll content.
        Content = ListContent;

        Update_Container();
        UpdateTable();
    }
    //0 - Обновить таблицу
    //		1. Определить количество видимых строчек
    //		2. Добавить или удалить ненужные строчки
    //		3. Зарядить данные в ячейки
    //		4. Выделить ячейки
    //		5. Развернуть ячейку если нужно
    private void UpdateTable()
    {

        Debug.Log("Update Table " + StartRow.ToString());
        // Pooled rows are about to show different Content rows, so every highlight is cleared
        // first and the spans are reapplied at the end.
        UnSelectAllCells();
        // Example: StartRow 95, 100 rows and 9 visible gives count 5. If StartRow 10 is past 8
        // remaining rows, startrow resets to max(0, 8 - 9) = 0 and count becomes 8.
        int count = visibleRowCount;
        if (StartRow + count > RowCount)
        {
            if (StartRow >= RowCount)
            {
                startrow = Mathf.Max(0, RowCount - visibleRowCount);
            }
            count = RowCount - StartRow;
        }
       
        //Erase Extra Rows
        if (count < Items.Count)
        {
            // The pool is resized to exactly count; surplus rows are removed from the end and new
            // ones are appended after the last.
            int delCount = Items.Count - count;
            for (int i = 0; i < delCount; i++)
            {
                DelLastItem();
            }
        }
        else if (count > Items.Count)
        {
            int addindex = Items.Count;
            int addCount = count - Items.Count;
            for (int i = 0; i < addCount; i++)
            {
                AddItem(addindex + i);
            }
        }

        // Each pooled row gets its values and its absolute RowNumber; the object name carries both
        // the pool index and the Content index.
        for (int j = 0; j < count; j++)
        {
            Items[j].GetComponent<TableRowScript>().UnSelectAllCells();
            Items[j].GetComponent<TableRowScript>().SetValues(GetRowDatafromContent(StartRow + j));
            Items[j].GetComponent<TableRowScript>().RowNumber = StartRow + j;
            Items[j].name = j.ToString() + "_Row_" + (StartRow + j).ToString();

            // Row-number labels are 1-based, while RowNumber is 0-based.
            NRowsContainer.transform.GetChild(j).gameObject.GetComponentInChildren<Text>().text = (StartRow + j + 1).ToString() ?? "";
            NRowsContainer.transform.GetChild(j).name = "NROW_" + (StartRow + j + 1).ToString();
        }
        SelectCells();

        // After a scroll the active cell sits on a different pooled object, so it is fetched again
        // from its absolute position; it is null if that row left the view.
        if (EditedCellExist)
        {
            ActiveCell = GetCell(ActiveRow, ActiveColumn);
            if (ActiveCell!=null)
            {
                ActiveCell.isEditing = true;
            }
        }
        Debug.Log("Update Table End");
    }

    /// <summary>
    /// Creates one pooled row whose cells come from Template, with RowEventsHandler as the
    /// callback, plus its matching row-number cell so both containers stay aligned.
    /// </summary>
    private void AddItem(int RowIndex)
    {
        GameObject NewRow = Instantiate(Item);
        NewRow.transform.SetParent(RowsContainer.transform);
        NewRow.GetComponent<TableRowScript>().GenerateRow(Template,RowIndex, RowEventsHandler);
        Items.Add(NewRow);

        GameObject NewNRow = Instantiate(N_Row_Cell_Prefab);
        // Provisional name; UpdateTable renames it with the Content row number.
        NewNRow.name = "NROW_" + RowIndex.ToString();
        NewNRow.transform.SetParent(NRowsContainer.transform);
    }
    /// <summary>
    /// DestroyImmediate lowers childCount at once, so the next GetChild(childCount - 1) in the same
    /// loop reaches the next row-number cell instead of the one just removed.
    /// </summary>
    private void DelLastItem()
    {
        DestroyImmediate(Items[Items.Count-1]);
        Items.RemoveAt(Items.Count-1);

        DestroyImmediate(NRowsContainer.transform.GetChild(NRowsContainer.transform.childCount-1).gameObject);
    }

    /// <summary>
    /// Receives absolute row and column indices from the rows. Shift alone extends the active span,
    /// Control alone starts an extra span, and anything else, including both modifiers held,
    /// replaces the selection with one cell.
    /// </summary>
    private void RowEventsHandler(int row, int column, CellMessageTypes message)
    {
        switch (message)
        {
            case CellMessageTypes.CellClick:
                Debug.Log("Table>> Cell Click " + row.ToString() + " " + column.ToString());

                //Выделить интервал
                if ((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) &&
                    !Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl))
                {
                    Debug.Log("Shift");
                    // Leaves edit mode before the selection grows past a single cell.
                    EditedCellExist = false;
                    if (ActiveSpan != null)
                    {
                        UpdateActiveSpanEnd(row, column);
                    }
                    else
                    {
                        StartNewActiveSpan(row, column);
                    }
                }
                //Выделить добавки:
                else if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) &&
                    !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
                {
                    Debug.Log("Control");
                    EditedCellExist = false;
                    StartNewActiveSpan(row, column);
                    // Redraws the whole table, which clears and reapplies every span.
                    UpdateTable();
                }
                //Выбранны одна ячейка
                else
                {
                    // The old spans are dropped and the new single cell becomes the only span.
                    // EditedCellExist is set after StartNewActiveSpan so the editing flag lands on
                    // the new ActiveCell.
                    UnSelectAllCells();
                    Spans.Clear();
                    StartNewActiveSpan(row, column);
                    EditedCellExist = true;
                }
                Debug.Log("Table>> Cell Click END " + row.ToString() + " " + column.ToString());
                break;
            // Uses the same modifier rules as a click but never enters edit mode; the coroutine
            // keeps the span growing while the pointer is outside the viewport.
            case CellMessageTypes.BeginDrag:
                DragIsStarted = true;
                EditedCellExist = false;
                MouseDragCoroutine = StartCoroutine(DragMouseCoroutine());
                if ((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) &&
                    !Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl))
                {
                    if (ActiveSpan != null)
                    {
                        UpdateActiveSpanEnd(row, column);
                    }
                    else {
                        StartNewActiveSpan(row, column);
                    }
                }
                else if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) &&
                    !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
                {
                    StartNewActiveSpan(row, column);
                }
                else {
                    UnSelectAllCells();
                    Spans.Clear();
                    StartNewActiveSpan(row, column);
                }
                
                break;
            // Clearing DragIsStarted also ends the coroutine loop; StopCoroutine stops it at once.
            case CellMessageTypes.EndDrag:
                DragIsStarted = false;
                if (MouseDragCoroutine != null)
                {
                    StopCoroutine(MouseDragCoroutine);
                }
                break;
            // During a drag, entering a cell moves the active span's end to it.
            case CellMessageTypes.PointerEnter:
                if (DragIsStarted)
                {
                    UpdateActiveSpanEnd(row, column);
                }
                break;
        }
    }

    /// <summary>
    /// Every 0.1 s during a drag, when the pointer is outside the viewport, moves the span end one
    /// cell toward it and scrolls one row or column at the edge. Example: pointer below, end row
    /// 20, StartRow 12 and 9 pooled rows gives end 21, and 21 &gt;= 12 + 9 - 1, so Step_Down(1)
    /// runs.
    /// </summary>
    IEnumerator DragMouseCoroutine()
    {
        while (DragIsStarted)
        { 
          
            DirectionToMouse dir = GetDirectionToMouse(Scroll.GetComponent<RectTransform>());
           
            if (dir != DirectionToMouse.in_Container)
            {
                if (ActiveSpan != null)
                {
                    int EndRow = ActiveSpan.EndRow;
                    int EndColumn = ActiveSpan.EndColumn;

                    switch (dir)
                    {
                        case DirectionToMouse.Up: EndRow = EndRow - 1; EndColumn = EndColumn; break;
                        case DirectionToMouse.Right_and_Up: EndRow = EndRow - 1; EndColumn = EndColumn + 1; break;
                        case DirectionToMouse.Right: EndRow = EndRow; EndColumn = EndColumn + 1; break;
                        case DirectionToMouse.Right_and_Down: EndRow = EndRow + 1; EndColumn = EndColumn + 1; break;
                        case DirectionToMouse.Down: EndRow = EndRow + 1; EndColumn = EndColumn; break;
                        case DirectionToMouse.Left_and_Down: EndRow = EndRow + 1; EndColumn = EndColumn - 1; break;
                        case DirectionToMouse.Left: EndRow = EndRow; EndColumn = EndColumn - 1; break;
                        case DirectionToMouse.Left_and_Up: EndRow = EndRow - 1; EndColumn = EndColumn - 1; break;
                    }

                    // Clamps the moved end to the table so repeated ticks stop at the first or
                    // last row and column.
                    Validate_Row_Column(EndRow, EndColumn, out EndRow, out EndColumn);
                    UpdateActiveSpanEnd(EndRow, EndColumn);
                    //перелистывание строк
                    if (EndRow <= StartRow)
                    {
                        Step_Up(1);
                    }
                    else if (EndRow >= (StartRow + Items.Count - 1))
                    {
                        Step_Down(1);
                    }
                    //перелистывание столбцов
                    int startC, endC;
                    // Horizontal scrolling is checked against the columns currently in view,
                    // independently of the row check.
                    GetVisibleColumns(out startC, out endC);
                    if (EndColumn > endC)
                    {
                        Step_Right(EndColumn);
                    }
                    else if (EndColumn < startC)
                    {
                        Step_Left(EndColumn);
                    }
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Classifies the pointer into one of eight directions around the container, or in_Container.
    /// It compares screen-pixel mouse coordinates with container.position as the lower-left corner
    /// and rect size as the extent. The tests run in order and the first match returns.
    /// </summary>
    private DirectionToMouse GetDirectionToMouse(RectTransform container)
    {
        DirectionToMouse res = DirectionToMouse.in_Container;
       
        if (!RectTransformUtility.RectangleContainsScreenPoint(container, Input.mousePosition))
        {
            // Pointer below the bottom edge: Down if it is horizontally within the container,
            // Right_and_Down if it is past the right edge.
            if (container.position.y - Input.mousePosition.y > 0)
            {
                if (Input.mousePosition.x - container.position.x > 0)
                {
                    if (container.position.x + container.rect.width - Input.mousePosition.x > 0)
                    {
                        res = DirectionToMouse.Down;
                        return res;
                    }
                }
            }
            if (container.position.y - Input.mousePosition.y > 0)
            {
                if (Input.mousePosition.x - container.position.x > 0)
                {
                    if (container.position.x + container.rect.width - Input.mousePosition.x <= 0)
                    {
                        res = DirectionToMouse.Right_and_Down;
                        return res;
                    }
                }
            }
            // Below and left of the left edge; otherwise the pointer is level with or above the
            // container, and the side and upper cases follow.
            if (container.position.y - Input.mousePosition.y > 0 && Input.mousePosition.x - container.position.x < 0)
            {
                res = DirectionToMouse.Left_and_Down;
            }
            else
            {
                // The differences are scaled by 100 and truncated, so offsets under 0.01 px count
                // as zero. This case is right of the left edge and within the vertical extent
                // while outside the rect, which means past the right edge.
                if ((int)((container.position.x - Input.mousePosition.x) * 100) < 0 &&
               (int)((Input.mousePosition.y - container.position.y) * 100) > 0)
                {
                    if ((int)((container.position.y + container.rect.height - Input.mousePosition.y) * 100) > 0)
                    {
                        res = DirectionToMouse.Right;
                        return res;
                    }
                }
                if (container.position.x + container.rect.width - Input.mousePosition.x > 0)
                {
                    if (Input.mousePosition.y - container.position.y > 0)
                    {
                        if (container.position.y + container.rect.height - Input.mousePosition.y > 0)
                        {
                            res = DirectionToMouse.Left;
                            return res;
                        }
                    }
                }
                if (container.position.x + container.rect.width - Input.mousePosition.x < 0)
                {
                    if (container.position.y + container.rect.height - Input.mousePosition.y < 0)
                    {
                        res = DirectionToMouse.Right_and_Up;
                        return res;
                    }
                }

                if (Input.mousePosition.x - container.position.x < 0)
                {
                    if (Input.mousePosition.y - container.position.y - container.rect.height > 0)
                    {
                        res = DirectionToMouse.Left_and_Up;
                        return res;
                    }
                }

                if (Input.mousePosition.x - container.position.x > 0)
                {
                    if (container.position.y + container.rect.height - Input.mousePosition.y < 0)
                    {
                        if (container.position.x + container.rect.width - Input.mousePosition.x > 0)
                        {
                            res = DirectionToMouse.Up;
                            return res;
                        }
                    }
                }
            }
                
        }
        // Points that match no case, such as ones lying exactly on an edge line, are reported as
        // in_Container.
        return res;
    }

    /// <summary>
    /// Creates a one-cell span at the given cell, makes it active and appends it, keeping earlier
    /// spans. ActiveCell is null when that row is not pooled.
    /// </summary>
    private CellsSpan StartNewActiveSpan(int row, int column)
    {
        ActiveSpan = new CellsSpan(row, column, row, column);
        ActiveCell = GetCell(row, column);
        ActiveRow = row;
        ActiveColumn = column;
        Spans.Add(ActiveSpan);
        SelectCells();
        return ActiveSpan;
    }


    //endrow, endcolumn
    private void UpdateActiveSpanEnd(int row, int column)
    {
        // Only the end corner moves; the start corner stays as the anchor. Only the upper bounds
        // are clamped here, so callers clamp negative values with Validate_Row_Column first.
        UnSelectAllCells();
        if(row >= RowCount)
        {
            row = RowCount - 1;
        }
        ActiveSpan.EndRow = row;
        if (column >= ColumnCount) {
            column = ColumnCount - 1;
        }
        ActiveSpan.EndColumn = column;
        SelectCells();
    }
    /// <summary>
    /// GetKeyUp moves the selection once per key release; holding a key does not repeat.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            ArrowPressed(KeyCode.LeftArrow);
        }
        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            ArrowPressed(KeyCode.RightArrow);
        }
        if (Input.GetKeyUp(KeyCode.UpArrow))
        {
            ArrowPressed(KeyCode.UpArrow);
        }
        if (Input.GetKeyUp(KeyCode.DownArrow))
        {
            ArrowPressed(KeyCode.DownArrow);
        }
    }

    void FixedUpdate()
    {
    }

    /// <summary>
    /// Maps the normalized vertical position, 1 at the top and 0 at the bottom, to a first row.
    /// Example: ScrollSteps 94 and stepValue 1/93 gives step = 94 - 93 - 1 = 0 at the top and 94 -
    /// 0 - 1 = 93 at the bottom.
    /// </summary>
    public void OnScroll(Vector2 V)
    {
        Debug.Log("OnScroll " + ((int)Scroll.content.gameObject.GetComponent<RectTransform>().offsetMin.x).ToString());

        //Перелистывание строчек
        int step = ScrollSteps - Mathf.RoundToInt(Scroll.verticalNormalizedPosition / stepValue) - 1;
        if (step < 0)
        {
            step = 0;
        } 
        else if ( step > ScrollSteps)
        {
            step = ScrollSteps;
        }
        // StartRow is assigned only on an actual change, because every assignment rebuilds all
        // rows.
        if (step != StartRow)
        {
            StartRow = step;
        }

        //Горизонталь
         RowsContainer.GetComponent<RectTransform>().offsetMin = 
            new Vector2(Scroll.content.gameObject.GetComponent<RectTransform>().offsetMin.x, RowsContainer.GetComponent<RectTransform>().offsetMin.y);
        // The rows follow the content's horizontal offsets only; their vertical placement stays
        // fixed because vertical scrolling is done by rebinding the pool.
        RowsContainer.GetComponent<RectTransform>().offsetMax =
            new Vector2(Scroll.content.gameObject.GetComponent<RectTransform>().offsetMax.x, RowsContainer.GetComponent<RectTransform>().offsetMax.y);
    }

    /// <summary>
    /// Snaps to the step grid and moves stepsCount steps toward the top, e.g. from 40/93 to 41/93.
    /// Only the scroll position changes here; OnScroll derives StartRow from it.
    /// </summary>
    private void Step_Up(int stepsCount)
    {
        Debug.Log("Step Up");
        int turn = Mathf.RoundToInt((float)Scroll.verticalNormalizedPosition / stepValue) + stepsCount;
        Scroll.verticalNormalizedPosition = (float)(turn * stepValue);
    }

    /// <summary>
    /// Same as Step_Up but toward the bottom, where the normalized position decreases.
    /// </summary>
    private void Step_Down(int stepsCount)
    {
        Debug.Log("Step Down");
        int turn = Mathf.RoundToInt((float)Scroll.verticalNormalizedPosition / stepValue) - stepsCount;
        Scroll.verticalNormalizedPosition = (float)(turn * stepValue);
    }


    /// <summary>
    /// When the target column is past the last visible one, shifts the content left by that
    /// column's width plus 5 px. Column must be a valid Template index, which callers ensure by
    /// clamping.
    /// </summary>
    private void Step_Right(int Column)
    {
        Debug.Log("Step Right " + Scroll.horizontalNormalizedPosition.ToString());
        int startC, endC;
        GetVisibleColumns(out startC, out endC);
        if (endC < Column)
        {
            Scroll.content.transform.position = new Vector3(Scroll.content.transform.position.x - Template[Column].Width - 5, Scroll.content.transform.position.y, Scroll.content.transform.position.z);
            Debug.Log("STEP RIGHT " + Scroll.content.transform.position.x.ToString());
        }
    }

    /// <summary>
    /// Mirror of Step_Right: when the target column is before the first visible one, shifts the
    /// content right by that column's width plus 5 px.
    /// </summary>
    private void Step_Left(int Column)
    {
        Debug.Log("Step Left " + Scroll.horizontalNormalizedPosition.ToString());
        int startC, endC;
        GetVisibleColumns(out startC, out endC);
        if (startC > Column)
        {
            Scroll.content.transform.position = new Vector3(Scroll.content.transform.position.x + Template[Column].Width + 5, Scroll.content.transform.position.y, Scroll.content.transform.position.z);
            Debug.Log("STEP Left " + Scroll.content.transform.position.x.ToString());
        }
    }


    private void ArrowPressed(KeyCode Arrow)
    {
        Debug.Log("Press key " + Arrow.ToString());

        //Перемещение выделения клавиатурой
        if (ActiveCell != null)
        {
            // Arrow keys act only while the active cell is pooled, because ActiveCell must be
            // non-null.
            int shiftRow = 0;
            int shiftColumn = 0;
            switch (Arrow)
            {
                case KeyCode.LeftArrow: shiftColumn = -1; break;
                case KeyCode.RightArrow: shiftColumn = 1; break;
                case KeyCode.UpArrow: shiftRow = -1; break;
                case KeyCode.DownArrow: shiftRow = 1; break;
            }


            if ((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) &&
                !Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl))
            {
                UnSelectAllCells();
                EditedCellExist = false;
                // Rebuilds a span at the active position when none exists, since the next lines
                // read ActiveSpan.
                if (ActiveSpan == null)
                {
                    StartNewActiveSpan(ActiveRow, ActiveColumn);
                }
                
                // With Shift held only the end corner moves, e.g. end (7,2) with Down becomes
                // (8,2).
                int EndRow = ActiveSpan.EndRow + shiftRow;
                int EndColumn = ActiveSpan.EndColumn + shiftColumn;
                
                //Проверка на возможность сдвинуть span
                
                Validate_Row_Column(EndRow, EndColumn, out EndRow, out EndColumn);
                
                UpdateActiveSpanEnd(EndRow, EndColumn);
                
                //перелистывание строк
                if (EndRow == StartRow)
                {
                    // Scrolls up when the end reaches the first visible row. It scrolls down at
                    // the last pooled row only when the pool is full or one short; a shorter pool
                    // means the last rows are already shown.
                    Step_Up(1);
                }
                else if (EndRow == (StartRow + (Items.Count - 1)))
                {
                    if (Items.Count == visibleRowCount || Items.Count == (visibleRowCount - 1)) {
                        Step_Down(1);
                    }
                }
                //перелистывание столбцов
                int startC , endC;
                GetVisibleColumns(out startC, out endC);
                if (EndColumn > endC)
                {
                    Step_Right(EndColumn);
                }
                else if (EndColumn < startC)
                {
                    Step_Left(EndColumn);
                }
            }
            else if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) &&
                !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
            {
                // Control with an arrow only logs.
                Debug.Log("ArrowControl");
            }
            else
            {
                // A plain arrow collapses the active span to one cell moved from its start corner,
                // e.g. start (5,2) with Right becomes (5,3). The same span object is reused and
                // becomes the only span.
                if (Spans.Count > 0)
                {
                    EditedCellExist = false;
                    UnSelectAllCells();
                    Spans.Clear();
                    int newrow = ActiveSpan.StartRow + shiftRow;
                    int newcolumn = ActiveSpan.StartColumn + shiftColumn;

                    Validate_Row_Column(newrow, newcolumn, out newrow, out newcolumn);
                   
                    ActiveSpan.StartRow = newrow;
                    ActiveSpan.StartColumn = newcolumn;
                    ActiveSpan.EndRow = newrow;
                    ActiveSpan.EndColumn = newcolumn;
                    ActiveRow = newrow;
                    ActiveColumn = newcolumn;

                    Spans.Add(ActiveSpan);
                    // ActiveCell is fetched before EditedCellExist is set, so the editing flag
                    // applies to the new cell.
                    ActiveCell = GetCell(newrow, newcolumn);
                    
                    EditedCellExist = true;

                    // Scrolls up by the number of rows between the first visible row and the new
                    // cell, e.g. StartRow 10 and new row 9 gives 1 step.
                    if (newrow <= StartRow)
                    {
                        Step_Up(StartRow - newrow);
                    }
                    else if (newrow == (StartRow + Items.Count - 1))
                    {
                        if (Items.Count == visibleRowCount || Items.Count == (visibleRowCount - 1))
                        {
                            Step_Down(1);
                        }
                    }
                    int startC, endC;
                    GetVisibleColumns(out startC, out endC);
                    Debug.Log("RIght AC "+ ActiveColumn.ToString() + "  endV " + endC.ToString());
                    if (ActiveColumn > endC)
                    {
                        Step_Right(ActiveColumn);
                    }
                    else if (ActiveColumn < startC)
                    {
                        Step_Left(ActiveColumn);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps an absolute row to pool index row - StartRow, e.g. StartRow 10 and row 14 give
    /// Items[4]. The column is used as a child index, so the row object's children must be exactly
    /// its cells in Template order. Returns null outside the pooled rows or past the last cell.
    /// </summary>
    private I_Cell GetCell(int row, int column)
    {
        I_Cell res = null;
        if (StartRow <= row && row <= (StartRow + Items.Count - 1))
        {
            if (row >= StartRow)
            {
                if (column < Items[row - StartRow].transform.childCount)
                {
                    res = Items[row - StartRow].transform.GetChild(column).GetComponent<I_Cell>();
                }
            }
        }
        return res;
    }

    /// <summary>
    /// Works in content pixels, with offsetMin.x negative when scrolled right and 2 px per column
    /// gap. The first loop finds the first column whose left edge is right of the viewport's left
    /// edge. The second loop finds the last column whose right edge fits before the viewport's
    /// right edge.
    /// </summary>
    private void GetVisibleColumns(out int startColumn, out int EndColumn)
    {
        startColumn = EndColumn  = 0;
        float px = Scroll.content.GetComponent<RectTransform>().offsetMin.x;

        float px1 = 2;
        for (int i = 0; i < Template.Count; i++)
        {
            // Example: px -150 and widths 100, 100, 80: column 1's left edge at 104 is still
            // hidden, column 2's at 206 is not, so startColumn is 2 and px1 stays 206.
            if (px + px1 > 0)
            {
                startColumn = i;
                i = Template.Count;
            }
            else
            {
                px1 += Template[i].Width + 2;
            }
        }

        // sum is the viewport's right edge in content pixels; sum1 starts at startColumn's left
        // edge.
        float sum = (px * -1) + visibleWidth;
        float sum1 = px1;
        
        for (int i = startColumn; i < Template.Count - 1; i++)
        {
            // Adds both widths to test where column i + 1 ends, then backs out column i + 1 if it
            // fits. Example: sum 450, widths 80, 120, 100 from column 2: column 3 ends at 410 and
            // column 4 at 512, so EndColumn is 3. The difference is truncated to whole pixels
            // before the sign test.
            sum1 += Template[i].Width + Template[i + 1].Width + 4;
            if ((int)(sum - sum1) * 100 <= 0)
            {
                EndColumn = i;
                i = Template.Count;
            }
            else
            {
                // If every column from startColumn onward fits, the loop ends without a match and
                // EndColumn stays 0.
                sum1 -= (Template[i + 1].Width + 2);
            }
        }
    }

    /// <summary>
    /// Clamps into 0..RowCount-1 and 0..ColumnCount-1, e.g. row -1 becomes 0 and column 7 with 5
    /// columns becomes 4; with no rows, vrow comes out as -1.
    /// </summary>
    void Validate_Row_Column(int row, int column, out int vrow, out int vcolumn)
    {
        vrow = row;
        if (vrow < 0)
        {
            vrow = 0;
        } 
        else if (vrow >= RowCount)
        {
            vrow = RowCount - 1;
        }
        vcolumn = column;
        if (vcolumn < 0)
        {
            vcolumn = 0;
        } 
        else if (vcolumn >= ColumnCount)
	    {
            vcolumn = ColumnCount - 1;
        }      
    }

    /// <summary>
    /// Returns one string per Template column. The Content cast must match DataType. For Parts, the
    /// field is chosen by cell type, flags become "true" or "false", and other cell types stay
    /// null. For XLSX, missing or empty cells become "".
    /// </summary>
    private string[] GetRowDatafromContent(int RowNumber)
    {
        string[] res = new string[Template.Count];
        switch (DataType)
        {
            case TableDataType.Parts:
                Part ListItem = (Part)Content[RowNumber];
                for (int i = 0; i < Template.Count; i++)
                {
                    switch (Template[i].Type)
                    {
                        case CellType.LengthCell: res[i] = ListItem._length; break;
                        case CellType.WidthCell: res[i] = ListItem._width; break;
                        case CellType.QtyCell: res[i] = ListItem.Amount.ToString() ?? ""; break;
                        case CellType.TurnCell: if (ListItem.Turn) { res[i] = "true"; } else { res[i] = "false"; }; break;
                        case CellType.NameCell: res[i] = ListItem.Name; break;
                        case CellType.APCell:
                            if (ListItem.PP)
                            { res[i] = "true"; }
                            else { res[i] = "false"; }
                            break;
                    }
                }
                break;
            case TableDataType.XLSX:
                List<string> xlsItem;
                xlsItem = (List<string>)Content[RowNumber];
                for (int i = 0; i < Template.Count; i++)
                {
                    if (i < xlsItem.Count && !string.IsNullOrEmpty(xlsItem[i]))
                    {
                        res[i] = xlsItem[i];
                    }
                    else
                    {
                        res[i] = "";
                    }
                }
                break;
        }
        return res;
    }
    
    /// <summary>
    /// Only adds highlights, so callers clear first. Cells outside the pool come back null from
    /// GetCell and are skipped. The span's start corner is also marked as the start cell, even when
    /// the span was dragged up or left.
    /// </summary>
    private void SelectCells()
    {
        for (int i = 0; i < Spans.Count; i++)
        {
            CellsSpan sp = Spans[i];
            int start_r, start_c, end_r, end_c;
            NormalizeSpan(sp, out start_r, out start_c, out end_r, out end_c);
            I_Cell c;
            for (int i1 = start_r; i1 <= end_r; i1++)
            {
                // The upper bound admits the index one past the pool; SelectNrow ignores ids
                // beyond the container's children.
                if (StartRow <= i1 && i1 <= (StartRow + Items.Count))
                {
                    SelectNrow(i1 - StartRow, true);
                }
                for (int j = start_c; j <= end_c; j++)
                {
                    c = GetCell(i1, j);
                    if (c != null)
                    {
                        c.isInSelectionSpan = true;
                    }
                }
            }
            c = GetCell(sp.StartRow, sp.StartColumn);
            if (c != null)
            {
                c.isStartSelectionCell = true;
            }
        }
    }

    //st_row<end_row, st_col<end_col
    private void NormalizeSpan(CellsSpan span, out int st_row, out int st_col, out int end_row, out int end_col)
    {
        // A span dragged up or left has its start after its end; e.g. start (8,3) and end (5,1)
        // normalize to rows 5..8 and columns 1..3.
        st_row = span.StartRow;
        end_row = span.EndRow;
        st_col = span.StartColumn;
        end_col = span.EndColumn;
        if (span.StartRow > span.EndRow)
        {
            st_row = span.EndRow;
            end_row = span.StartRow;
        }
        if (span.StartColumn > span.EndColumn)
        {
            st_col = span.EndColumn;
            end_col = span.StartColumn;
        }
    }

    /// <summary>
    /// Clears visuals on the pooled rows and their number cells only; Spans stays untouched.
    /// </summary>
    private void UnSelectAllCells()
    {
        Debug.Log("Table UnSelectAllCells");
        for (int i = 0; i < Items.Count; i++)
        {
            Items[i].GetComponent<TableRowScript>().UnSelectAllCells();
            SelectNrow(i, false);
        }
    }

    /// <summary>
    /// A row-number cell needs an Image as child 0 and a Text as child 1; selection swaps the
    /// background to selColor and the text to white.
    /// </summary>
    private void SelectNrow(int id, bool select)
    {
        if (id < NRowsContainer.transform.childCount)
        {
            GameObject obj = NRowsContainer.transform.GetChild(id).transform.gameObject;
            if (select)
            {
                obj.transform.GetChild(0).GetComponent<Image>().color = selColor;
                obj.transform.GetChild(1).GetComponent<Text>().color = Color.white;
            }
            else
            {
                obj.transform.GetChild(0).GetComponent<Image>().color = Color.white;
                obj.transform.GetChild(1).GetComponent<Text>().color = Color.black;
            }
        }
    }
    /// <summary>
    /// For XLSX, sizes RowsContainer to one viewport of rows and the scroll content to all rows, so
    /// the scrollbar reflects the full table while only the pool is drawn. Example: 100 rows at 30
    /// px give a content height of 3000 + 3. The Parts case changes nothing.
    /// </summary>
    private void Update_Container()
    {
        switch (DataType)
        {
            case TableDataType.Parts:
                break;
            case TableDataType.XLSX:
                float titleBarSize = 0;
                if (Scroll.verticalScrollbar != null)
                {
                    titleBarSize = Scroll.verticalScrollbar.GetComponent<RectTransform>().rect.width;
                }
                RowsContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(TableWidth + titleBarSize, visibleRowCount * RowHeight);
                Scroll.content.sizeDelta = new Vector2(TableWidth + titleBarSize, RowCount * RowHeight + BottomSpace);
                
                // Sets the scrollbar's step count to ScrollSteps so it snaps one row at a time,
                // which stepValue and OnScroll rely on.
                if (Scroll.verticalScrollbar.numberOfSteps != ScrollSteps)
                {
                    Scroll.verticalScrollbar.numberOfSteps = ScrollSteps;
                }

                break;
        }
    }

    /// <summary>
    /// For XLSX, appends a row with one placeholder value per column, then resizes, jumps the
    /// scroll to the bottom (0) and redraws. For Parts, Content is left unchanged but the table is
    /// still redrawn.
    /// </summary>
    public void AddRow()
    {
        switch (DataType)
        {
            case TableDataType.Parts:
                break;
            case TableDataType.XLSX:
                List<string> newRowList = new List<string>();
                for (int i = 0; i < Template.Count; i++)
                {
                    newRowList.Add("111");
                }

                Content.Add(newRowList);
                break;
        }
        Update_Container();
        Scroll.verticalNormalizedPosition = 0;
        UpdateTable();
    }

    /// <summary>
    /// Acts only when the selection is a single span covering one cell, and inserts the new row
    /// directly below that cell's row.
    /// </summary>
    public void InsertRow()
    {
        if (Spans.Count == 1)
        {
            if (Spans[0].isOneCell)
            {
                switch (DataType)
                {
                    case TableDataType.Parts:
                        break;
                    case TableDataType.XLSX:
                        List<string> newRowList = new List<string>();
                        for (int i = 0; i < Template.Count; i++)
                        {
                            newRowList.Add("111");
                        }
                        Content.Insert(Spans[0].StartRow + 1, newRowList);
                        break;
                }
                Update_Container();
                UpdateTable();
            }
        }
    }

    /// <summary>
    /// Collects the distinct rows covered by all spans, sorts them ascending and removes them. Then
    /// it clears the selection, resizes and redraws.
    /// </summary>
    public void DeleteRow()
    {
        Debug.Log("Del Row " + Spans.Count.ToString());
        if (Spans.Count > 0)
        {
            List<int> delRows = new List<int>();
            int x1, y1, x2, y2;
            for (int i = 0; i < Spans.Count; i++)
            {
                NormalizeSpan(Spans[i], out x1, out y1, out x2, out y2);
                
                for (int j = x1; j <= x2; j++)
                {
                    bool isAdded = false;
                    for (int m = 0; m < delRows.Count; m++)
                    {
                        if (delRows[m] == j)
                        {
                            isAdded = true;
                        }
                    }
                    if (!isAdded)
                    {
                        delRows.Add(j);
                    }
                }
            }
            //сортировка через костыль
            for (int i = 0; i < delRows.Count - 1; i++)
            {
                for (int j = i+1; j < delRows.Count; j++)
                {
                    if (delRows[i] > delRows[j])
                    {
                        int tmp = delRows[i];
                        delRows[i] = delRows[j];
                        delRows[j] = tmp;
                    }
                }
            }
            string s ="";

            //удаление
            for (int i = 0; i < delRows.Count; i++)
            {
                s = s + delRows[i].ToString() + " ";
                Content.RemoveAt(delRows[i]);
                for (int j = i + 1; j < delRows.Count; j++)
                {
                    delRows[j] = delRows[j] - 1;
                }
            }
            Debug.Log("delRows " + s);
            Spans.Clear();
            Update_Container();
            UpdateTable();
        }
    }

    public void DeleteSelectedSpans()
    {

    }

    public void ClearCells()
    {

    }

    /// <summary>
    /// Logs every span's start and end corners, numbered from 1.
    /// </summary>
    private void PrintSpans()
    {
        Debug.Log("---Spans----- Count = " + Spans.Count.ToString());
        for (int i = 0; i < Spans.Count; i++)
        {
            CellsSpan sp = Spans[i];
            Debug.Log((i+1).ToString() + ". [" + sp.StartRow.ToString() + " - " + sp.StartColumn.ToString() + "]   [" + sp.EndRow.ToString() + " - " + sp.EndColumn.ToString() + "]");
        }
    }

}
