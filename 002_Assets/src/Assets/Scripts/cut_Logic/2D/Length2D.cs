/*
 * Declares an empty class with a parameterless constructor and no state.
 */
using System.Net.Security;
using UnityEngine;

public class Length2D
{
    public Length2D()
    {

    }
}
