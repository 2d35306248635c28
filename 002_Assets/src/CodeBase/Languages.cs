/*
 * Declares public static string-to-string dictionaries on a partial static class; no field gets an
 * initializer here, so each holds null until some code assigns it.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Languages {

	/// <summary>
	/// Being public and static, each field is one shared instance that any code can read or
	/// replace.
	/// </summary>
	public static Dictionary<string, string> RUS_;

	public static Dictionary<string, string> ENG_;

	public static Dictionary<string, string> POR_;

	public static Dictionary<string, string> SPN_;

	public static Dictionary<string, string> IZR_;

	public static Dictionary<string, string> GER_;

	public static Dictionary<string, string> TRK_;

	public static Dictionary<string, string> FRN_;

	public static Dictionary<string, string> CZH_;

	public static Dictionary<string, string> BLG_;

	public static Dictionary<string, string> HOL_;

	public static Dictionary<string, string> UZB_;

	public static Dictionary<string, string> UKR_;

	public static Dictionary<string, string> ARM_;

	public static Dictionary<string, string> POL_;

	public static Dictionary<string, string> ITL_;

	public static Dictionary<string, string> IRN_;

	/// <summary>
	/// Unlike the other fields, this name has no trailing underscore, so callers must use HNG
	/// exactly.
	/// </summary>
	public static Dictionary<string, string> HNG;

	public static Dictionary<string, string> SRB_;
}
