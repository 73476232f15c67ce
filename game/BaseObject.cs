using UnityEngine;

/// <summary>
/// 基础脚本
/// </summary>
public class BaseObject : MonoBehaviour, IPauseGame
{
    public bool m_IsPause = false;    //物体是否暂停
    /// <summary>
    /// This is static and shared by every instance. It holds the time of the latest pause and is
    /// not reset on resume.
    /// </summary>
    public static float m_PauseTime = 0; //暂停计时
    
    //游戏暂停后回调 一般是暂停协程
    public virtual void OnPauseGame()
    {
        m_IsPause = true;
        m_PauseTime = Time.time;
    }

    //游戏恢复后回调 一般是开启协程
    public virtual void OnUnPauseGame()
    {
        m_IsPause = false;
    }
}
