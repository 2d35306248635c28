/*
 * Holds the option lists of a setup: managers, customers, materials, sheet sizes and thicknesses,
 * edgings with Edging_Thicknesses and Edging_Procs, and groovings with their offsets, widths and
 * depths, plus one Waste_Limit size. Every list starts empty and Waste_Limit starts at "0" by "0",
 * so a new instance returns no null list unless a setter is given null. The properties expose the
 * backing lists directly, so callers edit the stored list in place.
 */
using GarneNo.Core.Model;
using System.Collections.Generic;

namespace GarneNo.Core.Lib
{
    public class Sk_Library
    {
        //managers
        private List<string> managers = new List<string>();
        /// <summary>
        /// The setter stores the given list reference itself, with no copy or null check, and every
        /// list property below follows this pattern.
        /// </summary>
        public List<string> Managers { get => managers; set => managers = value; }
         
        //customers
        private List<string> customers = new List<string>();
        public List<string> Customers { get => customers; set => customers = value; }

        private List<Material_2D> materials = new List<Material_2D>();
        public List<Material_2D> Materials { get => materials; set => materials = value; }

        private List<Size_2D> sheet_sizes = new List<Size_2D>();
        public List<Size_2D> Sheet_Sizes { get => sheet_sizes; set => sheet_sizes = value; }

        private List<string> thicknesses = new List<string>();
        public List<string> Sheet_Thicknesses { get => thicknesses; set => thicknesses = value; }

        //undecided
        public Size_2D Waste_Limit { get; set; } = new Size_2D("0","0"); 

        //processings
        //edging
        private List<EdgeProcessing> edgings = new List<EdgeProcessing>();
        public List<EdgeProcessing> Edgings { get => edgings; set => edgings = value; }

        private List<string> edging_thicks = new List<string>();
        public List<string> Edging_Thicknesses { get => edging_thicks; set => edging_thicks = value; }

        private List<string> edging_procs = new List<string>();
        public List<string> Edging_Procs { get => edging_procs; set => edging_procs = value; }

        //grooving

        private List<GrooveProcessing> groovings = new List<GrooveProcessing>();
        public List<GrooveProcessing> Groovings { get => groovings; set => groovings = value; }

        private List<string> groove_offsets = new List<string>();
        public List<string> Groove_Offsets { get => groove_offsets; set => groove_offsets = value; }

        private List<string> groove_widthes = new List<string>();
        public List<string> Groove_Widthes { get => groove_widthes; set => groove_widthes = value; }

        private List<string> groove_depthes = new List<string>();
        public List<string> Groove_Depthes { get => groove_depthes; set => groove_depthes = value; }
    }
}
