using UnityEngine;

/// <summary>
/// Класс определения границ области выделения ячеек  таблицы 
/// </summary>
public class CellsSpan 
{
    //оласть выделенных ячеек
    bool isspan;
    int stRow = 0;
    int endRow = 0;
    int stCol = 0;
    int endCol = 0;

    //Интерфейсы к полам  области выделенных ячеек
    public bool isSpan { get => isspan; set => isspan = value; }
    public int StartRow { get => stRow; set => stRow = value; }
    public int EndRow { get => endRow; set => endRow = value; }
    public int StartColumn { get => stCol; set => stCol = value; }
    public int EndColumn { get => endCol; set => endCol= value; }

    /// <summary>
    /// Start and end may be given in any order; the span is active as soon as it is built.
    /// </summary>
    public CellsSpan(int startRow, int startColumn,int endRow, int endColumn) 
    { 
        StartRow = startRow;
        StartColumn = startColumn;      
        EndRow= endRow;
        EndColumn= endColumn;

        isSpan= true;
    }

    /// <summary>
    /// Проверяем ячейку на принадлежность области выделенных ячеек
    /// </summary>
    /// <param name="row"> Ряд проверяемой ячейки</param>
    /// <param name="column"> Колонка проверяемой ячейки</param>
    bool isCellinSpan(int row, int column) 
    {
        bool res = false;
        // An inactive span contains no cell.
        if (isSpan)
        {
            int tsr = StartRow;
            int ted = EndRow;

            int tsc = StartColumn;
            int tec = EndColumn;
            // Bounds are put in order so a span dragged up or left still matches. For example,
            // start (5,3) and end (2,1) test rows 2..5 and columns 1..3.
            if (StartRow > EndRow)
            {
                tsr = EndRow;
                ted = StartRow;
            }
            if (StartColumn > EndColumn)
            { 
                tsc = EndColumn;
                tec = StartColumn;            
            }
            if(tsr <= row && row <= ted)
                if (tsc <= column&& column <= tec)
                    res = true;
        
        }

        return res;
    
    }
    /// <summary>
    /// Свойство "Область выделения - Одна Ячейка"
    /// </summary>
    public bool isOneCell {
        get 
        {
            // Does not check isSpan.
            if (StartRow == EndRow && StartColumn == EndColumn)
            {
                
                return true;
            }
            return false;
        }
    
    
    }




}
