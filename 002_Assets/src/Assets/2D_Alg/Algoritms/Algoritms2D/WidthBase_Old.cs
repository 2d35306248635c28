using UnityEngine;

/// <summary>
/// Empty behaviour. Unity still invokes the declared Start and Update methods.
/// </summary>
public class WidthBase_Old : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
