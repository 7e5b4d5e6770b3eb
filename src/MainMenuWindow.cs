/*
 * Main menu with two buttons: one starts the level typed into txt_lv, and the other opens the
 * level window through MainMenuStatus.
 */
using UnityEngine;

public class MainMenuWindow : UIWindowBase {
    int lv = 1;

    public override void OnOpen()
    {
        AddOnClickListener("btn_start_game", StartGame);
        AddOnClickListener("btn_tst", btn_tst);
    }

    void btn_tst(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenLevelWindow();
    }

    //开始游戏
    void StartGame(InputUIOnClickEvent inputEvent)
    {
        string lv_text = GetText("txt_lv").text;
        // Empty text starts level 1; text that is not an integer starts nothing.
        if (string.IsNullOrEmpty(lv_text))
        {
             lv = 1;
        }
        else
        {
            if (!int.TryParse(lv_text, out lv)) return;
        }
        ApplicationStatusManager.GetStatus<MainMenuStatus>().StartGame(lv);
    }

}
