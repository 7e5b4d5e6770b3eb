/*
 * A popup that offers shop entry 7 either for a rewarded video or for a normal purchase. On open
 * it shows the texts and the icons and amounts of what is paid and what is received, and it labels
 * the buy button according to whether a video can play right now. OK plays the video, whose
 * completion comes back through the V_UpGreatAD event that the window listens to only between
 * OnOpen and OnClose. Without a video, OK buys through PlayerModel.Buy and closes the window.
 */
using UnityEngine;
using System.Linq;

public class KiwiWindow : UIWindowBase
{

    public override void OnClose()
    {
        GlobalEvent.RemoveEvent(EnumEvents.AD.V_UpGreatAD, UpGreatAD);
    }

    public override void OnOpen()
    {

        GlobalEvent.AddEvent(EnumEvents.AD.V_UpGreatAD, UpGreatAD);

        SetActive("lay_change", false);
        AddOnClickListener("btn_cancel", Btn_cancel);
        AddOnClickListener("btn_ok", Btn_ok);
        string des = CfgData.GetLanString(7);
        // Config text stores line breaks as a literal backslash followed by n, so "a\\nb" becomes
        // two real lines here.
        des = des.Replace("\\n", "\n");
        SetText("txt_des", des);

        SetActive("img_buy_icon", true);
        if (AD.CanPlayVideo() )
        {
            SetText("txt_buy", CfgData.GetLanString("Fight_11"));
        }
        else
        {
            // Without a video the button uses plain buy text and hides the video icon.
            SetText("txt_buy", CfgData.GetLanString(18));
            SetActive("img_buy_icon", false);
        }
        SetText("txt_name", CfgData.GetLanString(20));
        // Shop row 7 names the received item (item_id) and the currency item (pay), and both are
        // looked up in the item table for their icons.
        SingleData d = PlayerModel.GetInstence().ShopData().GetLineFromKey(7);
        SingleData itemdata = PlayerModel.GetInstence().ItemData().GetLineFromKey(d.GetString("item_id"));
        SingleData pdata = PlayerModel.GetInstence().ItemData().GetLineFromKey(d.GetString("pay"));
        string costicon = pdata.GetString("icon");
        UGUITool.set_icon(GetImage("img_cost_icon"), costicon, false);
        string ownicon = itemdata.GetString("icon");
        UGUITool.set_icon(GetImage("img_own_icon"), ownicon, false);
        float cost = d.GetFloat("cost");
        SetText("txt_cost_num", cost.ToString());
        float num = d.GetFloat("item_num");
        SetText("txt_own_num", num.ToString());

        //动画
        GameObject go = GetGameObject("lay_al");

        // Slides the panel up from 120 units below its resting place while it fades in.
        AnimSystem.Move(go, Vector3.down * 120, Vector3.zero, 0, 0.2f, true, InterpType.OutBack, true);
        AnimSystem.UguiAlpha(go, 0.1f, 1f, 0.1f, 0f, InterpType.Default, true, true);
    }

    void Btn_ok(InputUIOnClickEvent inputEvent)
    {
        // Availability is checked again at click time, so the action can differ from the label
        // chosen in OnOpen.
        if (AD.CanPlayVideo())
        {
            AD.PlayVideo(104, EnumEvents.AD.V_UpGreatAD);
        }
        else
        {
            PlayerModel.GetInstence().Buy("7", delegate (string id, PlayerModel.MoneyType mt, int xnum) {
                string[] items; string[] numbs;
                PlayerModel.GetInstence().GetAwardListNum(PlayerModel.DataType.shop, id, out items, out numbs);
                // Each award amount is multiplied by the purchase multiplier, e.g. "5" with xnum 2
                // becomes "10".
                numbs = numbs.Select(x => (int.Parse(x) * xnum).ToString()).ToArray();
                AlterManager.GetInstence().GoodsAlter(items, numbs);
            }, delegate (string id, PlayerModel.MoneyType mt, int xnum) {
                AlterManager.GetInstence().InsufficientAlter(((int)mt).ToString(), () => {
                    // The currency type's name must also exist in MoneyTips, or Enum.Parse throws;
                    // the parsed value selects the shop tab to open.
                    int i = (int)System.Enum.Parse(typeof(PlayerModel.MoneyTips), mt.ToString());
                    ShopWindow.defindx = i;
                    ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenShopWindow();
                });

            }, delegate (string id, PlayerModel.MoneyType mt, int xnum) {
            }, delegate (string id, PlayerModel.MoneyType mt, int xnum) {
            }, true);

            // Runs right after Buy is called, whichever callback fires.
            Btn_cancel();
        }
    }

    void Btn_cancel(InputUIOnClickEvent inputEvent = null)
    {
        UIManager.CloseUIWindow(this);
    }

    /// <summary>
    /// Reward handler for the video: it closes the window and then grants and announces 10 of item
    /// 3596.
    /// </summary>
    private void UpGreatAD(params object[] args)
    {

        Btn_cancel();
        PlayerModel.GetInstence().SetItem("3596", 10);
        string[] items = { "3596" };
        string[] numbs = { "10" };
        AlterManager.GetInstence().GoodsAlter(items, numbs);
    }

}
