/*
 * Keeps a static store of code tables keyed by group code, then by code. It is filled from a list
 * of CodeItem and queried by group, or by group and code. Until InitCodeTable has run,
 * GetCodeGroup and GetCode return null.
 */
using System.Collections.Generic;
using UnityEngine;
public static class CodeMGR
{
    public static bool isEndInitCodeTable;

    public static Dictionary<string, Dictionary<string, CodeItem>> m_codeTableGroup
    {
        get;
        private set;
    }
    
    public static void InitCodeTable(List<CodeItem> _codes)
    {
        if (m_codeTableGroup == null)
        {
            m_codeTableGroup = new Dictionary<string, Dictionary<string, CodeItem>>();
        }

        // Items merge into existing groups, so a second call adds to the table. A later item with
        // the same group and code replaces the earlier one.
        for (int i = 0; i < _codes.Count; ++i)
        {
            CodeItem ci = _codes[i];
            if (!m_codeTableGroup.ContainsKey(ci.m_GroupCode))
            {
                m_codeTableGroup[ci.m_GroupCode] = new Dictionary<string, CodeItem>();
            }
            m_codeTableGroup[ci.m_GroupCode][ci.m_Code] = ci;

        }
        // The config reload and the done flag come only after every item is stored.
        CodeTableConfig.instance.ReloadConfig();
        
        isEndInitCodeTable = true;
    }

    internal static Dictionary<string, CodeItem> GetLocalizeCodeGroup()
    {
        return GetCodeGroup("LiveLocalize");
    }

    internal static Dictionary<string, CodeItem> GetCodeGroup(string group, bool mustExist = false)
    {
        if (m_codeTableGroup == null)
        {
            // Only the uninitialised case logs here; a missing group returns null without a
            // warning.
            if (mustExist)
            {
                Debug.LogWarning("CodeTable No Init");
            }
            return null;
        }

        if (!m_codeTableGroup.ContainsKey(group))
        {
            return null;
        }

        return m_codeTableGroup[group];
    }

    public static List<string> GetCode(string group, string code, bool mustExist = true)
    {
        // mustExist is passed through, so an uninitialised table with mustExist set logs two
        // warnings.
        Dictionary<string, CodeItem> codeTableGroup = GetCodeGroup(group, mustExist);
        if (codeTableGroup == null)
        {
            if (mustExist)
            {
                Debug.LogWarning(string.Format("codeTableGroup.ContainsKey(group) == false :: {0}, {1}", group, code));
            }
            return null;
        }

        if (!codeTableGroup.ContainsKey(code))
        {
            if (mustExist)
            {
                Debug.LogWarning(string.Format("codeTableGroup[group].codeTableItem.ContainsKey(code )== false :: {0}, {1}", group, code));
            }
            return null;
        }

        return codeTableGroup[code].m_Value;
    }
}
