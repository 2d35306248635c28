/*
 * Holds one static lookup table that maps short string keys to Russian interface text: labels for
 * menus, buttons, headers, units, import and export options, error and confirmation messages, and
 * update and informational notices. Callers read the table through the class itself, without an
 * instance. It is built once, when the class is first used, and lives for the rest of the process.
 * The component's own per-frame methods play no part in it, so the text can be read whether or not
 * the component sits in a scene.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Deriving from MonoBehaviour only lets the class be attached to a scene object. The static table
/// below belongs to the type, so it is shared by every instance and does not need an instance at
/// all.
/// </summary>
public class LNG_RUS : MonoBehaviour
{

    public static Dictionary<string, string> RUS_ = new Dictionary<string, string>()
    {
        { "k_this_language", "Русский" },
        { "k_garneno_PRO", "GarneNo PRO" },

        {"section_Commands","---------------" },
        {"k_menu", "Меню" },
        {"k_new_project", "Новый проект" },
        {"k_open_project", "Открыть проект" },
        {"k_saveas", "Сохранить проект как..." },
        {"k_help", "Помощь" },
        {"k_exit", "Выход" },

        {"section_Messages","---------------" },
        {"k_warning", "Внимание!" },
        {"k_folder", "Папка" },
        {"k_folders", "Папки" },
        {"k_new_folder", "Новая папка" },
        {"k_enter_folders_name", "Введите имя папки:" },
        {"k_to_select_folder", "Выбрать папку" },
        {"k_to_open_folder", "Открыть папку" },
        {"k_folder_exist", "Папка уже существует" },
        {"k_file_exist_overwrite", "Файл уже существует!\nПерезаписать файл?" },
        {"k_overwrite_file", "Переписать файл?" },
        {"k_file_saved", "Файл сохранен" },
        {"k_files_were_saved_in", "Файлы были сохранены в " },
        {"k_error", "Ошибка" },
        {"k_error_del_file", "Ошибка удаления файла " },
        {"k_error_del_folder", "Ошибка удаления папки " },
        {"k_error_on_save_file", "Ошибка сохранения в файл " },
        {"k_select_file_for_import", "Выберите файл для загрузки" },
        {"k_app_updated", "Приложение обновлено" },
        {"k_sheet_size_not_be_zero", "Размеры листа не могут быть равны нулю!" },
        {"k_empty_cell_exist", "Есть пустые ячейки!" },
        {"k_part_big_size", "Размеры деталей больше размеров листа!" },
        {"k_error_read_size", "Ошибка чтения размеров!" },
        {"k_too_big_size", "Слишком большой размер!" },
        {"k_size_not_be_zero", "Размер не может быть равен нулю!" },
        {"k_parts_added", "Были добавлены детали" },
        {"k_waiting", "Пожалуйста, подождите..." },


        {"k_print_utility", "Использовать внешнюю утилиту печати" },

        


        {"section_Actions","--------------------" },
        {"k_deleting", "Удаление" },
        {"k_delete?", "Удалить?" },
        {"k_delete", "Удалить" },
        {"k_ok", "ОК" },
        {"k_yes", "Да" },
        {"k_not", "Нет" },
        {"k_cancel", "Отмена" },
        {"k_create", "Создать" },
        {"k_open", "Открыть" },
        {"k_save", "Сохранить" },
        {"k_to_cut", "Раскроить" },
        {"k_export_pdf", "Сохранить в PDF" },
        {"k_open_pdf_file", "Открыть PDF файл" },
        {"k_add_to_project", "Добавить в проект" },
        {"k_change", "Изменить" },
        {"k_start", "Старт" },
        {"k_close", "Закрыть" },
        {"k_next", "Далее" },
        {"k_print", "Печать" },
        {"k_load_update", "Загрузить обновление" },
        {"k_skip_update", "Пропустить" },
        {"k_apply", "Применить" },
        {"k_import", "Импорт" },
        {"k_select_all", "Выбрать все" },
        {"k_upload", "Загрузить" },

        {"k_add", "Добавить" },
        {"k_add_row", "Добавить строку" },
        {"k_del_row", "Удалить строку" },


        {"section_Headers","----------------" },
        {"k_language", "Язык" },
        {"k_select_device", "Выбор устройства" },
        {"k_units", "Единицы измерения" },
        {"k_ustroistva", "Устройства" },
        {"k_file", "Файл" },
        {"k_parameters", "Параметры" },
        {"k_parts", "Детали" },
        {"k_snips", "Остатки" },
        {"k_snip", "Остаток" },
        {"k_cutting_rests", "Обрезки" },
        {"k_edging", "Кромки" },
        {"k_grooving", "Пазы" },
        {"k_edges_grooves", "Кромки и Пазы" },
        {"k_prefugovka", "Обработка" },
        {"k_overhangs", "Свесы" },
        {"k_overhangs_two_ends", "С двух сторон" },
        {"k_tip1", "Тип 1:" },
        {"k_tip2", "Тип 2:" },
        {"k_offset", "Отступ" },
        {"k_deep", "Глубина" },
        {"k_type", "Тип" },
        {"k_results", "Результаты" },
        {"k_editor", "Редактор" },
        {"k_cutting", "Резка" },


        {"k_rotate_screen", "Поворот экрана" },




        {"k_length", "Длина" },
        {"k_width", "Ширина" },
        {"k_rotate", "Поворот" },
        {"k_amount", "Кол-во" },
        {"k_name", "Наименование" },

        {"k_not_selected", "Не выбрано" },
        {"k_sheet", "Лист" },
        {"k_sheets", "Листы" },
        {"k_sheet_size", "Размер листа" },
        {"k_used", "Использовано" },
        {"k_cutted", "Размещено" },
        {"k_desktop", "Рабочий стол" },
        {"k_documents", "Документы" },
        {"k_downloads", "Загрузки" },
        {"k_devices", "Устройства" },
        {"k_order", "Заказ" },
        {"k_material", "Материал" },
        {"k_thickness", "Толщина" },
        {"k_date", "Дата" },
        {"k_ready_date", "Дата готовности" },
        {"k_information", "Информация" },



        {"k_saw_width", "Ширина реза" },
        {"k_offset_from_edge", "Отступ от края листа" },
        {"k_snip_cut_first", "Остатки резать первыми" },
        {"k_cut_method", "Метод раскроя" },

        {"k_po_dline", "По длине" },
        {"k_po_shirine", "По ширине" },
        {"k_optimalno", "Оптимально" },

        {"k_start_point", "Начальная точка" },

        {"k_m_kv", "м.кв." },
        {"k_ft_kv", "фт.кв." },
        {"k_m", "м." },
        {"k_ft", "фт." },
        {"k_mm", "мм" },

        {"k_millimeters", "Миллиметры" },
        {"k_santimeters", "Сантиметры" },
        {"k_decimal_inches", "Десятичные дюймы" },
        {"k_fractional_inches", "Дробные дюймы" },

        {"k_sizes_will_be_conv_to", "Размеры будут конвертированы в" },
        {"k_tochnost", "Точность до 1 мм." },

        {"k_xls_comments1", "Укажите столбцы:" },
        {"k_xls_comments2", "Выделите нужные строки в таблице" },
        {"k_open_txt_p100", "Загрузка данных из txt (PRO100)" },
        {"k_save_xls", "Сохранить в файл Excel (.xlsx)" },
        {"k_save_csv", "Сохранить как CSV (.csv)" },
        {"k_open_csv", "Загрузка данных из CSV (.csv)" },
        {"k_import_xls", "Загрузка из Excel файла (.xlsx/.xls)" },
        {"k_open_in_excel", "Открыть в Excel" },

        {"k_delimiter_csv", "Разделитель CSV" },
        {"k_import_as", "Импортировать как:" },
        {"k_upload_data_to_project", "Добавление данных в Проект" },



        {"k_d_o", "ДО" },
        {"k_d_o_dop_obr", "* ДО - доп. обработка. Используйте этот маркер, если эти детали, к примеру, требуется отложить." },


        {"k_obrezka", "Обрезка" },

        {"k_parts_on_sheet", "Детали на листе" },
        {"k_parts_list", "Список деталей" },
        {"k_cut_layouts", "Карты раскроя" },

        {"k_add_to_res", "Добавить в раскрой" },

        {"k_recalc_res", "Пересчитать раскрой" },

        {"k_cutting_results", "Результаты раскроя" },
        {"k_sheets_count", "Количество листов" },
        {"k_sheet_sq", "Площадь листа" },
        {"k_sheetS_sq", "Площадь листов" },
        {"k_used_snips_count", "Кол-во используемых остатков" },
        {"k_used_snips_sq", "Площадь используемых остатков" },
        {"k_cut_length", "Длина резов" },

        {"k_parts_count", "Количество деталей" },
        {"k_parts_sq", "Площадь деталей" },
        {"k_new_snips_sq", "Площадь новых остатков" },
        {"k_waste_sq", "Площадь отходов" },
        {"k_edges_length", "Длина кромки" },
        {"k_number_of_edges", "Количество сторон" },
        {"k_grooves_length", "Длина пазов" },

        { "k_parameters_changed", "Изменены Параметры раскроя" },
        { "k_partslist_changed", "Изменен Список деталей" },
        { "k_snipslist_changed", "Изменен Список обрезков" },
        { "k_notplased_parts_exist", "Есть не размещенные детали" },
        { "k_notplased_part", "Неразмещенные детали" },




        {"section_update", "--------------------" },
        {"k_update_available", "Новая версия GarneNo PRO доступна для загрузки." },
        {"k_currently_version", "Текущая установленная версия - " },
        {"k_new_version", "Новая версия - " },
        {"k_update_message", "Пожалуйста, обновите GarneNo до последней версии." },
        {"k_get_more", "Подробнее" },



        {"section_dev1","--------------------" },
        {"k_fast_cutting", "Быстрый раскрой" },
        {"k_available_on_all_platforms", "Доступно на всех популярных платформах" },
        {"k_cut_in_hands", "Раскрой под рукой.\nИнструмент - который всегда с Вами." },
        {"k_apps_versions", "Версии приложения" },
        {"k_welcome", "Добро пожаловать!" },
        {"k_smartphone", "Смартфон" },
        {"k_tab_pc_mac", "Планшет / PC / Mac" },
        {"k_country", "Страна" },
        {"k_thanks_for_choose", "Спасибо за Ваш выбор!\nНадеюсь, это приложение поможет в Вашей работе!" },

        {"k_from_dev1", "От разработчика" },
        {"k_from_dev2", "Привет!\nЕсли приложение Вам понравилось\n- поддержите разработчика -\nустановите GarneNo PRO." },
        {"k_from_dev3", "Если Вы нашли ошибку или неточность в переводе на ваш язык или Вы можете помочь перевести приложение на ваш или другие языки - пожалуйста, напишите мне:\n<color=blue> developer@mail.example </color>" },

        {"k_from_dev4", "Большое Спасибо всем, кто помог сделать это приложение!\nСпасибо всем, кто оставляет отзывы, кто делится идеями как сделать приложение лучше!\nСпасибо всем!" },
        {"k_from_dev5", "" },



        {"section_dev2","--------------------" },
        {"k_from_EU", "Отметьте, если Вы гражданин ЕС или Швейцарии." },

        {"k_use_iTunes", "Используйте iTunes для доступа к вашим файлам" },

        {"k_it_in_pro", "Функция доступна в полной версии" },




        {"section_other","--------------------" },
        {"k_sorting", "Сортировка" },
        {"k_sorting_lines", "Сортировка полос" },
        {"k_sorting_parts", "Сортировка деталей" },
        {"k_export_to_dxf", "Экспорт в DXF" },
        {"k_to_save_dxfs", "Сохранить в DXF" },
        {"k_layer", "Слой" },
        {"k_layer_s", "Слои" },
        {"k_by_axis_x", "Вдоль Оси X" },
        {"k_by_axis_y", "Вдоль Оси Y" },
        {"k_cutting_lines", "Линии резов" },
        {"k_cutting_direction", "Направление резов" },
        {"k_del_same_pathes", "Удалить наложение траекторий" },

        {"k_to_rotate", "Повернуть" },



        {"k_app_options", "Настройки приложения" },
        {"k_folder_projects_garneno", "Файлы проектов GarneNo [*.sct]" },
        {"k_folder_excel", "Файлы Excel и CSV [*.xlsx/xls, *.csv]" },
        {"k_folder_pdf", "Файлы PDF [*.pdf]" },
        {"k_folder_dxf", "Файлы DXF [*.dxf]" },
        {"k_folder_txt_100", "Файлы TXT (Экспорт из PRO100) [*.txt]" },

        {"k_reset_app", "Сброс настроек" },
        {"k_reset_app_confirm", "Сбросить настройки приложения" },
    };



    /// <summary>
    /// Unity calls Start once, before this component's first frame, and only when the component is
    /// attached to an active object. The table above is already built by the time the class is
    /// used, so nothing here is needed to prepare the text.
    /// </summary>
    void Start()
    {

    }


    /// <summary>
    /// Unity calls Update once per frame while the component is enabled. This method does nothing
    /// to the table, so the text stays the same from frame to frame unless other code changes the
    /// public dictionary.
    /// </summary>
    void Update()
    {

    }


}
