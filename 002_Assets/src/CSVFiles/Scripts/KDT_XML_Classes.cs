/*
 * Defines plain data types for building cut-plan XML. X_Panel is a tree node: it links to its
 * parent and children, and collects XmlElement lists per category. It exposes a line's length and
 * width, swapping them when the panel is not horizontal. KDT_Export_Parameters carries export and
 * label flags through getter-only properties, plus minimum length and width limits. NO_strings
 * turns integer sizes, positions, layer and id into strings for output.
 */
using System.Collections.Generic;
using System.Xml;

public class KDT_XML_Classes
{
    public KDT_XML_Classes()
    {
    }
}

internal class X_Panel
    {
        public int id;
        public X_Panel Parent;
        
        public List<X_Panel> Childs;
        public List<XmlElement> PartCut_XML;
        public List<XmlElement> No_XML;
        public List<XmlElement> BarCut_XML;
        public XmlElement ActiveXML;

        
        public OldModel.CLine Line;
        /// <summary>
        /// Reads Line.L only when isHorizon is true and Line.W otherwise, so L and W trade places
        /// on a vertical panel; a line with L=500 and W=300 gives L=300 and W=500 when isHorizon is
        /// false.
        /// </summary>
        public int L { get {
                if (isHorizon) return Line.L;
                else return Line.W;
            } }
        public int W { get {
                if (isHorizon) return Line.W;
                else
                    return Line.L;
            } }
        public int Layer;
        public bool Cutted;
        public bool Trim;
        public List<NO_strings> NO_STR;
        public bool isROOT;
        public bool isHorizon=true;
        /// <summary>
        /// Every list starts empty, so callers can add to them without null checks; ActiveXML,
        /// Cutted and isROOT are not set here and keep their defaults of null and false.
        /// </summary>
        public X_Panel(OldModel.CLine line, X_Panel parent, int layer, bool trim, int ID, bool horizon)
        {
            Line = line;
            Parent = parent;
            Layer = layer;
            Childs = new List<X_Panel>();
            PartCut_XML = new List<XmlElement>();
            BarCut_XML = new List<XmlElement>();
            No_XML = new List<XmlElement>();
            Trim = trim;
            id = ID;
            isHorizon = horizon;
            NO_STR =new List<NO_strings>();


        }

        /// <summary>
        /// Always returns a new Crd rather than the argument. X and Y are swapped when the panel is
        /// not horizontal, matching the L/W swap; (10, 20) becomes (20, 10).
        /// </summary>
        public OldModel.Crd GetCutCrd(OldModel.Crd crd)
        {
            OldModel.Crd copiedCrd = new OldModel.Crd(crd.X,crd.Y);
            if (isHorizon == false)
            {
                OldModel.Crd reverseCrd = new OldModel.Crd(crd.Y, crd.X);
                return reverseCrd;
            }
            return copiedCrd;
        }
    }

public class KDT_Export_Parameters
{
    public bool Export_Snips { get { return _export_snips; } }
    public bool Export_Sheets { get { return _export_sheets; } }
    public bool Label_for_Snips { get { return _label_snips; } }
    public bool Label_for_Parts { get { return _label_parts; } }

    public int Length_Limit = 100;
    public int Width_Limit = 100;

    bool _export_snips;
    bool _export_sheets;
    bool _label_snips;
    bool _label_parts;
    /// <summary>
    /// PartsLabel comes before SnipsLabel in the parameter order, the reverse of the field order,
    /// so callers must pass the parts-label flag third.
    /// </summary>
    public KDT_Export_Parameters(bool Include_Snips,bool Include_Sheets, bool PartsLabel,bool SnipsLabel,int minLength, int minWidth)
    {
        _export_snips = Include_Snips;
        _export_sheets = Include_Sheets;
        _label_snips = SnipsLabel;
        _label_parts = PartsLabel;
        Length_Limit = minLength;
        Width_Limit = minWidth;

    }
}

internal class NO_strings
{
    public string LE;
    public string WE;
    public string TRIM;
    public string XE;
    public string YE;
    public string LAYER;
    public string ID;

    /// <summary>
    /// Size and position values go through Sk_Utils.GetSize_from_U with a second argument of 1,
    /// while layer and id are converted with plain ToString.
    /// </summary>
    public NO_strings(int L, int W, int trim, int x, int y, int layer, int id)
    {
        LE = Sk_Utils.GetSize_from_U(L, 1);
        WE = Sk_Utils.GetSize_from_U(W, 1);
        TRIM = Sk_Utils.GetSize_from_U(trim, 1);

        XE = Sk_Utils.GetSize_from_U(x, 1);
        YE = Sk_Utils.GetSize_from_U(y, 1);


        LAYER = layer.ToString();
        ID = id.ToString();

   }
}
