/*
 * Runs a manual cutting-layout editor. The user picks a sheet or a used stock piece from a column
 * of preview thumbnails and sees its placed parts and free rectangles scaled into ESContainer.
 * From there the user can place unplaced parts into free rectangles, rotate parts, merge
 * neighbouring free rectangles, and add or delete sheets and stock copies. All layout state lives
 * in the shared Order (GP.order, also held as o): Parts with one Coords entry per copy, Snips as
 * stock types with nCutted copies each, and NSnips as free rectangles tagged with list and nlist.
 * ActiveSheet picks the view (positive sheet numbers from 1, negative ordinals over all cut stock
 * copies), and most edits finish in DrawActiveSheet, which rebuilds the panel, the unplaced-parts
 * list and the active thumbnail.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// Several methods find the children of a freshly instantiated prefab by placeholder names through
/// GameObject.Find and rename them at once. A placeholder left unrenamed could be matched by a
/// later lookup instead of the new instance's child.
/// </summary>
public class EditorWindowScript : MonoBehaviour {

[SerializeField] private Text Header,ActiveSheetText,FirstSheetText,LastSheetText,SheetsToggleText,SnipsToggleText,NotPlasedText,EditorText;
[SerializeField] private Toggle SheetsToggle,SnipsToggle,ColorToggle,GrayToggle,BWToggle,LCutToggle,WCutToggle;
[SerializeField] private GameObject ESScroll,ESContainer,EPScroll,EPContainer,SheetPrefab,PartPrefab,SnipPrefab,NPPartPrefab,SSPrefab;
[SerializeField] private Button RotateButton,CombineButton,AddListButton,AddSnipButton;
[SerializeField] private Sprite RotateSprite;
/// <summary>
/// CombineButtonClick reads the two free-rectangle views through SnipEditScript.IS, and RotatePart
/// reads the part view through PartEditScript Id and Co. These values link the views back to NSnips
/// and Parts.
/// </summary>
public GameObject SnipFirstView, SnipSecondView,SelectedPartView;

[SerializeField] private GameObject PV_Scroll,PV_Content,PV_Prefab;
[SerializeField] private GameObject Sh_Sn_T_Prefab;
    
//перменные рабочего стола (Список листов/кусков)
public int ActiveSnipID = -1; public int ActiveSnip_NList = -1;
/// <summary>
/// Remembers the last sheet shown while the stock view is active, so SheetsSnips can return to it.
/// It starts at sheet 1.
/// </summary>
private int _SavedActiveSheet = 1;
/// <summary>
/// _SavedActiveSnip keeps the negative stock ordinal last shown, or -1 (the first stock copy) when
/// a sheet was shown. The ID and NLIST pair are restored into ActiveSnipID and ActiveSnip_NList
/// together with it.
/// </summary>
private int _SavedActiveSnip = -1; private int _SavedActiveSnipID = -1; private int _SavedActiveSnip_NLIST = -1;   
/// <summary>
/// PlacePartToSnip and RotatePart read this to decide which of two leftover rectangles gets the
/// full span after a cut. OnChangeCut sets it from the LCut and WCut toggles.
/// </summary>
public bool Cut = true;//false-по вертикали,true-по горизонтали
public int ll = 20;
public int lw = 20;
    
    
//переменные для функционирования 
public bool SFlag = true;
/// <summary>
/// Negative values are -N, where N counts cut stock copies across all stock types in Snips order;
/// GetIndexesForSnip turns N into a stock index and copy number. Zero means nothing is chosen, and
/// DrawActiveSheet does nothing for it.
/// </summary>
public int ActiveSheet;// 1 -это первый лист
/// <summary>
/// ScK converts internal units to editor pixels and is refreshed by GetScK. zoom is the extra
/// uniform scale the zoom buttons apply to ESContainer.
/// </summary>
float ScK, zoom=1f;
float r,r2; //переменные для округления
/// <summary>
/// The panel currently holding the drawn sheet or stock piece. DrawActiveSnips adds free rectangles
/// to it without rebuilding it.
/// </summary>
GameObject List=null;
/// <summary>
/// Number of free-rectangle views, named snip1 to snipN, on the current panel. DrawActiveSnips and
/// HighLigthsSnips walk these names.
/// </summary>
public int DrawedSnips = 0;
/// <summary>
/// Container size recorded by the last GetScK call. Update compares the live size against it to
/// notice a resize.
/// </summary>
float screenWidth, screenHeight;
/// <summary>
/// Start forces values outside 1 to 3 to 3 and writes the result back to the order.
/// </summary>
int _Color=1;//1-цветной; 2-полутон; 3-черно-белый
/// <summary>
/// Visibility flags for the thumbnail sections, flipped by the section header toggles.
/// </summary>
bool ShowSheets = true;
bool ShowSnips = true;
/// <summary>
/// False while previews are being rebuilt. Thumbnail listeners, ReDrawPreview, ColorChange and
/// Draw_NotPlasedParts test it, so toggles switched on during construction do not start any
/// drawing.
/// </summary>
bool startCheck = false;

/// <summary>
/// Header captions for the two preview sections; Localization replaces them from the language
/// table.
/// </summary>
string Lng_Sheets = "Sheets";
string Lng_Snips = "Stocks";
/// <summary>
/// Localized caption for the unplaced-parts counter; Draw_NotPlasedParts appends the count after a
/// dash.
/// </summary>
string NP_Lng = "";

GlobalParameters GP;
WindowsManager WM;

/// <summary>
/// Per-sheet layouts filled by Sk_Utils.GetCheckedSheets: parts and free rectangles for each sheet
/// index. CheckedQty gives the count shown at the end of each label.
/// </summary>
List<List<OldModel.ChPart>> CheckedParts;
List<List<OldModel.ChPart>> CheckedSnips;
/// <summary>
/// Filled by Sk_Utils.GetCheckedSnips. SnipsIDs[k] is a stock index, and SnipsQty[k], SnipsParts[k]
/// and SnipsSnips[k] hold one entry per layout of that stock type.
/// </summary>
List<int> SnipsIDs;
List<List<int>> SnipsQty;
List<List<List<OldModel.ChPart>>> SnipsParts;
List<List<List<OldModel.ChPart>>> SnipsSnips;
List<int> CheckedQty;
Order o;
/// <summary>
/// Pixels per internal unit for thumbnails, derived from the sheet size through
/// Sk_Utils.Get_PV_ScK.
/// </summary>
float PV_ScK;

/// <summary>
/// Thumbnail rows in creation order. Index N-1 belongs to sheet N or to stock ordinal N, which is
/// how ReDrawPreview, DeletePV and the selection code find a thumbnail.
/// </summary>
List<GameObject> SnipsPV;
List<GameObject> SheetsPV;
    
Color grey;
GameObject GI;
/// <summary>
/// Set by SheetsSnips or by a container resize. Update performs the redraw on the next frame and
/// clears the flag.
/// </summary>
bool reDraw = false;
    
	/// <summary>
	/// Resolves the starting view in order. First comes the saved ActiveEditSheet, which CheckOrder
	/// resets to 0 when the order changed. A stock view then looks up its stock index and copy. A
	/// view of 0 becomes sheet 1, else the first cut stock copy, else a newly created sheet 1.
	/// Display toggles are set while startCheck is still false, previews are built, and the active
	/// thumbnail is switched on; its listener draws the editor.
	/// </summary>
	void Start () {
        // GI carries the shared components; GlobalParameters supplies the order and the language
        // table.
        GI = GameObject.Find("GI");
        GP=GI.GetComponent<GlobalParameters>();        
        WM = GI.GetComponent<WindowsManager>();
		o=GP.order;
		name="EditorWindow";
        Localization();
        grey=new Color(50f,50f,50f,255);
        
        ActiveSheet = o.parameters.ActiveEditSheet;
        Debug.Log("EDITOR START AS = "+ActiveSheet+" SheetsCount "+o.SheetCount+" o.UsedSnipsCount = "+o.UsedSnipsCount);
        // Must run before the branch below. When parts, stocks or parameters changed, it clears
        // the cutting results and forces ActiveSheet to 0, so the saved view is dropped.
        CheckOrder();
            if (ActiveSheet < 0) {
                // For example, ActiveSheet -3 looks up the third cut stock copy counted over all
                // stock types.
                Vector2 Ind = GetIndexesForSnip(ActiveSheet * -1);
                ActiveSnipID = (int)Ind.x; ActiveSnip_NList = (int)Ind.y;
            }
            else if (ActiveSheet == 0) {
                // With nothing chosen, sheets take priority over stock copies.
                if (o.SheetCount > 0) ActiveSheet = 1;
                else if (o.UsedSnipsCount > 0)
                    for (int d = 0; d < o.Snips.Count; d++) {
                        // Only reached when stock copies exist. The first type with a cut copy
                        // ends the loop by pushing d past the end, and the view is set to -1, the
                        // first copy overall, whichever type matched.
                        if (o.Snips[d].nCutted > 0) {
                            ActiveSheet = -1;
                            Vector2 Ind = GetIndexesForSnip(ActiveSheet * -1);
                            ActiveSnipID = (int)Ind.x; ActiveSnip_NList = (int)Ind.y;
                            d = o.Snips.Count;
                        }
                    }
                else if (o.SheetCount == 0 && o.UsedSnipsCount == 0) {
                    // An order with neither sheets nor stock copies gets one sheet with a single
                    // free rectangle, so there is something to show.
                    ActiveSheet = 1;
                    AddList(1, true);
                }
            }
        //загрузка параметров отображения
        _Color = o.parameters.View_Color;
        //
        switch (_Color){
	        case 1:
		        ColorToggle.isOn=true;
		        break;
            case 2:
                GrayToggle.isOn = true;
                break;
            case 3:
                BWToggle.isOn = true;
                break;
            default:
                // Unknown View_Color values fall back to black-and-white, and the corrected value
                // is stored in the order.
                BWToggle.isOn = true;
                o.parameters.View_Color = 3;
                _Color = o.parameters.View_Color;
                break;
        }
        // EditCutDirection true switches on the WCut toggle and false the LCut toggle; OnChangeCut
        // reads them back into Cut.
        Cut=o.parameters.EditCutDirection;
        if (Cut) WCutToggle.isOn=true;
        else LCutToggle.isOn=true;
        
        //preview
        SheetsPV = new List<GameObject>();
        SnipsPV = new List<GameObject>();
        DrawPreviews();
        startCheck = true;//на этом отпускаем блокировку true
        Debug.Log("EDITOR START2 AS = " + ActiveSheet + "  NS " + o.NSnips.Count);
        // Switching the thumbnail on runs its PreparePV listener, which now sees startCheck true
        // and draws the editor. ActiveSheet must index an existing thumbnail here.
        if (ActiveSheet > 0){
             
            SheetsPV[ActiveSheet - 1].GetComponent<Toggle>().isOn = true;
        }
        else if (ActiveSheet < 0){
            // Stock ordinal N maps to SnipsPV[N-1]; for example, view -2 selects the second stock
            // thumbnail.
            SnipsPV[-ActiveSheet - 1].GetComponent<Toggle>().isOn = true;
        }
	}
	//Проверяем и при необходимости обновляем параметры ордера
	bool CheckOrder(){
        bool Check = true;
        if (GP.order.ChangeParameters || GP.order.ChangeParts || GP.order.ChangeSnips) {
            Sk_Utils.ClearCuttingInfo(o);
            GP.order.ChangeParameters=false;
		    GP.order.ChangeParts=false;
		    GP.order.ChangeSnips=false;
            ActiveSheet = 0;// весь карточный домик сбрасывается
            Check = false;
        }        
        return (Check);
	}
    
    /// <summary>
    /// Rebuilds the whole thumbnail column from Sk_Utils' grouped layouts. A stock section (header
    /// plus one thumbnail per used layout) comes first when stock copies are in use, then the sheet
    /// section, whose header appears only when both kinds exist. startCheck is held false
    /// throughout, so thumbnails created here do not draw the editor. Each PV list is cleared
    /// before its section is refilled, which keeps list index and view number aligned.
    /// </summary>
    private void DrawPreviews(){
        Debug.Log("DrawPreviews");
        startCheck = false;
        // DestroyImmediate detaches each child at once, so removing index 0 n times empties the
        // content. A deferred Destroy would leave the count and index 0 unchanged until the frame
        // ends.
        int n = PV_Content.transform.childCount;
        for (int j = 0; j < n; j++) {
            DestroyImmediate(PV_Content.transform.GetChild(0).gameObject);
        }       
        
        PV_ScK = Sk_Utils.Get_PV_ScK(GP.order.parameters.ListLength_U,GP.order.parameters.ListWidth_U);
        
        //Режим Снипы
        if (GP.order.Snips.Count > 0 && GP.order.UsedSnipsCount > 0){
            Debug.Log("Dr PV Snips" );
            // Fills SnipsIDs, SnipsQty, SnipsParts and SnipsSnips, grouped by stock type.
            Sk_Utils.GetCheckedSnips(o, false, out SnipsIDs,out SnipsQty,out SnipsParts,out SnipsSnips);
            Debug.Log("11");
            // This local hides the ShowSnips field. The header listener below captures and flips
            // the local, leaving the field as it is.
            bool ShowSnips = true;
            SnipsPV.Clear();
            // The section header is a row from Sh_Sn_T_Prefab whose Toggle serves as a show/hide
            // switch.
            GameObject Snips_T= Instantiate(Sh_Sn_T_Prefab);
            Snips_T.transform.SetParent(PV_Content.transform, false);
            Snips_T.GetComponentInChildren<Text>().text = Lng_Snips;
            Debug.Log("1");
            // Each click flips visibility of every stock thumbnail, whatever value the toggle now
            // has.
            Snips_T.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool a)
            {
                ShowSnips = !ShowSnips;
                for (int i=0;i< SnipsPV.Count;i++){
                    SnipsPV[i].SetActive(ShowSnips);
                }                
            });
            // len numbers the stock thumbnails across all stock types and becomes their negative
            // view number through PreparePV. Clicking thumbnail len shows view -len, which
            // GetIndexesForSnip resolves by counting cut copies in Snips order.
            int Id; int len = 0;            
            Debug.Log("2");
            for (int k = 0; k < SnipsParts.Count; k++){
                Id = SnipsIDs[k];            
                // Nl counts the layouts with a positive quantity, and the loop below draws the
                // first Nl entries of this stock type.
                int Nl = 0; //счетчик количества используемых снипов                
                for (int i=0;i<SnipsQty[k].Count;i++){
                    if (SnipsQty[k][i] > 0) Nl++; 
                }               
                for (int i=0;i<Nl;i++){
                    len++; //порядковый номер строки в превью
                    float Sq;
                    // The label reads stock number (1-based), the stored _length and _width
                    // strings, and the quantity. For example, stock index 2 sized 1200 by 800 with
                    // quantity 1 gives "3. 1200X800 - 1".
                    DrawSheetSnipPreview(false,
                        o.Snips[Id].Length_U,o.Snips[Id].Width_U,
                        SnipsParts[k][i],SnipsSnips[k][i],len,
                        (Id + 1) + ". " + o.Snips[Id]._length + "X" + o.Snips[Id]._width + " - " + SnipsQty[k][i],out Sq);
                }                
            }
            Debug.Log("Dr PV Snips END");
        }
        //Режим Листы        
        if (GP.order.SheetCount>0){
            // Returns parts, free rectangles and a quantity for each sheet index.
            Sk_Utils.GetCheckedSheets(o,false,out CheckedQty,out CheckedParts,out CheckedSnips);
            SheetsPV.Clear();
            // A sheet header appears only when the stock section exists too, so an order with
            // sheets only shows plain thumbnails.
            if (GP.order.UsedSnipsCount > 0){
                GameObject Sheets_T= Instantiate(Sh_Sn_T_Prefab);
                Sheets_T.transform.SetParent(PV_Content.transform, false);
                Sheets_T.GetComponentInChildren<Text>().text = Lng_Sheets;            
                Sheets_T.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool a)
                {
                    ShowSheets = !ShowSheets;
                    for (int i=0;i< SheetsPV.Count;i++){
                        SheetsPV[i].SetActive(ShowSheets);
                    }                
                });
             }           
            
            // Sheet i+1 is drawn into thumbnail i, which keeps SheetsPV[N-1] aligned with sheet N.
            for (int i=0;i<CheckedParts.Count;i++){
                float Sq;
                DrawSheetSnipPreview(true,
                    o.parameters.ListLength_U,o.parameters.ListWidth_U,
                    CheckedParts[i],CheckedSnips[i],i+1,
                    (i+1) + ". " + o.parameters.ListLength_U+"X" + o.parameters.ListWidth_U + " - " + CheckedQty[i],out Sq);
            }
        }
        startCheck = true;//на этом отпускаем блокировку
        Debug.Log("DrawPreviews END");
    }
    
    /// <summary>
    /// Creates one thumbnail row under PV_Content and registers it in SheetsPV or SnipsPV. Its
    /// toggle turns the label white when selected and black when not. Once startCheck is true,
    /// selecting it makes it the active view: list for a sheet and -list for a stock copy. All rows
    /// share PV_Scroll's ToggleGroup. Returns the Image of child 1, sized to the scaled piece, for
    /// the caller to paint.
    /// </summary>
    private Image PreparePV(bool isSheet, float LL,float LW, int list, string name){
        GameObject PV = Instantiate(PV_Prefab);
        PV.name = "pvlist" + name;        
        Toggle NLToggle = PV.GetComponent<Toggle>();
        NLToggle.group = PV_Scroll.GetComponent<ToggleGroup>();
        if (isSheet) {
            SheetsPV.Add(PV);
            NLToggle.onValueChanged.AddListener(delegate (bool a)
            {
                if (NLToggle.isOn){
                    NLToggle.gameObject.GetComponentInChildren<Text>().color = Color.white;
                }else NLToggle.gameObject.GetComponentInChildren<Text>().color = Color.black;
            
                // Listeners also fire during construction, hence the startCheck test before
                // switching views.
                if (startCheck && NLToggle.isOn){
                    ActiveSheet = list;
                    DrawActiveSheet(list);
                }      
            }); 
        }
        else{
            SnipsPV.Add(PV);
            NLToggle.onValueChanged.AddListener(delegate (bool a)
            {
                if (NLToggle.isOn){
                    NLToggle.gameObject.GetComponentInChildren<Text>().color = Color.white;
                }else NLToggle.gameObject.GetComponentInChildren<Text>().color = Color.black;
            
                if (startCheck && NLToggle.isOn){
                    ActiveSheet = -list;
                    DrawActiveSheet(-list);
                }      
            }); 
        }                
        PV.transform.SetParent(PV_Content.transform, false);        
        PV.GetComponentInChildren<Text>().text = name;
        // Child 1 of the preview prefab is the drawing surface.
        Image Mask = PV.transform.GetChild(1).GetComponent<Image>();
        // Symmetric about the anchor horizontally and 5 px below the row top. With LL 2800, LW
        // 2070 and PV_ScK 0.05, the surface spans x -70 to 70 and y -108.5 to -5, that is 140 by
        // 103.5 px.
        Mask.gameObject.GetComponent<RectTransform>().offsetMax=new Vector2(LL*PV_ScK/2,-5);
        Mask.gameObject.GetComponent<RectTransform>().offsetMin=new Vector2(-LL*PV_ScK/2,-LW*PV_ScK-5);                
        
        return Mask;
    } 
    
    /// <summary>
    /// Paints one thumbnail. An RGB24 texture the size of the surface rect (truncated to whole
    /// pixels) gets filled part rectangles, then free-rectangle outlines, then a one-pixel gray
    /// border. It is then wrapped into a sprite with its pivot at the bottom-left. Sq returns the
    /// summed L*W of the given parts, in stored units.
    /// </summary>
    private void DrawSheetSnipPreview(bool isSheet,float LL,float LW,List<OldModel.ChPart> chParts,List<OldModel.ChPart> chSnips,int list, string name,out float Sq){
        Sq = 0;
        Image Mask = PreparePV(isSheet,LL,LW,list,name);                    
                    
        int W = (int)Mask.GetComponent<RectTransform>().rect.width;
        int H = (int)Mask.GetComponent<RectTransform>().rect.height;
        Texture2D Ivp = new Texture2D(W, H, TextureFormat.RGB24, false);                    
        for (int i = 0; i < chParts.Count; i++)
        { 
            DrawPVChPart(GP.order,chParts[i],Ivp);
            Sq = Sq + (chParts[i].L * chParts[i].W);
        }
                    
        for (int i = 0; i < chSnips.Count; i++)
        {
            DrawPVChSnip(GP.order,chSnips[i],Ivp);
        }               
        //frame
        for (int i = 0; i < Ivp.width; i++) {
            Ivp.SetPixel(i, 0, Color.gray);
            Ivp.SetPixel(i, Ivp.height - 1, Color.gray);
        }
        for (int j = 0; j < Ivp.height; j++) {
            Ivp.SetPixel(0, j, Color.gray);
            Ivp.SetPixel(Ivp.width - 1, j, Color.gray);
        }
        //        
        Ivp.Apply();
        Mask.sprite = Sprite.Create(Ivp , new Rect(0, 0, Ivp.width, Ivp.height), new Vector2(0, 0));        
    }
                
    /// <summary>
    /// Converts one placed part into a pixel rectangle on a preview texture and paints it in the
    /// part's color with a gray outline. Texture rows count upward, so the StartPoint corner
    /// decides the mapping: 1 measures from the top-left, 2 from the bottom-left, 3 from the
    /// top-right and 4 from the bottom-right. Width and height swap when the copy is turned.
    /// </summary>
    private void DrawPVChPart(Order o,OldModel.ChPart P,Texture2D tx)
    {   
        int CW = tx.width;
        int CH = tx.height;
        float px = P.X;
        float py = P.Y;
        float pw,ph;
        Color color=o.Parts[P.iD].color;
        if (P.isTurn){
            pw = P.W;
            ph = P.L;
        }else{
            pw = P.L;
            ph = P.W;
        }
        int xs,ys;
        int xe,ye;
        // These truncated top-left values stay in effect when StartPoint is outside 1 to 4.
        xs=(int)(px * PV_ScK);
        ys=(int)(CH - py * PV_ScK);
        xe=(int)(px * PV_ScK + pw * PV_ScK);
        ye=(int)(CH - py * PV_ScK - ph * PV_ScK);
        int Start = GP.order.parameters.StartPoint;
        
        // Example for StartPoint 1 with PV_ScK 0.05 and CH 103: a 600 by 400 part at X 100, Y 200
        // gives xs 5, ys 93, xe 35, ye 73.
        switch (Start){
            case 1:
                xs=Mathf.RoundToInt(px * PV_ScK);
                ys=Mathf.RoundToInt(CH - py * PV_ScK);
                xe=Mathf.RoundToInt(px * PV_ScK + pw * PV_ScK);
                ye=Mathf.RoundToInt(CH - py * PV_ScK - ph * PV_ScK);
                break;
            case 2:
                xs=Mathf.RoundToInt(px * PV_ScK);
                ys=Mathf.RoundToInt(py * PV_ScK + ph * PV_ScK);
                xe=Mathf.RoundToInt(px * PV_ScK + pw * PV_ScK);
                ye=Mathf.RoundToInt(py * PV_ScK);            
                break;
            case 3:
                xs=Mathf.RoundToInt(CW - px * PV_ScK - pw * PV_ScK);
                ys=Mathf.RoundToInt(CH - py * PV_ScK);
                xe=Mathf.RoundToInt(CW - px * PV_ScK);
                ye=Mathf.RoundToInt(CH - py * PV_ScK - ph * PV_ScK);
                break;
            case 4:    
                xs=Mathf.RoundToInt(CW - px * PV_ScK - pw * PV_ScK);
                ys=Mathf.RoundToInt(py * PV_ScK + ph * PV_ScK);
                xe=Mathf.RoundToInt(CW - px * PV_ScK);
                ye=Mathf.RoundToInt(py * PV_ScK);                            
                break;
        }        
        
        
                
        // The fill covers columns xs to xe-1 and rows ys down to ye+1. The outline loops below
        // include xe and ye, so the border lies on the rectangle's outer pixels, for example
        // columns 5 and 35 around a fill of 5 to 34.
        for (int i = xs; i < xe; i++)
        {
            for (int j = ys; j > ye; j--)
            {
                tx.SetPixel(i,j,color);
            }
        }
        for (int i = xs; i <= xe; i++)
        {
            tx.SetPixel(i, ys, Color.gray);
            tx.SetPixel(i, ye, Color.gray);
        }
        for (int j = ys; j >= ye; j--)
        {
            tx.SetPixel(xs,j , Color.gray);
            tx.SetPixel(xe,j , Color.gray);
        }      
        
        // Apply uploads the pixels after each rectangle; the callers apply again once the border
        // is drawn.
        tx.Apply();
    }
    
    /// <summary>
    /// Outlines one free rectangle on a preview texture, using the same corner mapping as
    /// DrawPVChPart but with no fill and no rotation, since free rectangles carry no turn flag. For
    /// StartPoints 3 and 4 the coordinates are truncated by a cast, whereas 1 and 2 round them.
    /// </summary>
    private void DrawPVChSnip(Order o,OldModel.ChPart P,Texture2D tx)
    {   
        int CW = tx.width;
        int CH = tx.height;
        float px = P.X;
        float py = P.Y;
        float pw = P.L;
        float ph = P.W;
        int xs,ys;
        int xe,ye;
        xs=(int)(px * PV_ScK);
        ys=(int)(CH - py * PV_ScK);
        xe=(int)(px * PV_ScK + pw * PV_ScK);
        ye=(int)(CH - py * PV_ScK - ph * PV_ScK);
        int Start = GP.order.parameters.StartPoint;
        
        switch (Start){
            case 1:
                xs=Mathf.RoundToInt(px * PV_ScK);
                ys=Mathf.RoundToInt(CH - py * PV_ScK);
                xe=Mathf.RoundToInt(px * PV_ScK + pw * PV_ScK);
                ye=Mathf.RoundToInt(CH - py * PV_ScK - ph * PV_ScK);
                break;
            case 2:
                xs=Mathf.RoundToInt(px * PV_ScK);
                ys=Mathf.RoundToInt(py * PV_ScK + ph * PV_ScK);
                xe=Mathf.RoundToInt(px * PV_ScK + pw * PV_ScK);
                ye=Mathf.RoundToInt(py * PV_ScK);            
                break;
            case 3:
                xs=(int)(CW - px * PV_ScK - pw * PV_ScK);
                ys=(int)(CH - py * PV_ScK);
                xe=(int)(CW - px * PV_ScK);
                ye=(int)(CH - py * PV_ScK - ph * PV_ScK);
                break;
            case 4:    
                xs=(int)(CW - px * PV_ScK - pw * PV_ScK);
                ys=(int)(py * PV_ScK + ph * PV_ScK);
                xe=(int)(CW - px * PV_ScK);
                ye=(int)(py * PV_ScK);                            
                break;
        }        
        
        for (int i = xs; i <= xe; i++)
        {
            tx.SetPixel(i, ys, Color.gray);
            tx.SetPixel(i, ye, Color.gray);
        }
        for (int j = ys; j >= ye; j--)
        {
            tx.SetPixel(xs,j , Color.gray);
            tx.SetPixel(xe,j , Color.gray);
        }      
        
        tx.Apply();
    }
    
    
    /// <summary>
    /// Repaints only the active thumbnail, straight from the order's NSnips and Parts Coords rather
    /// than from Sk_Utils' grouped layouts, so edits made in this window show up. Free-rectangle
    /// outlines go first, parts on top, then the border. The texture takes its size from the
    /// thumbnail's current sprite. Nothing happens while startCheck is false or AS is 0.
    /// </summary>
    private void ReDrawPreview(int AS)
    {
        Debug.Log("ReDraw PV AS = " + AS);
        if (startCheck) {
            //Лист
            if (AS > 0)
            {
                // SheetsPV[AS-1] must exist; for example, sheet 3 uses the third sheet thumbnail.
                Image Mask = SheetsPV[AS - 1].transform.GetChild(1).GetComponent<Image>();
                Texture2D Ivp = new Texture2D(Mask.sprite.texture.width, Mask.sprite.texture.height, TextureFormat.RGB24, false);

                //Разметка снипов
                for (int i = 0; i < GP.order.NSnips.Count; i++)
                {

                    // Sheet rectangles are matched by list alone, since AddList creates them with
                    // nlist -1.
                    if (GP.order.NSnips[i].list == AS)
                    {
                        OldModel.ChPart P = new OldModel.ChPart();
                        P.iD = i;
                        P.L = o.NSnips[i].Length_U;
                        P.W = o.NSnips[i].Width_U;
                        P.X = o.NSnips[i].X;
                        P.Y = o.NSnips[i].Y;
                        P.list = o.NSnips[i].list;
                        P.nlist = o.NSnips[i].nlist;
                        DrawPVChSnip(o, P, Ivp);
                    }
                }
                //Разметка деталей
                for (int i = 0; i < GP.order.Parts.Count; i++)
                {
                    // Coords holds one entry per copy, so each copy of a part on this sheet
                    // becomes its own rectangle, and co records which copy it is.
                    for (int j = 0; j < GP.order.Parts[i].Amount; j++)
                    {
                        if (GP.order.Parts[i].Coords[j].list == AS)
                        {
                            OldModel.ChPart P = new OldModel.ChPart();
                            P.iD = i;
                            P.L = o.Parts[i].Length_U;
                            P.W = o.Parts[i].Width_U;
                            P.co = j;
                            P.X = o.Parts[i].Coords[j].X;
                            P.Y = o.Parts[i].Coords[j].Y;
                            P.list = o.Parts[i].Coords[j].list;
                            P.nlist = o.Parts[i].Coords[j].nlist;
                            P.isTurn = o.Parts[i].Coords[j].isTurn;

                            DrawPVChPart(o, P, Ivp);
                        }
                    }
                }
                //frame
                for (int i = 0; i < Ivp.width; i++)
                {
                    Ivp.SetPixel(i, 0, Color.gray);
                    Ivp.SetPixel(i, Ivp.height - 1, Color.gray);
                }

                for (int j = 0; j < Ivp.height; j++)
                {
                    Ivp.SetPixel(0, j, Color.gray);
                    Ivp.SetPixel(Ivp.width - 1, j, Color.gray);
                }
                //
                Ivp.Apply();
                Mask.sprite = Sprite.Create(Ivp, new Rect(0, 0, Ivp.width, Ivp.height), new Vector2(0, 0));

            }
            //Снип
            else if (AS < 0)
            {
                Image Mask = SnipsPV[-AS - 1].transform.GetChild(1).GetComponent<Image>();
                Texture2D Ivp = new Texture2D(Mask.sprite.texture.width, Mask.sprite.texture.height, TextureFormat.RGB24, false);
                // Stock view -AS resolves to stock index id and copy number ni.
                Vector2 ind = GetIndexesForSnip(-AS);

                int id = (int)ind.x;
                int ni = (int)ind.y;
                //Разметка снипов
                for (int i = 0; i < GP.order.NSnips.Count; i++)
                {

                    // Stock items store list as -id-2, so list*-1-2 recovers id: list -2 is stock
                    // 0 and list -5 is stock 3. Positive sheet numbers and the -1 set on reset
                    // copies decode to negative values, which do not match a valid stock index.
                    if (o.NSnips[i].list * -1 - 2 == id && o.NSnips[i].nlist == ni)
                    {
                        OldModel.ChPart P = new OldModel.ChPart();
                        P.iD = i;
                        P.L = o.NSnips[i].Length_U;
                        P.W = o.NSnips[i].Width_U;
                        P.X = o.NSnips[i].X;
                        P.Y = o.NSnips[i].Y;
                        P.list = o.NSnips[i].list;
                        P.nlist = o.NSnips[i].nlist;
                        DrawPVChSnip(o, P, Ivp);
                    }
                }
                //Разметка деталей
                for (int i = 0; i < GP.order.Parts.Count; i++)
                {
                    for (int j = 0; j < GP.order.Parts[i].Amount; j++)
                    {
                        if (o.Parts[i].Coords[j].list * -1 - 2 == id && o.Parts[i].Coords[j].nlist == ni)
                        {
                            OldModel.ChPart P = new OldModel.ChPart();
                            P.iD = i;
                            P.L = o.Parts[i].Length_U;
                            P.W = o.Parts[i].Width_U;
                            P.co = j;
                            P.X = o.Parts[i].Coords[j].X;
                            P.Y = o.Parts[i].Coords[j].Y;
                            P.list = o.Parts[i].Coords[j].list;
                            P.nlist = o.Parts[i].Coords[j].nlist;
                            P.isTurn = o.Parts[i].Coords[j].isTurn;
                            DrawPVChPart(o, P, Ivp);
                        }
                    }
                }
                //frame
                for (int i = 0; i < Ivp.width; i++)
                {
                    Ivp.SetPixel(i, 0, Color.gray);
                    Ivp.SetPixel(i, Ivp.height - 1, Color.gray);
                }

                for (int j = 0; j < Ivp.height; j++)
                {
                    Ivp.SetPixel(0, j, Color.gray);
                    Ivp.SetPixel(Ivp.width - 1, j, Color.gray);
                }
                //
                Ivp.Apply();
                Mask.sprite = Sprite.Create(Ivp, new Rect(0, 0, Ivp.width, Ivp.height), new Vector2(0, 0));
            }
        }
    }
    /// <summary>
    /// Appends a new sheet after the last one. Its thumbnail is created first, labelled with the
    /// next number. AddList then adds the sheet's free rectangle and raises SheetCount. Only then
    /// is the thumbnail switched on, so the listener draws a sheet that already has content. The
    /// new sheet also becomes the sheet remembered by SheetsSnips.
    /// </summary>
    public void AddListClick()
	{      
        Debug.Log("AddListClick");
        // The number SheetCount+1 has to be taken before AddList increments SheetCount. With 3
        // sheets, the new thumbnail is labelled 4 and selects sheet 4.
        Image Mask = PreparePV(true, o.parameters.ListLength_U, o.parameters.ListWidth_U,GP.order.SheetCount+1, (o.SheetCount+1) + ". " +
                    o.parameters.ListLength_U + "X" + o.parameters.ListWidth_U + " - " + 1);
        AddList(o.SheetCount+1,true);
        // Mask is a child of the thumbnail, so its parent carries the Toggle.
        Toggle NLT = Mask.gameObject.transform.parent.gameObject.GetComponent<Toggle>();
        if (!NLT.isOn) NLT.isOn = true;
        
        // SheetCount now equals the new sheet's number.
        ActiveSheet = o.SheetCount;
        _SavedActiveSheet = ActiveSheet;
	}  
    
    /// <summary>
    /// Only spawns SSPrefab; no order data changes here.
    /// </summary>
    public void AddSnipClick(){
        Instantiate(SSPrefab);
    }   
    
    /// <summary>
    /// Makes stock ID, copy NList the active stock piece. When _new is set, it records one more cut
    /// copy of that stock and gives the copy one free rectangle covering the stock minus padding on
    /// every side; padding applies to offcut stocks only. It then rebuilds all thumbnails, because
    /// the ordinals of later copies shift, and selects the new copy's thumbnail, which draws it.
    /// </summary>
    public void AddSnip(int ID, int NList,bool _new)
    {   
        ActiveSnipID = ID;
        ActiveSnip_NList = NList;
        Debug.Log("Add Snip ID " + ID+"  nlist "+NList);
        if (_new)
        {
            GP.order.Snips[ID].nCutted++;
            GP.order.UsedSnipsCount++;
            int Pad = 0;
            // Example: an offcut of 1200 by 800 with Padding_U 10 gets a free rectangle at 10,10
            // sized 1180 by 780. A stock that is not an offcut gets 0,0 and its full size.
            if (GP.order.Snips[ID].offcut) Pad = GP.order.parameters.Padding_U;
            
            // ID*-1-2 is how list encodes a stock: stock 0 becomes -2 and stock 4 becomes -6,
            // staying clear of positive sheet numbers and of -1.
            Sk_Utils.CreateNew_NSnip(GP.order, ID * -1 - 2, NList, Pad, Pad, GP.order.Snips[ID].Length_U - 2 * Pad, GP.order.Snips[ID].Width_U - 2 * Pad);
            
            
            
            int Sn = 0;
            for (int i = 0; i < GP.order.Snips.Count; i++){
                if (GP.order.Snips[i].nCutted > 0 && i < ID) Sn = Sn + GP.order.Snips[i].nCutted;
                else if (i == ID){ Sn = Sn + GP.order.Snips[ID].nCutted; i = GP.order.Snips.Count; }
            }            
            
            // The ordinal is the cut copies of all earlier stock types plus NList. With nCutted
            // [2,0,1], ID 2 and NList 1 it is 3, so ActiveSheet becomes -3.
            ActiveSheet = -GetAS_forSnip(ID,NList);
            Debug.Log("Add Snip " + ActiveSheet);
            // DrawPreviews ends with startCheck true, so switching the thumbnail on below draws
            // the editor.
            DrawPreviews();
            SnipsPV[-ActiveSheet - 1].GetComponent<Toggle>().isOn = true;
            Debug.Log("Add Snip2 " + ActiveSheet);
            Debug.Log("SnipsPV - " + SnipsPV.Count + "  " + (-ActiveSheet-1));
        }
    }
    
    /// <summary>
    /// Moves and resizes free rectangle io in place and marks it onList. A positive size sets Sq_U
    /// to its area and leaves full as it was. A zero or negative length or width sets full and Sq_U
    /// 0 instead; for example, a 302-wide rectangle holding a 300-wide part with a 4 kerf leaves
    /// width -2.
    /// </summary>
    public static void ResizeSnip (Order o, int io,int X,int Y, int length, int width){
        if (length > 0 && width > 0) {
            o.NSnips[io].Length_U = length;
            o.NSnips[io].Width_U = width;
            o.NSnips[io].X = X;
            o.NSnips[io].Y = Y;
            o.NSnips[io].onList = true;
            o.NSnips[io].Sq_U = length * width;
        } else {           
            o.NSnips[io].Length_U = length;
            o.NSnips[io].Width_U = width;
            o.NSnips[io].X = X;
            o.NSnips[io].Y = Y;
            o.NSnips[io].onList = true;
            o.NSnips[io].full = true;
            o.NSnips[io].Sq_U = 0;
        }
    }
    
    /// <summary>
    /// With _new it only changes data: sheet AS gets one free rectangle inset by Padding_U on each
    /// side, and SheetCount grows by one. Without it, it replaces the editor content with an empty
    /// sheet panel sized by the current ScK, centered horizontally and 40 px below the top, and
    /// draws no items.
    /// </summary>
    public void AddList(int AS,bool _new)
    {
        Debug.Log("AddList " + AS + " " + _new+"  o.SheetCount "+o.SheetCount);
        if (_new){
            //создаем один кусок, по размеру отхода (имеет смысл для последующей резки пильщиками)
            Sk_Utils.CreateNew_NSnip(o, AS, -1, o.parameters.Padding_U, o.parameters.Padding_U, o.parameters.ListLength_U - 2 * o.parameters.Padding_U, o.parameters.ListWidth_U - 2 * o.parameters.Padding_U);
            o.SheetCount++;
        }else{
            int ch=ESContainer.transform.childCount;
            for (int i=0; i< ch; i++) DestroyImmediate(ESContainer.transform.GetChild(0).gameObject);
            ScK=GetScK();
            List = Instantiate(SheetPrefab);
		
            List.name = "list" + AS;//1 - нумерация начиается с 1
            List.transform.SetParent(ESContainer.transform,false);
            // Left margin that centers the panel. A container 1000 wide and a 2800 sheet at ScK
            // 0.3 (840 px) give a margin of 80, so the panel spans x 80 to 920 and y -40 to -661.
            float Width=(ESContainer.GetComponent<RectTransform>().rect.width-(o.parameters.ListLength_U*ScK))/2;   
            List.GetComponent<RectTransform>().offsetMax=new Vector2(Width+o.parameters.ListLength_U*ScK,-40);
            List.GetComponent<RectTransform>().offsetMin=new Vector2(Width,-o.parameters.ListWidth_U*ScK-40);  
        }       
	}
    
    //Отрисовка списка в соответствии с ID-AS
    public void DrawActiveSheet(int AS){
        // Reset before the old panel is destroyed, so SnipToSheet numbers this panel's rectangles
        // from snip1.
        DrawedSnips = 0;
        Debug.Log("DrawActiveSheet Edit " + AS);
        
        if (AS != 0)
        {
        
            int ch=ESContainer.transform.childCount;
            for (int i=0; i< ch; i++) DestroyImmediate(ESContainer.transform.GetChild(0).gameObject);
            ScK=GetScK();

            List = Instantiate(SheetPrefab);

            List.transform.SetParent(ESContainer.transform,false);


            //Вырисовываем ЛИСТ
            if (AS > 0 && o.SheetCount > 0)
            {
                List.name = "list" + AS;//AS - нумерация начиается с 1

                float Width = (ESContainer.GetComponent<RectTransform>().rect.width - (o.parameters.ListLength_U * ScK)) / 2;
                List.GetComponent<RectTransform>().offsetMax = new Vector2(Width + o.parameters.ListLength_U * ScK, -40);
                List.GetComponent<RectTransform>().offsetMin = new Vector2(Width, -o.parameters.ListWidth_U * ScK - 40);
                for (int i = 0; i < o.NSnips.Count; i++)
                {
                    // Sheet rectangles and copies match by list alone; on stock pieces below,
                    // nlist must match as well.
                    if (o.NSnips[i].list == AS)
                    {
                        SnipToSheet(i, List);
                    }
                }
                for (int i = 0; i < o.Parts.Count; i++)
                {
                    for (int j = 0; j < o.Parts[i].Amount; j++)
                    {
                        if (o.Parts[i].Coords[j].list == AS)
                        {
                            PartToSheet(i, j, List);
                        }
                    }
                }
                EditorText.text = AS + ".  " + o.parameters._ListLength + " X " + o.parameters._ListWidth;
            }
            else if (AS < 0 && o.UsedSnipsCount > 0)
            {
                Vector2 ind = GetIndexesForSnip(AS * -1);

                int id = (int)ind.x;
                int ni = (int)ind.y;

                // The name combines stock index and copy number, for example list2_1.
                List.name = "list" + id + "_" + ni;


                // The panel uses the stock type's size but ScK derived from the sheet size, so
                // stock pieces appear at the same scale as sheets.
                float Width = (ESContainer.GetComponent<RectTransform>().rect.width - (o.Snips[id].Length_U * ScK)) / 2;
                List.GetComponent<RectTransform>().offsetMax = new Vector2(Width + o.Snips[id].Length_U * ScK, -40);
                List.GetComponent<RectTransform>().offsetMin = new Vector2(Width, -o.Snips[id].Width_U * ScK - 40);

                for (int i = 0; i < o.NSnips.Count; i++)
                {
                    if (o.NSnips[i].list * -1 - 2 == id && o.NSnips[i].nlist == ni)
                    {
                        SnipToSheet(i, List);
                    }
                }
                for (int i = 0; i < o.Parts.Count; i++)
                {
                    for (int j = 0; j < o.Parts[i].Amount; j++)
                    {
                        if (o.Parts[i].Coords[j].list * -1 - 2 == id && o.Parts[i].Coords[j].nlist == ni)
                        {
                            PartToSheet(i, j, List);
                        }
                    }
                }
                // Keeps the stock pair in step with the view, so DrawActiveSnips and DeleteSheet
                // act on this copy.
                ActiveSnipID = id; ActiveSnip_NList = ni;
                // The caption numbers stock types from 1 and uses their stored size strings.
                EditorText.text = (id + 1) + ".  " + o.Snips[id]._length + " X " + o.Snips[id]._width;
            }
            // Both the unplaced list and the thumbnail change with every placement, so both are
            // refreshed here.
            Draw_NotPlasedParts();
            ReDrawPreview(AS);
            Debug.Log("DrawActiveSheet END");
        }      
        
	}   
    
    //Отрисовать снипы
    public void DrawActiveSnips()
    {   //удаляем снипы, что уже есть
        // Lookup by name works because SnipToSheet gives each rectangle a unique snip name.
        // DestroyImmediate removes it at once, so the names can be reused in the same frame.
        for (int i = 1; i <= DrawedSnips; i++)
        {
            GameObject t = GameObject.Find("snip" + i);
            DestroyImmediate(t);
        }
        DrawedSnips = 0;
        if (ActiveSheet < 0)
        {
            for (int i = 0; i < GI.GetComponent<GlobalParameters>().order.NSnips.Count; i++)
            {
                // Stock view: match the encoded stock index and copy from ActiveSnipID and
                // ActiveSnip_NList.
                if (o.NSnips[i].list * -1 - 2 == ActiveSnipID && o.NSnips[i].nlist == ActiveSnip_NList)
                {
                    SnipToSheet(i, List);
                }
            }
        }else{
            for (int i = 0; i < GI.GetComponent<GlobalParameters>().order.NSnips.Count; i++)
            {
                if (o.NSnips[i].list == ActiveSheet)
                {
                    SnipToSheet(i, List);
                }
            }
        }
    }
    
    //Вывод деталей, которые еще не разложены
    public void Draw_NotPlasedParts()
	{
        Debug.Log("DNP");
        // ScK is needed for the swatch sizes even though the panel itself is not rebuilt here.
        ScK=GetScK();
        if (startCheck){
            List<Part> p = GP.order.Parts;
            // Starts from all parts and subtracts the unplaced copies. With PartsCount 10, one
            // unplaced copy of one part and two of another, PartsPlased ends at 7 and the label
            // shows 3.
            GP.order.PartsPlased = GP.order.PartsCount;

            int ch = EPContainer.transform.childCount;
            for (int i = 0; i < ch; i++) DestroyImmediate(EPContainer.transform.GetChild(0).gameObject);
            for (int i = 0; i < p.Count; i++)
            {               
                int Qty = 0;
                for (int j = 0; j < p[i].Amount; j++)
                {
                    if (!p[i].Coords[j].onList) Qty++;
                }
                if (Qty > 0)
                {
                    GameObject NPpart = Instantiate(NPPartPrefab);
                    NPpart.name = "NP" + i;
                    NPpart.transform.SetParent(EPContainer.transform, false);
                    // The new row's children still carry placeholder names. Each is renamed with
                    // the part index at once, so the next row's lookups find that row's own
                    // children.
                    GameObject T = GameObject.Find("_npText"); T.name = "NPtext" + i;
                    int L, W;
                    // Processed sizes, in units for the swatch and as strings for the labels.
                    o.Parts[i].GetSize_withProcessing_U(o, out L,out W);
                    string l, w;
                    o.Parts[i].GetSize_withProcessing_Str(o,out l,out w);
                    // Rich text: the unplaced count is wrapped in a red color tag, and the total
                    // amount follows in brackets.
                    T.GetComponent<Text>().text = p[i].Npart + ". " + l + " X " + w + " - <color=red>" + Qty + "</color> (" + p[i].Amount + ")  " + p[i].Name ;
                    GP.order.PartsPlased = GP.order.PartsPlased - Qty;

                    GameObject NPpart1 = GameObject.Find("_npPart"); NPpart1.name = "NPpart" + i;
                    GameObject NPpl = GameObject.Find("_nplText"); NPpl.name = "NPLText" + i;
                    GameObject NPpw = GameObject.Find("_npwText"); NPpw.name = "NPWText" + i;

                    

                    Image R = GameObject.Find("_RImage").GetComponent<Image>();
                    R.name="RImage" + i;
                    // The icon appears only when Turn allows rotation; otherwise the image is
                    // emptied and made transparent.
                    if (p[i].Turn)
                    {                        
                        R.sprite = RotateSprite;
                    }
                    else
                    {
                        R.GetComponent<Image>().sprite = null;
                        R.GetComponent<Image>().color = Color.clear;
                    }
                    
                    // editTurn is the rotation chosen for an unplaced part: RotatePart toggles it
                    // and PlacePartToSnip applies it. The swatch and the labels swap to match.
                    if (p[i].editTurn)
                    {                        
                        
                        // W goes along X here. A 600 by 300 part at ScK 0.3 becomes a swatch 90 px
                        // wide and 180 px high.
                        NPpart1.GetComponent<RectTransform>().offsetMax=new Vector2(W*ScK,0);
                        NPpart1.GetComponent<RectTransform>().offsetMin=new Vector2(0,-L*ScK);

                        //замена l w
                        string bs;
                        bs=l; l=w; w=bs;
                    }
                    else
                    {
                        NPpart1.GetComponent<RectTransform>().offsetMax=new Vector2(L*ScK,0);
                        NPpart1.GetComponent<RectTransform>().offsetMin=new Vector2(0,-W*ScK);
                    }

                    // View mode 3 keeps white. Mode 2 uses the mean of r, g and b, so (0.9, 0.3,
                    // 0.0) becomes a 0.4 gray.
                    Color C=Color.white;//дефолтный цвет
                    if (_Color == 1){
                        NPpart1.GetComponent<Image>().color = GP.order.Parts[i].color;
                        C=GP.order.Parts[i].color;
                    }else if (_Color==2){
                        Color tc=GP.order.Parts[i].color;
                        float Avg=(tc.r+tc.g+tc.b)/3;
                        Color NC=new Color(Avg,Avg,Avg);
                        NPpart1.GetComponent<Image>().color = NC;
                        C=NC;
                    }
                    // co is passed as -1, the value RotatePart and PlacePartToSnip treat as an
                    // unplaced part.
                    NPpart1.GetComponent<PartEditScript>().SetPart(i,-1,true,C);
                    NPpl.GetComponent<Text>().text = l;
                    NPpw.GetComponent<Text>().text = w;
                }
            }
        }
        Debug.Log("o.PartsCount " + o.PartsCount + " o.PartsPlased " + o.PartsPlased);
        // Uses the stored counters, which the block above recomputes only when startCheck is true.
        NotPlasedText.text=NP_Lng+" - "+(o.PartsCount-o.PartsPlased);
	}
    
     //увеличить масштаб заполнения
    public void ZoomPlus()
    {
        // Adds 0.2 to ESContainer's uniform scale, with no upper bound.
        zoom+=0.2f;
        ESContainer.transform.localScale=new Vector3(zoom,zoom,zoom);
    }
    
    //уменьшить масштаб заполнения
    public void ZoomMinus()
    {
        // Lower bound 0.8. From 1.0 one step gives 0.8, and a further step turns 0.6 back into
        // 0.8.
        zoom-=0.2f;
        if (zoom-0.8f<=0) zoom=0.8f;
        ESContainer.transform.localScale=new Vector3(zoom,zoom,zoom);
    }
    
    
    //Размещяем информацию о детали на соответствующй карте
    void PartToSheet(int id,int co,GameObject List)
    {
        GameObject Part=Instantiate(PartPrefab); 
        Part.name = "part_"+id+"_"+co;
        Part.transform.SetParent(List.transform,false);
		// Renamed at once, so the next part's Find calls reach the next instance's children; VN is
		// only renamed.
		GameObject length=GameObject.Find("lengthText"); length.name = "lengthPartText_"+id+"_"+co;
        GameObject width=GameObject.Find("widthText"); width.name="widthPartText_"+id+"_"+co;
        GameObject HN = GameObject.Find("HNText"); HN.name = "HNPartText_" + id + "_" + co;
        GameObject VN = GameObject.Find("VNText"); VN.name = "VNPartText_" + id + "_" + co;
        GameObject RButton=GameObject.Find("PEPRotateButton");RButton.name="RButton_"+id+"_"+co;
       
        int xx=GP.order.Parts[id].Coords[co].X;
        int yy=GP.order.Parts[id].Coords[co].Y;

        int l;int w;
        o.Parts[id].GetSize_withProcessing_U(o, out l,out w);
        string ls;string ws;
        o.Parts[id].GetSize_withProcessing_Str(o,out ls,out ws);
        // A turned copy shows W along X, so the sizes and their strings swap together.
        if (GP.order.Parts[id].Coords[co].isTurn){
            int bi;string bs;
            bi=l;l=w;w=bi;
            bs=ls;ls=ws;ws=bs;
        }
        int L; int W;

        // A stock copy uses the stock type's size as the frame for mirrored corners, a sheet copy
        // the sheet size.
        if (GP.order.Parts[id].Coords[co].list < 0)
        {
            Snip s = GP.order.Snips[GP.order.Parts[id].Coords[co].list * -1 - 2];
            L = s.Length_U;
            W = s.Width_U;
        }
        else 
        {
            L = GP.order.parameters.ListLength_U;
            W = GP.order.parameters.ListWidth_U;
        }
        // Offsets treat y as negative below the panel's top edge. StartPoint 1 measures from the
        // top-left, 3 mirrors X from the right and 4 mirrors both axes. StartPoint 2 measures Y up
        // from the bottom: with W 2070, yy 100, w 400 and ScK 0.3, the bottom lands at -591 and
        // the top at -471.
        switch (GP.order.parameters.StartPoint)
        {
            case 1:
                Part.GetComponent<RectTransform>().offsetMax = new Vector2(l * ScK + xx * ScK, -yy * ScK);
                Part.GetComponent<RectTransform>().offsetMin = new Vector2(xx * ScK, -w * ScK - yy * ScK);                  
                break;
            case 2:
                Part.GetComponent<RectTransform>().offsetMax = new Vector2((l + xx) * ScK, (-W + yy + w) * ScK);
			    Part.GetComponent<RectTransform>().offsetMin = new Vector2(xx * ScK, -W * ScK + yy * ScK);    
                break;
            case 3:
                Part.GetComponent<RectTransform>().offsetMax = new Vector2((L - xx) * ScK, -yy * ScK);
                Part.GetComponent<RectTransform>().offsetMin = new Vector2((L - xx - l) * ScK, (-w - yy) * ScK);  
                break;
            case 4:
                Part.GetComponent<RectTransform>().offsetMax = new Vector2((L - xx) * ScK, (-W + yy + w) * ScK);
                Part.GetComponent<RectTransform>().offsetMin = new Vector2((L - xx - l) * ScK, (-W + yy) * ScK);
                break;
        }
        length.GetComponent<Text>().text = ls;
	    width.GetComponent<Text>().text = ws;
        width.GetComponent<RectTransform>().offsetMin = new Vector2(-w * ScK, width.GetComponent<RectTransform>().offsetMin.y);
        HN.GetComponent<Text>().text = "#" + GP.order.Parts[id].Npart;
        Color C=Color.white;//дефолтный цвет
        if (_Color==1){
            Part.GetComponent<Image>().color = GP.order.Parts[id].color;
            C=GP.order.Parts[id].color;
        }else if (_Color==2){
            Color tc=GP.order.Parts[id].color;
            float Avg=(tc.r+tc.g+tc.b)/3;
            Color NC=new Color(Avg,Avg,Avg);
            Part.GetComponent<Image>().color = NC;
            C=NC;
        }
        // Passes the copy index and false, whereas Draw_NotPlasedParts passes -1 and true for
        // unplaced rows.
        Part.GetComponent<PartEditScript>().SetPart(id, co, false,C);
        

        // The 40 px test accepts either side, so a 600 by 100 part at ScK 0.1 (60 by 10 px) still
        // gets the button.
        if (GP.order.Parts[id].Turn && ((l * ScK > 40) || (w * ScK > 40)))
        {                        
            RButton.GetComponent<Image>().sprite = RotateSprite;
        }
        else
        {
            RButton.GetComponent<Image>().sprite = null;
            RButton.GetComponent<Image>().color = Color.clear;
        }             
    }
    
    //Размещяем информацию о снипе на соответствующй карте
    void SnipToSheet(int io,GameObject list)
	{
		// Incremented first, so names start at snip1 and DrawedSnips equals the highest number in
		// use.
		DrawedSnips++;
		// The thresholds are in internal units, not pixels: both sides must exceed 99 for size
		// labels to appear, so a 300 by 80 rectangle shows none.
		float minSizeToText=99;
		float minSizeToText2=99;
        int l = GP.order.NSnips[io].Length_U;
        int w = GP.order.NSnips[io].Width_U;
        int x = GP.order.NSnips[io].X;
        int y = GP.order.NSnips[io].Y;
        
		GameObject Snip=Instantiate(SnipPrefab); 
		Snip.name="snip"+DrawedSnips;
		Snip.transform.SetParent(list.transform,false);
        Snip.GetComponent<SnipEditScript>().IS = io;
        
        /************************************************/
        int LL;int LW;
        // A stock rectangle decodes its stock index from list as -list-2.
        if (GP.order.NSnips[io].list < 0){
            int id = GP.order.NSnips[io].list*-1-2;
            LL = GP.order.Snips[id].Length_U;
            LW = GP.order.Snips[id].Width_U;
        }
        else{
            LL = GP.order.parameters.ListLength_U;
            LW = GP.order.parameters.ListWidth_U;
        }        
        switch (GP.order.parameters.StartPoint)
        {
			case 1:
				Snip.GetComponent<RectTransform>().offsetMax=new Vector2(l*ScK+x*ScK,-y*ScK);
                Snip.GetComponent<RectTransform>().offsetMin=new Vector2(x*ScK,-w*ScK-y*ScK);
                break;
            case 2:
				Snip.GetComponent<RectTransform>().offsetMax=new Vector2((l+x)*ScK,(-LW+y+w)*ScK);
                Snip.GetComponent<RectTransform>().offsetMin=new Vector2(x*ScK,-LW*ScK+y*ScK);
                break;
            case 3:
				Snip.GetComponent<RectTransform>().offsetMax=new Vector2((LL-x)*ScK,-y*ScK);
                Snip.GetComponent<RectTransform>().offsetMin=new Vector2((LL-x-l)*ScK,(-w-y)*ScK);
                break;
            case 4:
				Snip.GetComponent<RectTransform>().offsetMax=new Vector2((LL-x)*ScK,(-LW+y+w)*ScK);
                Snip.GetComponent<RectTransform>().offsetMin=new Vector2((LL-x-l)*ScK,(-LW+y)*ScK);
                break;
        }
        /**********************************************/
        GameObject fon=GameObject.Find("SnipPrefabFon");fon.name="snipFon"+DrawedSnips;
		GameObject length=GameObject.Find("SlengthText");length.name="lengthsnipText"+DrawedSnips;

        GameObject width=GameObject.Find("SwidthText");width.name="widthsnipText"+DrawedSnips;
        width.GetComponent<RectTransform>().offsetMin = new Vector2(-w * ScK, width.GetComponent<RectTransform>().offsetMin.y);
        // Writing _length and _width here keeps them in step after PlacePartToSnip, RotatePart or
        // CombineButtonClick changed the size in units.
        GP.order.NSnips[io]._length=Sk_Utils.GetSize_from_U(GP.order.NSnips[io].Length_U, GP.order.parameters.Units);
        GP.order.NSnips[io]._width = Sk_Utils.GetSize_from_U(GP.order.NSnips[io].Width_U, GP.order.parameters.Units);
		if (l>minSizeToText && w>minSizeToText2){
			length.GetComponent<Text>().text=GP.order.NSnips[io]._length;
			width.GetComponent<Text>().text=GP.order.NSnips[io]._width;
		}else{
			length.GetComponent<Text>().text="";
			width.GetComponent<Text>().text="";
		}
	}
    
    /// <summary>
    /// Moves one step toward the last view of the current kind. Sheet numbers grow up to
    /// SheetCount; stock ordinals grow more negative down to -UsedSnipsCount; at the end nothing
    /// happens. DrawActiveSheet repaints the thumbnail, but which toggle is on stays unchanged.
    /// </summary>
    public void ForwardSheetClick()
    {
        if (ActiveSheet > 0 && ActiveSheet < o.SheetCount) {
            ActiveSheet++; 
            DrawActiveSheet(ActiveSheet);
        }
        // Reached only for stock views, because the sheet branch leaves ActiveSheet positive.
        if (ActiveSheet < 0 && ActiveSheet*-1 < o.UsedSnipsCount) {
            ActiveSheet--;
            DrawActiveSheet(ActiveSheet);
        }
    }
    public void LastSheetClick()
    {
        // Jumps to the last sheet or, in stock view, to ordinal -UsedSnipsCount.
        if (ActiveSheet > 0) {
            ActiveSheet = o.SheetCount;
            DrawActiveSheet(ActiveSheet);
        }
        else if (ActiveSheet < 0) {
            ActiveSheet = o.UsedSnipsCount*-1;
            DrawActiveSheet(ActiveSheet);
        }
    }
    public void BackSheetClick()
    {
        // One step back, clamped at sheet 1 in sheet view and at -1 in stock view.
        if (ActiveSheet > 0)
        {
            ActiveSheet--;
            if (ActiveSheet < 1) ActiveSheet = 1;

            DrawActiveSheet(ActiveSheet);
        }
        // Only stock views below -1 move; the sheet branch above leaves ActiveSheet at 1 or more.
        if (ActiveSheet < -1) {
            ActiveSheet++;
            DrawActiveSheet(ActiveSheet);
        }
    }
    public void FirstSheetClick()
    {
        // Jumps to sheet 1 or to stock -1. The second test sees the updated value, which stays
        // positive after the first branch.
        if (ActiveSheet > 0)
        {
            ActiveSheet = 1;
            DrawActiveSheet(ActiveSheet);
        }
        if (ActiveSheet < 0) {
            ActiveSheet = -1;
            DrawActiveSheet(ActiveSheet);
        }
    }
    //переключение направления Cut из вертикального в горизонтальный и обратно
    public void OnChangeCut ()
	{
       
        // Only the in-memory direction changes; EditCutDirection in the order is read in Start but
        // not written here.
        if (LCutToggle.isOn) Cut=false;
		else Cut=true;
	}
    
    //переключение режима просмотра SheetsSnips
    public void SheetsSnips(int l)
    {
        if (SheetsToggle.isOn && !SFlag)
        {
            SnipsToggleText.color = Color.black;
            SheetsToggleText.color = Color.white;

            SFlag = true;
            if (ActiveSheet > 0)
            {
                _SavedActiveSnip = -1;

            }
            else
            {
                _SavedActiveSnip = ActiveSheet;
            }
            _SavedActiveSnipID = ActiveSnipID; _SavedActiveSnip_NLIST = ActiveSnip_NList;
            ActiveSheet = _SavedActiveSheet;
            reDraw = true;
        }        
        else if (SnipsToggle.isOn && SFlag)
        {
            SnipsToggleText.color = Color.white;
            SheetsToggleText.color = Color.black;

            SFlag = false;
            if (ActiveSheet > 0) _SavedActiveSheet = ActiveSheet;
            ActiveSnipID = _SavedActiveSnipID; ActiveSnip_NList = _SavedActiveSnip_NLIST;
            // Starts as -1, the first cut stock copy, until a stock view has been stored.
            ActiveSheet = _SavedActiveSnip;
            reDraw = true;
        }
    }
    
    //переключение режима отображения
    public void ColorChange ()
	{ 
        // Picks the new view mode from whichever color toggle is on, stores it in the order and
        // redraws only when it differs. Calls made before startCheck is set return at once.
        if (startCheck){
            int NV=1;//новое значение
            if (ColorToggle.isOn) NV=1;
            else if (GrayToggle.isOn) NV=2;
            else if (BWToggle.isOn) NV=3;    
            //сравниваем с текущим значением
            if (NV!=_Color){
                GP.order.parameters.View_Color=NV;
                _Color=NV;
                DrawActiveSheet(ActiveSheet);
            }
        }
	}
    
    //Подсветка всех снипов, в которые помещается деталь
    public void HighLigthsSnips(int ID,int CO,bool color)
    {
        List<Part> p = GP.order.Parts;
        List<Snip> s = GP.order.NSnips;

        if (color)
        {
            if (CO < 0)
            {
            }
            else
            {
                int l_Sheet = p[ID].Coords[CO].list; int n_Sheet = p[ID].Coords[CO].nlist;

            }

            // Views are found by the snip names SnipToSheet assigned, and IS maps each one back to
            // NSnips.
            for (int i = 1; i <= DrawedSnips; i++)
            {
                GameObject Snip = GameObject.Find("snip" + i);
                int is_id = Snip.GetComponent<SnipEditScript>().IS;
                if (s[is_id].Length_U >= p[ID].Length_U && s[is_id].Width_U >= p[ID].Width_U)
                {
                    Snip.GetComponent<SnipEditScript>().Ready = true;
                    Snip.GetComponent<Image>().color = Color.green;
                }
                else
                {
                    Snip.GetComponent<SnipEditScript>().Ready = false;
                    Snip.GetComponent<Image>().color = Color.gray;
                }
            }
        }
        else //Возвращаем все серым
        {
            for (int i = 1; i <= DrawedSnips; i++)
            {
                GameObject Snip = GameObject.Find("snip" + i);
                Snip.GetComponent<SnipEditScript>().Ready = false;
                Snip.GetComponent<Image>().color = Color.gray;
            }
        }
    }

    //Размешение детали в снип
    public bool PlacePartToSnip(int id, int CO, int io)
    {
        bool result = false;
        List<Part> p = GP.order.Parts;
        List<Snip> s = GP.order.NSnips;
        Order o = GP.order;
        // Expects at least one copy still unplaced; the loop ends early by moving i past Amount.
        if (CO == -1)
        {
            for (int i = 0; i < p[id].Amount; i++)
            {
                if (!p[id].Coords[i].onList)
                {
                    CO = i;
                    i = p[id].Amount;
                    p[id].nPlased++;
                }
            }
            if (p[id].editTurn)
                p[id].Coords[CO].isTurn = true;
        }

        // pad is the saw kerf left between the part and each leftover rectangle.
        int pad = GP.order.parameters.Blade_U;
        int L_, W_;//размеры детали
        o.Parts[id].GetSize_withProcessing_U(o, out L_, out W_);
        if (o.Parts[id].Coords[CO].isTurn)
        {
            int st;
            st = L_; L_ = W_; W_ = st;
        }
        
        int Length = s[io].Length_U;
        int Width = s[io].Width_U;
        bool f = false;
        // Example: a 700 by 400 part in a 500 by 800 rectangle fails as oriented but fits turned
        // as 400 by 700 when Turn is set.
        if (L_ <= Length && W_ <= Width) { f = true; }
        else if (p[id].Turn && W_ <= Length && L_ <= Width){
            f = true;
            int bs=L_;
            L_=W_;
            W_=bs;
            p[id].Coords[CO].isTurn = !p[id].Coords[CO].isTurn;
        }
            
        if (f)
        {
            result = true;
            p[id].Coords[CO].onList = true;
            p[id].Coords[CO].list = s[io].list;
            p[id].Coords[CO].X = s[io].X;
            p[id].Coords[CO].Y = s[io].Y;
            p[id].Coords[CO].nlist = s[io].nlist;
            // Both sides smaller leaves two leftovers, and Cut chooses which one spans the whole
            // rectangle. Take a rectangle at 10,10 sized 1000 by 600, a 400 by 300 part and kerf
            // 4. Cut true adds 414,10 sized 586 by 600 and shrinks the original to 10,314 sized
            // 400 by 296. Cut false adds 10,314 sized 1000 by 296 and shrinks the original to
            // 414,10 sized 586 by 300.
            if (L_ < s[io].Length_U && W_ < s[io].Width_U)
            {
                if (Cut)
                {                    
                    Sk_Utils.CreateNew_NSnip(o, s[io].list, s[io].nlist, s[io].X + L_ + pad, s[io].Y, s[io].Length_U - L_ - pad,s[io].Width_U);
                    // The assignment inside the argument list sets Length_U to L_ and passes it.
                    // C# evaluates arguments left to right, so the earlier arguments were taken
                    // from the old values.
                    ResizeSnip(o, io, s[io].X, s[io].Y + W_ + pad, s[io].Length_U = L_,s[io].Width_U - W_ - pad);
                }
                else
                {
                    Sk_Utils.CreateNew_NSnip(o, s[io].list, s[io].nlist, s[io].X, s[io].Y+W_+pad, s[io].Length_U,s[io].Width_U - W_ - pad);
                    // Here Length_U is reduced inside the call, after X + L_ + pad was computed
                    // from the old X.
                    ResizeSnip(o, io, s[io].X + L_ + pad, s[io].Y, s[io].Length_U = s[io].Length_U - L_ - pad,W_);
                }
            }
            else if (L_ == s[io].Length_U && W_ < s[io].Width_U)
            {
                // Exact length leaves only the strip above: 1000 by 600 with a 1000 by 300 part
                // and kerf 4 leaves 1000 by 296 at Y+304.
                ResizeSnip(o, io, s[io].X, s[io].Y+W_+pad, s[io].Length_U,s[io].Width_U-W_-pad);
            }
            else if (L_ < s[io].Length_U && W_ == s[io].Width_U)
            {
                // Exact width leaves only the strip beside the part, one kerf to its right.
                ResizeSnip(o, io, s[io].X+L_+pad, s[io].Y,s[io].Length_U-L_-pad,s[io].Width_U);                
            }
            else if (L_ == s[io].Length_U && W_ == s[io].Width_U)
            {
                // Exact fit removes the free rectangle, so the indices of later NSnips shift down
                // by one.
                s.RemoveAt(io);
            }
            //перерисовываем отрезанные куски
            DrawActiveSheet(ActiveSheet);
        }
        return result;
    }

    public void Rotate_ON_OFF(bool rotate)
    {
        RotateButton.interactable = rotate;
    }

    /// <summary>
    /// Turns the selected part by 90 degrees. An unplaced part (Co below 0) only toggles editTurn
    /// and swaps its swatch and labels, returning false. A placed part turns about its origin only
    /// when free rectangles beside it can be reshaped to make room. A wide part (L_ &gt; W_) needs
    /// free space directly above, a tall one (L_ &lt; W_) directly to the right, and a square one
    /// stays unchanged. Returns true after reshaping and flipping isTurn.
    /// </summary>
    public bool RotatePart()
    {
        Debug.Log("RotatePart");
        bool fl = false;
        List<Part> p = GP.order.Parts;
        List<Snip> sn = GP.order.NSnips;
        int pad = GP.order.parameters.Blade_U;
        // The selected view gives the part index and the copy; Co below 0 marks an unplaced row.
        int co = SelectedPartView.GetComponent<PartEditScript>().Co;
        int id = SelectedPartView.GetComponent<PartEditScript>().Id;

        int L_; int W_;
        o.Parts[id].GetSize_withProcessing_U(o, out L_, out W_);
        string l_s; string w_s;
        o.Parts[id].GetSize_withProcessing_Str(o,out l_s, out w_s);

        if (co < 0)
        {
            if (p[id].Turn)
            {
                if (p[id].editTurn)
                {
                    SelectedPartView.GetComponent<RectTransform>().offsetMax = new Vector2(L_ * ScK, 0);
                    SelectedPartView.GetComponent<RectTransform>().offsetMin = new Vector2(0, -W_ * ScK);
                    SelectedPartView.GetComponent<PartEditScript>().IS_TURN = false;
                    GP.order.Parts[id].editTurn = false;
                    // The labels are found by the NPLText and NPWText names that
                    // Draw_NotPlasedParts assigned.
                    GameObject.Find("NPLText" + id).GetComponent<Text>().text = l_s;
                    GameObject.Find("NPWText" + id).GetComponent<Text>().text = w_s;
                }
                else
                {
                    SelectedPartView.GetComponent<RectTransform>().offsetMax = new Vector2(W_ * ScK, 0);
                    SelectedPartView.GetComponent<RectTransform>().offsetMin = new Vector2(0, -L_ * ScK);
                    SelectedPartView.GetComponent<PartEditScript>().IS_TURN = true;
                    GP.order.Parts[id].editTurn = true;
                    GameObject.Find("NPLText" + id).GetComponent<Text>().text = w_s;
                    GameObject.Find("NPWText" + id).GetComponent<Text>().text = l_s;
                }
            }
        }
        else
        {
            if (p[id].Turn)
            {
				// l and w hold the copy's X and Y, not sizes.
				int l=p[id].Coords[co].X; int w=p[id].Coords[co].Y;
                // L_ and W_ become the sizes as currently shown.
                if (p[id].Coords[co].isTurn)
                {
                    int bs = L_;
                    L_ = W_;
                    W_ = bs;
                }
                //Если длина больше ширины
                if (L_ > W_)
                {
                    //Cut
                    bool change = false; int ch = -1;
                    // The candidate above must be on the same list and copy, start at the part's X
                    // one kerf above its top, and be at least W_ long. Its height plus kerf plus
                    // W_ must also reach L_.
                    for (int i = 0; i < sn.Count; i++)
                    {
                        //поиск свободных соседей сверху
                        if (sn[i].list == p[id].Coords[co].list && sn[i].nlist == p[id].Coords[co].nlist && sn[i].X == l && sn[i].Y == w + pad + W_ && sn[i].Width_U + pad + W_ >= L_ && sn[i].Length_U >= W_)
                        {
                            // When the rectangle above is exactly as long as the part, look for a
                            // right neighbour at the part's Y whose height covers the part, the
                            // kerf and the rectangle above.
                            if (sn[i].Length_U == L_)
                            {
                                for (int j = 0; j < sn.Count; j++)
                                {
                                    if (sn[j].list == p[id].Coords[co].list && sn[j].nlist == p[id].Coords[co].nlist && (sn[j].X == l + (L_ + pad)) && sn[j].Y == w && sn[j].Width_U == (W_ + pad + sn[i].Width_U))
                                    {
                                        // Setting j to the count ends the search at the first
                                        // matching neighbour.
                                        change = true; ch = j; j = sn.Count;
                                    }
                                }
                            }
                            else if (sn[i].Length_U > L_)
                            {
                                // When the rectangle above is longer, the right neighbour must be
                                // exactly as high as the part and, together with part and kerf,
                                // match the length of the rectangle above.
                                for (int j = 0; j < sn.Count; j++)
                                {
                                    if (sn[j].list == p[id].Coords[co].list && sn[j].nlist == p[id].Coords[co].nlist && (sn[j].X == l +L_ + pad) && sn[j].Y == w && sn[j].Width_U == W_ && sn[i].Length_U == (sn[j].Length_U + L_ + pad))
                                    {
                                        change = true; ch = j; j = sn.Count;
                                    }
                                }
                            }

                            if (change)
                            {
                                // Both rectangles are reshaped: the one above shrinks in height by
                                // L_-W_, and the right one starts after the turned part and grows
                                // in length by L_-W_. Cut true narrows the one above to W_ and
                                // gives the right one the full height. Cut false gives the one
                                // above the full length and limits the right one to the new height
                                // L_.
                                if (Cut)
                                {
                                    sn[i].X=sn[i].X; sn[i].Y=w+L_+pad;
                                    int wd=sn[i].Width_U;
                                    sn[i].Length_U=W_; sn[i].Width_U=W_+wd-L_;
                                    sn[i].full=false;
                                    sn[i].Sq_U=sn[i].Length_U*sn[i].Width_U;
                                    //----
                                    sn[ch].X=l+pad+W_; sn[ch].Y=w;
                                    sn[ch].Length_U=L_+sn[ch].Length_U-W_; sn[ch].Width_U=W_+wd+pad;
                                    sn[ch].full=false;
                                    sn[ch].Sq_U=sn[ch].Length_U*sn[ch].Width_U;
                                    //----
                                    if (p[id].Coords[co].isTurn) p[id].Coords[co].isTurn = false;
                                    else p[id].Coords[co].isTurn = true;
                                }
                                else
                                {
                                    sn[i].X=sn[i].X; sn[i].Y=w+L_+pad;
                                    int wd=sn[i].Width_U;
                                    sn[i].Length_U=L_+sn[ch].Length_U+pad; sn[i].Width_U=W_+wd-L_;
                                    sn[i].full=false;
                                    sn[i].Sq_U=sn[i].Length_U*sn[i].Width_U;
                                    //----
                                    sn[ch].X=l+pad+W_; sn[ch].Y=w;
                                    sn[ch].Length_U=L_+sn[ch].Length_U-W_; sn[ch].Width_U=L_;
                                    sn[ch].full=false;
                                    sn[ch].Sq_U=sn[ch].Length_U*sn[ch].Width_U;
                                    //----
                                    if (p[id].Coords[co].isTurn) p[id].Coords[co].isTurn = false;
                                    else p[id].Coords[co].isTurn = true;
                                    
                                }
                                // Setting i to the count stops the scan, so only one set of
                                // neighbours is reshaped per turn.
                                fl = true; i = sn.Count;
                            }
                            // теперь пробуем поймать как с боку
                            else if (sn[i].Length_U == L_)
                            {
                                // With no right neighbour but a rectangle above matching the
                                // part's length, that rectangle is reshaped and a new one is added
                                // for the strip the turn frees. Example with Cut true: part at 0,0
                                // sized 600 by 200, kerf 4, rectangle above at 0,204 sized 600 by
                                // 800. It becomes 0,604 sized 200 by 400, and a new 396 by 1004
                                // rectangle starts at 204,0.
                                if (Cut)
                                {
                                    sn[i].X=sn[i].X; sn[i].Y=w+L_+pad;
                                    int ld=sn[i].Length_U; int wd=sn[i].Width_U;
                                    sn[i].Length_U=W_; sn[i].Width_U=W_+wd-L_;
                                    sn[i].full=false;
                                    sn[i].Sq_U=sn[i].Length_U*sn[i].Width_U;
                                    //-----
                                    Snip t = new Snip();
                                    t.X=l+pad+W_; t.Y=w;
                                    t.Length_U=L_-W_-pad; t.Width_U=W_+wd+pad;
                                    t.full=false;
                                    t.list=sn[i].list; t.nlist=sn[i].nlist;
                                    t.Sq_U=t.Length_U*t.Width_U;
                                    // The new rectangle is kept only with both sides positive, so
                                    // a turn where L_-W_ is no more than the kerf adds no side
                                    // strip.
                                    if (t.Length_U>0 && t.Width_U>0) GP.order.NSnips.Add(t);
                                    if (p[id].Coords[co].isTurn) p[id].Coords[co].isTurn = false;
                                    else p[id].Coords[co].isTurn = true;
                                }
                                else
                                {
                                    // Cut false keeps the rectangle above at the full length L_
                                    // and limits the new side strip to the part's new height L_.
                                    sn[i].X=sn[i].X; sn[i].Y=w+L_+pad;
                                    int ld=sn[i].Length_U; int wd=sn[i].Width_U;
                                    sn[i].Length_U=L_; sn[i].Width_U=W_+wd-L_;
                                    sn[i].full=false;
                                    sn[i].Sq_U=sn[i].Length_U*sn[i].Width_U;
                                    //-----
                                    Snip t = new Snip();
                                    t.X=l+pad+W_; t.Y=w;
                                    t.Length_U=L_-W_-pad; t.Width_U=L_;
                                    t.full=false;
                                    t.list=sn[i].list; t.nlist=sn[i].nlist;
                                    t.Sq_U=t.Length_U*t.Width_U;
                                    if (t.Length_U>0 && t.Width_U>0) GP.order.NSnips.Add(t);
                                    if (p[id].Coords[co].isTurn) p[id].Coords[co].isTurn = false;
                                    else p[id].Coords[co].isTurn = true;
                                }
                                fl = true; i = sn.Count;
                            }

                        }
                    }
                }

                //Если ширина больше длины
                else if (L_ < W_)
                {
                    bool change = false; int ch = -1;
                    // Mirror of the wide case. The candidate sits one kerf right of the part at
                    // its Y and is at least L_ high. Its length plus kerf plus L_ must reach W_.
                    for (int i = 0; i < sn.Count; i++)
                    {
                        //поиск свободных соседей c правой стороны
                        if (sn[i].list == p[id].Coords[co].list && sn[i].nlist == p[id].Coords[co].nlist && sn[i].X == l + L_ + pad && sn[i].Y == w && sn[i].Length_U + pad + L_ >= W_ && sn[i].Width_U >= L_)
                        {
                            if (sn[i].Width_U == W_)
                            {
                                for (int j = 0; j < sn.Count; j++)
                                {
                                    // The neighbour above must start at the part's X and span the
                                    // part, the kerf and the right rectangle's length.
                                    if (sn[j].list == p[id].Coords[co].list && sn[j].nlist == p[id].Coords[co].nlist && (sn[j].X == l) && sn[j].Y == w + W_ + pad && sn[j].Length_U == L_ + pad + sn[i].Length_U)
                                    {
                                        change = true; ch = j; j = sn.Count;
                                    }
                                }
                            }
                            else if (sn[i].Width_U > W_)
                            {
                                for (int j = 0; j < sn.Count; j++)
                                {
                                    // With a taller right rectangle, the neighbour above must be
                                    // part-long and fill the right rectangle's height above the
                                    // part and kerf.
                                    if (sn[j].list == p[id].Coords[co].list && sn[j].nlist == p[id].Coords[co].nlist && (sn[j].X == l) && sn[j].Y == w + W_ + pad && sn[j].Length_U == L_ && sn[j].Width_U == (sn[i].Width_U - W_ - pad))
                                    {
                                        change = true; ch = j; j = sn.Count;
                                    }
                                }
                            }

                            //поймал соседа, перерассчитываем кромку
                            if (change)
                            {
                                // Cut true keeps the right rectangle at its full height and
                                // narrows the one above to the turned length W_. Cut false gives
                                // the one above the full span and trims the right one to the new
                                // height L_.
                                if (Cut)
                                {
                                    sn[i].X=l+W_+pad; sn[i].Y=w;
                                    int ld=sn[i].Length_U; int wd=sn[i].Width_U;
                                    sn[i].Length_U=L_+ld-W_; sn[i].Width_U=wd;
                                    sn[i].full=false;
                                    sn[i].Sq_U=sn[i].Length_U*sn[i].Width_U;

                                    sn[ch].X=l; sn[ch].Y=w+L_+pad;
                                    sn[ch].Length_U=W_; sn[ch].Width_U=W_+sn[ch].Width_U-L_;
                                    sn[ch].full=false;
                                    sn[ch].Sq_U=sn[ch].Length_U*sn[ch].Width_U;
                                    //---
                                    if (p[id].Coords[co].isTurn) p[id].Coords[co].isTurn = false;
                                    else p[id].Coords[co].isTurn = true;
                                }
                                else
                                {
                                    sn[i].X=l+W_+pad; sn[i].Y=w;
                                    int ld=sn[i].Length_U; int wd=sn[i].Width_U;
                                    sn[i].Length_U=ld+L_-W_; sn[i].Width_U=L_;
                                    sn[i].full=false;
                                    sn[i].Sq_U=sn[i].Length_U*sn[i].Width_U;

                                    sn[ch].X=l; sn[ch].Y=w+L_+pad;
                                    sn[ch].Length_U=L_+ld+pad; sn[ch].Width_U=W_+sn[ch].Width_U-L_;
                                    sn[ch].full=false;
                                    sn[ch].Sq_U=sn[ch].Length_U*sn[ch].Width_U;
                                    //---
                                    if (p[id].Coords[co].isTurn) p[id].Coords[co].isTurn = false;
                                    else p[id].Coords[co].isTurn = true;
                                }
                                fl = true; i = sn.Count;
                            }
                            //теперь ловим соседа сверху
                            else if (sn[i].Width_U == W_)
                            {
                                // With no neighbour and a right rectangle as high as the part, it
                                // is reshaped and the strip above is added. Example with Cut true:
                                // part at 0,0 sized 200 by 600, kerf 4, right rectangle at 204,0
                                // sized 800 by 600. It becomes 604,0 sized 400 by 600, and a new
                                // 600 by 396 rectangle starts at 0,204.
                                if (Cut)
                                {                    
                                    sn[i].X=l+W_+pad; sn[i].Y=w;
                                    int ld=sn[i].Length_U; int wd=sn[i].Width_U;
                                    sn[i].Length_U=ld+L_-W_; sn[i].Width_U=wd;
                                    sn[i].full=false;
                                    sn[i].Sq_U=sn[i].Length_U*sn[i].Width_U;
                                    //---
                                    Snip t = new Snip();
                                    t.X=l; t.Y=w+L_+pad;
                                    t.Length_U=W_; t.Width_U=wd-L_-pad;
                                    t.full=false;
                                    t.list=sn[i].list; t.nlist=sn[i].nlist;
                                    t.Sq_U=t.Length_U*t.Width_U;
                                    if (t.Length_U>0 && t.Width_U>0) GP.order.NSnips.Add(t);
                                    if (p[id].Coords[co].isTurn) p[id].Coords[co].isTurn = false;
                                    else p[id].Coords[co].isTurn = true;
                                }
                                else
                                {
                                    sn[i].X=l+W_+pad; sn[i].Y=w;
                                    int ld=sn[i].Length_U; int wd=sn[i].Width_U;
                                    sn[i].Length_U=ld+L_-W_; sn[i].Width_U=L_;
                                    sn[i].full=false;
                                    sn[i].Sq_U=sn[i].Length_U*sn[i].Width_U;
                                    //---
                                    Snip t = new Snip();
                                    t.X=l; t.Y=w+L_+pad;
                                    t.Length_U=L_+ld+pad; t.Width_U=wd-L_-pad;
                                    t.full=false;
                                    t.list=sn[i].list; t.nlist=sn[i].nlist;
                                    t.Sq_U=t.Length_U*t.Width_U;
                                    if (t.Length_U>0 && t.Width_U>0) GP.order.NSnips.Add(t);
                                    if (p[id].Coords[co].isTurn) p[id].Coords[co].isTurn = false;
                                    else p[id].Coords[co].isTurn = true;
                                }
                                fl = true; i = sn.Count;
                            }
                        }
                    }

                }
            }
        }
        return fl;
    }

    //удаление превьюшки на текущем активном расположении листов или снипов
    private void DeletePV(int OAS)
    {
        
        // Removes thumbnail OAS from its list and the scene, then renumbers the rows after it with
        // new labels and new listeners bound to their new view numbers. The old listeners are
        // removed because they captured the previous numbers. list and PVToggle are declared
        // inside the loop body, so each closure keeps its own value.
        if (OAS > 0) {
            GameObject PV_T = SheetsPV[OAS - 1];
            SheetsPV.RemoveAt(OAS - 1);
            // Destroy takes effect at the end of the frame; the row is already out of SheetsPV by
            // then.
            Destroy(PV_T);
            for (int i = OAS-1; i < SheetsPV.Count; i++)
            {
                Toggle PVToggle = SheetsPV[i].GetComponent<Toggle>();
                PVToggle.onValueChanged.RemoveAllListeners();
                int list = i + 1;
                // Labels are rebuilt as number, ListLength_U X ListWidth_U and a count of 1, not
                // from Sk_Utils' quantities.
                PVToggle.gameObject.GetComponentInChildren<Text>().text = list + ". " + o.parameters.ListLength_U + "X" + o.parameters.ListWidth_U + " - " + 1;
                PVToggle.onValueChanged.AddListener(delegate (bool a)
                {
                    Debug.Log("sheet delegate");
                    if (PVToggle.isOn)
                    {
                        PVToggle.gameObject.GetComponentInChildren<Text>().color = Color.white;
                    }
                    else PVToggle.gameObject.GetComponentInChildren<Text>().color = Color.black;

                    if (startCheck && PVToggle.isOn)
                    {
                        ActiveSheet = list;
                        DrawActiveSheet(list);
                    }
                });
            }
        }        
        else if (OAS < 0){            
            int j=-OAS-1;
            Debug.Log("Snips del k = " + j);
            GameObject PV_T = SnipsPV[j];
            SnipsPV.RemoveAt(j);
            Destroy(PV_T);
            for (int i = j; i < SnipsPV.Count; i++){
                Toggle PVToggle = SnipsPV[i].GetComponent<Toggle>();
                PVToggle.onValueChanged.RemoveAllListeners();
                int list = -i-1;
                // DeleteSheet calls this after lowering nCutted, so the stock number is looked up
                // for the new ordinal i+1.
                int ind = (int)GetIndexesForSnip(-list).x + 1;
                Debug.Log(" old " + PVToggle.gameObject.GetComponentInChildren<Text>().text);
                Debug.Log("OAS = " + OAS + " i = " + i + "  ind = " + ind + " list = " + list);
                // Stock rows get the same sheet-size text, preceded by the 1-based stock index.
                PVToggle.gameObject.GetComponentInChildren<Text>().text = ind + ". " + o.parameters.ListLength_U + "X" + o.parameters.ListWidth_U + " - " + 1;
                PVToggle.onValueChanged.AddListener(delegate (bool a)
                {
                    
                    if (PVToggle.isOn) {
                        PVToggle.gameObject.GetComponentInChildren<Text>().color = Color.white;
                    }
                    else PVToggle.gameObject.GetComponentInChildren<Text>().color = Color.black;

                    if (startCheck && PVToggle.isOn)
                    {
                        ActiveSheet = list;
                        DrawActiveSheet(list);
                    }
                });
            }
        }
        Debug.Log("NSIPS " + o.NSnips.Count);
    }
    //Удалить листок
    public void DeleteSheet()
    {
        // Deletes the active sheet or stock copy. Every part copy on it returns to the unplaced
        // state, and its free rectangles are removed. Items on later sheets, or on later copies of
        // the same stock, are renumbered down by one so numbering stays contiguous. The thumbnail
        // is then removed and a neighbouring view is selected through its thumbnail, or a fresh
        // sheet is added when nothing is left.
        Debug.Log("Delete Sheet >>> ActiveSheet = " + ActiveSheet);
        int OAS = ActiveSheet;
        if (ActiveSheet != 0)
        {
            if (ActiveSheet > 0)
            {
                // Example: deleting sheet 2 of 4 unplaces its copies and moves the items of sheets
                // 3 and 4 to 2 and 3. Stock items (negative list) and reset copies (list -1) are
                // left alone because they are not above OAS.
                o.SheetCount--;
                for(int j = 0; j < GP.order.Parts.Count; j++)
                {
                    for (int i = 0; i < GP.order.Parts[j].Amount; i++)
                    {
                        if (o.Parts[j].Coords[i].list == OAS)
                        {
                            GP.order.Parts[j].Coords[i].Cutted = false;
                            GP.order.Parts[j].Coords[i].isTurn = false;
                            GP.order.Parts[j].Coords[i].list = -1;
                            GP.order.Parts[j].Coords[i].nlist = -1;
                            GP.order.Parts[j].Coords[i].onList = false;
                            GP.order.Parts[j].Coords[i].X = -1;
                            GP.order.Parts[j].Coords[i].Y = -1;
                            GP.order.Parts[j].nPlased--;
                        }
                        else if (o.Parts[j].Coords[i].list > OAS)
                            GP.order.Parts[j].Coords[i].list = GP.order.Parts[j].Coords[i].list - 1;
                    }
                }
                //
                for (int i = 0; i < o.NSnips.Count; i++)
                {
                    if (o.NSnips[i].list == OAS)
                    {
                        // i-- revisits the index that holds the next element after RemoveAt.
                        o.NSnips.RemoveAt(i); i--;
                    }
                    else if (o.NSnips[i].list > OAS)
                        o.NSnips[i].list = o.NSnips[i].list - 1;
                }                
            }
            else
            {
                Debug.Log("Editor Del Snip ActiveSnipID = " + ActiveSnipID);
                // Only the copy count shrinks; the stock type itself stays in Snips.
                o.Snips[ActiveSnipID].nCutted--;
                o.UsedSnipsCount--;
                for (int j=0;j<o.Parts.Count;j++){
                    for (int i = 0; i < GP.order.Parts[j].Amount; i++){
                        // Copies on the deleted stock copy are unplaced. Copies on later copies of
                        // the same stock move down, so deleting copy 2 of 3 turns copy 3 into copy
                        // 2; other stock types keep their nlist.
                        if (o.Parts[j].Coords[i].list * -1 - 2 == ActiveSnipID && o.Parts[j].Coords[i].nlist == ActiveSnip_NList){
                            o.Parts[j].Coords[i].Cutted = false;
                            o.Parts[j].Coords[i].isTurn = false;
                            o.Parts[j].Coords[i].list = -1;
                            o.Parts[j].Coords[i].nlist = -1;
                            o.Parts[j].Coords[i].onList = false;
                            o.Parts[j].Coords[i].X = -1;
                            o.Parts[j].Coords[i].Y = -1;
                            o.Parts[j].nPlased--;
                        }
                        else if (o.Parts[j].Coords[i].list * -1 - 2 == ActiveSnipID && o.Parts[j].Coords[i].nlist > ActiveSnip_NList)
                            o.Parts[j].Coords[i].nlist = o.Parts[j].Coords[i].nlist - 1;
                    }
                }
                for (int i = 0; i < o.NSnips.Count; i++)
                {
                    if (o.NSnips[i].list * -1 - 2 == ActiveSnipID && o.NSnips[i].nlist == ActiveSnip_NList)
                    {
                        o.NSnips.RemoveAt(i); i--;
                    }
                    else if (o.NSnips[i].list * -1 - 2 == ActiveSnipID && o.NSnips[i].nlist > ActiveSnip_NList)
                        o.NSnips[i].nlist = o.NSnips[i].nlist - 1;
                }
            }

            // Runs after the counters were lowered, so renumbered rows resolve against the new
            // counts.
            DeletePV(OAS);
            int AS = ActiveSheet;
            bool NN = false;
            Debug.Log("OAS " + OAS);
            if (OAS > 0)
            {

                // Stays at the same number when it still exists, otherwise the last sheet.
                // Deleting sheet 3 of 3 shows sheet 2, and deleting sheet 1 of 3 shows the former
                // sheet 2, now sheet 1.
                if (o.SheetCount > 0)
                {
                    if (OAS < o.SheetCount) AS = OAS;
                    else AS = o.SheetCount;
                }
                else if (o.UsedSnipsCount > 0) AS = -o.UsedSnipsCount;
                else NN = true;
            }
            else if (OAS < 0)
            {
                // Stock ordinal -3 stays -3 if at least three copies remain, otherwise the last
                // copy is shown. With no copies left, sheet 1 is shown, and with nothing at all NN
                // asks for a new sheet.
                if (o.UsedSnipsCount > 0 )
                {
                    if (OAS > -o.UsedSnipsCount) AS = OAS;
                    else AS = -o.UsedSnipsCount;
                }
                else if (o.SheetCount > 0 ) AS = 1;
                else NN = true;

            }
            Debug.Log("NAS = " + AS);
            if (NN)
            {
                // AddListClick creates sheet 1 with its free rectangle and selects it.
                AddListClick();
                Debug.Log("del new");
            }
            else
            {
                ActiveSheet = AS;
                if (ActiveSheet < 0)
                {
                    Vector2 Ind = GetIndexesForSnip(ActiveSheet * -1);
                    ActiveSnipID = (int)Ind.x; ActiveSnip_NList = (int)Ind.y;
                    //
                    Debug.Log("SnipsPV C = " + SnipsPV.Count);
                    // The toggle is cleared first when already on, then set. Its listener switches
                    // ActiveSheet and draws the view when startCheck is true.
                    if (SnipsPV[-AS-1].GetComponent<Toggle>().isOn) SnipsPV[-AS-1].GetComponent<Toggle>().isOn = false;
                    SnipsPV[-AS-1].GetComponent<Toggle>().isOn = true;
                        
                }
                else
                {
                    //
                    if (SheetsPV[AS-1].GetComponent<Toggle>().isOn) SheetsPV[AS-1].GetComponent<Toggle>().isOn = false;
                    SheetsPV[AS-1].GetComponent<Toggle>().isOn = true;                        
                    

                }
            }
        }
        Debug.Log("END DELETE");
    }

    //==============================================================
    //Группа кнопок 
    //переключение в режим поворота детали
    public void RotateButtonClick ()
    {
        // Rotates the selected part through RotatePart and redraws the active view whether or not
        // the turn succeeded, which also refreshes the unplaced list after an editTurn change.
        if (SelectedPartView != null)
        {
            if (RotatePart())
            {
                DrawActiveSheet(ActiveSheet);
            }
            else
            {
                DrawActiveSheet(ActiveSheet);
            }
        }
    }
    //Комбинирование двух выделенных кусков
    public void CombineButtonClick ()
    {
        // Merges the two selected free rectangles when they touch across exactly one kerf. They
        // may be stacked (one's Y equals the other's Y plus width plus kerf, with overlapping X
        // ranges) or side by side (X plus length plus kerf, with overlapping Y ranges). The first
        // becomes the joined piece over the shared span, and overhangs stay in the second and,
        // when both ends overhang, in a new rectangle. Equal spans remove the second. Free
        // rectangles and the thumbnail are then redrawn and the button disabled, merged or not.
        Order o = GP.order;
        List<Snip> s = o.NSnips;
        int pad = o.parameters.Blade_U;
        // Both selections must be set; otherwise only the redraw and the button reset below
        // happen.
        if (SnipFirstView != null && SnipSecondView != null)
        {
            int ind1 = SnipFirstView.GetComponent<SnipEditScript>().IS;
            int ind2 = SnipSecondView.GetComponent<SnipEditScript>().IS;

            int X1 = s[ind1].X; int Y1 = s[ind1].Y;
            int L1 = s[ind1].Length_U; int W1 = s[ind1].Width_U;

            int X2 = s[ind2].X; int Y2 = s[ind2].Y;
            int L2 = s[ind2].Length_U; int W2 = s[ind2].Width_U;
            //
            if (Y1 == Y2 + W2 + pad && X1 + L1 > X2 && X1 < X2 + L2)
            {
                // Same span: first at 0,304 sized 500 by 200 and second at 0,0 sized 500 by 300
                // with kerf 4 give one 500 by 504 rectangle at 0,0, and the second is removed.
                if (X1 == X2 && L1 == L2)
                {
                    s[ind1].X = X1; s[ind1].Y = Y2;
                    s[ind1].Length_U = L1; s[ind1].Width_U = W1 + W2 + pad;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    GP.order.NSnips.RemoveAt(ind2);
                }
                else if (X1 > X2 && X1 + L1 == X2 + L2)
                {
                    // Right ends align and the first starts later: the joined piece takes the
                    // first's span, and the second keeps its own left part up to one kerf before
                    // X1.
                    s[ind1].X = X1; s[ind1].Y = Y2;
                    s[ind1].Length_U = L1; s[ind1].Width_U = W1 + W2 + pad;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;

                    s[ind2].X = X2; s[ind2].Y = Y2;
                    s[ind2].Length_U = L2 - L1 - pad; s[ind2].Width_U = W2;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                }
                else if (X1 == X2 && L1 < L2)
                {
                    // Left ends align and the second is longer: the second keeps the part to the
                    // right of the first, one kerf away.
                    s[ind1].X = X1; s[ind1].Y = Y2;
                    s[ind1].Length_U = L1; s[ind1].Width_U = W1 + W2 + pad;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;

                    s[ind2].X = X1 + L1 + pad; s[ind2].Y = Y2;
                    s[ind2].Length_U = L2 - L1 - pad; s[ind2].Width_U = W2;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                }
                else if (X1 == X2 && L1 > L2)
                {
                    // The first is longer: the joined piece uses the second's length, and the
                    // second rectangle is reused for the first's right leftover at the first's Y.
                    s[ind1].X = X1; s[ind1].Y = Y2;
                    s[ind1].Length_U = L2; s[ind1].Width_U = W1 + W2 + pad;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X1 + L2 + pad; s[ind2].Y = Y1;
                    s[ind2].Length_U = L1 - L2 - pad; s[ind2].Width_U = W1;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                }
                else if (X1 < X2 && X1 + L1 == X2 + L2)
                {
                    // The second starts later and right ends align: the joined piece takes the
                    // second's span, and the second rectangle becomes the first's left leftover,
                    // L1-L2-pad long.
                    s[ind1].X = X2; s[ind1].Y = Y2;
                    s[ind1].Length_U = L2; s[ind1].Width_U = W1 + W2 + pad;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X1; s[ind2].Y = Y1;
                    s[ind2].Length_U = L1 - L2 - pad; s[ind2].Width_U = W1;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                }
                else if (X1 < X2 && X1 + L1 > X2 + L2)
                {
                    // The second lies within the first's span: the joined piece covers the second,
                    // the first's left overhang goes to the second rectangle, and its right
                    // overhang goes to a new one.
                    s[ind1].X = X2; s[ind1].Y = Y2;
                    s[ind1].Length_U = L2; s[ind1].Width_U = W1 + W2 + pad;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X1; s[ind2].Y = Y1;
                    s[ind2].Length_U = X2 - X1 - pad; s[ind2].Width_U = W1;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                    //
                    Snip t = new Snip();
                    t.X = X2 + L2 + pad; t.Y = Y1;
                    t.Length_U = X1 + L1 - (X2 + L2 + pad); t.Width_U = W1;
                    t.full = false; t.list = s[ind1].list; t.nlist = s[ind1].nlist;
                    t.Sq_U = t.Length_U * t.Width_U;
                    if (t.Length_U > 0 && t.Width_U > 0) GP.order.NSnips.Add(t);
                }
                else if (X1 > X2 && X1 + L1 < X2 + L2)
                {
                    // The first lies within the second's span: the mirror case, with the second's
                    // two overhangs split between the second rectangle and a new one.
                    s[ind1].X = X1; s[ind1].Y = Y2;
                    s[ind1].Length_U = L1; s[ind1].Width_U = W1 + W2 + pad;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X2; s[ind2].Y = Y2;
                    s[ind2].Length_U = X1 - X2 - pad; s[ind2].Width_U = W2;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                    //
                    Snip t = new Snip();
                    t.X = X1 + L1 + pad; t.Y = Y2;
                    t.Length_U = X2 + L2 - (X1 + L1 + pad); t.Width_U = W2;
                    t.full = false; t.list = s[ind1].list; t.nlist = s[ind1].nlist;
                    t.Sq_U = t.Length_U * t.Width_U;
                    if (t.Length_U > 0 && t.Width_U > 0) GP.order.NSnips.Add(t);
                }
                else if (X1 > X2 && X1 + L1 > X2 + L2)
                {
                    // The ranges overlap with the first further right: the joined piece runs from
                    // X1 to the second's right end, the second keeps its left overhang, and a new
                    // rectangle takes the first's right overhang.
                    s[ind1].X = X1; s[ind1].Y = Y2;
                    s[ind1].Length_U = X2 + L2 - X1; s[ind1].Width_U = W1 + W2 + pad;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X2; s[ind2].Y = Y2;
                    s[ind2].Length_U = X1 - X2 - pad; s[ind2].Width_U = W2;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                    //
                    Snip t = new Snip();
                    t.X = X2 + L2 + pad; t.Y = Y1;
                    t.Length_U = X1 + L1 - X2 - L2 - pad; t.Width_U = W1;
                    t.full = false; t.list = s[ind1].list; t.nlist = s[ind1].nlist;
                    t.Sq_U = t.Length_U * t.Width_U;
                    if (t.Length_U > 0 && t.Width_U > 0) GP.order.NSnips.Add(t);
                }
                else if (X1 < X2 && X1 + L1 < X2 + L2)
                {
                    // Example with the first further left: first at 0,304 sized 300 by 200, second
                    // at 100,0 sized 500 by 300, kerf 4. The result is a joined piece at 100,0
                    // sized 200 by 504, the second at 304,0 sized 296 by 300, and a new 96 by 200
                    // rectangle at 0,304.
                    s[ind1].X = X2; s[ind1].Y = Y2;
                    s[ind1].Length_U = X1 + L1 - X2; s[ind1].Width_U = W1 + W2 + pad;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X1 + L1 + pad; s[ind2].Y = Y2;
                    s[ind2].Length_U = X2 + L2 - X1 - L1 - pad; s[ind2].Width_U = W2;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                    //
                    Snip t = new Snip();
                    t.X = X1; t.Y = Y1;
                    t.Length_U = X2 - X1 - pad; t.Width_U = W1;
                    t.full = false;
                    t.list = s[ind1].list; t.nlist = s[ind1].nlist;
                    t.Sq_U = t.Length_U * t.Width_U;
                    if (t.Length_U > 0 && t.Width_U > 0) GP.order.NSnips.Add(t);
                }
            }
            //
            else if (Y2 == Y1 + W1 + pad && X1 + L1 > X2 && X1 < X2 + L2)
            {
                // Second directly above the first: the same cases mirrored, with the joined piece
                // starting at Y1.
                if (X1 == X2 && L1 == L2)
                {
                    s[ind1].X = X1; s[ind1].Y = Y1;
                    s[ind1].Length_U = L1; s[ind1].Width_U = W1 + W2 + pad;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    GP.order.NSnips.RemoveAt(ind2);
                }
                else if (X1 < X2 && X1 + L1 == X2 + L2)
                {
                    s[ind1].X = X2; s[ind1].Y = Y1;
                    s[ind1].Length_U = L2; s[ind1].Width_U = W1 + W2 + pad;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X1; s[ind2].Y = Y1;
                    s[ind2].Length_U = L1 - L2 - pad; s[ind2].Width_U = W1;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                }
                else if (X1 == X2 && L1 > L2)
                {
                    s[ind1].X = X1; s[ind1].Y = Y1;
                    s[ind1].Length_U = L2; s[ind1].Width_U = W1 + W2 + pad;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X1 + L2 + pad; s[ind2].Y = Y1;
                    s[ind2].Length_U = L1 - L2 - pad; s[ind2].Width_U = W1;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                }
                else if (X1 == X2 && L1 < L2)
                {
                    s[ind1].X = X1; s[ind1].Y = Y1;
                    s[ind1].Length_U = L1; s[ind1].Width_U = W1 + W2 + pad;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X1 + L1 + pad; s[ind2].Y = Y2;
                    s[ind2].Length_U = L2 - L1 - pad; s[ind2].Width_U = W2;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                }
                else if (X1 > X2 && X1 + L1 == X2 + L2)
                {
                    s[ind1].X = X1; s[ind1].Y = Y1;
                    s[ind1].Length_U = L1; s[ind1].Width_U = W1 + W2 + pad;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X2; s[ind2].Y = Y2;
                    s[ind2].Length_U = L2 - L1 - pad; s[ind2].Width_U = W2;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                }
                else if (X1 > X2 && X1 + L1 < X2 + L2)
                {
                    s[ind1].X = X1; s[ind1].Y = Y1;
                    s[ind1].Length_U = L1; s[ind1].Width_U = W1 + W2 + pad;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X2; s[ind2].Y = Y2;
                    s[ind2].Length_U = X1 - X2 - pad; s[ind2].Width_U = W2;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                    //
                    Snip t = new Snip();
                    t.X = X1 + L1 + pad; t.Y = Y2;
                    t.Length_U = X2 + L2 - X1 - L1 - pad; t.Width_U = W2;
                    t.full = false; t.list = s[ind1].list; t.nlist = s[ind1].nlist;
                    t.Sq_U = t.Length_U * t.Width_U;
                    if (t.Length_U > 0 && t.Width_U > 0) GP.order.NSnips.Add(t);
                }
                else if (X1 < X2 && X1 + L1 > X2 + L2)
                {
                    s[ind1].X = X2; s[ind1].Y = Y1;
                    s[ind1].Length_U = L2; s[ind1].Width_U = W1 + W2 + pad;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X1; s[ind2].Y = Y1;
                    s[ind2].Length_U = X2 - X1 - pad; s[ind2].Width_U = W1;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                    //
                    Snip t = new Snip();
                    t.X = X2 + L2 + pad; t.Y = Y1;
                    t.Length_U = X1 + L1 - (X2 + L2 + pad); t.Width_U = W1;
                    t.full = false;
                    t.list = s[ind1].list; t.nlist = s[ind1].nlist;
                    t.Sq_U = t.Length_U * t.Width_U;
                    if (t.Length_U > 0 && t.Width_U > 0) GP.order.NSnips.Add(t);
                }
                else if (X1 > X2 && X1 + L1 > X2 + L2)
                {
                    s[ind1].X = X1; s[ind1].Y = Y1;
                    s[ind1].Length_U = X2 + L2 - X1; s[ind1].Width_U = W1 + W2 + pad;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X2 + L2 + pad; s[ind2].Y = Y1;
                    s[ind2].Length_U = X1 + L1 - X2 - L2 - pad; s[ind2].Width_U = W1;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                    //
                    Snip t = new Snip();
                    t.X = X2; t.Y = Y2;
                    t.Length_U = X1 - X2 - pad; t.Width_U = W2;
                    t.full = false;
                    t.list = s[ind1].list; t.nlist = s[ind1].nlist;
                    t.Sq_U = t.Length_U * t.Width_U;
                    if (t.Length_U > 0 && t.Width_U > 0) GP.order.NSnips.Add(t);
                }
                else if (X1 < X2 && X1 + L1 < X2 + L2)
                {
                    s[ind1].X = X2; s[ind1].Y = Y1;
                    s[ind1].Length_U = X1 + L1 - X2; s[ind1].Width_U = W1 + W2 + pad;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X1; s[ind2].Y = Y1;
                    s[ind2].Length_U = X2 - X1 - pad; s[ind2].Width_U = W1;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                    //
                    Snip t = new Snip();
                    t.X = X1 + L1 + pad; t.Y = Y2;
                    t.Length_U = X2 + L2 - X1 - L1 - pad; t.Width_U = W2;
                    t.full = false; t.list = s[ind1].list; t.nlist = s[ind1].nlist;
                    t.Sq_U = t.Length_U * t.Width_U;
                    if (t.Length_U > 0 && t.Width_U > 0) GP.order.NSnips.Add(t);
                }
            }            
            //
            else if (X2 == X1 + L1 + pad && Y1 + W1 > Y2 && Y1 < Y2 + W2)
            {
                // Second directly right of the first: cases split by Y alignment instead of X, and
                // the joined piece spans L1+pad+L2 over the shared Y range.
                if (Y1 == Y2 && W1 == W2)
                {
                    s[ind1].X = X1; s[ind1].Y = Y1;
                    s[ind1].Length_U = L1 + pad + L2; s[ind1].Width_U = W1;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    GP.order.NSnips.RemoveAt(ind2);
                }
                else if (Y1 > Y2 && Y1 + W1 == Y2 + W2)
                {
                    s[ind1].X = X1; s[ind1].Y = Y1;
                    s[ind1].Length_U = L1 + pad + L2; s[ind1].Width_U = W1;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;

                    s[ind2].X = X2; s[ind2].Y = Y2;
                    s[ind2].Length_U = L2; s[ind2].Width_U = Y1 - Y2 - pad;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                }
                else if (Y1 == Y2 && W1 < W2)
                {
                    s[ind1].X = X1; s[ind1].Y = Y1;
                    s[ind1].Length_U = L1 + pad + L2; s[ind1].Width_U = W1;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;

                    s[ind2].X = X2; s[ind2].Y = Y1 + W1 + pad;
                    s[ind2].Length_U = L2; s[ind2].Width_U = Y2 + W2 - Y1 - W1 - pad;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                }
                else if (Y1 == Y2 && W1 > W2)
                {
                    s[ind1].X = X1; s[ind1].Y = Y1;
                    s[ind1].Length_U = L1 + pad + L2; s[ind1].Width_U = W2;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X1; s[ind2].Y = Y1 + W2 + pad;
                    s[ind2].Length_U = L1; s[ind2].Width_U = Y1 + W1 - Y2 - W2 - pad;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                }
                else if (Y1 < Y2 && Y1 + W1 == Y2 + W2)
                {
                    s[ind1].X = X1; s[ind1].Y = Y2;
                    s[ind1].Length_U = L1 + pad + L2; s[ind1].Width_U = W2;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X1; s[ind2].Y = Y1;
                    s[ind2].Length_U = L1; s[ind2].Width_U = Y2 - Y1 - pad;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                }
                else if (Y1 < Y2 && Y1 + W1 > Y2 + W2)
                {
                    s[ind1].X = X1; s[ind1].Y = Y2;
                    s[ind1].Length_U = L1 + pad + L2; s[ind1].Width_U = W2;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X1; s[ind2].Y = Y1;
                    s[ind2].Length_U = L1; s[ind2].Width_U = Y2 - Y1 - pad;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                    //
                    Snip t = new Snip();
                    t.X = X1; t.Y = Y2 + W2 + pad;
                    t.Length_U = L1; t.Width_U = Y1 + W1 - Y2 - W2 - pad;
                    t.full = false; t.list = s[ind1].list; t.nlist = s[ind1].nlist;
                    t.Sq_U = t.Length_U * t.Width_U;
                    if (t.Length_U > 0 && t.Width_U > 0) GP.order.NSnips.Add(t);
                }
                else if (Y1 > Y2 && Y1 + W1 < Y2 + W2)
                {
                    s[ind1].X = X1; s[ind1].Y = Y1;
                    s[ind1].Length_U = L1 + pad + L2; s[ind1].Width_U = W1;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X2; s[ind2].Y = Y2;
                    s[ind2].Length_U = L2; s[ind2].Width_U = Y1 - Y2 - pad;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                    //
                    Snip t = new Snip();
                    t.X = X2; t.Y = Y1 + W1 + pad;
                    t.Length_U = L2; t.Width_U = Y2 + W2 - Y1 - W1 - pad;
                    t.full = false; t.list = s[ind1].list; t.nlist = s[ind1].nlist;
                    t.Sq_U = t.Length_U * t.Width_U;
                    if (t.Length_U > 0 && t.Width_U > 0) GP.order.NSnips.Add(t);
                }
                else if (Y1 > Y2 && Y1 + W1 > Y2 + W2)
                {
                    s[ind1].X = X1; s[ind1].Y = Y1;
                    // Partial overlap: the joined height is the overlap Y2+W2-Y1. The first's part
                    // at higher Y goes to a new rectangle, and the second's part at lower Y stays
                    // in the second.
                    s[ind1].Length_U = L1 + pad + L2; s[ind1].Width_U = Y2 + W2 - Y1;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X2; s[ind2].Y = Y2;
                    s[ind2].Length_U = L2; s[ind2].Width_U = Y1 - Y2 - pad;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                    //
                    Snip t = new Snip();
                    t.X = X1; t.Y = Y2 + W2 + pad;
                    t.Length_U = L1; t.Width_U = Y1 + W1 - Y2 - W2 - pad;
                    t.full = false; t.list = s[ind1].list; t.nlist = s[ind1].nlist;
                    t.Sq_U = t.Length_U * t.Width_U;
                    if (t.Length_U > 0 && t.Width_U > 0) GP.order.NSnips.Add(t);
                }
                else if (Y1 < Y2 && Y1 + W1 < Y2 + W2)
                {
                    s[ind1].X = X1; s[ind1].Y = Y2;
                    s[ind1].Length_U = L1 + pad + L2; s[ind1].Width_U = Y1 + W1 - Y2;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X1; s[ind2].Y = Y1;
                    s[ind2].Length_U = L1; s[ind2].Width_U = Y2 - Y1 - pad;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                    //
                    Snip t = new Snip();
                    t.X = X2; t.Y = Y1 + W1 + pad;
                    t.Length_U = L2; t.Width_U = Y2 + W2 - Y1 - W1 - pad;
                    t.full = false; t.list = s[ind1].list; t.nlist = s[ind1].nlist;
                    t.Sq_U = t.Length_U * t.Width_U;
                    if (t.Length_U > 0 && t.Width_U > 0) GP.order.NSnips.Add(t);
                }
            }
            else if (X2 + L2 + pad == X1 && Y1 + W1 > Y2 && Y1 < Y2 + W2)
            {
                // First directly right of the second: the same cases, with the joined piece
                // starting at X2.
                if (Y1 == Y2 && W1 == W2)
                {
                    s[ind1].X = X2; s[ind1].Y = Y1;
                    s[ind1].Length_U = L1 + pad + L2; s[ind1].Width_U = W1;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    GP.order.NSnips.RemoveAt(ind2);
                }
                else if (Y1 > Y2 && Y1 + W1 == Y2 + W2)
                {
                    s[ind1].X = X2; s[ind1].Y = Y1;
                    s[ind1].Length_U = L1 + pad + L2; s[ind1].Width_U = W1;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;

                    s[ind2].X = X2; s[ind2].Y = Y2;
                    s[ind2].Length_U = L2; s[ind2].Width_U = Y1 - Y2 - pad;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                }
                else if (Y1 == Y2 && W1 < W2)
                {
                    s[ind1].X = X2; s[ind1].Y = Y1;
                    s[ind1].Length_U = L1 + pad + L2; s[ind1].Width_U = W1;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;

                    s[ind2].X = X2; s[ind2].Y = Y1 + W1 + pad;
                    s[ind2].Length_U = L2; s[ind2].Width_U = Y2 + W2 - Y1 - W1 - pad;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                }
                else if (Y1 == Y2 && W1 > W2)
                {
                    s[ind1].X = X2; s[ind1].Y = Y1;
                    s[ind1].Length_U = L1 + pad + L2; s[ind1].Width_U = W2;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X1; s[ind2].Y = Y1 + W2 + pad;
                    s[ind2].Length_U = L1; s[ind2].Width_U = Y1 + W1 - Y2 - W2 - pad;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                }
                else if (Y1 < Y2 && Y1 + W1 == Y2 + W2)
                {
                    s[ind1].X = X2; s[ind1].Y = Y2;
                    s[ind1].Length_U = L1 + pad + L2; s[ind1].Width_U = W2;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X1; s[ind2].Y = Y1;
                    s[ind2].Length_U = L1; s[ind2].Width_U = Y2 - Y1 - pad;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                }
                else if (Y1 < Y2 && Y1 + W1 > Y2 + W2)
                {
                    s[ind1].X = X2; s[ind1].Y = Y2;
                    s[ind1].Length_U = L1 + pad + L2; s[ind1].Width_U = W2;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X1; s[ind2].Y = Y1;
                    s[ind2].Length_U = L1; s[ind2].Width_U = Y2 - Y1 - pad;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                    //
                    Snip t = new Snip();
                    t.X = X1; t.Y = Y2 + W2 + pad;
                    t.Length_U = L1; t.Width_U = Y1 + W1 - Y2 - W2 - pad;
                    t.full = false; t.list = s[ind1].list; t.nlist = s[ind1].nlist;
                    t.Sq_U = t.Length_U * t.Width_U;
                    if (t.Length_U > 0 && t.Width_U > 0) GP.order.NSnips.Add(t);
                }
                else if (Y1 > Y2 && Y1 + W1 < Y2 + W2)
                {
                    s[ind1].X = X2; s[ind1].Y = Y1;
                    s[ind1].Length_U = L1 + pad + L2; s[ind1].Width_U = W1;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X2; s[ind2].Y = Y2;
                    s[ind2].Length_U = L2; s[ind2].Width_U = Y1 - Y2 - pad;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                    //
                    Snip t = new Snip();
                    t.X = X2; t.Y = Y1 + W1 + pad;
                    t.Length_U = L2; t.Width_U = Y2 + W2 - Y1 - W1 - pad;
                    t.full = false; t.list = s[ind1].list; t.nlist = s[ind1].nlist;
                    t.Sq_U = t.Length_U * t.Width_U;
                    if (t.Length_U > 0 && t.Width_U > 0) GP.order.NSnips.Add(t);
                }
                else if (Y1 > Y2 && Y1 + W1 > Y2 + W2)
                {
                    s[ind1].X = X2; s[ind1].Y = Y1;
                    s[ind1].Length_U = L1 + pad + L2; s[ind1].Width_U = Y2 + W2 - Y1;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X2; s[ind2].Y = Y2;
                    s[ind2].Length_U = L2; s[ind2].Width_U = Y1 - Y2 - pad;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                    //
                    Snip t = new Snip();
                    t.X = X1; t.Y = Y2 + W2 + pad;
                    t.Length_U = L1; t.Width_U = Y1 + W1 - Y2 - W2 - pad;
                    t.full = false; t.list = s[ind1].list; t.nlist = s[ind1].nlist;
                    t.Sq_U = t.Length_U * t.Width_U;
                    if (t.Length_U > 0 && t.Width_U > 0) GP.order.NSnips.Add(t);
                }
                else if (Y1 < Y2 && Y1 + W1 < Y2 + W2)
                {
                    s[ind1].X = X2; s[ind1].Y = Y2;
                    s[ind1].Length_U = L1 + pad + L2; s[ind1].Width_U = Y1 + W1 - Y2;
                    s[ind1].full = false; s[ind1].Sq_U = s[ind1].Length_U * s[ind1].Width_U;
                    //
                    s[ind2].X = X1; s[ind2].Y = Y1;
                    s[ind2].Length_U = L1; s[ind2].Width_U = Y2 - Y1 - pad;
                    s[ind2].full = false; s[ind2].Sq_U = s[ind2].Length_U * s[ind2].Width_U;
                    //
                    Snip t = new Snip();
                    t.X = X2; t.Y = Y1 + W1 + pad;
                    t.Length_U = L2; t.Width_U = Y2 + W2 - Y1 - W1 - pad;
                    t.full = false; t.list = s[ind1].list; t.nlist = s[ind1].nlist;
                    t.Sq_U = t.Length_U * t.Width_U;
                    if (t.Length_U > 0 && t.Width_U > 0) GP.order.NSnips.Add(t);
                }
            }
        }
        // Only free rectangles are redrawn; part views stay as they are.
        DrawActiveSnips();
        ReDrawPreview(ActiveSheet);
        CombineButton.interactable = false;
    }
	
    //Сохранение текущего активного листа
    public void SaveActiveSheet(){        
        // Stores the current view number, which Start reads back as ActiveEditSheet.
        GP.order.parameters.ActiveEditSheet=ActiveSheet;     
    }	

    void OnApplicationQuit() {
        // Saves through AutoSaveScript on GI when the application quits.
        Debug.Log("Editor Destroy");
        GI.GetComponent<AutoSaveScript>().Save(true);        
    }
    void Update()
    {
        // Performs at most one pending redraw per frame and detects container resizes. When
        // ESContainer's size differs from the one GetScK recorded by a whole pixel or more, reDraw
        // is set and the next frame redraws at the new scale. The int casts truncate, so a 0.6 px
        // difference is ignored while 1.2 px counts.
        if (reDraw)
        {
            // Refreshes the cached size before drawing; DrawActiveSheet also calls GetScK.
            GetScK();
            DrawActiveSheet(ActiveSheet);
            Debug.Log("Editor Update");
            reDraw = false;
        }
        if ((int)(screenHeight - ESContainer.GetComponent<RectTransform>().rect.height) != 0 || (int)(screenWidth - ESContainer.GetComponent<RectTransform>().rect.width) != 0)
        {
            reDraw = true;
        }
    }
    //возвращает исходный индекс снипа для чтения из базы данных по id и списку
    Vector2 GetIndexesForSnip(int N)
    {
        // Maps a 1-based ordinal N over all cut stock copies, counted in Snips order, to a stock
        // index in x and a copy number in y. With nCutted [2,0,3] and N 4, the two copies of stock
        // 0 and stock 1 with none are skipped, giving x 2, y 2. An N above the total leaves both
        // at -1.
        Vector2 ind = new Vector2();
        int ls = 0;
        int ID = -1;
        int NL = -1;
        for (int i = 0; i < GP.order.Snips.Count; i++)
        {
            // Types without cut copies are skipped; ls adds up the copies of earlier types.
            if (o.Snips[i].nCutted > 0 && o.Snips[i].nCutted + ls < N) ls = o.Snips[i].nCutted + ls;
            else if (o.Snips[i].nCutted > 0 && o.Snips[i].nCutted + ls >= N)
            {
                ID = i;
                NL = N - ls;
                // Setting i to the count ends the loop after the match.
                i = o.Snips.Count;
            }
        }
        ind.x = ID;
        ind.y = NL;
        return ind;
    }

    //получение AS для снипа по id- и nlist
    private int GetAS_forSnip(int id,int nlist){
        // Inverse of GetIndexesForSnip: the cut copies of every earlier stock type plus nlist.
        // With nCutted [2,0,3], stock 2 copy 2 gives 4.
        int As=0;
        for (int i=0;i<id;i++){
            As=As+ o.Snips[i].nCutted;
        }
        As=As+nlist;
        return As;
    }
    
    void Localization(){
       // Reads the captions from GP.Lng_ by key. The sheets and snips keys also fill the headers
       // of the preview sections.
       string lan;
        GP.Lng_.TryGetValue("k_editor",out lan);Header.text=lan;
        GP.Lng_.TryGetValue("k_sheets",out lan);SheetsToggleText.text=lan;
        GP.Lng_.TryGetValue("k_snips",out lan);SnipsToggleText.text=lan;
        GP.Lng_.TryGetValue("k_notplased_part",out lan);NotPlasedText.text=lan;NP_Lng = lan;
        GP.Lng_.TryGetValue("k_sheets", out Lng_Sheets);
        GP.Lng_.TryGetValue("k_snips", out Lng_Snips);
    }
    
    private float GetScK()
    {
        // Returns the pixels-per-unit scale that fits the sheet into ESContainer with 50 px less
        // than the container on each axis. It takes the smaller ratio, compared after scaling by
        // 100 and truncating, and records the container size for Update. A 1000 by 700 container
        // and a 2800 by 2070 sheet give 0.339 and 0.314, so 0.314 is used. The sheet size is used
        // even for stock views.
        float ScK;
        float L = (ESContainer.GetComponent<RectTransform>().rect.width - 50) / GP.order.parameters.ListLength_U;
        float W = (ESContainer.GetComponent<RectTransform>().rect.height - 50) / GP.order.parameters.ListWidth_U;
        if ((int)(L * 100 - W * 100) <= 0) ScK=L; else ScK=W;            
        screenWidth = ESContainer.GetComponent<RectTransform>().rect.width;
        screenHeight = ESContainer.GetComponent<RectTransform>().rect.height;
        return ScK;
    }
}
