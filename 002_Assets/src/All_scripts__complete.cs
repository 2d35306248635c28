/*
 * Holds several independent pieces: a startup component that fetches a version string over HTTP
 * and logs it, two UI components that show and edit the parts of a shared order, and a class that
 * derives a hex identifier from the current time. Both UI components get the order from the
 * GlobalParameters component on the scene object named "GI", so they read and change the same
 * Parts and NSnips data that other components draw. PartCutScript marks placed parts as cut on
 * click, cycling through three display states. PartEditScript lets the user select, hover and drag
 * part views between the parts list and free sheet areas held in NSnips, creating and merging free
 * areas as parts move. Salsa20 runs the Salsa20/20 core over a timestamp and keeps the first 32
 * hex digits as its id.
 */
using System;
using System.Text;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.Rendering;
using Newtonsoft.Json;



///
/// Начало StartTestScript
///

public class StartTestScript : MonoBehaviour
{
    private static readonly string url = "https://updates.example/wp-json/app/v1/get-win-actual-version/";
    /// <summary>
    /// Runs once when the component starts and awaits the request without blocking the frame;
    /// because it is async void, only the catch below sees a failure, so any network or HTTP status
    /// error ends up as a logged message.
    /// </summary>
    private async void Start()
    {
        try
        {
            string responseString = await GetActualVersion();
            // The body is logged here and also inside GetActualVersion, so a successful call
            // produces two log entries.
            Debug.Log("Ответ сервера: " + responseString);
        }
        catch (Exception e)
        {
            Debug.LogError("Ошибка при выполнении запроса: " + e.Message);
        }
    }
    /// <summary>
    /// Sends a GET to the fixed url and returns the response body as a string; a new HttpClient is
    /// created and disposed for each call.
    /// </summary>
    public static async Task<string> GetActualVersion()
    {
        using (HttpClient client = new HttpClient())
        {
            HttpResponseMessage response = await client.GetAsync(url);
            // Throws HttpRequestException for any non-success status code, so the caller receives
            // either a body from a successful response or an exception, never an error page.
            response.EnsureSuccessStatusCode();
            string responseString = await response.Content.ReadAsStringAsync();
            Debug.Log(responseString);
            return responseString;
        }
    }
}

///
/// Конец StartTestScript
///

///
/// Начало PartCutScript
///

public class PartCutScript : MonoBehaviour
{
    /// <summary>
    /// Display state for the next click: 0 shows the part as selected with its sizes and edging, 1
    /// marks it cut, 2 returns it to plain uncut. ONClick acts on the current value and then
    /// advances it.
    /// </summary>
    public int Cut;
    private Color stColor;
    private Text LText, WText;
    private Image L1Edge, L2Edge, W1Edge, W2Edge, SlotL1, SlotL2, SlotW1, SlotW2;
    [SerializeField] private Sprite line, shtrih, slot, pp;
    [SerializeField] private Image PP;
    /// <summary>
    /// Index of the part in order.Parts and of its placement in that part's Coords; these are set
    /// from outside and are what ONClick uses, while onDraw takes its own arguments.
    /// </summary>
    public int iPart, coPart;
    private Order order;
    
    void Start()
    {
        // Looks up the shared labels and edge and slot images by their scene names; a missing
        // object makes Find return null and the GetComponent call throw.
        LText = GameObject.Find("CutLengthText").GetComponent<Text>();
        WText = GameObject.Find("CutWidthText").GetComponent<Text>();
        L1Edge = GameObject.Find("EdgingL1").GetComponent<Image>();
        L2Edge = GameObject.Find("EdgingL2").GetComponent<Image>();
        W1Edge = GameObject.Find("EdgingW1").GetComponent<Image>();
        W2Edge = GameObject.Find("EdgingW2").GetComponent<Image>();

        SlotL1 = GameObject.Find("SlotsL1").GetComponent<Image>();
        SlotL2 = GameObject.Find("SlotsL2").GetComponent<Image>();
        SlotW1 = GameObject.Find("SlotsW1").GetComponent<Image>();
        SlotW2 = GameObject.Find("SlotsW2").GetComponent<Image>();

        order = GameObject.Find("GI").GetComponent<GlobalParameters>().order;
    }

    /// <summary>
    /// Prepares the view for placement co of part id when it is drawn. A placement already cut is
    /// shown grey with Cut set to 2, so the first click makes it white and uncut. Parts with PP get
    /// their marker image made opaque.
    /// </summary>
    public void onDraw(int id, int co)
    {
        // Reads the order again here, so drawing uses the current order even if this runs before
        // Start.
        order = GameObject.Find("GI").GetComponent<GlobalParameters>().order;
        
        if (order.Parts[id].Coords[co].Cutted)
        {
            gameObject.GetComponent<Image>().color = Color.grey;
            Cut = 2;
        }
        if ( order.Parts[id].PP)
        {
            Color col = PP.color;
            // Only alpha is changed, so the marker keeps the tint set on it and just becomes
            // visible.
            col.a = 1f;
            PP.color = col;
            PP.sprite = pp;
        }

    }

    /// <summary>
    /// Applies the state held in Cut, updating both the image color and the Cutted flag in the
    /// shared order, then advances Cut, so repeated clicks go 0, 1, 2, 0 and so on.
    /// </summary>
    public void ONClick()
    {
        switch (Cut)
        {
            case 0:
                {
                    gameObject.GetComponent<Image>().color = Color.green;
                    order.Parts[iPart].Coords[coPart].Cutted = false;
                    // The shared labels show the dimensions of this part only in state 0; states 1
                    // and 2 clear them.
                    LText.text = order.Parts[iPart]._length;
                    WText.text = order.Parts[iPart]._width;
                    // ELength picks sprites for the two long edges: 0 none, 1 a line on the first,
                    // 2 lines on both, 3 a dashed sprite on the first, 4 dashed on both, 5 line on
                    // the first and dashed on the second. Any other value leaves the previous
                    // sprites in place.
                    switch (order.Parts[iPart].ELength)
                    {
                        case 0:
                            {
                                L1Edge.sprite = null;
                                L2Edge.sprite = null;
                                break;
                            }
                        case 1:
                            {
                                L1Edge.sprite = line;
                                L2Edge.sprite = null;
                                break;
                            }
                        case 2:
                            {
                                L1Edge.sprite = line;
                                L2Edge.sprite = line;
                                break;
                            }
                       
                        case 3:
                            {
                                L1Edge.sprite = shtrih;
                                L2Edge.sprite = null;
                                break;
                            }
                        case 4:
                            {
                                L1Edge.sprite = shtrih;
                                L2Edge.sprite = shtrih;
                                break;
                            }
                        case 5:
                            {
                                L1Edge.sprite = line;
                                L2Edge.sprite = shtrih;
                                break;
                            }
                    }
                    // EWidth uses the same 0 to 5 codes as ELength, applied to the two short
                    // edges.
                    switch (order.Parts[iPart].EWidth)
                    {
                        case 0:
                            {
                                W1Edge.sprite = null;
                                W2Edge.sprite = null;
                                break;
                            }
                        case 1:
                            {
                                W1Edge.sprite = line;
                                W2Edge.sprite = null;
                                break;
                            }
                        case 2:
                            {
                                W1Edge.sprite = line;
                                W2Edge.sprite = line;
                                break;
                            }
                        case 3:
                            {
                                W1Edge.sprite = shtrih;
                                W2Edge.sprite = null;
                                break;
                            }
                        case 4:
                            {
                                W1Edge.sprite = shtrih;
                                W2Edge.sprite = shtrih;
                                break;
                            }
                        case 5:
                            {
                                W1Edge.sprite = line;
                                W2Edge.sprite = shtrih;
                                break;
                            }
                    }
                    // Slot codes only go up to 2: 0 no slots, 1 a slot on the first side, 2 slots
                    // on both; other values keep the previous sprites.
                    switch (order.Parts[iPart].ESlotsLength)
                    {
                        case 0:
                            {
                                SlotL1.sprite = null;
                                SlotL2.sprite = null;
                                break;
                            }
                        case 1:
                            {
                                SlotL1.sprite = slot;
                                SlotL2.sprite = null;
                                break;
                            }
                        case 2:
                            {
                                SlotL1.sprite = slot;
                                SlotL2.sprite = slot;
                                break;
                            }
                    }
                    switch (order.Parts[iPart].ESlotsWidth)
                    {
                        case 0:
                            {
                                SlotW1.sprite = null;
                                SlotW2.sprite = null;
                                break;
                            }
                        case 1:
                            {
                                SlotW1.sprite = slot;
                                SlotW2.sprite = null;
                                break;
                            }
                        case 2:
                            {
                                SlotW1.sprite = slot;
                                SlotW2.sprite = slot;
                                break;
                            }
                    }
                }
                break;
            // Marks this placement cut in the order and clears all shared labels and edge images
            // so that no part appears selected.
            case 1:
                gameObject.GetComponent<Image>().color = Color.gray;
                order.Parts[iPart].Coords[coPart].Cutted = true;
                LText.text = "";
                WText.text = "";
                L1Edge.sprite = null;
                L2Edge.sprite = null;
                W1Edge.sprite = null;
                W2Edge.sprite = null;
                SlotL1.sprite = null;
                SlotL2.sprite = null;
                SlotW1.sprite = null;
                SlotW2.sprite = null;
                break;
            // Undoes the cut mark and shows the placement as plain white with the shared display
            // cleared.
            case 2:
                gameObject.GetComponent<Image>().color = Color.white;
                order.Parts[iPart].Coords[coPart].Cutted = false;
                LText.text = "";
                WText.text = "";
                L1Edge.sprite = null;
                L2Edge.sprite = null;
                W1Edge.sprite = null;
                W2Edge.sprite = null;
                SlotL1.sprite = null;
                SlotL2.sprite = null;
                SlotW1.sprite = null;
                SlotW2.sprite = null;
                break;
        }
        Cut++;
        // Wraps Cut back to 0, so after state 2 the next click shows the part as selected again.
        if (Cut >= 3)
        {
            Cut = 0;
        }

    }

    void Update()
    {

    }
}

///
/// Конец PartCutScript
///

///
/// Начало PartEditScript
///

public class PartEditScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
    /// <summary>
    /// Scene objects are found by name in Start, so this component needs the editor window, the
    /// parts scroll, and the sheet and parts containers to already exist.
    /// </summary>
    [SerializeField]
    private Text LText, WText;
    private GameObject SheetContainer, PartContainer, EditWindow, PartsScroll;
    private Part part;
    /// <summary>
    /// Co is the index into the part's Coords, or -1 when the view stands for a part not yet placed
    /// on a sheet; Id indexes order.Parts.
    /// </summary>
    public int Co, Id;
    private Order o;

    private Vector3 offset, PCPos, OldPos;
    public Vector3 EndPos;
    private Transform OldParent;
    private EditorWindowScript EWS;
    /// <summary>
    /// Base color of the view, restored when it is deselected with ColorON on and whenever the
    /// pointer leaves it.
    /// </summary>
    public Color color;
    /// <summary>
    /// Selected mirrors whether this view is the one stored in EditorWindowScript.SelectedPartView.
    /// </summary>
    public bool Selected, IS_TURN;
    /// <summary>
    /// True when the drag started over the parts scroll; OnEndDrag uses it to decide between
    /// placing a new part and moving or removing a placed one.
    /// </summary>
    private bool FromContainer;
    GlobalParameters GP;
    // Start is called before the first frame update
    void Start()
    {
        GP = GameObject.Find("GI").GetComponent<GlobalParameters>();
        o = GP.order;
        SheetContainer = GameObject.Find("EditSheetsContainer");
        PartContainer = GameObject.Find("EditPartsContainer");
        EditWindow = GameObject.Find("EditorWindow");
        PartsScroll = GameObject.Find("EditPartsScroll");
    }
    /// <summary>
    /// Binds the view to part id and placement co and stores the color to restore later; it reads
    /// the order again so it works even if called before Start.
    /// </summary>
    public void SetPart(int id, int co, bool From, Color clr)
    {
        o = GameObject.Find("GI").GetComponent<GlobalParameters>().order;
        part = o.Parts[id];
        Id = id;
        Co = co;
        color = clr;
        FromContainer = From;
    }

    /// <summary>
    /// Toggles selection. At most one view is selected at a time: selecting this one first resets
    /// the previously selected view to its color (or white when ColorON is off) and clears its
    /// flag. Views are compared by GameObject name, so two views sharing a name are treated as the
    /// same.
    /// </summary>
    public void OnPointerClick(PointerEventData data)
    {
        if (!Selected)
        {
            GameObject SPV = EditWindow.GetComponent<EditorWindowScript>().SelectedPartView;
            if (SPV != null)
            {
                if (!SPV.name.Equals(gameObject.name))
                {
                    if (o.parameters.ColorON)
                    {
                        SPV.GetComponent<Image>().color = SPV.GetComponent<PartEditScript>().color;
                    }
                    else
                    {
                        SPV.GetComponent<Image>().color = Color.white;
                    }
                    SPV.GetComponent<PartEditScript>().Selected = false;
                }
                
            }
                EditWindow.GetComponent<EditorWindowScript>().SelectedPartView = gameObject;
                gameObject.GetComponent<Image>().color = Color.green;
                gameObject.GetComponent<PartEditScript>().Selected = true;
        }
        else
        {
            // Deselecting clears the shared reference so hover coloring applies to every view
            // again.
            EditWindow.GetComponent<EditorWindowScript>().SelectedPartView = null;
            if (o.parameters.ColorON)
            {
                gameObject.GetComponent<Image>().color = gameObject.GetComponent<PartEditScript>().color;
            }
            else
            {
                gameObject.GetComponent<Image>().color = Color.white;
            }
            gameObject.GetComponent<PartEditScript>().Selected = false;
        }
        
    }

    /// <summary>
    /// Highlights the view in light green unless it is the currently selected one, which stays pure
    /// green.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        GameObject SPV = EditWindow.GetComponent<EditorWindowScript>().SelectedPartView;
        if (SPV != null)
        {
            if (!SPV.name.Equals(gameObject.name))
            {
                gameObject.GetComponent<Image>().color = new Color(0.2f, 0.9f, 0.2f, 1.0f);
                
                
            }
        }
        else
        {
            gameObject.GetComponent<Image>().color = new Color(0.2f, 0.9f, 0.2f, 1.0f);
        }
    }

    /// <summary>
    /// Restores the base color on exit except for the selected view. It uses color even when
    /// ColorON is off, unlike the deselect path, which uses white.
    /// </summary>
    public void OnPointerExit(PointerEventData data)
    {
        GameObject SPV = EditWindow.GetComponent<EditorWindowScript>().SelectedPartView;
        if (SPV != null)
        {
            if (!SPV.name.Equals(gameObject.name))
            {
                gameObject.GetComponent<Image>().color = color;
            }
        }
        else
        {
            gameObject.GetComponent<Image>().color = color;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Index in o.NSnips of the free area created when this view was lifted off a sheet, or -1 when
    /// none; OnEndDrag falls back to it and then resets it.
    /// </summary>
    int LastSnip = -1;
    /// <summary>
    /// Merges free area Is with neighbouring free areas on the same list and nlist that sit one
    /// blade width away and match it along the shared side, repeating until no neighbour fits. It
    /// returns the index of the grown area and sets its Sq_U to Length_U times Width_U.
    /// </summary>
    private int OptimizeSnips(int Is)
    {
        UnityEngine.Debug.Log("Optimize Snips");
        for (int j = o.NSnips.Count - 1; j >= 0; j--)
        {
            if ((o.NSnips[Is].list == o.NSnips[j].list) &&
                (o.NSnips[Is].nlist == o.NSnips[j].nlist) &&
                (Is != j)
                )
            {

                // Neighbour directly after Is along Y with the same X and length: widths are
                // joined across the blade gap. Example: Blade_U 4, Is at Y 0 with width 100, j at
                // Y 104 with width 50 gives width 100 + 4 + 50 = 154.
                if (
                    (o.NSnips[Is].X == o.NSnips[j].X) &&
                    (o.NSnips[Is].Y + o.NSnips[Is].Width_U + o.parameters.Blade_U == o.NSnips[j].Y) &&
                    (o.NSnips[Is].Length_U == o.NSnips[j].Length_U)
                                        )
                {
                    o.NSnips[Is].Width_U = o.NSnips[Is].Width_U + o.parameters.Blade_U + o.NSnips[j].Width_U;
                    o.NSnips.RemoveAt(j);
                    Is--;
                    // After a merge the scan starts again from the end of the list, so the grown
                    // area is tested against every remaining area, including ones already passed.
                    j = o.NSnips.Count;
                }
                else if (
                    (o.NSnips[Is].X == o.NSnips[j].X) &&
                    (o.NSnips[Is].Y - o.NSnips[j].Width_U - o.parameters.Blade_U == o.NSnips[j].Y) &&
                    (o.NSnips[Is].Length_U == o.NSnips[j].Length_U)
                                        )
                {
                    o.NSnips[Is].X = o.NSnips[j].X;
                    o.NSnips[Is].Y = o.NSnips[j].Y;
                    o.NSnips[Is].Width_U = o.NSnips[Is].Width_U + o.parameters.Blade_U + o.NSnips[j].Width_U;
                    o.NSnips.RemoveAt(j);
                    Is--;
                    j = o.NSnips.Count;
                }
                else if (
                    (o.NSnips[Is].Y == o.NSnips[j].Y) &&
                    (o.NSnips[Is].X + o.NSnips[Is].Length_U + o.parameters.Blade_U == o.NSnips[j].X) &&
                    (o.NSnips[Is].Width_U == o.NSnips[j].Width_U)
                )
                {
                    o.NSnips[Is].X = o.NSnips[Is].X;
                    o.NSnips[Is].Y = o.NSnips[Is].Y;
                    o.NSnips[Is].Length_U = o.NSnips[Is].Length_U + o.parameters.Blade_U + o.NSnips[j].Length_U;
                    o.NSnips.RemoveAt(j);
                    Is--;
                    j = o.NSnips.Count;
                }
                else if (
                    (o.NSnips[Is].Y == o.NSnips[j].Y) &&
                    (o.NSnips[Is].X - o.NSnips[j].Length_U - o.parameters.Blade_U == o.NSnips[j].X) &&
                    (o.NSnips[Is].Width_U == o.NSnips[j].Width_U)
                )
                {
                    o.NSnips[Is].X = o.NSnips[j].X;
                    o.NSnips[Is].Length_U = o.NSnips[Is].Length_U + o.parameters.Blade_U + o.NSnips[j].Length_U;
                    o.NSnips.RemoveAt(j);
                    Is--;
                    j = o.NSnips.Count;
                }
            }
        }
        o.NSnips[Is].Sq_U = o.NSnips[Is].Length_U * o.NSnips[Is].Width_U;
        return Is;
    }

    /// <summary>
    /// Starting over the parts scroll marks a new placement. Starting over the editor with a placed
    /// part frees its rectangle as a new free area, merges that area with its neighbours and
    /// redraws the free areas before the part moves. Over the editor with Co equal to -1, the view
    /// is neither offset nor reparented.
    /// </summary>
    public void OnBeginDrag(PointerEventData data)
    {
        bool ChangeOrient = false;
        gameObject.GetComponent<Shadow>().enabled = true;
        OldPos = GetComponent<RectTransform>().position;
        PCPos = PartContainer.GetComponent<RectTransform>().position;
        OldParent = transform.parent;
        if (RectTransformUtility.RectangleContainsScreenPoint(PartsScroll.GetComponent<RectTransform>(), data.position))
        {
            FromContainer = true;
        }
        else if (RectTransformUtility.RectangleContainsScreenPoint(EditWindow.GetComponent<RectTransform>(), data.position))
        {
            if (Co != -1)
            {
                FromContainer = false;
                // The freed rectangle uses the part size with processing in the part's units, with
                // length and width swapped when the placement is turned, so it matches the
                // footprint on the sheet.
                o.Parts[Id].GetSize_withProcessing_U(o, out int l, out int w);
                if (o.Parts[Id].Coords[Co].isTurn) { int g; g = l; l = w; w = g; }
                LastSnip = Sk_Utils.CreateNew_NSnip(o, o.Parts[Id].Coords[Co].list, o.Parts[Id].Coords[Co].nlist, o.Parts[Id].Coords[Co].X, o.Parts[Id].Coords[Co].Y, l, w);
                LastSnip = OptimizeSnips(LastSnip);
                EditWindow.GetComponent<EditorWindowScript>().DrawActiveSnips();
            }
            else
            {
                ChangeOrient = true;
            }


        }
        if (!ChangeOrient)
        {
            // Stores the pointer position relative to the view so OnDrag keeps the grab point
            // under the cursor; only x and y are used later.
            offset = new Vector3(data.position.x - OldPos.x, data.position.y - OldPos.y, OldPos.z);
            // The view is moved under the editor window during the drag; OldParent and OldPos
            // allow it to be put back on drop.
            transform.SetParent(GameObject.Find("EditorWindow").transform, false);
        }
    }

    /// <summary>
    /// Resolves the drop. For a part from the list, it is placed into the free area under the
    /// pointer, or returned to the list when dropped over it. For a part from a sheet, dropping
    /// over the list removes it from the sheet; otherwise it goes into the free area under the
    /// pointer, or back into the area freed at drag start.
    /// </summary>
    public void OnEndDrag(PointerEventData data)
    {
        gameObject.GetComponent<Shadow>().enabled = false;
        EndPos = data.position;
        if (FromContainer)
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(PartsScroll.GetComponent<RectTransform>(), EndPos))
            {
                transform.SetParent(OldParent, false);
                transform.position = OldPos;
            }
            else
            {
                transform.SetParent(OldParent, false);
                // Free area views are named snip1 through snipN, N being DrawedSnips; each is
                // tested for the drop point and the first hit is passed to PlacePartToSnip by its
                // IS index.
                for (int i = 1; i <= EditWindow.GetComponent<EditorWindowScript>().DrawedSnips; i++)
                {
                    GameObject Gs = GameObject.Find("snip" + i.ToString());
                    if (RectTransformUtility.RectangleContainsScreenPoint(Gs.GetComponent<RectTransform>(), EndPos))
                    {
                        EditWindow.GetComponent<EditorWindowScript>().PlacePartToSnip(Id, Co, Gs.GetComponent<SnipEditScript>().IS);
                        // Setting i to DrawedSnips ends the loop after this pass, so at most one
                        // area receives the part.
                        i = EditWindow.GetComponent<EditorWindowScript>().DrawedSnips;
                    }
                }
            }
        }
        else
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(PartsScroll.GetComponent<RectTransform>(), EndPos))
            {
                // Returning a placed part to the list resets its placement to the unplaced values
                // (-1 coordinates and sheet indices, not turned, not cut) and lowers the placed
                // count.
                o.Parts[Id].Coords[Co].onList = false;
                o.Parts[Id].Coords[Co].X = -1;
                o.Parts[Id].Coords[Co].Y = -1;
                // editTurn keeps whether the placement was turned, since isTurn on the placement
                // is cleared on the next line.
                if (o.Parts[Id].Coords[Co].isTurn) { o.Parts[Id].editTurn = true; } else { o.Parts[Id].editTurn = false; }
                o.Parts[Id].Coords[Co].isTurn = false;
                o.Parts[Id].Coords[Co].list = -1;
                o.Parts[Id].Coords[Co].nlist = -1;
                o.Parts[Id].Coords[Co].Cutted = false;
                o.Parts[Id].nPlased--;
                EditWindow.GetComponent<EditorWindowScript>().DrawActiveSheet(EditWindow.GetComponent<EditorWindowScript>().ActiveSheet);
                // The view is destroyed immediately after the active sheet is redrawn, so nothing
                // later in this call may touch it except the LastSnip reset on the final line.
                GameObject.DestroyImmediate(gameObject);
            }
            else
            {
                Debug.Log("с листа на лист");
                transform.SetParent(OldParent, false);
                GameObject Gs;
                bool PTS = false;
                for (int i = 1; i <= EditWindow.GetComponent<EditorWindowScript>().DrawedSnips; i++)
                {
                    Gs = GameObject.Find("snip" + i.ToString());
                    if (RectTransformUtility.RectangleContainsScreenPoint(Gs.GetComponent<RectTransform>(), EndPos))
                    {
                        PTS = EditWindow.GetComponent<EditorWindowScript>().PlacePartToSnip(Id, Co, Gs.GetComponent<SnipEditScript>().IS);
                        i = EditWindow.GetComponent<EditorWindowScript>().DrawedSnips;
                    }
                }
                // PTS stays false when no area was hit or PlacePartToSnip refused the part; the
                // part is then put into LastSnip, the area created from its old spot, so it does
                // not vanish from the sheet.
                if (!PTS)
                {
                    EditWindow.GetComponent<EditorWindowScript>().PlacePartToSnip(Id, Co, LastSnip);
                }
            }
        }
        LastSnip = -1;
    }
    /// <summary>
    /// Follows the pointer, keeping the offset captured in OnBeginDrag and the current z.
    /// </summary>
    public void OnDrag(PointerEventData data)
    {
        transform.position = new Vector3(data.position.x - offset.x, data.position.y - offset.y, transform.position.z);
    }
}

///
/// Конец PartEditScript
///
///
///Начало Salsa20
///
public class Salsa20
{
    /// <summary>
    /// 32 lowercase hex digits computed once in the constructor and returned by GetID.
    /// </summary>
    private string id;

    /// <summary>
    /// Builds a 16-word input from the current tick count: its hex text is padded with '0' on the
    /// right to 128 characters and cut into sixteen 8-digit words. The words go through the core
    /// function and the first 32 hex digits of the result become the id. Instances made in the same
    /// tick get the same id.
    /// </summary>
    public Salsa20()
    {
        int[] a = new int[16];
        StringBuilder tmp = new StringBuilder(DateTime.Now.Ticks.ToString("x"));
        int l = 128 - tmp.Length;
        for (int i = 0; i < l; i++)
            tmp.Append('0');

        for (int i = 0; i < 128; i += 8)
            a[i / 8] = (int)Convert.ToInt64(tmp.ToString().Substring(i, 8), 16);

        id = Bin2hex(salsa20_word_specification(a));
    }

    /// <summary>
    /// Rotates a left by b bits within 32 bits. The uint cast makes the right shift fill with
    /// zeros, so bits wrap around instead of copying the sign. Example: R(1, 7) is 128, and a value
    /// with only the top bit set rotated by 1 gives 1.
    /// </summary>
    private int R(int a, int b)
    {
        int rt = 32 - b;
        return (a << b | (int)((uint)a >> rt));
    }
    /// <summary>
    /// The Salsa20 core: ten double rounds, each a column round followed by a row round using
    /// rotations 7, 9, 13 and 18. The original input words are then added back. Integer additions
    /// wrap modulo 2 to the power 32.
    /// </summary>
    private int[] salsa20_word_specification(int[] a_in)
    {
        int[] a = new int[16];
        int[] b = new int[16];

        for (int i = 0; i < 16; i++)
            b[i] = a_in[i];

        // The counter steps 20, 18 and so on down to 2, so the body runs 10 times, giving 20
        // rounds in all.
        for (int it = 20; it > 0; it -= 2)
        {
            b[4] ^= R(b[0] + b[12], 7);
            b[8] ^= R(b[4] + b[0], 9);
            b[12] ^= R(b[8] + b[4], 13);
            b[0] ^= R(b[12] + b[8], 18);
            b[9] ^= R(b[5] + b[1], 7);
            b[13] ^= R(b[9] + b[5], 9);
            b[1] ^= R(b[13] + b[9], 13);
            b[5] ^= R(b[1] + b[13], 18);
            b[14] ^= R(b[10] + b[6], 7);
            b[2] ^= R(b[14] + b[10], 9);
            b[6] ^= R(b[2] + b[14], 13);
            b[10] ^= R(b[6] + b[2], 18);
            b[3] ^= R(b[15] + b[11], 7);
            b[7] ^= R(b[3] + b[15], 9);
            b[11] ^= R(b[7] + b[3], 13);
            b[15] ^= R(b[11] + b[7], 18);
            b[1] ^= R(b[0] + b[3], 7);
            b[2] ^= R(b[1] + b[0], 9);
            b[3] ^= R(b[2] + b[1], 13);
            b[0] ^= R(b[3] + b[2], 18);
            b[6] ^= R(b[5] + b[4], 7);
            b[7] ^= R(b[6] + b[5], 9);
            b[4] ^= R(b[7] + b[6], 13);
            b[5] ^= R(b[4] + b[7], 18);
            b[11] ^= R(b[10] + b[9], 7);
            b[8] ^= R(b[11] + b[10], 9);
            b[9] ^= R(b[8] + b[11], 13);
            b[10] ^= R(b[9] + b[8], 18);
            b[12] ^= R(b[15] + b[14], 7);
            b[13] ^= R(b[12] + b[15], 9);
            b[14] ^= R(b[13] + b[12], 13);
            b[15] ^= R(b[14] + b[13], 18);
        }

        // Adding the input to the mixed words is the final step of the core; without it the rounds
        // alone could be run backwards to recover the input.
        for (int i = 0; i < 16; i++)
            a[i] = b[i] + a_in[i];

        return a;
    }

    /// <summary>
    /// Writes each word as 8 hex digits, most significant nibble first, giving 128 digits for 16
    /// words; the masking with 15 makes negative words print as their unsigned bit pattern.
    /// </summary>
    private string Bin2hex(int[] binarray)
    {
        string hex_digits = "0123456789abcdef";
        StringBuilder str = new StringBuilder();
        for (int i = 0; i < binarray.Length; i++)
        {
            int cBin = binarray[i];

            str.Append(hex_digits[(cBin >> 28) & 15]);
            str.Append(hex_digits[(cBin >> 24) & 15]);
            str.Append(hex_digits[(cBin >> 20) & 15]);
            str.Append(hex_digits[(cBin >> 16) & 15]);
            str.Append(hex_digits[(cBin >> 12) & 15]);
            str.Append(hex_digits[(cBin >> 8) & 15]);
            str.Append(hex_digits[(cBin >> 4) & 15]);
            str.Append(hex_digits[cBin & 15]);
        }
        // Only the first 32 digits, the first four output words, are kept.
        return str.ToString().Substring(0, 32);
    }

    public string GetID()
    { return id; }

    /// <summary>
    /// Creates one instance and discards it, so this entry point only runs the constructor.
    /// </summary>
    public static void Main(string[] args)
    {

        new Salsa20();
    }

}
///
///КОНЕЦ Salsa20
///
