/*
 * Stage-failure screen. On open it hides the guide, sets its localized texts and runs ShowEnd,
 * which tells Game the stage is lost and plays a two-step reveal. First lay_failure fades in.
 * After a two-second delay it fades out, and when that fade ends the retry panel appears with its
 * background, fox image and buttons fading and sliding in. Both buttons enter MainMenuStatus;
 * retry sets reopen_level_info first.
 */
using ObroRix;
using UnityEngine;

/// <summary>
/// 失败
/// </summary>
public class FailureWindow : UIWindowBase
{
    public override void OnClose()
    {

    }

    public override void OnOpen()
    {
        GuideSyetem.Instance.Hide();
        AddOnClickListener("btn_all_continue", Btn_all_continue);
        AddOnClickListener("btn_again", Btn_again);
        InitLanguage();
        ShowEnd();
    }

   
    void InitLanguage()
    {
        // Literal backslash-n pairs in the text become line breaks.
        SetText("txt_fox_talk", CfgData.GetLanString("Fail_1").Replace("\\n","\n"));
        SetText("txt_again", CfgData.GetLanString("Fail_3"));
        SetText("txt_all_continue", CfgData.GetLanString("Fail_2"));
        UGUITool.set_icon(GetImage("img_failure"), "UI_jiesuan_shibai", false);
    }
    /// <summary>
    /// 再来一次
    /// </summary>
    private void Btn_again(InputUIOnClickEvent inputEvent)
    {
        MainMenuStatus.reopen_level_info = true;
        ApplicationStatusManager.EnterStatus<MainMenuStatus>();
    }

    /// <summary>
    /// 全部继续
    /// </summary>
    private void Btn_all_continue(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.EnterStatus<MainMenuStatus>();
    }
    #region 失败显示结算
    /// <summary>
    /// 显示
    /// </summary>
    void ShowEnd()
    {
        // Both layers start hidden, so only lay_failure shows during the first fade.
        ClearWindow();
        SetActive("lay_failure", true);
    Game.GetInstence().StageLoseReal();
        GameObject panel = GetGameObject("lay_failure");
        // Stops any running animation on the panel before the new fade starts.
        AnimSystem.StopAnim(panel);
        AnimSystem.UguiAlpha(panel, 0, 1, 0.8f, 0, InterpType.Default, true, false, RepeatType.Once, -1, null, null);
        Timer.DelayCallBack(2f, (objs) =>
        {
            // Runs after the two-second wait. The retry layer appears only in this fade-out's
            // completion callback.
            AnimSystem.UguiAlpha(panel, 1, 0, 0.5f, 0, InterpType.Default, true, false, RepeatType.Once, -1, (args) =>
            {
                SetActive("lay_again_failure", true);
                AnimSystem.UguiAlpha(GetGameObject("img_agin_bg"), 0, 1, 0.3f, 0, InterpType.Default, true, false, RepeatType.Once, -1, null, null);
                AnimSystem.UguiAlpha(GetGameObject("img_fox"), 0, 1, 0.5f, 0, InterpType.Default, true, false, RepeatType.Once, -1, null, null);
                AnimSystem.Move(GetGameObject("img_fox"), Vector3.left * 500, Vector3.zero, 0, 0.6f, true, InterpType.InOutBack, false, RepeatType.Once, -1, null, null);
                AnimSystem.Move(GetGameObject("lay_btns"), Vector3.down * 500, Vector3.zero, 0, 0.5f, true, InterpType.InOutBack, false, RepeatType.Once, -1, null, null);
            },null);
        });

    }
    #endregion

    #region

    void ClearWindow()
    {
        SetActive("lay_failure", false);
        SetActive("lay_again_failure", false);
    }
    #endregion
}
