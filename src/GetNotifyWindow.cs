/*
 * Notification prompt that fills its two texts from the language table. Both of its buttons close
 * it through MainMenuStatus and then call EnterGameNotify.
 */
using ObroRix;
using UnityEngine;


public class GetNotifyWindow : UIWindowBase
{
    public override void OnClose()
    {

    }

    public override void OnOpen()
    {
        AddOnClickListener("goto_notify", Return);
        AddOnClickListener("Btn_exit", Return);
        GetText("notify_txt").text = CfgData.GetLanString("Message_2");
        GetText("goto_notify_txt").text = CfgData.GetLanString("Message_3");
    }

    private void Return(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.GetStatus<MainMenuStatus>().CloseGetNotifyWindow(null);
        //进入游戏后界面之后弹窗
        NotificationInterface.GetInstence().EnterGameNotify();
    }


    public override void OnRefresh()
    {
        
    }

}
