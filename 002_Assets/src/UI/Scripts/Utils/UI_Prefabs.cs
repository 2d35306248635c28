/*
 * Holds inspector-assigned window prefabs, grouped under headers for first run, base menu,
 * parameters, parts, remnants, processing, results, editor, and warnings and confirms. The fields
 * are private and serialized, and the class itself contains no logic.
 */
using UnityEngine;

public class UI_Prefabs : MonoBehaviour
{
	#region Windows

	/// <summary>
	/// This header and the First Run and Update header below both attach to the First_Run_Window
	/// field, so the inspector draws them one above the other.
	/// </summary>
	[Header("Windows / MAC OS PREFABS")]

	#region FirstRun & Update Window

	[Header("First Run and Update")]
	[SerializeField]
	private GameObject First_Run_Window;

	[SerializeField]
	private GameObject Update_Window;
	#endregion

	#region BaseMenu Prefabs

	[Header("Base Menu")]
	[SerializeField]
	private GameObject BaseMenu;

	[SerializeField]
	private GameObject FileDialog;

	[SerializeField]
	private GameObject Excel_Loading_Window;

	[SerializeField]
	private GameObject Printing_Window;

	[SerializeField]
	private GameObject PDF_Exporting_Window;

	[SerializeField]
	private GameObject Units_Window;

	[SerializeField]
	private GameObject Languages_Window;

	#endregion

	#region Parameters Window prefabs

	[Header("Parameters")]
	[SerializeField]
	private GameObject Parameters_Window;

	[SerializeField]
	private GameObject Parameters_Standart_Sheets_Window;
	#endregion

	#region Parts Window prefabs

	[Header("Parts")]
	[SerializeField]
	private GameObject Parts_Window;

	[SerializeField]
	private GameObject Parts_Small_Parameters_Window;
	#endregion

	#region Remnants Window prefabs

	/// <summary>
	/// The Remnants and Processing groups use an empty header text, so their sections get no title
	/// in the inspector.
	/// </summary>
	[Header("")]
	[SerializeField]
	private GameObject Remnants_Window;
	#endregion

	#region Processing Window prefabs

	[Header("")]
	[SerializeField]
	private GameObject Processing_Window;

	#endregion

	#region Results Window prefabs

	[Header("Results")]
	[SerializeField]
	private GameObject Results_Window;

	[SerializeField]
	private GameObject Results_Start_Cutting_Window;

	[SerializeField]
	private GameObject Results_Cutting_Processing_Window;

	#endregion

	#region Editor Window prefabs

	[Header("Editor")]
	[SerializeField]
	private GameObject Editor_Window;

	[SerializeField]
	private GameObject Editor_Choose_Remnant;

	#endregion

	#region Warning & Confirm prefabs

	[Header("Warning & Confirms")]
	[SerializeField]
	private GameObject Confirm_Window;

	[SerializeField]
	private GameObject Warning_Window;

	#endregion
	#endregion

	// Start is called before the first frame update
	void Start()
    {
        
    }

   
}
