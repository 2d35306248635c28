/*
 * Holds a position together with a part index. Write_Sheet uses id_in_order from PT_Crds to find
 * the Part in the order.
 */
namespace OldModel
{
    public class Crd
    {
        public int X;
        public int Y;
        public int id_in_order;

        public Crd() { }

        public Crd(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
