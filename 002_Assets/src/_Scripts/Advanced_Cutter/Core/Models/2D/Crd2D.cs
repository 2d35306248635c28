/*
 * Mutable integer X,Y point; the parameterless constructor leaves both coordinates at 0.
 */
namespace OldModel {
    public class Crd2D
    {
        public int X;
        public int Y;
        
        public Crd2D() { }

        public Crd2D(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
