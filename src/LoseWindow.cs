/*
 * Runs the stage-failure screen. OnOpen wires the buttons and loads the settings table into dt.
 * DoAction then picks a layout from the game's failure type: either a time or life revive offer
 * with a countdown in one-second steps, or the final failure panel. The countdown, the continue
 * button and the ad revive button share isstop and is_revive_ad_play, which stop or pause pending
 * ticks. When the countdown runs out or a continue attempt fails, ShowEnd reports the real loss
 * and animates the failure panel into the retry menu.
 */
using System;
using TableTool;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗失败窗口
/// </summary>
public class LoseWindow : UIWindowBase
{
    /// <summary>
    /// Settings table whose rows give the amounts shown in the revive offer and the countdown
    /// length; ShowGetTime, ShowGetLife and AdClose read it, so it must be loaded first.
    /// </summary>
    DataTable dt;
    //倒计时是否停止
    bool isstop;
    /// <summary>
    /// Pending one-second tick; CountDown destroys any existing one before scheduling the next, so
    /// only one tick chain runs at a time.
    /// </summary>
    TimerEvent te;//倒计时回调
    /// <summary>
    /// True while a revive ad is running; CountDown returns at once in that state, so the offer
    /// freezes until AdClose clears the flag.
    /// </summary>
    bool is_revive_ad_play = false;//广告播放状态



    #region 【基本事件定义】



    //窗口开启事件处理
    public override void OnOpen()
    {
        isstop = false;

        InitTxt();

        //注册按键事件
        AddOnClickListener("btn_return", Btn_return);
        AddOnClickListener("btn_continue", Btn_continue);
        AddOnClickListener("btn_free", Btn_free);
        AddOnClickListener("btn_all_continue", Btn_all_continue);
        AddOnClickListener("btn_again", Btn_again);


        //从表中获取数据
        dt = PlayerModel.GetInstence().SetData();
        // Shows either the usable free-revive button or its disabled twin, depending on whether an
        // ad revive is currently available.
        Updateadbtn();

        AD.PlayInterstitial(405, EnumEvents.AD.I_LevelFaild);
    }
    #endregion

    #region  【动作】
    public void DoAction()
    {
        this.isstop = false;
        //清空UI上的所有组件
        ClearWindow();

        //功能逻辑
        var type = Game.GetInstence().StageFaildType;
        // TIME and LIFE show a revive offer with a countdown, and BOX goes straight to the failure
        // panel; any other value leaves every panel hidden after ClearWindow.
        switch (type)
        {
            case Game.FaildType.TIME:
                ShowGetTime();
                break;

            case Game.FaildType.LIFE:
                ShowGetLife();
                break;

            case Game.FaildType.BOX:
                ShowEnd();
                break;
        }
    }

    //清空UI上的所有组件
    void ClearWindow()
    {
        //隐藏所有UI
        SetActive("lay_gettime", false);
        SetActive("lay_pop_time", false);
        SetActive("lay_failure", false);
        SetActive("lay_again_failure", false);

        SetActive("img_gethard_icon", false);
        SetActive("img_get_icon", false);
    }

    //显示获取时间
    void ShowGetTime()
    {
        ClearWindow();
        SetActive("lay_gettime", true);
        SetActive("img_get_icon", true);
        SetText("txt_get_num", "x" + dt.GetLineFromKey("fuhuo_add_time").GetString("val"));
        SetText("txt_dim_num", "x" + dt.GetLineFromKey("fuhuo_zuanshi").GetString("val"));
        ShowSlider(true);
        // Countdown length in seconds, passed as both current and max so the slider starts full.
        float time = dt.GetLineFromKey("fuhuo_daojishi").GetFloat("val");
        CountDown(time, time);
    }

    //显示获取生命提示
    void ShowGetLife()
    {
        ClearWindow();

        SetActive("lay_gettime", true);
        SetActive("img_gethard_icon", true);
        SetText("txt_get_num", "x" + dt.GetLineFromKey("fuhuo_add_life").GetString("val"));
        SetText("txt_dim_num", "x" + dt.GetLineFromKey("fuhuo_zuanshi").GetString("val"));
        ShowSlider(true);

        float time = dt.GetLineFromKey("fuhuo_daojishi").GetFloat("val");
        CountDown(time, time);
    }

    /// <summary>
    /// 倒计时计时
    /// </summary>
    /// <param name="num"></param>
    public void CountDown(float num, float max)
    {
        // A paused or stopped countdown simply drops this tick, which ends the chain; only another
        // CountDown call, such as the one in AdClose, starts it again.
        if (is_revive_ad_play) return;
        //判断倒计时是否停止,如果停止返回,不让他继续倒计时
        if (isstop) return;

        if (te != null)
        {
            Timer.DestroyTimer(te);
            te = null;
        }

        SetSlider("sl_countdown", num / max);

        // Trace with max 10: calls at 10, 9, … 0 set the slider to 1.0, 0.9, … 0.0 one second
        // apart. The call with 0 drops num to -1 and shows the failure panel, so the panel appears
        // about max seconds after the start.
        num -= 1;
        if (num < 0)
        {
            //倒计时完后掉用UI失败时的UI弹出
            ShowEnd();
            return;
        }

        te = Timer.DelayCallBack(1, (args) =>
        {
            // Cleared before recursing so the next call does not try to destroy the timer that is
            // currently firing.
            te = null;
            CountDown(num, max);
        });
    }

    //进度条出入场动效
    void ShowSlider(bool isshow = false, BuildWorld.AcFun callback = null)
    {
        // Activated even when hiding, so the slide-out stays visible. The panel slides between x
        // 1400 and x 960 over 0.5s while fading, and the callback runs when the move finishes.
        SetActive("lay_gettime", true);
        GameObject go = GetGameObject("lay_gettime");
        AnimSystem.StopAnim(go, false);
        if (isshow)
        {
            AnimSystem.UguiAlpha(go, 0, 1, 0.5f);
            AnimSystem.Move(go, Vector3.right * 1400f, Vector3.right * 960f, 0, 0.5f, true, InterpType.InOutBack, false, RepeatType.Once, -1, null, new AnimCallBack((arg) =>
              {
                  if (callback != null)
                  {
                      callback();
                  }
              }));
        }
        else
        {
            AnimSystem.UguiAlpha(go, 1, 0, 0.5f);
            AnimSystem.Move(go, Vector3.right * 960f, Vector3.right * 1400f, 0, 0.5f, true, InterpType.InOutBack, false, RepeatType.Once, -1, null, new AnimCallBack((arg) =>
            {
               if (callback != null)
               {
                   callback();
               }
            }));
        }
    }

    //增加时间的ui+1:10s
    void ShowAddTimeAni(BuildWorld.AcFun fun = null)
    {
        ClearWindow();
        // ClearWindow has just hidden lay_gettime; ShowSlider with no arguments reactivates it and
        // slides it out while the pop-up rises.
        ShowSlider();
        SetActive("lay_pop_time", true);

        SetText("txt_pop_num", "+" + dt.GetLineFromKey("fuhuo_add_time").GetString("val"));

        GameObject go = GetGameObject("lay_pop_time");
        AnimSystem.StopAnim(go, false);

        // The pop-up rises from 200 below into place over 0.6s and stays about 2s. It then fades
        // and rises 200 up, and only after that move completes does fun run.
        AnimSystem.Move(go, Vector3.down * 200f, Vector3.zero, 0, 0.6f, true, InterpType.InOutBack);
        AnimSystem.UguiAlpha(go, 0f, 1f, 0.6f);

        Timer.DelayCallBack(2f, (a) =>
        {
            AnimSystem.UguiAlpha(go, 1, 0, 0.4f);
            AnimSystem.Move(go, Vector3.zero, Vector3.up * 200f, 0, 0.5f, true, InterpType.InOutBack, false, RepeatType.Once, -1, null, new AnimCallBack((arg) =>
             {
                 if (fun != null)
                     fun();
             }));
        });
    }

    //显示失败界面ui
    void ShowEnd()
    {
        ClearWindow();

        SetActive("lay_failure", true);
        // Reports the actual stage loss to the game each time this panel is shown.
        Game.GetInstence().StageLoseReal();
        GameObject go = GetGameObject("lay_failure");
        AnimSystem.StopAnim(go, false);
        AnimSystem.UguiAlpha(go, 0f, 1f, 0.8f);

        // The failure panel fades in over 0.8s and waits until 2s, then fades out over 0.5s. Only
        // when that fade completes does the retry menu appear, with its background, img_fox and
        // buttons animating in.
        Timer.DelayCallBack(2f, (a) =>
         {
             AnimSystem.UguiAlpha(go, 1, 0, 0.5f, 0, InterpType.Default, true, false, RepeatType.Once, -1, new AnimCallBack((arg) =>
             {
                 SetActive("lay_again_failure", true);
                 AnimSystem.UguiAlpha(GetGameObject("img_agin_bg"), 0, 1, 0.3f);
                 AnimSystem.UguiAlpha(GetGameObject("img_fox"), 0, 1, 0.5f);
                 AnimSystem.Move(GetGameObject("img_fox"), Vector3.left * 500f, Vector3.zero, 0f, 0.6f, true, InterpType.InOutBack);
                 AnimSystem.Move(GetGameObject("lay_btns"), Vector3.down * 500f, Vector3.zero, 0f, 0.5f, true, InterpType.InOutBack);
             }));
         });

    }

    //UI文本改语言
    void InitTxt()
    {
        // The localized text stores line breaks as a backslash followed by n; Replace turns them
        // into real newlines.
        SetText("txt_fox_talk", CfgData.GetLanString("Fail_1").Replace(@"\n", "\n"));
        SetText("txt_all_continue", CfgData.GetLanString("Fail_2"));
        SetText("txt_again", CfgData.GetLanString("Fail_3"));
        SetText("txt_continue", CfgData.GetLanString("Fight_5"));

        #region 【获取时的文本】
        SetText("txt_gettime_title", CfgData.GetLanString("Fight_7"));
        SetText("txt_get_words", CfgData.GetLanString("Fight_8"));
        SetText("txt_gettime_tip", CfgData.GetLanString("Fight_9"));
        SetText("txt_countdown", CfgData.GetLanString("Fight_10"));
        SetText("txt_free", CfgData.GetLanString("Fight_11"));
        SetText("txt_free1", CfgData.GetLanString("Fight_11"));

        #endregion

        UGUITool.set_icon(GetImage("img_failure"), "UI_jiesuan_shibai");
    }
    #endregion

    #region 【回调事件处理】

    //继续游戏
    void Btn_continue(InputUIOnClickEvent e = null)
    {
        // Stops the revive countdown: its pending tick still fires, but CountDown returns early.
        isstop = true;
        // A null event means the call came from the ad revive callback rather than a button press,
        // and this is passed on to ContinueGame as is_no_ad.
        bool is_no_ad = e == null;
        // The first callback runs when continuing succeeds: it slides the offer out and, for a
        // time failure, shows the added-time pop-up. The second runs on failure and shows the
        // final panel.
        ApplicationStatusManager.GetStatus<GameingStatus>().ContinueGame(() =>
        {
            switch (Game.GetInstence().StageFaildType)
            {
                case Game.FaildType.TIME:
                    ShowSlider();
                    ShowAddTimeAni();
                    break;

                default:
                    ShowSlider();
                    break;
            }
        }, () =>
        {
            Debug.Log("======钱没有======");
            ShowEnd();
        }, is_no_ad);
    }

    //回放按钮回调
    void Btn_again(InputUIOnClickEvent inputEvent)
    {
        // The flag is set before the status switch so MainMenuStatus can read it when it is
        // entered.
        MainMenuStatus.reopen_level_info = true;
        ApplicationStatusManager.EnterStatus<MainMenuStatus>();
    }

    //退出游戏
    void Btn_return(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.EnterStatus<MainMenuStatus>();
    }

    void Updateadbtn()
    {
        bool iscanrevive = AD.GetInstence().ADCanRevive();

        SetActive("btn_free", iscanrevive);
        SetActive("btn_free_notuse", !iscanrevive);
    }

    void AdClose(params object[] args)
    {
        // Unsubscribes itself so it handles only one ad close per Btn_free press, then restarts
        // the countdown from full. If the revive callback has already run, isstop is true and the
        // restarted countdown returns at once.
        GlobalEvent.RemoveEvent(BuildWorld.Event4Game.AdClose, AdClose);
        is_revive_ad_play = false;
        float time = dt.GetLineFromKey("fuhuo_daojishi").GetFloat("val");
        CountDown(time, time);
    }

    void Btn_free(InputUIOnClickEvent e = null)
    {
        // Pauses the countdown before the ad starts; AdClose clears the flag again. On a
        // successful revive the button states are refreshed and Btn_continue runs with no event.
        is_revive_ad_play = true;
        GlobalEvent.AddEvent(BuildWorld.Event4Game.AdClose, AdClose);

        AD.GetInstence().ADRevive(() =>
        {
            Updateadbtn();
            Btn_continue();
        });
    }

    void Btn_all_continue(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.EnterStatus<MainMenuStatus>();
    }
    #endregion
}
