/*
 * Loads a cutting order from a test file, cuts it with OldModel_temp.CutOptimal, exports a PDF and
 * draws one resulting sheet into a UI container. Drawing walks a sheet's cut-line tree
 * recursively. Each line becomes a layout group holding its parts, then its sub-lines, then its
 * remnant. Groups are sized by the shared scale ScK and spaced by the scaled blade width, and
 * DrawSheets sets both before any DrawLine or DrawPart call. The other methods copy a
 * Sheet2D/Line2D plan into the Order, writing part coordinates and remnant snips while moving a
 * cursor in sheet units.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

using TG_Utiles;
using OldModel;
using OldModel_Cutters;
using OldModel_Cutters.Length;
using OldModel_Cutters.Width;
using OldModel_Cutters.Length_Width;
using OldModel_temp;

public class TestAlgsWindow : MonoBehaviour
{
    [Header("Test Files")]
    string path1 = @"D:\Tests\t2_2-3.sct";
    string path2 = @"D:\Tests\t3_555.sct";
    string path3 = @"D:\Tests\t9.sct";
    string path4 = @"D:\Tests\rostov_pos.sct";
    string path5 = @"D:\Tests\tt_1.sct";
    string path6 = @"D:\Tests\t6_cutting_original.sct";
    string path7 = @"D:\Tests\t4_556.sct";
    string path8 = @"D:\Tests\венги.sct";
    string path9 = @"D:\Tests\минус22.sct";
    string path10 = @"D:\Tests\met_41.sct";
    string path11 = @"D:\Tests\met_22.sct";
    string path12 = @"D:\Tests\met_618.sct";
    string path13 = @"D:\Tests\back1.sct";
    string path14 = @"D:\Tests\t_sq.sct";
    string path15 = @"D:\Tests\1_list.sct";
    string test_folder = @"D:\Tests\";
    string test_L2D = @"test1.pdf";
    string test_LengthAlg = @"lengthAlg.pdf";
    string test_WidthAlg = @"Width2.pdf";
    string test_CutLength16 = @"CL_16_FFFF.pdf";
    string test_CutLengthNG = @"Length_NG.pdf";


    [Header("Drawing")]
    public RectTransform Container;

    [Header("Prefabs")]
    public GameObject SheetView;

    public GameObject Line_HORZ;
    public GameObject Line_VERT;
    public GameObject Part_Prefab;

    public GameObject Remnant_Prefab;

    public Text FilePath;

    [Header("Algs Toggles")]
    public Toggle Length_T;
    public Toggle Length_2_T;
    public Toggle Width_T;
    public Toggle Width_2_T;
    public Toggle Opt_T;

    [Header("Time")]
    public Text Length_Time;
    public Text Length_2_Time;
    public Text Width_Time;
    public Text Width_2_Time;
    public Text Opt_Time;

    public Text D_log;
    /// <summary>
    /// Order shared by loading, cutting, PDF export and drawing; DrawPart reads part sizes and
    /// colours from it.
    /// </summary>
    private Order o;
    /// <summary>
    /// Blade width in screen units, used as the gap between children of every layout group so that
    /// cuts show as gaps.
    /// </summary>
    private float spacing;
    /// <summary>
    /// Scale from sheet units to screen units, set by DrawSheets through GetScK.
    /// </summary>
    private float ScK;

    // Start is called before the first frame update
    void Start()
    {
        D("Test start");
        Click_Length2D();
    }

    public void Click_Length2D()
    {
        string path = path8;
        IOScript io = new IOScript();

        bool isparameteRead;
        string parameterReadMessage;

        o = io.readFile(path, out isparameteRead, out parameterReadMessage);
        Sk_Utils.ClearCuttingInfo(o);
        FilePath.text = path;
        D("Parts Count = " + o.PartsCount.ToString());


        Length2D l2d = new Length2D();
        Cut_Matrix c_m = new Cut_Matrix(o);

        bool debugs = false;

        //================================= L-2 ============================================

        Debug.Log("=============================== LENGTH ALG OLD ============================================");
        double start_time = DateTime.Now.TimeOfDay.TotalMilliseconds;

        OldModel_temp.CutOptimal OPT = new OldModel_temp.CutOptimal();
        Sk_Utils.ClearCuttingInfo(o);

        List<OldModel_temp.CutSheet> sheets = OPT.Debug_Cut(o, debugs, debugs, debugs, debugs);
        // SavePDF exports from o and DrawSheets from the returned sheet list; the PDF is written
        // and opened before drawing starts.
        SavePDF(o, test_folder, "L16_555_FFFF.pdf");
        DrawSheets(sheets);

        Debug.Log("-=-=-=-=-=-=-=-=-=-=-=-=-=-=-=- LENGTH ALG END -=-=-=-=-=-=-=-=-=-=-=-=-=-=-=-=-=-=-=-=-=-=-");

        Sk_Utils.ClearCuttingInfo(o);
    }

    /// <summary>
    /// Draws a single sheet at index Math.Min(5, Count - 1): the sixth sheet when there are six or
    /// more, otherwise the last, so with 3 sheets index 2 is drawn. An empty list draws nothing and
    /// leaves ScK and spacing unchanged.
    /// </summary>
    private void DrawSheets(List<OldModel_temp.CutSheet> sheets)
    {
        Debug.Log("Draw Sheets");
        if (sheets.Count == 0) return;
        OldModel_temp.CutSheet sheet1 = sheets[Math.Min(5, sheets.Count - 1)];
        OldModel_temp.CutLine cutLine = sheet1.BasePanel;

        int SLength = sheet1.L;
        int SWidth = sheet1.W;

        // ScK must be set before spacing and before any child is drawn, since DrawLine and
        // DrawPart read both fields.
        ScK = GetScK(Container, SLength, SWidth);
        spacing = o.parameters.Blade_U * ScK;

        Debug.Log("Draw Sheets " + SLength.ToString() + "X" + SWidth.ToString() + "    Sck = " + ScK.ToString() + "  " + (ScK * 5000).ToString());
        GameObject sheet = Instantiate(SheetView, Container.transform);
        // These offsets give the sheet view a width of SLength * ScK centred on its anchor and a
        // height of SWidth * ScK starting 20 units below it.
        sheet.GetComponent<RectTransform>().offsetMax = new Vector2(SLength * ScK / 2.0f, -20);
        sheet.GetComponent<RectTransform>().offsetMin = new Vector2(-SLength * ScK / 2.0f, -SWidth * ScK - 20);

        GameObject hervirtLine;
        // A HORZ base line stacks its children vertically with the scaled L1 margin as top
        // padding; a VERT one lays them side by side with the scaled W1 margin as left padding.
        // The padding is truncated to whole units.
        if (cutLine.Direction == OldModel_temp.CutDirection.HORZ)
        {
            hervirtLine = Instantiate(Line_HORZ, sheet.transform);
            hervirtLine.GetComponent<VerticalLayoutGroup>().padding.top = (int)(cutLine.Margins.L1 * ScK);
            hervirtLine.GetComponent<VerticalLayoutGroup>().spacing = spacing;
        }
        else
        {
            hervirtLine = Instantiate(Line_VERT, sheet.transform);
            hervirtLine.GetComponent<HorizontalLayoutGroup>().padding.left = (int)(cutLine.Margins.W1 * ScK);
            hervirtLine.GetComponent<HorizontalLayoutGroup>().spacing = spacing;
        }

        // The base line spans the whole scaled sheet, centred on its anchor.
        hervirtLine.GetComponent<RectTransform>().offsetMax = new Vector2(SLength * ScK / 2.0f, SWidth * ScK / 2.0f);
        hervirtLine.GetComponent<RectTransform>().offsetMin = new Vector2(-SLength * ScK / 2.0f, -SWidth * ScK / 2.0f);

        for (int i = 0; i < cutLine.Lines.Count; i++)
        {
            DrawLine(cutLine.Lines[i], hervirtLine.transform);
        }

        // A remnant is drawn only when both sides are positive. In a VERT line it gets a scaled
        // width of Rest.L, in a HORZ line a scaled height of Rest.W, and its other side is left to
        // the layout group.
        if (cutLine.Rest.L > 0 && cutLine.Rest.W > 0)
        {
            GameObject remnant = Instantiate(Remnant_Prefab, hervirtLine.transform);
            if (cutLine.Direction == OldModel_temp.CutDirection.VERT)
            {
                remnant.GetComponent<RectTransform>().offsetMax = new Vector2(cutLine.Rest.L * ScK, 0);
                remnant.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            }
            else
            {
                remnant.GetComponent<RectTransform>().offsetMax = new Vector2(0, cutLine.Rest.W * ScK);
                remnant.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);

            }
        }
    }

    /// <summary>
    /// The id encodes rotation: values below -1 mean part -id - 2 turned, so -2 is part 0 and -5 is
    /// part 3, with length and width swapped. Other values index o.Parts directly, and -1 never
    /// arrives because DrawLine skips it.
    /// </summary>
    private void DrawPart(int id, Transform parent, OldModel_temp.CutDirection Direction)
    {
        GameObject part = Instantiate(Part_Prefab, parent);
        int lX, lY;
        int iD;
        if (id < -1)
        {
            iD = id * -1 - 2;
            lX = o.Parts[iD].Width_U;
            lY = o.Parts[iD].Length_U;
        }
        else
        {
            iD = id;
            lX = o.Parts[iD].Length_U;
            lY = o.Parts[iD].Width_U;
        }



        // Only the size along the parent group's axis is set: width lX for VERT, height lY for
        // HORZ.
        if (Direction == OldModel_temp.CutDirection.VERT)
        {
            part.GetComponent<RectTransform>().offsetMax = new Vector2(lX * ScK, 0);
            part.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        }
        else
        {
            part.GetComponent<RectTransform>().offsetMax = new Vector2(0, lY * ScK);
            part.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        }
        part.GetComponent<Image>().color = o.Parts[iD].color;
    }

    /// <summary>
    /// Adds the line's layout group, then its parts from OrderPart_IDs with -1 skipped, then its
    /// sub-lines recursively, then its remnant. Layout groups order children by sibling index, so
    /// this call order is the on-screen order.
    /// </summary>
    private void DrawLine(OldModel_temp.CutLine cutLine, Transform parent)
    {
        GameObject line;

        // Unlike the base panel, a nested line gets an explicit size: a VERT line a scaled height
        // of W, a HORZ line a scaled width of L.
        if (cutLine.Direction == OldModel_temp.CutDirection.VERT)
        {
            line = Instantiate(Line_VERT, parent);
            line.GetComponent<HorizontalLayoutGroup>().padding.left = (int)(cutLine.Margins.W1 * ScK);
            line.GetComponent<HorizontalLayoutGroup>().spacing = spacing;
            line.GetComponent<RectTransform>().offsetMax = new Vector2(0, cutLine.W * ScK);
        }
        else
        {
            line = Instantiate(Line_HORZ, parent);
            line.GetComponent<VerticalLayoutGroup>().padding.top = (int)(cutLine.Margins.L1 * ScK);
            line.GetComponent<VerticalLayoutGroup>().spacing = spacing;
            line.GetComponent<RectTransform>().offsetMax = new Vector2(cutLine.L * ScK, 0);
        }

        line.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);

        Debug.Log("Draw line vert parts qty " + cutLine.OrderPart_IDs.Count.ToString() + "  " + cutLine.Part_IDs.Count.ToString());
        for (int i = 0; i < cutLine.OrderPart_IDs.Count; i++)
        {
            int idp = cutLine.OrderPart_IDs[i];
            if (idp != -1)
            {
                DrawPart(idp, line.transform, cutLine.Direction);
            }
        }
        for (int i = 0; i < cutLine.Lines.Count; i++)
        {
            DrawLine(cutLine.Lines[i], line.transform);
        }

        if (cutLine.Rest.L > 0 && cutLine.Rest.W > 0)
        {
            GameObject remnant = Instantiate(Remnant_Prefab, line.transform);
            if (cutLine.Direction == OldModel_temp.CutDirection.VERT)
            {
                remnant.GetComponent<RectTransform>().offsetMax = new Vector2(cutLine.Rest.L * ScK, 0);
                remnant.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            }
            else
            {
                remnant.GetComponent<RectTransform>().offsetMax = new Vector2(0, cutLine.Rest.W * ScK);
                remnant.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);

            }
        }
    }

    /// <summary>
    /// Returns the smaller fit ratio after a 50-unit margin. For a 1050 x 550 container and a 2800
    /// x 2070 sheet, ratioX is 0.357 and ratioY is 0.2415. (int)(35.7 - 24.15) = 11 &gt; 0, so
    /// ratioY is returned. The difference is truncated, so ratios within 0.01 of each other return
    /// ratioX even when it is slightly larger.
    /// </summary>
    private float GetScK(RectTransform container, int LL, int LW)
    {
        float ratioX = (container.rect.width - 50f) / LL;
        float ratioY = (container.rect.height - 50f) / LW;

        if ((int)(ratioX * 100.0f - ratioY * 100.0f) <= 0)
        {
            return ratioX;
        }
        else
        {
            return ratioY;
        }
    }

    /// <summary>
    /// Sets PDF_Color to 1, turns the results page on and the parts list off, exports with the
    /// StreamingAssets font and the application version, then opens the file through
    /// Application.OpenURL.
    /// </summary>
    private void SavePDF(Order o, string folder, string filename)
    {
        o.pdf.PDF_Color = 1;
        o.pdf.Results_Page = true;
        o.pdf.Parts_List = false;
        string font = Path.Combine(Application.streamingAssetsPath, "OpenSans.font");
        PDF_Writer writer = new PDF_Writer();
        writer.Export_to_PDF(folder, filename, "RUS", o, font, Application.version);
        Application.OpenURL(Path.Combine(folder, filename));
    }

    /// <summary>
    /// Logs to the Unity console and appends a line to the on-screen log, which keeps every
    /// message.
    /// </summary>
    private void D(string text)
    {
        Debug.Log(text);
        D_log.text = D_log.text + "\n" + text;
    }

    /// <summary>
    /// Tells whether any part with unplaced copies (Placed &lt; Qty) fits an LO x WO area, either
    /// as is or turned when Turn allows. Non-positive sizes return false, and setting i to -1 ends
    /// the scan at the first fit. For LO 600, WO 400 and a turnable 350 x 550 part, 550 &gt; 400
    /// fails as is, but turned 600 &gt;= 550 and 400 &gt;= 350, so the result is true.
    /// </summary>
    public bool FastFindFirstPart(List<Part2D> parts, int LO, int WO)
    {
        bool res = false;
        if (LO > 0 && WO > 0)
        {
            for (int i = parts.Count - 1; i >= 0; i--)
            {
                if (parts[i].Placed < parts[i].Qty)
                {
                    if ((LO >= parts[i].L && WO >= parts[i].W) ||
                        (parts[i].Turn && LO >= parts[i].W && WO >= parts[i].L))
                    {
                        res = true;
                        i = -1;
                    }
                }
            }
        }
        return res;
    }

    /// <summary>
    /// For each sheet, a cursor starts at the padding and each top-level Line2D is walked depth
    /// first. A line's parts are written on entry, then its first child not yet Writed is entered.
    /// When none is left, the line's rest is written, CoordsBack moves the cursor past the whole
    /// line, the line is marked Writed and the parent resumes. Sheet numbers are 1-based and nlist
    /// is -1.
    /// </summary>
    private void Sheets2D_to_Order_LENGTH_CUT(Order o, List<Sheet2D> Sheets, List<Part2D> parts2D)
    {
        Debugs debugs = new Debugs();
        Debug.Log("Sheets to Order Sheets Count " + Sheets.Count.ToString());
        for (int s_id = 0; s_id < Sheets.Count; s_id++)
        {
            int k_X = o.parameters.Padding_U;
            int k_Y = o.parameters.Padding_U;
            int blade_W = o.parameters.Blade_U;
            for (int l = 0; l < Sheets[s_id].Lines.Count; l++)
            {
                int K2x = k_X;
                int K2y = k_Y;

                Line2D LL = Sheets[s_id].Lines[l];

                while (LL != null)
                {

                    //================ detals  ==============
                    WriteParts(o, LL, parts2D, s_id + 1, -1, K2x, K2y, out K2x, out K2y);


                    bool new_check_ = false;
                    // Loops until it either descends into a child or climbs past the root;
                    // reaching a parent with no unwritten child keeps climbing.
                    while (!new_check_)
                    {
                        Line2D LL2 = null;
                        for (int ichild = 0; ichild < LL.Childs.Count; ichild++)
                        {
                            if (!LL.Childs[ichild].Writed)
                            {
                                LL2 = LL.Childs[ichild];
                                ichild = LL.Childs.Count;
                                new_check_ = true;
                            }
                        }
                        if (LL2 == null)
                        {
                            WriteRest(o, LL.Rest, s_id + 1, -1, K2x, K2y);
                            CoordsBack(o, LL, parts2D, K2x, K2y, out K2x, out K2y);
                            // Writed is what keeps a finished child from being re-entered when its
                            // parent is rescanned, and it stays set on the Line2D objects
                            // afterwards.
                            LL.Writed = true;
                            LL = LL.Parent;
                            if (LL == null)
                            {
                                new_check_ = true;
                            }
                        }
                        else
                        {
                            LL = LL2;
                            new_check_ = true;
                        }
                    }


                }
                k_X = K2x;
                k_Y = K2y;
            }
            Debug.Log("Sheet Rest " + Sheets[s_id].Rest.L.ToString() + "X" + Sheets[s_id].Rest.W.ToString());
            WriteRest(o, Sheets[s_id].Rest, s_id + 1, -1, k_X, k_Y);
            o.SheetCount++;
        }
    }

    /// <summary>
    /// Takes the cursor from the end of a line, after its parts and children, back to the line's
    /// start, undoing children first and then parts. It then moves the cursor one line thickness
    /// plus one blade across. For a Horizon line at (10, 10) with blade 4, W 500 and parts 300 and
    /// 200 long, X ends at 518 and goes back to 10, and Y becomes 514, where the next sibling
    /// begins.
    /// </summary>
    private void CoordsBack(Order o, Line2D Line, List<Part2D> parts2D, int KX, int KY, out int k_X, out int k_Y)
    {
        int blade_W = o.parameters.Blade_U;
        k_X = KX;
        k_Y = KY;

        for (int child = Line.Childs.Count - 1; child >= 0; child--)
        {
            if (Line.Childs[child].REZ == OldModel.CutDirection.Horizon)
            {
                k_Y = k_Y - blade_W - Line.Childs[child].W;
            }
            else
            {
                k_X = k_X - blade_W - Line.Childs[child].L;
            }
        }
        for (int d = Line.PartIDs.Count - 1; d >= 0; d--)
        {
            int ID, LD, WD;
            Get_ID_LD_WD(parts2D, Line.PartIDs[d], out ID, out LD, out WD);
            if (Line.REZ == OldModel.CutDirection.Horizon)
            {
                k_X = k_X - blade_W - LD;
            }
            else
            {
                k_Y = k_Y - blade_W - WD;
            }
        }

        if (Line.REZ == OldModel.CutDirection.Horizon)
        {
            k_Y = k_Y + blade_W + Line.W;
        }
        else
        {
            k_X = k_X + blade_W + Line.L;
        }
    }

    /// <summary>
    /// Non-negative ids index parts directly, and ids below -1 mean part -id - 2 with L and W
    /// swapped, so -3 gives part 1 turned. An id of -1 yields -1 for all three outputs.
    /// </summary>
    public void Get_ID_LD_WD(List<Part2D> parts, int id, out int ID, out int LD, out int WD)
    {
        if (id > -1)
        {
            ID = id;
            LD = parts[id].L;
            WD = parts[id].W;
        }
        else
        if (id < -1)
        {
            ID = id * -1 - 2;
            LD = parts[ID].W;
            WD = parts[ID].L;
        }
        else
        {
            ID = -1;
            LD = -1;
            WD = -1;
        }


    }
    /// <summary>
    /// Собирае информацию о расчете в линейку - deteal
    /// </summary>
    /// <param name="o"></param>
    /// <param name="Line"></param>
    /// <param name="parts2D"></param>
    /// <param name="list"></param>
    /// <param name="nlist"></param>
    /// <param name="KX"></param>
    /// <param name="KY"></param>
    /// <param name="k_X"></param>
    /// <param name="k_Y"></param>
    private void WriteParts(Order o, Line2D Line, List<Part2D> parts2D, int list, int nlist, int KX, int KY, out int k_X, out int k_Y)
    {
        Debug.Log("Write Parts IDS Count " + Line.PartIDs.Count.ToString());

        int blade_W = o.parameters.Blade_U;

        k_X = KX;
        k_Y = KY;

        // Each part is placed at the cursor, then the cursor advances by the placed size plus one
        // blade: X by L for a Horizon line, Y by W otherwise. Turned ids swap L and W first.
        for (int id = 0; id < Line.PartIDs.Count; id++)
        {
            int do_the_id = Line.PartIDs[id];
            bool isTurn = false;
            if (Line.PartIDs[id] < -1)
            {
                do_the_id = (Line.PartIDs[id] * -1 - 2);
                isTurn = true;
            }

            Part2D p2d = parts2D[do_the_id];
            int L = p2d.L;
            int W = p2d.W;
            if (isTurn)
            {
                L = p2d.W;
                W = p2d.L;
            }
            Debug.Log("Part2d " + L.ToString() + "X" + W.ToString() + " qty " + p2d.Qty.ToString() + " pl " + p2d.Placed.ToString() + " isTurned " + isTurn.ToString());

            // An order part fills its Coords slots in placement order, counted by nPlased, so
            // Coords needs an entry at that index; o.PartsPlased counts placements over all parts.
            Part part = o.Parts[p2d.iD_in_Order];
            int nP = part.nPlased;
            part.Coords[nP].X = k_X;
            part.Coords[nP].Y = k_Y;
            part.Coords[nP].isTurn = isTurn;
            part.Coords[nP].list = list;
            part.Coords[nP].nlist = nlist;
            part.Coords[nP].Cutted = true;
            part.Coords[nP].onList = true;
            part.nPlased = part.nPlased + 1;
            o.PartsPlased++;

            if (Line.REZ == OldModel.CutDirection.Horizon)
            {
                k_X = k_X + blade_W + L;
            }
            else
            {
                k_Y = k_Y + blade_W + W;
            }
        }
    }
    /// <summary>
    /// Сбор остатков из углоуг линейки
    /// </summary>
    /// <param name="o"></param>
    /// <param name="rest"></param>
    /// <param name="list"></param>
    /// <param name="nlist"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    private void WriteRest(Order o, Rest2D rest, int list, int nlist, int x, int y)
    {
        // Each rest becomes one snip of amount 1 at (x, y) with its area in Sq_U. It is added even
        // when a side is zero, unlike the drawing code, which skips such remnants.
        Snip s = new Snip();
        s.Length_U = rest.L;
        s.Width_U = rest.W;
        s.onList = true;
        s.Sq_U = s.Length_U * s.Width_U;
        s.list = list;
        s.nlist = nlist;
        s.Amount = 1;
        s.X = x;
        s.Y = y;

        o.NSnips.Add(s);
    }

    /// <summary>
    /// Старая версия записи в Order - по уголкам (В параметрах)
    /// </summary>
    /// <param name="o"></param>
    /// <param name="Ss"></param>
    /// <param name="parts"></param>
    private void Write_Sheets_to_Order_LENGTH_CUT(Order o, List<Sheet2D> Ss, List<Part2D> parts)
    {
        Debugs debugs = new Debugs();

        for (int i = 0; i < Ss.Count; i++)
        {
            int Kx = o.parameters.Padding_U;
            int Ky = o.parameters.Padding_U;
            int K = o.parameters.Blade_U;

            // Lines are consumed widest first and stacked down the sheet. Each is removed once
            // written, so the sheet's Lines list is empty on return.
            while (Ss[i].Lines.Count > 0)
            {
                int maxiW = 0;
                int maxiId = -1;
                for (int j = 0; j < Ss[i].Lines.Count; j++)
                {
                    // Ties in W go to the larger Parts_Sq. With widths 300, 500 and 500 and
                    // Parts_Sq of 1e5, 2e5 and 3e5, the choice moves from index 0 to 1 to 2, so
                    // index 2 is written first.
                    if (Ss[i].Lines[j].W > maxiW || (Ss[i].Lines[j].W == maxiW && Ss[i].Lines[j].Parts_Sq > Ss[i].Lines[maxiId].Parts_Sq))
                    {
                        maxiId = j;
                        maxiW = Ss[i].Lines[j].W;
                    }
                }

                for (int j = 0; j < Ss[i].Lines[maxiId].PartIDs.Count; j++)
                {
                    int do_the_id;

                    bool isTurn = false;
                    if (Ss[i].Lines[maxiId].PartIDs[j] < -1)
                    {
                        do_the_id = (Ss[i].Lines[maxiId].PartIDs[j] * -1 - 2);
                        isTurn = true;
                    }
                    else
                    {
                        do_the_id = Ss[i].Lines[maxiId].PartIDs[j];
                    }

                    // Part and rest coordinates in a line are relative to its corner; adding Kx
                    // and Ky turns them into sheet coordinates.
                    Crd2D pc = Ss[i].Lines[maxiId].Parts_Crds[j];
                    Part2D p2d = parts[do_the_id];

                    Part part = o.Parts[p2d.iD_in_Order];
                    int nP = part.nPlased;
                    part.Coords[nP].X = Kx + pc.X;
                    part.Coords[nP].Y = Ky + pc.Y;
                    part.Coords[nP].isTurn = isTurn;
                    part.Coords[nP].list = i + 1;
                    part.Coords[nP].nlist = -1;
                    part.Coords[nP].Cutted = true;
                    part.Coords[nP].onList = true;
                    part.nPlased = part.nPlased + 1;
                    o.PartsPlased++;
                }

                for (int r = 0; r < Ss[i].Lines[maxiId].Rests.Count; r++)
                {
                    Rest2D rest2 = Ss[i].Lines[maxiId].Rests[r];
                    Snip s = new Snip();
                    s.Length_U = rest2.L;
                    s.Width_U = rest2.W;
                    s.onList = true;
                    s.Sq_U = s.Length_U * s.Width_U;
                    s.list = i + 1;
                    s.nlist = -1;
                    s.Amount = 1;
                    s.X = Kx + rest2.Crd.X;
                    s.Y = Ky + rest2.Crd.Y;

                    o.NSnips.Add(s);
                }

                // The next line starts one line width plus one blade lower: with padding 10, blade
                // 4 and W 500, the cursor goes from 10 to 514.
                Ky = Ky + K + Ss[i].Lines[maxiId].W;
                Ss[i].Lines.RemoveAt(maxiId);
            }
            // The sheet rest is placed at the cursor left after the last line.
            Rest2D rest = Ss[i].Rest;
            Snip s1 = new Snip();
            s1.Length_U = rest.L;
            s1.Width_U = rest.W;
            s1.onList = true;
            s1.Sq_U = s1.Length_U * s1.Width_U;
            s1.list = i + 1;
            s1.nlist = -1;
            s1.Amount = 1;
            s1.X = Kx;
            s1.Y = Ky;

            o.NSnips.Add(s1);

            o.SheetCount++;
        }
    }

    private void Deb_Sheets(List<Sheet2D> Sheets, Order o)
    {
    }
}
