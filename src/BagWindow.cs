using System.Collections.Generic;

/// <summary>
/// Storage: the owned items in rows of 12 and the current hero's six attribute upgrades, paid in
/// cookies (item 3596).
/// </summary>
public class BagWindow : UIWindowBase
{
    public static Dictionary<string, int> items = new Dictionary<string, int>();

    // Attribute order on screen, and the GrowUpData column holding each one's cookie cost.
    static readonly PlayerModel.PlayerGrowUp[] attrs =
    {
        PlayerModel.PlayerGrowUp.BLOOD,
        PlayerModel.PlayerGrowUp.POWER,
        PlayerModel.PlayerGrowUp.SPEED,
        PlayerModel.PlayerGrowUp.GAIN_SCORE,
        PlayerModel.PlayerGrowUp.GAIN_GOLD,
        PlayerModel.PlayerGrowUp.SKILL_CD
    };
    static readonly string[] cost_columns = { "blood", "power", "speed", "gain", "gaincoin", "cd" };

    ShopBar shopbar;

    public override void OnClose()
    {
        GlobalEvent.RemoveEvent(MainMenuStatus.Event4UI.bagclick, ItemClick);
        GlobalEvent.RemoveEvent(PlayerModel.ModelEvents.propertychange, UpdateAll);
        shopbar.Close();
        shopbar = null;
    }

    public override void OnOpen()
    {
        shopbar = CreateItem("lay_top", "lay_top") as ShopBar;
        shopbar.Init();
        AddOnClickListener("btn_return", Return);
        for (int i = 0; i < attrs.Length; i++)
        {
            AddOnClickListener("btn_up_0" + i, Btn_up, i.ToString());
        }
        GlobalEvent.AddEvent(MainMenuStatus.Event4UI.bagclick, ItemClick);
        // Cookies from the KiwiWindow offer or an upgrade change both the list and the costs shown.
        GlobalEvent.AddEvent(PlayerModel.ModelEvents.propertychange, UpdateAll);

        SetText("txt_title", CfgData.GetLanString("Bag_13"));
        SingleData role = PlayerModel.GetInstence().RoelData().GetLineFromKey(PlayerModel.GetInstence().hero.cfgid);
        SetText("txt_hero_name", CfgData.GetLanString(role.GetString("language_name")));
        UGUITool.set_icon(GetImage("img_hero_icon"), role.GetString("icon"));
        UpdateAll();
    }

    void UpdateAll(params object[] args)
    {
        UpdateItems();
        UpdateAttrs();
    }

    /// <summary>
    /// One list row per 12 owned items; each Bag_item row reads its cells from items.
    /// </summary>
    void UpdateItems()
    {
        items = PlayerModel.GetInstence().GetItems((id, num) => num > 0);
        List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
        for (int i = 0; i < items.Count; i += 12)
        {
            rows.Add(new Dictionary<string, object>());
        }
        ReusingScrollRect list = GetGameObject("rsr_bag").GetComponent<ReusingScrollRect>();
        list.m_ItemName = "Bag_item";
        list.SetData(rows);
    }

    void UpdateAttrs()
    {
        PlayerModel pm = PlayerModel.GetInstence();
        string id = pm.hero.cfgid;
        for (int i = 0; i < attrs.Length; i++)
        {
            int lv = pm.GetGrowUp_LV(attrs[i], id);
            // Score and coin gains are rates, the others plain amounts.
            string format = attrs[i] == PlayerModel.PlayerGrowUp.GAIN_SCORE || attrs[i] == PlayerModel.PlayerGrowUp.GAIN_GOLD ? "P0" : "0.##";
            SetText("txt_lv_0" + i, lv.ToString());
            SetText("txt_now_0" + i, pm.GetGrowUp_ATTR(attrs[i], id).ToString(format));
            SetText("txt_next_0" + i, pm.GetGrowUp_ATTR_NEXT(attrs[i], id).ToString(format));
            // The last GrowUpData row only marks the top: PlayerModel.try_attrup reads the row after
            // the level, so a level can be bought only while the row after it exists too.
            SingleData next = pm.GrowUpData().GetLineFromKey(lv + 2) != null ? pm.GrowUpData().GetLineFromKey(lv + 1) : null;
            SetActive("btn_up_0" + i, next != null);
            SetText("txt_cost_0" + i, next != null ? next.GetString(cost_columns[i]) : string.Empty);
        }
    }

    void ItemClick(params object[] args)
    {
        SingleData sd = PlayerModel.GetInstence().ItemData().GetLineFromKey(args[0].ToString());
        UGUITool.set_icon(GetImage("img_item_icon"), sd.GetString("icon"));
        SetText("txt_item_name", CfgData.GetLanString(sd.GetString("language_name")));
        SetText("txt_item_des", CfgData.GetLanString(sd.GetString("language_des")).Replace("\\n", "\n"));
    }

    /// <summary>
    /// Pays the next level's cookies and raises the attribute; too few cookies opens the cookie
    /// offer instead.
    /// </summary>
    void Btn_up(InputUIOnClickEvent e)
    {
        PlayerModel pm = PlayerModel.GetInstence();
        PlayerModel.PlayerGrowUp attr = attrs[int.Parse(e.m_pram)];
        string id = pm.hero.cfgid;
        int cost = pm.GrowUpData().GetLineFromKey(pm.GetGrowUp_LV(attr, id) + 1).GetInt(cost_columns[int.Parse(e.m_pram)]);
        if (!pm.CheckItem("3596", cost))
        {
            AlterManager.GetInstence().KiwiAlter();
            return;
        }
        pm.PlayerGrowUpLV(attr, id);
        pm.SetItem("3596", -cost);
        GlobalEvent.DispatchEvent(PlayerModel.ModelEvents.levelup);
    }

    void Return(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.GetStatus<MainMenuStatus>().CloseBagWindow();
    }
}
