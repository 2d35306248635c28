/*
 * Builds length-wise cutting layouts. Parts are grouped into strips (CutLine objects) that are
 * stacked across a sheet's main strip, and the strips are chosen so they fill the sheet.
 * GetCutSheet asks Get_LinesList_LENGTH_CUT for candidate strips, each built by MakeLine and
 * Continue_Line_LENGTH_CUT, and places them greedily. It then swaps pairs of placed strips for up
 * to three unused ones while that covers more part area, and rebuilds each kept strip with
 * ReCalculateLine. Part availability is read from each CPart's Plased against Qty, and
 * SET_ON_Parts_in_Line and SET_OFF_Parts_in_Line calls bracket each trial. Parts are passed around
 * as int codes: i is part i as given, -i-2 is part i turned, and -1 is none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OldModel;
using UnityEngine.UI;

namespace OldModel_temp
{
    public class CutLength_NG
    {

        /// <summary>
        /// Get_Parts_with_FixWidth stops scanning once its list holds more than this many entries.
        /// All copies of the last part are added first, so the list can end up longer than this.
        /// </summary>
        private int THE_SAME_PARTS_LIMIT = 30;
        /// <summary>
        /// Upper bound on strip-building passes in Get_LinesList_LENGTH_CUT, which can also stop
        /// earlier on the time limit or when no part fits.
        /// </summary>
        private int LINES_LIMIT = 200;
        /// <summary>
        /// Maximum rounds of the strip-swap step in GetCutSheet; each round applies at most one
        /// swap.
        /// </summary>
        private int LINES_SORT_ITERS_LIMIT = 4;
        /// <summary>
        /// Maximum rounds of the part-swap step in GetStartParts_for_Line_LENGTH_CUT; each round
        /// applies at most one swap.
        /// </summary>
        private int PARTS_SORT_LIMIT = 2;
        /// <summary>
        /// Seconds allowed for collecting candidate strips. The check trips only once this is
        /// exceeded by at least 0.1 s: with 1, a run of 1.05 s continues and 1.1 s stops.
        /// </summary>
        public double TIME_GET_LINES_LIMIT = 1;


        /// <summary>
        /// B is the blade width. GAP is the spacing between strips, set by GetCutSheet to B, or to
        /// S_U when Sable is on.
        /// </summary>
        private int minL, minW, B, GAP;         //параметры распила в струне из тех||
        private bool Sable;                     //параметры распила в струне 
        private int S_U;                        //параметры распила в струне              
        private CutHelper Helper;               //вспомогательный класс для методов распила
        /// <summary>
        /// Counts sheets requested by Debug_Cut; nothing here resets it, so it keeps growing across
        /// calls on one instance.
        /// </summary>
        private int list;                       //для подсчетов             
        

        /// <summary>
        /// Fills one sheet from the parts still available and returns it. Candidate strips use only
        /// unplaced copies, so the Plased counts must already reflect earlier sheets. On return,
        /// only the parts of strips kept on this sheet stay marked.
        /// </summary>
        public CutSheet GetCutSheet(List<CPart> parts, CutParameters CutParams, LW16 PARAMS)
        {

            //Переменные для методов распила из параметров распила
            B = CutParams.B;
            // A new helper is made for every sheet with this sheet's blade width, replacing any
            // helper from an earlier call.
            Helper = new CutHelper(CutParams.B);
            Sable = CutParams.Sable;
            S_U = CutParams.Sable_Size;
            GAP = B;
            //Проверяем был ли пильный режим, который нам нужен, если был, то записываем его в доп. переменную для методов
            if (Sable) { GAP = S_U; }

            //Создаем раскрой и получаем размеры материала и основной полосы в нем
            CutSheet CUT = new CutSheet(CutParams);
            // PANEL is the main strip that receives the chosen strips; its AvailableSpace.W is the
            // total width they share.
            CutLine PANEL = CUT.BasePanel;
            
            int L = CUT.L;
            int W = CUT.W;
            
            //Получаем список строк с деталями на раскрое
            List<CutLine> Lines = Get_LinesList_LENGTH_CUT(parts, PANEL, PARAMS);

            // min_W starts at the sheet width and is lowered to the narrowest candidate. Once the
            // free width is no more than this, the first pass stops placing strips.
            int min_W = W;
            //устанавливаем точку, которая будет считаться минимальной для строки. Если будут останные строки меньше этой точки, то решаем, что мы их не сможем разместить и выходим
            for (int i=0; i<Lines.Count; i++)
            {
                if (min_W > Lines[i].W) { min_W = Lines[i].W; }
            }



            //Устанавливаем свободный остаток основной полосы от которого будем отталкиваться при подборе деталей
            int Free_Space = PANEL.AvailableSpace.W;
            

            // First pass: candidates are placed in list order while each fits, and every placed
            // strip costs its width plus one GAP. Example: free 2000, GAP 4, widths 800, 700, 600.
            // After 800, 1196 is free; after 700, 492 is free; 600 is then skipped and placement
            // ends.
            for (int i = 0; i < Lines.Count; i++)
            {
                if (Free_Space >= Lines[i].W)               
                {
                    Free_Space = Free_Space - Lines[i].W - GAP;

                    Helper.Add_Line(PANEL, Lines[i]);
                    // The swap step below reads CUT.Lines_index[i] for PANEL.Lines[i], so every
                    // add and removal changes both lists together to keep their positions matched.
                    CUT.Lines_index.Add(i);
                    Lines[i].onSheet = true;

                    
                    if (min_W >= Free_Space)
                    {
                        // Setting i to Lines.Count ends the loop.
                        i = Lines.Count;
                    }
                }                
            }
            
            bool EXIT = false;
            int iters = 0;
            //Пошла работа с уже заполненным стандартно раскроем
            while (!EXIT && iters < LINES_SORT_ITERS_LIMIT)   
            {
                iters++;
                bool check = false;
                //Переменные для заполнения раскроя
                int MAX_i = -1;
                int MAX_j = -1;
                int[] MAX_Z = null;
                // Best swap found this round: positions of the two placed strips to remove, up to
                // three replacement indices into Lines, and the replacements' combined part area.
                long MAX_SQ = 0;

                //Ищем в полосе строки для замены
                for (int i = 0; i < PANEL.Lines.Count - 1; i++) //проходимся по всем линиям до предпоследней
                {
                    for (int j = i + 1; j < PANEL.Lines.Count; j++) //ищем строки, которые можно вынуть, чтобы заменить
                    {
                        //временно убираем их из списка линий на основной полосе, чтобы правильно провести проверку                       
                        PANEL.Lines[i].onSheet = false;
                        // Both strips are marked off the sheet so Find_Zamena_Lines_LENGTH_CUT may
                        // return them again; getting back exactly the same pair means nothing
                        // would change.
                        PANEL.Lines[j].onSheet = false;
                        //------------------------------------------------------------

                        //делаем проверку
                        int WO = Free_Space + GAP + PANEL.Lines[i].W + GAP + PANEL.Lines[j].W;

                        // WO is the width the pair would free: the current free space plus each
                        // strip's width and its GAP. Example: free 92, GAP 4, widths 600 and 500
                        // give 1200.
                        int[] Zamena = Find_Zamena_Lines_LENGTH_CUT(Lines, WO, min_W, GAP, out check);

                        // Skips only the result that is the same two strips in the same order with
                        // no third strip.
                        if (CUT.Lines_index[i] != Zamena[0] || CUT.Lines_index[j] != Zamena[1] || Zamena[2] != -1)
                        {
                            //проверяем площади линий
                            int L1 = PANEL.Lines[i].W + PANEL.Lines[j].W;
                            long SQ1 = PANEL.Lines[i].Parts_Sq + PANEL.Lines[j].Parts_Sq;
                            int L2 = 0;
                            long SQ2 = 0;
                            for (int z=0; z<3; z++)
                            {
                                if (Zamena[z] != -1)
                                {                                 
                                    SQ2 = SQ2 + Lines[Zamena[z]].Parts_Sq;
                                    L2 = L2 + Lines[Zamena[z]].W;
                                }
                            }
                            // A swap must cover at least the width and at least the part area of
                            // the pair it replaces.
                            if (L2 >= L1 && SQ2 >= SQ1)
                            {
                                // The largest replacement area wins; on equal area, a replacement
                                // wider than the current best pair wins.
                                if (SQ2 > MAX_SQ || (SQ2 == MAX_SQ && (L2 - (PANEL.Lines[MAX_i].W + PANEL.Lines[MAX_j].W) > 0)))
                                {
                                    MAX_i = i;
                                    MAX_j = j;
                                    MAX_Z = Zamena;
                                    MAX_SQ = SQ2;
                                }
                            }

                        }
                        PANEL.Lines[i].onSheet = true;
                        PANEL.Lines[j].onSheet = true;

                    }
                }
                //-------------------------------------------------------------------
                if (MAX_i != -1 && MAX_j != -1)
                {
                    //Добавляем свободное место как GAP + длину первой строки + GAP + длину второй строки
                    Free_Space = Free_Space + GAP + PANEL.Lines[MAX_i].W + GAP + PANEL.Lines[MAX_j].W;
                    //Убираем строки из раскроя - списка и доп. проверки
                    Helper.Remove_Line(PANEL, PANEL.Lines[MAX_i]);
                    // Indexed at MAX_j - 1 to match the shift caused by the first removal, as for
                    // Lines_index below.
                    Helper.Remove_Line(PANEL, PANEL.Lines[MAX_j - 1]);
                    CUT.Lines_index.RemoveAt(MAX_i);
                    // Removing MAX_i first shifts later entries down by one. Since j always starts
                    // above i, the second strip now sits at MAX_j - 1.
                    CUT.Lines_index.RemoveAt(MAX_j - 1);
                    //Добавляем строки взамен из массива индексов
                    for (int z = 0; z < 3; z++)
                    {
                        if (MAX_Z[z] != -1)
                        {
                            Helper.Add_Line(PANEL, Lines[MAX_Z[z]]);
                            CUT.Lines_index.Add(MAX_Z[z]);
                            Lines[MAX_Z[z]].onSheet = true;
                            // Each added strip costs its width plus one GAP, the same accounting
                            // as in the first pass.
                            Free_Space = Free_Space - GAP - Lines[MAX_Z[z]].W;
                        }

                    }

                }
                else
                {
                    // A round with no qualifying swap ends the loop before the round limit.
                    EXIT = true;
                }
            }

            //Работа закончилась, детали строк, не попавших на раскрой, снова становятся свободными

            foreach (CutLine CL in Lines)
            {
                if (!CL.onSheet)
                {
                    // Parts of every collected strip were marked while the strips were gathered.
                    // Releasing the unused strips here returns those copies for later sheets.
                    Helper.SET_OFF_Parts_in_Line(parts, CL);
                }
            }

            // Puts the placed strips widest first, with equal widths ordered by larger part area.
            // A pair is never swapped when the later strip is an end panel. This exchange sort is
            // not stable.
            for (int i = 0; i < PANEL.Lines.Count-1; i++)
            {
                for (int j = i+1; j < PANEL.Lines.Count; j++)
                {
                    if (((PANEL.Lines[i].W < PANEL.Lines[j].W) ||
                        ((PANEL.Lines[i].W == PANEL.Lines[j].W) && 
                        (PANEL.Lines[i].Parts_Sq < PANEL.Lines[j].Parts_Sq))) && (!PANEL.Lines[j].isEndPanel))
                    {
                        CutLine c = PANEL.Lines[i];
                        PANEL.Lines[i] = PANEL.Lines[j];
                        PANEL.Lines[j] = c;
                    }
                }
            }

            for (int i=0; i< PANEL.Lines.Count; i++)
            {
                // Each placed strip is replaced by its rebuilt form, whether or not the rebuild
                // covers more part area.
                PANEL.Lines[i] = ReCalculateLine(PANEL.Lines[i], parts);
            }

            //Получаем раскрой и передаем его в основной класс.
            return CUT;
        }


        //Основные функции для касчета раскроя!


        private List<CutLine> Get_LinesList_LENGTH_CUT(List<CPart> parts, CutLine BasePanel, LW16 PARAMS)
        {

            // Start time in milliseconds since midnight, used by the time limit at the end of each
            // pass.
            double begin = DateTime.Now.TimeOfDay.TotalMilliseconds;

            List<CutLine> Lines = new List<CutLine>();                                                              //Список строк, которые удовлетворяют алгоритму, 
                                                                                                                    //которые далее будем перебирать, чтобы сделать наиболее эффективные из них

            int ID = -1;



            // Space is the strip length along which parts are laid, and Max_Space is the panel
            // width the candidates are stacked into. start_place_width tracks how much of that
            // width the candidates so far would leave.
            int Space = BasePanel.AvailableSpace.L;                                                                 //Длина и ширина основной полосы
            int Max_Space = BasePanel.AvailableSpace.W;


            int iters = 0;
            bool check = false;
            int start_place = Space;
            int start_place_width = Max_Space;
            

            //Пошла работа с подбором строк и добавлением их в список линий
            while (!check && iters < LINES_LIMIT)                                                                            
            {
                iters++;
                CutLine Main_LINE = null;
                CutLine Investigated_LINE = null;

                // The first part of each strip is the largest-area part under MAX_SQ. Otherwise it
                // comes from Find_WIDTH_part with TURN_ON false, which puts the shorter side
                // across for a turnable part that fits both ways.
                if (PARAMS.MAX_SQ)
                {
                    ID = Helper.FindMaxSqPart(parts, start_place, start_place_width);
                }
                else
                {
                    ID = Find_WIDTH_part(parts, start_place, start_place_width, false);
                }

                CutLine preLine = null;
                
                if (ID != -1)
                {
                    Main_LINE = MakeLine(BasePanel, parts, ID, PARAMS, CutDirection.VERT, out preLine);

                    if (PARAMS.TURN_ON)
                    {
                        int parts_i = ID;
                        // Decodes a turned reference: -i-2 maps back to i, so -5 gives part 3.
                        if (ID < -1) { parts_i = ID * -1 - 2; }

                        // The other orientation is tried only for a turnable part whose flipped
                        // size fits the remaining length and width. For a turned ID the flip is
                        // the part as given, with L along the strip; otherwise it is the part
                        // turned, with W along the strip.
                        if (parts[parts_i].Turn && ((ID < -1 && start_place >= parts[parts_i].L && start_place_width >= parts[parts_i].W) || (ID > -1 && start_place >= parts[parts_i].W && start_place_width >= parts[parts_i].L)))
                        {
                            // ID * -1 - 2 flips the code both ways: 3 becomes -5 and -5 becomes 3.
                            Investigated_LINE = MakeLine(BasePanel, parts, ID * -1 - 2, PARAMS, CutDirection.VERT, out preLine);
                        }

                        if (Main_LINE != null && Investigated_LINE != null)
                        {
                            // The other orientation wins only when its Filling is higher by at
                            // least 0.01, because the cast truncates toward zero. 0.80 against
                            // 0.805 gives -0.5, cast to 0, so the first strip is kept; against
                            // 0.82 it gives -2 and the strip is switched.
                            if ((int)((Main_LINE.Filling - Investigated_LINE.Filling) * 100) < 0)
                            {
                                Main_LINE = Investigated_LINE;
                            }
                        }
                    }
                }


                
                if (Main_LINE != null)
                {                    
                    // The kept strip's parts are marked so later strips draw only on the remaining
                    // copies.
                    Helper.SET_ON_Parts_in_Line(parts, Main_LINE);
                    Lines.Add(Main_LINE);
                    // Candidates are stacked across the width as if on one panel, each using its
                    // width plus GAP.
                    start_place_width = start_place_width - GAP - Main_LINE.W;
                    
                    // When nothing fits the leftover width, the width resets to a full panel and
                    // another virtual panel begins. If nothing fits even a full panel, collection
                    // ends.
                    if (!Helper.FastFindFirstPart(parts, start_place, start_place_width))
                    {
                        start_place = Space;
                        start_place_width = Max_Space;
                        if (!Helper.FastFindFirstPart(parts, start_place, start_place_width))
                        {
                            check = true;
                        }
                    }
                }
                else
                {
                    check = true;
                }

                // Stops once elapsed seconds exceed TIME_GET_LINES_LIMIT by at least 0.1, because
                // the difference is scaled by 10 and truncated.
                if ((int)(((DateTime.Now.TimeOfDay.TotalMilliseconds - begin) / 1000 - TIME_GET_LINES_LIMIT) * 10) > 0)
                {
                    check = true;
                }
            }
            return Lines;
        }
        /// <summary>
        /// Builds one candidate strip from the encoded part startPart. The strip is as long as
        /// BaseLine and as wide as the start part's across size. PreCut returns a copy of the strip
        /// taken before it is completed.
        /// </summary>
        private CutLine MakeLine(CutLine BaseLine, List<CPart> parts, int startPart, LW16 PARAMS, CutDirection Direction, out CutLine PreCut)
        {

            int id, ld, wd;
            //получаем размеры первой детали для добавления в строку
            Get_ID_LD_WD(parts, startPart, out id, out ld, out wd);
            CutLine LINE = new CutLine(BaseLine.L, wd, Helper.Get_Margins(BaseLine, false), Direction, false);

            // With SAME_MAX, the strip starts with copies of parts of the same across width,
            // picked by GetStartParts_for_Line_LENGTH_CUT. Otherwise only the start part is
            // placed, followed by parts that exactly match the free space's width.
            if (PARAMS.SAME_MAX)
            {
                int Min_L; int TotalParts_L;
                //Here we should form a LINE - we must make the list of parts with same width as the first one - WD. We should check the Minimal length 
                List<int> FixedWe = Get_Parts_with_FixWidth(parts, wd, LINE.W, PARAMS.TURN_ON, out Min_L, out TotalParts_L);
                
                // GetStartParts_for_Line_LENGTH_CUT removes the entries it picks from FixedWe.
                List<int> Start = GetStartParts_for_Line_LENGTH_CUT(parts, FixedWe, LINE.AvailableSpace.L, Min_L);

                for (int k=0; k< Start.Count; k++)
                {
                    Helper.Add_Part_to_Line(LINE, parts, Start[k], Direction);
                }
            }
            else
            {
                Helper.Add_Part_to_Line(LINE, parts, startPart, Direction);
                CutLine Smallest = Helper.Search_Smalest_Space(LINE, parts);

                if (Smallest != null)
                {
                    bool EXIT = false;
                    int s_id = -1;
                    while (!EXIT)
                    {
                        int max_l = Smallest.AvailableSpace.L; int max_w = Smallest.AvailableSpace.W;

                        // Each pass adds the largest-area unplaced part whose across size equals
                        // the free width and whose length fits. The loop ends when no such part is
                        // found.
                        s_id = Find_THE_SAME_WIDTH_part(parts, max_l, max_w, PARAMS.TURN_ON);

                        if (s_id != -1)
                        {
                            Helper.Add_Part_to_Line(LINE, parts, s_id, Direction);
                        }
                        else
                        {
                            EXIT = true;
                        }
                    }

                }

            }
            // The copy is taken before Continue_Line_LENGTH_CUT fills the remaining spaces.
            PreCut = Helper.CopyLine_WITHOUT_MARKS(LINE);
            Continue_Line_LENGTH_CUT(LINE, parts, PARAMS);
            // The strip's parts are released, so a candidate that is compared and then discarded
            // holds nothing. Get_LinesList_LENGTH_CUT marks the parts of the strip it keeps.
            Helper.SET_OFF_Parts_in_Line(parts, LINE);


            return LINE;
        }
        /// <summary>
        /// Fills a strip's free spaces until Search_Smalest_Space returns null. Each pass picks a
        /// part for the current smallest space, either the largest area under MAX_SQ or the widest
        /// fit.
        /// </summary>
        private void Continue_Line_LENGTH_CUT(CutLine LINE, List<CPart> parts, LW16 PARAMS)
        {
            int x;
            CutLine Smallest = Helper.Search_Smalest_Space(LINE, parts);
            while (Smallest != null)
            {
                int max_l = Smallest.AvailableSpace.L; int max_w = Smallest.AvailableSpace.W;


                if (PARAMS.MAX_SQ)
                {
                    x = Helper.FindMaxSqPart(parts, max_l, max_w);
                }
                else
                {
                    x = Find_WIDTH_part(parts, max_l, max_w, PARAMS.TURN_ON);
                }

                if (x != -1)
                {
                    if (PARAMS.OPTI_ON)
                    {
                        // With OPTI_ON the helper may propose a pair of parts for the space. A
                        // proposal whose first entry is -1 or equals x is ignored, and x is placed
                        // alone.
                        int[] Opti = Helper.Check_part_for_last_in_Line(parts, LINE, x);

                        if (x != Opti[0] && Opti[0] != -1)
                        {
                            Helper.Place_2_Parts_to_Line(Smallest, parts, Opti);
                        }
                        else
                        {
                            Helper.Add_Part_to_Line(Smallest, parts, x, CutDirection.VERT);
                        }
                    }
                    else
                    {
                        Helper.Add_Part_to_Line(Smallest, parts, x, CutDirection.VERT);
                    }

                }

                // A pass where no part was found adds nothing; the loop ends only on a null search
                // result.
                Smallest = Helper.Search_Smalest_Space(LINE, parts);
            }

        }
        /// <summary>
        /// Rebuilds a strip from scratch using its first part's width. It releases the strip's
        /// parts, restarts from available copies of that width, then fills the rest with OPTI on
        /// and turning off. The new strip is returned even when its part area is smaller; in that
        /// case only the log line differs.
        /// </summary>
        private CutLine ReCalculateLine(CutLine LINE, List<CPart> parts)
        {
            Debug.Log(">>ln Recalc " + (LINE.L / 10).ToString() + "X" + (LINE.W / 10).ToString());
            Helper.SET_OFF_Parts_in_Line(parts, LINE);
            // Positional flags in the same order Debug_Cut uses: SameMax off, MaxSq off, Opti on,
            // Turn off.
            LW16 PARAMS = new LW16(false, false, true, false);


            // Requires a strip with at least one part, since its first part fixes the across
            // width.
            int ID_part = LINE.Part_IDs[0];

            int id, ld, wd;
            //получаем размеры первой детали строки
            Get_ID_LD_WD(parts, ID_part, out id, out ld, out wd);
            // The new strip keeps the old strip's length, width, margins, direction and end-panel
            // flag.
            CutLine NewLINE = new CutLine(LINE.L, LINE.W, LINE.Margins, LINE.Direction, LINE.isEndPanel);


            // Parts are gathered with TURN_ON true, so they may match the width in either
            // orientation.
            int Min_L; int TotalParts_L;
            //Here we should form a LINE - we must make the list of parts with same width as the first one - WD. We should check the Minimal length 
            List<int> FixedWe = Get_Parts_with_FixWidth(parts, wd, LINE.W, true, out Min_L, out TotalParts_L);

            Debug.Log(">>ln FixLENGTH " + FixedWe.Count.ToString());
            Debug.Log(">>ln SPart " + (parts[id].L / 10).ToString() + "X" + (parts[id].W / 10).ToString() + " np = " + parts[id].Plased.ToString() + " " + parts[id].Qty.ToString() + " " + parts[id].Turn.ToString());
            Debug.Log(">! Space = " + NewLINE.AvailableSpace.L.ToString());


            List<int> Start = GetStartParts_for_Line_LENGTH_CUT(parts, FixedWe, NewLINE.AvailableSpace.L, Min_L);

            for (int k = 0; k < Start.Count; k++)
            {
                Helper.Add_Part_to_Line(NewLINE, parts, Start[k], LINE.Direction);
                Debug.Log(">>ln PlacePart " + (parts[id].L / 10).ToString() + "X" + (parts[id].W / 10).ToString() + " np = " + parts[id].Plased.ToString() + " " + parts[id].Qty.ToString() + " " + parts[id].Turn.ToString());
            }








            Continue_Line_LENGTH_CUT(NewLINE, parts, PARAMS);





            // Both branches only log, and NewLINE is returned in either case.
            if (LINE.Parts_Sq > NewLINE.Parts_Sq)
            {
                Debug.Log(">>ln REC " + LINE.W.ToString() + " XEP ");
            }
            else
            {
                Debug.Log(">>ln REC " + LINE.W.ToString() + " OU YE!");
            }



            return NewLINE;


        }

        //Для этого класса!!!

        //Метод поиска детали точно по ширине, при этом с наибольшей площадью
        private int Find_THE_SAME_WIDTH_part(List<CPart> parts, int LO, int WO, bool TURN_ON)
        {
            // Returns the encoded reference of the largest-area unplaced part whose across size
            // equals WO exactly and whose length fits within LO, or -1. On equal areas the earlier
            // part is kept, because the area test is strict.
            int ID = -1;
            long Max_sq = 0;
            for (int i = 0; i < parts.Count; i++)
            {
                if (parts[i].Plased < parts[i].Qty && parts[i].SQ > Max_sq)
                {
                    // Without TURN_ON, a turnable part is tried only with its shorter side across:
                    // 300 x 500 (L x W) is tried turned, as 500 long and 300 wide.
                    if (!TURN_ON)
                    {
                        if (!parts[i].Turn)
                        {
                            if (LO >= parts[i].L && WO == parts[i].W)
                            {
                                Max_sq = parts[i].SQ;
                                ID = i;
                            }
                        }
                        else if (parts[i].Turn)
                        {
                            if (parts[i].W > parts[i].L)
                            {
                                if (LO >= parts[i].W && WO == parts[i].L)
                                {
                                    Max_sq = parts[i].SQ;
                                    ID = i * -1 - 2;
                                }
                            }
                            else
                            {
                                if (LO >= parts[i].L && WO == parts[i].W)
                                {
                                    Max_sq = parts[i].SQ;
                                    ID = i;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With TURN_ON, the part as given is tried first, and the turned form only
                        // if that does not match.
                        if (LO >= parts[i].L && WO == parts[i].W)
                        {
                            Max_sq = parts[i].SQ;
                            ID = i;
                        }
                        else if (parts[i].Turn)
                        {
                            if (LO >= parts[i].W && WO == parts[i].L)
                            {
                                Max_sq = parts[i].SQ;
                                ID = i * -1 - 2;
                            }
                        }
                    }
                }
            }
            return ID;
        }
        //Метод поиска следующей детали для добавления ее в линию
        private int Find_WIDTH_part(List<CPart> parts, int LO, int WO, bool TURN_ON)
        {

            // Picks the unplaced part with the largest across size within LO by WO, breaking ties
            // by larger area. The result is an encoded reference, or -1 when nothing is chosen.
            int ID = -1;
            int MAX_L = 0;
            long MAX_sq = 0;

            for (int i = 0; i < parts.Count; i++)
            {
                if (parts[i].Plased < parts[i].Qty)
                {
                    if (!parts[i].Turn)
                    {
                        if (LO >= parts[i].L && WO >= parts[i].W)
                        {
                            if (parts[i].W > MAX_L)
                            {
                                MAX_sq = parts[i].SQ;
                                MAX_L = parts[i].W;
                                ID = i;
                            }
                            else if (parts[i].W == MAX_L && parts[i].SQ > MAX_sq)
                            {
                                MAX_sq = parts[i].SQ;
                                MAX_L = parts[i].W;
                                ID = i;
                            }
                        }
                    }
                    else if (parts[i].Turn)
                    {
                        int CL = 0;
                        // For a turnable part that fits both ways, TURN_ON puts the longer side
                        // across and otherwise the shorter side; if only one way fits, that way is
                        // used.
                        if (LO >= parts[i].L && WO >= parts[i].W && LO >= parts[i].W && WO >= parts[i].L)
                        {
                            if (TURN_ON)
                            {
                                if (parts[i].L >= parts[i].W)
                                {
                                    CL = parts[i].L;
                                }
                                else
                                {
                                    CL = parts[i].W;
                                }
                            }
                            else
                            {
                                if (parts[i].L >= parts[i].W)
                                {
                                    CL = parts[i].W;
                                }
                                else
                                {
                                    CL = parts[i].L;
                                }
                            }
                        }
                        else
                        {
                            if (LO >= parts[i].L && WO >= parts[i].W && (LO < parts[i].W || WO < parts[i].L))
                            {
                                CL = parts[i].W;
                            }
                            else if ((LO < parts[i].L || WO < parts[i].W) && LO >= parts[i].W && WO >= parts[i].L)
                            {
                                CL = parts[i].L;
                            }
                        }

                        // Example: LO 1000, WO 500, turnable part 400 x 300. Both ways fit, so
                        // TURN_ON gives 400 across, coded -i-2, and without TURN_ON it gives 300
                        // across, coded i.
                        if (CL > MAX_L)
                        {
                            MAX_sq = parts[i].SQ;
                            MAX_L = CL;
                            // An across size equal to W means the part as given; any other size
                            // means turned. A square part is therefore always coded as given.
                            if (parts[i].W == CL)
                            {
                                ID = i;
                            }
                            else
                            {
                                ID = i * -1 - 2;
                            }
                        }
                        else if (CL == MAX_L && parts[i].SQ > MAX_sq)
                        {
                            MAX_sq = parts[i].SQ;
                            MAX_L = CL;
                            if (parts[i].W == CL)
                            {
                                ID = i;
                            }
                            else
                            {
                                ID = i * -1 - 2;
                            }
                        }
                    }
                }
            }
            return ID;
        }
        //Метод для поиска строк, которые можно заменить
        private int[] Find_Zamena_Lines_LENGTH_CUT(List<CutLine> Lines, int WO, int Minimal_W, int GAP, out bool check)
        {
            // Looks among the strips not on the sheet for one, two or three, taken in list order p
            // < j < k, whose widths plus a GAP between each fit within WO. The largest total width
            // is kept; on equal totals, a combination with at least the current best's part area
            // replaces it, so later ones win ties. Returns indices into Lines with -1 for unused
            // slots, and sets check when any combination is found.
            int[] m_out = new int[3];
            m_out[0] = -1;
            m_out[1] = -1;
            m_out[2] = -1;
            check = false;
            // Example: WO 1000, GAP 4, free strips 600, 390 and 300, Minimal_W 300. 600 alone is
            // kept first, then 600+390 (6 left) with 990. 600+300 totals only 900, and no third
            // strip fits.
            int max_w = 0;
            //Первый проход. 
            for (int p = 0; p < Lines.Count; p++)
            {
                int LD1 = Lines[p].W;

                if ((!Lines[p].onSheet) && WO >= LD1)
                {
                    //Проверцем, попадает ли на ширину меньше одна (текущая) линия
                    if (LD1 > max_w)
                    {
                        m_out[0] = p;
                        m_out[1] = -1;
                        m_out[2] = -1;
                        max_w = LD1;
                        check = true;
                    }
                    else if (LD1 == max_w)
                    {
                        long b = 0;
                        for (int ii = 0; ii < 3; ii++)
                        {
                            if (m_out[ii] != -1)
                            {
                                b = b + Lines[m_out[ii]].Parts_Sq;
                            }
                        }

                        if (Lines[p].Parts_Sq >= b)
                        {
                            m_out[0] = p;
                            m_out[1] = -1;
                            m_out[2] = -1;
                            max_w = LD1;
                            check = true;
                        }

                    }
                    //Второй проход. 
                    if (WO - LD1 - GAP - Minimal_W >= 0)
                    {
                        // Pairs are tried only when, after the first strip and a GAP, there is
                        // room for at least the narrowest strip; triples are pruned the same way
                        // below.
                        for (int j = p + 1; j < Lines.Count; j++)
                        {
                            int LD2 = Lines[j].W;

                            if ((!Lines[j].onSheet) && WO >= LD2)
                            {
                                if (WO - LD1 - GAP - LD2 >= 0)
                                {
                                    if (LD1 + LD2 - max_w > 0)
                                    {
                                        m_out[0] = p;
                                        m_out[1] = j;
                                        m_out[2] = -1;
                                        max_w = LD1 + LD2;
                                        check = true;
                                    }
                                    else if (LD1 + LD2 - max_w == 0)
                                    {
                                        long b = 0;
                                        for (int ii = 0; ii < 3; ii++)
                                        {
                                            if (m_out[ii] != -1)
                                            {
                                                b = b + Lines[m_out[ii]].Parts_Sq;
                                            }
                                        }

                                        if ((Lines[p].Parts_Sq + Lines[j].Parts_Sq - b) >= 0)
                                        {
                                            m_out[0] = p;
                                            m_out[1] = j;
                                            m_out[2] = -1;
                                            max_w = LD1 + LD2;
                                            check = true;
                                        }
                                    }
                                }
                                //Третий проход.    
                                if (WO - LD1 - GAP - LD2 - GAP - Minimal_W >= 0)
                                {
                                    for (int k = j + 1; k < Lines.Count; k++)
                                    {
                                        int LD3 = Lines[k].W;
                                        if ((!Lines[k].onSheet) && WO >= LD3)
                                        {
                                            if (WO - LD1 - GAP - LD2 - GAP - LD3 >= 0)
                                            {
                                                if (LD1 + LD2 + LD3 - max_w > 0)
                                                {
                                                    m_out[0] = p;
                                                    m_out[1] = j;
                                                    m_out[2] = k;
                                                    max_w = LD1 + LD2 + LD3;
                                                    check = true;
                                                }
                                                else if (LD1 + LD2 + LD3 - max_w == 0)
                                                {
                                                    long b = 0;
                                                    for (int ii = 0; ii < 3; ii++)
                                                    {
                                                        if (m_out[ii] != -1)
                                                        {
                                                            b = b + Lines[m_out[ii]].Parts_Sq;
                                                        }
                                                    }

                                                    if ((Lines[p].Parts_Sq + Lines[j].Parts_Sq + Lines[k].Parts_Sq - b) >= 0)
                                                    {
                                                        m_out[0] = p;
                                                        m_out[1] = j;
                                                        m_out[2] = k;
                                                        max_w = LD1 + LD2 + LD3;
                                                        check = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return m_out;
        }
        // Метод для поиска запасных деталей для заполнения к строке раскроя
        private int[] Find_Zamena_PARTS_LENGTH_CUT(List<int> Fix, List<CPart> parts, int WO, int max_L, int Minimal_L, out bool check)
        {


            Debug.Log(">! FZP " + WO.ToString());

            // Works like Find_Zamena_Lines_LENGTH_CUT, but over the encoded parts in Fix, using
            // their lengths along the strip with blade width B between parts. max_L starts at the
            // length being replaced, so only strictly longer combinations are taken. Results are
            // positions in Fix, not part codes.
            int[] m_out = new int[3];
            m_out[0] = -1; m_out[1] = -1; m_out[2] = -1;
            check = false;
            int LD1; int LD2; int LD3;
            for (int i = 0; i < Fix.Count; i++)
            {
                if (Fix[i] > -1)
                {
                    LD1 = parts[Fix[i]].L;
                }
                else
                {
                    LD1 = parts[Fix[i] * -1 - 2].W;
                }

                // A single part is checked without a blade gap, while pairs and triples add one B
                // between each part.
                if (WO >= LD1)
                {
                    //Проверцем, попадает ли на длину одна (текущая) деталь
                    if (LD1 > max_L)
                    {
                        m_out[0] = i;
                        m_out[1] = -1;
                        m_out[2] = -1;
                        max_L = LD1;
                        check = true;
                    }
                    //Второй проход. Проверяем все комбинации для заполнения двух деталей
                    if (WO - LD1 - B - Minimal_L >= 0)
                    {
                        for (int j = i + 1; j < Fix.Count; j++)
                        {
                            if (Fix[j] > -1)
                            {
                                LD2 = parts[Fix[j]].L;
                            }
                            else
                            {
                                LD2 = parts[Fix[j] * -1 - 2].W;
                            }

                            if (WO - LD1 - B - LD2 >= 0)
                            {
                                if (LD1 + LD2 - max_L > 0)
                                {
                                    m_out[0] = i;
                                    m_out[1] = j;
                                    m_out[2] = -1;
                                    max_L = LD1 + LD2;
                                    check = true;
                                }
                            }
                            //Третий проход. 
                            if (WO - LD1 - B - LD2 - B - Minimal_L >= 0)
                            {
                                for (int k = j + 1; k < Fix.Count; k++)
                                {
                                    if (Fix[k] > -1)
                                    {
                                        LD3 = parts[Fix[k]].L;
                                    }
                                    else
                                    {
                                        LD3 = parts[Fix[k] * -1 - 2].W;
                                    }

                                    if (WO - LD1 - B - LD2 - B - LD3 >= 0)
                                    {
                                        Debug.Log(">< WO = " + (WO).ToString() + " - " + (LD1 + B + LD2 + B + LD3).ToString() + " = " + (WO - LD1 - B - LD2 - B - LD3).ToString());

                                        if (LD1 + LD2 + LD3 - max_L > 0)
                                        {
                                            m_out[0] = i;
                                            m_out[1] = j;
                                            m_out[2] = k;
                                            max_L = LD1 + LD2 + LD3;
                                            check = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            //-----------------------------------------------------------------------------------------------------------

            int l1 = 0; int l2 = 0; int l3 = 0;
            // Recomputes the chosen lengths only to log them against WO.
            if (m_out[0] != -1)
            {
                int ree1 = m_out[0];
                if (Fix[ree1] > -1)
                {
                    l1 = parts[Fix[ree1]].L;
                }
                else
                {
                    l1 = parts[Fix[ree1] * -1 - 2].W;
                }
                Debug.Log("l1 " + l1.ToString());
            }

            if (m_out[1] != -1)
            {
                int ree2 = m_out[1];
                if (Fix[ree2] > -1)
                {
                    l2 = parts[Fix[ree2]].L;
                }
                else
                {
                    l2 = parts[Fix[ree2] * -1 - 2].W;
                }
                Debug.Log("l2 " + l2.ToString());
            }

            if (m_out[2] != -1)
            {
                int ree3 = m_out[2];
                if (Fix[ree3] > -1)
                {
                    l3 = parts[Fix[ree3]].L;
                }
                else
                {
                    l3 = parts[Fix[ree3] * -1 - 2].W;
                }
                Debug.Log("l3 " + l3.ToString());
            }

            Debug.Log("WO = " + WO.ToString() + "  sum = " + (l1 + l2 + l3).ToString());




            return m_out;
        }

        //Метод для получения ID, L, W
        private void Get_ID_LD_WD(List<CPart> parts, int id, out int ID, out int LD, out int WD)
        {
            // Decodes a part reference into index, length along the strip and width across. i
            // gives L and W as given, -i-2 gives part i with W and L swapped, and -1 gives -1 for
            // all three.
            if (id > -1)
            {
                ID = id;
                LD = parts[id].L;
                WD = parts[id].W;
            }
            else if (id < -1)
            {
                ID = id * -1 - 2;
                LD = parts[ID].W;
                WD = parts[ID].L;
            }
            else
            {
                ID = -1;
                LD = -1;
                WD = -1;
            }
        }

        //Метод для получения списка деталей с одинаковой шириной
        private List<int> Get_Parts_with_FixWidth(List<CPart> parts, int W, int min_in, bool TURN_ON, out int Min_L, out int Total_Length)
        {
            // Lists one entry per unplaced copy (Qty - Plased) of each part whose across size
            // equals W, coded with its orientation. Total_Length sums their lengths along the
            // strip, and Min_L starts at min_in and can only be lowered.
            List<int> Fixed_List = new List<int>();
            Min_L = min_in;
            Total_Length = 0;
            for (int i = 0; i < parts.Count; i++)
            {
                CPart PT = parts[i];
                if (PT.Qty > PT.Plased)
                {
                    if (!TURN_ON)
                    {
                        int strA = PT.W;
                        if (!PT.Turn)
                        {
                            if (PT.W == W)
                            {
                                for (int j = 0; j < PT.Qty - PT.Plased; j++)
                                {
                                    Fixed_List.Add(i);
                                    Total_Length = Total_Length + PT.L;
                                }
                                if (Min_L > PT.L)
                                {
                                    Min_L = PT.L;
                                }

                            }
                        }
                        else if (PT.Turn)
                        {
                            // Without TURN_ON, a turnable part is laid with its shorter side
                            // across; check is true when that needs turning, because W > L.
                            bool check = false;
                            if (PT.W <= PT.L)
                            {
                                strA = PT.W;
                                check = false;
                            }
                            else
                            {
                                strA = PT.L;
                                check = true;
                            }


                            if (strA == W)
                            {

                                for (int j = 0; j < PT.Qty - PT.Plased; j++)
                                {
                                    if (check)
                                    {
                                        Fixed_List.Add(i * -1 - 2);
                                        Total_Length = Total_Length + PT.W;
                                    }
                                    else
                                    {
                                        Fixed_List.Add(i);

                                        Total_Length = Total_Length + PT.L;
                                    }
                                }
                                if (check)
                                {
                                    if (Min_L > PT.W)
                                    {
                                        Min_L = PT.W;
                                    }
                                    else if (Min_L > PT.L)
                                    {
                                        Min_L = PT.L;
                                    }

                                }

                            }
                        }

                    }
                    else
                    {
                        // With TURN_ON, a part matches as given when its W equals W, and otherwise
                        // matches turned when its L equals W.
                        if (PT.W == W)
                        {
                            for (int j = 0; j < PT.Qty - PT.Plased; j++)
                            {
                                Fixed_List.Add(i);
                                Total_Length = Total_Length + PT.L;
                            }

                            if (Min_L > PT.L)
                            {
                                Min_L = PT.L;
                            }
                        }
                        else if (PT.Turn)
                        {
                            if (PT.L == W)
                            {
                                for (int j = 0; j < PT.Qty - PT.Plased; j++)
                                {

                                    Fixed_List.Add(i * -1 - 2);
                                    Total_Length = Total_Length + PT.W;
                                }
                                if (Min_L > PT.W)
                                {
                                    Min_L = PT.W;
                                }
                            }
                        }
                    }
                    // Checked after a part's copies are added, so the list can pass the limit: at
                    // 25 entries, a part with 10 free copies brings it to 35 before the scan
                    // stops.
                    if (Fixed_List.Count > THE_SAME_PARTS_LIMIT)
                    {
                        i = parts.Count;
                    }
                }
            }
            return Fixed_List;
        }

        //Метод для получения списка деталей для начала вырезания строки длины
        private List<int> GetStartParts_for_Line_LENGTH_CUT(List<CPart> parts, List<int> FixWidth, int LineLength, int Minimal_L)
        {
            
           
            Debug.Log(">! SP LineLength = " + LineLength.ToString());


            // Chooses the parts that start a strip of length LineLength, removing them from
            // FixWidth. The choice is improved by part swaps, and the parts are returned longest
            // first.
            List<int> I_List = new List<int>();
            int Start_length = LineLength;
            // Greedy pass in list order, where each part that fits costs its length plus B.
            // Example: length 2800, B 4, parts 1200, 1000, 900, 500, Minimal_L 500. 1200 leaves
            // 1596, 1000 leaves 592, 900 is skipped, and 500 leaves 88, which is below 500 and
            // ends the pass.
            for (int i = 0; i < FixWidth.Count; i++)
            {
                int ID, LD, WD; Get_ID_LD_WD(parts, FixWidth[i], out ID, out LD, out WD);
                if (Start_length >= LD)
                {
                    Start_length = Start_length - LD - B;
                    I_List.Add(FixWidth[i]);
                    FixWidth.RemoveAt(i);
                    // i-- makes up for the removal so the next entry is not skipped.
                    i--;
                    if (Start_length < Minimal_L)
                    {
                        i = FixWidth.Count;
                    }
                }
            }

            Debug.Log(">! SP S Ostatok = " + Start_length.ToString());


            //Проверить длину оставшегося куска. Если она меньше минимального, то...

            bool check = false;
            int iters = 0;
            // Each round tries every pair of chosen parts and applies the best replacement found,
            // for up to PARTS_SORT_LIMIT rounds.
            while (!check && iters< PARTS_SORT_LIMIT)
            {
                iters++;
                int MAX_L = 0;
                bool isZamena = false;
                int MAX_i = -1;
                int MAX_j = -1;
                int MAX_l = 0;
                int MAX_r = 0;
                int[] Zamena = null;
                //Ищем в строке детали для замены 
                for (int i = 0; i < I_List.Count - 1; i++) //проходимся по всем линиям до предпоследней
                {
                    
                    for (int j = i + 1; j < I_List.Count; j++) //ищем строки, которые можно вынуть, чтобы заменить
                    {
                        // The pair is appended to FixWidth so the search may pick it again; both
                        // entries are popped off the end after the check.
                        FixWidth.Add(I_List[i]);
                        FixWidth.Add(I_List[j]);
                        int L_i;
                        if(I_List[i] > -1)
                        {
                            L_i = parts[I_List[i]].L;
                        } else
                        {
                            L_i = parts[I_List[i] * -1 - 2].W;
                        }
                        int L_j;
                        if (I_List[j] > -1)
                        {
                            L_j = parts[I_List[j]].L;
                        }
                        else
                        {
                            L_j = parts[I_List[j] * -1 - 2].W;
                        }


                        // LO is the length the pair would free: the leftover plus each part's
                        // length and its B.
                        int LO = Start_length + B + L_i + B + L_j;
                        Debug.Log(">! LO = " + LO.ToString() + "  startL = " + Start_length.ToString());

                        //делаем проверку
                        int[] Zam = Find_Zamena_PARTS_LENGTH_CUT(FixWidth, parts, LO, L_i + L_j, Minimal_L, out isZamena);
                        if (isZamena)
                        {
                            //проверяем длину одной со всеми возможными другими
                            int summa = 0;
                            for (int z = 0; z < Zam.Length; z++)
                            {
                                if (Zam[z] != -1)
                                {
                                    int ID, LD, WD; Get_ID_LD_WD(parts, FixWidth[Zam[z]], out ID, out LD, out WD);
                                    // The score adds B plus length for each replacement part, and
                                    // the highest score over all pairs wins.
                                    summa = summa + B + LD;
                                }
                            }
                            if (summa > MAX_L)
                            {
                                MAX_i = i;
                                MAX_j = j;
                                MAX_l = L_i;
                                MAX_r = L_j;
                                Zamena = Zam;
                                MAX_L = summa;
                            }
                        }
                        FixWidth.RemoveAt(FixWidth.Count - 1);
                        FixWidth.RemoveAt(FixWidth.Count - 1);
                    }
                }
                //-------------------------------------------------------------------
                if (MAX_i != -1 && MAX_j != -1)
                {
                    //Добавляем свободное место как B + длину первой детали + B + длину второй детали

                    FixWidth.Add(I_List[MAX_i]);
                    FixWidth.Add(I_List[MAX_j]);
                    
                    I_List.RemoveAt(MAX_i);
                    // MAX_j - 1 because removing MAX_i shifted the later entries down.
                    I_List.RemoveAt(MAX_j - 1);
                    Start_length = Start_length + B + MAX_l + B + MAX_r;

                    Debug.Log(">!1 start_L " + Start_length.ToString());
                    
                    for (int z = 0; z < Zamena.Length; z++)
                    {
                        if (Zamena[z] != -1)
                        {
                            // Zamena holds positions in FixWidth. The list again ends with the
                            // same two appended parts in the same order, so those positions match
                            // the list the search ran on.
                            I_List.Add(FixWidth[Zamena[z]]);

                            int ID, LD, WD; Get_ID_LD_WD(parts, FixWidth[Zamena[z]], out ID, out LD, out WD);
                            Start_length = Start_length - B - LD;
                            if(Start_length < 0)
                            {
                                Debug.Log(">!1 start_L " + Start_length.ToString());
                            }
                        }

                    }


                    int bbb = 0;
                    for (int z = 0; z < Zamena.Length; z++)
                    {
                        if (Zamena[z] != -1)
                        {
                            // Positions are removed in ascending order, which the search
                            // guarantees (i < j < k), and bbb offsets each one for the entries
                            // already removed.
                            FixWidth.RemoveAt(Zamena[z] - bbb);
                            bbb++;
                        }

                    }

                }
                else
                {
                    check = true;
                }
            }


            // Sorts the chosen parts by length along the strip, longest first. The second out
            // value of Get_ID_LD_WD is that length, so L2 belongs to entry i and W2 to entry j.
            for (int i = 0; i < I_List.Count - 1; i++)
            {
                for (int j = i + 1; j < I_List.Count; j++)
                {
                    int L1, L2, W1, W2;
                    Get_ID_LD_WD(parts, I_List[i], out L1, out L2, out W1);
                    Get_ID_LD_WD(parts, I_List[j], out L1, out W2, out W1);
                    if (W2 > L2)
                    {
                        int c = I_List[i];
                        I_List[i] = I_List[j];
                        I_List[j] = c;
                    }
                }
            }

            Debug.Log(">! SP F Ostatok = " + Start_length.ToString());


            return I_List;
        }





        //------------------------------Функция для конвертирования заявки в раскрои и получения их количества-----------
        public List<CutSheet> Debug_Cut(Order o, bool SameMax, bool MaxSq, bool Opti_on, bool Turn_On)
        {
            // Turns an order into sheets. It converts the order's parts, builds cut parameters
            // from the order's sheet size, blade and equal padding on all four sides, and requests
            // sheets while any part still fits an empty sheet. The finished sheets are written
            // back to the order.
            if (Helper == null)
            {
                Helper = new CutHelper(o.parameters.Blade_U);
            }
            List<CPart> parts = Helper.ConvertParts_to_CParts(o);

            int L = o.parameters.ListLength_U;
            int W = o.parameters.ListWidth_U;

            List<CutSheet> SHEETS = new List<CutSheet>();

            //Аналогично заполним параметры из заявки, также в класс доп. параметров заполним информацию из дебаг кнопок
            CutParameters CutParams = new CutParameters(o.parameters.ListLength_U, o.parameters.ListWidth_U, o.parameters.Blade_U, new UMargins(o.parameters.Padding_U, o.parameters.Padding_U, o.parameters.Padding_U, o.parameters.Padding_U), CutAlgoritm.LENGTH);

            // Flags in the order SameMax, MaxSq, Opti, Turn.
            LW16 PARAMS = new LW16(SameMax, MaxSq, Opti_on, Turn_On);

            //Запускаем цикл. Он будет крутиться до тех пор, пока не закончатся детали в фунции проверки
            int r = 1;
            // Each sheet marks the parts it uses, so this check eventually fails once every
            // remaining part is too large or placed.
            while (Helper.FastFindFirstPart(parts, L, W))
            {
                //Мы попадаем в функцию получения раскроя,выполняем расчет и передаем раскрой в SHEETS
                list++;
                CutSheet CS = GetCutSheet(parts, CutParams, PARAMS);
                // A sheet without strips ends the loop, since requesting another sheet would place
                // nothing more.
                if (CS.BasePanel.Lines.Count == 0)
                {
                    break;
                }
               
                SHEETS.Add(CS);
                r++;
            }

            Helper.Write_Sheets_to_Order(o, SHEETS, parts);

            return SHEETS;
        }
    }
}
