/*
 * Sheet in the old 2D layout. Its size and algorithm are fixed by the constructor and are
 * read-only afterward. Lines, Rest, Parts_Sq and the counters are public fields that other code
 * sets; Lines stays null until it is assigned.
 */
using System.Collections.Generic;
using OldModel;

namespace OldModel {
    public class Sheet2D
    {
        private int length = 0;
        private int width = 0;
        public int L
        {
            get { return length; }
        }
        public int W
        {
            get { return width; }
        }
        public long Sq
        {
            get { return L * W; }
        }
        /// <summary>
        /// Computes Parts_Sq divided by Sq as a float. For example, 1,500,000 placed on a 2000 by
        /// 1000 sheet gives 0.75, and a zero side gives NaN or infinity.
        /// </summary>
        public float Fillout
        {
            get { return (float)Parts_Sq / Sq; }
        }
        public List<Line2D> Lines;
        public Rest2D Rest;
        public long Parts_Sq;
        public int list = -1;
        public int nlist = -1;
        public Algorithms Alg;
        public int Count = 1;
        public bool Finished = false;
        
        public Sheet2D(int Length, int Width, Algorithms alg) {
            length = Length;
            width = Width;
            Alg = alg;

        } 

    }
}
