/*
 * Shop screen that turns the comma-separated page field of shop row "0" into tab buttons and fills
 * a grid with the shop rows of the chosen tab. ShowIdex rebuilds the cells and records them in
 * shop_cells. UpdateItem then rewrites each cell's limit badge, owned state, price and click
 * handler. CheckTime keeps a Timer calling UpdateItem while any ad-paid cell is blocked by a time
 * restriction. Purchases go from Btn_shop into PlayerModel.Buy, ad rewards arrive through the
 * V_ShopAD event in ShopAD, and the Shop.RefShop event they raise reruns UpdateItem and CheckTime;
 * OnOpen registers these events and builds the tabs before selecting one, and OnClose undoes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop screen: one tab button per entry in the "page" field of shop row "0"; item cells for the
/// chosen tab live in shop_cells, keyed by shop id.
/// </summary>
public class ShopWindow : UIWindowBase
{
    public enum shopindex
    {
        Cookie = 1,
        Power = 2,
        Gold = 3,
        Present = 4,
    }
    private List<UIBase> tab_btns;
    /// <summary>
    /// Dictionary.Add throws if two shown rows share an id. RemoveItem replaces this dictionary on
    /// every rebuild.
    /// </summary>
    private Dictionary<string, UIBase> shop_cells = new Dictionary<string, UIBase>();
    /// <summary>
    /// Index of the tab on display. -1 means none, so the first ShowIdex after opening never takes
    /// its early return.
    /// </summary>
    public int curridx = -1;
    /// <summary>
    /// Name passed to Timer.AddTimer for the refresh timer.
    /// </summary>
    private String _timestr = "ShopWindow";
    /// <summary>
    /// Non-null only while CheckTime has found a time-blocked ad cell. CheckTime and OnClose
    /// destroy it.
    /// </summary>
    TimerEvent clocktime;
    /// <summary>
    /// Static so other code can pick the starting tab before the window opens. OnOpen uses it when
    /// it is not -1, and OnClose resets it.
    /// </summary>
    public static int defindx = -1;

    private GridLayoutGroup gl;
    private ScrollRect sr;

    ShopBar shopbar;

    /// <summary>
    /// Corner label texts for the big-cell tab, written by ShowShopBox. As fields they keep their
    /// last values across cells and rebuilds.
    /// </summary>
    string itemtxt1 = string.Empty;
    string itemtxt2 = string.Empty;
    string itemtxt3 = string.Empty;

    public ShopWindow()
    {
    }

    public override void OnClose()
    {
        if(clocktime!=null)
        {
            Timer.DestroyTimer(clocktime);
            clocktime = null;
        }

        GlobalEvent.DispatchEvent(GameingStatus.GameEvent.Lose);
        GlobalEvent.RemoveEvent(EnumEvents.AD.V_ShopAD, ShopAD);
        GlobalEvent.RemoveEvent(EnumEvents.AD.ADComplete, UpdateAD);
        GlobalEvent.RemoveEvent(EnumEvents.Shop.RefShop, UpdateItem);
        GlobalEvent.RemoveEvent(EnumEvents.Shop.RefShop, ShowTimer);

        // Resetting both indices makes the next open start on tab 0 unless defindx is set again,
        // and lets ShowIdex run for that tab.
        defindx = -1;
        curridx = -1;
        RemoveAllListener();
        CleanItem();
        tab_btns = null;

        // Restores the ShopBar add button that OnOpen hid, before the bar is closed.
        shopbar.showshopaddbtn = true;
        shopbar.Close();
        shopbar = null;
    }

    public override void OnOpen()
    {
        // RefShop has two handlers, UpdateItem and ShowTimer, so one dispatch refreshes the cells
        // and re-evaluates the timer.
        GlobalEvent.AddEvent(EnumEvents.AD.V_ShopAD, ShopAD);
        GlobalEvent.AddEvent(EnumEvents.AD.ADComplete, UpdateAD);
        GlobalEvent.AddEvent(EnumEvents.Shop.RefShop, UpdateItem);
        GlobalEvent.AddEvent(EnumEvents.Shop.RefShop, ShowTimer);

        // The top bar is created with its add button hidden while the shop is open.
        shopbar = CreateItem("lay_top", "lay_top") as ShopBar;
        shopbar.showshopaddbtn = false;
        shopbar.Init();

        Game.GetInstence().UIAnimMain(gameObject);

        AddOnClickListener("btn_return", Btn_return);
        // gl and sr must be set before ShowIdex, which rewrites the grid layout and the scroll
        // position.
        gl = GetGameObject("content").GetComponent<GridLayoutGroup>();
        sr = GetScrollRect("sr_msk");

        var sd = PlayerModel.GetInstence().ShopData().GetLineFromKey("0");
        // Each comma-separated entry yields one tab. For example, a page value with three entries
        // gives tabs 0, 1 and 2, labelled Shop_1 to Shop_3.
        var pages = sd.GetString("page").Split(',');
        tab_btns = new List<UIBase>();
        for (int i = 0; i < pages.Length; i++)
        {
            var dd = CreateItem("btn_shop_idx", "lay_ani_btns");
            dd.SetPosition("btn_shop_idx", 0, 0, 0, true);
            dd.SetScale("btn_shop_idx", 1, 1, 1);
            dd.RemoveAllListener();
            // The tab index travels as a string parameter, and Btn_indx parses it back.
            dd.AddOnClickListener("btn_shop_idx", this.Btn_indx, i.ToString());
            dd.SetText("txt_idx", CfgData.GetLanString("Shop_" + (i + 1)));
            dd.name = i.ToString();

            // Animation timing grows by 0.1 per tab and the start offset by 60 units upward, so
            // the tabs appear one after another.
            var order = i + 1;
            dd.GetGameObject("lay_ani").UguiAlpha(0f, 1, 0.1f * order, 0, InterpType.Default, true);
            dd.GetGameObject("lay_ani").UguiMove(Vector3.up * 60f * order, Vector3.zero, 0.1f * order, 0, InterpType.Default);

            tab_btns.Add(dd);
        }

        // Runs only after tab_btns is filled, because ShowIdex indexes it to mark the selected
        // tab.
        if(defindx!=-1)
        {
            ShowIdex(defindx);
        }
        else
        {
            ShowIdex(0);
        }

        UpdateAD();
        Debug.Log("===PlayIntertitial>" + 406);
        AD.PlayInterstitial(406, EnumEvents.AD.I_Shop);
    }

    void ShowTimer(params object[] args)
    {
        CheckTime();
    }

    void UpdateAD(params object[] args)
    {
    }

    void RefShop(params object[] args)
    {
        ShowIdex(curridx, true);
    }

    void Btn_return(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.GetStatus<MainMenuStatus>().CloseShopWindow();
    }

    void Btn_indx(InputUIOnClickEvent e)
    {
        // The parameter is the index bound in OnOpen. int.Parse throws on text that is not a
        // number.
        int idx = int.Parse(e.m_pram);
        ShowIdex(idx);
    }
    /// <summary>
    /// Destroys every cell, then starts a new dictionary rather than clearing the old one.
    /// </summary>
    void RemoveItem()
    {
        foreach (var kv in shop_cells)
        {
            DestroyItem(kv.Value);
        }
        shop_cells = new Dictionary<string, UIBase>();
    }

    /// <summary>
    /// Rebuilds the item grid for one tab. Reselecting the current tab does nothing unless
    /// forceupdate is true; a forced rebuild skips the entry animation.
    /// </summary>
    void ShowIdex(int idx=0, bool forceupdate=false)
    {
        if(curridx==idx && forceupdate==false)
        {
            return;
        }

        curridx = idx;
        // Scrolls back to the top: in a ScrollRect, a normalized y of 1 is the top edge.
        sr.normalizedPosition = Vector3.up;

        RemoveItem();
        // Tab 0 uses large cells, tab 1 medium cells with negative horizontal spacing, and every
        // other tab shares small-cell settings. The cell prefab choice below follows the same
        // split.
        if(idx==0)
        {
            gl.padding = new RectOffset(0, 0, -120, 100);
            gl.cellSize = new Vector3(511f, 680f);
            gl.spacing = new Vector2(1f, 100f);
        }
        else if(idx==1)
        {
            gl.padding = new RectOffset(45, 0, -56, 100);
            gl.cellSize = new Vector3(406f, 448f);
            gl.spacing = new Vector2(-11f, 29f);
        }
        else
        {
            gl.padding = new RectOffset(0, 0, 0, 100);
            gl.cellSize = new Vector3(511f, 370f);
            gl.spacing = new Vector2(1f, 100f);
        }

        // Highlights only the tab whose position equals idx.
        for(int i=0; i<tab_btns.Count; i++)
        {
            tab_btns[i].SetActive("img_btn_idx_down", idx == i);
        }

        // Keeps the shop rows whose page value equals idx, then sorts them by ascending integer
        // id. For example, ids 7, 2 and 5 become 2, 5, 7.
        var xpage = PlayerModel.GetInstence().GetShopFilter((int page) =>   // idx
        {
            return page==idx;
        }, "page");

        xpage.Sort((SingleData a, SingleData b) =>
        {
            var xa = a.GetInt("id");
            var xb = b.GetInt("id");

            if(xa > xb)
            {
                return 1;
            }
            else if(xa== xb)
            {
                return 0;
            }

            return -1;
        });

        for (int j=0; j< xpage.Count; j++)
        {
            var ser = xpage[j];
            // ssd is the item sold and sspay the item used as currency. Both are looked up in item
            // data through the row's item_id and pay fields.
            var ssd = PlayerModel.GetInstence().ItemData().GetLineFromKey(ser.GetString("item_id"));
            var sspay = PlayerModel.GetInstence().ItemData().GetLineFromKey(ser.GetString("pay"));

            // Prefab choice: tab 0 uses big, tab 1 uses pops, and other tabs use sm. The idx == 1
            // check runs last, so it overrides the idx != 0 one.
            string cell_prefab = "item_shop_big";
            if (idx != 0)
            {
                cell_prefab = "item_shop_sm";
            }
            if (idx == 1)
            {
                cell_prefab = "item_shop_pops";
            }
            var dd = CreateItem(cell_prefab, "content");
            dd.SetPosition(cell_prefab, 0, 0, 0, true);
            dd.SetScale(cell_prefab, 1, 1, 1);
            dd.RemoveAllListener();
            if (idx == 0)
            {
                dd.SetText("txt_title", CfgData.GetLanString(ssd.GetString("language_name")));

                dd.GetImage("img_shop_icon").set_icon(ssd.GetString("icon"));

                ShowShopBox(ssd, dd);
            }
            else
            {
                dd.SetText("txt_own_num", "X" + ser.GetInt("item_num"));

                dd.GetImage("img_shop_icon").set_icon(ssd.GetString("icon"));
            }

            // Tabs from index 2 on pick a background according to whether the row's ad field is
            // something other than "0".
            if (idx > 1)
            {
                var is_ad = ser.GetString("ad")!="0";

                string bg_icon = is_ad ? "UI_shop_di07" : "UI_shop_di05";
                dd.GetImage("img_shop_bg").set_icon(bg_icon, false);
            }

            // The currency icon shows only for rows whose google_pay_id is "0". Rows with a store
            // id show a money price instead.
            bool show_pay_icon = ser.GetString("google_pay_id") == "0";
            dd.SetActive("img_shop_own_icon", show_pay_icon);
            // Initial price text. A cost of "0" shows the Fight_11 string. A store row shows its
            // CNY price under ChineseSimplified and its USD price otherwise. Any other row shows
            // the raw cost. UpdateItem may overwrite this for limited rows.
            string s_cost = ser.GetString("cost");
            if (s_cost == "0")
            {
                s_cost = CfgData.GetLanString("Fight_11");
            }
            else if (ser.GetString("google_pay_id") != "0")
            {
                if (CfgData.GetLan() == "ChineseSimplified")
                {
                    s_cost = ser.GetString("CNY");
                }
                else
                {
                    s_cost = ser.GetString("USD");
                }
            }

            dd.SetText("txt_btn_shop", s_cost);
            
            dd.GetImage("img_shop_own_icon").set_icon(sspay.GetString("icon"), false);
            
            shop_cells.Add(ser.GetString("id"), dd);

            // A forced rebuild skips the entry animation. Otherwise only the first eight cells
            // animate, each later than the one before. For example, the third cell uses 0.3 for
            // the fade and 0.18 for a slide in from 240 units right.
            if (forceupdate)
            {
                continue;
            }
            
            if (j < 8)
            {
                var order = j + 1;
                dd.GetGameObject("lay_ani").UguiAlpha(0f, 1, 0.1f * order, 0, InterpType.Default, true);
                dd.GetGameObject("lay_ani").UguiMove(Vector3.right * 80f * order, Vector3.zero, 0.06f * order, 0, InterpType.Default);
            }
            
        }

        // UpdateItem lays limits, owned state and click handlers over the fresh cells, and
        // CheckTime starts or stops the timer for them.
        UpdateItem();
        CheckTime();
    }

    /// <summary>
    /// 检查上面是否有定时物品
    /// 有则打开计时器,
    /// 没有则移除计时器
    /// </summary>
    void CheckTime()
    {
        // Stops at the first ad-paid cell whose ad cannot play for a Time reason. Other reasons,
        // or a null info, do not count.
        var has_timed_ad = false;
        foreach (var item in shop_cells)
        {
            var skey = item.Key;
            var sdx = PlayerModel.GetInstence().ShopData().GetLineFromKey(skey);
            var spaystr = sdx.GetString("pay");

            // The pay field must be a MoneyType name or number, otherwise Enum.Parse throws.
            var mt = (PlayerModel.MoneyType)Enum.Parse(typeof(PlayerModel.MoneyType), spaystr);
            if (mt == PlayerModel.MoneyType.Ad)
            {
                var ad_id = sdx.GetInt("ad");
                var b = AD.GetInstence().ADCanPlay(ad_id);
                if (b == false)
                {
                    var play_info = AD.GetInstence().ADCanPlayInfo(ad_id);
                    if(play_info != null)
                    {
                        if (play_info.ADCanNotPlayType == AD.ADCanNotPlayType.Time)
                        {
                            has_timed_ad = true;
                            break;
                        }
                    }
                }
            }
        }

        // A timer is added only when none exists, so repeated checks do not stack timers, and it
        // is removed once no cell is waiting.
        if (has_timed_ad == true)
        {
            if (clocktime == null)
            {
                clocktime = Timer.AddTimer(1f, true, -1, _timestr, UpdateItem);
            }
        }
        else
        {
            if (clocktime != null)
            {
                Timer.DestroyTimer(clocktime);
                clocktime = null;
            }
        }
    }

    /// <summary>
    /// Refreshes every current cell from shop data and purchase counts. It runs after each rebuild,
    /// on RefShop and from the timer. A Buy_Max of -1 means no limit.
    /// </summary>
    void UpdateItem(params object[] args)
    {
        foreach (var item in shop_cells)
        {
            string shopid = item.Key;
            SingleData shopdata = PlayerModel.GetInstence().ShopData().GetLineFromKey(shopid);
            var itemdata = PlayerModel.GetInstence().ItemData().GetLineFromKey(shopdata.GetString("item_id"));
            var payitemdata = PlayerModel.GetInstence().ItemData().GetLineFromKey(shopdata.GetString("pay"));

            UIBase uibase = item.Value;
            //限购数量
            int Buy_Max = shopdata.GetInt("limitnum");
            //已购数量
            int Buy_Get = ShopModel.GetBuyItemCountFromDay(shopdata.GetString("id"));
            //购买的是钱
            if (shopdata.GetString("item_id") == "3402")
            {
                // For item 3402 the limit is the row's cost and the progress is its ad view count.
                // For example, cost 5 with 3 views is not yet owned.
                Buy_Max = shopdata.GetInt("cost");
                Buy_Get = PlayerModel.GetADItemNum(shopdata.GetString("item_id"));
            }
            if(shopdata.GetString("item_id") == "3597")
            {
                // Item 3597 keeps limitnum as its limit but counts ad views as progress.
                Buy_Get = PlayerModel.GetADItemNum(shopdata.GetString("item_id"));
                Debug.Log("==>2"+ Buy_Get+"//"+ Buy_Max + "//"+ (Buy_Get >= Buy_Max) + "//"+(Buy_Max != -1));
            }
            //大于也算可以购买
            bool IsOwn = (Buy_Get >= Buy_Max) && (Buy_Max != -1);

            //头顶的次数限制
            if (uibase.HaveObject("img_head"))
            {
                // The head badge shows only for limited rows, filled from the Shop_6 format with
                // the limit.
                uibase.SetActive("img_head", Buy_Max != -1);
                //次数限制字体
                if (Buy_Max != -1)
                {
                    uibase.SetText("txt_head", string.Format(CfgData.GetLanString("Shop_6"), Buy_Max));
                }
            }
            //已经买了
            if (uibase.HaveObject("img_shop_own"))
            {
                uibase.SetActive("img_shop_own", IsOwn);
            }

            //购买的价格
            uibase.SetActive("txt_btn_shop", !IsOwn);
            var show_pay_icon = shopdata.GetString("google_pay_id") == "0";
            uibase.SetActive("img_shop_own_icon", show_pay_icon);
            uibase.SetActive("img_shop_own_icon", !IsOwn);

            if (uibase.HaveObject("txt_des"))
            {
                uibase.SetActive("txt_des", false);
            }

            //购买
            uibase.RemoveAllListener();
            // Listeners were removed just above, so an owned cell is left with no click handler.
            if (!IsOwn)
            {
                uibase.AddOnClickListener("btn_shop", Btn_shop, shopdata.GetString("id"));
            }

            if (IsOwn)
            {
                if (uibase.HaveObject("txt_des"))
                {
                    uibase.SetActive("txt_des", true);
                    uibase.SetText("txt_des", CfgData.GetLanString("11"));//购买成功
                }
            }
            else
            {
                // The price is rewritten only for limited rows. Unlimited rows keep the text set
                // in ShowIdex.
                if (Buy_Max != -1)
                {
                    var paystr = shopdata.GetString("pay");
                    PlayerModel.MoneyType mt = (PlayerModel.MoneyType)Enum.Parse(typeof(PlayerModel.MoneyType), paystr);
                    //购买价格
                    int Buy_Cost = shopdata.GetInt("cost");
                    if(shopdata.GetString("item_id") == "3597")
                    {
                        var watched_num = PlayerModel.GetADItemNum(shopdata.GetString("item_id"));
                        // For 3597 the shown count is the views still needed. For example, limit 5
                        // with 2 views shows 3.
                        Buy_Cost = Buy_Max - watched_num;
                    }
                    if (shopdata.GetString("item_id") == "3402")
                    {
                        var watched_num = PlayerModel.GetADItemNum(shopdata.GetString("item_id"));
                        Buy_Cost = Buy_Cost - watched_num;   //广告商店特殊处理,已经看过的不再计算在其中
                    }
                    // A remaining cost of 0 or less shows Fight_11. Otherwise a row with
                    // google_pay_id "0" shows the number, and a store row shows its CNY or USD
                    // price by language.
                    string s_cost = Buy_Cost <= 0 ? CfgData.GetLanString("Fight_11") : shopdata.GetString("google_pay_id") == "0" ? Buy_Cost.ToString() : CfgData.GetLan() == "ChineseSimplified" ? shopdata.GetString("CNY") : shopdata.GetString("USD");
                    uibase.SetText("txt_btn_shop", s_cost);

                    uibase.GetImage("img_shop_own_icon").set_icon(payitemdata.GetString("icon"), false);

                    
                }
            }
        }
    }
    void ShowShopBox(SingleData itemsd, UIBase item)
    {
        // Only IDs 3402, 3400 and 3401 change the corner texts and which of the three labels is
        // active. Any other ID leaves them as they were.
        var item_id = itemsd.GetString("ID");
        if (item_id == "3402")//广告
        {
            itemtxt1 = CfgData.GetLanString("Shop_7");
            // Turns literal backslash-n sequences in the Shop_8 text into real line breaks.
            itemtxt2 = CfgData.GetLanString("Shop_8").Replace("\\n", "\n");
            item.SetActive("txt_corner1", true);
            item.SetActive("txt_corner2", true);
            item.SetActive("txt_corner3", false);
        }
        else if (item_id == "3400")//初心者
        {
            itemtxt1 = CfgData.GetLanString("Shop_9");
            item.SetActive("txt_corner1", true);
            item.SetActive("txt_corner2", false);
            item.SetActive("txt_corner3", false);
        }
        else if (item_id == "3401")//超值
        {
            itemtxt3 = CfgData.GetLanString("Shop_10");
            item.SetActive("txt_corner1", false);
            item.SetActive("txt_corner2", false);
            item.SetActive("txt_corner3", true);
        }

        item.SetText("txt_corner1", itemtxt1);
        item.SetText("txt_corner2", itemtxt2);
        item.SetText("txt_corner3", itemtxt3);
    }

    void Btn_shop(InputUIOnClickEvent e)
    {
        // The parameter is the shop row id bound in UpdateItem.
        var id = e.m_pram;
        var shopdata = PlayerModel.GetInstence().ShopData().GetLineFromKey(id);

        //限购数量
        int Buy_Max = shopdata.GetInt("limitnum");
        //已购数量
        int Buy_Get = ShopModel.GetBuyItemCountFromDay(id);
        //购买的是钱
        if (shopdata.GetString("item_id") == "3402")
        {
            Buy_Max = shopdata.GetInt("cost");
            Buy_Get = PlayerModel.GetADItemNum(shopdata.GetString("item_id"));
        }
        // Rechecks the limit at click time with UpdateItem's rules, and shows the "8" string once
        // the limit is reached.
        if (Buy_Max != -1 && Buy_Get >= Buy_Max)
        {
            AlterManager.GetInstence().Alter(CfgData.GetLanString("8"), 2.0f);
            return;
        }

        string[] sItemids, sItemnums;
        // Reward items and per-purchase counts, captured for the success callback.
        PlayerModel.GetInstence().GetAwardListNum(PlayerModel.DataType.shop, id, out sItemids, out sItemnums);
        
        var paystr = shopdata.GetString("pay");
        PlayerModel.MoneyType mt = (PlayerModel.MoneyType)Enum.Parse(typeof(PlayerModel.MoneyType), paystr);
        // Ad-paid rows only start a video. The reward is granted later in ShopAD when V_ShopAD is
        // dispatched.
        if (mt == PlayerModel.MoneyType.Ad)
        {
            if (AD.CanPlayVideo())
            {
                AD.PlayVideo(shopdata.GetInt("ad"), EnumEvents.AD.V_ShopAD);
            }
            return;
        }

        // Buy takes three callbacks in order: success, insufficient funds, and cash. Each receives
        // the shop id, the money type and the quantity.
        PlayerModel.GetInstence().Buy(id, (string _shopid, PlayerModel.MoneyType _mt, int xnum) =>
        {
            ShopModel.SetBuyItemCountFromDay(_shopid, xnum);
            // For example, a reward count of "10" bought twice becomes "20".
            var sitemnum = sItemnums.Select(x => (int.Parse(x) * xnum).ToString()).ToArray();  //info的条目数*购买数量*==>发放数量
            AlterManager.GetInstence().GoodsAlter(sItemids, sitemnum);

            // Rows with a numeric id below 4 also run BoxOpenSilent for their item. int.Parse
            // throws on an id that is not a number.
            var nid = int.Parse(id);
            if (nid < 4)
            {
                SingleData item = PlayerModel.GetInstence().ShopData().GetLineFromKey(id);
                Game.GetInstence().BoxOpenSilent(item.GetString("item_id"));
            }

            GlobalEvent.DispatchEvent(EnumEvents.Shop.RefShop);
        }, (string _shopid, PlayerModel.MoneyType _mt, int xnum) =>
        {
            AlterManager.GetInstence().InsufficientAlter(((int)_mt).ToString(), () =>
            {
                // Maps the money type to a tab through the MoneyTips member of the same name, so
                // that member's value must be a valid tab index.
                int tab_idx = (int)(PlayerModel.MoneyTips)Enum.Parse(typeof(PlayerModel.MoneyTips), _mt.ToString());

                ShowIdex(tab_idx);
            });
        }, (string _shopid, PlayerModel.MoneyType _mt, int xnum) =>
        {
            Debug.Log(string.Format("==>Btn_Buy Cash:{0}", _shopid));
        });
    }

    private void ShopAD(params object[] args)
    {
        // args[0] is the ad id. Only four ids map to shop rows; any other id returns early.
        string adid = args[0].ToString();
        int shopid = -1;
        switch (adid)
        {
            case "303":
                shopid = 1;
                break;
            case "304":
                shopid = 2;
                break;
            case "305":
                shopid = 3;
                break;
            case "222":
                shopid = 23;
                break;
            default:
                break;
        }
        Debug.Log("===ShopAD>" + adid + "//" + shopid);
        if(shopid==-1)
        {
            return;
        }
        var shopdata = PlayerModel.GetInstence().ShopData().GetLineFromKey(shopid);
        var s_item_id = shopdata.GetString("item_id");
        if (s_item_id == "3402")
        {
            //广告钻石
            var w_num = PlayerModel.GetADItemNum(s_item_id);
            var Buy_Max = shopdata.GetInt("cost");
            Debug.Log("==AD SHOP>" + w_num + "////" + Buy_Max);
            //已看次数
            if (w_num < Buy_Max)
            {
                // The local count is bumped alongside SetADItemNum so the check below sees this
                // view. For example, cost 3 with 2 earlier views reaches 3 and grants shop row 1's
                // reward.
                w_num++;
                PlayerModel.SetADItemNum(s_item_id, 1);
            }
            if (w_num >= Buy_Max)
            {
                string[] ws, ms;
                PlayerModel.GetInstence().GetAwardListNum(PlayerModel.DataType.shop, "1", out ws, out ms);

                Debug.Log("==AD SHOP>" + ws[0] + "////" + ms[0]);
                PlayerModel.SetItem(ws, ms);
                AlterManager.GetInstence().GoodsAlter(ws, ms);
            }

            GlobalEvent.DispatchEvent(EnumEvents.Shop.RefShop);
        }
        // Items 3400 and 3401 grant shop rows 2 and 3 directly and do not dispatch RefShop.
        if (s_item_id == "3400")
        {
            string[] ws, ms;
            PlayerModel.GetInstence().GetAwardListNum(PlayerModel.DataType.shop, "2", out ws, out ms);
            PlayerModel.SetItem(ws, ms);
            AlterManager.GetInstence().GoodsAlter(ws, ms);
        }
        if (s_item_id == "3401")
        {
            string[] ws, ms;
            PlayerModel.GetInstence().GetAwardListNum(PlayerModel.DataType.shop, "3", out ws, out ms);
            PlayerModel.SetItem(ws, ms);
            AlterManager.GetInstence().GoodsAlter(ws, ms);
        }
        if (s_item_id == "3597")
        {
            //广告钻石
            PlayerModel.SetADItemNum(s_item_id, 1);
            //发钻
            string[] ws, ms;
            // Item 3597 grants shop row 23 on every view, then refreshes the cells.
            PlayerModel.GetInstence().GetAwardListNum(PlayerModel.DataType.shop, "23", out ws, out ms);
            PlayerModel.SetItem(ws, ms);
            AlterManager.GetInstence().GoodsAlter(ws, ms);

            GlobalEvent.DispatchEvent(EnumEvents.Shop.RefShop);
        }
    }
}
