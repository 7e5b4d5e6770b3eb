/*
 * Starts a game at a level typed into the window. OnOpen prefills inp_test with 100000. The button
 * reads the text of txt_test_level, ignores it when empty, and passes it to
 * MainMenuStatus.StartGame once parsed as an integer.
 */
using UnityEngine;

public class TestWindow : UIWindowBase
{
    public TestWindow()
    {
    }

    public override void OnClose()
    {

    }

    public override void OnOpen()
    {
        int lid = 100000;
        SetInputText("inp_test", lid.ToString());
        AddOnClickListener("btn_test", Btn_test);
    }

    void Btn_test(InputUIOnClickEvent e)
    {
        var txtlvl = GetText("txt_test_level").text;
        if (string.IsNullOrEmpty(txtlvl))
        {
            return;
        }

        // Text that is not an integer starts nothing.
        int lv;
        if (!int.TryParse(txtlvl, out lv)) return;
        Debug.Log(string.Format("==>{0}", lv));
        ApplicationStatusManager.GetStatus<MainMenuStatus>().StartGame(lv);
    }
}
