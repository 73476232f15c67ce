/*
 * Parsing helpers: comma-separated coordinates become a Vector3, and separator-joined key:value
 * pairs become a dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class StringUtil
{
    /// <summary>
    /// 将字符串 "-124.332,23.4233" 解析成Vector3，如果分割后数据小于2个数据则错误打印信息'ParseVector3FromString, 字符串异常'
    /// </summary>
    public static Vector3 ParseVector3FromString(string posStr)
    {
        string[] posStrArray = posStr.Split(',');
        // Fewer than two parts is only logged, not returned early, so execution still reaches the
        // parses below.
        if (posStrArray.Length < 2)
        {
            PLog.Error("ParseVector3FromString, 字符串异常: {0}", posStr);
        }
        float z = 0f;
        // Only a third part sets z, and any further parts are ignored; "1,2" gives (1,2,0).
        if (posStrArray.Length >= 3)
        {
            z = float.Parse(posStrArray[2]);
        }
        return new Vector3(float.Parse(posStrArray[0]), float.Parse(posStrArray[1]), z);
    }
    
    /// <param name="kvStr">键值对列表，如 "Adid:100323&Sex:M&Age:19"</param>
    /// <param name="seperator">参数分隔符</param>
    public static Dictionary<string, string> ParseKeyValueListFromString(string kvStr, char seperator)
    {
        // Every call clears and returns the same static dictionary, so a result kept by a caller
        // is emptied and refilled by the next call; copy it to keep it.
        if (m_KeyValuePairsHelperForParseKeyValue == null)
        {
            m_KeyValuePairsHelperForParseKeyValue = new Dictionary<string, string>();
        }
        else
        {
            m_KeyValuePairsHelperForParseKeyValue.Clear();
        }

        string[] kvPairs = kvStr.Split(seperator);
        foreach (var kv in kvPairs)
        {
            // Only the first two pieces are used, so "a:b:c" maps a to b; a repeated key keeps its
            // last value.
            string[] keyAndValue = kv.Split(':');
            if (keyAndValue.Length < 2)
            {
                PLog.Error("ParseKeyValueListFromString {0}, 键值对 {1} 异常", kvStr, kv);
                continue;
            }

            m_KeyValuePairsHelperForParseKeyValue[keyAndValue[0]] = keyAndValue[1];
        }

        return m_KeyValuePairsHelperForParseKeyValue;
    }
    
    static Dictionary<string, string> m_KeyValuePairsHelperForParseKeyValue;
}
