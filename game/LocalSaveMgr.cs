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

    /// <summary>
    /// The PlayerPrefs value of key; 0 if it was never set.
    /// </summary>
    public int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }


}
