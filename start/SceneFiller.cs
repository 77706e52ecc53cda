// The scenes' wiring, which the engine's editor kept: a walk over the game's components that fills each
// serialized reference still empty with a blank object named after its field (a child of the object
// that holds the field). A field of one of the game's own types takes the one already in the same
// scene or prefab; engine parts (buttons, texts, transforms) and the game's shadowed texts are new
// each time; art and sound are blank placeholders. An array gets one such element (ten of art or sound); a list stays empty; a string is empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class SceneFiller
{
    // Art and sound come in sets (one per borough, level, button state...): ten blanks cover every index the code reads.
    const int ArtCount = 10;

    /// <summary>Fills every component under the given roots, and what it creates, in turn.</summary>
    public static void Fill(params GameObject[] roots)
    {
        Queue<Component> pending = new Queue<Component>(roots.SelectMany(r => r.GetComponentsInChildren<Component>(true)));
        while (pending.Count > 0)
        {
            Component c = pending.Dequeue();
            foreach (Component made in FillFields(c, roots))
            {
                pending.Enqueue(made);
            }
        }
    }

    static bool IsGameType(Type t) => t.Assembly == typeof(SceneFiller).Assembly && (t.Namespace == null || !t.Namespace.StartsWith("UnityEngine"));

    static bool IsAsset(Type t) => typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject);

    static IEnumerable<FieldInfo> SerializedFields(Type type)
    {
        for (Type t = type; t != null && IsGameType(t) && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
                {
                    yield return f;
                }
            }
        }
    }

    static List<Component> FillFields(Component owner, GameObject[] roots)
    {
        List<Component> made = new List<Component>();
        if (IsGameType(owner.GetType()))
        {
            FillFields(owner, owner, roots, made);
        }
        return made;
    }

    // A field of a serializable class or struct of the game's is never null in a scene; its fields are filled too.
    static bool IsDataType(Type t) =>
        IsGameType(t) && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsPrimitive && !t.IsEnum && !t.IsArray && !typeof(Object).IsAssignableFrom(t) && !t.IsGenericType;

    static void FillFields(object target, Component owner, GameObject[] roots, List<Component> made)
    {
        foreach (FieldInfo f in SerializedFields(target.GetType()))
        {
            object value = f.GetValue(target);
            Type t = f.FieldType;
            if (IsDataType(t))
            {
                value = value ?? Activator.CreateInstance(t, true);
                FillFields(value, owner, roots, made);
                f.SetValue(target, value);
                continue;
            }
            if (value is Object o && o != null || (value != null && !(value is Object)))
            {
                continue;
            }
            if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()))
            {
                Type e = t.GetElementType();
                Array a = Array.CreateInstance(e, IsAsset(e) ? ArtCount : 1);
                for (int i = 0; i < a.Length; i++)
                {
                    a.SetValue(e == typeof(GameObject) ? Child(owner, f.Name + i).gameObject
                        : e == typeof(Transform) ? Child(owner, f.Name + i)
                        : IsAsset(e) ? Placeholder(e, f.Name + i)
                        : typeof(Component).IsAssignableFrom(e) && !e.IsAbstract ? Made(made, Add(Child(owner, f.Name + i).gameObject, e))
                        : null, i);
                }
                f.SetValue(target, a);
            }
            else if (t == typeof(string))
            {
                f.SetValue(target, "");
            }
            else if (t.IsArray)
            {
                f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
            }
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                f.SetValue(target, Activator.CreateInstance(t));
            }
            else if (IsAsset(t))
            {
                f.SetValue(target, Placeholder(t, f.Name));
            }
            else if (t == typeof(GameObject))
            {
                f.SetValue(target, Child(owner, f.Name).gameObject);
            }
            else if (t == typeof(Transform))
            {
                f.SetValue(target, Child(owner, f.Name));
            }
            else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
            {
                Component existing = IsGameType(t) && t != typeof(ShadowedText) || t == typeof(Camera)
                    ? roots.SelectMany(r => r.GetComponentsInChildren<Component>(true)).FirstOrDefault(t.IsInstanceOfType)
                    : null;
                if (existing == null)
                {
                    existing = Add(Child(owner, f.Name).gameObject, t);
                    made.Add(existing);
                }
                f.SetValue(target, existing);
            }
        }
    }

    /// <summary>Adds a component as the editor does: a button or toggle comes with the image that shows it.</summary>
    public static Component Add(GameObject g, Type t)
    {
        Component c = g.AddComponent(t);
        if (c is UnityEngine.UI.Selectable s)
        {
            s.targetGraphic = g.AddComponent<UnityEngine.UI.Image>();
        }
        return c;
    }

    static Component Made(List<Component> made, Component c)
    {
        made.Add(c);
        return c;
    }

    static Transform Child(Component owner, string name)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(owner.transform, false);
        return g.transform;
    }

    static Object Placeholder(Type t, string name)
    {
        Object o = t == typeof(Texture2D) ? new Texture2D(1, 1)
            : t == typeof(TextAsset) ? new TextAsset("")
            : (Object)Activator.CreateInstance(t, true);
        o.name = name;
        return o;
    }
}
