/*
 * Keeps, per event name, the list of delegates added for it, in the order added, and on a trigger
 * calls each one whose delegate type equals the Action type built from the trigger's type
 * arguments. The Add and Remove overloads differ only in the delegate type they pass down. Each
 * TriggerEvent overload snapshots the list, then filters it by type. BattleData keeps a list of
 * these to notify, and EventDispatcher wraps one shared instance.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A table of string-named events with listeners of 0 to 3 arguments. A trigger reaches the
/// listeners of that name whose signature matches the trigger's; the same listener may be added
/// twice, and removal takes one matching delegate if there is one.
/// </summary>
public class EventController
{
    /// <summary>
    /// Listeners of different signatures may share one name; the list holds them all and the
    /// triggers sort them out by type.
    /// </summary>
    private Dictionary<string, List<Delegate>> m_DicEvents = new Dictionary<string, List<Delegate>>();

    private void AddListener(string eventType, Delegate handler)
    {
        List<Delegate> handlers;
        if (!m_DicEvents.TryGetValue(eventType, out handlers))
        {
            handlers = new List<Delegate>();
            m_DicEvents.Add(eventType, handlers);
        }
        // Duplicates are not checked, so a listener added twice runs twice per trigger.
        handlers.Add(handler);
    }

    /// <summary>
    /// Removes the last added listener equal to handler; unknown names and handlers are ignored.
    /// </summary>
    private void RemoveListener(string eventType, Delegate handler)
    {
        List<Delegate> handlers;
        if (!m_DicEvents.TryGetValue(eventType, out handlers))
        {
            return;
        }
        // Delegate equality compares target and method, so the same method group passed again
        // finds the earlier entry; LastIndexOf makes the newest duplicate go first.
        int index = handlers.LastIndexOf(handler);
        if (index >= 0)
        {
            handlers.RemoveAt(index);
        }
        // Dropping the empty list makes later triggers of this name stop at the null from
        // GetListeners.
        if (handlers.Count == 0)
        {
            m_DicEvents.Remove(eventType);
        }
    }

    /// <summary>
    /// A copy of the listeners, so listeners may add or remove listeners while being called.
    /// </summary>
    private Delegate[] GetListeners(string eventType)
    {
        List<Delegate> handlers;
        if (!m_DicEvents.TryGetValue(eventType, out handlers))
        {
            return null;
        }
        // Because this is a snapshot, a listener added during a trigger is first called on the
        // next one, and one removed during it is still called this time.
        return handlers.ToArray();
    }

    public void AddEventListener(string eventType, Action handler)
    {
        AddListener(eventType, handler);
    }

    public void AddEventListener<T>(string eventType, Action<T> handler)
    {
        AddListener(eventType, handler);
    }

    public void AddEventListener<T, U>(string eventType, Action<T, U> handler)
    {
        AddListener(eventType, handler);
    }

    public void AddEventListener<T, U, V>(string eventType, Action<T, U, V> handler)
    {
        AddListener(eventType, handler);
    }

    public void RemoveEventListener(string eventType, Action handler)
    {
        RemoveListener(eventType, handler);
    }

    public void RemoveEventListener<T>(string eventType, Action<T> handler)
    {
        RemoveListener(eventType, handler);
    }

    public void RemoveEventListener<T, U>(string eventType, Action<T, U> handler)
    {
        RemoveListener(eventType, handler);
    }

    public void RemoveEventListener<T, U, V>(string eventType, Action<T, U, V> handler)
    {
        RemoveListener(eventType, handler);
    }

    public void TriggerEvent(string eventType)
    {
        Delegate[] handlers = GetListeners(eventType);
        if (handlers == null)
        {
            return;
        }
        for (int i = 0; i < handlers.Length; i++)
        {
            Action action = handlers[i] as Action;
            if (action != null)
            {
                action();
            }
        }
    }

    public void TriggerEvent<T>(string eventType, T arg1)
    {
        Delegate[] handlers = GetListeners(eventType);
        if (handlers == null)
        {
            return;
        }
        for (int i = 0; i < handlers.Length; i++)
        {
            // T comes from the trigger call, so BattleData passing an int value reaches only
            // Action<int> listeners of that name; an Action<long> or a no-argument Action under
            // the same name is skipped without error.
            Action<T> action = handlers[i] as Action<T>;
            if (action != null)
            {
                action(arg1);
            }
        }
    }

    public void TriggerEvent<T, U>(string eventType, T arg1, U arg2)
    {
        Delegate[] handlers = GetListeners(eventType);
        if (handlers == null)
        {
            return;
        }
        for (int i = 0; i < handlers.Length; i++)
        {
            Action<T, U> action = handlers[i] as Action<T, U>;
            if (action != null)
            {
                action(arg1, arg2);
            }
        }
    }

    public void TriggerEvent<T, U, V>(string eventType, T arg1, U arg2, V arg3)
    {
        Delegate[] handlers = GetListeners(eventType);
        if (handlers == null)
        {
            return;
        }
        for (int i = 0; i < handlers.Length; i++)
        {
            Action<T, U, V> action = handlers[i] as Action<T, U, V>;
            if (action != null)
            {
                action(arg1, arg2, arg3);
            }
        }
    }
}
