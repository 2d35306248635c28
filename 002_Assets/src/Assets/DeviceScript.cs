/*
 * Lets the user choose between smartphone and tablet: Start reflects GP.Device on the toggles and
 * loads localized captions, Click writes the chosen toggle back to GP.Device, and OKClick asks the
 * WindowsManager to show window 1.
 */
using UnityEngine;
using UnityEngine.DoozyUI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DeviceScript : MonoBehaviour {

	[SerializeField]
	private Text Header, Smart, Tab, OKButton;

	[SerializeField]
	private Toggle SmartToggle, TabToggle;

	GlobalParameters GP;

	// Use this for initialization
	void Start () {
		gameObject.name = "DeviceWindow";
		GP = GameObject.Find("GI").GetComponent<GlobalParameters>();
		switch(GP.Device){
			case DeviceType.Smartphone:
			SmartToggle.isOn = true;
			break;
			case DeviceType.Tablet:
				TabToggle.isOn = true;
				break;
		}
		Localization();
	}

	void Localization(){
		string _t;
		GP.Lng_.TryGetValue("k_select_device", out _t);
		Header.text = _t;

		GP.Lng_.TryGetValue("k_smartphone", out _t);
		Smart.text = _t;
		GP.Lng_.TryGetValue("k_tab_pc_mac", out _t);
		Tab.text = _t;
		GP.Lng_.TryGetValue("k_ok", out _t);
		OKButton.text = _t;
	}

	/// <summary>
	/// Toggle handler; if neither toggle is on, GP.Device keeps its previous value.
	/// </summary>
	public void Click(){
		if(SmartToggle.isOn) {
			GP.Device = DeviceType.Smartphone;
		}else if(TabToggle.isOn) {
			GP.Device = DeviceType.Tablet;
		}
	}

	public void OKClick() {
		GameObject.Find("GI").GetComponent<WindowsManager>().ShowWindow(1);
	}
}
