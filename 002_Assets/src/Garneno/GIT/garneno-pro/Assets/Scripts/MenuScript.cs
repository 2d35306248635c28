/*
 * Drives the main menu panel. On Start it finds the scene object named "GI", takes its
 * GlobalParameters and fills the menu labels and language image from that component's localization
 * dictionary. Button handlers go through the WindowsManager on the same object. Saving either
 * opens another window or calls AutoSaveScript, depending on whether the project has a name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuScript : MonoBehaviour {

    private GameObject GI;
    [SerializeField] private Text NP_TExt, OP_Text, SP_Text, SPas_Text, Cut_Text, ToPDF_Text;
    [SerializeField] private Text XLS_Text,LNGText,Units_Text,FromMe_Text,Mobile_Text,Exit_Text;
    [SerializeField] private Image Lng_Sprite;
    GlobalParameters GP;
	// Use this for initialization
	void Start () {
        // Start needs an object named "GI" carrying GlobalParameters, and GI must be set before
        // Localization runs, since Localization reads from it.
        GI = GameObject.Find("GI");
        GP = GI.GetComponent<GlobalParameters>();
        Localization();
	}

    public void Click(int window)
    {
        GI.GetComponent<WindowsManager>().ChangeWindow(window);
        // Window 8 leaves the menu open; every other window switches and then hides the menu.
        if (window != 8)
        {
            GI.GetComponent<WindowsManager>().OnOffMenu(false);
        }
    }
    private void Localization()
    {
        Debug.Log("MENU Loc " + GI.GetComponent<GlobalParameters>().LNG);
        Dictionary<string, string> _loc = GI.GetComponent<GlobalParameters>().Lng_;
        Lng_Sprite.sprite = GI.GetComponent<GlobalParameters>().Lng_Sprite;
        string tmp_str = "";
        // A missing key leaves tmp_str null (the out default), so that label's text is set to
        // null.
        _loc.TryGetValue("k_new_project", out tmp_str);
        NP_TExt.text = tmp_str;
        _loc.TryGetValue("k_open_project", out tmp_str); OP_Text.text = tmp_str;
        _loc.TryGetValue("k_save", out tmp_str); SP_Text.text = tmp_str;
        _loc.TryGetValue("k_saveas", out tmp_str); SPas_Text.text = tmp_str;
        _loc.TryGetValue("k_export_pdf", out tmp_str); ToPDF_Text.text = tmp_str;
        _loc.TryGetValue("k_language", out tmp_str); LNGText.text = tmp_str;
        _loc.TryGetValue("k_units", out tmp_str); Units_Text.text = tmp_str;
        _loc.TryGetValue("k_import_xls", out tmp_str); XLS_Text.text = tmp_str;
        _loc.TryGetValue("k_exit", out tmp_str); Exit_Text.text = tmp_str;
        _loc.TryGetValue("k_apps_versions", out tmp_str); Mobile_Text.text = tmp_str;
    }

    public void SaveClick()
    {
        // A null or empty project name opens window 13 instead of saving directly.
        if (string.IsNullOrEmpty(GP.Project_Name))
        {
            GI.GetComponent<WindowsManager>().ChangeWindow(13);
        }
        else
        {
            GI.GetComponent<AutoSaveScript>().Save(false);
        }
    }

}
