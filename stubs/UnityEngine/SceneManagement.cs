// Stand-in for UnityEngine.SceneManagement: Scene, SceneManager (single-mode loads; a scene's content is what Engine.RegisterScene's builder makes) and the sceneLoaded event.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        public readonly string name;
        public SceneData(string name) { this.name = name; }
    }

    /// <summary>
    /// Unlike Unity's Scene, which also has a handle, path, build index and validity checks, this
    /// one holds only a name.
    /// </summary>
    public struct Scene
    {
        readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }
        public string name => m_Data?.name;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(Engine.s_ActiveScene);

        // Loads at the start of the next frame.
        public static void LoadScene(string sceneName) => Engine.s_Loads.Add(new AsyncOperation { m_Scene = sceneName, m_Now = true });

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { m_Scene = sceneName };
            Engine.s_Loads.Add(op);
            return op;
        }

        internal static void RaiseLoaded()
        {
            try { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void ClearEvents() => sceneLoaded = null;
    }
}
