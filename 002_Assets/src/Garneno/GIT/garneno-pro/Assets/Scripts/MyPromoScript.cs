/*
 * Shows a promo window with localized labels and a link button that picks its page by language.
 * The window closes by switching to window 1. Each physics step adds to a timer that rotates the
 * promo image through four sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyPromoScript : MonoBehaviour
{
    [SerializeField] private Text Header, Available, Instrument, Buton;
    private GlobalParameters GP;
    private Dictionary<string, string> L;
    [SerializeField] private Sprite[] promo;
    [SerializeField] private Image promoImage;
    void Start()
    {
        GP = GameObject.Find("GI").GetComponent<GlobalParameters>();
        L = GP.Lng_;
        Localization();
    }

    private void Localization()
    {
        string str="";
        L.TryGetValue("k_fast_cutting", out str);
        Header.text = str;
        L.TryGetValue("k_available_on_all_platforms", out str);
        Available.text = str;
        L.TryGetValue("k_cut_in_hands", out str);
        Instrument.text = str;
        L.TryGetValue("k_get_more", out str);
        Buton.text = str;
    }

    public void OpenSite()
    {
        // Only the exact language code "RUS" gets the separate page.
        if (GP.LNG.Equals("RUS"))
            Application.OpenURL("https://www.vendor.example/garnenopro-rus");
        else
            Application.OpenURL("https://www.vendor.example");
    }
    public void CloseWindow()
    {
        GP.gameObject.GetComponent<WindowsManager>().ChangeWindow(1);
    }

    private float time;
    int promo_index;
    private void FixedUpdate()
    {
        time = time + Time.deltaTime;
        // The int cast makes this fire only once time reaches 3.01. For example, at 3.005 it gives
        // 0 and waits.
        if ((int)(time * 100 - 300) > 0)
        {
            promo_index++;
            // The index wraps 0→1→2→3→0, so promo needs at least four sprites, and the first swap
            // shows index 1.
            if (promo_index > 3)
            {
                promo_index = 0;
            }
            promoImage.sprite = promo[promo_index];
            time = 0;
        }
    }
}
