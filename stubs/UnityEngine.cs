// Plain stand-in for the Unity engine's scripting API, not the engine: only the members that the scripts, the
// example and the tests use. The renderer, the audio device and the analytics service are not rebuilt: what
// they would show, play or send is printed by Engine.Print.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Unlike Unity, where GameObject is also found this way, this stub searches only live
            // components, so a GameObject is never found; components come back in the order they
            // were added.
            return Engine.components.OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            scene = new SceneManagement.Scene(Engine.building ?? Engine.active);
        }

        public SceneManagement.Scene scene { get; }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.type) == null)
                {
                    AddComponent(require.type);
                }
            }
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Engine.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        private Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, methodName);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal int frame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly double until;

        public WaitForSeconds(float seconds)
        {
            until = Engine.time + seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class TextArea : Attribute
    {
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Here the value is fixed at 0.02 s and cannot be set, unlike Unity, where fixedDeltaTime
        /// can be set and 0.02 is only its default.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; }
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        /// <summary>
        /// In this stub setting this has no effect, unlike Unity; frames run only as Engine.Frame
        /// and Engine.Run call them.
        /// </summary>
        public static int targetFrameRate { get; set; }
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RenreVel");
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print("" + message);
        }
    }

    public static class Mathf
    {
        public static float Min(float a, float b)
        {
            return Math.Min(a, b);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Here a source keeps playing until Stop, even past its clip's length, unlike Unity, where
        /// a source that does not loop stops at the clip's end.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            Print("started", clip, volume);
        }

        public void Stop()
        {
            isPlaying = false;
            Print("stopped", clip, volume);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Print("started", clip, volume * volumeScale);
        }

        private void Print(string what, AudioClip sound, float soundVolume)
        {
            Engine.Print("sound " + what + ": " + sound.name + ", volume " + soundVolume + ", pitch " + pitch);
        }
    }

    public class AsyncOperation
    {
        internal string sceneName;

        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Text : Component
    {
        public string text;
        public Color color = Color.white;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Image : Component
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Additive }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
        public bool isLoaded => Engine.loaded.Contains(name);
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.loads.Add(Engine.Known(sceneName));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation operation = new AsyncOperation { sceneName = Engine.Known(sceneName) };
            Engine.asyncLoads.Add(operation);
            return operation;
        }

        public static Scene GetSceneByName(string name)
        {
            // Any name gives a scene here, loaded or not, unlike Unity, which searches only the
            // loaded scenes and otherwise gives an invalid Scene.
            return new Scene(name);
        }

        public static void SetActiveScene(Scene scene)
        {
            Engine.active = scene.name;
            Engine.Print("scene made active: " + scene.name);
        }

        public static void UnloadSceneAsync(string sceneName)
        {
            // This returns nothing and the unload waits for the next Engine.Frame, unlike Unity,
            // where UnloadSceneAsync returns an AsyncOperation to track.
            Engine.unloads.Add(sceneName);
        }

        public static void UnloadSceneAsync(Scene scene)
        {
            UnloadSceneAsync(scene.name);
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Engine.Print("analytics event: " + customEventName + " " + string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value)));
        }
    }
}
