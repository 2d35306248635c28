/*
 * Drives the first-run window: text labels, four unit toggles and a language dropdown are assigned
 * in the Unity inspector, and the public parameterless handlers can be bound to UI events. Start
 * logs a message and then runs Localization. ClickUnitsToggle reads the toggles and recolours the
 * four unit titles so that only the selected unit's title is white.
 */
using UnityEngine;
using UnityEngine.UI;

public class FirstRunWindowScript : MonoBehaviour
{
    #region Texts

    /// <summary>
    /// Labels assigned in the inspector. MMTitle, SMTitle, DITitle and IITitle are the ones whose
    /// colours ClickUnitsToggle changes.
    /// </summary>
    [Header("Texts")]
    //ÐÐ°Ð³Ð¾Ð»Ð¾Ð²Ð¾Ðº
    [SerializeField]
    private Text Header;

    //Ð¯Ð·ÑÐºÐ¸
    [SerializeField]
    private Text LngText;

    //ÐÐ°Ð³Ð¾Ð»Ð¾Ð²Ð¾Ðº ÐµÐ´Ð¸Ð½Ð¸ÑÑ Ð¸Ð·Ð¼ÐµÑÐµÐ½Ð¸Ñ
    [SerializeField]
    private Text UnitsTitle;

    //ÐÐ¸Ð»Ð»Ð¸Ð¼ÐµÑÑÑ
    [SerializeField]
    private Text MMTitle;

    //Ð¡Ð°Ð½ÑÐ¸Ð¼ÐµÑÑÑ
    [SerializeField]
    private Text SMTitle;

    //ÐÑÐ¹Ð¼Ñ
    [SerializeField]
    private Text DITitle;

    //Ð¨ÑÐ°ÑÐ¼Ñ-ÑÐ´ÑÐ¼Ñ
    [SerializeField]
    private Text IITitle;

    //Ð¯Ð·ÑÐºÐ¸
    [SerializeField]
    private Text LngButText;

    //Ð¢ÐµÐºÑÑ Ð±Ð»Ð°Ð³Ð¾Ð´Ð°ÑÐ½Ð¾ÑÑÐ¸
    [SerializeField]
    private Text ThanksText;

    //Ð¢ÐµÐºÑÑ Ð½Ð°Ðº Ð¿Ð¾ Ð½Ð°ÑÐ°ÑÑ
    [SerializeField]
    private Text StartButtonText;

    #endregion

    #region Units Toggles

    /// <summary>
    /// Read by ClickUnitsToggle in the order MM, SM, DI, II; each one pairs with the title field of
    /// the same prefix.
    /// </summary>
    [Header("Units Toggles")]
    //ÐÐ¸Ð»Ð»Ð¸Ð¼ÐµÑÑÑ
    [SerializeField]
    private Toggle MMToggle;

    //Ð¡Ð°Ð½ÑÐ¸Ð¼ÐµÑÑÑ
    [SerializeField]
    private Toggle SMToggle;

    //ÐÑÐ¹Ð¼Ñ
    [SerializeField]
    private Toggle DIToggle;

    //Ð¨ÑÐ°ÑÐ¼Ñ-ÑÐ´ÑÐ¼Ñ
    [SerializeField]
    private Toggle IIToggle;
    #endregion




    #region Localization

    [Header("Localization DropDown")]
    [SerializeField]
    private Dropdown LNG_DD;


    #endregion

    /// <summary>
    /// ÐÐ¿ÐµÑÐ°ÑÐ¸Ð¸ Ð¿ÑÐ¸ ÑÑÐ°ÑÑÐµ
    /// </summary>
    void Start()
    {
        Debug.Log("First Run Window Start");

        Localization();
    }

    /// <summary>
    /// ÐÐ¾ÐºÐ°Ð»Ð¸Ð·Ð°ÑÐ¸Ñ Ð¿ÐµÑÐ²Ð¾Ðµ Ð¾ÐºÐ½Ð¾
    /// </summary>
    public void Localization()
    {
    }

    /// <summary>
    /// Checks the toggles in a fixed order and acts on the first one that is on, so if two were on
    /// at once MM wins over SM, SM over DI, and DI over II. The chosen title turns white and the
    /// other three turn black. If no toggle is on, the colours are left as they were.
    /// </summary>
    public void ClickUnitsToggle()
    {
       if(MMToggle.isOn)
        {
            MMTitle.color = Color.white;
            SMTitle.color = Color.black;
            DITitle.color = Color.black;
            IITitle.color = Color.black;
        }
        else if(SMToggle.isOn)
        {
            MMTitle.color = Color.black;
            SMTitle.color = Color.white;
            DITitle.color = Color.black;
            IITitle.color = Color.black;
        }
        else if(DIToggle.isOn)
        {
            MMTitle.color = Color.black;
            SMTitle.color = Color.black;
            DITitle.color = Color.white;
            IITitle.color = Color.black;
        }
        else if(IIToggle.isOn)
        {
            MMTitle.color = Color.black;
            SMTitle.color = Color.black;
            DITitle.color = Color.black;
            IITitle.color = Color.white;
        }
    }

    /// <summary>
    /// Ð ÐµÐ°ÐºÑÐ¸Ñ Ð½Ð° Ð²ÑÐ±Ð¾Ñ ÑÐ·ÑÐºÐ°
    /// </summary>
    public void LNGClick()
    {
    }
    #region Buttons_Response

    /// <summary>
    /// ÐÐ²ÐµÐ½Ñ Ð½Ð°Ð¶Ð°ÑÐ¸Ñ ÐºÐ½Ð¾Ð¿ÐºÐ¸ Ð½Ð°ÑÐ°ÑÐ°
    /// </summary>
    public void StartClick()
    {
    }

    #endregion
}
