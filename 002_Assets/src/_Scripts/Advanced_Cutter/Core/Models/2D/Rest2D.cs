/*
 * Free rectangular leftover with size, coordinates, a Filled flag and an owning line. Sq is L
 * times W.
 */
namespace OldModel
{
    public class Rest2D
    {
        public int L;
        public int W;
		public bool Filled;
		public Crd2D Crd;
		public Line2D Parent;
		public long Sq {
			get {
				return L * W;
			}
		}
		public Rest2D(int Length, int Width, Crd2D Coords)
		{
			L = Length;
			W = Width;
			Crd = Coords;
		}
    }
}
