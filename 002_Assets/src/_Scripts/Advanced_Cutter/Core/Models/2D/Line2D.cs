/*
 * Node in a tree of cut strips. Each strip has a size, a cut direction, parent and child strips,
 * placed part IDs with their coordinates, and free leftover areas. The parameterless constructor
 * leaves every list and reference null.
 */
using System.Collections.Generic;
namespace OldModel
{
    public class Line2D
    {
        public int L;
        public int W;
        public CutDirection REZ = CutDirection.Horizon;
        public List<int> PartIDs;
        public List<Crd2D> Parts_Crds;
        public List<Crd2D> PT_Crds;
        public long Parts_Sq;
        public long Content_Sq;
        public bool onSheet;
        public int SheetID = -1;
        public Crd2D local_crd;
        public Crd2D Sheet_crd;
        public Rest2D Rest;
        public Line2D Parent, Node_Line;
        public List<Rest2D> Rests;
        public List<Line2D> Childs;
        public long Sq
        {
            get { return L * W; }
        }
        /// <summary>
        /// Computes Content_Sq divided by Sq as a double. For example, 600 content on a 40 by 20
        /// line gives 600 / 800 = 0.75, and a zero side gives NaN or infinity.
        /// </summary>
        public double Filling
        {
            get { return (double)Content_Sq / Sq; }
        }

        public bool Writed;
        public Line2D() { }

        public Line2D(Line2D node, Line2D parent, CutDirection rez, int Length, int Width, Crd2D Local_Coords)
        {
            L = Length;
            W = Width;
            Node_Line = node;
            Parent = parent;
            // The first free area is the whole strip at local (0,0). The same object also becomes
            // Rests[0], so changes made through Rest show in the list.
            Rest = new Rest2D(Length, Width, new Crd2D(0, 0));
            Rests = new List<Rest2D>();
            Rests.Add(Rest);
            PartIDs = new List<int>();
            Parts_Crds = new List<Crd2D>();
            Childs = new List<Line2D>();
            REZ = rez;
            local_crd = Local_Coords;
        }
    }
}
