/*
 * Keeps a registry of renderers by name, so their sorting order can be changed and later restored
 * by name. RenderProxy holds the order to restore, and DragonMeshLayMgr is a lazily created single
 * instance that looks up proxies and logs an error for unknown names.
 */
using System.Collections.Generic;
using DragonBones;
using UnityEngine;

public class RenderProxy
{
    public Renderer renderer;
    public int orginOrder;
    private bool m_IsOrderSet;

    public void SetOrder(int order)
    {
        // Saves the current order only on the first call before ResetOrder, so a second SetOrder
        // keeps the original value.
        if (!m_IsOrderSet)
        {
            orginOrder = renderer.sortingOrder;
            m_IsOrderSet = true;
        }
        renderer.sortingOrder = order;

        PLog.Debug(" SetMeshSortOrder {0}", renderer.name);
    }

    public void ResetOrder()
    {
        // Restores the order saved by the first SetOrder, or the order captured in AddMeshRender
        // if SetOrder was never called.
        renderer.sortingOrder = orginOrder;
        m_IsOrderSet = false;
        PLog.Debug(" ResetOrder {0}", renderer.name);
    }
}

public class DragonMeshLayMgr
{
    Dictionary<string, RenderProxy> m_RendererList;
    static DragonMeshLayMgr m_Instance;
    /// <summary>
    /// Created on first access, so every caller shares one registry.
    /// </summary>
    public static DragonMeshLayMgr Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new DragonMeshLayMgr();
            }

            return m_Instance;
        }
    }

    private DragonMeshLayMgr()
    {
        m_RendererList = new Dictionary<string, RenderProxy>();
    }

    public void SetMeshSortOrder(string renderName, int order)
    {
        RenderProxy renderProxy = null;
        if(m_RendererList.TryGetValue(renderName, out renderProxy))
        {
            renderProxy.SetOrder(order);
        } else
        {
            PLog.Error("DragonMeshLayMgr SetMeshSortOrder {0} 未找到", renderName);
        }
    }

    public void ResetMeshSortOrder(string renderName)
    {
        RenderProxy renderProxy = null;
        if (m_RendererList.TryGetValue(renderName, out renderProxy))
        {
            renderProxy.ResetOrder();
        }
        else
        {
            PLog.Error("DragonMeshLayMgr ResetMeshSortOrder {0} 未找到", renderName);
        }
    }

    public void AddRender(string renderName, RenderProxy renderer)
    {
        // A duplicate name is ignored, so the first renderer registered under a name keeps it.
        if (!m_RendererList.ContainsKey(renderName))
        {
            m_RendererList[renderName] = renderer;
        }
    }

    public void AddMeshRender(string renderName, MeshRenderer renderer)
    {
        PLog.Debug("AddMeshRender renderName:{0}", renderName);
        RenderProxy renderProxy = new RenderProxy();
        renderProxy.renderer = renderer;
        // Captures the order at registration, so ResetOrder has a value even before any SetOrder.
        renderProxy.orginOrder = renderer.sortingOrder;
        AddRender(renderName, renderProxy);
    }

    public void Clear()
    {
        // Drops all proxies without restoring their orders, so each renderer keeps the order it
        // had.
        m_RendererList.Clear();
    }
}
