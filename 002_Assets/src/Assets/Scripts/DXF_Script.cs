/*
 * Drives the DXF export window. It restores the last export choices from PlayerPrefs, shows a
 * preview picture that follows the chosen layers, orientation and start corner, and on save stores
 * the choices back and hands GP.order to DXF_Writer. Start loads the preferences while the
 * initialized guard is still closed, then builds the first preview through LayerToggleValueChange.
 * Layer toggles pick one of the preset sprites, the corner handlers pick the start corner, and
 * both paths end in UpdateDrawing, which rebuilds the preview with CreateMirroredSprite. SaveDXF
 * reads the toggles again, writes the files and swaps the Before panel for the After panel.
 */
using Plottables;
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class DXF_Script : MonoBehaviour
{
    // -------------------------
    // Заголовок и текстовые поля
    // -------------------------
    [Header("Common Texts")]
    public Text Title;
    public Text FolderText;
    public Text PathText;
    public Text ChooseFolderButtonText;
    public Text SaveButtonText;
    public Text Cancel_Text;
    public Text Message;
    public Text OpenFolder_Text;
    public Text Close_Text;

    // Глобальные параметры
    private GlobalParameters GP;

    // -------------------------
    // Переключатели слоёв (Toggles)
    // -------------------------
    [Header("Layers Togglies")]
    [Header("Parts")]
    public Toggle PartsT;
    public Toggle Axis_X_T;
    public Toggle Axis_Y_T;

    [Header("Cuts")]
    public Toggle CutsT;
    public Toggle Protiv_chas_T;
    public Toggle Po_chas_T;
    public Toggle Opti_cuts_T;

    [Header("Other")]
    public Toggle RestsT;
    public Toggle TextsT;

    // -------------------------
    // Текстовые поля для слоёв
    // -------------------------
    [Header("Layers Texts")]
    public Text LayersText;
    [Header("Parts")]
    public Text PartsToggleText;
    public Text SortingText;
    public Text Sort_X_Text;
    public Text Sort_Y_Text;
    [Header("Cuts")]
    public Text CutsToggleText;
    public Text CutDirectionText;
    public Text Opti_cuts_ToggleText;
    [Header("Other")]
    public Text RestsToggleText;
    public Text TextsToggleText;

    // -------------------------
    // Панели (до и после экспорта)
    // -------------------------
    [Header("Panels")]
    public GameObject After;
    public GameObject Before;

    // -------------------------
    // Поля сечения (Drawing)
    // -------------------------
    [Header("Drawing")]
    public Image Drawing;

    /// <summary>
    /// Looked up on every access rather than cached.
    /// </summary>
    private RectTransform Drawing_RT => Drawing.GetComponent<RectTransform>();

    /// <summary>
    /// Preview size for HORZ. VERT swaps x and y, so the default 120x85 becomes 85x120.
    /// </summary>
    public Vector2 Drawing_Size = new Vector2(120, 85);

    [Header("Drawing Togglies")]
    public Toggle Left_Top_T;
    public Toggle Left_Bottom_T;
    public Toggle Right_Top_T;
    public Toggle Right_Bottom_T;

    [Header("Drawing Texts")]
    public Text Top_Text;
    public Text Right_Text;
    public Text RotateButton_Text;

    [Header("Drawing Sprites")]
    public Sprite ActiveSprite;
    public Sprite No_Lines;
    public Sprite All_Lines;
    public Sprite All_No_Cuts;
    public Sprite All_No_Rests;
    public Sprite No_Rests_No_Cuts;
    public Sprite Only_Cuts;

    // -------------------------
    // Параметры сечения
    // -------------------------
    Axis Sorting_Axis;
    /// <summary>
    /// startPoint and Direction hold the values from the last UpdateDrawing call or from Start.
    /// SaveDXF takes startPoint from the corner toggles again before it saves.
    /// </summary>
    StartingPoint startPoint{ get; set; }
    Obhod CutDirection { get; set; } = Obhod.Protiv_Chas;
    DXF_Direction Direction { get; set; }

    // Текстовые значения для ориентации
    private string _length = "Length";
    private string _width = "Width";

    /// <summary>
    /// Read by every toggle handler, so that change events raised while Start sets isOn from
    /// PlayerPrefs are ignored.
    /// </summary>
    bool initialized;

    // ---------------------------------------------------------------------
    // Методы
    // ---------------------------------------------------------------------

    // Начало: заполняем UI и создаём спрайт
    void Start()
    {
        GP = GameObject.Find("GI").GetComponent<GlobalParameters>();
        After.SetActive(false);
        Before.SetActive(true);
        Localization();
        //Загружаем последние пути и параметры из PlayerPrefs               
        PathText.text = PlayerPrefs.GetString("DXF_FOLDER", GP.PATHES.Active_Project_Path);

        // Stored sorting codes: 1 means X and 2 means Y; any other value falls back to X. SaveDXF
        // writes the same codes.
        int lastSortParameter = PlayerPrefs.GetInt("DXF_SORTING_AXIS", 1); ;
        switch (lastSortParameter)
        {
            case 1:
                Sorting_Axis = Axis.X;
                Axis_X_T.isOn = true;
                break;
            case 2:
                Sorting_Axis = Axis.Y;
                Axis_Y_T.isOn = true;
                break;
            default:
                Sorting_Axis = Axis.X;
                Axis_X_T.isOn = true;
                break;
        }

        // Stored corner codes: 1 Left_Top, 2 Left_Bottom, 3 Right_Bottom, 4 Right_Top; unknown
        // values fall back to Left_Top. SaveDXF uses the same mapping.
        int sp_ = PlayerPrefs.GetInt("DXF_START_POINT", 1);
        switch (sp_)
        {
            case 1:
                startPoint = StartingPoint.Left_Top;
                Left_Top_T.isOn = true;
                break;
            case 2:
                startPoint = StartingPoint.Left_Bottom;
                Left_Bottom_T.isOn = true;
                break;
            case 3:
                startPoint = StartingPoint.Right_Bottom;
                Right_Bottom_T.isOn = true;
                break;
            case 4:
                startPoint = StartingPoint.Right_Top;
                Right_Top_T.isOn = true;
                break;
            default:
                startPoint = StartingPoint.Left_Top;
                Left_Top_T.isOn = true;
                break;
        }
        Debug.Log("load sp " + sp_.ToString()+ "  " + startPoint.ToString());
        // Stored direction codes: 1 means HORZ and 2 means VERT. Direction has no toggle of its
        // own and shows only in the preview.
        int isDirectHorz = PlayerPrefs.GetInt("DXF_DIRECTION", 1);
        switch (isDirectHorz)
        {
            case 1:
                Direction = DXF_Direction.HORZ;
                break;
            case 2:
                Direction = DXF_Direction.VERT;
                break;
            default:
                Direction = DXF_Direction.HORZ;
                break;
        }

        // Most of these preferences can move a toggle in only one direction away from its scene
        // state. A parts value of 0 turns PartsT off, while cuts, optimization and rests values of
        // 1 turn their toggles on. Any other stored value leaves the toggle as it was set in the
        // scene. Cut direction sets one of its two toggles in either case.
        int _parts = PlayerPrefs.GetInt("DXF_PARTS", 1);
        if (_parts == 0) PartsT.isOn = false;

        int _cuts = PlayerPrefs.GetInt("DXF_CUTS", 1);
        if (_cuts == 1) CutsT.isOn = true;

        int useOB = PlayerPrefs.GetInt("DXF_CUTS_DIRECTION", 1);
        if (useOB == 1) { CutDirection = Obhod.Protiv_Chas; Protiv_chas_T.isOn = true; }
        else { CutDirection = Obhod.Po_Chas; Po_chas_T.isOn = true; }

        int useOpti = PlayerPrefs.GetInt("DXF_CUTS_OPTIMIZATION", 1);
        if (useOpti == 1) Opti_cuts_T.isOn = true;

        int _rests = PlayerPrefs.GetInt("DXF_RESTS", 1);
        if (_rests == 1) RestsT.isOn = true;

        initialized = true;//here to prevent triggering by EventHandler
        // With the guard now open, this single call builds the first preview from the restored
        // toggles and the restored corner.
        LayerToggleValueChange();
    }

    /// <summary>
    /// Flips Direction, then moves the corner toggle one step round the cycle Left_Top,
    /// Left_Bottom, Right_Bottom, Right_Top and back to Left_Top. This method itself does not call
    /// UpdateDrawing. The preview changes only when a corner handler runs for the newly switched-on
    /// toggle, and that handler uses the Direction already flipped here.
    /// </summary>
    public void RotateClick()
    {
        if (Direction == DXF_Direction.HORZ)
            Direction = DXF_Direction.VERT;
        else
            Direction = DXF_Direction.HORZ;

        if (startPoint == StartingPoint.Left_Top)
            Left_Bottom_T.isOn = true;
        else if (startPoint == StartingPoint.Left_Bottom)
            Right_Bottom_T.isOn = true;
        else if (startPoint == StartingPoint.Right_Bottom)
            Right_Top_T.isOn = true;
        else if (startPoint == StartingPoint.Right_Top)
            Left_Top_T.isOn = true;
    }

    // Обновление спрайта, текста и габаритов сечения
    void UpdateDrawing(DXF_Direction dir, StartingPoint sp)
    {
        // The new sprite is built from the arguments before the fields are assigned; afterwards
        // the fields match what the preview shows.
        Drawing.sprite = CreateMirroredSprite(dir, sp);
        Direction = dir;
        startPoint = sp;
        if (Direction == DXF_Direction.HORZ)
        {
            Top_Text.text = _length;
            Right_Text.text = _width;
            // Labels and size swap together: HORZ shows length on top and uses Drawing_Size as
            // given, while VERT puts width on top and swaps the two sides.
            Drawing_RT.sizeDelta = new Vector2(Drawing_Size.x, Drawing_Size.y);
        }
        else
        {
            Top_Text.text = _width;
            Right_Text.text = _length;
            Drawing_RT.sizeDelta = new Vector2(Drawing_Size.y, Drawing_Size.x);
        }
    }

    // Создаёт новый спрайт с учётом выбранного направления и начальной точки
    Sprite CreateMirroredSprite(DXF_Direction dir, StartingPoint new_sp)
    {
        // Copies ActiveSprite into a new texture pixel by pixel, which needs a readable source
        // texture. VERT swaps w and h and reads source pixel (y, x), a transpose. It then leaves
        // Right_Bottom as the bare transpose, flips y for Right_Top, flips x for Left_Bottom and
        // flips both for Left_Top. HORZ keeps the size: Left_Top copies as is, Left_Bottom flips
        // y, Right_Top flips x and Right_Bottom flips both. With w = 120, column 0 lands in column
        // 119 whenever x is flipped. Every call allocates a new texture.
        Texture2D srcTexture = ActiveSprite.texture;
        Rect spriteRect = ActiveSprite.rect;
        Vector2 pivot = ActiveSprite.pivot;
        int w = Mathf.RoundToInt(spriteRect.width);
        int h = Mathf.RoundToInt(spriteRect.height);

        if (dir == DXF_Direction.VERT)
        {
            // After the swap, a 120x85 source gives an 85x120 target. Because the source is read
            // as (y, x), its indices stay within 120x85.
            int tmp = w; w = h; h = tmp;
            Texture2D newTexture = new Texture2D(w, h, srcTexture.format, false);
            switch (new_sp)
            {
                case StartingPoint.Left_Top:
                    for (int x = 0; x < w; x++)
                        for (int y = 0; y < h; y++)
                            newTexture.SetPixel(w - 1 - x, h - 1 - y, srcTexture.GetPixel(y, x));
                    break;
                case StartingPoint.Left_Bottom:
                    for (int x = 0; x < w; x++)
                        for (int y = 0; y < h; y++)
                            newTexture.SetPixel(w - 1 - x, y, srcTexture.GetPixel(y, x));
                    break;
                case StartingPoint.Right_Top:
                    for (int x = 0; x < w; x++)
                        for (int y = 0; y < h; y++)
                            newTexture.SetPixel(x, h - 1 - y, srcTexture.GetPixel(y, x));
                    break;
                case StartingPoint.Right_Bottom:
                    for (int x = 0; x < w; x++)
                        for (int y = 0; y < h; y++)
                            newTexture.SetPixel(x, y, srcTexture.GetPixel(y, x));
                    break;
            }
            // Apply uploads the SetPixel writes to the GPU; without it the new sprite would not
            // show them.
            newTexture.filterMode = srcTexture.filterMode;
            newTexture.wrapMode = srcTexture.wrapMode;
            newTexture.Apply();
            // The new sprite reuses the source pivot and pixelsPerUnit, so it sits and scales like
            // the preset it came from.
            return Sprite.Create(newTexture, new Rect(0, 0, w, h), pivot, ActiveSprite.pixelsPerUnit);
        }
        else
        {
            Texture2D newTexture = new Texture2D(w, h, srcTexture.format, false);
            switch (new_sp)
            {
                case StartingPoint.Left_Top:
                    for (int x = 0; x < w; x++)
                        for (int y = 0; y < h; y++)
                            newTexture.SetPixel(x, y, srcTexture.GetPixel(x, y));
                    break;
                case StartingPoint.Left_Bottom:
                    for (int x = 0; x < w; x++)
                        for (int y = 0; y < h; y++)
                            newTexture.SetPixel(x, h - 1 - y, srcTexture.GetPixel(x, y));
                    break;
                case StartingPoint.Right_Top:
                    for (int x = 0; x < w; x++)
                        for (int y = 0; y < h; y++)
                            newTexture.SetPixel(w - 1 - x, y, srcTexture.GetPixel(x, y));
                    break;
                case StartingPoint.Right_Bottom:
                    for (int x = 0; x < w; x++)
                        for (int y = 0; y < h; y++)
                            newTexture.SetPixel(w - 1 - x, h - 1 - y, srcTexture.GetPixel(x, y));
                    break;
            }
            newTexture.filterMode = srcTexture.filterMode;
            newTexture.wrapMode = srcTexture.wrapMode;
            newTexture.Apply();
            return Sprite.Create(newTexture, new Rect(0, 0, w, h), pivot, ActiveSprite.pixelsPerUnit);
        }
    }

    // Вывод сообщения пользователю
    public void SetMessage(string message)
    {
        Message.text = message;
    }

    // Закрываем окно (удаляем родительский объект)
    public void CloseWindow()
    {
        // Destroys the parent, so this script is expected to sit on a direct child of the window
        // root.
        DestroyImmediate(transform.parent.gameObject);
    }

    // Открываем папку в проводнике
    public void OpenFolder()
    {
        string path = PlayerPrefs.GetString("DXF_FOLDER", GP.PATHES.Active_Project_Path);
        // Opens a new Explorer window on the saved export folder, or on the project folder when
        // none is stored.
        Process.Start(new ProcessStartInfo("explorer.exe", " /n, " + path));
    }

        /// <summary>
        /// English fallbacks that Localization replaces; they are used for the message shown after
        /// a save.
        /// </summary>
        private string _files_were_saved_in = "";
        private string _error = "Error";
    // Выбор папки с помощью CHDIR_WF.exe (Windows‑диалог)
    public void ChooseFolder()
    {
        // Runs the folder-picker helper from StreamingAssets and blocks the main thread until it
        // exits.
        ProcessStartInfo startInfo = new ProcessStartInfo
        {
            FileName = Path.Combine(Application.streamingAssetsPath, "CHDIR_WF.exe")
        };
        Process ChDir = Process.Start(startInfo);
        ChDir.WaitForExit();

        // The helper passes its choice back through the user-level environment variable, not
        // through its process output.
        string path = Environment.GetEnvironmentVariable("GarneNoXmlPath", EnvironmentVariableTarget.User);
        // Whenever the variable is unset or empty, the project folder is used instead. The result
        // is stored as DXF_FOLDER and shown in the window.
        if (string.IsNullOrEmpty(path))
            path = GP.PATHES.Active_Project_Path;
        PlayerPrefs.SetString("DXF_FOLDER", path);
        PathText.text = path;
    }

    // Сохраняем DXF-файлы и запоминаем параметры экспорта
    public void SaveDXF()
    {
        string path = PlayerPrefs.GetString("DXF_FOLDER", GP.PATHES.Active_Project_Path);
        string error = "";
        bool isError = false;
        try
        {
            //Start point
            int sp_ = 1;
            // The first corner toggle found on wins. If none is on, startPoint keeps its previous
            // value.
            if (Left_Top_T.isOn) startPoint = StartingPoint.Left_Top;
            else if (Left_Bottom_T.isOn) startPoint = StartingPoint.Left_Bottom;
            else if (Right_Bottom_T.isOn) startPoint = StartingPoint.Right_Bottom;
            else if (Right_Top_T.isOn) startPoint = StartingPoint.Right_Top;
            // Codes match the ones Start reads: 1 Left_Top, 2 Left_Bottom, 3 Right_Bottom, 4
            // Right_Top.
            switch (startPoint)
            {
                case StartingPoint.Left_Top:
                    sp_ = 1;
                    break;
                case StartingPoint.Left_Bottom:
                    sp_ = 2;
                    break;
                case StartingPoint.Right_Bottom:
                    sp_ = 3;
                    break;
                case StartingPoint.Right_Top:
                    sp_ = 4;
                    break;
                default:
                    startPoint = StartingPoint.Left_Top;
                    sp_ = 1;
                    break;
            }
            Debug.Log("save sp " + sp_.ToString()+ "  " + startPoint.ToString());
            PlayerPrefs.SetInt("DXF_START_POINT", sp_);

            //Direction
            int isDirectHorz = 1;
            // Direction comes from Start, RotateClick or UpdateDrawing, because no toggle holds
            // it.
            switch (Direction)
            {
                case DXF_Direction.HORZ:
                    isDirectHorz = 1;
                    break;
                case DXF_Direction.VERT:
                    isDirectHorz = 2;
                    break;
                default:
                    isDirectHorz = 1;
                    break;
            }
            PlayerPrefs.SetInt("DXF_DIRECTION", isDirectHorz);

            //Sorting axis
            int sortAxis_ = 1;
            // Y is chosen whenever X is off, even when neither axis toggle is on.
            if (Axis_X_T.isOn) Sorting_Axis = Axis.X;
            else Sorting_Axis = Axis.Y;

            switch (Sorting_Axis)
            {
                case Axis.X:
                    sortAxis_ = 1;
                    break;
                case Axis.Y:
                    sortAxis_ = 2;
                    break;
                default:
                    sortAxis_ = 1;
                    break;
            }
            PlayerPrefs.SetInt("DXF_SORTING_AXIS", sortAxis_);

            //CutDirection
            int cd_ = 1;
            if (Protiv_chas_T.isOn) { CutDirection = Obhod.Protiv_Chas; cd_ = 1; }
            else { CutDirection = Obhod.Po_Chas; cd_ = 2; }
            PlayerPrefs.SetInt("DXF_CUTS_DIRECTION", cd_);

            //Optimization
            int opti_ = 1;
            // Optimization is stored as 1 for on and 2 for off, unlike the 1/0 layer flags, and
            // Start turns the toggle on only for 1.
            if (!Opti_cuts_T.isOn) opti_ = 2;
            PlayerPrefs.SetInt("DXF_CUTS_OPTIMIZATION", opti_);

            //Parts
            int parts_ = 0;
            if (PartsT.isOn) parts_ = 1;
            PlayerPrefs.SetInt("DXF_PARTS", parts_);

            //Rests
            int rests_ = 0;
            if (RestsT.isOn) rests_ = 1;
            PlayerPrefs.SetInt("DXF_RESTS", rests_);

            //Cuts
            int cuts_ = 0;
            if (CutsT.isOn) cuts_ = 1;
            PlayerPrefs.SetInt("DXF_CUTS", cuts_);

            //Texts
            int texts_ = 0;
            if (TextsT.isOn) texts_ = 1;
            PlayerPrefs.SetInt("DXF_TEXTS", texts_);

            // Every preference is written before the export runs, so the choices are kept even
            // when writing fails.
            DXF_Writer dXF_Writer = new DXF_Writer();
            DXF_Options dXF_Options = new DXF_Options
            {
                StartPoint = startPoint,
                Direction = Direction,
                Parts = PartsT.isOn,
                SortingAxis = Sorting_Axis,
                Cuts = CutsT.isOn,
                Hod = CutDirection,
                Optimize_Cuts = Opti_cuts_T.isOn,
                Rests = RestsT.isOn,
                Texts = TextsT.isOn
            };
            // A failure can arrive in two ways, as a non-empty error_ from WriteDXFs or as an
            // exception. Either one leads to the error message below.
            dXF_Writer.WriteDXFs(GP.order, path, dXF_Options, out string error_);
            if (!string.IsNullOrEmpty(error_))
            {
                isError = true;
                error = error_;
            }
        }
        catch (Exception e)
        {
            error = e.ToString();
            isError = true;
        }

        if (!isError)
            SetMessage(_files_were_saved_in + ":\n" + path);
        else
            SetMessage(_error + ":\n" + error.ToString());

        // The panels swap on success and on failure alike, so After always shows the outcome
        // message.
        Before.SetActive(false);
        After.SetActive(true);
    }

    // ---------------------------------------------------------------------
    // Обработчики событий UI (Toggles)
    // ---------------------------------------------------------------------

    // При выборе стартовой точки сечения
    public void Left_Top_Click()
    {
        // Each corner handler acts only after Start has finished and only while its own toggle is
        // on, so the change that switches a toggle off is ignored.
        if (initialized && Left_Top_T.isOn)
        {
            UpdateDrawing(Direction, StartingPoint.Left_Top);
        }
    }

    public void Left_Bottom_Click()
    {
        if (initialized && Left_Bottom_T.isOn)
        {
            UpdateDrawing(Direction, StartingPoint.Left_Bottom);
        }
    }

    public void Right_Top_Click()
    {
        if (initialized && Right_Top_T.isOn)
        {
            UpdateDrawing(Direction, StartingPoint.Right_Top);
        }
    }

    public void Right_Bottom_Click()
    {
        if (initialized && Right_Bottom_T.isOn)
        {
            UpdateDrawing(Direction, StartingPoint.Right_Bottom);
        }
    }

    // При изменении настроек слоя обновляем спрайт
    private void UpdateActiveSprite(Sprite newSprite)
    {
        // Replaces the preset that CreateMirroredSprite copies, then redraws with the current
        // direction and corner.
        ActiveSprite = newSprite;
        UpdateDrawing(Direction, startPoint);
    }

    // Если «Детали» выключены – отключаем «Обрезь», а затем выбираем соответствующий спрайт
    public void LayerToggleValueChange()
    {
        // Forcing rests off when parts is off means the case of parts off with rests on never
        // happens. The six remaining combinations each map to exactly one preset sprite.
        if (initialized)
        {
            if (!PartsT.isOn)
                RestsT.isOn = false;

            bool parts = false, cuts = false, rests = false;
            if (PartsT.isOn) parts = true;
            if (CutsT.isOn) cuts = true;
            if (RestsT.isOn) rests = true;

            if (parts && cuts && rests)
                UpdateActiveSprite(All_Lines);
            else if (parts && cuts && !rests)
                UpdateActiveSprite(All_No_Rests);
            else if (parts && !cuts && rests)
                UpdateActiveSprite(All_No_Cuts);
            else if (parts && !cuts && !rests)
                UpdateActiveSprite(No_Rests_No_Cuts);
            else if (!parts && cuts && !rests)
                UpdateActiveSprite(Only_Cuts);
            else if (!parts && !cuts && !rests)
                UpdateActiveSprite(No_Lines);
        }
    }



    // ---------------------------------------------------------------------
    // Локализация интерфейса
    // ---------------------------------------------------------------------
    private void Localization()
    {
        // GP.LNG names the language passed to LNG.GetPhrase for every phrase key.
        string lName = GP.LNG;

        Title.text = LNG.GetPhrase("k_export_to_dxf", lName);
        FolderText.text = LNG.GetPhrase("k_folder", lName) + ":";
        ChooseFolderButtonText.text = LNG.GetPhrase("k_to_select_folder", lName);
        SaveButtonText.text = LNG.GetPhrase("k_to_save_dxfs", lName);
        OpenFolder_Text.text = LNG.GetPhrase("k_to_open_folder", lName);
        Close_Text.text = LNG.GetPhrase("k_close", lName);
        Cancel_Text.text = LNG.GetPhrase("k_close", lName);

        LayersText.text = LNG.GetPhrase("k_layer_s", lName);
        PartsToggleText.text = LNG.GetPhrase("k_parts", lName);
        SortingText.text = LNG.GetPhrase("k_sorting_parts", lName);
        Sort_X_Text.text = LNG.GetPhrase("k_by_axis_x", lName);
        Sort_Y_Text.text = LNG.GetPhrase("k_by_axis_y", lName);
        CutsToggleText.text = LNG.GetPhrase("k_cutting_lines", lName);
        CutDirectionText.text = LNG.GetPhrase("k_cutting_direction", lName);
        Opti_cuts_ToggleText.text = LNG.GetPhrase("k_del_same_pathes", lName);
        RestsToggleText.text = LNG.GetPhrase("k_cutting_rests", lName);
        

        _length = LNG.GetPhrase("k_length", lName);
        _width = LNG.GetPhrase("k_width", lName);
        _files_were_saved_in = LNG.GetPhrase("k_files_were_saved_in", lName);
        _error = LNG.GetPhrase("k_error", lName);
        // Sets the HORZ label layout until the first UpdateDrawing call places the words by
        // direction.
        Top_Text.text = _length;
        Right_Text.text = _width;
        RotateButton_Text.text = LNG.GetPhrase("k_to_rotate", lName);
    }
}
