/*
 * Runs one level of play as an application status. On entry it gathers resource names: fixed UI
 * and model names plus the monster prefabs from the current level's map. It shows the loading
 * window with that list. Once loading completes, it subscribes the game-event handlers, builds the
 * world, places the camera, starts Game and runs a timed UI sequence. On exit it reverses this: it
 * resets relivenum and isingame, removes the same handlers, destroys both worlds and unloads the
 * same resource list. Retry and Next_lv re-enter this status to restart or advance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

public class GameingStatus : IApplicationStatus
{
    public enum GameEvent
    {
        Win = 0,
        Lose = 1,
        Retry = 2,
        Next_lv = 3,
        TimeUp = 4,
    }
    /// <summary>
    /// True from OnEnterStatus to OnExitStatus; Lose ignores calls while it is false.
    /// </summary>
    public static bool isingame =false;
    /// <summary>
    /// The level to build is read on entry; MainMenuStatus.StartGame sets it and Next_lv increments
    /// it.
    /// </summary>
    public static int curr_lv = 1;

    /// <summary>
    /// Kept so OnExitStatus unloads exactly the names that were loaded on entry.
    /// </summary>
    private List<string> res;

    public override void OnExitStatus()
    {
        AlterManager.relivenum = 0;
        isingame = false;
        // These removals mirror the AddEvent calls made in the loading callback.
        GlobalEvent.RemoveEvent(GameEvent.Win, Win);
        GlobalEvent.RemoveEvent(GameEvent.Lose, Lose);
        GlobalEvent.RemoveEvent(GameEvent.TimeUp, TimeUp);
        GlobalEvent.RemoveEvent(GameEvent.Next_lv, Next_lv);
        GlobalEvent.RemoveEvent(GameEvent.Retry, Retry);
        BuildWorld.GetInstence().DestroyWorld();
        Game.GetInstence().DestroyWorld();
        LoadManager.GetInstance().UnLoadRes(res);
    }

    /// <summary>
    /// Walks the x_pos by y_pos grid of the first monster layer only. Cells holding "2000" or
    /// "3000" are skipped, and every other cell's key is looked up in the monster table to get its
    /// prefab name. Repeated monsters give repeated names; UnLoadRes de-duplicates later.
    /// </summary>
    public List<string> GetLevelRes()
    {
        LevelInfo info = LevelInfo.GetInstence().GetMapInfo(curr_lv);
        int x_pos = info.m_x_pos;
        int y_pos = info.m_y_pos;
        SingleData sd = null;
        List<string> res = new List<string>();
        string prefab = null;
        for (int i = 0; i < x_pos; i++)
        {
            for (int j = 0; j < y_pos; j++)
            {
                string temp = info.all_monster_data[0][i, j];
                if (temp != "2000" & temp != "3000")
                {
                    sd = PlayerModel.GetInstence().MonsterData().GetLineFromKey(temp);
                    prefab = sd.GetString("prefab");
                    res.Add(prefab);
                }
            }
        }
        return res;
    }

    /// <summary>
    /// Like GetLevelRes, but covers every layer up to monsterCondition.Length and adds three fixed
    /// effect and UI names for each monster cell. For example, 2 layers with 3 monster cells each
    /// give 6 prefab names plus 18 fixed names, which is 24 entries.
    /// </summary>
    public List<string> GetLevelMonsterRes()
    {
        LevelInfo info = LevelInfo.GetInstence().GetMapInfo(curr_lv);
        int x_pos = info.m_x_pos;
        int y_pos = info.m_y_pos;
        SingleData sd;
        List<string> res = new List<string>();
        string prefab;
        string[,] monsters;
        for (int k = 0; k < info.monsterCondition.Length; k++)
        {
            monsters = info.all_monster_data[k];
            for (int i = 0; i < x_pos; i++)
            {
                for (int j = 0; j < y_pos; j++)
                {
                    string temp = monsters[i, j];
                    if (temp != "2000" & temp != "3000")
                    {
                        sd = PlayerModel.GetInstence().MonsterData().GetLineFromKey(temp);
                        prefab = sd.GetString("prefab");
                        res.Add(prefab);
                        res.Add("EFX_res_landing");
                        res.Add("EFX_res_landingsmoke");
                        res.Add("Head_Info");
                    }
                }
            }
        }
        return res;
    }

    public override void OnEnterStatus()
    {
        isingame = true;
        res = new List<string>() { "VictoriesRequiredWindow","StageGoWindow", "GameingWindow", "PlayerControlWindow" ,"MOD_around_00"};
        res.AddRange(GetLevelRes());
        res.AddRange(GetLevelMonsterRes());
        LoadManager.GetInstance().ShowLoading(res, () =>
        {
            // Handlers are registered only inside the load-complete callback, so these events are
            // not handled here while loading is still running.
            GlobalEvent.AddEvent(GameEvent.Win, Win);
            GlobalEvent.AddEvent(GameEvent.Lose, Lose);
            GlobalEvent.AddEvent(GameEvent.TimeUp, TimeUp);
            GlobalEvent.AddEvent(GameEvent.Next_lv, Next_lv);
            GlobalEvent.AddEvent(GameEvent.Retry, Retry);
            BuildWorld.GetInstence().Build(curr_lv);
            
            Player player = BuildWorld.GetInstence().GetPlayer();
            // The camera starts 28 units above the player and 12.3 units toward negative z. It is
            // then told to lerp from there toward the player at rate 0.05.
            Vector3 camerapos = player.transform.position+ Vector3.up * 28 + Vector3.back * 12.3f;
            CameraMove cameras = BuildWorld.GetInstence().GetCameras();
            cameras.transform.position = camerapos;
            cameras.SetLerp(camerapos, player.transform.position,0.05f);
            Game.GetInstence().StartGame(curr_lv);
            // Timeline measured from load completion: at 1s the requirements window appears, at
            // 1.5s the camera moves to its game position, and at 3.2s the requirements window
            // closes and the HUD, controls and stage-go window open.
            Timer.DelayCallBack(1f, (object[] o) =>
            {
                OpenVictoriesRequiredWindow();
            });

            Timer.DelayCallBack(1.5f, (o) =>
            {
                BuildWorld.GetInstence().GetCameras().SetGamePos();
            });

            Timer.DelayCallBack(3.2f, (object[] o) =>
            {
                CloseVictoriesRequiredWindow();
                OpenGameingWindow();
                OpenPlayerControlWindow();
                ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenStageGoWindow();
            });
        }, 0, -1, "Loading");
    }

    public void TimeUp(object[] args)
    {
        
    }

    public void Retry(object[] args)
    {
        ApplicationStatusManager.EnterStatus<GameingStatus>();
    }
    
    public void Next_lv(object[] args)
    {
        // Advances only while the total number of normal maps is above the current level; for
        // example, with 10 maps and curr_lv 10 nothing happens.
        int num=LevelInfo.GetAllMapNum("allNormalMapInfo");
        if (num > curr_lv)
        {
            curr_lv++;
            ApplicationStatusManager.EnterStatus<GameingStatus>();
        }

    }

    public void OpenGameingWindow()
    {
        OpenUI<GameingWindow>();
    }

    public void OpenPlayerControlWindow()
    {
        OpenUI<PlayerControlWindow>();
    }

    public void CloseGameingWindow()
    {
        CloseUI<GameingWindow>();
    }

    public void ClosePlayerControlWindow()
    {
        CloseUI<PlayerControlWindow>();
    }

    public void Lose(object[]args=null)
    {
        // Acts only during play and only when Game reports StageLost.
        if (!isingame || !Game.GetInstence().StageLost)
            return;
        // Offers "AD_Relive" when a video can play, otherwise "gameing". Only "AD_Relive" is
        // subject to the two-relive cap in InsufficientAlter.
        string item = "gameing";
        if (AD.CanPlayVideo())
            item = "AD_Relive";
        // Accepting tries to continue the stage; success counts one more relive, and failure opens
        // the shop on the tab set below.
        AlterManager.GetInstence().InsufficientAlter(item, () => {
            ApplicationStatusManager.GetStatus<GameingStatus>().ContinueGame(() => {
                AlterManager.relivenum++;
            }, () => {
                // Continue failure sends the player to the diamond tab.
                ShopWindow.defindx = (int)ShopWindow.shopindex.Present;
                ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenShopWindow();
            });
        }, () => {
            // Declining shows the failure window, but only if it isn't already open, so repeated
            // losses don't stack windows.
            FailureWindow f = UIManager.GetUI<FailureWindow>();
            if (f == null)
                f = OpenUI<FailureWindow>();
        });
    }

    public void CloseLose(object[] args = null)
    {
        CloseUI<LoseWindow>();
    }

    public void Win(object[] args = null)
    {
        OpenUI<WinWindow>();
    }

    public void CloseWinWindow()
    {
        // Closes only when the window exists.
        WinWindow window = UIManager.GetUI<WinWindow>();
        if (window != null)
            CloseUI<WinWindow>();
    }

    public void OpenPauseWindow()
    {
        OpenUI<PauseWindow>();
    }

    public void ClosePaushWindow()
    {
        CloseUI<PauseWindow>();
    }

    public void OpenVictoriesRequiredWindow()
    {
        OpenUI<VictoriesRequiredWindow>();
    }

    public void CloseVictoriesRequiredWindow()
    {
        CloseUI<VictoriesRequiredWindow>();
    }

    /// <summary>
    /// Runs ok when StageContine reports success, otherwise cancel; either callback may be null.
    /// </summary>
    public void ContinueGame(BuildWorld.AcFun ok, BuildWorld.AcFun cancel, bool isAD = false)
    {
        // isAD is passed through as the first argument and the second argument is always false;
        // Lose calls this with isAD left false.
        if (Game.GetInstence().StageContine(isAD, false))
        {
            if (ok != null)
                ok();
        }
        else if (cancel != null)
        {
            cancel();
        }
    }

}
