/*
 * Runs one stage on a shared singleton. StartGame resets all counters from the level's LevelInfo,
 * spends the chosen boosters, lands layers due at time zero, and leaves play paused. Each Tick
 * advances the stage clock, then lands due monster layers, steps monsters, checks contact with the
 * hero, and counts toward a time loss. Hero input moves, pushes blocks or fires the skill; kills
 * and broken blocks add score and stars, then CheckWin runs. A loss holds StageLost until
 * StageContine revives or StageLoseReal ends the stage, and DestroyWorld clears the level state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage rules: clock, hero moves, pushes and skill, monster layers and their wandering,
/// hits, score and stars, win, lose and revive; also loot and pack opening.
/// </summary>
public class Game
{
    public enum WinType
    {
        Monster,
        Condition,
        Boxdienum,
    }

    public enum FaildType
    {
        TIME,
        LIFE,
        BOX,
    }

    public class Boxdata
    {
        public string cfgid;
        public int num;
    }

    private static readonly Game _inst = new Game();

    public static Game GetInstence()
    {
        return _inst;
    }

    /// <summary>The level being played; null outside a level.</summary>
    public static LevelInfo LvInfo;

    public WinType StageWintype;
    public FaildType StageFaildType;
    public List<string> p_key = new List<string>();
    /// <summary>Condition levels: item id -> drops still needed.</summary>
    public Dictionary<string, int> victorycondition;
    /// <summary>Boxdienum levels: SceneObjectData id -> blocks still to break.</summary>
    public Dictionary<string, int> boxdienumwin;
    public int NowLiveMonster;
    /// <summary>Ids of the monsters killed this stage.</summary>
    public List<int> Check_Monster_key = new List<int>();
    public int Score;
    public int Star;
    public float now_score_per;
    /// <summary>Coins given for the last win.</summary>
    public int WinCoins;
    /// <summary>
    /// True whenever no stage is running, which keeps CanPlay false.
    /// </summary>
    public bool GameEnd = true;
    /// <summary>True from a loss (time or lives out) until a revive or the real loss.</summary>
    public bool StageLost;
    public bool joy_need_init;
    public float player_skill_cd = 1;
    public float player_skill_cd_next;
    /// <summary>The hero's cell.</summary>
    public Vector2 save_player_pos;
    public Vector3 last_player_side = Vector3.right;
    public Vector3 save_last_player_side = Vector3.right;
    public List<Boxdata> BoxOpen_res = new List<Boxdata>();
    public BuildWorld.AcFun BoxOpen_CallBack;

    bool is_pause;
    float stage_time;
    float time_limit;
    int clock_left;
    /// <summary>
    /// One flag per monster layer, so each layer lands at most once per stage.
    /// </summary>
    bool[] landed = new bool[0];
    /// <summary>
    /// Seeded with the level number, so the same level gives the same sequence of random choices.
    /// </summary>
    System.Random rng;
    GameObject guide_arrow;

    public void StartGame(int lv)
    {
        // Expects BuildWorld to have built this level already, since the hero is read from it.
        PlayerModel pm = PlayerModel.GetInstence();
        BuildWorld bw = BuildWorld.GetInstence();
        LvInfo = LevelInfo.GetInstence().GetMapInfo(lv);
        pm.InitHero();
        Player p = bw.GetPlayer();
        pm.hero.id = p.id;

        GameEnd = false;
        StageLost = false;
        // Paused under the intro; VictoriesRequiredWindow resumes play when it closes.
        is_pause = true;
        stage_time = 0;
        time_limit = LvInfo.m_time;
        // -1 never equals a real whole-second count, so the first Tick always dispatches a Clock
        // event.
        clock_left = -1;
        Score = 0;
        Star = 0;
        now_score_per = 0;
        WinCoins = 0;
        Check_Monster_key = new List<int>();
        landed = new bool[LvInfo.monsterCondition.Length];
        rng = new System.Random(lv);
        save_player_pos = new Vector2(p.x, p.y);
        last_player_side = Vector3.right;
        save_last_player_side = Vector3.right;

        bw.SetLive(p.id, pm.hero.ATTR_hp);
        bw.ChangePlayerSpeed(pm.hero.ATTR_speed * pm.hero.BUFF_speed);
        bw.MonsterTriggerCollider(true);
        bw.Perspective(false);

        StageWintype = LvInfo.m_wintype;
        p_key = new List<string>() { LvInfo.m_target };
        victorycondition = null;
        boxdienumwin = null;
        if (StageWintype == WinType.Condition)
        {
            victorycondition = new Dictionary<string, int>() { { LvInfo.m_target, LvInfo.m_target_num } };
        }
        else if (StageWintype == WinType.Boxdienum)
        {
            boxdienumwin = new Dictionary<string, int>() { { LvInfo.m_target, LvInfo.m_target_num } };
        }
        NowLiveMonster = 0;
        // Counts every cell of every layer except the two codes LandLayers also skips. This makes
        // NowLiveMonster equal to the number of monsters the stage will land.
        foreach (string[,] layer in LvInfo.all_monster_data)
        {
            foreach (string m in layer)
            {
                if (m != "2000" && m != "3000")
                {
                    NowLiveMonster++;
                }
            }
        }

        // Boosters chosen in Level_InfoWindow: one of each is spent and applied.
        foreach (string item in pm.GetWithLevelItems())
        {
            pm.SetItem(item, -1);
            pm.HeroAddBuff(int.Parse(item));
        }
        pm.SetItem("3598", -1);
        player_skill_cd = pm.GetPlayerSkillCD();
        player_skill_cd_next = 0;
        // Layers whose landing time is 0 or less appear now, while the stage is still paused.
        LandLayers();
        pm.SendDataEvent("StageEnter", lv);
    }

    /// <summary>Stage seconds played; stands still while paused, lost or ended.</summary>
    public float GetTime()
    {
        return stage_time;
    }

    /// <summary>Seconds left on the stage clock.</summary>
    public float GetTimeLeft()
    {
        // Clamped so an overrun clock reads 0, never a negative value.
        return Mathf.Max(0, time_limit - stage_time);
    }

    /// <summary>false pauses the stage, true resumes it.</summary>
    public void set_pause(bool run)
    {
        is_pause = !run;
    }

    public bool IsPause()
    {
        // A lost stage reads as paused even when is_pause is false.
        return is_pause || StageLost;
    }

    bool CanPlay()
    {
        return LvInfo != null && !GameEnd && !StageLost && !is_pause && BuildWorld.GetInstence().GetPlayer() != null;
    }

    /// <summary>
    /// One frame of the stage, run from the hero's Update.
    /// </summary>
    public void Tick(float dt)
    {
        if (!CanPlay())
        {
            return;
        }
        stage_time += dt;
        // The order matters: monsters land and move before contact is checked. A contact loss then
        // returns early, before buffs tick down or the clock is checked.
        LandLayers();
        MoveMonsters(dt);
        CheckContact();
        if (StageLost)
        {
            return;
        }
        PlayerModel.GetInstence().PlayerBuffTimeDec();
        // Whole seconds left, rounded up: limit 60 and time 59.2 give 1. Clock fires only when
        // this number changes, with its value clamped at 0.
        int left = (int)Math.Ceiling(time_limit - stage_time);
        if (left != clock_left)
        {
            clock_left = left;
            GlobalEvent.DispatchEvent(BuildWorld.Event4Game.Clock, (float)Mathf.Max(0, left));
        }
        if (stage_time >= time_limit)
        {
            Lose(FaildType.TIME);
        }
    }

    /// <summary>Monster layer k lands once the stage time reaches monsterCondition[k].</summary>
    void LandLayers()
    {
        for (int k = 0; k < landed.Length; k++)
        {
            if (landed[k] || stage_time < LvInfo.monsterCondition[k])
            {
                continue;
            }
            landed[k] = true;
            string[,] layer = LvInfo.all_monster_data[k];
            for (int x = 0; x < LvInfo.m_x_pos; x++)
            {
                for (int y = 0; y < LvInfo.m_y_pos; y++)
                {
                    // Any other code is a MonsterData id. AddMonster puts it on the nearest free
                    // cell if this one is taken.
                    if (layer[x, y] != "2000" && layer[x, y] != "3000")
                    {
                        BuildWorld.GetInstence().AddMonster(layer[x, y], x, y);
                    }
                }
            }
        }
    }

    static readonly int[] dxs = { 1, -1, 0, 0 };
    static readonly int[] dys = { 0, 0, 1, -1 };

    /// <summary>
    /// Each monster steps every 1/speed s to a random neighbour free of walls, blocks and monsters.
    /// </summary>
    void MoveMonsters(float dt)
    {
        BuildWorld bw = BuildWorld.GetInstence();
        foreach (SceneObject m in new List<SceneObject>(bw.GetMonsters()))
        {
            float speed = PlayerModel.GetInstence().MonsterData().GetLineFromKey(m.cfgid).GetFloat("speed");
            if (speed <= 0)
            {
                continue;
            }
            // A monster with speed 2 steps every 0.5 s. Subtracting the step rather than resetting
            // keeps the leftover time, and a monster moves at most once per frame.
            float step = 1f / speed;
            m.step_wait += dt;
            if (m.step_wait < step)
            {
                continue;
            }
            m.step_wait -= step;
            List<int> free = new List<int>();
            for (int i = 0; i < 4; i++)
            {
                int nx = m.x + dxs[i], ny = m.y + dys[i];
                if (bw.IsFree(nx, ny) && bw.GetMonsterAt(nx, ny) == null)
                {
                    free.Add(i);
                }
            }
            // A monster boxed in on all four sides waits for its next step time.
            if (free.Count == 0)
            {
                continue;
            }
            int d = free[rng.Next(free.Count)];
            Face(m, dxs[d], dys[d]);
            // The slide takes the step time but never more than 0.5 s.
            m.MoveTo(m.x + dxs[d], m.y + dys[d], Mathf.Min(step, 0.5f));
        }
    }

    /// <summary>
    /// A monster on the hero's cell costs one life, unless the hero is invincible or in grace time.
    /// </summary>
    void CheckContact()
    {
        BuildWorld bw = BuildWorld.GetInstence();
        Player p = bw.GetPlayer();
        Hero hero = PlayerModel.GetInstence().hero;
        // grace_end is set by MonsterHit below, so one contact costs a single life and then the
        // hero has the RoleData grace time.
        if (!bw.monster_trigger || hero.BUFF_Invincible > 0 || stage_time < p.grace_end)
        {
            return;
        }
        if (bw.GetMonsterAt(p.x, p.y) == null)
        {
            return;
        }
        hero.ATTR_hp -= 1;
        bw.SetLive(p.id, hero.ATTR_hp);
        bw.MonsterHit(p.id);
        if (hero.ATTR_hp <= 0)
        {
            Lose(FaildType.LIFE);
        }
    }

    void Lose(FaildType type)
    {
        StageFaildType = type;
        StageLost = true;
        GlobalEvent.DispatchEvent(GameingStatus.GameEvent.Lose);
    }

    static void Face(SceneObject so, int dx, int dy)
    {
        // Yaw from the step: (1, 0) gives 90°, (0, 1) gives 0°, and (0, -1) gives 180°.
        so.transform.eulerAngles = new Vector3(0, (float)(Math.Atan2(dx, dy) * 180 / Math.PI), 0);
    }

    /// <summary>
    /// A PressDown turns the hero to dir and, when it stands on a cell, starts one step into the
    /// next cell if that is free. PressUp starts nothing.
    /// </summary>
    public void PlayerControl(Vector3 dir, InputUILongPressEvent e)
    {
        if (!CanPlay() || e == null || e.m_LongPressType != InputUIEventType.PressDown)
        {
            return;
        }
        if (PlayerModel.GetInstence().hero.BUFF_operation_reverse > 0)
        {
            dir = new Vector3(-dir.x, -dir.y, -dir.z);
        }
        // Each component is rounded, so (0.4, -0.6) gives dx 0 and dy -1. A dir of (0.3, 0.2)
        // rounds to nothing and is ignored.
        int dx = (int)Math.Round(dir.x), dy = (int)Math.Round(dir.y);
        if (dx == 0 && dy == 0)
        {
            return;
        }
        BuildWorld bw = BuildWorld.GetInstence();
        Player p = bw.GetPlayer();
        last_player_side = dir;
        Face(p, dx, dy);
        // The hero still turns, but starts no new step while already moving or when the next cell
        // holds a wall, a block or the edge.
        if (p.IsMoving() || !bw.IsFree(p.x + dx, p.y + dy))
        {
            return;
        }
        // Seconds per cell, with the speed floored at 0.01. Speed 2 gives 0.5 s.
        float step = 1f / Mathf.Max(0.01f, bw.player_speed);
        p.MoveTo(p.x + dx, p.y + dy, step);
        p.PlayAction(SceneObject.Actions.walk, step);
        save_player_pos = new Vector2(p.x, p.y);
    }

    public void PlayerControl_CVT(Vector3 dir, Vector3 dir2, InputUILongPressEvent e)
    {
        PlayerControl(dir, e);
    }

    public void PlayerControl_CVTSP(Vector3 dir, Vector3 dir2, InputUILongPressEvent e)
    {
        PlayerControl(dir, e);
    }

    int HitPower()
    {
        Hero hero = PlayerModel.GetInstence().hero;
        // Never below 1. ATTR_power 0.6 with no buff truncates to 0, so it becomes 1.
        return Mathf.Max(1, (int)(hero.ATTR_power + hero.BUFF_power));
    }

    /// <summary>
    /// The block ahead slides until the next cell is a wall, a block or the edge, hitting every
    /// monster on its way; a block that cannot move one cell breaks.
    /// </summary>
    public void Player_push()
    {
        if (!CanPlay())
        {
            return;
        }
        BuildWorld bw = BuildWorld.GetInstence();
        Player p = bw.GetPlayer();
        int dx = (int)Math.Round(save_last_player_side.x), dy = (int)Math.Round(save_last_player_side.y);
        SceneObject block = bw.GetGround(p.x + dx, p.y + dy);
        // Walls and empty cells are not pushed, only Block objects.
        if (block == null || block.kind != SceneObject.Kind.Block)
        {
            return;
        }
        int cx = block.x, cy = block.y, cells = 0;
        List<SceneObject> hits = new List<SceneObject>();
        // IsFree ignores monsters, so the block slides over them and hits each one it passes. For
        // example, a block at (3,2) pushed right with (4,2) and (5,2) free and a wall at (6,2)
        // travels 2 cells to (5,2) in 0.1 s.
        while (bw.IsFree(cx + dx, cy + dy))
        {
            cx += dx;
            cy += dy;
            cells++;
            SceneObject m = bw.GetMonsterAt(cx, cy);
            if (m != null)
            {
                hits.Add(m);
            }
        }
        if (cells == 0)
        {
            BreakBlock(block);
            return;
        }
        // The grid is updated at once, before the slide finishes. The hits then land in the same
        // frame.
        bw.MoveBlock(block, cx, cy, 0.05f * cells);
        int power = HitPower();
        foreach (SceneObject m in hits)
        {
            HitMonster(m, power);
        }
    }

    void BreakBlock(SceneObject block)
    {
        BuildWorld bw = BuildWorld.GetInstence();
        int points = PlayerModel.GetInstence().SceneObjectData().GetLineFromKey(block.cfgid).GetInt("score");
        if (points > 0)
        {
            bw.PopBlood(block.id, "+" + points, "#FF800000");
        }
        bw.RemoveObject(block);
        if (boxdienumwin != null && boxdienumwin.ContainsKey(block.cfgid))
        {
            // Counts down one per broken block of the target kind, never below 0.
            boxdienumwin[block.cfgid] = Mathf.Max(0, boxdienumwin[block.cfgid] - 1);
        }
        StageAddScore(points);
        // The remaining-target label listens to monsterdie.
        GlobalEvent.DispatchEvent(BuildWorld.Event4Game.monsterdie);
        CheckWin();
    }

    void HitMonster(SceneObject m, int power)
    {
        BuildWorld bw = BuildWorld.GetInstence();
        m.live -= power;
        bw.SetLive(m.id, Mathf.Max(0, m.live));
        bw.MonsterHit(m.id);
        // A surviving monster only shows the damage. Score, loot and the win check happen only on
        // a kill.
        if (m.live > 0)
        {
            bw.PopBlood(m.id, "-" + power, "#FF0000FF");
            return;
        }
        PlayerModel pm = PlayerModel.GetInstence();
        SingleData sd = pm.MonsterData().GetLineFromKey(m.cfgid);
        NowLiveMonster--;
        Check_Monster_key.Add(m.id);
        // Base score raised by the hero's score rate: score 100 with rate 0.2 gives 120.
        int points = (int)(sd.GetInt("score") * (1 + pm.GetGrowUp_ATTR(PlayerModel.PlayerGrowUp.GAIN_SCORE, pm.hero.cfgid)));
        bw.PopBlood(m.id, "+" + points, "#FF800000");
        bw.RemoveObject(m);
        Boxdata loot = GetLoot(sd.GetString("drop"));
        if (loot != null)
        {
            pm.SetItem(loot.cfgid, loot.num);
            if (victorycondition != null && victorycondition.ContainsKey(loot.cfgid))
            {
                // Dropped items of the target kind count toward a Condition win, never below 0.
                victorycondition[loot.cfgid] = Mathf.Max(0, victorycondition[loot.cfgid] - loot.num);
            }
        }
        StageAddScore(points);
        pm.AddTaskComp(TaskType.KILL_MONSTER);
        GlobalEvent.DispatchEvent(BuildWorld.Event4Game.monsterdie);
        CheckWin();
    }

    /// <summary>
    /// Hits the nearest monster in line within the skill's range once the cooldown is over.
    /// </summary>
    public void Player_skill()
    {
        if (!CanPlay() || stage_time < player_skill_cd_next)
        {
            return;
        }
        // The cooldown starts whether or not anything is hit.
        player_skill_cd_next = stage_time + player_skill_cd;
        BuildWorld bw = BuildWorld.GetInstence();
        Player p = bw.GetPlayer();
        p.PlayAction(SceneObject.Actions.skill, 0.5f);
        SingleData skill = PlayerModel.GetInstence().SkillData().GetLineFromKey(PlayerModel.GetInstence().GetPlayerSkillID());
        // Without a skill row, range is 0 and only the hero's own cell is checked.
        int range = skill == null ? 0 : skill.GetInt("range");
        int dx = (int)Math.Round(save_last_player_side.x), dy = (int)Math.Round(save_last_player_side.y);
        for (int i = 0; i <= range; i++)
        {
            int cx = p.x + dx * i, cy = p.y + dy * i;
            // The search stops at the grid edge, or at the first wall or block unless perspective
            // is on, so only the nearest monster in line can be hit.
            if (!bw.InGrid(cx, cy) || (!bw.perspective && !bw.IsFree(cx, cy)))
            {
                return;
            }
            SceneObject m = bw.GetMonsterAt(cx, cy);
            if (m != null)
            {
                HitMonster(m, HitPower());
                return;
            }
        }
    }

    public void StageAddScore(int points)
    {
        if (LvInfo == null)
        {
            return;
        }
        Score += points;
        int top = LvInfo.m_star[2];
        // m_star holds the three score thresholds, and the third is the full bar. With {100, 200,
        // 300} and Score 250, now_score_per is about 0.83 and Star is 2. A top threshold of 0
        // shows a full bar.
        now_score_per = top > 0 ? Mathf.Min(1f, (float)Score / top) : 1f;
        Star = 0;
        for (int i = 0; i < 3; i++)
        {
            if (Score >= LvInfo.m_star[i])
            {
                Star++;
            }
        }
        GlobalEvent.DispatchEvent(BuildWorld.Event4Game.AddScore);
    }

    void CheckWin()
    {
        if (GameEnd)
        {
            return;
        }
        bool win = true;
        if (StageWintype == WinType.Monster)
        {
            win = NowLiveMonster <= 0;
        }
        else
        {
            // All remaining counts in the level's target table must reach 0 for a win.
            foreach (int left in (StageWintype == WinType.Condition ? victorycondition : boxdienumwin).Values)
            {
                win &= left <= 0;
            }
        }
        if (win)
        {
            StageWin();
        }
    }

    public void StageWin()
    {
        if (LvInfo == null || GameEnd)
        {
            return;
        }
        GameEnd = true;
        PlayerModel pm = PlayerModel.GetInstence();
        int lv = LvInfo.m_levelID;
        pm.SetStageStar(lv, Star);
        pm.SetClearStage(lv);
        // Coins are the score raised by the coin rate: Score 250 with rate 0.1 gives 275.
        WinCoins = (int)(Score * (1 + pm.GetGrowUp_ATTR(PlayerModel.PlayerGrowUp.GAIN_GOLD, pm.hero.cfgid)));
        pm.SetItem("3599", WinCoins);
        pm.AddTaskComp(TaskType.WIN_LEVEL);
        pm.SendDataEvent("StageWin", lv);
        GlobalEvent.DispatchEvent(GameingStatus.GameEvent.Win);
    }

    /// <summary>
    /// Revive after a loss: unless isAD or isfree, costs fuhuo_zuanshi diamonds (false when short);
    /// then adds fuhuo_add_time seconds or fuhuo_add_life lives and play resumes.
    /// </summary>
    public bool StageContine(bool isAD = true, bool isfree = false)
    {
        if (LvInfo == null || GameEnd)
        {
            return false;
        }
        PlayerModel pm = PlayerModel.GetInstence();
        DataTable set = pm.SetData();
        // Only a paid revive checks and spends the diamond cost; an ad or free revive skips it.
        if (!isAD && !isfree)
        {
            int cost = set.GetLineFromKey("fuhuo_zuanshi").GetInt("val");
            if (!pm.CheckItem("3597", cost))
            {
                return false;
            }
            pm.SetItem("3597", -cost);
        }
        if (StageFaildType == FaildType.TIME)
        {
            // Extra time is added to whichever is later, the limit or the current time. The
            // revived clock therefore always has the full bonus.
            time_limit = Mathf.Max(time_limit, stage_time) + set.GetLineFromKey("fuhuo_add_time").GetFloat("val");
        }
        else
        {
            pm.HeroAddHp(set.GetLineFromKey("fuhuo_add_life").GetInt("val"));
            // The hit gives the revived hero grace time, so a monster still on its cell cannot
            // take a life right away.
            BuildWorld.GetInstence().MonsterHit(pm.hero.id);
        }
        StageLost = false;
        // Play resumes at once, since both the loss flag and the pause are cleared.
        is_pause = false;
        return true;
    }

    /// <summary>The stage is lost for good.</summary>
    public void StageLoseReal()
    {
        if (LvInfo == null || GameEnd)
        {
            return;
        }
        GameEnd = true;
        PlayerModel.GetInstence().SendDataEvent("StageLose", LvInfo.m_levelID);
    }

    public void UseItem(int id, string item)
    {
        PlayerModel.GetInstence().HeroAddBuff(int.Parse(item));
    }

    /// <summary>DropData row -> its item and count; null when there is no such row.</summary>
    public Boxdata GetLoot(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }
        SingleData sd = PlayerModel.GetInstence().DropData().GetLineFromKey(id);
        if (sd == null)
        {
            return null;
        }
        Boxdata bd = new Boxdata();
        bd.cfgid = sd.GetString("cfgid");
        bd.num = sd.GetInt("num");
        return bd;
    }

    /// <summary>
    /// Spends one pack and gives each loot of its ItemData package, kept in BoxOpen_res.
    /// </summary>
    public void BoxOpenSilent(string item)
    {
        PlayerModel pm = PlayerModel.GetInstence();
        pm.SetItem(item, -1);
        BoxOpen_res = new List<Boxdata>();
        // Each package entry is a DropData id, and entries with no row are skipped. BoxOpen_res
        // keeps only what was really given.
        foreach (string id in pm.ItemData().GetLineFromKey(item).GetStringArray("package"))
        {
            Boxdata bd = GetLoot(id);
            if (bd == null)
            {
                continue;
            }
            pm.SetItem(bd.cfgid, bd.num);
            BoxOpen_res.Add(bd);
        }
    }

    public void UIAnimMain(GameObject go)
    {
        AnimSystem.UguiAlpha(go, 0, 1, 0.3f);
    }

    public Vector3 CamMovePos()
    {
        Player p = BuildWorld.GetInstence().GetPlayer();
        return p != null ? p.transform.position : Vector3.zero;
    }

    public void add_guide_eff_arrow(int x, int y)
    {
        del_guide_eff_arrow();
        guide_arrow = GameObjectManager.CreateGameObjectByPool("EFX_ui_jiantou", null, true);
        // Grid cell (x, y) maps to world (x, 1, y), one unit above the floor.
        guide_arrow.transform.position = new Vector3(x, 1, y);
    }

    public void del_guide_eff_arrow()
    {
        if (guide_arrow != null)
        {
            GameObjectManager.DestroyGameObjectByPool(guide_arrow);
            guide_arrow = null;
        }
    }

    public void DestroyWorld()
    {
        del_guide_eff_arrow();
        // A null LvInfo makes CanPlay, the score and the "show" clock line all treat the game as
        // outside a level.
        LvInfo = null;
        GameEnd = true;
        StageLost = false;
        is_pause = false;
        PlayerModel.GetInstence().SetTrialID("0");
        PlayerModel.isroletry = false;
        PlayerModel.GetInstence().InitHero();
    }
}
