using System.Security.Cryptography;
using UnityEngine;

public class LocalSaveMgr : BaseManager
{

    /// <summary>
    /// Singleton reached through BaseManager; the tutorial checkpoint stores its flag here.
    /// </summary>
    public static LocalSaveMgr GetInstance()
    {
        return BaseManager.Get<LocalSaveMgr>();
    }


}
