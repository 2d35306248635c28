/*
 * Lays out rectangular parts on a sheet as nested strips. A top-level strip runs across the sheet
 * and is first filled with parts of one shared size. Its remaining space is then split into child
 * strips cut in the perpendicular direction, and so on recursively. Get_Lines2D_LENGTH_CUT builds
 * several candidate strips from the same start part with different option flags and keeps the one
 * with the highest Filling. It goes on producing strips as if for successive sheets, and
 * Sheet2D_LENGTH_CUT keeps those that fit one sheet and releases the parts of the rest. The Placed
 * counters on the shared parts list are the state every method reads and changes, so every
 * candidate strip is released before the next one is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using OldModel;

/// <summary>
/// Utils, P, B and the timing record CT persist between calls on one instance; CT is recreated on
/// each Sheet2D_LENGTH_CUT call, so its timings cover only the latest sheet.
/// </summary>
public class L2D_Recur : MonoBehaviour
{
    /// <summary>
    /// Debug
    /// </summary>
    Debugs DD;

    /// <summary>
    /// Библиотека функций
    /// </summary>
    Cut2D_Utils Utils;

    /// <summary>
    /// Матрица
    /// </summary>
    Cut_Matrix Matrix;

    /// <summary>
    /// Отступ
    /// </summary>
    int P;

    /// <summary>
    /// Ширина реза
    /// </summary>
    int B;

    /// <summary>
    /// Времена обработки для экспорта
    /// </summary>
    public CutCutTimes CT;

    /// <summary>
    /// Counts calls to Sheet2D_LENGTH_CUT and is only written into log messages.
    /// </summary>
    int list;


    public int THE_SAME_PARTS_LIMIT = 25; //Лимит размещения одинаковых деталей в строим
    /// <summary>
    /// Caps the passes of the strip loop in Get_Lines2D_LENGTH_CUT; each pass adds at most one
    /// strip, so at most this many strips are returned.
    /// </summary>
    public int LINES_LIMIT = 200; // Лимит количество полос
    public int LINES_SORT_ITERS_LIMIT = 4; // Лимит попыток перемешают полосы с одинаковым Размером
    /// <summary>
    /// Number of pair-replacement rounds Get_Start_Parts_for_Line may run after its first greedy
    /// fill.
    /// </summary>
    public int PARTS_SORT_LIMIT = 2; // Лимит попыток поменять детали в полосе
    /// <summary>
    /// Measured in seconds, since Get_Lines2D_LENGTH_CUT divides elapsed milliseconds by 1000
    /// before comparing.
    /// </summary>
    public double TIME_GET_LINES_LIMIT = 2f; // Лимит времени для get lines


    /// <summary>
    /// Padding and blade given here are overwritten by Set_Utils_Parameters on every
    /// Sheet2D_LENGTH_CUT call, so the per-call values are the ones in effect.
    /// </summary>
    public L2D_Recur(int Padding,int Blade)
    {
        Utils = new Cut2D_Utils( Padding,  Blade);
    }


    /// <summary>
    /// Начальный метод: получает полосы и укладывает лучшие на лист
    /// </summary>
    /// <param name="matrix">Матрица</param>
    /// <param name="ListLength">Длина листа</param>
    /// <param name="ListWidth">Ширина листа</param>
    /// <param name="Blade">Ширина реза</param>
    /// <param name="Padding">Отступ</param>
    /// <param name="DoublePadding">Отступ с двух сторон</param>
    /// <param name="CutO">Опции</param>
    /// <returns>Лист 2D</returns>
    public Sheet2D Sheet2D_LENGTH_CUT(Cut_Matrix matrix, int ListLength, int ListWidth, int Blade, int Padding, bool DoublePadding, CutOptions CutO)
    {
        // Timings and debug state start fresh for each sheet.
        CT = new CutCutTimes();
        DD = new Debugs();
        list++;
        Debug.Log("GET SHEET LENGTH CUT " + list);
        double time1 = DateTime.Now.TimeOfDay.TotalMilliseconds;

        this.Matrix = matrix;
        List<Part2D> parts = Matrix.GetParts();

        //Определение минимального размера для оптимизации резки
        int minL = 1000000000;
        int minW = 1000000000;

        // A part with Turn set also counts with its sides swapped: a turnable 600 x 200 part
        // brings both minL and minW down to 200. Utils uses these minima when deciding whether
        // anything still fits.
        for (int i = 0; i < parts.Count; i++)
        {
            if (parts[i].L < minL) { minL = parts[i].L; }
            if (parts[i].W < minW) { minW = parts[i].W; }
            if (parts[i].Turn == true)
            {
                if (parts[i].L < minW) { minW = parts[i].L; }
                if (parts[i].W < minL) { minL = parts[i].W; }
            }
        }
        Utils.minL = minL;
        Utils.minW = minW;
        P = Padding;
        B = Blade;
        Utils.Set_Utils_Parameters(Blade, Padding);


        Sheet2D sheet = new Sheet2D(ListLength, ListWidth, CutO.Alg);
        // Padding comes off one side by default and off both with DoublePadding: with sheet.L of
        // 2800 and P = 10, LL is 2790, or 2780 with DoublePadding.
        int LL = sheet.L - P;
        int LW = sheet.W - P;
        if (DoublePadding == true)
        {
            LL = (sheet.L - 2 * P);
            LW = (sheet.W - 2 * P);
        }

        // Length_Alg stacks horizontal strips across the sheet width; any other algorithm stacks
        // vertical strips along its length.
        CutDirection Rez = CutDirection.Horizon;
        if (CutO.Alg == Algorithms.Length_Alg)
        {
            Rez = CutDirection.Horizon;
        }
        else
        {
            Rez = CutDirection.Vertical;
        }

        // Every returned strip has its parts counted in Placed; those not kept on the sheet are
        // released below.
        List<Line2D> AvailableLines = Get_Lines2D_LENGTH_CUT(parts, LL, LW, Rez, CutO);

        //ОТМЕТКА ПОЛОС

        List<Line2D> lines = new List<Line2D>();
        List<int> numbers = new List<int>();

        // Smallest cross size among all strips (W for horizontal, L for vertical). Once the
        // remaining space drops to it or below, no further strip is tried.
        int minimal= LW;

        Debug.Log(LL + " X " + LW + "    ПОЛОСЫ " + AvailableLines.Count);
        for (int i = 0; i < AvailableLines.Count; i++)
        {
            Debug.Log((i + 1) + ".  " + AvailableLines[i].L + " X " + AvailableLines[i].W + "    " + AvailableLines[i].REZ +
                "  Деталей - " + AvailableLines[i].PartIDs.Count);
            int h = AvailableLines[i].L;
            if (Rez == CutDirection.Horizon)
            {
                h = AvailableLines[i].W;
            }
            if(h<minimal)
            {
                minimal = h;
            }
        }

        int size = LW;

        if(Rez == CutDirection.Vertical)
        {
            size = LL;
        }
        // First-fit in the order Get_Lines produced: with size 1000, B 4 and strips of 400, 300
        // and 350, taking 400 leaves 596 and taking 300 leaves 292. Since minimal is 300 and 300
        // >= 292, the loop stops and the 350 strip is never tried.
        for (int i = 0; i < AvailableLines.Count; i++)
        {
            int Check = AvailableLines[i].L;
            if (Rez == CutDirection.Horizon)
            {
                Check = AvailableLines[i].W;
            }
            if (size >= Check)
            {
                size = size - Check - B;
                lines.Add(AvailableLines[i]);
                numbers.Add(i);
                AvailableLines[i].onSheet = true;
                if(minimal >= size)
                {
                    // Setting i to the count ends the for loop early.
                    i = AvailableLines.Count;
                }
            }
        }
        Debug.Log(" ------------------ Первая укладка ------------------------");
        for (int i = 0; i < lines.Count; i++)
        {
            // Negative ids below -1 map to part index -id - 2 (-2 is part 0, -5 is part 3); this
            // log line reads the first part of each kept strip.
            int Check = lines[i].PartIDs[0];
            if (Check<-1)
            {
                Check = Check * -1 - 2;
            }

            Debug.Log((i + 1) + ".  " + lines[i].L + " X " + lines[i].W + "    " + lines[i].Parts_Sq + " Первая " + parts[Check].L + parts[Check].W);
        }

        Debug.Log(" =================== Первая укладка ========================");

        // Reorders kept strips by descending cross size, largest first, and keeps numbers in step
        // with lines.
        for (int i = 0; i < lines.Count - 1; i++)
        {
            for (int j = i + 1; j < lines.Count; j++)
            {
                int in1 = lines[j].W;
                int in2 = lines[i].W;
                if (Rez == CutDirection.Vertical)
                {
                    in1 = lines[j].L;
                    in2 = lines[i].L;
                }
                if (in1 > in2)
                {
                    int c = numbers[i];
                    numbers[i] = numbers[j];
                    numbers[j] = c;

                    Line2D c1 = lines[i];
                    lines[i] = lines[j];
                    lines[j] = c1;
                }
            }
        }
       
        sheet.Lines = lines;
        // The unused band is the full working length by what is left of the width for horizontal
        // strips, or the mirror of that for vertical ones.
        if (Rez == CutDirection.Horizon)
        {
            sheet.Rest = new Rest2D(LL, size, new Crd2D(0, 0));
        }
        else
        {
            sheet.Rest = new Rest2D(size,LW , new Crd2D(0, 0));
        }


        Debug.Log("Сброс отметки деталей");
        // Undoes the Placed marks of strips that did not make it onto the sheet, including their
        // child strips, so those parts stay available for later sheets.
        for (int i = 0; i < AvailableLines.Count; i++)
        {
            if (AvailableLines[i].onSheet == false)
            {
                SET_OFF_Parts_in_Line(parts, AvailableLines[i],true);
            }
        }

        CT.GET_SHEET_TIME += (DateTime.Now.TimeOfDay.TotalMilliseconds - time1) / 1000;

        Debug.Log("\n-=-=-=-=-=-=-  LENGTH 2D -=-=-=-=-=-=-\n");
        CT.Deb_Alg();
        Debug.Log("\n");
        Utils.DebugTime();
        Debug.Log("\n");
       return sheet;
    }

    /// <summary>
    /// Просмотр линии и отметка 
    /// </summary>
    /// <param name="parts">Детали</param>
    /// <param name="line">Полоса</param>
    /// <param name="All">Все</param>
    void SET_OFF_Parts_in_Line(List<Part2D> parts, Line2D line, bool All)
    {
        // With All false, the strip's own parts stay counted and only its children are released.
        // Children are always released fully, so the whole subtree below is cleared.
        if (All == true)
        {
            for (int i = 0; i < line.PartIDs.Count; i++)
            {
                if(line.PartIDs[i]<-1)
                {
                    parts[line.PartIDs[i]*-1-2].Placed--;
                }
                else
                {
                    parts[line.PartIDs[i]].Placed--;
                }
            }
        }

        for (int i = 0; i < line.Childs.Count; i++)
        {
            SET_OFF_Parts_in_Line(parts, line.Childs[i], true);
        }
    }

    /// <summary>
    /// Просмотр полосы и отметка, размещание полосы на листе
    /// </summary>
    /// <param name="parts">Детали</param>
    /// <param name="line">Полоса</param>
    /// <param name="All">Все</param>
    void SET_ON_Parts_in_Line(List<Part2D> parts, Line2D line, bool All)
    {
        // Mirror of SET_OFF_Parts_in_Line: increments Placed for the strip's parts when All is set
        // and for every descendant strip.
        if (All == true)
        {
            for (int i = 0; i < line.PartIDs.Count; i++)
            {
                if (line.PartIDs[i] < -1)
                {
                    parts[line.PartIDs[i] * -1 - 2].Placed++;
                }
                else
                {
                    parts[line.PartIDs[i]].Placed++;
                }
            }
        }

        for (int i = 0; i < line.Childs.Count; i++)
        {
            SET_ON_Parts_in_Line(parts, line.Childs[i], true);
        }
    }

    /// <summary>
    /// Get lines Главная функция
    /// </summary>
    /// <param name="parts">Детали</param>
    /// <param name="LL">Длина листа</param>
    /// <param name="LW">ширина листа</param>
    /// <param name="input_Rez">Направление начальной полосы</param>
    /// <param name="CutO">Опции</param>
    /// <returns></returns>
    List<Line2D> Get_Lines2D_LENGTH_CUT(List<Part2D> parts, int LL, int LW, CutDirection input_Rez, CutOptions CutO)
	{
        double time1 = DateTime.Now.TimeOfDay.TotalMilliseconds;
        Debug.Log("Get_Lines2D_LENGTH_CUT list " + list);
        List<Line2D> Lines = new List<Line2D>(); // полосы на выход
        List<Line2D> choose_lines = new List<Line2D>(); // варианты полосы для выбора лучшей

        // The loop below may restart at the full sheet area, so strips for more than one sheet can
        // be produced in one call.
        int StartPart = -1;

        int this_L = LL;
        int this_W = LW;

	    int LIMIT_COUNT = 0; //Счетчик попыток

        bool check = false; // Проверка для выхода из цикла нарезки полос(нечего больше резать)

        int current_L = this_L;
        int current_W = this_W;


        CutOptions CutO2 = new CutOptions(CutO.SORT_SAME_PARTS, CutO.GET_MAX_SIZE, CutO.GET_MAX_SQ,
    CutO.OPTI_ON, CutO.TURN_ON, CutO.FREE_CUT_DIRECTION, CutO.Alg,true) ; //копи конструктор

        Line2D BestLine = null; // Лучшая варианта из варинатов

        // Ends when nothing fits even a fresh full area, no start part is found, the time limit
        // passes, or LINES_LIMIT passes are used.
        while (check == false && LIMIT_COUNT<LINES_LIMIT)
        {
            LIMIT_COUNT++;

            choose_lines.Clear();
            BestLine = null;

            // Variant passes below flip single flags on CutO2; each pass starts from the caller's
            // options again.
            CutO2.GET_MAX_SIZE = CutO.GET_MAX_SIZE;
            CutO2.GET_MAX_SQ = CutO.GET_MAX_SQ;
            CutO2.SORT_SAME_PARTS = CutO.SORT_SAME_PARTS;
            CutO2.OPTI_ON = CutO.OPTI_ON;
            CutO2.FREE_CUT_DIRECTION = CutO.FREE_CUT_DIRECTION;

            //Первая подбор первой полосы (они вертикальная)
            StartPart = Utils.Start_Part2D(parts, current_L, current_W,input_Rez, CutO);

            Debug.Log("StartPart " + StartPart + "  count " + parts[0].Qty + " placed " + parts[0].Placed + " list " + list);

            if (StartPart != -1)
            {
                int ID_1; int size1; int size2;
                Utils.Get_ID_LD_WD(parts, StartPart, out ID_1, out size1, out size2);

                int LR;
                int WR;
                // A horizontal strip spans the whole remaining length and is as wide as the start
                // part; a vertical one is as long as the start part and spans the remaining width.
                if (input_Rez == CutDirection.Horizon) 
                {
                    LR = current_L;
                    WR = size2;
                }
                else
                {
                    LR = size1;
                    WR =  current_W;
                }
                Debug.Log("Первая линия");
                Debug.Log("                         new Line2D GL" + this_L + " X " + this_W + " start part " + StartPart + "   list " + list);
                // The first candidate is filled with the caller's options. PreCut receives a copy
                // taken after the same-size parts were placed but before child strips were added.
                Line2D I_Line = new_Line2D_LENGTH_CUT_RECUR(null, null, parts, StartPart, LR, WR, input_Rez, CutO, true, out Line2D PreCut);
                choose_lines.Add(I_Line);
                // Releases this candidate's child parts while keeping its own parts counted. This
                // matches the state PreCut was copied in, so the next variant starts from the same
                // base.
                SET_OFF_Parts_in_Line(parts, I_Line, false);

                //Вторые групп два выбор
               
                CutDirection REZ2 = CutDirection.Horizon;
                if(input_Rez == CutDirection.Horizon)
                {
                    REZ2 = CutDirection.Vertical;
                }
              
                Debug.Log("Вторая линия");
                I_Line = Utils.CopyLine(PreCut);

                // Flips GET_MAX_SQ for this variant only; the negation after Cut_Sub_Lines sets it
                // back to the caller's value.
                CutO2.GET_MAX_SQ = !CutO.GET_MAX_SQ;
                Cut_Sub_Lines(I_Line, parts, REZ2, CutO2);
                choose_lines.Add(I_Line);
                CutO2.GET_MAX_SQ = !CutO2.GET_MAX_SQ;
                I_Line.Content_Sq = Get_Line_Sq(I_Line);

                SET_OFF_Parts_in_Line(parts, I_Line, false);

                Debug.Log("Третья линия");
                I_Line = Utils.CopyLine(PreCut);

                CutO2.GET_MAX_SIZE = !CutO.GET_MAX_SIZE;
                Cut_Sub_Lines(I_Line, parts, REZ2, CutO2);
                choose_lines.Add(I_Line);
                CutO2.GET_MAX_SIZE = !CutO2.GET_MAX_SIZE;
                I_Line.Content_Sq = Get_Line_Sq(I_Line);

                SET_OFF_Parts_in_Line(parts, I_Line, false);

                // The OPTI variant is built only when OPTI_ON is set, and it turns OPTI_ON off, so
                // the variants compare results with and without it.
                if (CutO.OPTI_ON == true)
                {
                    Debug.Log("ОПТО линия");
                    I_Line = Utils.CopyLine(PreCut);

                    CutO2.OPTI_ON = !CutO.OPTI_ON;
                    Cut_Sub_Lines(I_Line, parts, REZ2, CutO2);
                    choose_lines.Add(I_Line);
                    CutO2.OPTI_ON = !CutO2.OPTI_ON;
                    I_Line.Content_Sq = Get_Line_Sq(I_Line);

                    SET_OFF_Parts_in_Line(parts, I_Line, false);
                }


               

                // Releases the start strip's own parts as well; after this, no candidate holds any
                // Placed marks.
                SET_OFF_Parts_in_Line(parts, PreCut, true);
                Debug.Log("\n_______________________________________________________________________________________\n");

            }

            if (choose_lines.Count > 0)
            {
                BestLine = choose_lines[0];
            }
            Debug.Log("Best Line");
            //Выбор лучшей полосы и сброс остальных, запуск нарезки полосы лучшей полосы
                for (int i = 0; i < choose_lines.Count; i++)
                {
                    Debug.Log("B " + BestLine.Content_Sq + "  " + BestLine.Sq + "  " + BestLine.Content_Sq / BestLine.Sq +"  " + BestLine.Filling
                        +" N " + choose_lines[i].Content_Sq + "  " + choose_lines[i].Sq + "  " + choose_lines[i].Filling );

                    // Picks the highest Filling. A tie keeps the earlier candidate, so the first
                    // candidate wins ties.
                    if (BestLine.Filling - choose_lines[i].Filling < 0)
                    {
                        BestLine = choose_lines[i];
                    }
                }

             

            if (BestLine != null)
            {

                // Only the chosen strip is recounted, including all its children.
                SET_ON_Parts_in_Line(parts, BestLine, true);

                Lines.Add(BestLine);
                // Uses up the chosen strip's cross size plus one blade width.
                if (input_Rez == CutDirection.Horizon)
                {
                    current_W = current_W - B - BestLine.W;
                }
                else
                {
                    current_L = current_L - B - BestLine.L;
                }

                // Если может вместить обратно все
                Debug.Log("TTT " + current_L + "  " + current_W);
                // If nothing fits the remaining band, the area resets to the full size as if a new
                // sheet were started. If nothing fits even that, the loop stops.
                if (Utils.FastFindFirstPart(parts, current_L, current_W) == false)
                {
                    current_L = this_L;
                    current_W = this_W;
                    if (Utils.FastFindFirstPart(parts, current_L, current_W) == false)
                    {
                        check = true;
                    }

                }


            }
            else
            {
                check = true;
            }  // конец выбор лучшей полосы

            // Elapsed seconds minus the limit are scaled by 10 and truncated, so the loop stops
            // once the limit is passed by at least 0.1 s: with a limit of 2, 2.15 s gives 1 and
            // stops, while 2.05 s gives 0 and continues.
            if((int)(((DateTime.Now.TimeOfDay.TotalMilliseconds - time1) / 1000 - TIME_GET_LINES_LIMIT)*10)> 0)
            {
                check = true;
            }
        }//конец  нарезки полос

     
        Debug.Log("Get Lines exit");
        CT.GET_LINES_TIME += (DateTime.Now.TimeOfDay.TotalMilliseconds - time1) / 1000;
        return Lines;
    }

    /// <summary>
    /// Создание полосы
    /// </summary>
    /// <param name="Node">Корневая полоса</param>
    /// <param name="parent">Создатель полоса</param>
    /// <param name="parts">Детали</param>
    /// <param name="_startPart">Первая деталь</param>
    /// <param name="Length">Длина</param>
    /// <param name="Width">Ширина</param>
    /// <param name="Rez">Направление</param>
    /// <param name="CutO">Опции</param>
    /// <param name="getPreCut">Вывод "Черновая резка"</param>
    /// <param name="PreCut">Черновая резка</param>
    /// <returns></returns>
    Line2D new_Line2D_LENGTH_CUT_RECUR(Line2D Node, Line2D parent, List<Part2D> parts, int _startPart,
        int Length, int Width, CutDirection Rez, CutOptions CutO, bool getPreCut, out Line2D PreCut)
    {
        double time1 = DateTime.Now.TimeOfDay.TotalMilliseconds;
        Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
        Debug.Log("new Line2D " + Length + " X " + Width + " start part " + _startPart + "   list " + list);

        int ID; int ld; int wd;
        Utils.Get_ID_LD_WD(parts, _startPart, out ID, out ld, out wd);

        Line2D line = new Line2D(Node, parent, Rez, Length, Width, new Crd2D(0, 0));
        // Every strip in a tree points to the same root: a top strip points to itself, and
        // children inherit the root passed down by Child_Line.
        if (Node == null) //если её нет, то родитель ноды - она сама
        {
            line.Node_Line = line;
        }
        else //иначе рутом будет нода
        {
            line.Node_Line = Node;
        }
        line.Parent = parent;
        Rest2D rest = line.Rest; // остаток на линии 

        //Укладка если первая деталь)
        //Укладка деталей до формирования черновой резке полосы
        if (CutO.SORT_SAME_PARTS ==true)
        {
            Sort_Same_Parts(line, parts, _startPart);
        }
        else
        {
            Put_Same_Parts(line, parts, _startPart);
        }

       

        // Only top-level calls ask for PreCut; Child_Line passes false and gets null.
        if (getPreCut == true)
        {
            PreCut = Utils.CopyLine( line);               
        }
        else
        {
            PreCut = null;
        }

        //------------------------------- Контенты полосы
        CutDirection Rezgradient2d = CutDirection.Vertical;
        if(line.REZ == CutDirection.Vertical)
        {
            Rezgradient2d = CutDirection.Horizon;
        }
        Cut_Sub_Lines(line, parts, Rezgradient2d, CutO);

        // Content_Sq is taken after children exist, so it totals the whole subtree.
        line.Content_Sq = Get_Line_Sq(line);

        CT.NEW_LINE_TIME += (DateTime.Now.TimeOfDay.TotalMilliseconds - time1) / 1000;
        CT.NEW_LINE_COUNT++;
        return line;
    }

    /// <summary>
    /// Получить площадь полосы
    /// </summary>
    /// <param name="line">Полоса</param>
    /// <returns>Площадь</returns>
    long Get_Line_Sq(Line2D line)
    {
        // Recursively adds the area of parts in every descendant strip to this strip's own
        // Parts_Sq.
        long sq = line.Parts_Sq;
        for (int i = 0; i < line.Childs.Count; i++)
        {
            sq += Get_Line_Sq( line.Childs[i]);
        }

        return sq;
    }

    /// <summary>
    /// Создание контентов в полосу
    /// </summary>
    /// <param name="Line">Полоса</param>
    /// <param name="parts">Детали</param>
    /// <param name="Rez">Направление</param>
    /// <param name="CutO">Опции</param>
    void Cut_Sub_Lines(Line2D Line, List<Part2D> parts, CutDirection Rez, CutOptions CutO)
    {
        Debug.Log("Резка на полосы " + Line.L + "X" + Line.W + " Остаток " + Line.Rest.L + "X" + Line.Rest.W + "   list " + list);
        // Each pass adds one child strip. The loop ends only when FastFindFirstPart finds nothing
        // fitting Line.Rest, so the rest must shrink as children are added.
        Rest2D rest = Line.Rest;

        // Циклическая резки строки на подстроку
        while (Utils.FastFindFirstPart(parts, Line.Rest.L, Line.Rest.W) == true)// Быстрый (примерный) поиск первой детайли которая может лезь в остаток полосы
        {
            //первая деталь следующий подстроки для create new
            int StartPart = Utils.Start_Part2D(parts, rest.L, rest.W,Line.REZ, CutO);

            //Выбор лучшей полосу , если последняя деталь нет другой для контента
            if (CutO.OPTI_ON == true)
            {
                Debug.Log("OPTI ON");
                // When the chosen start part is the last one that fits this rest, the first part
                // of another size found by Are_There_Other_Parts is used instead, if any.
                if (Utils.Part_is_last_in_Line( parts, rest.L, rest.W, StartPart, Line.REZ) == true)// проверка на последняя деталь
                {
                    if (Utils.Are_There_Other_Parts(parts, rest.L, rest.W,Rez, out int[] StartPMass, out long FillingIfThereParts, out CutDirection REZ2) == true)//поиск первой детали других размеров в строке
                    {
                        StartPart = StartPMass[0];//если нашли то меняем для крейт нью
                        Debug.Log(" OPTI ON new start part " + (StartPart + 1) + ".");
                    }
                }
            }


            // The child is built with the direction passed in as Rez, while the start part above
            // was sought with the parent's own REZ.
            Line2D nline = Child_Line(Line, parts, StartPart, Rez, CutO);

            Utils.Add_Line_to_Parent(Line, nline);
        }
    }

    /// <summary>
    /// Укладка деталей с одинаковым размером
    /// </summary>
    /// <param name="Line">Полоса</param>
    /// <param name="parts">Детали</param>
    /// <param name="startPart">Первая деталь</param>
    void Sort_Same_Parts(Line2D Line, List<Part2D> parts, int startPart)
    {
        Debug.Log("Sort Same Parts   list "+ list);
        int id1; int l1; int w1;
        Utils.Get_ID_LD_WD(parts, startPart, out id1, out l1, out w1);

        // For a vertical strip the parts run along its width, and the start part's length is the
        // size they must share. For a horizontal strip it is the strip length and the part width.
        int STARTRESTL = Line.W;
        int SIZE = l1;
        if (Line.REZ == CutDirection.Horizon)
        {
            STARTRESTL = Line.L;
            SIZE = w1;
        }
        int MaxSizeFound;
        int CountOfPart;
        // FIX is handed to Get_Start_Parts_for_Line, which removes from and reorders it.
        // MaxSizeFound is passed on as its Min_Length threshold.
        List<int> FIX = Utils.Get_Parts_with_Fix_Size(parts, SIZE, STARTRESTL, Line.REZ, out MaxSizeFound, out CountOfPart);

        List<int> StartParts = Get_Start_Parts_for_Line(parts, FIX, STARTRESTL, MaxSizeFound, Line.REZ);

        Debug.Log("StartParts COUNT + " + StartParts.Count);
        // Places the selected parts in the order returned, which is descending LD.
        for (int i = 0; i < StartParts.Count; i++)
        {
            Utils.Place_Part_to_Line_NEW(Line, parts, StartParts[i]);
        }
    }

    /// <summary>
    /// Укладка деталей с одинаковым размером
    /// </summary>
    /// <param name="Line">Полоса</param>
    /// <param name="parts">Детали</param>
    /// <param name="startPart">Первая деталь</param>
    void Put_Same_Parts(Line2D Line, List<Part2D> parts, int startPart)
    {
        Debug.Log("Put Same Parts Первая деталь в полосе: " + Line.L + "X" + Line.W);
        // The start part always goes in first; then same-size parts are added until
        // NEXT_THE_SAME_SIZE_PART returns -1 for the current rest.
        Utils.Place_Part_to_Line_NEW(Line, parts, startPart);

        bool check1 = false;

        Debug.Log("-------- Цикл размещение деталий с одинаковом размером");
        while (check1 == false)
        {
            // Termination depends on each placement shrinking Line.Rest or raising Placed, so the
            // same candidate is not returned forever.
            int NEXTPAIR = Utils.NEXT_THE_SAME_SIZE_PART(parts, Line.Rest.L, Line.Rest.W, Line.REZ); //Пытаемся найти 2 детали одинакового размера

            bool REDUCE_THE_SAME_PARTS_LIMIT = false;
            if (NEXTPAIR != -1)
            {
                if (REDUCE_THE_SAME_PARTS_LIMIT == true)
                {
                    Change_Last_Same_Part(Line, parts, startPart);
                }
                else
                {
                    Utils.Place_Part_to_Line_NEW(Line, parts, NEXTPAIR);
                }
            }
            else
            {
                check1 = true;
            }
        }
    }

    /// <summary>
    /// Определение направления резки по возможности
    /// </summary>
    /// <param name="Parent">Родительская полоса</param>
    /// <param name="parts">Детали</param>
    /// <param name="startPart">Первая деталь</param>
    /// <returns>Направление резки</returns>
    CutDirection GetCutDirection(Line2D Parent, List<Part2D> parts, int startPart)
    {
        CutDirection Rez = CutDirection.Horizon;

        int LR = Parent.Rest.L;
        int WR = Parent.Rest.W;

        int id1; int l1; int w1;
        Utils.Get_ID_LD_WD(parts, startPart, out id1, out l1, out w1);

        // For a horizontal parent, a vertical cut is chosen if some part fits beside the start
        // part (l1 by WR - B - w1). Otherwise a horizontal cut is chosen if one fits the
        // full-length band over it. If neither fits, the cut is vertical.
        if (Parent.REZ == CutDirection.Horizon)
        {
            bool CUT1 = Utils.FastFindFirstPart(parts, l1, WR - B - w1);

            if (CUT1 == true)
            {
                Rez = CutDirection.Vertical;
            }
            else
            {
                bool CUT2 = Utils.FastFindFirstPart(parts, LR, WR - B - w1);
                if (CUT2 == true)
                {
                    Rez = CutDirection.Horizon;
                }
                else
                {
                    Rez = CutDirection.Vertical;
                }
            }
        }
        else
        {
            // Mirror of the horizontal case. With LR 1000, B 4 and l1 300, a part fitting 696 by
            // w1 gives Horizon; failing that, a part fitting 696 by WR gives Vertical.
            bool CUT1 = Utils.FastFindFirstPart(parts, LR - B - l1, w1);
            if (CUT1 == true)
            {
                Rez = CutDirection.Horizon;
            }
            else
            {
                bool CUT2 = Utils.FastFindFirstPart(parts, LR - B - l1, WR);
                if (CUT2 == true)
                {
                    Rez = CutDirection.Vertical;
                }
                else
                {
                    Rez = CutDirection.Horizon;
                }
            }
        }


        return Rez;
    }

    /// <summary>
    /// Детали сбрасываются для назначения начальной
    /// </summary>
    /// <param name="Line">Полоса</param>
    /// <param name="parts">Детали</param>
    /// <param name="startPart">Первая деталь</param>
    void Change_Last_Same_Part(Line2D Line, List<Part2D> parts, int startPart)
    {

    }

    /// <summary>
    /// Создание дочерней полосы в родительской полосе
    /// </summary>
    /// <param name="Parent">Родительская полоса</param>
    /// <param name="parts"> Детали </param>
    /// <param name="startPart"> Первая деталь </param>
    /// <param name="REZ">Направление резки</param>
    /// <param name="CutO">Опции</param>
    /// <returns>Полоса 2D</returns>
    Line2D Child_Line(Line2D Parent, List<Part2D> parts, int startPart, CutDirection REZ, CutOptions CutO)
    {
        double time1 = DateTime.Now.TimeOfDay.TotalMilliseconds;
        Debug.Log("Child Line Cut Dir " + REZ + "   Parent " + Parent.L + " X " + Parent.W) ;

        int id1; int l1; int w1;
        Utils.Get_ID_LD_WD(parts, startPart, out id1, out l1, out w1);

        // A vertical child is as long as its start part and as wide as the parent. A horizontal
        // child is as long as the parent and as wide as its start part.
        int LL = l1;
        int LW = Parent.W;
        if (REZ == CutDirection.Horizon)
        {
            LL = Parent.L;
            LW = w1;
        }

        // Passing Parent.Node_Line keeps one root for the whole tree; getPreCut is false because
        // only top strips need a snapshot.
        return new_Line2D_LENGTH_CUT_RECUR(
            Parent.Node_Line,
            Parent,
            parts,
            startPart,
            LL,
            LW,
            REZ,
            CutO,
            false,
            out Line2D PreCut);//не нужна линия

    }



    /// <summary>
    /// Получение деталей одного размера с одной стороны  START PARTS SHAKER
    /// </summary>
    /// <param name="parts">Детали</param>
    /// <param name="FIX">Детали одного размера</param>
    /// <param name="LineLength">Длина полосы</param>
    /// <param name="Min_Length">Не нашли самая короткая</param>
    /// <param name="Rez">Направление реза</param>
    /// <returns>Список деталей</returns>
    List<int> Get_Start_Parts_for_Line(List<Part2D> parts, List<int> FIX, int LineLength, int Min_Length, CutDirection Rez)
    {
        double time1 = DateTime.Now.TimeOfDay.TotalMilliseconds;
        // List gets the chosen entries of FIX; ost is the length left along the strip after each
        // part plus one blade width.
        List<int> List = new List<int>(); //рабочий лист деталей

        int ost = LineLength; //остаток

        //вытягивание 
        for (int i = 0; i < FIX.Count; i++)
        {
            int ID; int LD; int WD;
            Utils.Get_ID_LD_WD(parts, FIX[i], out ID, out LD, out WD);
            int j = LD;
            if (Rez == CutDirection.Vertical)
            {
                j = WD;
            }
            Part2D part = parts[ID];

            // Greedy first fit in FIX order: with ost 1000, B 4, four parts of 300 and Min_Length
            // 300, three are taken (696, 392, 88), then 88 < 300 ends the pass.
            if (ost >= j) // 
            {
                ost = ost - j - B;

                List.Add(FIX[i]);
                // Taken entries leave FIX; i is stepped back so the entry that slides into slot i
                // is not skipped.
                FIX.RemoveAt(i);
                i--;

                if (ost < Min_Length)
                {
                    i = FIX.Count; ;
                }
            }
        }

        bool STOP = false;
        int iters = 0;
        int best = 0;

        // Each round tries to swap two placed parts for up to three from FIX whose total is
        // longer, reclaiming the leftover ost. A round with no better swap stops the loop.
        while (STOP == false && iters < PARTS_SORT_LIMIT) //вытягиваем деталь чтоб заменить и ходим по кругу
        {
            iters++;
            best = 0;

            bool check = false;

            int select1 = -1;
            int select2 = -1;

            int z1 = 0;
            int z2 = 0;

            int[] Zamena = null;

            for (int i = 0; i < List.Count - 1; i++)
            {
                for (int j = i + 1; j < List.Count; j++)
                {
                    // The pair is appended to FIX temporarily so Find_Zamena_PARTS may also choose
                    // it; it is removed again after the call.
                    FIX.Add(List[i]);
                    FIX.Add(List[j]);

                    int id1; int Ld1; int Wd1;
                    Utils.Get_ID_LD_WD(parts, List[i], out id1, out Ld1, out Wd1);
                    int id2; int Ld2; int Wd2;
                    Utils.Get_ID_LD_WD(parts, List[j], out id2, out Ld2, out Wd2);
                    if (Rez == CutDirection.Vertical)
                    {
                        Ld1 = Wd1;
                        Ld2 = Wd2;
                    }

                    // Space that would be free if both parts left the strip: current rest plus
                    // their lengths and the blade after each.
                    int SIZE = ost + B + Ld1 + B + Ld2;

                    // Passing Ld1 + Ld2 as max_L means only replacements strictly longer than the
                    // removed pair are reported.
                    int[] zamena = Find_Zamena_PARTS(FIX, parts, SIZE, Ld1 + Ld2, Min_Length, Rez, out bool check1);

                    if (check1 == true)
                    {
                        int ost1 = 0;

                        for (int q = 0; q < zamena.Length; q++)
                        {
                            if (zamena[q] != -1)
                            {
                                int ID3; int LD3; int WD3;
                                Utils.Get_ID_LD_WD(parts, FIX[zamena[q]], out ID3, out LD3, out WD3);
                                if (Rez == CutDirection.Vertical)
                                {
                                    LD3 = WD3;
                                }
                                ost1 = ost1 + B + LD3;
                            }
                        }

                        // Keeps the pair whose replacement covers the most length, counting one
                        // blade per replacement part.
                        if (ost1 > best)
                        {
                            select1 = i;
                            select2 = j;
                            z1 = Ld1;
                            z2 = Ld2;
                            Zamena = zamena;
                            best = ost1;
                        }
                    }

                    FIX.RemoveAt(FIX.Count - 1);
                    FIX.RemoveAt(FIX.Count - 1);
                }
            }

            if (select1 != -1 && select2 != -1)
            {
                // The pair goes back to the end of FIX in the same order as during the search, so
                // the indices in Zamena still point at the same entries.
                FIX.Add(List[select1]);
                FIX.Add(List[select2]);

                List.RemoveAt(select1);
                // select2 > select1, and removing select1 first shifts select2 down by one.
                List.RemoveAt(select2 - 1);

                // Returns the pair's length and blades to ost before the replacements are
                // subtracted.
                ost = ost + B + z1 + B + z2;


                for (int i = 0; i < Zamena.Length; i++)
                {
                    if (Zamena[i] != -1)
                    {
                        List.Add(FIX[Zamena[i]]);

                        int ID3; int LD3; int WD3;
                        Utils.Get_ID_LD_WD(parts, FIX[Zamena[i]], out ID3, out LD3, out WD3);
                        if (Rez == CutDirection.Vertical)
                        {
                            LD3 = WD3;
                        }

                        ost = ost - B - LD3;
                    }
                }

                int shake = 0;

                // Zamena indices increase (i < j < k), so each earlier removal shifts the later
                // ones down by one; shake corrects for that.
                for (int i = 0; i < Zamena.Length; i++)
                {
                    if (Zamena[i] != -1)
                    {
                        FIX.RemoveAt(Zamena[i] - shake);
                        shake++;
                    }
                }
            }
            else
            {
                STOP = true;
            }
        }

        //bubble sort

        for (int i = 0; i < List.Count - 1; i++)
        {
            for (int j = i + 1; j < List.Count; j++)
            {
                int ID1; int Ld1; int Wd1;
                Utils.Get_ID_LD_WD(parts, List[i], out ID1, out Ld1, out Wd1);
                int id2; int Ld2; int Wd2;
                Utils.Get_ID_LD_WD(parts, List[j], out id2, out Ld2, out Wd2);
                // Final order is descending by the LD value from Get_ID_LD_WD, whatever the cut
                // direction.
                if (Ld2 > Ld1)
                {
                    int c = List[i];
                    List[i] = List[j];
                    List[j] = c;
                }
            }
        }


        CT.START_PARTS_TIME += (DateTime.Now.TimeOfDay.TotalMilliseconds - time1) / 1000;
        CT.START_PARTS_COUNT++;
        return List;
    }

    /// <summary>
    /// Получение деталей одного размера с одной стороны
    /// </summary>
    /// <param name="Fix">Детали одного размера</param>
    /// <param name="parts">Детали</param>
    /// <param name="Space">Длина полосы</param>
    /// <param name="max_L">Максимальная длина деталей</param>
    /// <param name="Minimal_L">Минимальная длина детали</param>
    /// <param name="Rez">Направление резки</param>
    /// <param name="check">Проверка на замену</param>
    /// <returns>Массив замен</returns>
    int[] Find_Zamena_PARTS(List<int> Fix, List<Part2D> parts, int Space, int max_L, int Minimal_L, CutDirection Rez, out bool check)
	{
        double time1 = DateTime.Now.TimeOfDay.TotalMilliseconds;
        // Up to three FIX indices; -1 marks an unused slot. check reports whether any set beat the
        // starting max_L.
        int[] H = new int[3] { -1, -1, -1 };

        check = false;

        for (int i = 0; i < Fix.Count; i++)
			{
			int LD1; int size; int size2;
			Get_ID_LD_WD_FIX(Fix, i, parts, Rez, out _, out LD1, out size2);//получение ld1

			if (Space >= LD1) 
				{
					// A single part wins only if it is strictly longer than the best so far; any
					// earlier pair or triple is cleared.
					if (LD1 > max_L)
					{
						H[0] = i;
						H[1] = -1;
						H[2] = -1;
						max_L = LD1;
						check = true;
					}

					// A second part is tried only if at least Minimal_L would still fit after the
					// first part and a blade.
					if (Space - LD1 - B - Minimal_L >= 0)
					{
						for (int j = i + 1; j < Fix.Count; j++)
						{
						int LD2;
						Get_ID_LD_WD_FIX(Fix, j, parts, Rez, out _, out LD2, out size2);

						// Worked case: with Space 700, B 4, max_L 600 and parts 350 and 340, 700 -
						// 350 - 4 - 340 = 6 fits and 690 > 600, so H becomes {i, j, -1} and max_L
						// becomes 690.
						if (Space - LD1 - B - LD2 >= 0 & LD1 + LD2 - max_L > 0)
							{
								H[0] = i;
								H[1] = j;
								H[2] = -1;
								max_L = LD1 + LD2;
								check = true;
							}

							//Третий деталий
							if (Space - LD1 - B - LD2 - B - Minimal_L >= 0)
							{
								// A third part is searched only when room for Minimal_L remains
								// after two parts and two blades; the same strictly-longer rule
								// applies.
								for (int k = j + 1; k < Fix.Count; k++)
								{
								int LD3;
								Get_ID_LD_WD_FIX(Fix, k, parts, Rez, out _, out LD3, out size2);

								if (Space - LD1 - B - LD2 - B - LD3 >= 0 & LD1 + LD2 + LD3 - max_L > 0)
									{
										H[0] = i;
										H[1] = j;
										H[2] = k;
										max_L = LD1 + LD2 + LD3;
										check = true;
									}
								}
							}


						}
					}
				}
			}

        CT.ZAMENA_PARTS_TIME += (DateTime.Now.TimeOfDay.TotalMilliseconds - time1) / 1000;
        CT.ZAMENA_PARTS_COUNT++;
        return H;
    }

    /// <summary>
    /// Получение параметров детали из ФИКС
    /// </summary>
    /// <param name="Fix">Детали одного размера</param>
    /// <param name="i_Fix">номер детали</param>
    /// <param name="parts">Детали</param>
    /// <param name="Rez">Напрвление резки</param>
    /// <param name="ID">ID детали</param>
    /// <param name="size">Длина </param>
    /// <param name="size2">Ширина детали</param>
	void Get_ID_LD_WD_FIX(List<int> Fix, int i_Fix, List<Part2D> parts, CutDirection Rez,out int ID, out int size, out int size2)
    {
        int ld;
        int wd;
        Utils.Get_ID_LD_WD(parts, Fix[i_Fix], out ID, out ld, out wd);
        // For a horizontal cut a non-negative entry reports ld as size and a negative entry
        // reports wd; a vertical cut does the reverse. size2 always gets the other side.
        if (Rez == CutDirection.Horizon)
        {
            if (Fix[i_Fix] > -1)
            {
                size = ld;
                size2 = wd;
            }
            else
            {
                size = wd;
                size2 = ld;
            }
        }
        else
        {
            if (Fix[i_Fix] > -1)
            {
                size = wd;
                size2 = ld;
            }
            else
            {
                size = ld;
                size2 = wd;
            }
        }
    }
}
