/*
 * Seven-day sign-in panel built from the sign rows in PlayerModel and shown one week at a time.
 * The page and the current slot both come from the player's sign day. UpdateItems redraws the
 * seven slots: past slots are marked as signed, the effect goes on the slot that can be signed
 * now, and background art is picked for normal, active and seventh-day slots. Both claim buttons
 * sign and then show the awards for that day. A ShopBar is created on open and closed on close.
 */
using System.Collections.Generic;
using ObroRix;
using UnityEngine;

public class DailyRewardWindow : UIWindowBase
{

    ShopBar shopbar;

    int nowpage; //当前页码
    int signindex;//未签到的内点
    /// <summary>
    /// All sign rows, indexed by nowpage plus slot, so the list must hold at least nowpage + 7
    /// rows.
    /// </summary>
    List<SingleData> daylist;

    /// <summary>
    /// Effect on the signable slot. It is returned to the pool before each redraw, so at most one
    /// exists.
    /// </summary>
    GameObject signefx;
    public override void OnClose()
    {
        shopbar.Close();
        shopbar = null;
    }

    public override void OnOpen()
    {
        Game.GetInstence().UIAnimMain(this.gameObject);
        AddOnClickListener("btn_return", Return);
        // Both parameters are negative, so Btn_Sign falls back to the current slot for either
        // button.
        AddOnClickListener("btn_get", Btn_Sign, "-1");
        AddOnClickListener("btn_double", Btn_Sign, "-2");
        SetContent();
        shopbar = CreateItem("lay_top", "lay_top") as ShopBar;
        shopbar.Init();
    }
    void SetContent()
    {
        daylist = PlayerModel.GetInstence().GetSignFilter((id) => { return true; }, "id");
        UpdateItems(true);
    }
    void UpdateItems(bool isinit = false)
    {
        int signday = PlayerModel.GetInstence().GetSignDay();
        bool cansign = PlayerModel.GetInstence().GetCanSign();
        // Integer division gives the first day of the current week. For example, signday = 9 gives
        // nowpage 7 and signindex 2, the third slot.
        this.nowpage = signday / 7 * 7;
        this.signindex = signday % 7;
        if (this.signefx != null)
        {
            GameObjectManager.DestroyGameObjectByPool(this.signefx);
            this.signefx = null;
        }
        for (int i = 0; i < 7; i++)
        {
            var itemname = string.Format("item_0{0}", i);
            var bgname = string.Format("img_bg_day_0{0}", i);
            var iconname = string.Format("img_icon_day_0{0}", i);
            var txtdayname = string.Format("txt_day_0{0}", i);
            var txtnamename = string.Format("txt_name_day_0{0}", i);
            var btnname = string.Format("btn_day_0{0}", i);
            var blackname = string.Format("img_black_day_0{0}", i);
            var hockname = string.Format("img_hock_day_0{0}", i);
            var singleday = daylist[this.nowpage + i];
            var dayid = singleday.GetInt("id");
            // 某天是否签到
            string itemid = singleday.GetString("item_id");
            if (isinit)
            {
                SetText(txtdayname, string.Format("Day{0}", (i + 1)));
            }
            // A slot is signed when it comes before the current slot in this week. It is signable
            // only when it is the current slot and signing is allowed today.
            bool signed = (this.signindex > i) && (dayid >= this.nowpage);
            var signable = dayid >= this.nowpage && this.signindex == i && cansign;


            // Both claim buttons follow cansign; this is set on every pass with the same value.
            SetButtonInteractable("btn_get", cansign);
            SetButtonInteractable("btn_double", cansign);
            
            SetActive(blackname, signed);
            SetActive(hockname, signed);
            SetActive(btnname, signable);
            if (signable)
            {
                this.signefx = GameObjectManager.CreateGameObjectByPool("EFX_ui_day", GetGameObject(itemname));
                this.signefx.transform.localPosition = Vector3.zero;
                this.signefx.transform.localScale = Vector3.one;
            }
            // Slot 6 has its own art: di03 normally, di02 when signed or signable. Other slots use
            // di, or di01 when signed or signable.
            var bgicon = "UI_jiangli_di";
            if (signed || signable)
            {
                bgicon = "UI_jiangli_di01";
            }
            if (i == 6)
            {
                bgicon = "UI_jiangli_di03";
            }
            if (signed || signable)
            {
                if (i == 6)
                {
                    bgicon = "UI_jiangli_di02";
                }
            }
            var itemSingle = PlayerModel.GetInstence().ItemData().GetLineFromKey(itemid);
            SetText(txtnamename, singleday.GetString("item_num"));
            UGUITool.set_icon(GetImage(iconname), ("" + itemSingle.GetString("icon")), i == 6);
            UGUITool.set_icon(GetImage(bgname), bgicon, true);

        }

    }

    private void Btn_Sign(InputUIOnClickEvent e)
    {
        // If signing is no longer allowed, only redraw so the marks and buttons match the current
        // state.
        bool cansign = PlayerModel.GetInstence().GetCanSign();
        if (!cansign)
        {
            UpdateItems();
            return;
        }
        int slot = int.Parse(e.m_pram);
        if (slot < 0)
        {
            // The row is read before SetSign and UpdateItems, because UpdateItems recomputes
            // nowpage and signindex.
            slot = this.signindex;
        }
        var singleday = daylist[this.nowpage + slot];
        PlayerModel.GetInstence().SetSign();
        UpdateItems();
        string[] names;
        string[] nums;
        // Award names and counts for that day's id feed the award popup.
        PlayerModel.GetInstence().GetAwardListNum(PlayerModel.DataType.sign, singleday.GetString("id"), out names, out nums);
        AlterManager.GetInstence().AwardAlter(names, nums);
    }



    private void Return(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.GetStatus<MainMenuStatus>().CloseDailyRewardWindow();
    }
}
