/*
 * UI panel showing log text: on enable it replaces its text with DebSK's full history, and later
 * lines are appended with a time prefix.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DebugWindowScript : MonoBehaviour
{
    public Text DebugText;

    public void SaveLogToFile()
    {

    }
    public void AddDebugString(string str)
    {
        DebugText.text += "\n" + DateTime.Now.ToShortTimeString() + ": " + str;
    }
    public void CloseDebugWindow()
    {
        gameObject.SetActive(false);
    }
    private void OnEnable()
    {
        DebugText.text = DebSK.debug_string;
    }
}
