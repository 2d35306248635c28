/*
 * The ".." row. A double click reports the parent of the stored path, and a single click calls the
 * one-click callback with null.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Строка "..": двойной клик - в родительскую папку.
/// </summary>
public class FolderUpClickScript : MonoBehaviour, IPointerClickHandler
{
    private string _path;
    private ActionCallBack _OneClick;
    private ActionCallBack _DoubleClick;
    private float lastClickTime = -1f;

    public void Init(string path, ActionCallBack oneClick, ActionCallBack doubleClick)
    {
        _path = path;
        _OneClick = oneClick;
        _DoubleClick = doubleClick;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The trailing separator is trimmed first, because GetParent of "C:\a\b\" returns "C:\a\b"
        // rather than "C:\a".
        if (FileClickScript.IsDoubleClick(ref lastClickTime)) _DoubleClick?.Invoke(this, Directory.GetParent(_path.TrimEnd(Path.DirectorySeparatorChar)).FullName);
        else _OneClick?.Invoke(this, null);
    }
}
