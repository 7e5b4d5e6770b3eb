/*
 * Quantity picker for a shop purchase that SetContent fills from a shop row. It shows the item and
 * payment icons and the description, stores the ok and cancel callbacks, and works out how many
 * units may still be bought today. The add and subtract buttons move the count between 1 and that
 * limit. UpdateTxt shows the count and the total cost. Ok passes the count to its callback and
 * cancel calls its own; both then close the window.
 */
using System;
using ObroRix;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmAlterWindow : UIWindowBase
{
    ConfirmAlterWindow.cancel _cancel;
    ConfirmAlterWindow.ok _ok;
    int currnum;
    /// <summary>
    /// Cost of one unit from the shop row. The shown total is currnum times this, so 3 units at 50
    /// show 150.
    /// </summary>
    float coststep;
    /// <summary>
    /// Units still buyable today, or -1 for no cap.
    /// </summary>
    int limit;
    public override void OnOpen()
    {
        AddOnClickListener("btn_cancel", Btn_cancel);
        AddOnClickListener("btn_ok", Btn_ok);
        AddOnClickListener("btn_sub", Btn_sub);
        AddOnClickListener("btn_add", Btn_add);
    }

    private void Btn_add(InputUIOnClickEvent inputEvent)
    {
        // A limit of -1 means no cap. Otherwise the count is held at the limit, and never below 1.
        if (currnum >= limit&&limit!=-1)
        {
            currnum = Math.Max(limit, 1);
        }
        else
        {
            currnum++;
        }
        UpdateTxt();
    }

    private void Btn_sub(InputUIOnClickEvent inputEvent)
    {
        currnum--;
        if(currnum<1)
        {
            currnum = 1;
        }
        UpdateTxt();
    }
    void UpdateTxt()
    {
        SetText("txt_num", (currnum * coststep).ToString());
        SetText("txt_sub_add_num", currnum.ToString());
    }

    private void Btn_ok(InputUIOnClickEvent inputEvent)
    {
        if(_ok!=null)
        {
            _ok(currnum);
        }
        UIManager.CloseUIWindow(this);
    }

    private void Btn_cancel(InputUIOnClickEvent inputEvent)
    {
        if(_cancel!=null)
        {
            _cancel();
        }
        UIManager.CloseUIWindow(this);
    }
    internal void SetContent(string content,string shopid,ok ok,cancel cancel)
    {
        _cancel = cancel;
        _ok = ok;
        // Each call starts the count again at 1.
        currnum = 1;
        SingleData sd = PlayerModel.GetInstence().ShopData().GetLineFromKey(shopid);
        SingleData sd_item = PlayerModel.GetInstence().ItemData().GetLineFromKey(sd.GetString("item_id"));
        SingleData sd_pay = PlayerModel.GetInstence().ItemData().GetLineFromKey(sd.GetString("pay"));
        int curr = ShopModel.GetBuyItemCountFromDay(shopid);
        int itemlimit = sd.GetInt("limitnum");
        // Remaining buys today: a limitnum of 5 with 2 already bought gives 3. A limit of 0 or
        // less still lets Btn_add hold the count at 1.
        limit = itemlimit == -1 ? -1 : itemlimit - curr;

        UGUITool.set_icon(GetImage("img_ok_icon"), sd_pay.GetString("icon"), false);

        UGUITool.set_icon(GetImage("img_icon"), sd_item.GetString("icon"), false);
        float cost = sd.GetFloat("cost");
        coststep = cost;
        SetText("txt_num",cost.ToString());
        string des_key = sd_item.GetString("language_des");
        string des=string.Empty;
        if(des_key!=null)
        {
            des = CfgData.GetLanString(des_key);
        }
        // Non-empty content text replaces the item's own description.
        if (content!=string.Empty)
        {
            des = content;
        }
        // Turns literal backslash-n pairs from the text tables into real line breaks.
        des = des.Replace("\\n", "\n");
        SetText("txt_dec", des);
        SetText("txt_buy", CfgData.GetLanString("18"));
        GameObject panel = GetGameObject("lay_al");

        // The panel slides up from 120 units below while it fades in.
        AnimSystem.Move(panel,Vector3.down*120,Vector3.zero, 0, 0.2f, true, InterpType.OutBack, true, RepeatType.Once, -1, null, null);
        AnimSystem.UguiAlpha(panel, 0.1f, 1, 0.1f, 0, InterpType.Default, true, true, RepeatType.Once, -1, null, null);
        UpdateTxt();
    }

    public delegate void cancel();


    public delegate void   ok(int count);
}
