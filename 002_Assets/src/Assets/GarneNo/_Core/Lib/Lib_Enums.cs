/*
 * Declares an empty class with no members in this namespace.
 */
namespace GarneNo.Core.Lib
{
    public class Lib_Enums
    {
    }
}
