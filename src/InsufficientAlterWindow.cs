/*
 * Not-enough-resources popup. SetContent picks the description, the button texts and an ad id by
 * item id; a non-zero ad id enables the video button when a video can play. Buy closes the window
 * and calls ok. Cancel closes it and calls cancel only for a real click. The video button plays an
 * ad tagged with V_FaildAD, which this window listens for while open. FaildAD closes the window
 * and grants a fixed reward for relive or listed item ids.
 */
using System;
using System.Collections.Generic;
using ObroRix;
using UnityEngine;

/// <summary>
/// 资源不足弹窗
/// </summary>
public class InsufficientAlterWindow : UIWindowBase
{
    SingleData sd;
    TimerEvent te;
    string _timestr = "InsufficientAlterWindow";
    public float backtime;
    System.Action ok;
    System.Action cancel;

    DataTable dt;
    /// <summary>
    /// Ad id for the video; 0 means this id has no video.
    /// </summary>
    int adid;
    /// <summary>
    /// Item id from SetContent, used again by FaildAD to choose the reward.
    /// </summary>
    string _itemid;
    /// <summary> 记录资源不足提示次数 </summary>
    static Dictionary<string, int> iw;
    string timechangetxt = string.Empty;
    public override void OnClose()
    {
        // Removes the listener added in OnOpen, so later V_FaildAD events do not reach this
        // window.
        GlobalEvent.RemoveEvent(EnumEvents.AD.V_FaildAD, FaildAD);
        sd = null;
        dt = null;
        if (te != null)
        {
            Timer.DestroyTimer(te);
            te = null;
        }
    }

    public override void OnOpen()
    {
        GlobalEvent.AddEvent(EnumEvents.AD.V_FaildAD, FaildAD);
        this.transform.localPosition = new Vector3(0,0,-1000);
        AddOnClickListener("btn_cancel", Btn_cancel);
        AddOnClickListener("btn_buy", Btn_Buy);
        AddOnClickListener("btn_time", Btn_time);
    }

    private void AdClose(object[] args = null)
    {
        GlobalEvent.RemoveEvent(BuildWorld.Event4Game.AdClose, AdClose);
    }

    private void Btn_time(InputUIOnClickEvent inputEvent)
    {
        if (adid != 0)
        {
            if (AD.CanPlayVideo())
            {
                AD.PlayVideo(adid, EnumEvents.AD.V_FaildAD);
            }
            else
            {
                // A null event closes without calling cancel, so cancel runs exactly once, on the
                // next line.
                Btn_cancel(null);
                if (cancel != null)
                {
                    cancel();
                }
            }


        }
            
    }

    private void Btn_Buy(InputUIOnClickEvent inputEvent)
    {
        // With a null event, closing does not call cancel, so only ok runs.
        Btn_cancel(null);
        if (ok != null)
        {
            ok();
        }

    }

    private void Btn_cancel(InputUIOnClickEvent inputEvent)
    {
        UIManager.CloseUIWindow(this);
        // Only real button clicks run cancel; internal closes pass null to skip it.
        if(inputEvent!=null&& cancel!=null)
        {
            cancel();
        }
        
    }

    internal void SetContent(string itemid, System.Action _ok, System.Action _cancel)
    {
        sd = PlayerModel.GetInstence().ItemData().GetLineFromKey(itemid);
        dt = PlayerModel.GetInstence().SetData();
        _itemid = itemid;

        string dec =string.Empty;
        string buy_num =string.Empty;
        timechangetxt = CfgData.GetLanString("19");
        buy_num =   CfgData.GetLanString("18");
        // Layout parts are reset on each call; only the gameing case turns lab back on.
        SetAnchoredPostion("lay_conent", 0,0);
        SetActive("lay_no_pow", false);
        SetActive("lab", false);
        Debug.Log("==Setcontent>"+itemid);
        // Ids that do not set localadid keep 0, which hides the video button.
        int localadid= 0;
        switch (itemid)
        {
            case "3599":
                dec = CfgData.GetLanString("1");
                localadid = 102;
                break;
            case "3597":
                dec = CfgData.GetLanString("2");
                break;
            case "3598":
                dec = CfgData.GetLanString("3");
                // The icon for 3598 comes from the item named by shop row 13.
                SingleData sd3598 = PlayerModel.GetInstence().ShopData().GetLineFromKey(13);
                SingleData sd3598item = PlayerModel.GetInstence().ItemData().GetLineFromKey(sd3598.GetString("item_id"));
                string icon = sd3598item.GetString("icon");
                UGUITool.set_icon(GetImage("img_own_icon"), icon, false);
                timechangetxt = CfgData.GetLanString("Fight_11");
                localadid = 555;
                break;
            case "9101":
                dec = CfgData.GetLanString("5");
                localadid = 105;
                break;
            case "9100":
            case "9102":
                localadid = 0;
                dec = CfgData.GetLanString("5");
                break;
            case "gameing":
                dec = CfgData.GetLanString("Fight_7");
                buy_num = CfgData.GetLanString("Fight_5");
                timechangetxt = CfgData.GetLanString("Fight_11");
                SetActive("lab", true);
                // Shows the val of the fuhuo_zuanshi setting row, prefixed with x.
                SetText("txt_diamo","x"+ dt.GetLineFromKey("fuhuo_zuanshi").GetString("val"));
                break;
            case "AD_Relive":
                dec = CfgData.GetLanString("Fight_7");
                buy_num = CfgData.GetLanString("Fight_5");
                timechangetxt = CfgData.GetLanString("Fight_5");
                localadid = 301;
                break;
            default:
                break;
        }
        this.ok = _ok;
        this.cancel = _cancel;
        this.adid = localadid;

        dec= dec.Replace("\\n", "\n");
        // "3597" and "9102" always show the buy button. Other ids show the video button only if
        // they have a video (adid) and a video can play right now.
        if (_itemid == "3597" || _itemid == "9102")
        {
            SetActive("btn_time", false);
            SetActive("btn_buy", true);
        }
        else
        {
            if (adid != 0 && AD.CanPlayVideo())
            {
                SetActive("btn_time", true);
                SetActive("btn_buy", false);
            }
            else
            {
                SetActive("btn_time", false);
                SetActive("btn_buy", true);
            }
        }



      


        // The icon is hidden when the item lookup gave null.
        SetActive("img_icon", sd != null);
        if (sd != null)
        {
            string icon = sd.GetString("icon");
            UGUITool.set_icon(GetImage("img_icon"), icon, false);

        }
        SetText("txt_buy_num",  buy_num );
        SetText("txt_dec", dec);
        SetText("txt_time_num",timechangetxt);



    }

    void FaildAD(object[] args)
    {
        // Closed with a null event, so cancel does not run.
        Btn_cancel(null);
        // AD_Relive adds one to relivenum and continues the stage. 3599, 3598 and 9101 call
        // SetItem with 1000, 5 and 10, then show that amount in the goods popup. Other ids only
        // close the window.
        switch(_itemid)
        {
            case "AD_Relive":
                AlterManager.relivenum++;
                Game.GetInstence().StageContine();
                break;
            case "3599":
                {
                    PlayerModel.GetInstence().SetItem("3599", 1000);
                    string[] s = new string[] { "3599" };
                    string[] a = new string[] { "1000" };
                    AlterManager.GetInstence().GoodsAlter(s, a);
                    break;
                }
            case "3598":
                {

                    PlayerModel.GetInstence().SetItem("3598", 5);
                    string[] s = new string[] { "3598" };
                    string[] a = new string[] { "5" };
                    AlterManager.GetInstence().GoodsAlter(s, a);
                    break;
                }
            case "9101":
                { 
                    PlayerModel.GetInstence().SetItem("9101", 10);
                    string[] s = new string[] { "9101" };
                    string[] a = new string[] { "10" };
                    AlterManager.GetInstence().GoodsAlter(s, a);
                    break;
                }
        }
    }
}
