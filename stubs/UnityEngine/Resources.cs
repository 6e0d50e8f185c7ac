// Stand-in for the Unity engine: Resources.Load from <AppContext.BaseDirectory>/Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        /// <summary>
        /// A ScriptableObject from `path.json` (JSON overwritten onto a new instance), a blank
        /// GameObject asset from a placeholder `path.prefab`, else null. Assets are loaded once.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (loaded.TryGetValue((path, typeof(T)), out var cached)) return (T)cached;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Object asset = null;
            if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)) && File.Exists(file + ".json"))
                asset = ScriptableObject.Create(typeof(T), File.ReadAllText(file + ".json"));
            else if (typeof(T) == typeof(GameObject) && File.Exists(file + ".prefab"))
                asset = new GameObject(Path.GetFileName(path), true);
            if (asset is null) return null;
            asset.name = Path.GetFileName(path);
            return (T)(loaded[(path, typeof(T))] = asset);
        }
    }
}
