using UnityEngine;
using UnityEngine.UI;

public class GroupEdgeScript : MonoBehaviour
{

    public Toggle para;
    Toggle its;

    // Start is called before the first frame update
    void Start()
    {
        its = gameObject.GetComponent<Toggle>();   
        
    }

    /// <summary>
    /// Forces this toggle off while its partner is on. The partner itself is never changed.
    /// </summary>
    public void _OnClick()
    {
        if(para.isOn)
        {
            its.isOn = false;
        }
    }
}
