// Stand-in for the Unity engine's scene manager: the scenes themselves are not here, so LoadScene only
// raises sceneLoaded, where the start builds what the scene held.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        static Scene sActive;

        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
        public static void LoadScene(int index) { LoadScene(index, LoadSceneMode.Single); }
        public static void LoadScene(int index, LoadSceneMode mode) { Load(new Scene { name = "Scene" + index, buildIndex = index }, mode); }
        public static void LoadScene(string name, LoadSceneMode mode) { Load(new Scene { name = name, buildIndex = -1 }, mode); }

        // The load completes at the end of the frame: a single scene replaces every object there was.
        static void Load(Scene scene, LoadSceneMode mode)
        {
            EngineLoop.AtFrameEnd(() =>
            {
                Debug.Log("LoadScene " + scene.name + " (" + mode + ")");
                if (mode == LoadSceneMode.Single)
                {
                    EngineLoop.DestroyScene();
                    sActive = scene;
                }
                sceneLoaded?.Invoke(scene, mode);
            });
        }

        public static bool UnloadScene(int index)
        {
            sceneUnloaded?.Invoke(new Scene { name = "Scene" + index, buildIndex = index });
            return true;
        }
        public static bool UnloadScene(string name)
        {
            sceneUnloaded?.Invoke(new Scene { name = name, buildIndex = -1 });
            return true;
        }
    }
}
