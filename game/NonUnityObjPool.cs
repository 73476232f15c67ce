/*
 * Keeps reusable non-Unity objects in a free list and in an in-use dictionary keyed by
 * GetHashCode; subclasses supply the objects by overriding Create, whose base version returns
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class NonUnityObjPool
{
    private int initialPoolCount;
    string m_PoolName;
    List<INonUintyPoolObj> m_FreeObjList;
    Dictionary<int, INonUintyPoolObj> m_UsingObjDic;
    public void Init(string name,int poolCount = 10)
    {
        m_PoolName = name;
        initialPoolCount = poolCount;
        m_FreeObjList = new List<INonUintyPoolObj>();
        for(int i = 0;i< initialPoolCount; ++i)
        {
            INonUintyPoolObj monster = Create();
            monster.SetReferences(this);
            m_FreeObjList.Add(monster);
        }
        m_UsingObjDic = new Dictionary<int, INonUintyPoolObj>();
    }
    public virtual INonUintyPoolObj Create()
    {
        return null;
    }
    /// <summary>
    /// Takes the first free object, or creates and registers a new one when the list is empty;
    /// after Init(name, 2), a third Pop with no Push in between creates a third object.
    /// </summary>
    public INonUintyPoolObj Pop(Vector3 _pos, Vector3 _dir, GameObject _roadObj, bool isPlayClimbingAni = true)
    {
        INonUintyPoolObj monster = null;
        if(m_FreeObjList.Count > 0)
        {
            monster = m_FreeObjList[0];
            monster.OnWake(_pos, _dir, _roadObj,isPlayClimbingAni);
            m_UsingObjDic.Add(monster.GetHashCode(), monster);
            m_FreeObjList.RemoveAt(0);
        }
        else
        {
            monster = Create();
            monster.SetReferences(this);
            m_UsingObjDic.Add(monster.GetHashCode(), monster);
            monster.OnWake(_pos, _dir, _roadObj, isPlayClimbingAni);
        }
        return monster;
    }
    public void Push(INonUintyPoolObj obj)
    {
        // An object that is not currently in use, including one already pushed, is only logged and
        // is never added to the free list a second time.
        if (m_UsingObjDic.ContainsKey(obj.GetHashCode()))
        {
            m_UsingObjDic.Remove(obj.GetHashCode());
            obj.OnSleep();
            m_FreeObjList.Add(obj);
        }
        else
        {
            PLog.Error("池对象{0},{1}，回收时不是池内的", m_PoolName,obj.GetHashCode());
        }
    }
}
