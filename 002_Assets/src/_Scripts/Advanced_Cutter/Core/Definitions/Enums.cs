/*
 * Declares the app's shared enumerations: subscription tiers, table cell kinds and cell events,
 * cutting algorithms and cut overlap cases, device and unit settings, label layout options, file,
 * sorting and window kinds, and result codes for size and string input. Every member has an
 * explicit number, so code that stores, compares or casts these as ints depends on those numbers
 * rather than on declaration order. Several enums start at 1, so their default value 0 is not a
 * named member.
 */
using System;

public enum APP_SUBSCRIPTION
{
    LITE = 0,
    PERMANENT_PRO = 1,
    ONE_MONTH_PRO = 2,
    ONE_YEAR_PRO = 3
}

public enum Axis
{
    X = 0,
    Y = 1,
    Z = 2
}

public enum CellMessageTypes
{
    CellClick = 0,
    PointerEnter = 1,
    PointerExit = 2,
    BeginDrag = 3,
    OnDrag = 4,
    EndDrag = 5,
    ValueChanged = 6,
    Selected = 7,
    UnSelected = 8,
    InSpan = 9,
    OutSpan = 10
}

public enum CellType
{
    N_Row = 0,
    LengthCell = 1,
    WidthCell = 2,
    QtyCell = 3,
    NameCell = 4,
    TurnCell = 5,
    APCell = 6,
    ChangeSize = 7,
    StringCell = 8
}

public enum Corners
{
    Left_Top = 0,
    Left_Bottom = 1,
    Right_Top = 2,
    Right_Bottom = 3
}

public enum CutAlgoritm
{
    LENGTH = 0,
    WIDTH = 1,
    OPTIMAL = 2,
    LITE_LENGTH = 3,
    LITE_WIDTH = 4
}

public enum Cut_Cross
{
    No_Crossing = 0,
    Connected_Top = 1,
    Connected_Bottom = 2,
    Included = 3,
    Exceed_Top = 4,
    Exceed_Bottom = 5,
    Exceed_Both = 6
}

public enum DXF_Direction
{
    HORZ = 0,
    VERT = 1
}

/// <summary>
/// No member is 0, so an unassigned field of this type holds 0, which matches no name; DeviceType
/// and Rotate behave the same way.
/// </summary>
public enum DeviceOrientation
{
    Portrait = 1,
    Landscape = 2,
    Desktop = 3
}

public enum DeviceType
{
    Smartphone = 1,
    Tablet = 2,
    Desktop = 3
}

public enum Device_Types
{
    SMART = 0,
    TABLET = 1,
    DESKTOP_WIN = 2,
    DESKTOP_MAC = 3
}

/// <summary>
/// The numbers do not follow declaration order: SM is 4, after DI at 2 and FI at 3. Stored or cast
/// values must use these numbers, not member positions.
/// </summary>
public enum Dimensions_Units
{
    MM = 1,
    SM = 4,
    DI = 2,
    FI = 3
}

/// <summary>
/// The first eight members go clockwise from Up in steps of one, so (d + 1) % 8 turns one step
/// clockwise for any d below 8. in_Container, at 8, sits outside that ring and must be kept out of
/// such arithmetic.
/// </summary>
public enum DirectionToMouse
{
    Up = 0,
    Right_and_Up = 1,
    Right = 2,
    Right_and_Down = 3,
    Down = 4,
    Left_and_Down = 5,
    Left = 6,
    Left_and_Up = 7,
    in_Container = 8
}

public enum Edging_Marker
{
    None = 0,
    Edge_1 = 1,
    Edge_2 = 2,
    Edge_3 = 3,
    Edge_4 = 4
}

public enum ExcelTableCellType
{
    None = 0,
    TextField = 1,
    Label = 2,
    Popup = 3
}

public enum FileDialogType
{
    New = 0,
    Open = 1,
    Save = 2
}

public enum FileType
{
    SCT = 0,
    PDF = 1,
    XLS = 2,
    CSV = 3,
    TXT = 4
}

public enum File_Sorting
{
    SORT_BY_DATE_UP = 1,
    SORT_BY_DATE_DOWN = 2,
    SORT_BY_NAME_UP = 3,
    SORT_BY_NAME_DOWN = 4
}

public enum Grooving_Marker
{
    None = 0,
    Groove_1 = 1,
    Groove_2 = 2,
    Groove_3 = 3,
    Groove_4 = 4
}

/// <summary>
/// None is 2, not 0, so a default-initialized value of this type means Line.
/// </summary>
[Serializable]
public enum LabelEdgingImageType
{
    Line = 0,
    Shtrih = 1,
    None = 2
}

[Serializable]
public enum LabelElementType
{
    Text = 0,
    Rectangle = 1,
    Line = 2,
    EdgingLine = 3,
    SlotLine = 4,
    BarCode = 5,
    Image = 6
}

[Serializable]
public enum LabelTextElementType
{
    Snip_Length = 0,
    Snip_Width = 1,
    Snip_Size = 2,
    Part_Size = 3,
    Part_Size_with_processing = 4,
    Part_Size_Result = 5,
    Part_Size_Result_and_Qty = 6,
    Part_ID = 7,
    Part_Qty = 8,
    Part_Description = 9,
    Part_AP = 10,
    Order_Order = 11,
    Order_Customer = 12,
    Order_Manager = 13,
    Order_Material = 14,
    Order_Material_Thick = 15,
    Order_Date = 16,
    Order_Ready_Date = 17,
    Order_Info = 18,
    Edging_Type1_Name = 19,
    Edging_Type1_Thick = 20,
    Edging_Type2_Name = 21,
    Edging_Type2_Thick = 22,
    Edging_Side_L1 = 23,
    Edging_Side_L2 = 24,
    Edging_Side_W1 = 25,
    Edging_Side_W2 = 26,
    Users_Text = 27
}

/// <summary>
/// Runs Right, Center, Left, so the default 0 is Right. The vertical enum below runs from Top at 0
/// to Bottom.
/// </summary>
[Serializable]
public enum LabelText_Alignment_Horizon
{
    Right = 0,
    Center = 1,
    Left = 2
}

[Serializable]
public enum LabelText_Alignment_Vertical
{
    Top = 0,
    Center = 1,
    Bottom = 2
}

public enum Layouts_Color
{
    Colored = 0,
    GrayScale = 1,
    White = 2
}

internal enum LineDirection
{
    Horizon = 0,
    Vertical = 1
}

/// <summary>
/// HasSymbolAndMatch (3) equals HasSymbol | HasMatch (1 | 2), so OR-ing the two single states
/// yields it, though the enum carries no Flags attribute.
/// </summary>
internal enum MatchState
{
    HasSymbol = 1,
    HasMatch = 2,
    HasSymbolAndMatch = 3
}

public enum Obhod
{
    Po_Chas = 0,
    Protiv_Chas = 1
}

public enum PageFormat
{
    A4 = 0,
    LETTER = 1
}

[Serializable]
public enum PartSide4
{
    L1 = 0,
    L2 = 1,
    W1 = 2,
    W2 = 3
}

public enum ProjectFileStatus
{
    Saved = 0,
    Changed = 1
}

public enum Rotate
{
    YES = 1,
    NO = 2
}

/// <summary>
/// SIZE_OK is 2, not 0, so a default value reads as INVALID_SIZE. STRING_ERRORS below uses the same
/// numbers for its three members.
/// </summary>
public enum SIZE_ERRORS
{
    INVALID_SIZE = 0,
    SIZE_IS_EMPTY_OR_NULL = 1,
    SIZE_OK = 2,
    SIZE_IS_BIGGER = 3
}

public enum STRING_ERRORS
{
    INVALID_STRING = 0,
    STRING_IS_EMPTY_OR_NULL = 1,
    STRING_OK = 2
}

/// <summary>
/// Same member names and numbers as Corners, so an int cast between the two maps each corner to its
/// namesake.
/// </summary>
public enum StartingPoint
{
    Left_Top = 0,
    Left_Bottom = 1,
    Right_Top = 2,
    Right_Bottom = 3
}

public enum Stripes_Sorting
{
    BIG_TO_SMALL = 1,
    SMALL_TO_BIG = 2,
    BIG_INSIDE = 3,
    SMALL_INSIDE = 4
}

public enum TableDataType
{
    Parts = 0,
    Remnants = 1,
    XLSX = 2,
    PRO100 = 3
}

public enum UI_Window_Types
{
    APP_MENU = 0,
    FILE_DIALOG = 1,
    PARAMETERS_WINDOW = 2,
    PARTS_WINDOW = 3,
    REMNANTS_WINDOW = 4,
    EDGING_WINDOW = 5,
    RESULTS_WINDOW = 6,
    EDITOR_WINDOW = 7
}

public enum UpdateStatus
{
    FirstRun = 0,
    Updated = 1,
    SameVersion = 2
}

public enum Zero_Direction
{
    From_Zero = 0,
    To_Zero = 1
}
