using System.Collections.Generic;

namespace OldModel
{
    /// <summary>
    ///     Матрица раскроя (Alg2D_Utils): длины и ширины деталей по возрастанию, их суммы и id деталей в каждой клетке
    /// </summary>
    public class SCutMatrix
    {
        public List<List<List<int>>> Matrix;
        public List<int> LENGTHes;
        public List<int> WIDTHes;
        public List<int> L_Total;
        public List<int> W_Total;
    }
}
