/// <summary>
/// ÐÐ¿Ð¸ÑÐºÐ° Ð¾ÐºÐ¾Ð½
/// </summary>
public enum UI_Window_Types
{
    /// <summary>
    /// Members count from 0, one below Left_Menu_Script's integer window IDs.
    /// </summary>
    APP_MENU,
    PARAMETERS_WINDOW,
    PARTS_WINDOW,
    REMNANTS_WINDOW,
    EDGING_WINDOW,
    RESULTS_WINDOW,
    EDITOR_WINDOW
}

public class UI_Enums
{
}
