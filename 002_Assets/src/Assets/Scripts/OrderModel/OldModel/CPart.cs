/*
 * Holds one part for the cutting algorithm: its sawing size, how many are left to place, and its
 * index in the order's part list.
 */
namespace OldModel
{
    public class CPart
    {
        public int L;
        public int W;
        public int Qty;
        public int Plased;  // уложено алгоритмом
        public bool Turn;
        public int iD_in_Order;
        public long Sq
        {
            // The cast to long keeps large L times W products from overflowing int.
            get { return (long)L * W; }
        }
    }
}
