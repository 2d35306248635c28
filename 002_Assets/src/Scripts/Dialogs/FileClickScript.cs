/*
 * Row for one file in the file dialog. Init fills name, date and icon and stores two callbacks.
 * Each click calls one of them with the displayed file name and marks the row selected.
 * Double-click timing lives in the static IsDoubleClick, which folder rows share.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Строка файла в диалоге: клик - выбор, двойной клик (Constants.DOUBLECLICK_DELAY) - открыть.
/// </summary>
public class FileClickScript : MonoBehaviour, IPointerClickHandler
{
    public Text FileNameText;
    public Text DateText;
    public Image Icon;
    public Image Background;
    public Color SelectedColor = new Color32(100, 150, 225, 255);

    private string _path;
    private ActionCallBack _OneClick;
    private ActionCallBack _DoubleClick;
    private float lastClickTime = -1f;

    private bool _selected;
    public bool Selected
    {
        get { return _selected; }
        set
        {
            _selected = value;
            // Deselecting always sets white, whatever the background colour was before.
            Background.color = value ? SelectedColor : Color.white;
        }
    }

    public void Init(string path, string fileName, string date, Sprite icon, ActionCallBack oneClick, ActionCallBack doubleClick)
    {
        _path = path;
        FileNameText.text = fileName;
        DateText.text = date;
        Icon.sprite = icon;
        _OneClick = oneClick;
        _DoubleClick = doubleClick;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The first click of a double click has already fired the one-click callback.
        if (IsDoubleClick(ref lastClickTime)) _DoubleClick?.Invoke(this, FileNameText.text);
        else _OneClick?.Invoke(this, FileNameText.text);
        Selected = true;
    }

    // A click within Constants.DOUBLECLICK_DELAY of the one before is a double click (the next click starts anew).
    internal static bool IsDoubleClick(ref float lastClickTime)
    {
        // For example, if DOUBLECLICK_DELAY were 0.3, clicks at 1.0, 1.2 and 1.4 s would give
        // single, double, single, because a double resets lastClickTime to -1.
        bool isDouble = lastClickTime >= 0 && Time.time - lastClickTime < Constants.DOUBLECLICK_DELAY;
        lastClickTime = isDouble ? -1f : Time.time;
        return isDouble;
    }
}
