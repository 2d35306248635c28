/*
 * Margins stored as strings for four sides, plus a common Margin and an All_the_Same flag; every
 * value is "0" by default. The single-value constructor copies one margin to all four sides and
 * sets All_the_Same. The four-value constructor clears All_the_Same and leaves Margin at "0".
 */
using System;

namespace GarneNo.Core.Model
{
    [Serializable]
    public class PanelMargins
    {
        //ЛЕВЫЙ
        public string L1 { get; set; } = "0";
        //ПРАВЫЙ
        public string L2 { get; set; } = "0";
        //НИЖНИЙ
        public string W1 { get; set; } = "0";
        //ВЕРХНИЙ
        public string W2 { get; set; } = "0";
        //ОБЩИЙ
        public string Margin { get; set; } = "0";
        //ВСЕ_ОДИНАКОВЫЕ
        public bool All_the_Same { get; set; } = true;

        public PanelMargins() { }
        //конструктор с передачей параметров
        public PanelMargins(string L_1, string L_2, string W_1, string W_2)
        {
            // Margin keeps its "0" default here, so it does not reflect the four sides.
            All_the_Same = false;
            L1 = L_1;
            L2 = L_2;
            W1 = W_1;
            W2 = W_2;
        }

        public PanelMargins(string DefaultMargin)
        {
            All_the_Same = true;
            Margin = DefaultMargin;
            L1 = DefaultMargin;
            L2 = DefaultMargin;
            W1 = DefaultMargin;
            W2 = DefaultMargin;
        }

        /// <summary>
        /// Units is not stored; this gives the same result as the single-value constructor.
        /// </summary>
        public PanelMargins(string DefaultMargin, Dimensions_Units Units) : this(DefaultMargin) { }
    }
}
