/*
 * Unity component that runs at start-up. It decides between a first-run path and the normal path.
 * On the normal path it builds a default order from PlayerPrefs, reads the command line and
 * initializes AppState. Load_Default_Order calls Read_Default_Material, which reads sheet, margin,
 * blade, edge, groove and algorithm settings; the finished order is then handed to Init_App.
 * Save_AppState, Save_Order_Prefs and Save_Material_Prefs write back under the same keys the
 * readers use, so a key renamed in one place must be renamed in its counterpart as well.
 */
using System;
using System.Collections.Generic;
using OldModel;
using GarneNo.Core.Model;
using UnityEngine;

public class StartUp_Script : MonoBehaviour
{
    private bool app_Loaded;

    /// <summary>
    /// Becomes true only after Start has run to its end, whichever path it took.
    /// </summary>
    public bool APP_LOADED
    {
        get { return app_Loaded; }
    }

    private CommandRow_Args CommandRow;
	void Start ()
    {
        PlayerPrefs.DeleteAll();

	    Application.targetFrameRate = 30;


        // A first run shows the first window and skips order loading, command-line parsing and
        // AppState initialization, so CommandRow is set only on the other branch.
        if (Check_FirstRun())
        {
            Show_First_Window();
        }
        else
        {
            Order_2D Deafult_Order = Load_Default_Order();
            int err;
            CommandRow = new CommandRow_Args(Environment.GetCommandLineArgs(), out err);
            Init_App(Deafult_Order);
            // An -auto switch takes precedence over the update check, so the update window is
            // never shown during an automatic run.
            if (CommandRow.auto)
            {
                AUTO_CALCULATION();
            }
            else if(CheckUpdate())
            {
                Show_Update_Window();
            }
        }

        app_Loaded = true;
	}

    private void AUTO_CALCULATION()
    {
    }

    #region FIRST_RUN

    /// <summary>
    /// A first run means no App_Version string is stored, or the stored one is empty.
    /// </summary>
    private bool Check_FirstRun()
    {
        if (String.IsNullOrEmpty(PlayerPrefs.GetString("App_Version","")))
        {
            return true;
        }
        return false;
    }

    private void Show_First_Window()
    {
    }

    #endregion

    private void Show_Update_Window()
    {
    }

    /// <summary>
    /// Compares the stored App_Version with Application.version as major.minor.patch and returns
    /// true only when the stored one is older. A missing stored value defaults to the current
    /// version and therefore gives false.
    /// </summary>
    private bool CheckUpdate()
    {
        bool needToUpdate = false;
        string App_LAST_Version    = PlayerPrefs.GetString("App_Version", Application.version);

        if (!Application.version.Equals(App_LAST_Version))       //Проверяем версии
        {
            //Если версии не совпадают - значит нужно обновить версию      
            try
            {
                string APPLASTVERSION = App_LAST_Version;
                string APPVERSION     = Application.version;
                // Major part is the text before the first dot, for example 1 from 1.2.3.
                int PLIndex = Int32.Parse(APPLASTVERSION.Substring(0, APPLASTVERSION.IndexOf('.')));
                int CUIndex = Int32.Parse(APPVERSION.Substring(0, APPVERSION.IndexOf('.')));
                
                // Middle part is the text between the first and the last dot, for example 2 from
                // 1.2.3. A version with a single dot makes the length negative, and the call
                // throws.
                int PLIndex2 = Int32.Parse(APPLASTVERSION.Substring(APPLASTVERSION.IndexOf('.')+1, APPLASTVERSION.LastIndexOf('.') - APPLASTVERSION.IndexOf('.')-1));
                int CUIndex2 = Int32.Parse(APPVERSION.Substring(APPVERSION.IndexOf('.') + 1, APPVERSION.LastIndexOf('.') - APPVERSION.IndexOf('.')-1));
                
                // Patch part is the text after the last dot, for example 3 from 1.2.3.
                int PLIndex3 = Int32.Parse(APPLASTVERSION.Substring(APPLASTVERSION.LastIndexOf('.') + 1,APPLASTVERSION.Length - APPLASTVERSION.LastIndexOf('.')-1));
                int CUIndex3 = Int32.Parse(APPVERSION.Substring(APPVERSION.LastIndexOf('.') + 1, APPVERSION.Length - APPVERSION.LastIndexOf('.')-1));
                
                // Compares part by part. Stored 1.2.3 against current 1.3.0 needs an update at the
                // minor part; stored 2.0.0 against current 1.9.9 gives false, so going to a lower
                // version shows nothing.
                if (PLIndex < CUIndex)
                    needToUpdate = true;
                else if (PLIndex == CUIndex && PLIndex2 < CUIndex2)
                    needToUpdate = true;
                else if (PLIndex == CUIndex && PLIndex2 == CUIndex2 && PLIndex3 < CUIndex3)
                    needToUpdate = true;
            }
            catch
            {
                // Any version that fails to parse, such as one with letters or fewer than two
                // dots, gives false instead of an error.
                needToUpdate = false;
            }
        }
        return needToUpdate;
    }

    private void Init_App(Order_2D order)
    {
	   AppState.INITIALIZE_APP(order);
    }

    /// <summary>
    /// Builds the default cutting material from PlayerPrefs. It falls back to the sheet size,
    /// margin and blade that Core_Utils gives for AppState.App_Units.
    /// </summary>
    private Cutting_Material_2D Read_Default_Material()
    {
        string def_len;
        string def_w;
        string def_marg;
        string def_blade;

        Core_Utils.Get_Default_Sheet_Size(AppState.App_Units, out def_len, out def_w, out def_marg, out def_blade);
	
		
		//ЛИСТ

		//Размер листа
        string temp_length = PlayerPrefs.GetString("ListLength", def_len);
        string temp_width = PlayerPrefs.GetString("ListWidth", def_w);

        //Отступ от края
        string temp_Margin = PlayerPrefs.GetString("Padding", def_marg);

        //Ширина пилы
        string temp_Blade = PlayerPrefs.GetString("Blade", def_blade);


		//Окантовка
		
		//Количество типов обработки окантовки
		int count = PlayerPrefs.GetInt("EdgeProcessingCount", -1);
		//Древняя версия 
		List<EdgeProcessing> edgings = new List<EdgeProcessing>();
		// A missing or zero EdgeProcessingCount selects the legacy keys Edge1 and Edge2, which
		// always give exactly two edgings, with default thicknesses 0.4 and 2. Otherwise count
		// entries are read from 0-based indexed keys.
		if(count == -1 || count == 0 ){
			
            //Толщина окантовки
            string Temp_Edging = PlayerPrefs.GetString("Edge1Note", "");
            string Edging_Thickness = PlayerPrefs.GetString("Edge1", "0.4");
			//Доп обработка
			int ExtraProcessingSlotUsed = PlayerPrefs.GetInt("ExtProc_E1", 0);
			bool ExtraProcessing = false;
			// Any non-zero stored flag counts as extra processing.
			if(ExtraProcessingSlotUsed != 0)
				ExtraProcessing = true;
			string ExtraProccessingValue = PlayerPrefs.GetString("ExtProc_E1_v", "0");
			
			
			
			
			//Толщина окантовки
			string Temp_Edging2 = PlayerPrefs.GetString("Edge2Note", "");
            string Edging_Thickness2 = PlayerPrefs.GetString("Edge2", "2");
			//Доп обработка
			int ExtraProcessingSlotUsed2 = PlayerPrefs.GetInt("ExtProc_E2", 0);
			bool ExtraProcessing2 = false;
			if(ExtraProcessingSlotUsed2 != 0)
				ExtraProcessing2 = true;
			string ExtraProccessingValue2 = PlayerPrefs.GetString("ExtProc_E2_v", "0");
			
			
			edgings.Add(new EdgeProcessing(Temp_Edging,
				Edging_Thickness,
				ExtraProcessing,
				ExtraProccessingValue,
				AppState.App_Units));	
			edgings.Add(new EdgeProcessing(Temp_Edging2,
				Edging_Thickness2,
				ExtraProcessing2,
				ExtraProccessingValue2,
				AppState.App_Units));								
			
		}
		else {
			// Keys run from EdgeProcessingName_0 to count - 1, matching what Save_Material_Prefs
			// writes.
			for(int i = 0; i < count; i++) {
				string TempName = PlayerPrefs.GetString("EdgeProcessingName_" + (i), "");
				string TempThick = PlayerPrefs.GetString("EdgeProcessingThick_" + (i), "0");
				//Доп обработка
				int ExtraProcessingSlotUsed = PlayerPrefs.GetInt("ExtProc_" + (i), 0);
				bool ExtraProcessing = false;
				if(ExtraProcessingSlotUsed != 0) 
					ExtraProcessing = true;
				string ExtraProccessingValue = PlayerPrefs.GetString("ExtProcValue_" + (i), "0");
				edgings.Add(new EdgeProcessing(TempName,
				          		TempThick,
				          		ExtraProcessing,
				          		ExtraProccessingValue,
				          		AppState.App_Units));				
				
			}
		}
		
		

		// Пазы
        string temp_Grooved_Offset = PlayerPrefs.GetString("SlotsOffset", "15");
        string temp_Slot_Width = PlayerPrefs.GetString("SlotsWidth", "4");
        string temp_Slot_Deep = PlayerPrefs.GetString("SlotsDeep", "8");

        // Exactly one groove setting, built from SlotsDeep, SlotsWidth and SlotsOffset with
        // defaults 8, 4 and 15.
        List<GrooveProcessing> grvs = new List<GrooveProcessing>();
        grvs.Add(new GrooveProcessing(temp_Slot_Deep, temp_Slot_Width, temp_Grooved_Offset, AppState.App_Units));


        //Алгоритм
        int AlgoritmCode = PlayerPrefs.GetInt("Algoritm", 1);
		CutAlgoritm Cut_Algoritm = CutAlgoritm.LENGTH;
		// Codes 1 to 5 map to algorithms; any other stored code keeps LENGTH.
		switch (AlgoritmCode)
		{
			case 1:
				Cut_Algoritm = CutAlgoritm.LENGTH;
				break;
			case 2:
				Cut_Algoritm = CutAlgoritm.WIDTH;
				break;
			case 3:
				Cut_Algoritm = CutAlgoritm.OPTIMAL;
				break;
			case 4:
				Cut_Algoritm = CutAlgoritm.LITE_LENGTH;
				break;
			case 5:
				Cut_Algoritm = CutAlgoritm.LITE_WIDTH;
				break;
		}

		
        // The first five string arguments are passed empty; the default sheet gets its margin
        // wrapped in PanelMargins with the same units.
        Cutting_Material_2D Material = new Cutting_Material_2D("",
                                                              "",
                                                              "",
                                                              "", "",
                                                              new Panel_2D(temp_length,
                                                                           temp_width,
                                                                           new PanelMargins(temp_Margin, AppState.App_Units),
                                                                           AppState.App_Units),
                                                              AppState.App_Units,temp_Blade,
		                                                      Cut_Algoritm,
		                                                      edgings,
		                                                      grvs);
                

        return Material;
    }

    /// <summary>
    /// Wraps the default material in a new order and adds the manager, the client and the start
    /// corner from PlayerPrefs.
    /// </summary>
    private Order_2D Load_Default_Order()
    {
        Order_2D Order_new = new Order_2D((Read_Default_Material()));

        Order_new.Manager = PlayerPrefs.GetString("Manager", "");
        Order_new.Client = PlayerPrefs.GetString("Client", "");

        int StartPointIndexFromPrefs = PlayerPrefs.GetInt("StartPoint", 1);
        Corners StartPoint = Corners.Left_Top;
        // StartPoint codes 1 to 4 map to corners, and any other value leaves Left_Top;
        // Save_Order_Prefs writes the same codes.
        switch (StartPointIndexFromPrefs)
        {
            case 1:
                StartPoint = Corners.Left_Top;
                break;
            case 2:
                StartPoint = Corners.Left_Bottom;
                break;
            case 3:
                StartPoint = Corners.Right_Top;
                break;
            case 4:
                StartPoint = Corners.Right_Bottom;
                break;
        }
        Order_new.StartCorner = StartPoint;
           

        return Order_new;
    }

    /// <summary>
    /// Writes units, sheet sizes, language, sorting and device back to PlayerPrefs.
    /// </summary>
    private void Save_AppState()
    {
        int unitsIndex = 1;

        // Units are stored as Core_Const codes, with 1 kept for any value not listed.
        switch (AppState.App_Units)
        {
            case Dimensions_Units.MM:
                unitsIndex = Core_Const.UNITS_MM;
                break;
            case Dimensions_Units.SM:
                unitsIndex = Core_Const.UNITS_SANTIMETERS;
                break;
            case Dimensions_Units.DI:
                unitsIndex = Core_Const.UNITS_DECIMAL_INCHES;
                break;
            case Dimensions_Units.FI:
                unitsIndex = Core_Const.UNITS_IMPERIAL_INCHES;
                break;
        }
        PlayerPrefs.SetInt("Units", unitsIndex);

        int size_count = AppState.Panels.Count;
        int Saved_size_count = PlayerPrefs.GetInt("SheetSizeCount", size_count);
        // Sheet sizes go to the 1-based keys SheetSizeL1, SheetSizeW1 and onward, the keys
        // Load_App_Defaults reads.
        for (int i = 1; i <= size_count; i++)
        {
            PlayerPrefs.SetString("SheetSizeL" + i, AppState.Panels[i - 1].Size.Length);
            PlayerPrefs.SetString("SheetSizeW" + i, AppState.Panels[i - 1].Size.Width);
        }

        PlayerPrefs.SetString("LNG", AppState.App_LNG);
        PlayerPrefs.SetInt("FILE_SORTING", (int)AppState.FileSorting);
        PlayerPrefs.SetInt("DEVICE", (int)AppState.Device);
    }

    /// <summary>
    /// Mirrors the corner mapping in Load_Default_Order: Left_Top 1, Left_Bottom 2, Right_Top 3,
    /// Right_Bottom 4.
    /// </summary>
    private void Save_Order_Prefs(Order_2D order)
    {
        PlayerPrefs.SetString("Manager", order.Manager);
        PlayerPrefs.SetString("Client", order.Client);
        int Pointindex = 1;
        switch (order.StartCorner)
        {
            case Corners.Left_Top:
                Pointindex = 1;
                break;
            case Corners.Left_Bottom:
                Pointindex = 2;
                break;
            case Corners.Right_Top:
                Pointindex = 3;
                break;
            case Corners.Right_Bottom:
                Pointindex = 4;
                break;
        }
        PlayerPrefs.SetInt("StartPoint",Pointindex);
    }

    /// <summary>
    /// Writes the sheet size, margin, blade and edge list under the keys Read_Default_Material
    /// reads.
    /// </summary>
    private void Save_Material_Prefs(Cutting_Material_2D Material)
    {
        //ЛИСТ
        PlayerPrefs.SetString("ListLength", Material.defaultSheet.Size.Length);
        PlayerPrefs.SetString("ListWidth",Material.defaultSheet.Size.Width);

        //Отступ от края
        PlayerPrefs.SetString("Padding", Material.defaultSheet.Margins.Margin);

        //Ширина пилы
        PlayerPrefs.SetString("Blade", Material.Blade);


        //Окантовка
        PlayerPrefs.SetInt("EdgeProcessingCount", Material.Edging_List.Count);
        // Storing the count makes the next read take the indexed branch. A count of 0 sends it
        // back to the legacy Edge1 and Edge2 keys.
        for (int i = 0; i < Material.Edging_List.Count; i++)
        {
            PlayerPrefs.SetString("EdgeProcessingName_" + (i), Material.Edging_List[i].ProcessingName);
            PlayerPrefs.SetString("EdgeProcessingThick_" + (i), Material.Edging_List[i].Thickness);
            // The flag is stored as 1 or 0, and the reader treats any non-zero value as set.
            if (Material.Edging_List[i].isExtraProcessing)
                PlayerPrefs.SetInt("ExtProc_" + (i), 1);
            else PlayerPrefs.SetInt("ExtProc_" + (i), 0);
            PlayerPrefs.SetString("ExtProcValue_" + (i), Material.Edging_List[i].Processing);
        }



        // Пазы
        string temp_Grooved_Offset = PlayerPrefs.GetString("SlotsOffset", "15");
        string temp_Slot_Width = PlayerPrefs.GetString("SlotsWidth", "4");
        string temp_Slot_Deep = PlayerPrefs.GetString("SlotsDeep", "8");

        List<GrooveProcessing> grvs = new List<GrooveProcessing>();
        grvs.Add(new GrooveProcessing(temp_Slot_Deep, temp_Slot_Width, temp_Grooved_Offset, AppState.App_Units));


        //Алгоритм
        int AlgoritmCode = PlayerPrefs.GetInt("Algoritm", 1);
        switch (AlgoritmCode)
        {
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                break;
            case 5:
                break;
        }
    }

	
    
}
