/*
 * Exports an order's cutting plans as one XML project file and, if asked, writes one EMF label
 * image per part. OPT_XML runs up to two passes, the snip sheets first and then the full sheets.
 * For each sheet it emits a numbered panel element and slices the sheet into strips, turning the
 * cut direction where a strip does not match the current one. It then walks a tree of Bar_Panel
 * nodes depth first, cutting finished parts and blanks from each bar and appending numbered "no."
 * elements. GetVariant2 and GapExist decide how a blank is split off, and Get_L_W reads a part's
 * size and position. The fields DIR_, Sable and GAP are set during OPT_XML and read by gCrd and
 * Get_OX.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Drawing;
using System.Xml;
using System.IO;
using System.Globalization;


/// <summary>
/// Every call to OPT_XML overwrites the fields below, and the private helpers read them while that
/// export runs.
/// </summary>
public class KDT_OPT  : MonoBehaviour
{
    /// <summary>
    /// These are the element and attribute names of the output XML. PANEL and NO_ get a running
    /// number appended, so the elements come out as names such as "panel1" or "no.3".
    /// </summary>
    private const string PROJECT = "project";
    private const string PANEL = "panel";
    private const string NO_ = "no.";
    private const string NUM = "num";
    private const string MATERIAL = "material";
    private const string THICKNESS = "thickness";
    private const string SAW = "saw";
    private const string MCODE = "mcode";
    private const string PART = "part";
    private const string CUT = "cut";
    private const string TYPE = "type";
    /// <summary>
    /// TYPE_NOT_DONE marks a cut that yields a strip or blank to be cut further. Part cuts and the
    /// Sable gap cut pass the literal 1, the same value as TYPE_DONE.
    /// </summary>
    private const int TYPE_NOT_DONE = 2;
    private const int TYPE_DONE = 1;
    private const string ID = "id";
    private const string CODE = "code";
    private const string PRINT_CODE = "print_code";
    private const string LAYER = "layer";
    private const string TRIM = "trim";
    private const string XE = "x";
    private const string YE = "y";
    private const string LE = "l";
    private const string WE = "w";
    /// <summary>
    /// rez_HORZ and rez_VERT are the two results Rez_for_LINE can return. Inside OPT_XML a local
    /// variable named rez_HORZ hides this constant.
    /// </summary>
    private const bool rez_HORZ = true;
    private const bool rez_VERT = false;
    private const bool HORZ = true;
    private const bool VERT = false;

    /// <summary>
    /// Sable is copied from the order at each export. When it is set and the sheet's Alg is not 3,
    /// a gap strip is cut before each strip that runs in the current direction.
    /// </summary>
    private bool Sable;
    /// <summary>
    /// GAP is copied from o.Sable_U. The gap strip's width is GAP minus two saw kerfs.
    /// </summary>
    private int GAP;

    /// <summary>
    /// Returns crd unchanged when DIR_ is true. Otherwise it returns a new Crd with X and Y
    /// exchanged, so (100, 40) becomes (40, 100). This maps bar positions into output x/y according
    /// to the first cut direction of the current sheet.
    /// </summary>
    private OldModel.Crd gCrd(OldModel.Crd crd)
    {
        if (DIR_)
            return crd;
        else return new OldModel.Crd(crd.Y, crd.X);

    }

    /// <summary>
    /// OPT_XML sets this at the start of every sheet from rez_HORZ. If a sheet has no lines,
    /// rez_HORZ keeps its value from the previous sheet, and it starts as true.
    /// </summary>
    private bool DIR_ = true;


    /// <summary>
    /// Builds the default base name by joining each non-empty piece followed by "_". The counts of
    /// snips and sheets are added only when they are exported. Example: customer "C", material "M",
    /// order "17", 3 snips and 2 sheets give "C_M_17_3_обрезков_2_листов". With every piece empty
    /// and nothing exported the result is "". The caller adds the ".xml" extension.
    /// </summary>
    private string Get_iPil_filename(Order o, bool expSnips, bool ExpSheets)
    {
        string file = "";
        var mname = o.Customer;
        var mat = o.Material;
        var nzak = o._Order;

        if (!string.IsNullOrEmpty(mname))
        {
            file += mname + "_";
        }
        if (!string.IsNullOrEmpty(mat))
        {
            file += mat + "_";
        }
        if (!string.IsNullOrEmpty(nzak))
        {
            file += nzak + "_";
        }
        if (expSnips && o.cutSnips != null && o.cutSnips.Count > 0)
            file += o.cutSnips.Count.ToString() + "_обрезков_";
        if (ExpSheets && o.cutSheets != null && o.cutSheets.Count > 0)
            file += o.cutSheets.Count.ToString() + "_листов";
        return file;
    }


    /// <summary>
    /// Renders one label per entry of o.Parts into path/dir as 1.emf, 2.emf and so on. It returns
    /// an array in which entry i holds dir + "\\" + (i + 1), with no extension. Get_L_W returns a
    /// part_id that indexes this same array, and the entry is written as the code attribute of that
    /// part's cut.
    /// </summary>
    private string[] GenerateLabels(Order o,string path, string dir )
    {
        int Num = o.Parts.Count;

        string[] archive = new string[Num];

        string ext = ".emf";
        string new_path = Path.Combine(path, dir);

        DirectoryInfo dirinfo = new DirectoryInfo(new_path);
        
        // Creates the label directory when it is missing. Otherwise the images are written into
        // the existing directory under the same numbered names.
        if (!dirinfo.Exists)
        {
          dirinfo.Create();
        }
        else
        {
            int i = 1;
            while (!dirinfo.Exists)
            {
                i++;
                dir += i;
                new_path = Path.Combine(path, dir);
                dirinfo = new DirectoryInfo(new_path);
            }
        }


        // The template XML is read from Unity's StreamingAssets folder, and the generator receives
        // the whole order.
        var emf_gen = new EMF_Generator(Path.Combine(Application.streamingAssetsPath, "ipil_template.xml"), o);

        for (int i=0;i<Num;i++)
        {
           
            var image = emf_gen.Get_Label_for_Part(i);
            string ix = (i + 1).ToString() ?? "";

            image.Save(Path.Combine(new_path, ix + ext));

            // The stored reference always uses a backslash separator, whatever path separator the
            // platform uses.
            archive[i] = dir + "\\" + ix;
        }

       
        return archive;
    }


    /// <summary>
    /// Main export. The file is written to path/filename.xml. fname returns the base name that was
    /// actually used, either the given one or the generated one. Labels go to the folder
    /// filename_Labels. The XML becomes one project root holding one panelN per sheet, and each
    /// panel holds its no.N elements.
    /// </summary>
    public void OPT_XML(Order o, string path, string filename,bool ExportSnips,bool ExportSheets ,bool PrintLabels,out string fname)
    {
        if(o.cutSheets!=null)
            Debug.Log("---------- OPT XML START _________________ o.cutSheets.Count = " + o.cutSheets.Count.ToString());
        string ext = ".xml";
        // An empty or null filename makes the export use the generated name, so fname and the
        // label folder follow it too.
        if (string.IsNullOrEmpty(filename))
            filename = Get_iPil_filename(o, ExportSnips, ExportSheets);
        fname = filename;
        string dirname = filename + "_Labels";

        string filePath = Path.Combine(path, filename + ext);
        string[] LabelArchive;

        // Without labels, the array is filled with empty strings of the same length, so the later
        // lookups LabelArchive[part_id] still succeed and write an empty code.
        if (PrintLabels)
        {
            LabelArchive = GenerateLabels(o, path,dirname);
        }
        else
        {
            LabelArchive = new string[o.Parts.Count];
            for (int i = 0; i < o.Parts.Count;i++)
            {
                LabelArchive[i] = "";
            }

        }
        XmlDocument doc = new XmlDocument();
        XmlDeclaration xmlDeclaration = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
        doc.AppendChild(xmlDeclaration);
        XmlElement rootNode = doc.CreateElement(PROJECT);

        // saw and trim are in the order's internal units and are formatted only when written.
        // layer numbers panel elements across both passes, so sheet panels continue counting after
        // the snip panels.
        int saw = o.parameters.Blade_U;
        int trim = o.parameters.Padding_U;
        int layer = 1;
        
        // Holds the current cut direction while a sheet is sliced into strips, and it flips at
        // each turn.
        bool rez_HORZ = true;
        bool DoSnips = true;
        bool NeedRun = true;
        
        Sable = o.Sable;
        GAP = o.Sable_U;
        // This is the width of the Sable gap strip. For example, GAP 40 and saw 4 give 40 - 8 =
        // 32.
        int rest = GAP - 2 * saw;


        // The first pass takes the snip sheets when ExportSnips is set. Every later pass takes the
        // full sheets only if ExportSheets is set, and then the loop ends. With ExportSnips true
        // and ExportSheets false, pass one writes the snips and pass two finds oSheet null and
        // stops. With ExportSnips false there is a single pass.
        while(NeedRun)
        {
            List<OldModel.CSheet> oSheet = o.cutSheets;
            if (ExportSnips && DoSnips)
            {
                oSheet = o.cutSnips;
                DoSnips = false;
            }
            else
            {
                if (ExportSheets)
                    oSheet = o.cutSheets;
                else oSheet = null;
                
                NeedRun = false;
            }

            if (oSheet != null)
            {
                for (int NN = 0; NN < oSheet.Count; NN++)
            {
                Debug.Log("=-=-=-=-=-=-=-=-=-=-=- NEW LIST " + (NN + 1).ToString() + "=-=-=-=-=-=-=-=-=-=-=-=-=-=-=" );

                // These counters are per sheet. npp is the layer value written into no. elements
                // and tracks depth in the bar tree. n_layer numbers the no. elements inside this
                // panel. bar_index gives ids to cuts and bars in creation order.
                var sh = oSheet[NN];
                int npp=1;
                int n_layer = 1;
                int bar_index = 0;

                
                // The root bar covers the whole sheet at (0, 0). The part-cutting walk ends when
                // it climbs back to a bar flagged isROOT.
                var lineFSheet = CreateLine(sh.L,sh.W);
                lineFSheet.Tcrd = new OldModel.Crd(0, 0);
                var ActiveBar = new Bar_Panel(lineFSheet, null, npp, true, bar_index,true, false);
                ActiveBar.isROOT = true;



                // The panel carries the sheet size, sh.Count as num, the blade width as saw, and
                // the sheet's Alg value as mcode.
                XmlElement sheet = CreatePanel(doc, layer,
                    Sk_Utils.GetSize_from_U(sh.L, 1),
                    Sk_Utils.GetSize_from_U(sh.W, 1),
                    sh.Count,
                    o.Material,
                    o.Thickness,
                    Sk_Utils.GetSize_from_U(o.parameters.Blade_U,1),
                    sh.Alg.ToString() ?? ""
                    );
                layer++;

                bool n;
                 // The first line decides the first cut direction. A sheet with no lines keeps the
                 // direction left from the previous sheet.
                 if(sh.Lines.Count!=0)
                    rez_HORZ = Rez_for_LINE(o, sh, 0, true,out n);
                DIR_ = rez_HORZ;
                    

                // The root is marked with the opposite of the first strip direction.
                ActiveBar.isHorizon = !rez_HORZ;

                
                // This loop only writes to the log. It calls Rez_for_LINE for each line to show
                // its direction.
                for(int i=0;i<sh.Lines.Count;i++)
                {
                    string sk = "*** " + (i + 1).ToString()  + "  " + sh.Lines[i].L.ToString() + " X " + sh.Lines[i].W.ToString()  + "   " + Rez_for_LINE(o, sh, i, true, out n).ToString();
                    Debug.Log(sk);
                }

                // The first no. element describes the whole sheet with its trim. The strip cuts
                // are appended under it until the first turn replaces NEW_NO.
                var NEW_NO = CreateNO(doc, n_layer, ActiveBar.L, ActiveBar.W, trim, gCrd(ActiveBar.Line.Tcrd).X, gCrd(ActiveBar.Line.Tcrd).Y, npp, ActiveBar.id);
                sheet.AppendChild(NEW_NO);



                n_layer++;
                bar_index++;
                npp++;


                    // Keeps a reference to the root, because ActiveBar moves down at each turn and
                    // the root must be marked cut afterwards.
                    Bar_Panel Parent_Bar = ActiveBar;

                Debug.Log("Цикл резки листа на полосы");
                int i_pol = 0;
                
                for (int j1=0;j1<sh.Lines.Count;j1++)
                    Debug.Log( (j1+1).ToString() + ".   " + sh.Lines[j1].L.ToString() + " X " + sh.Lines[j1].W.ToString() + "  x=" + sh.Lines[j1].Tcrd.X.ToString() + " y=" + sh.Lines[j1].Tcrd.Y.ToString());

                Bar_Panel Child_Bar;

                
                // The trim is applied once at the start, as an offset along the first cut axis.
                // For example, trim 10 with rez_HORZ true sets padding_kret_x = 10 and
                // padding_kret_cut = 10. with_pad records that this trim still belongs to the
                // current bar, and the first turn clears it.
                bool with_pad = false;
                int padding_kret_x = 0;
                int padding_kret_y = 0;
                int padding_kret_cut = 0;

             
               
                if (trim!=0)
                {

                    if (rez_HORZ)
                        padding_kret_x += trim;
                    else padding_kret_y += trim;
                    with_pad = true;
                    padding_kret_cut = trim;
                  
                }

                
                // Cuts strips while each line's direction matches rez_HORZ. On a mismatch it turns
                // instead: the remaining area becomes a new bar, its no. element takes the
                // following strip cuts, and the direction flips. i_pol only advances after a strip
                // is cut, so after a turn the same line is tested again against the new direction.
                while (i_pol < sh.Lines.Count)
                {
                    Rez_for_LINE(o, sh, i_pol, rez_HORZ,out bool n3);
                  
                    if (rez_HORZ == Rez_for_LINE(o, sh, i_pol, rez_HORZ, out bool n2))
                    {

                        OldModel.Crd ActiveCrd = new OldModel.Crd(padding_kret_y, padding_kret_x);
                        // Sable gap strip. For Alg 1 it spans the sheet's L with width rest at y =
                        // padding_kret_x. Otherwise it spans the sheet's W with length rest at x =
                        // padding_kret_y. It gets its own no. element with trim 0. The offset then
                        // moves by rest + saw, so offset 10 with rest 32 and saw 4 becomes 46.
                        if (Sable && sh.Alg!=3)
                        {
                            NEW_NO.AppendChild(CreatePartCut(doc, rest, 1, bar_index, "",""));
                            int s_l=0, s_w=0, s_x=0, s_y=0;
                            if (sh.Alg==1)
                            {
                                s_l = sh.L;
                                s_w = rest;
                                s_y = padding_kret_x;
                            }
                            else
                            {
                                s_l = rest;
                                s_w = sh.W;
                                s_x = padding_kret_y;
                            }
                          
                            sheet.AppendChild( CreateNO(doc, n_layer, s_l, s_w, 0, s_x, s_y, npp, bar_index));
                            n_layer++;
                            bar_index++;

                            if (sh.Alg == 1)
                            {
                                s_l = sh.L;
                                s_w = rest;
                                padding_kret_x = padding_kret_x + rest + saw;
                            }
                            else
                            {
                                s_l = rest;
                                s_w = sh.W;
                                padding_kret_y = padding_kret_y + rest + saw;
                            }
                            ActiveCrd = new OldModel.Crd(padding_kret_y, padding_kret_x);

                        }
                       

                        // The strip takes this line's parts and snips and is placed at ActiveCrd,
                        // the running offsets after any gap strip.
                        Child_Bar = GenerateBar(sh, i_pol,
                            ActiveCrd,
                            ActiveBar, npp, with_pad, bar_index, rez_HORZ, true);


                        ActiveBar.Childs.Add(Child_Bar);

                        // The cut length is the line's L, or its W when cutting horizontally. The
                        // offset on that axis then moves by len + saw. For example, W 600, saw 4
                        // and offset 10 give a new offset of 614.
                        int len = sh.Lines[i_pol].L;
                        
                        if (rez_HORZ)
                            len = sh.Lines[i_pol].W;

                        NEW_NO.AppendChild(CreatePartCut(doc, len, TYPE_NOT_DONE,bar_index, "", ""));
                        i_pol++;
                        bar_index++;
                        if (rez_HORZ)
                            padding_kret_x += len + saw;
                        else padding_kret_y += len + saw;

                        Debug.Log("+++Отрезал полосу " + i_pol.ToString() + ".  " + Child_Bar.L.ToString() + " X " + Child_Bar.W.ToString() + " trim " + Child_Bar.Trim.ToString() + "   рез = " + len.ToString() + " x = " + Child_Bar.Line.Tcrd.X.ToString() + " y = " + Child_Bar.Line.Tcrd.Y.ToString() + " trim " + Child_Bar.Trim.ToString());
                    }
                    else
                    {
                        // At a turn the remaining area is sized as the sheet dimension minus the
                        // offset on one axis, with the line's size on the other. The trim is
                        // subtracted as well once with_pad is false. Example: sheet L 2800,
                        // padding_kret_y 1208, trim 10 and with_pad false give 2800 - 1208 - 10 =
                        // 1582.
                        Debug.Log("+++поворот листа");
                        OldModel.CLine newLine = new OldModel.CLine();
                        if(rez_HORZ)
                        {
                            newLine.L = sh.L - padding_kret_y;
                            if (!with_pad)
                                newLine.L = newLine.L - trim;
                            newLine.W = sh.Lines[i_pol].W;

                        } else
                        {
                            newLine.L = sh.Lines[i_pol].L;
                            newLine.W = sh.W - padding_kret_x;
                            if (!with_pad)
                                newLine.W = newLine.W - trim;
                        }
                        


                        newLine.Tcrd = sh.Lines[i_pol].Tcrd;

                        if(sh.Lines[i_pol].Tcrd.X==trim||sh.Lines[i_pol].Tcrd.Y==trim)
                        {
                            if (!rez_HORZ)
                                newLine.Tcrd = new OldModel.Crd(0, sh.Lines[i_pol].Tcrd.Y);
                            else newLine.Tcrd = new OldModel.Crd(sh.Lines[i_pol].Tcrd.X, 0);


                        }

                        // This assignment decides the position of the remaining area, using the
                        // running offsets in the same argument order as ActiveCrd.
                        newLine.Tcrd = new OldModel.Crd(padding_kret_y, padding_kret_x);
                        Bar_Panel newBar = new Bar_Panel(newLine, ActiveBar, npp, with_pad, bar_index, rez_HORZ, true);
                        
                        ActiveBar.Childs.Add(newBar);

                        int len = sh.Lines[i_pol].L;

                        if (rez_HORZ)
                            len = sh.Lines[i_pol].W;

                        // Records the turn cut on the old no. element. XmlNode.AppendChild moves a
                        // node that is already in the document, so the old element is placed after
                        // anything appended since, such as gap strips.
                        NEW_NO.AppendChild(CreatePartCut(doc, len, TYPE_NOT_DONE, bar_index, "", ""));

                        sheet.AppendChild(NEW_NO);

                        Debug.Log("+++Отрезал поворотную полосу " + i_pol.ToString() + "  " + newBar.L.ToString() + " X " + newBar.W.ToString() + "   рез = " + len.ToString() + " x = " + newBar.Line.Tcrd.X.ToString() + " y = " + newBar.Line.Tcrd.Y.ToString() + " trim " + newBar.Trim.ToString());

                        // The new no. element gets padding_kret_cut, which is the trim on the
                        // first turn and 0 on later turns, and it receives the following strip
                        // cuts.
                        NEW_NO = CreateNO(doc, n_layer, newBar.L, newBar.W, padding_kret_cut, gCrd(newBar.Line.Tcrd).X, gCrd(newBar.Line.Tcrd).Y, npp, bar_index);
                        sheet.AppendChild(NEW_NO);

                        

                        // Later strips become children of the remaining area, so the bar tree
                        // nests one level deeper per turn.
                        ActiveBar = newBar;
                        // After the first turn the trim is moved onto the other axis offset and
                        // the pad flags are cleared. This way the trim counts once per axis.
                        if (with_pad)
                        {
                            if (rez_HORZ)
                                padding_kret_y += trim;
                            else padding_kret_x += trim;
                        }

                        with_pad = false;
                        padding_kret_cut = 0;
                        Debug.Log("*/* Отключил обрезку");


                        rez_HORZ = !rez_HORZ;


                        n_layer++;
                        npp++;
                        bar_index++;

                    }
                }
                Debug.Log("+++Лист разрезан на полосы npp " + n_layer.ToString());

                // Only the root is marked cut here. The walk below starts at ActiveBar, which is
                // the deepest remaining area, or the root if there was no turn.
                Parent_Bar.Cutted = true;
                bool SearchSheet = true;
                    /*******************цикл резки полос на заготовку***********************************/
                    /* Пример реализации - при резке одного листа: 
                    * 1. Лист разрезался на 4 полосы (зеленые), но полосы разрезались по-разному, одна - вырезая сразу заготовку, три - на еще две (2 и 3). 
                    * 2. Если первый делается разрезом сверху (горизонтальным), то резать нужно сразу все заготовки на 4-й полосе и возвращаться к 3-й.
                    * 3. Если первый разрез боковой (вертикальный), то нарезать нужно все заготовки на полосе 3, после этого возвращаться к полосе №2 и резать заготовки на ней (если на полосе 3 есть хотя бы одна заготовка, сначала режем ее, а потом все остальные). Нарезать полосу №1, сначала ту заготовку, которую начали нарезать ранее, затем все остальные.
                    * 4. Таким образом, возвращаемся от 4-й полосы к первой.
                    */
                    int t = 0;
                // Depth-first walk. Each pass scans ActiveBar's children from the end and takes
                // the first uncut one, ending the scan by setting i to -1. If one is found, that
                // bar is cut. If none is found, the bar's stored part elements are written and the
                // walk climbs to the parent. It stops at the root. Because the scan runs from the
                // end, bars added later are handled first.
                while (SearchSheet)
                {
                    /*Получить полоску для резки*/

                    
                    t++;
                    Debug.Log(">>t = " + t.ToString());
                    bool new_search = false;
                    for (int i = ActiveBar.Childs.Count - 1; i >= 0; i--)
                    {
                        Bar_Panel Bar3 = ActiveBar.Childs[i];
                        Debug.Log("par " + ActiveBar.L.ToString() + "x" + ActiveBar.W.ToString() + "  ch " + Bar3.L.ToString() + "X" + Bar3.W.ToString() + " trim - " + Bar3.Trim.ToString() + "  cutted - " + Bar3.Cutted.ToString());
                    }



                    for (int i = ActiveBar.Childs.Count-1; i >= 0; i--)
                        {
                            Bar_Panel Panel = ActiveBar.Childs[i];
                          
                        if (!Panel.Cutted)
                        {
                            Debug.Log("Смена полосы на резку. Старая полоса " + ActiveBar.Line.L.ToString() + "X" + ActiveBar.Line.W.ToString() + " Новая " + Panel.Line.L.ToString() + "X" + Panel.Line.W.ToString());
                            new_search = true;
                            ActiveBar = Panel;
                            i = -1;
                        }

                    }

                    if (new_search)
                    {

                        #region old 

                        // The bar's no. element gets the trim value only when the bar is flagged
                        // Trim.
                        int trimV = 0;
                        if (ActiveBar.Trim)
                            trimV = trim;
                        // Get_OX receives the bar's size ordered to match isHorizon. Its result is
                        // the x written for this bar's no. element.
                        int kret_x = Get_OX(sh, ActiveBar, gCrd(ActiveBar.Line.Tcrd).X, ActiveBar.L, ActiveBar.W);

                        if (ActiveBar.isHorizon)
                        {
                            Debug.Log(">=-=-1");
                            kret_x = Get_OX(sh, ActiveBar, gCrd(ActiveBar.Line.Tcrd).X, ActiveBar.L, ActiveBar.W);
                        }
                        else
                        {
                            Debug.Log(">=-=-2                    " + ActiveBar.W.ToString());
                            kret_x = Get_OX(sh, ActiveBar, gCrd(ActiveBar.Line.Tcrd).X, ActiveBar.W, ActiveBar.L);
                        }


                        Debug.Log("=-= trim " + trimV.ToString() + "  id + " + ActiveBar.id.ToString());
                        // ActiveXML is created now but appended to the sheet only after all its
                        // cuts are collected. This puts its part cuts first and its blank cuts
                        // after. npp rises so that children carry a deeper layer, and it falls
                        // again when the walk climbs back.
                        ActiveBar.ActiveXML = CreateNO(doc, n_layer,
                            ActiveBar.L,
                            ActiveBar.W,
                            trimV,
                            kret_x,
                            gCrd(ActiveBar.Line.Tcrd).Y,
                            npp, ActiveBar.id);
                        n_layer++;

                        Debug.Log(" Режу полосу =-=" + ActiveBar.L.ToString() + " X " + ActiveBar.W.ToString() + "  trim " + ActiveBar.Trim.ToString() + " trimV = " + trimV.ToString() + "  x=" + gCrd(ActiveBar.Line.Tcrd).X.ToString() + "  y=" + gCrd(ActiveBar.Line.Tcrd).Y.ToString());

                        npp++;


                       
                        // l_bar is ActiveBar.Line itself, so removing ids here uses up the bar's
                        // parts. The cutting cursor starts at the bar's origin and is moved by the
                        // trim along the axis given by isHorizon.
                        OldModel.CLine l_bar = ActiveBar.Line;
                        int kret_x_bar = l_bar.Tcrd.X;
                        int kret_y_bar = l_bar.Tcrd.Y;
                        if (ActiveBar.Trim)
                        {
                            if (ActiveBar.isHorizon)
                            {
                                kret_x_bar += trim;
                            }
                            else kret_y_bar += trim;
                        }



                        // Repeatedly takes the first remaining part. It is cut directly if it
                        // spans the bar across: W equals the line W for horizontal bars, L equals
                        // the line L otherwise. The loop stops at the first part that does not
                        // span, or when none remain. Example: a horizontal bar of width 600 with
                        // first part 700×600 and cursor 10 gets cut 700, and the cursor becomes
                        // 714.
                        bool part_search = true;
                        int HOHO = 0;



                        while (part_search)
                        {
                            Debug.Log("Pежу детали----------------------------------------------------------------------");
                            HOHO++;
                            int p_id = -1;
                            part_search = false;

                            if(l_bar.PartIDs.Count==0)
                            {
                                part_search = false;
                            } else
                            {

                                Debug.Log("Line " + l_bar.L.ToString() + " X " + l_bar.W.ToString());

                                Get_L_W(o, l_bar, 0, out int part_id_L, out int part_id_W, out int x_1, out int y_1, out int part_id);

                                if (ActiveBar.isHorizon)
                                {
                                    if (part_id_W == l_bar.W)
                                    {
                                        part_search = true;
                                        p_id = 0;
                                    }
                                }
                                else
                                {

                                    if (part_id_L == l_bar.L)
                                    {
                                        part_search = true;
                                        p_id = 0;
                                    }


                                }

                            }
                            if (part_search)
                            {
                                Get_L_W(o, ActiveBar.Line, p_id, out int L, out int W, out int X, out int Y, out int part_id);


                                if (ActiveBar.isHorizon)
                                {
                                    ActiveBar.PartCut_XML.Add(CreatePartCut(doc, L, 1, bar_index, LabelArchive[part_id], ""));
                                    kret_x_bar = kret_x_bar + L + saw;
                                    int mk_x = Get_OX(sh, ActiveBar, gCrd(new OldModel.Crd(X, Y)).X, L, W);

                                    // The part's no. element is only stored here. It is written
                                    // out in reverse order when the bar is finished.
                                    ActiveBar.NO_STR.Add(new NO_strings(W, L, 0, mk_x, gCrd(new OldModel.Crd(X, Y)).Y, npp, bar_index));
                                    l_bar.PartIDs.RemoveAt(p_id);
                                    l_bar.PT_Crds.RemoveAt(p_id);
                                    Debug.Log("Отрезал деталь 1 H " + L.ToString() + "X" + W.ToString() + " осталось в полосе = " + l_bar.PartIDs.Count.ToString() + "  lab " + LabelArchive[part_id]);




                                }
                                else
                                {
                                    ActiveBar.PartCut_XML.Add(CreatePartCut(doc, W, 1, bar_index, LabelArchive[part_id], ""));
                                    kret_y_bar = kret_y_bar + W + saw;

                                    int mk_x = Get_OX(sh, ActiveBar, gCrd(new OldModel.Crd(X, Y)).X, L, W);


                                    ActiveBar.NO_STR.Add(new NO_strings(L, W, 0, mk_x, gCrd(new OldModel.Crd(X, Y)).Y, npp, bar_index));
                                    l_bar.PartIDs.RemoveAt(p_id);
                                    l_bar.PT_Crds.RemoveAt(p_id);

                                    Debug.Log("Отрезал деталь 2 V " + L.ToString() + "X" + W.ToString() + " осталось в полосе = " + l_bar.PartIDs.Count.ToString() + "  lab " + LabelArchive[part_id]);
                                }
                                bar_index++;
                            }
                            else
                            {

                                Debug.Log("Резка деталей. Нет деталей");
                            }
                        }

                        Debug.Log("Резка заготовок PC = " + l_bar.PartIDs.Count.ToString());


                        // Blank loop, limited to 15 passes. Each pass looks for a remaining part
                        // whose stored coordinate equals the cursor exactly. A pass that finds
                        // none changes nothing, so parts the cursor never reaches stay in the line
                        // once the limit is hit.
                        int kzag = 0;
                        while (l_bar.PartIDs.Count != 0 && kzag < 15)
                        {
                            Debug.Log("Проход цикла резки заготовок " + kzag.ToString() + " BAR " + ActiveBar.L.ToString()
                                + "X" + ActiveBar.W.ToString() + " hor=" + ActiveBar.isHorizon.ToString());
                            kzag++;

                            int zag_id = -1;
                            for (int i = 0; i < l_bar.PartIDs.Count; i++)
                            {
                                Debug.Log("!!!   " + l_bar.PT_Crds[i].X.ToString() + " X " + l_bar.PT_Crds[i].Y.ToString() +
                                    "     " + kret_x_bar.ToString() + " X " + kret_y_bar.ToString());
                                if (l_bar.PT_Crds[i].X == kret_x_bar && l_bar.PT_Crds[i].Y == kret_y_bar)
                                {
                                    zag_id = i;
                                    i = l_bar.PartIDs.Count;
                                }
                            }



                            if (zag_id != -1)
                            {

                                Get_L_W(o, l_bar, zag_id, out int bx_L, out int bx_W, out int b_x, out int b_y, out int bid);
                                Debug.Log("Деталь под заготовку " + bx_L.ToString() + "X" + bx_W.ToString() + " x=" + b_x.ToString() + " y=" + b_y.ToString());

                                // Returns 1, 2 or 3. 1 splits off a blank as long as the part
                                // along the bar. 2 takes the whole rest of the bar. 3 takes the
                                // part plus one kerf plus the extra size that varZ2plus returns.
                                int varZ2 = GetVariant2(o, l_bar,  zag_id, ActiveBar.isHorizon,out int varZ2plus);

                                OldModel.CLine nLine = new OldModel.CLine();
                                nLine.PartIDs = new List<int>();
                                nLine.PT_Crds = new List<OldModel.Crd>();
                                nLine.Snips = new List<OldModel.CSnip>();

                                Debug.Log("Вариант " + varZ2.ToString() + "  hot = " + ActiveBar.isHorizon.ToString());

                                if (varZ2 == 1)
                                {

                                    // Variant 1 on a horizontal bar: the blank has length bx_L and
                                    // the full bar width. Parts and snips whose x-range lies
                                    // inside [b_x, b_x + bx_L] move into it. i is decremented
                                    // after each RemoveAt so the next item is not skipped.
                                    // Example: b_x 10, bx_L 700 takes a part at x 10 of length
                                    // 700, because 710 >= 710.
                                    if (ActiveBar.isHorizon)
                                    {
                                        nLine.L = bx_L;
                                        nLine.W = l_bar.W;
                                        nLine.Tcrd = new OldModel.Crd(kret_x_bar, kret_y_bar);

                                        for (int i = 0; i < l_bar.PartIDs.Count; i++)
                                        {
                                            int pl1;
                                            int pl2;
                                            int put1;
                                            int put2;
                                            int dpl;
                                            Get_L_W(o, l_bar, i, out pl1, out pl2, out put1,
                                                out put2, out dpl);
                                            if (b_x <= put1 && b_x + bx_L >= put1 + pl1)
                                            {
                                                nLine.PartIDs.Add(l_bar.PartIDs[i]);
                                                nLine.PT_Crds.Add(l_bar.PT_Crds[i]);
                                                l_bar.PartIDs.RemoveAt(i);
                                                l_bar.PT_Crds.RemoveAt(i);
                                                i--;

                                            }


                                        }

                                        for (int i = 0; i < l_bar.Snips.Count; i++)
                                        {
                                            int sl = l_bar.Snips[i].L;
                                            int sx = l_bar.Snips[i].Tcrd.X;

                                            if (b_x <= sx && b_x + bx_L >= sx + sl)
                                            {
                                                nLine.Snips.Add(l_bar.Snips[i]);
                                                l_bar.Snips.RemoveAt(i);

                                                i--;
                                            }
                                        }
                                        kret_x_bar = kret_x_bar + bx_L + saw;
                                        ActiveBar.BarCut_XML.Add(CreatePartCut(doc, bx_L, TYPE_NOT_DONE, bar_index, "", ""));
                                        Debug.Log("PartCut " + bx_L.ToString());
                                        // A blank is created without trim and with the direction
                                        // argument opposite to its parent's (false under a
                                        // horizontal bar, true under a vertical one). A later pass
                                        // of the walk picks it up as an uncut child.
                                        Bar_Panel NewBar = new Bar_Panel(nLine, ActiveBar, npp, false, bar_index, false, false);
                                        ActiveBar.Childs.Add(NewBar);
                                        Debug.Log("Отрезал заготовку11 " + nLine.L.ToString() + "x" + nLine.W.ToString() + "  PC = " + nLine.PartIDs.Count.ToString() + " 1h");



                                    }
                                    else
                                    {
                                        // This is the vertical version of variant 1. It works
                                        // along y with bx_W, and the cursor moves after the blank
                                        // is created.
                                        nLine.L = l_bar.L;
                                        nLine.W = bx_W;
                                        nLine.Tcrd = new OldModel.Crd(kret_x_bar, kret_y_bar);

                                        for (int i = 0; i < l_bar.PartIDs.Count; i++)
                                        {
                                            int pl1;
                                            int pl2;
                                            int put1;
                                            int put2;
                                            int dpl;
                                            Get_L_W(o, l_bar, i, out pl1, out pl2, out put1,
                                                out put2, out dpl);
                                            if (b_y <= put2 && b_y + bx_W >= put2 + pl2)
                                            {
                                                nLine.PartIDs.Add(l_bar.PartIDs[i]);
                                                nLine.PT_Crds.Add(l_bar.PT_Crds[i]);
                                                l_bar.PartIDs.RemoveAt(i);
                                                l_bar.PT_Crds.RemoveAt(i);
                                                i--;
                                            }


                                        }

                                        for (int i = 0; i < l_bar.Snips.Count; i++)
                                        {
                                            int sl = l_bar.Snips[i].W;
                                            int sx = l_bar.Snips[i].Tcrd.Y;

                                            if (b_y <= sx && b_y + bx_W >= sx + sl)
                                            {
                                                nLine.Snips.Add(l_bar.Snips[i]);
                                                l_bar.Snips.RemoveAt(i);
                                                i--;
                                            }
                                        }

                                        ActiveBar.BarCut_XML.Add(CreatePartCut(doc, bx_W, TYPE_NOT_DONE, bar_index, "", ""));
                                        Bar_Panel NewBar = new Bar_Panel(nLine, ActiveBar, npp, false, bar_index, true, false);
                                        ActiveBar.Childs.Add(NewBar);
                                        kret_y_bar = kret_y_bar + bx_W + saw;
                                        Debug.Log("Отрезал заготовку12 рез=" + bx_W.ToString() + "  kY=" + kret_y_bar.ToString() + "  " + nLine.L.ToString() + "x" + nLine.W.ToString() + "  PC = " + nLine.PartIDs.Count.ToString() + " 1v");


                                    }
                                    bar_index++;

                                }
                                else if (varZ2 == 2)
                                {


                                    Debug.Log("ВАРИАНТ 2 HOR " + ActiveBar.isHorizon.ToString() + "  Line.PartIDs.Count " + l_bar.PartIDs.Count.ToString());

                                    // The increment pair i--, i++ leaves i at 0, so each pass
                                    // moves item 0 until the list is empty. Every remaining part
                                    // and snip goes into the blank, which also ends the blank
                                    // loop.
                                    for (int i = 0; i < l_bar.PartIDs.Count; i--, i++)
                                    {
                                        nLine.PartIDs.Add(l_bar.PartIDs[i]);
                                        nLine.PT_Crds.Add(l_bar.PT_Crds[i]);
                                        l_bar.PartIDs.RemoveAt(i);
                                        l_bar.PT_Crds.RemoveAt(i);

                                    }

                                    for (int i = 0; i < l_bar.Snips.Count; i--, i++)
                                    {
                                        nLine.Snips.Add(l_bar.Snips[i]);
                                        l_bar.Snips.RemoveAt(i);
                                    }

                                    Debug.Log("NOPARTS " + ActiveBar.isHorizon.ToString() + "  Line.PartIDs.Count " + l_bar.PartIDs.Count.ToString());

                                    bool bar_v = true;
                                    if (ActiveBar.isHorizon)
                                    {
                                        // The blank runs from the cursor to the bar's far end. For
                                        // example, a bar at x 0 with L 2800 and cursor 714 gives
                                        // 2086. The cursor is not moved because nothing remains to
                                        // cut.
                                        nLine.L = l_bar.Tcrd.X + l_bar.L - kret_x_bar;
                                        nLine.W = l_bar.W;
                                        nLine.Tcrd = new OldModel.Crd(kret_x_bar, kret_y_bar);
                                        ActiveBar.BarCut_XML.Add(CreatePartCut(doc, nLine.L, TYPE_NOT_DONE, bar_index, "", ""));
                                        bar_v = false;

                                        Debug.Log("Отрезал заготовку21 " + nLine.L.ToString() + "x" + nLine.W.ToString() + "  PC = " + nLine.PartIDs.Count.ToString() + " 2h");
                                    }
                                    else
                                    {
                                        nLine.L = l_bar.L;
                                        nLine.W = l_bar.Tcrd.Y + l_bar.W - kret_y_bar;
                                        nLine.Tcrd = new OldModel.Crd(kret_x_bar, kret_y_bar);
                                        ActiveBar.BarCut_XML.Add(CreatePartCut(doc, nLine.W, TYPE_NOT_DONE, bar_index, "", ""));
                                        bar_v = true;

                                        Debug.Log(nLine.L.ToString() + "  " + nLine.W.ToString() + "   kX = " + kret_x_bar.ToString() + " kY=" + kret_y_bar.ToString());
                                        Debug.Log(bx_L.ToString() + " " + bx_W.ToString() + " " + b_x.ToString() + " " + b_y.ToString());
                                        Debug.Log("Отрезал заготовку22 " + nLine.L.ToString() + "x" + nLine.W.ToString() + "  PC = " + nLine.PartIDs.Count.ToString() + " 2v");
                                    }

                                    Bar_Panel NewBar = new Bar_Panel(nLine, ActiveBar, npp, false, bar_index, bar_v, false);
                                    ActiveBar.Childs.Add(NewBar);
                                    bar_index++;



                                }
                                else if (varZ2 == 3)
                                {

                                    Debug.Log("v 3");


                                    if (ActiveBar.isHorizon)
                                    {
                                        // Variant 3: the blank covers the part, one kerf and the
                                        // extra size, so the neighbour found by GapExist comes
                                        // along with it. The cursor moves past the blank plus a
                                        // second kerf. Example: bx_L 500, saw 4 and extra 300 give
                                        // a blank of 804 and a cursor advance of 808.
                                        nLine.L = bx_L + saw + varZ2plus;
                                        nLine.W = l_bar.W;
                                        nLine.Tcrd = new OldModel.Crd(kret_x_bar, kret_y_bar);
                                        Debug.Log(" V3 H  nLine " + nLine.L.ToString() + " X " + nLine.W.ToString());



                                        for (int i = 0; i < l_bar.PartIDs.Count; i++)
                                        {
                                            int pl1;
                                            int pl2;
                                            int put1;
                                            int put2;
                                            int dpl;
                                            Get_L_W(o, l_bar, i, out pl1, out pl2, out put1,
                                                out put2, out dpl);
                                            if (b_x <= put1 && b_x + nLine.L >= put1 + pl1)
                                            {
                                                nLine.PartIDs.Add(l_bar.PartIDs[i]);
                                                nLine.PT_Crds.Add(l_bar.PT_Crds[i]);
                                                l_bar.PartIDs.RemoveAt(i);
                                                l_bar.PT_Crds.RemoveAt(i);
                                                i--;

                                            }


                                        }

                                        for (int i = 0; i < l_bar.Snips.Count; i++)
                                        {
                                            int sl = l_bar.Snips[i].L;
                                            int sx = l_bar.Snips[i].Tcrd.X;

                                            if (b_x <= sx && b_x + nLine.L >= sx + sl)
                                            {
                                                nLine.Snips.Add(l_bar.Snips[i]);
                                                l_bar.Snips.RemoveAt(i);

                                                i--;
                                            }
                                        }
                                        kret_x_bar = kret_x_bar + bx_L + varZ2plus + 2 * saw;
                                        ActiveBar.BarCut_XML.Add(CreatePartCut(doc, nLine.L, TYPE_NOT_DONE, bar_index, "", ""));
                                        Debug.Log("PartCut " + bx_L.ToString());
                                        Bar_Panel NewBar = new Bar_Panel(nLine, ActiveBar, npp, false, bar_index, false, false);
                                        ActiveBar.Childs.Add(NewBar);
                                        Debug.Log("Отрезал заготовку31 Pare" + nLine.L.ToString() + "x" + nLine.W.ToString() + "  PC = " + nLine.PartIDs.Count.ToString() + " 1h");



                                    }
                                    else
                                    {
                                        nLine.L = l_bar.L;
                                        nLine.W = bx_W + saw + varZ2plus;
                                        nLine.Tcrd = new OldModel.Crd(kret_x_bar, kret_y_bar);

                                        for (int i = 0; i < l_bar.PartIDs.Count; i++)
                                        {
                                            int pl1;
                                            int pl2;
                                            int put1;
                                            int put2;
                                            int dpl;
                                            Get_L_W(o, l_bar, i, out pl1, out pl2, out put1,
                                                out put2, out dpl);
                                            if (b_y <= put2 && b_y + nLine.W >= put2 + pl2)
                                            {
                                                nLine.PartIDs.Add(l_bar.PartIDs[i]);
                                                nLine.PT_Crds.Add(l_bar.PT_Crds[i]);
                                                l_bar.PartIDs.RemoveAt(i);
                                                l_bar.PT_Crds.RemoveAt(i);
                                                i--;
                                            }


                                        }

                                        for (int i = 0; i < l_bar.Snips.Count; i++)
                                        {
                                            int sl = l_bar.Snips[i].W;
                                            int sx = l_bar.Snips[i].Tcrd.Y;

                                            if (b_y <= sx && b_y + nLine.W >= sx + sl)
                                            {
                                                nLine.Snips.Add(l_bar.Snips[i]);
                                                l_bar.Snips.RemoveAt(i);
                                                i--;
                                            }
                                        }

                                        ActiveBar.BarCut_XML.Add(CreatePartCut(doc, nLine.W, TYPE_NOT_DONE, bar_index, "", ""));
                                        Bar_Panel NewBar = new Bar_Panel(nLine, ActiveBar, npp, false, bar_index, true, false);
                                        ActiveBar.Childs.Add(NewBar);
                                        kret_y_bar = kret_y_bar + bx_W + varZ2plus + 2*saw;
                                        Debug.Log("Отрезал заготовку32 рез=" + nLine.W.ToString() + "  kY=" + kret_y_bar.ToString() + "  " + nLine.L.ToString() + "x" + nLine.W.ToString() + "  PC = " + nLine.PartIDs.Count.ToString() + " 1v");


                                    }
                                    bar_index++;

                                }



                            }
                            else
                            {
                                Debug.Log("Резка заготовок. Нет деталей!");
                            }




                        }

                        // Part cuts are appended before blank cuts, and then the bar's element is
                        // appended to the sheet. The bar stays active, so the next pass scans the
                        // children just added.
                        for (int i = 0; i < ActiveBar.PartCut_XML.Count; i++)
                        {
                            ActiveBar.ActiveXML.AppendChild(ActiveBar.PartCut_XML[i]);
                        }

                        for (int i = 0; i < ActiveBar.BarCut_XML.Count; i++)
                        {
                            ActiveBar.ActiveXML.AppendChild(ActiveBar.BarCut_XML[i]);
                        }


                        sheet.AppendChild(ActiveBar.ActiveXML);
                        Debug.Log("XML >>>> Part cuts - " + ActiveBar.PartCut_XML.Count.ToString() + " BARS - " + ActiveBar.BarCut_XML.Count.ToString() + " NO - " + ActiveBar.No_XML.Count.ToString());
                        Debug.Log("---------Конец резки заготовок---------------");
                        #endregion /old
                    }
                    else

                    {

                        
                        /*Полоса порезана, попытка вырезать корневую микрополосу*/
                        if (ActiveBar.isROOT)
                        {
                            // Once the walk is back at the root with no uncut child, the sheet is
                            // complete and its panel is added to the project.
                            SearchSheet = false;
                        }
                        else
                        {

                            // The stored part elements are written from last to first, numbered
                            // with n_layer. npp then drops back one level, and the bar is marked
                            // cut so that its parent's scan skips it.
                            for (int i = ActiveBar.NO_STR.Count - 1; i >= 0; i--)
                            {
                                var AA = CreateNO(doc, n_layer, ActiveBar.NO_STR[i]);

                                sheet.AppendChild(AA);
                                n_layer++;

                            }
                          

                            Debug.Log("NO BARS layer = " + npp.ToString());
                            npp--;

                            Debug.Log("Полоса порезана " + ActiveBar.Line.L.ToString() + "X" + ActiveBar.Line.W.ToString());
                           
                            ActiveBar.Cutted = true;
                            ActiveBar = ActiveBar.Parent;
                        }
                    }

                }

                    rootNode.AppendChild(sheet);
                }
            }
        }




        // The root is added once, after both passes, and the document is saved to filePath.
        doc.AppendChild(rootNode);
        doc.Save(filePath);
        Debug.Log("----------------- END TEST XML _-------------------");
    }

    /// <summary>
    /// Logs the bar's line size, direction and the part size, and returns X. gCrd has already
    /// mapped X for the sheet's direction.
    /// </summary>
    private int Get_OX(OldModel.CSheet sh, Bar_Panel bar, int X, int LL, int WW)
    {


        int out_x = X;
        Debug.Log("GET OX =-=- DIR " + DIR_.ToString() + " line  " + bar.Line.L.ToString() + " X " + bar.Line.W.ToString()
             + " H - " + bar.isHorizon.ToString() + "  p: " + LL.ToString() + "X" + WW.ToString() + "  X=" + X.ToString());

        int ol = sh.L;
        int ow = sh.W;

        if (!DIR_)
        {
            ol = sh.W;
            ow = sh.L;


        }
        int ikx = X;

        if (sh.Alg==3)
        {
            if (DIR_)
            {
                ikx = ol - X - LL;
                Debug.Log(LL.ToString() + " =-=  11   SL-X-LL   " + ol.ToString() + " - " + X.ToString() + " - " + LL.ToString() + " = " + ikx.ToString() + " (OX)");
            }
            else
            {
                ikx = ol - X - LL;
                Debug.Log(LL.ToString() + " =-=  33   SL-X-LL   " + ol.ToString() + " - " + X.ToString() + " - " + LL.ToString() + " = " + ikx.ToString() + " (OX)");
            }



        }
        else
        { 
                ikx = X;
        }

        Debug.Log("=-=- OX = " + ikx.ToString());
        return out_x;
    }
    /// <summary>
    /// Reads entry p of the line. Its PT_Crds entry gives the part's index in o.Parts and its
    /// position, and the size comes from the part with processing. A PartIDs value below -1 swaps
    /// the size: a 700×400 part stored as -5 returns L 400 and W 700, while -1 is not swapped. A p
    /// outside the lists makes the List indexer throw.
    /// </summary>
    private void Get_L_W(Order o, OldModel.CLine Line, int p, out int L, out int W, out int X, out int Y, out int part_id)
    {
        Debug.Log("GetLW " + p.ToString() + " Line.PT Count " + Line.PartIDs.Count.ToString());
        L = 0;
        W = 0;
        bool with_rot = false;
        if (Line.PartIDs[p] < -1)
        {
            with_rot = true;
        }

        var src_crd = Line.PT_Crds[p];
        o.Parts[src_crd.id_in_order].GetSize_withProcessing_U(o, out int sizeX, out int sizeY);
        part_id = src_crd.id_in_order;

        L = sizeX;
        W = sizeY;
        if (with_rot)
        {
            L = sizeY;
            W = sizeX;

        }
     
        X = src_crd.X;
        Y = src_crd.Y;
    }

    /// <summary>
    /// The cut length is formatted from internal units. code holds a label reference or "", and id
    /// is the running bar_index.
    /// </summary>
    private XmlElement CreatePartCut(XmlDocument doc, int cut, int type, int id, string code,string print_code)
    {
        XmlElement part = doc.CreateElement(PART);
        part.SetAttribute(CUT, Sk_Utils.GetSize_from_U(cut,1));
        part.SetAttribute(TYPE, type.ToString()??"");
        part.SetAttribute(ID, id.ToString() ?? "");
        part.SetAttribute(CODE, code);
        part.SetAttribute(PRINT_CODE, print_code);

        return part;
    }


    /// <summary>
    /// The element name carries the panel number. num is written with the invariant culture, and
    /// the other values arrive as strings already formatted.
    /// </summary>
    private XmlElement CreatePanel(XmlDocument doc,int index,string L,string W, int num, string Material,string thickness, string saw, string mcode)
    {
        XmlElement panel = doc.CreateElement(PANEL + index.ToString());
        panel.SetAttribute(LE, L);
        panel.SetAttribute(WE, W);
        panel.SetAttribute(NUM, num.ToString(CultureInfo.InvariantCulture));
        panel.SetAttribute(MATERIAL, Material);
        panel.SetAttribute(THICKNESS, thickness);
        panel.SetAttribute(SAW, saw);
        panel.SetAttribute(MCODE, mcode);
        return panel;
    }
    /// <summary>
    /// Lengths, positions and trim are formatted from internal units. layer and id are written as
    /// plain integers.
    /// </summary>
    private XmlElement CreateNO(XmlDocument doc, int index, int L, int W, int trim, int x, int y, int layer, int id)
    {
        Debug.Log("+++ Create NO " + index.ToString());

        XmlElement no = doc.CreateElement(NO_ + index.ToString());
        no.SetAttribute(LE, Sk_Utils.GetSize_from_U(L, 1));
        no.SetAttribute(WE, Sk_Utils.GetSize_from_U(W, 1));
        no.SetAttribute(XE, Sk_Utils.GetSize_from_U(x,1));
        no.SetAttribute(YE, Sk_Utils.GetSize_from_U(y,1));
        no.SetAttribute(TRIM, Sk_Utils.GetSize_from_U(trim,1));
        no.SetAttribute(LAYER, layer.ToString());
        no.SetAttribute(ID, id.ToString());
        return no;
    }

    /// <summary>
    /// Builds an element from values stored earlier as strings. It is used for part elements that
    /// are written when a bar is finished.
    /// </summary>
    private XmlElement CreateNO(XmlDocument doc, int index, NO_strings s)
    {
        XmlElement no = doc.CreateElement(NO_ + index.ToString());
        no.SetAttribute(LE, s.LE);
        no.SetAttribute(WE, s.WE);
        no.SetAttribute(XE, s.XE);
        no.SetAttribute(YE, s.YE);
        no.SetAttribute(TRIM, s.TRIM);
        no.SetAttribute(LAYER, s.LAYER);
        no.SetAttribute(ID, s.ID);
        return no;
    }

    /// <summary>
    /// Only L and W are set. Callers assign Tcrd and, where needed, the lists.
    /// </summary>
    private OldModel.CLine CreateLine(int L, int W)
    {
        var new_line = new OldModel.CLine();
        new_line.L = L;
        new_line.W = W;

        return new_line;
    }

    /// <summary>
    /// Chooses a line's direction by whether the line ends exactly the trim short of the sheet's W
    /// edge. sheet.W - Tcrd.Y - line W - trim == 0 gives rez_VERT with Same true, and anything else
    /// gives rez_HORZ with Same false. Example: W 2070, Y 1500, line W 560 and trim 10 give 0, so
    /// the result is false.
    /// </summary>
    private bool Rez_for_LINE(Order o, OldModel.CSheet sheet, int Line_index, bool Rez, out bool Same)
    {
        Same = false;

        int trim = o.parameters.Padding_U;

       

        var Line = sheet.Lines[Line_index];

        int Sheet_Lx = sheet.L;
        int Sheet_Wx = sheet.W;

        int Line_Tcrdx = Line.Tcrd.X;
        int Line_Tcrdy = Line.Tcrd.Y;
        

        int Line_Lx = Line.L;
        int Line_Wx = Line.W;
        int Fl = 0;
        Rez = Fl != 0;
        if (Fl!=0)
        {
            Debug.Log("RFL HORZ " + Sheet_Lx.ToString() + " - " + Line_Tcrdx.ToString() + " - " + Line_Lx.ToString() + " - " + trim.ToString());
            if ((Sheet_Lx - Line_Tcrdx - Line_Lx - trim) == 0)
            {
                Same = true;
                return rez_HORZ;
            }
            else
            {
                Same = false;
                return rez_VERT;
            }
        }
        else {
            if ((Sheet_Wx - Line_Tcrdy - Line_Wx - trim) == 0)
            {
                Same = true;
                return rez_VERT;
            }
            else
            {
                Same = false;
                return rez_HORZ;
            }
        }
    }


    /// <summary>
    /// Builds a strip bar from sheet line Line_index. With trim set, the strip takes the full sheet
    /// extent on one axis, so rez true, sheet L 2800 and line W 600 give 2800×600. Otherwise it
    /// keeps the line's size. Its position is then replaced by crd.
    /// </summary>
    private Bar_Panel GenerateBar(OldModel.CSheet sheet, int Line_index, OldModel.Crd crd, Bar_Panel Parent, int layer, bool trim, int id, bool rez, bool firstLine)
    {
        var Line = sheet.Lines[Line_index];
        OldModel.CLine nLine = null;

        if(rez)
        {
            if (trim)
            {
                nLine = CreateLine(sheet.L, Line.W);
                nLine.Tcrd = new OldModel.Crd(0, Line.Tcrd.Y);
             } else
            {
                nLine = CreateLine(Line.L, Line.W);
                nLine.Tcrd = new OldModel.Crd(Line.Tcrd.X, Line.Tcrd.Y);
             }
            
        } else
        {
            if (trim)
            {
                nLine = CreateLine(Line.L, sheet.W);
                nLine.Tcrd = new OldModel.Crd(Line.Tcrd.X, 0);
            } else
            {

                nLine = CreateLine(Line.L, Line.W);
                nLine.Tcrd = new OldModel.Crd(Line.Tcrd.X, Line.Tcrd.Y);
            }
        }

        nLine.Tcrd = crd;

        // Part ids and coordinates are added to new lists, so removing parts from the bar later
        // leaves the sheet line's lists as they were.
        nLine.PartIDs = new List<int>();
        for (int i=0;i<Line.PartIDs.Count;i++)
        {
            nLine.PartIDs.Add(Line.PartIDs[i]);
        }

        nLine.PT_Crds = new List<OldModel.Crd>();
        for (int i=0;i<Line.PT_Crds.Count;i++)
        {
            nLine.PT_Crds.Add(Line.PT_Crds[i]);
        }

        nLine.Snips = new List<OldModel.CSnip>();
        // i++ and i-- cancel out, so item 0 is taken each pass. Every snip moves from the sheet
        // line to the strip.
        for (int i=0;i<Line.Snips.Count;i++,i--)
        {
            nLine.Snips.Add(Line.Snips[i]);
            Line.Snips.RemoveAt(i);
        }


        return new Bar_Panel(nLine, Parent, layer, trim, id, rez, true);
    }


    /// <summary>
    /// Returns 2 when another part on the line starts within this part's span plus a kerf and ends
    /// beyond it along the chosen axis, and 1 otherwise. Matches are not exclusive: a later match
    /// sets 2 and ends the scan. Example with REZ true: p_X 10, p_L 700, saw 4 and another part at
    /// X 500 of length 400 give 10 &lt;= 500, 714 &gt; 500 and 710 &lt; 900, so the result is 2.
    /// </summary>
    private int GetVariant(Order o, OldModel.CLine Line, int p_i, bool REZ)
    {
        Debug.Log("get var HOR = " + REZ.ToString());

        int out_var = 1;
        int p_L, p_W, p_X, p_Y, part_id;
        Get_L_W(o, Line, p_i, out p_L, out p_W, out p_X, out p_Y, out part_id);
        Debug.Log("sp " + p_X.ToString() + " " + p_L.ToString() + " " + p_Y.ToString() + " " + p_W.ToString());
        int saw = o.parameters.Blade_U;

        bool variant_1 = false;

        for (int i = 0; i < Line.PartIDs.Count; i++)
        {
            if (i != p_i)
            {
                Get_L_W(o, Line, i, out int p2_L, out int p2_W, out int p2_X, out int p2_Y, out int part_id2);

                Debug.Log("p  " + p2_X.ToString() + " " + p2_L.ToString() + " " + p2_Y.ToString() + " " + p2_W.ToString());

                if (REZ)
                {

                    if (p_X == p2_X && p_Y + p_W + saw == p2_Y && p_L == p2_L)
                    {
                        variant_1 = true;
                        out_var = 1;
                    }
                    else
                    {
                        if (p_X <= p2_X)
                        {
                            if (p_X + p_L + saw > p2_X)
                            {
                                if (p_X + p_L < p2_X + p2_L)
                                {
                                    if (p_W==605)
                                    {
                                        Debug.Log("h");
                                        Debug.Log(p_X.ToString() + " " + p_Y.ToString() + " " + p_L.ToString() + " " + p_W.ToString());
                                        Debug.Log(p2_X.ToString() + " " + p2_Y.ToString() + " " + p2_L.ToString() + " " + p2_W.ToString());
                                    }
                                      
                                    variant_1 = true;
                                    out_var = 2;
                                    i = Line.PartIDs.Count;
                                }
                            }
                        }
                    }

                }
                else
                {
                    if (p_Y == p2_Y && p_X + p_L + saw == p2_X && p_W == p2_W)
                    {
                        variant_1 = true;
                        out_var = 1;
                    }
                    else
                    {
                        Debug.Log("!=");
                        if (p_Y <= p2_Y)
                        {
                            Debug.Log(">1");
                            if (p_Y + p_W + saw > p2_Y)
                            {
                                Debug.Log(">2  (yp + wp + saw) < (y2 + w2) " + (p_Y + p_W + saw).ToString() + "  " + (p2_Y + p2_W));
                                if (p_Y + p_W < p2_Y + p2_W)
                                {
                                    Debug.Log(">3");

                                    if (p_W==605)
                                    {
                                        Debug.Log("v");
                                        Debug.Log(p_X.ToString() + " " + p_Y.ToString() + " " + p_L.ToString() + " " + p_W.ToString());
                                        Debug.Log(p2_X.ToString() + " " + p2_Y.ToString() + " " + p2_L.ToString() + " " + p2_W.ToString());
                                    }
                                    variant_1 = true;
                                    out_var = 2;
                                    i = Line.PartIDs.Count;
                                }
                            }
                            else
                            {
                                Debug.Log("not >2  (yp + wp + saw) > y2 " + (p_Y + p_W + saw).ToString() + "  " + p2_Y.ToString());
                            }
                        }
                        else
                        {
                            Debug.Log("not >1");
                        }

                    }
                }
            }
            }

        if (variant_1)
            Debug.Log("flag");
        else
            Debug.Log("not flag");

        if (!variant_1)
            out_var = 1;

        Debug.Log("get var return " + out_var.ToString());
        return out_var;
    }


    /// <summary>
    /// Collects the other parts that share the part's X (REZ) or Y. It then chains from the part's
    /// far edge plus a kerf, each time passing a collected part that starts exactly at the cursor.
    /// It returns true if any collected part is never reached.
    /// </summary>
    private bool GapExist(Order o, OldModel.CLine Line, int p_i, bool REZ,out int Size)
    {
        Debug.Log("Поиск зазора REZ " + REZ.ToString());
        bool out_var = false;

        Size = 0;
       
       
        Get_L_W(o, Line, p_i, out int p_L, out int p_W, out int p_X, out int p_Y, out int part_id);
        int saw = o.parameters.Blade_U;
        List<int> Plit = new List<int>();



        for (int i = 0; i < Line.PartIDs.Count; i++)
        {
            if (p_i != i)
            {
                Get_L_W(o, Line, i, out int pl_L, out int pl_W, out int pl_X, out int pl_Y, out int part_id2);
                if (REZ)
                {
                    if(p_X==pl_X)
                    {
                        Plit.Add(i);
                    }
                }
                else
                {
                    if(p_Y==pl_Y)
                    {
                        Debug.Log(p_Y.ToString() + "  " + pl_Y.ToString() + " == " + p_X.ToString() + "  " + pl_X.ToString()  + " p2 = " + i.ToString());
                        Plit.Add(i);
                    }
                }
            }
        }

        for(int i=0;i<Plit.Count;i++)
        {
            Get_L_W(o, Line, Plit[i], out int pl_P, out int pl_V, out int pl_G, out int pl_F, out int part_id2);
            Debug.Log("pl. " +(i+1).ToString() + "  " + pl_P.ToString() + "X" + pl_V.ToString() + " x=" + pl_G.ToString() + "y=" + pl_F.ToString());
        }

        // Example with REZ true: p_Y 10, p_W 400 and saw 4 put kY at 414. A part at Y 414 with W
        // 300 moves it to 718, and a remaining part at Y 1000 means a gap.
        int kX = p_X + p_L + saw;
        int kY = p_Y + p_W + saw;


        bool flag = true;

        while(flag)
        {
            flag = false;
            for(int i=0;i<Plit.Count;i++)
            {
                Get_L_W(o, Line, Plit[i], out int pl_L, out int pl_W, out int pl_X, out int pl_Y, out int part_id2);
                Debug.Log("kX=" + kX.ToString() + " kY= " + kY.ToString() + " === x2=" + pl_X.ToString() + " y2= " + pl_Y.ToString());

                if (REZ)
                {
                    if (kY == pl_Y)
                    {
                        Debug.Log("1---");
                        kY = kY + pl_W + saw;
                        Plit.RemoveAt(i);
                        flag = true;
                    }
                }else
                {
                    if(kX==pl_X)
                    {
                        Debug.Log("2---");
                        kX = kX + pl_L + saw;
                        Plit.RemoveAt(i);
                        flag = true;
                    }
                }
            }

            if(!flag)
            {
                if (Plit.Count > 0)
                {
                    out_var = true;
                }
            }
        }



        // When a gap exists, Size takes the size of a snip that starts at the chain's end and
        // lines up with the part. Size stays 0 if no snip matches.
        if(out_var)
        {
            Debug.Log("Есть зазор");
            Debug.Log("Поиск обрезка");
            for (int i=0;i<Line.Snips.Count;i++)
            {
                var snip = Line.Snips[i];
                int s_x = snip.Tcrd.X;
                int s_y = snip.Tcrd.Y;
                int s_L = snip.L;
                int s_W = snip.W;
                Debug.Log("kX=" + kX.ToString() + " kY= " + kY.ToString() + " === xs=" + s_x.ToString() + " ys= " + s_y.ToString());


                if(REZ)
                {
                    if(kY==s_y)
                    {
                        if(p_X==s_x)
                        {
                            Debug.Log("s++2");
                            Size = s_W;
                        }
                    }
                }else
                {
                    if (kX == s_x)
                    {
                        if (p_Y == s_y)
                        {
                            Debug.Log("s++1");
                            Size = s_L;
                        }
                    }
                }

            }
        }
        else
        {
            Debug.Log("Зазора нет");
        }

        return out_var;
    }



    /// <summary>
    /// Size starts as the part's size along REZ. The caller passes the bar's isHorizon as REZ.
    /// </summary>
    private int GetVariant2(Order o, OldModel.CLine Line, int p_i, bool REZ, out int Size)
    {
        Debug.Log("22 get var HOR = " + REZ.ToString());

        int out_var = -1;
        int p_L, p_W, p_X, p_Y, part_id;
        Get_L_W(o, Line, p_i, out p_L, out p_W, out p_X, out p_Y, out part_id);
        if (REZ)
        {
            Size = p_L;
        } else
        {
            Size = p_W;
        }

        int saw = o.parameters.Blade_U;

        int lL = Line.L;
        int lW = Line.W;
        int lX = Line.Tcrd.X;
        int lY = Line.Tcrd.Y;

        Debug.Log("LN " + lL.ToString() + "X" + lW.ToString() + " x=" + lX.ToString() + " y=" + lY.ToString());
        Debug.Log("sp " + p_L.ToString() + "X" + p_W.ToString() + " x=" + p_X.ToString() + " y=" + p_Y.ToString());

        for (int i = 0; i < Line.PartIDs.Count; i++)
        {
            Get_L_W(o, Line, i, out int pl_L, out int pl_W, out int pl_X, out int pl_Y, out int part_id2);
            Debug.Log(">>pl. " + (i + 1).ToString() + "  " + pl_L.ToString() + "X" + pl_W.ToString() + " x=" + pl_X.ToString() + "y=" + pl_Y.ToString());
        }


                        // A part that fills the whole line is variant 1 at once.
                        if(p_L==lL&&p_W==lW)
                        {
                            out_var = 1;
                        } else
                        {
                            bool PersZ = false;
        for (int i=0;i<Line.PartIDs.Count;i++)
        {
            if(p_i!=i)
            {
                Get_L_W(o, Line, i, out int pl_L, out int pl_W, out int pl_X, out int pl_Y, out int part_id2);
                if(REZ)
                {
                    if(p_X<=pl_X)
                    {
                        if(p_X+p_L+saw>pl_X)
                        {
                            if(p_X+p_L<pl_X+pl_L)
                            {
                                PersZ = true;
                                i = Line.PartIDs.Count;
                            }
                        }
                    }
                } else
                {
                    if(p_Y<=pl_Y)
                    {
                        if(p_Y+p_W+saw>pl_Y)
                        {
                            if(p_Y+p_W<pl_Y+pl_W)
                            {
                                PersZ = true;
                                i = Line.PartIDs.Count;
                            }
                        }
                    }
                }
            }
        }


            if(!PersZ)
            {
                // No overlap: a gap in the current direction gives 2. A gap in the other direction
                // gives 3, with Size taken from the snip found there. No gap gives 1.
                Debug.Log("Пересечений нет pi = " + p_i.ToString() + " X = " + p_X.ToString() + " Y = " + p_Y.ToString() +  " rez " + REZ.ToString());

                // 1 чекаем текущую ориенатцию
                if (GapExist(o, Line, p_i, REZ, out int resize))
                {
                    Debug.Log("Есть зазор v2 ");
                    out_var = 2;
                }
                else
                {
                       //2. Чекаем по другой ориентации
                    if (GapExist(o, Line, p_i, !REZ, out int re2size))
                        {
                        Debug.Log("Есть зазор v3 !!!!! plus2 = " + re2size.ToString());

                        Size = re2size;
                        out_var = 3;
                        }
                    else
                        {
                        Debug.Log("Зазора нет v1 ");
                        out_var = 1;   
                    }
                }

            } else
            {
                // Overlap present: this follows the same gap checks, but no gap gives 2 instead of
                // 1.
                Debug.Log("Есть пересечение h = " + REZ.ToString());
                if (GapExist(o, Line, p_i, REZ, out int resize))
                {
                    Debug.Log("Перес Есть зазор v2 ");

                    out_var = 2;
                } else
                {
                    
                    if (GapExist(o, Line, p_i, !REZ, out int resize2))
                        {
                            
                        Debug.Log("Перес Есть зазор v3 !!!!! plus2 = " + resize2.ToString());
                        Size = resize2;
                        out_var = 3;

                        }
                        else
                        {
                            Debug.Log("Зазора нет v1 ");
                            out_var = 2; 
                        }
                }

            }
           


        }
        if (out_var == -1)
        {
            out_var = 2;
            Debug.Log("!!!!!!!!!!!!!! VARIANT = -1 ");
        }

        Debug.Log("get var return " + out_var.ToString() + " Size = " + Size.ToString() );
        return out_var;
    }



}
