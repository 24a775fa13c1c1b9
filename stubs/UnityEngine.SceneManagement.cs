// Stand-in for Unity's scene management (namespace UnityEngine.SceneManagement): SceneManager over
// scene builders that the host registers by name, the Scene handle and LoadSceneMode.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    // A handle onto a loaded (or loading) scene; the default handle is not valid.
    public struct Scene
    {
        private readonly int handle;

        internal Scene(int handle)
        {
            this.handle = handle;
        }

        public bool isLoaded
        {
            get
            {
                SceneManager.LoadedScene loaded = SceneManager.Find(handle);
                return loaded != null && loaded.IsLoaded;
            }
        }

        public bool IsValid()
        {
            return SceneManager.Find(handle) != null;
        }
    }

    public static class SceneManager
    {
        internal sealed class LoadedScene
        {
            public int Handle;
            public string Name;
            public bool IsLoaded;
        }

        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<LoadedScene> scenes = new List<LoadedScene>();
        private static int nextHandle = 1;

        // The host's part: what building the named scene does (create its objects, set their fields).
        internal static void Register(string name, Action build)
        {
            builders[name] = build;
        }

        internal static void ResetAll()
        {
            builders.Clear();
            scenes.Clear();
            nextHandle = 1;
        }

        internal static LoadedScene Find(int handle)
        {
            if (handle == 0)
            {
                return null;
            }
            foreach (LoadedScene scene in scenes)
            {
                if (scene.Handle == handle)
                {
                    return scene;
                }
            }
            return null;
        }

        // Only scenes that are loaded or being loaded are found; any other name gives an invalid Scene.
        public static Scene GetSceneByName(string name)
        {
            foreach (LoadedScene scene in scenes)
            {
                if (scene.Name == name)
                {
                    return new Scene(scene.Handle);
                }
            }
            return new Scene(0);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Action build;
            if (sceneName == null || !builders.TryGetValue(sceneName, out build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings"
                    + " or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                UnloadAll();
            }
            var loaded = new LoadedScene { Handle = nextHandle++, Name = sceneName };
            scenes.Add(loaded);
            if (build != null)
            {
                build();
            }
            loaded.IsLoaded = true;
        }

        // Single mode: every scene goes, and with it every object not kept by DontDestroyOnLoad.
        private static void UnloadAll()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in StandIn.Engine.Objects)
            {
                if (go != null && go.transform.parent == null && !go.IsDontDestroyOnLoad)
                {
                    roots.Add(go);
                }
            }
            foreach (GameObject go in roots)
            {
                if (go != null)
                {
                    Object.DestroyImmediate(go);
                }
            }
            scenes.Clear();
        }
    }
}
