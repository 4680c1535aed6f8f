// Stand-in for the Unity engine's Resources and TextAsset: Load(path) reads the file under the
// project's Resources/ folder with that path and any extension (.json/.txt → TextAsset, .prefab →
// a GameObject built from its description, .png → Texture2D or Sprite, .wav → AudioClip);
// missing → null. The folder is $GAME_RESOURCES_DIR, else the nearest Resources/ above the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string _text;
        public TextAsset(string text) { _text = text; }
        public string text { get { return _text; } }
    }

    public static class Resources
    {
        private static string s_root;
        private static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();

        public static string rootPath
        {
            get
            {
                if (s_root == null)
                {
                    s_root = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
                    foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                    {
                        for (DirectoryInfo d = new DirectoryInfo(start); string.IsNullOrEmpty(s_root) && d != null; d = d.Parent)
                            if (Directory.Exists(Path.Combine(d.FullName, "Resources", "Json")))
                                s_root = Path.Combine(d.FullName, "Resources");
                    }
                }
                return s_root;
            }
        }

        internal static void ClearCache() { s_cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path) || rootPath == null)
                return null;
            if (s_cache.TryGetValue((path, type), out Object cached) && cached != null)
                return cached;
            string dir = Path.Combine(rootPath, Path.GetDirectoryName(path) ?? string.Empty);
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            if (file == null)
                return null;
            string name = Path.GetFileName(path);
            Object asset = null;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
            case ".json":
            case ".txt":
            case ".bytes":
                asset = new TextAsset(File.ReadAllText(file));
                break;
            case ".prefab":
                asset = PrefabBuilder.BuildTemplate(File.ReadAllText(file), name);
                break;
            case ".png":
            case ".jpg":
                // Images are not decoded. Each loads as a 1x1 texture, or as a sprite over that
                // one pixel; Unity gives the file's full size.
                Texture2D tex = new Texture2D(1, 1);
                tex.name = name;
                if (type == typeof(Sprite))
                {
                    asset = Sprite.Create(tex, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                    asset.name = name;
                }
                else
                {
                    asset = tex;
                }
                break;
            case ".wav":
            case ".ogg":
                asset = AudioClip.Create(name, WavLength(file));
                break;
            }
            if (asset == null || !type.IsInstanceOfType(asset))
                return null;
            asset.name = name;
            s_cache[(path, type)] = asset;
            return asset;
        }

        private static float WavLength(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            if (b.Length >= 44 && b[0] == 'R' && b[8] == 'W')
            {
                int byteRate = BitConverter.ToInt32(b, 28);
                int dataSize = BitConverter.ToInt32(b, 40);
                if (byteRate > 0)
                    return (float)dataSize / byteRate;
            }
            return 1f;
        }
    }
}
