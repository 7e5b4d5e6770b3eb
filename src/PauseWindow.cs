/*
 * Runs the in-level pause menu: it calls set_pause(false) when opening and set_pause(true) when
 * closing. The music and vibration toggles keep local flags loaded from PlayerModel, swap paired
 * on/off images and write each change back. A level-title panel slides in from the right on open
 * and slides back out in ExitAnim before the base exit animation runs. Continue hands closing to
 * GameingStatus, while exit switches straight to the main menu status.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TomatoPlugin;


public class PauseWindow : UIWindowBase
{
    /// <summary>
    /// Local copies of the player settings, reloaded from PlayerModel on every open and saved back
    /// on every toggle.
    /// </summary>
    bool isonmusic = true;
    bool vibration = true;
    public override void OnInit()
    {
        base.OnInit();

    }

    public override void OnClose()
    {
        base.OnClose();
        Game.GetInstence().set_pause(true);
        RemoveAllListener();
    }
    public override IEnumerator ExitAnim(UIAnimCallBack l_animComplete, UICallBack l_callBack, object[] objs)
    {
        // Starts the slide-out before the base exit animation; if the slide-in is still running,
        // ShowSlider stops it and the panel restarts from the fixed x of 960.
        ShowSlider(false);
        return base.ExitAnim(l_animComplete, l_callBack, objs);
    }
    public override void OnOpen()
    {
        isonmusic = PlayerModel.GetMusic();
        vibration = PlayerModel.GetVibrate();
        Game.GetInstence().set_pause(false); AudioManager.PlaySound2D("Snd_0003");
        AddOnClickListener("btn_continue", Btn_close);
        AddOnClickListener("btn_exit", Btn_exit);
        AddOnClickListener("btn_music", Btn_music);
        AddOnClickListener("btn_vibration", Btn_vibration);
        SetActive("img_btn_music_not", !isonmusic);
        SetActive("img_btn_music_yes", isonmusic);
        SetActive("img_btn_vibration_not", !vibration);
        SetActive("img_btn_vibration_yes", vibration);
        // The title is the localized prefix followed directly by the current level number.
        SetText("txt_gettime_title", string.Format(CfgData.GetLanString("Fight_2") + GameingStatus.curr_lv));
        SetText("txt_btn_exit", CfgData.GetLanString("Fight_6"));
        SetText("txt_continue", CfgData.GetLanString("Fight_5"));
        SetText("txt_music", CfgData.GetLanString("Fight_3"));
        SetText("txt_vibration", CfgData.GetLanString("Fight_4"));
        ShowSlider(true);
    }
    /// <summary>
    /// Always activates the panel and stops any animation on it before starting a new one. It then
    /// fades and moves along x between 1400 and 960 over 0.5 s: inward when isshow is true, outward
    /// otherwise. The optional callback runs when the move completes.
    /// </summary>
    private void ShowSlider(bool isshow = false, BuildWorld.AcFun callback = null)
    {
        SetActive("lay_gettime", true);
        GameObject lay_gettime = this.GetGameObject("lay_gettime");
        AnimSystem.StopAnim(lay_gettime, false);
        if (isshow)
        {
            AnimSystem.UguiAlpha(lay_gettime, 0, 1, 0.5f);
            AnimSystem.Move(lay_gettime, Vector3.right * 1400, Vector3.right * 960, 0,
                0.5f, true, InterpType.InOutBack, true, RepeatType.Once, -1, null,
                args =>
                {
                    // Both callers leave callback null, so it is checked before each call.
                    if (callback != null) callback();
                });
        }
        else
        {
            AnimSystem.UguiAlpha(lay_gettime, 1, 0, 0.5f);
            AnimSystem.Move(lay_gettime, Vector3.right * 960, Vector3.right * 1400, 0,
                0.5f, true, InterpType.InOutBack, true, RepeatType.Once, -1, null,
                args =>
                {
                    if (callback != null) callback();
                });

        }
    }
    private void Btn_vibration(InputUIOnClickEvent e)
    {
        // Flips the flag, shows the image that matches it and saves the new value right away;
        // Btn_music follows the same steps.
        vibration = !vibration;
        SetActive("img_btn_vibration_not", !vibration);
        SetActive("img_btn_vibration_yes", vibration);
        PlayerModel.SetVibrate(vibration);
    }
    private void Btn_music(InputUIOnClickEvent e)
    {
        isonmusic = !isonmusic;
        SetActive("img_btn_music_not", !isonmusic);
        SetActive("img_btn_music_yes", isonmusic);
        PlayerModel.SetMusic(isonmusic);
    }

    private void Btn_exit(InputUIOnClickEvent e)
    {
        // Leaves the level by entering the main menu status; this handler does not close the
        // window itself.
        ApplicationStatusManager.EnterStatus<MainMenuStatus>();
    }
    private void Btn_palyeagin(InputUIOnClickEvent e)
    {
        // With no stamina left, offers the shop on its energy tab instead of retrying.
        if (PlayerModel.GetInstence().GetHealthPower() <= 0)
        {
            AlterManager.GetInstence().InsufficientAlter
           ("3598", () =>
           {
               ShopWindow.defindx = (int)ShopWindow.shopindex.Power;
               ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenShopWindow();
           }, null);
        }
        else
        {
            // The retry event is sent 0.3 s later rather than straight away.
            Timer.DelayCallBack(0.3f, o => {
                GlobalEvent.DispatchEvent(GameingStatus.GameEvent.Retry);
            });

        }
    }
    private void Btn_close(InputUIOnClickEvent e)
    {
        // Closing is routed through GameingStatus rather than calling UIManager directly.
        ApplicationStatusManager.GetStatus<GameingStatus>().ClosePaushWindow();
    }
}
