/*
 * Scripts the menu features through HostRun: storage and hero upgrades, the trial hero, daily
 * tasks, the ad sign-in chain, stamina, the calendar and the notify prompt, with the chest window
 * checked in-process. HostRun.Seeded writes save records before the first run, Append changes them
 * between runs and Record reads them back. Tests use this to fake a new day by writing day fields,
 * or time away by writing timestamps. Each test checks its "--\n"-separated snapshots in script
 * order, plus the log and the records.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Storage and hero upgrades, the hero trial offer, daily tasks, the ad sign-in chain,
/// stamina, and the calendar, chest and notify windows, from the start; saves are seeded with
/// record files where a test needs items, progress or time away.
/// </summary>
public class StorageTaskAdTests
{
    /// <summary>
    /// Shared script pieces: Login reaches the menu, GoLevel1 selects level 1 and starts it, and
    /// WinLevel1 walks right and presses J, the same steps that win level 1 in LevelTests.
    /// </summary>
    const string Login = "click btn_login\nwait 3\n";
    const string GoLevel1 = "click btn_item_00 1\nwait 1\nclick btn_go\nwait 6\n";
    const string WinLevel1 = "keydown D\nwait 0.6\nkeyup D\nkeydown J\nwait 0.1\nkeyup J\nwait 1\n";

    [Fact]
    public void StorageListsOwnedItemsAndUpgradesTheHeroWithCookies()
    {
        // 13 owned items: two rows of the list, the 13th alone in the second.
        HostRun host = HostRun.Seeded("player_item", "3596\t10\n3502\t2\n3501\t1\n3503\t1\n3505\t1\n3507\t1\n3512\t1\n"
            + "3599\t5\n3400\t1\n3401\t1\n3402\t1\n3555\t1\n3600\t1\n");
        // The three shows come when storage first opens, after selecting 3596 and pressing
        // btn_up_00, and after returning.
        string[] shows = host.Run(Login + "click btn_storage\nwait 0.5\nshow\nclick item_00 3596\nclick btn_up_00\nwait 0.5\nshow\n"
            + "click btn_return\nwait 0.5\nshow\n").Split("--\n");

        Assert.StartsWith("[BagWindow]", shows[0]);
        Assert.Contains("txt_hero_name active=True text=\"Fox\"", shows[0]);
        Assert.Contains("txt_item_num_00 active=True text=\"10\"", shows[0]);
        Assert.Contains("txt_item_num_01 active=True text=\"2\"", shows[0]);
        Assert.Contains("click: item_00(3596) item_01(3502) item_02(3501)", shows[0]);
        Assert.Contains("item_011 active=True", shows[0]);
        Assert.Contains("click: item_00(3600)\n", shows[0]);
        // Upgrade slot 0 is at level 0, going from 0 to 1 for 10 cookies, and the seeded 3596
        // holds exactly 10.
        Assert.Contains("txt_lv_00 active=True text=\"0\"\n  txt_now_00 active=True text=\"0\"\n  txt_next_00 active=True text=\"1\"\n  txt_cost_00 active=True text=\"10\"", shows[0]);
        Assert.Contains("txt_next_02 active=True text=\"0.1\"", shows[0]);
        Assert.Contains("txt_next_04 active=True text=\"5 %\"", shows[0]);
        Assert.Contains("txt_cost_05 active=True text=\"15\"", shows[0]);
        Assert.Contains("EFX_ui_storage active=True", shows[0]);

        Assert.StartsWith("[BagWindow]", shows[1]);
        Assert.Contains("txt_item_name active=True text=\"Cookies\"", shows[1]);
        Assert.Contains("txt_item_des active=True text=\"Used to upgrade heroes.\"", shows[1]);
        // The upgrade spends all 10 cookies: the cookie count reads 0, and the first slot now
        // shows the next item's count of 2.
        Assert.Contains("txt_lv_00 active=True text=\"1\"\n  txt_now_00 active=True text=\"1\"\n  txt_next_00 active=True text=\"2\"\n  txt_cost_00 active=True text=\"20\"", shows[1]);
        Assert.Contains("txt_cookies_num active=True text=\"0\"", shows[1]);
        Assert.Contains("txt_item_num_00 active=True text=\"2\"", shows[1]);
        Assert.Single(Regex.Matches(shows[1], "item Bag_item:"));
        Assert.Contains("EFX_ui_storage active=False", shows[1]);

        Assert.StartsWith("[TestWindow]", shows[2]);
        // Each raised stat's level is saved in CustonInfo under a PlayerGrowUp_ key.
        Assert.Contains("PlayerGrowUp_blood100\t1", host.Record("CustonInfo"));
    }

    [Fact]
    public void UpgradeIsRefusedForWantOfCookiesAndTheOfferVideoGivesTen()
    {
        HostRun host = new HostRun();
        // The three shows come after btn_up_01 on a new save, after btn_ok on the offer, and after
        // trying btn_up_01 again.
        string[] shows = host.Run(Login + "click btn_storage\nwait 0.5\nclick btn_up_01\nwait 0.5\nshow\n"
            + "click btn_ok\nwait 0.5\nshow\nclick btn_img_bg\nclick btn_up_01\nwait 0.5\nshow\n").Split("--\n");

        Assert.StartsWith("[KiwiWindow]", shows[0]);
        Assert.Contains("txt_own_num active=True text=\"10\"", shows[0]);
        Assert.Contains("click: btn_cancel() btn_ok()", shows[0]);
        Assert.Contains("txt_lv_01 active=True text=\"0\"", shows[0]);

        // btn_ok on the cookie offer replaces the KiwiWindow with a GoodsAlterWindow granting 10
        // cookies.
        Assert.StartsWith("[GoodsAlterWindow]", shows[1]);
        Assert.DoesNotContain("[KiwiWindow]", shows[1]);
        Assert.Contains("txt_num active=True text=\"10\"", shows[1]);
        Assert.Contains("txt_cookies_num active=True text=\"10\"", shows[1]);

        // Power's next level costs 15 cookies: refused again, nothing spent or raised.
        Assert.StartsWith("[KiwiWindow]", shows[2]);
        Assert.Contains("txt_lv_01 active=True text=\"0\"", shows[2]);
        Assert.Contains("txt_cookies_num active=True text=\"10\"", shows[2]);
        Assert.DoesNotContain("PlayerGrowUp_", host.Record("CustonInfo"));
    }

    [Fact]
    public void TrialHeroPlaysTheNextLevelOnlyAndTheOfferIsGone()
    {
        // The seed makes ClearStage 5, and with it the trial offer appears right after login.
        HostRun host = HostRun.Seeded("PlayerInfo", "ClearStage\t5\n");
        // The four shows come at login, after trying the hero and winning level 1, after returning
        // to the menu, and at the next level 1 start.
        string[] shows = host.Run(Login + "show\nclick btn_try\nwait 0.5\n" + GoLevel1 + WinLevel1 + "show\n"
            + "click btn_return\nwait 3\nshow\n" + GoLevel1 + "show\n").Split("--\n");

        Assert.StartsWith("[RoleTrialWindow]", shows[0]);
        Assert.Contains("txt_name active=True text=\"Bear\"", shows[0]);
        Assert.Contains("click: btn_try() btn_close()", shows[0]);

        Assert.StartsWith("[WinWindow]", shows[1]);
        Assert.Contains("world Role_101 ", shows[1]);
        Assert.StartsWith("[TestWindow]", shows[2]);
        // The next run is played with Role_100 again.
        Assert.Contains("world Role_100 ", shows[3]);
        Assert.DoesNotContain("Role_101", shows[3]);
    }

    [Fact]
    public void TrialIsOfferedOnceADay()
    {
        HostRun host = HostRun.Seeded("PlayerInfo", "ClearStage\t5\n");
        string first = host.Run(Login + "click btn_close\nwait 0.5\nshow\n");
        string again = host.Run(Login + "show\n");
        // Writes a CurrDay that differs from today's day of the month, 2 on the first and 1
        // otherwise, so the next login counts as a new day.
        host.Append("EveryDay", "CurrDay\t" + (DateTime.Now.Day == 1 ? 2 : 1) + "\n");
        string nextDay = host.Run(Login + "show\n");

        Assert.StartsWith("[TestWindow]", first);
        Assert.StartsWith("[TestWindow]", again);
        Assert.StartsWith("[RoleTrialWindow]", nextDay);
    }

    [Fact]
    public void TasksCountFromTheLevelAndPayTheirReward()
    {
        HostRun host = HostRun.Seeded("player_item", "3502\t2\n");
        // Uses item 3502 twice in level 1 before winning, which feeds the task counters shown
        // afterwards.
        string[] shows = host.Run(Login + GoLevel1 + "click item_1 0\nclick item_1 0\n" + WinLevel1
            + "click btn_return\nwait 3\nclick btn_mail\nwait 0.3\nshow\nclick btn_open_3\nwait 0.3\nshow\n").Split("--\n");

        Assert.StartsWith("[TaskWindow]", shows[0]);
        Assert.Contains("txt_task_comp_1 active=True text=\"1/1\"", shows[0]);
        Assert.Contains("txt_task_comp_2 active=True text=\"1/3\"\n  Slider_2 active=True value=0.333", shows[0]);
        Assert.Contains("txt_task_comp_3 active=True text=\"2/2\"", shows[0]);
        Assert.Contains("txt_task_comp_4 active=True text=\"3/10\"", shows[0]);
        Assert.Contains("txt_task_comp_5 active=True text=\"0/1\"", shows[0]);
        Assert.Contains("click: btn_return() btn_open_1() btn_open_3()", shows[0]);

        // Claiming task 3 hides its open button, shows the claimed mark and adds 10 cookies.
        Assert.Contains("btn_open_3 active=False", shows[1]);
        Assert.Contains("btn_buyok_3 active=True", shows[1]);
        Assert.Contains("txt_cookies_num active=True text=\"10\"", shows[1]);
    }

    [Fact]
    public void TaskIsClaimedOnlyOnceAndAllResetOnANewDay()
    {
        HostRun host = new HostRun();
        // The second btn_open_1 click finds nothing to take, which the host logs, so the reward is
        // paid once.
        string first = host.Run(Login + "click btn_mail\nwait 0.3\nclick btn_open_1\nclick btn_open_1\nclick btn_return\nwait 0.3\nclick btn_mail\nwait 0.3\nshow\n");
        Assert.Contains("host: nothing takes: click btn_open_1", host.Log);
        string again = host.Run(Login + "click btn_mail\nwait 0.3\nclick btn_open_1\nshow\n");
        // Setting TaskDay to 0 makes the next login treat the tasks as being from another day, and
        // they reset.
        host.Append("alltaskcomp", "TaskDay\t0\n");
        string nextDay = host.Run(Login + "click btn_mail\nwait 0.3\nshow\n");

        foreach (string shown in new[] { first, again })
        {
            Assert.StartsWith("[TaskWindow]", shown);
            Assert.Contains("btn_open_1 active=False", shown);
            Assert.Contains("btn_buyok_1 active=True", shown);
            // Gold reads 100 in both runs, so the reward was paid only once.
            Assert.Contains("txt_gold_num active=True text=\"100\"", shown);
        }
        Assert.Contains("btn_open_1 active=True", nextDay);
        Assert.Contains("btn_buyok_1 active=False", nextDay);
    }

    [Fact]
    public void AdChainSignsOneDayAtATimeThenSchedulesTheNotification()
    {
        HostRun host = new HostRun();
        // The three shows come when the ad window opens, after btn_bouns, and after opening it
        // again the same day.
        string[] shows = host.Run(Login + "click btn_ad\nwait 0.3\nshow\nclick btn_bouns\nwait 0.3\nshow\n"
            + "click btn_img_bg\nclick btn_ad\nwait 0.3\nshow\n").Split("--\n");
        // Setting AD_DAY_1 to 0 makes the next login offer the following sign-in day.
        host.Append("CustonInfo", "AD_DAY_1\t0\n");
        string[] next = host.Run(Login + "show\nclick btn_ad\nwait 0.3\nclick btn_bouns\nwait 0.3\nshow\n").Split("--\n");

        Assert.StartsWith("[AdWindow]", shows[0]);
        Assert.Contains("ad_info_txt active=True text=\"Watch a video to claim today's reward!\"", shows[0]);
        Assert.Contains("click: Btn_exit() btn_bouns()", shows[0]);
        Assert.StartsWith("[AlterAwardWindow]", shows[1]);
        Assert.DoesNotContain("[AdWindow]", shows[1]);
        Assert.Contains("txt_num active=True text=\"200\"", shows[1]);
        // The first sign-in does not yet schedule the notification.
        Assert.DoesNotContain("notification 1 ", shows[1]);
        Assert.Contains("ad_info_txt active=True text=\"Done for today!\"", shows[2]);
        Assert.Contains("btn_gray_bouns active=True", shows[2]);
        Assert.Contains("click: Btn_exit()\n", shows[2]);

        // The next login schedules a notification that repeats every 86400 seconds, which is one
        // day.
        Assert.Contains("repeat=86400s Your daily video reward is ready!", next[0]);
        Assert.StartsWith("[AlterAwardWindow]", next[1]);
        Assert.Contains("txt_num active=True text=\"10\"", next[1]);
        Assert.Contains("txt_cookies_num active=True text=\"10\"", next[1]);
        Assert.Contains("AD_SIGN_DAY\t3", host.Record("CustonInfo"));
    }

    [Fact]
    public void StaminaRefillsForTimeAwayCountsDownAndALevelSpendsOne()
    {
        int now = PlayerModel.GetInstence().GetTimeStap();
        // A worked case: 1050 seconds away is three whole 300-second periods plus 150 seconds.
        // Stamina goes from 3 to 6 and the stamp moves by 900 seconds to now minus 150. The
        // countdown then shows about 02:30 less the time waited, and starting a level spends one,
        // leaving 5.
        HostRun host = HostRun.Seeded("PlayerInfo", "HealthPower\t3\nHealthTime\t" + (now - 1050) + "\n");
        string shown = host.Run(Login + "click btn_mail\nwait 1.2\nshow\nclick btn_return\n" + GoLevel1);

        Assert.Contains("txt_power_num active=True text=\"6/10\"", shown);
        Assert.Contains("lay_power_time active=True", shown);
        Assert.Matches("txt_power_time active=True text=\"02:(2\\d|30)\"", shown);
        // Three whole periods were given; the stamp moved by them only, keeping the part period.
        Assert.Contains("HealthPower\t5", host.Record("PlayerInfo"));
        Assert.Contains("HealthTime\t" + (now - 150), host.Record("PlayerInfo"));

        // A long time away fills stamina up to the maximum only.
        host.Append("PlayerInfo", "HealthTime\t" + (now - 100000) + "\n");
        string full = host.Run(Login + "click btn_mail\nwait 1.2\nshow\n");
        Assert.Contains("txt_power_num active=True text=\"10/10\"", full);
        Assert.Contains("lay_power_time active=False", full);
        Assert.Contains("HealthPower\t10", host.Record("PlayerInfo"));
        // At the maximum the stamp is stored as -1 and the countdown is hidden.
        Assert.Contains("HealthTime\t-1", host.Record("PlayerInfo"));
    }

    [Fact]
    public void CalendarSignsOnceADayAndGivesThatDaysReward()
    {
        HostRun host = new HostRun();
        // The two shows come when the calendar opens and after btn_get. The extra click afterwards
        // checks that a second claim is not taken.
        string[] shows = host.Run(Login + "open DailyRewardWindow\nwait 0.3\nshow\nclick btn_get\nwait 0.3\nshow\n"
            + "click btn_img_bg\nclick btn_get\n").Split("--\n");

        Assert.StartsWith("[DailyRewardWindow]", shows[0]);
        Assert.Contains("txt_day_00 active=True text=\"Day1\"", shows[0]);
        Assert.Contains("txt_name_day_00 active=True text=\"100\"", shows[0]);
        Assert.Contains("click: btn_return() btn_get(-1) btn_double(-2)", shows[0]);
        Assert.StartsWith("[AlterAwardWindow]", shows[1]);
        Assert.Contains("img_hock_day_00 active=True", shows[1]);
        Assert.Contains("host: nothing takes: click btn_get", host.Log);
        // Day 1's reward puts 100 of item 3599 into a new save.
        Assert.Contains("3599\t100\n", host.Record("player_item"));
    }

    [Fact]
    public void NotifyPromptClosesAndSchedulesTheNotification()
    {
        // The seed has first_notify set to 1 before the GetNotifyWindow prompt is opened.
        HostRun host = HostRun.Seeded("CustonInfo", "first_notify\t1\n");
        string[] shows = host.Run(Login + "open GetNotifyWindow\nwait 0.3\nshow\nclick goto_notify\nwait 0.3\nshow\n").Split("--\n");

        Assert.StartsWith("[GetNotifyWindow]", shows[0]);
        Assert.Contains("notify_txt active=True text=\"Turn on notifications to hear when your daily reward is ready.\"", shows[0]);
        Assert.DoesNotContain("[GetNotifyWindow]", shows[1]);
        // goto_notify closes the prompt and schedules the daily repeating notification.
        Assert.Contains("repeat=86400s Your daily video reward is ready!", shows[1]);
    }
}

/// <summary>
/// The chest window through its MainMenuStatus opener, in this process: it reads only the last
/// opened pack (Game.BoxOpen_res), which is put back afterwards.
/// </summary>
[Collection("in-process")]
public class ChestOpenerTests
{
    [Fact]
    public void ChestShowsTheLastPackAndClosesThenCallsBack()
    {
        Game game = Game.GetInstence();
        // The game's current pack and callback are saved here and restored in finally, because
        // other in-process tests share this Game.
        List<Game.Boxdata> res = game.BoxOpen_res;
        BuildWorld.AcFun back = game.BoxOpen_CallBack;
        bool called = false;
        game.BoxOpen_res = new List<Game.Boxdata> { new Game.Boxdata { cfgid = "3599", num = 500 }, new Game.Boxdata { cfgid = "3502", num = 3 } };
        game.BoxOpen_CallBack = () => called = true;
        try
        {
            ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenChestOpenWindowWindow();
            string shown = UIManager.Describe();
            Assert.StartsWith("[ChestOpenWindow]", shown);
            // One OneChestItem is listed per pack entry, in list order, showing the counts 500 and
            // then 3.
            Assert.Matches("item OneChestItem:\n.*\n    OneChestnum active=True text=\"500\"\n  item OneChestItem:\n.*\n    OneChestnum active=True text=\"3\"", shown);

            // Clicking chest_open closes the window and runs the stored callback.
            Assert.True(UIManager.HostClick("chest_open", null));
            Assert.Null(UIManager.GetUI<ChestOpenWindow>());
            Assert.True(called);
        }
        finally
        {
            game.BoxOpen_res = res;
            game.BoxOpen_CallBack = back;
        }
    }
}
