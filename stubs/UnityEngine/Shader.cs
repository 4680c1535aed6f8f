// Stand-in for the Unity engine's Shader: a named handle; nothing is compiled or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        private Shader() { }

        /// <summary>The shader of that name (one object per name); null for an empty name.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            if (!s_shaders.TryGetValue(name, out Shader s) || s._destroyed)
            {
                s = new Shader();
                s.name = name;
                s_shaders[name] = s;
            }
            return s;
        }
    }
}
