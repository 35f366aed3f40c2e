// Plain stand-in for the Unity player, the host that runs the scripts: it holds the scenes of the build, the
// live components and their coroutines, and runs the frame loop. It is not the engine: nothing is drawn or
// played, and what the player would show or send is printed, led by the game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly HashSet<Component> started = new HashSet<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<string> loaded = new List<string>();
        internal static readonly List<string> unloads = new List<string>();
        internal static readonly List<string> loads = new List<string>();
        internal static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
        internal static string building;
        internal static string active;
        internal static double time;
        private static int frame;
        private static float fixedTime;

        /// <summary>
        /// Stands for a scene file in the build: loading the scene runs build.
        /// </summary>
        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void Reset()
        {
            scenes.Clear();
            started.Clear();
            coroutines.Clear();
            components.Clear();
            loaded.Clear();
            unloads.Clear();
            loads.Clear();
            asyncLoads.Clear();
            building = null;
            active = null;
            time = 0;
            frame = 0;
            fixedTime = 0;
            Time.deltaTime = 0;
            Time.unscaledDeltaTime = 0;
            Application.platform = RuntimePlatform.LinuxPlayer;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
            {
                Frame();
            }
        }

        public static void Frame(float deltaTime = 1 / 60f)
        {
            frame++;
            time += deltaTime;
            Time.deltaTime = deltaTime;
            Time.unscaledDeltaTime = deltaTime;

            foreach (string name in Take(unloads))
            {
                Unload(name);
            }
            foreach (string name in Take(loads))
            {
                Load(name);
            }
            foreach (AsyncOperation operation in asyncLoads.FindAll(operation => operation.allowSceneActivation))
            {
                asyncLoads.Remove(operation);
                Load(operation.sceneName);
                operation.isDone = true;
            }

            for (fixedTime += deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                Send("FixedUpdate");
            }
            foreach (Component component in components.Except(started).ToList())
            {
                started.Add(component);
                if (Call(component, "Start") is IEnumerator routine)
                {
                    StartCoroutine((MonoBehaviour)component, routine, null);
                }
            }
            Send("Update");
            // Newest first, so a coroutine that waits on one started after it resumes on the frame that one ends.
            foreach (Coroutine coroutine in Enumerable.Reverse(coroutines.ToList()))
            {
                if (!coroutine.done && IsReady(coroutine))
                {
                    Step(coroutine);
                }
            }
            Send("LateUpdate");
        }

        /// <summary>
        /// Empties the list and returns what it held, so that what is asked for meanwhile waits for the next frame.
        /// </summary>
        private static List<string> Take(List<string> list)
        {
            List<string> taken = list.ToList();
            list.Clear();
            return taken;
        }

        internal static void Print(string line)
        {
            Console.WriteLine(time.ToString("0.00") + " " + line);
        }

        internal static string Known(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName))
            {
                throw new ArgumentException("Scene '" + sceneName + "' was never added with Engine.AddScene");
            }
            return sceneName;
        }

        /// <summary>
        /// A component made while a scene is built gets Awake once the build returns; any other at once.
        /// </summary>
        internal static void Add(Component component)
        {
            components.Add(component);
            if (building == null)
            {
                Call(component, "Awake");
            }
        }

        private static void Load(string name)
        {
            loaded.Add(name);
            Print("scene loaded: " + name);
            int first = components.Count;
            building = name;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = null;
            }
            foreach (Component component in components.GetRange(first, components.Count - first))
            {
                Call(component, "Awake");
            }
        }

        private static void Unload(string name)
        {
            loaded.Remove(name);
            Print("scene unloaded: " + name);
            components.RemoveAll(component => component.gameObject.scene.name == name);
            coroutines.RemoveAll(coroutine => coroutine.owner.gameObject.scene.name == name);
        }

        private static void Send(string message)
        {
            foreach (Component component in components.ToList())
            {
                Call(component, message);
            }
        }

        /// <summary>
        /// Calls the method of that name on the component's class or its bases, the most derived first.
        /// </summary>
        internal static object Call(Component component, string methodName)
        {
            for (Type type = component.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    return method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
                }
            }
            return null;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine coroutine in coroutines.FindAll(coroutine => coroutine.owner == owner && coroutine.methodName == methodName))
            {
                coroutine.done = true;
                coroutines.Remove(coroutine);
            }
        }

        private static void Step(Coroutine coroutine)
        {
            coroutine.frame = frame;
            if (!coroutine.routine.MoveNext())
            {
                coroutine.done = true;
                coroutines.Remove(coroutine);
            }
        }

        private static bool IsReady(Coroutine coroutine)
        {
            switch (coroutine.routine.Current)
            {
                case WaitForSeconds wait:
                    return time >= wait.until;
                case Coroutine other:
                    return other.done;
                default:
                    return frame > coroutine.frame;
            }
        }
    }
}
