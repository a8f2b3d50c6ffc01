// Stand-in for UnityEngine.SceneManagement: LoadScene takes effect at the end of the frame (the
// Engine destroys what is not kept and runs the scene's builder), then sceneLoaded is raised.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        static Scene active;

        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static Scene GetActiveScene() { return active; }

        internal static void RaiseLoaded(string name)
        {
            active = new Scene { name = name };
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                Engine.Run(() => handler(active, LoadSceneMode.Single));
        }
    }
}
