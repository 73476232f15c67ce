using System;
using System.Collections.Generic;

namespace UIFrame
{
    /// <summary>
    /// UI message bus keyed by (command, parameter). Listeners are kept in the order they were
    /// added, the same listener may be added twice, and removal takes one matching delegate
    /// (by delegate equality) if there is one.
    /// </summary>
    public static class MessageCenter
    {
        private static Dictionary<long, Action<object>> m_DicMessages = new Dictionary<long, Action<object>>();

        private static long GetKey(int cmd, int param)
        {
            return ((long)cmd << 32) | (uint)param;
        }

        public static void AddMsgListener(int cmd, int param, Action<object> handler)
        {
            long key = GetKey(cmd, param);
            Action<object> handlers;
            m_DicMessages.TryGetValue(key, out handlers);
            m_DicMessages[key] = handlers + handler;
        }

        /// <summary>
        /// Unknown keys and handlers that were never added are ignored.
        /// </summary>
        public static void RemoveMsgListener(int cmd, int param, Action<object> handler)
        {
            long key = GetKey(cmd, param);
            Action<object> handlers;
            if (!m_DicMessages.TryGetValue(key, out handlers))
            {
                return;
            }
            handlers -= handler;
            if (handlers == null)
            {
                m_DicMessages.Remove(key);
            }
            else
            {
                m_DicMessages[key] = handlers;
            }
        }

        /// <summary>
        /// Calls every listener of (cmd, param) with data; listeners added or removed meanwhile
        /// take effect from the next message.
        /// </summary>
        public static void SendMessage(int cmd, int param, object data = null)
        {
            Action<object> handlers;
            if (m_DicMessages.TryGetValue(GetKey(cmd, param), out handlers))
            {
                handlers(data);
            }
        }
    }
}
