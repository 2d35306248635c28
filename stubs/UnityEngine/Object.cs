// Stand-in for the Unity engine (not Unity itself): only what the project's scripts use.
namespace UnityEngine
{
    public class Object { }
}
