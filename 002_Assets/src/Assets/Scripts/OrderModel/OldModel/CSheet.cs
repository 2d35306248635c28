/*
 * Holds one cut sheet: strips of placed parts in Lines, plus the leftover Remain piece at
 * Remain_Crd.
 */
using System.Collections.Generic;

namespace OldModel
{
    public class CSheet
    {
        public int Alg;
        public int L;
        public int W;
        public List<CLine> Lines;
        public List<int> Lines_index;
        public CSnip Remain;
        public Crd Remain_Crd;
        public long Parts_Sq;
        public int list;
        public List<CPart> parts;
        public bool isFull;
        /// <summary>
        /// Starts at 1. Write_Sheets_to_Order increments it when the next sheet's first strip is
        /// the same object, so one entry stands for Count sheets.
        /// </summary>
        public int Count = 1;   // одинаковых листов
    }
}
