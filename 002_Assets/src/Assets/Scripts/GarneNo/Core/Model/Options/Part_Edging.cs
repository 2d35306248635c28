/*
 * Four integer edging values, L1, L2, W1 and W2. Each is -1 unless the four-argument constructor
 * sets it.
 */
using System;
using UnityEngine;

namespace GarneNo.Core.Model.Options
{
    [Serializable]
    public class Part_Edging
    {
        public int L1 { get; set; } = -1;

        public int L2 { get; set; } = -1;

        public int W1 { get; set; } = -1;

        public int W2 { get; set; } = -1;

        public Part_Edging()
        {

        }

        public Part_Edging(int l1, int l2, int w1, int w2)
        {
            L1 = l1;
            L2 = l2;
            W1 = w1;
            W2 = w2;
        }
    }
}
