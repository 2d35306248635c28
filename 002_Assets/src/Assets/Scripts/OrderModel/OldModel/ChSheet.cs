using System.Collections.Generic;

namespace OldModel
{
    public class ChSheet
    {
        public int ID;
        public int Qty;
        public List<ChPart> Parts;
        public List<ChPart> NSnips;
    }
}
