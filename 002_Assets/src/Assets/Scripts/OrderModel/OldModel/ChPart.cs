namespace OldModel
{
    /// <summary>
    ///     Деталь или обрезок на выбранном листе (для отрисовки и вывода)
    /// </summary>
    public class ChPart
    {
        public int iD;
        public int co;
        public int L;
        public int W;
        public int X;
        public int Y;
        public int list;
        public int nlist;
        public bool isTurn;
        public bool isPart;
    }
}
