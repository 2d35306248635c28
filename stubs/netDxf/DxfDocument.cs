// Stand-in for the netDxf library (not netDxf itself): only what the project's scripts call.
// Save writes an ASCII DXF (AC1009): HEADER with $INSUNITS, LTYPE and LAYER tables, ENTITIES.
using System.Globalization;
using System.IO;
using netDxf.Collections;
using netDxf.Entities;
using netDxf.Tables;
using netDxf.Units;

namespace netDxf
{
    /// <summary>
    /// netDxf writes the version set in its DrawingVariables, AutoCad2000 by default, while this
    /// stub always declares AC1009 and writes only a header, the line type and layer tables and the
    /// entities.
    /// </summary>
    public struct Vector2
    {
        public double X;
        public double Y;

        public Vector2(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public class AciColor
    {
        internal short Index { get; }

        private AciColor(short index)
        {
            Index = index;
        }

        internal static AciColor ByLayer { get; } = new AciColor(256);
        public static AciColor Red { get; } = new AciColor(1);
        public static AciColor Blue { get; } = new AciColor(5);
        public static AciColor Magenta { get; } = new AciColor(6);
        public static AciColor LightGray { get; } = new AciColor(9);
    }

    public class HeaderVariables
    {
        public DrawingUnits InsUnits { get; set; } = DrawingUnits.Unitless;
    }

    public class DxfDocument
    {
        public HeaderVariables DrawingVariables { get; } = new HeaderVariables();
        public Layers Layers { get; } = new Layers();
        public DrawingEntities Entities { get; } = new DrawingEntities();

        public bool Save(string file)
        {
            using (StreamWriter w = new StreamWriter(file))
            {
                w.NewLine = "\r\n";
                Codes(w, 0, "SECTION", 2, "HEADER", 9, "$ACADVER", 1, "AC1009");
                Codes(w, 9, "$INSUNITS", 70, (int) DrawingVariables.InsUnits, 0, "ENDSEC");
                Codes(w, 0, "SECTION", 2, "TABLES", 0, "TABLE", 2, "LTYPE", 70, 1);
                Codes(w, 0, "LTYPE", 2, "CONTINUOUS", 70, 0, 3, "Solid line", 72, 65, 73, 0, 40, 0.0);
                Codes(w, 0, "ENDTAB", 0, "TABLE", 2, "LAYER", 70, Layers.Count);
                foreach (Layer l in Layers)
                    Codes(w, 0, "LAYER", 2, l.Name, 70, 0, 62, 7, 6, "CONTINUOUS");
                Codes(w, 0, "ENDTAB", 0, "ENDSEC", 0, "SECTION", 2, "ENTITIES");
                foreach (EntityObject e in Entities)
                    e.Write(w);
                Codes(w, 0, "ENDSEC", 0, "EOF");
            }
            return true;
        }

        // group code, value, group code, value...
        internal static void Codes(TextWriter w, params object[] pairs)
        {
            for (int i = 0; i < pairs.Length; i += 2)
            {
                w.WriteLine(pairs[i].ToString().PadLeft(3));
                object value = pairs[i + 1];
                w.WriteLine(value is double d ? d.ToString("0.0###########", CultureInfo.InvariantCulture) : value);
            }
        }
    }
}
