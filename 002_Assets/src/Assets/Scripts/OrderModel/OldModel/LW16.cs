/*
 * Holds one strip-cutting variant as four flags. Their 2 × 2 × 2 × 2 combinations give the 16
 * variants named in the class summary.
 */
namespace OldModel
{
    /// <summary>
    ///     Один из 16 вариантов параметров раскроя полосами
    /// </summary>
    public class LW16
    {
        public bool SAME_MAX;
        public bool MAX_SQ;
        public bool OPTI_ON;
        public bool TURN_ON;

        public LW16(bool SameMax, bool MaxSq, bool Opti_on, bool Turn_On)
        {
            SAME_MAX = SameMax;
            MAX_SQ = MaxSq;
            OPTI_ON = Opti_on;
            TURN_ON = Turn_On;
        }
    }
}
