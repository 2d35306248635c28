/*
 * Holds flag sprites assigned in the Unity Inspector so other scripts can fetch them from one
 * component; it has no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SpritesLib : MonoBehaviour {

    /// <summary>
    /// Shows a "Flags" caption above these fields in the Inspector.
    /// </summary>
    [Header("Flags")]
    public Sprite Rus_Sprite;
    public Sprite Eng_Sprite;
    public Sprite Por_Sprite;
    public Sprite Spn_Sprite;
    public Sprite Frn_Sprite;
    public Sprite Ger_Sprite;
    public Sprite Hol_Sprite;
    public Sprite Czh_Sprite;
    public Sprite Blg_Sprite;
    public Sprite Trk_Sprite;
    public Sprite Izr_Sprite;
    public Sprite Uzb_Sprite;
    public Sprite Ukr_Sprite;
    public Sprite Arm_Sprite;
    public Sprite Pol_Sprite;
    public Sprite Itl_Sprite;
    public Sprite Irn_Sprite;
    public Sprite Hng_Sprite;
    public Sprite Srb_Sprite;
}
