/*
 * Keeps the Length and Width text fields and a helper that finds the first ASCII digit in a
 * string.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChangeValuesScript : MonoBehaviour
{
    [SerializeField]
    Text Length;
    [SerializeField]
    Text Width;

    public void OnClick()
    {
    }

    /// <summary>
    /// Returns the first digit's index, for example 2 for "ab3c", or -1 if there is none.
    /// </summary>
    int GetCharIndex(string name)
    {
        int charindex = -1;

        for (int i = 0; i < name.Length; i++)
        {
            if (name[i] >= '0' && name[i] <= '9')
            {
                charindex = i;
                i = name.Length;
            }
            else
            {
                charindex = -1;
            }
        }

        return charindex;
    }
}
