/*
 * A leftover piece: its size as strings (through Piece_2D) plus the Cord_2D where it sits. Coord
 * stays null after the parameterless constructor.
 */
using System;

namespace GarneNo.Core.Model
{
    [Serializable]
    public class CutRest_2D : Piece_2D
    {
        public Cord_2D Coord { get; set; }

        public CutRest_2D() { }

        public CutRest_2D(string Panel_Length, string Panel_Width, Cord_2D RestCoord) : base(Panel_Length, Panel_Width)
        {
            Coord = RestCoord;
        }
    }
}
