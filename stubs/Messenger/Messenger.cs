// Stand-in for the "Advanced C# Messenger" script: named events with typed listeners. A broadcast with no listener throws, as with the script's REQUIRE_LISTENER.
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
public delegate void Callback<T, U, V, X>(T arg1, U arg2, V arg3, X arg4);

public class BroadcastException : Exception
{
    public BroadcastException(string msg) : base(msg) { }
}

public class ListenerException : Exception
{
    public ListenerException(string msg) : base(msg) { }
}

public static class Messenger
{
    static readonly Dictionary<string, Delegate> table = new Dictionary<string, Delegate>();
    static MessengerHelper helper;

    // The script's helper object is kept across scenes; when it is gone the engine was reset, and so are the listeners.
    public static Dictionary<string, Delegate> eventTable
    {
        get
        {
            if (helper == null || helper.gameObject == null)
            {
                table.Clear();
                helper = new GameObject("MessengerHelper").AddComponent<MessengerHelper>();
                UnityEngine.Object.DontDestroyOnLoad(helper.gameObject);
            }
            return table;
        }
    }

    static void Add(string eventType, Delegate listener)
    {
        eventTable.TryGetValue(eventType, out Delegate d);
        if (d != null && d.GetType() != listener.GetType())
            throw new ListenerException("Listener for " + eventType + " has type " + listener.GetType().Name + "; the event's listeners have type " + d.GetType().Name);
        table[eventType] = Delegate.Combine(d, listener);
    }

    static void Remove(string eventType, Delegate listener)
    {
        if (!eventTable.TryGetValue(eventType, out Delegate d)) throw new ListenerException("No listeners for " + eventType);
        if (d.GetType() != listener.GetType()) throw new ListenerException("Listener for " + eventType + " has the wrong type " + listener.GetType().Name);
        d = Delegate.Remove(d, listener);
        if (d == null) table.Remove(eventType); else table[eventType] = d;
    }

    static T Get<T>(string eventType) where T : class
    {
        if (!eventTable.TryGetValue(eventType, out Delegate d)) throw new BroadcastException("Broadcasting " + eventType + " but nobody listens");
        return d as T ?? throw new BroadcastException("Broadcasting " + eventType + " with arguments that do not match its listeners (" + d.GetType().Name + ")");
    }

    public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
    public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
    public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }
    public static void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Add(eventType, handler); }
    public static void AddListener<T, U, V, X>(string eventType, Callback<T, U, V, X> handler) { Add(eventType, handler); }

    public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
    public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U, V, X>(string eventType, Callback<T, U, V, X> handler) { Remove(eventType, handler); }

    public static void Broadcast(string eventType) { Get<Callback>(eventType)(); }
    public static void Broadcast<T>(string eventType, T arg1) { Get<Callback<T>>(eventType)(arg1); }
    public static void Broadcast<T, U>(string eventType, T arg1, U arg2) { Get<Callback<T, U>>(eventType)(arg1, arg2); }
    public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3) { Get<Callback<T, U, V>>(eventType)(arg1, arg2, arg3); }
    public static void Broadcast<T, U, V, X>(string eventType, T arg1, U arg2, V arg3, X arg4) { Get<Callback<T, U, V, X>>(eventType)(arg1, arg2, arg3, arg4); }
}

// The script's scene-surviving helper object (named "MessengerHelper").
public sealed class MessengerHelper : MonoBehaviour { }
