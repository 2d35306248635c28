/*
 * Part to cut, with length, width, quantity, a Turn flag, its order ID and a Placed counter that
 * starts at 0.
 */
namespace OldModel
{
    public class Part2D
    {
        public int L;
        public int W;
        public int Qty;
        public bool Turn;
        public long Sq
        {
            get { return L * W; }
        }
        public int Placed = 0;
        public int iD_in_Order;
    }
}
