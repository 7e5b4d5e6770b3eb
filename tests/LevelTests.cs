/*
 * Drives the game through HostRun with text scripts of one command per line, such as click, wait,
 * text, keydown and keyup, joystick, touch, press and release, and show. Each show adds a snapshot
 * of the open windows and world objects, and the snapshots are separated by "--\n". The static
 * helpers build the common script pieces and pick the output apart: splitting it into snapshots,
 * reading the clock and counting text. Each Fact then checks its snapshots in script order, along
 * with the host's log and the saved records. LevelRuleTests instead calls Game and PlayerModel
 * directly in this process and puts back what it changes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Play a level from the start (host): win, lose and revive, pause, and the rules they rest on.
/// Monsters wander by a generator seeded with the level id and the host steps fixed frames, so the
/// scripts below meet them at known cells.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// Builds a script that logs in, waits for the menu, types the level number into
    /// txt_test_level, presses btn_test and then waits the given time. The wait is written with the
    /// invariant culture so that 0.5 stays "0.5" even where the decimal separator is a comma.
    /// </summary>
    static string Start(int lv, double wait)
    {
        return "click btn_login\nwait 3\ntext txt_test_level " + lv + "\nclick btn_test\nwait " + wait.ToString(CultureInfo.InvariantCulture) + "\n";
    }

    /// <summary>
    /// Builds a script that keeps a key down for s seconds. For example, Hold("W", 1) gives
    /// "keydown W\nwait 1\nkeyup W\n".
    /// </summary>
    static string Hold(string key, double s)
    {
        return "keydown " + key + "\nwait " + s.ToString(CultureInfo.InvariantCulture) + "\nkeyup " + key + "\n";
    }

    /// <summary>
    /// Index i of the result is the i-th show in the script. If the output ends with the separator,
    /// Split also returns an empty final element.
    /// </summary>
    static string[] Shows(string output)
    {
        return output.Split("--\n");
    }

    static float Clock(string show)
    {
        // Reads the first "clock N" value in a snapshot. If the snapshot has none, the group is
        // empty and float.Parse throws, which fails the test.
        return float.Parse(Regex.Match(show, @"clock ([0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
    }

    static int Count(string show, string what)
    {
        // Counts non-overlapping matches of the literal text. Regex.Escape stops characters such
        // as '.' or '[' in the text from acting as pattern syntax.
        return Regex.Matches(show, Regex.Escape(what)).Count;
    }

    [Fact]
    public void PlayFromMenuWinThenAgainMenuAndNext()
    {
        HostRun host = new HostRun();
        // The script has ten shows. They come after btn_go, after 3 more seconds, after holding W,
        // after the joystick, while the left touch is held, after the down touch and D, after J,
        // after btn_again, back in the menu, and after btn_next from level 9.
        string[] s = Shows(host.Run("click btn_login\nwait 3\nclick btn_item_00 1\nwait 1\nclick btn_go\nwait 3\nshow\n"
            + "wait 3\nshow\n" + Hold("W", 1) + "show\njoystick 1 0.2\nwait 1\njoystick 0 0\nshow\n"
            + "touch left_point\npress real_ctrl\nwait 0.5\nshow\ntouch down_point\nwait 1\nrelease real_ctrl\ntouch\n" + Hold("D", 1) + "show\n"
            + Hold("J", 0.1) + "wait 1\nshow\n"
            + "click btn_again\nwait 5\nshow\n" + Hold("G", 0.1) + "wait 0.5\nclick btn_return\nwait 3\nshow\n"
            + "text txt_test_level 9\nclick btn_test\nwait 6\n" + Hold("G", 0.1) + "wait 0.5\nclick btn_next\nwait 3\nshow\n"));

        Assert.Contains("[VictoriesRequiredWindow]", s[0]);
        Assert.Contains("txt_lv_num active=True text=\"Level 1\"", s[0]);
        Assert.Contains("txt_time active=True text=\"Time 01:00\"", s[0]);
        Assert.Contains("txt_num active=True text=\"X3\"", s[0]);
        // The hero starts at cell 1,1 with three lives, and the clock starts at 60 seconds,
        // matching the "Time 01:00" label.
        Assert.Contains("world Role_100 cell=1,1 lives=3", s[0]);
        Assert.Contains("clock 60.0", s[0]);

        Assert.Contains("[PlayerControlWindow]", s[1]);
        Assert.Contains("txt_info_time active=True text=\"01:00\"", s[1]);
        Assert.Contains("world MOD_box_00 cell=3,1", s[1]);
        Assert.Equal(3, Count(s[1], "world MOD_monster_01"));
        // Holding W for one second moves the hero from row 1 to row 3, and the timer has dropped
        // by one second.
        Assert.Contains("world Role_100 cell=1,3", s[2]);
        Assert.Contains("txt_info_time active=True text=\"00:59\"", s[2]);
        // Pushing the joystick at 1, 0.2 for one second moves the hero one column right.
        Assert.Contains("world Role_100 cell=2,3", s[3]);
        // The on-screen buttons: the touch nearest a direction point walks that way, then turns.
        Assert.Contains("world Role_100 cell=1,3", s[4]);
        Assert.Contains("world Role_100 cell=2,1", s[5]);

        // After J the level is won: the score and coins are both 300, the box sits at 9,1 and no
        // monster is left.
        Assert.Contains("[WinWindow]", s[6]);
        Assert.Contains("txt_score active=True text=\"Score 300\"", s[6]);
        Assert.Contains("txt_coin active=True text=\"+300\"", s[6]);
        Assert.Contains("img_star_02 active=True", s[6]);
        Assert.Contains("world MOD_box_00 cell=9,1", s[6]);
        Assert.DoesNotContain("MOD_monster", s[6]);

        // btn_again restarts the level from its first layout, with the box back at 3,1 and three
        // monsters again.
        Assert.DoesNotContain("[WinWindow]", s[7]);
        Assert.Contains("world MOD_box_00 cell=3,1", s[7]);
        Assert.Equal(3, Count(s[7], "world MOD_monster_01"));

        // Back in the menu the 300 coins are kept, and stamina reads 8/10 after the two starts
        // from btn_go and btn_again.
        Assert.Contains("[NewLevelWindow]", s[8]);
        Assert.Contains("txt_gold_num active=True text=\"300\"", s[8]);
        Assert.Contains("txt_power_num active=True text=\"8/10\"", s[8]);
        Assert.Contains("img_star_02_00 active=True", s[8]);
        Assert.Contains("img_lock_01 active=False", s[8]);

        // After G on level 9, btn_next opens level 10.
        Assert.Contains("txt_lv_num active=True text=\"Level 10\"", s[9]);
        Assert.Contains("[Umeng] event StageWin 1", host.Log);
    }

    [Fact]
    public void WinWithoutStaminaOffersEnergyInsteadOfAnotherStart()
    {
        // The save starts with no stamina, so btn_again on the win screen cannot start another
        // run.
        HostRun host = HostRun.Seeded("PlayerInfo", "HealthPower\t0\n");
        string shown = host.Run(Start(1, 6) + Hold("G", 0.1) + "wait 0.5\nclick btn_again\nwait 1\nshow\n");

        // The energy prompt opens in front of the WinWindow, which stays listed. The record still
        // holds HealthPower 0, so nothing was spent.
        Assert.StartsWith("[InsufficientAlterWindow]", shown);
        Assert.Contains("txt_dec active=True text=\"Not enough energy!\\nGet more now?\"", shown);
        Assert.Contains("[WinWindow]", shown);
        Assert.Contains("HealthPower\t0", host.Record("PlayerInfo"));
    }

    [Fact]
    public void LoseByTimeRevivesTwiceByVideoThenFailure()
    {
        HostRun host = new HostRun();
        // The seven shows come when the 60-second clock first runs out, one second after the first
        // video revive, after the second revive's time also runs out, 3 seconds later, after
        // btn_again, when a new run times out, and after cancel and btn_all_continue.
        string[] s = Shows(host.Run(Start(1, 5) + "wait 60\nshow\nclick btn_time\nwait 1\nshow\n"
            + "wait 30\nclick btn_time\nwait 31\nshow\nwait 3\nshow\nclick btn_again\nwait 3\nshow\n"
            + "click btn_go\nwait 70\nshow\nclick btn_cancel\nwait 3\nclick btn_all_continue\nwait 3\nshow\n"));

        Assert.Contains("[InsufficientAlterWindow]", s[0]);
        Assert.Contains("btn_time active=True", s[0]);
        Assert.Contains("txt_dec active=True text=\"Revive and keep playing?\"", s[0]);
        // When time is up, the clock has stopped at exactly 0.
        Assert.Equal(0f, Clock(s[0]));

        Assert.DoesNotContain("[InsufficientAlterWindow]", s[1]);
        // A video revive grants about 30 seconds: one second after reviving, the clock is between
        // 28.5 and 30.
        Assert.InRange(Clock(s[1]), 28.5f, 30f);

        // Once the time from the second revive runs out, no further revive is offered and the
        // failure window opens directly.
        Assert.Contains("[FailureWindow]", s[2]);
        Assert.DoesNotContain("[InsufficientAlterWindow]", s[2]);
        Assert.Contains("lay_again_failure active=True", s[3]);
        Assert.StartsWith("[Level_InfoWindow]", s[4]);
        Assert.Contains("txt_start_lv_num active=True text=\"Level 1\"", s[4]);

        // A new run started from btn_go offers the revive again when its 70-second wait runs out,
        // so the limit of two revives does not carry over from the earlier run.
        Assert.Contains("[InsufficientAlterWindow]", s[5]);
        // Cancelling the revive and pressing btn_all_continue reaches the menu with neither the
        // level info window nor the failure window left open.
        Assert.Contains("[NewLevelWindow]", s[6]);
        Assert.DoesNotContain("[Level_InfoWindow]", s[6]);
        Assert.DoesNotContain("[FailureWindow]", s[6]);
        Assert.Contains("[Umeng] event StageLose 1", host.Log);
    }

    [Fact]
    public void PauseStopsClockAndMonstersAndSavesToggles()
    {
        HostRun host = new HostRun();
        // The seven shows come when first paused, 3 seconds later, after both toggles, 2 seconds
        // after continuing, when paused again, after music is turned back on, and after exit.
        string[] s = Shows(host.Run(Start(1, 5) + "click btn_return\nwait 0.5\nshow\nwait 3\nshow\n"
            + "click btn_music\nclick btn_vibration\nshow\nclick btn_continue\nwait 2\nshow\n"
            + "click btn_return\nwait 0.5\nshow\nclick btn_music\nshow\nclick btn_exit\nwait 3\nshow\n"));

        Assert.Contains("[PauseWindow]", s[0]);
        // Everything from the first "world" line on is identical after three more paused seconds,
        // so nothing in the world, monsters included, moves during the pause.
        Assert.Equal(s[0].Substring(s[0].IndexOf("world")), s[1].Substring(s[1].IndexOf("world")));
        Assert.Contains("music bgm1 volume=0\n", s[2]);
        Assert.Contains("img_btn_vibration_not active=True", s[2]);
        Assert.DoesNotContain("[PauseWindow]", s[3]);
        // Two seconds of play after continuing take more than 1.5 seconds off the clock, so it
        // runs again.
        Assert.True(Clock(s[3]) < Clock(s[1]) - 1.5f);
        Assert.Contains("img_btn_music_not active=True", s[4]);
        Assert.Contains("music bgm1 volume=0.9", s[5]);
        Assert.Contains("[NewLevelWindow]", s[6]);

        // The final toggle states are saved: music, turned off and then on again, is stored as 1,
        // and vibration, switched once, as 0.
        string saved = host.Record("PlayerInfo");
        Assert.Contains("Music\t1", saved);
        Assert.Contains("Vibrate\t0", saved);
    }

    [Fact]
    public void FightItemsUsedOrBoughtAndMonsterWavesLand()
    {
        // Seeds two of item 3502 and 150 of item 3599. The test later needs 3599 to pay for one
        // purchase but not for a second one.
        HostRun host = HostRun.Seeded("player_item", "3502\t2\n3599\t150\n");
        // The six shows come at the start, after item_1, after item_2 with none owned, after
        // btn_ok, after a second item_2 and btn_ok, and after cancel followed by 21 seconds.
        string[] s = Shows(host.Run(Start(5, 5) + "show\nclick item_1 0\nwait 0.2\nshow\nclick item_2 1\nwait 0.2\nshow\n"
            + "click btn_ok\nwait 0.2\nshow\nclick item_2 1\nclick btn_ok\nwait 0.2\nshow\nclick btn_cancel\nwait 21\nshow\n"));

        Assert.Contains("txt_num active=True text=\"X5\"", s[0]);
        Assert.Equal(3, Count(s[0], "world MOD_monster_01"));
        Assert.Contains("item_num_1 active=True text=\"2\"", s[0]);
        // A count of "+" means none is owned, and clicking the slot then offers a purchase in
        // ConfirmAlterWindow.
        Assert.Contains("item_num_2 active=True text=\"+\"", s[0]);

        Assert.Contains("item_num_1 active=True text=\"1\"", s[1]);
        Assert.Contains("EFX_ui_liliang active=True", s[1]);
        Assert.Contains("[ConfirmAlterWindow]", s[2]);
        Assert.DoesNotContain("[ConfirmAlterWindow]", s[3]);
        Assert.Contains("EFX_ui_sudu active=True", s[3]);
        // The bought item is used at once, so the slot still shows "+". Item 3599 later reads 50,
        // down from 150, for this one purchase.
        Assert.Contains("item_num_2 active=True text=\"+\"", s[3]);
        // With 50 left, the second purchase is refused for lack of coins.
        Assert.Contains("txt_dec active=True text=\"Not enough coins!", s[4]);

        // After 21 seconds a wave has landed, raising level 5's monsters from three to five.
        Assert.Equal(5, Count(s[5], "world MOD_monster_01"));
        Assert.Contains("[Umeng] event UseItem 3502", host.Log);
        Assert.Contains("[Umeng] event shop_buy 28", host.Log);
        Assert.Contains("[Umeng] event UseItem 3503", host.Log);
        string items = host.Record("player_item");
        Assert.Contains("3599\t50", items);
        Assert.Contains("3502\t1", items);
    }

    [Fact]
    public void PushSlidesToTheWallAndABlockThatCannotMoveBreaks()
    {
        HostRun host = new HostRun();
        // The three shows come after moving left and pushing, after moving left and pressing
        // Space, and after W, A and J.
        string[] s = Shows(host.Run(Start(4, 4) + Hold("A", 0.1) + "wait 0.4\npress push\nrelease push\nwait 0.5\nshow\n"
            + Hold("A", 0.1) + "wait 0.4\n" + Hold("Space", 0.1) + "wait 0.5\nshow\n"
            + Hold("W", 0.5) + Hold("A", 0.1) + Hold("J", 0.1) + "wait 0.5\nshow\n"));

        // The push slides the box to column 1 at the wall while the hero stays at 3,3.
        Assert.Contains("world Role_100 cell=3,3", s[0]);
        Assert.Contains("world MOD_box_00 cell=1,3", s[0]);
        Assert.Contains("world Role_100 cell=2,3", s[1]);
        Assert.Equal(1, Count(s[1], "world MOD_box_00"));
        Assert.Contains("txt_num active=True text=\"X3\"", s[1]);

        // J from 2,5 removes the box at 1,5, which has no room to slide. Three MOD_box_01 remain,
        // the counter drops from X3 to X2, and progress reads 0.2.
        Assert.Contains("world Role_100 cell=2,5", s[2]);
        Assert.DoesNotContain("world MOD_box_01 cell=1,5", s[2]);
        Assert.Equal(3, Count(s[2], "world MOD_box_01"));
        Assert.Contains("txt_num active=True text=\"X2\"", s[2]);
        Assert.Contains("sl_info active=True value=0.2", s[2]);
    }

    [Fact]
    public void ContactCostsALifeOnlyWithoutInvincibilityAndLivesOutOfferARevive()
    {
        // Seeds one of item 3512, which item_3 uses at the start of the run.
        HostRun host = HostRun.Seeded("player_item", "3512\t1\n");
        // The four shows come 0.6 seconds into holding S, 9.6 seconds later, after W, A and a
        // 4-second wait, and after btn_time.
        string[] s = Shows(host.Run(Start(4, 4) + "click item_3 2\nkeydown S\nwait 0.6\nshow\nwait 9.6\nshow\nkeyup S\n"
            + Hold("W", 0.1) + "wait 0.3\n" + Hold("A", 0.4) + "wait 4\nshow\nclick btn_time\nwait 0.5\nshow\n"));

        // While the item's effect lasts, sharing cell 4,1 with a monster costs no life.
        Assert.Contains("world Role_100 cell=4,1 lives=3", s[0]);
        Assert.Contains("world MOD_monster_01 cell=4,1", s[0]);
        Assert.Contains("item_num_3 active=True text=\"+\"", s[0]);
        // With the hero still on the monster's cell 9.6 seconds later, the contact has cost one
        // life.
        Assert.Contains("world Role_100 cell=4,1 lives=2", s[1]);

        // Losing the last life opens the revive offer. Reviving restores one life and places the
        // hero at 2,2.
        Assert.Contains("[InsufficientAlterWindow]", s[2]);
        Assert.Contains("lives=0", s[2]);
        Assert.DoesNotContain("[InsufficientAlterWindow]", s[3]);
        Assert.Contains("world Role_100 cell=2,2 lives=1", s[3]);
    }

    [Fact]
    public void SkillWaitsForItsCooldownAndStarsFollowThresholds()
    {
        HostRun host = new HostRun();
        // The three shows come after the first skill use, after a second use straight away, and
        // after one more use once 10.8 seconds have passed.
        string[] s = Shows(host.Run(Start(4, 4) + Hold("S", 0.2) + "wait 0.2\npress skill\nrelease skill\nwait 0.1\nshow\n"
            + Hold("W", 0.1) + "wait 0.1\npress skill\nrelease skill\nwait 0.1\nshow\nwait 10.8\npress skill\nrelease skill\nwait 0.1\nshow\n"));

        // The first use leaves one monster, fills progress to 0.4 and lights only the first star,
        // while skill_can_use turns off.
        Assert.Equal(1, Count(s[0], "world MOD_monster_01"));
        Assert.Contains("skill_can_use active=False", s[0]);
        Assert.Contains("sl_info active=True value=0.4", s[0]);
        Assert.Contains("img_info_star_00 active=True", s[0]);
        Assert.Contains("img_info_star_01 active=False", s[0]);

        // The second press comes during the cooldown: a monster is still in column 4 and progress
        // stays at 0.4.
        Assert.Contains("world Role_100 cell=4,3", s[1]);
        Assert.Contains("world MOD_monster_01 cell=4,", s[1]);
        Assert.Contains("sl_info active=True value=0.4", s[1]);

        // After the cooldown the skill clears the last monster. Progress 0.8 lights the second
        // star but not the third.
        Assert.Equal(0, Count(s[2], "world MOD_monster_01"));
        Assert.Contains("sl_info active=True value=0.8", s[2]);
        Assert.Contains("img_info_star_01 active=True", s[2]);
        Assert.Contains("img_info_star_02 active=False", s[2]);
    }
}

/// <summary>
/// Level rules run in this process, where nothing is left behind.
/// </summary>
[Collection("in-process")]
public class LevelRuleTests
{
    [Fact]
    public void DiamondReviveIsRefusedWhenDiamondsAreShort()
    {
        // Points the saves at a new temporary directory, so this test does not write over existing
        // save data.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N")));
        Game game = Game.GetInstence();
        PlayerModel pm = PlayerModel.GetInstence();
        pm.InitPlayerModel();
        // The current hero is kept aside and put back in finally. The new hero holds only 19 of
        // item 3597.
        Hero saved = pm.hero;
        pm.hero = new Hero();
        pm.hero.item["3597"] = 19;
        // Sets up a level lost on time that has not ended yet, and records the time left so it can
        // be compared afterwards.
        Game.LvInfo = new LevelInfo();
        game.GameEnd = false;
        game.StageLost = true;
        game.StageFaildType = Game.FaildType.TIME;
        float left = game.GetTimeLeft();
        try
        {
            // StageContine(false) is refused with 19 of item 3597. The stage stays lost, the time
            // left is unchanged and all 19 remain, so nothing was charged.
            Assert.False(game.StageContine(false));
            Assert.True(game.StageLost);
            Assert.Equal(left, game.GetTimeLeft());
            Assert.Equal(19, pm.GetItem("3597"));
        }
        finally
        {
            pm.hero = saved;
            game.DestroyWorld();
        }
    }
}
