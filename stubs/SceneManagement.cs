// Stand-in for the game engine's scene manager: the build scene list that the host gives, loads
// at the start of the next frame and unloads at its end (see shared/ENGINE.md; Host.cs runs them).
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal SceneData data;

        public string name => this.data?.name;
        public bool isLoaded => this.data != null && this.data.loaded;

        public bool IsValid() => this.isLoaded;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCountInBuildSettings => Engine.build.Count;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.loads.Add((sceneName, mode));

        public static void UnloadSceneAsync(Scene scene) => Engine.unloads.Add(scene.data);

        /// <summary>
        /// A loaded scene of that name, else one that is neither valid nor loaded.
        /// </summary>
        public static Scene GetSceneByName(string sceneName) => new Scene { data = Engine.loaded.FirstOrDefault(s => s.name == sceneName) };

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.isLoaded)
            {
                Engine.active = scene.data;
            }
            return scene.isLoaded;
        }

        internal static void OnSceneLoaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);

        internal static void ClearListeners() => sceneLoaded = null;
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) => Engine.build[buildIndex].path;
    }
}
