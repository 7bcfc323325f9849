// Stand-in for the Unity engine: Resources, reading text assets from the game's Resources folder beside the build.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        // The folder that holds src/Resources as copied to the build output.
        public static string RootPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        static string FindFile(string path)
        {
            string full = Path.Combine(RootPath, path.Replace('\\', '/'));
            string folder = FindFolder(Path.GetDirectoryName(full));
            if (folder == null)
            {
                return null;
            }
            string fileName = Path.GetFileName(full);
            return Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == fileName);
        }

        // Resources paths are not case-sensitive in Unity: a folder is matched ignoring case.
        static string FindFolder(string folder)
        {
            if (Directory.Exists(folder) || folder.Length <= RootPath.Length)
            {
                return Directory.Exists(folder) ? folder : null;
            }
            string parent = FindFolder(Path.GetDirectoryName(folder));
            return parent == null ? null : Directory.GetDirectories(parent).FirstOrDefault(d => string.Equals(Path.GetFileName(d), Path.GetFileName(folder), StringComparison.OrdinalIgnoreCase));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        // Text assets are read from disk; art and prefabs are not shipped, so they load as null (logged).
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path);
            if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            Debug.LogWarning("Resources.Load: no " + systemTypeInstance.Name + " at " + path);
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = Path.Combine(RootPath, path);
            if (!Directory.Exists(folder) || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                return new Object[0];
            }
            // Unity's LoadAll also takes assets in subfolders; here only files directly in the
            // folder are read, and the folder name must match case.
            return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (Object)new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            // The operation is already done when it is returned here; in Unity it finishes over
            // later frames.
            operation.Complete();
            return operation;
        }

        /// <summary>
        /// Does nothing here; Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text
        {
            get
            {
                string value = Encoding.UTF8.GetString(data);
                return value.Length > 0 && value[0] == '\uFEFF' ? value.Substring(1) : value;
            }
        }

        public byte[] bytes
        {
            get { return data; }
        }
    }
}
