using UnityEngine;

/// <summary>
/// Stage won: stars, score and coins; next level, again, or back to the menu.
/// </summary>
public class WinWindow : UIWindowBase
{
    public override void OnOpen()
    {
        AddOnClickListener("btn_next", Btn_next);
        AddOnClickListener("btn_again", Btn_again);
        AddOnClickListener("btn_return", Btn_return);
        Game game = Game.GetInstence();
        SetText("txt_title", CfgData.GetLanString("Win_1"));
        SetText("txt_score", CfgData.GetLanString("Win_2") + " " + game.Score);
        SetText("txt_coin", "+" + game.WinCoins);
        for (int i = 0; i < 3; i++)
        {
            SetActive("img_star_0" + i, i < game.Star);
        }
        SetActive("btn_next", GameingStatus.curr_lv < LevelInfo.GetAllMapNum("allNormalMapInfo"));
        AnimSystem.UguiAlpha(gameObject, 0, 1, 0.3f);
    }

    private void Btn_next(InputUIOnClickEvent e)
    {
        Play(GameingStatus.GameEvent.Next_lv);
    }

    private void Btn_again(InputUIOnClickEvent e)
    {
        Play(GameingStatus.GameEvent.Retry);
    }

    /// <summary>
    /// As PauseWindow's retry: with no stamina left, offers the shop on its energy tab instead of a start.
    /// </summary>
    private void Play(GameingStatus.GameEvent start)
    {
        if (PlayerModel.GetInstence().GetHealthPower() <= 0)
        {
            AlterManager.GetInstence().InsufficientAlter("3598", () =>
            {
                ShopWindow.defindx = (int)ShopWindow.shopindex.Power;
                ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenShopWindow();
            }, null);
        }
        else
        {
            GlobalEvent.DispatchEvent(start);
        }
    }

    private void Btn_return(InputUIOnClickEvent e)
    {
        ApplicationStatusManager.EnterStatus<MainMenuStatus>();
    }
}
