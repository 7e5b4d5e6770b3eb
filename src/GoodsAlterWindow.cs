/*
 * Popup that lists goods given to the player. SetContent clears old rows, plays a box effect and
 * the panel's entrance, then adds one animated row per id with the item's icon and the count at
 * the same index in nums. Clicking the background closes the window, and OnClose clears the rows.
 */
using ObroRix;
using UnityEngine;
using UnityEngine.UI;

public class GoodsAlterWindow : UIWindowBase
{
    public override void OnClose()
    {
        CleanItem();
    }
    public override void OnOpen()
    {
        AddOnClickListener("btn_img_bg", Btn_cancel);
    }

    private void Btn_cancel(InputUIOnClickEvent inputEvent)
    {
        UIManager.CloseUIWindow(this);
    }

    internal void SetContent(string[] ids, string[] nums)
    {
        CleanItem();
        GameObject go = GameObjectManager.CreateGameObjectByPool("EFX_res_hezi", GetGameObject("ani_efx"));
        // Toggled off and on so a reused pooled object is re-enabled. It returns to the pool after
        // one second.
        go.SetActive(false);
        go.SetActive(true);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        GameObjectManager.DestroyGameObjectByPool(go, 1f);
        GameObject bg = GetGameObject("btn_img_bg");
        GameObject panel = GetGameObject("lay_al");
        AnimSystem.UguiAlpha(bg, 0.1f, 1, 0.3f, 0, InterpType.Default, true, false, RepeatType.Once, -1, null, null);
        AnimSystem.Move(panel, Vector3.up * 150, Vector3.zero, 0, 0.2f, true, InterpType.OutBack, false, RepeatType.Once, -1, null, null);
        AnimSystem.UguiAlpha(panel, 0.1f, 1, 0.1f, 0, InterpType.Default, true, false, RepeatType.Once, -1, null, null);

        DataTable dt = PlayerModel.GetInstence().ItemData();
        // nums must have at least as many entries as ids; each count pairs with the id at the same
        // index.
        int count = ids.Length;
        for (int i = 0; i < count; i++)
        {
            string id = ids[i];
            SingleData sd = dt.GetLineFromKey(id);
            UIBase ui = CreateItem("item_goods", "lay_items");
            ui.SetPosition("item_goods", 0, 0, 0, true);
            ui.SetText("txt_num", nums[i]);
            UGUITool.set_icon(ui.GetImage("img_icon"), ("" + sd.GetString("icon")));

            AnimSystem.Move(ui.GetGameObject("lay_ani"), Vector3.down * 150, Vector3.zero, 0, 0.5f, true, InterpType.OutBack, false, RepeatType.Once, -1, null, null);
            AnimSystem.UguiAlpha(ui.GetGameObject("lay_ani"), 0.1f, 1, 0.1f, 0, InterpType.Default, true, false, RepeatType.Once, -1, null, null);
        }
    }
}
