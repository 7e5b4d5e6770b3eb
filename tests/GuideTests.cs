/*
 * Runs the built game out of process through HostRun with the tutorial guide not yet done, and
 * checks the printed show blocks, the stderr log kept in host.Log and the saved GuideRecord.
 * Splitting the output on "--" lines gives one entry per show, in script order, so shows[i] is
 * read as the i-th show.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The tutorial guide, from the start on a new save.
/// </summary>
public class GuideTests
{
    const string Menu = "click btn_login\nwait 3\n";

    /// <summary>
    /// Keeps only the window header lines, those starting with "[", so a show becomes its window
    /// names in printed order, e.g. "[TestWindow] [NewLevelWindow]".
    /// </summary>
    static string Windows(string show)
    {
        return string.Join(" ", show.Split('\n').Where(l => l.StartsWith("[")));
    }

    [Fact]
    public void GuideLeadsThroughLevelOneOnceAndEndsAfterTheFirstKill()
    {
        HostRun host = new HostRun { GuideDone = false };
        string[] shows = host.Run(Menu + "show\nclick btn_item_00 1\nwait 1\nshow\nclick btn_go\nwait 6\n"
            + "keydown D\nwait 0.6\nkeyup D\nwait 0.5\nkeydown W\nwait 0.1\nkeyup W\nwait 0.5\nshow\n"
            + "keydown S\nwait 0.1\nkeyup S\nwait 0.5\nkeydown D\nwait 0.1\nkeyup D\nkeydown J\nwait 0.1\nkeyup J\nwait 3\nshow\n")
            .Split("--\n");
        Assert.Contains("[GuideWindow]\n  click active=False\n  mask active=True\n  finger active=True\n", shows[0]);
        Assert.Contains("[GuideWindow]\n  click active=False\n  mask active=False\n  finger active=True\n", shows[1]);
        Assert.Contains("[Level_InfoWindow]", shows[1]);
        Assert.Contains("world Role_100 cell=2,2", shows[2]);
        Assert.Contains("btn_return active=False", shows[2]);
        Assert.StartsWith("[WinWindow]", shows[3]);
        Assert.DoesNotContain("[GuideWindow]", shows[3]);
        string log = host.Log;
        // The order is read from positions in the log: step 3 must end after step 2 ends and
        // before step 4's behaviour starts; a missing line gives -1 and fails the check.
        int walked = log.IndexOf("OnEndGuide aSTEP ===== </color> 3");
        Assert.True(walked > log.IndexOf("OnEndGuide aSTEP ===== </color> 2") && walked < log.IndexOf("GuidBehave STEP ===== </color> 4"));
        Assert.Contains("OnEndGuide aSTEP ===== </color> 4", log);
        Assert.Contains("GuideEnd\ttrue", host.Record("GuideRecord"));

        // A second run on the same save folder, where the first run has recorded the guide as
        // ended, so only the menu's windows open.
        string again = host.Run(Menu + "show\n");
        Assert.Equal("[TestWindow] [NewLevelWindow]", Windows(again));
    }

    [Fact]
    public void ClickOutsideTheGuidedButtonIsSwallowed()
    {
        HostRun host = new HostRun { GuideDone = false };
        string[] shows = host.Run(Menu + "click btn_shop\nclick btn_add_gold\nwait 1\nshow\n"
            + "click btn_item_00 1\nwait 1\nclick btn_return\nclick btn_buy_00 3505\nwait 1\nshow\n").Split("--\n");
        Assert.Equal("[GuideWindow] [TestWindow] [NewLevelWindow]", Windows(shows[0]));
        Assert.Equal("[GuideWindow] [Level_InfoWindow] [TestWindow] [NewLevelWindow]", Windows(shows[1]));
    }
}
