/*
 * Holds country flag sprites set in the Unity inspector, one named private field per language plus
 * a public flags array; the class contains no logic of its own.
 */
using UnityEngine;

public class CountryFlags : MonoBehaviour
{
    [SerializeField]
    private Sprite Russian;

    [SerializeField]
    private Sprite English;

    [SerializeField]
    private Sprite Portugas;

    [SerializeField]
    private Sprite Spanish;

    [SerializeField]
    private Sprite French;

    [SerializeField]
    private Sprite German;

    [SerializeField]
    private Sprite Netherlands;

    [SerializeField]
    private Sprite Czech;

    [SerializeField]
    private Sprite Bulgarian;

    [SerializeField]
    private Sprite Turkey;

    [SerializeField]
    private Sprite Izrael;

    [SerializeField]
    private Sprite Uzbekistan;

    [SerializeField]
    private Sprite Ukraine;

    [SerializeField]
    private Sprite Armenian;

    [SerializeField]
    private Sprite Polish;

    [SerializeField]
    private Sprite Italian;

    [SerializeField]
    private Sprite Iranian;

    [SerializeField]
    private Sprite Hungarian;

    /// <summary>
    /// The only publicly reachable sprites. The class does not fill it from the named fields, so
    /// its order and contents come from the inspector.
    /// </summary>
    public Sprite[] flags;
}
