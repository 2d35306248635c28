/*
 * Static delegate fields act as a global hub. UI code invokes them to open dialogs and windows, or
 * to pass a string once a project is saved, and whatever code assigned them handles the call.
 * Unassigned fields are null, so each invocation needs a null check.
 */
using System;

public static class UI_Events
{
    public static Func<UI_Window_Types, bool> on_Show_Window;
    public static Action on_Start_New_Project_Dialog;
    public static Action on_Start_Open_Project_Dialog;
    public static Action on_Start_Saving_Project_Dialog;
    public static Action on_Start_PDF_Export_Dialog;
    public static Action on_Start_Load_Excel_Dialog;
    public static Action on_Show_App_Menu;
    public static Action on_Show_Options_Window;
    public static Action on_Show_Units_Window;
    public static Action on_Show_Languages_Window;
    public static Action on_Show_App_Version_Window;
    public static Action on_Show_Exit_Window;
    public static Action on_Save_Project_Click;
    public static Action<string> on_Project_was_Saved;
    public static Action on_Printing_Click;
}
