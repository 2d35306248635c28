/*
 * Button for one drive in the file dialog. Init stores the drive string and callback and shows the
 * name; a click passes this object and the drive string to the callback, and does nothing if no
 * callback was given.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Кнопка диска в диалоге: клик - открыть корень диска.
/// </summary>
public class DrivePrefabScript : MonoBehaviour, IPointerClickHandler
{
    public Text DriveNameText;

    private string _drive;
    private ActionCallBack _Click;

    public void Init(string drive, ActionCallBack click)
    {
        _drive = drive;
        DriveNameText.text = drive;
        _Click = click;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        _Click?.Invoke(this, _drive);
    }
}
