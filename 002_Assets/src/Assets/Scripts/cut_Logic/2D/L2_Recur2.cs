/*
 * Lays out rectangular parts on a sheet by cutting it recursively into strips. Sheet2D_LENGTH_CUT
 * sets padding, blade and timers, then calls Cut_Rest on the usable area. Cut_Rest asks
 * Get_Lines2D_LENGTH_CUT for candidate strips, keeps by first fit those that fit across the area,
 * and decrements Placed for the parts of the strips it drops. Each candidate strip is built by
 * new_Line2D_LENGTH_CUT_RECUR, which fills the strip with parts and then calls Cut_Rest again on
 * the strip's leftover in the perpendicular direction, so the three methods recurse into each
 * other until no part fits a leftover. The shared parts list and its Placed counts carry the
 * placement state, and CT, which Sheet2D_LENGTH_CUT creates, must exist before any other method
 * runs because they all add their timings to it.
 */
using System.Collections.Generic;
using UnityEngine;

using OldModel;
using Debug = UnityEngine.Debug;
using System;

public class L2_Recur2 : MonoBehaviour
{

    Debugs DD;
    /// <summary>
    /// Created once in the constructor and given this call's blade and padding by every
    /// Sheet2D_LENGTH_CUT call; all fit tests, part placement and strip sorting go through it.
    /// </summary>
    Cut2D_Utils Utils;
    Cut_Matrix Matrix;

    /// <summary>
    /// Padding and blade width stay 0 until Sheet2D_LENGTH_CUT copies them in; B is subtracted
    /// after every strip or part as the width one cut takes.
    /// </summary>
    Int32 P = 0;
    Int32 B = 0;
    /// <summary>
    /// Replaced by a fresh instance on every Sheet2D_LENGTH_CUT call; the helpers below add to its
    /// counters, so none of them may run before that call.
    /// </summary>
    public CutCutTimes CT;

    /// <summary>
    /// Counts Cut_Rest calls; it is only ever incremented, so it keeps growing across sheets cut by
    /// the same instance.
    /// </summary>
    int cr_iter = 0;

    public int THE_SAME_PARTS_LIMIT = 25;
    /// <summary>
    /// Upper bound on loop passes in Get_Lines2D_LENGTH_CUT, and so on the candidate strips
    /// gathered per Cut_Rest call.
    /// </summary>
    public int LINES_LIMIT = 200;
    public int LINES_SORT_ITERS_LIMIT = 4;
    /// <summary>
    /// Maximum number of improvement passes in Get_Start_Parts_for_Line; each pass may swap one
    /// pair of start parts for a longer group.
    /// </summary>
    public int PARTS_SORT_LIMIT = 2;
    /// <summary>
    /// Seconds Get_Lines2D_LENGTH_CUT may spend before it stops collecting strips.
    /// </summary>
    public double TIME_GET_LINES_LIMIT = 3d;

    public L2_Recur2(int Padding, int Blade)
    {
        // Only Utils is set up here; P, B and CT are assigned later by Sheet2D_LENGTH_CUT.
        Utils = new Cut2D_Utils(Padding,Blade);
    }

    /// <summary>
    /// Основной ход программы. Возвращает лист с раскроем деталей матрицы.
    /// </summary>
    /// <param name="matrix">Matrix of parts.</param>
    /// <param name="ListLength">List length.</param>
    /// <param name="ListWidth">List width.</param>
    /// <param name="Blade">Blade width.</param>
    /// <param name="Padding">Padding.</param>
    /// <param name="DoublePadding">If set to <c>true</c> double padding.</param>
    /// <param name="Alg">Algorithm.</param>
    /// <param name="CutO">Cut options.</param>
    public Sheet2D Sheet2D_LENGTH_CUT(Cut_Matrix matrix, int ListLength, int ListWidth, int Blade, int Padding, bool DoublePadding, Algorithms Alg, CutOptions CutO)
    {
        //Первоначальный разбор Матрицы 

        CT = new CutCutTimes(); 

        DD = new Debugs();

        Debug.Log("GET SHEET LENGTH CUT");
        // Milliseconds since midnight; the difference divided by 1000 gives the seconds added to
        // CT.GET_SHEET_TIME.
        double t1 = DateTime.Now.TimeOfDay.TotalMilliseconds;
        Matrix = matrix;

        // This list is shared by the whole recursion; strips refer to its entries by index, and
        // placement changes their Placed counts.
        List<Part2D> parts = Matrix.GetParts();
        P = Padding;
        B = Blade;

        // Applies this call's blade and padding to Utils before any fit test.
        Utils.Set_Utils_Parameters(Blade, Padding);

        Sheet2D sheet = new Sheet2D(ListLength, ListWidth, Alg);

        // The usable area loses the padding once, or twice with DoublePadding; for example, a 2800
        // x 2070 sheet with padding 10 gives 2790 x 2060, or 2780 x 2050.
        Int32 cutLength = sheet.L - P;
        Int32 cutWidth = sheet.W - P;

        if (DoublePadding)
        {
            cutLength = (sheet.L - 2 * P);
            cutWidth = (sheet.W - 2 * P);
        }

        // Первый разрез полной высоты листа.

        CutDirection StartCutDir = CutDirection.Horizon;

        // The top-level cut has no node or parent strip and starts horizontally; Cut_Rest returns
        // the kept strips and writes the leftover area straight into sheet.Rest.
        sheet.Lines = Cut_Rest(null, null, parts, cutLength, cutWidth, StartCutDir, CutO, out sheet.Rest);

        CT.GET_SHEET_TIME += (DateTime.Now.TimeOfDay.TotalMilliseconds - t1) / 1000;
       


        Debug.Log("\n-=-=-=-=-=-=-  LENGTH 2D -=-=-=-=-=-=-\n");

        CT.Deb_Alg();

        Debug.Log("\n");

        Utils.DebugTime();

        Debug.Log("\n");


        Debug.Log("Детали матрицы");

        return sheet;
    }


    /// <summary>
    /// ЭТОТ ХОД РЕЗКИ
    /// Cut_Rest - резать остаток Длина * Ширина, с направлением реза CutDirection Rez, из списка деталей List<Part2D> parts 
    /// Node - координаты резки
    /// parent - родительская линия

    /// Return - List<Line2D> разреза остатка
    /// </summary>
    /// <param name="Node"></param>
    /// <param name="parent"></param>
    /// <param name="parts"></param>
    /// <param name="LL"></param>
    /// <param name="LW"></param>
    /// <param name="Rez"></param>
    /// <param name="CutO"></param>
    /// <param name="Rest"></param>
    /// <returns></returns>
    List<Line2D> Cut_Rest(Line2D Node, Line2D parent, List<Part2D> parts, Int32 LL, Int32 LW, CutDirection Rez, CutOptions CutO, out Rest2D Rest)
    {
        cr_iter++;
        Debug.Log("Cut Rest " + LL + " X " + LW + "    " + Rez);

        List<Line2D> Lines = new List<Line2D>();
        // Each candidate comes back already filled with parts, with its own leftover cut
        // recursively; the list can describe more strips than fit in this area, and the selection
        // below decides which stay.
        Lines = Get_Lines2D_LENGTH_CUT(Node,parent, parts, LL, LW, Rez, CutO );

        Debug.Log("**** Get Lines Count " + Lines.Count);

        
        List<Line2D> LinePlase = new List<Line2D>();
        List<int> Lines_Places = new List<int>(); // список  Линий  LINES, которые            будут укладиваться

        // LR and LRUSE start as the extent along which strips are stacked: LL for vertical strips,
        // LW for horizontal ones. LR then becomes the smallest strip extent, and LRUSE the space
        // still free.
        Int32 LR = LL;
        Int32 LRUSE = LL;

        if (Rez == CutDirection.Horizon) { LR = LW; LRUSE = LW; }
                 

        Debug.Log(LL + " X " + LW +  "    ПОЛОСЫ " + Lines.Count);

        for (int i = 0; i < Lines.Count; i++)
        {
            // Part IDs below -1 are encoded, and -id - 2 recovers the index into parts; for
            // example, -5 gives 3.
            int solo_part = Lines[i].PartIDs[0];
            if (solo_part < -1) { solo_part = (solo_part * -1) - 2; }


            Debug.Log((i + 1) + ".  " + Lines[i].L + " X " + Lines[i].W + "    " + Lines[i].REZ + "  Деталей - " + Lines[i].PartIDs.Count);

            string pers = "                 " ;

            // Appends the first part's size once per part in the strip, so the log line repeats
            // that size rather than listing each part.
            for (int j = 0; j < Lines[i].PartIDs.Count; j++)
            {
                pers = pers + "  " + parts[solo_part].L + "X" + parts[solo_part].W;
            }

            Debug.Log(pers );
            //First Selection - выборка первых полос
            //Полоса проньше ширины LR, т.е. остальная от LR, останется целов - проверка одна if
            int line_Remainder = Lines[i].L;
            if (Rez == CutDirection.Horizon) { line_Remainder = Lines[i].W; } // OK -нашел если резать полосу проходит ли по ширине LR  это в Горизонталь

            // Keeps the minimum extent over all candidates; the selection loop stops once the free
            // space is no larger than this thinnest strip.
            if (line_Remainder < LR) // Оптимизация Выборки - вычисление ключевой последней полосы
            {
                LR = line_Remainder;
            }

        } // ----  end For i in Lines

        for (int i = 0; i < Lines.Count; i++)
        {
            // Parts_Sq is filled for every candidate before selection, because the sorters and the
            // log lines read it.
            Lines[i].Parts_Sq = Utils.Calculate_Squares(Lines[i],parts);
        }


        // First-fit selection in list order: a strip is kept if its extent fits in LRUSE, which
        // then loses that extent plus one blade. For example, horizontal, LW 1000, B 4, widths
        // 400, 300 and 250: LR is 250, LRUSE goes 1000, 596, 292, 38, and the loop stops after the
        // third strip because 38 is at most LR.
        for (int i_collect = 0; i_collect < Lines.Count; i_collect++)
        {
            Int32 CurrentRemainder = Lines[i_collect].L; // остаток тереблой длмны по остаточной длине LW
            if (Rez == CutDirection.Horizon) { CurrentRemainder = Lines[i_collect].W; } //если в Горизонталь то  остаток  по каждой из Линий является шириной
            //если в Вертикаль то остаток определяеться по длине, поетомуи каждом случае то разная из функции - полоса определена

            if (LRUSE >= CurrentRemainder) // если ширина < LR, она влазит целой, за полосу - точно определено
            {
                LRUSE = LRUSE - B - CurrentRemainder; // начинается резание полос - первая резка
                LinePlase.Add(Lines[i_collect]);
                Lines_Places.Add(i_collect);
                Lines[i_collect].onSheet = true;

                // Setting i_collect to Lines.Count ends the loop early.
                if (LR >= LRUSE) { i_collect = Lines.Count; }
            }

        }


        Debug.Log(LL + " X " + LW+ " ------------------ Первая укладка ------------------------");
        for (int i_collect = 0; i_collect < LinePlase.Count; i_collect++)
        {
            int solo_part = LinePlase[i_collect].PartIDs[0];
            if (solo_part < -1) { solo_part = (solo_part * -1) - 2; }


            Debug.Log((i_collect + 1) + ".  " + LinePlase[i_collect].L + " X " + LinePlase[i_collect].W + "    " + LinePlase[i_collect].Parts_Sq + " Первая " + parts[solo_part].L + parts[solo_part].W);
        }
        Debug.Log(LL + " X " + LW + " =================== Первая укладка ========================");


        // Horizontal cuts call Sort_Lines_Vertical and vertical cuts call Sort_Lines_Horizon; each
        // gets the kept strips, their indices in Lines and the full candidate list, and returns
        // the new free space through LRUSE.
        if (Rez == CutDirection.Horizon)
        {
            Utils.Sort_Lines_Vertical(LinePlase, Lines_Places, Lines, LRUSE, LR, out LRUSE);
        }
        else 
        {
            Utils.Sort_Lines_Horizon(LinePlase, Lines_Places, Lines, LRUSE, LR, out LRUSE);
        }


        Debug.Log(LL + " X " + LW + " ------------------ После сортировки ------------------------");
        for (int i_collect = 0; i_collect < LinePlase.Count; i_collect++)
        {
            int solo_part = LinePlase[i_collect].PartIDs[0];
            if (solo_part < -1) { solo_part = (solo_part * -1) - 2; }


            Debug.Log((i_collect + 1) + ".  " + LinePlase[i_collect].L + " X " + LinePlase[i_collect].W + "    " + LinePlase[i_collect].Parts_Sq + " Первая " + parts[solo_part].L + parts[solo_part].W);
        }
        Debug.Log(LL + " X " + LW + " =================== После сортировки ========================");


        // The rest keeps the full size across the strips and the final free space LRUSE along the
        // stacking axis, anchored at (0, 0).
        if (Rez == CutDirection.Horizon)
        {
            Rest = new Rest2D(LL,LRUSE, new Crd2D(0, 0));
        }
        else
        {
            Rest = new Rest2D(LRUSE, LW, new Crd2D(0, 0));
        }

        

        //обратный порядок
        for (int i = 0; i < LinePlase.Count - 1; i++)
        {
            for (int i_2 = i + 1; i_2 < LinePlase.Count; i_2++)
            {
                if (Rez == CutDirection.Horizon)
                {
                    if (LinePlase[i_2].W > LinePlase[i].W)
                    {
                        Line2D Line_Swap = LinePlase[i];

                        LinePlase[i] = LinePlase[i_2];
                        LinePlase[i_2] = Line_Swap;
                    }
                }
                else
                {
                    if (LinePlase[i_2].L > LinePlase[i].L)
                    {
                        Line2D Line_Swap = LinePlase[i];

                        LinePlase[i] = LinePlase[i_2];
                        LinePlase[i_2] = Line_Swap;
                    }
                }
            }
        }

        

        Debug.Log("Сброс отметки деталей");


        // Runs after the sorters, so it uses their final onSheet marks; each candidate not on the
        // sheet has Placed decremented for its parts and for those of its child strips.
        for (int i_Line = 0; i_Line < Lines.Count; i_Line++)
        {
            if (Lines[i_Line].onSheet == false)
            {
                SET_OFF_Parts_in_Line(parts, Lines[i_Line]);
            }
        }

        Debug.Log("Дорезка обрезка " + Rest.L + " X " + Rest.W);

        return LinePlase;
    }

    /// <summary>
    /// Decrements Placed once per entry in the strip's PartIDs, decoding IDs below -1 as -id - 2,
    /// then recurses into each child strip so that a whole dropped subtree is released; a part
    /// listed twice is decremented twice.
    /// </summary>
    private void SET_OFF_Parts_in_Line(List<Part2D> parts, Line2D line)
    {
        Debug.Log("Set Line OFF " + line.L + " X " + line.W);
        for (int i = 0; i < line.PartIDs.Count; i++)
        {
            if (line.PartIDs[i] < -1)
            {
                parts[(line.PartIDs[i] * -1) - 2].Placed--;
            }
            else
            {
                parts[line.PartIDs[i]].Placed--;
            }
        }

        if (line.Childs.Count > 0)
        {
            for (int i = 0; i < line.Childs.Count; i++)
            {
                SET_OFF_Parts_in_Line(parts, line.Childs[i]);
            }
        }
    }

    /// <summary>
    /// Набор полос, для заданных размеров Длина * Ширина, и направления реза Rez
    /// </summary>
    /// <param name="Node"></param>
    /// <param name="parent"></param>
    /// <param name="parts"></param>
    /// <param name="LL"></param>
    /// <param name="LW"></param>
    /// <param name="Rez"></param>
    /// <param name="CutO"></param>
    /// <returns></returns>
    List<Line2D> Get_Lines2D_LENGTH_CUT(Line2D Node, Line2D parent, List<Part2D> parts, Int32 LL, Int32 LW, CutDirection Rez, CutOptions CutO)
    {
        // Repeatedly picks a start part for the free area, builds a strip from it and shrinks the
        // area by the strip plus one blade. It ends when no start part is found, when nothing fits
        // even the full area, after LINES_LIMIT passes or at the time limit.
        double t1 = DateTime.Now.TimeOfDay.TotalMilliseconds;
        Debug.Log("Get_Lines2D_LENGTH_CUT");

        List<Line2D> Lines = new List<Line2D>();
        Line2D l;
        Line2D l_preline;

        int startPart = -1;
        Int32 LSTART_LR = LL;
        Int32 WSTART_LR = LW;
        Int32 Recur_exit_limit = 0;

        bool LINES_search = false;

        // LL_LR and LW_LR track the free area for the next candidate; only the stacking dimension
        // shrinks.
        Int32 LL_LR = LSTART_LR;
        Int32 LW_LR = WSTART_LR;
        while (!LINES_search && Recur_exit_limit < LINES_LIMIT)
        {
            Recur_exit_limit++;
            l = null;
            l_preline = null;

            CutDirection lREZ = Rez;
            // Below the top level, the start part is chosen for the direction across Rez, while
            // the strip itself is still built with Rez.
            if (parent != null)
            {
                //если родители то резка всегда поперек, иначе только проверяется доступно ли рез в эту сторону, не факт что резка пройдет..
                if (Rez == CutDirection.Vertical) { lREZ = CutDirection.Horizon; }
                else { lREZ = CutDirection.Vertical; }
            }


            Debug.Log("\n_______________________________________________________________________________________\n");


            // Start_Part2D returns -1 when no part is chosen; l then stays null and the search
            // ends.
            startPart = Utils.Start_Part2D(parts, LL_LR, LW_LR, lREZ, CutO);
            Debug.Log("StartPart " + startPart + "  count " + parts[0].Qty + " placed " + parts[0].Placed);

            if (startPart != -1)
            {
                Int32 id_s;
                Int32 ld_s;
                Int32 wd_s;

                Utils.Get_ID_LD_WD(parts, startPart, out id_s, out ld_s, out wd_s);

                //Вычисление максимального свободного остатка в полосе

                Int32 Line_availible_LR = LL_LR;
                // Horizontal strips span the free length and take the start part's width; vertical
                // strips take the start part's length and span the free width.
                Int32 WidthSize = wd_s;

                if (Rez == CutDirection.Vertical)
                {
                    Line_availible_LR = ld_s;
                    WidthSize = LW_LR;
                }

                l = new_Line2D_LENGTH_CUT_RECUR(Node, parent, parts, startPart, Line_availible_LR, WidthSize, Rez, CutO, true, out l_preline);

            }

            if (l != null)
            {
                Debug.Log("Add Line to GET LINES " + l.L + "  X  " + l.W);

                Lines.Add(l);


                //теперь нужно пересчитать LL_LR LW_LR
                //Минимальный остаток резки свободной полосы
                if (Rez == CutDirection.Horizon)
                {
                    LW_LR = LW_LR - B - l.W;
                }
                else
                {
                    LL_LR = LL_LR - B - l.L;
                }

                // When no part fits the shrunken area, the area is reset to the full size and
                // collection goes on, so later candidates overlap earlier ones and Cut_Rest
                // chooses among them; only if nothing fits even the full area does the search end.
                if (Utils.FastFindFirstPart(parts, LL_LR, LW_LR) == false)
                {
                    LL_LR = LSTART_LR;
                    LW_LR = WSTART_LR;

                    if (Utils.FastFindFirstPart(parts, LL_LR, LW_LR) == false)
                    {
                        LINES_search = true;
                    }
                }
            }
            else
            {
                LINES_search = true;
                Debug.Log("no line GL exit");


            }

            // Stops once the elapsed seconds exceed TIME_GET_LINES_LIMIT by at least a tenth: with
            // a limit of 3, 3.05 s gives int(0.5) = 0 and the loop continues, while 3.1 s gives 1
            // and it stops.
            if ((int)(((DateTime.Now.TimeOfDay.TotalMilliseconds - t1) / 1000 - TIME_GET_LINES_LIMIT) * 10) > 0)

            {
                LINES_search = true;
            }
        }

        CT.GET_LINES_TIME += (DateTime.Now.TimeOfDay.TotalMilliseconds - t1) / 1000;

        return Lines;
    }

    /// <summary>
    /// Резка полосы CutDirection rez  длиной Length шириной Width из списка деталей List<Part2D> parts начиная с детали _startPart c результатом Line2D
    /// 
    /// Node - начальная точка координаты резки
    /// 
    /// Parent -  ссылка на линию родителя
    /// 
    /// </summary>
    /// <returns>The line2 d length cut recur.</returns>
    /// <param name="Node">Node.</param>
    /// <param name="parent">Parent.</param>
    /// <param name="parts">Parts.</param>
    /// <param name="_startPart">Start part.</param>
    /// <param name="Length">Length.</param>
    /// <param name="Width">Width.</param>
    /// <param name="Rez">Rez.</param>
    /// <param name="CutO">Cut options.</param>
    /// <param name="getPreCut">Get pre cut.</param>
    /// <param name="PreCut">Pre cut.</param>
    Line2D new_Line2D_LENGTH_CUT_RECUR(Line2D Node, Line2D parent, List<Part2D> parts, Int32 _startPart, Int32 Length, Int32 Width, CutDirection Rez, CutOptions CutO, bool getPreCut, out Line2D PreCut)
    {
        double t1 = DateTime.Now.TimeOfDay.TotalMilliseconds;

        Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");

        Debug.Log("new Line2D LENGTH_CUT " + Length + " X " + Width + " start part " + _startPart);

        Int32 part_id;
        Int32 part_ld;
        Int32 part_wd;

        Utils.Get_ID_LD_WD(parts, _startPart, out part_id, out part_ld, out part_wd);



        Line2D line = new Line2D(Node, parent, Rez, Length, Width, new Crd2D(0, 0)); //new 1

        // Node_Line points at the top strip of the chain; a strip built without a node is its own
        // Node_Line.
        if (Node == null) { line.Node_Line = line; } else { line.Node_Line = Node; }

        line.Parent = parent;


        // Rest is read inside the fill loop so that each next part is sought in the strip's
        // current remainder.
        Rest2D Rest = line.Rest;

        // With SORT_SAME_PARTS, parts sharing the start part's cross size are gathered and a
        // combination that fills the strip length is chosen before placing. Otherwise the start
        // part is placed and same-size parts are added one at a time.
        if (CutO.SORT_SAME_PARTS == true)
        {
            // lLA is the strip's running length (W for vertical, L for horizontal), and WREZ is
            // the start part's size across the strip.
            Int32 lLA = line.W; //универсально LR
            Int32 WREZ = part_ld;
            if (line.REZ == CutDirection.Horizon) //универсально WR
            {
                lLA = line.L;
                WREZ = part_wd;
            }

            int id_interval_first; int id_interval_last;
            List<Int32> FIX = Utils.Get_Parts_with_Fix_Size(parts, WREZ, lLA, Rez, out id_interval_first, out id_interval_last);

            // id_interval_first is passed as the Min_Length argument.
            List<Int32> StartParts = Get_Start_Parts_for_Line(parts, FIX, lLA, id_interval_first, Rez); // универсально Name - начал детали для страта распределения

            Debug.Log("StartParts COUNT + " + StartParts.Count);

            for (int i_Fix = 0; i_Fix < StartParts.Count; i_Fix++)
            {
                Utils.Place_Part_to_Line_Recur(line, parts, StartParts[i_Fix]);
            }
        }
        else  // Не сортированный массив заполнения...
        {

            Debug.Log("Первая деталь в полосе: " + line.L + "X" + line.W);

            Utils.Place_Part_to_Line_Recur(line, parts, _startPart);

            bool NotNextParts = false;
            Int32 nextPart = -1;

            Debug.Log("-------- Цикл размещение деталий с одинаковом размером");

            // Loops until NEXT_THE_SAME_SIZE_PART returns -1 for the current remainder.
            while (NotNextParts == false)
            {
                Int32 REMAINDER_L = Rest.L; // разница между линией полосы и размещенными деталями
                Int32 REMAINDER_W = Rest.W;

                nextPart = Utils.NEXT_THE_SAME_SIZE_PART(parts, REMAINDER_L, REMAINDER_W, line.REZ);

                if (nextPart != -1)
                {
                    Utils.Place_Part_to_Line_Recur(line, parts, nextPart);
                }
                else
                {
                    NotNextParts = true;
                }
            }
        }

        if (getPreCut == true)
        {
            // The copy is taken before the remainder is cut, so PreCut holds only this strip's own
            // parts and rest.
            PreCut = CopyLine(line);
        }
        else
        {
            PreCut = null;
        }

        CutDirection lREZ = CutDirection.Vertical;

        // Children are cut perpendicular to this strip.
        if (line.REZ == CutDirection.Vertical) { lREZ = CutDirection.Horizon; }

        Debug.Log("Резка на полосы " + line.L + "X" + line.W + " Остаток " + line.Rest.L + "X" + line.Rest.W);

        //если фаст файнд первая part не нашел, не проодить резку остатка, верхней резой
        if (Utils.FastFindFirstPart(parts, line.Rest.L, line.Rest.W))
        {
            // The recursion happens here: Cut_Rest calls Get_Lines2D_LENGTH_CUT, which calls this
            // method again, and a branch ends when FastFindFirstPart finds nothing for a
            // remainder. The returned strips become Childs, and line.Rest is replaced by the rest
            // left after them.
            line.Childs = Cut_Rest(line.Node_Line, line, parts, line.Rest.L, line.Rest.W, lREZ, CutO, out line.Rest);

            Debug.Log(" Остаток " + line.Rest.L + " X " + line.Rest.W);
        }
        else
        {
            Debug.Log("Нет деталей для обрезка " + line.Rest.L + " X " + line.Rest.W);
        }

        CT.NEW_LINE_TIME += (DateTime.Now.TimeOfDay.TotalMilliseconds - t1)/1000;
        CT.NEW_LINE_COUNT++;

        return line;

    }

    /// <summary>
    /// Устаревшая функция.
    /// </summary>
    CutDirection GetCutDirection(Line2D Parent, List<Part2D> parts, Int32 startPart)
    {
        // For a horizontal parent, this gives Vertical if a part fits beside the start part (the
        // start length by the width left after the part and a blade), else Horizon if a part fits
        // across the full rest length, else Vertical; a vertical parent mirrors this with lengths
        // and widths swapped.
        CutDirection retcd = CutDirection.Horizon;

        Int32 LL_Parent = Parent.Rest.L;
        Int32 WL_Parent = Parent.Rest.W;

        Int32 part_id;
        Int32 part_ld;
        Int32 part_wd;

        Utils.Get_ID_LD_WD(parts, startPart, out part_id, out part_ld, out part_wd);

        if (Parent.REZ == CutDirection.Horizon)
        {
            if (Utils.FastFindFirstPart(parts, part_ld, WL_Parent - B - part_wd))
            {
                retcd = CutDirection.Vertical;
            }
            else
            {
                if (Utils.FastFindFirstPart(parts, LL_Parent, WL_Parent - B - part_wd))
                {
                    retcd = CutDirection.Horizon;
                }
                else
                {
                    retcd = CutDirection.Vertical;
                }
            }
        }
        else
        {
            if (Utils.FastFindFirstPart(parts, LL_Parent - B - part_ld, part_wd))
            {
                retcd = CutDirection.Horizon;
            }
            else
            {
                if (Utils.FastFindFirstPart(parts, LL_Parent - B - part_ld, WL_Parent))
                {
                    retcd = CutDirection.Vertical;
                }
                else
                {
                    retcd = CutDirection.Horizon;
                }
            }
        }

        return retcd;
    }

    Line2D Child_Line(Line2D Parent, List<Part2D> parts, Int32 startPart, CutDirection REZ, CutOptions CutO)  // Function not used!!
    {
        double t1 = DateTime.Now.TimeOfDay.TotalMilliseconds;

        Debug.Log("Child Line Cut Dir " + REZ + "   Parent " + Parent.L + " X " + Parent.W);

        Int32 id_s;
        Int32 ld_s;
        Int32 wd_s;

        Utils.Get_ID_LD_WD(parts, startPart, out id_s, out ld_s, out wd_s);

        //Вычисление максимального свободного остатка в полосе

        Int32 Line_availible_LR = ld_s;
        // Vertical child strips take the start part's length and the parent's width; horizontal
        // ones take the parent's length and the start part's width. No pre-cut copy is requested.
        Int32 WidthSize = Parent.W;
        if (REZ == CutDirection.Horizon)
        {
            Line_availible_LR = Parent.L;
            WidthSize = wd_s;
        }

        Line2D pre;

        return new_Line2D_LENGTH_CUT_RECUR(Parent.Node_Line, Parent, parts, startPart, Line_availible_LR, WidthSize, REZ, CutO, false, out pre);
    }

    /// <summary>
    /// Function copy line
    /// </summary>
    /// <param name="LINE">LINE.</param>
    Line2D CopyLine(Line2D LINE)
    {
        double t1 = DateTime.Now.TimeOfDay.TotalMilliseconds;

        // Copies sizes, direction, node, parent, local coordinate, Parts_Sq, rest size and rest
        // coordinate, and puts the part IDs in a new list; Parts_Crds starts empty and Childs is
        // not assigned here.
        Line2D ret = new Line2D(LINE.Node_Line, LINE.Parent, LINE.REZ, LINE.L, LINE.W, LINE.local_crd);
        ret.PartIDs = new List<int>();
        ret.Parts_Crds = new List<Crd2D>();

        ret.Parts_Sq = LINE.Parts_Sq;
        ret.Rest.L = LINE.Rest.L;
        ret.Rest.W = LINE.Rest.W;

        ret.Rest.Crd.X = LINE.Rest.Crd.X;
        ret.Rest.Crd.Y = LINE.Rest.Crd.Y;

        for (int i = 0; i < LINE.PartIDs.Count; i++)
        {
            ret.PartIDs.Add(LINE.PartIDs[i]);
        }
        

        CT.COPY_LINE_TIME += (DateTime.Now.TimeOfDay.TotalMilliseconds - t1)/1000;
        CT.COPY_LINE_COUNT++;
        return ret;
    }



    List<Int32> Get_Start_Parts_for_Line(List<Part2D> parts, List<Int32> FIX, Int32 LineLength, Int32 Min_Length, CutDirection Rez)
    {
        double t1 = DateTime.Now.TimeOfDay.TotalMilliseconds;

        Debug.Log("Get_Start_Parts Fix Count " + FIX.Count + "  Line Length  " + LineLength + "  MIN " + Min_Length + " DIR " + Rez);
        List<Int32> StartParts = new List<Int32>();

        // space_remainder is the strip length still free; each accepted part costs its size plus
        // one blade.
        Int32 space_remainder = LineLength; // остаток полосы

        //укладка первой детали

        for (int i = 0; i < FIX.Count; i++)
        {

            Int32 part_id; Int32 part_ld; Int32 part_wd;
            Utils.Get_ID_LD_WD(parts, FIX[i], out part_id, out part_ld, out part_wd);

            Part2D part_Fix = parts[part_id];

            Int32 PL = part_ld;
            if (Rez == CutDirection.Vertical)
            {
                PL = part_wd;
            }



            // First fit over FIX in order: a fitting part moves from FIX to StartParts, and i is
            // stepped back to account for the removed entry. For example, length 1000, B 4, sizes
            // 400, 400 and 300: the remainder goes to 596, then 192, and 300 no longer fits.
            if (space_remainder >= PL)
            {
                Debug.Log("GSP " + PL);
                space_remainder = space_remainder - PL - B;

                StartParts.Add(FIX[i]);
                FIX.RemoveAt(i);
                i = i - 1;

                // Stops scanning once the remainder is below Min_Length.
                if (space_remainder < Min_Length)
                {
                    i = FIX.Count;
                }
            }
        }

        //поиск заменяющей детали для остаткка фиксированный длин....
        bool PARTS_search = false;

        int Recur_exit_limit = 0;
        int SORT_of_PARTS = 0;
        // Each pass tests, for every pair of start parts, whether unused FIX parts could fill the
        // pair's space plus the free remainder with a longer total, and applies the best such
        // swap.
        while ((PARTS_search == false) && (Recur_exit_limit < PARTS_SORT_LIMIT))
        {
            Recur_exit_limit++;
           
            SORT_of_PARTS = 0;

            bool TO_SORT = false;
            Int32 replace_1 = -1;
            Int32 replace_2 = -1;
            Int32 Strat_L_Pr_rep1 = 0;
            Int32 Strat_L_Pr_rep2 = 0;
            int[] replace = null;
            int margin_max_SORT = 0;
            int FIX_1_Length;

            for (int Fix_First = 0; Fix_First < StartParts.Count - 1; Fix_First++)
            {
                for (int Fix_Second = Fix_First + 1; Fix_Second < StartParts.Count; Fix_Second++)
                {
                    // The pair is appended to FIX for the search only, leaving the other indices
                    // unchanged, and both entries are removed after the call.
                    FIX.Add(StartParts[Fix_First]);
                    FIX.Add(StartParts[Fix_Second]);

                    Int32 id_f; Int32 detosF1_LD; Int32 detosF2_LD;

                    // detosF1_LD and detosF2_LD receive the size along the strip: length for
                    // horizontal, width for vertical.
                    if (Rez == CutDirection.Horizon)
                    {
                        Int32 detosdf; Int32 df;
                        Utils.Get_ID_LD_WD(parts, StartParts[Fix_First], out id_f, out detosF1_LD, out detosdf);

                        Int32 detosdf2;
                        Utils.Get_ID_LD_WD(parts, StartParts[Fix_Second], out df, out detosF2_LD, out detosdf2);
                    }
                    else
                    {
                        Int32 detosdf; Int32 df;
                        Utils.Get_ID_LD_WD(parts, StartParts[Fix_First], out id_f, out detosdf, out detosF1_LD);

                        Int32 df2;
                        Utils.Get_ID_LD_WD(parts, StartParts[Fix_Second], out df, out df2, out detosF2_LD);
                    }
                    // испрведление для вертикали

                    Int32 ADD_LENGTH = space_remainder + B + detosF1_LD + B + detosF2_LD;
                    // ADD_LENGTH is the space freed if the pair left, and max_L is the pair's
                    // total, so only a longer group counts. Continuing the example with the two
                    // 400s and FIX holding 500 and 490: ADD_LENGTH is 1000, max_L is 800, and 500
                    // + 490 = 990 wins with margin 990.
                    int MAX_L_I2 = detosF1_LD + detosF2_LD;

                    FIX_1_Length = MAX_L_I2;

                    int[] zamena = Find_Zamena_PARTS(FIX, parts, ADD_LENGTH, FIX_1_Length, Min_Length, Rez, out TO_SORT, out margin_max_SORT);

                    if ((TO_SORT == true) && ( margin_max_SORT > SORT_of_PARTS))
                    {
                        replace_1 = Fix_First;
                        replace_2 = Fix_Second;


                        Strat_L_Pr_rep1 = detosF1_LD;
                        Strat_L_Pr_rep2 = detosF2_LD;

                        replace = zamena;

                        SORT_of_PARTS = margin_max_SORT;

                    }

                    FIX.RemoveAt(FIX.Count - 1);
                    FIX.RemoveAt(FIX.Count - 1);
                }
            } // end two cicle for

            // The pair goes back to FIX at the same tail positions it had during the search, so
            // the indices in replace still point at the chosen parts; removing replace_1 first
            // shifts replace_2 down by one.
            if ((replace_1 != -1) && (replace_2 != -1) && (SORT_of_PARTS > 0))
            {
                FIX.Add(StartParts[replace_1]);
                FIX.Add(StartParts[replace_2]);

                StartParts.RemoveAt(replace_1);
                StartParts.RemoveAt(replace_2 - 1);

                // Gives back the pair's space, then charges each replacement plus a blade; in the
                // example, 192 becomes 1000, then 496, then 2.
                space_remainder = space_remainder + B + Strat_L_Pr_rep1 + B + Strat_L_Pr_rep2;


                for (int z = 0; z < replace.Length; z++)
                {
                    if (replace[z] != -1)
                    {
                        StartParts.Add(FIX[replace[z]]);


                        if (Rez == CutDirection.Horizon)
                        {
                            Int32 id_A; Int32 ld_A; Int32 wd_A;
                            Utils.Get_ID_LD_WD(parts, FIX[replace[z]], out id_A, out ld_A, out wd_A);

                            space_remainder = space_remainder - B - ld_A;
                        }
                        else
                        {
                            Int32 id_B; Int32 ld_B; Int32 wd_B;
                            Utils.Get_ID_LD_WD(parts, FIX[replace[z]], out id_B, out ld_B, out wd_B);

                            space_remainder = space_remainder - B - wd_B;
                        }

                    }
                }

                // The indices in replace rise from slot to slot, so each removal shifts the later
                // ones down by one, and ittera_remove makes up for that.
                int ittera_remove = 0;
                for (int z = 0; z < replace.Length; z++)
                {
                    if (replace[z] != -1)
                    {
                        FIX.RemoveAt(replace[z] - ittera_remove);
                        ittera_remove++;
                    }
                }
            }
            else
            {
                // When no swap has a positive margin, the passes end early.
                PARTS_search = true;
            }
        }

        //Упорядочиваем
        if (Rez == CutDirection.Horizon) // Для горизонтальных полос - начальные детали массива упорядочены по длине.
        { 
            // An exchange sort puts the start parts into descending length for horizontal strips,
            // and the vertical branch sorts by width; new_Line2D_LENGTH_CUT_RECUR places them in
            // this order.
            for (int i = 0; i < StartParts.Count - 1; i++)
            {
                for (int j = i + 1; j < StartParts.Count; j++)
                {

                    Int32 id_i; Int32 ld_i; Int32 wd_i;
                    Utils.Get_ID_LD_WD(parts, StartParts[i], out id_i, out ld_i, out wd_i);

                    Int32 id_j; Int32 ld_j; Int32 wd_j;
                    Utils.Get_ID_LD_WD(parts, StartParts[j], out id_j, out ld_j, out wd_j);

                    if (ld_j > ld_i)
                    {
                        Int32 st = StartParts[i];
                        StartParts[i] = StartParts[j];
                        StartParts[j] = st;
                    }
                }
            }
        }
        else // for  ver sotr by WD
        {
            for (int i = 0; i < StartParts.Count - 1; i++)
            {
                for (int j = i + 1; j < StartParts.Count; j++)
                {

                    Int32 id_i; Int32 ld_i; Int32 wd_i;
                    Utils.Get_ID_LD_WD(parts, StartParts[i], out id_i, out ld_i, out wd_i);

                    Int32 id_j; Int32 ld_j; Int32 wd_j;
                    Utils.Get_ID_LD_WD(parts, StartParts[j], out id_j, out ld_j, out wd_j);

                    if (wd_j > wd_i)
                    {
                        Int32 st = StartParts[i];
                        StartParts[i] = StartParts[j];
                        StartParts[j] = st;
                    }
                }
            }
        }

        CT.START_PARTS_TIME += (DateTime.Now.TimeOfDay.TotalMilliseconds - t1)/1000;
        CT.START_PARTS_COUNT++;

        Debug.Log("END GSP");

        return StartParts;
    }

    /// <summary>
    /// Searches FIX for one, two or three entries (at indices i &lt; j &lt; k) whose sizes plus a
    /// blade between each fit in Space and whose total is strictly greater than max_L, and keeps
    /// the largest total. Pairs and triples are explored only while Space leaves room for another
    /// blade and Minimal_L. It returns the three indices, with -1 in slots not filled; check tells
    /// whether a group was found, and Zamena_Length is its total or 0. The cost grows with the cube
    /// of FIX's length.
    /// </summary>
    int[] Find_Zamena_PARTS(List<Int32> Fix, List<Part2D> parts, Int32 Space,  Int32 max_L, Int32 Minimal_L, CutDirection Rez, out bool check, out int Zamena_Length)
    {
        double t1 = DateTime.Now.TimeOfDay.TotalMilliseconds;
        int[] Index_PARS_TO_REPLACE = { -1, -1, -1 };

        check = false;

        int spaseL; int space2 = 0; int space3 = 0;

        for (int i = 0; i < Fix.Count; i++)
        {
            Int32 di1;
            Get_ID_LD_WD_FIX(Fix, i, parts, Rez, out di1, out spaseL);

            if (Space >= spaseL)
            {
                // A better single part replaces the best so far and clears the second and third
                // indices.
                if (spaseL > max_L)
                {
                    Index_PARS_TO_REPLACE[0] = i;
                    Index_PARS_TO_REPLACE[1] = -1;
                    Index_PARS_TO_REPLACE[2] = -1;

                    max_L = spaseL;
                    check = true;
                }

                if ((Space - spaseL - B - Minimal_L) >= 0)
                {
                    for (int j = i + 1; j < Fix.Count; j++)
                    {
                        Int32 di2;
                        Get_ID_LD_WD_FIX(Fix, j, parts, Rez, out di2, out space2);

                        if (((Space - spaseL - B - space2 >= 0)))
                        {
                            if (((spaseL + space2) - max_L) > 0)
                            {
                                Index_PARS_TO_REPLACE[0] = i;
                                Index_PARS_TO_REPLACE[1] = j;
                                Index_PARS_TO_REPLACE[2] = -1;

                                max_L = spaseL + space2;
                                check = true;
                            }
                        }

                        if (((Space - spaseL - B - space2 - B - Minimal_L) >= 0))
                        {
                            for (int k = j + 1; k < Fix.Count; k++)
                            {
                                Int32 di3;
                                Get_ID_LD_WD_FIX(Fix, k, parts, Rez, out di3, out space3);

                                if (((Space - spaseL - B - space2 - B - space3 >= 0)))
                                {
                                    if (((spaseL + space2 + space3) - max_L) > 0)
                                    {
                                        Index_PARS_TO_REPLACE[0] = i;
                                        Index_PARS_TO_REPLACE[1] = j;
                                        Index_PARS_TO_REPLACE[2] = k;

                                        max_L = spaseL + space2 + space3;
                                        check = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }



        if (check == true)
        {
            Zamena_Length = max_L;
        }
        else
        {
            Zamena_Length = 0;
        }

        CT.ZAMENA_PARTS_TIME += (DateTime.Now.TimeOfDay.TotalMilliseconds - t1)/1000;
        CT.ZAMENA_PARTS_COUNT++;
        return Index_PARS_TO_REPLACE;
    }

    /// <summary>
    /// Gives the size along the strip for one FIX entry: for horizontal strips, length for
    /// non-negative IDs and width for negative ones, and the reverse for vertical strips.
    /// </summary>
    void Get_ID_LD_WD_FIX(List<Int32> Fix, Int32 i_Fix, List<Part2D> parts, CutDirection Rez, out Int32 ID, out Int32 size)
    {
        Int32 LD_ff; Int32 WD;
        Utils.Get_ID_LD_WD(parts, Fix[i_Fix], out ID, out LD_ff, out WD);

        if (Rez == CutDirection.Horizon)
        {
            if (Fix[i_Fix] > -1) { size = LD_ff; } else { size = WD; }
        }
        else
        {
            if (Fix[i_Fix] > -1) { size = WD; } else { size = LD_ff; }
        }
    }





}
