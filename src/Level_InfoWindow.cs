/*
 * The pre-level screen. It shows the level number, its stars, the hero's gold and score bonuses
 * and a hero model, plus three item slots for boosts to take into the level. useitem maps each
 * slot's item id to 0 (not chosen) or 1 (chosen). UpdateItems redraws every slot from useitem and
 * the owned counts, and each change is pushed to PlayerModel.SetWithLevelItem. Btn_go runs a start
 * animation and then starts the level. clicklock blocks the other buttons and the shop bar while
 * that runs.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class Level_InfoWindow : UIWindowBase
{
    /// <summary>
    /// Hero model shown on this screen; it is handed back to PlayerModel in OnClose.
    /// </summary>
    SceneObject model_go;
    ShopBar shopbar;

    List<string> items;

    /// <summary>
    /// Per-item choice state, rebuilt on every open.
    /// </summary>
    Dictionary<string, int> useitem;

    /// <summary>
    /// True only while the GO sequence runs; every click handler returns early while it is set.
    /// </summary>
    bool clicklock = false;

    public Level_InfoWindow()
    {
        // List order sets the slot suffix: index 0 drives widgets ending in _00, and so on. Slots
        // 0 and 2 show a description and slot 1 shows an icon.
        items = new List<string>();
        items.Add("3505");
        items.Add("3507");
        items.Add("3501");
    }

    public override void OnClose()
    {
        // Drops the state and returns the model and shop bar, so the next OnOpen starts fresh.
        useitem = null;

        PlayerModel.GetInstence().ClearUIModel(model_go);
        model_go = null;

        shopbar.Close();
        shopbar = null;
    }

    public override void OnOpen()
    {
        AD.PlayInterstitial(403, EnumEvents.AD.I_LeveLReady);

        useitem = new Dictionary<string, int>();
        PlayerModel.GetInstence().SetWithLevelItem(useitem);

        Game.GetInstence().UIAnimMain(this.gameObject);

        AddOnClickListener("btn_return", Return);
        AddOnClickListener("btn_go", Btn_go);

        UGUITool.set_icon(GetImage("btn_go"), "UI_beizhan_GO", true);
        UGUITool.set_icon(GetImage("btn_go_down"), "UI_beizhan_GO01", true);

        SetText("txt_skill_add_title", CfgData.GetLanString("Level_Info3"));
        // Shows the label followed by the current level number.
        SetText("txt_start_lv_num", string.Format(CfgData.GetLanString("Level_Info1") + " " + GameingStatus.curr_lv));

        int starn = PlayerModel.GetInstence().GetStageStar(GameingStatus.curr_lv);

        // Star images light up cumulatively: starn 2 shows the first two stars.
        SetActive("img_start_01", starn > 0);
        SetActive("img_start_02", starn > 1);
        SetActive("img_start_03", starn > 2);
        SetActive("img_go_bg", false);
        SetActive("btn_go_down", false);

        // P0 formats a fraction as a whole percentage, e.g. 0.25 displays as 25%.
        SetText("txt_num_gold", PlayerModel.GetInstence().GetGrowUp_ATTR(PlayerModel.PlayerGrowUp.GAIN_GOLD, PlayerModel.GetInstence().hero.cfgid).ToString("P0"));
        SetText("txt_num_power", PlayerModel.GetInstence().GetGrowUp_ATTR(PlayerModel.PlayerGrowUp.GAIN_SCORE, PlayerModel.GetInstence().hero.cfgid).ToString("P0"));

        //道具购买
        for (int i = items.Count, icc = 0; icc < i; icc++)
        {

            // Empty ids are skipped. Each kept id starts unchosen, and a repeated id would make
            // Dictionary.Add throw.
            if (string.IsNullOrEmpty(items[icc])) continue;
            useitem.Add(items[icc], 0);

            #region 获取对象
            // The index follows a literal 0, so slot 1 gives "btn_buy_01".
            string bid_btn_buy = string.Format("btn_buy_0{0}", icc);
            string bid_btn_use = string.Format("btn_use_0{0}", icc);
            string bid_btn_buyok = string.Format("btn_buyok_0{0}", icc);
            #endregion
            // The item id rides along as the click parameter and is read back through e.m_pram.
            AddOnClickListener(bid_btn_buy, Btn_Buy, items[icc]);
            AddOnClickListener(bid_btn_use, Btn_Use, items[icc]);
            AddOnClickListener(bid_btn_buyok, Btn_OK, items[icc]);

            SetText(string.Format("txt_free_0{0}", icc), CfgData.GetLanString("Level_Info2"));

        }
        // The top bar has its own clicklock, which Btn_go sets together with this window's lock.
        shopbar = CreateItem("lay_top", "lay_top") as ShopBar;
        shopbar.Init();
        UpdateItems();

        model_go = PlayerModel.GetInstence().SetUIModel(PlayerModel.GetInstence().hero.cfgid, GetGameObject("lay_model"), 20, 180, 0, 400, false, -20, 0, 8, 0.05f);
        model_go.PlayAction(SceneObject.Actions.ide, 9999);
    }

    private void UpdateItems()
    {

        for (int i = items.Count, icc = 0; icc < i; icc++)
        {

            #region 获取对象
            string bid_item = string.Format("item_0{0}", icc);
            string bid_img_item_icon = string.Format("img_item_icon_0{0}", icc);
            string bid_txt_item_num = string.Format("txt_item_num_0{0}", icc);
            string bid_img_buy_icon = string.Format("img_buy_icon_0{0}", icc);
            string bid_txt_buy_num = string.Format("txt_buy_num_0{0}", icc);
            string bid_btn_buy = string.Format("btn_buy_0{0}", icc);
            string bid_btn_use = string.Format("btn_use_0{0}", icc);
            string bid_btn_buyok = string.Format("btn_buyok_0{0}", icc);
            #endregion

            // All three buttons are hidden first, so at most one state per slot is visible after
            // the branch below.
            SetActive(bid_btn_use, false);
            SetActive(bid_btn_buy, false);
            SetActive(bid_btn_buyok, false);

            string key = items[icc];
            int usev = useitem[key];
            if (string.IsNullOrEmpty(key)) continue;

            int num = PlayerModel.GetInstence().GetItem(key);
            SingleData itemdata = PlayerModel.GetInstence().ItemData().GetLineFromKey(key);

            UGUITool.set_icon(GetImage(bid_img_item_icon), itemdata.GetString("icon"), false);
            SetText(bid_txt_item_num, num.ToString());

            // Slots 0 and 2 show the localized text "Des_" plus the id. Slot 1 shows the item icon
            // again with a fixed caption.
            if (icc == 0 || icc == 2)
            {
                string bid_txt_item_info = string.Format("txt_item_info_0{0}", icc);
                string itemdes = CfgData.GetLanString("Des_" + key);
                itemdes = itemdes.Replace("\\n", "\n");
                SetText(bid_txt_item_info, itemdes);
            }
            else
            {
                string bid_img_get_icon = string.Format("img_get_icon_0{0}", icc);
                UGUITool.set_icon(GetImage(bid_img_get_icon), itemdata.GetString("icon"), false);
                SetText("txt_get_01", CfgData.GetLanString("Level_Info4"));
            }
            // With none owned, the slot shows a buy button priced from the shop row that sells
            // this item.
            if (num <= 0)
            {

                SingleData shopitem = PlayerModel.GetInstence().UseItemIDGetShopItem(key);
                string payid = shopitem.GetString("pay");
                SingleData paydata = PlayerModel.GetInstence().ItemData().GetLineFromKey(payid);
                UGUITool.set_icon(GetImage(bid_img_buy_icon), paydata.GetString("icon"), false);
                SetText(bid_txt_buy_num, shopitem.GetString("cost"));

                SetActive(bid_btn_buy, true);

            }
            else
            {

                // With some owned, state 0 shows "use" and state 1 shows "buyok", which switches
                // the item back to 0.
                SetActive(bid_btn_use, usev == 0);
                SetActive(bid_btn_buyok, usev == 1);

            }
        }


    }

    /// <summary>
    /// The single path for changing a slot: it stores the state, redraws every slot and republishes
    /// the choices to PlayerModel.
    /// </summary>
    void UpdateBtns(string id, int stats)
    {
        useitem[id] = stats;
        UpdateItems();

        PlayerModel.GetInstence().SetWithLevelItem(useitem);
    }

    /// <summary>
    /// Deselects the item.
    /// </summary>
    void Btn_OK(InputUIOnClickEvent e)
    {
        if (clicklock) return;
        string id = e.m_pram;
        UpdateBtns(id, 0);
    }

    /// <summary>
    /// Selects the item for the coming level.
    /// </summary>
    void Btn_Use(InputUIOnClickEvent e)
    {
        if (clicklock) return;
        string id = e.m_pram;
        UpdateBtns(id, 1);
    }

    void Btn_Buy(InputUIOnClickEvent e)
    {

        if (clicklock) return;
        string id = e.m_pram;

        SingleData shopitem = PlayerModel.GetInstence().UseItemIDGetShopItem(id);

        string shopid = shopitem.GetString("id");

        PlayerModel.GetInstence().Buy(shopid, delegate (string _shopid, PlayerModel.MoneyType _mt, int xnum)
        {
            Debug.Log(string.Format("===>buy id:{0},shopid:{1}", id, _shopid));

            // A successful purchase immediately marks the bought item as chosen.
            UpdateBtns(id, 1);

        }, delegate (string _shopid, PlayerModel.MoneyType _mt, int xnum)
        {
            AlterManager.GetInstence().InsufficientAlter(((int)_mt).ToString(), () => {
                // Same shop redirect as for any shortfall: the currency name picks the MoneyTips
                // tab.
                int i = (int)System.Enum.Parse(typeof(PlayerModel.MoneyTips), _mt.ToString());
                ShopWindow.defindx = i;
                ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenShopWindow();
            });
        }, delegate (string _shopid, PlayerModel.MoneyType _mt, int xnum)
        {
            Debug.Log(string.Format("==>Btn_Buy Cash:{0}", _shopid));

        }, null, false);

    }

    void Btn_go(InputUIOnClickEvent inputEvent)
    {
        if (clicklock) return;
        // Locks both this window and the shop bar until the level starts or the health check
        // fails.
        clicklock = true;
        shopbar.clicklock = true;

        SetActive("img_go_bg", true);
        SetEnabeled("btn_go", false);

        int health = PlayerModel.GetInstence().GetHealthPower();
        // Shows the health left after starting as a preview, clamped so it never shows below 0;
        // health 5 displays 4.
        if (health <= 0) health = 1;
        shopbar.SetText("txt_power_num", (health - 1).ToString());
        if (PlayerModel.GetInstence().GetHealthPower() < 1)
        {
            // Without health the locks and GO button are restored, then two chained alerts lead to
            // the Diamond tab of the shop.
            clicklock = false;
            shopbar.clicklock = false;
            SetEnabeled("btn_go", true);
            SetActive("btn_go_down", false);
            AlterManager.GetInstence().InsufficientAlter("3598", () => {
                AlterManager.GetInstence().InsufficientAlter("3597", () => {
                    int i = (int)System.Enum.Parse(typeof(PlayerModel.MoneyTips), PlayerModel.MoneyType.Diamond.ToString());
                    ShopWindow.defindx = i;
                    ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenShopWindow();
                });
            });
            return;
        }

        // Moves the GO background in from (-69, 627) to its resting place. Everything after it
        // runs in the completion callback.
        AnimSystem.UguiMove(GetGameObject("img_go_bg"), new Vector3(-69, 627, 0), Vector3.zero, 0.5f, 0, InterpType.OutCubic, false, RepeatType.Once, -1, delegate (object[] a)
        {
            GameObject go = GameObjectManager.CreateGameObjectByPool("EFX_ui_GO", GetGameObject("lay_ani_go"), true);
            // Turning the pooled effect off and on restarts it even when it was reused while still
            // active.
            go.SetActive(false);
            go.SetActive(true);
            go.transform.localPosition = new Vector3(43.19f,64.9f, 0);
            go.transform.localScale = Vector3.one;
            // Returns the effect to the pool after the delay of 1.
            GameObjectManager.DestroyGameObjectByPool(go, 1);
            SetActive("btn_go_down", true);

            // Waits 0.8 seconds after the effect, then releases the locks and starts the current
            // level.
            Timer.DelayCallBack(0.8f, delegate (object[] t) {

                SetEnabeled("btn_go", true);
                clicklock = false;
                shopbar.clicklock = false;
                ApplicationStatusManager.GetStatus<MainMenuStatus>().StartGame(GameingStatus.curr_lv);
            });

        });
    }

    void Return(InputUIOnClickEvent inputEvent)
    {
        // Leaving is blocked while the GO sequence runs.
        if (clicklock) return;
        ApplicationStatusManager.GetStatus<MainMenuStatus>().CloseLevelInfoWindow();
    }
}
