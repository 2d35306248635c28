/*
 * Builds a PDF of the current order in a temporary folder, shows it as page thumbnails and a
 * zoomable page view, and prints it on a chosen printer. Start reads saved section and colour
 * choices from PlayerPrefs into GP.order.pdf, fills the printer dropdown, then calls DrawPrintDoc.
 * DrawPrintDoc exports the PDF through PDF_Writer, renders each page as a low-resolution thumbnail
 * toggle and shows the first page at a higher resolution. Toggle and button handlers change the
 * same GP.order.pdf settings and re-export the preview. Printing reopens the exported PDF into the
 * static pdfDoc, then either feeds pages to a System.Drawing PrintDocument through static handlers
 * that share the static cursor and PageCount, or writes each page as a PNG plus a list file and
 * starts skprn.exe; OnDestroy saves the choices back to PlayerPrefs.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing.Printing;

using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Paroxe.PdfRenderer;
using Random = UnityEngine.Random;

public class Print_Script : MonoBehaviour {

	/// <summary>
	/// Number of pages in the last opened PDF; set by GetTexturesfromPDF and Print, and read by the
	/// static print handlers and the page navigation, so it must match the document in pdfDoc
	/// before printing starts.
	/// </summary>
	public static int PageCount = 0;
    [SerializeField] Text HeaderT;
    [SerializeField] Text PrintButtonT;
    [SerializeField] Text PDFButtonT;
    [SerializeField] Text CloseButtonT;
    [SerializeField] Text OrderT;
    [SerializeField] Text PartsT;
    [SerializeField] Text EdgesT;
    [SerializeField] Text CutsT;
    [SerializeField] Text CutsEdgesT;
    [SerializeField] Text fPage;
    [SerializeField] Text lPage;
    [SerializeField] Toggle OrderTg;
    [SerializeField] Toggle PartsTg;
    [SerializeField] Toggle EdgesTg;
    [SerializeField] Toggle CutsTg; 
    [SerializeField] Toggle CutsEdgesTg;
    [SerializeField] Toggle ColorTg;
    [SerializeField] Toggle GrayTg;
    [SerializeField] Toggle BlackTg;
    [SerializeField] InputField PageNumberIF;
    [SerializeField] GameObject PagePreviewContent;
    [SerializeField] GameObject PageViewContent;
    [SerializeField] GameObject PageView;
    [SerializeField] GameObject PagePVPrefab;
    [SerializeField] Dropdown PrintersDD;
	[SerializeField] Toggle ExtPrinting;

    GlobalParameters GP;
    WindowsManager WM;
    Texture2D[] Tex;
    /// <summary>
    /// Thumbnail textures of the current preview, one per page; destroyed and replaced each time
    /// DrawPrintDoc runs.
    /// </summary>
    Texture2D[] TexPreview = new Texture2D[] { };
    /// <summary>
    /// 1-based number of the page shown in the large view; PreviewToggle is indexed with ActivePage
    /// - 1.
    /// </summary>
    int ActivePage = 1;
    float zoom = 1f;
    /// <summary>
    /// Path of the last exported PDF; empty until DrawPrintDoc succeeds, and both DrawPage and
    /// Print reopen the file from here.
    /// </summary>
    string ActivePath = "";
    string TmpDir = "";
    /// <summary>
    /// Texture behind the large page sprite, kept so it can be destroyed when another page is
    /// drawn.
    /// </summary>
    Texture2D PageTexture;

    /// <summary>
    /// Page images read only by PrintFirstPageHandler.
    /// </summary>
    static System.Drawing.Image[] Pngs;
	Process PrintProcess;
    /// <summary>
    /// Prefix of the per-page PNG files written for the external helper; the name joins this
    /// prefix, the folder number and the page index, e.g. png_420 for page 0 with folder number 42.
    /// </summary>
    public string png_name = "png_";
    string PrinterName = "";

    /// <summary>
    /// One thumbnail toggle per page, in page order; turning one on draws that page.
    /// </summary>
    Toggle[] PreviewToggle = new Toggle[] { };

	/// <summary>
	/// Section flags mirrored from the toggles and saved in OnDestroy; ChangePages compares the
	/// toggles against them to detect a change.
	/// </summary>
	bool drawOrder = true;
	bool drawParts = true;
	bool drawPartsEdging = true;
	bool drawCutLayouts = true;
	bool drawLayoutEdging = true;

    void Start()
    {
        // GameObject.Find returns null when no object named GI exists, so the GetComponent calls
        // below would then throw.
        GameObject GI = GameObject.Find("GI");
        GP = GI.GetComponent<GlobalParameters>();
        WM = GI.GetComponent<WindowsManager>();

        // Index of the system default printer in the dropdown; stays 0 if the default is not found
        // or enumeration throws.
        int d = 0;
        Dropdown.OptionDataList PrintorsF = new Dropdown.OptionDataList();
        try
        {
            int p = PrinterSettings.InstalledPrinters.Count;
            Debug.Log("Printers count = " + p);
            // A new PrintDocument carries the default printer in its settings, which is how the
            // default entry is recognised in the loop.
            PrintDocument pd = new PrintDocument();
            for (int i = 0; i < p; i++)
            {
                Dropdown.OptionData Option_F = new Dropdown.OptionData();
                Option_F.text = PrinterSettings.InstalledPrinters[i];
                if (pd.PrinterSettings.PrinterName.Equals(PrinterSettings.InstalledPrinters[i]))
                {
                    d = i;
                }
                Debug.Log("Printer " + i + " - " + Option_F.text);
                PrintorsF.options.Add(Option_F);
            }
        }
        catch (Exception ex)
        {
            Debug.Log("Error on getting printers \n" + ex.ToString());
        }

		// A missing key reads as 1, so every section is printed on first run; any stored value
		// other than 1 turns that section off.
		if (PlayerPrefs.GetInt ("print_order", 1) != 1)
			drawOrder = false;
		if (PlayerPrefs.GetInt ("print_parts", 1) != 1)
			drawParts = false;
		if (PlayerPrefs.GetInt ("print_p_edge", 1) != 1)
			drawPartsEdging = false;
		if (PlayerPrefs.GetInt ("print_layouts", 1) != 1)
			drawCutLayouts = false;
		if (PlayerPrefs.GetInt ("print_l_edge", 1) != 1)
			drawLayoutEdging = false;

		GP.order.pdf.Results_Page = drawOrder;
        GP.order.pdf.Parts_List = drawParts;
		GP.order.pdf.Parts_List_Edging = drawPartsEdging;
		// Grooves follow the edging choice; there is no separate toggle for them.
		GP.order.pdf.Parts_List_Grooves = drawPartsEdging;
        GP.order.pdf.Cutting_Layouts = drawCutLayouts;
		GP.order.pdf.Cutting_Layouts_Edging = drawLayoutEdging;
		GP.order.pdf.Cutting_Layouts_Grooves = drawLayoutEdging;

		// Colour modes are 1 for the colour toggle, 2 for gray and 3 for black, the default; any
		// other stored value is reset to 3 with the black toggle on.
		GP.order.pdf.PDF_Color = PlayerPrefs.GetInt("print_color", 3);
        switch (GP.order.pdf.PDF_Color)
        {
            case 1:
                ColorTg.isOn = true;
                break;
            case 2:
                GrayTg.isOn = true;
                break;
            case 3:
                BlackTg.isOn = true;
                break;
            default:
                BlackTg.isOn = true;
                GP.order.pdf.PDF_Color = 3;
                break;
        }

        OrderTg.isOn = GP.order.pdf.Results_Page;
        PartsTg.isOn = GP.order.pdf.Parts_List;
        EdgesTg.isOn = GP.order.pdf.Parts_List_Edging;
        CutsTg.isOn = GP.order.pdf.Cutting_Layouts;
        CutsEdgesTg.isOn = GP.order.pdf.Cutting_Layouts_Edging;

        // Edging toggles depend on their parent section: when the parent is off the child is
        // greyed out and cleared.
        if (PartsTg.isOn)
        {
            EdgesTg.interactable = true;
            EdgesTg.isOn = GP.order.pdf.Parts_List_Edging;
        }
        else
        {
            EdgesTg.interactable = false;
            EdgesTg.isOn = false;
        }

        if (CutsTg.isOn)
        {
            CutsEdgesTg.interactable = true;
            CutsEdgesTg.isOn = GP.order.pdf.Cutting_Layouts_Edging;
        }
        else
        {
            CutsEdgesTg.interactable = false;
            CutsEdgesTg.isOn = false;
        }
		ExtPrinting.isOn = GP.order.PRINTING_EXTERNAL;
        Localization();

        // PrinterName starts as the caption of the selected entry, which is the default printer
        // when it was found.
        PrintersDD.options = PrintorsF.options;
        PrintersDD.value = d;
        PrinterName = PrintersDD.captionText.text;


        DrawPrintDoc();

        // SetColor, ChangePages and ExtPrintingClick do nothing until this flag is true, so any
        // callbacks fired by the isOn assignments above leave the settings untouched.
        startCheck = true;
    }

    /// <summary>
    /// Fills labels from GP.Lng_; a missing key leaves the label null through TryGetValue's out
    /// value, and the external printing label comes from LNG.GetPhrase instead.
    /// </summary>
    void Localization()
    {
        string LOCTEXT = "";

        GP.Lng_.TryGetValue("k_print", out LOCTEXT);
        PrintButtonT.text = LOCTEXT;

        GP.Lng_.TryGetValue("k_close", out LOCTEXT);
        CloseButtonT.text = LOCTEXT;

        GP.Lng_.TryGetValue("k_cutting_results", out LOCTEXT);
        OrderT.text = LOCTEXT;

        GP.Lng_.TryGetValue("k_parts_list", out LOCTEXT);
        PartsT.text = LOCTEXT;

        GP.Lng_.TryGetValue("k_edging", out LOCTEXT);
        EdgesT.text = LOCTEXT;

        GP.Lng_.TryGetValue("k_cut_layouts", out LOCTEXT);
        CutsT.text = LOCTEXT;

        GP.Lng_.TryGetValue("k_edges_grooves", out LOCTEXT);
        CutsEdgesT.text = LOCTEXT;

		ExtPrinting.GetComponentInChildren <Text> ().text = LNG.GetPhrase ("k_print_utility", GP.LNG);
	}

    /// <summary>
    /// Re-exports the order PDF and rebuilds the whole preview: old thumbnail objects and textures
    /// are destroyed, every page is rendered at 25 DPI (206 x 292 pixels for A4), one toggle per
    /// page is created and page 1 is drawn in the large view. Nothing changes when the export fails
    /// and SavePreviewPDF returns null.
    /// </summary>
    void DrawPrintDoc()
    {
        Debug.Log("Draw Printing Doc");
        string path = SavePreviewPDF(PageFormat.A4);
        int hierarchyPageCount = PagePreviewContent.transform.childCount;
        Debug.Log("AP " + ActivePage);
        if (!string.IsNullOrEmpty(path))
        {
            int objectsDestroyed = PagePreviewContent.transform.childCount;
            // Always removes child 0 with DestroyImmediate, so the child count shrinks at once and
            // the next pass finds the following child at index 0.
            for (int i = 0; i < objectsDestroyed; i++)
            {
                DestroyImmediate(PagePreviewContent.transform.GetChild(0).gameObject);
            }
            if (!TexPreview.Equals(null))
            {
                for (int i = 0; i < TexPreview.Length; i++)
                {
                    if (!TexPreview[i].Equals(null)) Destroy(TexPreview[i]);
                }
                
			}


            Debug.Log("Cleared " + ActivePage);
            // This call also sets the static PageCount, which the loop below uses for the number
            // of toggles.
            TexPreview = GetTexturesfromPDF(path, PageFormat.A4, 25);

            if (hierarchyPageCount > TexPreview.Length)
                if (ActivePage > TexPreview.Length) ActivePage = TexPreview.Length;
            ActivePage = 1;
            PreviewToggle = new Toggle[PageCount];
            for (int i = 0; i < PageCount; i++)
            {
                // pPreview is declared inside the loop, so each listener captures its own
                // thumbnail.
                GameObject pPreview = Instantiate(PagePVPrefab);
                pPreview.transform.SetParent(PagePreviewContent.transform, false);
                pPreview.GetComponent<RectTransform>().localPosition = new Vector3(0f, 0f);
                pPreview.name = "PagePreview" + i;
                pPreview.GetComponentInChildren<Text>().text = (i + 1).ToString();
                // The ToggleGroup keeps one thumbnail on at a time; turning one on runs
                // PageChange, which draws that page.
                pPreview.GetComponent<Toggle>().group = PagePreviewContent.GetComponent<ToggleGroup>();
                pPreview.GetComponent<Toggle>().onValueChanged.AddListener((bool a) => { PageChange(pPreview.GetComponent<Toggle>()); });
                // Child index 2 of the prefab holds the thumbnail Image; the sprite covers the
                // whole texture with its pivot at the bottom-left.
                pPreview.transform.GetChild(2).GetComponent<Image>().sprite =
                    Sprite.Create(TexPreview[i], new Rect(new Vector2(0, 0),
                    new Vector2(TexPreview[i].width, TexPreview[i].height)), new Vector2(0, 0));
                PreviewToggle[i] = pPreview.GetComponent<Toggle>();
            }

            Debug.Log("AP " + ActivePage);
            fPage.text = 1.ToString();
            lPage.text = PageCount.ToString();
            ActivePath = path;
            DrawPage(ActivePage);
            Debug.Log("AP " + ActivePage);
            // Selecting the first thumbnail fires PageChange when that toggle was off, so page 1
            // may be rendered a second time.
            PreviewToggle[ActivePage - 1].isOn = true;
        }
    }

    /// <summary>
    /// Reads the page number back from the toggle's label, which DrawPrintDoc set to the 1-based
    /// index; a toggle turning off draws nothing.
    /// </summary>
    void PageChange(Toggle toggle)
    {
      
        if (toggle.isOn)
        {
            int page = int.Parse(toggle.GetComponentInChildren<Text>().text);
            DrawPage(page);
        }
    }
    /// <summary>
    /// Renders one page at 90 DPI (744 x 1052 for A4) and sizes the view to A4 proportions, 210 by
    /// 297 units times a scale. With a scroll view 800 wide, scale is (800 - 65) / 210 = 3.5, so
    /// the page is 735 wide and 1039.5 tall. The previous sprite and texture are destroyed before
    /// the new ones take their place.
    /// </summary>
    void DrawPage(int page)
    {
        Debug.Log("DrawPage " + page);
        Texture2D Texture = GetPageTexturefromPDF(page - 1, PageFormat.A4, 90);
        if (!Texture.Equals(null))
        {
            float scale = (PageViewContent.GetComponentInParent<ScrollRect>().GetComponent<RectTransform>().rect.width - 65) / 210;
            PageView.GetComponent<RectTransform>().offsetMax = new Vector2(210 * scale, 0);
            PageView.GetComponent<RectTransform>().offsetMin = new Vector2(0, 297 * -scale);

            Sprite Sprite = Sprite.Create(Texture, new Rect(new Vector2(0, 0),
            new Vector2(Texture.width, Texture.height)), new Vector2(0, 0));
            if (PageTexture != null)
            {
                Destroy(PageView.GetComponent<Image>().sprite);
                Destroy(PageTexture);
            }
            PageTexture = Texture;
            PageView.GetComponent<Image>().sprite = Sprite;
            ActivePage = page;
            PageNumberIF.text = ActivePage.ToString();
        }
    }

    /// <summary>
    /// Opens the PDF, stores its page count in the static PageCount and renders every page at the
    /// given DPI. Sizes are inches times DPI truncated to int: A4 is 8.26772 by 11.6929 inches, so
    /// 300 DPI gives 2480 x 3507. Any other format keeps the A4 size. Unlike GetPageTexturefromPDF,
    /// exceptions are not caught here.
    /// </summary>
    Texture2D[] GetTexturesfromPDF(string path, PageFormat pageFormat, int DPI)
    {

        Texture2D[] Textures = null;
        int h = (int)(11.6929f * DPI);
        int w = (int)(8.26772f * DPI);
        switch (pageFormat)
        {
            case (PageFormat.A4):
                h = (int)(11.6929f * DPI);
                w = (int)(8.26772f * DPI);
                break;
            case (PageFormat.LETTER):
                h = (int)(10.984252f * DPI);
                w = (int)(8.464567f * DPI);
                break;
            default:
                break;
        }

        PDFDocument PD = new PDFDocument(path);
        PageCount = PD.GetPageCount();
        Textures = new Texture2D[PageCount];
        for (int i = 0; i < PageCount; i++)
        {
            Textures[i] = PD.Renderer.RenderPageToTexture(PD.GetPage(i), w, h);
        }
        return Textures;
    }

    /// <summary>
    /// Reopens ActivePath on each call and renders a single page by 0-based index; returns null
    /// when no PDF has been exported yet or rendering throws, after logging the error.
    /// </summary>
    Texture2D GetPageTexturefromPDF(int page, PageFormat pageFormat, int DPI)
    {
        Texture2D Texture = null;
        try
        {
            int h = (int)(11.6929f * DPI);
            int w = (int)(8.26772f * DPI);
            switch (pageFormat)
            {
                case (PageFormat.A4):
                    h = (int)(11.6929f * DPI);
                    w = (int)(8.26772f * DPI);
                    break;
                case (PageFormat.LETTER):
                    h = (int)(10.984252f * DPI);
                    w = (int)(8.464567f * DPI);
                    break;
                default:
                    break;
            }

            if (!string.IsNullOrEmpty(ActivePath))
            {
                PDFDocument PD = new PDFDocument(ActivePath);
                int count = PD.GetPageCount();
                Texture = PD.Renderer.RenderPageToTexture(PD.GetPage(page), w, h);
            }
        }
        catch (Exception ex)
        {
            Debug.Log("GetTexture error \n" + ex.ToString());
        }
        return Texture;
    }

    /// <summary>
    /// Exports GP.order to a PDF named sk_printable_ with no extension under
    /// persistentDataPath/tmp, or directly in persistentDataPath if the tmp folder cannot be
    /// created. Returns the full path, or null when PDF_Writer reports failure; TmpDir records the
    /// folder used.
    /// </summary>
    string SavePreviewPDF(PageFormat pageFormat)
    {
        Debug.Log("Save preprint");
        string path = null;
        string tmp_dir = Path.Combine(Application.persistentDataPath, "tmp");

        string filename = "sk_printable_";
        DirectoryInfo info = new DirectoryInfo(tmp_dir);

		try {
			if (!info.Exists)
			{
				info.Create();
			}
		} catch (Exception ex1) {
			Debug.Log ("printing tmp dir error" + ex1.ToString ());
			tmp_dir = Application.persistentDataPath;
		}
			
		TmpDir = tmp_dir;


        // Checks that the target name is writable: an existing file is deleted, otherwise one is
        // created and removed. On an exception the loop counter is appended and the attempt
        // repeats, up to 10 times, so names go sk_printable_, sk_printable_0, sk_printable_01 and
        // so on; after 10 failures the last name is still used for the export.
        FileInfo file_del_0 = new FileInfo(Path.Combine(tmp_dir, filename));
        bool Del_Success = false;
		try {
			for (int i = 0; (!Del_Success) && (i < 10);) {
				try {
					if (file_del_0.Exists) {
						file_del_0.Delete ();
						Del_Success = true;
					} else {
						file_del_0.Create ().Close ();
						file_del_0.Delete ();
						Del_Success = true;
					}
				} catch (Exception) {
					filename += i;
					file_del_0 = new FileInfo(Path.Combine (tmp_dir, filename));
					
					i++;
					Del_Success = false;
				}
			}
		} catch (Exception ex1) {
			Debug.Log ("printing tmp pdf file error" + ex1.ToString ());
		}

		bool Exported = false;

        PDF_Writer pdf = new PDF_Writer();
		// Language codes ARM and IRN are exported with the RUS and ENG texts; every other code is
		// passed to PDF_Writer unchanged.
		if (GP.LNG == "ARM") {
			Exported = pdf.Export_to_PDF (tmp_dir, filename, "RUS", GP.order, GP.FontFilePath, Application.version);
		} else if (GP.LNG == "IRN") {
			Exported = pdf.Export_to_PDF (tmp_dir, filename, "ENG", GP.order, GP.FontFilePath, Application.version);
		} else {
			Exported = pdf.Export_to_PDF (tmp_dir, filename, GP.LNG, GP.order, GP.FontFilePath, Application.version);
		}




        if (Exported)
        {
            path = Path.Combine(tmp_dir, filename);
        }
        else
        {
            path = null;
        }

        return path;
    }


	/// <summary>
	/// Reopens the exported PDF into the static pdfDoc and resets the static cursor before any page
	/// handler runs, since both are shared with the static printing code. Internal printing is
	/// tried first unless the external option is on; if it is skipped or returns false, the
	/// external helper is used, and its result is returned.
	/// </summary>
	private bool Print(PageFormat pageFormat, int DPI)
    {
		PrintProcess = null;
		Debug.Log ("Print");
        bool Result = true;
        cursor = 0;

		pdfDoc = new PDFDocument (ActivePath);
		if (!pdfDoc.Equals (null)) {
			PageCount = pdfDoc.GetPageCount ();
			// The && short-circuits: with ExtPrinting on, InternalPrinting is never called.
			Result = !ExtPrinting.isOn && InternalPrinting ();
			if (!Result)
				Result = ExternalPrinting (pageFormat, DPI);
		} else {
			Result = false;
		}
			
        Deb("Printing End Page Count " + PageCount);

		return Result;
    }

	/// <summary>
	/// Renders each page to a PNG at the given DPI, writes the files and a list into a fresh
	/// numbered folder, and starts skprn.exe from StreamingAssets with that folder and -print. It
	/// does not wait for the helper; the started process is kept in PrintProcess. Any exception
	/// makes the result false.
	/// </summary>
	private bool ExternalPrinting (PageFormat pageFormat, int DPI) {
		bool result = true;
		Deb ("External Printing");
		try {
			int height = (int)(11.6929f * DPI);
			int width = (int)(8.26772f * DPI);
			switch (pageFormat) {
			case (PageFormat.A4):
				height = (int)(11.6929f * DPI);
				width = (int)(8.26772f * DPI);
				break;
			case (PageFormat.LETTER):
				height = (int)(10.984252f * DPI);
				width = (int)(8.464567f * DPI);
				break;
			default:
				break;
			}
			// Unity's float Random.Range includes both ends, so after truncation the folder number
			// lies between 10 and 99, giving folder names like sk_42.
			int pref = (int)Random.Range (10f, 99f);
			// Returns a folder named sk_ plus pref; result reports whether that folder passed
			// CheckTempPrintingFolder.
			string dir = GetTempPrintingFolder (pref, true, out result);
			
			string[] paths = new string[0];
			new DirectoryInfo (dir).Create();

			paths = new string[PageCount];
			for (int i = 0; i < PageCount; i++) {
				byte[] PageByteData = GetPNG (i, width, height);
				// Page files carry no extension; the name joins png_name, the folder number and
				// the 0-based page index.
				string path = Path.Combine (dir, png_name + pref.ToString () + i);
				Deb ("path " + path);
				if (File.Exists (path))
					File.Delete (path);
				File.WriteAllBytes (path, PageByteData);
				paths [i] = path;
			}


			Deb ("312");

			// List file format, one entry per line: printer name, page count, then each page file
			// path in page order.
			var lines = new List<string> ();
			lines.Add (PrinterName);
			lines.Add (PageCount.ToString());
			for (int i = 0; i < PageCount; i++)
				lines.Add (paths [i]);
			Deb ("313");
			// WriteAllLines replaces the file contents, so this empty write only creates the file
			// beforehand.
			File.WriteAllBytes (Path.Combine (dir, "111"), new byte[] { });
			File.WriteAllLines (Path.Combine (dir, "111"), lines, System.Text.Encoding.UTF8);
			Deb ("314");
			Deb ("Run skprn ");
			var psi = new ProcessStartInfo ();
			psi.FileName = Path.Combine (Application.streamingAssetsPath, "skprn.exe");
			// The folder is quoted so a path with spaces reaches the helper as one argument.
			psi.Arguments = "\"" + dir + "\" -print";
			PrintProcess = Process.Start (psi);

			Deb ("External Printing - OK\nPrinter - " + PrinterName + "\n");
		} catch (Exception ex1) {
			Deb ("External Printing Exception ex1\nPrinter - " + PrinterName + "\n" + ex1.ToString ());
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Prints through System.Drawing: each PrintPage event calls PrintPageHandler_v2, which draws
	/// the page at the static cursor and asks for more pages until PageCount is reached. Print
	/// returns after all pages are handled. An empty PrinterName keeps the system default printer;
	/// an invalid printer returns false without printing.
	/// </summary>
	private bool InternalPrinting () {
		bool result = true;
		Deb ("Internal Printing");
		try {
			System.Drawing.Printing.PrintDocument PrintDoc = new System.Drawing.Printing.PrintDocument ();
			// информационная строка для печати.
			PrintDoc.DocumentName = "GarneNo Printable Document";
			// устанавливаем метод печати.
			PrintDoc.PrintPage += new PrintPageEventHandler (PrintPageHandler_v2);
			// задаем имя печати, если не задано, печатаем на принтере по умолчанию.
			if (!string.IsNullOrEmpty(PrinterName))
				PrintDoc.PrinterSettings.PrinterName = PrinterName;
			if (PrintDoc.PrinterSettings.IsValid) {
				// непосредственно сама печать.
				PrintDoc.Print ();
			} else
				result = false;
			PrintDoc.Dispose ();
			Deb ("Internal Printing - OK" + "   Printer - " + PrinterName);
		} catch (Exception ex1) {
			Deb ("Internal Printing Exception ex1\nPrinter - " + PrinterName + "\n" + ex1.ToString ());
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Document opened by Print and read by the static GetPNG; null until the first print.
	/// </summary>
	static PDFDocument pdfDoc;



	/// <summary>
	/// Return the byte buffer representation of the page
	/// </summary>
	private static byte[] GetPNG (int PageNumber, int w, int h)
	{
		// Renders the page at w x h, encodes it to PNG and destroys the texture straight away, so
		// only the byte array outlives the call.
		Texture2D PageTexture = pdfDoc.Renderer.RenderPageToTexture(pdfDoc.GetPage(PageNumber), w, h);
		byte[] PageByteData = ImageConversion.EncodeToPNG (PageTexture);
		Destroy(PageTexture);
		return PageByteData;
	}

    /// <summary>
    /// Decodes the PNG into a System.Drawing image and copies it into a new Bitmap, so the result
    /// no longer needs the MemoryStream that the using blocks close.
    /// </summary>
    private static System.Drawing.Image GetImage(int PageNumber, int width, int height)
    {
        System.Drawing.Image result = null;
        using (var msImage = new MemoryStream(GetPNG(PageNumber, width, height)))
        {
            using (var tmpImage = System.Drawing.Image.FromStream(msImage))
                result = new System.Drawing.Bitmap(tmpImage);
        }
        return result;
    }

    /// <summary>
    /// 0-based index of the next page to print; shared by the static page handlers and reset by
    /// Print.
    /// </summary>
    static int cursor = 0;

    /// <summary>
    /// Renders the page at twice the visible clip size, then draws it at the origin under a fixed
    /// 0.484 scale transform; the computed scale is only logged. Advances cursor and asks for more
    /// pages while cursor &lt; PageCount.
    /// </summary>
    private static void PrintPageHandler_v1 (object sender, PrintPageEventArgs e)
    {
        try
        {
            if (PageCount > cursor && cursor >= 0)
            {
                System.Drawing.RectangleF pArea = e.Graphics.VisibleClipBounds;
                System.Drawing.Image img = GetImage(cursor, (int)pArea.Width * 2, (int)pArea.Height * 2);
                float scale = pArea.Width / img.Width;
                Debug.Log("pArea.Width = " + pArea.Width + "   imageToPrint.Width = " + img.Width + "  scale = " + scale);
                e.Graphics.ScaleTransform(0.484F, 0.484F);
                e.Graphics.DrawImage(img, 0, 0);
                e.Graphics.ResetTransform();
	
                cursor++;
                // проверка на количество страниц для печати.
                e.HasMorePages = (cursor < PageCount);
            }
            else
            {
                e.HasMorePages = false;
            }
        }
        catch (Exception ex)
        {
            Deb("Ошибка при печати страницы: " + ex.Message);
        }
        // останавливаем печать, если нет следующей страницы для печати.
    }

    /// <summary>
    /// Renders the page at twice PageBounds and stretches it over the whole page rectangle.
    /// PageBounds is in hundredths of an inch, so an A4 page of about 827 x 1169 gives a 1654 x
    /// 2338 pixel image. An exception is logged and leaves HasMorePages at false, which ends the
    /// job.
    /// </summary>
    private static void PrintPageHandler_v2(object sender, PrintPageEventArgs e)
    {
        try
        {
            if (PageCount > cursor && cursor >= 0)
            {
                System.Drawing.RectangleF pArea = e.PageBounds;
                System.Drawing.Image img = GetImage(cursor, (int)pArea.Width * 2, (int)pArea.Height * 2);
                if (img != null)
                    e.Graphics.DrawImage(img, e.PageBounds);
                
                cursor++;
                // проверка на количество страниц для печати.
                e.HasMorePages = (cursor < PageCount);
            }
            else
            {
                e.HasMorePages = false;
            }
        }
        catch (Exception ex)
        {
            Deb("Ошибка при печати страницы: " + ex.Message);
        }
        // останавливаем печать, если нет следующей страницы для печати.
    }
    /// <summary>
    /// Fits an image from Pngs inside the visible clip area, keeping its aspect ratio, and centers
    /// it. For a 2480 x 3507 image (aspect 0.707) in an 800 x 1100 area (aspect 0.727) the height
    /// limits: 1100 tall, 777.9 wide, 11.05 in from the left. The page count still comes from
    /// PageCount, not Pngs.Length.
    /// </summary>
    private static void PrintFirstPageHandler(object sender, PrintPageEventArgs e)
    {
        try
        {
            if (Pngs != null && Pngs.Length > cursor && cursor >= 0)
            {
                System.Drawing.Image pageImage = Pngs[cursor];
                System.Drawing.RectangleF printArea = e.Graphics.VisibleClipBounds;
                float imageAspect = (float)pageImage.Width / pageImage.Height;
                float areaAspect = printArea.Width / printArea.Height;
                Debug.Log("VisibleClipBounds");
                Debug.Log("Image H = " + pageImage.Height + " Image W = " + pageImage.Width);
                Debug.Log("PArea H = " + printArea.Height + " PArea W = " + printArea.Width);
                Debug.Log("imageAspect = " + imageAspect + "  areaAspect = " + areaAspect);
                Debug.Log("-----------");
                float newWidth;
                float newHeight;
                if (imageAspect > areaAspect)
                {
                    newWidth = printArea.Width;
                    newHeight = newWidth / imageAspect;
                }
                else
                {
                    newHeight = printArea.Height;
                    newWidth = newHeight * imageAspect;
                }
                float pX = printArea.X + (printArea.Width - newWidth) / 2f;
                float pY = printArea.Y + (printArea.Height - newHeight) / 2f;
                e.Graphics.DrawImage(pageImage, pX, pY, newWidth, newHeight);
                cursor++;
                e.HasMorePages = (cursor < PageCount);
            }
            else
            {
                e.HasMorePages = false;
            }
        }
        catch (Exception ex)
        {
            Deb("Ошибка при печати страницы: " + ex.Message);
        }
        // останавливаем печать, если нет следующей страницы для печати.
    }

    static string deb_string = "";

    /// <summary>
    /// Prints the current preview PDF as A4; the 300 DPI only sets the PNG size on the external
    /// path.
    /// </summary>
    public void PrintClick()
    {
        bool R = Print(PageFormat.A4, 300);
        Debug.Log("PrintClick result = " + R);
    }

	/// <summary>
	/// Tries a folder named sk_ plus pref in the system temp folder, then in persistentDataPath,
	/// then in GP.PATHES.PDFs. Returns the last path tried, with result telling whether it passed
	/// CheckTempPrintingFolder; the exit code is not passed on.
	/// </summary>
	string GetTempPrintingFolder (int pref, bool External, out bool result) {
		result = true;
		int exitCode = CHECK_OK;
		string pathName = "sk_" + pref;
		string dir = Path.Combine (Path.GetTempPath(), pathName);

		result = CheckTempPrintingFolder (dir, External, out exitCode);

		if (!result) {
			dir = Path.Combine (Application.persistentDataPath, pathName);
			result = CheckTempPrintingFolder (dir, External, out exitCode);
			if (!result) {
				dir = Path.Combine (GP.PATHES.PDFs, pathName);
				result = CheckTempPrintingFolder (dir, External, out exitCode);
			}
		}
		return dir;
	}

	/// <summary>
	/// Empties or creates the folder, then checks it. For external printing skprn.exe is run with
	/// -check on the folder and must exit with CHECK_OK; on failure the folder is removed.
	/// Otherwise the folder is deleted right after creation, so success only shows it could be
	/// created and removed. exitCode names the failing step.
	/// </summary>
	bool CheckTempPrintingFolder(string path, bool External, out int exitCode) {
		bool result = true;
		exitCode = CHECK_OK;
		DirectoryInfo TD = new DirectoryInfo (path);
		if (TD.Exists) {
			Deb ("TD.Exists");
			try {
				TD.Delete (true);
				TD.Create ();
			} catch (Exception e) {
				result = false;
				exitCode = CHECK_FAULT_1;
				Deb ("CheckTempPrintingFolder er1 \n" + path + "\n" + e.ToString ());
			}
		} else {
			Deb ("TD not Exists");
			try {
				TD.Create ();
			} catch (Exception e) {
				result = false;
				exitCode = CHECK_FAULT_1;
				Deb ("CheckTempPrintingFolder er111 \n" + path + "\n" + e.ToString ());
			}
		}

		if (result) {
			if(External) {
				try {
					Deb ("CheckTempPrintingFolder Run skprn ");
					var psi = new ProcessStartInfo ();
					psi.FileName = Path.Combine (Application.streamingAssetsPath, "skprn.exe");
					psi.Arguments = "\"" + path + "\" -check";
					var Process2 = Process.Start (psi);
					// Waits up to 10 seconds (10000 ms). The loop then re-reads HasExited up to
					// 2002 times with no pause between reads, and setting i to 2003 leaves it on
					// the first success.
					Process2.WaitForExit (10000);
					for (int i = 0; i < 2002;) {
						if (Process2.HasExited) {
							Deb ("skprn has exited");
							if (Process2.ExitCode == CHECK_OK) {
								result = true;
							} else {
								exitCode = Process2.ExitCode;
								Deb ("skprn exit code " + Process2.ExitCode);
								result = false;
							}
						} else {
							Deb ("skprn has NOT exited");
							result = false;
						}
						if (!result)
							i++;
						else
							i = 2003;
					}
					if (!result) {
						try {
							if (TD.Exists)
								TD.Delete (true);
						} catch (Exception e) {
							result = false;
							exitCode = CHECK_FAULT_2;
							Deb ("CheckTempPrintingFolder er2 \n" + path + "\n" + e.ToString ());
						}
					}
				} catch (Exception e) {
					result = false;
					exitCode = CHECK_FAULT_3;
					Deb ("CheckTempPrintingFolder er3 \n" + path + "\n" + e.ToString ());
				}
			} else {
				try {
					TD.Delete (true);
				} catch (Exception) {
					result = false;
					exitCode = CHECK_FAULT_4;
				}
			}
		}
		
		return result;
	}

	/// <summary>
	/// Status codes: CHECK_OK is the exit code the helper must return for a folder check, and
	/// CHECK_FAULT_1 to CHECK_FAULT_4 mark the failing step of CheckTempPrintingFolder.
	/// </summary>
	private const int NO_COMMAND = 200;
	private const int CHECK_OK = 220;
	private const int CHECK_FAULT_SKPRN = 222;
	private const int CHECK_FAULT_1 = 231;
	private const int CHECK_FAULT_2 = 232;
	private const int CHECK_FAULT_3 = 233;
	private const int CHECK_FAULT_4 = 234;
	private const int PRINT_OK = 250;
	private const int PRINT_ERROR1 = 251;
	private const int PRINT_ERROR2 = 252;
	private const int PRINT_ERROR3 = 253;
	private const int PRINT_ERROR4 = 254;
    private void FixedUpdate()
    {
    }

    private bool PrintStart = false;
    private bool PrintFinished = false;

    bool startCheck = false;


    /// <summary>
    /// Hands control back to WindowsManager's previous window, passing 3.
    /// </summary>
    public void CloseClick()
    {
        WM.ShowLastWindow(3);
    }


    /// <summary>
    /// Takes the printer from the dropdown caption, so the dropdown entries must be exact installed
    /// printer names.
    /// </summary>
    public void SetPrinter()
    {
        PrinterName = PrintersDD.captionText.text;
    }


    /// <summary>
    /// Turns the colour toggles into a mode, 1, 2 or 3, checked in that order, and re-exports the
    /// preview only when the mode really changed, so the call from the toggle being switched off
    /// does nothing. Ignored until Start has finished.
    /// </summary>
    public void SetColor()
    {
        int Color = GP.order.pdf.PDF_Color;
        if (startCheck)
        {
            bool Changed = false;
            if (ColorTg.isOn && Color != 1)
            {
                Changed = true;
                Color = 1;
            }
            else if (GrayTg.isOn && Color != 2)
            {
                Changed = true;
                Color = 2;
            }
            else if (BlackTg.isOn && Color != 3)
            {
                Changed = true;
                Color = 3;
            }
            GP.order.pdf.PDF_Color = Color;
            if (Changed) DrawPrintDoc();
        }
    }

    /// <summary>
    /// Moving the active page turns on the matching thumbnail, whose PageChange callback renders
    /// it; page 1 is the lower limit.
    /// </summary>
    public void BackPage()
    {
        if (ActivePage > 1)
        {
            ActivePage--;
            PreviewToggle[ActivePage - 1].isOn = true;
        }
    }

    /// <summary>
    /// Same as BackPage in the other direction; PageCount is the upper limit.
    /// </summary>
    public void NextPage()
    {
        if (ActivePage < PageCount)
        {
            ActivePage++;
            PreviewToggle[ActivePage - 1].isOn = true;
        }
    }

    /// <summary>
    /// Accepts a typed page from 1 to PageCount and selects its thumbnail; any other text,
    /// including non-numbers, is replaced by the current page number.
    /// </summary>
    public void ChangeInputField()
    {
        int value = 0;
        if (int.TryParse(PageNumberIF.text, out value))
        {
            if (value >= 1 && value <= PageCount)
            {
                ActivePage = value;
                PreviewToggle[ActivePage - 1].isOn = true;
            }
            else PageNumberIF.text = ActivePage.ToString();
        }
        else PageNumberIF.text = ActivePage.ToString();
    }

    /// <summary>
    /// Zoom grows by 0.1 with no upper limit and is applied as the content's scale.
    /// </summary>
    public void ZoomUp()
    {
        zoom += 0.1f;
        PageViewContent.GetComponent<RectTransform>().localScale = new Vector3(zoom, zoom, 1f);
    }
    /// <summary>
    /// Shrinks only while zoom - 0.4 &gt; 0, so starting from 1 the smallest value reached is about
    /// 0.4.
    /// </summary>
    public void ZoomDown()
    {
        if (zoom - 0.4f > 0f)
        {
            zoom -= 0.1f;
            PageViewContent.GetComponent<RectTransform>().localScale = new Vector3(zoom, zoom, 1f);
        }
    }

    /// <summary>
    /// Copies toggle states into the section flags, re-applies the parent and child rule for the
    /// edging toggles, and when any flag changed writes all flags to GP.order.pdf and rebuilds the
    /// preview. Ignored until Start has finished.
    /// </summary>
    public void ChangePages()
    {
		if (startCheck) {
			bool changed = false;
			if (OrderTg.isOn != drawOrder) {
				changed = true;
				drawOrder = OrderTg.isOn;
			}
			if (PartsTg.isOn != drawParts) {
				changed = true;
				drawParts = PartsTg.isOn;
			}
			if (EdgesTg.isOn != drawPartsEdging) {
				changed = true;
				drawPartsEdging = EdgesTg.isOn;
			}
			if (CutsTg.isOn != drawCutLayouts) {
				changed = true;
				drawCutLayouts = CutsTg.isOn;
			}
			if (CutsEdgesTg.isOn != drawLayoutEdging) {
				changed = true;
				drawLayoutEdging = CutsEdgesTg.isOn;
			}

			if (PartsTg.isOn) {
				EdgesTg.interactable = true;
				EdgesTg.isOn = drawPartsEdging;
			} else {
				EdgesTg.interactable = false;
				EdgesTg.isOn = false;
			}

			if (CutsTg.isOn) {
				CutsEdgesTg.interactable = true;
				CutsEdgesTg.isOn = drawLayoutEdging;
			} else {
				CutsEdgesTg.interactable = false;
				CutsEdgesTg.isOn = false;
			}

			if (changed) {
				GP.order.pdf.Results_Page = drawOrder;
				GP.order.pdf.Parts_List = drawParts;
				GP.order.pdf.Parts_List_Edging = drawPartsEdging;
				GP.order.pdf.Parts_List_Grooves = drawPartsEdging;
				GP.order.pdf.Cutting_Layouts = drawCutLayouts;
				GP.order.pdf.Cutting_Layouts_Edging = drawLayoutEdging;
				GP.order.pdf.Cutting_Layouts_Grooves = drawLayoutEdging;

				DrawPrintDoc ();
			}
		}
    }


	/// <summary>
	/// Saves each section flag as 1 or 0 and the colour mode, storing 3 for any value outside 1 to
	/// 3; Start reads the same keys.
	/// </summary>
	void OnDestroy () {
		if (drawOrder)
			PlayerPrefs.SetInt ("print_order", 1);
		else
			PlayerPrefs.SetInt ("print_order", 0);
		if (drawParts)
			PlayerPrefs.SetInt ("print_parts", 1);
		else
			PlayerPrefs.SetInt ("print_parts", 0);
		if (drawPartsEdging)
			PlayerPrefs.SetInt ("print_p_edge", 1);
		else
			PlayerPrefs.SetInt ("print_p_edge", 0);
		if (drawCutLayouts)
			PlayerPrefs.SetInt ("print_layouts", 1);
		else
			PlayerPrefs.SetInt ("print_layouts", 0);
		if (drawLayoutEdging)
			PlayerPrefs.SetInt ("print_l_edge", 1);
		else
			PlayerPrefs.SetInt ("print_l_edge", 0);
		
		int color = GP.order.pdf.PDF_Color;
		if (color == 1 || color == 2 || color == 3)
			PlayerPrefs.SetInt ("print_color", color);
		else
			PlayerPrefs.SetInt ("print_color", 3);
	}

	/// <summary>
	/// Stores the external printing choice in GP.order; ignored until Start has finished, so
	/// setting the toggle in Start does not write it back.
	/// </summary>
	public void ExtPrintingClick () {
		if (startCheck)
			GP.order.PRINTING_EXTERNAL = ExtPrinting.isOn;
	}

	/// <summary>
	/// Static so the static page handlers can log through it.
	/// </summary>
	static void Deb (string str) {
		Debug.Log (str);
	}
}
