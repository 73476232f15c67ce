/*
 * Keeps timestamped log lines in memory and, when file output is on, appends them to a text file
 * in batches. PLog's static methods put a level tag before each message, send it to the Unity
 * console and hand it to the LogTxtManager singleton. That singleton stores every line and writes
 * the new ones to disk on every fifth line and on Close. Init must run first: it sets the file
 * path, deletes the previous file and creates the builder that the formatted PLog overloads use.
 * GetLog returns only the newest fifty lines as one string.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
public class LogTxtManager
{
    private string m_LogFilePath;
    private List<string> m_LogTxt;
    /// <summary>
    /// Index of the first buffered line not yet in the file, so each write appends only the lines
    /// after it.
    /// </summary>
    private int m_LastWriteFileIndex;
    /// <summary>
    /// Stays false until Init(true) is called; while it is false, WriteLogFile returns at once and
    /// lines live only in memory.
    /// </summary>
    private bool m_IsWriteFile;


    private static LogTxtManager m_LogTxtManagerInstance;
    private LogTxtManager()
    {
        m_LogTxt = new List<string>();
        m_LastWriteFileIndex = 0;
        m_IsWriteFile = false;
    }

    /// <summary>
    /// The single instance is created on first access and then reused.
    /// </summary>
    public static LogTxtManager Instance
    {
        get
        {
            if (m_LogTxtManagerInstance == null)
            {
                m_LogTxtManagerInstance = new LogTxtManager();
            }
            return m_LogTxtManagerInstance;
        }
    }

    public void AddLog(string txt)
    {
        // Each line starts with the seconds since startup in brackets, e.g. "[12.5]Warn:x".
        string strRealTime = "[" + Time.realtimeSinceStartup.ToString() + "]";
        string curTxt = strRealTime + txt;
        m_LogTxt.Add(curTxt);
        if (m_LogTxt.Count % 5 == 0)
        {
            WriteLogFile();
        }
    }

    /// <summary>
    /// Writes any lines left over since the last batch of five.
    /// </summary>
    public void Close()
    {
        WriteLogFile();
    }

    private void WriteLogFile()
    {
        if (!m_IsWriteFile)
            return;
        FileInfo logFile = new FileInfo(m_LogFilePath);
        StreamWriter sw;
        // CreateText is used when the file is missing and AppendText otherwise, so lines from
        // earlier batches in this run are kept.
        if (!logFile.Exists)
        {
            sw = logFile.CreateText();
        }
        else
        {
            sw = logFile.AppendText();
        }

        for (int i = m_LastWriteFileIndex; i < m_LogTxt.Count; ++i)
        {
            sw.WriteLine(m_LogTxt[i]);
        }
        // Marks every buffered line as written so the next call starts after them.
        m_LastWriteFileIndex = m_LogTxt.Count;
        sw.Close();
        sw.Dispose();
    }

    public string GetLog()
    {
        int maxLogNumber = 50;
        string strLog = "";
        int startIndex = 0;
        if (m_LogTxt.Count > maxLogNumber)
        {
            startIndex = m_LogTxt.Count - maxLogNumber;
        }
        for (int i = startIndex; i < m_LogTxt.Count; ++i)
        {
            strLog += m_LogTxt[i];
            strLog += "\n";
        }
        return strLog;
    }

    /// <summary>
    /// 逻辑层要写日志到文件需要修改这里
    /// </summary>
    public void Init(bool isWrite)
    {
        // The path must be set before ClearLogFile deletes the previous file; the file is deleted
        // even when isWrite is false.
        this.m_IsWriteFile = isWrite;
        InitLogPath();
        ClearLogFile();
        PLog.Init();
    }

    private void InitLogPath()
    {
        string path = string.Empty;
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
                path = Application.dataPath;
                break;
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                path = Application.persistentDataPath;
                break;
            default:
                path = Application.persistentDataPath;
                break;
        }
        // On Windows the file sits in the data folder; on all other platforms it goes under the
        // persistent data folder.
        m_LogFilePath = path + "/climbingpk.txt";
    }

    private void ClearLogFile()
    {
        FileInfo logFile = new FileInfo(m_LogFilePath);
        if (logFile.Exists)
        {
            logFile.Delete();
        }
    }
}

public class PLog
{
    /// <summary>
    /// One builder shared by every formatted overload; each call clears it first and then reads it
    /// twice.
    /// </summary>
    static System.Text.StringBuilder sb;
    static string m_Debug = "Debug:";
    static string m_Warn = "Warn:";
    static string m_Error = "Error:";
    static string m_Trace = "Trace:";

    public static void Init()
    {
        sb = new System.Text.StringBuilder();
    }
    public static void Warn(string log)
    {
        UnityEngine.Debug.LogWarning(m_Warn + log);
        LogTxtManager.Instance.AddLog(m_Warn + log);
    }

    public static void Error(string log)
    {
        UnityEngine.Debug.LogError(m_Error + log);
        LogTxtManager.Instance.AddLog(m_Error + log);
    }

    public static void Debug(string log)
    {
        UnityEngine.Debug.Log(m_Debug + log);
        LogTxtManager.Instance.AddLog(m_Debug + log);
    }

    public static void Debug(string fmt, params object[] arg)
    {

        sb.Clear();
        sb.AppendFormat(fmt, arg);
        UnityEngine.Debug.Log(m_Debug + sb.ToString());
        LogTxtManager.Instance.AddLog(m_Debug + sb.ToString());
    }

    public static void Debug(GameObject obj, string fmt, params object[] arg)
    {
        sb.Clear();
        // The GameObject overloads put the object's name and hash code before the formatted
        // message.
        sb.AppendFormat("[obj:{0} hashID:{1}]", obj.name, obj.GetHashCode());
        sb.AppendFormat(fmt, arg);
        UnityEngine.Debug.Log(m_Debug + sb.ToString());
        LogTxtManager.Instance.AddLog(m_Debug + sb.ToString());
    }

    public static void Error(string fmt, params object[] arg)
    {
        sb.Clear();
        sb.AppendFormat(fmt, arg);
        UnityEngine.Debug.LogError(m_Error + sb.ToString());
        LogTxtManager.Instance.AddLog(m_Error + sb.ToString());
    }

    public static void Error(GameObject obj, string fmt, params object[] arg)
    {
        sb.Clear();
        sb.AppendFormat("[obj:{0} hashID:{1}]", obj.name, obj.GetHashCode());
        sb.AppendFormat(fmt, arg);
        UnityEngine.Debug.LogError(m_Error + sb.ToString());
        LogTxtManager.Instance.AddLog(m_Error + sb.ToString());
    }

    public static void Warn(string fmt, params object[] arg)
    {
        sb.Clear();
        sb.AppendFormat(fmt, arg);
        UnityEngine.Debug.LogWarning(m_Warn + sb.ToString());
        LogTxtManager.Instance.AddLog(m_Warn + sb.ToString());
    }

    public static void Warn(GameObject obj, string fmt, params object[] arg)
    {
        sb.Clear();
        sb.AppendFormat("[obj:{0} hashID:{1}]", obj.name, obj.GetHashCode());
        sb.AppendFormat(fmt, arg);
        UnityEngine.Debug.LogWarning(m_Warn + sb.ToString());
        LogTxtManager.Instance.AddLog(m_Warn + sb.ToString());
    }

    public static void Trace(string fmt, params object[] arg)
    {
        sb.Clear();
        sb.AppendFormat(fmt, arg);
        UnityEngine.Debug.Log(m_Trace + sb.ToString());
        LogTxtManager.Instance.AddLog(m_Trace + sb.ToString());
    }

    public static void Trace(GameObject obj, string fmt, params object[] arg)
    {
        sb.Clear();
        sb.AppendFormat("[obj:{0} hashID:{1}]", obj.name, obj.GetHashCode());
        sb.AppendFormat(fmt, arg);
        UnityEngine.Debug.Log(m_Trace + sb.ToString());
        LogTxtManager.Instance.AddLog(m_Trace + sb.ToString());
    }
}
