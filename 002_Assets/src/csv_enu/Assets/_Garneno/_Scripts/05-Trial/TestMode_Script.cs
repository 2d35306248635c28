/*
 * Fills the trial screen with localized texts and placeholder prices, then fetches real prices in
 * a coroutine and rewrites the subscription and lifetime price labels. The request posts the two
 * product ids as JSON. A successful reply with no "error" field supplies the sale prices and a
 * currency, while an "error" field or a failed request falls back to the default prices. Prices
 * pass through FormatPrice, which drops zero cents, and GetCurrencySymbol, which maps a currency
 * code to a symbol.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class TestMode_Script : MonoBehaviour
{
    [Header("Texts")]
    public Text AppName;
    public Text TestMode;
    public Text AvailableLicenses;
    public Text MoreInfo;

    [Header("Subscription")]
    public Text SubsText;
    public Text SubsPeriod;
    public Text SubsFinctions;
    public Text SubsPCs;
    public Text SubsMonthPrice;
    public Text SubsYearPrice;
    public Text SubsBuy;

    [Header("LifeTime")]
    public Text LifeText;
    public Text LifePeriod;
    public Text LifeFinctions;
    public Text LifePCs;
    public Text LifeCrossedPrice;
    public Text LifePrice;
    public Text LifeBuy;

    [Header("Footter")]
    public Text HaveLicense;
    public Text ToAppText;


    /// <summary>
    /// These public fields are serialized, so values set in the Inspector replace the initializers.
    /// </summary>
    [Header("Vars")]
    public int subscription_Id = 67421;
    public int lifetime_Id = 10265;
    public float subs_def_Price = 40f;
    public float life_def_Price = 80f;
    public string def_Currency = "USD";

    /// <summary>
    /// Localization replaces these words with translated phrases, and the later price update reuses
    /// them in its labels.
    /// </summary>
    private string _month = "month";
    private string _year = "year";

    GlobalParameters GP;

    void Start()
    {
        GP = GameObject.Find("GI").GetComponent<GlobalParameters>();
        Localization();

        // Запускаем загрузку цен
        StartCoroutine(LoadPrices());
    }

    void Update()
    {

    }

    void Localization()
    {
        TestModeLNG L = new TestModeLNG();

        AppName.text = L.GetPhrase("k_app_name" , GP.LNG);
        TestMode.text = L.GetPhrase("k_test_mode" , GP.LNG);
        AvailableLicenses.text = L.GetPhrase("k_licensetypes", GP.LNG);
        MoreInfo.text = L.GetPhrase("k_more_info", GP.LNG);

        SubsText.text = L.GetPhrase("k_subscription", GP.LNG);
        SubsPeriod.text = L.GetPhrase("k_one_year", GP.LNG);
        SubsFinctions.text = L.GetPhrase("k_all_function", GP.LNG);
        SubsPCs.text = L.GetPhrase("k_two_pc", GP.LNG);

        _month = L.GetPhrase("k_month", GP.LNG);
        _year = L.GetPhrase("k_year", GP.LNG);
        SubsBuy.text = L.GetPhrase("k_buy", GP.LNG);
        // Placeholder prices, shown until LoadPrices replaces them.
        SubsMonthPrice.text = "2.90 $" + " / " + _month;
        SubsYearPrice.text = "35 $" + " / " + _year;

        LifeText.text = L.GetPhrase("k_permanent_license", GP.LNG);
        LifePeriod.text = L.GetPhrase("k_permanent_lifetime", GP.LNG);
        LifeFinctions.text = L.GetPhrase("k_all_function", GP.LNG);
        LifePCs.text = L.GetPhrase("k_three_pc", GP.LNG);
        LifeBuy.text = L.GetPhrase("k_buy", GP.LNG);
        LifeCrossedPrice.text = "";
        LifePrice.text = "75" + " $";

        HaveLicense.text = L.GetPhrase("k_have_license", GP.LNG);
        ToAppText.text = L.GetPhrase("k_go_to_app", GP.LNG);
    }

    public void ToWebSite()
    {
        Application.OpenURL("https://vendor.example/windows/");
    }

    public void ToProducts()
    {
        Application.OpenURL("https://vendor.example/windows/#products-panel");
    }

    public void ToApp()
    {
        // Destroys only this screen, which leaves the app beneath it in view.
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Started from Start as a coroutine, so the placeholders stay visible until the reply arrives.
    /// </summary>
    private IEnumerator LoadPrices()
    {
        // URL вашего сервера для получения цен
        string url = "https://vendor.example/wp-json/vendor/v1/get-pricing/";

        // JSON данные для отправки
        JObject postData = new JObject { { "subsId", subscription_Id }, { "lifeId", lifetime_Id } };
        // The request body is the UTF-8 text of the JSON object that holds both product ids.
        byte[] bodyRaw = Encoding.UTF8.GetBytes(postData.ToString());

        using (UnityWebRequest request = new UnityWebRequest(url, "POST"))
        {
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");

            // Waits without blocking the frame until the request finishes; the using block
            // disposes the request afterwards.
            yield return request.SendWebRequest();

            if (request.result == UnityWebRequest.Result.Success)
            {
                Debug.Log("Prices ajax ok: " + request.downloadHandler.text);
                // Парсим ответ
                JObject response = JObject.Parse(request.downloadHandler.text);

                if (response["error"] == null)
                {
                    // Сервер вернул корректные цены
                    Debug.Log("Prices OK ");
                    Update_Subscription_Prices((float)response["subs_sale_price"], (float)response["subs_tax"], (string)response["currency"]);
                    Update_Lifetime_Prices((float)response["life_sale_price"], (float)response["life_tax"], (string)response["currency"]);
                }
                else
                {
                    // Ошибка сервера
                    Debug.LogError("Error loading Prices: " + (string)response["error"]);
                    // Both fallback paths use the default prices with a tax of 0 and the default
                    // currency.
                    Update_Subscription_Prices(subs_def_Price, 0, def_Currency);
                    Update_Lifetime_Prices(life_def_Price, 0, def_Currency);
                }
            }
            else
            {
                Debug.LogError("Error loading Prices: " + request.error);
                Update_Subscription_Prices(subs_def_Price, 0, def_Currency);
                Update_Lifetime_Prices(life_def_Price, 0, def_Currency);
            }
        }
    }

    /// <summary>
    /// The tax is only logged; the labels show the sale price alone.
    /// </summary>
    private void Update_Subscription_Prices(float salePrice, float tax, string currency)
    {
        // Обработка скидочной цены подписки
        Debug.Log($"Updated subscription price: {salePrice} {currency} with tax: {tax}" + currency);
        // Example: a sale price of 40 in USD gives 40 / 12 = 3.333..., shown as "3.33 $ / month",
        // and "40 $ / year".
        string formattedMonthPrice = FormatPrice(salePrice / 12);
        string formattedYearPrice = FormatPrice(salePrice / 1);
        string currencySymbol = GetCurrencySymbol(currency);

        SubsMonthPrice.text = $"{formattedMonthPrice} {currencySymbol} / {_month}";
        SubsYearPrice.text = $"{formattedYearPrice} {currencySymbol} / {_year}";
    }

    private void Update_Lifetime_Prices(float salePrice, float tax, string currency)
    {
        // Обработка скидочной цены lifetime лицензии
        Debug.Log($"Updated lifetime price: {salePrice} {currency} with tax: {tax}" + currency);
        string formattedPrice = FormatPrice(salePrice / 1);
        string currencySymbol = GetCurrencySymbol(currency);

        LifePrice.text = $"{formattedPrice} {currencySymbol}";
    }
    /// <summary>
    /// Rounds to cents and prints the whole part, then the cents padded to two digits unless they
    /// are zero: 80.0 gives "80", 2.05 gives "2.05", 75.5 gives "75.50".
    /// </summary>
    private string FormatPrice(double price)
    {
        // Отсечение до двух знаков после запятой
        double roundedPrice = System.Math.Round(price, 2);

        // Получаем целую и дробную часть
        int integerPart = (int)System.Math.Floor(roundedPrice);
        // Rounding again absorbs floating-point error; for example, 3.33 - 3 is not exactly 0.33,
        // but times 100 it still rounds to 33.
        int fractionalPart = (int)System.Math.Round((roundedPrice - integerPart) * 100);

        // Если дробная часть равна 0, выводим только целую
        if (fractionalPart == 0)
        {
            return integerPart.ToString();
        }

        // Если дробная часть есть, выводим целую и дробную части
        return integerPart.ToString() + "." + (fractionalPart < 10 ? "0" + fractionalPart.ToString() : fractionalPart.ToString());
    }

    /// <summary>
    /// Codes not in the table come back unchanged, so "SEK" would be shown as "SEK"; the table is
    /// built anew on each call.
    /// </summary>
    private string GetCurrencySymbol(string currencyCode)
    {
        // Словарь символов валют (можно расширить список по необходимости)
        Dictionary<string, string> currencySymbols = new Dictionary<string, string>
    {
        { "USD", "$" },
        { "EUR", "€" },
        { "GBP", "£" },
        { "RUB", "Руб." },
        { "JPY", "¥" },
        { "CNY", "¥" },
        { "INR", "₹" },
        { "AUD", "A$" },
        { "CAD", "C$" },
        { "CHF", "CHF" },
        { "KRW", "₩" },
        { "BRL", "R$" },
        { "ZAR", "R" },
        { "HUF", "Ft" },  // Добавляем для поддержки форинтов
        { "PLN", "zł." }
    };

        // Если код валюты есть в списке, возвращаем её символ, иначе возвращаем сам код валюты
        return currencySymbols.ContainsKey(currencyCode) ? currencySymbols[currencyCode] : currencyCode;
    }



}
