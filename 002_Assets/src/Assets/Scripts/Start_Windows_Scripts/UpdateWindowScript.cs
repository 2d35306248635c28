/*
 * Shows an update notice on the Canvas that compares Application.version with
 * GP.version_on_server. Its download button opens a page in the browser and closes the notice, and
 * its skip button only closes it.
 */
using UnityEngine;
using UnityEngine.UI;
public class UpdateWindowScript : MonoBehaviour
{
    private GameObject GI;
    private GlobalParameters GP;
    public Text Message, GoToButton, CloseButton;
    void Start()
    {
        // Parents itself to the Canvas, keeping its local layout instead of its world position.
        this.gameObject.transform.SetParent(GameObject.Find("Canvas").transform, false);
        GI = GameObject.Find("GI");
        GP = GI.GetComponent<GlobalParameters>();
        Localization();
    }
    public void DownloadUpdateClick()
    {
        Application.OpenURL("https://updates.example/download/?file_key=garneno_pro_exe_package_link&update");
        DestroyImmediate(this.gameObject);
    }
    public void CancelClick()
    {
        DestroyImmediate(this.gameObject);
    }
    void Localization()
    {
        string str;
        GP.Lng_.TryGetValue("k_update_available", out str);
        string str1;
        GP.Lng_.TryGetValue("k_currently_version", out str1);
        string str2;
        GP.Lng_.TryGetValue("k_new_version", out str2);
        string str3;
        GP.Lng_.TryGetValue("k_update_message", out str3);
        // Both version strings are wrapped in rich-text bold tags, and blank lines separate the
        // four parts of the message.
        Message.text = str + "\n\n" + str1 + "<b>" + Application.version + "</b>\n\n" + str2 + "<b>" + GP.version_on_server + "</b>\n\n" + str3;
        GP.Lng_.TryGetValue("k_load_update", out str);
        GoToButton.text = str;
        GP.Lng_.TryGetValue("k_skip_update", out str1);
        CloseButton.text = str1;
    }
}
