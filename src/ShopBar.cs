/*
 * Top bar that shows gold, diamonds, power and cookies and opens the shop on a chosen tab. Init
 * subscribes to three global events and Close removes the same handlers, so every Init needs a
 * matching Close. The end of Init fills the values at once, and the events keep them current after
 * that.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopBar:UIBase
{
    /// <summary>
    /// When set, the four add buttons do nothing.
    /// </summary>
    public bool clicklock;
    /// <summary>
    /// Read only in Init, so set it first; it decides whether the add buttons are bound and their
    /// plus labels shown.
    /// </summary>
    public bool showshopaddbtn = true;

	public void Close()
	{
        GlobalEvent.RemoveEvent(PlayerModel.ModelEvents.propertychange, UpdateProperty);
		GlobalEvent.RemoveEvent(EnumEvents.AD.ADComplete, UpdateAD);
        GlobalEvent.RemoveEvent(EnumEvents.ATTR.health_timer, UpdateHealthTimer);
	}

	public void Init()
	{        
        GlobalEvent.AddEvent(PlayerModel.ModelEvents.propertychange, UpdateProperty);
        GlobalEvent.AddEvent(EnumEvents.AD.ADComplete, UpdateAD);
        GlobalEvent.AddEvent(EnumEvents.ATTR.health_timer, UpdateHealthTimer);

		// Clears UI listeners from an earlier Init before the add buttons are bound again.
		RemoveAllListener();

		SetAnchoredPostion("lay_top", 0, 0);
		SetSizeDelta(0, 100);

		SetActive("img_power_red_point", false);
		SetActive("img_diamo_red_point", false);

		if (showshopaddbtn)
        {
            AddOnClickListener("btn_add_gold", Btn_add_gold);
            AddOnClickListener("btn_add_diamo", Btn_add_diamo);
            AddOnClickListener("btn_add_power", Btn_add_power);
            AddOnClickListener("btn_add_cookies", Btn_add_cookies);
        }		

		// Hidden here, but UpdateProperty below shows it again whenever power is below the
		// maximum.
		SetActive("lay_power_time", false);

		SetActive("txt_gold_+", showshopaddbtn);
		SetActive("txt_diamo_+", showshopaddbtn);
		SetActive("txt_power_+", showshopaddbtn);
		SetActive("txt_cookies_+", showshopaddbtn);

        UpdateProperty();
		UpdateAD();
	}

	/// <summary>
	/// 广播免费领取红点
	/// </summary>
	private void UpdateAD(params object[] args)
	{		
        SetActive("img_power_red_point", AD.GetInstence().ADCanPlay(555));
		SetActive("img_diamo_red_point", AD.GetInstence().ADCanPlay(222));
	}

	private void UpdateHealthTimer(params object[] args)
    {
        // args[0] must be a boxed int of seconds. Integer division runs before the float store, so
        // 125 gives min 2, sec 5 and the text 02:05.
        int time =(int)args[0];
        SetActive("lay_power_time", time > 0);        
        float min = time / 60;
        
        float sec = time % 60;
        SetText("txt_power_time", string.Format("{0:00}:{1:00}", min, sec));
    }

	/// <summary>
	/// Redraws all four counters from PlayerModel. Power shows as current/max, for example 3/5, and
	/// its timer row shows only while current is below max.
	/// </summary>
	private void UpdateProperty(params object[] o)
	{
        //计算金币
        SetText("txt_gold_num", PlayerModel.GetInstence().GetGold().ToString());
		//计算钻石
		SetText("txt_diamo_num", PlayerModel.GetInstence().GetDiamond().ToString());
        //处理精力计时器
        SetActive("lay_power_time", PlayerModel.GetInstence().GetHealthPower() < PlayerModel.GetInstence().hero.maxhealthpower);
        SetText("txt_power_num", PlayerModel.GetInstence().GetHealthPower().ToString() + "/" + PlayerModel.GetInstence().hero.maxhealthpower.ToString());
        //处理饼干
        SetText("txt_cookies_num", PlayerModel.GetInstence().GetCookies().ToString());
	}

	void Btn_add_gold(InputUIOnClickEvent inputEvent)
	{
        if (clicklock)
            return;

        // Each add button sets the shop's default tab before opening it, so the shop opens on the
        // matching tab.
        ShopWindow.defindx = (int)ShopWindow.shopindex.Gold;
		ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenShopWindow();
	}

	void Btn_add_diamo(InputUIOnClickEvent inputEvent)
	{
        if (clicklock)
            return;

        ShopWindow.defindx = (int)ShopWindow.shopindex.Present;
		ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenShopWindow();
	}

	void Btn_add_power(InputUIOnClickEvent inputEvent)
	{
        if (clicklock)
            return;

        ShopWindow.defindx = (int)ShopWindow.shopindex.Power;
		ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenShopWindow();
	}

    void Btn_add_cookies(InputUIOnClickEvent inputEvent)
	{
        if (clicklock)
            return;

        ShopWindow.defindx = (int)ShopWindow.shopindex.Cookie;
		ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenShopWindow();
	}

}
