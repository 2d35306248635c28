/*
 * Builds a CutData of CutSheets for an order from panels that already have positions on a sheet,
 * with two parallel paths. The constructor turns ord's placed part coordinates and its snips into
 * mPanel lists; GetCutData() counts sheets, PrepareData4Sheet moves each sheet's panels out of
 * those lists, and GetCutSheet finds the panel at the margin corner and picks a first cut
 * direction. GetCutData(Order) does the same over OldModel.ChPart lists from Sk_Utils. B, GAP, P
 * and ALG are set per call and read by the crossing checks, and FindPart/FindSnip depend on
 * active_list and active_n_list set beforehand.
 */
using GarneNo.Core.Cut;
using OldModel_temp;
using CutDirection = OldModel_temp.CutDirection;
using System.Collections.Generic;
using UnityEngine;

namespace GarneNo.Core.Utils
{
    /// <summary>
    /// One placed rectangle on a sheet, either a part or a snip (isPart). L and W are its size as
    /// laid out, already swapped for turned parts, and X/Y is its corner on the sheet.
    /// </summary>
    public class mPanel
    {
        /// <summary>
        /// For parts this is the index into ord.Parts, so every placed copy of one part shares the
        /// same ID; for snips it is the index into ord.NSnips.
        /// </summary>
        public int ID;
        public int L;
        public int W;
        public int X;
        public int Y;
        /// <summary>
        /// List and nList together select the sheet; FindPart, FindSnip and PrepareData4Sheet match
        /// a panel only when both equal the active pair.
        /// </summary>
        public int List;
        public int nList;
        public bool Turned;
        public bool isPart;

        public mPanel(int id, int l, int w, int list, int nlist, int x, int y, bool turned, bool ispart)
        {
            ID = id;
            L = l;
            W = w;
            List = list;
            nList = nlist;
            X = x;
            Y = y;
            Turned = turned;
            isPart = ispart;
        }
    }

    /// <summary>
    /// Holds per-order panel lists and per-call cutting settings, so one instance serves one order
    /// and its methods share state through fields.
    /// </summary>
    public class SCT_Analyzer
    {
        #region [ПЕРЕМЕННЫЕ]
        private Order ord;
        /// <summary>
        /// Starts at -1; GetCutData() also passes -1 as nlist, so only panels whose nList is -1 are
        /// picked up by that path.
        /// </summary>
        private int active_n_list = -1;
        private int active_list;
        /// <summary>
        /// Filled once in the constructor and drained by PrepareData4Sheet as each sheet claims its
        /// panels.
        /// </summary>
        private List<mPanel> AllParts; //Список всех деталей

        private List<mPanel> AllSnips; //Список всех обрезков
        private int P; //Отступ

        private int B; //Толщина пилы
        /// <summary>
        /// Clearance used by the crossing checks when their gap flag is set: equals B unless the
        /// parameters enable Sable, in which case it is Sable_Size.
        /// </summary>
        private int GAP;
        /// <summary>
        /// Set from parameters.Algoritm by either GetCutData; values other than 1, 2 or 3 leave
        /// whatever value it already held.
        /// </summary>
        private CutAlgoritm ALG; //Применяемый алгоритм
        private CutDirection HORZ = CutDirection.HORZ; //Направление первого рапила панели
        private CutDirection VERT = CutDirection.VERT; //Направление первого рапила панели

        /// <summary>
        /// Built from the blade width and used by CreateLine to derive margins for new cut lines.
        /// </summary>
        private CutHelper Helper;

        //**************************Переменные для раскроя******************************************

        private Order o;
        private string folder;

        private List<int> SnipsIDs; //Индексы обрезков

        private List<List<int>> SnipsQty; //Количество их использования

        /// <summary>
        /// Nested as snip index, then active sheet, then part index.
        /// </summary>
        private List<List<List<OldModel.ChPart>>> SnipsParts; //Ид обрезка, Активный лист, Индекс детали

        private List<List<List<OldModel.ChPart>>> SnipsSnips; //Ид обрезка, Активный лист, Индекс обрезка

        /// <summary>
        /// One inner list per checked sheet, in the same order as CheckedQty and CheckedSnips.
        /// </summary>
        private List<List<OldModel.ChPart>> CheckedParts; //Активный лист, Индекс детали + расположение

        private List<List<OldModel.ChPart>> CheckedSnips; //Активный лист, Индекс детали + расположение

        private List<int> CheckedQty;
        #endregion

        //*****************************PUBLIC METHODS***********************************************

        #region [ПУБЛИЧНЫЕ МЕТОДЫ]
        public SCT_Analyzer(Order order)
        {
            // Flattening happens here so the sheet-by-sheet path can move panels out of AllParts
            // and AllSnips without touching the order.
            ord = order;
            AllParts = new List<mPanel>();
            AllSnips = new List<mPanel>();
            Helper = new CutHelper(ord.parameters.Blade_U);

            for (int p = 0; p < ord.Parts.Count; p++)
            {
                Part part = ord.Parts[p];
                for (int c = 0; c < part.Coords.Count; c++)
                {
                    Coord coord = part.Coords[c];
                    // Coordinates that are not on a sheet produce no mPanel.
                    if (coord.onList)
                    {
                        int L = part.Length_U;
                        int W = part.Width_U;
                        // A turned placement swaps length and width, so L and W describe the
                        // rectangle as it lies on the sheet; for example a 600 by 400 part turned
                        // becomes L = 400, W = 600.
                        if (coord.isTurn)
                        {
                            L = part.Width_U;
                            W = part.Length_U;
                        }
                        AllParts.Add(new mPanel(p, L, W, coord.list, coord.nlist, coord.X, coord.Y, coord.isTurn, true));
                    }
                }
            }
            for (int n = 0; n < ord.NSnips.Count; n++)
            {
                Snip snip = ord.NSnips[n];
                // Snips are never turned and keep their own length and width.
                AllSnips.Add(new mPanel(n, snip.Length_U, snip.Width_U, snip.list, snip.nlist, snip.X, snip.Y, false, false));
            }
        }

        private List<Part> parts { get { return o.Parts; } }

        public CutData GetCutData(Order order)
        {
            CutData d = new CutData();
            o = order;

            // Fills the three Checked collections in parallel; the loop below reads
            // CheckedParts[i] and CheckedSnips[i] for each index of CheckedQty, so they must have
            // at least as many entries.
            Sk_Utils.GetCheckedSheets(o, true, out CheckedQty, out CheckedParts, out CheckedSnips);
            switch (o.parameters.Algoritm)
            {
                case 1:
                    ALG = CutAlgoritm.LENGTH;
                    break;
                case 2:
                    ALG = CutAlgoritm.WIDTH;
                    break;
                case 3:
                    ALG = CutAlgoritm.OPTIMAL;
                    break;
            }
            CutParameters CPars = new CutParameters(
                                                o.parameters.ListLength_U,
                                                o.parameters.ListWidth_U,
                                                o.parameters.Blade_U,
                                                new UMargins(ord.parameters.Padding_U),
                                                ALG);

            for (int i = 0; i < CheckedQty.Count; i++)
            {
                // One CutSheet per checked sheet, each built from that sheet's parts and snips.
                d.Sheets.Add(Get_Sheet(CPars,
                                        CheckedParts[i],
                                        CheckedSnips[i]));
            }

            return d;
        }

        public CutSheet Get_Sheet(CutParameters CutParams, List<OldModel.ChPart> chParts, List<OldModel.ChPart> chSnips)
        {
            // B, GAP and P are written to fields here because the crossing checks read them rather
            // than taking them as arguments.
            CutSheet sheet = new CutSheet(CutParams);
            B = CutParams.B;
            GAP = B;
            if (CutParams.Sable) { GAP = CutParams.Sable_Size; }
            P = CutParams.Margins.L1;//Отступ от начала листа
            // The first panel is looked up exactly at the margin corner, for example (10, 10) when
            // L1 is 10; if nothing sits there the sheet is returned as first built.
            Vector2Int mp = new Vector2Int(P, P);
            OldModel.ChPart _mPanel = Get_Panel(mp, chParts, chSnips);
            if (_mPanel != null)
            {
                CutDirection direction = Get_CutDirection(_mPanel, true, chParts, chSnips, out bool possible);
                if (possible)
                {
                    // When the chosen direction equals the base panel's direction, the algorithm
                    // is forced to LENGTH for VERT or WIDTH for HORZ and the sheet is rebuilt with
                    // those parameters.
                    if (direction == sheet.BasePanel.Direction)
                    {
                        if (direction == VERT)
                        {
                            CutParams.ALG = CutAlgoritm.LENGTH;
                        }
                        else
                        {
                            CutParams.ALG = CutAlgoritm.WIDTH;
                        }
                        sheet = new CutSheet(CutParams);
                    }
                    bool RIDER = false;
                    do
                    {
                        RIDER = true;
                    } while (!RIDER);//Цикл нарезки
                }
            }

            return sheet;
        }
        #endregion
        //*****************************PUBLIC METHODS***********************************************

        //********************************PRIVATE METHOD****************************************

        private OldModel.ChPart Get_Panel(Vector2Int pos, List<OldModel.ChPart> PartsList, List<OldModel.ChPart> SnipsList)
        {
            // Parts take priority: a snip is returned only when no part has its corner at pos.
            OldModel.ChPart panel = Find_Part(pos, PartsList);
            if (panel == null)
            {
                panel = Find_Snip(pos, SnipsList);
            }
            return panel;
        }

        private OldModel.ChPart Find_Part(Vector2Int pos, List<OldModel.ChPart> PartsList)
        {
            OldModel.ChPart oldChPart = null;
            {
                int i = 0;
                // Returns the first entry whose corner equals pos exactly; setting i to Count ends
                // the loop, and null means no match.
                for (int listCount = PartsList.Count; i < listCount; i++)
                {
                    if (PartsList[i].X == pos.x && PartsList[i].Y == pos.y)
                    {
                        oldChPart = PartsList[i];
                        i = PartsList.Count;
                    }
                }
            }
            return oldChPart;
        }

        private OldModel.ChPart Find_Snip(Vector2Int pos, List<OldModel.ChPart> SnipsList)
        {
            OldModel.ChPart oldChPart = null;
            {
                int i = 0;
                for (int listCount = SnipsList.Count; i < listCount; i++)
                {
                    if (SnipsList[i].X == pos.x && SnipsList[i].Y == pos.y)
                    {
                        oldChPart = SnipsList[i];
                        i = SnipsList.Count;
                    }
                }
            }
            return oldChPart;
        }

        private CutDirection Get_CutDirection(OldModel.ChPart panel, bool gap, List<OldModel.ChPart> PartsList, List<OldModel.ChPart> SnipsList, out bool possible)
        {
            // "all" receives the check along Y (bottom edges) and "vert" the check along X (right
            // edges); the table below combines the two.
            Crossing all = CrossCheck_VERT(panel, gap, PartsList, SnipsList);
            Crossing vert = CrossCheck_LINE_HORZ(panel, gap, PartsList, SnipsList);
            CutDirection result = CutDirection.VERT;
            // Starts as VERT and possible; VERT stays the answer for unmatched cases.
            possible = true;

            switch (all)
            {
                case Crossing.NO_CROSSING:
                    switch (vert)
                    {
                        case Crossing.NO_CROSSING:
                            // Neither check crosses anything, so the algorithm decides: LENGTH,
                            // LITE_LENGTH and OPTIMAL give VERT, anything else HORZ.
                            if (ALG == CutAlgoritm.LENGTH || ALG == CutAlgoritm.LITE_LENGTH || ALG == CutAlgoritm.OPTIMAL)
                            {
                                result = VERT;
                            }
                            else
                            {
                                result = HORZ;
                            }
                            break;
                        case Crossing.PARTS_CROSSING:
                            result = VERT;
                            break;
                        case Crossing.SNIPS_CROSSING:
                            result = VERT;
                            break;
                        default:
                            break;
                    }
                    break;
                case Crossing.PARTS_CROSSING:
                    switch (vert)
                    {
                        case Crossing.NO_CROSSING:
                            result = HORZ;
                            break;
                        case Crossing.PARTS_CROSSING:
                            // Parts cross in both checks, so no direction is possible; callers
                            // skip cutting when possible is false, and result still reads VERT.
                            possible = false;
                            break;
                        case Crossing.SNIPS_CROSSING:
                            result = HORZ;
                            break;
                        default:
                            break;
                    }
                    break;
                case Crossing.SNIPS_CROSSING:
                    switch (vert)
                    {
                        case Crossing.NO_CROSSING:
                            result = HORZ;
                            break;
                        case Crossing.PARTS_CROSSING:
                            result = VERT;
                            break;
                        case Crossing.SNIPS_CROSSING:
                            // Snips cross in both checks, so the same algorithm preference as the
                            // no-crossing case applies.
                            if (ALG == CutAlgoritm.LENGTH || ALG == CutAlgoritm.LITE_LENGTH || ALG == CutAlgoritm.OPTIMAL)
                            {
                                result = VERT;
                            }
                            else
                            {
                                result = HORZ;
                            }
                            break;
                        default:
                            break;
                    }
                    break;
            }

            return result;
        }

        private Crossing CrossCheck_VERT(OldModel.ChPart panel, bool gap, List<OldModel.ChPart> PartsList, List<OldModel.ChPart> SnipsList)
        {
            // BB is the clearance added to the panel's edge: GAP when gap is true, otherwise the
            // plain blade width B.
            int BB = B;
            if (gap)
            {
                BB = GAP;
            }

            Crossing result = Crossing.NO_CROSSING;
            // end is the panel's bottom edge; only panels strictly to the right (greater X) and
            // not above (Y at or below the panel's Y) are compared.
            int end = panel.Y + panel.W;
            int i = 0;
            for (int count = PartsList.Count; i < count; i++)
            {
                if (panel.X < PartsList[i].X && panel.Y <= PartsList[i].Y)
                {
                    int begin2 = PartsList[i].Y;
                    int end2 = begin2 + PartsList[i].W;
                    // Crossing when end lies strictly inside the other panel's Y span or end plus
                    // BB passes its top. Example: Y = 10, W = 100 gives end = 110; with BB = 4
                    // another panel starting at Y = 112 crosses (114 > 112), one at Y = 200 does
                    // not.
                    if (((end > begin2 && end < end2) || end + BB > begin2))
                    {
                        result = Crossing.PARTS_CROSSING;
                    }
                }
            }

            // Snips are examined only when no part crossed, so a part crossing always wins over a
            // snip crossing.
            if (result == Crossing.NO_CROSSING)
            {
                int j = 0;
                for (int count2 = SnipsList.Count; j < count2; j++)
                {
                    if (panel.X < SnipsList[j].X && panel.Y <= SnipsList[j].Y)
                    {
                        int begin3 = SnipsList[j].Y;
                        int end3 = begin3 + SnipsList[j].W;
                        if (((end > begin3 && end < end3) || end + BB > begin3))
                        {
                            result = Crossing.SNIPS_CROSSING;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same test as CrossCheck_VERT but along X: compares the panel's right edge X + L with the
        /// X span of each panel to the right and not above it.
        /// </summary>
        private Crossing CrossCheck_LINE_HORZ(OldModel.ChPart panel, bool gap, List<OldModel.ChPart> PartsList, List<OldModel.ChPart> SnipsList)
        {
            int BB = B;
            if (gap)
            {
                BB = GAP;
            }

            Crossing result = Crossing.NO_CROSSING;
            int end = panel.X + panel.L;
            int i = 0;
            for (int count = PartsList.Count; i < count; i++)
            {
                if (panel.X < PartsList[i].X && panel.Y <= PartsList[i].Y)
                {
                    int begin2 = PartsList[i].X;
                    int end2 = begin2 + PartsList[i].L;
                    if (((end > begin2 && end < end2) || end + BB > begin2))
                    {
                        result = Crossing.PARTS_CROSSING;
                    }
                }
            }

            if (result == Crossing.NO_CROSSING)
            {
                int j = 0;
                for (int num = SnipsList.Count; j < num; j++)
                {
                    if (panel.X < SnipsList[j].X && panel.Y <= SnipsList[j].Y)
                    {
                        int begin3 = SnipsList[j].X;
                        int end3 = begin3 + SnipsList[j].L;
                        if (((end > begin3 && end < end3) || end + BB > begin3))
                        {
                            result = Crossing.SNIPS_CROSSING;
                        }
                    }
                }
            }

            return result;
        }
        //********************************PRIVATE METHOD^****************************************

        //**************************************************************************************
        //*******************************-NEW ALGORITM-*****************************************
        //**************************************************************************************
        #region [НОВЫЕ ПРИВАТНЫЕ МЕТОДЫ]

        #region J1
        public CutData GetCutData()
        {
            CutData d = new CutData();

            // Sheets are numbered from 1 up to the highest list value found; with no parts this is
            // 0 and the result has no sheets.
            int sheets = GetSheetsCount();
            switch (ord.parameters.Algoritm)
            {
                case 1:
                    ALG = CutAlgoritm.LENGTH;
                    break;
                case 2:
                    ALG = CutAlgoritm.WIDTH;
                    break;
                case 3:
                    ALG = CutAlgoritm.OPTIMAL;
                    break;
            }
            CutParameters CPars = new CutParameters(ord.parameters.ListLength_U,
                                                    ord.parameters.ListWidth_U,
                                                    ord.parameters.Blade_U,
                                                    new UMargins(ord.parameters.Padding_U),
                                                    ALG);
            // Each sheet is built with nlist -1 and with the same CPars instance.
            for (int i = 1; i <= sheets; i++)
            {
                d.Sheets.Add(GetCutSheet(CPars, i, -1));
            }

            return d;
        }

        private int GetSheetsCount()
        {
            // Takes the largest list value over every coordinate, including ones not on a sheet;
            // lists 1, 3 and 2 give 3.
            int all = 0;
            if (ord.Parts != null && ord.Parts.Count > 0)
            {
                for (int p = 0; p < ord.Parts.Count; p++)
                {
                    for (int c = 0; c < ord.Parts[p].Coords.Count; c++)
                    {
                        if (ord.Parts[p].Coords[c].list > all)
                        {
                            all = ord.Parts[p].Coords[c].list;
                        }
                    }
                }
            }
            return all;
        }

        private CutSheet GetCutSheet(CutParameters cutParams, int list, int nlist)
        {
            // Same steps as Get_Sheet, but over mPanel lists selected by list and nlist rather
            // than lists passed in.
            CutSheet sheet = new CutSheet(cutParams);
            B = cutParams.B;
            GAP = B;
            if (cutParams.Sable) { GAP = cutParams.Sable_Size; }
            P = cutParams.Margins.L1;//Отступ от начала листа
            Vector2Int mp = new Vector2Int(P, P);

            List<mPanel> PartsList, SnipsList;
            // Must run before GetPanel, because it sets active_list and active_n_list that
            // FindPart and FindSnip filter on.
            PrepareData4Sheet(list, nlist, out PartsList, out SnipsList);
            mPanel _mPanel = GetPanel(mp, PartsList, SnipsList);

            if (_mPanel != null)
            {
                CutDirection direction = GetCutDirection(_mPanel, true, PartsList, SnipsList, out bool possible);
                if (possible)
                {
                    if (direction == sheet.BasePanel.Direction)
                    {
                        if (direction == CutDirection.VERT)
                        {
                            cutParams.ALG = CutAlgoritm.LENGTH;
                        }
                        else
                        {
                            cutParams.ALG = CutAlgoritm.WIDTH;
                        }
                        sheet = new CutSheet(cutParams);
                    }
                    bool RIDER = false;
                    do
                    {
                        RIDER = true;
                    } while (!RIDER);//Цикл нарезки
                }
            }

            return sheet;
        }

        private CutLine CreateLine(mPanel startPanel, CutDirection dir, CutLine parent, List<mPanel> PartsList, List<mPanel> SnipsList)
        {
            CutLine newLine;
            // A line cut in its parent's direction needs an intermediate parent: a new line over
            // the parent's rest with the perpendicular direction dir3.
            if (dir == parent.Direction)
            {
                CutDirection dir3 = CutDirection.VERT;
                if (parent.Direction == CutDirection.VERT)
                {
                    dir3 = CutDirection.HORZ;
                }
                parent = new CutLine(parent.Rest.L, parent.Rest.W, Helper.Get_Margins(parent, true), dir3, true);
            }
            // A HORZ line spans the parent's rest length and the start panel's width; a VERT line
            // takes the start panel's length and the parent's rest width.
            int l = parent.Rest.L;
            int w = startPanel.W;
            if (dir == CutDirection.VERT)
            {
                l = startPanel.L;
                w = parent.Rest.W;
            }
            newLine = new CutLine(l, w, Helper.Get_Margins(parent, false), dir, false);
            // Parts and snips inside the new line's space are taken out of both lists so later
            // lines cannot claim them again.
            GetmPanels(startPanel.X, startPanel.Y, newLine, PartsList);
            GetmPanels(startPanel.X, startPanel.Y, newLine, SnipsList);

            return newLine;
        }

        private List<mPanel> GetmPanels(int x, int y, CutLine line, List<mPanel> Panels)
        {
            List<mPanel> NP = new List<mPanel>();
            // The line's available space is anchored at (x, y); for x = 10, y = 10 and space 500
            // by 200 the bounds are 510 and 210.
            int bigX = x + line.AvailableSpace.L;
            int bigY = y + line.AvailableSpace.W;
            for (int i = 0; i < Panels.Count; i++)
            {
                mPanel currP = Panels[i];
                int bigpX = currP.X + currP.L;
                int bigpY = currP.Y + currP.W;
                // A panel qualifies only if it lies wholly inside the bounds; at X = 10, Y = 50, L
                // = 300, W = 100 its far corner (310, 150) fits.
                if (currP.X >= x && currP.Y >= y && bigpX <= bigX && bigpY <= bigY)
                {
                    NP.Add(Panels[i]);
                    Panels.RemoveAt(i);
                    // Stepping i back after RemoveAt keeps the element that shifted into slot i
                    // from being skipped.
                    i--;
                }
            }
            return NP;
        }

        private mPanel FindPart(Vector2Int pos, List<mPanel> PartsList)
        {
            mPanel oldChPart = null;
            {
                int i = 0;
                for (int listCount = PartsList.Count; i < listCount; i++)
                {
                    // Besides the exact corner, the panel must belong to the active list and nList
                    // set by PrepareData4Sheet.
                    if (PartsList[i].List == active_list && PartsList[i].nList == active_n_list &&
                        PartsList[i].X == pos.x && PartsList[i].Y == pos.y)
                    {
                        oldChPart = PartsList[i];
                        i = PartsList.Count;
                    }
                }
            }
            return oldChPart;
        }

        private mPanel FindSnip(Vector2Int pos, List<mPanel> SnipsList)
        {
            mPanel oldChPart = null;
            {
                int i = 0;
                for (int listCount = SnipsList.Count; i < listCount; i++)
                {
                    if (SnipsList[i].List == active_list && SnipsList[i].nList == active_n_list &&
                        SnipsList[i].X == pos.x && SnipsList[i].Y == pos.y)
                    {
                        oldChPart = SnipsList[i];
                        i = SnipsList.Count;
                    }
                }
            }
            return oldChPart;
        }

        private mPanel GetPanel(Vector2Int pos, List<mPanel> PartsList, List<mPanel> SnipsList)
        {
            // Parts take priority over snips at the same corner, as in Get_Panel.
            mPanel panel = FindPart(pos, PartsList);
            if (panel == null)
            {
                panel = FindSnip(pos, SnipsList);
            }
            return panel;
        }

        private Crossing CrossCheck_LINE_VERT(mPanel panel, bool gap, List<mPanel> PartsList, List<mPanel> SnipsList)
        {
            int BB = B;
            if (gap)
            {
                BB = GAP;
            }

            Crossing result = Crossing.NO_CROSSING;
            // Same Y-direction test as CrossCheck_VERT, here over mPanel lists.
            int end = panel.Y + panel.W;
            int i = 0;
            for (int count = PartsList.Count; i < count; i++)
            {
                if (panel.X < PartsList[i].X && panel.Y <= PartsList[i].Y)
                {
                    int begin2 = PartsList[i].Y;
                    int end2 = begin2 + PartsList[i].W;
                    if (((end > begin2 && end < end2) || end + BB > begin2))
                    {
                        result = Crossing.PARTS_CROSSING;
                    }
                }
            }

            if (result == Crossing.NO_CROSSING)
            {
                int j = 0;
                for (int count2 = SnipsList.Count; j < count2; j++)
                {
                    if (panel.X < SnipsList[j].X && panel.Y <= SnipsList[j].Y)
                    {
                        int begin3 = SnipsList[j].Y;
                        int end3 = begin3 + SnipsList[j].W;
                        if (((end > begin3 && end < end3) || end + BB > begin3))
                        {
                            result = Crossing.SNIPS_CROSSING;
                        }
                    }
                }
            }

            return result;
        }

        private Crossing CrossCheck_LINE_HORZ(mPanel panel, bool gap, List<mPanel> PartsList, List<mPanel> SnipsList)
        {
            int BB = B;
            if (gap)
            {
                BB = GAP;
            }

            Crossing result = Crossing.NO_CROSSING;
            // Same X-direction test as the ChPart overload of CrossCheck_LINE_HORZ, here over
            // mPanel lists.
            int end = panel.X + panel.L;
            int i = 0;
            for (int count = PartsList.Count; i < count; i++)
            {
                if (panel.X < PartsList[i].X && panel.Y <= PartsList[i].Y)
                {
                    int begin2 = PartsList[i].X;
                    int end2 = begin2 + PartsList[i].L;
                    if (((end > begin2 && end < end2) || end + BB > begin2))
                    {
                        result = Crossing.PARTS_CROSSING;
                    }
                }
            }

            if (result == Crossing.NO_CROSSING)
            {
                int j = 0;
                for (int num = SnipsList.Count; j < num; j++)
                {
                    if (panel.X < SnipsList[j].X && panel.Y <= SnipsList[j].Y)
                    {
                        int begin3 = SnipsList[j].X;
                        int end3 = begin3 + SnipsList[j].L;
                        if (((end > begin3 && end < end3) || end + BB > begin3))
                        {
                            result = Crossing.SNIPS_CROSSING;
                        }
                    }
                }
            }

            return result;
        }
        #endregion

        #region J2
        private void PrepareData4Sheet(int list, int nlist, out List<mPanel> PartsList, out List<mPanel> SnipsList)
        {
            active_list = list;
            active_n_list = nlist;
            PartsList = new List<mPanel>();
            SnipsList = new List<mPanel>();

            // Matching panels move from AllParts into PartsList; stepping back after RemoveAt
            // avoids skipping the next one.
            for (int i = 0; i < AllParts.Count; i++)
            {
                if (AllParts[i].List == active_list && AllParts[i].nList == active_n_list)
                {
                    PartsList.Add(AllParts[i]);
                    // Because panels are removed here, preparing the same list and nlist pair a
                    // second time on this instance finds nothing.
                    AllParts.RemoveAt(i);
                    i--;
                }
            }

            for (int j = 0; j < AllSnips.Count; j++)
            {
                if (AllSnips[j].List == active_list && AllSnips[j].nList == active_n_list)
                {
                    SnipsList.Add(AllSnips[j]);
                    AllSnips.RemoveAt(j);
                    j--;
                }
            }
        }

        private CutDirection GetCutDirection(mPanel panel, bool gap, List<mPanel> PartsList, List<mPanel> SnipsList, out bool possible)
        {
            // Same decision table as Get_CutDirection, applied to mPanel lists: "all" is the Y
            // check and "vert" the X check.
            Crossing all = CrossCheck_LINE_VERT(panel, gap, PartsList, SnipsList);
            Crossing vert = CrossCheck_LINE_HORZ(panel, gap, PartsList, SnipsList);
            CutDirection result = CutDirection.VERT;
            possible = true;

            switch (all)
            {
                case Crossing.NO_CROSSING:
                    switch (vert)
                    {
                        case Crossing.NO_CROSSING:
                            if (ALG == CutAlgoritm.LENGTH || ALG == CutAlgoritm.LITE_LENGTH || ALG == CutAlgoritm.OPTIMAL)
                            {
                                result = CutDirection.VERT;
                            }
                            else
                            {
                                result = CutDirection.HORZ;
                            }
                            break;
                        case Crossing.PARTS_CROSSING:
                            result = CutDirection.VERT;
                            break;
                        case Crossing.SNIPS_CROSSING:
                            result = CutDirection.VERT;
                            break;
                        default:
                            break;
                    }
                    break;
                case Crossing.PARTS_CROSSING:
                    switch (vert)
                    {
                        case Crossing.NO_CROSSING:
                            result = CutDirection.HORZ;
                            break;
                        case Crossing.PARTS_CROSSING:
                            // Parts cross both ways, so possible is false and GetCutSheet leaves
                            // the sheet as first built.
                            possible = false;
                            break;
                        case Crossing.SNIPS_CROSSING:
                            result = CutDirection.HORZ;
                            break;
                        default:
                            break;
                    }
                    break;
                case Crossing.SNIPS_CROSSING:
                    switch (vert)
                    {
                        case Crossing.NO_CROSSING:
                            result = CutDirection.HORZ;
                            break;
                        case Crossing.PARTS_CROSSING:
                            result = CutDirection.VERT;
                            break;
                        case Crossing.SNIPS_CROSSING:
                            if (ALG == CutAlgoritm.LENGTH || ALG == CutAlgoritm.LITE_LENGTH || ALG == CutAlgoritm.OPTIMAL)
                            {
                                result = CutDirection.VERT;
                            }
                            else
                            {
                                result = CutDirection.HORZ;
                            }
                            break;
                        default:
                            break;
                    }
                    break;
            }

            return result;
        }
        #endregion
        #endregion
        //********************************NEW ALGORITM^***************************************
    }
}
