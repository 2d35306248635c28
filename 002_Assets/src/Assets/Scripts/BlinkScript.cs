/*
 * Makes a UI Image blink while selected, swapping its colour between wh and bl every half second
 * of physics time, and puts back wh once selection ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkScript : MonoBehaviour
{
    public bool selected = false;

    

    float t = 0;

    public Color bl;
    public Color wh;

    void FixedUpdate()
    {
       
        if (selected)
        {
            t += Time.deltaTime;
            if (t > 0.5f)
            {
                // A colour that matches neither field becomes wh on the first toggle.
                if (gameObject.GetComponent<Image>().color == wh)
                    gameObject.GetComponent<Image>().color = bl;
                else
                {
                    gameObject.GetComponent<Image>().color = wh;
                }

                t = 0;
            }
        }
        else if(gameObject.GetComponent<Image>().color == bl)
        {
            gameObject.GetComponent<Image>().color = wh;
        }
    }
}
