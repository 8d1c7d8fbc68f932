// Part of the stand-in for the Unity engine: scene loading.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public struct Scene
    {
        internal readonly SceneData m_data;

        internal Scene(SceneData data)
        {
            m_data = data;
        }

        public string name => m_data?.name;
        public int buildIndex => m_data == null ? -1 : m_data.buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene(Engine.ActiveScene);
        }

        public static int sceneCount => Engine.s_scenes.Count;

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        // The load happens at the start of the next frame, as in the player.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            Host.Loaded.Add(sceneName);
            Debug.Log("[scene] load " + sceneName + " (" + mode + ")");
            Engine.s_pendingLoads.Add(() =>
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (SceneData s in Engine.s_scenes.ToArray())
                    {
                        Engine.DestroyScene(s);
                        s.loaded = false;
                    }
                    Engine.s_scenes.Clear();
                }
                Host.SceneBuilder builder;
                Host.s_builders.TryGetValue(sceneName, out builder);
                SceneData scene = new SceneData { name = sceneName, buildIndex = builder == null ? -1 : builder.buildIndex };
                Engine.s_scenes.Add(scene);
                SceneData previous = Engine.ActiveScene;
                Engine.ActiveScene = scene;
                builder?.build();
                if (mode == LoadSceneMode.Additive && previous.loaded)
                {
                    Engine.ActiveScene = previous;
                }
                op.isDone = true;
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Debug.Log("[scene] unload " + sceneName);
            SceneData scene = Engine.s_scenes.Find(s => s.name == sceneName);
            if (scene != null)
            {
                Engine.DestroyScene(scene);
                scene.loaded = false;
                Engine.s_scenes.Remove(scene);
                if (Engine.ActiveScene == scene && Engine.s_scenes.Count > 0)
                {
                    Engine.ActiveScene = Engine.s_scenes[0];
                }
            }
            op.isDone = true;
            return op;
        }
    }
}
