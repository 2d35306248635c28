/*
 * Logs a message with a newline and short time prefix to the Debug_Window component when one is
 * found, to a static history string and to the Unity console.
 */
using System;
using UnityEngine;

public static class DebSK
{
	static private DebugWindowScript dws = null;
	static private  DebugWindowScript DWS
	{
		get
		{
			if (dws == null)
			{
				GameObject go = GameObject.Find("Debug_Window");
				if (go != null)
				{
					dws = go.GetComponent<DebugWindowScript>();
				}
			}

			return dws;
		}
		set
		{
			dws = value;
		}
	}

	public static string debug_string = "";

	public static void D(string str)
	{
		str = "\n" + DateTime.Now.ToShortTimeString() + ": " + str;
		if (DWS != null)
		{
			DWS.AddDebugString(str);
		}
		debug_string += str;
		Debug.Log(str);
	}
}
