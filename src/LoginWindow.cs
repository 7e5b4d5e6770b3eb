/*
 * The login screen. It shows the logo, the version and a login button with art for the current
 * language, and it plays an interstitial on open. While open it listens for Logining results: code
 * "0" shows the login button layer, and any other code enters the main menu directly. Pressing
 * login saves the bundle identifier under "MID" and enters the main menu.
 */
using UnityEngine.UI;
using UnityEngine;
public class LoginWindow : UIWindowBase
{

    public LoginWindow()
    {

    }

    public override void OnClose()
    {
        GlobalEvent.RemoveEvent(EnumEvents.Login.Logining, DoLogin);
    }

    public override void OnOpen()
    {

        GlobalEvent.AddEvent(EnumEvents.Login.Logining, DoLogin);
        SetActive("lay_btn",true);
        AddOnClickListener("btn_login", Btn_Login);
        SetText("txt_version", "版本:" + SystemInfoTool.GetSysInfo(SystemInfoTool.SystemInfoNames.version));
        AD.PlayInterstitial(401, EnumEvents.AD.I_StarGame);
    }

    void DoLogin(params object[] args)
    {
        string code = args[0].ToString();
        print(" === DoLogin "+code== "0");
        // Only code "0" leaves the manual login button visible.
        SetActive("lay_btn", code == "0");
        UnityEngine.Debug.Log(string.Format("===>{0}", code));
        
        if (code != "0")
        {
            ApplicationStatusManager.EnterStatus<MainMenuStatus>();
        }
    }
    UnityEngine.UI.SpriteState spriteS = new UnityEngine.UI.SpriteState();
    // Use this for initialization
    void Start()
    {
        InitLanguage();
    }

    void InitLanguage()
    {
        print("  ===  InitLanguage");
        UGUITool.set_icon(GetImage("img_logo"), "UI_logo", true);
        // Button sprite names end with the language code from CfgData.GetLan, so each language has
        // its own art.
        UGUITool.set_icon(GetImage("btn_login"), "UI_denglu03_" + CfgData.GetLan(), true);

        // Pressed and highlighted states share one sprite, applied through the button's
        // SpriteState.
        spriteS.pressedSprite = ResourceManager.Load<Sprite>("UI_denglu02_" + CfgData.GetLan());
        spriteS.highlightedSprite = ResourceManager.Load<Sprite>("UI_denglu02_" + CfgData.GetLan());

        GetButton("btn_login").spriteState = spriteS;
    }

    void Btn_Login(InputUIOnClickEvent inputEvent)
    {
        string mid = SystemInfoTool.GetSysInfo(SystemInfoTool.SystemInfoNames.bundleidentifier);
        UnityEngine.Debug.Log(string.Format ("==MID:>{0}",mid));

        PlayerModel.GetInstence().SaveInfoString("MID", mid);
        ApplicationStatusManager.EnterStatus<MainMenuStatus>();
    }
}
