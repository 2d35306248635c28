// A piece of a part for the CutMethods cutter: its size, amount and placement.
public class Piece2D
{
    public int ind;
    public int L;
    public int W;
    public int Qty;
    public int Cutted;
    public int X;
    public int Y;
    public bool isTurned;
    public bool Turn;
    public long Sq;
}

// The cut parameters handed to CutMethods' sheet cutters.
public class CutPar
{
}
