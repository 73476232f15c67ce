// Stand-in for Unity's asset database (Unity is not available here): a content folder where a label is a sub-folder and
// a key is a file name without extension; TextAssets come from files, art types are blank placeholders named after the
// key, GameObjects (prefabs) exist only if registered; scenes may have a registered builder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class StandInContent
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), Object> s_Placeholders = new Dictionary<(Type, string), Object>();

        /// <summary>Env UNITY_CONTENT_PATH, else Assets/ beside the program.</summary>
        public static string Root
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_CONTENT_PATH");
                return string.IsNullOrEmpty(env) ? Path.Combine(AppContext.BaseDirectory, "Assets") : env;
            }
        }

        /// <summary>Makes an asset (e.g. a prefab built in code) loadable by key.</summary>
        public static void Register(string key, Object asset)
        {
            s_Assets[key] = asset;
        }

        /// <summary>Code that builds a scene's objects when the scene key is loaded.</summary>
        public static void RegisterScene(string key, Action build)
        {
            s_Scenes[key] = build;
        }

        /// <summary>The file for a key: a path relative to Root without extension, or a bare file name searched for below Root; null if none.</summary>
        public static string FindFile(string key)
        {
            string root = Root;
            if (string.IsNullOrEmpty(key) || !Directory.Exists(root)) return null;
            string dir = Path.GetDirectoryName(Path.Combine(root, key));
            if (!Directory.Exists(dir)) return null;
            bool relative = key.IndexOf('/') >= 0 || key.IndexOf('\\') >= 0;
            string name = Path.GetFileName(key);
            IEnumerable<string> files = relative
                ? Directory.EnumerateFiles(dir)
                : Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories);
            return files.Where(f => !f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f) == name)
                        .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }

        /// <summary>The files of a label's folder (Root/label), sorted by name; empty if there is no such folder.</summary>
        public static string[] LabelFiles(string label)
        {
            string dir = string.IsNullOrEmpty(label) ? null : Path.Combine(Root, label);
            if (dir == null || !Directory.Exists(dir)) return new string[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        internal static TextAsset ReadText(string file)
        {
            TextAsset asset = new TextAsset(File.ReadAllText(file));
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        internal static bool IsPrefabType(Type type)
        {
            return typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type);
        }

        /// <summary>Registered asset, else TextAsset from a file, else (art) a placeholder; null for prefabs and missing text.</summary>
        internal static Object Load(Type type, string key)
        {
            if (key == null) return null;
            Object registered;
            if (s_Assets.TryGetValue(key, out registered) && registered != null)
            {
                if (type.IsInstanceOfType(registered)) return registered;
                if (registered is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            }
            if (IsPrefabType(type)) return null;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = FindFile(key);
                if (file != null) return ReadText(file);
                if (type == typeof(TextAsset) || type == typeof(Object)) return null;
            }
            return Placeholder(type, Path.GetFileName(key));
        }

        /// <summary>Everything under a label as T: the folder's files (no prefabs are shipped).</summary>
        internal static List<T> LoadLabel<T>(string label)
        {
            List<T> result = new List<T>();
            if (IsPrefabType(typeof(T))) return result;
            foreach (string file in LabelFiles(label))
            {
                object o = typeof(T).IsAssignableFrom(typeof(TextAsset)) ? ReadText(file) : Placeholder(typeof(T), Path.GetFileNameWithoutExtension(file));
                if (o is T t) result.Add(t);
            }
            return result;
        }

        internal static bool RunScene(string key)
        {
            Action build;
            if (key == null || !s_Scenes.TryGetValue(key, out build)) return false;
            build();
            return true;
        }

        /// <summary>One blank object per type and name; null if the type cannot be made.</summary>
        internal static Object Placeholder(Type type, string name)
        {
            Object o;
            if (s_Placeholders.TryGetValue((type, name), out o)) return o;
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || IsPrefabType(type)) return null;
            try
            {
                o = (Object)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return null;
            }
            o.name = name;
            s_Placeholders[(type, name)] = o;
            return o;
        }
    }
}
