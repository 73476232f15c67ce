/*
 * Runs a single-slot drying box for bombs, with the object that last ran Awake serving as the
 * static Instance. A bomb from the record's GetWebBomb is added, timed against timestamps, and
 * popped as dry once its needed time has elapsed; each step is announced as a HotBoxPush or
 * HotBoxPop message. Save stores when the box was shut and how much drying time was left. Load
 * replays the time that has passed since then.
 */
using XmlModel;
using UIFrame;
using UnityEngine;
using UnityEngine.UI;

public class HoterBox:MonoBehaviour
{
    private long m_ShutTime;
    private long m_LastObjHotTime;//上次弹药未烘干的剩余烘干时间
    private Bomb m_Bomb;
    private long m_HotNeedTime;//烘干该弹药的需要时间
    private long m_AddBombTime;//添加弹药的时间
    private float m_Timer;
    private static HoterBox m_Instance;
    public static HoterBox Instance { get { return m_Instance; } }
    public Bomb Bomb { get { return m_Bomb; } }

    private void Awake()
    {
        m_Instance = this;
        m_ShutTime = TimeUtil.GetTimeStamp();
        m_LastObjHotTime = 0;
        MessageCenter.AddMsgListener(UIMsg.TowerList.Cmd, UIMsg.TowerList.AddNewBomb, OnAddNewBomb);
    }

    /// <summary>
    /// A new bomb is taken in only when the box is empty. Otherwise it waits until Update finds the
    /// box empty and picks the next one from the record.
    /// </summary>
    private void OnAddNewBomb(object p)
    {
        if (m_Bomb==null)
        {
            Add(PlayerRecordManager.Instance.GetCurrentRecord().GetWebBomb());
        }
    }

    public void Load()//加载本地时间
    {
        PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();
        m_ShutTime = record.HotBoxShutTime;
        m_LastObjHotTime = record.HotBoxLastObjHotTime;
        m_HotNeedTime = XmlDataManager.Instance.GetCommonValueConfig().BombSunCureTime;
        Bomb bomb = record.GetWebBomb();
        if (bomb == null)
            return;
        Add(bomb);
        long curTime = TimeUtil.GetTimeStamp();
        // Catches up on the time that passed while the box was shut. Example with a cure time of
        // 60: shut at 1000 with 30 left and now 1100, the first bomb ends at 1030 and pops, and
        // the next ends at 1090 and pops. The third ends at 1150, so it keeps 50 of needed time,
        // counted from its Add just now.
        long objEndTime = m_ShutTime + m_LastObjHotTime;
        while (objEndTime < curTime)
        {
            Pop();
            bomb = record.GetWebBomb();
            if (bomb == null)
                break;
            Add(bomb);

            m_LastObjHotTime = m_HotNeedTime;
            objEndTime += m_LastObjHotTime;
        }
        // When the record runs out of bombs, the loop breaks with objEndTime still in the past,
        // and nothing is adjusted.
        if (objEndTime > curTime)
        {
            m_HotNeedTime = objEndTime - curTime;
        }
    }

    public void Save()
    {
        PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();
        record.HotBoxShutTime = TimeUtil.GetTimeStamp();
        if(m_Bomb!=null)
            record.HotBoxLastObjHotTime = m_HotNeedTime - (TimeUtil.GetTimeStamp() - m_AddBombTime);
        else// An empty box: the next bomb in needs the full drying time.
            record.HotBoxLastObjHotTime = XmlDataManager.Instance.GetCommonValueConfig().BombSunCureTime;
    }

    public void Add(Bomb bomb)
    {
        m_AddBombTime = TimeUtil.GetTimeStamp();
        m_Bomb = bomb;
        m_Timer = 0;
        m_HotNeedTime = XmlDataManager.Instance.GetCommonValueConfig().BombSunCureTime;
        MessageCenter.SendMessage(UIMsg.TowerList.Cmd, UIMsg.TowerList.HotBoxPush, m_Bomb);
    }

    public void Pop()
    {
        m_Bomb.IsDry = true;
        MessageCenter.SendMessage(UIMsg.TowerList.Cmd, UIMsg.TowerList.HotBoxPop, m_Bomb);
        m_Bomb = null;
    }

    public void QuickHot()
    {
        m_HotNeedTime = 0;
    }


    private void Update()
    {
        if (m_Bomb!=null)//需要计时烘干炸弹了
        {
            m_Timer += Time.deltaTime;
            if (m_Timer >= 1)
            {
                if (TimeUtil.GetTimeStamp() - m_AddBombTime > m_HotNeedTime)
                {
                    Pop();//出炉了   
                }
            }
        }
        else//从记录中查找出来烘干吧~
        {
            PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();
            if (record != null)
            {
                Bomb bomb = record.GetWebBomb();
                if (bomb != null)
                    Add(bomb);
            }
        }
    }

    public long GetHotLastTime()
    {
        return m_HotNeedTime - (TimeUtil.GetTimeStamp()-m_AddBombTime);
    }
}
