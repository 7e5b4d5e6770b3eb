/*
 * Exercises level info, boosters, the shop and its alerts in two ways. LevelInfoShopTests starts
 * the built game once per run through HostRun, seeds record files, feeds a click and wait script
 * and checks the show blocks, the stderr log and the records left in the save folder.
 * AlertRuleTests hosts the game in the test process: it puts an ApplicationManager on a
 * GameObject, advances time with EngineLoop.Step and calls AlterManager directly, reading the
 * screen with UIManager.Describe. That class changes static state (open windows,
 * AD.isVideoPlaying, the PERSISTENT_DATA_PATH variable), so each test puts back what it changes,
 * and the class sits in the "in-process" xUnit collection, whose tests do not run in parallel with
 * each other.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Level info and boosters, the shop, chapter boxes, alerts and the test window, from the
/// start; saves are seeded with record files where a test needs currency, stars or no stamina.
/// </summary>
public class LevelInfoShopTests
{
    const string Login = "click btn_login\nwait 3\n";

    [Fact]
    public void LevelInfoBuysTogglesAndStartsWithTheChosenBooster()
    {
        HostRun host = HostRun.Seeded("player_item", "3599\t1000\n");
        string[] shows = host.Run(Login + "click btn_item_00 1\nwait 1\nshow\n"
            + "click btn_buy_00\nclick btn_add\nclick btn_ok\nwait 0.5\nshow\n"
            + "click btn_buyok_00\nshow\nclick btn_use_00\nclick btn_go\nwait 3\nshow\n").Split("--\n");

        Assert.StartsWith("[Level_InfoWindow]", shows[0]);
        Assert.Contains("txt_start_lv_num active=True text=\"Level 1\"", shows[0]);
        Assert.Contains("img_start_01 active=False", shows[0]);
        Assert.Contains("txt_num_gold active=True text=\"0 %\"", shows[0]);
        Assert.Contains("txt_item_info_02 active=True text=\"Start the level with 1 extra life.\"", shows[0]);
        Assert.Contains("txt_buy_num_00 active=True text=\"150\"", shows[0]);
        // The click line lists each clickable button with its argument in brackets; the buy
        // buttons carry item ids that appear as keys in the player_item record, such as 3505 for
        // the first booster.
        Assert.Contains("click: btn_return() btn_go() btn_buy_00(3505) btn_buy_01(3507) btn_buy_02(3501)", shows[0]);

        Assert.StartsWith("[Level_InfoWindow]", shows[1]);
        Assert.Contains("txt_item_num_00 active=True text=\"2\"", shows[1]);
        Assert.Contains("btn_buyok_00 active=True", shows[1]);
        Assert.Contains("btn_use_00 active=False", shows[1]);
        // Two boosters at the 150 shown on txt_buy_num_00 cost 300, so the seeded 1000 drops to
        // the 700 shown, while txt_item_num_00 reads 2.
        Assert.Contains("txt_gold_num active=True text=\"700\"", shows[1]);
        Assert.Contains("btn_use_00 active=True", shows[2]);
        Assert.Contains("btn_buyok_00 active=False", shows[2]);

        Assert.Contains("[VictoriesRequiredWindow]", shows[3]);
        Assert.DoesNotContain("[Level_InfoWindow]", shows[3]);
        Assert.Contains("[Umeng] level start 1", host.Log);
        // Of the two bought, one is spent by starting the level with it, leaving 1 in the record;
        // the start also leaves HealthPower at 9.
        Assert.Contains("3505\t1", host.Record("player_item"));
        Assert.Contains("HealthPower\t9", host.Record("PlayerInfo"));
    }

    [Fact]
    public void BoosterChosenOnAnEarlierVisitIsNeitherShownNorSpent()
    {
        HostRun host = HostRun.Seeded("player_item", "3501\t1\n");
        string shown = host.Run(Login + "click btn_item_00 1\nwait 1\nclick btn_use_02\nclick btn_return\nwait 0.5\n"
            + "click btn_item_00 1\nwait 1\nshow\nclick btn_go\nwait 3\nshow\n");

        // After the second visit the level starts with 3 lives and the count stays at its seeded
        // 1, so the choice made on the first visit gave no extra life and used no booster.
        Assert.Contains("btn_use_02 active=True", shown);
        Assert.Contains("world Role_100 cell=1,1 lives=3", shown);
        Assert.Contains("3501\t1", host.Record("player_item"));
    }

    [Fact]
    public void ShortOfCoinsOrStaminaTheOffersPayByVideo()
    {
        HostRun host = HostRun.Seeded("PlayerInfo", "HealthPower\t0\n");
        // No coins are seeded and HealthPower is 0: buying a booster hits the coin alert and its
        // btn_time video pays out, then btn_go hits the energy alert, whose video is free.
        string[] shows = host.Run(Login + "click btn_item_00 1\nwait 1\nclick btn_buy_00\nclick btn_ok\nwait 0.5\nshow\n"
            + "click btn_time\nwait 0.5\nshow\nclick btn_img_bg\nclick btn_go\nwait 0.5\nshow\n"
            + "click btn_time\nwait 0.5\nclick btn_img_bg\nclick btn_return\nwait 0.5\nshow\n").Split("--\n");

        Assert.StartsWith("[InsufficientAlterWindow]", shows[0]);
        Assert.Contains("txt_dec active=True text=\"Not enough coins!\\nGet more now?\"", shows[0]);
        Assert.Contains("img_icon active=True", shows[0]);
        Assert.Contains("click: btn_cancel() btn_time()", shows[0]);
        Assert.Contains("txt_time_num active=True text=\"Watch Video\"", shows[0]);

        Assert.StartsWith("[GoodsAlterWindow]", shows[1]);
        Assert.Contains("txt_num active=True text=\"1000\"", shows[1]);
        Assert.Contains("txt_gold_num active=True text=\"1000\"", shows[1]);
        // The coin video gives 1000 coins but buys nothing, so the booster count stays at 0.
        Assert.Contains("txt_item_num_00 active=True text=\"0\"", shows[1]);

        Assert.StartsWith("[InsufficientAlterWindow]", shows[2]);
        Assert.Contains("txt_dec active=True text=\"Not enough energy!\\nGet more now?\"", shows[2]);
        Assert.Contains("txt_time_num active=True text=\"Free\"", shows[2]);
        Assert.Contains("[Level_InfoWindow]", shows[2]);

        Assert.DoesNotContain("[Level_InfoWindow]", shows[3]);
        // The energy video raised stamina from the seeded 0 to 5 of 10, and btn_return closed the
        // info window.
        Assert.Contains("txt_power_num active=True text=\"5/10\"", shows[3]);
    }

    [Fact]
    public void ShopSellsPacksVideoRowsAndTabRowsAndClosesCleanly()
    {
        HostRun host = HostRun.Seeded("player_item", "3599\t1000\n");
        // btn_shop N clicks the shop button whose argument is N, btn_shop_idx N switches tab, and
        // btn_img_bg is clicked after each purchase before the next step.
        string[] shows = host.Run(Login + "click btn_shop\nwait 1\nshow\nclick btn_shop 2\nclick btn_ok\nwait 0.5\nshow\n"
            + "click btn_img_bg\nclick btn_shop 1\nwait 0.5\nclick btn_shop 1\nwait 0.5\nclick btn_shop 1\nwait 0.5\nshow\n"
            + "click btn_img_bg\nclick btn_shop_idx 1\nwait 1\nclick btn_shop 7\nclick btn_add\nclick btn_ok\nwait 0.5\n"
            + "click btn_img_bg\nclick btn_shop_idx 4\nwait 1\nclick btn_shop 23\nwait 0.5\nshow\n"
            + "click btn_img_bg\nclick btn_return\nwait 1\nshow\nclick btn_add_gold\nwait 1\nshow\n").Split("--\n");

        Assert.StartsWith("[ShopWindow]", shows[0]);
        foreach (string tab in new[] { "Packs", "Cookies", "Energy", "Coins", "Diamonds" })
        {
            Assert.Contains("txt_idx active=True text=\"" + tab + "\"", shows[0]);
        }
        Assert.Contains("txt_title active=True text=\"Beginner Pack\"", shows[0]);
        Assert.Contains("txt_btn_shop active=True text=\"$0.99\"", shows[0]);
        Assert.Contains("click: btn_shop(2)", shows[0]);

        // The beginner pack is paid in coins and opened at once: its contents are given.
        Assert.StartsWith("[GoodsAlterWindow]", shows[1]);
        Assert.Contains("txt_num active=True text=\"500\"", shows[1]);
        Assert.Contains("txt_gold_num active=True text=\"1200\"", shows[1]);
        Assert.Contains("txt_diamo_num active=True text=\"20\"", shows[1]);
        Assert.Contains("txt_btn_shop active=False text=\"300\"", shows[1]);
        Assert.DoesNotContain("click: btn_shop(2)", shows[1]);

        // The video pack pays out after its third video.
        Assert.StartsWith("[GoodsAlterWindow]", shows[2]);
        Assert.DoesNotContain("click: btn_shop(1)", shows[2]);
        Assert.Contains("3505\t1", host.Record("player_item"));
        Assert.Contains("3507\t1", host.Record("player_item"));

        Assert.StartsWith("[GoodsAlterWindow]", shows[3]);
        Assert.Contains("txt_cookies_num active=True text=\"20\"", shows[3]);
        Assert.Contains("txt_gold_num active=True text=\"1000\"", shows[3]);
        Assert.Contains("txt_diamo_num active=True text=\"30\"", shows[3]);
        Assert.Contains("txt_btn_shop active=True text=\"4\"", shows[3]);

        // Closed outside a level: only the menu's two windows are left, nothing else opens.
        Assert.StartsWith("[TestWindow]\n", shows[4]);
        // Splitting on "\n[" gives 2 pieces only when exactly one more window header follows the
        // first, so exactly two windows are open.
        Assert.Equal(2, shows[4].Split("\n[").Length);
        Assert.Contains("txt_diamo_num active=True text=\"30\"", shows[4]);

        Assert.StartsWith("[ShopWindow]", shows[5]);
        // btn_add_gold opens the shop on a tab listing row 18, without row 23, which the earlier
        // step reached through tab 4.
        Assert.Contains("click: btn_shop(18)", shows[5]);
        Assert.DoesNotContain("click: btn_shop(23)", shows[5]);
    }

    [Fact]
    public void ChapterBoxOpensOnceWhenItsStarsAreReached()
    {
        // Three stages with 3, 3 and 2 stars make 8, which reaches the first box's 8 but only half
        // of the second box's 16.
        HostRun host = HostRun.Seeded("stage_star", "1\t3\n2\t3\n3\t2\n", "PlayerInfo", "ClearStage\t3\n");
        string[] shows = host.Run(Login + "show\nclick img_box_close_0\nwait 0.5\nshow\nclick btn_img_bg\nwait 0.5\nshow\n").Split("--\n");

        Assert.Contains("txt_star_num0 active=True text=\"8/8\"", shows[0]);
        Assert.Contains("txt_star_num1 active=True text=\"8/16\"", shows[0]);
        Assert.Contains("sld_box active=True value=0.333", shows[0]);
        Assert.Contains("img_box_redpoint_0 active=True", shows[0]);
        Assert.Contains("img_box_close_0(1|1)", shows[0]);
        Assert.DoesNotContain("img_box_close_1(", shows[0]);

        // The box pays 200 coins, and with no coins seeded the gold total is also 200.
        Assert.StartsWith("[AlterAwardWindow]", shows[1]);
        Assert.Contains("txt_num active=True text=\"200\"", shows[1]);
        Assert.Contains("txt_gold_num active=True text=\"200\"", shows[1]);
        Assert.DoesNotContain("[AlterAwardWindow]", shows[2]);
        Assert.Contains("img_box_open_0 active=True", shows[2]);
        Assert.DoesNotContain("img_box_close_0(", shows[2]);

        // A new run on the same save: the box stays open and shows no award again.
        string again = host.Run(Login + "click img_box_close_0\nwait 0.5\nshow\n");
        Assert.Contains("img_box_open_0 active=True", again);
        Assert.DoesNotContain("[AlterAwardWindow]", again);
        Assert.Contains("3599\t200", host.Record("player_item"));
    }

    [Fact]
    public void TestWindowStartsTheTypedLevel()
    {
        HostRun host = new HostRun();
        string[] shows = host.Run(Login + "click btn_test\nwait 1\nshow\ntext txt_test_level 3\nclick btn_test\nwait 3\nshow\n").Split("--\n");

        Assert.StartsWith("[TestWindow]", shows[0]);
        Assert.Contains("[NewLevelWindow]", shows[0]);
        Assert.Contains("txt_lv_num active=True text=\"Level 3\"", shows[1]);
        Assert.Contains("[Umeng] level start 3", host.Log);
    }

    [Fact]
    public void WindowsOpenedDirectlyDoWhatTheirButtonsSay()
    {
        HostRun host = HostRun.Seeded("player_item", "3599\t1000\n");
        // open shows a window by name without a button path. KiwiWindow's free offer adds 10
        // cookies; NotPowerWindow's offer costs 100, taking the seeded 1000 coins to 900 and the
        // cookies to 20.
        string[] shows = host.Run(Login + "open KiwiWindow\nshow\nclick btn_ok\nwait 0.5\nshow\nclick btn_img_bg\n"
            + "open NotPowerWindow\nshow\nclick btn_ok\nwait 0.5\nshow\nclick btn_img_bg\n"
            + "open MainMenuWindow\ntext txt_lv 2\nclick btn_start_game\nwait 5\nopen LoseWindow\nclick btn_continue\nwait 3\nshow\n"
            + "click btn_again\nwait 3\nshow\nopen AchievementWindow\nshow\n").Split("--\n");

        Assert.StartsWith("[KiwiWindow]", shows[0]);
        Assert.Contains("txt_buy active=True text=\"Free\"", shows[0]);
        Assert.Contains("txt_cookies_num active=True text=\"10\"", shows[1]);
        Assert.StartsWith("[NotPowerWindow]", shows[2]);
        Assert.Contains("txt_cost_num active=True text=\"100\"", shows[2]);
        Assert.Contains("txt_cookies_num active=True text=\"20\"", shows[3]);
        Assert.Contains("txt_gold_num active=True text=\"900\"", shows[3]);

        // Level 2 was started from MainMenuWindow, so continuing from LoseWindow logs StageLose
        // for level 2 and shows the again-failure layout; btn_again then opens the info window
        // over NewLevelWindow.
        Assert.StartsWith("[LoseWindow]", shows[4]);
        Assert.Contains("lay_again_failure active=True", shows[4]);
        Assert.Contains("[Umeng] level start 2", host.Log);
        Assert.Contains("[Umeng] event StageLose 2", host.Log);
        Assert.StartsWith("[Level_InfoWindow]", shows[5]);
        Assert.Contains("[NewLevelWindow]", shows[5]);
        // The line after its header is already another window's header, so this window is listed
        // with no element lines.
        Assert.StartsWith("[AchievementWindow]\n[", shows[6]);
    }

    [Fact]
    public void DailyLimitHoldsInTheQuantityDialogAndTheRowUntilANewDay()
    {
        HostRun host = HostRun.Seeded("player_item", "3597\t100\n");
        // btn_add_power opens the shop, where row 13 costs 10 a unit with a limit of 3 a day: four
        // adds stop at 3 (30) and three subs stop at 1 (10).
        string[] shows = host.Run(Login + "click btn_add_power\nwait 1\nclick btn_shop 13\nclick btn_add\nclick btn_add\nclick btn_add\nclick btn_add\nshow\n"
            + "click btn_sub\nclick btn_sub\nclick btn_sub\nshow\nclick btn_cancel\n"
            + "click btn_shop 13\nclick btn_add\nclick btn_ok\nwait 0.5\nclick btn_img_bg\n"
            + "click btn_shop 13\nclick btn_add\nclick btn_add\nshow\nclick btn_ok\nwait 0.5\nclick btn_img_bg\nshow\n").Split("--\n");

        Assert.StartsWith("[ConfirmAlterWindow]", shows[0]);
        Assert.Contains("txt_head active=True text=\"Limit: 3/day\"", shows[0]);
        Assert.Contains("txt_sub_add_num active=True text=\"3\"", shows[0]);
        Assert.Contains("txt_num active=True text=\"30\"", shows[0]);
        Assert.Contains("txt_sub_add_num active=True text=\"1\"", shows[1]);
        Assert.Contains("txt_num active=True text=\"10\"", shows[1]);

        // The first purchase took 2 units, leaving 80 diamonds; with 1 unit left for today, two
        // adds stay at 1.
        Assert.StartsWith("[ConfirmAlterWindow]", shows[2]);
        Assert.Contains("txt_sub_add_num active=True text=\"1\"", shows[2]);
        Assert.Contains("txt_diamo_num active=True text=\"80\"", shows[2]);
        Assert.Contains("txt_power_num active=True text=\"20/10\"", shows[2]);

        // The last unit takes diamonds to 70, and the row reads "Done for today!" with no button,
        // while other rows such as 24 stay clickable.
        Assert.StartsWith("[ShopWindow]", shows[3]);
        Assert.Contains("txt_diamo_num active=True text=\"70\"", shows[3]);
        Assert.Contains("txt_des active=True text=\"Done for today!\"", shows[3]);
        Assert.DoesNotContain("click: btn_shop(13)", shows[3]);
        Assert.Contains("click: btn_shop(24)", shows[3]);

        // A later line for day13 overrides the saved one with an earlier day, so the next run
        // treats today's count as fresh and offers the full 3 again.
        host.Append("ShopBuyDay", "day13\t01/01/2000\n");
        string nextDay = host.Run(Login + "click btn_add_power\nwait 1\nclick btn_shop 13\nclick btn_add\nclick btn_add\nclick btn_add\nshow\n");
        Assert.StartsWith("[ConfirmAlterWindow]", nextDay);
        Assert.Contains("txt_sub_add_num active=True text=\"3\"", nextDay);
    }

    [Fact]
    public void RefusedAndCashPurchasesGiveAndTakeNothing()
    {
        HostRun host = new HostRun();
        // Row 18 is refused for lack of diamonds, and btn_buy on that alert opens the diamond tab;
        // rows 20 and 3 are cash rows, which only log Btn_Buy Cash.
        string[] shows = host.Run(Login + "click btn_add_gold\nwait 1\nclick btn_shop 18\nclick btn_ok\nwait 0.5\nshow\n"
            + "click btn_buy\nwait 1\nshow\nclick btn_shop 20\nclick btn_shop_idx 0\nwait 1\nclick btn_shop 3\nwait 0.5\nshow\n").Split("--\n");

        Assert.StartsWith("[InsufficientAlterWindow]", shows[0]);
        Assert.Contains("txt_dec active=True text=\"Not enough diamonds!\\nGo to the shop?\"", shows[0]);
        Assert.Contains("click: btn_cancel() btn_buy()", shows[0]);

        // The diamond tab is shown: its rows are listed.
        Assert.StartsWith("[ShopWindow]", shows[1]);
        Assert.Contains("click: btn_shop(20)", shows[1]);
        Assert.DoesNotContain("click: btn_shop(18)", shows[1]);

        Assert.Contains("==>Btn_Buy Cash:20", host.Log);
        Assert.Contains("==>Btn_Buy Cash:3", host.Log);
        Assert.StartsWith("[ShopWindow]", shows[2]);
        Assert.Contains("txt_gold_num active=True text=\"0\"", shows[2]);
        Assert.Contains("txt_diamo_num active=True text=\"0\"", shows[2]);
        // The record holds exactly one line, 3597 at 0, and no purchase completion is logged, so
        // neither the refused nor the cash purchases changed any count.
        Assert.Equal("3597\t0\n", host.Record("player_item"));
        Assert.DoesNotContain("ShopBuyItemComp", host.Log);
    }
}

/// <summary>
/// Alerts no path from the start reaches: AlterWindow's "[time]" countdown (no caller passes a back
/// time), the diamond revive offer (shown only while no video can play) and the quantity dialog of
/// a row bought out today (the shop refuses it first). An idle state stands in for the game's
/// states so the application object runs the timers.
/// </summary>
[Collection("in-process")]
public class AlertRuleTests : IDisposable
{
    class Idle : IApplicationStatus
    {
    }

    GameObject app = new GameObject("app");

    /// <summary>
    /// The component is added and its fields set while the object is inactive, so its Awake and
    /// OnEnable, which the engine defers until activation, see the idle status and isAutoLan off.
    /// </summary>
    public AlertRuleTests()
    {
        app.SetActive(false);
        ApplicationManager m = app.AddComponent<ApplicationManager>();
        m.m_Status = typeof(Idle).FullName;
        m.isAutoLan = false;
        app.SetActive(true);
    }

    public void Dispose()
    {
        // Destroy takes effect at the end of a frame, so a zero-length step completes it before
        // the next test builds its own app.
        UnityEngine.Object.Destroy(app);
        EngineLoop.Step(0);
    }

    static void Frames(float seconds)
    {
        // Steps at 30 per second, with the step count rounded: 1.1 s is 33 steps, 1.5 s is 45 and
        // 2 s is 60.
        for (int i = 0; i < (int)Math.Round(seconds * 30); i++)
        {
            EngineLoop.Step(1f / 30f);
        }
    }

    [Fact]
    public void AlterWindowCountsDownAndClosesItself()
    {
        bool closed = false;
        // The countdown of 3 fills "[time]" as 00:03 at once and 00:02 after 33 steps; after 93
        // steps (3.1 s) the window is gone and the callback has run.
        AlterManager.GetInstence().Alter("Back in [time]", 0, () => closed = true, 3);
        Assert.Contains("txt_content active=True text=\"Back in 00:03\"", UIManager.Describe());
        Frames(1.1f);
        Assert.Contains("txt_content active=True text=\"Back in 00:02\"", UIManager.Describe());
        Frames(2f);
        Assert.True(closed);
        Assert.Null(UIManager.GetUI<AlterWindow>());

        // A plain alert given 2 is still open after 1.5 s and gone after 2.5 s.
        AlterManager.GetInstence().Alter("Sold out", 2f);
        Frames(1.5f);
        Assert.NotNull(UIManager.GetUI<AlterWindow>());
        Frames(1f);
        Assert.Null(UIManager.GetUI<AlterWindow>());
    }

    /// <summary>
    /// The offer has no video of its own, so it shows its buy button whether or not a video can play.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DiamondReviveOfferShowsItsPriceAndBuyButton(bool videoPlaying)
    {
        // AD.isVideoPlaying is static, so the finally block sets it back to false and closes the
        // alert before the next test.
        AD.isVideoPlaying = videoPlaying;
        try
        {
            AlterManager.GetInstence().InsufficientAlter("gameing");
            string shown = UIManager.Describe();
            Assert.StartsWith("[InsufficientAlterWindow]", shown);
            Assert.Contains("txt_dec active=True text=\"Revive and keep playing?\"", shown);
            Assert.Contains("txt_diamo active=True text=\"x20\"", shown);
            Assert.Contains("txt_buy_num active=True text=\"Continue\"", shown);
            Assert.Contains("click: btn_cancel() btn_buy()", shown);
        }
        finally
        {
            AD.isVideoPlaying = false;
            UIManager.CloseUIWindow<InsufficientAlterWindow>();
        }
    }

    [Fact]
    public void QuantityDialogHandsOnAtLeastOneWhenTodaysLimitIsUsedUp()
    {
        // A fresh save folder keeps the limit record written next apart from other tests' saves.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N")));
        // Marks 3 units of row 13 as bought today, the whole daily limit; the dialog still hands
        // on 1 after btn_add and btn_ok.
        ShopModel.SetBuyItemCountFromDay("13", 3);
        int chosen = 0;
        AlterManager.GetInstence().ConfirmAlter(string.Empty, "13", n => chosen = n);
        UIManager.HostClick("btn_add", null);
        UIManager.HostClick("btn_ok", null);
        Assert.Equal(1, chosen);
    }
}
