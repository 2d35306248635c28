/*
 * Gathers the program's shared fixed values in one static class with no logic. It holds integer
 * codes for windows, dialogs, check results, units, algorithms, sorting and errors, and string
 * tags for file rows, versions, extensions, languages and folders, plus colours and key names.
 * Most members are const, so their values are copied into calling code at compile time. The Color
 * fields and the K_ strings are plain static fields instead, read at run time and open to
 * reassignment. Within each commented group the values are distinct, so members can be told apart
 * by comparing values.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Being static, the class cannot be instantiated and is reached only through its type name.
/// </summary>
public static class Constants
{
    // Константы программы
		
	//Информация о программе
	public const string APP_NAME = "GarneNo PRO";

    /// <summary>
    /// A bare file name with no folder part.
    /// </summary>
    public const string PDF_FONT_FILENAME = "OpenSans.font";
    // Формы
    public const int FILE_MENU = 1;
	public const int SETTINGS_WINDOW = 2;
	public const int PARTS_WINDOW = 3;
	public const int SNIPS_WINDOW = 4;
	public const int EDGING_WINDOW = 5;
	public const int RESULT_WINDOW = 6;
	public const int EDIT_WINDOW = 7;
	public const int CUT_WINDOW = 8;
	/// <summary>
	/// Dialog codes start at 11, so 9 and 10 belong to no window or dialog.
	/// </summary>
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

    /// <summary>
    /// Set apart at 50, well clear of the contiguous 11 to 30 range.
    /// </summary>
    public const int START_DIALOG = 50;

    // Константы для функции проверки размеров (CheckSizes)
    public const int SIZE_OK = 0;
	/// <summary>
	/// Codes run from 0 to 4, with SIZE_OK as 0.
	/// </summary>
	public const int SIZE_BIG = 1;
	public const int SIZE_ERROR = 2;
	public const int SIZE_NULL = 3;
	public const int SIZE_EMPTY = 4;
	
	//Константы для указания единиц измерения
	public const int UNITS_MM = 1;
	/// <summary>
	/// Unit codes start at 1, so a zero int matches none of them.
	/// </summary>
	public const int UNITS_DECIMAL_INCHES = 2;
	public const int UNITS_IMPERIAL_INCHES = 3;
    public const int UNITS_SANTIMETERS = 4;

    // Максимальный знаменатель для десятичных дробей метрической системы
    public const int MAX_DENOMINATOR = 64;
	
	//Цвет кнопки при нажатии (из палитры системных цветов Windows)
	public static Color Blue = new Color(0.6078432f, 0.7856619f, 1.000f, 1);
	/// <summary>
	/// Color is a struct and C# cannot make it const, so these are static fields; without readonly,
	/// any code may reassign them.
	/// </summary>
	public static Color Gray = new Color(0.8705f, 0.8705f, 0.8705f, 1);
	/// <summary>
	/// Takes the value of Color.white, which is 1,1,1,1, when the class is first initialized.
	/// </summary>
	public static Color White = Color.white;
	
	//Константы для указания алгоритма раскроя
	public const int ALGORITM_LENGTH = 1;
	/// <summary>
	/// Algorithm codes run from 1 to 3, so a zero int selects none.
	/// </summary>
	public const int ALGORITM_WIDTH = 2;
	public const int ALGORITM_OPT = 3;
	
	//Константы для указания цвета квадратика по центру
	public const int LEFT_UP = 1;
	/// <summary>
	/// The four corner codes run from 1 to 4.
	/// </summary>
	public const int LEFT_DOWN = 2;
	public const int RIGHT_UP = 3;
	public const int RIGHT_DOWN = 4;
	
	//Константы для указания типа CSV файла
	public const string ROWPARTS = "Row";
	/// <summary>
	/// Most snips tags are the parts tag plus S, such as NRow and NRowS, so a prefix test must
	/// check the longer tag first.
	/// </summary>
	public const string NPARTS = "NRow";
	public const string LPARTS = "LRow";
	public const string WPARTS = "WRow";
    public const string APARTS = "ARow";
    public const string TURNCHECKPARTS = "TCRow";
    public const string NAMEPARTS = "NamePartRow";
    public const string PPPARTS = "PPRow";
    public const string ROWSNIPS = "RowSnips";
	public const string NSNIPS = "NRowS";
	public const string LSNIPS = "LRowS";
	public const string WSNIPS = "WRowS";
    public const string ASNIPS = "ARowS";
    public const string OFFCUTSNIPS = "OCRowS";

    //Константы для указания версии файла
    public const string V12  = "v.12";
    /// <summary>
    /// There are two marker styles, bare like "v.12" and bracketed like "&lt;V3.0&gt;". The prefix
    /// "&lt;V4.0" matches both V4 and V4_i.
    /// </summary>
    public const string V39  = "v.3.9";
    public const string V3 = "<V3.0>";
    public const string V4 = "<V4.0>";
    public const string V4_i = "<V4.0i>";

    // Квадратные метры
    public const float SqFeet = 10.76f;

	// Футы
	public const float Feet = 3.28f;
	
	//Параметры для инициализации массива мест резов
	public const bool PO_SHIRINE = true;
	/// <summary>
	/// A bool flag, so only these two choices exist.
	/// </summary>
	public const bool PO_DLINE = false;
	
	//Символ разделения элементов в пути файла
	public const Char SeparatorChar = '\\';
	
	// Языки
	public static readonly string[] Country = {"",""};
	
	/// <summary>
	/// Every language code is a three-letter uppercase string.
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
	public const string LNG_SRB = "SRB";
	
	// Расширения
	public const string FILE_EXT = ".sct";
	/// <summary>
	/// Extensions keep their leading dot.
	/// </summary>
	public const string XLS_EXT = ".xls";
    public const string XLS_X_EXT = ".xlsx";
    /// <summary>
    /// Both parts are const, so this folds to "autosave.sct" at compile time and follows any change
    /// to FILE_EXT.
    /// </summary>
    public const string AUTOSAVE_FILENAME = "autosave" + FILE_EXT;
    public const string PDF_EXT = ".pdf";
	
	// Время задержки для double click
	public const float DOUBLECLICK_DELAY = 0.5f;
	
	// Константы условного компилирования
	public const int DEVICE_SMART = 1;
	/// <summary>
	/// Device codes run from 1 to 4.
	/// </summary>
	public const int DEVICE_PAD = 2;
	public const int DEVICE_WIN_PC = 3;
	public const int DEVICE_MAC = 4;
	
// Ориентация экрана
public const int ORIENTATION_PORTRAIT = 1;
/// <summary>
/// Orientation codes run from 1 to 4.
/// </summary>
public const int ORIENTATION_PORTRAIT_DOWN = 2;
public const int ORIENTATION_LANDSCAPE = 3;
public const int ORIENTATION_LANDSCAPE_RIGHT = 4;

//Стороны стрелок
public const int LEFT_ARROW = 1;
/// <summary>
/// Arrow codes run from 1 to 4.
/// </summary>
public const int RIGHT_ARROW = 2;
public const int UP_ARROW = 3;
public const int DOWN_ARROW = 4;

public const int MAX_LENGTH_LIMIT_MM_U = 1000000;
/// <summary>
/// This limit is ten times the one above it, 10,000,000 against 1,000,000.
/// </summary>
public const int MAX_LENGTH_LIMIT_II_U = 10000000;

// Вообще все запиливаем?
public const bool CUT_ALL_PARTS = true;
/// <summary>
/// A bool pair, so only these two modes exist.
/// </summary>
public const bool CUT_NOTPLASED_PARTS = false;

// Выравнивание имени детали на диаграмме
public const int ALIGNT_LEFT = 1;
/// <summary>
/// Alignment codes run from 1 to 3.
/// </summary>
public const int ALIGNT_RIGHT = 2;
public const int ALIGNT_CENTER = 3;

    // Имя папки GarneNo в директории запуска
    public const string GARNENO_FOLDER_NAME = "GarneNo";

    // Имя подпапки PDF для записи pdf-файлов распила
    public const string PDF_FOLDER_NAME = "PDF";

    // Папки запуска
    public const string DOCUMENTS_FOLDER = "documents";
    /// <summary>
    /// Folder names are lowercase, and this one is singular.
    /// </summary>
    public const string DOWNLOADS_FOLDER = "download";

    // Выбор папки или файла в диалоге File open
    public const int NO_ITEM_SELECTED = 0;
    /// <summary>
    /// NO_ITEM_SELECTED is 0, so an unassigned int field already means nothing is selected.
    /// </summary>
    public const int FILE_SELECTED = 1;
    public const int FOLDER_SELECTED = 2;

    // Тип шаблона страницы
    public const int PAGE_FORMAT_A4 = 1;
    /// <summary>
    /// Page formats take the values 1 and 2.
    /// </summary>
    public const int PAGE_FORMAT_LETTER = 2;

    /// <summary>
    /// The web page addresses come in RUS and ENG pairs.
    /// </summary>
    public const string SITE_PROMO_PAGE_RUS = "https://www.vendor-site.example/garnenopro-rus";
    public const string SITE_PROMO_PAGE_ENG = "https://www.vendor-site.example";

    public const string SITE_DOWNLOADS_PAGE_RUS = "https://www.vendor-site.example/downloads-rus";
    public const string SITE_DOWNLOADS_PAGE_ENG = "https://www.vendor-site.example/downloads-eng";

    public const string ACTUAL_VERSION_URL = "https://drive.google.com/uc?id=YOUR_VERSION_FILE_ID";

    // Режим вывода цветов распила
    public const int COLOR_ALL = 1;
    /// <summary>
    /// Colour mode codes run from 1 to 3.
    /// </summary>
    public const int COLOR_GRAYSCALE = 2;
    public const int COLOR_BLACK_WHITE = 3;

    // Тип отступа
    public const bool WIDTH_CUT = true;
    /// <summary>
    /// These have the same true and false values as PO_SHIRINE and PO_DLINE.
    /// </summary>
    public const bool LENGTH_CUT = false;

    // Типы сортировки диалога OpenFile
    public const int SORT_BY_DATE_UP = 1;
    /// <summary>
    /// Date sorts take 1 and 2 and name sorts take 3 and 4, with up before down in each pair.
    /// </summary>
    public const int SORT_BY_DATE_DOWN = 2;
    public const int SORT_BY_NAME_UP = 3;
    public const int SORT_BY_NAME_DOWN = 4;

    // ГРАНИЧНЫЕ ПРЕДЕЛЫ длин в в зависимости от единиц измерения
    public const int MM_LIMIT = 1;
	/// <summary>
	/// Limit codes run from 1 to 3.
	/// </summary>
	public const int SM_LIMIT = 2;
	public const int DI_LIMIT = 3;

	// Коэффициент перевода квадратных футов  в квадратные дюймы
	public const float SQ_FEET_KOEF = 144f;

    // Знак слота ⊔
    public const string SLOT_CHAR = "⊔";

    // Параметры выполнения скрипта раскроя через CMD
    // Выполнено успешно
    // Выполнено с ошибками
    public const int NO_ERRORS = 0;
    /// <summary>
    /// Zero means success. The other codes are not contiguous: they are 1 to 3, 14 to 18, 20 and
    /// 21, 40 and 41, 50, and 99.
    /// </summary>
    public const int COMMAND_LINE_IS_EMPTY = 1;
    public const int FILE_DOES_NOT_EXIST = 2;
    public const int ERROR_ON_READING_FILE = 3;
    public const int LOAD_PARAMETERS_ERROR = 14;
    public const int LOAD_PARTS_ERROR = 15;
    public const int LOAD_SNIPS_ERROR = 16;
    public const int LOAD_COORDS_ERROR = 17;
    public const int LOAD_RESTS_ERROR = 18;
    public const int LOAD_EDGING_ERROR = 20;
    public const int LOAD_SLOTS_ERROR = 21;
    public const int SAVE_XLS_ERROR = 40;
    public const int SAVE_PDF_ERROR = 41;
    public const int ORDER_IS_NULL = 50;
    public const int UNKNOWN_ERROR = 99;

    // Типы сортировки деталей и кусков
    public const int SORT_LENGTH = 1;
    /// <summary>
    /// Sort codes run from 1 to 3.
    /// </summary>
    public const int SORT_WIDTH = 2;
    public const int SORT_SQUARE = 3;

    // Типы фильтрации деталей и кусков по толщине
    public const int THICK_ADD = 1;
    /// <summary>
    /// The values are +1, -1 and 0, so an unset int matches THICK_NOT_CHOSEN.
    /// </summary>
    public const int THICK_REDUCE = -1;
    public const int THICK_NOT_CHOSEN = 0;

    /// <summary>
    /// The .sct extension is written out here instead of built from FILE_EXT, so changing FILE_EXT
    /// leaves this name as it is.
    /// </summary>
    public const string AUTOSAVE_AND_LOAD_FILENAME = "SC_Auto_Saving46.sct";

    /// <summary>
    /// These are static but neither const nor readonly, so any code can overwrite them. Field names
    /// and values differ in wording, for example K_Premiling_E1 holds "Prefugovka_E1".
    /// </summary>
    public static string K_Premiling_E1 = "Prefugovka_E1";
    public static string K_Premiling_E1_V = "Prefugovka_E1_V";
    public static string K_Overhang_E1 = "Overhang_E1";
    public static string K_Overhang_E1_V = "Overhang_E1_V";
    public static string K_Overhang_E1_DE = "Overhang_E1_DE";
    /// <summary>
    /// The E2 set mirrors E1 key for key, with the same _V and _DE suffixes.
    /// </summary>
    public static string K_Premiling_E2 = "Prefugovka_E2";
    public static string K_Premiling_E2_V = "Prefugovka_E2_V";
    public static string K_Overhang_E2 = "Overhang_E2";
    public static string K_Overhang_E2_V = "Overhang_E2_V";
    public static string K_Overhang_E2_DE = "Overhang_E2_DE";
}
