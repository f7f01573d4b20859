// Stand-in for the Unity engine: the namespace UnityEngine.UI, which ControlObject names in a using directive and
// whose types it does not use. A namespace from a referenced assembly is seen only through a type in it.
namespace UnityEngine.UI
{
    public static class NamespaceMarker { }
}
