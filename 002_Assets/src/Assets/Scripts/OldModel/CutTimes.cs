namespace OldModel
{
    /// <summary>
    ///     Время (сек) и количество вызовов поиска первой детали
    /// </summary>
    public class CutTimes
    {
        public double T_FastFindFirstPart;
        public long C_FastFindFirstPart;
    }
}
