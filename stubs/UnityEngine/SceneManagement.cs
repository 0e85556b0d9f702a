// Stand-in for UnityEngine.SceneManagement. There are no scene assets: loading a scene destroys
// the objects not kept with DontDestroyOnLoad, makes the scene active and raises sceneLoaded,
// where the host builds what the scene holds. Loads happen at the end of the frame, as in Unity.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        private static readonly Queue<AsyncOperation> pending = new Queue<AsyncOperation>();
        private static Scene active;

        /// <summary>Raised after a scene has been switched to.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => pending.Enqueue(new AsyncOperation(sceneName));

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation(sceneName);
            pending.Enqueue(op);
            return op;
        }

        /// <summary>Loads reach 0.9 a frame after they are asked for; they switch scenes once activation is allowed.</summary>
        internal static void ProcessPendingLoad()
        {
            if (pending.Count == 0) return;
            AsyncOperation op = pending.Peek();
            op.progress = 0.9f;
            if (!op.allowSceneActivation) return;
            pending.Dequeue();
            EngineLoop.UnloadScene();
            active = new Scene { name = op.sceneName };
            Time.LevelLoaded();
            op.progress = 1f;
            op.isDone = true;
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            pending.Clear();
            active = default(Scene);
            sceneLoaded = null;
        }
    }
}
