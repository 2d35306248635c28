using UnityEngine;

// Строка таблицы окна импорта XLS (XlsImportScript_2): контейнер строк, позиция и номер строки
public class XlsRowScript : MonoBehaviour
{
    public RectTransform container;
    public float height = 26;
    public float pos;
    public GameObject RNum;
}
