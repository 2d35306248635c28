namespace OldModel_temp
{
    // Раскрой шириной под именем, которым его зовет CutOptimal (пара к NGLength_Alg).
    public class NGWidth_Alg : CutWidth_Alg
    {
    }
}
