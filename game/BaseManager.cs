using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the game's managers. Get&lt;T&gt;() returns the one instance of T, creating it on first
/// use on its own GameObject that survives scene loads.
/// </summary>
public class BaseManager : MonoBehaviour
{
    private static Dictionary<Type, BaseManager> m_DicManagers = new Dictionary<Type, BaseManager>();

    /// <summary>
    /// A manager whose object was destroyed is created again.
    /// </summary>
    public static T Get<T>() where T : BaseManager
    {
        BaseManager manager;
        m_DicManagers.TryGetValue(typeof(T), out manager);
        if (manager == null)
        {
            GameObject go = new GameObject(typeof(T).Name);
            DontDestroyOnLoad(go);
            manager = go.AddComponent<T>();
            m_DicManagers[typeof(T)] = manager;
        }
        return (T)manager;
    }
}
