using UnityEngine;

/// <summary>
/// Ячейка-текст таблицы: выбрать для ввода (WindowsManager.OnSelected по имени объекта), её строка - активная.
/// </summary>
public class EditTextSelect : MonoBehaviour
{
    public void OnClick()
    {
        WindowsManager WM = GameObject.Find("GI").GetComponent<WindowsManager>();
        WM.OnSelected(gameObject.name);
        int c = gameObject.name.IndexOfAny("0123456789".ToCharArray());
        if (c > 0 && WM.ActiveWindow == 3)
            gameObject.GetComponentInParent<PartsWindowScript>().HighLightRow(int.Parse(gameObject.name.Substring(c)));
        if (c > 0 && WM.ActiveWindow == 4)
            gameObject.GetComponentInParent<SnipsWindowScript>().HighLightRow(int.Parse(gameObject.name.Substring(c)));
    }
}
