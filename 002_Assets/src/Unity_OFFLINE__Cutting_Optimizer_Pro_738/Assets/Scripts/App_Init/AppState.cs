/*
 * Holds app-wide settings as static fields and fills them from PlayerPrefs at start-up.
 * INITIALIZE_APP runs Load_App_Defaults, logs any exception and turns it into a false result, so a
 * caller learns of a failed load only through the return value. Load_App_Defaults reads the units
 * first, because saved sheet sizes are checked against unit-dependent limits. It then reads the
 * language and its dictionary, the file sorting and the device type.
 */
using System;
using System.Collections.Generic;
using OldModel;
using OldModel_temp;
using GarneNo.Core.Model;
using UnityEngine;


public static class AppState
{
    public static APP_SUBSCRIPTION SUBSCRIPTION = APP_SUBSCRIPTION.PERMANENT_PRO;
    public static Dimensions_Units App_Units = Dimensions_Units.MM;
    public static string App_LNG = "ENG";
    public static Dictionary<string,string> App_Dict;
    /// <summary>
    /// Sheet sizes from the saved list; only entries that pass the size check are added.
    /// </summary>
    public static List<Panel_2D> Panels = new List<Panel_2D>();
    public static File_Sorting FileSorting = File_Sorting.SORT_BY_DATE_DOWN;

    public static Device_Types Device = Device_Types.DESKTOP_WIN;

   public static Order_2D Order;

   public static bool INITIALIZE_APP(Order_2D order)
   {
       bool App_Loaded = true;
       try
       {
            Load_App_Defaults();
       }
       catch(Exception e)
       {
           Debug.Log("Init App Error \n" + e.ToString());
           App_Loaded = false;
       }

       return App_Loaded;
   }

	private static void Load_App_Defaults() {
		
		// The stored integer is cast straight to the enum, with 1 as default.
		App_Units = (Dimensions_Units)PlayerPrefs.GetInt("Units", 1);
		
		int count = PlayerPrefs.GetInt("SheetSizeCount", 0);
		if(count > 0) {
			// Upper bound passed to Core_Utils.Check_Size: 1,000,000 for metric units and
			// 10,000,000 for DI and FI, the same numbers as the limits in Core_Const.
			int MAX_SIZE_LIMIT = 1000000;
			if(App_Units == Dimensions_Units.DI || App_Units == Dimensions_Units.FI)
				MAX_SIZE_LIMIT = 10000000;
			// Saved sizes use 1-based keys, SheetSizeL1 and SheetSizeW1 for the first entry, with
			// the unit's default sheet size as fallback.
			for(int i = 1; i <= count; i++) {
				string Length;
				string Width;
				string Padding;
				string Blade;
				
				Core_Utils.Get_Default_Sheet_Size(App_Units, out Length, out Width, out Padding, out Blade);
				
				string Saved_Length = PlayerPrefs.GetString("SheetSizeL" + i, Length);
				string Saved_Width = PlayerPrefs.GetString("SheetSizeW" + i, Width);

                SIZE_ERRORS l_err;
                string radyLength = Core_Utils.Check_Size(Saved_Length, App_Units, MAX_SIZE_LIMIT, out l_err);
                SIZE_ERRORS w_err;
                string radyWidth = Core_Utils.Check_Size(Saved_Width, App_Units, MAX_SIZE_LIMIT, out w_err);
				
				if(l_err == SIZE_ERRORS.SIZE_OK &&  w_err == SIZE_ERRORS.SIZE_OK)
					Panels.Add(new Panel_2D(radyLength, radyWidth, null, App_Units));
				
			}
		}
		
		App_LNG = PlayerPrefs.GetString("LNG", "ENG");
		App_Dict = Core_Utils.Get_Dictionary(App_LNG);	
		
		int sorting = PlayerPrefs.GetInt("FILE_SORTING", 2);
		// A stored value outside 1 to 4 leaves FileSorting unchanged.
		switch (sorting)
		{
			case 1: {  FileSorting = File_Sorting.SORT_BY_DATE_UP;  } break;
			case 2: {  FileSorting = File_Sorting.SORT_BY_DATE_DOWN;  } break;
			case 3: {  FileSorting = File_Sorting.SORT_BY_NAME_UP;  } break;
			case 4: {  FileSorting = File_Sorting.SORT_BY_NAME_DOWN;  } break;
		}
		
		
		// Platform-dependent default for DEVICE: 3 for Windows, 1 for Android and iPhone, 4 for
		// macOS and 2 for any other platform.
		int def = 2;
		if (Application.platform == RuntimePlatform.WindowsPlayer)
			def = 3;
		else if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			def = 1;
		else if(Application.platform == RuntimePlatform.OSXPlayer)
			def = 4;
					
		int device = PlayerPrefs.GetInt("DEVICE", def);
		// Values outside 1 to 4 keep the current Device.
		switch (device)
		{
			case 1: { 	Device = Device_Types.SMART;	} break;
			case 2: { 	Device = Device_Types.TABLET;	} break;
			case 3: { 	Device = Device_Types.DESKTOP_WIN;	} break;
			case 4: { 	Device = Device_Types.DESKTOP_MAC;	} break;
		}
		
	}
}
