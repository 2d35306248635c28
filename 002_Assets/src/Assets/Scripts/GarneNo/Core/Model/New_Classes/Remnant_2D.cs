/*
 * A remnant panel with margins, plus how many exist (Qty) and how many were used (Used, which is 0
 * until set).
 */
using UnityEngine;

namespace GarneNo.Core.Model
{
    public class Remnant_2D : Panel_2D
    {   //КОЛИЧЕСТВО2
        public int Qty { get; set; }
        //ИСПОЛЬЗОВАНО
        public int Used { get; set; }

        public Remnant_2D() { }

        public Remnant_2D(string Remnant_Length, string Remnant_Width, int Count, PanelMargins Remnant_Margins) : base(Remnant_Length, Remnant_Width, Remnant_Margins)
        {
            // Repeats what the base constructor already stored, so Margins ends up the same object
            // either way.
            Margins = Remnant_Margins;
            Qty = Count;
        }
    }
}
