/*
 * Message popup that can close itself after a delay and can show a live mm:ss countdown in place
 * of a [time] marker in its text. SetContent sets up both timers and the entry animation.
 * BackClock ticks the countdown and closes the window at zero through Btn_cancel, which runs the
 * caller's callback first.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
public class AlterWindow : UIWindowBase
{
    Action _cancel;
    TimerEvent te;
    public float _backtime;
    TimerEvent clock_timer;
    string _timestr = "AlterTimeClock";
    string _content = string.Empty;
    public override void OnClose()
    {
        if (clock_timer != null)
        {
            Timer.DestroyTimer(clock_timer);
            clock_timer = null;
        }
    }

    public override void OnOpen()
    {
        AddOnClickListener("btn_img_bg", Btn_cancel);
    }
    void Btn_cancel(InputUIOnClickEvent inputEvent)
    {
        if (te != null)
        {
            Timer.DestroyTimer(te);
            te = null;
        }

        if (_cancel != null)
        {
            _cancel();
        }
        UIManager.CloseUIWindow(this);
    }

    internal void SetContent(string content,float time, Action cancel,float backtime)
    {
        _backtime = backtime;
        _cancel = cancel;
        // Turns literal backslash-n pairs in the passed text into real line breaks before the text
        // is kept in _content.
        content = content.Replace("\\n", "\n");
        _content = content;
        SetText("txt_content", content);
        // _content keeps the unreplaced text so each tick can substitute a fresh time. For 125
        // seconds, minute is 2 and sec is 5, shown as 02:05.
        if (_backtime > 0)
        {
            float minute = Mathf.Floor(_backtime/60f);
            float sec = _backtime % 60;
            SetText("txt_content", _content.Replace("[time]", string.Format("{0:00}:{1:00}",minute,sec)));
            clock_timer = Timer.AddTimer(1f, false, -1, _timestr, BackClock);
        }
        if (time > 0)
        {
            te = Timer.DelayCallBack(time,(param) =>
            {
                te = null;
                Btn_cancel(null);
            });
        }
        GameObject bg = GetGameObject("btn_img_bg");
        GameObject panel = GetGameObject("lay_al");
        AnimSystem.UguiAlpha(bg, 0.1f, 1f, 0.3f);
        AnimSystem.Move(panel, Vector3.down*120, Vector3.zero, 0f, 0.2f, true,InterpType.OutBack);
        AnimSystem.UguiAlpha(panel, 0.1f, 1f, 0.1f);
    }
    void BackClock(object[] l_objs=null)
    {
        // Counts down one unit per tick. At zero the clock timer is destroyed before closing, so
        // it cannot fire again.
        _backtime--;
        if (_backtime<=0)
        {
            if (clock_timer != null)
            {
                Timer.DestroyTimer(clock_timer);
                clock_timer = null;
            }
            Btn_cancel(null);
            return;
        }
        float minute = Mathf.Floor(_backtime / 60f);
        float sec = _backtime % 60;
        SetText("txt_content", _content.Replace("[time]", string.Format("{0:00}:{1:00}", minute, sec)));
    }

}
