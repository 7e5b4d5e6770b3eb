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
        ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenLevelWindow(); ;
    }

    //开始游戏
    void StartGame(InputUIOnClickEvent inputEvent)
    {
        string tst = GetText("txt_lv").text;
        if (string.IsNullOrEmpty(tst))
        {
             lv = 1;
        }
        else
        {
            if (!int.TryParse(tst, out lv)) return;
        }
        ApplicationStatusManager.GetStatus<MainMenuStatus>().StartGame(lv);
    }

}
