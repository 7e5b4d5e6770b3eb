/*
 * Holds the one player-state object for the game. It covers the active hero's stats, inventory,
 * stamina, sign-in, stage progress, growth levels and daily task counters, and saves each of them
 * through RecordManager so they survive restarts. Config tables come from DataManager, and most
 * methods combine a table row with a saved record, update the Hero instance, save the new value,
 * then raise a GlobalEvent or send an SDKManager log. InitPlayerModel has to run first: it fills
 * the growth dictionaries, builds the hero, reads settings and starts a one-second timer that
 * drives HealthTimer. During a run, HeroAddBuff, PlayerBuffTimeDec and CompPlayerBuff keep the
 * hero's buff values in step with BuildWorld.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// 全局模型数据类
/// 从配置表 读取 -=> 玩家数据 -=-=-=-> GameModel  GameObject-Script 也称[实体]
/// 跟玩家本地相关的数据记录
/// </summary>
public class PlayerModel
{
    /// <summary>
    /// InitHero creates this only when it is null, and most methods use it without a null check, so
    /// InitPlayerModel (which calls InitHero) must have run before any of them.
    /// </summary>
    public Hero hero;
    /// <summary>
    /// 是否是功能性buff
    /// </summary>
    private bool is_BUFF_sight ;

	public static bool isroletry = false;
	public static bool isrolebuy = false;
	/// <summary>
	/// Init sets this from the EveryDay record and SetEveryDayAD clears it. It is true unless
	/// today's saved TodayBuy flag is false.
	/// </summary>
	public static bool isbuyeveryday = true;
	/// <summary>
	/// A value other than "0" makes InitHero use this role id instead of the saved fight_id.
	/// </summary>
	public  string  TrailID = "0";

    #region  属性

    /// <summary>
    /// Cached 1/0 copies of the saved settings. GetMusic and GetVibrate refresh them from the
    /// PlayerInfo record on every call and treat a missing record as 1, which means on.
    /// </summary>
    public static int Music = 1;
    public static int Vibrate = 1;

    #endregion
    #region  模型初始化 
    /// <summary>
    /// Created when the class is first touched. GetInstence always returns this same object, and
    /// the static helpers further down also go through it.
    /// </summary>
    private static readonly PlayerModel _inst = new PlayerModel();

    /// <summary>
    /// Guard that makes InitPlayerModel run its body once per process.
    /// </summary>
    private bool is_init_playermodel;
    /// <summary>
    /// Epoch for GetTimeStap. Every saved stamina stamp is a second count from this fixed local
    /// date, so changing it would shift the meaning of every stored HealthTime.
    /// </summary>
    private DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(2017, 6, 1));

    public static PlayerModel GetInstence()
    {
        return _inst;
    }

    /// <summary>
    /// Per-role growth levels keyed by role id. InitPlayerModel fills them once from CustonInfo
    /// records whose name is the dictionary name plus the role id. Lookups index them directly, so
    /// a role id that was not in the role table at init throws KeyNotFoundException.
    /// </summary>
    public Dictionary<string, int> PlayerGrowUp_blood = new Dictionary<string, int>();
    public Dictionary<string, int> PlayerGrowUp_speed = new Dictionary<string, int>();
    public Dictionary<string, int> PlayerGrowUp_power = new Dictionary<string, int>();
    public Dictionary<string, int> PlayerGrowUp_gain_score = new Dictionary<string, int>();
    public Dictionary<string, int> PlayerGrowUp_gain_gold = new Dictionary<string, int>();
    public Dictionary<string, int> PlayerGrowUp_skill_cd = new Dictionary<string, int>();

	/// <summary>
	/// Rebuilt from the role table keys on every try_attrup call.
	/// </summary>
	private List<string> hero_ids = new List<string>();

	public void SetTrialID(string newid)
	{
		TrailID = newid;
	}

    public static bool GetMusic()
    {
        Music = RecordManager.GetIntRecord("PlayerInfo", "Music", 1);
        return Music == 1;
    }

    public static bool GetVibrate()
    {
        Vibrate = RecordManager.GetIntRecord("PlayerInfo", "Vibrate", 1);
        return Vibrate == 1;
    }

    /// <summary>
    /// Saves the flag and sets sound and music volume together, to 0.9 when on and 0 when off.
    /// </summary>
    public static void SetMusic(bool ison)
    {
        Music = ison ? 1 : 0;
        RecordManager.SaveRecord("PlayerInfo", "Music", Music);
        if ( ison )
        {
            AudioManager.s_SoundVolume = 0.9f;
            AudioManager.s_MusicVolume = 0.9f;
        }
        else
        {
            AudioManager.s_SoundVolume = 0f;
            AudioManager.s_MusicVolume = 0f;
        }
    }

    public static void SetVibrate(bool ison)
    {
        Vibrate = ison ? 1 : 0;
        RecordManager.SaveRecord("PlayerInfo", "Vibrate", Vibrate);
        // Passes the flag straight to VibrateTool, so the change takes effect without reading the
        // record again.
        VibrateTool.isonvibrate = ison;
    }

    /// <summary>
    /// 检测是否可以属性升级
    /// </summary>
    /// <returns></returns>
    public bool try_attrup()
    {
        // Returns true as soon as one unlocked role, meaning its unlock_<id> record is non-zero,
        // can pay for any growth upgrade. Roles that were never unlocked are skipped. With no
        // unlocked role the result is false.
        hero_ids = new List<string>(RoelData().Keys);
        for ( int i = 0; i < hero_ids.Count; i++ )
        {
            if ( LoadInfo("unlock_" + hero_ids[ i ]) != 0 )
            {
                if ( do_try_attrup(hero_ids[ i ]) )
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 属性觉醒  APPSTORE挂钩
    /// </summary>
    public void APPSTORE_DC()
    {
    }

    /// <summary>
    /// 属性觉醒  自动拉起好评
    /// </summary>
    public void APPSTORE_SCORE()
    {
    }

    /// <summary>
    /// For each of the six growth types, reads the GrowUpData row for the next level (current + 1)
    /// and compares that column's cost with the count of item 3596, the item GetCookies reads. One
    /// affordable type is enough for true, but all six checks still run. Example: blood level 2
    /// reads row "3", column blood; a cost of 50 with 60 held gives true.
    /// </summary>
    private bool do_try_attrup(string p_id)
    {
        bool r = false;
        int c = GrowUpData().GetLineFromKey((PlayerGrowUp_blood[ p_id ] + 1).ToString()).GetInt("blood");
        int d = GetItem("3596");
        if ( d >= c ) { r = true; }

        c = GrowUpData().GetLineFromKey((PlayerGrowUp_power[ p_id ] + 1).ToString()).GetInt("power");
        d = GetItem("3596");
        if ( d >= c ) { r = true; }

        c = GrowUpData().GetLineFromKey((PlayerGrowUp_speed[ p_id ] + 1).ToString()).GetInt("speed");
        d = GetItem("3596");
        if ( d >= c ) { r = true; }

        c = GrowUpData().GetLineFromKey((PlayerGrowUp_gain_score[ p_id ] + 1).ToString()).GetInt("gain");
        d = GetItem("3596");
        if ( d >= c ) { r = true; }

        c = GrowUpData().GetLineFromKey((PlayerGrowUp_gain_gold[ p_id ] + 1).ToString()).GetInt("gaincoin");
        d = GetItem("3596");
        if ( d >= c ) { r = true; }

        c = GrowUpData().GetLineFromKey((PlayerGrowUp_skill_cd[ p_id ] + 1).ToString()).GetInt("cd");
        d = GetItem("3596");
        if ( d >= c ) { r = true; }

        return r;
    }

    public int GetSignDay()
    {
        return hero.last_signday;
    }

    /// <summary>
    /// Sign-in is open whenever the saved date string differs from today's short date. The record
    /// default "0" never matches a date, so a new player can sign at once. Because the comparison
    /// uses ToString("d"), the strings follow the current culture's date format.
    /// </summary>
    public bool GetCanSign()
    {
        return hero.last_signday_string != System.DateTime.Now.ToString("d");
    }

    /// <summary>
    /// The steps run in order: the date is stored, then the day counter advances and that day's row
    /// reward is granted, and only then does the counter wrap. Example: a counter of 27 becomes 28,
    /// row "28" is paid out, then the counter is saved as 0, so the next sign-in reads row "1".
    /// </summary>
    public void SetSign()
    {
        hero.last_signday_string = System.DateTime.Now.ToString("d");
        RecordManager.SaveRecord(FilePath.PlayerInfo.ToString(), "last_signday_string", hero.last_signday_string);

        hero.last_signday += 1;
        DataTable dt = DataManager.GetData(FilePath.SignData.ToString());
        SingleData sd = dt.GetLineFromKey(hero.last_signday.ToString());
        this.SetItem(sd.GetInt("item_id").ToString(), sd.GetInt("item_num"));

        if ( hero.last_signday == 28 )
        {
            hero.last_signday = 0;
        }

        RecordManager.SaveRecord(FilePath.PlayerInfo.ToString(), "last_signday", hero.last_signday);
        GlobalEvent.DispatchEvent(PlayerModel.ModelEvents.Sign);
    }


    /// <summary>
    /// The amount is signed, so a negative value subtracts. The new total is sent to BuildWorld for
    /// the player entity with no clamping here.
    /// </summary>
    public void HeroAddHp(int addhp)
    {
        hero.ATTR_hp += addhp;
        BuildWorld.GetInstence().SetLive(BuildWorld.GetInstence().GetPlayer().id, this.hero.ATTR_hp);
    }




    /// <summary>
    /// Returns the saved level for one growth type. A type that matches no branch returns 0; a role
    /// id missing from the dictionary throws.
    /// </summary>
    public int GetGrowUp_LV(PlayerGrowUp attr_type, string cfg_id)
    {
        if ( attr_type == PlayerGrowUp.BLOOD ) { return PlayerGrowUp_blood[ cfg_id ]; }
        if ( attr_type == PlayerGrowUp.POWER ) { return PlayerGrowUp_power[ cfg_id ]; }
        if ( attr_type == PlayerGrowUp.SPEED ) { return PlayerGrowUp_speed[ cfg_id ]; }
        if ( attr_type == PlayerGrowUp.GAIN_SCORE ) { return PlayerGrowUp_gain_score[ cfg_id ]; }
        if ( attr_type == PlayerGrowUp.GAIN_GOLD ) { return PlayerGrowUp_gain_gold[ cfg_id ]; }
        if ( attr_type == PlayerGrowUp.SKILL_CD ) { return PlayerGrowUp_skill_cd[ cfg_id ]; }
        return 0;
    }
    /// <summary>
    /// Per-level increments read by ReadSeting from the SetData rows GrowUp_*, column valFloat.
    /// They stay 0 until ReadSeting has run.
    /// </summary>
    private float set_growup_life;
    private float set_growup_speed;
    private float set_growup_power;
    private float set_growup_gain_money;
    private float set_growup_gain_score;
    private float set_growup_skillcd;

    /// <summary>
    /// Bonus = per-level increment × current level. Score and gold gains go through a ×100 integer
    /// step: with an increment of 0.5 and level 3, 0.5×100 prints as "50", 50×3 = 150, and 150/100
    /// gives 1.5. For that step the scaled increment has to print as a whole number, otherwise
    /// int.Parse throws FormatException.
    /// </summary>
    public float GetGrowUp_ATTR(PlayerGrowUp attr_type, string cfg_id)
    {
        if ( attr_type == PlayerGrowUp.BLOOD ) { return set_growup_life * GetGrowUp_LV(attr_type, cfg_id); }
        if ( attr_type == PlayerGrowUp.POWER ) { return set_growup_power * GetGrowUp_LV(attr_type, cfg_id); }
        if ( attr_type == PlayerGrowUp.SPEED ) { return set_growup_speed * GetGrowUp_LV(attr_type, cfg_id); }
        if ( attr_type == PlayerGrowUp.GAIN_SCORE )
        {
            int c = int.Parse((set_growup_gain_score * 100f).ToString()) * GetGrowUp_LV(attr_type, cfg_id);
            return c / 100.0f;
        }
        if ( attr_type == PlayerGrowUp.GAIN_GOLD )
        {
            int c = int.Parse((set_growup_gain_money * 100f).ToString()) * GetGrowUp_LV(attr_type, cfg_id);
            return c / 100.0f;
        }
        if ( attr_type == PlayerGrowUp.SKILL_CD ) { return set_growup_skillcd * GetGrowUp_LV(attr_type, cfg_id); }
        return 0f;
    }

    /// <summary>
    /// Uses the same formulas as GetGrowUp_ATTR but with level + 1, giving the value the next
    /// upgrade would reach. With an increment of 0.5 at level 3 this returns 2.0.
    /// </summary>
    public float GetGrowUp_ATTR_NEXT(PlayerGrowUp attr_type, string cfg_id)
    {
        if ( attr_type == PlayerGrowUp.BLOOD ) { return set_growup_life * (PlayerGrowUp_blood[ cfg_id ] + 1); }
        if ( attr_type == PlayerGrowUp.POWER ) { return set_growup_power * (PlayerGrowUp_power[ cfg_id ] + 1); }
        if ( attr_type == PlayerGrowUp.SPEED ) { return set_growup_speed * (PlayerGrowUp_speed[ cfg_id ] + 1); }
        if ( attr_type == PlayerGrowUp.GAIN_SCORE )
        {
            int c = int.Parse((set_growup_gain_score * 100f).ToString()) * (PlayerGrowUp_gain_score[ cfg_id ] + 1);
            return c / 100.0f;
        }
        if ( attr_type == PlayerGrowUp.GAIN_GOLD )
        {
            int c = int.Parse((set_growup_gain_money * 100f).ToString()) * (PlayerGrowUp_gain_gold[ cfg_id ] + 1);
            return c / 100.0f;
        }
        if ( attr_type == PlayerGrowUp.SKILL_CD ) { return set_growup_skillcd * (PlayerGrowUp_skill_cd[ cfg_id ] + 1); }
        return 0f;
    }

    /// <summary>
    /// Raises one growth level by one and saves it under the record key InitPlayerModel reads,
    /// "PlayerGrowUp_&lt;type&gt;" plus the role id. No item is spent and no upper level is checked
    /// here. The PlayerGrowUp event is sent even when attr_type matched none of the branches.
    /// </summary>
    public void PlayerGrowUpLV(PlayerGrowUp attr_type, string cfg_id)
    {
        if ( attr_type == PlayerGrowUp.BLOOD )
        {
            PlayerGrowUp_blood[ cfg_id ] = PlayerGrowUp_blood[ cfg_id ] + 1;
            this.SaveInfo("PlayerGrowUp_blood" + cfg_id, PlayerGrowUp_blood[ cfg_id ]);
        }
        else if ( attr_type == PlayerGrowUp.POWER )
        {
            PlayerGrowUp_power[ cfg_id ] = PlayerGrowUp_power[ cfg_id ] + 1;
            this.SaveInfo("PlayerGrowUp_power" + cfg_id, PlayerGrowUp_power[ cfg_id ]);
        }
        else if ( attr_type == PlayerGrowUp.SPEED )
        {
            PlayerGrowUp_speed[ cfg_id ] = PlayerGrowUp_speed[ cfg_id ] + 1;
            this.SaveInfo("PlayerGrowUp_speed" + cfg_id, PlayerGrowUp_speed[ cfg_id ]);
        }
        else if ( attr_type == PlayerGrowUp.GAIN_SCORE )
        {
            PlayerGrowUp_gain_score[ cfg_id ] = PlayerGrowUp_gain_score[ cfg_id ] + 1;
            this.SaveInfo("PlayerGrowUp_gain_score" + cfg_id, PlayerGrowUp_gain_score[ cfg_id ]);
        }
        else if ( attr_type == PlayerGrowUp.GAIN_GOLD )
        {
            PlayerGrowUp_gain_gold[ cfg_id ] = PlayerGrowUp_gain_gold[ cfg_id ] + 1;
            this.SaveInfo("PlayerGrowUp_gain_gold" + cfg_id, PlayerGrowUp_gain_gold[ cfg_id ]);
        }
        else if ( attr_type == PlayerGrowUp.SKILL_CD )
        {
            PlayerGrowUp_skill_cd[ cfg_id ] = PlayerGrowUp_skill_cd[ cfg_id ] + 1;
            this.SaveInfo("PlayerGrowUp_skill_cd" + cfg_id, PlayerGrowUp_skill_cd[ cfg_id ]);
        }
        GlobalEvent.DispatchEvent(BuildWorld.Event4Game.PlayerGrowUp, attr_type);
    }

    //把道具id添加到buff列表里面
    public void HeroAddBuff(int Item_id)
    {
        //获取道具数据 isbuff buff时间
        SingleData sd = this.ItemData().GetLineFromKey(Item_id.ToString());
        // End time = current Game time + the item's effecttime, in the same clock
        // PlayerBuffTimeDec compares against.
        float t = Game.GetInstence().GetTime() + sd.GetFloat("effecttime");

        //吃了隐身加撞击免疫
        if ( Item_id == 3512 )
        {
            // For this item, MonsterHit is called on the hero first, player_sd is re-read from the
            // role table, and the end time comes from the role's invincible column instead of the
            // item's effecttime.
            BuildWorld.GetInstence().MonsterHit(hero.id);
            hero.player_sd = RoelData().GetLineFromKey(hero.cfgid);
            t = Game.GetInstence().GetTime() + hero.player_sd.GetFloat("invincible");
        }

        //把道具id添加到buff列表里面
        if ( !hero.ALL_BUFF_END_TIME.ContainsKey(Item_id) )
        {
            hero.ALL_BUFF.Add(Item_id);
            hero.ALL_BUFF_END_TIME.Add(Item_id, t);
        }
        //把道具id添加到buff时间列表里面
        else
        {
            // A buff that is already active keeps its place in ALL_BUFF and only gets the new end
            // time. Picking up the same item again therefore refreshes its duration and does not
            // stack it.
            hero.ALL_BUFF_END_TIME[ Item_id ] = t;
        }
        //吃了道具加血
        if ( sd.GetInt("hp") > 0 )
        {
            this.HeroAddHp(sd.GetInt("hp"));
        }

        //吃了道具加分
        if ( sd.GetInt("score") > 0 )
        {
            Game.GetInstence().StageAddScore(sd.GetInt("score"));
            // Shows the item's score column as floating text over the hero in a fixed colour,
            // after adding the same amount to the stage score.
            BuildWorld.GetInstence().PopBlood(hero.id, sd.GetString("score"), "#FF800000");
        }

        // Recomputed right away so the new effect applies now rather than at the next expiry
        // check.
        this.CompPlayerBuff();
    }

    private List<int> copy_buff_list = new List<int>();

    /// <summary>
    /// Removes buffs whose end time is strictly earlier than the current Game time. It walks a copy
    /// of ALL_BUFF, because removing from the list while indexing it would skip the entry after
    /// each removal. CompPlayerBuff runs only if something expired.
    /// </summary>
    public void PlayerBuffTimeDec()
    {
        bool is_comp_flag = false;

        copy_buff_list = new List<int>();
        for ( int i = 0; i < hero.ALL_BUFF.Count; i++ )
        {
            copy_buff_list.Add(hero.ALL_BUFF[ i ]);
        }

        for ( int i = 0; i < copy_buff_list.Count; i++ )
        {
            if ( Game.GetInstence().GetTime() > hero.ALL_BUFF_END_TIME[ copy_buff_list[ i ] ] )
            {
                hero.ALL_BUFF.Remove(copy_buff_list[ i ]);
                hero.ALL_BUFF_END_TIME.Remove(copy_buff_list[ i ]);
                is_comp_flag = true;
            }
        }

        if ( is_comp_flag )
        {
            CompPlayerBuff();
        }
    }


    /// <summary>
    /// 循环列表统计部分属性加成
    /// </summary>
    private void CompPlayerBuff()
    {
        // Once the game has ended, buff state is left as it is and no speed, collider or
        // perspective change reaches BuildWorld.
        if ( Game.GetInstence().GameEnd )
        {
            return;
        }
        // Every recompute starts again from defaults: a speed multiplier of 1 and every other buff
        // value at 0.
        hero.BUFF_speed = 1;
        hero.BUFF_operation_reverse = 0;
        hero.BUFF_power = 0;

        hero.BUFF_sight = 0;

        hero.BUFF_Invincible = 0;
        string toString = string.Empty;
        for ( int i = 0; i < hero.ALL_BUFF.Count; i++ )
        {
            toString += hero.ALL_BUFF[ i ].ToString();
            toString += " ";

            SingleData sd = this.ItemData().GetLineFromKey(hero.ALL_BUFF[ i ].ToString());
            // Each item row adds only its first positive column, in the order power, speed,
            // sightarea, operation, invincible. Power, speed and operation keep the value of the
            // last matching buff in list order; sight and invincible add up across buffs.
            if ( sd.GetInt("power") > 0 )
            {
                hero.BUFF_power = sd.GetInt("power");
            }
            else if ( sd.GetFloat("speed") > 0 )
            {
                // The speed column is stored in ten-thousandths, so 15000 gives a multiplier of
                // 1.5.
                hero.BUFF_speed = sd.GetFloat("speed") / 10000.0f;
            }
            else if ( sd.GetInt("sightarea") > 0 )
            {
                hero.BUFF_sight += sd.GetInt("sightarea");
            }
            else if ( sd.GetInt("operation") > 0 )
            {
                hero.BUFF_operation_reverse = sd.GetInt("operation");
            }
            else if ( sd.GetInt("invincible") > 0 )
            {
                hero.BUFF_Invincible += sd.GetInt("invincible");
            }
        }

        // While any sight buff is active, Perspective(true) is sent on every recompute. The off
        // call happens only on the change from on to off.
        if ( hero.BUFF_sight > 0 )
        {
            is_BUFF_sight = true;
            BuildWorld.GetInstence().Perspective(is_BUFF_sight);
        }
        else
        {
            if ( is_BUFF_sight )
            {
                is_BUFF_sight = false;
                BuildWorld.GetInstence().Perspective(is_BUFF_sight);
            }
        }

        // Summed invincibility is reduced to 1, and monster trigger colliders are switched off
        // while it lasts and switched back on otherwise.
        if ( hero.BUFF_Invincible > 0 )
        {
            hero.BUFF_Invincible = 1;
            BuildWorld.GetInstence().MonsterTriggerCollider(false);
        }
        else
        {
            BuildWorld.GetInstence().MonsterTriggerCollider(true);
        }


        // Final move speed = base ATTR_speed × buff multiplier, for example 6 × 1.5 = 9.
        BuildWorld.GetInstence().ChangePlayerSpeed(hero.ATTR_speed * hero.BUFF_speed);
    }


    /// <summary>
    /// Reads the growth increments and stamina settings from SetData by fixed row keys. It writes
    /// to hero, so hero must already exist.
    /// </summary>
    public void ReadSeting()
    {
        DataTable sdata = DataManager.GetData(FilePath.SetData.ToString());

        SingleData sd_maxhealthpower = sdata.GetLineFromKey("maxhealthpower");
        SingleData sd_rev_time = sdata.GetLineFromKey("healthpower_rev_time");

        SingleData sd_life = sdata.GetLineFromKey("GrowUp_life");
        SingleData sd_speed = sdata.GetLineFromKey("GrowUp_speed");
        SingleData sd_power = sdata.GetLineFromKey("GrowUp_power");
        SingleData sd_gain_money = sdata.GetLineFromKey("GrowUp_gain_money");
        SingleData sd_gain_score = sdata.GetLineFromKey("GrowUp_gain_score");
        SingleData sd_skillcd = sdata.GetLineFromKey("GrowUp_skillcd");

        this.set_growup_life = sd_life.GetFloat("valFloat");
        this.set_growup_speed = sd_speed.GetFloat("valFloat");
        this.set_growup_power = sd_power.GetFloat("valFloat");
        this.set_growup_gain_money = sd_gain_money.GetFloat("valFloat");
        this.set_growup_gain_score = sd_gain_score.GetFloat("valFloat");
        this.set_growup_skillcd = sd_skillcd.GetFloat("valFloat");

        hero.maxhealthpower = sd_maxhealthpower.GetInt("val");
        hero.healthpower_rev_time = sd_rev_time.GetInt("val");
    }

    public string GetPlayerSkillID()
    {
        return hero.player_sd.GetString("skill");
    }

    /// <summary>
    /// Base skillcd of the current role minus its SKILL_CD growth bonus, for example 10 − 0.2×3 =
    /// 9.4. No lower bound is applied here.
    /// </summary>
    public float GetPlayerSkillCD()
    {
        return hero.player_sd.GetFloat("skillcd") - GetInstence().GetGrowUp_ATTR(PlayerGrowUp.SKILL_CD, hero.cfgid);
    }

    /// <summary>
    /// Adds the stamina regained while the game was closed. heal_rev_time holds the GetTimeStap
    /// second at which the current refill period started, or -1 when no refill is running.
    /// </summary>
    private void InitPower()
    {
        //如果当前的体力满的 那么就不记录恢复体力时间
        if ( hero.healthpower >= hero.maxhealthpower )
        {
            hero.heal_rev_time = -1;
            RecordManager.SaveRecord(FilePath.PlayerInfo.ToString(), "HealthTime", hero.heal_rev_time);
        }

        //如果这个恢复时间不是-1 则检测
        if ( hero.heal_rev_time != -1 )
        {
            // Seconds since the period started. A stamp that is now or in the future gives 0 or
            // less and goes to the else branch.
            int elapsed = this.GetTimeStap() - hero.heal_rev_time;
            if ( elapsed > 0 )
            {
                // Whole refill periods passed. For example, with 600 s elapsed and a 300 s period,
                // periods is 2. Integer division already drops any partial period before Floor runs.
                int periods = (int) Mathf.Floor(elapsed / hero.healthpower_rev_time);
                int v = hero.healthpower + periods;

                //在恢复体力的过程中如果超出了限制 那么将剩余时间设置为-1
                if ( v >= hero.maxhealthpower )
                {
                    // Tops stamina up exactly to the maximum and stops the clock; any leftover
                    // seconds are dropped.
                    ChangeHealthPower(hero.maxhealthpower - hero.healthpower);
                    Set_heal_rev_time(-1);
                }
                //没有超出
                else
                {
                    ChangeHealthPower(periods);
                    // Moves the stamp forward by whole periods only, so the leftover seconds keep
                    // counting. For example, a stamp of 1000 with periods = 2 and a 300 s period becomes
                    // 1600.
                    this.Set_heal_rev_time(hero.heal_rev_time + hero.healthpower_rev_time * periods);
                }
            }
            else
            {
                // Restarts the clock. Setting the stamp to -1 and then calling
                // ChangeHealthPower(0) works because, with stamina below max and no stamp,
                // ChangeHealthPower stamps the current time.
                if ( hero.healthpower < hero.maxhealthpower )
                {
                    this.Set_heal_rev_time(-1);
                    ChangeHealthPower(0);
                }
            }
        }
    }

    #endregion
    
    DataTable _SceneObjectData;
    public DataTable SceneObjectData()
    {
        // Each table accessor below returns its field when that field is non-null and otherwise
        // asks DataManager for the table by its FilePath name.
        return _SceneObjectData == null ? DataManager.GetData(FilePath.SceneObjectData.ToString()) : _SceneObjectData;
    }

    DataTable _ChapterData;
    public DataTable ChapterData()
    {
        return _ChapterData == null ? DataManager.GetData(FilePath.ChapterData.ToString()) : _ChapterData;
    }
    DataTable _MonsterData;
    public DataTable MonsterData()
    {
        return _MonsterData == null ? DataManager.GetData(FilePath.MonsterData.ToString()) : _MonsterData;
    }
    DataTable _RoleData;
    public DataTable RoelData()
    {
        // Row keys of this table are the role ids that try_attrup, InitPlayerModel and InitHero
        // use.
        return _RoleData == null ? DataManager.GetData(FilePath.RoleData.ToString()) : _RoleData;
    }
    DataTable _SkillData;
    public DataTable SkillData()
    {
        return _SkillData == null ? DataManager.GetData(FilePath.SkillData.ToString()) : _SkillData;
    }

    DataTable _TipsData;
    public DataTable TipsData()
    {
        return _TipsData == null ? DataManager.GetData(FilePath.TipsData.ToString()) : _TipsData;
    }

    DataTable _TrapData;
    public DataTable TrapData()
    {
        return _TrapData == null ? DataManager.GetData(FilePath.TrapData.ToString()) : _TrapData;
    }

    DataTable _ItemData;
    public DataTable ItemData()
    {
        return _ItemData == null ? DataManager.GetData(FilePath.ItemData.ToString()) : _ItemData;
    }

    DataTable _KillScoreData;
    public DataTable KillScoreData()
    {
        return _KillScoreData == null ? DataManager.GetData(FilePath.KillScoreData.ToString()) : _KillScoreData;
    }

    DataTable _DropData;
    public DataTable DropData()
    {
        return _DropData == null ? DataManager.GetData(FilePath.DropData.ToString()) : _DropData;
    }

    DataTable _StyleData;
    public DataTable StyleData()
    {
        return _StyleData == null ? DataManager.GetData(FilePath.StyleData.ToString()) : _StyleData;
    }

    DataTable _RoadChoose;
    public DataTable RoadChoose()
    {
        return _RoadChoose == null ? DataManager.GetData(FilePath.RoadChoose.ToString()) : _RoadChoose;
    }

    DataTable _SetData;
    public DataTable SetData()
    {
        return _SetData == null ? DataManager.GetData(FilePath.SetData.ToString()) : _SetData;
    }

    DataTable _PiecesData;
    public DataTable PiecesData()
    {
        return _PiecesData == null ? DataManager.GetData(FilePath.PiecesData.ToString()) : _PiecesData;
    }

    DataTable _GrowUpData;
    public DataTable GrowUpData()
    {
        // Rows are keyed by level number as a string; callers ask for the next level with (current
        // + 1).ToString().
        return _GrowUpData == null ? DataManager.GetData(FilePath.GrowUpData.ToString()) : _GrowUpData;
    }

    DataTable _ShopData;
    public DataTable ShopData()
    {
        // Uses FilePath.Shop for its name.
        return _ShopData == null ? DataManager.GetData(FilePath.Shop.ToString()) : _ShopData;
    }

    DataTable _SignData;
    public DataTable SignData()
    {
        return _SignData == null ? DataManager.GetData(FilePath.SignData.ToString()) : _SignData;
    }

    DataTable _GuideData;
    public DataTable GuideData()
    {
        return _GuideData == null ? DataManager.GetData(FilePath.GuideData.ToString()) : _GuideData;
    }

    /// <summary>
    /// Linear search over the shop rows by item_id; null when no row has it.
    /// </summary>
    public SingleData UseItemIDGetShopItem(string id)
    {
        SingleData sd = null;
        DataTable dt = this.ShopData();
        List<string> keys = dt.TableIDs;
        for ( int m = 0; m < keys.Count; m++ )
        {
            sd = dt.GetLineFromKey(keys[ m ]);
            if ( sd == null ) continue;
            string itemid = sd.GetString("item_id");
            // Plain string comparison on item_id. When several rows sell the same item, the first
            // row in TableIDs order is returned.
            if ( id == itemid )
            {
                return sd;
            }
        }
        return null;
    }

    public delegate bool MFilterFun(int page);
    /// <summary>
    /// Returns the rows whose integer column (page by default) passes mfun, in table order. Rows
    /// that come back null are skipped.
    /// </summary>
    public List<SingleData> GetShopFilter(MFilterFun mfun, string key = "page")
    {
        List<SingleData> sds = new List<SingleData>();
        DataTable dt = this.ShopData();
        List<string> keys = dt.TableIDs;
        int len = keys.Count;
        //从1开始是为了跳过第一条全空的数据
        for ( int m = 1; m < len; m++ )
        {
            SingleData sd = dt.GetLineFromKey(keys[ m ]);
            if ( sd == null ) continue;
            int pg = sd.GetInt(key);
            if ( mfun(pg) )
            {
                sds.Add(sd);
            }
        }
        return sds;
    }

    /// <summary>
    /// Unlike GetShopFilter, this stops at the first row the filter rejects, so only a leading run
    /// of accepted rows comes back. With ids 1 to 28 and a filter of id &lt;= 7 it returns rows 1
    /// to 7; a filter that rejects row 1 returns an empty list.
    /// </summary>
    public List<SingleData> GetSignFilter(MFilterFun mfun, string key = "id")
    {
        List<SingleData> sds = new List<SingleData>();
        DataTable dt = this.SignData();
        List<string> keys = dt.TableIDs;
        int len = keys.Count;
        for ( int m = 0; m < len; m++ )
        {
            SingleData sd = dt.GetLineFromKey(keys[ m ]);
            if ( sd == null ) continue;
            int pg = sd.GetInt(key);
            if ( !mfun(pg) )
            {
                break;
            }
            if ( mfun(pg) )
            {
                sds.Add(sd);
            }
        }
        return sds;
    }

    /// <summary>
    /// Gathers every distinct effect name named by any skill row, in the order first seen. The
    /// literal string "null" marks an empty cell and is skipped.
    /// </summary>
    public List<string> GetFx4config()
    {
        List<string> sdr = new List<string>();
        DataTable SkillData = DataManager.GetData(FilePath.SkillData.ToString());
        List<string> sdid = SkillData.TableIDs;
        for ( int ii = 0, len = sdid.Count; ii < len; ii++ )
        {
            SingleData sdrole = SkillData.GetLineFromKey(sdid[ ii ]);
            string beforeFx = sdrole.GetString("beforFx");
            string dieFx = sdrole.GetString("dieFx");
            string flyFx = sdrole.GetString("flyFx");
            string hitFx = sdrole.GetString("hitFx");
            string[] specialdieFx = sdrole.GetStringArray("specialdieFx");
            string showFx = sdrole.GetString("showFx");
            string holdFx = sdrole.GetString("holdFx");

            if ( beforeFx != "null" )
            {
                if ( !sdr.Contains(beforeFx) )
                {
                    sdr.Add(beforeFx);
                }
            }
            if ( dieFx != "null" )
            {
                if ( !sdr.Contains(dieFx) )
                {
                    sdr.Add(dieFx);
                }
            }
            // specialdieFx is taken as a whole or not at all. If its first entry is "null" none of
            // its entries are added; otherwise each entry not yet collected is added.
            for ( int mo = 0; mo < specialdieFx.Length; mo++ )
            {
                if ( specialdieFx.Length > 0 && specialdieFx[ 0 ] != "null" )
                {
                    if ( !sdr.Contains(specialdieFx[ mo ]) )
                    {
                        sdr.Add(specialdieFx[ mo ]);
                    }
                }
            }
            if ( flyFx != "null" )
            {
                if ( !sdr.Contains(flyFx) )
                {
                    sdr.Add(flyFx);
                }
            }
            if ( hitFx != "null" )
            {
                if ( !sdr.Contains(hitFx) )
                {
                    sdr.Add(hitFx);
                }
            }

            if ( showFx != "null" )
            {
                if ( !sdr.Contains(showFx) )
                {
                    sdr.Add(showFx);
                }
            }

            if ( holdFx != "null" )
            {
                if ( !sdr.Contains(holdFx) )
                {
                    sdr.Add(holdFx);
                }
            }
        }
        return sdr;
    }

    /// <summary>
    /// Reads the numbered columns item_id1..item_id&lt;len&gt; and item_num1..item_num&lt;len&gt;
    /// from one sign row as raw strings, placing them by index in the two out arrays.
    /// </summary>
    public void GetSignListNum(string id, int len, out string[] items, out string[] nums)
    {
        DataTable datatable = this.SignData();

        DataTable itemtable = this.ItemData();

        SingleData data = datatable.GetLineFromKey(id);

        string[] item_ids = new string[ len ];
        string[] item_nums = new string[ len ];

        for ( int i = 0; i < len; i++ )
        {
            item_ids[ i ] = data.GetString("item_id" + (i + 1).ToString());
            item_nums[ i ] = data.GetString("item_num" + (i + 1).ToString());
        }
        items = item_ids;
        nums = item_nums;
    }

    public enum DataType
    {
        shop,
        sign
    }
    /// <summary>
    /// Expands a shop or sign row into its rewards. The row's item is looked up in ItemData, and
    /// its package list names loot entries that Game.GetLoot turns into cfgid and num pairs. A
    /// package list that is exactly one "0" means no package, and the row's own item_id and
    /// item_num fill the single slot instead. A loot entry that returns null leaves its slot null.
    /// </summary>
    public void GetAwardListNum(DataType data_type, string id, out string[] items, out string[] nums)
    {
        DataTable datatable = null;
        if ( data_type == DataType.sign )
        {
            datatable = this.SignData();
        }
        if ( data_type == DataType.shop )
        {
            datatable = this.ShopData();
        }

        DataTable itemtable = this.ItemData();

        SingleData data = datatable.GetLineFromKey(id);

        SingleData itemdata = itemtable.GetLineFromKey(data.GetString("item_id"));
        string[] packages = itemdata.GetStringArray("package");
        int len = packages.Length;
        string[] item_ids = new string[ len ];
        string[] item_nums = new string[ len ];
        if ( len == 1 )
        {
            // len drops to 0 only after the arrays were sized from packages.Length, so slot 0
            // still exists for the fallback branch.
            len = packages[ 0 ] == "0" ? 0 : len;
        }
        if ( len > 0 )
        {
            for ( int i = 0; i < len; i++ )
            {
                Game.Boxdata bd = Game.GetInstence().GetLoot(packages[ i ]);
                if ( bd == null ) continue;
                item_ids[ i ] = bd.cfgid;
                item_nums[ i ] = bd.num.ToString();
            }
        }
        else
        {
            item_ids[ 0 ] = data.GetString("item_id");
            item_nums[ 0 ] = data.GetString("item_num");
        }

        items = item_ids;
        nums = item_nums;
    }

    #region  HeroInfo

    /// <summary>
    /// Resets the hero's per-run state without replacing the Hero object, so items, stamina and
    /// other saved fields set in InitPlayerModel remain. The role id comes from TrailID when it is
    /// set, otherwise from the saved fight_id, with "100" when nothing is saved. Base stats are the
    /// role row's power, life and speed plus growth bonuses; the life and power bonuses are cut to
    /// int. The buff collections are replaced, which drops any active buffs.
    /// </summary>
    public void InitHero()
    {
        if ( hero == null )
        {
            this.hero = new Hero();
        }
        is_BUFF_sight = false;
        if ( this.TrailID == "0" )
        {
            hero.cfgid = this.LoadInfo("fight_id").ToString();
			if(hero.cfgid=="0")
			{
				 hero.cfgid = "100";

			}
        }
        else
        {
            hero.cfgid = this.TrailID;
        }
        hero.player_sd = this.RoelData().GetLineFromKey(hero.cfgid);
        hero.ALL_BUFF = new List<int>();
        hero.ALL_BUFF_END_TIME = new Dictionary<int, float>();

        hero.GrowUp_life = (int) this.GetGrowUp_ATTR(PlayerGrowUp.BLOOD, hero.cfgid);
        this.hero.GrowUp_speed = this.GetGrowUp_ATTR(PlayerGrowUp.SPEED, hero.cfgid);
        this.hero.GrowUp_power = (int) this.GetGrowUp_ATTR(PlayerGrowUp.POWER, hero.cfgid);

        hero.ATTR_power = this.hero.player_sd.GetInt("power") + this.hero.GrowUp_power;
        hero.ATTR_hp = this.hero.player_sd.GetInt("life") + this.hero.GrowUp_life;
        hero.ATTR_speed = this.hero.player_sd.GetFloat("speed") + this.hero.GrowUp_speed;

        hero.BUFF_speed = 1;
        hero.BUFF_operation_reverse = 0;
        hero.BUFF_power = 0;
        hero.BUFF_sight = 0;
        hero.BUFF_Invincible = 0;
    }

    /// <summary>
    /// 恢复时间内体力满了
    /// </summary>
    public void HealthTimer(object[] l_objs)
    {
        //检查当前体力是否不满，而且没有恢复时间
        if ( hero.healthpower < hero.maxhealthpower && hero.heal_rev_time == -1 )
        {
            this.Set_heal_rev_time(this.GetTimeStap());
        }

        if ( hero.healthpower >= hero.maxhealthpower )
        {
            this.Set_heal_rev_time(-1);
            hero.heal_rem_time = -1;

            // At full stamina the countdown is reported as 0 on every tick.
            GlobalEvent.DispatchEvent(EnumEvents.ATTR.health_timer, 0);
        }

        if ( hero.heal_rev_time != -1 )
        {
            int elapsed = this.GetTimeStap() - hero.heal_rev_time;
            int periods = (int) Mathf.Floor(elapsed / hero.healthpower_rev_time);
            if ( periods > 0 )
            {
                int v = hero.healthpower + periods;
                //在恢复体力的过程中如果超出了限制 那么将剩余时间设置为-1
                if ( v >= hero.maxhealthpower )
                {
                    ChangeHealthPower(hero.maxhealthpower - hero.healthpower);
                    this.Set_heal_rev_time(-1);
                }
                //没有超出
                else
                {
                    ChangeHealthPower(periods);
                    // Moves the stamp forward by whole periods only, keeping the partial period
                    // that is still running.
                    this.Set_heal_rev_time(hero.heal_rev_time + hero.healthpower_rev_time * periods);
                }
            }
            else
            {
                hero.heal_rem_time = hero.healthpower_rev_time - (this.GetTimeStap() - hero.heal_rev_time);
                GlobalEvent.DispatchEvent(EnumEvents.ATTR.health_timer, hero.heal_rem_time);
                if ( hero.heal_rem_time <= 0 )
                {
                    hero.heal_rem_time = 0;
                    this.Set_heal_rev_time(-1);
                    if ( hero.healthpower < hero.maxhealthpower )
                    {
                        ChangeHealthPower(1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds offline stamina first, then registers a one-second timer named health_limit_time that
    /// calls HealthTimer.
    /// </summary>
    internal void InitData()
    {
        this.InitPower();
        //开启一个计时器用于恢复体力
        Timer.AddTimer(1.0f, false, -1, "health_limit_time", new TimerCallBack(HealthTimer));
    }

    /// <summary>
    /// Runs once per process; later calls return at once. The steps run in a fixed order: the
    /// growth dictionaries must be filled before InitHero reads them through GetGrowUp_LV, InitHero
    /// must create hero before ReadSeting writes to it, and ReadSeting must set maxhealthpower
    /// before it becomes the default for the saved HealthPower.
    /// </summary>
    public void InitPlayerModel()
    {
        if ( is_init_playermodel ) return;
        is_init_playermodel = true;

        List<string> hero_ids = new List<string>(RoelData().Keys);
        for ( int i = 0; i < hero_ids.Count; i++ )
        {
            PlayerGrowUp_blood.Add(hero_ids[ i ], this.LoadInfo("PlayerGrowUp_blood" + hero_ids[ i ]));
            PlayerGrowUp_speed.Add(hero_ids[ i ], this.LoadInfo("PlayerGrowUp_speed" + hero_ids[ i ]));
            PlayerGrowUp_power.Add(hero_ids[ i ], this.LoadInfo("PlayerGrowUp_power" + hero_ids[ i ]));
            PlayerGrowUp_gain_score.Add(hero_ids[ i ], this.LoadInfo("PlayerGrowUp_gain_score" + hero_ids[ i ]));
            PlayerGrowUp_gain_gold.Add(hero_ids[ i ], this.LoadInfo("PlayerGrowUp_gain_gold" + hero_ids[ i ]));
            PlayerGrowUp_skill_cd.Add(hero_ids[ i ], this.LoadInfo("PlayerGrowUp_skill_cd" + hero_ids[ i ]));
        }
        InitHero();
        this.ReadSeting();
        this.startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(2017, 6, 1));


        //初始化章节星星数据
        for ( int star_stage = 0, star_len = LevelInfo.GetAllMapNum("allNormalMapInfo") ; star_stage < star_len ; star_stage++ )
        {
            // Every normal map starts at 0 stars. Saved stage_star records then overwrite by map
            // index, so their keys must parse as integers.
            hero.stage_star[ star_stage ] = 0;
        }
        RecordTable rt = RecordManager.GetData("stage_star");
        foreach ( string key in rt.Keys )
        {
            hero.stage_star[ int.Parse(key) ] = rt[ key ].GetInt();
        }

        //初始化材料
        int v = RecordManager.GetIntRecord("player_item", "3597", -1);
        // Makes sure a 3597 record exists, at 0, before every player_item record is copied into
        // hero.item.
        if ( v == -1 )
        {
            RecordManager.SaveRecord("player_item", "3597", 0);
        }
        RecordTable rtm = RecordManager.GetData("player_item");
        foreach ( string key in rtm.Keys )
        {
            hero.item[ key ] = rtm[ key ].GetInt();
        }
        this.hero.clear_stage = RecordManager.GetIntRecord(FilePath.PlayerInfo.ToString(), "ClearStage", 0);

        this.hero.ADResetDay = RecordManager.GetStringRecord("PlayerInfo", "ADResetDay", "0");
        this.hero.ADDayTime = RecordManager.GetIntRecord("PlayerInfo", "ADDayTime", 0);
        this.hero.ADPlayCD = RecordManager.GetIntRecord("PlayerInfo", "ADPlayCD", 0);

        // Once per calendar day, judged by the short date string, the ad count is refilled to
        // ad_day_max and the new day is saved.
        if ( this.hero.ADResetDay != System.DateTime.Now.ToString("d") )
        {
            this.hero.ADResetDay = System.DateTime.Now.ToString("d");
            RecordManager.SaveRecord("PlayerInfo", "ADResetDay", this.hero.ADResetDay);
            //重置领取次数
            this.hero.ADDayTime = SetData().GetLineFromKey("ad_day_max").GetInt("val");
            RecordManager.SaveRecord("PlayerInfo", "ADDayTime", this.hero.ADDayTime);
        }

        // With the test_unlimit_power setting on, stamina starts at 9999 and the saved value is
        // ignored.
        if ( SetData().GetLineFromKey("test_unlimit_power").GetBool("valBool") )
        {
            hero.healthpower = 9999;
        }
        else
        {
            hero.healthpower = RecordManager.GetIntRecord("PlayerInfo", "HealthPower", hero.maxhealthpower);
        }

        // Restores the saved refill stamp, -1 when none is stored, so InitPower in InitData can
        // add the time spent offline.
        Set_heal_rev_time(RecordManager.GetIntRecord(FilePath.PlayerInfo.ToString(), "HealthTime", -1));

        this.hero.last_signday = RecordManager.GetIntRecord(FilePath.PlayerInfo.ToString(), "last_signday", 0);
        this.hero.last_signday_string = RecordManager.GetStringRecord(FilePath.PlayerInfo.ToString(), "last_signday_string", "0");
        // Role 100 is always marked unlocked, the same role InitHero falls back to.
        this.SaveInfo("unlock_" + 100, 1);
        this.InitData();
    }

    /// <summary>
    /// Adds a signed amount. A result below 0 is rejected and nothing is saved, but the change
    /// event still fires. Results above the maximum are accepted. When the result is below max and
    /// no clock is running, the clock starts at the current second.
    /// </summary>
    public void ChangeHealthPower(int health)
    {
        int newhealth = hero.healthpower + health;
        if ( newhealth >= 0 )
        {
            //当体力值不满的时候并且没有“恢复时间”的话，记录最后一次计时的时间
            if ( newhealth < hero.maxhealthpower && hero.heal_rev_time == -1 )
            {
                this.Set_heal_rev_time(this.GetTimeStap());
            }
            hero.healthpower = newhealth;
            RecordManager.SaveRecord(FilePath.PlayerInfo.ToString(), "HealthPower", hero.healthpower);
        }
        NotifiPower();
    }

    public void NotifiPower()
    {
        GlobalEvent.DispatchEvent(PlayerModel.ModelEvents.propertychange);
    }

    /// <summary>
    /// Whole seconds from startTime to now in local time, truncated. An int holds about 68 years of
    /// seconds from that start.
    /// </summary>
    public int GetTimeStap()
    {
        return (int) ((System.DateTime.Now - startTime).TotalSeconds);
    }

    /// <summary>
    /// Updates the field and the HealthTime record together so the two always agree.
    /// </summary>
    private void Set_heal_rev_time(int val)
    {
        hero.heal_rev_time = val;
        RecordManager.SaveRecord(FilePath.PlayerInfo.ToString(), "HealthTime", hero.heal_rev_time);
    }
    public int LoadInfo(string info_name)
    {
        // General integer store in the CustonInfo record file, returning 0 when a key is absent.
        // Unlock flags, growth levels and revive counts all live here.
        return RecordManager.GetIntRecord(FilePath.CustonInfo.ToString(), info_name, 0);
    }
    public void SaveInfo(string info_name, int info_val)
    {
        RecordManager.SaveRecord(FilePath.CustonInfo.ToString(), info_name, info_val);
    }
    public string LoadInfoString(string info_name)
    {
        // String version of the store, returning "0" when a key is absent.
        return RecordManager.GetStringRecord(FilePath.CustonInfo.ToString(), info_name, "0");
    }
    public void SaveInfoString(string info_name, string info_val)
    {
        RecordManager.SaveRecord(FilePath.CustonInfo.ToString(), info_name, info_val);
    }
    public int GetClearStage()
    {
        // With the test_all_stage_open setting on, this reports 68 whatever the saved progress is.
        if ( SetData().GetLineFromKey("test_all_stage_open").GetBool("valBool") )
        {
            return 68;
        }
        return hero.clear_stage;
    }

    /// <summary>
    /// The free revive count for a level is reset to 3 the first time it is read on a new day. The
    /// check is done inside the getter, so reading the count can write records.
    /// </summary>
    public int GetFreeLvRevive(int lv)
    {
        if ( LoadInfoString("GetFreeLvReviveDay" + lv.ToString()) != System.DateTime.Now.ToString("d") )
        {
            SaveInfoString("GetFreeLvReviveDay" + lv.ToString(), System.DateTime.Now.ToString("d"));
            SaveInfo("GetFreeLvRevive" + lv.ToString(), 3);
        }
        return LoadInfo("GetFreeLvRevive" + lv.ToString());
    }

    public void SetFreeLvRevive(int lv)
    {
        // Uses up one free revive; the count stops at 0.
        int a = LoadInfo("GetFreeLvRevive" + lv.ToString()) - 1;
        if ( a < 0 )
        {
            a = 0;
        }
        SaveInfo("GetFreeLvRevive" + lv.ToString(), a);
    }
    public void AppSc()
    {
    }

    /// <summary>
    /// Progress only moves forward and only for lv strictly below max_normal_stage. With
    /// clear_stage 5, lv 6 is saved while lv 5 or 4 is ignored.
    /// </summary>
    public void SetClearStage(int lv)
    {
        Debug.Log("<color=red>========>SetClearStage</color> " + lv);
        if ( lv > hero.clear_stage && lv < hero.max_normal_stage )
        {
            Debug.Log("=====>SetClearStage  YES");
            hero.clear_stage = lv;
            GlobalEvent.DispatchEvent(EnumEvents.GAME.stage_clear_up, new object[] { });
            RecordManager.SaveRecord("PlayerInfo", "ClearStage", lv);
        }
        else
        {
            Debug.Log("=====>SetClearStage  No");
        }
    }

    public int GetStageStar(int lv)
    {
        // Levels with no entry report 0 stars.
        int a = 0;
        if ( hero.stage_star.ContainsKey(lv) )
        {
            a = hero.stage_star[ lv ];
        }
        return a;
    }

    /// <summary>
    /// Keeps the best result: a star count is saved only when it is greater than the stored one.
    /// Starting from -1 lets a first result of 0 stars be recorded for a level with no entry.
    /// </summary>
    public void SetStageStar(int lv, int star)
    {
        int a = -1;
        Debug.Log("<color=red>========>SetStageStar</color> " + lv + " " + star);
        if ( hero.stage_star.ContainsKey(lv) )
        {
            a = hero.stage_star[ lv ];
        }
        //如果大于之前的星级
        if ( star > a )
        {
            hero.stage_star[ lv ] = star;
            RecordManager.SaveRecord("stage_star", lv.ToString(), star);
            this.SendDataEvent("stage_star", star);
        }

    }

    #endregion

    public int GetGold()
    {
        // The currencies are plain item counts under fixed ids and are read through GetItem, so
        // the test_unlimit_item setting applies to them too.
        return GetItem("3599");
    }

    public int GetDiamond()
    {
        return GetItem("3597");
    }

    public int GetCookies()
    {
        return GetItem("3596");
    }
    public int GetHealthPower()
    {
        // Stamina is kept in hero.healthpower, not in the item dictionary; SetItem routes id 3598
        // here through ChangeHealthPower.
        return hero.healthpower;
    }

    public bool CheckItem(string item_id, int val)
    {
        return GetItem(item_id) >= val;
    }

    /// <summary>
    /// Daily reset keyed on the day of the month. When it differs from the saved day, the day is
    /// stored, TodayBuy is set back to true and the AD_NUM counter for 3597 is set to 0. Otherwise
    /// isbuyeveryday follows the saved TodayBuy flag.
    /// </summary>
    public static void Init()
    {
        isbuyeveryday = true;
        int saved_day = RecordManager.GetIntRecord("EveryDay", "CurrDay", 0);
        int today = System.DateTime.Now.Day;
        bool bEveryDay = RecordManager.GetBoolRecord("EveryDay", "TodayBuy", true);

        //不等于当前天  记录天并且允许今天弹广告  不允许弹当前广告
        if ( saved_day != today )
        {
            RecordManager.SaveRecord("EveryDay", "CurrDay", today);
            RecordManager.SaveRecord("EveryDay", "TodayBuy", true);

            isbuyeveryday = true;
            bEveryDay = true;

            RecordManager.SaveRecord("AD_NUM", "3597", 0);
        }

        if ( !bEveryDay ) isbuyeveryday = false;
    }

    public static void SetEveryDayAD()
    {
        // Marks today's offer as used, both in memory and in the record Init reads.
        isbuyeveryday = false;
        RecordManager.SaveRecord("EveryDay", "TodayBuy", false);
    }

    /// <summary>
    /// Takes cost × num from the row's pay item and grants item_num × num of item_id. The cost is
    /// floored before multiplying: a cost of 2.7 with num 3 takes 6. The amount taken is capped at
    /// the balance, so the pay item never goes below 0 here.
    /// </summary>
    public void ShopBuyItemComp(string shop_id, int num = 1)
    {
        Debug.Log(string.Format("==ShopBuyItemComp {0} {1}",shop_id,num));
        SingleData sd = this.ShopData().GetLineFromKey(shop_id);
        int payValue = this.GetItem(sd.GetString("pay"));
        int costValue = Mathf.FloorToInt(sd.GetFloat("cost")) * num;
        if ( costValue > payValue ) costValue = payValue;
        this.SetItem(sd.GetString("pay"), -costValue);
        this.SetItem(sd.GetString("item_id"), sd.GetInt("item_num") * num);
        this.SendDataEvent("shop_buy", shop_id);
    }
    /// <summary>
    /// Values are the item ids used elsewhere, for example Diamond 3597 matches GetDiamond and Coin
    /// 3599 matches GetGold.
    /// </summary>
    public enum MoneyType
    {
        Cash = 3555,
        Diamond = 3597,
        Energy = 3598,
        Coin = 3599,
        Ad = 3600,
    }

    public enum MoneyTips
    {
        Coin = 3,
        Diamond = 4,
        Energy = 2,
        Ad = 5
    }
    public delegate void BuyFun(string shopid, MoneyType mt, int num = 1);
    /// <summary>
    /// The shop row's pay value is parsed into MoneyType by name or number, so it must be one of
    /// the listed values or Enum.Parse throws. Cash purchases only call bfrmb and return. Every
    /// other purchase goes through doOK, which checks cost × count and then either completes the
    /// purchase and calls bfok or calls bfnotok. Shop ids 24 and 25, or issilence, buy one unit
    /// with no dialog; any other id opens ConfirmAlter, which supplies the count.
    /// </summary>
    public void Buy(string id, BuyFun bfok = null, BuyFun bfnotok = null, BuyFun bfrmb = null, BuyFun cancel = null, bool issilence = false)
    {
        SingleData sd = PlayerModel.GetInstence().ShopData().GetLineFromKey(id);
        string payid = sd.GetString("pay");
        MoneyType mt = (MoneyType)Enum.Parse(typeof(MoneyType), payid);
        if ( mt == MoneyType.Cash )
        {
            if ( bfrmb != null )
            {
                bfrmb(id, mt);
            }
            return;
        }
        Action<int> doOK = (xnum) =>
        {
            int cost = sd.GetInt("cost");
            bool isToPay = PlayerModel.GetInstence().CheckItem(payid, cost * xnum);
            if ( isToPay )
            {
                PlayerModel.GetInstence().ShopBuyItemComp(id, xnum);

                if ( bfok != null )
                {
                    // The sound plays only when a success callback is given.
                    AudioManager.PlaySound2D("Snd_0021");
                    bfok(id, mt, xnum);
                }
            }
            else
            {
                if ( bfnotok != null )
                {
                    bfnotok(id, mt);
                }
            }
        };
        if ( id == "24" || id == "25" || issilence )
        {
            doOK(1);
            return;
        }
        AlterManager.GetInstence().ConfirmAlter(string.Empty, id, (int xnum) =>
        {
            doOK(xnum);
        }, () =>
        {
            if ( cancel != null ) cancel(id, mt);
        });
    }

    /// <summary>
    /// With the test_unlimit_item setting on, every item reports 9999. Ids never stored report 0.
    /// </summary>
    public int GetItem(string item_id)
    {
        if ( this.SetData().GetLineFromKey("test_unlimit_item").GetBool("valBool") )
        {
            return 9999;
        }
        if ( hero.item.ContainsKey(item_id) )
        {
            return hero.item[ item_id ];
        }
        return 0;
    }

    /// <summary>
    /// 获取当前物体的数量
    /// </summary>
    public List<string> GetAllItemId()
    {
        List<string> items = new List<string>(hero.item.Keys);
        return items;
    }

    /// <summary>
    /// 设置自己的钱 或者 物品
    /// </summary>
    /// <param name="item_id"></param>
    /// <param name="num"></param>
    public void SetItem(string item_id, int num)
    {
        if ( item_id == "3597" )
        {
            if ( num > 0 )
            {
                this.SendDataEvent("adddiamond", num);
            }
            if ( num < 0 )
            {
                // Any negative diamond amount advances task 5. This needs InitTask to have filled
                // the task lists, or the index is out of range.
                PlayerModel.GetInstence().AddTaskComp(5);
            }
        }
        if ( item_id == "3599" )
        {
            if ( num > 0 )
            {
                this.SendDataEvent("addcoin", num);
            }
        }

        if ( item_id == "3598" )
        {
            ChangeHealthPower(num);
        }
        else
        {
            if ( hero.item.ContainsKey(item_id) )
            {
                int new_num = hero.item[ item_id ] + num;
                if ( new_num >= 0 )
                {
                    hero.item[ item_id ] = new_num;
                    RecordManager.SaveRecord("player_item", item_id, new_num);
                    NotiItem(item_id);
                }
                else
                {
                    NotiItem(item_id);
                }
            }
            else
            {
                if ( num >= 0 )
                {
                    hero.item[ item_id ] = num;
                    RecordManager.SaveRecord("player_item", item_id, num);
                    NotiItem(item_id);
                }
                else
                {
                    NotiItem(item_id);
                }
            }
        }
        if ( item_id == "3596" )
        {
            GlobalEvent.DispatchEvent(PlayerModel.ModelEvents.propertychange);
        }
        else if ( item_id == "3597" )
        {
            GlobalEvent.DispatchEvent(PlayerModel.ModelEvents.propertychange);
        }
        else if ( item_id == "3598" )
        {
            GlobalEvent.DispatchEvent(PlayerModel.ModelEvents.propertychange);
        }
        else if ( item_id == "3599" )
        {
            GlobalEvent.DispatchEvent(PlayerModel.ModelEvents.propertychange);
        }
    }

    private void NotiItem(string item_id)
    {
    }

    public delegate bool MAcFun(string id, int num);

    /// <summary>
    /// Copies the inventory into a new dictionary, keeping the entries the optional filter accepts,
    /// or all of them when there is no filter. Changes to the result do not touch hero.item.
    /// </summary>
    public Dictionary<string, int> GetItems(MAcFun filter = null)
    {
        Dictionary<string, int> result = new Dictionary<string, int>();
        List<string> invs = new List<string>(hero.item.Keys);
        for ( int m = invs.Count, l = 0; l < m; l++ )
        {
            string id = invs[ l ];
            int num = hero.item[ id ];
            if ( filter == null || filter(id, num) )
            {
                result.Add(id, num);
            }
        }
        return result;
    }

    /// <summary>
    /// Set by SetWithLevelItem and used up by GetWithLevelItems, which empties it.
    /// </summary>
    public Dictionary<string, int> useitem = new Dictionary<string, int>();
    internal void SetWithLevelItem(Dictionary<string, int> items)
    {
        // Keeps the caller's dictionary object itself, so later edits by the caller show up here.
        this.useitem = items;
    }

    /// <summary>
    /// With isreset true, the layer is left as the root object's current layer. With false, every
    /// skinned mesh moves to the UI layer.
    /// </summary>
    public void SetLayer(GameObject ts, bool isreset = true)
    {
        if ( ts == null ) return;

        int now = ts.gameObject.layer;
        int spec = LayerMask.NameToLayer("UI");
        if ( isreset )
        {
            spec = now;
        }
        // Only objects that carry a SkinnedMeshRenderer change layer; the root and other children
        // keep theirs.
        var cs = ts.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
        for ( int l = cs.Length, i = 0; i < l; i++ )
        {
            cs[ i ].transform.gameObject.layer = spec;
        }
    }
    /// <summary>
    /// Restores the layer and an identity local transform before handing the object back to the
    /// pool, so a reused object starts from those defaults.
    /// </summary>
    public void ClearUIModel(SceneObject go)
    {
        if ( go == null ) return;
        if ( go.gameObject == null ) return;
        this.SetLayer(go.gameObject);
        go.transform.localPosition = Vector3.zero;
        go.transform.eulerAngles = Vector3.zero;
        go.transform.localScale = Vector3.one;
        GameObjectManager.DestroyGameObjectByPool(go.transform.gameObject);
    }

    /// <summary>
    /// Sets up the parent's DragModel, then spawns the role's prefab from the pool under parent
    /// with the given angles and a uniform scale, and moves its skinned meshes to the UI layer.
    /// Returns the SceneObject, adding one if the prefab lacks it. Returns null when the prefab
    /// fails to spawn, and also when the role id has no row.
    /// </summary>
    public SceneObject SetUIModel(string cfgid, GameObject parent, float modangx =20, float modangy =180,float modangz =0,float modscale=400,
        bool islock=false, float rotx=-20, float rotz=0,float rotspeed=8,float lerp =0.05f)
    {

        DragModel drag_model = parent.GetComponentInParent<DragModel>();
        if ( drag_model != null )
        {
            drag_model.rotx = rotx;
            drag_model.rotz = rotz;
            drag_model.speed = rotspeed;
            drag_model.lerp = lerp;
            drag_model.islock = islock;
            drag_model.enabled = false;
            // Turning the component off and back on makes Unity call its OnDisable and OnEnable,
            // if it defines them, after the new settings are in place.
            drag_model.enabled = true;
        }

        GameObject pl = null;
        SceneObject so = null;
        SingleData sgd = PlayerModel.GetInstence().RoelData().GetLineFromKey(cfgid);
        if ( sgd != null)
        {
            pl = GameObjectManager.CreateGameObjectByPool(sgd.GetString("prefab"), parent);
            if ( pl )
            {
                pl.transform.eulerAngles = new Vector3(modangx, modangy, modangz);
                pl.transform.localScale = new Vector3(modscale,modscale,modscale);
                pl.transform.localPosition = Vector3.zero ;
                this.SetLayer(pl,false);
            }
            else
            {
                Debug.Log(string.Format("====>Not Creat model:{0}", sgd.GetString("prefab")));
                return null;
            }
            so = pl.GetComponent<SceneObject>();
            if ( so == null )
            {
                so = pl.AddComponent<SceneObject>();
            }
            so.R2Def();
            so.A = so.transform.GetComponent<Animator>();
        }
        else
        {
            Debug.Log(string.Format("====>Not have model:{0}",cfgid));
        }

        return so;
    }

    /// <summary>
    /// Returns the ids whose stored count is above 0, then clears useitem, so a second call returns
    /// an empty list until SetWithLevelItem runs again.
    /// </summary>
    public List<string> GetWithLevelItems()
    {
        List<string> invs = new List<string>();
        List<string> allKeys = new List<string>(useitem.Keys);
        for ( int l = allKeys.Count, i = 0; i < l; i++ )
        {
            int v = useitem[ allKeys[ i ] ];
            if ( v > 0 ) invs.Add(allKeys[ i ]);
        }
        this.useitem = new Dictionary<string, int>();
        return invs;
    }

    /// <summary>
    /// Wraps the name and payload in a two-key dictionary and sends it to SDKManager.Log under that
    /// name.
    /// </summary>
    public void SendDataEvent(string name, object infos)
    {
        Dictionary<string, object> re = new Dictionary<string, object>();
        re[ "name" ] = name;
        re[ "info" ] = infos;
        SDKManager.Log(name, re);
    }

    public enum ModelEvents
    {
        event_4_time_health,
        propertychange,
        Sign,
        levelup
    }
    /// <summary>
    /// Each value selects one of the six growth dictionaries and one GrowUpData column.
    /// </summary>
    public enum PlayerGrowUp
    {
        BLOOD,
        SPEED,
        POWER,
        GAIN_SCORE,
        GAIN_GOLD,
        SKILL_CD
    }
    #region  成就数据
    /// <summary>
    /// Six slots indexed by task id. Slot 0 is filled but keeps a max of 0; ids 1 to 5 take their
    /// limits from TaskData. InitTask must fill these lists before AddTaskComp or TryComlateTask is
    /// called.
    /// </summary>
    public List<int> TaskCompList = new List<int>();
	public List<int> TaskCompListMAX = new List<int>();
	public  List<bool> TaskComplate = new List<bool>(); 

    /// <summary>
    /// Adds one step of progress, capped at the task's max: at max 3 a count of 3 stays 3. The new
    /// count is saved at once.
    /// </summary>
    public void AddTaskComp(int taskid)
    {
        int newv = TaskCompList[ taskid ];
        newv += 1;
        if ( newv > TaskCompListMAX[ taskid ] )
        {
            newv = TaskCompListMAX[ taskid ];
        }
        TaskCompList[ taskid ] = newv;
        RecordManager.SaveRecord("alltaskcomp", taskid.ToString(), newv);
    }

    /// <summary>
    /// When progress equals the max, sets and saves the completed flag, then grants the award item
    /// and awardnum taken from the TaskData row keyed by the task id.
    /// </summary>
    public bool TryComlateTask(int taskid)
    {
        if ( TaskCompList[ taskid ] == TaskCompListMAX[ taskid ] )
        {
            TaskComplate[ taskid ] = true;
            RecordManager.SaveRecord("TaskComplate", taskid.ToString(), true);
            this.SetItem(DataManager.GetData("TaskData").GetLineFromKey(taskid.ToString()).GetString("award"), DataManager.GetData("TaskData").GetLineFromKey(taskid.ToString()).GetInt("awardnum"));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Daily reset. Progress loads from the alltaskcomp records, with task 1 defaulting to 1 and
    /// the rest to 0. When the saved TaskDay differs from today's short date, every completed flag
    /// is cleared and progress goes back to those defaults, both in memory and in the records.
    /// </summary>
    public void InitTask()
    {
        TaskCompListMAX.Clear();
        for ( int i = 0; i < 6; i++ )
        {
            TaskCompListMAX.Add(0);
        }

        for ( int i = 1; i < 6; i++ )
        {
            TaskCompListMAX[ i ] = DataManager.GetData("TaskData").GetLineFromKey(i.ToString()).GetInt("num");
        }

        TaskComplate.Clear();
        TaskCompList.Clear();
		for ( int i = 0; i < 6; i++ )
        {
            TaskCompList.Add(0);
            TaskComplate.Add(false);
            TaskComplate[ i ] = RecordManager.GetBoolRecord("TaskComplate", i.ToString(), false);
        }

        TaskCompList[ 1 ] = RecordManager.GetIntRecord("alltaskcomp", "1", 1);
        TaskCompList[ 2 ] = RecordManager.GetIntRecord("alltaskcomp", "2", 0);
        TaskCompList[ 3 ] = RecordManager.GetIntRecord("alltaskcomp", "3", 0);
        TaskCompList[ 4 ] = RecordManager.GetIntRecord("alltaskcomp", "4", 0);
        TaskCompList[ 5 ] = RecordManager.GetIntRecord("alltaskcomp", "5", 0);
        string saved_day = RecordManager.GetStringRecord("alltaskcomp", "TaskDay", "val");
        if ( saved_day != System.DateTime.Now.ToString("d") )
        {
            RecordManager.SaveRecord("alltaskcomp", "TaskDay", System.DateTime.Now.ToString("d"));
            for ( int i = 0; i < 6; i++ )
            {
                TaskComplate[ i ] = false;
                RecordManager.SaveRecord("TaskComplate", i.ToString(), false);
            }
            TaskCompList[ 1 ] = 1;
            TaskCompList[ 2 ] = 0;
            TaskCompList[ 3 ] = 0;
            TaskCompList[ 4 ] = 0;
            TaskCompList[ 5 ] = 0;
            RecordManager.SaveRecord("alltaskcomp", "1", 1);
            RecordManager.SaveRecord("alltaskcomp", "2", 0);
            RecordManager.SaveRecord("alltaskcomp", "3", 0);
            RecordManager.SaveRecord("alltaskcomp", "4", 0);
            RecordManager.SaveRecord("alltaskcomp", "5", 0);
        }
    }
    #endregion

	/// <summary>
	/// Applies the two arrays pairwise by index through the instance SetItem; nums must be at least
	/// as long as item.
	/// </summary>
	public static void SetItem(string[] item,int[] nums)
	{
		int len = item.Length;
		for ( int m = 0; m < len; m++ )
		{
			int v = nums[ m ];
            PlayerModel.GetInstence().SetItem(item[ m ], v);
		}
	}

    /// <summary>
    /// Same as the int overload, but each count is parsed with int.Parse, so every entry must be an
    /// integer string.
    /// </summary>
    public static void SetItem(string[] item, string[] nums)
    {
        int len = item.Length;
        for ( int m = 0; m < len; m++ )
        {
            int v = int.Parse(nums[ m ]);
            PlayerModel.GetInstence().SetItem(item[ m ], v);
        }
    }

    /// <summary>
    /// Adds to a saved per-id counter; Init sets the 3597 counter back to 0 on a new day.
    /// </summary>
    public static void SetADItemNum(string id, int num)
    {
        int count = RecordManager.GetIntRecord("AD_NUM", id, 0);
        count += num;
        RecordManager.SaveRecord("AD_NUM", id, count);
    }

    public static int GetADItemNum(string id)
    {
        return RecordManager.GetIntRecord("AD_NUM", id, 0);
    }
}
