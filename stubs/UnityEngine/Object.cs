// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour, with Instantiate's deep copy, deferred Destroy, messages, coroutines and Invoke.
// The frame loop that drives them is EngineLoop (Engine.cs). No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type[] Types;
        public RequireComponent(params Type[] types) { Types = types; }
    }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }

    public class Object
    {
        string mName;
        [NonSerialized] internal bool mDestroyed;

        public virtual string name { get { return mName; } set { mName = value; } }

        /// <summary>
        /// Unity gives each object a unique instance ID, but this ID is the runtime's identity
        /// hash, which two live objects can share, so equal IDs here do not prove that two objects
        /// are the same one.
        /// </summary>
        public int GetInstanceID() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.mDestroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
        public override int GetHashCode() => GetInstanceID();
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Instantiate((Object)original, position, rotation);
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false);
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) =>
            Cloner.Clone(original, parent, worldPositionStays, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Clone(original, null, false, Tuple.Create(position, rotation));
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
            Cloner.Clone(original, parent, false, Tuple.Create(position, rotation));

        public static void Destroy(Object o) { Destroy(o, 0f); }
        public static void Destroy(Object o, float t)
        {
            if (!IsNull(o))
            {
                EngineLoop.QueueDestroy(o, t);
            }
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type) =>
            EngineLoop.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.Components).Where(type.IsInstanceOfType).ToArray();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            EngineLoop.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.Components).OfType<T>().ToArray();

        internal Object ShallowCopy() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> Components = new List<Component>();
        [NonSerialized] internal bool mAsset;
        bool mActiveSelf = true;

        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when a tag that is not defined in the
        /// Tag Manager is assigned.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is accepted as a layer here; Unity accepts only layers 0 to 31 and logs an error
        /// for other values.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            if (withTransform)
            {
                Components.Add(new Transform { GameObjectRef = this });
            }
            EngineLoop.Register(this);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform => (Transform)Components[0];
        public GameObject gameObject => this;
        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy => mActiveSelf && !mDestroyed && (transform.parent == null ? !mAsset : transform.parent.gameObject.activeInHierarchy);
        internal bool IsAsset => transform.root.gameObject.mAsset;
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (value == mActiveSelf)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            if (!value && wasActive)
            {
                EngineLoop.ForSubtree(this, EngineLoop.Disable);
            }
            mActiveSelf = value;
            if (value && activeInHierarchy)
            {
                EngineLoop.ForSubtree(this, EngineLoop.Activate);
            }
        }

        public bool CompareTag(string t) => tag == t;

        internal void SetActiveRaw(bool value) { mActiveSelf = value; }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (Type required in type.GetCustomAttributes<RequireComponent>(true).SelectMany(r => r.Types))
            {
                if (GetComponent(required) == null)
                {
                    AddComponent(required == typeof(Collider) ? typeof(BoxCollider) : required);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.GameObjectRef = this;
            // UI objects are laid out by a RectTransform, which takes the place of the Transform.
            if ((type.Namespace == "UnityEngine.UI" || type == typeof(Canvas)) && !(transform is RectTransform))
            {
                AddComponent(typeof(RectTransform));
            }
            if (c is Transform t)
            {
                t.TakePlaceOf(transform);
                Components[0] = c;
                return c;
            }
            Components.Add(c);
            if (activeInHierarchy)
            {
                EngineLoop.Activate(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in Components)
            {
                if (c is T found && !c.mDestroyed)
                {
                    return found;
                }
            }
            return default(T);
        }
        public Component GetComponent(Type t) => Components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.mDestroyed);
        public Component GetComponent(string type) => Components.FirstOrDefault(c => c.GetType().Name == type && !c.mDestroyed);
        public T[] GetComponents<T>() => Components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        // The object itself is searched whether active or not; its children only while active, unless asked.
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T own = GetComponent<T>();
            return own != null ? own : GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            EngineLoop.ForSubtree(this, g =>
            {
                if (includeInactive || g.activeInHierarchy)
                {
                    found.AddRange(g.Components.OfType<T>());
                }
            });
            return found.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
        public void SendMessage(string method, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in Components.ToArray())
            {
                if (c is MonoBehaviour b && !b.mDestroyed)
                {
                    received |= EngineLoop.Call(b, method, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + method + " has no receiver!");
            }
        }
        /// <summary>
        /// The options argument is ignored here and in BroadcastMessage, because every object is
        /// sent the message with DontRequireReceiver. No error is ever logged when nothing receives
        /// it, whereas Unity logs one under RequireReceiver, the default.
        /// </summary>
        public void SendMessageUpwards(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                t.gameObject.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
            }
        }
        public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            EngineLoop.ForSubtree(this, g => g.SendMessage(method, value, SendMessageOptions.DontRequireReceiver));
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in EngineLoop.SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    Transform t = root.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
                return null;
            }
            return EngineLoop.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject GameObjectRef;

        public GameObject gameObject => GameObjectRef;
        public Transform transform => GameObjectRef.transform;
        public string tag { get { return GameObjectRef.tag; } set { GameObjectRef.tag = value; } }
        public override string name { get { return GameObjectRef.name; } set { GameObjectRef.name = value; } }

        public bool CompareTag(string t) => GameObjectRef.tag == t;
        public T GetComponent<T>() => GameObjectRef.GetComponent<T>();
        public Component GetComponent(Type t) => GameObjectRef.GetComponent(t);
        public T[] GetComponents<T>() => GameObjectRef.GetComponents<T>();
        public T GetComponentInChildren<T>() => GameObjectRef.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => GameObjectRef.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => GameObjectRef.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GameObjectRef.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => GameObjectRef.GetComponentInParent<T>();
        public void SendMessage(string method) { GameObjectRef.SendMessage(method); }
        public void SendMessage(string method, object value) { GameObjectRef.SendMessage(method, value); }
        public void SendMessage(string method, object value, SendMessageOptions options) { GameObjectRef.SendMessage(method, value, options); }
        public void SendMessageUpwards(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            GameObjectRef.SendMessageUpwards(method, value, options);
        }
        public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            GameObjectRef.BroadcastMessage(method, value, options);
        }

        // Engine components (animation, audio, particles) advance here once a frame while active.
        internal virtual void Tick(float deltaTime) { }
    }

    public class Behaviour : Component
    {
        bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (value == mEnabled)
                {
                    return;
                }
                bool live = gameObject != null && gameObject.activeInHierarchy;
                if (!value && live)
                {
                    EngineLoop.Disable(this);
                }
                mEnabled = value;
                if (value && live)
                {
                    EngineLoop.Activate(this);
                }
            }
        }
        public bool isActiveAndEnabled => mEnabled && gameObject.activeInHierarchy;
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }
    public class WaitForSecondsRealtime : WaitForSeconds
    {
        /// <summary>
        /// Here this type derives from WaitForSeconds, so a type check for WaitForSeconds also
        /// matches it; in Unity, WaitForSecondsRealtime derives from CustomYieldInstruction
        /// instead.
        /// </summary>
        public WaitForSecondsRealtime(float seconds) : base(seconds) { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal Stack<IEnumerator> Routines = new Stack<IEnumerator>();
        internal string MethodName;
        internal float WaitUntil;
        internal bool Realtime;
        internal Coroutine WaitingFor;
        internal object WaitingForObject;
        internal bool Done;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool mAwoken, mStarted;
        [NonSerialized] internal List<Coroutine> Coroutines = new List<Coroutine>();
        [NonSerialized] internal List<Tuple<string, float, float>> Invokes = new List<Tuple<string, float, float>>();

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string method) => StartCoroutine(method, null);
        public Coroutine StartCoroutine(string method, object value)
        {
            MethodInfo m = EngineLoop.FindMethod(GetType(), method);
            object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return EngineLoop.StartCoroutine(this, (IEnumerator)r, method);
        }
        public void StopCoroutine(Coroutine c)
        {
            if (c != null)
            {
                c.Done = true;
            }
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Coroutines.Where(c => c.Routines.Contains(routine)))
            {
                c.Done = true;
            }
        }
        public void StopCoroutine(string method)
        {
            foreach (Coroutine c in Coroutines.Where(c => c.MethodName == method))
            {
                c.Done = true;
            }
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Coroutines)
            {
                c.Done = true;
            }
        }

        public void Invoke(string method, float time) { Invokes.Add(Tuple.Create(method, Time.time + time, -1f)); }
        public void CancelInvoke() { Invokes.Clear(); }
        public void CancelInvoke(string method) { Invokes.RemoveAll(i => i.Item1 == method); }
        public bool IsInvoking() => Invokes.Count > 0;
        public bool IsInvoking(string method) => Invokes.Any(i => i.Item1 == method);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the object through Activator; Unity's CreateInstance also calls the
        /// ScriptableObject's Awake and OnEnable, which this does not do.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    // Instantiate: a copy made as the engine's serializer makes it. Engine types copy their whole state;
    // the project's types copy their serialized fields (public or [SerializeField]) and keep their own
    // initial values elsewhere. References to objects inside the copied hierarchy point into the copy.
    static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldStays, Tuple<Vector3, Quaternion> place)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // An object that is neither a GameObject nor a Component, such as a
                // ScriptableObject, gets a memberwise copy. Its list, array and class fields still
                // share instances with the original, and its name gets no "(Clone)" suffix. Unity
                // instead copies such an object's serialized data and appends "(Clone)" to the
                // name.
                return original.ShallowCopy();
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(new ReferenceComparer());
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            Transform t = copy.transform;
            t.SetParentRaw(null);
            if (place != null)
            {
                t.localPosition = place.Item1;
                t.localRotation = place.Item2;
            }
            if (parent != null)
            {
                Vector3 p = t.localPosition;
                Quaternion r = t.localRotation;
                t.SetParent(parent, false);
                if (place != null || worldStays)
                {
                    t.position = p;
                    t.rotation = r;
                }
            }
            if (copy.activeInHierarchy)
            {
                EngineLoop.ForSubtree(copy, EngineLoop.Activate);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false) { tag = source.tag, layer = source.layer };
            copy.SetActiveRaw(source.activeSelf);
            map[source] = copy;
            foreach (Component c in source.Components)
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.GameObjectRef = copy;
                copy.Components.Add(cc);
                map[c] = cc;
            }
            Transform ct = copy.transform;
            ct.CopyLocal(source.transform);
            foreach (Transform child in source.transform.Children)
            {
                CloneTree(child.gameObject, map).transform.SetParentRaw(ct);
            }
            return copy;
        }

        static bool IsEngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    if (!engine && !Serializable(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray)
            {
                return Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || IsEngineType(t) || t.IsSerializable;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null value stays null in the copy. Unity's serializer does not keep null for a
                // field whose type is a custom serializable class; it gives the copy a new default
                // instance instead.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array a:
                    Array na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++)
                    {
                        na.SetValue(CopyValue(a.GetValue(i), map), i);
                    }
                    return na;
                case IList l when value.GetType().IsGenericType:
                    IList nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in l)
                    {
                        nl.Add(CopyValue(item, map));
                    }
                    return nl;
            }
            Type t = value.GetType();
            if (t.IsValueType || !t.IsSerializable)
            {
                return value;
            }
            object copy = Activator.CreateInstance(t, true);
            CopyFields(value, copy, map);
            return copy;
        }

        class ReferenceComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b) => ReferenceEquals(a, b);
            public int GetHashCode(Object o) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
        }
    }
}
