/*
 * Spreadsheet cell component that passes clicks and pointer drags to a shared WindowsManager on
 * the "GI" object. A click reports this cell's name as the selection. Starting a drag clears
 * earlier selections and records this cell as the drag's start and end. Entering another cell
 * mid-drag moves the end there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class XLSEditCell : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private WindowsManager WM;
    private Vector2 StartDragPos;
    private void Start() {
        WM = GameObject.Find("GI").GetComponent<WindowsManager>();
    }

    public void OnClick() {
        Debug.Log("XlsClick " + this.gameObject.name);
        // Re-fetch the manager in case a click arrives before Start has run; the pointer handlers
        // do not re-check.
        if (this.WM == null) {
            this.WM = GameObject.Find("GI").GetComponent<WindowsManager>();
        }
        this.WM.OnSelected(this.gameObject.name);
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) {
        if (this.WM.XLS_DragON) {
            // The name must read prefix_row_col. For "Cell_3_7", num is 5 and num2 is 7, so the
            // row is Substring(5, 1) = "3" and the column is "7".
            int num = this.gameObject.name.IndexOf('_') + 1;
            int num2 = this.gameObject.name.LastIndexOf('_') + 1;
            this.WM.EndRow_xlsDrag = int.Parse(this.gameObject.name.Substring(num, num2 - num - 1));
            this.WM.EndCol_xlsDrag = int.Parse(this.gameObject.name.Substring(num2));
        }
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData) {
        return;       
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData data) {
        if (this.WM.XLS_Select) {
            base.GetComponentInParent<XlsImportScript>().OffSelectedCells();
        }
        this.StartDragPos = data.position;
        // A pending key-driven drag is converted into select mode.
        if (this.WM.XLS_KeyDragON) {
            this.WM.XLS_KeyDragON = false;
            this.WM.XLS_Select = true;
        }
        this.WM.XLS_DragON = true;
        this.gameObject.GetComponentInParent<XlsImportScript>().OffSelectedCells();
        this.WM.OffSelected();
        int num = this.gameObject.name.IndexOf('_') + 1;
        int num2 = this.gameObject.name.LastIndexOf('_') + 1;
        this.WM.StartRow_xlsDrag = int.Parse(this.gameObject.name.Substring(num, num2 - num - 1));
        this.WM.StartCol_xlsDrag = int.Parse(this.gameObject.name.Substring(num2));
        // The end and previous end start at the start cell, so a drag that never enters another
        // cell covers only that cell.
        this.WM.EndRow_xlsDrag = this.WM.StartRow_xlsDrag;
        this.WM.EndCol_xlsDrag = this.WM.StartCol_xlsDrag;
        this.WM.oldEndRow_xlsDrag = this.WM.StartRow_xlsDrag;
        this.WM.oldEndCol_xlsDrag = this.WM.StartCol_xlsDrag;
        // 담당 컬럼 배경색으로 변경
        Image get_images = this.gameObject.transform.parent.GetComponent<Image>();
        get_images.color = this.WM.hColor;
    }

    void IDragHandler.OnDrag(PointerEventData data) {
        return;
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData) {
        return;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
