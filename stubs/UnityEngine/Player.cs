// Stand-in for the Unity player loop: loads a scene that the host builds, steps frames on virtual
// time (Start, Update, coroutines, Invoke), and sends the application messages. A message or
// coroutine that throws is logged as one line and the engine goes on, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>Frames per second of virtual time.</summary>
        public const int FrameRate = 10;

        internal static List<GameObject> roots = new List<GameObject>();
        internal static bool building;
        private static List<Coroutine> coroutines = new List<Coroutine>();
        private static List<Coroutine> invokes = new List<Coroutine>();
        private static int frame;

        public static float time { get { return (float)frame / FrameRate; } }
        public static bool hasQuit { get; private set; }

        /// <summary>
        /// Drops the objects of the last load, lets build create the scene, then calls every active
        /// component's Awake and after that every OnEnable.
        /// </summary>
        public static void Load(Action build)
        {
            foreach (GameObject root in roots.ToList()) root.MarkDestroyed();
            roots.Clear();
            coroutines.Clear();
            invokes.Clear();
            frame = 0;
            hasQuit = false;
            Input.pressed.Clear();
            PlayerPrefs.Reload();
            building = true;
            try { build(); }
            finally { building = false; }
            Enable(Live().ToList());
        }

        /// <summary>Every component in an object active in the hierarchy.</summary>
        internal static IEnumerable<Component> Live()
        {
            return roots.ToList().SelectMany(r => r.Shown());
        }

        /// <summary>The behaviours that are enabled in objects active in the hierarchy.</summary>
        private static List<Behaviour> Running()
        {
            return Live().OfType<Behaviour>().Where(b => b.live).ToList();
        }

        internal static void Activate(GameObject go)
        {
            if (building) return;
            Enable(go.Shown());
        }

        private static void Enable(List<Component> components)
        {
            foreach (Behaviour b in components.OfType<Behaviour>())
            {
                if (b.awoken || !b.gameObject.activeInHierarchy) continue;
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (Behaviour b in components.OfType<Behaviour>())
            {
                if (b.live || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                b.live = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject go)
        {
            Deactivate(go.Shown());
        }

        /// <summary>Calls OnDisable and stops the coroutines of each component that was shown.</summary>
        internal static void Deactivate(List<Component> components)
        {
            if (building) return;
            foreach (Behaviour b in components.OfType<Behaviour>())
            {
                if (!b.live) continue;
                b.live = false;
                if (!b.gameObject.activeInHierarchy)
                    foreach (Coroutine c in coroutines.Where(c => c.owner == b)) c.done = true;
                Call(b, "OnDisable");
            }
        }

        /// <summary>One frame: Start where due, Update, then the coroutines and Invokes that are due.</summary>
        public static void Frame()
        {
            frame++;
            List<Behaviour> shown = Running();
            foreach (Behaviour b in shown)
            {
                if (b.started || !b.live) continue;
                b.started = true;
                Call(b, "Start");
            }
            foreach (Behaviour b in shown)
                if (b.live) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.startFrame == frame) continue;
                if (c.waitFor != null ? c.waitFor.done : time >= c.resumeAt - 0.0001f) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Coroutine c in invokes.ToList())
            {
                if (time < c.resumeAt - 0.0001f) continue;
                invokes.Remove(c);
                if (c.owner) Call(c.owner, c.method);
            }
            Input.pressed.Clear();
        }

        /// <summary>Steps frames until the given seconds of virtual time have passed.</summary>
        public static void Wait(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * FrameRate) && !hasQuit; i++) Frame();
        }

        public static void Pause(bool paused)
        {
            foreach (Behaviour b in Running()) Call(b, "OnApplicationPause", paused);
        }

        /// <summary>OnApplicationQuit, then every object is disabled, as when Unity's player closes.</summary>
        internal static void Quit()
        {
            foreach (Behaviour b in Running()) Call(b, "OnApplicationQuit");
            Deactivate(Running().ToList<Component>());
            hasQuit = true;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, startFrame = frame };
            Step(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            c.waitFor = null;
            c.resumeAt = time;
            c.startFrame = frame;
            try { c.done = !c.routine.MoveNext(); }
            catch (Exception e) { Log(e); c.done = true; }
            if (c.done) return;
            if (c.routine.Current is WaitForSeconds wait) c.resumeAt = time + wait.seconds;
            else if (c.routine.Current is Coroutine other) c.waitFor = other;
        }

        internal static void Schedule(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new Coroutine { owner = owner, method = method, resumeAt = time + delay });
        }

        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            for (; type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                if (method != null) return method;
            }
            return null;
        }

        /// <summary>
        /// Calls a message by name, found on the class or a base class; false when it has none. A
        /// message that throws is logged and play goes on, as in Unity.
        /// </summary>
        internal static bool Call(object target, string name, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), name, args.Length);
            if (method == null) return false;
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e) { Log(e.InnerException); }
            return true;
        }

        /// <summary>One line, as Debug.LogException prints it.</summary>
        private static void Log(Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal float resumeAt;
        internal int startFrame;
        internal Coroutine waitFor;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        /// <summary>Holds the key down for the next frame.</summary>
        public static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }
    }
}
