// Stand-in for Unity's scene manager and UI, as the scripts call them.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
    {
    public struct Scene
        {
        public int buildIndex;
        }

    public static class SceneManager
        {
        // Each scene is built in code by the example; a scene returns its objects.
        public static Func<GameObject[]>[] scenes;
        static int active;
        public static Scene GetActiveScene() => new Scene { buildIndex = active };
        public static void LoadScene(int sceneBuildIndex)
            {
            active = sceneBuildIndex;
            Engine.coroutines.Clear();
            Engine.objects = scenes[sceneBuildIndex]().ToList();
            }
        }
    }

namespace UnityEngine.UI
    {
    public class Text : Component
        {
        public string text;
        }

    public class Slider : Component
        {
        float current;
        public float value { get => current; set => current = Math.Clamp(value, 0, 1); }
        }
    }
