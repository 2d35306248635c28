/*
 * Runs the panel-cutting computation for one order as a progress window, with FixedUpdate acting
 * as a state machine. Each remaining snip in the order is filled first, one at a time, on
 * background worker threads, and the result with the largest placed area is written back. Full
 * sheets are then cut repeatedly until no unplaced part fits an empty sheet. In length or width
 * mode a main operator and sixteen flag variants run side by side and one result list is picked at
 * the end. Optimal mode runs a single operator one sheet at a time. Threads are polled through
 * ThreadState instead of being joined, and the order, progress and UI change only inside
 * FixedUpdate.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

using OldModel;

/// <summary>
/// In auto mode EndCutting looks up AutoCutScript on this same GameObject, so that component must
/// be attached next to this one.
/// </summary>
public class CutWindowScript : MonoBehaviour
{
    /// <summary>
    /// CalcProgress sets its fill amount from 0 to 1, and Start resets it to 0.
    /// </summary>
    [SerializeField]
    private Image ProgressBar;
    [SerializeField]
    private Image WaitIcon;
    [SerializeField]
    private Text PW;
    [SerializeField]
    private Text ProgressText;
    [SerializeField]
    private Text CancelText;

    /// <summary>
    /// GP and WM come from the "GI" object in Start, so they are null until Start has run.
    /// </summary>
    private GlobalParameters GP;
    private WindowsManager WM;


    /// <summary>
    /// StartCutting replaces the default with order.parameters.Algoritm. The values 1, 2 and 3
    /// select a branch in every switch below; any other value prepares and collects nothing.
    /// </summary>
    private int Algoritm = 3;
    /// <summary>
    /// Decides which branch EndCutting takes: hand the order to AutoCutScript, or save, redraw and
    /// destroy this window.
    /// </summary>
    private bool Auto;
    /// <summary>
    /// Read by every operator constructor and written through AlgUtils when snip and sheet results
    /// come in.
    /// </summary>
    public Order order;

    /// <summary>
    /// Constant true and false, used only to keep the sixteen four-flag constructor calls short; F
    /// keeps its default value of false.
    /// </summary>
    private Boolean T = true;
    private Boolean F;
    private GameObject GI;

    /// <summary>
    /// Main length operator. In the snip phase it is also reused by StartCutSnip for algorithms 1
    /// and 3.
    /// </summary>
    private GetSheet_ThreadOperator GetSheets_L4;
    /// <summary>
    /// Created in StartCutting. StartCutSnip may replace it with its own list, and
    /// PrepareCuttingSheets clears and refills it.
    /// </summary>
    private List<GetSheet_ThreadOperator> GetSheets_L16;
    /// <summary>
    /// Index j holds the sheets produced by GetSheets_L16[j] and its thread slot Threads_L16[j], so
    /// all three must stay the same length.
    /// </summary>
    private List<CSheet>[] SHEETS_L16;       //Массив Line_Щ4-х потоков-спиливателей
    /// <summary>
    /// Sheets from the main length operator; in length mode these are the only sheets that move the
    /// progress bar.
    /// </summary>
    private List<CSheet> Sheets_L4;    //Лист раскроенных листов

    /// <summary>
    /// CheckThread_Sheets sets this to null once the main operator has nothing left that fits.
    /// </summary>
    private Thread Thread_L4;        //Основной поток-спиливатель Line_Щ4-х потоков-спиливателей
    /// <summary>
    /// A slot turns null once its operator finishes, and CheckThread_Sheets then skips it on later
    /// polls.
    /// </summary>
    private List<Thread> Threads_L16;   //Лист Line_Щ4-х потоков-спиливателей

    /// <summary>
    /// Width counterpart of GetSheets_L4. It is also reused in the snip phase for algorithms 2 and
    /// 3.
    /// </summary>
    private GetSheet_ThreadOperator GetSheets_W4;
    private List<GetSheet_ThreadOperator> GetSheets_W16;
    /// <summary>
    /// Parallel to GetSheets_W16 and Threads_W16 by index, in the same way as SHEETS_L16.
    /// </summary>
    private List<CSheet>[] SHEETS_W16;       //Массив Щирина_Щ4-х потоков-спиливателей
    private List<CSheet> Sheets_W4;    //Лист раскроенных листов

    private Thread Thread_W4;        //Основной поток-спиливатель Щирина_Щ4-х потоков-спиливателей
    private List<Thread> Threads_W16;   //Лист Щирина_Щ4-х потоков-спиливателей
    //Оптимальный раскрой
    private GetSheet_ThreadOperator GetSheets_OPT;
    private GetSheet_ThreadOperator GetSheets_OPT_L;
    private GetSheet_ThreadOperator GetSheets_OPT_W;

    /// <summary>
    /// Collects each optimal sheet in cutting order, followed by any identical copies
    /// AddTheSameSheets made of it.
    /// </summary>
    private List<CSheet> Sheets_OPT;    //Лист раскроенных листов

    /// <summary>
    /// Also runs the algorithm-3 operator when algorithm 3 fills a snip.
    /// </summary>
    private Thread Thread_OPT;        //Основной поток-спиливатель Оптимального раскроя
    private Thread Thread_OPT_L;        //поток-спиливатель Оптимального раскроя по Line
    private Thread Thread_OPT_W;        //поток-спиливатель Оптимального раскроя по Щирине


    /// <summary>
    /// Index into order.Snips returned by AlgUtils.GetNextRemain; -1 means no snip is left to fill.
    /// </summary>
    int i_S;                    //Индекс обрезка для распила
    /// <summary>
    /// Set by StartCutting and consumed by a single FixedUpdate step, which starts the whole run.
    /// </summary>
    bool cutStart;              //Распил начат
    /// <summary>
    /// Requests a one-step transition that prepares operators and starts the sheet threads.
    /// </summary>
    bool Start_Cutting_Sheets;  //Начать распилку 
    /// <summary>
    /// True while snip threads are being polled, one snip at a time.
    /// </summary>
    bool Cutting_Snips;         //Распил обрезков
    /// <summary>
    /// True while sheet threads are polled through CutSheets.
    /// </summary>
    bool Cutting_Sheets;        //Распил листов
    bool Cutting_Sheets_OPT_firstSheet;     //Первый лист продуманого распила
    bool Cutting_Sheets_OPT_Continius;     //Продолжение распила после первого продуманого листа
    /// <summary>
    /// Triggers PrepareResults and then EndCutting on the next pass through FixedUpdate.
    /// </summary>
    bool Ending_Cutting;        //Закончить распил   
    /// <summary>
    /// Set only by CancelClick and never cleared here, so every later step keeps forcing the ending
    /// path.
    /// </summary>
    bool CancelCutting;         //Отменить распил    
    /// <summary>
    /// Mirrors the last result of CutSheets; the snip phase sets it to false.
    /// </summary>
    bool Cutting_in_progress;   //Идет распил 
    bool LengthON;
    bool WidthON;
    bool OptimalON;


    /// <summary>
    /// Starts at 0 and only grows. It sums placed part area in the order's internal units over both
    /// snips and sheets.
    /// </summary>
    long CuttedPartsSqU;        //Площадь распиленных деталей
    /// <summary>
    /// Degrees added to the wait icon's rotation on each fixed step; FixedUpdate wraps it.
    /// </summary>
    int Angle;                  // Угол
    /// <summary>
    /// Milliseconds since midnight, taken when the run starts.
    /// </summary>
    double Start_Time;

    /// <summary>
    /// Attaches the window to the scene, stretches it, localizes captions, resets progress and
    /// disables the main menu until EndCutting enables it again.
    /// </summary>
    void Start()
    {
        // Работает в фоне
        Application.runInBackground = true;

        // A missing "Fon" or "GI" object throws here, because the result of Find is used without a
        // null check.
        GameObject FON = GameObject.Find("Fon");
        Rect f = FON.GetComponent<RectTransform>().rect;
        // Passing false keeps local coordinates, and the two inset calls then size the window to
        // the parent's full width and height from its left and bottom edges.
        this.gameObject.transform.SetParent(FON.transform, false);
        this.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, f.width);
        this.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, f.height);

        GI = GameObject.Find("GI");
        GP = GI.GetComponent<GlobalParameters>();
        WM = GI.GetComponent<WindowsManager>();
        //Localization
        string text;
        // When a key is missing, TryGetValue leaves text null, and the label shows empty.
        GP.Lng_.TryGetValue("k_waiting", out text);
        PW.GetComponentInChildren<Text>().text = text;
        GP.Lng_.TryGetValue("k_cancel", out text);
        CancelText.text = text;

        ProgressBar.fillAmount = 0;
        ProgressText.text = "0 %";

        // The menu stays disabled for the whole run and EndCutting turns it back on.
        WM.OnOffMenu(false);
        D("cut window start");
    }

    /// <summary>
    /// Only arms the state machine; the real work starts on the next FixedUpdate, which sees
    /// cutStart. The lists created here must exist before PrepareCuttingSheets calls Clear on them.
    /// </summary>
    public void StartCutting(Order _order, bool auto)
    {
        cutStart = true;
        order = _order;
        Algoritm = order.parameters.Algoritm;

        Threads_L16 = new List<Thread>();
        Threads_W16 = new List<Thread>();
        GetSheets_L16 = new List<GetSheet_ThreadOperator>();
        GetSheets_W16 = new List<GetSheet_ThreadOperator>();
        Auto = auto;
        D("Start cutting");
    }

    /// <summary>
    /// Only sets a flag. On its next step FixedUpdate drops every phase and writes whatever results
    /// have been collected so far.
    /// </summary>
    public void CancelClick()
    {
        // Отменить распил форма 6
        CancelCutting = true;
    }

    /// <summary>
    /// Builds the operators and empty result containers for the full-sheet phase of the selected
    /// algorithm without starting any thread. StartCutSheets launches them afterwards and CutSheets
    /// and PrepareResults read the containers.
    /// </summary>
    private void PrepareCuttingSheets()
    {
        Boolean ISalgL = false;
        Boolean ISalgW = false;
        Boolean ISalgOPT = false;
        // Converted once. The main length operator takes this list itself, while every other
        // operator gets its own AlgUtils.Copy_CParts of it.
        List<CPart> cPart_order = AlgUtils.ConvertParts_to_CParts(order, order.Parts);

        // If Algoritm is outside 1..3, all three flags stay false and nothing is built;
        // FixedUpdate then finds no operator and ends the run.
        switch (Algoritm)
        {
            //Длиной
            case 1:
                {
                    ISalgL = true;
                    ISalgW = false;
                    ISalgOPT = false;
                    break;
                }
            //Щирине
            case 2:
                {
                    ISalgL = false;
                    ISalgW = true;
                    ISalgOPT = false;
                    break;
                }
            //Оптимальный
            case 3:
                {
                    ISalgL = false;
                    ISalgW = false;
                    ISalgOPT = true;
                    break;
                }
        }

        if (ISalgL)
        {
            //1. Основной поток спиливания по Line
            GetSheets_L4 = new GetSheet_ThreadOperator(cPart_order, order, Algoritm);

            //2. Вспомогательные 16 потоков спиливания по Line
            GetSheets_L16.Clear();

            // These sixteen calls cover every combination of the four flags, counting down from
            // TTTT to FFFF as if T were 1, so 1111, 1110, 1101 and so on to 0000.
            GetSheets_L16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, T, T, T, Algoritm));
            GetSheets_L16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, T, T, F, Algoritm));
            GetSheets_L16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, T, F, T, Algoritm));
            GetSheets_L16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, T, F, F, Algoritm));
            GetSheets_L16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, F, T, T, Algoritm));
            GetSheets_L16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, F, T, F, Algoritm));
            GetSheets_L16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, F, F, T, Algoritm));
            GetSheets_L16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, F, F, F, Algoritm));
            GetSheets_L16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, T, T, T, Algoritm));
            GetSheets_L16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, T, T, F, Algoritm));
            GetSheets_L16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, T, F, T, Algoritm));
            GetSheets_L16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, T, F, F, Algoritm));
            GetSheets_L16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, F, T, T, Algoritm));
            GetSheets_L16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, F, T, F, Algoritm));
            GetSheets_L16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, F, F, T, Algoritm));
            GetSheets_L16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, F, F, F, Algoritm));

            //3. Заполнение Потоков спиливания 
            Threads_L16.Clear();
            Thread_L4 = null;
            for (int i = 0; i < GetSheets_L16.Count; i++)
            {
                Threads_L16.Add(null);
            }
            //4. Листы данных результатов спиливания 
            Sheets_L4 = new List<CSheet>();
            // One result list per variant, sixteen in all, each starting empty.
            SHEETS_L16 = new List<CSheet>[GetSheets_L16.Count];
            for (int i = 0; i < GetSheets_L16.Count; i++)
            {
                SHEETS_L16[i] = new List<CSheet>();
            }
        }
        //-----------------------------------------------------
        if (ISalgW)
        {
            //1. Основной поток спиливания по Щирине
            GetSheets_W4 = new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, Algoritm);

            //2. Вспомогательные 16 потоков спиливания по Щирине
            GetSheets_W16.Clear();

            GetSheets_W16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, T, T, T, Algoritm));
            GetSheets_W16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, T, T, F, Algoritm));
            GetSheets_W16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, T, F, T, Algoritm));
            GetSheets_W16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, T, F, F, Algoritm));
            GetSheets_W16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, F, T, T, Algoritm));
            GetSheets_W16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, F, T, F, Algoritm));
            GetSheets_W16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, F, F, T, Algoritm));
            GetSheets_W16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, F, F, F, Algoritm));
            GetSheets_W16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, T, T, T, Algoritm));
            GetSheets_W16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, T, T, F, Algoritm));
            GetSheets_W16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, T, F, T, Algoritm));
            GetSheets_W16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, T, F, F, Algoritm));
            GetSheets_W16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, F, T, T, Algoritm));
            GetSheets_W16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, F, T, F, Algoritm));
            GetSheets_W16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, F, F, T, Algoritm));
            GetSheets_W16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, F, F, F, Algoritm));

            //3. Заполнение Потоков спиливания 
            Thread_W4 = null;
            Threads_W16.Clear();
            for (int i = 0; i < GetSheets_W16.Count; i++)
            {
                Threads_W16.Add(null);
            }
            //4. Листы данных результатов спиливания 
            Sheets_W4 = new List<CSheet>();
            SHEETS_W16 = new List<CSheet>[GetSheets_W16.Count];
            for (int i = 0; i < GetSheets_W16.Count; i++)
            {
                SHEETS_W16[i] = new List<CSheet>();
            }
        }

        if (ISalgOPT)
        {
            //1. Основной поток оптимального спиливания
            GetSheets_OPT = new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, 3);

            //2. Листы данных результатов спиливания 
            Sheets_OPT = new List<CSheet>();

            //3. Заполнение Потоков спиливания 
            Thread_OPT = null;
        }

    }

    /// <summary>
    /// Each step runs, in order: icon spin, cancel handling, ending, run start, snip polling, sheet
    /// start, sheet polling. Because later checks run in the same step, one call can move through
    /// several phases, for example from run start straight into starting sheet threads when there
    /// are no snips.
    /// </summary>
    void FixedUpdate()
    {
        // The rotation per step equals the current Angle, so the spin speed follows Angle as it
        // accumulates.
        this.WaitIcon.rectTransform.Rotate(0, 0, Angle);
        Angle = Angle + (int)(30.0f * Time.fixedDeltaTime);
        // Wraps once Angle passes 360, so 361 becomes 1 while exactly 360 stays.
        if (Angle - 360 > 0) Angle = Angle - 360;

        // Cancel clears every phase flag and forces the ending path; threads still running are
        // neither aborted nor joined here.
        if (CancelCutting)
        {
            cutStart = false;
            Cutting_Snips = false;
            Start_Cutting_Sheets = false;
            Cutting_Sheets = false;
            Ending_Cutting = true;
        }

        if (Ending_Cutting)
        {
            // Results are written into the order before EndCutting, because EndCutting passes the
            // order on or saves it and may destroy this window.
            PrepareResults();
            double Time_Dur = (DateTime.Now.TimeOfDay.TotalMilliseconds - Start_Time) / 1000.0;
            Ending_Cutting = false;
            EndCutting();
        }
        else if (cutStart)
        {
            Start_Time = DateTime.Now.TimeOfDay.TotalMilliseconds;
            cutStart = false;

            // Previous cutting info is cleared from the order before any new snip or sheet result
            // is written into it.
            Sk_Utils.ClearCuttingInfo(order);

            ProgressText.text = "0 %";
            ProgressBar.fillAmount = 0;

            //Резка обрезков
            order.cutSnips = new List<CSheet>();

            // These three flags are set here but not read anywhere in this class.
            switch (order.parameters.Algoritm)
            {
                case 1://длиной
                    LengthON = true;
                    WidthON = false;
                    OptimalON = false;
                    break;
                case 2://щирине
                    LengthON = false;
                    WidthON = true;
                    OptimalON = false;
                    break;
                case 3://по опт.
                    LengthON = true;
                    WidthON = true;
                    OptimalON = true;
                    break;
            }

            // AlgUtils.GetNextRemain picks the first snip to fill, or -1 if there is none.
            i_S = AlgUtils.GetNextRemain(order);

            if (i_S != -1)
            {
                //Если есть обрезки - резка обрезков
                StartCutSnip(order.Snips[i_S], order.parameters.Algoritm);
                Cutting_Snips = true;
            }
            else
            {
                //Если нет - резка листов
                Start_Cutting_Sheets = true;
            }
        }


        if (Cutting_Snips)
        {
            Cutting_in_progress = false;
            CSheet _snip;
            // Returns true while any snip thread is still running; once it returns false, _snip
            // holds the chosen result.
            if (!Check_CutSnipThreads(Algoritm, out _snip))
            {
                //В Order записать обрезок   
                AlgUtils.Write_Snip_to_Order(order, i_S, _snip);
                //Обработка Progress 
                CalcProgress(_snip.Parts_Sq);
                //Индекс следующего обрезка

                i_S = AlgUtils.GetNextRemain(order);
                if (i_S != -1)
                {
                    //Есть обрезки - запуск Потоков    
                    StartCutSnip(order.Snips[i_S], order.parameters.Algoritm);
                }
                else
                {
                    // The sheet phase starts in this same step, since its check follows.
                    Cutting_Snips = false;
                    Start_Cutting_Sheets = true;
                }
            }
        }

        if (Start_Cutting_Sheets)
        {
            // This block runs for only one step, because it always clears Start_Cutting_Sheets.
            D("----------------  Start Cutting Sheets --------------------");
            //Подготовка данных для спиливания листов
            PrepareCuttingSheets();
            Boolean startCut = true;
            //Проверка наличия деталей    
            if (GetSheets_L4 != null && GetSheets_L4.Parts != null)
            {
                startCut = CheckParts_for_ActualSheet(order, GetSheets_L4.Parts);
            }
            else if (GetSheets_W4 != null && GetSheets_W4.Parts != null)
            {
                startCut = CheckParts_for_ActualSheet(order, GetSheets_W4.Parts);
            }
            else if (GetSheets_OPT != null && GetSheets_OPT.Parts != null)
            {
                startCut = CheckParts_for_ActualSheet(order, GetSheets_OPT.Parts);
            }
            else
                startCut = false;

            if (startCut)
            {
                //Запуск Потоков
                StartCutSheets();
                Cutting_in_progress = true;
                Cutting_Sheets = true;
                Start_Cutting_Sheets = false;
            }
            else
            {
                // Nothing fits a full sheet, so the state machine jumps straight to the ending;
                // PrepareResults then finds empty sheet lists.
                Start_Cutting_Sheets = false;
                Cutting_Sheets = false;
                Ending_Cutting = true;
            }
        }

        if (Cutting_Sheets)
        {
            D("Cutting Sheets");
            // CutSheets gathers finished sheets, restarts threads that still have parts and
            // reports whether any are still busy.
            Cutting_in_progress = CutSheets();

            if (!Cutting_in_progress)
            {
                Cutting_Sheets = false;
                //Обработка результатов роскроя
                Ending_Cutting = true;
            }
        }
    }




    /// <summary>
    /// Launches worker threads that fill one snip rectangle. Algorithms 1 and 2 run a main operator
    /// plus sixteen flag variants; algorithm 3 runs one operator each of algorithms 1, 2 and 3. The
    /// operators are stored in the length or width fields so that Check_CutSnipThreads polls the
    /// same objects.
    /// </summary>
    private void StartCutSnip(Snip snip, int alg)
    {
        int Padding = order.parameters.Padding_U;
        int Blade = order.parameters.Blade_U;

        // order.Parts is converted afresh for every snip, so each snip starts from whatever the
        // order holds after the previous snip was written.
        List<CPart> cPart_order = AlgUtils.ConvertParts_to_CParts(order, order.Parts);
        if (alg == 1 || alg == 2)
        {

            GetSheet_ThreadOperator thOper = new GetSheet_ThreadOperator(cPart_order, order, alg);
            // The snip's own length, width and offcut flag set the area, and the last two
            // arguments are fixed at false and 0. Full sheets pass order.Sable and order.Sable_U
            // in those places instead.
            thOper.SetNewSheetSize(snip.Length_U, snip.Width_U, Blade, Padding, snip.offcut, false, 0);

            List<GetSheet_ThreadOperator> thOpers16 = new List<GetSheet_ThreadOperator>();
            thOpers16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, T, T, T, alg));
            thOpers16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, T, T, F, alg));
            thOpers16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, T, F, T, alg));
            thOpers16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, T, F, F, alg));
            thOpers16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, F, T, T, alg));
            thOpers16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, F, T, F, alg));
            thOpers16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, F, F, T, alg));
            thOpers16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, T, F, F, F, alg));
            thOpers16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, T, T, T, alg));
            thOpers16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, T, T, F, alg));
            thOpers16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, T, F, T, alg));
            thOpers16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, T, F, F, alg));
            thOpers16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, F, T, T, alg));
            thOpers16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, F, T, F, alg));
            thOpers16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, F, F, T, alg));
            thOpers16.Add(new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, F, F, F, F, alg));

            for (int i = 0; i < thOpers16.Count; i++)
            {
                thOpers16[i].SetNewSheetSize(snip.Length_U, snip.Width_U, Blade, Padding, snip.offcut, false, 0);
            }

            // Background threads do not keep the process alive when the application quits.
            Thread thr_4 = new Thread(new ThreadStart(thOper.GET_SHEET_THREAD));
            thr_4.IsBackground = true;
            thr_4.Start();
            List<Thread> thr_16 = new List<Thread>();
            for (int i = 0; i < thOpers16.Count; i++)
            {
                Thread thr_16_i = new Thread(new ThreadStart(thOpers16[i].GET_SHEET_THREAD));
                thr_16_i.IsBackground = true;
                thr_16.Add(thr_16_i);
                thr_16_i.Start();
            }

            // Algorithm 1 stores everything in the length fields and algorithm 2 in the width
            // fields. This replaces the lists StartCutting created, and PrepareCuttingSheets later
            // clears and refills them.
            if (alg == 1)
            {
                GetSheets_L4 = thOper;
                Thread_L4 = thr_4;
                GetSheets_L16 = thOpers16;
                Threads_L16 = thr_16;
            }
            else
            {
                GetSheets_W4 = thOper;
                Thread_W4 = thr_4;
                GetSheets_W16 = thOpers16;
                Threads_W16 = thr_16;
            }
        }

        // Algorithm 3 has no variants: three operators run different algorithms on the same snip
        // and compete on placed area.
        if (alg == 3)
        {
            GetSheets_L4 = new GetSheet_ThreadOperator(cPart_order, order, 1);
            GetSheets_L4.SetNewSheetSize(snip.Length_U, snip.Width_U, Blade, Padding, snip.offcut, false, 0);

            GetSheets_W4 = new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, 2);
            GetSheets_W4.SetNewSheetSize(snip.Length_U, snip.Width_U, Blade, Padding, snip.offcut, false, 0);

            GetSheets_OPT = new GetSheet_ThreadOperator(AlgUtils.Copy_CParts(cPart_order), order, 3);
            GetSheets_OPT.SetNewSheetSize(snip.Length_U, snip.Width_U, Blade, Padding, snip.offcut, false, 0);

            Thread_L4 = new Thread(new ThreadStart(GetSheets_L4.GET_SHEET_THREAD));
            Thread_L4.IsBackground = true;
            Thread_L4.Start();

            Thread_W4 = new Thread(new ThreadStart(GetSheets_W4.GET_SHEET_THREAD));
            Thread_W4.IsBackground = true;
            Thread_W4.Start();

            Thread_OPT = new Thread(new ThreadStart(GetSheets_OPT.GET_SHEET_THREAD));
            Thread_OPT.IsBackground = true;
            Thread_OPT.Start();
        }
    }

    /// <summary>
    /// Returns true while any thread relevant to alg is not Stopped, and then sheet is null. Once
    /// all have stopped, sheet is the candidate with the largest Parts_Sq. For an alg outside 1..3
    /// it returns false with sheet null.
    /// </summary>
    private Boolean Check_CutSnipThreads(int alg, out CSheet sheet)
    {
        Boolean inPrpogress = false; ;
        sheet = null;

        if (alg == 1)
        {
            if (Thread_L4.ThreadState != ThreadState.Stopped)
            {
                inPrpogress = true;
            }

            for (int i = 0; i < Threads_L16.Count; i++)
            {
                if (Threads_L16[i].ThreadState != ThreadState.Stopped)
                {
                    inPrpogress = true;
                }
            }

            if (!inPrpogress)
            {
                sheet = GetSheets_L4.Sheet;
                for (int i = 1; i < GetSheets_L16.Count; i++)
                {
                    // Strictly greater is needed to replace the current choice, so on equal area
                    // the earlier candidate stays.
                    if (GetSheets_L16[i].Sheet.Parts_Sq > sheet.Parts_Sq)
                    {
                        sheet = GetSheets_L16[i].Sheet;
                    }
                }
            }
            else
            {
                sheet = null;
            }
        }

        //--------------------ШИРИНЕ---------------

        if (alg == 2)
        {
            if (Thread_W4.ThreadState != ThreadState.Stopped)
            {
                inPrpogress = true;
            }

            for (int i = 0; i < Threads_W16.Count; i++)
            {
                if (Threads_W16[i].ThreadState != ThreadState.Stopped)
                {
                    inPrpogress = true;
                }
            }

            if (!inPrpogress)
            {
                sheet = GetSheets_W4.Sheet;
                for (int i = 1; i < GetSheets_W16.Count; i++)
                {
                    if (GetSheets_W16[i].Sheet.Parts_Sq > sheet.Parts_Sq)
                    {
                        sheet = GetSheets_W16[i].Sheet;
                    }
                }

            }
            else
            {
                sheet = null;
            }
        }

        //--------------------ОПТИМАЛЬНЫЙ---------------

        if (alg == 3)
        {
            // All three threads must be Stopped before any of them is compared.
            if (Thread_L4.ThreadState != ThreadState.Stopped || Thread_W4.ThreadState != ThreadState.Stopped || Thread_OPT.ThreadState != ThreadState.Stopped)
            {
                inPrpogress = true;
            }

            if (!inPrpogress)
            {
                // Ties keep the earlier choice in the order length, width, optimal. For example,
                // areas of 400, 400 and 450 select the optimal sheet, while 450, 450 and 400 keep
                // the length sheet.
                sheet = GetSheets_L4.Sheet;

                if (GetSheets_W4.Sheet.Parts_Sq > sheet.Parts_Sq)
                {
                    sheet = GetSheets_W4.Sheet;
                }

                if (GetSheets_OPT.Sheet.Parts_Sq > sheet.Parts_Sq)
                {
                    sheet = GetSheets_OPT.Sheet;
                }
            }
            else
            {
                sheet = null;
            }
        }

        return inPrpogress;
    }

    /// <summary>
    /// Starts the first full-sheet thread for each prepared operator of the current algorithm. Each
    /// returned Thread is stored back into its field or slot so that CutSheets can poll it.
    /// </summary>
    private void StartCutSheets()
    {
        switch (Algoritm)
        {
            //Длиной
            case 1:
                {
                    // Every thread cuts a full sheet of ListLength_U by ListWidth_U.
                    Thread_L4 = StartNewThread(Thread_L4, GetSheets_L4, order.parameters.ListLength_U, order.parameters.ListWidth_U);
                    for (int i = 0; i < GetSheets_L16.Count; i++)
                    {
                        Threads_L16[i] = StartNewThread(Threads_L16[i], GetSheets_L16[i], order.parameters.ListLength_U, order.parameters.ListWidth_U);
                    }
                    break;
                }
            //Щирине
            case 2:
                {
                    Thread_W4 = StartNewThread(Thread_W4, GetSheets_W4, order.parameters.ListLength_U, order.parameters.ListWidth_U);
                    for (int i = 0; i < GetSheets_W16.Count; i++)
                    {
                        Threads_W16[i] = StartNewThread(Threads_W16[i], GetSheets_W16[i], order.parameters.ListLength_U, order.parameters.ListWidth_U);
                    }
                    break;
                }
            //Оптимальный
            case 3:
                {
                    // Only the optimal operator runs in the sheet phase; the length and width
                    // fields are left untouched.
                    Thread_OPT = StartNewThread(Thread_OPT, GetSheets_OPT, order.parameters.ListLength_U, order.parameters.ListWidth_U);
                    Cutting_Sheets_OPT_firstSheet = true;
                    break;
                }
        }
    }

    /// <summary>
    /// Polls the sheet threads of the current algorithm, appends finished sheets to their result
    /// lists and restarts threads that still have parts. Returns true while at least one thread is
    /// running or has just been restarted, and FixedUpdate ends the phase when it returns false.
    /// </summary>
    private Boolean CutSheets()
    {
        Boolean inProgress = false;

        switch (Algoritm)
        {
            //Длиной
            case 1:
                {
                    List<CSheet> sheets;
                    Thread_L4 = CheckThread_Sheets(Thread_L4, GetSheets_L4, out inProgress, out sheets);

                    if (inProgress)
                    {
                        inProgress = true;
                    }

                    if (sheets != null && sheets.Count > 0)
                    {
                        for (int i = 0; i < sheets.Count; i++)
                        {
                            Sheets_L4.Add(sheets[i]);
                        }
                        // Copies share the first sheet's area, so for example 3 sheets of 1200
                        // units add 3600 units. Only the main operator's sheets count here; the
                        // variant sheets are stored without moving the bar.
                        CalcProgress(sheets[0].Parts_Sq * sheets.Count);
                    }

                    for (int j = 0; j < GetSheets_L16.Count; j++)
                    {
                        Boolean l1 = false;
                        List<CSheet> _sheets;
                        // CheckThread_Sheets returns null for a finished slot, so that slot is
                        // skipped on every later poll.
                        Threads_L16[j] = CheckThread_Sheets(Threads_L16[j], GetSheets_L16[j], out l1, out _sheets);

                        if (l1 == true)
                        {
                            inProgress = true;
                        }

                        if (_sheets != null && _sheets.Count > 0)
                        {
                            for (int i = 0; i < _sheets.Count; i++)
                            {
                                SHEETS_L16[j].Add(_sheets[i]);
                            }
                        }
                    }
                    break;
                }
            //Щирине
            case 2:
                {
                    Boolean w;
                    List<CSheet> _sheets;
                    Thread_W4 = CheckThread_Sheets(Thread_W4, GetSheets_W4, out w, out _sheets);

                    if (w)
                    {
                        inProgress = true;
                    }

                    if (_sheets != null && _sheets.Count > 0)
                    {
                        for (int i = 0; i < _sheets.Count; i++)
                        {
                            Sheets_W4.Add(_sheets[i]);
                        }
                        CalcProgress(_sheets[0].Parts_Sq * (uint)_sheets.Count);
                    }

                    for (int j = 0; j < GetSheets_W16.Count; j++)
                    {
                        Boolean w1;
                        List<CSheet> _1sheets;
                        Threads_W16[j] = CheckThread_Sheets(Threads_W16[j], GetSheets_W16[j], out w1, out _1sheets);

                        if (w1)
                        {
                            inProgress = true;
                        }

                        if (_1sheets != null && _1sheets.Count > 0)
                        {
                            for (int i = 0; i < _1sheets.Count; i++)
                            {
                                SHEETS_W16[j].Add(_1sheets[i]);
                            }
                        }
                    }

                    break;
                }
            //Оптимальный
            case 3:
                {
                    // A running thread only keeps the phase alive; results are read only after it
                    // has stopped.
                    if (Thread_OPT.ThreadState == ThreadState.Stopped)
                    {
                        CSheet sheet = GetSheets_OPT.Sheet;
                        if (sheet != null)//запись в выходные данные
                        {
                            Sheets_OPT.Add(sheet);
                            // TheSameSheets works out how many more identical sheets the remaining
                            // quantities allow, and AddTheSameSheets appends those copies and
                            // marks their parts as placed.
                            int cnt = TheSameSheets(sheet, GetSheets_OPT.Parts);
                            if (cnt > 0)
                            {
                                AddTheSameSheets(cnt, Sheets_OPT, sheet, GetSheets_OPT.Parts);
                                CalcProgress(sheet.Parts_Sq * (uint)cnt);
                            }
                            else
                            {
                                CalcProgress(sheet.Parts_Sq);
                            }
                        }

                        // This is the same list that AddTheSameSheets updated, so the next
                        // operator starts from the quantities left after the copies.
                        List<CPart> parts = GetSheets_OPT.Parts;
                        if (CheckParts_for_ActualSheet(order, parts))
                        {
                            // Each optimal sheet gets a new operator built on the carried-over
                            // parts; StartNewThread then trims that list before the thread starts.
                            GetSheets_OPT = new GetSheet_ThreadOperator(parts, order, 3);
                            Thread_OPT = StartNewThread(Thread_OPT, GetSheets_OPT, order.parameters.ListLength_U, order.parameters.ListWidth_U);
                            inProgress = true;
                        }
                    }
                    else
                    {
                        inProgress = true;
                    }
                    break;
                }
        }

        return inProgress;
    }

    /// <summary>
    /// Picks the final sheet list for the current algorithm and writes it into the order. Nothing
    /// is written if the main or optimal list is empty or null.
    /// </summary>
    private void PrepareResults()
    {
        switch (Algoritm)
        {
            //Длиной
            case 1:
                {
                    if (Sheets_L4 != null && Sheets_L4.Count > 0)
                    {
                        // The main operator's list is the starting choice, and each variant may
                        // replace it.
                        List<CSheet> sheets = Sheets_L4;

                        //Поиск наилучшего Results
                        for (int i = 0; i < GetSheets_L16.Count; i++)
                        {
                            // A variant with fewer sheets wins: if the current choice has 5 sheets
                            // and variant i has 4, the variant is taken. Variants with no sheets
                            // are skipped here, and the equal-count branch cannot match them
                            // because the current choice is never empty.
                            if (SHEETS_L16[i].Count > 0 && sheets.Count > SHEETS_L16[i].Count)
                            {
                                sheets = SHEETS_L16[i];
                            }
                            else if (sheets.Count == SHEETS_L16[i].Count)
                            {
                                // With equal counts, a larger remaining W on the last sheet wins;
                                // if that is also equal, a smaller Parts_Sq on the last sheet
                                // wins.
                                if (sheets[sheets.Count - 1].Remain.W < SHEETS_L16[i][sheets.Count - 1].Remain.W)
                                {
                                    sheets = SHEETS_L16[i];
                                }
                                else if (sheets[sheets.Count - 1].Remain.W == SHEETS_L16[i][sheets.Count - 1].Remain.W)
                                {
                                    if (sheets[sheets.Count - 1].Parts_Sq > SHEETS_L16[i][sheets.Count - 1].Parts_Sq)
                                    {
                                        sheets = SHEETS_L16[i];
                                    }
                                }
                            }
                        }

                        AlgUtils.Write_Sheets_to_Order(order, sheets);
                    }
                    break;
                }
            //Щирине
            case 2:
                {
                    if (Sheets_W4 != null && Sheets_W4.Count > 0)
                    {
                        List<CSheet> sheets = Sheets_W4;

                        //Поиск наилучшего Results
                        for (int i = 0; i < GetSheets_W16.Count; i++)
                        {
                            if (SHEETS_W16[i].Count > 0 && sheets.Count > SHEETS_W16[i].Count)
                            {
                                sheets = SHEETS_W16[i];
                            }
                            else if (sheets.Count == SHEETS_W16[i].Count)
                            {
                                // Width mode uses the same tie rules but compares the last sheet's
                                // remaining L instead of W.
                                if (sheets[sheets.Count - 1].Remain.L < SHEETS_W16[i][sheets.Count - 1].Remain.L)
                                {
                                    sheets = SHEETS_W16[i];
                                }
                                else if (sheets[sheets.Count - 1].Remain.L == SHEETS_W16[i][sheets.Count - 1].Remain.L)
                                {
                                    if (sheets[sheets.Count - 1].Parts_Sq > SHEETS_W16[i][sheets.Count - 1].Parts_Sq)
                                    {
                                        sheets = SHEETS_W16[i];
                                    }
                                }
                            }
                        }
                        AlgUtils.Write_Sheets_to_Order(order, sheets);
                    }
                    break;
                }
            //Оптимальный
            case 3:
                {
                    if (Sheets_OPT != null && Sheets_OPT.Count > 0)
                    {
                        for (int i = 0; i < Sheets_OPT.Count; i++)
                        {
                            // Every optimal sheet is labelled Alg 3 before it is written to the
                            // order.
                            Sheets_OPT[i].Alg = 3;
                        }
                        AlgUtils.Write_Sheets_to_Order(order, Sheets_OPT);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Returns true if at least one part with unplaced quantity fits an empty sheet reduced by
    /// Padding, either as is or rotated when Turn allows it. Example: a 2800 by 2070 sheet with
    /// Padding 10 leaves 2790 by 2060, so a 2000 by 2790 part fits only if Turn is set.
    /// </summary>
    public Boolean CheckParts_for_ActualSheet(Order o, List<CPart> Parts)
    {
        int LL = o.parameters.ListLength_U;
        int LW = o.parameters.ListWidth_U;
        int Padding = o.parameters.Padding_U;

        int alg1 = 1;
        Boolean startCut = false;
        // Вычисляем какой размер 
        int ActualLL = LL - Padding;
        int ActualLW = LW - Padding;

        if (alg1 != 0)
        {
            ActualLL = LL - Padding;
            ActualLW = LW - Padding;
        }

        // If Padding leaves a non-positive side, nothing can fit and the result stays false.
        if (ActualLL > 0 && ActualLW > 0)
        {
            // Scans from the last part to the first; setting i to -1 stops the loop at the first
            // part that fits.
            for (int i = (Parts.Count - 1); i >= 0; i--)
            {
                //Если есть неуложенные детали
                if (Parts[i].Plased < Parts[i].Qty)
                {
                    if ((ActualLL >= Parts[i].L && ActualLW >= Parts[i].W) || (Parts[i].Turn && ActualLL >= Parts[i].W && ActualLW >= Parts[i].L))
                    {
                        startCut = true;
                        i = -1;
                    }
                }
            }
        }

        return startCut;
    }

    /// <summary>
    /// Sets the operator to a full-size sheet with the order's blade, padding and Sable settings,
    /// trims its parts list and runs it on a new background thread. The thread argument is only
    /// overwritten, because a .NET Thread that has stopped cannot be started again.
    /// </summary>
    private Thread StartNewThread(Thread thread, GetSheet_ThreadOperator TO, int LL, int LW)
    {
        TO.SetNewSheetSize(LL, LW, order.parameters.Blade_U, order.parameters.Padding_U, true, order.Sable, order.Sable_U);
        // Trimming before the start means the operator sees only the quantities still left to
        // place.
        TO.Parts = Clean_CParts(TO.Parts);
        thread = new Thread(new ThreadStart(TO.GET_SHEET_THREAD));
        thread.IsBackground = true;
        thread.Start();
        return thread;
    }

    /// <summary>
    /// Polls one sheet thread. A null thread returns null with no sheets and inProgress false. A
    /// running thread is returned unchanged with inProgress true. A stopped thread yields its sheet
    /// plus identical copies and is replaced by a new thread if its operator still has parts that
    /// fit, or by null otherwise.
    /// </summary>
    private Thread CheckThread_Sheets(Thread thread, GetSheet_ThreadOperator TO, out Boolean inProgress, out List<CSheet> sheets)
    {
        Thread th = null;
        // The list is always created, so callers get an empty list rather than null when nothing
        // finished.
        sheets = new List<CSheet>();
        inProgress = false;

        if (thread != null)
        {
            if (thread.ThreadState == ThreadState.Stopped)
            {
                sheets.Add(TO.Sheet);

                // The copy count is computed against TO.Parts, and AddTheSameSheets raises the
                // Plased values in that same list.
                int c = TheSameSheets(TO.Sheet, TO.Parts);
                if (c > 0)
                {
                    AddTheSameSheets(c, sheets, TO.Sheet, TO.Parts);
                };

                // The operator's own fit check decides whether another sheet is cut.
                if (TO.CheckParts_for_ActualSheet())
                {
                    th = StartNewThread(thread, TO, order.parameters.ListLength_U, order.parameters.ListWidth_U);
                    inProgress = true;
                }
                else
                {
                    th = null;
                }

            }
            else
            {
                th = thread;
                inProgress = true;
            }
        }
        return th;
    }

    /// <summary>
    /// Adds Sq to the running total and shows it as a percentage of order.PartsSq_Processing. For
    /// example, if the total converts to 2.5 and PartsSq_Processing is 10, the label shows "25 %"
    /// and the bar fill is 0.25.
    /// </summary>
    private void CalcProgress(long Sq)
    {
        CuttedPartsSqU = CuttedPartsSqU + Sq;

        float cuttedPartsSq = 0f;
        // Units 1 or 4 convert the total to square meters and every other value converts it to
        // square feet, so PartsSq_Processing must use the matching unit.
        if (order.parameters.Units == 1 || order.parameters.Units == 4)
        {
            cuttedPartsSq = Sk_Utils.GetSq_in_KV_M(CuttedPartsSqU);
        }
        else
        {
            cuttedPartsSq = Sk_Utils.GetSq_in_SQ_Feet(CuttedPartsSqU);
        }

        float progress = (float)(cuttedPartsSq / order.PartsSq_Processing * 100);
        // The label truncates toward zero, so 33.9 shows as "33 %".
        ProgressText.text = ((int)(progress)) + " %";
        ProgressBar.fillAmount = progress / 100;
    }

    /// <summary>
    /// Restores background behaviour and the menu, then either passes the order to AutoCutScript or
    /// saves, clears the order's change flags, redraws results and removes this window.
    /// </summary>
    private void EndCutting()
    {
        Application.runInBackground = false;

        WM.OnOffMenu(true);

        if (Auto == true)
        {
            // In auto mode the window is not destroyed here; AutoCutScript on the same GameObject
            // receives the order.
            base.gameObject.GetComponent<AutoCutScript>().SetResults(order);
        }
        else
        {
            // The change flags are cleared only after the save call, so the order counts as
            // unedited from then on.
            GI.GetComponent<AutoSaveScript>().Save(true);
            order.ChangeParameters = false;
            order.ChangeParts = false;
            order.ChangeSnips = false;
            order.Edited = false;

            // The results view is redrawn only when WindowsManager reports window 6 as active.
            if (GameObject.Find("GI").GetComponent<WindowsManager>().ActiveWindow == 6)
            {
                GameObject.Find("ResultsWindow").GetComponentInParent<ResultWindowScript>().DrawResult_(false);
            }

            // DestroyImmediate removes the window within this same FixedUpdate call.
            DestroyImmediate(this.gameObject);
        }
    }

    /// <summary>
    /// Counts how many more sheets identical to sh the remaining quantities allow. It tallies the
    /// occurrences of each part index in the sheet's lines, divides each part's unplaced quantity
    /// by its tally, truncates, and returns the minimum. A sheet with no part IDs gives 0.
    /// </summary>
    private Int32 TheSameSheets(CSheet sh, List<CPart> CParts)
    {
        Int32 TheSameSh = 0;
        List<Int32> Quantity = new List<Int32>();
        List<Int32> HowMany = new List<Int32>();

        //Вычисляем количество повторений в листе каждой детали
        for (int i = 0; i < sh.Lines.Count; i++)
        {
            for (int j = 0; j < sh.Lines[i].PartIDs.Count; j++)
            {
                Int32 curPartIDs;
                // IDs below -1 encode a part index as -id - 2, so -2 maps to index 0 and -5 to
                // index 3. Values of -1 and above are used as the index directly.
                if (sh.Lines[i].PartIDs[j] < -1)
                {
                    curPartIDs = sh.Lines[i].PartIDs[j] * (-1) - 2;
                }
                else
                {
                    curPartIDs = sh.Lines[i].PartIDs[j];
                }

                Boolean first = true;
                for (int k = 0; k < Quantity.Count; k++)
                {
                    if (Quantity[k] == curPartIDs)
                    {
                        HowMany[k]++;
                        first = false;
                        // Setting k to the count ends the search once the part's tally has been
                        // increased.
                        k = Quantity.Count;
                    }
                }
                if (first == true)
                {
                    Quantity.Add(curPartIDs);
                    HowMany.Add(1);
                }
            }
        }

        //Проверить сколько листов можно раскроить ИДЕНТИЧНО ВЫРЕЗАННОМУ
        if (Quantity.Count > 0)
        {
            // Example: part 0 appears 2 times with Qty 10 and Plased 2, giving 4; part 3 appears
            // once with Qty 5 and Plased 2, giving 3; the result is 3.
            TheSameSh = (Int32)Math.Truncate((((double)CParts[Quantity[0]].Qty) - (double)CParts[Quantity[0]].Plased) / ((double)HowMany[0]));
            for (int i = 1; i < Quantity.Count; i++)
            {
                Int32 TheSameSh1 = (Int32)Math.Truncate(((double)(CParts[Quantity[i]].Qty) - (double)CParts[Quantity[i]].Plased) / ((double)HowMany[i]));
                if (TheSameSh1 < TheSameSh)
                {
                    TheSameSh = TheSameSh1;
                }
            }
        }
        return TheSameSh;
    }

    /// <summary>
    /// Appends sh_Count copies of sh to _Sheets and, after each copy, marks that copy's parts as
    /// placed in CParts.
    /// </summary>
    private void AddTheSameSheets(Int32 sh_Count, List<CSheet> _Sheets, CSheet sh, List<CPart> CParts)
    {
        //1. Копирование листа
        for (int j = 0; j < sh_Count; j++)
        {
            CSheet curSh = new CSheet();
            curSh.Alg = sh.Alg;
            // Each copy gets its own Lines and Lines_index lists, but these hold the same CLine
            // objects as the source sheet.
            curSh.Lines = new List<CLine>();
            curSh.Lines_index = new List<int>();
            curSh.L = sh.L;
            curSh.W = sh.W;
            // Every copy receives the same value, sh.list + 1, not a running number.
            curSh.list = sh.list + 1;
            curSh.parts = sh.parts;
            curSh.Parts_Sq = sh.Parts_Sq;
            curSh.Remain = sh.Remain;
            curSh.Remain_Crd = sh.Remain_Crd;
            curSh.isFull = sh.isFull;


            for (int i = 0; i < sh.Lines.Count; i++)
            {
                curSh.Lines.Add(sh.Lines[i]);
            }

            for (int i = 0; i < sh.Lines_index.Count; i++)
            {
                curSh.Lines_index.Add(sh.Lines_index[i]);
            }

            //2. Внесение в выходные данные
            _Sheets.Add(curSh);
            //3. Корректировка входных данных
            SET_ON_Parts_in_Sheet(CParts, curSh);
        }
    }

    /// <summary>
    /// Adds one to Plased for every part occurrence in the sheet's lines, decoding IDs below -1 the
    /// same way TheSameSheets does.
    /// </summary>
    private void SET_ON_Parts_in_Sheet(List<CPart> parts, CSheet sheet)
    {
        for (int i = 0; i < sheet.Lines.Count; i++)
        {
            CLine line = sheet.Lines[i];
            for (int j = 0; j < line.PartIDs.Count; j++)
            {
                if (line.PartIDs[j] < -1)
                {
                    parts[line.PartIDs[j] * (-1) - 2].Plased = parts[line.PartIDs[j] * (-1) - 2].Plased + 1;
                }
                else
                {
                    parts[line.PartIDs[j]].Plased = parts[line.PartIDs[j]].Plased + 1;
                }
            }
        }
    }

    /// <summary>
    /// Changes the list in place and returns it. Partly placed parts lose the placed amount from
    /// Qty and get Plased reset to 0, so Qty 5 with Plased 2 becomes Qty 3 with Plased 0. Parts
    /// with Qty equal to Plased are removed. Parts with Plased 0, or with Plased above Qty, stay
    /// unchanged.
    /// </summary>
    private List<CPart> Clean_CParts(List<CPart> P)
    {
        for (int i = 0; i < P.Count; i++)
        {
            if (P[i].Qty > P[i].Plased && P[i].Plased != 0)
            {
                P[i].Qty = P[i].Qty - P[i].Plased;
                P[i].Plased = 0;
            }
            else if (P[i].Qty == P[i].Plased)
            {
                P.RemoveAt(i);
                // Stepping back re-checks the element that moved into the removed slot, so no
                // entry is skipped.
                i--;
            }
        }

        return P;
    }



    /// <summary>
    /// Passes the message to DebSK.D.
    /// </summary>
    void D(string str)
    {
        DebSK.D(str);
    }


}
