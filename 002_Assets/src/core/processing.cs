/*
 * These types describe edge banding and groove operations. Edging_Marker says which of four edges
 * an edging covers, and Grooving_Marker picks one of four grooves. EdgeProcessing and
 * GrooveProcessing keep names and dimensions as strings. Their constructors, and Update_Processing
 * for edges, set marker, name and sizes but never touch minus or inLibrary, which keep their
 * defaults or earlier values.
 */
namespace GarneNo.Core
{

    /// <summary>
    /// Thirteen members: the four single edges, four two-edge pairs, four three-edge triples and
    /// Edge_1_2_3_4 for all edges.
    /// </summary>
    public enum Edging_Marker { Edge_1, Edge_2, Edge_3, Edge_4, Edge_1_2, Edge_2_3, Edge_3_4, Edge_1_4, Edge_1_2_3, Edge_2_3_4, Edge_1_3_4, Edge_1_2_4, Edge_1_2_3_4 }

    public enum Grooving_Marker { Groove_1, Groove_2, Groove_3, Groove_4}
    public class EdgeProcessing
    {
        public string Name { get; set; } = "";
        /// <summary>
        /// Defaults to true for every new edging, since no constructor or update assigns it.
        /// </summary>
        public bool minus { get; set; } = true;
        public string Thickness { get; set; }
        public bool isExtraProcessing { get; set; }
        public string ExtraProcessing { get; set; } = "0";
        public bool inLibrary {get; set;}

        public Edging_Marker Marker { get; set; } = Edging_Marker.Edge_1;

        public EdgeProcessing() { }
        public EdgeProcessing(string Processing_Name, string Processing_Thickness, bool is_Extra_Processing, string Extra_Processing, Edging_Marker marker)
        {
            Marker = marker;
            Name = Processing_Name;
            Thickness = Processing_Thickness;
            isExtraProcessing = is_Extra_Processing;
            ExtraProcessing = Extra_Processing;
        }

        /// <summary>
        /// Repeats the constructor's assignments so an existing edging can be changed in place
        /// while keeping its minus and inLibrary values.
        /// </summary>
        public void Update_Processing(string Processing_Name, string Processing_Thickness, bool is_Extra_Processing, string Extra_Processing, Edging_Marker marker)
        {
            Marker = marker;
            Name = Processing_Name;
            Thickness = Processing_Thickness;
            isExtraProcessing = is_Extra_Processing;
            ExtraProcessing = Extra_Processing;

        }
    }

    public class GrooveProcessing
    {
        public string Name { get; set; } = "";
        /// <summary>
        /// Defaults are depth "8", width "4" and margin "10", all strings that callers must parse
        /// to get numbers.
        /// </summary>
        public string Depth { get; set; } = "8";
        public string Width { get; set; } = "4";

        public string Margin { get; set; } = "10";
        public bool inLibrary {get; set;}

        /// <summary>
        /// Marker is a public field, unlike the other members, which are properties.
        /// </summary>
        public Grooving_Marker Marker = Grooving_Marker.Groove_1;

        public GrooveProcessing() { }
        public GrooveProcessing(string Groove_Name, string Groove_Depth, string Groove_Width, string Margin_from_Edge, Grooving_Marker marker)
        {
            Marker = marker;
            Name = Groove_Name;
            Depth = Groove_Depth;
            Width = Groove_Width;
            Margin = Margin_from_Edge;
        }
    }
}
