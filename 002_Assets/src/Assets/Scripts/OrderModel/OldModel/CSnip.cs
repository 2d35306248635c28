/*
 * Holds a free piece left in a strip or on a sheet. Write_Sheet records it only when both L and W
 * are positive.
 */
namespace OldModel
{
    public class CSnip
    {
        public int L;
        public int W;
        public Crd CRD;     // в полосе
        public Crd Tcrd;    // на листе
        public long Sq
        {
            get { return (long)L * W; }
        }
    }
}
