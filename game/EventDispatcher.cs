/*
 * Gives every part of the game one static event table, so broadcasters and listeners never hold
 * references to each other; each call forwards unchanged to the shared EventController, keeping
 * its type matching and snapshot rules.
 */
using System;

/// <summary>
/// The game's event bus: string-named events with 0 to 3 arguments, over one EventController.
/// </summary>
public static class EventDispatcher
{
    /// <summary>
    /// Every broadcast reaches every listener of its name in the process, which is why Damager's
    /// handlers compare the GameObject argument against their own before acting.
    /// </summary>
    private static EventController m_EventController = new EventController();

    public static void AddEventListener(string eventType, Action handler)
    {
        m_EventController.AddEventListener(eventType, handler);
    }

    public static void AddEventListener<T>(string eventType, Action<T> handler)
    {
        m_EventController.AddEventListener(eventType, handler);
    }

    public static void AddEventListener<T, U>(string eventType, Action<T, U> handler)
    {
        m_EventController.AddEventListener(eventType, handler);
    }

    public static void AddEventListener<T, U, V>(string eventType, Action<T, U, V> handler)
    {
        m_EventController.AddEventListener(eventType, handler);
    }

    /// <summary>
    /// The shared controller keeps each delegate and its target object until removed with an equal
    /// delegate, so a component that adds listeners removes them too, as Damager does in OnDestroy
    /// for each one added in Init.
    /// </summary>
    public static void RemoveEventListener(string eventType, Action handler)
    {
        m_EventController.RemoveEventListener(eventType, handler);
    }

    public static void RemoveEventListener<T>(string eventType, Action<T> handler)
    {
        m_EventController.RemoveEventListener(eventType, handler);
    }

    public static void RemoveEventListener<T, U>(string eventType, Action<T, U> handler)
    {
        m_EventController.RemoveEventListener(eventType, handler);
    }

    public static void RemoveEventListener<T, U, V>(string eventType, Action<T, U, V> handler)
    {
        m_EventController.RemoveEventListener(eventType, handler);
    }

    public static void TriggerEvent(string eventType)
    {
        m_EventController.TriggerEvent(eventType);
    }

    public static void TriggerEvent<T>(string eventType, T arg1)
    {
        m_EventController.TriggerEvent(eventType, arg1);
    }

    public static void TriggerEvent<T, U>(string eventType, T arg1, U arg2)
    {
        m_EventController.TriggerEvent(eventType, arg1, arg2);
    }

    public static void TriggerEvent<T, U, V>(string eventType, T arg1, U arg2, V arg3)
    {
        m_EventController.TriggerEvent(eventType, arg1, arg2, arg3);
    }
}
