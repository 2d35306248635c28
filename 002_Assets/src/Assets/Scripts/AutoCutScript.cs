/*
 * Runs one cutting job without user input and then writes its report files. StartAuto fills the
 * summary labels from the order and the GI language table, then starts cutting through the
 * CutWindowScript on this same object. SetResults hands back the cut order and raises
 * cutting_finished. FixedUpdate then moves through the flags cutting_finished, xls_finished,
 * pdf_finished and auto_finished in that order, saving XLSX and PDF files only when the command
 * row asks for them. It ends by quitting with erCode as the exit code or by destroying this
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class AutoCutScript : MonoBehaviour {
    [SerializeField]
    private Text Pcount;
    [SerializeField]
    private Text PCountV;
    [SerializeField]
    private Text PSq;
    [SerializeField]
    private Text PSqV;
    [SerializeField]
    private Text Sheet;
    [SerializeField]
    private Text SheetV;
    [SerializeField]
    private Text Blade;
    [SerializeField]
    private Text BladeV;
    [SerializeField]
    private Text Pad;
    [SerializeField]
    private Text PadV;
    [SerializeField]
    private Text SaveXLS;
    [SerializeField]
    private Text SavePDF;

    /// <summary>
    /// GP and cRow are set in StartAuto and read by the FixedUpdate steps, so StartAuto must run
    /// before SetResults raises cutting_finished.
    /// </summary>
    GlobalParameters GP;
    CommandRow_Args cRow;
    Dictionary<string, string> lng;

    /// <summary>
    /// Stage flags for FixedUpdate. Each successful stage clears its own flag and sets the next
    /// one. Any failure clears all three and sets auto_finished, so the later stages are skipped.
    /// </summary>
    bool cutting_finished;
    bool xls_finished;
    bool pdf_finished;
    bool auto_finished;

    Order ord;

    /// <summary>
    /// Exit code passed to Application.Quit: 0 when every requested step succeeded, 50 when no
    /// order came back, 40 when the XLSX save failed, 41 when the PDF export failed.
    /// </summary>
    int erCode = 0;

    void Start() {
        
        // Passing false as the second argument keeps the local layout values relative to the new
        // "Fon" parent instead of preserving the world position.
        this.gameObject.transform.SetParent(GameObject.Find("Fon").transform, false);
        Debug.Log("AutoCut instantiate");
    }

    public void StartAuto(CommandRow_Args CommandRow) {

        Debug.Log("StartAuto");
        Order order = CommandRow.order;

        Debug.Log("1o.pdf.PDF_Color" + order.pdf.PDF_Color.ToString());

        cRow = CommandRow;

        GP = GameObject.Find("GI").GetComponent<GlobalParameters>();

        // TryGetValue leaves the out string null for a missing key, so that label then receives
        // null.
        lng = GP.Lng_;
        string ssheet;
        lng.TryGetValue("k_sheet_size", out ssheet);
        string sparts;
        lng.TryGetValue("k_parts_count", out sparts);
        string ssq;
        lng.TryGetValue("k_parts_sq", out ssq);
        string sblade;
        lng.TryGetValue("k_saw_width", out sblade);
        string spad;
        lng.TryGetValue("k_offset_from_edge", out spad);
        string sCutMethod;
        lng.TryGetValue("k_cut_method", out sCutMethod);
        string sPO_DLine;
        lng.TryGetValue("k_po_dline", out sPO_DLine);
        string sPO_Shirine;
        lng.TryGetValue("k_po_shirine", out sPO_Shirine);
        string sOptimalno;
        lng.TryGetValue("k_optimalno", out sOptimalno);
        string sEdging;
        lng.TryGetValue("k_edging", out sEdging);
        string stip1, stip2;
        lng.TryGetValue("k_tip1", out stip1);
        lng.TryGetValue("k_tip2", out stip2);

        string sstartpoint;
        lng.TryGetValue("k_start_point", out sstartpoint);
        string sgrooving;
        lng.TryGetValue("k_grooving", out sgrooving);
        string soffset;
        lng.TryGetValue("k_offset", out soffset);
        string sdeep;
        lng.TryGetValue("k_deep", out sdeep);

        string ssheet_;
        lng.TryGetValue("k_sheet", out ssheet_);
        string ssnip;
        lng.TryGetValue("k_snip", out ssnip);
        string scutted;
        lng.TryGetValue("k_cutted", out scutted);

        string sresults;
        lng.TryGetValue("k_results", out sresults);
        string sdo;
        lng.TryGetValue("k_d_o", out sdo);

        Pcount.text = sparts;

        PSq.text = ssq;

        Sheet.text = ssheet;

        Blade.text = sblade;

        Pad.text = spad;

        SaveXLS.text = "";
        SavePDF.text = "";

        int partsCount = Sk_Utils.GetPartsCount(order);
        float p_Sq = Sk_Utils.GetSq_in_KV_M(Sk_Utils.GetPartsSq_U(order));

        PCountV.text = partsCount.ToString() ?? "";
        PSqV.text = p_Sq.ToString() ?? "";
        // Shows length, then "X", then width; for example, a length of 2800 and a width of 2070
        // shows as 2800X2070.
        SheetV.text = order.parameters._ListLength + "X" + order.parameters._ListWidth;
        BladeV.text = order.parameters._Blade;
        PadV.text = order.parameters._Padding;

        Debug.Log("AC Start Cutting");
        // Nothing more happens in this script until SetResults is called with the finished order.
        gameObject.GetComponent<CutWindowScript>().StartCutting(order, true);
    }


    public void SetResults(Order order) {
        // FixedUpdate reads the stored order for both saves. Raising cutting_finished starts that
        // chain on the next physics step.
        ord = order;
        Debug.Log("2o.pdf.PDF_Color" + ord.pdf.PDF_Color.ToString());
        cutting_finished = true;
    }

    void FixedUpdate() {

        // The stage checks run top to bottom within a single call. A job whose saves all succeed
        // therefore goes from cutting_finished to auto_finished in one FixedUpdate.
        if (cutting_finished) { //write XLS

            // With no order there is nothing to save, so the job ends at once with code 50.
            if (ord == null) {
                erCode = 50;
                auto_finished = true;
                xls_finished = false;
                cutting_finished = false;
                pdf_finished = false;
            }
            else {
                if (cRow.xls) {

                    // Keeps the directory and swaps only the extension; for example, dir/order.abc
                    // becomes dir/order.xlsx.
                    string filename = Path.GetFileName(cRow.filename);

                    string path = Path.GetDirectoryName(cRow.filename);
                    filename = Path.Combine(path, Path.ChangeExtension(filename, "xlsx"));

                    CutxSaver saver = new CutxSaver();
                    Debug.Log("3o.pdf.PDF_Color" + ord.pdf.PDF_Color.ToString());
                    // The cRow flags choose what XLSX_Saver includes. A false result stops the
                    // chain with code 40, and no PDF is attempted.
                    if (saver.XLSX_Saver(ord, filename, GP.Lng_, cRow.xls_parts_list, cRow.xls_stock, cRow.xls_edging, cRow.xls_edging, cRow.xls_results, cRow.xls_coords, cRow.xls_parameters, cRow.xls_rests, true)) {
                        xls_finished = true;
                        cutting_finished = false;
                        SaveXLS.text = "XLSX.................... OK";
                    }
                    else {
                        SaveXLS.text = "XLSX................. FALSE";

                        erCode = 40;
                        auto_finished = true;
                        xls_finished = false;
                        cutting_finished = false;
                        pdf_finished = false;
                    }

                }
                else {
                    // No XLSX was requested, so control passes straight to the PDF stage.
                    xls_finished = true;
                    cutting_finished = false;
                }
            }

        }

        if (xls_finished) { //write PDF

            if (cRow.pdf) {
                PDF_Writer wrt = new PDF_Writer();

                string filename = Path.GetFileName(cRow.filename);
                string path = Path.GetDirectoryName(cRow.filename);


                // Unlike the XLSX step, the directory and the bare file name go to Export_to_PDF
                // separately; for example, dir and order.pdf.
                filename = Path.ChangeExtension(filename, "pdf");

                Debug.Log("5 o.pdf.PDF_Color " + ord.pdf.PDF_Color.ToString());
                // The export needs GP for the language name and the font path, so GP is looked up
                // again if it is missing.
                if(GP == null) {
                    GP = GameObject.Find("GI").GetComponent<GlobalParameters>();
                }
                   
                if (wrt.Export_to_PDF(path, filename, GP.LNG, ord, GP.FontFilePath, Application.version)) {
                    xls_finished = false;
                    cutting_finished = false;
                    pdf_finished = true;
                    SavePDF.text = "PDF..................... OK";
                }
                else {
                    SavePDF.text = "PDF.................. FALSE";

                    erCode = 41;
                    auto_finished = true;
                    xls_finished = false;
                    cutting_finished = false;
                    pdf_finished = false;
                }
            }
            else {
                xls_finished = false;
                cutting_finished = false;
                pdf_finished = true;
            }
        }

        // Last stage: all stage flags are cleared so that nothing repeats, and the run is marked
        // as done.
        if (pdf_finished) {
            xls_finished = false;
            cutting_finished = false;
            pdf_finished = false;
            auto_finished = true;
        }

        // In auto mode the application exits with erCode. Otherwise only this window is destroyed,
        // which stops further FixedUpdate calls, and erCode is not reported anywhere.
        if (auto_finished) {
            if (cRow.auto) {
                CloseApp();
            }
            else {
                DestroyImmediate(gameObject);
            }
        }

    }
    
    void CloseApp() {
        // The integer becomes the process exit code; Unity ignores Application.Quit inside the
        // Editor.
        Application.Quit(erCode);
    }

}
