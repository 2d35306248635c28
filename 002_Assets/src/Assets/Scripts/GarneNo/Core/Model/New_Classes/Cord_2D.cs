/*
 * Records one placement of a part on a sheet: its X and Y position, whether it is turned, the
 * sheet id and nListID, and a Cutted flag. nListID starts at -1 and SheetID at 0 unless the
 * constructor sets them.
 */
using System;
using UnityEngine;

namespace GarneNo.Core.Model
{
    [Serializable]
    public class Cord_2D
    {
        public int X { get; set; } = 0;

        public int Y { get; set; } = 0;

        public bool Turned { get; set; } = false;

        public int nListID { get; set; } = -1;

        public int SheetID { get; set; } = 0;

        public bool Cutted { get; set; } = false;

        public Cord_2D()
        {

        }

        /// <summary>
        /// The arguments come as position, turn, sheet, nList; Part_2D.Nest_Part reorders its own
        /// parameters into this order.
        /// </summary>
        public Cord_2D(int x, int y, bool Turn, int sheet, int nList)
        {
            X = x;
            Y = y;
            Turned = Turn;
            SheetID = sheet;
            nListID = nList;
        }
    }
}
