/*
 * Material_2D describes one sheet material, with its sizes and weights held as strings, plus the
 * parts, remnants, edging and grooving lists and the cutting algorithm tied to it. The
 * parameterless constructor leaves Parts, Remnants and both processing lists null. It keeps the
 * default 2750 by 1830 sheet with margin "10" and blade "0". The full constructor replaces every
 * value and starts with empty Parts and Remnants.
 */
using System.Collections.Generic;
using GarneNo.Core.Model;

namespace GarneNo.Core
{
    public class Material_2D
    {
        public List<Part_2D> Parts { get; set; }
        public List<Remnant_2D> Remnants { get; set; }

        public List<EdgeProcessing> Edging_List { get; set; }
        public List<GrooveProcessing> Grooving_List { get; set; }
        public CutAlgoritm Alg { get; set; }


        public string ID { get; set; } = "";
        public string Name { get; set; } = "";
        public string Thickness { get; set; } = "";
        public string Density { get; set; } = "";
        public string DensityUnits { get; set; } = "";
        /// <summary>
        /// Each instance builds its own default Panel_2D, so changing one material's sheet never
        /// alters another's.
        /// </summary>
        public Panel_2D SheetSize { get; set; } = new Panel_2D("2750", "1830", new PanelMargins("10"));
        public string Blade { get; set; } = "0";

        public Corners StartCorner { get; set; }
        public Material_2D() { }


        public Material_2D(string Material_ID, string Material_Name, string Material_Thickness, string Material_Density, string Dens_Units, Panel_2D def_Sheet, string Blade_Width, CutAlgoritm Algoritm, List<EdgeProcessing> Edging, List<GrooveProcessing> Grooving)
        {
            ID = Material_ID;
            Name = Material_Name;
            Thickness = Material_Thickness;
            Density = Material_Density;
            DensityUnits = Dens_Units;

            SheetSize = def_Sheet;
            // Parts and Remnants always start empty here, while Edging and Grooving are stored as
            // passed, so a null argument stays null.
            Parts = new List<Part_2D>();
            Remnants = new List<Remnant_2D>();
            Alg = Algoritm;
            Blade = Blade_Width;
            Edging_List = Edging;
            Grooving_List = Grooving;
        }
    }
}
