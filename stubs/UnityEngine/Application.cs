// Plain stand-in of Unity's API for running the game without the engine: Application, Resources, Debug, SceneManager.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        static string dataPath = Directory.GetCurrentDirectory();
        /// <summary>Where saves go; the current directory unless the host or a test sets it.</summary>
        public static string persistentDataPath { get => dataPath; set { dataPath = value; PlayerPrefs.Drop(); } }
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static void OpenURL(string url) => Engine.Log("OpenURL: " + url);
        public static void Quit() { Engine.QuitRequested = true; Engine.Log("Application.Quit"); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>A TextAsset from Resources/&lt;path&gt;.json or .txt beside the program, else null.</summary>
        public static Object Load(string path)
        {
            foreach (string ext in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message == null ? "Null" : message.ToString());
        public static void LogError(object message) => Engine.Log("[Error] " + message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene the host registered for that index is built at the end of the current frame; then isDone.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            Engine.LoadSceneAsync(sceneBuildIndex, op);
            return op;
        }
    }
}
