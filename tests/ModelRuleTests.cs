using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of the first commit's own code that login and the menu rest on, run in this process.
/// </summary>
[Collection("in-process")]
public class ModelRuleTests
{
    [Fact]
    public void LanguageFollowsTheSystemOnlyWhenAuto()
    {
        GameObject go = new GameObject("lan");
        go.SetActive(false);
        ApplicationManager.Instance = go.AddComponent<ApplicationManager>();
        CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");

        ApplicationManager.Instance.isAutoLan = true;
        Assert.Equal("饼干不足！\\n现在获取饼干？", CfgData.GetLanString(7));

        ApplicationManager.Instance.isAutoLan = false;
        ApplicationManager.Instance.Lan = SystemLanguage.ChineseTraditional;
        Assert.Equal("餅乾不足！\\n現在獲取餅乾？", CfgData.GetLanString(7));

        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        ApplicationManager.Instance.isAutoLan = true;
        Assert.Equal("Not enough cookies!\\nGet more cookies now?", CfgData.GetLanString("7"));
    }

    [Fact]
    public void NewSaveStartsWithFullStaminaAndNothingElse()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N")));
        PlayerModel model = PlayerModel.GetInstence();
        model.InitPlayerModel();
        model.InitTask();

        Assert.Equal(10, model.GetHealthPower());
        Assert.Equal(-1, model.hero.heal_rev_time);
        Assert.Equal(0, model.GetDiamond());
        Assert.Equal(0, model.GetGold());
        Assert.Equal(0, model.GetClearStage());
        Assert.Equal(0, model.GetStart(1));
        Assert.Equal("100", model.hero.cfgid);
        Assert.Equal(1, model.LoadInfo("unlock_100"));
        Assert.Equal("0", model.LoadInfoString("MID"));
        Assert.True(PlayerModel.GetMusic());
        Assert.Equal(1, model.TaskCompList[TaskType.LOGIN]);
        Assert.Equal(0, model.TaskCompList[TaskType.USE_PROP]);
    }
}
