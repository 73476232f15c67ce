using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Binds int properties of a data source (ItemSource) to UI handlers: every change the source
/// raises under a bound key reaches the handler. The keys are the source's property names, which
/// UpdateUI reads to push the current values once.
/// </summary>
public abstract class UILogicBase
{
    private INotifyPropChanged m_ItemSource;
    private EventController m_EventController = new EventController();
    private Dictionary<string, Action<int>> m_DicBindings = new Dictionary<string, Action<int>>();

    /// <summary>
    /// Setting it detaches from the previous source and attaches to the new one; the bindings
    /// stay.
    /// </summary>
    public INotifyPropChanged ItemSource
    {
        get { return m_ItemSource; }
        set
        {
            if (m_ItemSource == value)
            {
                return;
            }
            if (m_ItemSource != null)
            {
                m_ItemSource.RemoveEventController(m_EventController);
            }
            m_ItemSource = value;
            if (m_ItemSource != null)
            {
                m_ItemSource.SetEventController(m_EventController);
            }
        }
    }

    /// <summary>
    /// Calls handler with the new value whenever the source raises key. A key has one handler:
    /// binding it again replaces the earlier handler.
    /// </summary>
    protected void SetBinding(string key, Action<int> handler)
    {
        Action<int> old;
        if (m_DicBindings.TryGetValue(key, out old))
        {
            m_EventController.RemoveEventListener(key, old);
        }
        m_DicBindings[key] = handler;
        m_EventController.AddEventListener(key, handler);
    }

    /// <summary>
    /// Calls every bound handler once with the source's current value of its property.
    /// </summary>
    protected void UpdateUI()
    {
        if (m_ItemSource == null)
        {
            return;
        }
        Type sourceType = m_ItemSource.GetType();
        foreach (KeyValuePair<string, Action<int>> binding in m_DicBindings)
        {
            PropertyInfo property = sourceType.GetProperty(binding.Key);
            binding.Value((int)property.GetValue(m_ItemSource));
        }
    }

    /// <summary>
    /// Drops every binding and detaches from the source.
    /// </summary>
    public virtual void Release()
    {
        foreach (KeyValuePair<string, Action<int>> binding in m_DicBindings)
        {
            m_EventController.RemoveEventListener(binding.Key, binding.Value);
        }
        m_DicBindings.Clear();
        ItemSource = null;
    }
}
