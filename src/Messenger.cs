using System;
using System.Collections.Generic;

/// <summary>
/// Event bus keyed by event name, with handlers of no argument or one typed argument. A dispatch
/// calls the handlers of the matching type registered when it starts; with none it does nothing.
/// </summary>
public static class Messenger
{
    private static Dictionary<string, List<Delegate>> m_listeners = new Dictionary<string, List<Delegate>>();

    public static void AddListener(string evt, Action handler)
    {
        Add(evt, handler);
    }

    public static void AddListener<T>(string evt, Action<T> handler)
    {
        Add(evt, handler);
    }

    public static void RemoveListener(string evt, Action handler)
    {
        Remove(evt, handler);
    }

    public static void RemoveListener<T>(string evt, Action<T> handler)
    {
        Remove(evt, handler);
    }

    public static void DispatchEvent(string evt)
    {
        foreach (Delegate handler in Snapshot(evt))
        {
            Action action = handler as Action;
            if (action != null)
            {
                action();
            }
        }
    }

    public static void DispatchEvent<T>(string evt, T arg)
    {
        foreach (Delegate handler in Snapshot(evt))
        {
            Action<T> action = handler as Action<T>;
            if (action != null)
            {
                action(arg);
            }
        }
    }

    private static void Add(string evt, Delegate handler)
    {
        List<Delegate> list;
        if (!m_listeners.TryGetValue(evt, out list))
        {
            list = new List<Delegate>();
            m_listeners[evt] = list;
        }
        list.Add(handler);
    }

    private static void Remove(string evt, Delegate handler)
    {
        List<Delegate> list;
        if (m_listeners.TryGetValue(evt, out list))
        {
            list.Remove(handler);
        }
    }

    // Handlers add and remove listeners while a dispatch runs, so it goes over a copy.
    private static Delegate[] Snapshot(string evt)
    {
        List<Delegate> list;
        return m_listeners.TryGetValue(evt, out list) ? list.ToArray() : new Delegate[0];
    }
}
