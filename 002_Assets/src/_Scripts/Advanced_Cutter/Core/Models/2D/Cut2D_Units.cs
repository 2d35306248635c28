/*
 * Declares a Unity MonoBehaviour in OldModel whose Start and Update hooks contain no statements.
 */
using UnityEngine;

namespace OldModel
{
    public class Cut2D_Units : MonoBehaviour
    {
        void Start()
        {
        }
        void Update()
        {
        }
    }
}
