/// <summary>
/// Once-a-day offer to try a locked hero in the next level: the first RoleData hero not unlocked.
/// </summary>
public class RoleTrialWindow : UIWindowBase
{
    string roleid;

    public override void OnOpen()
    {
        AddOnClickListener("btn_try", Btn_try);
        AddOnClickListener("btn_close", Btn_close);

        PlayerModel pm = PlayerModel.GetInstence();
        roleid = null;
        foreach (string id in pm.RoelData().TableIDs)
        {
            if (pm.LoadInfo("unlock_" + id) == 0)
            {
                roleid = id;
                break;
            }
        }
        // With every hero unlocked there is nothing to try.
        SetActive("btn_try", roleid != null);
        if (roleid == null) return;

        SingleData sd = pm.RoelData().GetLineFromKey(roleid);
        SetText("txt_name", CfgData.GetLanString(sd.GetString("language_name")));
        SetText("txt_des", CfgData.GetLanString(sd.GetString("language_des")));
        UGUITool.set_icon(GetImage("img_icon"), sd.GetString("icon"));
    }

    /// <summary>
    /// The next level is played with the offered hero (Game.DestroyWorld clears it after); the
    /// offer is used up for today.
    /// </summary>
    void Btn_try(InputUIOnClickEvent e)
    {
        PlayerModel.GetInstence().SetTrialID(roleid);
        PlayerModel.isroletry = true;
        Btn_close(e);
    }

    void Btn_close(InputUIOnClickEvent e)
    {
        PlayerModel.SetEveryDayAD();
        UIManager.CloseUIWindow(this);
    }
}
