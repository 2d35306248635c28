/*
 * Algorithm, cut direction and part side for the old 2D model, numbered from 1. OldModel_temp's
 * CutDirection numbers from 0.
 */
namespace OldModel
{
    public enum Algorithms
    {
        Length_Alg = 1,
        Width_Alg = 2,
        Opt_Alg = 3
    }

    public enum CutDirection
    {
        Horizon = 1,
        Vertical = 2
    }

    public enum PartSide
    {
        Length = 1,
        Width = 2
    }
}

namespace OldModel_temp
{
    public enum CutDirection
    {
        HORZ = 0,
        VERT = 1
    }
}
