using UnityEngine;

/// <summary>
/// Ячейка-текст таблицы: выбрать для ввода (WindowsManager.OnSelected по имени объекта).
/// </summary>
public class EditTextSelect : MonoBehaviour
{
    public void OnClick()
    {
        GameObject.Find("GI").GetComponent<WindowsManager>().OnSelected(gameObject.name);
    }
}
