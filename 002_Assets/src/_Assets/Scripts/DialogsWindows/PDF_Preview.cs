/*
 * Shows the current order as a PDF preview inside the UI. Draw_PDF exports the order to a
 * temporary file, renders each page at low resolution into thumbnail toggles, and then draws the
 * active page at a higher resolution. The thumbnails share a ToggleGroup and drive every page
 * change. Back, next and the page-number field all work by switching a thumbnail on, and that
 * thumbnail's listener calls DrawPage. The exported path is kept in PDF_file_path so that single
 * pages can be re-rendered on demand, and the file is deleted when the component is destroyed.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class PDF_Preview_Script : MonoBehaviour {
    [Header("UI")]
    public GameObject PreviewContent;
    public GameObject PageView;
    public GameObject PageViewContent;
    public InputField PageNumber_IF;
    public Text FirstPageText;
    public Text LastPageText;

    [Header("Prefabs")]
    public GameObject PreviewPrefab;

    [Header("Vars")]
    public int ActivePage = 1;
    string TempFolder;
    public string PDF_file_path = "";
    GlobalParameters gp;
    /// <summary>
    /// Low-resolution thumbnail textures, destroyed at the start of each Draw_PDF.
    /// </summary>
    Texture2D[] Preview_Textures = new Texture2D[0];
    float zoom = 1f;
    Toggle[] Preview_Toggles;
    /// <summary>
    /// Set by GetTexturesfromPDF from the rendered document, or set to 0 when the export fails.
    /// </summary>
    int PageCount;
    /// <summary>
    /// The full-size sprite and texture currently shown, kept so that DrawPage can destroy them
    /// when it replaces them.
    /// </summary>
    Sprite pageSprite;
    Texture2D pageTexture;

    // Start is called before the first frame update
    void Start() { }

    public void Init(GlobalParameters GP) {
        gp = GP;
        Draw_PDF();
    }

    /// <summary>
    /// Rebuilds the whole preview; it runs on Init and again after every option change.
    /// </summary>
    public void Draw_PDF() {
        Debug.Log("Draw PDF");
        // The thumbnail count before clearing, used below to pull ActivePage back when the new
        // document is shorter.
        int PDF_PreviewNumbers = PreviewContent.transform.childCount;
        int childCount = PreviewContent.transform.childCount;
        for (int i = 0; i < childCount; ++i) {
            // Always removes child 0, because DestroyImmediate detaches it at once and the next
            // child shifts down to index 0.
            DestroyImmediate(PreviewContent.transform.GetChild(0).gameObject);
        }
        if (!Preview_Textures.Equals(null)) {
            for (int i = 0; i < Preview_Textures.Length; i++) {
                if (!Preview_Textures[i].Equals(null)) {
                    Destroy(Preview_Textures[i]);
                }
            }
        }
        D("Cleared. ActivePage = " + ActivePage.ToString());
        // Null means the export failed, and the else branch then leaves an empty preview.
        string pagespath = SavePreviewPDF(PageFormat.A4);
        if (!string.IsNullOrEmpty(pagespath)) 
        {
            // Thumbnails are rendered at 25 DPI, for example (int)(11.6929*25)=292 and
            // (int)(8.26772*25)=206 pixels. This call also sets PageCount, which the lines below
            // depend on.
            Preview_Textures = GetTexturesfromPDF(pagespath, PageFormat.A4, 25);
            // Example: with 5 thumbnails before, 3 pages now and ActivePage 5, ActivePage becomes
            // 3. If the page count grew or ActivePage still fits, it is kept.
            if (PDF_PreviewNumbers > Preview_Textures.Length && ActivePage > Preview_Textures.Length) { ActivePage = Preview_Textures.Length; }
            Preview_Toggles = new Toggle[PageCount];
            for (int i = 0; i < PageCount; i++) { 
                GameObject pPreview = Instantiate(PreviewPrefab);
                pPreview.transform.SetParent(PreviewContent.transform, false);
                pPreview.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
                pPreview.name = "PagePreview" + i.ToString();
                pPreview.GetComponentInChildren<Text>().text = (i+1).ToString();
                pPreview.GetComponent<Toggle>().group = PreviewContent.GetComponent<ToggleGroup>();
                // pPreview is declared inside the loop, so each listener captures its own
                // thumbnail.
                pPreview.GetComponent<Toggle>().onValueChanged.AddListener((a) => { PageChange(pPreview.GetComponent<Toggle>()); });
                // Child index 2 of the prefab holds the thumbnail Image.
                pPreview.transform.GetChild(2).GetComponent<Image>().sprite = Sprite.Create(Preview_Textures[i], new Rect(0, 0, Preview_Textures[i].width, Preview_Textures[i].height), new Vector2(0, 0));
                Preview_Toggles[i] = pPreview.GetComponent<Toggle>();
            }

            FirstPageText.text = 1.ToString();
            LastPageText.text = PageCount.ToString();

            PDF_file_path = pagespath;
            // PDF_file_path must be set first because DrawPage renders from it. Switching the
            // toggle on afterwards highlights the thumbnail, and if that changes its state the
            // listener draws the same page once more.
            DrawPage(ActivePage);
            Preview_Toggles[ActivePage - 1].isOn = true;
        }else {
            PageCount = 0;
            Preview_Textures = new Texture2D[0];
            Preview_Toggles = new Toggle[PageCount];
        }
    }
    /// <summary>
    /// Recovers the page number from the thumbnail's label, which Draw_PDF set to its one-based
    /// index.
    /// </summary>
    void PageChange(Toggle toggle) {
        if (toggle.isOn) {
            int page_num = int.Parse(toggle.GetComponentInChildren<Text>().text);
            DrawPage(page_num);
        }
    }
    /// <summary>
    /// Renders the page at 90 DPI and sizes the view to the scroll area's width minus 65, in
    /// 210-by-297 proportions. For example, a width of 695 gives a scale of 3, so the view is 630
    /// by 891. If rendering returns null, the previous page and ActivePage stay as they are.
    /// </summary>
    void DrawPage(int page) {
        D("DrawPage " + page.ToString());
        Texture2D tt = GetPageTexturefromPDF(page - 1, PageFormat.A4, 90);
        if(tt != null) {
            float scale = (PageViewContent.GetComponentInParent<ScrollRect>().GetComponent<RectTransform>().rect.width-65) / 210f;
            PageView.GetComponent<RectTransform>().offsetMax = new Vector2(210 * scale, 0);
            PageView.GetComponent<RectTransform>().offsetMin = new Vector2(0, -297 * scale);
            Sprite ss = Sprite.Create(tt, new Rect(0, 0, tt.width, tt.height), new Vector2(0, 0));
            PageView.GetComponent<Image>().sprite = ss;
            // The old sprite and texture are destroyed only after the new sprite has been
            // assigned.
            if (pageSprite != null) { Destroy(pageSprite); Destroy(pageTexture); }
            pageSprite = ss;
            pageTexture = tt;
            ActivePage = page;
            PageNumber_IF.text = ActivePage.ToString();
        }
    }
    /// <summary>
    /// Back and next move ActivePage and switch on the matching thumbnail; its listener then draws
    /// that page and sets ActivePage to the same value again.
    /// </summary>
    public void BackPage() {
        if (ActivePage > 1) {
            ActivePage--;
            Preview_Toggles[ActivePage-1].isOn = true;
        }
    }
    public void NextPage() {
        if (ActivePage < PageCount) {
            ActivePage++;
            Preview_Toggles[ActivePage - 1].isOn = true;
        }
    }
    /// <summary>
    /// Numbers outside 1..PageCount are ignored. Non-numeric text redraws the active page, which
    /// also resets the field to ActivePage.
    /// </summary>
    public void PageNumberChanged_IF() {
        if (int.TryParse(PageNumber_IF.text, out int number)) {
            if (number > 0 && number <= PageCount) {
                Preview_Toggles[number - 1].isOn = true;
            }
        } else {
            DrawPage(ActivePage);
        }
    }
    /// <summary>
    /// Scales the page content's transform, not the rendered texture, in steps of 0.1.
    /// </summary>
    public void ZoomUp() {
        zoom += 0.1f;
        PageViewContent.GetComponent<RectTransform>().localScale = new Vector3(zoom, zoom, 1);
    }
    public void ZoomDown() {
        // A step down requires zoom to exceed 0.4 first, so zoom cannot fall much below 0.3.
        if (zoom - 0.4f > 0) {
            zoom -= 0.1f;
            PageViewContent.GetComponent<RectTransform>().localScale = new Vector3(zoom, zoom, 1);
        }
    }

    /// <summary>
    /// Exports the order to a temporary file and returns its path, or null if the exporter reports
    /// failure.
    /// </summary>
    string SavePreviewPDF(PageFormat pageFormat) {
        D("Save PDF Preview");
        string pdf_path_out = null;
        string pdf_tmp_folder = Path.Combine(Application.persistentDataPath, "tmp");
        string tmp_file_name = "sk_printable_";
        DirectoryInfo dir1 = new DirectoryInfo(pdf_tmp_folder);
        try {
            // If the tmp folder cannot be created, the file goes straight into persistentDataPath.
            if (!dir1.Exists)
                dir1.Create();
        }
        catch (Exception ex) {
            D("pdf tmp dir error\n" + ex.ToString());
            pdf_tmp_folder = Application.persistentDataPath;
        }
        TempFolder = pdf_tmp_folder;
        FileInfo fi = new FileInfo(System.IO.Path.Combine(pdf_tmp_folder, tmp_file_name));
        bool created = false;

        try {
            int iErrorCount = 0;
            // Tests that the name is usable by deleting an existing file, or by creating and then
            // deleting one. Each failure appends the error count to the name: sk_printable_, then
            // sk_printable_0, then sk_printable_01, for up to 10 tries. After that, the export
            // still uses the last name.
            while (!created && iErrorCount < 10) {
                try {
                    if (fi.Exists) {
                        fi.Delete();
                        created = true;
                    } else {
                        fi.Create().Close();
                        fi.Delete();
                        created = true;
                    }
                }
                catch (Exception) {
                    tmp_file_name += iErrorCount.ToString();
                    fi = new FileInfo(System.IO.Path.Combine(pdf_tmp_folder, tmp_file_name));
                    iErrorCount++;
                    created = false;
                }
            }
        }
        catch (Exception ex) {
            D("tmp pdf file error\n" + ex.ToString());
        }

        PDF_Writer new_pdf = new PDF_Writer();
        bool complete = false;
        // The exporter receives RUS for ARM and ENG for IRN; every other language code is passed
        // through unchanged.
        if (gp.LNG == "ARM") {
            complete = new_pdf.Export_to_PDF(pdf_tmp_folder, tmp_file_name, "RUS", this.gp.order, gp.FontFilePath, Application.version);
        }
        else if(gp.LNG == "IRN") {
            complete = new_pdf.Export_to_PDF(pdf_tmp_folder, tmp_file_name, "ENG", this.gp.order, gp.FontFilePath, Application.version);
        }
        else {
            complete = new_pdf.Export_to_PDF(pdf_tmp_folder, tmp_file_name, gp.LNG, this.gp.order, gp.FontFilePath, Application.version);
        }
    if(complete) {


            pdf_path_out = System.IO.Path.Combine(pdf_tmp_folder, tmp_file_name);
        } else { pdf_path_out = null; }
        
        return pdf_path_out;
    }
    /// <summary>
    /// Opens the document, records PageCount on the field, and renders every page with the
    /// multipliers below scaled by DPI.
    /// </summary>
    Texture2D[] GetTexturesfromPDF(string path, PageFormat pageFormat, int DPI) {
        Texture2D[] pageTextures = null;
        int width = (int)(11.6929f * DPI);
        int height = (int)(8.26772f * DPI);
        switch (pageFormat) {
            case PageFormat.A4:
                width = (int)(11.6929f * DPI);
                height = (int)(8.26772f * DPI);
                break;
            case PageFormat.LETTER:
                width = (int)(10.984252f * DPI);
                height = (int)(8.464567f * DPI);
                break;
        }
        Paroxe.PdfRenderer.PDFDocument doc = new Paroxe.PdfRenderer.PDFDocument(path);
        PageCount = doc.GetPageCount();
        pageTextures = new Texture2D[PageCount];
        for (int i = 0; i < PageCount; i++) {
            pageTextures[i] = doc.Renderer.RenderPageToTexture(doc.GetPage(i), height, width);
        }
        return pageTextures;
    }
    /// <summary>
    /// Reopens the file at PDF_file_path on every call. It returns null if the path is empty or
    /// rendering throws, and DrawPage treats null as nothing to draw.
    /// </summary>
    Texture2D GetPageTexturefromPDF(int page, PageFormat pageFormat, int DPI) {
        Texture2D pageTextures = null;
        try {
            int width = (int)(11.6929f * DPI);
            int height = (int)(8.26772f * DPI);
            switch (pageFormat) {
                case PageFormat.A4:
                    width = (int)(11.6929f * DPI);
                    height = (int)(8.26772f * DPI);
                    break;
                case PageFormat.LETTER:
                    width = (int)(10.984252f * DPI);
                    height = (int)(8.464567f * DPI);
                    break;
            }
            if (!string.IsNullOrEmpty(PDF_file_path)) {
                Paroxe.PdfRenderer.PDFDocument doc = new Paroxe.PdfRenderer.PDFDocument(this.PDF_file_path);
                int PageCount = doc.GetPageCount();
                pageTextures = doc.Renderer.RenderPageToTexture(doc.GetPage(page), height, width);
            }
        }
        catch (Exception ex) {
            D("GetTexture error \n" + ex.ToString());
        }

        return pageTextures;
    }
    void D(string str) {
        DebSK.D(str);
    }
   
/// <summary>
/// Removes the temporary export; any error during deletion is ignored.
/// </summary>
void OnDestroy() {
        if (!string.IsNullOrEmpty(this.PDF_file_path)) {
            try {
                FileInfo existing = new FileInfo(PDF_file_path);
                if (existing.Exists) {
                    existing.Delete();
                }
            } catch { }
        }
        

    }
}
