/*
 * Groups two CutSheet lists, Sheets and Remnants, which the constructor creates empty and the
 * setters can replace.
 */
using System.Collections.Generic;
using OldModel_temp;

namespace GarneNo.Core.Cut
{
    public class CutData
    {
        public List<CutSheet> Sheets { get; set; }
        public List<CutSheet> Remnants { get; set; }

        public CutData()
        {
            Sheets = new List<CutSheet>();
            Remnants = new List<CutSheet>();
        }
    }
}
