/*
 * Size check result, numbered like SIZE_ERRORS; the last member is SIZE_IS_TOO_BIG.
 */
namespace GarneNo.Core.Lib
{
    public enum SIZE_STATE
    {
        INVALID_SIZE = 0,
        SIZE_IS_EMPTY_OR_NULL = 1,
        SIZE_OK = 2,
        SIZE_IS_TOO_BIG = 3
    }
}
