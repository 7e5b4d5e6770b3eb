/*
 * Main-menu application status. On entry it re-registers the click-sound listener, initialises the
 * player model and shows loading for the menu resources. When loading completes it opens the level
 * window, plus the level-info window, test window, guide and role-trial window when their
 * conditions hold. The camera lookup, music, tasks and notifications run straight away, without
 * waiting for loading. On exit it unloads the same resource list, closes an open RoleTrialWindow
 * and clears reopen_level_info. The rest are open and close helpers; GameingStatus calls
 * OpenStageGoWindow and OpenShopWindow on this status.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MainMenuStatus : IApplicationStatus
{
    public enum Event4UI
    {
        bagclick,
        levelclick,
        videoclick,
    }
    /// <summary>
    /// When true at load completion, the level-info window opens before the level window;
    /// OnExitStatus clears it.
    /// </summary>
    public static bool reopen_level_info = false;

    private List<string> res;
    private bool isfree;
    private int freenum;
    public override void OnExitStatus()
    {
        LoadManager.GetInstance().UnLoadRes(res);
        if (UIManager.GetUI<RoleTrialWindow>())
        {
            UIManager.CloseUIWindow<RoleTrialWindow>();
        }
        reopen_level_info = false;
    }

    public override void OnEnterStatus()
    {
        // Removing before adding keeps Btn_Click registered once when the menu is entered again.
        InputManager.RemoveAllEventListener("InputUIOnClickEvent", Btn_Click);
        InputManager.AddAllEventListener("InputUIOnClickEvent", Btn_Click);
        PlayerModel.SetVibrate(PlayerModel.GetVibrate());
        PlayerModel.GetInstence().InitPlayerModel();
        PlayerModel.Init();
      res = new List<string>() {"NewLevel_item_00", "NewLevel_item_01", "NewLevel_item_02", "NewLevel_item_03", "NewLevel_item_04", "NewLevel_item_05", "NewLevel_item_06", "NewLevelWindow", "EFX_ui_jiantou", "EFX_res_hezi", "EFX_ui_xiaoyazi" };

        LoadManager.GetInstance().ShowLoading(res, () =>
        {//UI加载完成后的回调函数
            if (reopen_level_info)
            {
                OpenLevelInfoWindow();
            }
            OpenUI<NewLevelWindow>();
            if (ApplicationManager.AppMode == ProjectMode.Develop)
            {
                OpenUI<TestWindow>();
            }
            // The guide starts only when the "openguide" row of the settings table has valBool
            // true.
            if (PlayerModel.GetInstence().SetData().GetLineFromKey("openguide").GetBool("valBool"))
            {
                GuideSyetem.Instance.Start();
            }
            InitShowRoleTrial();
        },0.5f,-1,"Loading");
        // If BuildWorld has no camera yet, the scene object named "Cameras" is found and its
        // CameraMove is passed to the GetCameras overload that takes one.
        CameraMove cameras = BuildWorld.GetInstence().GetCameras();
        if (cameras==null)
        {
            GameObject c= GameObject.Find("Cameras");
            CameraMove move = c.GetComponent<CameraMove>();
            BuildWorld.GetInstence().GetCameras(move);
        }
        AudioManager.PlayMusic2D("bgm1",true);
        PlayerModel.GetInstence().InitTask();
        NotificationInterface.GetInstence().EnterGameNotify();
    }

    public void InitShowRoleTrial()
    {
        // Needs more than 4 cleared stages and isbuyeveryday set; for example, 5 cleared stages
        // qualify and 4 do not.
        if (PlayerModel.GetInstence().GetClearStage() > 4 && PlayerModel.isbuyeveryday)
            UIManager.OpenUIWindow<RoleTrialWindow>();
    }

    /// <summary>
    /// Picks a click sound by component name. The exact name "btn_go" plays Snd_0038, a "btn_item"
    /// prefix plays Snd_0001, any other "btn_" prefix plays Snd_0003, and other names are silent.
    /// The "btn_item" test must come before "btn_" because every "btn_item" name also starts with
    /// "btn_".
    /// </summary>
    private void Btn_Click(string eventType, IInputEventBase inputEvent)
    {
        InputUIOnClickEvent e = inputEvent as InputUIOnClickEvent;
        if (e.m_compName == "btn_go")
        {
            AudioManager.PlaySound2D("Snd_0038");
        }
        else if (e.m_compName.StartsWith("btn_item"))
        {
            AudioManager.PlaySound2D("Snd_0001");
        }
        else if (e.m_compName.StartsWith("btn_"))
        {
            AudioManager.PlaySound2D("Snd_0003");
        }
    }


    


    
    public void OpenLevelInfoWindow(object[] args=null)
    {
        OpenUI<Level_InfoWindow>();
    }

    /// <summary>
    /// This and the other helpers that look the window up first close it only when it is open.
    /// </summary>
    internal void CloseLevelInfoWindow()
    {
        Level_InfoWindow window = UIManager.GetUI<Level_InfoWindow>();
        if (window != null)
            CloseUI<Level_InfoWindow>();
    }

    public void OpenBagWindow(object[] args=null)
    {
        OpenUI<BagWindow>();
    }

    public void CloseBagWindow(object[] args = null)
    {
        BagWindow window = UIManager.GetUI<BagWindow>();
        if (window != null)
            CloseUI<BagWindow>();
    }

    public void CloseTaskWindow(object[] args = null)
    {
        TaskWindow window = UIManager.GetUI<TaskWindow>();
        if (window != null)
            CloseUI<TaskWindow>();
    }

    public void OpenAdWindow(object[] args = null)
    {
        OpenUI<AdWindow>();
    }

    public void CloseAdWindow(object[] args = null)
    {
        AdWindow window = UIManager.GetUI<AdWindow>();
        if (window != null)
            CloseUI<AdWindow>();
    }

    public void OpenGetNotifyWindow(object[] args = null)
    {
        OpenUI<GetNotifyWindow>();
    }

    public void CloseGetNotifyWindow(object[] args = null)
    {
        GetNotifyWindow window = UIManager.GetUI<GetNotifyWindow>();
        if (window != null)
            CloseUI<GetNotifyWindow>();
    }

    public void OpenStageGoWindow(object[] args = null)
    {
        OpenUI<StageGoWindow>();
    }

    public void CloseStageGoWindow(object[] args = null)
    {
        StageGoWindow window = UIManager.GetUI<StageGoWindow>();
        if (window != null)
        CloseUI<StageGoWindow>();
    }

    public void OpenChestOpenWindowWindow(object[]args=null)
    {
        OpenUI<ChestOpenWindow>();
    }

    public void CloseChestOpenWindowWindow(object[] args = null)
    {
        CloseUI<ChestOpenWindow>();
    }

    internal void OpenLevelWindow()
    {
        OpenUI<NewLevelWindow>();
    }
    /// <summary>
    /// curr_lv must be set before entering, because GameingStatus.OnEnterStatus reads it to pick
    /// the level.
    /// </summary>
    internal void StartGame(int lv = 1)
    {
        GameingStatus.curr_lv = lv;
        ApplicationStatusManager.EnterStatus<GameingStatus>();
    }

    internal void OpenShopWindow()
    {
        // The bag and level-info windows are closed, if open, before the shop opens.
        CloseBagWindow();
        CloseLevelInfoWindow();
        OpenUI<ShopWindow>();
    }

    internal void CloseShopWindow()
    {
        CloseUI<ShopWindow>();
    }

    internal void CloseDailyRewardWindow()
    {
        CloseUI<DailyRewardWindow>();
    }

    internal void OpenDailyRewardWindow()
    {
        UIManager.OpenUIWindow<DailyRewardWindow>();
    }
}
