/*
 * Lists the order's snips that still have uncut pieces as toggles in one group and passes the
 * chosen snip to the editor window. Start creates a row for each such snip and renames the row's
 * labels by row number. OKClick parses the chosen row's label back into the snip's index and calls
 * AddSnip with the next cut number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditorSS_Script : MonoBehaviour {

    [SerializeField]
    private GameObject GI = null;

    [SerializeField]
    private GameObject Content = null;

    [SerializeField]
    private GameObject RowPrefab = null;

    [SerializeField]
    private Text Header = null;

    [SerializeField]
    private Text SSText = null;

    [SerializeField]
    private Text OKText = null;

    [SerializeField]
    private Text CancelText = null;

    Order o;
    List<Snip> S;

    GameObject SelectedRow;

    //---------------------------------
    // Use this for Start
    void Start() {
        name = "EditSSWindow";

        gameObject.transform.SetParent(GameObject.Find("Canvas").transform, false);

        gameObject.transform.localPosition = (Vector2)Vector2.zero;

        o = GameObject.Find("GI").GetComponent<GlobalParameters>().order;
        S = o.Snips;
        int k = 0;
        for (int i = 0; i < S.Count; i++) {
            // Only snips with nCutted below Amount get a row; k counts rows, while the label keeps
            // i + 1 so the snip's position in S survives the skipped entries.
            if (S[i].nCutted < S[i].Amount) {
                GameObject go = (GameObject)Instantiate(RowPrefab);
                go.name = "SSRow" + k.ToString();
                go.transform.SetParent(Content.transform, false);
                go.GetComponent<Toggle>().group = Content.GetComponent<ToggleGroup>();
                //Rename
                GameObject l = GameObject.Find("_SSRLengthText");
                // Each new row's children carry the template names, so the label just found is
                // renamed to its row number and the next Find reaches the next row's label.
                l.name = "ESS_LText" + k.ToString();
                GameObject w = GameObject.Find("_SSRWidthText");
                w.name = "ESS_WText" + k.ToString();
                l.GetComponent<Text>().text = (i + 1).ToString() + ". " + S[i]._length;
                // The width label shows remaining pieces and the total, e.g. Amount 5 with 2 cut
                // gives "- 3 (5)".
                w.GetComponent<Text>().text = S[i]._width + " - " + (S[i].Amount - S[i].nCutted).ToString() + " (" + S[i].Amount.ToString() + ")";
                k++;
            }
        }//for
        Localization();
    }//Start()

    void Localization() {
        GlobalParameters g = GameObject.Find("GI").GetComponent<GlobalParameters>();
        string tmp;
        g.Lng_.TryGetValue("k_snips", out tmp); Header.text = tmp;
        SSText.text = "";
        g.Lng_.TryGetValue("k_add", out tmp); OKText.text = tmp;
        g.Lng_.TryGetValue("k_cancel", out tmp); CancelText.text = tmp;
    }//Localization()
    public void OKClick() {
        int n = -1;
        for (int i = 0; i < Content.transform.childCount; i++) {
            if (GameObject.Find("SSRow" + i).GetComponent<Toggle>().isOn) {
                string s = GameObject.Find("ESS_LText" + i).GetComponent<Text>().text;
                int m = s.IndexOf(".");
                // The text before the first "." is the one-based snip number written in Start, so
                // "4. 600" yields index 3; setting i to childCount ends the loop.
                n = int.Parse(s.Substring(0, m)) - 1;
                i = Content.transform.childCount;
            }
        }
        // With nothing selected, n stays -1 and the window stays open.
        if (n >= 0) {
            GameObject.Find("EditorWindow").GetComponent<EditorWindowScript>().AddSnip(n, S[n].nCutted + 1, true);
            DestroyImmediate(gameObject);
        }

    }

    public void CancelClick() {
        DestroyImmediate(gameObject);
    }

    // Update is called once per frame
    void Update() {

    }
}//#################################### END OF CLASS #####################################
