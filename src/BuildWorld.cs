using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the level's world from its map: walls, blocks, the hero and the monster layers, each a
/// pooled SceneObject on its cell, with a Head_Info over the hero and each monster.
/// </summary>
public class BuildWorld
{
    public enum Event4Game
    {
        PlayerGrowUp,
        AdClose,
        Clock,
        monsterdie,
        AddScore,
    }

    public delegate void AcFun();

    private static readonly BuildWorld _inst = new BuildWorld();

    public static BuildWorld GetInstence()
    {
        return _inst;
    }

    const string WallPrefab = "MOD_wall_00";
    const string GroundPrefab = "MOD_around_00";

    CameraMove cameras;
    Player player;
    GameObject ground;
    int next_id;
    Dictionary<int, SceneObject> objects = new Dictionary<int, SceneObject>();
    /// <summary>Walls and blocks by cell; monsters and the hero are not in it.</summary>
    SceneObject[,] grid;
    List<SceneObject> monsters = new List<SceneObject>();

    /// <summary>Sight buff on: the skill sees through walls and blocks.</summary>
    public bool perspective;
    /// <summary>Off while the hero is invincible: monsters then pass without a hit.</summary>
    public bool monster_trigger = true;
    /// <summary>Hero speed in cells per second (ATTR_speed * BUFF_speed).</summary>
    public float player_speed = 1;

    public int Width { get { return grid == null ? 0 : grid.GetLength(0); } }
    public int Height { get { return grid == null ? 0 : grid.GetLength(1); } }

    public void Build(int lv)
    {
        DestroyWorld();
        LevelInfo info = LevelInfo.GetInstence().GetMapInfo(lv);
        grid = new SceneObject[info.m_x_pos, info.m_y_pos];
        ground = GameObjectManager.CreateGameObjectByPool(GroundPrefab, null, true);
        ground.transform.position = new Vector3((info.m_x_pos - 1) * 0.5f, 0, (info.m_y_pos - 1) * 0.5f);
        PlayerModel.GetInstence().InitHero();
        for (int x = 0; x < info.m_x_pos; x++)
        {
            for (int y = 0; y < info.m_y_pos; y++)
            {
                string code = info.ground_data[x, y];
                if (code == "0")
                {
                    continue;
                }
                if (code == "2")
                {
                    string prefab = PlayerModel.GetInstence().hero.player_sd.GetString("prefab");
                    player = (Player)Spawn(prefab, SceneObject.Kind.Hero, PlayerModel.GetInstence().hero.cfgid, x, y);
                    player.live = PlayerModel.GetInstence().hero.ATTR_hp;
                    PlayerModel.GetInstence().hero.id = player.id;
                    AddHead(player);
                }
                else if (code == "1")
                {
                    grid[x, y] = Spawn(WallPrefab, SceneObject.Kind.Wall, code, x, y);
                }
                else
                {
                    SingleData sd = PlayerModel.GetInstence().SceneObjectData().GetLineFromKey(code);
                    grid[x, y] = Spawn(sd.GetString("prefab"), SceneObject.Kind.Block, code, x, y);
                }
            }
        }
    }

    SceneObject Spawn(string prefab, SceneObject.Kind kind, string cfgid, int x, int y)
    {
        GameObject go = GameObjectManager.CreateGameObjectByPool(prefab, null, true);
        SceneObject so = go.GetComponent<SceneObject>();
        if (so == null)
        {
            so = kind == SceneObject.Kind.Hero ? go.AddComponent<Player>() : go.AddComponent<SceneObject>();
        }
        so.R2Def();
        so.A = go.GetComponent<Animator>();
        so.id = ++next_id;
        so.kind = kind;
        so.cfgid = cfgid;
        go.transform.localScale = Vector3.one;
        go.transform.eulerAngles = Vector3.zero;
        so.SetCell(x, y);
        objects[so.id] = so;
        return so;
    }

    void AddHead(SceneObject so)
    {
        GameObject go = GameObjectManager.CreateGameObjectByPool("Head_Info", null, true);
        HeadInfo head = go.GetComponent<HeadInfo>();
        head.id = so.id;
        head.owner = so;
        go.transform.position = so.transform.position + Vector3.up;
        so.head = head;
        head.SetLive(so.live);
    }

    /// <summary>
    /// Lands one monster of MonsterData cfgid on (x, y), or on the nearest cell free of walls,
    /// blocks and monsters when that one is taken.
    /// </summary>
    public SceneObject AddMonster(string cfgid, int x, int y)
    {
        Vector2 cell = FreeCellNear(x, y);
        SingleData sd = PlayerModel.GetInstence().MonsterData().GetLineFromKey(cfgid);
        SceneObject so = Spawn(sd.GetString("prefab"), SceneObject.Kind.Monster, cfgid, (int)cell.x, (int)cell.y);
        so.live = sd.GetInt("life");
        monsters.Add(so);
        AddHead(so);
        GameObject fx = GameObjectManager.CreateGameObjectByPool("EFX_res_landing", null, true);
        fx.transform.position = so.transform.position;
        GameObjectManager.DestroyGameObjectByPool(fx, 1f);
        return so;
    }

    Vector2 FreeCellNear(int x, int y)
    {
        // Breadth-first over the grid from (x, y).
        Queue<Vector2> open = new Queue<Vector2>();
        bool[,] seen = new bool[Width, Height];
        open.Enqueue(new Vector2(x, y));
        seen[x, y] = true;
        while (open.Count > 0)
        {
            Vector2 c = open.Dequeue();
            int cx = (int)c.x, cy = (int)c.y;
            if (IsFree(cx, cy) && GetMonsterAt(cx, cy) == null)
            {
                return c;
            }
            int[] dx = { 1, -1, 0, 0 };
            int[] dy = { 0, 0, 1, -1 };
            for (int i = 0; i < 4; i++)
            {
                int nx = cx + dx[i], ny = cy + dy[i];
                if (InGrid(nx, ny) && !seen[nx, ny])
                {
                    seen[nx, ny] = true;
                    open.Enqueue(new Vector2(nx, ny));
                }
            }
        }
        return new Vector2(x, y);
    }

    public bool InGrid(int x, int y)
    {
        return grid != null && x >= 0 && y >= 0 && x < Width && y < Height;
    }

    /// <summary>A cell inside the map with no wall and no block.</summary>
    public bool IsFree(int x, int y)
    {
        return InGrid(x, y) && grid[x, y] == null;
    }

    /// <summary>The wall or block on a cell, or null.</summary>
    public SceneObject GetGround(int x, int y)
    {
        return InGrid(x, y) ? grid[x, y] : null;
    }

    public SceneObject GetMonsterAt(int x, int y)
    {
        for (int i = 0; i < monsters.Count; i++)
        {
            if (monsters[i].x == x && monsters[i].y == y)
            {
                return monsters[i];
            }
        }
        return null;
    }

    public List<SceneObject> GetMonsters()
    {
        return monsters;
    }

    /// <summary>Every object in the world (walls, blocks, monsters, hero), in making order.</summary>
    public List<SceneObject> GetWorldObjects()
    {
        List<SceneObject> all = new List<SceneObject>(objects.Values);
        all.Sort((a, b) => a.id.CompareTo(b.id));
        return all;
    }

    /// <summary>Moves a block from its cell to (x, y) over time seconds.</summary>
    public void MoveBlock(SceneObject block, int x, int y, float time)
    {
        grid[block.x, block.y] = null;
        grid[x, y] = block;
        block.MoveTo(x, y, time);
    }

    /// <summary>Takes an object (and its Head_Info) out of the world and back to its pool.</summary>
    public void RemoveObject(SceneObject so)
    {
        objects.Remove(so.id);
        monsters.Remove(so);
        if (grid != null && InGrid(so.x, so.y) && grid[so.x, so.y] == so)
        {
            grid[so.x, so.y] = null;
        }
        if (so.head != null)
        {
            so.head.owner = null;
            GameObjectManager.DestroyGameObjectByPool(so.head.gameObject);
            so.head = null;
        }
        if (so == player)
        {
            player = null;
        }
        GameObjectManager.DestroyGameObjectByPool(so.gameObject);
    }

    public Player GetPlayer()
    {
        return player;
    }

    public SceneObject GetObjectID(int id)
    {
        SceneObject so;
        objects.TryGetValue(id, out so);
        return so;
    }

    public CameraMove GetCameras()
    {
        return cameras;
    }

    public CameraMove GetCameras(CameraMove move)
    {
        cameras = move;
        return cameras;
    }

    public void SetLive(int id, int live)
    {
        SceneObject so = GetObjectID(id);
        if (so == null)
        {
            return;
        }
        so.live = live;
        if (so.head != null)
        {
            so.head.SetLive(live);
        }
    }

    /// <summary>
    /// Popup text over an object, from the Popblood pool.
    /// </summary>
    public void PopBlood(int id, string str, string color)
    {
        SceneObject so = GetObjectID(id);
        GameObject go = GameObjectManager.CreateGameObjectByPool("Popblood", null, true);
        Popblood pb = go.GetComponent<Popblood>();
        pb.id = id;
        pb.str = str;
        pb.color = color;
        pb.pos = so != null ? so.transform.position : Vector3.zero;
        pb.Doit();
    }

    /// <summary>
    /// Hit effect on an object; the hero also gets its grace time (RoleData invincible).
    /// </summary>
    public void MonsterHit(int id)
    {
        SceneObject so = GetObjectID(id);
        if (so == null)
        {
            return;
        }
        so.PlayAction(SceneObject.Actions.hit, 0.3f);
        if (so == player)
        {
            so.grace_end = Game.GetInstence().GetTime() + PlayerModel.GetInstence().hero.player_sd.GetFloat("invincible");
        }
    }

    public void Perspective(bool on)
    {
        perspective = on;
    }

    public void MonsterTriggerCollider(bool on)
    {
        monster_trigger = on;
    }

    public void ChangePlayerSpeed(float speed)
    {
        player_speed = speed;
    }

    public void DestroyWorld()
    {
        foreach (SceneObject so in GetWorldObjects())
        {
            RemoveObject(so);
        }
        if (ground != null)
        {
            GameObjectManager.DestroyGameObjectByPool(ground);
            ground = null;
        }
        objects.Clear();
        monsters.Clear();
        grid = null;
        player = null;
        next_id = 0;
        perspective = false;
        monster_trigger = true;
    }
}
