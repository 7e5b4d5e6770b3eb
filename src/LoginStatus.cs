/*
 * First application status. It loads tips, starts the SDK, reads the stored MID and GameCenter ids
 * and opens the login window. If either id is stored, it dispatches the Logining event with that
 * id. Otherwise it tries a GameCenter sign-in, which on success saves the user id and goes
 * straight to the main menu. After either branch starts, it applies music settings, plays the menu
 * track, initialises ads and sends device info.
 */
using UnityEngine;
using Blogic.ModelServerProto.LogicDefine;
using Blogic.ModelServerProto.Common.Message;
using Blogic.ModelServerProto.LogInOut.Message;
using GoogleSDK.GooglePlayServices;

public class LoginStatus : IApplicationStatus
{  
    public override void OnExitStatus()
    {
    }

    public override void OnEnterStatus()
    {
        CfgData.TipsData();
        SDKManager.Init();
        // Each id is kept as "prefix|value", and a stored value of "0" counts as absent. For
        // example, MID "0" with GameCenter "abc" yields name "GameCenter|abc".
        string id = "MID|" + PlayerModel.GetInstence().LoadInfoString("MID");
        string gc = "GameCenter|" + PlayerModel.GetInstence().LoadInfoString("GameCenter");

        string name = id == "MID|0" ? gc : id;
        OpenLoginWindow();
        // Skips sign-in when either id is stored; on failure "0" is dispatched as the login name.
        if (id != "MID|0" || gc != "GameCenter|0")
        {
            Debug.Log(string.Format("===login:>{0}", name));
            GlobalEvent.DispatchEvent(EnumEvents.Login.Logining, new object[] { name });
        }
        else
        {
            // On success this branch enters MainMenuStatus directly and dispatches no Logining
            // event.
            GameCenter.Login(() => {
                string userid = GameCenter.userId;
                Debug.Log("===>UserID:" + userid);
                PlayerModel.GetInstence().SaveInfoString("GameCenter", userid);
                ApplicationStatusManager.EnterStatus<MainMenuStatus>();
            }, () => {
                Debug.Log("===>LoginFaild===");
                GlobalEvent.DispatchEvent(EnumEvents.Login.Logining, new object[] { "0" });
            });
        }
        // Runs whichever login branch was taken.
        PlayerModel.SetMusic(PlayerModel.GetMusic());
        AudioManager.PlayMusic2D("bgm1",true);
        AD.GetInstence().ADInit();
        PlayerModel.GetInstence().SendDataEvent("deviceinfo", SystemInfoTool.GetSysInfo(SystemInfoTool.SystemInfoNames.deviceuniqueidentifier));
    }
   
    public void OpenLoginWindow()
    {
        OpenUI<LoginWindow>();
    } 
}
