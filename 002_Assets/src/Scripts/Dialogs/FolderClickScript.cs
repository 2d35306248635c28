/*
 * Row for one folder in the file dialog. A single click reports the folder name, and a double
 * click reports the full path joined from the stored parent path and the name, both through
 * callbacks set by Init.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Строка папки в диалоге: клик - выбор (имя папки), двойной клик - войти (полный путь).
/// </summary>
public class FolderClickScript : MonoBehaviour, IPointerClickHandler
{
    public Text FolderNameText;

    private string _path;
    private string _folderName;
    private ActionCallBack _OneClick;
    private ActionCallBack _DoubleClick;
    private float lastClickTime = -1f;

    public void Init(string path, string folderName, ActionCallBack oneClick, ActionCallBack doubleClick)
    {
        _path = path;
        _folderName = folderName;
        FolderNameText.text = folderName;
        _OneClick = oneClick;
        _DoubleClick = doubleClick;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The first click of a double click fires the one-click callback too. Unlike file rows, no
        // selection colour is set.
        if (FileClickScript.IsDoubleClick(ref lastClickTime)) _DoubleClick?.Invoke(this, Path.Combine(_path, _folderName));
        else _OneClick?.Invoke(this, _folderName);
    }
}
