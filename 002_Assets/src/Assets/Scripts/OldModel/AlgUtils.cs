using System.Collections.Generic;

namespace OldModel
{
    /// <summary>
    ///     Перевод деталей заказа в CPart и запись раскроенных листов обратно в заказ
    /// </summary>
    public static class AlgUtils
    {
        //детали, которые еще не уложены, в размере для пилы; деталь больше листа без двух отступов не режется
        //(циклы раскроя проверяют лист без одного отступа, раскрой листа снимает два), если не входит и в обрезок на складе
        public static List<CPart> ConvertParts_to_CParts(Order o, List<Part> parts)
        {
            List<CPart> cparts = new List<CPart>();
            int L = o.parameters.ListLength_U - 2 * o.parameters.Padding_U;
            int W = o.parameters.ListWidth_U - 2 * o.parameters.Padding_U;
            for (int i = 0; i < parts.Count; i++)
            {
                CPart cp = new CPart();
                parts[i].GetSize_withProcessing_U(o, out cp.L, out cp.W);
                cp.Turn = parts[i].Turn;
                //обрезки режутся первыми: деталь, которая входит в неразрезанный обрезок, тоже режется
                bool fit = Fits(L, W, cp) || (o.parameters.SnipsCutFirst && o.Snips.Exists(s => FitsRemain(o, s, cp)));
                if (parts[i].nPlased < parts[i].Amount && fit)
                {
                    cp.Qty = parts[i].Amount - parts[i].nPlased;
                    cp.iD_in_Order = i;
                    cparts.Add(cp);
                }
            }
            return cparts;
        }

        public static List<CPart> Copy_CParts(List<CPart> parts)
        {
            List<CPart> copy = new List<CPart>();
            for (int i = 0; i < parts.Count; i++)
            {
                CPart cp = new CPart();
                cp.L = parts[i].L;
                cp.W = parts[i].W;
                cp.Qty = parts[i].Qty;
                cp.Plased = parts[i].Plased;
                cp.Turn = parts[i].Turn;
                cp.iD_in_Order = parts[i].iD_in_Order;
                copy.Add(cp);
            }
            return copy;
        }

        //наименьший неразрезанный обрезок, в который входит неуложенная деталь; -1 - нет
        public static int GetNextRemain(Order o)
        {
            int next = -1;
            if (!o.parameters.SnipsCutFirst) return next;

            List<CPart> parts = ConvertParts_to_CParts(o, o.Parts);
            long minSq = long.MaxValue;
            for (int i = 0; i < o.Snips.Count; i++)
            {
                Snip s = o.Snips[i];
                long Sq = (long)s.Length_U * s.Width_U;
                if (Sq < minSq && parts.Exists(p => FitsRemain(o, s, p)))
                {
                    next = i;
                    minSq = Sq;
                }
            }
            return next;
        }

        //деталь (с поворотом, если можно) входит в L x W
        static bool Fits(int L, int W, CPart p)
        {
            return (L >= p.L && W >= p.W) || (p.Turn && L >= p.W && W >= p.L);
        }

        //неразрезанный обрезок, в который входит деталь: отступ с одной стороны, у остатка (offcut) - с двух
        static bool FitsRemain(Order o, Snip s, CPart p)
        {
            int P = o.parameters.Padding_U * (s.offcut ? 2 : 1);
            return s.nCutted < s.Amount && Fits(s.Length_U - P, s.Width_U - P, p);
        }

        public static void Write_Snip_to_Order(Order o, int i_S, CSheet sheet)
        {
            o.Snips[i_S].nCutted++;
            o.UsedSnipsCount++;
            Write_Sheet(o, sheet, i_S * -1 - 2, o.Snips[i_S].nCutted);
            o.cutSnips.Add(sheet);
        }

        public static void Write_Sheets_to_Order(Order o, List<CSheet> sheets)
        {
            o.cutSheets = new List<CSheet>();
            for (int k = 0; k < sheets.Count; k++)
            {
                o.SheetCount++;
                Write_Sheet(o, sheets[k], o.SheetCount, -1);

                //копия предыдущего листа (те же полосы) - одна раскладка
                if (k > 0 && sheets[k].Lines.Count > 0 && sheets[k].Lines[0] == sheets[k - 1].Lines[0])
                    o.cutSheets[o.cutSheets.Count - 1].Count++;
                else
                    o.cutSheets.Add(sheets[k]);
            }
        }

        //детали в Coords, свободные куски в NSnips (координаты на листе - из Length_Alg)
        private static void Write_Sheet(Order o, CSheet sheet, int list, int nlist)
        {
            for (int i = 0; i < sheet.Lines.Count; i++)
            {
                CLine line = sheet.Lines[i];
                for (int j = 0; j < line.PartIDs.Count; j++)
                {
                    Crd crd = line.PT_Crds[j];
                    Part part = o.Parts[crd.id_in_order];
                    Coord c = part.Coords[part.nPlased];
                    c.X = crd.X;
                    c.Y = crd.Y;
                    c.isTurn = line.PartIDs[j] < -1;
                    c.list = list;
                    c.nlist = nlist;
                    c.onList = true;
                    c.Cutted = false;
                    part.nPlased++;
                    o.PartsPlased++;
                }
                for (int j = 0; j < line.Snips.Count; j++)
                {
                    CSnip s = line.Snips[j];
                    if (s.L > 0 && s.W > 0)
                        Sk_Utils.CreateNew_NSnip(o, list, nlist, s.Tcrd.X, s.Tcrd.Y, s.L, s.W);
                }
            }
            if (sheet.Remain.L > 0 && sheet.Remain.W > 0)
                Sk_Utils.CreateNew_NSnip(o, list, nlist, sheet.Remain_Crd.X, sheet.Remain_Crd.Y, sheet.Remain.L, sheet.Remain.W);
        }
    }
}
