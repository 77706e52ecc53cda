using System;
using System.Collections.Generic;

/// <summary>
/// Static message bus keyed by name. Listeners are kept per name as plain delegates, so one name
/// can carry listeners of different argument types; a Send calls only the listeners whose type
/// matches its arguments, and goes over a copy of the list so listeners added or removed during a
/// Send take effect from the next one.
/// </summary>
public static class Signal
{
    private static Dictionary<string, List<Delegate>> mListeners = new Dictionary<string, List<Delegate>>();

    public static void AddListener(string i_name, Callback i_callback)
    {
        Add(i_name, i_callback);
    }

    public static void AddListener<T>(string i_name, Callback<T> i_callback)
    {
        Add(i_name, i_callback);
    }

    public static void AddListener<T, U>(string i_name, Callback<T, U> i_callback)
    {
        Add(i_name, i_callback);
    }

    public static void RemoveListener(string i_name, Callback i_callback)
    {
        Remove(i_name, i_callback);
    }

    public static void RemoveListener<T>(string i_name, Callback<T> i_callback)
    {
        Remove(i_name, i_callback);
    }

    public static void RemoveListener<T, U>(string i_name, Callback<T, U> i_callback)
    {
        Remove(i_name, i_callback);
    }

    public static void Send(string i_name)
    {
        Delegate[] listeners = Listeners(i_name);
        for (int i = 0; i < listeners.Length; i++)
        {
            Callback callback = listeners[i] as Callback;
            if (callback != null)
            {
                callback();
            }
        }
    }

    public static void Send<T>(string i_name, T i_arg)
    {
        Delegate[] listeners = Listeners(i_name);
        for (int i = 0; i < listeners.Length; i++)
        {
            Callback<T> callback = listeners[i] as Callback<T>;
            if (callback != null)
            {
                callback(i_arg);
            }
        }
    }

    public static void Send<T, U>(string i_name, T i_arg1, U i_arg2)
    {
        Delegate[] listeners = Listeners(i_name);
        for (int i = 0; i < listeners.Length; i++)
        {
            Callback<T, U> callback = listeners[i] as Callback<T, U>;
            if (callback != null)
            {
                callback(i_arg1, i_arg2);
            }
        }
    }

    private static void Add(string i_name, Delegate i_callback)
    {
        if (i_callback == null)
        {
            return;
        }
        List<Delegate> list;
        if (!mListeners.TryGetValue(i_name, out list))
        {
            list = new List<Delegate>();
            mListeners.Add(i_name, list);
        }
        list.Add(i_callback);
    }

    /// <summary>
    /// Delegates compare equal by target and method, so a new delegate to the same method removes
    /// the one added before. A listener that is not there is ignored.
    /// </summary>
    private static void Remove(string i_name, Delegate i_callback)
    {
        List<Delegate> list;
        if (i_callback == null || !mListeners.TryGetValue(i_name, out list))
        {
            return;
        }
        list.Remove(i_callback);
        if (list.Count == 0)
        {
            mListeners.Remove(i_name);
        }
    }

    private static Delegate[] Listeners(string i_name)
    {
        List<Delegate> list;
        if (!mListeners.TryGetValue(i_name, out list))
        {
            return new Delegate[0];
        }
        return list.ToArray();
    }
}
