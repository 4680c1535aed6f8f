// Stand-in for the Unity engine's Material: keeps its shader, draws nothing.
namespace UnityEngine
{
    public class Material : Object
    {
        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : string.Empty;
        }

        public Shader shader { get; set; }

        /// <summary>Readies the pass for GL drawing: true for the one pass a shader has here.</summary>
        public bool SetPass(int pass) { return pass == 0 && shader != null; }
    }
}
