/*
 * Shows the level map as horizontally scrolling pages of eight levels each. OnOpen builds the shop
 * bar and one NewLevel_item per page, subscribes handlers to global events, scrolls to the next
 * playable level and refreshes the red-dot effects. OnClose removes the same handlers, pages and
 * shop bar. Level buttons inside the pages raise the levelclick event, which Btn_lv checks against
 * progress before opening the level info window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewLevelWindow : UIWindowBase
{
    #region 初始化
    List<NewLevel_item> all_items;
    /// <summary>
    /// Levels per page; it must match the eight button slots in NewLevel_item.
    /// </summary>
    int pagenum = 8;
    /// <summary>
    /// Running total of page widths, increased by each page created in OnOpen.
    /// </summary>
    float pagewidth = 1f;
    UnityEngine.UI.ScrollRect sr;
    #endregion


    ShopBar shopbar;
    /// <summary>
    /// Set in OnOpen and cleared in OnClose; UpdateRedPoint returns while it is false, so late
    /// events do nothing.
    /// </summary>
    bool isopen = false;
    public override void OnClose()
    {
        isopen = false;
        // Each removal matches a subscription in OnOpen, so a closed window no longer reacts to
        // these events.
        GlobalEvent.RemoveEvent(MainMenuStatus.Event4UI.levelclick, Btn_lv);
        GlobalEvent.RemoveEvent(MainMenuStatus.Event4UI.videoclick, Btn_video);
        GlobalEvent.RemoveEvent(PlayerModel.ModelEvents.Sign, UpdateRedPoint);
        GlobalEvent.RemoveEvent(PlayerModel.ModelEvents.levelup, UpdateRedPoint);
        GlobalEvent.RemoveEvent(EnumEvents.AD.ADComplete, UpdateRedPoint);
        GlobalEvent.RemoveEvent(EnumEvents.GAME.stage_clear_up, AdButtonCheck);

        CleanItem();
        shopbar.Close();
        shopbar = null;
    }
    private void Update()
    {
    }
    public override void OnOpen()
    {
        isopen = true;
        this.shopbar = this.CreateItem("lay_top", "lay_top") as ShopBar;
        shopbar.Init();
        InitLanguage();
        GlobalEvent.AddEvent(MainMenuStatus.Event4UI.levelclick, Btn_lv);
        GlobalEvent.AddEvent(MainMenuStatus.Event4UI.videoclick, Btn_video);
        GlobalEvent.AddEvent(PlayerModel.ModelEvents.Sign, UpdateRedPoint);
        GlobalEvent.AddEvent(PlayerModel.ModelEvents.levelup, UpdateRedPoint);
        GlobalEvent.AddEvent(EnumEvents.AD.ADComplete, UpdateRedPoint);
        GlobalEvent.AddEvent(EnumEvents.GAME.stage_clear_up, AdButtonCheck);

        AdButtonCheck();


        AddOnClickListener("btn_storage", Btn_storage);
        AddOnClickListener("btn_shop", Btn_shop);
        AddOnClickListener("btn_news", Btn_news);
        AddOnClickListener("btn_ad", Btn_ad);
        AddOnClickListener("btn_mail", Btn_Task);

        int all = LevelInfo.GetAllMapNum("allNormalMapInfo");
        // The page count rounds up: 20 levels give ceil(20 / 8) = 3 pages.
        int allpage = Mathf.CeilToInt((float)all / (float)pagenum);

        int clearnum = PlayerModel.GetInstence().GetClearStage();
        int mx = Mathf.Min(clearnum, all);
        int cidx = (mx - 1) % pagenum;

        sr = GetScrollRect("rsr_rect");

        all_items = new List<NewLevel_item>();

        string prefab_name = string.Empty;
        for (int i = 0; i != allpage; ++i)
        {
            // Pages 0 to 6 each have their own prefab, NewLevel_item_00 to _06; every page from 7
            // on reuses NewLevel_item_07.
            if (i > 6)
            {
                prefab_name = "NewLevel_item_07";
            }
            else
            {
                prefab_name = string.Format("NewLevel_item_0{0}", i);
            }
            NewLevel_item item = this.CreateItem(prefab_name, "rsr_content") as NewLevel_item;
            item.transform.localPosition = Vector3.zero;
            // SetContent fills the page's eight slots and records its size, which GetLvPos later
            // sums.
            item.Init(i);
            item.SetContent(i);
            all_items.Add(item);

            pagewidth += item.Size.x;

        }

        // Runs only after every page exists, because the scroll offset sums page sizes from
        // all_items.
        Set_ScrollTo();

        UpdateRedPoint();
        // The guide starts only when the openguide row's valBool is true.
        if (PlayerModel.GetInstence().SetData().GetLineFromKey("openguide").GetBool("valBool"))
        {
            //new guide =============
            GuideSyetem.Instance.Start();
        }

        AD.PlayInterstitial(402, EnumEvents.AD.I_ChooseLevel);
    }

    void AdButtonCheck(params object[] args)
    {
    }

    void InitLanguage()
    {
        UGUITool.set_icon(GetImage("btn_shop"), "UI_Shop");
        UGUITool.set_icon(GetImage("btn_storage"), "UI_Storage");
        UGUITool.set_icon(GetImage("sine_icon"), "UI_Sign");
        UGUITool.set_icon(GetImage("img_ad"), "UI_Sign");
        SetText("txt_ad_num", CfgData.GetLanString("13"));
    }

    public GameObject GetLvItem(int lv)
    {
        GameObject item = null;
        // Level numbers are 1-based: level 10 gives page 1, slot 1, which is btn_item_01 on the
        // second page.
        int page = (lv - 1) / pagenum;
        int idx = (lv - 1) % pagenum;
        var newlevel = all_items[page];

        item = newlevel.GetGameObject("btn_item_0" + idx);
        return item;
    }

    #region 【事件】



    void UpdateRedPoint(params object[] args)
    {
        if (!isopen) return;

        bool attrup = PlayerModel.GetInstence().try_attrup();
        SetActive("EFX_ui_storage", attrup);
        SetText("txt_storage_num", CfgData.GetLanString("Bag_13"));
        // The shop effect lights when either of the two ad ids can play. The sign effects show
        // when signing is available, and img_ad shows in their place otherwise.
        bool shop = AD.GetInstence().ADCanPlay(555) || AD.GetInstence().ADCanPlay(222);
        SetActive("EFX_ui_shop", shop);
        SetText("txt_shop_num", CfgData.GetLanString("Fight_11"));
        bool can_sign = AD.GetInstence().ADCanSign();
        SetActive("EFX_ui_sign", can_sign);
        SetActive("EFX_ui_award", can_sign);
        SetActive("img_ad", !can_sign);
        SetText("txt_ad_num", CfgData.GetLanString("13"));
    }

    //每日任务
    void Btn_Task(InputUIOnClickEvent inputEvent)
    {
        UIManager.OpenUIWindow<TaskWindow>();
    }

    void Btn_news(InputUIOnClickEvent inputEvent)
    {
    }

    /// <summary>
    /// 看广告
    /// </summary>
    /// <param name="inputEvent"></param>
    void Btn_ad(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenAdWindow();
    }

    /// <summary>
    /// 进入商城
    /// </summary>
    /// <param name="inputEvent"></param>
    void Btn_shop(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenShopWindow();
    }

    /// <summary>
    /// 进入仓库
    /// </summary>
    /// <param name="inputEvent"></param>
    void Btn_storage(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenBagWindow();

    }

    private void Btn_video(params object[] args)
    {
        if (AD.GetInstence().ADCanSign_BORAD())
        {
            AD.GetInstence().ADPLAY_BROAD();
        }
    }

    float locktime;
    //点击关卡的回调
    void Btn_lv(params object[] args)
    {
        // Clicks within 0.5s of the last accepted one are ignored.
        if (Time.time - locktime < 0.5f) return;
        locktime = Time.time;
        // args[0] is the level number string sent by NewLevel_item's buttons.
        int idx = int.Parse(args[0].ToString());
        int clearnum = PlayerModel.GetInstence().GetClearStage();
        int max = LevelInfo.GetAllMapNum("allNormalMapInfo");      
        // The highest selectable level is one past the cleared count, capped at the total. With 5
        // of 40 cleared, levels 1 to 6 open the info window and level 7 is ignored.
        int okidx = clearnum + 1;
        if (okidx >= max)
        {
            okidx = max;
        }
        if (idx > okidx) return;
        GameingStatus.curr_lv = idx;
        ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenLevelInfoWindow();
    }

    #endregion

    #region 【验证功能方法】

    /// <summary>
    /// 获得位置
    /// </summary>
    /// <param name="page"></param>
    /// <param name="idx"></param>
    /// <returns></returns>
    Vector2 GetLvPos(int page , int idx=-1)
    {
        Vector2 v = Vector2.zero;
        // The offset is the summed size of all earlier pages plus the button's anchored position
        // within its page; the first five slots of page 0 keep just the zero start.
        for (int i = 0; i != page; ++i)
        {
            v += all_items[i].Size;
        }

        if(idx!=-1)
        {
            if (page == 0 && idx < 5)
            {
                //do nothing
            }
            else
            {
                var nlitem = all_items[page];
                v += nlitem.all_item_pos[idx];
            }
        }
        return v;
    }
    /// <summary>
    /// 开始滚动到点击的位置(0,0,0)
    /// </summary>
    /// <param name="lv"></param>
    void Set_ScrollTo(int lv = -1)
    {
        int clearnum = PlayerModel.GetInstence().GetClearStage();
        int all = LevelInfo.GetAllMapNum("allNormalMapInfo");
        int okidx = clearnum + 1;
        if (okidx >= all)
        {
            okidx = all;
        }
        // Without an argument, the target is the next playable level, capped at the last map.
        lv = lv == -1 ? okidx : lv;
        lv = Mathf.Min(all, lv);
        int page = (lv-1) / pagenum;
        int idx = (lv-1) % pagenum;
        // Levels 1 to 5 leave the content unscrolled.
        if (lv <= 5) return;
        
        Vector2 pos = GetLvPos(page,idx);
        // The content moves left by the button offset so the level comes into view, and a negative
        // offset becomes 0. For example, level 12 is page 1, slot 3, so its offset is page 0's
        // width plus slot 3's position.
        pos.x = pos.x < 0 ? 0 : -pos.x;
        SetPosition("rsr_content", pos.x, 0,0);
    }

    #endregion
}
