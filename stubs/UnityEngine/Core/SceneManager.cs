// Stand-in for the Unity engine: scenes. Scenes are not written, so a loaded scene starts empty.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int handle)
        {
            this.name = name;
            this.handle = handle;
        }

        public string name { get; }

        public int handle { get; }

        public bool isLoaded
        {
            get { return handle != 0; }
        }

        public bool IsValid()
        {
            return handle != 0;
        }

        public GameObject[] GetRootGameObjects()
        {
            Scene self = this;
            return EngineLoop.AllGameObjects().Where(go => go.transform.parent == null && go.sceneValue == self).ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.handle == b.handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.handle != b.handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene scene && scene.handle == handle;
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        static int nextHandle = 2;
        static Scene activeScene = new Scene("", 1);

        internal static readonly Scene DontDestroyOnLoadScene = new Scene("DontDestroyOnLoad", -1);

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        // Like Unity, the scene is loaded at the start of the next frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            EngineLoop.AtNextFrame(() => Load(sceneName, mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            Action loadWhenAllowed = null;
            loadWhenAllowed = () =>
            {
                if (!operation.allowSceneActivation)
                {
                    operation.progress = 0.9f;
                    EngineLoop.AtNextFrame(loadWhenAllowed);
                    return;
                }
                Load(sceneName, mode);
                operation.Complete();
            };
            EngineLoop.AtNextFrame(loadWhenAllowed);
            return operation;
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            Scene previous = activeScene;
            // Any name loads here, as an empty scene; Unity logs an error for a scene that is not
            // in the build settings and loads nothing.
            var scene = new Scene(sceneName, nextHandle++);
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in EngineLoop.AllGameObjects().Where(go => go.transform.parent == null && go.sceneValue != DontDestroyOnLoadScene).ToList())
                {
                    Object.DestroyImmediate(root);
                }
                activeScene = scene;
                Time.MarkLevelLoad();
            }
            Debug.Log("Scene loaded: " + sceneName);
            sceneLoaded?.Invoke(scene, mode);
            if (mode == LoadSceneMode.Single)
            {
                activeSceneChanged?.Invoke(previous, scene);
            }
        }

        internal static void Reset()
        {
            activeScene = new Scene("", 1);
        }
    }
}
