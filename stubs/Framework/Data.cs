// Stand-in for the app framework's data layer: tables, config files and saved records (RecordManager).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// One text value of a record or config line.
/// </summary>
public class SingleField
{
    string m_value;

    public SingleField(string value)
    {
        m_value = value;
    }

    public string GetString()
    {
        return m_value;
    }

    public int GetInt()
    {
        return string.IsNullOrEmpty(m_value) ? 0 : int.Parse(m_value, CultureInfo.InvariantCulture);
    }

    public bool GetBool()
    {
        return m_value == "1" || string.Equals(m_value, "true", StringComparison.OrdinalIgnoreCase);
    }
}

/// <summary>
/// One row of a table: column name -> cell text.
/// </summary>
public class SingleData : Dictionary<string, string>
{
    /// <summary>
    /// Null for an empty cell or a column the table does not have.
    /// </summary>
    public string GetString(string key)
    {
        string v;
        return TryGetValue(key, out v) && v != "" ? v : null;
    }

    public int GetInt(string key)
    {
        string v = GetString(key);
        return v == null ? 0 : int.Parse(v, CultureInfo.InvariantCulture);
    }

    public float GetFloat(string key)
    {
        string v = GetString(key);
        return v == null ? 0f : float.Parse(v, CultureInfo.InvariantCulture);
    }

    public bool GetBool(string key)
    {
        return new SingleField(GetString(key)).GetBool();
    }

    public string[] GetStringArray(string key)
    {
        return (GetString(key) ?? "").Split('|');
    }

    /// <summary>
    /// A cell "x,y,z"; missing parts are 0.
    /// </summary>
    public Vector3 GetVector3(string key)
    {
        string v = GetString(key);
        float[] p = new float[3];
        if (v != null)
        {
            string[] s = v.Split(',');
            for (int i = 0; i < s.Length && i < 3; i++)
            {
                p[i] = float.Parse(s[i], CultureInfo.InvariantCulture);
            }
        }
        return new Vector3(p[0], p[1], p[2]);
    }
}

/// <summary>
/// A tab-separated table: first line the column names, first column the key.
/// </summary>
public class DataTable : Dictionary<string, SingleData>
{
    public List<string> TableIDs = new List<string>();

    public SingleData GetLineFromKey(string key)
    {
        SingleData d;
        return key != null && TryGetValue(key, out d) ? d : null;
    }

    public SingleData GetLineFromKey(int key)
    {
        return GetLineFromKey(key.ToString());
    }

    internal static DataTable Parse(string path)
    {
        DataTable table = new DataTable();
        string[] lines = File.ReadAllLines(path);
        string[] columns = null;
        foreach (string raw in lines)
        {
            string line = raw.TrimEnd('\r');
            if (line.Trim() == "")
            {
                continue;
            }
            string[] cells = line.Split('\t');
            if (columns == null)
            {
                columns = cells;
                continue;
            }
            SingleData row = new SingleData();
            for (int i = 0; i < columns.Length; i++)
            {
                row[columns[i]] = i < cells.Length ? cells[i] : "";
            }
            if (!table.ContainsKey(cells[0]))
            {
                table.TableIDs.Add(cells[0]);
            }
            table[cells[0]] = row;
        }
        return table;
    }
}

/// <summary>
/// Reads Resources/Data/&lt;name&gt;.txt once per name.
/// </summary>
public static class DataManager
{
    static Dictionary<string, DataTable> s_tables = new Dictionary<string, DataTable>();

    public static DataTable GetData(string name)
    {
        DataTable t;
        if (!s_tables.TryGetValue(name, out t))
        {
            t = DataTable.Parse(Path.Combine(Resources.RootPath, "Data", name + ".txt"));
            s_tables[name] = t;
        }
        return t;
    }
}

/// <summary>
/// Reads Resources/Config/&lt;name&gt;.txt: one `key&lt;TAB&gt;value` a line.
/// </summary>
public static class ConfigManager
{
    public static Dictionary<string, SingleField> GetData(string name)
    {
        return ReadKeyValues(Path.Combine(Resources.RootPath, "Config", name + ".txt"), false);
    }

    internal static Dictionary<string, SingleField> ReadKeyValues(string path, bool escaped)
    {
        Dictionary<string, SingleField> d = new Dictionary<string, SingleField>();
        foreach (string raw in File.ReadAllLines(path))
        {
            string line = raw.TrimEnd('\r');
            int tab = line.IndexOf('\t');
            if (tab < 0)
            {
                continue;
            }
            string k = line.Substring(0, tab), v = line.Substring(tab + 1);
            d[escaped ? RecordManager.Unescape(k) : k] = new SingleField(escaped ? RecordManager.Unescape(v) : v);
        }
        return d;
    }
}

/// <summary>
/// A saved record: key -> value.
/// </summary>
public class RecordTable : Dictionary<string, SingleField>
{
}

/// <summary>
/// Named records kept as `key&lt;TAB&gt;value` files under Application.persistentDataPath; each save
/// rewrites the record's file, so values survive a restart.
/// </summary>
public static class RecordManager
{
    static Dictionary<string, RecordTable> s_records = new Dictionary<string, RecordTable>();

    public static RecordTable GetData(string name)
    {
        RecordTable t;
        if (!s_records.TryGetValue(name, out t))
        {
            t = new RecordTable();
            string path = PathOf(name);
            if (File.Exists(path))
            {
                foreach (KeyValuePair<string, SingleField> kv in ConfigManager.ReadKeyValues(path, true))
                {
                    t[kv.Key] = kv.Value;
                }
            }
            s_records[name] = t;
        }
        return t;
    }

    public static int GetIntRecord(string name, string key, int defaultValue = 0)
    {
        SingleField f;
        return GetData(name).TryGetValue(key, out f) ? f.GetInt() : defaultValue;
    }

    public static string GetStringRecord(string name, string key, string defaultValue = "")
    {
        SingleField f;
        return GetData(name).TryGetValue(key, out f) ? f.GetString() : defaultValue;
    }

    public static bool GetBoolRecord(string name, string key, bool defaultValue = false)
    {
        SingleField f;
        return GetData(name).TryGetValue(key, out f) ? f.GetBool() : defaultValue;
    }

    public static void SaveRecord(string name, string key, int value)
    {
        SaveRecord(name, key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static void SaveRecord(string name, string key, bool value)
    {
        SaveRecord(name, key, value ? "true" : "false");
    }

    public static void SaveRecord(string name, string key, string value)
    {
        RecordTable t = GetData(name);
        t[key] = new SingleField(value);
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, SingleField> kv in t)
        {
            lines.Add(Escape(kv.Key) + "\t" + Escape(kv.Value.GetString()));
        }
        File.WriteAllLines(PathOf(name), lines);
    }

    static string PathOf(string name)
    {
        return Path.Combine(Application.persistentDataPath, name + ".txt");
    }

    static string Escape(string s)
    {
        return (s ?? "").Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
    }

    internal static string Unescape(string s)
    {
        System.Text.StringBuilder b = new System.Text.StringBuilder();
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            if (c == '\\' && i + 1 < s.Length)
            {
                char n = s[++i];
                c = n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n;
            }
            b.Append(c);
        }
        return b.ToString();
    }
}
