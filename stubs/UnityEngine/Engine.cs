// Stand-in for the Unity engine's player loop: it keeps the scene's objects and runs each frame
// (Start, FixedUpdate with physics, Update, coroutines and Invoke, LateUpdate, deferred Destroy), and calls
// the MonoBehaviour messages by name as the engine does (OnApplicationPause when the app is paused). The
// start (start/Program.cs) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Every frame lasts exactly this long, whatever targetFrameRate says; Unity's frames vary
        /// with the real time taken.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> sObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> sToStart = new List<MonoBehaviour>();
        static readonly List<Action> sAtFrameEnd = new List<Action>();
        static readonly List<Tuple<Object, float>> sDestroyQueue = new List<Tuple<Object, float>>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> sMethods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        static float sFixedTime;

        /// <summary>Exceptions thrown by the game's code; the engine logs them and goes on, as Unity does.</summary>
        public static int ExceptionCount;

        internal static void Register(GameObject g) { sObjects.Add(g); }

        internal static IEnumerable<GameObject> SceneObjects() => sObjects.Where(g => !g.mDestroyed && !g.IsAsset).ToList();

        /// <summary>Forgets every object (a new scene, or a new test).</summary>
        public static void Reset()
        {
            // Objects are only marked destroyed: no OnDisable or OnDestroy runs, unlike Unity when
            // it unloads a scene.
            foreach (GameObject g in sObjects)
            {
                g.mDestroyed = true;
                foreach (Component c in g.Components)
                {
                    c.mDestroyed = true;
                }
            }
            sObjects.Clear();
            sToStart.Clear();
            sAtFrameEnd.Clear();
            sDestroyQueue.Clear();
            sFixedTime = 0f;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
        }

        /// <summary>Makes a prefab: an object kept out of the scene, only to be copied by Instantiate.</summary>
        public static GameObject NewPrefab(string name)
        {
            GameObject g = new GameObject(name);
            g.mAsset = true;
            return g;
        }

        /// <summary>Runs one frame of FrameTime seconds.</summary>
        public static void Frame()
        {
            Time.Advance(FrameTime);

            // Start runs in the order the behaviours woke.
            foreach (MonoBehaviour b in sToStart.ToList())
            {
                if (IsLive(b) && !b.mStarted)
                {
                    b.mStarted = true;
                    sToStart.Remove(b);
                    Call(b, "Start", null);
                }
            }
            sToStart.RemoveAll(b => b.mDestroyed);

            if (Time.timeScale > 0f)
            {
                sFixedTime += Time.deltaTime;
                while (sFixedTime >= Time.fixedDeltaTime)
                {
                    sFixedTime -= Time.fixedDeltaTime;
                    Broadcast("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                }
            }

            Broadcast("Update");
            foreach (Component c in Live<Component>())
            {
                if (IsLive(c))
                {
                    Guard(() => c.Tick(Time.deltaTime));
                }
            }
            // Coroutines and invokes advance only for enabled behaviours on active objects; in
            // Unity, disabling a behaviour leaves its coroutines running.
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
            {
                RunInvokes(b);
                RunCoroutines(b);
            }
            Broadcast("LateUpdate");

            foreach (Tuple<Object, float> d in sDestroyQueue.Where(d => d.Item2 <= Time.time).ToList())
            {
                sDestroyQueue.Remove(d);
                DestroyNow(d.Item1);
            }
            sObjects.RemoveAll(g => g.mDestroyed);
            foreach (Action a in sAtFrameEnd.ToList())
            {
                sAtFrameEnd.Remove(a);
                Guard(a);
            }
            Input.EndFrame();
        }

        /// <summary>The app goes to the background (true) or comes back (false): every active behaviour gets OnApplicationPause.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
            {
                Call(b, "OnApplicationPause", paused);
            }
        }

        static List<T> Live<T>() where T : Component =>
            sObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<T>()).Where(IsLive).ToList();

        static bool IsLive(Component c) => !c.mDestroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
            {
                if (IsLive(b) && b.mStarted)
                {
                    Call(b, message, null);
                }
            }
        }

        internal static void ForSubtree(GameObject g, Action<GameObject> action)
        {
            action(g);
            foreach (Transform child in g.transform.Children.ToList())
            {
                ForSubtree(child.gameObject, action);
            }
        }

        internal static void ActivityChanged(GameObject g, bool wasActive)
        {
            if (wasActive && !g.activeInHierarchy)
            {
                ForSubtree(g, Disable);
            }
            else if (!wasActive && g.activeInHierarchy)
            {
                ForSubtree(g, Activate);
            }
        }

        internal static void Activate(GameObject g)
        {
            if (g.activeInHierarchy)
            {
                foreach (Component c in g.Components.ToList())
                {
                    Activate(c);
                }
            }
        }

        internal static void Activate(Component c)
        {
            if (c is MonoBehaviour b && !b.mDestroyed)
            {
                if (!b.mAwoken)
                {
                    b.mAwoken = true;
                    sToStart.Add(b);
                    Call(b, "Awake", null);
                }
                if (b.enabled && b.gameObject.activeInHierarchy)
                {
                    Call(b, "OnEnable", null);
                }
            }
            else if (c is Animator a && a.enabled && a.gameObject.activeInHierarchy && !a.mDestroyed)
            {
                a.Activated();
            }
            else if (c is UI.Text text)
            {
                text.Show();
            }
        }

        internal static void Disable(GameObject g)
        {
            if (g.activeInHierarchy)
            {
                foreach (Component c in g.Components.ToList())
                {
                    Disable(c);
                }
            }
        }

        internal static void Disable(Component c)
        {
            if (c is MonoBehaviour b && b.enabled && b.mAwoken)
            {
                Call(b, "OnDisable", null);
                // Coroutines end when their object is deactivated.
                b.StopAllCoroutines();
            }
            else if (c is Animator a)
            {
                a.ResetParameters();
            }
        }

        internal static void AtFrameEnd(Action action) { sAtFrameEnd.Add(action); }

        /// <summary>Destroys every object of the scene (a scene loaded in its place).</summary>
        internal static void DestroyScene()
        {
            foreach (GameObject g in SceneObjects().Where(g => g.transform.parent == null))
            {
                DestroyNow(g);
            }
            sObjects.RemoveAll(g => g.mDestroyed);
        }

        internal static void QueueDestroy(Object o, float delay) { sDestroyQueue.Add(Tuple.Create(o, Time.time + delay)); }

        internal static void DestroyNow(Object o)
        {
            if (o.mDestroyed)
            {
                return;
            }
            if (o is GameObject g)
            {
                Disable(g);
                ForSubtree(g, x =>
                {
                    foreach (Component c in x.Components)
                    {
                        if (c is MonoBehaviour b && b.mAwoken)
                        {
                            Call(b, "OnDestroy", null);
                        }
                    }
                });
                g.transform.SetParentRaw(null);
                ForSubtree(g, x =>
                {
                    x.mDestroyed = true;
                    x.Components.ForEach(c => c.mDestroyed = true);
                });
            }
            else if (o is Component c)
            {
                if (c.gameObject.activeInHierarchy)
                {
                    Disable(c);
                }
                if (c is MonoBehaviour b && b.mAwoken)
                {
                    Call(b, "OnDestroy", null);
                }
                c.mDestroyed = true;
                c.gameObject.Components.Remove(c);
            }
            else
            {
                o.mDestroyed = true;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Tuple<Type, string> key = Tuple.Create(type, name);
            if (!sMethods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                        .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                }
                sMethods[key] = m;
            }
            return m;
        }

        /// <summary>Calls a message method by name, as the engine does; false when the object has none.</summary>
        internal static bool Call(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null)
            {
                return false;
            }
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType)
            {
                arg = Activator.CreateInstance(ps[0].ParameterType);
            }
            Guard(() =>
            {
                object r = m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
                if (r is IEnumerator routine)
                {
                    StartCoroutine(target, routine, name);
                }
            });
            return true;
        }

        /// <summary>Runs the game's code as the engine does: an exception is logged and the program goes on.</summary>
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                ExceptionCount++;
                Debug.LogException(inner);
            }
        }

        static void RunInvokes(MonoBehaviour b)
        {
            foreach (Tuple<string, float, float> i in b.Invokes.ToList())
            {
                if (i.Item2 <= Time.time && b.Invokes.Remove(i))
                {
                    if (i.Item3 >= 0f)
                    {
                        b.Invokes.Add(Tuple.Create(i.Item1, i.Item2 + Math.Max(i.Item3, 1e-3f), i.Item3));
                    }
                    Call(b, i.Item1, null);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine { MethodName = name };
            c.Routines.Push(routine);
            owner.Coroutines.Add(c);
            // The first step runs at once, up to the first yield.
            Step(owner, c);
            return c;
        }

        static void RunCoroutines(MonoBehaviour b)
        {
            foreach (Coroutine c in b.Coroutines.ToList())
            {
                if (!c.Done && IsLive(b) && Ready(c))
                {
                    Step(b, c);
                }
            }
            b.Coroutines.RemoveAll(c => c.Done);
        }

        static bool Ready(Coroutine c)
        {
            if (c.WaitingFor != null)
            {
                return c.WaitingFor.Done;
            }
            if (c.WaitingForObject is WWW www)
            {
                return www.isDone;
            }
            return (c.Realtime ? Time.realtimeSinceStartup : Time.time) >= c.WaitUntil;
        }

        static void Step(MonoBehaviour owner, Coroutine c)
        {
            c.WaitingFor = null;
            c.WaitingForObject = null;
            c.WaitUntil = 0f;
            while (!c.Done)
            {
                IEnumerator top = c.Routines.Peek();
                bool more = false;
                Guard(() => more = top.MoveNext());
                if (!more)
                {
                    c.Routines.Pop();
                    if (c.Routines.Count == 0)
                    {
                        c.Done = true;
                    }
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSecondsRealtime w:
                        c.Realtime = true;
                        c.WaitUntil = Time.realtimeSinceStartup + w.Seconds;
                        return;
                    case WaitForSeconds w:
                        c.Realtime = false;
                        c.WaitUntil = Time.time + w.Seconds;
                        return;
                    case Coroutine other:
                        c.WaitingFor = other;
                        return;
                    case IEnumerator nested:
                        c.Routines.Push(nested);
                        continue;
                    // Any other yielded value, null included, waits until game time passes the
                    // present. So while timeScale is 0 it does not resume, where Unity resumes it
                    // on the next frame.
                    default:
                        c.WaitingForObject = top.Current;
                        c.Realtime = false;
                        c.WaitUntil = Time.time + 1e-4f;
                        return;
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float frame)
        {
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
            // Real time here is the sum of the fixed frame times, not the clock.
            realtimeSinceStartup += frame;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        /// <summary>Where the log goes; the console unless the start or a test points it elsewhere.</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>
        /// Always true here.
        /// </summary>
        public static bool isDebugBuild => true;

        public static void Log(object message) { Output(message?.ToString() ?? "Null"); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Output("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Output("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        // The exception and the game's frame that threw it; the same one again is counted, not shown.
        public static void LogException(Exception e)
        {
            string where = string.Join(" ", (e.StackTrace ?? "").Split('\n').Select(l => l.Trim())
                .Where(l => l.StartsWith("at ") && !l.StartsWith("at System.") && !l.StartsWith("at (wrapper")).Take(3));
            string text = "Exception: " + e.GetType().Name + ": " + e.Message + " " + where;
            if (sShown.Add(text))
            {
                Output(text);
            }
        }
        static readonly HashSet<string> sShown = new HashSet<string>();
        /// <summary>
        /// These debug drawing calls do nothing here.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Draws nothing.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
