/*
 * Binds a set of PDF output options to UI toggles in both directions. Init stores the settings and
 * the callback, sets the labels, shows or hides the preview button, and then DrawPanel copies the
 * settings into the toggles. CheckToggles copies the toggle states back and notifies the callback.
 * It also enables each dependent sub-option, or greys it out, under its parent toggle.
 * ShowPDFPreview opens a preview window, and closing that window reruns DrawPanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PDF_and_PrintPanel : MonoBehaviour {
    [Header("PDF or Printing Options")]

    [Header("PreviewButton")]
    public GameObject PreviewButton;

    [Header("Preview Window Prefab")]
    public GameObject PreviewPrefab;


    [Header("PDF CheckBoxes")]
    public Toggle Results_Page_Toggle;
    public Toggle Remnants_List_Toggle;
    public Toggle Parts_List_Toggle;
    public Toggle Parts_List_Edging_Toggle;
    public Toggle Parts_List_Grooving_Toggle;

    public Toggle CUT_SIZE_Parts_List_Toggle;
    public Toggle CUT_SIZE_Parts_List_Edging_Toggle;
    public Toggle CUT_SIZE_Parts_List_Grooving_Toggle;

    public Toggle Cutting_Layouts_Toggle;
    public Toggle Cutting_Layouts_Edging_Toggle;
    public Toggle Cutting_Layouts_Grooving_Toggle;
    public Toggle Cutting_Layouts_Description_Toggle;
    public Toggle Cutting_Layouts_Rests_Toggle;
    public Toggle Cutting_Layouts_Rests_Sizes_Toggle;

    [Header("PDF Colors")]
    public Toggle ColorToggle;
    public Toggle GrayToggle;
    public Toggle BlackToggle;

    /// <summary>
    /// Holds the settings being edited; Init replaces this default with the caller's value.
    /// </summary>
    PDF_Setting pdf = new PDF_Setting();
    /// <summary>
    /// Invoked with two nulls each time CheckToggles has written the toggle states into pdf.
    /// </summary>
    ActionCallBack updated;
    /// <summary>
    /// False only while DrawPanel is assigning isOn values, so CheckToggles does not copy
    /// half-loaded states back or fire the callback during loading.
    /// </summary>
    bool inited;
    /// <summary>
    /// Order matters: the labels and the preview button are set up first, and DrawPanel runs last
    /// so that inited ends up true.
    /// </summary>
    public void Init(PDF_Setting pdfSettings, bool previewOn, ActionCallBack callBack) {
        pdf = pdfSettings;
        updated = callBack;
        Localization();
        // The preview window passes false here, so its embedded panel cannot open another preview.
        PreviewButton.SetActive(previewOn);
        DrawPanel(null, null);
    }

    void Localization() {
        // Reads the language code from the GlobalParameters component on the object named "GI".
        string lng = GameObject.Find("GI").GetComponent<GlobalParameters>().LNG;
        Results_Page_Toggle.GetComponentInChildren<Text>().text = LNG.GetPhrase("k_cutting_results", lng);
        Remnants_List_Toggle.GetComponentInChildren<Text>().text = LNG.GetPhrase("k_used_snips_list", lng);
        Parts_List_Toggle.GetComponentInChildren<Text>().text = LNG.GetPhrase("k_parts_list", lng);
        // The sub-option toggles under each list reuse the same edging and grooving phrases, so
        // only their position tells them apart.
        Parts_List_Edging_Toggle.GetComponentInChildren<Text>().text = LNG.GetPhrase("k_edging", lng);
        Parts_List_Grooving_Toggle.GetComponentInChildren<Text>().text = LNG.GetPhrase("k_grooving", lng);
        CUT_SIZE_Parts_List_Toggle.GetComponentInChildren<Text>().text = LNG.GetPhrase("k_parts_list_cut_size", lng);
        CUT_SIZE_Parts_List_Edging_Toggle.GetComponentInChildren<Text>().text = LNG.GetPhrase("k_edging", lng);
        CUT_SIZE_Parts_List_Grooving_Toggle.GetComponentInChildren<Text>().text = LNG.GetPhrase("k_grooving", lng);
        Cutting_Layouts_Toggle.GetComponentInChildren<Text>().text = LNG.GetPhrase("k_cut_layouts", lng);
        Cutting_Layouts_Edging_Toggle.GetComponentInChildren<Text>().text = LNG.GetPhrase("k_edging", lng);
        Cutting_Layouts_Grooving_Toggle.GetComponentInChildren<Text>().text = LNG.GetPhrase("k_grooving", lng);
        Cutting_Layouts_Description_Toggle.GetComponentInChildren<Text>().text = LNG.GetPhrase("k_name", lng);
        Cutting_Layouts_Rests_Toggle.GetComponentInChildren<Text>().text = LNG.GetPhrase("k_snips", lng);
        Cutting_Layouts_Rests_Sizes_Toggle.GetComponentInChildren<Text>().text = LNG.GetPhrase("k_dimensions", lng);

        PreviewButton.GetComponentInChildren<Text>().text = LNG.GetPhrase("k_preview", lng);
    }
    /// <summary>
    /// Has the callback signature so it can be passed as the preview window's close action; its
    /// arguments are ignored.
    /// </summary>
    void DrawPanel(object o1,object o2) {
        inited = false;
        Results_Page_Toggle.isOn = pdf.Results_Page;
        Remnants_List_Toggle.isOn = pdf.Remnants_List;
        Parts_List_Toggle.isOn = pdf.Parts_List;
        Parts_List_Edging_Toggle.isOn = pdf.Parts_List_Edging;
        Parts_List_Grooving_Toggle.isOn = pdf.Parts_List_Grooves;
        CUT_SIZE_Parts_List_Toggle.isOn = pdf.CUT_SIZE_Parts_List;
        CUT_SIZE_Parts_List_Edging_Toggle.isOn = pdf.CUT_SIZE_Parts_List_Edging;
        CUT_SIZE_Parts_List_Grooving_Toggle.isOn = pdf.CUT_SIZE_Parts_List_Grooves;
        Cutting_Layouts_Toggle.isOn = pdf.Cutting_Layouts;
        Cutting_Layouts_Edging_Toggle.isOn = pdf.Cutting_Layouts_Edging;
        Cutting_Layouts_Grooving_Toggle.isOn = pdf.Cutting_Layouts_Grooves;
        Cutting_Layouts_Description_Toggle.isOn = pdf.Cutting_Layouts_Description;
        Cutting_Layouts_Rests_Toggle.isOn = pdf.Cutting_Layouts_Rests;
        Cutting_Layouts_Rests_Sizes_Toggle.isOn = pdf.Cutting_Layouts_Rests_Sizes;
        // Maps PDF_Color to the color toggles: 1 is color, 2 is gray and 3 is black. Any other
        // value, such as 0, falls back to color. Only the chosen toggle is switched on here; the
        // other two are not switched off by this code.
        switch (pdf.PDF_Color) {
            case 1:
                ColorToggle.isOn = true;
                break;
            case 2:
                GrayToggle.isOn = true;
                break;
            case 3:
                BlackToggle.isOn = true;
                break;
            default:
                ColorToggle.isOn = true;
                break;
        }
        inited = true;
    }
    /// <summary>
    /// Public entry point for toggle changes. It syncs pdf from the toggles and notifies the
    /// callback only after DrawPanel has finished. The enable and grey-out pass below runs every
    /// time, including during loading.
    /// </summary>
    public void CheckToggles() {
        if (inited) {
            pdf.Results_Page = Results_Page_Toggle.isOn;
            pdf.Remnants_List = Remnants_List_Toggle.isOn;
            pdf.Parts_List = Parts_List_Toggle.isOn;
            pdf.Parts_List_Edging = Parts_List_Edging_Toggle.isOn;
            pdf.Parts_List_Grooves = Parts_List_Grooving_Toggle.isOn;
            pdf.CUT_SIZE_Parts_List = CUT_SIZE_Parts_List_Toggle.isOn;
            pdf.CUT_SIZE_Parts_List_Edging = CUT_SIZE_Parts_List_Edging_Toggle.isOn;
            pdf.CUT_SIZE_Parts_List_Grooves = CUT_SIZE_Parts_List_Grooving_Toggle.isOn;
            pdf.Cutting_Layouts = Cutting_Layouts_Toggle.isOn;
            pdf.Cutting_Layouts_Edging = Cutting_Layouts_Edging_Toggle.isOn;
            pdf.Cutting_Layouts_Grooves = Cutting_Layouts_Grooving_Toggle.isOn;
            pdf.Cutting_Layouts_Description = Cutting_Layouts_Description_Toggle.isOn;
            pdf.Cutting_Layouts_Rests = Cutting_Layouts_Rests_Toggle.isOn;
            pdf.Cutting_Layouts_Rests_Sizes = Cutting_Layouts_Rests_Sizes_Toggle.isOn;
            // Checked in the order color, gray, black; if none of the three is on, PDF_Color keeps
            // its previous value.
            if (ColorToggle.isOn) {
                pdf.PDF_Color = 1;
            } else if (GrayToggle.isOn) {
                pdf.PDF_Color = 2;
            } else if (BlackToggle.isOn) {
                pdf.PDF_Color = 3;
            }
            // In the preview window this callback calls Draw_PDF, so every accepted change
            // triggers a full re-export and re-render.
            updated?.Invoke(null,null);
        }

        // The parts list's edging and grooving options are usable only while the parts list itself
        // is on, and disabled ones get grey labels. Their isOn values are left unchanged and are
        // still copied into pdf above.
        if (Parts_List_Toggle.isOn) {
            Parts_List_Edging_Toggle.interactable = true;
            Parts_List_Grooving_Toggle.interactable = true;
            Parts_List_Edging_Toggle.GetComponentInChildren<Text>().color = Color.black;
            Parts_List_Grooving_Toggle.GetComponentInChildren<Text>().color = Color.black;
        } else {
            Parts_List_Edging_Toggle.interactable = false;
            Parts_List_Grooving_Toggle.interactable = false;
            Parts_List_Edging_Toggle.GetComponentInChildren<Text>().color = Color.gray;
            Parts_List_Grooving_Toggle.GetComponentInChildren<Text>().color = Color.gray;
        }

        if (CUT_SIZE_Parts_List_Toggle.isOn) {
            CUT_SIZE_Parts_List_Edging_Toggle.interactable = true;
            CUT_SIZE_Parts_List_Grooving_Toggle.interactable = true;
            CUT_SIZE_Parts_List_Edging_Toggle.GetComponentInChildren<Text>().color = Color.black;
            CUT_SIZE_Parts_List_Grooving_Toggle.GetComponentInChildren<Text>().color = Color.black;
        } else {
            CUT_SIZE_Parts_List_Edging_Toggle.interactable = false;
            CUT_SIZE_Parts_List_Grooving_Toggle.interactable = false;
            CUT_SIZE_Parts_List_Edging_Toggle.GetComponentInChildren<Text>().color = Color.gray;
            CUT_SIZE_Parts_List_Grooving_Toggle.GetComponentInChildren<Text>().color = Color.gray;
        }

        // Cutting layouts gate four sub-options, and rest sizes sit one level deeper: they are
        // enabled only when both cutting layouts and rests are on. With layouts off, all five are
        // disabled whatever the state of rests.
        if (Cutting_Layouts_Toggle.isOn) {
            Cutting_Layouts_Edging_Toggle.interactable = true;
            Cutting_Layouts_Grooving_Toggle.interactable = true;
            Cutting_Layouts_Description_Toggle.interactable = true;
            Cutting_Layouts_Rests_Toggle.interactable = true;
            Cutting_Layouts_Edging_Toggle.GetComponentInChildren<Text>().color = Color.black;
            Cutting_Layouts_Grooving_Toggle.GetComponentInChildren<Text>().color = Color.black;
            Cutting_Layouts_Description_Toggle.GetComponentInChildren<Text>().color = Color.black;
            Cutting_Layouts_Rests_Toggle.GetComponentInChildren<Text>().color = Color.black;
            if (Cutting_Layouts_Rests_Toggle.isOn) {
                Cutting_Layouts_Rests_Sizes_Toggle.interactable = true;
                Cutting_Layouts_Rests_Sizes_Toggle.GetComponentInChildren<Text>().color = Color.black;
            } else {
                Cutting_Layouts_Rests_Sizes_Toggle.interactable = false;
                Cutting_Layouts_Rests_Sizes_Toggle.GetComponentInChildren<Text>().color = Color.gray;
            }
        } else {
            Cutting_Layouts_Edging_Toggle.interactable = false;
            Cutting_Layouts_Grooving_Toggle.interactable = false;
            Cutting_Layouts_Description_Toggle.interactable =false  ;
            Cutting_Layouts_Rests_Toggle.interactable = false;
            Cutting_Layouts_Rests_Sizes_Toggle.interactable = false;
            Cutting_Layouts_Edging_Toggle.GetComponentInChildren<Text>().color = Color.gray;
            Cutting_Layouts_Grooving_Toggle.GetComponentInChildren<Text>().color = Color.gray;
            Cutting_Layouts_Description_Toggle.GetComponentInChildren<Text>().color = Color.gray;
            Cutting_Layouts_Rests_Toggle.GetComponentInChildren<Text>().color = Color.gray;
            Cutting_Layouts_Rests_Sizes_Toggle.GetComponentInChildren<Text>().color = Color.gray;
        }

     


    }

    /// <summary>
    /// Places the window under this panel's grandparent transform and passes DrawPanel as the close
    /// action, so this panel reloads its toggles from pdf once the preview closes.
    /// </summary>
    public void ShowPDFPreview() {
        GameObject preview = Instantiate(PreviewPrefab, this.gameObject.transform.parent.transform.parent);
        preview.GetComponent<PDF_Preview_Window_Script>().Init(DrawPanel);
    }


    void OnDestroy() {
    }

}
