/*
 * Shows the items granted by opening a chest, with one row per entry in Game's BoxOpen_res list.
 * Each row shows the item's icon from the item table and its count. Clicking chest_open closes the
 * window through MainMenuStatus and then runs BoxOpen_CallBack if one is set.
 */
using System.Collections.Generic;
using ObroRix;
using UnityEngine;

public class ChestOpenWindow : UIWindowBase
{

    /// <summary>
    /// Rows made by the last InitChestOpen, kept so the next open can destroy them before building
    /// new rows.
    /// </summary>
    List<UIBase> items=new List<UIBase>();
    public override void OnOpen()
    {
        AddOnClickListener("chest_open", Return);
        InitChestOpen();
    }
    void InitChestOpen()
    {
        // Old rows are destroyed and the list replaced, so rows never pile up across opens.
        if(items.Count>0)
        {
            for( int i=0;i< items.Count;i++)
            {
                DestroyItem(items[i]);
            }
            items = new List<UIBase>();
        }
        for ( int i=0;i<Game.GetInstence().BoxOpen_res.Count;i++)
        {
            Debug.Log("获得物品A  "+ Game.GetInstence().BoxOpen_res[i].cfgid + " "+ Game.GetInstence().BoxOpen_res[i].num);
            SingleData sd = PlayerModel.GetInstence().ItemData().GetLineFromKey(Game.GetInstence().BoxOpen_res[i].cfgid);
            UIBase ui = CreateItem("OneChestItem", "chest_open_list", true);
            ui.GetImage("OneChesticon").sprite = ResourceManager.Load<Sprite>(sd.GetString("icon"));
            ui.GetText("OneChestnum").text = Game.GetInstence().BoxOpen_res[i].num.ToString();
            items.Add(ui);
        }
    }
    public override void OnRefresh()
    {
    }
    private void Return(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.GetStatus<MainMenuStatus>().CloseChestOpenWindowWindow(null);
        if(Game.GetInstence().BoxOpen_CallBack != null)
        {
            Game.GetInstence().BoxOpen_CallBack();
        }
    }
}
