using System.Collections.Generic;

namespace OldModel
{
    public class CLine
    {
        public int L;
        public int W;
        public List<int> PartIDs;       // id < -1 : деталь повернута, индекс = id * -1 - 2
        public List<Crd> Parts_Crds;    // в полосе
        public List<Crd> PT_Crds;       // на листе
        public List<CSnip> Snips;
        public Crd Tcrd;                // полоса на листе
        public long Parts_Sq;
        public bool onSheet;
        public double Filling
        {
            get { return (double)Parts_Sq / ((long)L * W); }
        }
    }
}
