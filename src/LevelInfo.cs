using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level: its row of allNormalMapInfo and its map file (Resources/Map/&lt;map&gt;.txt). Grids are
/// indexed [x, y]; the first text row of a grid is the top (largest y).
/// </summary>
public class LevelInfo
{
    private static readonly LevelInfo _inst = new LevelInfo();

    public static LevelInfo GetInstence()
    {
        return _inst;
    }

    public int m_levelID;
    public int m_x_pos;
    public int m_y_pos;
    /// <summary>Ground grid: "0" empty, "1" wall, "2" hero start, else a SceneObjectData id.</summary>
    public string[,] ground_data;
    /// <summary>One grid per monster layer: a MonsterData id, or "2000"/"3000" for none.</summary>
    public List<string[,]> all_monster_data = new List<string[,]>();
    /// <summary>Stage time in seconds at which each monster layer lands.</summary>
    public float[] monsterCondition = new float[0];
    public float m_time;
    public Game.WinType m_wintype;
    public string m_target;
    public int m_target_num;
    public int[] m_star = new int[3];

    public static int GetAllMapNum(string table)
    {
        return DataManager.GetData(table).TableIDs.Count;
    }

    /// <summary>
    /// Reads level lv; null when the table has no such row.
    /// </summary>
    public LevelInfo GetMapInfo(int lv)
    {
        SingleData sd = DataManager.GetData("allNormalMapInfo").GetLineFromKey(lv.ToString());
        if (sd == null)
        {
            return null;
        }
        LevelInfo info = new LevelInfo();
        info.m_levelID = lv;
        info.m_time = sd.GetFloat("time");
        info.m_wintype = (Game.WinType)Enum.Parse(typeof(Game.WinType), sd.GetString("wintype"));
        info.m_target = sd.GetString("target");
        info.m_target_num = sd.GetInt("targetnum");
        string[] stars = sd.GetStringArray("star");
        for (int i = 0; i < 3; i++)
        {
            info.m_star[i] = int.Parse(stars[i]);
        }
        string[] times = sd.GetStringArray("monstertime");
        info.monsterCondition = new float[times.Length];
        for (int i = 0; i < times.Length; i++)
        {
            info.monsterCondition[i] = float.Parse(times[i], System.Globalization.CultureInfo.InvariantCulture);
        }

        // Grids are separated by blank lines: the ground first, then one per monster layer.
        TextAsset map = Resources.Load("Map/" + sd.GetString("map"), typeof(TextAsset)) as TextAsset;
        List<List<string[]>> grids = new List<List<string[]>>();
        List<string[]> rows = null;
        foreach (string line in map.text.Split('\n'))
        {
            string[] cells = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (cells.Length == 0)
            {
                rows = null;
                continue;
            }
            if (rows == null)
            {
                rows = new List<string[]>();
                grids.Add(rows);
            }
            rows.Add(cells);
        }
        info.m_y_pos = grids[0].Count;
        info.m_x_pos = grids[0][0].Length;
        info.ground_data = ToGrid(grids[0], info.m_x_pos, info.m_y_pos);
        for (int k = 0; k < info.monsterCondition.Length; k++)
        {
            info.all_monster_data.Add(ToGrid(grids[k + 1], info.m_x_pos, info.m_y_pos));
        }
        return info;
    }

    private static string[,] ToGrid(List<string[]> rows, int w, int h)
    {
        string[,] grid = new string[w, h];
        for (int r = 0; r < h; r++)
        {
            for (int x = 0; x < w; x++)
            {
                grid[x, h - 1 - r] = rows[r][x];
            }
        }
        return grid;
    }
}
