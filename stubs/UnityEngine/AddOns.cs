// Stand-in for the Unity add-ons SFB, cakeslice, DoozyUI and UnityWindowsInput (not those libraries): the scripts only name their namespaces.
// A namespace exists in an assembly only with a type in it: each gets an empty internal one.
namespace SFB { internal static class Namespace { } }
namespace cakeslice { internal static class Namespace { } }
namespace UnityEngine.DoozyUI { internal static class Namespace { } }
namespace UnityWindowsInput { internal static class Namespace { } }
