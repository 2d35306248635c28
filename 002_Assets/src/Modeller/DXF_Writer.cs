/*
 * Turns an Order's cutting layouts into netDxf documents and saves one .dxf file per checked sheet
 * and per rest version into a target folder. WriteDXFs is the entry point: it stores the order,
 * options, blade width and folder in fields that the helper methods read, so it must run before
 * them. Get_Sheets_DXFs and Get_Snips_DXFs ask Sk_Utils for the checked layouts and pass each one
 * to DrawDXF. DrawDXF sorts the parts, draws the sheet contour, part outlines and rests, and
 * collects kerf-centred cut segments from DrawDxfPart. Those segments are optionally trimmed
 * against overlapping earlier segments using GetNormalizedCut, then chained into red polylines by
 * DrawCutLine.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using netDxf;
using netDxf.Collections;
using netDxf.Entities;
using netDxf.Tables;
using netDxf.Units;
using OldModel;
using UnityEngine;
using DrawingUnits = netDxf.Units.DrawingUnits;
using Layer = netDxf.Tables.Layer;
using Text = netDxf.Entities.Text;

public class DXF_Writer
{
    private Order o;

    private List<Part> parts
    {
        get { return o.Parts; }
    }

    private string folder;

    /// <summary>
    /// Filled by Sk_Utils.GetCheckedSnips in Get_Snips_DXFs: the snip indexes into o.Snips and, for
    /// each of them, per-version quantities, part placements and rest placements, all indexed in
    /// parallel as [snip][version].
    /// </summary>
    private List<int> SnipsIDs;
    private List<List<int>> SnipsQty;
    private List<List<List<ChPart>>> SnipsParts;
    private List<List<List<ChPart>>> SnipsSnips;

    /// <summary>
    /// Filled by Sk_Utils.GetCheckedSheets in Get_Sheets_DXFs: per checked sheet, the placed parts,
    /// the rests and the copy count used in the file name. The three lists share the sheet index.
    /// </summary>
    private List<List<ChPart>> CheckedParts;
    private List<List<ChPart>> CheckedSnips;
    private List<int> CheckedQty;

    private DXF_Options _options;
    private double blade;

    /// <summary>
    /// Half the blade width. Every cut line is pushed this far out from a part edge so that it runs
    /// along the middle of the kerf. Example: blade 4 gives 2, so a part edge at X = 100 gets its
    /// cut at X = 98.
    /// </summary>
    private double h_b
    {
        get { return blade / 2; }
    }

    /// <summary>
    /// Returns true when every file was written. Any exception from parsing sizes or saving is
    /// caught, its text is put into error and false is returned; files saved before the failure
    /// stay on disk. The fields are overwritten on each call and read by the helper methods.
    /// </summary>
    public bool WriteDXFs(Order order, string path, DXF_Options options, out string error)
    {
        _options = options;

        bool res = true;
        o = order;
        // h_b reads this value, so it is set before any drawing method runs.
        blade = GetDoubleSize(o.parameters._Blade);
        folder = path;
        error = "";
        try
        {
            DxfDocument[] sheets = Get_Sheets_DXFs(out CheckedQty);
            //Save Sheets
            if (sheets != null && sheets.Length > 0)
                for (int i = 0; i < sheets.Length; i++)
                {
                    // The file name is the sheet number (1-based), the sheet length, "_X_", the
                    // sheet width and the copy count. Example: sheet index 0 of a 2800 by 2070
                    // sheet needed 3 times gives 1_2800_X_2070_3.dxf. The sizes are the raw
                    // parameter strings, not parsed values.
                    string save_path = folder + System.IO.Path.DirectorySeparatorChar + (i + 1) + "_" + o.parameters._ListLength + "_X_" +
                                       o.parameters._ListWidth + "_" + CheckedQty[i] + ".dxf";
                    sheets[i].Save(save_path);
                }

            //Save Snips
            List<List<DxfDocument>> snips = Get_Snips_DXFs();
            // The outer index follows SnipsIDs, so snips[i] belongs to o.Snips[SnipsIDs[i]].
            for (int i = 0; i < snips.Count; i++)
            {
                int id = SnipsIDs[i];
                Snip s = o.Snips[id];
                for (int k = 0; k < snips[i].Count; k++)
                {
                    string save_path = "";
                    // The name is the snip number (1-based), "_v" plus the version number
                    // (1-based), the snip length and width strings, and the quantity read from
                    // SnipsQty at the same version index.
                    save_path = folder + System.IO.Path.DirectorySeparatorChar + (id + 1) + "_v" + (k + 1) + "_" + s._length + "_X_" + s._width + "_" +
                                SnipsQty[i][k] + ".dxf";
                    snips[i][k].Save(save_path);
                }
            }
        }
        catch (Exception e)
        {
            // The full exception text, including the stack trace, goes back to the caller instead
            // of being rethrown.
            error = e.ToString();
            res = false;
        }

        return res;
    }

    /// <summary>
    /// Get Sheets in DXF format
    /// </summary>
    /// <param name="Qty">Count for copy</param>
    /// <returns></returns>
    private DxfDocument[] Get_Sheets_DXFs(out List<int> Qty)
    {
        List<DxfDocument> cuts = new List<DxfDocument>();
        // Qty and the CheckedParts and CheckedSnips fields come back index-aligned. Sheet k is
        // drawn from CheckedParts[k] and CheckedSnips[k] and named with Qty[k].
        Sk_Utils.GetCheckedSheets(o, true, out Qty, out CheckedParts, out CheckedSnips);
        // Every checked sheet uses the same order-level sheet size.
        double LL = GetDoubleSize(o.parameters._ListLength);
        double LW = GetDoubleSize(o.parameters._ListWidth);
        for (int k = 0; k < CheckedParts.Count; k++)
        {
            cuts.Add(DrawDXF(LL, LW, CheckedParts[k], CheckedSnips[k]));
        }
        if (cuts != null)
            return cuts.ToArray();
        return null;
    }

    /// <summary>
    /// Get Snips in DXF format
    /// </summary>
    /// <returns></returns>
    private List<List<DxfDocument>> Get_Snips_DXFs()
    {
        List<List<DxfDocument>> result = new List<List<DxfDocument>>();
        // Unlike sheets, each rest takes its size from its own Snip entry.
        Sk_Utils.GetCheckedSnips(o, true, out SnipsIDs, out SnipsQty, out SnipsParts, out SnipsSnips);
        for (int i = 0; i < SnipsIDs.Count; i++)
        {
            Snip s = o.Snips[SnipsIDs[i]];
            result.Add(new List<DxfDocument>());
            for (int k = 0; k < SnipsQty[i].Count; k++)
            {
                // Versions with a zero or negative quantity produce no document, so result[i] can
                // hold fewer entries than SnipsQty[i].
                if (SnipsQty[i][k] > 0)
                {
                    double LL = GetDoubleSize(s._length);
                    double LW = GetDoubleSize(s._width);
                    result[i].Add(DrawDXF(LL, LW, SnipsParts[i][k], SnipsSnips[i][k]));
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Normalises a size string to a double. The string is passed through Sk_Utils.GetSize_in_U and
    /// back through GetSize_from_U using the order's Units code, then parsed with the invariant
    /// culture, so a dot is the decimal separator whatever the machine locale. A string that does
    /// not parse throws FormatException, which WriteDXFs catches.
    /// </summary>
    private double GetDoubleSize(string size)
    {
        int m = o.parameters.Units;
        return double.Parse(Sk_Utils.GetSize_from_U(Sk_Utils.GetSize_in_U(size, m), m),
            CultureInfo.InvariantCulture.NumberFormat);
    }

    /// <summary>
    /// Нормализует линию разреза, и возвращает координаты в нормальном виде
    /// </summary>
    /// <param name="cut">Линия для нормализации</param>
    /// <param name="X1">Х1 для этой линии</param>
    /// <param name="Y1">Y1 для этой линии</param>
    /// <param name="X2">Х2 для этой линии</param>
    /// <param name="Y2">Y2 для этой линии</param>
    /// <returns></returns>
    private Zero_Direction GetNormalizedCut(DXF_Cut cut, out int X1, out int Y1, out int X2, out int Y2)
    {
        Debug.Log("Norm  " + cut.startPoint.X + "x" + cut.startPoint.Y + " - " + cut.endPoint.X + "x" + cut.endPoint.Y);
        Zero_Direction res = Zero_Direction.From_Zero;
        // Coordinates are scaled by 1000 and rounded to integers so that the collinearity and
        // overlap tests in DrawDXF can use exact comparisons. Example: 99.9996 and 100.0004 both
        // become 100000.
        X1 = Mathf.RoundToInt((float) cut.startPoint.X * 1000f);
        X2 = Mathf.RoundToInt((float) cut.endPoint.X * 1000f);
        Y1 = Mathf.RoundToInt((float) cut.startPoint.Y * 1000f);
        Y2 = Mathf.RoundToInt((float) cut.endPoint.Y * 1000f);
        // Vertical segment: the endpoints are swapped so that Y1 <= Y2. To_Zero records that the
        // stored cut runs from the larger coordinate toward the smaller.
        if (X1 == X2)
        {
            if (Y1 > Y2)
            {
                int tmp = Y1;
                Y1 = Y2;
                Y2 = tmp;
                res = Zero_Direction.To_Zero;
            }
        }
        else
        {
            // A horizontal segment gets the same treatment on X. A diagonal segment is returned
            // unchanged as From_Zero.
            if (Y1 == Y2)
            {
                if (X1 > X2)
                {
                    int tmp = X1;
                    X1 = X2;
                    X2 = tmp;
                    res = Zero_Direction.To_Zero;
                }
            }
        }

        Debug.Log("Res  X1 = " + X1 + " Y1 = " + Y1 + " -  X2 = " + X2 + " Y2 = " + Y2 + " Dir = " + res);
        return res;
    }

    /// <summary>
    /// Draw a DXF
    /// </summary>
    /// <param name="length">Length of Sheet</param>
    /// <param name="width">Width of Sheet</param>
    /// <param name="chParts"></param>
    /// <param name="chSnips"></param>
    /// <returns></returns>
    private DxfDocument DrawDXF(double length, double width, List<ChPart> chParts, List<ChPart> chSnips)
    {
        // Builds one document from a sheet or rest size and its placements. chParts is replaced by
        // the list Cut_Analizer returns. The part order therefore depends on the options, and it
        // decides which cuts count as earlier ones during optimisation.
        Cut_Analizer analizer = new Cut_Analizer(o);

        //new type sorting
        if (_options.Direction == DXF_Direction.HORZ)
        {
            // In VERT mode the drawing's X and Y are swapped, so sorting along drawing X sorts by
            // part width and sorting along Y sorts by part length. With any other axis value the
            // input order is kept.
            if (_options.SortingAxis == Axis.X)
            {
                chParts = analizer.Sort_Length(chParts);
            }
            else if (_options.SortingAxis == Axis.Y)
            {
                chParts = analizer.Sort_Width(chParts);
            }
        }
        else if (_options.Direction == DXF_Direction.VERT)
        {
            if (_options.SortingAxis == Axis.X)
            {
                chParts = analizer.Sort_Width(chParts);
            }
            else if (_options.SortingAxis == Axis.Y)
            {
                chParts = analizer.Sort_Length(chParts);
            }
        }

        List<List<DXF_Cut>> cuts = new List<List<DXF_Cut>>();

        DxfDocument doc = new DxfDocument();

        // Units codes 1 and 4 write millimetres as the insertion units; every other code writes
        // inches. The coordinates themselves are not scaled here.
        if (o.parameters.Units == 1 || o.parameters.Units == 4)
            doc.DrawingVariables.InsUnits = DrawingUnits.Millimeters;
        else
            doc.DrawingVariables.InsUnits = DrawingUnits.Inches;


        Layer layer_Back = new Layer("Back");
        Layer layer_Parts = new Layer("Parts");
        Layer layer_Rests = new Layer("Rests");
        Layer layer_Cuts = new Layer("Cuts");
        Layer layer_Texts = new Layer("Texts");


        doc.Layers.Add(layer_Back);
        doc.Layers.Add(layer_Parts);
        doc.Layers.Add(layer_Rests);
        doc.Layers.Add(layer_Cuts);
        doc.Layers.Add(layer_Texts);

        double LL = length;
        double LW = width;
        // VERT rotates the layout by swapping the sheet's extents. DrawDxfPart swaps each part's
        // size and position the same way, so both stay consistent.
        if (_options.Direction == DXF_Direction.VERT)
        {
            LL = width;
            LW = length;
        }

        //Draw Contour
        if (_options.Contur)
        {
            // A closed light-gray rectangle on the Back layer marks the sheet border from (0, 0)
            // to (LL, LW).
            List<netDxf.Vector2> vertices = new List<netDxf.Vector2>();
            vertices.Add(new netDxf.Vector2(0, 0));
            vertices.Add(new netDxf.Vector2(0, LW));
            vertices.Add(new netDxf.Vector2(LL, LW));
            vertices.Add(new netDxf.Vector2(LL, 0));

            doc.Entities.Add(new Polyline2D(vertices, true) {Layer = layer_Back, Color = AciColor.LightGray});
        }

        for (int i = 0; i < chParts.Count; i++)
        {
            //Draw Parts
            List<DXF_Cut> pieceCuts;
            // DrawDxfPart runs even when parts are not drawn, because it also produces this part's
            // cut segments.
            Polyline2D p = DrawDxfPart(LL, LW, layer_Parts, chParts[i], true, out pieceCuts);
            if (_options.Parts)
                doc.Entities.Add(p);

            // Each new cut is compared with the cuts of parts drawn before this one, since the
            // current part's list is added to cuts only after this loop. This way a shared edge
            // between neighbours is drawn once. pieceCuts can shrink or grow inside the loop,
            // which is why k is adjusted and the count is re-read on each pass.
            if (_options.Optimize_Cuts)
            {
                for (int k = 0; k < pieceCuts.Count; k++)
                {
                    DXF_Cut cut = pieceCuts[k];

                    int RecentX1, RecentY1, RecentX2, RecentY2;
                    // Recent* are the normalised integer endpoints of the new cut, and recentDir
                    // tells which stored endpoint is the lower one. res does the same for the
                    // existing cut c in each inner iteration.
                    Zero_Direction recentDir = GetNormalizedCut(cut, out RecentX1, out RecentY1, out RecentX2,
                        out RecentY2);
                    Zero_Direction res = Zero_Direction.From_Zero;

                    for (int j = 0; j < cuts.Count; j++)
                    {
                        List<DXF_Cut> cs = cuts[j];
                        for (int m = 0; m < cs.Count; m++)
                        {
                            DXF_Cut c = cs[m];
                            int X1, Y1, X2, Y2;

                            res = GetNormalizedCut(c, out X1, out Y1, out X2, out Y2);

                            Cut_Cross crs = Cut_Cross.No_Crossing;

                            // Only collinear pairs are classified: both vertical on the same X, or
                            // both horizontal on the same Y. Anything else, including diagonal
                            // cuts or parallel but offset cuts, stays No_Crossing and is left
                            // alone.
                            if (RecentX1 == RecentX2 && X1 == X2 && X1 == RecentX1)
                            {
                                // The new cut starts below the existing one. If it touches the
                                // existing start with its end, it is Connected_Top. If it covers
                                // past both ends, it is Exceed_Both. If it ends inside, it is
                                // Exceed_Top. If it ends before, it stays No_Crossing. Example:
                                // existing 400..1000 and new 0..600 give Exceed_Top.
                                if (RecentY1 < Y1)
                                {
                                    if (RecentY2 == Y1)
                                    {
                                        crs = Cut_Cross.Connected_Top;
                                    }
                                    else if (RecentY2 > Y2)
                                    {
                                        crs = Cut_Cross.Exceed_Both;
                                    }
                                    else if (RecentY2 > Y1 && RecentY2 <= Y2)
                                    {
                                        crs = Cut_Cross.Exceed_Top;
                                    }
                                }
                                else if (RecentY1 == Y1)
                                {
                                    // Same start: ending at or before the existing end means the
                                    // new cut is fully covered (Included). Ending later means only
                                    // its lower part overlaps (Exceed_Bottom).
                                    if (RecentY2 <= Y2)
                                    {
                                        crs = Cut_Cross.Included;
                                    }
                                    else if (RecentY2 > Y2)
                                    {
                                        crs = Cut_Cross.Exceed_Bottom;
                                    }
                                }
                                else if (RecentY1 > Y1)
                                {
                                    // The new cut starts above the existing start. Starting
                                    // exactly at its end is Connected_Bottom, ending within it is
                                    // Included, and starting inside but ending beyond it is
                                    // Exceed_Bottom. Starting beyond its end leaves No_Crossing.
                                    // Example: existing 0..1000 and new 800..1500 give
                                    // Exceed_Bottom.
                                    if (RecentY1 == Y2)
                                    {
                                        crs = Cut_Cross.Connected_Bottom;
                                    }
                                    else if (RecentY2 <= Y2)
                                    {
                                        crs = Cut_Cross.Included;
                                    }
                                    else if (RecentY1 < Y2 && RecentY2 > Y2)
                                    {
                                        crs = Cut_Cross.Exceed_Bottom;
                                    }
                                }
                            }
                            else if (RecentY1 == RecentY2 && Y1 == Y2 && Y1 == RecentY1)
                            {
                                // The horizontal branch mirrors the vertical one with X in place
                                // of Y. Top and Bottom here mean the higher and the lower X end.
                                if (RecentX1 < X1)
                                {
                                    if (RecentX2 == X1)
                                    {
                                        crs = Cut_Cross.Connected_Top;
                                    }
                                    else if (RecentX2 > X2)
                                    {
                                        crs = Cut_Cross.Exceed_Both;
                                    }
                                    else if (RecentX2 > X1 && RecentX2 <= X2)
                                    {
                                        crs = Cut_Cross.Exceed_Top;
                                    }
                                }
                                else if (RecentX1 == X1)
                                {
                                    if (RecentX2 <= X2)
                                    {
                                        crs = Cut_Cross.Included;
                                    }
                                    else if (RecentX2 > X2)
                                    {
                                        crs = Cut_Cross.Exceed_Bottom;
                                    }
                                }
                                else if (RecentX1 > X1)
                                {
                                    if (RecentX1 == X2)
                                    {
                                        crs = Cut_Cross.Connected_Bottom;
                                    }
                                    else if (RecentX2 <= X2)
                                    {
                                        crs = Cut_Cross.Included;
                                    }
                                    else if (RecentX1 < X2 && RecentX2 > X2)
                                    {
                                        crs = Cut_Cross.Exceed_Bottom;
                                    }
                                }
                            }


                            // Touching or disjoint cuts need no change, and the next existing cut
                            // is checked.
                            switch (crs)
                            {
                                case Cut_Cross.No_Crossing:
                                {
                                    break;
                                }
                                case Cut_Cross.Connected_Top:
                                {
                                    break;
                                }
                                case Cut_Cross.Connected_Bottom:
                                {
                                    break;
                                }
                                case Cut_Cross.Included:
                                {
                                    // A fully covered cut is removed. k-- keeps the outer loop
                                    // from skipping the cut that moved into its index. Setting m
                                    // and j to their counts ends both inner loops, since nothing
                                    // is left to compare.
                                    pieceCuts.Remove(cut);
                                    k--;

                                    m = cs.Count;
                                    j = cuts.Count;
                                    break;
                                }
                                case Cut_Cross.Exceed_Top:
                                {
                                    // Overlap at the new cut's high end: that end is moved onto
                                    // the existing cut's low end. recentDir picks whether the high
                                    // end is stored in endPoint or startPoint, and res picks which
                                    // stored endpoint of c is its low end. Example: new 0..600
                                    // against existing 400..1000 becomes 0..400.
                                    if (recentDir == Zero_Direction.From_Zero)
                                    {
                                        if (res == Zero_Direction.From_Zero)
                                        {
                                            cut.endPoint = new netDxf.Vector2(c.startPoint.X, c.startPoint.Y);
                                        }
                                        else if (res == Zero_Direction.To_Zero)
                                        {
                                            cut.endPoint = new netDxf.Vector2(c.endPoint.X, c.endPoint.Y);
                                        }
                                    }
                                    else if (recentDir == Zero_Direction.To_Zero)
                                    {
                                        if (res == Zero_Direction.From_Zero)
                                        {
                                            cut.startPoint = new netDxf.Vector2(c.startPoint.X, c.startPoint.Y);
                                        }
                                        else if (res == Zero_Direction.To_Zero)
                                        {
                                            cut.startPoint = new netDxf.Vector2(c.endPoint.X, c.endPoint.Y);
                                        }
                                    }

                                    break;
                                }
                                case Cut_Cross.Exceed_Bottom:
                                {
                                    // Overlap at the new cut's low end: that end is moved onto the
                                    // existing cut's high end. Example: new 800..1500 against
                                    // existing 0..1000 becomes 1000..1500. The direction flags
                                    // select the stored endpoints as in Exceed_Top.
                                    if (recentDir == Zero_Direction.From_Zero)
                                    {
                                        if (res == Zero_Direction.From_Zero)
                                        {
                                            cut.startPoint = new netDxf.Vector2(c.endPoint.X, c.endPoint.Y);
                                        }
                                        else if (res == Zero_Direction.To_Zero)
                                        {
                                            cut.startPoint = new netDxf.Vector2(c.startPoint.X, c.startPoint.Y);
                                        }
                                    }
                                    else if (recentDir == Zero_Direction.To_Zero)
                                    {
                                        if (res == Zero_Direction.From_Zero)
                                        {
                                            cut.endPoint = new netDxf.Vector2(c.endPoint.X, c.endPoint.Y);
                                        }
                                        else if (res == Zero_Direction.To_Zero)
                                        {
                                            cut.endPoint = new netDxf.Vector2(c.startPoint.X, c.startPoint.Y);
                                        }
                                    }

                                    break;
                                }
                                case Cut_Cross.Exceed_Both:
                                {
                                    // The new cut spans the whole existing cut. It is shortened to
                                    // end at one end of c, and an extra segment from c's other end
                                    // to the new cut's original end is inserted right after it in
                                    // pieceCuts, so the outer loop checks that remainder next.
                                    // Example with both From_Zero: new 0..1500 against existing
                                    // 400..1000 becomes 0..400 plus 1000..1500.
                                    if (recentDir == Zero_Direction.From_Zero)
                                    {
                                        if (res == Zero_Direction.From_Zero)
                                        {
                                            DXF_Cut extraCut = new DXF_Cut(
                                                new netDxf.Vector2(c.endPoint.X, c.endPoint.Y),
                                                new netDxf.Vector2(cut.endPoint.X, cut.endPoint.Y));
                                            cut.endPoint = new netDxf.Vector2(c.startPoint.X, c.startPoint.Y);
                                            pieceCuts.Insert(pieceCuts.IndexOf(cut) + 1, extraCut);
                                        }
                                        else if (res == Zero_Direction.To_Zero)
                                        {
                                            DXF_Cut extraCut = new DXF_Cut(
                                                new netDxf.Vector2(c.startPoint.X, c.startPoint.Y),
                                                new netDxf.Vector2(cut.endPoint.X, cut.endPoint.Y));
                                            cut.endPoint = new netDxf.Vector2(c.endPoint.X, c.endPoint.Y);
                                            pieceCuts.Insert(pieceCuts.IndexOf(cut) + 1, extraCut);
                                        }
                                    }
                                    else if (recentDir == Zero_Direction.To_Zero)
                                    {
                                        if (res == Zero_Direction.From_Zero)
                                        {
                                            DXF_Cut extraCut = new DXF_Cut(
                                                new netDxf.Vector2(c.startPoint.X, c.startPoint.Y),
                                                new netDxf.Vector2(cut.endPoint.X, cut.endPoint.Y));
                                            cut.endPoint = new netDxf.Vector2(c.endPoint.X, c.endPoint.Y);
                                            pieceCuts.Insert(pieceCuts.IndexOf(cut) + 1, extraCut);
                                        }
                                        else if (res == Zero_Direction.To_Zero)
                                        {
                                            DXF_Cut extraCut = new DXF_Cut(
                                                new netDxf.Vector2(c.endPoint.X, c.endPoint.Y),
                                                new netDxf.Vector2(cut.endPoint.X, cut.endPoint.Y));
                                            cut.endPoint = new netDxf.Vector2(c.startPoint.X, c.startPoint.Y);
                                            pieceCuts.Insert(pieceCuts.IndexOf(cut) + 1, extraCut);
                                        }
                                    }

                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Stored even when optimisation is off, since the cut lines section below reads cuts
            // for every part.
            cuts.Add(pieceCuts);
        }

        //Draw Rests
        if (_options.Rests)
        {
            // Rests reuse the part outline drawing with isPart false, so their size comes from the
            // placement record itself. The outline colour is overridden to magenta, and their cut
            // segments are discarded.
            for (int i = 0; i < chSnips.Count; i++)
            {
                List<DXF_Cut> pieceCuts;
                Polyline2D p = DrawDxfPart(LL, LW, layer_Rests, chSnips[i], false, out pieceCuts);
                p.Color = AciColor.Magenta;
                doc.Entities.Add(p);
            }
        }

        //Add Cut Lines
        if (_options.Cuts)
        {
            // Each part's cuts are chained into polylines. A segment whose start exactly equals
            // the previous segment's end extends the current polyline; any gap flushes it and
            // starts a new one. Example: (98,98)-(302,98) followed by (302,98)-(302,302) yields
            // one polyline with three vertices.
            for (int i = 0; i < cuts.Count; i++)
            {
                List<DXF_Cut> CutList = cuts[i];

                if (CutList.Count > 0)
                {
                    int i_Cut_current = 0;
                    DXF_Cut c = CutList[0];

                    List<netDxf.Vector2> vertices = new List<netDxf.Vector2>();
                    vertices.Add(c.startPoint);
                    vertices.Add(c.endPoint);

                    while (i_Cut_current < CutList.Count - 1)
                    {
                        i_Cut_current++;
                        DXF_Cut cc = CutList[i_Cut_current];

                        // This comparison is exact, unlike the rounded comparison in
                        // GetNormalizedCut.
                        if (cc.startPoint.X.Equals(c.endPoint.X))
                        {
                            if (cc.startPoint.Y.Equals(c.endPoint.Y))
                            {
                                vertices.Add(cc.endPoint);
                                c = cc;
                            }
                            else
                            {
                                DrawCutLine(doc, vertices, layer_Cuts);
                                vertices.Clear();

                                c = cc;
                                vertices.Add(c.startPoint);
                                vertices.Add(c.endPoint);
                            }
                        }
                        else
                        {
                            DrawCutLine(doc, vertices, layer_Cuts);
                            vertices.Clear();

                            c = cc;
                            vertices.Add(c.startPoint);
                            vertices.Add(c.endPoint);
                        }
                    }

                    // Flushes the last polyline. With a single cut, the polyline is just that
                    // segment.
                    DrawCutLine(doc, vertices, layer_Cuts);
                }
            }
        }


        return doc;
    }

    /// <summary>
    /// Adds the collected vertices as one open red polyline on the given layer.
    /// </summary>
    private void DrawCutLine(DxfDocument dxf, List<netDxf.Vector2> vertices, Layer layer)
    {
        DrawingEntities drawings = dxf.Entities;

        drawings.Add(new Polyline2D(vertices, false) {Layer = layer, Color = AciColor.Red});
    }

    /// <summary>
    /// Отрисовака детали
    /// </summary>
    /// <param name="LL">Длина листа</param>
    /// <param name="LW">Ширина листа</param>
    /// <param name="layer">Слой, на котором будет отрисовываться</param>
    /// <param name="part">Деталь parts[iD]</param>
    /// <param name="isPart">Это деталь</param>
    /// <param name="cuts">Получаем в параметр лист размерностей</param>
    /// <returns></returns>
    private Polyline2D DrawDxfPart(double LL, double LW, Layer layer, ChPart part, bool isPart, out List<DXF_Cut> cuts)
    {
        // Computes one placement's outline and its kerf-centred cut segments in drawing
        // coordinates. The returned polyline is the part edge itself. The cuts are offset by h_b
        // and ordered so that each segment starts where the previous one ended.
        cuts = new List<DXF_Cut>();

        double L;
        double W;
        double X;
        double Y;

        // Parts take their size, including processing, from the order's part list via part.iD, and
        // length and width are swapped when the part is placed turned. Rests use the L and W
        // stored on the placement.
        if (isPart)
        {
            parts[part.iD].GetSize_withProcessing_Str(o, out var s_L, out var s_W);
            L = GetDoubleSize(s_L);
            W = GetDoubleSize(s_W);
            if (part.isTurn)
            {
                double t = L;
                L = W;
                W = t;
            }
        }
        else
        {
            L = GetDoubleSize(Sk_Utils.GetSize_from_U(part.L, o.parameters.Units));
            W = GetDoubleSize(Sk_Utils.GetSize_from_U(part.W, o.parameters.Units));
        }

        // The placement X and Y go through the same unit conversion as the sizes, so they share
        // one scale.
        X = GetDoubleSize(Sk_Utils.GetSize_from_U(part.X, o.parameters.Units));
        Y = GetDoubleSize(Sk_Utils.GetSize_from_U(part.Y, o.parameters.Units));

        StartingPoint sp = _options.StartPoint;
        // Swapping both the size and the position transposes the part to match the transposed
        // sheet extents set in DrawDXF.
        if (_options.Direction == DXF_Direction.VERT)
        {
            double t = L;
            L = W;
            W = t;
            double t1 = X;
            X = Y;
            Y = t1;
        }

        double x1 = X + L;
        double y1 = Y + W;

        double X1 = X;
        double Y1 = Y;
        double X2 = x1;
        double Y2 = y1;

        // Kerf rectangle: half a blade outside each edge. Example: blade 4 and a part at (0, 100)
        // sized 300 by 200 give X1_1 = -2, Y1_1 = 98, X2_1 = 302 and Y2_1 = 302 before clamping.
        double X1_1 = X1 - h_b;
        double Y1_1 = Y1 - h_b;
        double X2_1 = X2 + h_b;
        double Y2_1 = Y2 + h_b;

        // Edges lying on the sheet border are clamped to it; in the example, X1_1 becomes 0. The
        // same exact tests later suppress the cut segment for those edges.
        if (X.Equals(0))
            X1_1 = 0;
        if (Y.Equals(0))
            Y1_1 = 0;
        if (x1.Equals(LL))
            X2_1 = LL;
        if (y1.Equals(LW))
            Y2_1 = LW;


        bool cutDirection = true;
        // Mirroring moves the origin to the chosen sheet corner: Left_Top flips Y, Right_Top flips
        // both axes, Right_Bottom flips X and Left_Bottom flips neither. A single flip reverses
        // the winding of a point sequence. cutDirection is therefore true for Po_Chas in the
        // single-flip corners and false in the others, which keeps the on-screen rotational sense
        // the same for a given Hod.
        switch (sp)
        {
            //готово
            case StartingPoint.Left_Top:
            {
                Y1 = LW - Y1;
                Y2 = LW - Y2;
                Y1_1 = LW - Y1_1;
                Y2_1 = LW - Y2_1;

                X1 = X1;
                X2 = X2;
                if (_options.Hod == Obhod.Po_Chas)
                    cutDirection = true;
                else
                    cutDirection = false;
            }
                break;
            //готово
            case StartingPoint.Left_Bottom:
            {
                Y1 = Y1;
                Y2 = Y2;

                X1 = X1;
                X2 = X2;
                if (_options.Hod == Obhod.Po_Chas)
                    cutDirection = false;
                else
                    cutDirection = true;
            }
                break;
            //готово
            case StartingPoint.Right_Top:
            {
                Y1 = LW - Y1;
                Y2 = LW - Y2;
                Y1_1 = LW - Y1_1;
                Y2_1 = LW - Y2_1;

                X1 = LL - X1;
                X2 = LL - X2;
                X1_1 = LL - X1_1;
                X2_1 = LL - X2_1;
                if (_options.Hod == Obhod.Po_Chas)
                    cutDirection = false;
                else
                    cutDirection = true;
            }
                break;
            //готово
            case StartingPoint.Right_Bottom:
            {
                Y1 = Y1;
                Y2 = Y2;
                Y1_1 = Y1_1;
                Y2_1 = Y2_1;

                X1 = LL - X1;
                X2 = LL - X2;
                X1_1 = LL - X1_1;
                X2_1 = LL - X2_1;
                if (_options.Hod == Obhod.Po_Chas)
                    cutDirection = true;
                else
                    cutDirection = false;
            }
                break;
        }


        // Segments follow the rectangle's edges in one cyclic order (Y1 edge, X2 edge, Y2 edge, X1
        // edge) or in the reverse, each ending where the next begins. The border tests use the
        // unmirrored X, Y, x1 and y1, so which edges are skipped does not depend on the start
        // corner.
        if (cutDirection)
        {
            if (!Y.Equals(0))
                cuts.Add(new DXF_Cut(new netDxf.Vector2(X1_1, Y1_1), new netDxf.Vector2(X2_1, Y1_1)));
            if (!x1.Equals(LL))
                cuts.Add(new DXF_Cut(new netDxf.Vector2(X2_1, Y1_1), new netDxf.Vector2(X2_1, Y2_1)));
            if (!y1.Equals(LW))
                cuts.Add(new DXF_Cut(new netDxf.Vector2(X2_1, Y2_1), new netDxf.Vector2(X1_1, Y2_1)));
            if (!X.Equals(0))
                cuts.Add(new DXF_Cut(new netDxf.Vector2(X1_1, Y2_1), new netDxf.Vector2(X1_1, Y1_1)));
        }
        else
        {
            if (!X.Equals(0))
                cuts.Add(new DXF_Cut(new netDxf.Vector2(X1_1, Y1_1), new netDxf.Vector2(X1_1, Y2_1)));
            if (!y1.Equals(LW))
                cuts.Add(new DXF_Cut(new netDxf.Vector2(X1_1, Y2_1), new netDxf.Vector2(X2_1, Y2_1)));
            if (!x1.Equals(LL))
                cuts.Add(new DXF_Cut(new netDxf.Vector2(X2_1, Y2_1), new netDxf.Vector2(X2_1, Y1_1)));
            if (!Y.Equals(0))
                cuts.Add(new DXF_Cut(new netDxf.Vector2(X2_1, Y1_1), new netDxf.Vector2(X1_1, Y1_1)));
        }


        // The outline uses the unexpanded, mirrored corners, so parts are drawn at their true size
        // while the cuts sit half a blade outside them.
        List<netDxf.Vector2> vertices = new List<netDxf.Vector2>();
        vertices.Add(new netDxf.Vector2(X1, Y1));
        vertices.Add(new netDxf.Vector2(X2, Y1));
        vertices.Add(new netDxf.Vector2(X2, Y2));
        vertices.Add(new netDxf.Vector2(X1, Y2));

        return new Polyline2D(vertices, true) {Layer = layer, Color = AciColor.Blue};
    }
}
