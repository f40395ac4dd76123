// The stand-in's UI, tilemap and scene modules.
namespace UnityEngine.UI
{
    public class Image : Component { public Material material; }
    public class Slider : Component { public float value; }
}

namespace UnityEngine.Tilemaps
{
    public class TilemapRenderer : Renderer { }
    public class TilemapCollider2D : Component { }
}

namespace UnityEngine.SceneManagement
{
    public record struct Scene(int buildIndex);
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static Scene active;
        // The host registers how to build each build index.
        public static Dictionary<int, Action> Scenes = new();
        public static Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;
        /// <summary>
        /// Unlike Unity, which finishes LoadScene on the next frame, this stub drops the old scene
        /// and builds the new one at once.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.Drop(g => !g.kept);
            active = new(sceneBuildIndex);
            Scenes[sceneBuildIndex]();
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
