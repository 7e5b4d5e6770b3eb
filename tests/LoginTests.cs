/*
 * Takes a new save from the login window to the main menu through HostRun. It checks the menu's
 * starting values and the startup analytics and sound entries in the log. It also checks that,
 * once a MID is stored in CustonInfo, a second run on the same host goes straight to the menu
 * without clicking btn_login.
 */
using Xunit;

/// <summary>
/// Log in and reach the main menu, from the start on a new save.
/// </summary>
public class LoginTests
{
    [Fact]
    public void LoginThenMenuThenRestartLogsInWithTheStoredMid()
    {
        HostRun host = new HostRun();
        string output = host.Run("show\nclick btn_login\nwait 3\nshow\nclick btn_news\n");
        // The first snapshot is taken before any click, so it shows the login screen.
        string login = output.Split("--\n")[0];
        Assert.Contains("[LoginWindow]", login);
        Assert.Contains("txt_version active=True text=\"版本:", login);
        Assert.Contains("lay_btn active=True", login);

        string menu = HostRun.LastShow(output);
        Assert.DoesNotContain("[LoginWindow]", menu);
        Assert.DoesNotContain("[LoadingWindow]", menu);
        Assert.Contains("[NewLevelWindow]", menu);
        Assert.Contains("[TestWindow]", menu);
        // A new save starts with full 10/10 stamina and no gold, and only the first level is
        // unlocked.
        Assert.Contains("txt_power_num active=True text=\"10/10\"", menu);
        Assert.Contains("txt_gold_num active=True text=\"0\"", menu);
        Assert.Contains("txt_lv_num_01 active=True text=\"10\"", menu);
        Assert.Contains("img_lock_00 active=False", menu);
        Assert.Contains("img_lock_01 active=True", menu);
        Assert.Contains("img_star_00_00 active=False", menu);
        Assert.Contains("txt_storage_num active=True text=\"Storage\"", menu);
        Assert.Contains("[Umeng] event deviceinfo", host.Log);
        Assert.Contains("[Audio] sound Snd_0003", host.Log);

        Assert.Contains("MID\t", host.Record("CustonInfo"));
        // The second run never clicks btn_login, so reaching NewLevelWindow depends on the stored
        // MID.
        string again = host.Run("wait 3\nshow\n");
        Assert.DoesNotContain("[LoginWindow]", again);
        Assert.Contains("[NewLevelWindow]", again);
    }
}
