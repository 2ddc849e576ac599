// Stand-in for the Unity engine: scenes. A load happens at the frame's end, but the scene can be found at once.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly Engine.SceneData data;

        internal Scene(Engine.SceneData data) { this.data = data; }

        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;

        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object other) => other is Scene s && s == this;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        // Hooks for the host, which prints loads and unloads as they happen.
        public static Action<Scene, LoadSceneMode> sceneLoaded;
        public static Action<Scene> sceneUnloaded;

        public static int sceneCount => Engine.scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(Engine.scenes[index]);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Engine.Load(null, sceneBuildIndex, mode);
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.Load(sceneName, -1, mode);

        public static bool UnloadScene(string sceneName)
        {
            Engine.SceneData scene = Engine.scenes.FirstOrDefault(s => s.name == sceneName && s.loaded);
            if (scene != null) Engine.Unload(scene);
            return scene != null;
        }

        public static Scene GetActiveScene() => new Scene(Engine.activeScene);
        public static Scene GetSceneByName(string name) => new Scene(Engine.scenes.FirstOrDefault(s => s.name == name));

        public static bool SetActiveScene(Scene scene)
        {
            // Only a scene without data is refused here, so a scene that is no longer loaded can
            // still be made active; Unity's SetActiveScene does not make an unloaded scene active.
            if (scene.data == null) return false;
            Engine.activeScene = scene.data;
            return true;
        }
    }
}
