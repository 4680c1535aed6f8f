// Stand-in for the Unity engine's MeshRenderer.
namespace UnityEngine
{
    public sealed class MeshRenderer : Renderer
    {
    }
}
