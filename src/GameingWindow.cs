/*
 * In-game HUD. On open it animates its panel in and listens to Game events for the clock, monster
 * deaths and score, then draws the goal counter and score once. OnClose removes the same three
 * listeners. The goal counter's icon and count depend on the stage's win type: live monsters, an
 * item condition, or a scene object count. The last two are keyed by the first entry of p_key.
 */
using System.Collections.Generic;
using ObroRix;
using UnityEngine;

/// <summary>
/// 游戏中
/// </summary>
public class GameingWindow : UIWindowBase
{
    public override void OnOpen()
    {
        GameObject anigo = GetGameObject("lay_ani");

        AnimSystem.StopAnim(anigo, false);
        AnimSystem.UguiAlpha(anigo, 0, 1, 0.2f, 0, InterpType.Default, true, false, RepeatType.Once, -1, null, null);
        AnimSystem.UguiMove(anigo, Vector3.up * 200, Vector3.zero, 0.3f, 0, InterpType.OutBack, false, RepeatType.Once, -1, null, null);
        AddOnClickListener("btn_return", Return);
        GlobalEvent.AddEvent(BuildWorld.Event4Game.Clock, Clock);
        GlobalEvent.AddEvent(BuildWorld.Event4Game.monsterdie, NowLiveMonster);
        GlobalEvent.AddEvent(BuildWorld.Event4Game.AddScore, AddScore);
        // Return checks IsStart again, so a click while the guide runs does nothing.
        GetGameObject("btn_return").SetActive(!GuideSyetem.Instance.IsStart);
        // Called directly so the HUD shows values before any event arrives.
        AddScore();
        NowLiveMonster();
    }

    private void NowLiveMonster(object[] args = null)
    {
        SingleData item = null;
        // An unknown win type or a null dictionary leaves the icon and text empty.
        string itemid = string.Empty;
        int num = 0;

        string icon = string.Empty;
        string numtxt = string.Empty;

        List<string> p_key = Game.GetInstence().p_key;
        switch (Game.GetInstence().StageWintype)
        {
            case Game.WinType.Monster:
                icon = "UI_zhandou_guaiwu";
                numtxt = "X" + Game.GetInstence().NowLiveMonster.ToString();
                break;
            case Game.WinType.Condition:
                itemid = p_key[0];
                if (Game.GetInstence().victorycondition != null)
                {
                    // TryGetValue leaves num at 0 when the key is missing.
                    Game.GetInstence().victorycondition.TryGetValue(itemid, out num);
                    item = PlayerModel.GetInstence().ItemData().GetLineFromKey(itemid);
                    icon = item.GetString("icon");
                    numtxt = "X" + num.ToString();
                }
                break;
            case Game.WinType.Boxdienum:
                itemid = p_key[0];
                if (Game.GetInstence().boxdienumwin != null)
                {
                    Game.GetInstence().boxdienumwin.TryGetValue(itemid, out num);
                    item = PlayerModel.GetInstence().SceneObjectData().GetLineFromKey(itemid);
                    icon = item.GetString("pic");
                    numtxt = "X" + num.ToString();
                }
                break;
            default:
                break;
        }
        UGUITool.set_icon(GetImage("img_icon"), icon, false);
        SetText("txt_num", numtxt);
    }

    private void AddScore(object[] args = null)
    {



        GetSlider("sl_info").value = Game.GetInstence().now_score_per;

        for (int i = 0; i < 3; i++)
        {
            GetGameObject("img_info_star_0" + i).SetActive(false);
        }
        // Stars from index 0 up to Star - 1 are shown. Star 2 shows img_info_star_00 and _01, and
        // Star 0 shows none.
        var t = Game.GetInstence().Star - 1;
        if (t > -1)
        {
            for (int i = 0; i <= t; i++)
            {
                GetGameObject("img_info_star_0" + i).SetActive(true);

            }
        }
    }

    public override void OnClose()
    {
        GlobalEvent.RemoveEvent(BuildWorld.Event4Game.Clock, Clock);
        GlobalEvent.RemoveEvent(BuildWorld.Event4Game.monsterdie, NowLiveMonster);
        GlobalEvent.RemoveEvent(BuildWorld.Event4Game.AddScore, AddScore);
    }

    void Clock(object[] args)

    {
        // args[0] is the time in seconds as a float. For example, 125.7 shows 02:05.
        float time = (float)args[0];
        float mm = Mathf.Floor(time / 60);
        float ss = Mathf.Floor(time % 60);
        SetText("txt_info_time", string.Format("{0:00}:{1:00}", mm, ss));
    }

    private void Return(InputUIOnClickEvent inputEvent)
    {
        if(!GuideSyetem.Instance.IsStart)
        {
            ApplicationStatusManager.GetStatus<GameingStatus>().OpenPauseWindow();
            // joy_need_init is set only when the pause window was opened.
            Game.GetInstence().joy_need_init = true;
        }
       
    }
}
