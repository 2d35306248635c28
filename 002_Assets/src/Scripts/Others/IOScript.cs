/*
 * Handles project file input and output, folder listings for the file dialog, and settings kept in
 * PlayerPrefs. SaveFile writes GlobalParameters.order and readFile reads a project back, checking
 * the version line before parsing. The file-system methods catch exceptions and report failure by
 * a bool, null result or error text instead of throwing. Parameters and PDF_Setting are stored by
 * reflection as one PlayerPrefs string per public field, so SaveFields and ReadFields depend on
 * the same field names and the invariant culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Файлы проекта (.sct) и папки, настройки в PlayerPrefs.
/// Формат .sct: первая строка - тег версии Constants.V4, далее весь заказ в JSON.
/// </summary>
public class IOScript : MonoBehaviour
{
    // Поля параметров, которые не переносятся между запусками
    private static readonly string[] NotSavedFields = { "ActiveSheet", "ActiveEditSheet", "EditCutDirection" };

    /// <summary>
    /// Looked up on every access; it is null when the GameObject has no GlobalParameters.
    /// </summary>
    private GlobalParameters GP
    {
        get { return this.GetComponent<GlobalParameters>(); }
    }

    #region ================= PROJECT FILES =================
    public Order readFile(string path, out bool right, out string message)
    {
        right = false;
        Order order;
        try
        {
            using (StreamReader sr = new StreamReader(path))
            {
                // A file whose first line differs from the tag is rejected before any JSON
                // parsing. This includes an empty file, where ReadLine returns null.
                if (sr.ReadLine() != Constants.V4)
                {
                    message = "Not a GarneNo project file (no " + Constants.V4 + " line): " + path;
                    return null;
                }
                // Everything after the tag line is parsed as a single JSON document.
                order = JsonConvert.DeserializeObject<Order>(sr.ReadToEnd());
            }
        }
        catch (Exception e)
        {
            message = "Error on reading file " + path + ": " + e.Message;
            return null;
        }
        // JSON that yields no object, such as the literal null, is reported as an empty project.
        if (order == null)
        {
            message = "No project in file " + path;
            return null;
        }
        right = true;
        message = "";
        return order;
    }

    public bool SaveFile(string folder, string file)
    {
        try
        {
            // The tag and the JSON are separated by "\n", which ReadLine in readFile treats as a
            // line end. An existing file is overwritten.
            File.WriteAllText(Path.Combine(folder, file), Constants.V4 + "\n" + JsonConvert.SerializeObject(GP.order));
            return true;
        }
        catch (Exception e)
        {
            D("SaveFile error " + Path.Combine(folder, file) + "\n" + e.Message);
            return false;
        }
    }
    #endregion

    #region ================= FILES & FOLDERS =================
    public bool Check_is_File_Existed(string folder, string file)
    {
        return File.Exists(Path.Combine(folder, file));
    }

    public bool Check_is_Folder_Existed(string path, string name)
    {
        return Directory.Exists(Path.Combine(path, name));
    }

    public bool CreateFolder(string path, string name, out string newPath)
    {
        // newPath is set even when creation fails, so callers must check the return value.
        newPath = Path.Combine(path, name);
        try
        {
            // CreateDirectory also succeeds when the folder already exists.
            Directory.CreateDirectory(newPath);
            return true;
        }
        catch (Exception e)
        {
            D("CreateFolder error " + newPath + "\n" + e.Message);
            return false;
        }
    }

    public bool DeleteFile(string path, out string error)
    {
        error = "";
        try
        {
            File.Delete(path);
            return true;
        }
        catch (Exception e)
        {
            error = e.Message;
            return false;
        }
    }

    public bool DeleteFolder(string path, out string error)
    {
        error = "";
        try
        {
            // Recursive: the folder is deleted with all its contents.
            Directory.Delete(path, true);
            return true;
        }
        catch (Exception e)
        {
            error = e.Message;
            return false;
        }
    }

    public string[] Get_Drives()
    {
        // Null means failure, which is different from an empty array.
        try { return Directory.GetLogicalDrives(); }
        catch { return null; }
    }

    // Имена подпапок по алфавиту
    public string[] GetFolders(string path)
    {
        // Case-insensitive, so "b" sorts after "A".
        try { return new DirectoryInfo(path).GetDirectories().Select(d => d.Name).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray(); }
        catch { return null; }
    }

    // По дате (SORT_BY_DATE_*) или по имени (SORT_BY_NAME_*), по возрастанию: обратный порядок (..._DOWN) выводит вызывающий
    public FileInfo[] GetFiles(string path, string mask, int sorting)
    {
        try
        {
            FileInfo[] files = new DirectoryInfo(path).GetFiles(mask);
            // Both name constants sort ascending here. Every other sorting value, including the
            // date ones, falls through to sorting by last write time.
            if (sorting == Constants.SORT_BY_NAME_UP || sorting == Constants.SORT_BY_NAME_DOWN)
            {
                return files.OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase).ToArray();
            }
            return files.OrderBy(f => f.LastWriteTime).ToArray();
        }
        catch { return null; }
    }

    public string Get_Documents_Folder()
    {
        return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    }

    public string Get_Downloads_Folder()
    {
        // Downloads is built as the user profile plus "Downloads", since Environment.SpecialFolder
        // has no entry for it.
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
    }

    public string Get_DeskTop_Folder()
    {
        return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
    }
    #endregion

    #region ================= PLAYER PREFS =================
    public void ReadPrefs_GP_Settings(GlobalParameters gp)
    {
        // Each key that is missing falls back to the value gp already has, so its defaults survive
        // a first run.
        gp.FILE_SORTING = PlayerPrefs.GetInt("FILE_SORTING", gp.FILE_SORTING);
        gp.AutoSaving = PlayerPrefs.GetInt("AutoSaving", gp.AutoSaving ? 1 : 0) == 1;
        gp.KeyboardON = PlayerPrefs.GetInt("KeyboardON", gp.KeyboardON ? 1 : 0) == 1;
        string path = PlayerPrefs.GetString("Active_Project_Path", "");
        // A stored folder that no longer exists, including the empty default, leaves the current
        // project path in place.
        if (Directory.Exists(path)) gp.PATHES.Active_Project_Path = path;

        // Unlike the settings above, missing edging keys reset to off and "0" instead of keeping
        // gp's values.
        gp.Edging_1_Settings.PreMilling = PlayerPrefs.GetInt(Constants.K_Premiling_E1, 0) == 1;
        gp.Edging_1_Settings.PreMilling_value = PlayerPrefs.GetString(Constants.K_Premiling_E1_V, "0");
        gp.Edging_1_Settings.OverHang = PlayerPrefs.GetInt(Constants.K_Overhang_E1, 0) == 1;
        gp.Edging_1_Settings.OverHang_value = PlayerPrefs.GetString(Constants.K_Overhang_E1_V, "0");
        gp.Edging_1_Settings.OverHang_TwoEnds = PlayerPrefs.GetInt(Constants.K_Overhang_E1_DE, 0) == 1;
        gp.Edging_2_Settings.PreMilling = PlayerPrefs.GetInt(Constants.K_Premiling_E2, 0) == 1;
        gp.Edging_2_Settings.PreMilling_value = PlayerPrefs.GetString(Constants.K_Premiling_E2_V, "0");
        gp.Edging_2_Settings.OverHang = PlayerPrefs.GetInt(Constants.K_Overhang_E2, 0) == 1;
        gp.Edging_2_Settings.OverHang_value = PlayerPrefs.GetString(Constants.K_Overhang_E2_V, "0");
        gp.Edging_2_Settings.OverHang_TwoEnds = PlayerPrefs.GetInt(Constants.K_Overhang_E2_DE, 0) == 1;
    }

    /// <summary>
    /// Writes the same ten keys, five per edging, that ReadPrefs_GP_Settings reads.
    /// </summary>
    public void Save_Edgings_to_Prefs()
    {
        PlayerPrefs.SetInt(Constants.K_Premiling_E1, GP.Edging_1_Settings.PreMilling ? 1 : 0);
        PlayerPrefs.SetString(Constants.K_Premiling_E1_V, GP.Edging_1_Settings.PreMilling_value);
        PlayerPrefs.SetInt(Constants.K_Overhang_E1, GP.Edging_1_Settings.OverHang ? 1 : 0);
        PlayerPrefs.SetString(Constants.K_Overhang_E1_V, GP.Edging_1_Settings.OverHang_value);
        PlayerPrefs.SetInt(Constants.K_Overhang_E1_DE, GP.Edging_1_Settings.OverHang_TwoEnds ? 1 : 0);
        PlayerPrefs.SetInt(Constants.K_Premiling_E2, GP.Edging_2_Settings.PreMilling ? 1 : 0);
        PlayerPrefs.SetString(Constants.K_Premiling_E2_V, GP.Edging_2_Settings.PreMilling_value);
        PlayerPrefs.SetInt(Constants.K_Overhang_E2, GP.Edging_2_Settings.OverHang ? 1 : 0);
        PlayerPrefs.SetString(Constants.K_Overhang_E2_V, GP.Edging_2_Settings.OverHang_value);
        PlayerPrefs.SetInt(Constants.K_Overhang_E2_DE, GP.Edging_2_Settings.OverHang_TwoEnds ? 1 : 0);
    }

    public Parameters ReadPrefs_Order_Parameters()
    {
        Parameters parameters = new Parameters();
        // Fields with no stored key keep whatever value the new Parameters object starts with.
        ReadFields(parameters);
        return parameters;
    }

    // Параметры раскроя и общие настройки программы (язык, сортировка файлов, автосохранение, папка проектов)
    public void SavePrefSettings(Parameters parameters)
    {
        SaveFields(parameters);
        GlobalParameters gp = GP;
        // Without GlobalParameters, only the parameter fields are saved.
        if (gp == null) return;
        PlayerPrefs.SetString("LNG", gp.LNG);
        PlayerPrefs.SetInt("FILE_SORTING", gp.FILE_SORTING);
        PlayerPrefs.SetInt("AutoSaving", gp.AutoSaving ? 1 : 0);
        PlayerPrefs.SetInt("KeyboardON", gp.KeyboardON ? 1 : 0);
        PlayerPrefs.SetString("Active_Project_Path", gp.PATHES.Active_Project_Path);
    }

    public PDF_Setting ReadPrefs_PDF_Settings()
    {
        PDF_Setting pdf = new PDF_Setting();
        ReadFields(pdf);
        return pdf;
    }

    public void SavePDFSetting(PDF_Setting pdf)
    {
        SaveFields(pdf);
    }

    // Ключ PlayerPrefs - имя поля, значение строкой
    private void SaveFields(object o)
    {
        // Only public fields are stored, under their bare names, so fields with the same name in
        // different settings classes share one key.
        foreach (FieldInfo f in o.GetType().GetFields())
        {
            if (NotSavedFields.Contains(f.Name)) continue;
            // The invariant culture keeps 1.5 as "1.5" on any system locale, matching ReadFields.
            // Bools are stored as "True" or "False" and enums by name.
            PlayerPrefs.SetString(f.Name, Convert.ToString(f.GetValue(o), CultureInfo.InvariantCulture));
        }
    }

    private void ReadFields(object o)
    {
        foreach (FieldInfo f in o.GetType().GetFields())
        {
            if (NotSavedFields.Contains(f.Name) || !PlayerPrefs.HasKey(f.Name)) continue;
            string value = PlayerPrefs.GetString(f.Name, "");
            try
            {
                // Enums are parsed back by name; other types go through ChangeType with the
                // invariant culture, so "True" becomes true.
                f.SetValue(o, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, value) : Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture));
            }
            catch
            {
                // A value that cannot be converted is logged, and the field keeps its previous
                // value.
                D("PlayerPrefs: wrong value of " + f.Name + ": " + value);
            }
        }
    }
    #endregion

    void D(string str)
    {
        DebSK.D(str);
    }
}
