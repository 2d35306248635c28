/*
 * Handles clicks on snip tiles so that at most two snips are selected at once. The two picks are
 * stored in SnipFirstView and SnipSecondView on the shared EditorWindowScript, not in this
 * component. Clicking the first pick clears both picks, and clicking the second pick clears only
 * that one. Any other snip becomes the second pick only if its rectangle in o.NSnips lies exactly
 * one blade width from the first, and only then is the combine button made interactable. Start
 * must run before a click, because it resolves o and EditWindow.
 */
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using UnityEngine.EventSystems;
using System.Security.Cryptography;

public class SnipEditScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    /// <summary>
    /// Background recolored by SelectSnip; if it is left unassigned, the first click looks it up by
    /// name.
    /// </summary>
    public Image Fon;
    [SerializeField] Text LText;
    [SerializeField] Text WText;

    public bool Ready;
    public bool Selected;

    GameObject SheetContainer;
    GameObject PartContainer;
    GameObject EditWindow;
    GameObject PartsScroll;
    GameObject SnipFirstView;
    GameObject SnipSecondView;
    Button CombineButton;

    Order o;

    /// <summary>
    /// Index of this snip in o.NSnips, read for both snips in the adjacency test.
    /// </summary>
    public int IS;

    bool PEnter;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Image>().color = Color.gray;

        // Lookups go by object name, so a missing "GI" or renamed object makes Find return null
        // and the chained call throw.
        o = GameObject.Find("GI").GetComponent<GlobalParameters>().order;
        SheetContainer = GameObject.Find("EditSheetsContainer");
        PartContainer = GameObject.Find("EditPartsContainer");
        EditWindow = GameObject.Find("EditorWindow");
        PartsScroll = GameObject.Find("EditPartsScroll");        
    }   

    public void OnPointerEnter(PointerEventData data)
    {
        
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Colors tiles other than this one too, so it reaches their private fields through each tile's
    /// own SnipEditScript. Selected shows a red background with white text, and deselected shows
    /// the inverse.
    /// </summary>
    void SelectSnip(GameObject snip, bool select)
    {
        if (select)
        {
            snip.GetComponent<SnipEditScript>().Fon.color = Color.red;
            snip.GetComponent<SnipEditScript>().LText.color = Color.white;
            snip.GetComponent<SnipEditScript>().WText.color = Color.white;
        }
        else
        {
            snip.GetComponent<SnipEditScript>().Fon.color = Color.white;
            snip.GetComponent<SnipEditScript>().LText.color = Color.red;
            snip.GetComponent<SnipEditScript>().WText.color = Color.red;
        }
    }

    public void OnPointerClick(PointerEventData data)
    {
        // Drops the first four characters of the object name to get the suffix shared with its
        // child objects: "snip12" gives "12", and then "snipFon12" is looked up. A name shorter
        // than four characters throws.
        string n = gameObject.name.Substring(4, gameObject.name.Length - 4);
        if (Fon == null)
            Fon = GameObject.Find("snipFon" + n).GetComponent<Image>();
        if (LText == null)
            LText = GameObject.Find("lengthsnipText" + n).GetComponent<Text>();
        if (WText == null)
            WText = GameObject.Find("widthsnipText" + n).GetComponent<Text>();
        if (CombineButton == null)
            CombineButton = GameObject.Find("EditCombineButton").GetComponent<Button>();

        // Picks are reread on every click because clicks on other tiles change them on the shared
        // window script.
        SnipFirstView = EditWindow.GetComponent<EditorWindowScript>().SnipFirstView;
        SnipSecondView = EditWindow.GetComponent<EditorWindowScript>().SnipSecondView;

        if (SnipFirstView == null)
        {
            EditWindow.GetComponent<EditorWindowScript>().SnipFirstView = gameObject;
            SelectSnip(gameObject, true);
        }   
        else
        {
            if(SnipFirstView == gameObject)
            {
                EditWindow.GetComponent<EditorWindowScript>().SnipFirstView = null;
                SelectSnip(gameObject, false);

                // Clearing the first pick also clears any second pick, so a second pick never
                // stands alone.
                if (SnipSecondView != null)
                {
                    SelectSnip(SnipSecondView, false);
                    EditWindow.GetComponent<EditorWindowScript>().SnipSecondView = null;
                    CombineButton.interactable = false;
                }
            }
            else
            {
                if (SnipSecondView == gameObject)
                {
                    SelectSnip(SnipSecondView, false);
                    EditWindow.GetComponent<EditorWindowScript>().SnipSecondView = null;
                    CombineButton.interactable = false;
                }
                else
                {
                    if(SnipSecondView == null || SnipSecondView != gameObject)
                    {
                        bool AdjSnip = false;
                        
                        int i1 = SnipFirstView.GetComponent<SnipEditScript>().IS;
                        int i2 = this.IS;
                        int x1 = o.NSnips[i1].X;
                        int y1 = o.NSnips[i1].Y;
                        int l1 = o.NSnips[i1].Length_U;
                        int w1 = o.NSnips[i1].Width_U;
                        int x2 = o.NSnips[i2].X;
                        int y2 = o.NSnips[i2].Y;
                        int l2 = o.NSnips[i2].Length_U;
                        int w2 = o.NSnips[i2].Width_U;

                        // Gap that adjacent snips must have between facing edges.
                        int KR = o.parameters.Blade_U;

                        // Each test needs one edge exactly a blade width past the other snip's
                        // opposite edge, plus a strict overlap on the other axis. Example with KR
                        // = 3: first at x 0, y 0, l 100, w 50 and second at x 103, y 20, l 40, w
                        // 40 meets the fourth test, since 103 = 0 + 100 + 3 and 0..50 overlaps
                        // 20..60. Snips that meet only at a corner fail.
                        if ((y1 == y2 + w2 + KR) && (x1 + l1 > x2) && (x1 < x2 + l2)) AdjSnip = true;
                        if ((y2 == y1 + w1 + KR) && (x1 + l1 > x2) && (x1 < x2 + l2)) AdjSnip = true;
                        if (x1 == x2 + l2 + KR && (y1 + w1 > y2) && (y1 < y2 + w2)) AdjSnip = true;
                        if (x2 == x1 + l1 + KR && (y1 + w1 > y2) && (y1 < y2 + w2)) AdjSnip = true;

                        // A non-adjacent click changes nothing: both picks and the button stay as
                        // they were.
                        if (AdjSnip == true)
                        {
                            if(SnipSecondView == null)
                            {
                                SelectSnip(gameObject, true);
                                EditWindow.GetComponent<EditorWindowScript>().SnipSecondView = gameObject;
                                CombineButton.interactable = true;
                            }
                            else
                            {
                                // The old second pick is uncolored before this snip replaces it.
                                SelectSnip(SnipSecondView, false);
                                EditWindow.GetComponent<EditorWindowScript>().SnipSecondView = null;

                                SelectSnip(gameObject, true);
                                EditWindow.GetComponent<EditorWindowScript>().SnipSecondView = gameObject;
                                CombineButton.interactable = true;
                            }
                        }

                    }
                }
            }
        }

    }
}
