/*
 * Renders one row of the bag grid. The row index picks twelve consecutive entries from
 * BagWindow.items and fills the item_0 slots with an icon, a count and a click that broadcasts the
 * item id.
 */
using System.Collections.Generic;

public class Bag_item : ReusingScrollItemBase
{

    public override void SetContent(int index, Dictionary<string, object> data)
    {
        Dictionary<string, int> items = BagWindow.items;
        // Slot order follows the dictionary's key order, so rows stay consistent only while items
        // is not changed between calls.
        List<string> key_list = new List<string>(items.Keys);
        int iCnt = key_list.Count;
        int step = 12;
        int start_index = index * step;
        {
            for (int i = start_index; i < start_index + step; i++)
            {
                int pos = i - start_index;
                // For 30 items, row 2 covers entries 24 to 35; slots 6 to 11 have no entry and are
                // hidden.
                if (pos >= iCnt || i >= iCnt)//多余的格子强制关闭
                {
                    if (pos < step)
                    {
                        SetActive("item_0" + pos, false);
                    }
                }
                else
                {
                    SetActive("item_0" + pos, true);
                    SingleData sd = PlayerModel.GetInstence().ItemData().GetLineFromKey(key_list[i]);
                    if (sd == null)
                    { continue; }
                    AddOnClickListener("item_0" + pos, ItemClick, key_list[i]);
                    UGUITool.set_icon(GetImage("icon_0" + pos), sd.GetString("icon"));
                    SetText("txt_item_num_0" + pos, items[key_list[i]].ToString());

                }
            }
        }
    }

    void ItemClick(InputUIOnClickEvent e)
    {
        string item_id = e.m_pram;
        GlobalEvent.DispatchEvent(MainMenuStatus.Event4UI.bagclick, item_id);
    }

}
