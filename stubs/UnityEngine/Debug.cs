// Stand-in for Unity's Debug (Unity is not available here): log calls print one line to standard output and raise Application.logMessageReceived; drawing calls do nothing.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        static readonly object s_Lock = new object();

        public static void Log(object message)
        {
            Write(LogType.Log, ToText(message), string.Empty);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args), string.Empty);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, ToText(message), string.Empty);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, ToText(message), string.Empty);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args), string.Empty);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty);
        }

        /// <summary>
        /// Draws nothing here; Unity draws the ray as a line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        static string ToText(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        /// <summary>
        /// Output goes to standard output as one prefixed line, with an exception keeping only its
        /// first stack frame, and then to Application.RaiseLog; Unity writes to its Console window
        /// and log file instead.
        /// </summary>
        static void Write(LogType type, string text, string stackTrace)
        {
            string prefix;
            switch (type)
            {
                case LogType.Warning:
                    prefix = "[Warning] ";
                    break;
                case LogType.Error:
                case LogType.Assert:
                    prefix = "[Error] ";
                    break;
                case LogType.Exception:
                    prefix = "[Exception] ";
                    break;
                default:
                    prefix = string.Empty;
                    break;
            }
            lock (s_Lock)
            {
                string where = string.Empty;
                if (type == LogType.Exception && stackTrace.Length > 0)
                {
                    // the innermost frame, so the one line still says where it happened
                    where = " (" + stackTrace.Split('\n')[0].Trim() + ")";
                }
                Console.Out.WriteLine(prefix + text + where);
            }
            Application.RaiseLog(text, stackTrace, type);
        }
    }
}
