/*
 * Exit confirmation window: Start localizes the header and buttons from GP's phrase table, OK
 * calls GP.Exit, and Cancel asks the WindowsManager to show window 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitWindowScript : MonoBehaviour
{
    [SerializeField] Text Header;
    [SerializeField] Text OKButton;
    [SerializeField] Text CancelButton;
    private GlobalParameters GP;
    void Start()
    {
        GP = GameObject.Find("GI").GetComponent<GlobalParameters>();
        Localization();
    }

    void Localization()
    {
        string phrase;
        // A missing key leaves phrase null, so the header shows only the question mark.
        GP.Lng_.TryGetValue("k_exit", out phrase);
        Header.text = phrase+"?";

        GP.Lng_.TryGetValue("k_exit", out phrase);
        OKButton.text = phrase;

        GP.Lng_.TryGetValue("k_cancel", out phrase);
        CancelButton.text = phrase;
    }

    public void OkClick()
    {
        GP.Exit();
    }

    public void CancelClick()
    {
        GameObject.Find("GI").GetComponent<WindowsManager>().ShowWindow(1);
    }
}
