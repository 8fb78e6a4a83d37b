// Stand-in for the Unity engine's player services (UnityEngine): application, screen, time, input,
// resources, device answers of an Android player, and the JNI bridge to Java classes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { Android }

    public enum SystemLanguage { English, French, German, Italian, Spanish }

    public enum iPhoneGeneration { iPhone3GS, iPhone4, iPodTouch3Gen, iPodTouch4Gen, iPad1Gen, iPad2Gen, Unknown }

    public static class iPhoneSettings
    {
        public static iPhoneGeneration generation { get { return iPhoneGeneration.Unknown; } }
    }

    public static class Application
    {
        internal static bool quitRequested;

        public static bool isEditor { get { return false; } }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>The folder named by PERSISTENT_DATA_PATH, else one under the user's home; made on use.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }

        /// <summary>Builds the scene beside the current one on a later frame.</summary>
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.LoadLevelAdditiveAsync(levelName); }

        /// <summary>Asks the host to end the program once the frame is over.</summary>
        public static void Quit() { quitRequested = true; }
    }

    public static class Screen
    {
        public static int width { get { return 640; } }
        public static int height { get { return 960; } }
    }

    public static class Time
    {
        private static float scale = 1f;

        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }

        /// <summary>Scaled time follows timeScale; real time does not.</summary>
        internal static void BeginFrame(float frameTime)
        {
            frameCount++;
            realtimeSinceStartup += frameTime;
            deltaTime = frameTime * scale;
            time += deltaTime;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Space, Escape, N }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>The host sets a frame's touches, mouse and keys before the frame runs.</summary>
    public static class Input
    {
        internal static Touch[] frameTouches = new Touch[0];
        internal static Vector3 mouse;
        internal static readonly bool[] held = new bool[2];
        private static readonly bool[] wasHeld = new bool[2];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }
        public static int touchCount { get { return frameTouches.Length; } }
        public static Touch GetTouch(int index) { return frameTouches[index]; }

        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetMouseButton(int button) { return held[button]; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>Fire1 is mouse button 0, Fire2 button 1, Jump the space key.</summary>
        public static bool GetButton(string buttonName)
        {
            return buttonName == "Jump" ? GetKeyDown(KeyCode.Space) : held[Button(buttonName)];
        }

        public static bool GetButtonDown(string buttonName)
        {
            if (buttonName == "Jump") return GetKeyDown(KeyCode.Space);
            int b = Button(buttonName);
            return held[b] && !wasHeld[b];
        }

        public static bool GetButtonUp(string buttonName)
        {
            int b = Button(buttonName);
            return !held[b] && wasHeld[b];
        }

        private static int Button(string buttonName)
        {
            if (buttonName == "Fire1") return 0;
            if (buttonName == "Fire2") return 1;
            throw new ArgumentException("Input Button " + buttonName + " is not setup.");
        }

        /// <summary>Touches and keys last one frame; held buttons stay until the host changes them.</summary>
        internal static void EndFrame()
        {
            Array.Copy(held, wasHeld, held.Length);
            frameTouches = new Touch[0];
            keysDown.Clear();
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset(string name, string text)
        {
            this.name = name;
            this.text = text;
        }

        public string text { get; private set; }
    }

    public static class Resources
    {
        /// <summary>An asset the host registered, or a text file under Resources/ beside the build output.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (Engine.resources.TryGetValue(path, out asset) && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file))
                return new TextAsset(Path.GetFileName(path), File.ReadAllText(file));
            return null;
        }

        public static void UnloadUnusedAssets() { }
    }

    /// <summary>A Java object reached through JNI.</summary>
    public class AndroidJavaObject
    {
        private readonly object value;

        internal AndroidJavaObject(object value) { this.value = value; }

        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "toString") return (T)(object)value.ToString();
            throw new InvalidOperationException("java method " + methodName + " is not stood in for");
        }
    }

    /// <summary>
    /// java.util.Locale answers from the machine's culture; any other Java class is stood in for by
    /// the static class of the same simple name in the plug-in stand-ins.
    /// </summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaClass(string className) : base(className) { this.className = className; }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (className == "java.util.Locale" && methodName == "getDefault")
            {
                string culture = CultureInfo.CurrentCulture.Name;
                return (T)(object)new AndroidJavaObject(culture == string.Empty ? "en_US" : culture.Replace('-', '_'));
            }
            return (T)Invoke(methodName, args);
        }

        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }

        private object Invoke(string methodName, object[] args)
        {
            string simpleName = className.Substring(className.LastIndexOf('.') + 1);
            Type type = typeof(AndroidJavaClass).Assembly.GetType(simpleName);
            if (type == null) throw new InvalidOperationException("java class " + className + " is not stood in for");
            return type.GetMethod(methodName).Invoke(null, args);
        }
    }
}
