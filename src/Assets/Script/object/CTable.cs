/*
 * Loads a tab-separated text resource into a dictionary of entries, then serves lookups by key.
 * Load reads the TextAsset and splits it into lines, dropping a trailing carriage return from
 * each. It then builds one entry per usable line, converting the key text to K with
 * Convert.ChangeType. FindEntry and GetSize only read the dictionary, so they reflect the last
 * successful Load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pure.Util
{
    // 表格的一筆資料: key 與文字
    public class CTableLoader<T>
    {
        public T m_Key;
        public string m_sValue;
    }

    /// <summary>
    /// 文字表格 (例如 Table/StringTable_Eng), 由 Resources 的 TextAsset 讀入
    /// 一行一筆 "key<TAB>value", value 裡的 \n 寫成兩個字元 '\' 'n', 空行與 // 開頭的行略過
    /// </summary>
    public class CTable<K, L> where L : CTableLoader<K>, new()
    {
        Dictionary<K, L> m_Data = new Dictionary<K, L>();
        bool m_bOverwrite;

        // bOverwrite: 同一個 key 出現兩次時用後面的, 否則保留第一筆
        public CTable(bool bOverwrite)
        {
            m_bOverwrite = bOverwrite;
        }

        // type 0: tab 分隔的文字表格 (目前唯一的格式)
        public bool Load(string resName, int type)
        {
            TextAsset asset = Resources.Load(resName, typeof(TextAsset)) as TextAsset;
            if (asset == null)
            {
                Debug.LogWarning(string.Format("table {0} not found", resName));
                return false;
            }

            // Cleared only after the asset is found, so a missing resource keeps the previous
            // contents.
            m_Data.Clear();
            string[] lines = asset.text.Split('\n');
            foreach (string line in lines)
            {
                string text = line.TrimEnd('\r');
                if (text.Length == 0 || text.StartsWith("//"))
                    continue;

                // Only the first tab splits the line, so any later tabs stay part of the value.
                int tab = text.IndexOf('\t');
                if (tab < 0)
                {
                    Debug.LogWarning(string.Format("table {0}: no tab in line \"{1}\"", resName, text));
                    continue;
                }

                L entry = new L();
                // Key text that cannot convert to K makes ChangeType throw. That ends the load
                // partway, leaving only the lines read so far.
                entry.m_Key = (K)Convert.ChangeType(text.Substring(0, tab), typeof(K));
                entry.m_sValue = text.Substring(tab + 1).Replace("\\n", "\n");

                if (m_Data.ContainsKey(entry.m_Key) && !m_bOverwrite)
                    continue;
                m_Data[entry.m_Key] = entry;
            }
            return true;
        }

        // 沒有這個 key 就是 null
        public L FindEntry(K key)
        {
            L entry;
            // When the key is missing, TryGetValue leaves entry at its default, which is null for
            // the class type L.
            m_Data.TryGetValue(key, out entry);
            return entry;
        }

        public int GetSize()
        {
            return m_Data.Count;
        }
    }
}
