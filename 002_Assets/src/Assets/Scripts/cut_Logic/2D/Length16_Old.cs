using UnityEngine;


using Debug = UnityEngine.Debug;

/// <summary>
/// Start and Update have no body, so the component does nothing.
/// </summary>
public class Length16_Old : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
