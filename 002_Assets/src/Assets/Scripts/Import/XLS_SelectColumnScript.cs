/*
 * Lets a column selector element report a change to the XlsImportScript above it in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class XLS_SelectColumnScript : MonoBehaviour
{
    public RectTransform Template_Snips;
    public Text ItemText_Snips;
    public Image ItemImage_Snips;

    XlsImportScript xlsImport;
    // Use this for initialization
    void Start()
    {
        xlsImport = gameObject.GetComponentInParent<XlsImportScript>();
    }

    public void ChangeValue() {
        // GetComponentInParent also checks this object itself; if no import script is found, the
        // change is ignored.
        if (gameObject.GetComponentInParent<XlsImportScript>()!=null) {
            gameObject.GetComponentInParent<XlsImportScript>().ChangeColumnValue(gameObject);
        }
    }
}
