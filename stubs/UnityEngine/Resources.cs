// Engine stand-in: UnityEngine.Resources (prefabs the start registered, else files from the Resources folder beside the program: text, or a blank texture for a .png) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] _bytes;

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public string text
        {
            get
            {
                string s = System.Text.Encoding.UTF8.GetString(_bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    public static class Resources
    {
        static readonly Dictionary<string, TextAsset> loaded = new Dictionary<string, TextAsset>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        static Object Load(string path, Type systemTypeInstance)
        {
            GameObject prefab = EngineHost.Prefab(path);
            if (prefab != null)
            {
                if (systemTypeInstance.IsInstanceOfType(prefab)) return prefab;
                if (typeof(Component).IsAssignableFrom(systemTypeInstance)) return prefab.GetComponent(systemTypeInstance);
                return null;
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) && FindFile(path) is string image && image.EndsWith(".png"))
                return new Texture2D(1, 1) { name = Path.GetFileName(path) };   // the art is a blank placeholder
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            TextAsset asset;
            if (loaded.TryGetValue(path, out asset) && asset) return asset;
            string file = FindFile(path);
            if (file == null) return null;
            // Any file whose name matches, such as a .png or a .wav, is returned here as a
            // TextAsset of its raw bytes; Unity imports such files as other asset types, so asking
            // it for a TextAsset gives null.
            asset = new TextAsset(File.ReadAllBytes(file));
            asset.name = Path.GetFileName(path);
            loaded[path] = asset;
            return asset;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string fileName = Path.GetFileName(full);
            foreach (string f in Directory.GetFiles(dir, fileName + ".*"))
            {
                if (f.EndsWith(".meta")) continue;
                if (Path.GetFileNameWithoutExtension(f) == fileName) return f;
            }
            return null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var pair in new List<KeyValuePair<string, TextAsset>>(loaded))
            {
                if (ReferenceEquals(pair.Value, assetToUnload)) loaded.Remove(pair.Key);
            }
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here and the cache of loaded text is kept, while Unity frees the
            // assets that nothing references any more.
            return new AsyncOperation();
        }

        internal static void Reset()
        {
            loaded.Clear();
        }
    }
}
