// Stand-in for the Unity engine: SceneManager (scenes are builders the host registers by name and build index).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        private class SceneEntry
        {
            public string Name;
            public int BuildIndex;
            public Action Build;
        }

        private class PendingLoad
        {
            public SceneEntry Scene;
            public AsyncOperation Operation;
            public int DueFrame;
        }

        private static readonly Dictionary<string, SceneEntry> Scenes = new Dictionary<string, SceneEntry>();
        private static readonly List<PendingLoad> Pending = new List<PendingLoad>();

        // Host-facing: the name of the scene loaded last.
        public static string ActiveSceneName { get; private set; }

        public static void Register(string name, int buildIndex, Action build)
        {
            Scenes[name] = new SceneEntry { Name = name, BuildIndex = buildIndex, Build = build };
        }

        public static void LoadScene(string sceneName)
        {
            Queue(sceneName, Time.frameCount);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Queue(sceneName, Time.frameCount + 1);
        }

        // Only the single-scene mode exists here, so a scene is already gone when the next one loads.
        public static bool UnloadScene(string sceneName)
        {
            // Always false here, while Unity returns true when it unloads a scene that is loaded.
            return false;
        }

        private static AsyncOperation Queue(string sceneName, int dueFrame)
        {
            if (!Scenes.TryGetValue(sceneName, out SceneEntry scene))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var load = new PendingLoad { Scene = scene, Operation = new AsyncOperation(), DueFrame = dueFrame };
            Pending.Add(load);
            return load.Operation;
        }

        internal static void RunPendingLoads()
        {
            foreach (PendingLoad load in Pending.Where(p => p.DueFrame <= Time.frameCount).ToList())
            {
                Pending.Remove(load);
                foreach (GameObject go in EngineHost.AllObjects)
                {
                    if (go.transform.parent == null && !go._dontDestroy)
                    {
                        EngineHost.DestroyNow(go);
                    }
                }
                ActiveSceneName = load.Scene.Name;
                load.Scene.Build();
                load.Operation._isDone = true;
                EngineHost.SendToActive("OnLevelWasLoaded", load.Scene.BuildIndex);
            }
        }

        internal static void ResetState()
        {
            Pending.Clear();
        }
    }
}
