/*
 * A node in a tree of panels built over a CLine, holding its parent, child panels, layer and lists
 * of XML elements, with length, width and cut coordinates read through an orientation flag.
 */
using OldModel;
using System.Collections.Generic;
using System.Xml;
class Bar_Panel
{
    public bool isHorizon = true;
    public int id;
    public Bar_Panel Parent;
    public List<Bar_Panel> Childs;
    public List<XmlElement> PartCut_XML;
    public List<XmlElement> No_XML;
    public List<XmlElement> BarCut_XML;
    public XmlElement ActiveXML;
    public CLine Line;
    public int Layer;
    public bool Cutted;
    public bool Turn;
    public bool Trim;
    public bool V2A;
    public List<NO_strings> NO_STR;
    public bool isROOT = false;
    /// <summary>
    /// A horizontal panel returns Line.L as is; a vertical one returns Line.W, so a line with L 500
    /// and W 200 reads as L 200.
    /// </summary>
    public int L
    {
        get
        {
            if (isHorizon) { return Line.L; }
            else { return Line.W; }
        }
    }
    public int W
    {
        get
        {
            if (isHorizon) { return Line.W; }
            else { return Line.L; }
        }
    }

    /// <summary>
    /// All lists start empty, and ActiveXML is left null.
    /// </summary>
    public Bar_Panel(CLine line,Bar_Panel parent,int layer,bool trim,int ID,bool horizon,bool firstLine)
    {
        Line = line;
        Parent = parent;
        Layer = layer;
        this.Childs = new List<Bar_Panel>();
        this.PartCut_XML = new List<XmlElement>();
        this.BarCut_XML = new List<XmlElement>();
        this.No_XML = new List<XmlElement>();
        this.Trim = trim;
        this.id = ID;
        isHorizon = horizon;
        this.NO_STR = new List<NO_strings>();
    }

    /// <summary>
    /// A vertical panel swaps X and Y, turning (10, 30) into (30, 10), matching the L and W swap.
    /// </summary>
    public Crd GetCutCrd(Crd crd)
    {
        var pos = new Crd(crd.X, crd.Y);
        if (!isHorizon)
        {
            pos = new Crd(crd.Y, crd.X);
        }
        return pos;
    }
}
