/*
 * Turns a cut Order into an XML cutting program and, optionally, label images for a panel saw.
 * OPT_XML is the entry point. It stores the order in a field, may render part labels through
 * GenerateLabels, then walks each exported sheet list. For each sheet, Cut_Sheet_to_Lines builds
 * the first level of an X_Panel tree and its first elements. OPT_XML then walks that tree
 * depth-first, splitting each strip into finished parts and sub-strips with help from GetVariant2,
 * GapExist and Get_L_W. The fields o, DIR_, Sable_Cut, the rest limits and the label directory are
 * written during an export and read by the helpers, so the helpers only give meaningful results
 * after OPT_XML has set them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Drawing;
using System.Xml;
using System;
using OldModel;
using System.IO;
using System.Globalization;

/// <summary>
/// All working state lives in instance fields shared by the methods below, and the counters and
/// label settings persist between calls on the same component.
/// </summary>
public class KDT_PostProcessor : MonoBehaviour {

    /// <summary>
    /// The order being exported; assigned at the start of OPT_XML and read by every helper for
    /// parts, parameters, material and thickness.
    /// </summary>
    Order o;
    /// <summary>
    /// Element and attribute names written into the XML; PANEL and NO_ are prefixes to which a
    /// running number is appended, giving names such as panel1 and no.1.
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
    /// Values of the part element's type attribute: 1 marks a finished part and 2 a strip cut off
    /// for further cutting; rests use the literal 3 in OPT_XML and Cut_Sheet_to_Lines.
    /// </summary>
    const int TYPE_NOT_DONE = 2;
    const int TYPE_DONE = 1;
    const string ID = "id";
    const string CODE = "code";
    const string PRINT_CODE = "print_code";
    const string LAYER = "layer";
    const string TRIM = "trim";
    const string XE = "x";
    const string YE = "y";
    const string LE = "l";
    const string WE = "w";

    /// <summary>
    /// File extensions for the XML program and for each label image.
    /// </summary>
    string xmlExt = ".xml";
    string emfExt = ".emf";
    /// <summary>
    /// Cut direction flags; Rez_for_LINE returns one of these and DIR_ stores the one for the
    /// current sheet.
    /// </summary>
    const bool HORZ = true;
    const bool VERT = false;
    /// <summary>
    /// Copied from the order in OPT_XML; when set, Cut_Sheet_to_Lines emits an extra saw strip
    /// before each strip on sheets whose Alg is not 3.
    /// </summary>
    bool Sable;
    /// <summary>
    /// Width of that saw strip, computed in OPT_XML from the order's Sable_U and the blade width.
    /// </summary>
    int Sable_Cut;
    /// <summary>
    /// First cut direction of the sheet being processed, set in Cut_Sheet_to_Lines; gCrd and Get_OX
    /// read it.
    /// </summary>
    bool DIR_ = HORZ;

    /// <summary>
    /// Maps a coordinate into output order: unchanged when DIR_ is HORZ, with X and Y swapped
    /// otherwise, e.g. (300, 50) becomes (50, 300), so the x and y written for every element are
    /// swapped on sheets whose first line is VERT.
    /// </summary>
    OldModel.Crd gCrd(OldModel.Crd crd)
    {
        if (DIR_) return crd;
        else return new OldModel.Crd(crd.Y, crd.X);
    }

    /// <summary>
    /// Rest-label settings, copied from the export parameters in OPT_XML. Label_for_Snip labels a
    /// rest only when LabelRests is set and both dimensions reach these minimums, while OPT_XML and
    /// Cut_Sheet_to_Lines compare rest sizes divided by 10 against the same minimums before writing
    /// a rest element.
    /// </summary>
    bool LabelRests;
    int minRest_L = 100;
    int minRest_W = 100;
    /// <summary>
    /// Directory for label images: the full path is used for saving and the short path is prefixed
    /// to the code written into the XML. GenerateLabels sets both; Label_for_Snip only reads them.
    /// </summary>
    string Label_Dir_FullPath;
    string Label_Dir_ShortPath;

    /// <summary>
    /// Получает имя файла iPil по информации в заказе.
    /// </summary>
    string Get_iPil_filename(Order o, bool expSnips, bool ExpSheets)
    {
        // Builds the name from whichever pieces exist, each followed by an underscore: order
        // number, manager number, customer, material, the text part of the order id, then the snip
        // and sheet counts. A number of -1 from Sk_Utils.GetID is left out. Example: order 123,
        // manager 7, customer C, material M, empty order text, 2 snips and 3 sheets with both
        // flags set give 123_7_C_M_2_обрезков_3_листов.
        string fn;        
        string cl = o.Customer;
        string mtr = o.Material;
        int Man_no;
        string Man_s;
        Sk_Utils.GetID(o.Manager, out Man_no, out Man_s);
        int Ord_no;
        string Ord_s;
        Sk_Utils.GetID(o._Order, out Ord_no, out Ord_s);
        fn = "";
        if (Ord_no != -1)
        {
            fn =fn+ Ord_no + "_";
        }
        if (Man_no != -1)
        {
            fn = fn + Man_no + "_" ;
        }
        if (!string.IsNullOrEmpty(cl))
        {
            fn = fn + cl + "_";
        }
        if (!string.IsNullOrEmpty(mtr))
        {
            fn = fn + mtr + "_";
        }
        if (!string.IsNullOrEmpty(Ord_s))
        {
            fn =fn+ Ord_s + "_";
        }
        // Counts are added only when the matching export flag is set and the list is non-empty.
        // The sheet count carries no trailing underscore, so a name without it ends in an
        // underscore.
        if (expSnips)
        {
            if (o.cutSnips != null)
            {
                if (o.cutSnips.Count > 0) fn = fn + o.cutSnips.Count + "_обрезков_";
            }
        }
        if (ExpSheets)
        {
            if (o.cutSheets != null)
            { if (o.cutSheets.Count>0) fn = fn + o.cutSheets.Count + "_листов"; }
        }
        return fn;
    }

    /// <summary>
    /// Генерирует набор бмп для заказа с наименованием плиты.
    /// </summary>
    /// <param name="path">Путь в проводнике.</param>
    /// <param name="dir">Путь в проводнике (короткий, относительный) для поиска файлов.</param>
    string[] GenerateLabels(string path, string dir, out string errorString)
    {
        // Returns one entry per part in o.Parts order, so OPT_XML can index it with a part's
        // id_in_order. Each entry is the short directory, a backslash and the 1-based file number
        // without extension, e.g. dir\3 for the third part, while the file itself is written as
        // 3.emf in the full directory. An exception anywhere is caught and returned in
        // errorString, and entries not yet filled stay null.
        errorString = null;
        int len = o.Parts.Count;
        string[] retLabels = new string[len];
        Label_Dir_ShortPath = dir;
        // Both paths are stored in fields because Label_for_Snip later saves rest labels into the
        // same directory.
        Label_Dir_FullPath = System.IO.Path.Combine(path, dir);
        DirectoryInfo di = new DirectoryInfo(Label_Dir_FullPath);
        try
        {
            // A missing directory is created; an existing one is reused as it is.
            if (!di.Exists)
            {
                di.Create();
            }
            else
            {
                int iter = 1;
                while (!di.Exists)
                {
                    iter++;
                    Label_Dir_ShortPath = Label_Dir_ShortPath + iter.ToString();
                    Label_Dir_FullPath = System.IO.Path.Combine(path, Label_Dir_ShortPath);
                    di = new DirectoryInfo(Label_Dir_FullPath);
                }
            }
            // The generator is built from the template in StreamingAssets and the current order,
            // and draws one label per part index.
            EMF_Generator g = new EMF_Generator(System.IO.Path.Combine(Application.streamingAssetsPath, "ipil_template.xml"), o);
            for (int i = 0; i < len; i++) {
                Bitmap bm = g.Get_Label_for_Part(i);
                string filename = (i + 1).ToString() + "";
                bm.Save(System.IO.Path.Combine(Label_Dir_FullPath, filename + emfExt));
                retLabels[i] = Label_Dir_ShortPath + "\\" + filename;
            }
        }
        catch (Exception e) { errorString = e.ToString(); }
        return retLabels;
    }
    /// <summary>
    /// Running number for rest labels, giving names s1, s2 and so on. It is a field that OPT_XML
    /// does not reset, so numbering continues over later exports on the same component.
    /// </summary>
    int snipslabels = 1;
    /// <summary>
    /// Returns the code for a rest element. It is empty when rest labels are off or the rest is
    /// smaller than minRest_L by minRest_W. Otherwise it is the short label directory, a backslash
    /// and the new file name, such as s4. Callers pass the rest dimensions already divided by 10,
    /// and the generator receives them as text. If rendering or saving throws, the error is logged,
    /// the counter is not advanced, and the directory followed by an empty name is returned.
    /// </summary>
    string Label_for_Snip(int L, int W)
    {
        string filename ="";
        if (LabelRests)
            if (L >= minRest_L && W >= minRest_W)
            {
                try
                {
                    // A new generator is made for every rest, reading the same template as the
                    // part labels.
                    EMF_Generator g = new EMF_Generator(System.IO.Path.Combine(Application.streamingAssetsPath, "ipil_template.xml"), o);
                    
                    Bitmap bm = g.Get_Label_for_Snip(L.ToString() + "", W.ToString() + "");
                    if (bm == null)
                    {
                        Debug.Log("BITMAP NULL");
                    }
                    filename = "s" + snipslabels;
                    string path = System.IO.Path.Combine(Label_Dir_FullPath, filename + emfExt);
                    Debug.Log("SNIP BM PATH " + path);                    
                    bm.Save(path);
                    snipslabels++;
                }
                catch (Exception e) {
                    filename = "";
                    Debug.Log("ppath ERROR \n" + e.ToString());
                }
                return Label_Dir_ShortPath + "\\" + filename;
            }
        return filename;
    }

    /// <summary>
    /// Генерирует OXT XML-файл и ссылающиеся на него bmp-файлы.
    /// </summary>
    /// <param name="path">Путь в проводнике.</param>
    /// <param name="filename">Имя файла. Если не указано, алгоритм задаст не указанные сам.</param>
    /// <param name="result_path">Выходное имя файла.</param>
    /// <param name="errorString">Сообщение об ошибке.</param>
    public void OPT_XML(Order order, string path, string filename, KDT_Export_Parameters Export_Params, out string result_path, out string errorString)
    {
        // Writes filename.xml into path and returns the name used in result_path; without a
        // filename, one is derived by Get_iPil_filename. errorString can only come from
        // GenerateLabels, and XML generation continues after a label failure. Every helper reads
        // o, so it is assigned before anything else.
        errorString = null;
        o = order;        
        if (o.cutSheets != null) Debug.Log("---------- OPT XML START _________________ o.cutSheets.Count = " + o.cutSheets.Count);
        if (string.IsNullOrEmpty(filename)) filename = Get_iPil_filename(o, Export_Params.Export_Snips, Export_Params.Export_Sheets);
        result_path = filename;
        // Label images go into a folder next to the XML named after the file with _Labels
        // appended.
        string Dir_Name = filename + "_Labels";
        string xml_path = System.IO.Path.Combine(path, filename + xmlExt);
        string[] Label_paths;
        
        
        // Without part labels every part gets an empty code, so Label_paths can still be indexed
        // by part id below.
        if (Export_Params.Label_for_Parts)
            Label_paths = GenerateLabels(path, Dir_Name, out errorString);
        else
        {
            Label_paths = new string[o.Parts.Count];
            for (int i = 0; i < o.Parts.Count; i++) Label_paths[i] = "";
        }
         //Генерация xml-файла.
        XmlDocument doc = new XmlDocument();
        doc.AppendChild(doc.CreateXmlDeclaration("1.0", "UTF-8", null));
        // Rest-label settings are copied here, after part labels are made and before any rest is
        // measured.
        LabelRests = Export_Params.Label_for_Snips;
        minRest_L = Export_Params.Length_Limit;
        minRest_W = Export_Params.Width_Limit;
        XmlElement project = doc.CreateElement(PROJECT);                

        // Blade and trim widths in the order's internal units; they enter every cursor advance and
        // strip origin below.
        int Blade_size = o.parameters.Blade_U;
        int Trim_Size = o.parameters.Padding_U;
        // Panel numbers continue across both passes, so panels from sheets follow those from
        // snips.
        int id_panel = 1;
        // Pass flags: with Export_Snips the first pass exports cutSnips and the second exports
        // cutSheets if Export_Sheets is set. Without Export_Snips there is a single pass over
        // cutSheets, or over nothing. isSheets is cleared on the sheet pass, which ends the loop.
        bool isSnips = true;
        bool isSheets = true;        

        Sable = o.Sable;
        // Example: Sable_U 50 and a 4-unit blade leave a saw strip of 50 - 2*4 = 42.
        if (Sable) Sable_Cut = o.Sable_U - Blade_size * 2;

        do
        {
            List<CSheet> ex_sheets = o.cutSheets;
            if (Export_Params.Export_Snips && isSnips)
            {
                ex_sheets = o.cutSnips;
                isSnips = false;
            }
            else
            {
                if (Export_Params.Export_Sheets) ex_sheets = o.cutSheets;
                else ex_sheets = null;
                isSheets = false;
            }
            //Генерация всех обрезков.
            if (ex_sheets != null)
            {
                for (int i = 0; i < ex_sheets.Count; i++)
                {
                    CSheet sheet = ex_sheets[i];
                    int layer;
                    int npp;
                    int idp;
                    XmlElement XML_Panel;
                    // Builds the first strips of the sheet and its panel element. The returned
                    // panel is where the depth-first walk starts, and layer, npp and idp continue
                    // from the values reached there.
                    X_Panel current = Cut_Sheet_to_Lines(doc, sheet, id_panel, out layer, out npp, out idp, out XML_Panel);
                    id_panel++;
                    Debug.Log("+++Лист разрезан на полосы npp " + npp);
                    bool proceed = true;                    
                    // Depth-first walk over the X_Panel tree. Each pass either enters an uncut
                    // child and cuts it, or, when none is left, closes the current panel and
                    // climbs to its parent. The walk ends when the root is reached with no uncut
                    // children.
                    while (proceed)
                    {
                        bool new_cut = false;                        
                        // Children are scanned from the last added to the first, and the first
                        // uncut one found is taken; setting cc to -1 ends the scan.
                        for (int cc = (current.Childs.Count - 1); cc >= 0; cc--)
                        {                                                        
                            X_Panel item = current.Childs[cc];
                            if (!item.Cutted)
                            {
                                Debug.Log("Смена полосы на резку. Старая полоса " + current.Line.L + "X" + current.Line.W + " Новая " + item.Line.L + "X" + item.Line.W);
                                new_cut = true;                                
                                current = item;
                                cc = -1;
                            }
                        }                        
                        if (new_cut)
                        {
                             
                            // A strip flagged Trim writes the order's trim width in its NO
                            // element; others write 0.
                            int trim = 0;
                            if (current.Trim)
                            {
                                trim = Trim_Size;
                            }
                            
                            
                            // For a horizontal strip Get_OX gets length then width, for a vertical
                            // one the reverse; its result is the x written for the strip.
                            int OX;
                            if (current.isHorizon) OX = Get_OX(sheet, current, gCrd(current.Line.Tcrd).X, current.L, current.W);
                            else OX = Get_OX(sheet, current, gCrd(current.Line.Tcrd).X, current.W, current.L);
                            // The strip's NO element is kept in ActiveXML and filled with part
                            // elements before being attached to the panel at the end of this
                            // branch. npp numbers NO elements within the panel, and layer tracks
                            // depth: raised on entering a strip and lowered when it is closed.
                            current.ActiveXML = CreateNO(doc, npp, current.L, current.W, trim, OX, gCrd(current.Line.Tcrd).Y, layer, current.id);
                            npp++;
                            Debug.Log(" Режу полосу =-=" + current.L + " X " + current.W + "  trim " + current.Trim + " trimV = " + trim + "  x=" + gCrd(current.Line.Tcrd).X + "  y=" + gCrd(current.Line.Tcrd).Y);
                            layer++;                            
                            // dX, dY is the cutting cursor. It starts at the strip origin and, for
                            // a trimmed strip, is moved past the trim along the cutting direction.
                            CLine line = current.Line;
                            int dX = line.Tcrd.X;
                            int dY = line.Tcrd.Y;
                            if (current.Trim)                                
                            {                                
                                if (current.isHorizon)
                                {
                                    dX += Trim_Size;
                                }
                                else
                                {
                                    dY += Trim_Size;
                                }
                            }
                            bool Cut_left = true;
                            Debug.Log("Pежу детали одной ширины");
                            // First stage: while the head entry of the line spans the strip across
                            // its width (horizontal) or its length (vertical), it is a finished
                            // part cut straight off the strip. Only index 0 is checked, so this
                            // stage stops at the first head entry that does not span the strip.
                            while (Cut_left)
                            {
                                //сначала вырезка лучших деталей 
                                int bestPi = -1;
                                Cut_left = false;
                                if (line.PartIDs.Count > 0)
                                {
                                    int best_L;
                                    int best_W;
                                    int best_X;
                                    int best_Y;
                                    int best_ID;
                                    Get_L_W(line, 0, out best_L, out best_W, out best_X, out best_Y, out best_ID);
                                    if (current.isHorizon)
                                    {                                        
                                        if (best_W == line.W)
                                        {
                                            Cut_left = true;
                                            bestPi = 0;
                                        }
                                    }
                                    else
                                    {
                                        if (best_L == line.L)
                                        {
                                            Cut_left = true;
                                            bestPi = 0;
                                        }
                                    }                                    
                                }
                                if (Cut_left)
                                {
                                    int L;
                                    int W;
                                    int oX;
                                    int oY;
                                    int part;
                                    Get_L_W(current.Line, bestPi, out L, out W, out oX, out oY, out part);

                                    // Part position for its deferred NO element, mapped through
                                    // gCrd.
                                    int OX2 = Get_OX(sheet, current, gCrd(new OldModel.Crd(oX, oY)).X, L, W);

                                    int pL, pW;
                                    // Horizontal strips are cut along X and vertical ones along Y;
                                    // the cursor moves past the part and one blade, e.g. dX 10 +
                                    // part 600 + blade 4 = 614.
                                    if (current.isHorizon) 
                                    {
                                        pL = L;
                                        pW = W;
                                        dX = dX + L + Blade_size;
                                    }
                                    else 
                                    {
                                        pL = W;
                                        pW = L;
                                        dY = dY + W + Blade_size;
                                    }
                                    // The part element carries the part's label path as its code
                                    // and its size along the cut as cut.
                                    current.PartCut_XML.Add(CreatePartCut(doc, pL, TYPE_DONE, idp, Label_paths[part] , ""));
                                    // The part's NO data is stored rather than written, and is
                                    // emitted when this strip is closed, after all its sub-strips.
                                    current.NO_STR.Add(new NO_strings(pW, pL, 0, OX2, gCrd(new OldModel.Crd(oX, oY)).Y, layer, idp));
                                    // Both parallel lists lose the same index so PartIDs and
                                    // PT_Crds stay aligned.
                                    line.PartIDs.RemoveAt(bestPi);
                                    line.PT_Crds.RemoveAt(bestPi);                                                                        
                                    idp++;                                    
                                }
                                else
                                {
                                    Debug.Log("Резка деталей. Нет деталей c шириной, равной ширине полосы ");
                                }
                            }                          
                            Debug.Log("Резка заготовок. Осталось деталей - " + line.PartIDs.Count);

                            // Second stage: remaining parts are grouped into sub-strips. Each pass
                            // looks for a part starting exactly at the cursor, and stop_jump
                            // limits this to 15 passes, so parts never found at the cursor stay on
                            // the line.
                            int stop_jump = 0;
                            while (line.PartIDs.Count != 0 && stop_jump < 15)
                            {
                                Debug.Log("Проход цикла резки заготовок " + stop_jump + " BAR " + current.L + "X" + current.W +" hor="+current.isHorizon);
                                stop_jump++;
                                int PID_index = -1;
                                for (int cut_psize = 0; cut_psize < line.PartIDs.Count; cut_psize++)
                                {
                                    // Exact match on both coordinates; setting cut_psize to the
                                    // count ends the search at the first hit.
                                    if (line.PT_Crds[cut_psize].X == dX && line.PT_Crds[cut_psize].Y == dY)
                                    {
                                        PID_index = cut_psize;
                                        cut_psize = line.PartIDs.Count;
                                    }
                                }
                                if (PID_index != -1)
                                {
                                    int L;
                                    int W;
                                    int oX;
                                    int oY;
                                    int part;
                                    Get_L_W(line, PID_index, out L, out W, out oX, out oY, out part);
                                    Debug.Log("Деталь под заготовку " + L + "X" + W + " x=" + oX + " y=" + oY);
                                    int Variant;
                                    int GapSize;                                    
                                    // GetVariant2 chooses how wide the sub-strip is; GapSize is
                                    // the part's own size or, for variant 3, the size of the rest
                                    // found in the gap.
                                    Variant = GetVariant2(o, line, PID_index, current.isHorizon, out GapSize);
                                    CLine new_line = new CLine();
                                    new_line.PartIDs = new List<int>();
                                    new_line.PT_Crds = new List<OldModel.Crd>();
                                    new_line.Snips = new List<CSnip>();
                                    new_line.Tcrd = new OldModel.Crd(dX, dY);
                                    Debug.Log("Вариант " + Variant + "  hot = " + current.isHorizon);
                                    // Default direction for the child is the opposite of this
                                    // strip; every variant below sets it explicitly.
                                    bool new_Rez = !current.isHorizon;
                                    int new_length = current.Line.L;
                                    // Variant 1: the sub-strip is exactly the part's extent along
                                    // the cut, and every part and snip lying wholly within oX to
                                    // oX + L (or the Y range for vertical strips) moves to it.
                                    // Example: a part at oX 614 with L 500 takes the parts between
                                    // 614 and 1114, and the cursor advances by 500 plus one blade.
                                    if (Variant == 1)
                                    {
                                        if (current.isHorizon)
                                        {
                                            new_line.L = L;

                                            new_line.W = line.W;
                                            dX = dX + L + Blade_size;
                                            new_length = L;

                                            new_Rez = false;

                                            for (int i1 = 0; i1 < line.PartIDs.Count; i1++) //line
                                            {
                                                int Li;
                                                int Wi;
                                                int Xi;
                                                int Yi;
                                                int li;
                                                Get_L_W(line, i1, out Li, out Wi, out Xi, out Yi, out li);
                                                // The index is stepped back after each removal so
                                                // the entry shifted into this slot is checked too.
                                                if (oX <= Xi && oX + L >= Xi + Li)
                                                {
                                                    new_line.PartIDs.Add(line.PartIDs[i1]);
                                                    new_line.PT_Crds.Add(line.PT_Crds[i1]);
                                                    line.PartIDs.RemoveAt(i1);
                                                    line.PT_Crds.RemoveAt(i1);
                                                    i1--;
                                                }
                                            }
                                            for (int sn = 0; sn < line.Snips.Count; sn++)
                                            {
                                                int Ls = line.Snips[sn].L;
                                                int Xs = line.Snips[sn].Tcrd.X;
                                                if (oX <= Xs && oX + L >= Xs + Ls)
                                                {
                                                    new_line.Snips.Add(line.Snips[sn]);
                                                    line.Snips.RemoveAt(sn);
                                                    sn--;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            new_line.L = line.L;

                                            new_line.W = W;
                                            dY = dY + W + Blade_size;
                                            new_length = W;

                                            new_Rez = true;
                                            for (int i1 = 0; i1 < line.PartIDs.Count; i1++) //row line
                                            {
                                                int Li;
                                                int Wi;
                                                int Xi;
                                                int Yi;
                                                int li;
                                                Get_L_W(line, i1, out Li, out Wi, out Xi, out Yi, out li);
                                                if (oY <= Yi && oY + W >= Yi + Wi)
                                                {
                                                    new_line.PartIDs.Add(line.PartIDs[i1]);
                                                    new_line.PT_Crds.Add(line.PT_Crds[i1]);
                                                    line.PartIDs.RemoveAt(i1);
                                                    line.PT_Crds.RemoveAt(i1);
                                                    i1--;
                                                }
                                            }
                                            for (int sn = 0; sn < line.Snips.Count; sn++)
                                            {
                                                int Ws = line.Snips[sn].W;
                                                int Ys = line.Snips[sn].Tcrd.Y;
                                                if (oY <= Ys && oY + W >= Ys + Ws)
                                                {
                                                    new_line.Snips.Add(line.Snips[sn]);
                                                    line.Snips.RemoveAt(sn);
                                                    sn--;
                                                }
                                            }
                                        }                                        
                                    }
                                    else if (Variant == 2)
                                    {
                                        // Variant 2: everything left on the line, parts and snips,
                                        // moves to one sub-strip reaching from the cursor to the
                                        // strip's end. Example: a horizontal strip at X 0 with L
                                        // 2800 and the cursor at 1204 gives a sub-strip of length
                                        // 1596.
                                        Debug.Log("ВАРИАНТ 2 HOR " +current.isHorizon+ "  Line.PartIDs.Count "+line.PartIDs.Count);
                                        // Decrementing and incrementing together keeps the index
                                        // at 0, so each pass moves the head entry, and the loop
                                        // ends when the line is empty.
                                        for (int i1 = 0; i1 < line.PartIDs.Count; i1--, i1++)
                                        {
                                            new_line.PartIDs.Add(line.PartIDs[i1]);
                                            new_line.PT_Crds.Add(line.PT_Crds[i1]);
                                            line.PartIDs.RemoveAt(i1);
                                            line.PT_Crds.RemoveAt(i1);
                                        }

                                        for (int sn = 0; sn < line.Snips.Count; sn--, sn++)
                                        {
                                            new_line.Snips.Add(line.Snips[sn]);
                                            line.Snips.RemoveAt(sn);
                                        }
                                        if (current.isHorizon)
                                        {
                                            new_line.L = line.Tcrd.X + line.L - dX;
                                            new_line.W = line.W;
                                            new_Rez = false;
                                            new_length = new_line.L;
                                        }
                                        else
                                        {
                                            new_line.L = line.L;
                                            new_line.W = line.Tcrd.Y + line.W - dY;
                                            new_Rez = true;
                                            new_length = new_line.W;
                                        }
                                        // Both cursor coordinates advance by the sub-strip's size,
                                        // which puts the cursor at the strip's far corner, so both
                                        // rests computed below come out as 0 and no rest element
                                        // is written.
                                        dX += new_line.L;
                                        dY += new_line.W;                                           
                                    }
                                    else if (Variant == 3)
                                    {
                                        // Variant 3: the sub-strip covers the part, one blade and
                                        // the gap size from GetVariant2, and the cursor skips a
                                        // second blade. Example: L 600, gap 300 and blade 4 give a
                                        // sub-strip of 904 and a cursor advance of 908.
                                        Debug.Log("v 3");                                        
                                        new_line.Tcrd = new OldModel.Crd(dX, dY);                                        
                                        if (current.isHorizon)
                                        {                                            
                                            new_line.L = L + Blade_size + GapSize; //write part
                                            new_line.W = line.W;
                                            dX = dX + L + GapSize + Blade_size*2;
                                            new_Rez = false;
                                            new_length = new_line.L;
                                            for (int i51 = 0; i51 < line.PartIDs.Count; i51++) // write gap
                                            {
                                                int Lv;
                                                int Wv;
                                                int Xv;
                                                int Yv;
                                                int lv;
                                                Get_L_W(line, i51, out Lv, out Wv, out Xv, out Yv, out lv);
                                                // Membership uses the widened range oX to oX +
                                                // new_line.L, so parts lying within the gap area go
                                                // with the sub-strip.
                                                if (oX <= Xv && oX + new_line.L >= Xv + Lv)
                                                {
                                                    new_line.PartIDs.Add(line.PartIDs[i51]);
                                                    new_line.PT_Crds.Add(line.PT_Crds[i51]);
                                                    line.PartIDs.RemoveAt(i51);
                                                    line.PT_Crds.RemoveAt(i51);
                                                    i51--;
                                                }
                                            }
                                            for (int i5 = 0; i5 < line.Snips.Count; i5++)
                                            {
                                                int Ls = line.Snips[i5].L;
                                                int Xs = line.Snips[i5].Tcrd.X;
                                                if (oX <= Xs && oX + new_line.L >= Xs + Ls)
                                                {
                                                    new_line.Snips.Add(line.Snips[i5]);
                                                    line.Snips.RemoveAt(i5);
                                                    i5--;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            new_line.L = line.L;
                                            new_line.W = W + Blade_size + GapSize;
                                            dY = dY + W + GapSize + Blade_size*2;
                                            new_Rez = true;
                                            new_length = new_line.W;
                                            for (int i51 = 0; i51 < line.PartIDs.Count; i51++) // row gap
                                            {
                                                int Lv;
                                                int Wv;
                                                int Xv;
                                                int Yv;
                                                int lv;
                                                Get_L_W(line, i51, out Lv, out Wv, out Xv, out Yv, out lv);
                                                if (oY <= Yv && oY + new_line.W >= Yv + Wv)
                                                {
                                                    new_line.PartIDs.Add(line.PartIDs[i51]);
                                                    new_line.PT_Crds.Add(line.PT_Crds[i51]);
                                                    line.PartIDs.RemoveAt(i51);
                                                    line.PT_Crds.RemoveAt(i51);
                                                    i51--;
                                                }
                                            }
                                            for (int i5 = 0; i5 < line.Snips.Count; i5++)
                                            {
                                                int Ws = line.Snips[i5].W;
                                                int Ys = line.Snips[i5].Tcrd.Y;                                                
                                                if (oY <= Ys && oY + new_line.W >= Ys + Ws)
                                                {
                                                    new_line.Snips.Add(line.Snips[i5]);
                                                    line.Snips.RemoveAt(i5);
                                                    i5--;
                                                }
                                            }
                                        }                                        
                                    }

                                    // Each sub-strip is announced with a type 2 element of its
                                    // size along the cut and becomes a child panel, which a later
                                    // pass of the walk enters and cuts.
                                    current.BarCut_XML.Add(CreatePartCut(doc, new_length, TYPE_NOT_DONE, idp, "", ""));
                                    X_Panel new_child = new X_Panel(new_line, current, layer, false, idp, new_Rez);
                                    current.Childs.Add(new_child);

                                    idp++;
                                }
                                else
                                {
                                    Debug.Log("Резка заготовок. Нет деталей!");
                                }
                            }

                            // Part elements are appended before strip elements, whatever order
                            // they were made in.
                            for (int pp = 0; pp < current.PartCut_XML.Count; pp++) current.ActiveXML.AppendChild(current.PartCut_XML[pp]);
                            for (int pb = 0; pb < current.BarCut_XML.Count; pb++) current.ActiveXML.AppendChild(current.BarCut_XML[pb]);
                            // What is left of the strip past the cursor. Example: L 2800 at X 0
                            // with the cursor at 2404 leaves 396, and 396 / 10 = 39 is compared
                            // with minRest_L; a rest element is written only when both quotients
                            // exceed their limits.
                            int REST_L = current.Line.L + current.Line.Tcrd.X - dX;
                            int REST_W = current.Line.W + current.Line.Tcrd.Y - dY;
                            int rest_dL = REST_L / 10;
                            int rest_dW = REST_W / 10;                            
                            if (rest_dL > minRest_L && rest_dW > minRest_W)
                            {
                                // The rest element's cut is the leftover along the cutting
                                // direction: REST_L for horizontal strips, REST_W otherwise.
                                int cut2 = REST_W;
                                if (current.isHorizon)
                                {
                                    cut2 = REST_L;
                                }
                                current.ActiveXML.AppendChild(CreatePartCut(doc, cut2, 3, idp, Label_for_Snip(rest_dL, rest_dW), ""));
                                idp++;
                            }                       
                            // Attached only once its contents are complete; its NO number was
                            // taken when the strip was entered, so it is lower than those of its
                            // sub-strips.
                            XML_Panel.AppendChild(current.ActiveXML);
                            Debug.Log("---------Конец резки заготовок---------------");
                        }
                        else if (current.isROOT)
                        {
                            // Reaching the root with nothing left to cut finishes the sheet.
                            proceed = false;
                        }
                        else
                        {
                            // Closing a panel: the deferred NO elements of its finished parts are
                            // written newest first, each with the next number. Then the depth
                            // drops and the walk climbs to the parent.
                            for (int no = current.NO_STR.Count - 1 ; no >= 0; no--)
                            {
                                XML_Panel.AppendChild(CreateNO(doc, npp, current.NO_STR[no]));
                                npp++;
                            }

                            layer--;
                            Debug.Log("Полоса порезана " + current.Line.L + "X" + current.Line.W);
                            current.Cutted = true;
                            current = current.Parent;
                        }
                    }
                    // One panel element per sheet is added to the project.
                    project.AppendChild(XML_Panel);
                     //Дальше новый лист
                }
            }
        } while (isSheets);
        // The project element is added only after all passes, then the document is saved with its
        // UTF-8 declaration.
        doc.AppendChild(project);        
        doc.Save(xml_path);
        Debug.Log("----------------- END TEST XML _-------------------");
    }

    X_Panel Cut_Sheet_to_Lines(XmlDocument doc, CSheet sheet, int sheet_id, out int _layer, out int _npp, out int _idp, out XmlElement XML_Panel)
    {
        // Cuts the sheet into its first strips, creating a root panel for the whole sheet, a panel
        // element, and a NO element for the root that collects one type 2 element per strip. Lines
        // cut in the current direction become children of the current panel. When a line needs the
        // other direction, the remainder becomes a new rotated panel that takes the following
        // strips. Returns the last such panel, or the root if none was made, and sets DIR_ for
        // gCrd.
        Debug.Log(">>>>>>>>>>>>>>>>>>>>>>  Режу лист на полосы id = " + sheet_id);
        // Numbering starts afresh for each sheet: layer and NO number at 1, element ids at 0, with
        // the root taking id 0.
        _layer = 1;
        _npp = 1;
        _idp = 0;
        int Blade_size = o.parameters.Blade_U;
        int Trim_Size = o.parameters.Padding_U;
        CLine line = CreateLine(sheet.L, sheet.W);                           
        line.Tcrd = new OldModel.Crd(0, 0);
        X_Panel root = new X_Panel(line, null, _layer, true, _idp, true);
        root.isROOT = true;       
        XML_Panel = CreatePanel(doc, sheet_id, Sk_Utils.GetSize_from_U(sheet.L, 1), Sk_Utils.GetSize_from_U(sheet.W, 1), 
            sheet.Count, o.Material, o.Thickness, Sk_Utils.GetSize_from_U(o.parameters.Blade_U,1), sheet.Alg.ToString() + "");
        
        bool Rez = HORZ;
        if (sheet.Lines.Count != 0)
        {
            bool Same;
            // The first line's direction sets the sheet's starting direction; a sheet with no
            // lines keeps HORZ.
            Rez = Rez_for_LINE(sheet, 0, HORZ, out Same);
            
        }
        DIR_ = Rez;
        // isHorizon is set to the opposite of Rez, so a HORZ start gives a root that is not marked
        // horizontal.
        root.isHorizon = !Rez;

        // The root's NO element holds the full sheet with the order's trim.
        XmlElement NO_1_XML = CreateNO(doc, _npp, root.L, root.W, Trim_Size, gCrd(root.Line.Tcrd).X,
            gCrd(root.Line.Tcrd).Y, _layer, root.id);

        XML_Panel.AppendChild(NO_1_XML);
        _npp++;
        _idp++;

        _layer++;       
        X_Panel current = root;
        int current_line = 0;
        bool Trim = false;
        int dX = 0;
        int dY = 0;
        int Trim_size = 0;
        // A non-zero trim moves the cursor off the first edge, along Y for HORZ and along X
        // otherwise, and marks the following strips as trimmed until the first rotation.
        if (Trim_Size != 0)
        {
            if (Rez) dY = dY + Trim_Size;
            else dX = dX + Trim_Size;

            Trim = true;
            Trim_size = Trim_Size;
        }

        // current_line advances only in the strip branch. A rotation flips Rez and retries the
        // same line, and because Rez_for_LINE's answer depends only on the line, the retry always
        // takes the strip branch.
        while (current_line < sheet.Lines.Count)
        {
            bool Same;
            if (Rez == Rez_for_LINE(sheet, current_line, Rez, out Same))
            {
                Crd ret = new Crd(dX, dY);

                //ПИЛА 
                if (Sable && sheet.Alg != 3)
                {
                    // With Sable set and Alg not 3, a saw strip of width Sable_Cut is cut before
                    // each strip. It runs across the full length at the cursor Y when Alg is 1,
                    // and across the full width at the cursor X otherwise. The cursor then moves
                    // past it and one blade.
                    NO_1_XML.AppendChild(CreatePartCut(doc, Sable_Cut, TYPE_DONE, _idp, "", ""));
                    int Llol = 0;
                    int Wlol = 0;
                    int xlol = 0;
                    int ylol = 0;
                    if (sheet.Alg == 1)
                    {
                        Llol = sheet.L;
                        Wlol = Sable_Cut;                        
                        ylol = dY;
                    }
                    else
                    {
                        Llol = Sable_Cut;
                        Wlol = sheet.W;
                        xlol = dX;
                    }
                    // The saw strip's NO element is written straight to the panel at the current
                    // layer.
                    XML_Panel.AppendChild(CreateNO(doc, _npp, Llol, Wlol, 0, xlol, ylol, _layer, _idp));
                    _npp++;
                    _idp++;
                    if (sheet.Alg == 1)
                    {
                        Llol = sheet.L;
                        Wlol = Sable_Cut;
                        dY = dY + Sable_Cut + Blade_size;
                    }
                    else
                    {
                        Llol = Sable_Cut;
                        Wlol = sheet.W;
                        dX = dX + Sable_Cut + Blade_size;
                    }
                    ret = new Crd(dX, dY);
                }

                // The strip panel gets the line's parts and snips and starts at the cursor, after
                // any saw strip.
                X_Panel new_XPanel = GenerateBar(sheet.Lines[current_line], ret, current, _layer, Trim, _idp, Rez, true);
                current.Childs.Add(new_XPanel);
                // The size cut off is the line's width when cutting with HORZ and its length
                // otherwise, and the cursor moves by it plus one blade. Example: W 600, blade 4
                // and cursor Y 10 give a next Y of 614.
                int cutupol = sheet.Lines[current_line].L;
                if (Rez) cutupol = sheet.Lines[current_line].W;

                NO_1_XML.AppendChild(CreatePartCut(doc, cutupol, TYPE_NOT_DONE, _idp, "", ""));
                current_line++;
                _idp++;

                if (Rez) dY = dY + cutupol + Blade_size;
                else dX = dX + cutupol + Blade_size;

                Debug.Log("+++Отрезал полосу " + current_line + ".  " + new_XPanel.L + " X " + new_XPanel.W+" trim "+new_XPanel.Trim +"   рез = " + cutupol + " x = " + new_XPanel.Line.Tcrd.X + " y = " + new_XPanel.Line.Tcrd.Y + " trim " + new_XPanel.Trim);

            }
            else
            {
                // Rotation: everything beyond the cursor becomes one type 2 element on the current
                // NO element. A new panel of sheet.L - dX by sheet.W - dY, starting at the cursor,
                // then takes the following strips.
                Debug.Log("+++поворот листа");
                int cutpol = sheet.L - dX;
                if (Rez) cutpol = sheet.W - dY;
                Debug.Log("Cut " + cutpol);

                NO_1_XML.AppendChild(CreatePartCut(doc, cutpol, TYPE_NOT_DONE, _idp, "", ""));
                // AppendChild on a node already in the panel moves it to the end, after the NO
                // elements written since.
                XML_Panel.AppendChild(NO_1_XML);

                CLine nLine = new CLine();
                Debug.Log("dX " + dX + "  dY " + dY + "  Rez " + Rez + "  sheet.L " + sheet.L + "  sheet.W " + sheet.W);
                nLine.L = sheet.L - dX;
                nLine.W = sheet.W - dY;
                Debug.Log("nLine.L " + nLine.L + "  nLine.W " + nLine.W + "  trim " + Trim);
                nLine.Tcrd = sheet.Lines[current_line].Tcrd;
                if (sheet.Lines[current_line].Tcrd.X == Trim_Size || sheet.Lines[current_line].Tcrd.Y == Trim_Size)
                {
                    if(!Rez)
                        nLine.Tcrd = new Crd(0, sheet.Lines[current_line].Tcrd.Y);
                    else
                        nLine.Tcrd = new Crd(sheet.Lines[current_line].Tcrd.X, 0);
                        
                }
                // The rotated panel starts at the cursor.
                nLine.Tcrd = new Crd(dX, dY);

                X_Panel new_XPanel = new X_Panel(nLine, current, _layer, Trim, _idp, Rez);
                current.Childs.Add(new_XPanel);
                // Its NO element becomes the one that later strip elements are added to.
                NO_1_XML = CreateNO(doc, _npp, new_XPanel.L, new_XPanel.W, Trim_size,
                    gCrd(new_XPanel.Line.Tcrd).X, gCrd(new_XPanel.Line.Tcrd).Y, _layer, _idp);
                XML_Panel.AppendChild(NO_1_XML);
                current = new_XPanel;
                Debug.Log("+++Задал поворотную полосу " + current_line + "  " + new_XPanel.L + " X " + new_XPanel.W + " x = " + new_XPanel.Line.Tcrd.X + " y = " + new_XPanel.Line.Tcrd.Y+ " trim " + new_XPanel.Trim);


                // Trim is applied once more, on the other axis, after the first rotation only;
                // later rotated panels are written with zero trim.
                if (Trim)
                {
                    if (Rez)
                    {
                            dX = dX + Trim_Size;
                    }
                    else
                    {
                            dY = dY + Trim_Size;
                    }
                    Trim = false;
                }
                Trim_size = 0;

                Rez = !Rez;
                _npp++;
                _layer++;
                _idp++;
            }

        }
        root.Cutted = true;
        // The rest after the last strip runs from the cursor to the sheet edges. As in OPT_XML,
        // both quotients by 10 must exceed the limits, and the cut written is the leftover along
        // the last direction: no_dY when Rez is HORZ, no_dX otherwise.
        int no_dX = sheet.L - dX;
        int no_dY = sheet.W - dY;
        int rest_dL = no_dX / 10;
        int rest_dW = no_dY / 10;

        if (rest_dL > minRest_L && rest_dW > minRest_W)
        {
            Debug.Log("Rest " + rest_dL + " X " + rest_dW);
            int cutleft = no_dX;
            if (Rez)
            {
                cutleft = no_dY;
            }                            
            NO_1_XML.AppendChild(CreatePartCut(doc, cutleft, 3, _idp, Label_for_Snip(rest_dL, rest_dW), ""));
            _idp++;
        }

        Debug.Log("Лист разрезан на полосы");
        return current;
    }

    int Get_OX(CSheet sh,X_Panel bar, int X, int LL, int WW)
    {
        // Returns the X argument as given; callers have already mapped it through gCrd.
        int OXfn = X;
        int cSLENGTH = sh.L;
        int cSWIDTH = sh.W;
        if (!DIR_)
        {
            cSLENGTH = sh.W;
            cSWIDTH = sh.L;
        }
        int OX = X;
        if (sh.Alg == 3)
        {
            if (DIR_)
            {
                OX = cSLENGTH - X - LL;
                Debug.Log(LL + " =-=  11   SL-X-LL   " + cSLENGTH + " - " + X + " - " + LL + " = " + OX + " (OX)");
            }
            else
            {
                OX = cSLENGTH - X - LL;
                Debug.Log(LL + " =-=  33   SL-X-LL   " + cSLENGTH + " - " + X + " - " + LL + " = " + OX + " (OX)");
            }
        }
        else OX = X;
        Debug.Log("=-=- OX = " + OX);
        return OXfn;
    }
    
    void Get_L_W(CLine Line, int id_in_line, out int L, out int W, out int X, out int Y, out int part_id)
    {
        // Reads the entry at id_in_line. Its size with processing comes from the order part named
        // by the coordinate's id_in_order, which is also returned as part_id, and its position
        // from that coordinate. A PartIDs value below -1 marks a rotated part, so length and width
        // are swapped, e.g. 700 by 400 becomes 400 by 700. The index must be valid for both lists.
        Debug.Log("GetLW "+id_in_line+ " Line.PT Count "+Line.PartIDs.Count);
        L = 0;
        W = 0;
        bool Rotated = false;        
        if (Line.PartIDs[id_in_line] < -1) Rotated=true;
        Crd oCrd = Line.PT_Crds[id_in_line];

        int L1;
        int W1;
        o.Parts[oCrd.id_in_order].GetSize_withProcessing_U(o,out L1, out W1);
        part_id = oCrd.id_in_order;
        L = L1;
        W = W1;
        if (Rotated)
        {
            L = W1;
            W = L1;
        }
        X = oCrd.X;
        Y = oCrd.Y;
    }

    int GetVariant2(Order o, CLine line, int pi, bool Rez, out int Size)
    {
        // Picks how the strip is split at part pi: 1 for a sub-strip exactly around the part, 2
        // for one taking the rest of the line, 3 for one widened by a gap. Size starts as the
        // part's length for horizontal strips or its width otherwise, and is replaced by the gap's
        // rest size for variant 3.
        int Variant = -1;
        int L1;
        int W1;
        int X1;
        int Y1;
        int part1;
        Get_L_W(line, pi, out L1, out W1, out X1, out Y1, out part1);
        if (Rez) Size = L1;
        else Size = W1;
        int Blade_size = o.parameters.Blade_U;

        for (int i = 0; i < line.PartIDs.Count; i++)
        {
            int l1l;
            int w1w;
            int x1x;
            int y1y;
            int id1id;
            Get_L_W(line, i, out l1l, out w1w, out x1x, out y1y, out id1id);
        }

        // A part filling the whole line gives variant 1.
        if (L1 == line.L && W1 == line.W)
        {
            Variant = 1;
        }
        else
        {
            // HorCut is set when another part starts at or after this one and before its far edge
            // plus one blade, yet reaches past that edge, so it straddles the cut. Example: part X
            // 0, L 600, blade 4; a part at x 300 with l 500 ends at 800, past 600, so HorCut is
            // true.
            bool HorCut = false;
            for (int i = 0; i < line.PartIDs.Count; i++) {
                if (pi != i) {
                    int l;
                    int w;
                    int x;
                    int y;
                    int partid;
                    Get_L_W(line, i, out l, out w, out x, out y, out partid);
                    if (Rez)
                    {
                        if (X1 <= x && X1 + L1 + Blade_size > x && X1 + L1 < x + l)
                        {
                            HorCut = true;
                            i = line.PartIDs.Count;
                        }
                    }
                    else
                    if (Y1 <= y && Y1 + W1 + Blade_size > y && Y1 + W1 < y + w)
                    {
                        HorCut = true;
                        i = line.PartIDs.Count;
                    }
                }
            }
            // Both branches search for gaps in the same order: a gap along the strip's direction
            // gives 2, and one across it gives 3 with its rest size. They differ only when no gap
            // is found, where a straddling part forces 2 and otherwise 1 is used.
            if (!HorCut)
            {
                int plus;
                if (GapExist(line, pi, Rez, out plus))
                {
                    Debug.Log("Есть зазор v2 ");
                    Variant = 2;
                }
                else
                {
                    int plus2;
                    if (GapExist(line, pi, !Rez, out plus2))
                    {
                        Debug.Log("Есть зазор v3 !!!!! plus2 = " + plus2);
                        Size = plus2;
                        Variant = 3;
                    }
                    else
                    {
                        Debug.Log("Зазора нет v1 " );
                        Variant = 1;
                    }
                    
                }
            }                
            else
            {
                Debug.Log("Есть пересечение h = "+Rez);
                int plus;
                if (GapExist(line, pi, Rez, out plus))
                {
                    Debug.Log("Перес Есть зазор v2 ");
                    Variant = 2;
                }
                else
                {
                    int plus2;
                    if (GapExist(line, pi, !Rez, out plus2))
                    {
                        Debug.Log("Перес Есть зазор v3 !!!!! plus2 = " + plus2);
                        Size = plus2;
                        Variant = 3;
                    }
                    else
                    {
                        Debug.Log("Зазора нет v1 ");
                        Variant = 2;
                    }

                }
            }
        }
        // Any result left unset falls back to 2.
        if (Variant == -1) 
        {
            Variant = 2;
            Debug.Log("!!!!!!!!!!!!!! VARIANT = -1 ");
        }
        Debug.Log ("get var return " + Variant + " Size = " + Size);
        return Variant;
    }
    
    XmlElement CreatePartCut(XmlDocument doc, int cut, int type, int id, string code, string print_code)
    {
        // Makes a part element. cut is converted by Sk_Utils.GetSize_from_U, type is 1, 2 or 3 as
        // used above, id is the running element id, and code is a label path or empty.
        XmlElement bar_cut = doc.CreateElement(PART);
        bar_cut.SetAttribute(CUT, Sk_Utils.GetSize_from_U(cut, 1));
        bar_cut.SetAttribute(TYPE, type + "");
        bar_cut.SetAttribute(ID, id + "");
        bar_cut.SetAttribute(CODE, code + "");
        bar_cut.SetAttribute(PRINT_CODE, print_code + "");
        return bar_cut;
    }

    XmlElement CreatePart_NO_Cut(XmlDocument doc, int cut, int type, int id, string code, string print_code)
    {
        // Same element as CreatePartCut but without the cut attribute.
        XmlElement bar_cut = doc.CreateElement(PART);
        bar_cut.SetAttribute(TYPE, type + "");
        bar_cut.SetAttribute(ID, id + "");
        bar_cut.SetAttribute(CODE, code + "");
        bar_cut.SetAttribute(PRINT_CODE, print_code + "");
        return bar_cut;
    }

    
    XmlElement CreatePanel(XmlDocument doc, int index, string L, string W, int num, string Material, string thickness, string saw, string mcode)
    {
        // The element name is the prefix plus the sheet index, e.g. panel2. Sizes and saw arrive
        // already converted to text, and num is formatted with the invariant culture.
        XmlElement X_Panel = doc.CreateElement(PANEL + index);
        X_Panel.SetAttribute(LE, L + "");
        X_Panel.SetAttribute(WE,W + "");
        X_Panel.SetAttribute(NUM, num.ToString("", CultureInfo.InvariantCulture));
        X_Panel.SetAttribute(MATERIAL, Material + "");
        X_Panel.SetAttribute(THICKNESS, thickness);
        X_Panel.SetAttribute(SAW, saw + "");
        X_Panel.SetAttribute(MCODE, mcode + "");

        return X_Panel;
    }

    XmlElement CreateNO(XmlDocument doc, int index, int L, int W, int trim, int x, int y, int layer, int id)
    {
        // NO element named no. plus its running number, e.g. no.4. Sizes, position and trim are
        // converted with Sk_Utils.GetSize_from_U, while layer and id are written as plain
        // integers.
        Debug.Log("NO " + index + " l " + L + " w " + W + " x " + x + " y " + y + " trim " + trim + " layer " + layer + " id " + id);
        XmlElement X_panel = doc.CreateElement(NO_ + index);
        X_panel.SetAttribute(LE, Sk_Utils.GetSize_from_U(L, 1));
        X_panel.SetAttribute(WE, Sk_Utils.GetSize_from_U(W, 1));
        X_panel.SetAttribute(XE, Sk_Utils.GetSize_from_U(x, 1));
        X_panel.SetAttribute(YE, Sk_Utils.GetSize_from_U(y, 1));
        X_panel.SetAttribute(TRIM, Sk_Utils.GetSize_from_U(trim, 1));
        X_panel.SetAttribute(LAYER,layer + "");
        X_panel.SetAttribute(ID, id + "");
        return X_panel;
    }

    XmlElement CreateNO(XmlDocument doc, int index, NO_strings s)
    {
        // Overload writing the stored NO_strings fields as they are; used for parts whose NO
        // elements were deferred until their strip closed.
        Debug.Log("NO_S " + index + " l " + s.LE + " w " + s.WE + " x " + s.XE + " y " + s.YE + " trim " + s.TRIM + " layer " + s.LAYER + " id " + s.ID);
        XmlElement X_panel = doc.CreateElement(NO_ + index);
        X_panel.SetAttribute(LE, s.LE);
        X_panel.SetAttribute(WE, s.WE);
        X_panel.SetAttribute(XE, s.XE);
        X_panel.SetAttribute(YE, s.YE);
        X_panel.SetAttribute(TRIM, s.TRIM);
        X_panel.SetAttribute(LAYER,s.LAYER);
        X_panel.SetAttribute(ID, s.ID);
        return X_panel;
    }

    CLine CreateLine(int L, int W)
    {
        // A line with size only; callers set its origin and lists.
        CLine line = new CLine();
        line.L = L;
        line.W = W;

        return line;
    }

    bool Rez_for_LINE(CSheet sheet, int Line_index,  bool Rez, out bool Same)
    {
        // Returns VERT when the line's far edge plus the trim reaches the sheet width exactly, and
        // HORZ otherwise, so the answer depends only on the sheet, the line and the trim. Example:
        // sheet W 2070, trim 10 and a line at y 1460 with w 600 give 2070 - 1460 - 600 - 10 = 0,
        // so VERT is returned and Same is true.
        Same = false;
        bool local_rez = HORZ;

        int Trim = o.parameters.Padding_U;
        CLine line = sheet.Lines[Line_index];
        int W = sheet.W;
        int y = line.Tcrd.Y;
        int w = line.W;

        if (W - y - w - Trim == 0)
        {
            Same = true;
            local_rez = VERT;
        }
        else
        {
            local_rez = HORZ;
            Same = false;
        }
        Debug.Log("Rez for line = " + local_rez);
        return local_rez;
    }

    X_Panel GenerateBar(CLine baseLine, OldModel.Crd crd, X_Panel Parent, int layer, bool trim, int id, bool rez, bool firstLine)
    {
        // Builds a strip panel for a base line at crd. With rez, the strip's width is the line's
        // and its length runs to the end of the parent: measured from crd unless trim is set, in
        // which case it is the parent's end coordinate. Without rez, X and Y swap roles. Example:
        // parent at X 0 with L 2800, crd X 10 and no trim give L 2790.
        int L;
        int W;
        CLine pLine = Parent.Line;

        if (rez)
        {
            L = pLine.Tcrd.X + pLine.L;
            W = baseLine.W;

            if (!trim)
            {
                L = L - crd.X;
            }
        }
        else
        {
            L = baseLine.L;
            W = pLine.Tcrd.Y + pLine.W;
            if (!trim)
            {
                W = W - crd.Y;
            }
        }

        CLine nLine = CreateLine(L, W);
        
        nLine.Tcrd = crd;

        // PartIDs and PT_Crds are copied into new lists, so the walk can remove entries without
        // changing the sheet line's own lists.
        nLine.PartIDs = new List<int>();
        for (int i = 0; i < baseLine.PartIDs.Count; i++)
        {
            nLine.PartIDs.Add(baseLine.PartIDs[i]);
        }

        nLine.PT_Crds = new List<Crd>();
        for (int i = 0; i < baseLine.PT_Crds.Count; i++)
        {
            nLine.PT_Crds.Add(baseLine.PT_Crds[i]);
        }

        nLine.Snips = new List<CSnip>();
        // Snips, by contrast, are moved: the index stays at 0 through the paired decrement and
        // increment, so the base line's snip list ends empty.
        for (int i = 0; i < baseLine.Snips.Count; i--, i++)
        {
            nLine.Snips.Add(baseLine.Snips[i]);
            baseLine.Snips.RemoveAt(i);
        }

        X_Panel ret = new X_Panel(nLine, Parent, layer, trim, id, rez);
        return ret;
    }

    bool GapExist(CLine Line, int pi, bool REZ, out int Size)
    {
        // Decides whether a gap separates part pi from the parts in line with it. With REZ it
        // collects parts sharing its X and chains downward from Y + W + blade, consuming any part
        // that starts exactly at the chain end; otherwise it does the same with X and Y swapped.
        // If parts remain that the chain never reached, there is a gap. Size then becomes the
        // width (REZ) or length of a snip starting at the chain end on the part's column or row,
        // or stays 0.
        Debug.Log("Поиск зазора REZ " + REZ);
        bool GAP = false;
        Size = 0;
        int L;
        int W;
        int X;
        int Y;
        int partid;
        Get_L_W(Line, pi, out L, out W, out X, out Y, out partid);

        int Blade_size = o.parameters.Blade_U;
        List<int> SameW = new List<int>();
        for (int i = 0; i < Line.PartIDs.Count; i++)
        {
            if (pi != i)
            {
                int l;
                int w;
                int x;
                int y;
                int pid;
                Get_L_W(Line, i, out l, out w, out x, out y, out pid);
                if (REZ)
                {
                    if (X == x)
                    {
                        SameW.Add(i);
                    }              
                }
                else
                if (Y == y)
                {
                    Debug.Log(Y + "  " + y + " == " + X + "  " + x + " p2 = " + i);
                    SameW.Add(i);
                }
            }
        }

        for (int i = 0; i < SameW.Count; i++)
        {
            int l1;
            int w1;
            int x1;
            int y1;
            int partid1;
            Get_L_W(Line, SameW[i], out l1, out w1, out x1, out y1, out partid1);
        }

        // Chain ends: the first free position past the part and one blade in each direction.
        // Example with REZ: Y 0, W 500 and blade 4 give 504; a part at 504 with w 300 moves it to
        // 808. An aligned part at 1200 is left over, so GAP is true, and a snip at X, 808 supplies
        // Size.
        int x3 = X + L + Blade_size;
        int yy = Y + W + Blade_size;
        bool proceed = true;
        while (proceed)
        {
            proceed = false;
            for (int i = 0; i < SameW.Count; i++)
            {
                int l1;
                int w1;
                int x1;
                int y1;
                int partid1;
                Get_L_W(Line, SameW[i], out l1, out w1, out x1, out y1, out partid1);
                if (REZ)
                {
                    if (yy == y1)
                    {
                        yy = yy + w1 + Blade_size;
                        SameW.RemoveAt(i);
                        proceed = true;
                    }   
                }
                else
                if (x3 == x1)
                {
                    x3 = x3 + l1 + Blade_size;
                    SameW.RemoveAt(i);
                    proceed = true;
                }
            }
            if (!proceed && SameW.Count > 0)
            {
                GAP = true;
            }
        }

        if (GAP)
        {
            Debug.Log("Есть зазор");
            Debug.Log("Поиск обрезка");
            for (int i = 0; i < Line.Snips.Count; i++)
            {
                CSnip s = Line.Snips[i];
                int xss = s.Tcrd.X;
                int yss = s.Tcrd.Y;
                int L1 = s.L;
                int W1 = s.W;
                if (REZ)
                {
                    if (yy == yss && X == xss)
                    {
                        Size = W1;
                    }

                }
                else
                if (x3 == xss)
                {
                    if (Y == yss)
                    {
                        Size = L1;
                    }
                }
            }
        }
        else Debug.Log("Зазора нет");
        return GAP;
    }
}
