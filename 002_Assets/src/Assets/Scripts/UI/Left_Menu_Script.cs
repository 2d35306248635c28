/*
 * Runs the left-hand main menu: on start it fills the button labels with phrases for the current
 * app language and selects the app-menu toggle. Each menu toggle calls LeftMenu_Button_Click with
 * an integer ID, which is mapped to a UI_Window_Types value and passed to
 * UI_Events.on_Show_Window. The returned bool decides whether the switch stands, and on refusal
 * the last accepted toggle is turned back on. activeToggle is the state shared between calls, and
 * Save and Print only raise their UI_Events.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// ÐÑÐ½Ð¾Ð²Ð½Ð¾Ðµ Ð¼ÐµÐ½Ñ
/// </summary>
public class Left_Menu_Script : MonoBehaviour
{
    /// <summary>
    /// Integer IDs passed from the UI into LeftMenu_Button_Click. They start at 1 while the
    /// matching UI_Window_Types members start at 0, so the switch maps them explicitly rather than
    /// casting.
    /// </summary>
    public const int APP_MENU = 1;
    public const int PARAMETERS_WINDOW = 2;
    public const int PARTS_WINDOW = 3;
    public const int REMNANTS_WINDOW = 4;
    public const int EDGING_WINDOW = 5;
    public const int RESULT_WINDOW = 6;
    public const int EDITOR_WINDOW = 7;


    #region Buttons Texts

    [Header("Menu Buttons Texts")]
    [SerializeField]
    private Text AppMenu;

    [SerializeField]
    private Text Save;

    [SerializeField]
    private Text Parameters;

    [SerializeField]
    private Text Parts;

    [SerializeField]
    private Text Remnants;

    [SerializeField]
    private Text Edging;

    [SerializeField]
    private Text Results;

    [SerializeField]
    private Text Editor;

    [SerializeField]
    private Text Print;

    #endregion

    #region Toggle Group

    [Header("Toggle Group")]
    [SerializeField]
    private ToggleGroup MenuGroup;

    #endregion

    #region Toggles

    [Header("Toggles")]
    [SerializeField]
    private Toggle AppMenu_Toogle;

    [SerializeField]
    private Toggle Parameters_Toogle;

    [SerializeField]
    private Toggle Parts_Toggle;

    [SerializeField]
    private Toggle Remnants_Toggle;

    [SerializeField]
    private Toggle Edging_Toggle;

    [SerializeField]
    private Toggle Results_Toggle;

    [SerializeField]
    private Toggle Editor_Toggle;

    /// <summary>
    /// Toggle of the last window switch that on_Show_Window accepted; it is null until the first
    /// switch is accepted.
    /// </summary>
    Toggle activeToggle;

    #endregion
    /// <summary>
    /// Becomes true only after Start has localized the labels and requested the app-menu window.
    /// </summary>
    public bool LEFT_MENU_IS_LOADED = false;

    private void Start()
    {
        Localization();
        ShowWindow(UI_Window_Types.APP_MENU);
        LEFT_MENU_IS_LOADED = true;
    }

    /// <summary>
    /// ÐÐ°ÐµÑÑ Ð½Ð°ÐºÐ¾Ð¿Ð¸ÑÑ Ð¿Ñ Ð°ÑÐ¸Ð¸Ð²Ð½ÑÐ¼ Ð¾ÐºÐ½Ð¾Ð¼
    /// </summary>
    /// <param name="window">Ð½Ð¾Ð¼ÐµÑ Ð¿Ð¾ÐºÐ°Ð·ÑÐ²Ð°ÐµÐ¼Ð¾Ð³Ð¾ Ð¾ÐºÐ½Ð°</param>
    public void ShowWindow(UI_Window_Types window)
    {
        // Only APP_MENU is handled; any other value does nothing. Turning the toggle off before
        // turning it on makes sure the value actually changes, so the Toggle raises its
        // value-changed event even when it was already on.
        if (window == UI_Window_Types.APP_MENU)
        {
            if (AppMenu_Toogle.isOn)
            {
                AppMenu_Toogle.isOn = false;
            }
            AppMenu_Toogle.isOn = true;
        }
    }

    /// <summary>
    /// ÐÐ¾ÐºÐ°Ð»Ð¸Ð·Ð°ÑÐ¸Ñ ÑÐµÐºÑÑÐ¾Ð²
    /// </summary>
    private void Localization()
    {
        // Every label is looked up with the same language code, read once from AppState.
        string lng = AppState.App_LNG;

        AppMenu.text = LNG.GetPhrase("k_menu", lng);
        Save.text = LNG.GetPhrase("k_save", lng);
        Parameters.text = LNG.GetPhrase("k_parameters", lng);
        Parts.text = LNG.GetPhrase("k_parts", lng);
        Remnants.text = LNG.GetPhrase("k_snips", lng);
        Edging.text = LNG.GetPhrase("k_edges_grooves", lng);
        Results.text = LNG.GetPhrase("k_results", lng);
        Editor.text = LNG.GetPhrase("k_editor", lng);
        Print.text = LNG.GetPhrase("k_print", lng);
    }

    /// <summary>
    /// Ð­Ð²ÐµÐ½Ñ ÑÐ¾ÑÑÐ°Ð½ÐµÐ½Ð¸Ñ Ð¿ÑÐ¾ÐµÐºÑÐ°
    /// </summary>
    public void SaveButtonClick()
    {
        UI_Events.on_Save_Project_Click?.Invoke();
    }

    /// <summary>
    /// ÐÑÐ¾ÐµÑÑ Ð½Ð° Ð¿ÐµÑÐ°ÑÑ
    /// </summary>
    public void PrintButtonClick()
    {
        UI_Events.on_Printing_Click?.Invoke();
    }

    /// <summary>
    /// ÐÐ²ÐµÐ½Ñ ÐºÐ»Ð¸ÐºÐ° Ð½Ð° ÐºÐ½Ð¾Ð¿ÐºÑ Ð»ÐµÐ²Ð¾Ð³Ð¾ Ð¼ÐµÐ½Ñ
    /// </summary>
    /// <param name="window_ID">Ð½Ð¾Ð¼ÐµÑ Ð¾ÐºÐ½Ð°</param>
    public void LeftMenu_Button_Click(int window_ID)
    {
        Toggle window_toggle = null;
        // An ID outside 1 to 7 matches no case, leaves window_toggle null and turns the click into
        // a no-op.
        UI_Window_Types window_type = UI_Window_Types.APP_MENU;

        switch (window_ID)
        {
            case APP_MENU:
            {
                window_toggle = AppMenu_Toogle;
                window_type = UI_Window_Types.APP_MENU;
                break;
            }
            case PARAMETERS_WINDOW:
            {
                window_toggle = Parameters_Toogle;
                window_type = UI_Window_Types.PARAMETERS_WINDOW;
                break;
            }
            case PARTS_WINDOW:
            {
                window_toggle = Parts_Toggle;
                window_type = UI_Window_Types.PARTS_WINDOW;
                break;
            }
            case REMNANTS_WINDOW:
            {
                    window_toggle = Remnants_Toggle;
                window_type = UI_Window_Types.REMNANTS_WINDOW;
                break;
            }
            case EDGING_WINDOW:
            {
                window_toggle = Edging_Toggle;
                window_type = UI_Window_Types.EDGING_WINDOW;
                break;
            }
            case RESULT_WINDOW:
            {
                window_toggle = Results_Toggle;
                window_type = UI_Window_Types.RESULTS_WINDOW;
                break;
            }
            case EDITOR_WINDOW:
            {
                window_toggle = Editor_Toggle;
                window_type = UI_Window_Types.EDITOR_WINDOW;
                break;
            }
        }

        if (window_toggle != null)
        {
            // Only a toggle that is now on triggers a switch; calls made while it is off are
            // ignored.
            if (window_toggle.isOn)
            {
                // on_Show_Window returns whether the window may be shown; on true the toggle is
                // remembered as the active one.
                if (UI_Events.on_Show_Window.Invoke(window_type))
                {
                    Debug.Log("Переключилось на новое окно " + window_type.ToString());
                    activeToggle = window_toggle;
                }
                else
                {
                    Debug.Log("Переключение невозможно " + window_type.ToString());

                    // Re-selecting the previously accepted toggle returns the menu to the last
                    // allowed window. Before any switch has been accepted there is nothing to
                    // restore, and the refused toggle stays on.
                    if(activeToggle != null)
                    {
                        activeToggle.isOn = true;
                    }
                }
            }
        }
    }
}
