/*
 * Writes sheet cutting plans as XML. The output is a project element with one panelN element per
 * sheet, and each panel holds no.N elements that describe a piece being cut, each containing one
 * part element per cut made from that piece. TestXML_ rebuilds each sheet as a tree of Bar strips
 * and walks it depth first through active_bar and the Parent links. At each strip it cuts off
 * full-width parts, then splits the remaining parts into new child strips, and it stops once the
 * root has no uncut child. Across a sheet, part_id numbers the no. elements in output order and
 * no_id numbers the bars and parts named in id attributes. WriteXML instead writes one fixed
 * sample panel to a fixed file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using OldModel;
using UnityEngine;

/// <summary>
/// Has no instance fields; every method works only on its arguments and the XmlDocument it is
/// building, so calls do not depend on one another or on call order.
/// </summary>
public class KS828_XML_copy : MonoBehaviour
{

    /// <summary>
    /// Element and attribute names of the output. PANEL and NO_ are prefixes: a number is appended
    /// to them, giving element names such as panel1 and no.3.
    /// </summary>
    const string PROJECT = "project";
    const string PANEL = "panel";
    const string NO_ = "no.";
    const string NUM = "num";
    const string MATERIAL = "material";
    const string THICKNESS = "thickness";
    const string SAW = "saw";
    const string MCODE = "mcode";
    const string PART = "part";
    const string CUT = "cut";
    const string TYPE = "type";
    /// <summary>
    /// Values of a part element's type attribute. TYPE_DONE marks a finished part, and
    /// TYPE_NOT_DONE marks a strip or blank that is cut further.
    /// </summary>
    const int TYPE_NOT_DONE = 2;
    const int TYPE_DONE = 1;

    const string ID = "id";
    const string CODE = "code";
    const string PRINT_CODE = "print_code";
    const string LAYER = "layer";
    const string TRIM = "trim";

    /// <summary>
    /// Attribute names for a no. element's length, width and position.
    /// </summary>
    const string XE = "x";
    const string YE = "y";
    const string LE = "l";
    const string WE = "w";
    /// <summary>
    /// Orientation flags passed to the Bar constructor. The root and the strips made for Alg 1 use
    /// HORZ, while strips split off later are built with a literal false.
    /// </summary>
    const bool HORZ = true;
    const bool VERT = false;



    /// <summary>
    /// Builds a single sample panel from literal values and saves it. The Sheets argument is not
    /// read.
    /// </summary>
    public void WriteXML(List<CSheet> Sheets)
    {
        XmlDocument doc = new XmlDocument();

        XmlDeclaration doc_UTF8 = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
        doc.AppendChild(doc_UTF8);

        XmlElement project = doc.CreateElement(PROJECT);
        // The bound is 1, so exactly one panel1 element is written.
        for (int i = 0; i < 1; i++)
        {
            XmlElement panel = doc.CreateElement(PANEL + (i + 1));
            panel.SetAttribute("l", "2440");
            panel.SetAttribute("w", "1440");
            panel.SetAttribute(NUM, "3");
            panel.SetAttribute(MATERIAL, "oak");
            panel.SetAttribute(THICKNESS, "18");
            panel.SetAttribute(SAW, "4.4");
            panel.SetAttribute(MCODE, "SK000" + (i + 1));

            int part_id = 0;
            int no_id = 1;

            float trm = 5;

            // Sample blank of 2440 by 1220 at the origin with trim 5. Its L and W are reused as
            // the size of every cut below.
            Zagotovka zag = new Zagotovka(null,2440, 1220, 0, 0, trm, no_id, part_id,TYPE_NOT_DONE, "", "");

            XmlElement no = Zagotovka_XML(doc, zag);
            part_id++;
            no_id++;

            float l = zag.L;
            float w = zag.W;

            float x = 0;
            float y = 0;
            List<Zagotovka> parts = new List<Zagotovka>();
            // Adds three identical part elements, each with cut equal to zag.L. The z1 objects go
            // only into the parts list and are not written to the document.
            for (int j = 0; j < 3; j++)
            {
                Zagotovka z1 = new Zagotovka(null,l, w, x, y, trm, no_id, part_id,TYPE_NOT_DONE, "", "");
                
                parts.Add(z1);
                XmlElement p = Polosa_Cut_XML(doc, l, TYPE_NOT_DONE, part_id, "", "");
                no.AppendChild(p);
                part_id++;
            }
            no_id++;



            panel.AppendChild(no);

            project.AppendChild(panel);
        }

        doc.AppendChild(project);
        // Fixed output path; XmlDocument.Save replaces any existing file there.
        doc.Save(@"D:\Temp\temp.txt");    //Save file
    }

    /// <summary>
    /// Writes the cutting plan of order o to path. o.parameters must be non-null. If o.cutSheets is
    /// null, the loop is skipped and the file holds only an empty project element. Within each
    /// sheet, the no. elements for strips are appended as each strip is visited, and finished parts
    /// are appended in batches when first-line strips change.
    /// </summary>
    public void TestXML_(Order o, string path)
    {
        if (o.cutSheets != null) 	Debug.Log("---------- testc XML START _________________ o.cutSheets.Count = " + o.cutSheets.Count);
        XmlDocument doc = new XmlDocument();

        XmlDeclaration doc_UTF8 = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
        doc.AppendChild(doc_UTF8);

        XmlElement project = doc.CreateElement(PROJECT);

        // Blade and trim are in the same integer units as the geometry, because they are added
        // straight to the kX and kY cursors and to sizes.
        int blade = o.parameters.Blade_U;
        int trim = o.parameters.Padding_U;

        if (o.cutSheets!=null)
        {


        for (int i = 0; i < o.cutSheets.Count; i++)
        {
            CSheet cs = o.cutSheets[i];

            // The counters restart for every sheet, so each panel numbers its no. elements from 1.
            int layer = 1;
            int part_id = 1;
            int no_id = 0;
            // The root line takes cs.W as its L and cs.L as its W and starts at the origin. The
            // panel's l and w attributes use the same order.
            CLine L = CreateLine(cs.W, cs.L);
            L.Tcrd = new Crd(0, 0);
            
            //Root
            Bar root_bar = new Bar(L, null, layer, HORZ, no_id,true,false);
            root_bar.ROOT = true;

            // Sizes and the saw width are formatted through Sk_Utils.GetSize_from_U with 1. The
            // mcode attribute is left empty.
            XmlElement panel = CreatePanel(doc, i+1,  Sk_Utils.GetSize_from_U(cs.W,1), 
                                           Sk_Utils.GetSize_from_U(cs.L,1), cs.Count,
                                           o.Material, o.Thickness, 
                                           Sk_Utils.GetSize_from_U(o.parameters.Blade_U,1),"");

            // First no. element of the panel, numbered 1: the whole sheet with the order's trim,
            // layer 1 and the root's id.
            XmlElement no = CreateNO(doc, part_id, root_bar.Line.L, root_bar.Line.W, trim,
                                     root_bar.Line.Tcrd.X, root_bar.Line.Tcrd.Y, layer, root_bar.id);
                part_id ++;
                no_id ++;

            // Strips created from the layout get layer 2.
            layer++;
            Bar active_bar = root_bar;
            // Only Alg 1 adds strips under the root. For any other value the root has no children,
            // so the walk below ends on its first pass and the panel keeps only no.1.
            switch (cs.Alg)
            {
                case 1:
                        
                    Debug.Log("SHEET " + (i + 1) + "   LENGTH ALG    LINES = " + cs.Lines.Count);

                    for (int i1 = 0; i1 < cs.Lines.Count; i1++)
                    {
                        CLine cl1 = cs.Lines[i1];

                        // Copies each layout line into a strip that spans the full sheet length
                        // cs.L at X 0, keeping the line's Y. The lists are new, so later removals
                        // from the strip do not change cs.Lines.
                        CLine cl = CreateLine(cs.L, cl1.W);
                        cl.Tcrd = new Crd(0, cl1.Tcrd.Y);
                        cl.PartIDs = new List<int>();
                        for (int j = 0; j < cl1.PartIDs.Count; j++)
                        {
                            cl.PartIDs.Add(cl1.PartIDs[j]);
                        }
                        cl.PT_Crds = new List<Crd>();

                        for (int j = 0; j < cl1.PT_Crds.Count; j++)
                        {
                            cl.PT_Crds.Add(cl1.PT_Crds[j]);
                        }

                        Bar bar = new Bar(cl, root_bar, layer, HORZ,no_id,true,true);
                        no_id ++;

                        active_bar.Childs.Add(bar);
                    // The root counts as cut once its strips exist; the walk starts from it.
                    active_bar.Cutted = true;
                    }
                    Debug.Log("First cut");

                    Debug.Log(NO_+part_id+" l="+active_bar.W+" W="+active_bar.L+"  trim="+ active_bar.Trim+" x="+ active_bar.Line.Tcrd.X+" y="+ active_bar.Line.Tcrd.Y+" layer="+active_bar.Layer+" id="+active_bar.id);
                    // Each strip becomes a part element inside no.1, with cut equal to the strip's
                    // W and type not done, because the strip is itself cut further later.
                    for (int j = 0; j < active_bar.Childs.Count; j++)
                    {
                        Bar b = active_bar.Childs[j];
                        Debug.Log("part cut=" + b.W + " type=2  id="+b.id +"  code=  print_code=BAR");
                        Debug.Log(NO_+part_id +" l="+ b.L +" W="+b.W+"  trim="+ b.Trim+" x="+ b.Line.Tcrd.X+" y="+ b.Line.Tcrd.Y+" layer="+b.Layer+" id="+b.id);
                        XmlElement p = CreatePartCut(doc, b.W, TYPE_NOT_DONE, b.id, "", "");
                            no.AppendChild(p);

                    }

                    break;
                case 2:
                    break;
            }
            panel.AppendChild(no);


            string t = "    ";

           
            // The most recent strip flagged FIRST_LINE. Finished parts cut anywhere below it are
            // collected in its NO_STR list until they are written out.
            Bar first_line = null; //полоса, где нужноотрезать первую строку
            bool a = true;
            
            int krug=0;
            // Depth-first walk. Each pass either descends into an uncut child, or ends at the
            // root, or marks the current bar cut and climbs to its parent.
            while (a)
            {
                krug++;
                Debug.Log("t = "+krug);
                bool replaceCut = false; //рез в перпендикулярном направлении
                Debug.Log("ActiveParent.Childs.Count " + active_bar.Childs.Count);
                // Scans the children from the end, so the last uncut child is taken first. Setting
                // j to -1 stops the scan after the first match.
                for (int j = active_bar.Childs.Count - 1; j >= 0; j--)
                {

                    Bar B = active_bar.Childs[j];
                    if (!B.Cutted)
                    {
                        // Reaching a new first-line strip writes the previous strip's collected
                        // parts as no. elements, last collected first, before collection switches
                        // to B.
                        if (B.FIRST_LINE)
                        {
                            if (first_line != null)
                            {
                                for (int j1 = first_line.NO_STR.Count - 1; j1 >= 0; j1--)
                                {
                                    panel.AppendChild(CreateNO(doc, part_id, first_line.NO_STR[j1]));
                                    part_id ++;
                                }
                            }
                            first_line = B;
                        }

                        //резка полосы
                        j = -1;
                        Debug.Log("Смена полосы на резку. Старая полоса " + active_bar.Line.L + "X" + active_bar.Line.W + " Новая " + B.Line.L + "X" + B.Line.W);
                        replaceCut = true;
                        active_bar = B;
                    }
                }
                // Descending cuts the new active bar. With no uncut child, the walk ends at the
                // root or else climbs one level.
                if (replaceCut)
                {
                    int size = 0;
                    // Trim is written only for bars whose Trim flag is set; otherwise it is 0.
                    if (active_bar.Trim) size = trim;

                    Debug.Log("NPP " + part_id + "  "+active_bar.Line.L+"  "+ active_bar.Line.W+"  "+size+"  "+ active_bar.Line.Tcrd.X+"  "+ active_bar.Line.Tcrd.Y+" layer = "+ layer);

                      // no. element for the strip being cut. The part and blank cuts below are
                      // appended to it, and it is appended to the panel only after all of them.
                      XmlElement no1 = CreateNO(doc, part_id, active_bar.Line.L, active_bar.Line.W, size, active_bar.Line.Tcrd.X,
                                                 active_bar.Line.Tcrd.Y, layer, active_bar.id);
                    part_id++;

                    Debug.Log( " Режу полосу ");
                    // Children created below get the deeper layer; the layer is decremented again
                    // when this bar is left.
                    layer++;

                    //режу детали
                    CLine treg_bar_3 = active_bar.Line;
                    // kX and kY form the cut cursor, starting at the strip's top-left corner and
                    // shifted past the trim along X. Each cut moves the cursor by the piece size
                    // plus blade, and blanks are found by matching parts that start exactly at the
                    // cursor.
                    int kX = treg_bar_3.Tcrd.X;
                    if (active_bar.Trim) kX += trim;
                    int kY = treg_bar_3.Tcrd.Y;
                    bool isBar = true;
                    int d1 = 0;
                    // Repeatedly cuts off one part whose size across the strip equals the strip's
                    // W, stopping when no such part remains.
                    while (isBar)
                    {
                        Debug.Log(t + krug + "               режу детали----------------------------------------------------------------------");
                        Debug.Log(t + "Line " + treg_bar_3.L + "X" + treg_bar_3.W + "  X=" + treg_bar_3.Tcrd.X + " Y=" + treg_bar_3.Tcrd.Y + " isHor = "+active_bar.isHorizon);

                        d1++;
                        int ind = -1;
                    isBar = false;
                    Debug.Log("rez parts LINE L=" + treg_bar_3.L+ " W=" + treg_bar_3.W+ " X=" + treg_bar_3.Tcrd.X+ " Y=" + treg_bar_3.Tcrd.Y+ " kX=" + kX+ " kY=" + kY + " isHor = " + active_bar.isHorizon);
                        Debug.Log(d1 +"   Parts in line Count=" + treg_bar_3.PartIDs.Count);
                        // This first pass only logs the sizes of the parts still in the strip.
                        for (int j = 0; j<treg_bar_3.PartIDs.Count; j++)
                        {
                        int l, w, x, y;

                        Get_L_W(o, treg_bar_3, j, out l, out w, out x, out y);
                        Debug.Log("p. l=" + l + " w=" + w + " x=" + x+" y="+ y);
                    }
                    Debug.Log("==========================");
                        for (int j = 0; j < treg_bar_3.PartIDs.Count; j++)
                        {
                            int l, w, x, y;

                            Get_L_W(o, treg_bar_3, j, out l, out w, out x, out y);

                           

                            // In a horizontal strip the part's w must equal the strip width; in a
                            // vertical strip its l must. Example: a horizontal strip with W 600
                            // and a part of 450 by 600 gives a full-width cut of 450.
                            if (active_bar.isHorizon)
                            {
                                if (w == treg_bar_3.W)
                                {
                                    isBar = true;
                                    ind = j;
                                    j = treg_bar_3.PartIDs.Count;
                                }
                            }
                            else
                            {
                                if (l == treg_bar_3.W)
                                {
                                    isBar = true;
                                    ind = j;
                                    j = treg_bar_3.PartIDs.Count;
                                }
                            }
                        }
                        if (isBar)
                        {
                        int l1, w1, x1, y1;
                        // active_bar.Line is the same object as treg_bar_3, so ind refers to the
                        // part just found.
                        Get_L_W(o, active_bar.Line, ind, out l1, out w1, out x1, out y1);
                        Debug.Log("Деталь есть " + l1 + "x" + w1);
                        if (active_bar.isHorizon)
                        {
                            XmlElement p1 = CreatePartCut(doc, l1, TYPE_DONE, no_id, "", "H1");
                            no1.AppendChild(p1);
                            // Stores the finished part's sizes (w1 passed first), its position,
                            // the current layer and its id, so it can be written later as its own
                            // no. element.
                            NO_strings s = new NO_strings(w1, l1, 0, x1, y1, layer, no_id);
                            first_line.NO_STR.Add(s);
                            no_id++;
                            // The cursor moves along X by the part length plus one saw kerf.
                            // Example: kX 10, l1 450, blade 4 gives 464.
                            kX = kX+l1 + blade;

                            // PartIDs and PT_Crds are index-aligned, so the same index is always
                            // removed from both.
                            treg_bar_3.PartIDs.RemoveAt(ind);
                                treg_bar_3.PT_Crds.RemoveAt(ind);
                            Debug.Log("Отрезал деталь1 " + l1 + "X" + w1 + " осталось в полосе = "+treg_bar_3.PartIDs.Count);
                        }
                        else
                        {
                            XmlElement p1 = CreatePartCut(doc, w1, TYPE_DONE, no_id, "", "H2");
                            no1.AppendChild(p1);
                            Debug.Log("H2 "+ treg_bar_3.L + "x" + treg_bar_3.W+"  "+l1+"x"+w1);
                            NO_strings s = new NO_strings(w1, l1, 0, x1, y1, layer, no_id);
                            first_line.NO_STR.Add(s);
                            no_id++;
                            kY = kY + w1+blade;

                            treg_bar_3.PartIDs.RemoveAt(ind);
                                treg_bar_3.PT_Crds.RemoveAt(ind);

                                Debug.Log("Отрезал деталь2 " + l1 + "X" + w1 + " осталось в полосе = " + treg_bar_3.PartIDs.Count);
                            }
                    }
                    else
                    {
                        Debug.Log("Резка деталей. Нет деталей");
                    }
                    
                        }
                    
                    //резка заготовок
                    Debug.Log("Резка заготовок PC = " + treg_bar_3.PartIDs.Count);
                    int iter = 0;
                    // Runs while the strip still holds parts, each pass turning the part at the
                    // cursor into a new child strip. If no part starts exactly at the cursor, the
                    // loop breaks and the leftover parts stay in this strip.
                    for (int j1 = 0; treg_bar_3.PartIDs.Count > 0; j1++)
                    {
                        Debug.Log("Проход цикла резки заготовок "+j1);
                        iter++;
                        int ind1 = -1;
                        // Only an exact match on both coordinates counts.
                        for (int j = 0; j < treg_bar_3.PartIDs.Count; j++)
                        {
                            if (treg_bar_3.PT_Crds[j].X == kX && treg_bar_3.PT_Crds[j].Y == kY  )
                            {
                                ind1 = j;
                                j = treg_bar_3.PartIDs.Count;
                            }
                        }
                        Debug.Log(t + "ind1 = " + ind1+" PC = "+ treg_bar_3.PartIDs.Count);
                        if (ind1 != -1)
                        {
                            Debug.Log("Line " + treg_bar_3.L + " X " + treg_bar_3.W);
                            int l, w, x, y;
                            Get_L_W(o, treg_bar_3, ind1, out l, out w, out x, out y);
                        
                            Debug.Log("Деталь под заготовку "+l+"X"+w);
                                //ищем деталь, которая не соответствует резу НИЗ
                                int variant = 1;
                                for (int j = 0; j < treg_bar_3.PartIDs.Count; j++)
                                {
                                    if (j != ind1)
                                    {
                                        int l1, w1,  x1,  y1;
                                        Get_L_W(o, treg_bar_3, j, out  l1, out  w1, out  x1, out  y1);

                                        if (x <= x1 && x + l >= x1 && x + l < x1 + l1)
                                        {
                                            variant = 2;
                                            j = treg_bar_3.PartIDs.Count;
                                        }
                                }
                                }
                                CLine cll1 = new CLine();
                                cll1.PartIDs = new List<int>();
                                cll1.PT_Crds = new List<Crd>();
                                Debug.Log("Вариант " + variant);
                                if (variant == 1)
                            {
                                // Variant 1 in a horizontal strip makes a vertical child strip as
                                // wide as the part's l.
                                if (active_bar.isHorizon)
                                {
                                    if (kY == active_bar.Line.Tcrd.Y)
                                        cll1.L = active_bar.W;
                                    else
                                    {
                                        // At the strip's top edge the child takes the bar's W as
                                        // its length; below it, the length is the bar's L plus the
                                        // strip's Y minus the part's y.
                                        cll1.L = active_bar.L + active_bar.Line.Tcrd.Y - y;
                                    }
                                    cll1.W = l;
                                    cll1.Tcrd = new Crd(kX, kY);
                                    for (int j = 0; j < treg_bar_3.PartIDs.Count; j++)
                                    {
                                        int l1, w1, x1, y1;
                                        Get_L_W(o, treg_bar_3, j, out  l1, out  w1, out  x1, out  y1);

                                        // Moves every part lying fully inside the X span [x, x+l]
                                        // into the child strip. The j-- keeps the scan on the
                                        // element that slid into the removed slot.
                                        if (x <= x1 && x + l >= x1 + l1)
                                        {
                                            cll1.PartIDs.Add(treg_bar_3.PartIDs[j]);
                                            cll1.PT_Crds.Add(treg_bar_3.PT_Crds[j]);
                                            treg_bar_3.PartIDs.RemoveAt(j);
                                            treg_bar_3.PT_Crds.RemoveAt(j);
                                            j--;
                                        }

                                    }
                                    XmlElement p = CreatePartCut(doc, l, TYPE_NOT_DONE, no_id, "", "V1 ");
                                    no1.AppendChild(p);
                                    Bar bar = new Bar(cll1, active_bar, layer, false,no_id, false,false);
                                    active_bar.Childs.Add(bar);
                                    // Example: kX 10, cll1.W 500, blade 4 moves the cursor to 514.
                                    kX = kX + cll1.W + blade;
                                    Debug.Log("Отрезал заготовку11 " + cll1.L + "x" + cll1.W + "  PC = " + cll1.PartIDs.Count);

                                }
                                else
                                {
                                    if (kY == active_bar.Line.Tcrd.Y)
                                        cll1.L = active_bar.W;
                                    else
                                    {
                                        cll1.L = active_bar.L + active_bar.Line.Tcrd.Y - y;
                                    }
                                    cll1.W = l;
                                    cll1.Tcrd = new Crd(kX, kY);
                                    // In a vertical strip these two assignments give the child its
                                    // final size: the bar's W by the part's w.
                                    cll1.L = active_bar.W;
                                    cll1.W = w;
                                    int xxx = 0;
                                    int ly = 0;
                                    int ww = 0;
                                    for (int j = 0; j < treg_bar_3.PartIDs.Count; j++)
                                    {
                                        int l1, w1, x1, y1;
                                        Get_L_W(o, treg_bar_3, j, out  l1, out  w1, out  x1, out  y1);


                                        // Here containment is tested along X using the widths w
                                        // and w1.
                                        if (x <= x1 && x + w >= x1 + w1)
                                        {
                                            cll1.PartIDs.Add(treg_bar_3.PartIDs[j]);
                                            cll1.PT_Crds.Add(treg_bar_3.PT_Crds[j]);
                                            treg_bar_3.PartIDs.RemoveAt(j);
                                            treg_bar_3.PT_Crds.RemoveAt(j);
                                            j--;
                                            xxx = x1;
                                            ly = w1;
                                            ww = l1;
                                        }

                                    }
                                    // The print code carries diagnostic text: the child's size,
                                    // the anchor and last moved part's x and length, and the sums
                                    // built from them.
                                    XmlElement p = CreatePartCut(doc, w, TYPE_NOT_DONE, no_id, "", no_id + "V11 "+cll1.L+"x"+cll1.W+" | x1="+x + " x2 =" + xxx+" l1="+l+" l2="+ww+"kX="+(xxx+ww)   +" kY=" + ly);
                                    no1.AppendChild(p);
                                    Bar bar = new Bar(cll1, active_bar, layer, false, no_id, true,false);
                                    active_bar.Childs.Add(bar);
                                    // In a vertical strip the cursor moves along Y by the child's
                                    // width plus blade.
                                    kY = kY + cll1.W + blade;


                                    Debug.Log("Отрезал заготовку12 " + cll1.L + "x" + cll1.W + "  PC = " + cll1.PartIDs.Count);
                                }
                                // Both variant 1 branches used no_id for their child bar and part
                                // element, so it is advanced once here.
                                no_id++;
                            }
                            else
                            {
                                Debug.Log(t + "v2 new line " );
                                // A bar created by variant 2 splits off a child that is only as
                                // wide as the anchor part.
                                if (active_bar.V2A)
                                {
                                    Debug.Log("V2A");
                                    cll1.L = active_bar.Line.W;
                                    cll1.W = w;
                                    cll1.Tcrd = new Crd(kX, kY);



                                    cll1.PartIDs.Add(treg_bar_3.PartIDs[ind1]);
                                    cll1.PT_Crds.Add(treg_bar_3.PT_Crds[ind1]);
                                    treg_bar_3.PartIDs.RemoveAt(ind1);
                                    treg_bar_3.PT_Crds.RemoveAt(ind1);
                                    //ищем рядом расположен
                                    for (int j = 0; j < treg_bar_3.PartIDs.Count; j++)
                                    {
                                        int l1, w1, x1, y1;
                                        Get_L_W(o, treg_bar_3, j, out  l1, out  w1, out  x1, out  y1);
                                        Debug.Log(x + " " + x1 + " | " + y + " " + y1 + " | " + (y + w) + " " + (y1 + w1));
                                        // Besides the anchor, the child takes parts lying to its
                                        // right whose Y span fits inside [y, y+w].
                                        if (x < x1 && y <= y1 && y + w >= y1 + w1)
                                        {
                                            cll1.PartIDs.Add(treg_bar_3.PartIDs[j]);
                                            cll1.PT_Crds.Add(treg_bar_3.PT_Crds[j]);
                                            treg_bar_3.PartIDs.RemoveAt(j);
                                            treg_bar_3.PT_Crds.RemoveAt(j);
                                            j--;
                                        }

                                    }
                                    // The cursor moves along Y past the child strip and one blade
                                    // width.
                                    kY = kY + w + blade;


                                    Bar bar = new Bar(cll1, active_bar, layer, false,no_id, true,false);
                                    bar.V2A = true;
                                    active_bar.Childs.Add(bar);

                                    XmlElement p = CreatePartCut(doc, cll1.W, TYPE_NOT_DONE, no_id, "", "V2A");

                                    no1.AppendChild(p);
                                    Debug.Log("Отрезал заготовку21 " + cll1.L + "x" + cll1.W + "  PC = " + cll1.PartIDs.Count);
                                    no_id++;
                                }
                                else
                                {
                                    // A bar not yet marked V2A gives all its remaining parts to
                                    // one child strip.
                                    int maxX = 0;
                                    // The j--, j++ step leaves j at 0, so the first remaining part
                                    // is taken each time until the list is empty. This also ends
                                    // the outer blanks loop.
                                    for (int j = 0; j < treg_bar_3.PartIDs.Count; j--,j++)
                                {
                                        int l1, w1, x1, y1;
                                        Get_L_W(o, treg_bar_3, j, out  l1, out  w1, out  x1, out  y1);

                                        cll1.PartIDs.Add(treg_bar_3.PartIDs[j]);
                                    cll1.PT_Crds.Add(treg_bar_3.PT_Crds[j]);
                                    treg_bar_3.PartIDs.RemoveAt(j);
                                    treg_bar_3.PT_Crds.RemoveAt(j);
                                    int xx = x1 + l1;
                                        if (xx > maxX )
                                        maxX = xx;
                                    }
                                    cll1.L = active_bar.Line.W;
                                    // Width runs from the anchor's x to the bar's end, less the
                                    // trim. Example: L 2000, x 600, trim 10 gives 1390.
                                    cll1.W = active_bar.L - x - trim;
                                    cll1.Tcrd = new Crd(kX, kY);
                                    Bar bar = new Bar(cll1, active_bar, layer, false,no_id, false,false);
                                    bar.V2A = true;
                                    active_bar.Childs.Add(bar);
                                    XmlElement p = CreatePartCut(doc, cll1.W, TYPE_NOT_DONE, no_id, "", "V2");
                                    no1.AppendChild(p);
                                    Debug.Log("Отрезал заготовку22 " + cll1.L + "x" + cll1.W + "  PC = " + cll1.PartIDs.Count);
                                    no_id++;
                                }
                            }
                            
                        }
                        else
                        {
                            Debug.Log("Резка заготовок. Нет деталей!");
                            break;
                        }
                    }
                    // The strip's no. element is appended only after all its cuts, so its part
                    // elements are already inside it.
                    panel.AppendChild(no1);
                    Debug.Log("---------Конец резки заготовок---------------");
                }
                else if (active_bar.ROOT)
                {
                    // The root has no uncut child left, so the sheet is finished.
                    a = false;

                }
                else
                {
                    // Every child of this bar is cut, so the bar is marked cut and the walk climbs
                    // back to its parent at the shallower layer.
                    Debug.Log("NO BARS layer = " + layer);
                    layer--;
                    Debug.Log("Полоса порезана " + active_bar.Line.L + "X" + active_bar.Line.W);
                    active_bar.Cutted = true;
                    active_bar = active_bar.Parent;
               }
            }
            // Writes the last first-line strip's collected parts, last collected first, continuing
            // the no. numbering.
            if (first_line != null)
            {
                Debug.Log("FIRST LINE layer = " + layer);
                for (int j = first_line.NO_STR.Count - 1; j >= 0; j--)
                {
                    Debug.Log("end npp = " + part_id);

                        panel.AppendChild(CreateNO(doc, part_id, first_line.NO_STR[j]));
                        part_id ++;
                    }
                }
                project.AppendChild(panel);
        }
    }

        // The project element is always appended and saved, even when no sheets were written.
        doc.AppendChild(project);
        doc.Save(path);
        Debug.Log("----------------- END TEST XML _-------------------");
    }

    /// <summary>
    /// Gets the processed size of the part at index p of Line, plus its stored coordinates. A
    /// PartIDs entry below -1 marks a rotated part, so L and W are swapped; -1 itself is not
    /// treated as rotated. Example: entry -3 with size 600 by 400 gives L 400 and W 600.
    /// </summary>
    private void Get_L_W(Order o, CLine Line, int p, out int L, out int W, out int X, out int Y)
        {
            L = 0;
            W = 0;
            bool r = false;
            if (Line.PartIDs[p] < -1)
            {
                r = true;
            }
            Crd c = Line.PT_Crds[p];
        
        int l1, w1;
        // The Crd's id_in_order selects the part in o.Parts; the size comes from that part's
        // GetSize_withProcessing_U.
        o.Parts[c.id_in_order].GetSize_withProcessing_U(o, out l1, out w1);
                 L = l1;
                 W = w1;
            if (r)
            {
                L = w1;
                W = l1;
            }


            X = c.X;
            Y = c.Y;
        }

    /// <summary>
    /// Builds a no. element named after the blank's id from the Zagotovka's own length, width, trim
    /// and position values.
    /// </summary>
    private XmlElement Zagotovka_XML(XmlDocument doc, Zagotovka zag)
    {
        XmlElement no = doc.CreateElement(NO_ + zag.id);
        no.SetAttribute(LE, zag.length);
        no.SetAttribute(WE, zag.width);

        no.SetAttribute(TRIM, zag.trim);
        no.SetAttribute(XE, zag.X_coord);
        no.SetAttribute(YE, zag.Y_coord);
        no.SetAttribute(LAYER, zag.Layer + "");
        no.SetAttribute(ID, zag.id + "");
        return no;
    }
    private XmlElement Polosa_Cut_XML(XmlDocument doc, float cut, int type, int id, string code, string print_code)
    {
        XmlElement part = doc.CreateElement(PART);
        // The invariant culture keeps a decimal point in the cut value whatever the machine's
        // locale, so 4.4 is written as 4.4 and not 4,4.
        part.SetAttribute(CUT, "" + cut.ToString(System.Globalization.CultureInfo.InvariantCulture));
        part.SetAttribute(TYPE, type + "");
        part.SetAttribute(ID, id + "");

        part.SetAttribute(CODE, code);
        part.SetAttribute(PRINT_CODE, print_code);

        return part;
    }
    /// <summary>
    /// Builds a part element for one cut. The integer size is formatted through
    /// Sk_Utils.GetSize_from_U with 1, while type and id are written as plain integers.
    /// </summary>
    private XmlElement CreatePartCut(XmlDocument doc, int cut, int type, int id, String code, String print_code)
    {
        XmlElement part = doc.CreateElement(PART);
        part.SetAttribute(CUT, Sk_Utils.GetSize_from_U(cut,1));
        part.SetAttribute(TYPE, type+"" );
        part.SetAttribute(ID, id + "");

        part.SetAttribute(CODE, code);
        part.SetAttribute(PRINT_CODE, print_code);

        return part;
    }


    /// <summary>
    /// Builds a panelN element. Sizes, material, thickness and saw arrive already formatted as
    /// strings; only num is formatted here.
    /// </summary>
    private XmlElement CreatePanel(XmlDocument doc, int index,
                               String L, String W, int num,
                               String Material, String thickness, String saw,
                                    String mcode)
    {
        XmlElement panel = doc.CreateElement(PANEL + index);
        panel.SetAttribute(LE, L);
        panel.SetAttribute(WE, W);
        panel.SetAttribute(NUM, num.ToString(System.Globalization.CultureInfo.InvariantCulture));
        panel.SetAttribute(MATERIAL, Material);
        panel.SetAttribute(THICKNESS, thickness);
        panel.SetAttribute(SAW, saw);
        panel.SetAttribute(MCODE, mcode);
        return panel;
    }

    /// <summary>
    /// Builds the no. element numbered index for a strip or sheet. Geometry and trim go through
    /// Sk_Utils.GetSize_from_U with 1, while layer and id are written as plain integers.
    /// </summary>
    private XmlElement CreateNO(XmlDocument doc, int index, int L, int W,
                                int trim, int x, int y, int layer, int id)
    {
        XmlElement no = doc.CreateElement(NO_ + index);
        no.SetAttribute(LE, Sk_Utils.GetSize_from_U(L, 1));
        no.SetAttribute(WE, Sk_Utils.GetSize_from_U(W, 1));

        no.SetAttribute(TRIM, Sk_Utils.GetSize_from_U(trim, 1));
        no.SetAttribute(XE, Sk_Utils.GetSize_from_U(x, 1));
        no.SetAttribute(YE, Sk_Utils.GetSize_from_U(y, 1));
        no.SetAttribute(LAYER, layer + "");
        no.SetAttribute(ID, id + "");

        return no;
    }
    /// <summary>
    /// Builds a no. element numbered index for a finished part, copying the strings held in the
    /// NO_strings record.
    /// </summary>
    private XmlElement CreateNO(XmlDocument doc, int index, NO_strings s)
    {
        XmlElement no = doc.CreateElement(NO_ + index);
        no.SetAttribute(LE, s.LE);
        no.SetAttribute(WE, s.WE);

        no.SetAttribute(TRIM, s.TRIM);
        no.SetAttribute(XE, s.XE);
        no.SetAttribute(YE, s.YE);
        no.SetAttribute(LAYER, s.LAYER);
        no.SetAttribute(ID, s.ID);

        return no;
    }


    /// <summary>
    /// Makes a line of the given size. PartIDs, PT_Crds and Tcrd are left for the caller to set.
    /// </summary>
    private CLine CreateLine(int L, int W)
    {
        CLine Line = new CLine();
        Line.L = L;
        Line.W = W;
        Debug.Log("CreateLine" + "  " + L + " X " + W);
        return Line;
    }
    /// <summary>
    /// Same as the two-argument overload, but the line keeps the caller's list object itself, so
    /// later removals from the line also change that list.
    /// </summary>
    private CLine CreateLine(int L, int W, List<int> Parts)
    {
        CLine Line = new CLine();
        Line.L = L;
        Line.W = W;
        Line.PartIDs = Parts;
        Debug.Log("CreateLineP" + "  " + L + " X " + W);
        return Line;
    }

}
