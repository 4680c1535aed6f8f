// Stand-in for the Unity engine's Mesh (only held, never drawn).
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
    }
}
