// Stand-in for the Unity engine: scene loading through host-registered scene builders.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static readonly List<(int index, LoadSceneMode mode)> pending = new List<(int, LoadSceneMode)>();
        static Scene active = new Scene { buildIndex = -1 };

        /// <summary>Host: the builder run when that build index loads.</summary>
        public static void Register(int buildIndex, Action build) => builders[buildIndex] = build;

        public static Scene GetActiveScene() => active;

        /// <summary>Loads at the start of the next frame.</summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => pending.Add((sceneBuildIndex, mode));

        /// <summary>Single destroys every object first and becomes the active scene; an index without a builder loads empty.</summary>
        internal static void ProcessLoads()
        {
            var loads = pending.ToArray();
            pending.Clear();
            foreach (var (index, mode) in loads)
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var go in Engine.objects.ToArray()) if (go.transform.parent is null) Engine.DestroyNow(go);
                    active = new Scene { buildIndex = index };
                }
                if (builders.TryGetValue(index, out var build)) build();
            }
        }
    }
}
