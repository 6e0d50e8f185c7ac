/*
 * Keeps one list of delegates per GameEvent and routes each broadcast by delegate type. Every
 * AddListener and RemoveListener overload, from zero to three type arguments, funnels into Add and
 * Remove, which store plain Delegate values. Broadcast then filters that list through Get for the
 * Callback type it was called with. A listener added as Callback<int> is not reached by
 * Broadcast<float> on the same event, and nothing reports the mismatch.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Static event hub keyed by GameEvent; a broadcast reaches only the listeners whose Callback takes
/// the same argument types.
/// </summary>
public static class EventManager
{
    /// <summary>
    /// A list is created on the first add for its event and stays in the dictionary even after it
    /// is emptied.
    /// </summary>
    static Dictionary<GameEvent, List<Delegate>> Listeners = new Dictionary<GameEvent, List<Delegate>>();

    public static void AddListener(GameEvent eventType, Callback handler) { Add(eventType, handler); }
    public static void AddListener<T>(GameEvent eventType, Callback<T> handler) { Add(eventType, handler); }
    public static void AddListener<T, U>(GameEvent eventType, Callback<T, U> handler) { Add(eventType, handler); }
    public static void AddListener<T, U, V>(GameEvent eventType, Callback<T, U, V> handler) { Add(eventType, handler); }

    public static void RemoveListener(GameEvent eventType, Callback handler) { Remove(eventType, handler); }
    public static void RemoveListener<T>(GameEvent eventType, Callback<T> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U>(GameEvent eventType, Callback<T, U> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U, V>(GameEvent eventType, Callback<T, U, V> handler) { Remove(eventType, handler); }

    public static void Broadcast(GameEvent eventType)
    {
        foreach (var handler in Get<Callback>(eventType)) handler();
    }

    public static void Broadcast<T>(GameEvent eventType, T arg1)
    {
        foreach (var handler in Get<Callback<T>>(eventType)) handler(arg1);
    }

    public static void Broadcast<T, U>(GameEvent eventType, T arg1, U arg2)
    {
        foreach (var handler in Get<Callback<T, U>>(eventType)) handler(arg1, arg2);
    }

    public static void Broadcast<T, U, V>(GameEvent eventType, T arg1, U arg2, V arg3)
    {
        foreach (var handler in Get<Callback<T, U, V>>(eventType)) handler(arg1, arg2, arg3);
    }

    static void Add(GameEvent eventType, Delegate handler)
    {
        List<Delegate> list;
        if (!Listeners.TryGetValue(eventType, out list))
        {
            list = new List<Delegate>();
            Listeners[eventType] = list;
        }
        // There is no duplicate check: adding the same handler twice makes it run twice per
        // broadcast, and one Remove takes out only one copy.
        list.Add(handler);
    }

    static void Remove(GameEvent eventType, Delegate handler)
    {
        List<Delegate> list;
        if (Listeners.TryGetValue(eventType, out list))
        {
            // Removing from an event that has no list, or removing a handler that is absent, does
            // nothing. A method group of the same instance and method compares equal, which is why
            // SceneFader can pass Fade again to remove it.
            list.Remove(handler);
        }
    }

    /// <summary>
    /// Returns a copy, so a listener may add or remove listeners while the broadcast runs.
    /// </summary>
    static List<D> Get<D>(GameEvent eventType) where D : Delegate
    {
        // An event with no list gives an empty result, so broadcasting with no listeners does
        // nothing.
        var result = new List<D>();
        List<Delegate> list;
        if (Listeners.TryGetValue(eventType, out list))
        {
            foreach (var handler in list)
            {
                // Keeps only handlers whose delegate type fits D. For example, a handler added
                // through AddListener<int, float, UnityAction> is found only by Broadcast<int,
                // float, UnityAction>.
                if (handler is D typed) result.Add(typed);
            }
        }
        return result;
    }
}
