/*
 * Keeps one lazily created instance that looks up localized strings by set ID and element ID and
 * fills up to three placeholders, {0} to {2}, with caller values. Init must run first: it loads
 * the set dictionary from XmlDataManager and builds the placeholder and scratch lists that both
 * Get overloads reuse, so a Get before Init fails on null fields.
 */
using System.Collections.Generic;
using UnityEngine;
using XmlModel;

public class LanguageMgr
{
    private static LanguageMgr m_LanguageMgr;
    private Dictionary<string, LanguageSet> m_LanguageDic;
    private List<string> m_ParamPlaceHolderList;
    private List<string> m_ParamList;

    public static LanguageMgr Instance
    {
        get
        {
            if (m_LanguageMgr == null)
            {
                m_LanguageMgr = new LanguageMgr();
            }
            return m_LanguageMgr;
        }
    }

    public void Init()
    {
        m_LanguageDic = XmlDataManager.Instance.GetLanguageConfig().GetLanguageConfigList();
        CreateHolder();
    }

    private void CreateHolder()
    {
        m_ParamList = new List<string>();
        m_ParamPlaceHolderList = new List<string>();
        m_ParamPlaceHolderList.Add("{0}");
        m_ParamPlaceHolderList.Add("{1}");
        m_ParamPlaceHolderList.Add("{2}");
    }

    public string Get(string setID, int eleID, string p1 = "", string p2 = "", string p3 = "")
    {
        string returnStr = string.Empty;
        XmlModel.LanguageSet setItem = null;
        // A missing set ID, or an element for which the set returns null, yields an empty string
        // rather than null.
        if(m_LanguageDic.TryGetValue(setID, out setItem))
        {
            string value = setItem.Get(eleID);
            if(value != null)
            {
                m_ParamList.Clear();
                m_ParamList.Add(p1);
                m_ParamList.Add(p2);
                m_ParamList.Add(p3);
                for (int i = 0; i < m_ParamPlaceHolderList.Count; i++)
                {
                    // Replacements run in order, so "{0}/{1}" with p1 "3" and p2 "5" becomes
                    // "3/5"; the empty default p3 strips any {2}.
                    value = value.Replace(m_ParamPlaceHolderList[i], m_ParamList[i]);
                }
                returnStr = value;
            }
        }
        return returnStr;
    }

    public string Get(string setID, int eleID, string[] p)
    {
        string returnStr = string.Empty;
        XmlModel.LanguageSet setItem = null;
        if (m_LanguageDic.TryGetValue(setID, out setItem))
        {
            string value = setItem.Get(eleID);
            if (value != null)
            {
                m_ParamList.Clear();
                for (int i = 0; i < p.Length; i++)
                {
                    // Only the first three array items are used; with fewer, the later
                    // placeholders stay in the text.
                    if (i > 2)
                        break;
                    m_ParamList.Add(p[i]);
                }
                for (int i = 0; i < m_ParamPlaceHolderList.Count && i < m_ParamList.Count; i++)
                {
                    value = value.Replace(m_ParamPlaceHolderList[i], m_ParamList[i]);
                }
                returnStr = value;
            }
        }
        return returnStr;
    }
}
