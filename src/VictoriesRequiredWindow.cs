using UnityEngine;

/// <summary>
/// Level intro: the level number, the time limit and the win target (icon and count).
/// </summary>
public class VictoriesRequiredWindow : UIWindowBase
{
    public override void OnOpen()
    {
        LevelInfo info = Game.LvInfo;
        SetText("txt_lv_num", CfgData.GetLanString("Level_Info1") + " " + GameingStatus.curr_lv);
        SetText("txt_target", CfgData.GetLanString("Victory_1"));
        if (info == null)
        {
            return;
        }
        SetText("txt_time", string.Format("{0} {1:00}:{2:00}", CfgData.GetLanString("Victory_2"), Mathf.Floor(info.m_time / 60), Mathf.Floor(info.m_time % 60)));
        string icon = "UI_zhandou_guaiwu";
        int num = Game.GetInstence().NowLiveMonster;
        if (info.m_wintype == Game.WinType.Condition)
        {
            icon = PlayerModel.GetInstence().ItemData().GetLineFromKey(info.m_target).GetString("icon");
            num = info.m_target_num;
        }
        else if (info.m_wintype == Game.WinType.Boxdienum)
        {
            icon = PlayerModel.GetInstence().SceneObjectData().GetLineFromKey(info.m_target).GetString("pic");
            num = info.m_target_num;
        }
        UGUITool.set_icon(GetImage("img_icon"), icon, false);
        SetText("txt_num", "X" + num);
        AnimSystem.UguiAlpha(gameObject, 0, 1, 0.3f);
    }

    /// <summary>
    /// The stage waits under the intro; play begins as it closes.
    /// </summary>
    public override void OnClose()
    {
        Game.GetInstence().set_pause(true);
    }
}
