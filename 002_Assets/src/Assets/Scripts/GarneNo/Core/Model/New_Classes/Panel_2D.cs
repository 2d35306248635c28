/*
 * A panel size, stored as strings through Piece_2D, together with its PanelMargins. Margins stays
 * null after the parameterless constructor.
 */
using System;
using UnityEngine;

namespace GarneNo.Core.Model
{
    [Serializable]
    public class Panel_2D : Piece_2D
    {
        public PanelMargins Margins { get; set; }

        public Panel_2D() { }

        public Panel_2D(string Panel_Length, string Panel_Width, PanelMargins Panel_Margins) : base(Panel_Length, Panel_Width)
        {
            Margins = Panel_Margins;
        }

        /// <summary>
        /// Units is not stored; this builds exactly what the three-argument constructor builds.
        /// </summary>
        public Panel_2D(string Panel_Length, string Panel_Width, PanelMargins Panel_Margins, Dimensions_Units Units) : this(Panel_Length, Panel_Width, Panel_Margins) { }
    }
}
