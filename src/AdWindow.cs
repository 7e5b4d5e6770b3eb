/*
 * Window for the ad sign-in reward. It shows whether a sign is available, lets the player claim
 * it, and refreshes when an ad finishes. OnOpen wires the two buttons, subscribes UpdateSign to
 * the ad-complete event and draws the first state. OnClose unsubscribes it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

using DG.Tweening;


public class AdWindow : UIWindowBase
{
    public override void OnClose()
    {
        // A new delegate to the same method on the same instance compares equal to the one added
        // in OnOpen, so this call removes that subscription.
        GlobalEvent.RemoveEvent(EnumEvents.AD.ADComplete, new EventHandle(UpdateSign));
    }

    public override void OnOpen()
    {
        AddOnClickListener("Btn_exit", Return);
        AddOnClickListener("btn_bouns", ADBoxClick);
        GlobalEvent.AddEvent(EnumEvents.AD.ADComplete,UpdateSign);
        UpdateSign();
        InitLanguage();
        
    }
    void InitLanguage()
    {
        SetText("txt_boxname", CfgData.GetLanString("15"));
        SetText("title_txt", CfgData.GetLanString("12"));
        SetText("txt_gray_bonus", CfgData.GetLanString("16"));
        SetText("txt_bonus", CfgData.GetLanString("16"));
    }
    /// <summary>
    /// Direct calls pass no args and always refresh. Event calls parse args[0] by enum name and
    /// refresh only for SIGN ads; Enum.Parse throws if the name is unknown.
    /// </summary>
    void UpdateSign(object[] args=null)
    {
        if (args != null)
        {
            EnumEvents.AD_TYPE type = (EnumEvents.AD_TYPE) Enum.Parse(typeof(EnumEvents.AD_TYPE), args[0].ToString());
            if (type != EnumEvents.AD_TYPE.SIGN)
            {
                return;
            }
        }
        bool  can =  AD.GetInstence().ADCanSign();
        string content=CfgData.GetLanString("10");
        content = can ? content : CfgData.GetLanString("11");
        SetText("ad_info_txt", content);
        GetGameObject("btn_bouns").SetActive(can);
        GetGameObject("btn_gray_bouns").SetActive(!can);
        if (can)
        {
            UGUITool.set_icon(GetImage("ad_box"), "UI_guanggaojiangli", true);
        }
        else
        {
            UGUITool.set_icon(GetImage("ad_box"), "UI_guanggaojiangli01", true);
        }
    }

    void Return(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.GetStatus<MainMenuStatus>().CloseAdWindow();
    }
    /// <summary>
    /// Claims the sign when allowed, then refreshes and closes the window. Otherwise the alert text
    /// depends on whether Rem_7Day still reports days left.
    /// </summary>
    void ADBoxClick(InputUIOnClickEvent inputEvent)
    {
        bool can = AD.GetInstence().ADCanSign();
        if (can)
        {
            AD.GetInstence().ADSign();
            UpdateSign();
            ApplicationStatusManager.GetStatus<MainMenuStatus>().CloseAdWindow();
        }else if(AD.GetInstence().Rem_7Day()>0){
            AlterManager.GetInstence().Alter(CfgData.GetLanString("9"), 2);
        }else{
            AlterManager.GetInstence().Alter(CfgData.GetLanString("8"),2);
        }
    }
}
