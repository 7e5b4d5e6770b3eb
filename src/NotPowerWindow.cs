/*
 * Shows a purchase popup built from shop row 7. On open it fills the localized texts, looks up the
 * icons of the item bought and the item paid, shows the cost and plays a slide-and-fade entrance.
 * OK starts a purchase through PlayerModel.Buy. On success it lists the granted goods scaled by
 * quantity; on failure it shows an insufficient-funds alert that can open the matching shop tab.
 * Either button closes the window at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Timers;
using System.Linq;


/// <summary>
/// 体力不够界面
/// </summary>
public class NotPowerWindow : UIWindowBase
{
    public override void OnClose()
    {

    }

    public override void OnOpen()
    {
        AddOnClickListener("btn_cancel", Btn_cancel);
        AddOnClickListener("btn_ok", Btn_ok);
        var txtdes = CfgData.GetLanString(7);
        // The language string stores line breaks as a backslash followed by n; this turns them
        // into real newlines for the text component.
        txtdes = txtdes.Replace("\\n", "\n");
        SetText("txt_des", txtdes);
        SetText("txt_buy", CfgData.GetLanString(18));
        SetText("txt_name", CfgData.GetLanString(20));
        // This one shop row drives the whole window: item_id names what is bought, pay names the
        // item spent, and cost is shown unformatted.
        var shopdata = PlayerModel.GetInstence().ShopData().GetLineFromKey(7);
        var ownitem = PlayerModel.GetInstence().ItemData()
            .GetLineFromKey(shopdata.GetString("item_id"));
        var costitem = PlayerModel.GetInstence().ItemData()
            .GetLineFromKey(shopdata.GetString("pay"));
        var costicon = costitem.GetString("icon");
        UGUITool.set_icon(this.GetImage("img_cost_icon"), costicon);
        var ownicon = ownitem.GetString("icon");
        UGUITool.set_icon(this.GetImage("img_own_icon"), ownicon);
        var cost = shopdata.GetFloat("cost");
        SetText("txt_cost_num", cost.ToString());
        GameObject lay_al = this.GetGameObject("lay_al");
        // Slides the layout from 120 units below its resting position up to zero over 0.2 s with
        // an overshooting ease, while the alpha fade runs alongside.
        AnimSystem.Move(lay_al, Vector3.down * 120, Vector3.zero, 0, 0.2f, true, InterpType.OutBack);
        AnimSystem.UguiAlpha(lay_al, 0.1f, 1, 0.1f);
    }
    private void Btn_ok(InputUIOnClickEvent inputEvent)
    {
        PlayerModel.GetInstence().Buy("7",
            (id, mt, xnum) =>
            {
                string[] items, nums;
                PlayerModel.GetInstence().GetAwardListNum(
                    PlayerModel.DataType.shop, id, out items, out nums);
                // Each award count is multiplied by the purchased quantity, so a count of "5" with
                // xnum 3 becomes "15"; every entry must parse as an int.
                nums = nums.Select(x => (int.Parse(x) * xnum).ToString()).ToArray();
                AlterManager.GetInstence().GoodsAlter(items, nums);
            },
            (id, mt, xnum) =>
            {
                AlterManager.GetInstence().InsufficientAlter
                (((int)mt).ToString(), () =>
                {
                    // mt's enum name is parsed as a MoneyTips member, so both enums need matching
                    // member names; the resulting integer becomes the tab the shop opens on.
                    var index = (int)Enum.Parse(typeof(PlayerModel.MoneyTips), mt.ToString());
                    ShopWindow.defindx = index;
                    ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenShopWindow();
                }, null);
            },
            (id, mt, xnum) => { },
            (id, mt, xnum) => { }, true);
        // The window closes right after Buy is called, not from inside its callbacks.
        UIManager.CloseUIWindow(this);
    }
    private void Btn_cancel(InputUIOnClickEvent inputEvent)
    {
        UIManager.CloseUIWindow(this);
    }
}
