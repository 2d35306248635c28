/*
 * Shared integer and string constants: unit codes, language codes, length limits, window and
 * dialog IDs, and command-line error codes.
 */
using UnityEngine;

public class Core_Const
{
	/// <summary>
	/// Unit codes stored under the Units preference; Save_AppState maps each Dimensions_Units value
	/// to one of these.
	/// </summary>
	public const int UNITS_MM = 1;
	public const int UNITS_DECIMAL_INCHES = 2;
	public const int UNITS_IMPERIAL_INCHES = 3;
	public const int UNITS_SANTIMETERS = 4;


	/// <summary>
	/// Three-letter language codes; the ENG value matches the default of AppState.App_LNG.
	/// </summary>
	public const string LNG_ENG = "ENG";
	public const string LNG_SPN = "SPN";
	public const string LNG_POR = "POR";
	public const string LNG_RUS = "RUS";
	public const string LNG_GER = "GER";
	public const string LNG_TRK = "TRK";
	public const string LNG_BLG = "BLG";
	public const string LNG_CHZ = "CHZ";
	public const string LNG_NED = "NED";
	public const string LNG_FRN = "FRN";
	public const string LNG_ITL = "ITL";
	public const string LNG_POL = "POL";
	public const string LNG_IZR = "IZR";
	public const string LNG_UKR = "UKR";
	public const string LNG_RUM = "RUM";
	public const string LNG_ARB = "ARB";
	public const string LNG_UZB = "UZB";
	public const string LNG_ARM = "ARM";
	public const string LNG_IRN = "IRN";
	public const string LNG_HNG = "HNG";


	/// <summary>
	/// Size limits: 1,000,000 for metric units and ten times as much for inch units, the same
	/// numbers AppState uses when checking saved sheet sizes.
	/// </summary>
	public const int MAX_LENGTH_LIMIT_METRIC_U = 1000000;
	public const int MAX_LENGTH_LIMIT_INCHES_U = 10000000;
	
	
	/// <summary>
	/// IDs for windows and dialogs; the numbers are not contiguous.
	/// </summary>
	public const int CUT_WINDOW = 8;
	public const int NEW_FILE_DIALOG = 11;
	public const int OPEN_FILE_DIALOG = 12;
	public const int SAVE_AS_FILE_DIALOG = 13;
	public const int CREATE_NEW_FOLDER_DIALOG = 14;
	public const int DELETE_FILE_DIALOG = 15;
	
	public const int EXPORT_PDF_DIALOG = 16;
	public const int EXPORT_JPG_DIALOG = 17;
	public const int LNG_DIALOG = 18;
	public const int HELP_WINDOW = 19;
	
	public const int EXIT_DIALOG = 20;
	public const int UNITS_DIALOG = 21;
	public const int PRO_WINDOW = 22;
	public const int CHANGE_SHEET_WINDOW = 23;
	
	public const int DEVICE_DIALOG = 24;
	public const int FROM_ME_WINDOW = 25;
	public const int XLS_OPEN_WINDOW = 26;
	public const int XLS_IMPORT_WINDOW = 27;
	public const int CLIPBOARD_WINDOW = 28;
	
	public const int MY_APP_WINDOW = 29;
	public const int PRINT_WINDOW = 30;

	public const int START_DIALOG = 50;

	
	/// <summary>
	/// Results reported by CommandRow_Args: 0 success, 1 too few arguments, 2 missing file. That
	/// parser never sets ERROR_ON_READING_FILE.
	/// </summary>
	public const int NO_ERRORS   = 0;
	public const int COMMAND_LINE_IS_EMPTY = 1;
	public const int FILE_DOES_NOT_EXIST   = 2;
	public const int ERROR_ON_READING_FILE = 3;
		
}
