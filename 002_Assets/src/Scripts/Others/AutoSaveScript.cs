/*
 * Saves the current order through IOScript into the project folder under the project name. When
 * the project has no name, it saves to a fixed file in persistentDataPath instead. The last
 * successful location goes to PlayerPrefs, and LoadAutoSave reads that same file back.
 * GlobalParameters and IOScript are fetched from this GameObject on every access.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Автосохранение: проект в свой файл, а пока у него нет имени - в файл автосохранения в persistentDataPath.
/// Где лежит последнее сохранение, помнят PlayerPrefs (AUTOSAVE_PATH, AUTOSAVE_FILE).
/// </summary>
public class AutoSaveScript : MonoBehaviour
{
    private GlobalParameters GP
    {
        get { return this.GetComponent<GlobalParameters>(); }
    }

    private IOScript IO
    {
        get { return this.GetComponent<IOScript>(); }
    }

    // auto = false: сохранение по команде, с сообщением в строке статуса
    public bool Save(bool auto)
    {
        // With no order there is nothing to save. Automatic saves also stop when AutoSaving is
        // off, while a command save ignores that flag.
        if (GP.order == null || (auto && !GP.AutoSaving)) return false;

        string folder = GP.PATHES.Active_Project_Path;
        string file = GP.Project_Name;
        if (string.IsNullOrEmpty(file))
        {
            folder = Application.persistentDataPath;
            file = Constants.AUTOSAVE_AND_LOAD_FILENAME;
        }

        bool result = IO.SaveFile(folder, file);
        if (result)
        {
            // Only a successful save moves the remembered location, so after a failed save
            // LoadAutoSave still points at the previous file.
            PlayerPrefs.SetString("AUTOSAVE_PATH", folder);
            PlayerPrefs.SetString("AUTOSAVE_FILE", file);
        }
        if (!auto)
        {
            ShowMessage(LNG.GetPhrase(result ? "k_file_saved" : "k_error_on_save_file", GP.LNG) + " " + file);
        }
        return result;
    }

    public Order LoadAutoSave(out string path, out string file, out bool result, out string name)
    {
        // If nothing was ever saved, the defaults point at the unnamed autosave file.
        path = PlayerPrefs.GetString("AUTOSAVE_PATH", Application.persistentDataPath);
        file = PlayerPrefs.GetString("AUTOSAVE_FILE", Constants.AUTOSAVE_AND_LOAD_FILENAME);
        name = Path.Combine(path, file);

        string message;
        Order order = IO.readFile(name, out result, out message);
        // A failure is only logged, so callers must check result or the null order.
        if (!result) DebSK.D("LoadAutoSave: " + message);
        return order;
    }

    public void ShowMessage(string text)
    {
        GameObject statusString = GameObject.Find("StatusString");
        if (statusString != null)
        {
            statusString.GetComponent<Text>().text = text;
        }
    }
}
