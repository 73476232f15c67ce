/*
 * Posts usage statistics to a stats server as form data. Init must run first: it sets Instance,
 * creates the message map and caches the device identifier and a device description string.
 * Online, IntoLevel and LeaveLevel each send one event keyed by the device identifier. Add sends
 * free-form text and throttles repeats of the same text to one upload per three seconds. Each post
 * runs as a coroutine on this component with a one-second timeout, and its outcome is not checked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Tracks one message text: its hash as the map key, how many times Add saw it, and when it was
/// last uploaded in realtimeSinceStartup seconds.
/// </summary>
class UpLoadInfo
{
    public string txt;
    public int count;
    public float time;
    public int hash;
}

//统计玩家信息，玩家id，玩家进行到那个一个关卡，在这个关卡停留的时间，用于分析玩家
public class InfoUpLoadMgr : MonoBehaviour
{
    // STATS_SERVER_URL, read once, points the uploads at another server (for example one on this machine).
    static readonly string SERVER_URL = System.Environment.GetEnvironmentVariable("STATS_SERVER_URL") ?? "http://203.0.113.47/record.php";

    //方便数据分析和上传统一格式
    string m_SystemInfo;
    string m_DeviceUniqueIdentifier;

    Dictionary<int, UpLoadInfo> m_UpLoadInfoDic;
    static InfoUpLoadMgr m_InfoUpLoadMgr;
    public static InfoUpLoadMgr Instance { get { return m_InfoUpLoadMgr; } }

    public void Init()
    {
        m_InfoUpLoadMgr = this;
        m_UpLoadInfoDic = new Dictionary<int, UpLoadInfo>();
        this.m_DeviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;

        //填充基础上传数据
        this.m_SystemInfo = "DeviceName:" + SystemInfo.deviceName + ",DeviceUniqueIdentifier:" + SystemInfo.deviceUniqueIdentifier;
        this.m_SystemInfo = m_SystemInfo + ",DperatingSystem:" + SystemInfo.operatingSystem + ",SystemMemorySize:" + SystemInfo.systemMemorySize;
    }

	public void Online()
    {
        //设备名称, 设备唯一标识符
        WWWForm wf = new WWWForm();
        wf.AddField("id", this.m_DeviceUniqueIdentifier);
        wf.AddField("act", "online");
        wf.AddField("info", this.m_SystemInfo);
        StartCoroutine(SendData(wf));
    }

    //玩家进入关卡
    public void IntoLevel(int level)
    {
        //当前玩家属性上传
        List<PlayerProperty> listPlayerProperty = PlayerRecordManager.Instance.GetCurrentRecord().PropertyList;

        WWWForm data = new WWWForm();
        data.AddField("id", this.m_DeviceUniqueIdentifier);
        data.AddField("sceneid", level);
        data.AddField("act", "intoscene");

        string propString = "";
        foreach (var item in listPlayerProperty)
        {
            // Each property becomes "Prop:Level " with a trailing space, so two properties give
            // something like "A:3 B:1 ", and an empty list sends an empty string.
            propString += item.Prop.ToString() + ":" + item.Level.ToString() + " ";
        }

        data.AddField("props", propString);

        StartCoroutine(SendData(data));
    }

    public void LeaveLevel(int level, int sceneTime, int star)
    {
        WWWForm data = new WWWForm();
        data.AddField("id", this.m_DeviceUniqueIdentifier);
        data.AddField("act", "leavescene");

        data.AddField("sceneid", level);
        data.AddField("star", star);
        data.AddField("time", sceneTime);

        StartCoroutine(SendData(data));
    }

    IEnumerator SendData(WWWForm form)
    {
        UnityWebRequest request = UnityWebRequest.Post(SERVER_URL, form);
        // The timeout is in seconds; the request is disposed after it finishes or times out,
        // whatever its result.
        request.timeout = 1;
        yield return request.SendWebRequest();
        request.Dispose();
    }

    public void Add(string txt)
    {
        UpLoadInfo info;
        // Messages are keyed by string hash code, so two texts with equal hashes share one entry,
        // and later uploads for that entry send the first text.
        if (m_UpLoadInfoDic.TryGetValue(txt.GetHashCode(), out info))
        {
            // Throttle example: the first Add at 0 s uploads; an Add at 2 s only raises count to
            // 2; an Add at 4 s (0 + 3 < 4) uploads again, resets time to 4 and raises count to 3.
            if (info.time + 3 < Time.realtimeSinceStartup)
            {
                info.time = Time.realtimeSinceStartup;
                info.count++;
                // 三秒后再次上传 
                UpLoad(info);
            }
            else
            {
                info.count++;
            }
        }
        else
        {
            info = new UpLoadInfo();
            info.count = 1;
            info.hash = txt.GetHashCode();
            info.time = Time.realtimeSinceStartup;
            info.txt = txt;
            m_UpLoadInfoDic[info.hash] = info;

            UpLoad(info);
        }
    }

    void UpLoad(UpLoadInfo upLoadInfo)
    {
        //设备名称, 设备唯一标识符
        var content = this.m_SystemInfo + "\n" + "[" + upLoadInfo.txt + "]" + "\n";
        StartCoroutine(SendServer(content));
    }

    IEnumerator SendServer(string message)
    {
        WWWForm wf = new WWWForm();
        wf.AddField("info", message);
        UnityWebRequest request = UnityWebRequest.Post(SERVER_URL, wf);
        request.timeout = 1;
        yield return request.SendWebRequest();
        Debug.Log("request.downloadHandler.data: " + request.downloadHandler.text);
        request.Dispose();
    }
}
