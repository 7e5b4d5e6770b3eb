/*
 * Popup listing award items with icons and counts, closed by tapping the background or by an
 * optional timer. SetContent fills and animates it and starts its sounds. Btn_cancel runs the
 * caller's callback before closing, and OnClose stops the second sound and clears the created
 * items.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
public class AlterAwardWindow : UIWindowBase
{
    Action _cancel;
    TimerEvent te;

    public override void OnClose()
    {
        AudioManager.StopSound2D("Snd_0026");
        RemoveAllListener();
        CleanItem();

    }

    public override void OnOpen()
    { 
        AddOnClickListener("btn_img_bg", Btn_cancel);

        UGUITool.set_icon(GetImage("img_aw"), "UI_Award");
    }
    void Btn_cancel(InputUIOnClickEvent inputEvent)
    {
        if (te != null)
        {
            Timer.DestroyTimer(te);
        }

        if (_cancel != null)
        {
            _cancel();
        }
        UIManager.CloseUIWindow(this);
    }

    internal void SetContent(float time,Action cancel,string[] ids,string[] nums)
    {
        _cancel = cancel;
        if (time != 0)
        {
            // The callback nulls te before calling Btn_cancel, so the closing path does not
            // destroy the timer that is already firing.
            te = Timer.DelayCallBack(time, (param) =>
            {
                te = null;
                Btn_cancel(null);
            });
        }
        // ids and nums are parallel arrays: nums[i] is the count shown for ids[i], so nums must be
        // at least as long as ids.
        for (int i = 0, max = ids.Length; i < max; i++)
        {
            UIBase b = CreateItem("item_award_goods", "lay_goods");
            SingleData sd = PlayerModel.GetInstence().ItemData().GetLineFromKey(ids[i]);
            string num = nums[i];
            UGUITool.set_icon(b.GetImage("img_icon"), sd.GetString("icon"));
            b.SetText("txt_num", num);
        }
        GameObject bg = GetGameObject("btn_img_bg");
        GameObject content = GetGameObject("lay_al");
        AnimSystem.UguiAlpha(bg, 0.1f, 1f, 0.3f);
        AnimSystem.Move(content, Vector3.down * 120, Vector3.zero, 0f, 0.2f, true, InterpType.OutBack);
        AnimSystem.UguiAlpha(content, 0.1f, 1f, 0.1f);
        AudioManager.PlaySound2D("Snd_0021");
        AudioManager.PlaySound2D("Snd_0026", 1, true);
    }


}
