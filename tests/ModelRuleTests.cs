/*
 * Calls the game's own code directly, in the shared in-process collection, to check language
 * selection, the shop lookup by item id, and loading with nothing to load.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of the game's own code that login, the menu and level info rest on, run in this
/// process.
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
        // With isAutoLan on, the system UI culture zh-CN selects simplified Chinese.
        CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");

        ApplicationManager.Instance.isAutoLan = true;
        Assert.Equal("饼干不足！\\n现在获取饼干？", CfgData.GetLanString(7));

        // With isAutoLan off, the set Lan selects traditional Chinese even though zh-CN is still
        // the current culture.
        ApplicationManager.Instance.isAutoLan = false;
        ApplicationManager.Instance.Lan = SystemLanguage.ChineseTraditional;
        Assert.Equal("餅乾不足！\\n現在獲取餅乾？", CfgData.GetLanString(7));

        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        ApplicationManager.Instance.isAutoLan = true;
        // Back on automatic under en-US, the same entry comes out in English, and the key works as
        // the string "7" as well as the int 7.
        Assert.Equal("Not enough cookies!\\nGet more cookies now?", CfgData.GetLanString("7"));
    }

    [Fact]
    public void ShopRowOfAnItemIsItsOwnOrNone()
    {
        Assert.Equal("30", PlayerModel.GetInstence().UseItemIDGetShopItem("3501").GetString("id"));
        // Item 3600 has no shop row, so the lookup returns null.
        Assert.Null(PlayerModel.GetInstence().UseItemIDGetShopItem("3600"));
    }

    [Fact]
    public void LoadingWithNothingToLoadEndsAtOnce()
    {
        bool done = false;
        // With a null list to load, the callback runs before ShowLoading returns and no
        // LoadingWindow is left open.
        LoadManager.GetInstance().ShowLoading(null, () => done = true);
        Assert.True(done);
        Assert.Null(UIManager.GetUI<LoadingWindow>());
    }
}
