/*
 * Drives the in-battle control panel and forwards everything to the Game singleton. It covers
 * three quick-use item slots, a skill button with a cooldown display, a push button, and movement
 * from a four-way touch pad, a joystick and the keyboard. OnOpen reads the slot and shop item keys
 * from the settings table, binds the UI listeners and starts the cooldown timer that OnClose
 * destroys. A long press on real_ctrl caches the screen positions of four anchor points and sets
 * button_push; while it stays set, Update calls UiButtonCheck each frame and skips all keyboard
 * input. Item use reads click_index, which ClickItem sets before any use or purchase.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerControlWindow : UIWindowBase
{
    /// <summary>
    /// Set by a long press on real_ctrl that lands near an anchor and cleared on its release; while
    /// true, Update steers from touches instead of keys.
    /// </summary>
    bool button_push = false;
    /// <summary>
    /// Sprites for the lit and idle direction buttons, loaded in OnOpen before
    /// ChangeButtonColor_Disable first assigns them.
    /// </summary>
    Sprite button_enable;
    Sprite button_disable;
    /// <summary>
    /// Item keys for the three slots, read from the settings table in OnOpen; slot n uses
    /// fight_item_n and, when none are owned, buys fight_item_shop_n.
    /// </summary>
    string fight_item_1 = string.Empty;
    string fight_item_2 = string.Empty;
    string fight_item_3 = string.Empty;
    string fight_item_shop_1 = string.Empty;
    string fight_item_shop_2 = string.Empty;
    string fight_item_shop_3 = string.Empty;
    /// <summary>
    /// Indexed by the click parameter 0 to 2, so the insertion order in OnOpen must match the
    /// item_1 to item_3 bindings.
    /// </summary>
    List<string> fight_item_list = new List<string>();
    List<string> fight_item_shop_list = new List<string>();

    //var
    Vector3 last_pos = Vector3.zero;
    /// <summary>
    /// Nearest anchor side picked by GetMinPos: one of the four unit axes, or zero when nothing is
    /// in range.
    /// </summary>
    Vector3 min_pos = Vector3.zero;
    Vector3 v3_right_up = new Vector3(0.8f,0f,0.5f);
    Vector3 v3_right_down = new Vector3(0.8f,0f,-0.5f);
    Vector3 v3_left_up = new Vector3(-0.8f,0f,0.5f);
    Vector3 v3_left_down = new Vector3(-0.8f,0f,-0.5f);
    /// <summary>
    /// Reference direction from which angle_360 measures the stick direction for the arrow.
    /// </summary>
    Vector3 arrow_zero_dir = Vector3.right;
    Vector3 arrow_euler = Vector3.zero;
    /// <summary>
    /// True until JoyStitickMove forwards a move, then false until a release comes in.
    /// </summary>
    bool SpMove = true;
    GameObject go_arrow;
    float skill_cd_ratio;
    /// <summary>
    /// Slot of the last ClickItem, read later by comp_use_item, including from the purchase
    /// callbacks.
    /// </summary>
    int click_index;
    /// <summary>
    /// Screen positions of the four anchor points, captured when the real_ctrl press starts and
    /// reused by UiButtonCheck every frame after.
    /// </summary>
    Vector3 pos_up;
    Vector3 pos_down;
    Vector3 pos_left;
    Vector3 pos_right;
    /// <summary>
    /// Squared screen-pixel distances from the nearest touch to each anchor.
    /// </summary>
    float up_dis;
    float down_dis;
    float left_dis;
    float right_dis;
    Vector3 moveDir;
    Vector3 n_dir;
    Vector3 s_dir;

    public PlayerControlWindow()
    {
        
    }

    public override void OnOpen()
    {
        // Arrow shown only while the screen is touched; touch_check skips it if it was not found.
        go_arrow = GetGameObject("content_arrow_i");

        // Fresh lists on each open, so reopening the window does not append a second set of keys.
        fight_item_list = new List<string>();
        fight_item_shop_list = new List<string>();
        fight_item_1 = PlayerModel.GetInstence().SetData().GetLineFromKey("fight_item_1").GetString("val");
        fight_item_2 = PlayerModel.GetInstence().SetData().GetLineFromKey("fight_item_2").GetString("val");
        fight_item_3 = PlayerModel.GetInstence().SetData().GetLineFromKey("fight_item_3").GetString("val");
        fight_item_shop_1 = PlayerModel.GetInstence().SetData().GetLineFromKey("fight_item_shop_1").GetString("val");
        fight_item_shop_2 = PlayerModel.GetInstence().SetData().GetLineFromKey("fight_item_shop_2").GetString("val");
        fight_item_shop_3 = PlayerModel.GetInstence().SetData().GetLineFromKey("fight_item_shop_3").GetString("val");
        fight_item_list.Add(fight_item_1);
        fight_item_list.Add(fight_item_2);
        fight_item_list.Add(fight_item_3);
        fight_item_shop_list.Add(fight_item_shop_1);
        fight_item_shop_list.Add(fight_item_shop_2);
        fight_item_shop_list.Add(fight_item_shop_3);

        // Needs fight_item_1 to fight_item_3 read above, since it looks up their icons and counts
        // by key.
        ShowFightItem();
        // The third argument comes back as m_pram, which ClickItem parses as the list index.
        AddOnClickListener("item_1" ,new InputEventHandle<InputUIOnClickEvent>(ClickItem) ,"0");
        AddOnClickListener("item_2" ,new InputEventHandle<InputUIOnClickEvent>(ClickItem) ,"1");
        AddOnClickListener("item_3" ,new InputEventHandle<InputUIOnClickEvent>(ClickItem) ,"2");
        // With the openguide flag on, the guide starts here, and each real_ctrl press after it
        // advances it with Next.
        if (PlayerModel.GetInstence().SetData().GetLineFromKey("openguide").GetBool("valBool"))
        {
            GuideSyetem.Instance.Start();
        }
        // The skill button shows only once the hero's clear_stage reaches open_skill_level; for
        // example, 4 against 5 hides it.
        GetGameObject("skill").SetActive(PlayerModel.GetInstence().hero.clear_stage >=
                                         PlayerModel.GetInstence().SetData().GetLineFromKey("open_skill_level")
                                             .GetInt("val"));
        AddLongPressListener("real_ctrl" ,new InputEventHandle<InputUILongPressEvent>(real_ctrl_press));

        AddLongPressListener("push", new InputEventHandle<InputUILongPressEvent>(push_key));
        AddOnClickListener("push", new InputEventHandle<InputUIOnClickEvent>(click_push_key));
        AddLongPressListener("skill", new InputEventHandle<InputUILongPressEvent>(skill_key));
        AddOnClickListener("skill", new InputEventHandle<InputUIOnClickEvent>(click_skill_key));

        // Loaded before ChangeButtonColor_Disable below, which assigns them to the four direction
        // buttons.
        button_enable = Resources.Load("UI/PlayerControlWindow/UI_caozuo_3", typeof(Sprite)) as Sprite;
        button_disable = Resources.Load("UI/PlayerControlWindow/UI_caozuo_4", typeof(Sprite)) as Sprite;
        ChangeButtonColor_Disable();
        // Joystick callbacks go to JoyStitickMove with the stick direction, where zero is handled
        // as a release.
        GetGameObject("JoyClick").GetComponent<UGUIJoyStick_hide>().onJoyStick = new UGUIJoyStickHandle(JoyStitickMove);
        
        //skill info
        UGUITool.set_icon(GetImage("skill_icon"), PlayerModel.GetInstence().hero.player_sd.GetString("skillicon"));
        // Registered under the name skill_icon with 0.1 and a count of 999999; OnClose destroys it
        // by that same name, so both strings must stay equal.
        Timer.AddTimer(0.1f , false , 999999 , "skill_icon" , Skill_cd_100MS);
    }

    public void Skill_cd_100MS(params object[] l_objs)
    {
        // Fraction of cooldown left. With player_skill_cd 10, a next ready time of 105 and a
        // current time of 100, it is (105 - 100) / 10 = 0.5. After the ready time it goes
        // negative, which the slider clamps to its minimum.
        skill_cd_ratio = (Game.GetInstence().player_skill_cd_next - Game.GetInstence().GetTime()) / Game.GetInstence().player_skill_cd;
        GetSlider("skill_cd_slider").value = skill_cd_ratio;
        // Same remaining time as above; the ready marker shows exactly when it is zero or below.
        GetGameObject("skill_can_use").SetActive(Game.GetInstence().player_skill_cd_next - Game.GetInstence().GetTime() <= 0);
        
    }
    
    public override void OnClose()
    {
        // Stops the cooldown callback so it no longer writes to this window's widgets after close.
        Timer.DestroyTimer("skill_icon");
    }

    void ClickItem(InputUIOnClickEvent e)
    {
        // m_pram is the 0, 1 or 2 bound to item_1 to item_3; it indexes both item lists.
        click_index = int.Parse(e.m_pram);
        string use_item = fight_item_list[click_index];
        // Owned items are used at once; otherwise the matching shop entry is bought and then used
        // in its success callback.
        if (PlayerModel.GetInstence().GetItem(use_item) > 0)
        {
            // Takes one unit before the effect and the icon refresh, so the slot shows the new
            // count.
            PlayerModel.GetInstence().SetItem(use_item , -1);
            comp_use_item(use_item);
            ShowFightItem();
            PlayerModel.GetInstence().AddTaskComp(TaskType.USE_PROP);
        }
        else
        {
            // set_pause(false) pauses the game while the purchase flow runs, and every outcome
            // callback resumes it with set_pause(true).
            Game.GetInstence().set_pause(false);
            PlayerModel.GetInstence().Buy(fight_item_shop_list[click_index] ,
                bfok: delegate(string _shopid , PlayerModel.MoneyType _mt, int xnum)
                {
                    Game.GetInstence().set_pause(true);
                    // Same steps as the owned path: take one unit, play the slot effect and count
                    // the task.
                    PlayerModel.GetInstence().SetItem(use_item , -1);
                    comp_use_item(use_item);
                    PlayerModel.GetInstence().AddTaskComp(TaskType.USE_PROP);
                } ,
            bfnotok : delegate (string _shopid , PlayerModel.MoneyType _mt, int xnum)
                {
                    Game.GetInstence().set_pause(true);
                    // The money type's number keys the alert, and its confirm callback opens the
                    // shop.
                    AlterManager.GetInstence().InsufficientAlter(
                        ((int)_mt).ToString()
                        ,
                        delegate
                        {
                            // Maps the MoneyType name to the MoneyTips member of the same name,
                            // whose number becomes the shop tab; Enum.Parse throws if MoneyTips
                            // has no such member.
                            int index = (int) (PlayerModel.MoneyTips)Enum.Parse(typeof(PlayerModel.MoneyTips), _mt.ToString());
                            ShopWindow.defindx = index;
                            ApplicationStatusManager.GetStatus<MainMenuStatus>().OpenShopWindow();
                        }
                        ,
                        null
                    );
                } ,
            bfrmb : delegate (string _shopid , PlayerModel.MoneyType _mt, int xnum)
                {
                    Game.GetInstence().set_pause(true);
                    // Only logs the shop id; no item is taken or used on this outcome.
                    Debug.Log(string.Format("==>Btn_Buy Cash:{0}",_shopid));
                } ,
            cancel : delegate (string _shopid , PlayerModel.MoneyType _mt, int xnum)
                {
                    Game.GetInstence().set_pause(true);
                } ,
			                         issilence:false);
        }
    }

    /// <summary>
    /// Plays the effect for the slot in click_index, not for the item passed in, then reports the
    /// item and applies it to the player object by its BuildWorld id.
    /// </summary>
    void comp_use_item(string use_item)
    {
        if (click_index == 0)
        {
            // Turning the effect off and on again restarts it, even when it is still active from
            // an earlier use.
            GetGameObject("EFX_ui_liliang").SetActive(false);
            GetGameObject("EFX_ui_liliang").SetActive(true);
        }
        else if (click_index == 1)
        {
            GetGameObject("EFX_ui_sudu").SetActive(false);
            GetGameObject("EFX_ui_sudu").SetActive(true);
        }
        else if (click_index == 2)
        {
            GetGameObject("EFX_res_bing").SetActive(false);
            GetGameObject("EFX_res_bing").SetActive(true);
        }

        PlayerModel.GetInstence().SendDataEvent("UseItem" , use_item);
        Game.GetInstence().UseItem(BuildWorld.GetInstence().GetPlayer().id , use_item);
        ShowFightItem();
        
    }

    /// <summary>
    /// For each slot, sets the icon from the item table. An owned count shows the number with the
    /// grey overlay hidden; zero shows a + with the overlay on, marking a tap as a purchase.
    /// </summary>
    void ShowFightItem()
    {
        UGUITool.set_icon(GetImage("item_icon_1"), PlayerModel.GetInstence().ItemData().GetLineFromKey(fight_item_1).GetString("icon"));
        if (PlayerModel.GetInstence().GetItem(fight_item_1) > 0)
        {
            GetGameObject("item_disable_1").SetActive(false);
            GetText("item_num_1").text = PlayerModel.GetInstence().GetItem(fight_item_1).ToString();
        }
        else
        {
            GetGameObject("item_disable_1").SetActive(true);
            GetText("item_num_1").text = "+";
        }

        UGUITool.set_icon(GetImage("item_icon_2"), PlayerModel.GetInstence().ItemData().GetLineFromKey(fight_item_2).GetString("icon"));
        if (PlayerModel.GetInstence().GetItem(fight_item_2) > 0)
        {
            GetGameObject("item_disable_2").SetActive(false);
            GetText("item_num_2").text = PlayerModel.GetInstence().GetItem(fight_item_2).ToString();
        }
        else
        {
            GetGameObject("item_disable_2").SetActive(true);
            GetText("item_num_2").text = "+";
        }

        UGUITool.set_icon(GetImage("item_icon_3"), PlayerModel.GetInstence().ItemData().GetLineFromKey(fight_item_3).GetString("icon"));
        if (PlayerModel.GetInstence().GetItem(fight_item_3) > 0)
        {
            GetGameObject("item_disable_3").SetActive(false);
            GetText("item_num_3").text = PlayerModel.GetInstence().GetItem(fight_item_3).ToString();
        }
        else
        {
            GetGameObject("item_disable_3").SetActive(true);
            GetText("item_num_3").text = "+";
        }
    }

    /// <summary>
    /// 1 resets the button group's rotation and 2 turns it 315 degrees about z; any other value
    /// leaves it as it is.
    /// </summary>
    public void ChangeButtonSide(int button_type)
    {
        if (button_type == 1)
            GetGameObject("all_button").transform.eulerAngles = Vector3.zero;
        else if (button_type == 2)
            GetGameObject("all_button").transform.eulerAngles = new Vector3(0, 0, 315);
    }

    float GetUIPointDis_Editor(Vector3 pos)
    {
        return (pos.x - Input.mousePosition.x) * (pos.x - Input.mousePosition.x) + (pos.y - Input.mousePosition.y) * (pos.y - Input.mousePosition.y);
    }

    /// <summary>
    /// Squared screen distance from pos to the closest current touch. With no touches, the start
    /// value of 1e11 is returned, which is above the 40000 cutoff in GetMinPos, so no side is
    /// chosen.
    /// </summary>
    float GetUIPointDis_Other(Vector3 pos)
    {
        float dis = 100000000000;//1000亿
        for (int i = 0; i < Input.touchCount; i++)
        {
            float dis_1 = (pos.x - Input.touches[i].position.x) * (pos.x - Input.touches[i].position.x) + (pos.y - Input.touches[i].position.y) * (pos.y - Input.touches[i].position.y);
            if (dis_1 < dis)
            {
                dis = dis_1;
            }
        }
        return dis;
    }

    Vector3 GetMinPos()
    {
        // Strict comparisons in up, down, left, right order, so on a tie the earlier side wins;
        // for example, up 900 and right 2500 gives Vector3.up.
        float dis = 9999999;
        Vector3 side = Vector3.zero;
        if (up_dis < dis)
        {
            dis = up_dis;
            side = Vector3.up;
        }
        if (down_dis < dis)
        {
            dis = down_dis;
            side = Vector3.down;
        }
        if (left_dis < dis)
        {
            dis = left_dis;
            side = Vector3.left;
        }
        if (right_dis < dis)
        {
            dis = right_dis;
            side = Vector3.right;
        }
        // 40000 is 200 squared, so the nearest touch must lie within 200 screen pixels of an
        // anchor; anything farther gives zero.
        if (dis > 40000)
            side = Vector3.zero;
        return side;
    }

    void real_ctrl_press(InputUILongPressEvent e)
    {
        // On release, resets all four sprites, stops per-frame steering and sends an up release so
        // the player stops.
        if (e.m_LongPressType == InputUIEventType.PressUp)
        {
            ChangeButtonColor_Disable();
            button_push = false;
            Game.GetInstence().PlayerControl(Vector3.up, e);
        }
        else
        {
            // On press, advances the guide, then caches the anchor screen positions; they are not
            // refreshed while the press lasts.
            GuideSyetem.Instance.Next();
            pos_up = UIManager.s_UIcamera.WorldToScreenPoint(GetGameObject("up_point").transform.position);
            pos_down = UIManager.s_UIcamera.WorldToScreenPoint(GetGameObject("down_point").transform.position);
            pos_left = UIManager.s_UIcamera.WorldToScreenPoint(GetGameObject("left_point").transform.position);
            pos_right = UIManager.s_UIcamera.WorldToScreenPoint(GetGameObject("right_point").transform.position);

            up_dis = GetUIPointDis_Other(pos_up);
            down_dis = GetUIPointDis_Other(pos_down);
            left_dis = GetUIPointDis_Other(pos_left);
            right_dis = GetUIPointDis_Other(pos_right);

            min_pos = GetMinPos();
            // Steering starts only if the press lands within range of an anchor; otherwise
            // button_push keeps its value.
            if (min_pos != Vector3.zero)
            {
                button_push = true;
            }
        }
    }

    void UiButtonCheck()
    {
        // Recomputes distances each frame against the positions cached at press time, so sliding a
        // finger between anchors changes direction.
        up_dis = GetUIPointDis_Other(pos_up);
        down_dis = GetUIPointDis_Other(pos_down);
        left_dis = GetUIPointDis_Other(pos_left);
        right_dis = GetUIPointDis_Other(pos_right);

        min_pos = GetMinPos();
        // Out of range, nothing is sent and the last highlight stays shown.
        if (min_pos != Vector3.zero)
        {
            InputUILongPressEvent e = new InputUILongPressEvent();
            e.m_LongPressType = InputUIEventType.PressDown;
            // Clears all four sprites first so only the chosen side stays lit.
            ChangeButtonColor_Disable();
            ChangeButtonColor_Enable(min_pos);
            // Sends a fresh PressDown every frame while in range.
            Game.GetInstence().PlayerControl_CVT(min_pos, min_pos, e);
        }
    }

    void ChangeButtonColor_Disable()
    {
        GetImage("up").sprite = button_disable;
        GetImage("down").sprite = button_disable;
        GetImage("left").sprite = button_disable;
        GetImage("right").sprite = button_disable;
    }

    void ChangeButtonColor_Enable(Vector3 side)
    {
        // Only the four unit axes match; zero or any other vector lights nothing.
        if (side == Vector3.up)
        {
            GetImage("up").sprite = button_enable;
        }
        else if (side == Vector3.down)
        {
            GetImage("down").sprite = button_enable;
        }
        else if (side == Vector3.left)
        {
            GetImage("left").sprite = button_enable;
        }
        else if (side == Vector3.right)
        {
            GetImage("right").sprite = button_enable;
        }
    }

    public override void OnRefresh()
    {
    }

    /// <summary>
    /// Vector3.Angle gives 0 to 180. If to_.z is above zero the angle is kept, otherwise it becomes
    /// 360 minus it. From right, (0,0,1) gives 90, (0,0,-1) gives 270 and (1,0,0) gives 360.
    /// </summary>
    float angle_360(Vector3 from_, Vector3 to_)  
    {  
        Vector3 v3 = Vector3.Cross(from_, to_);  
        if (to_.z > 0)//z朝上  
        {
            return Vector3.Angle(from_, to_);
        }  
        else  
        {  
            return 360 - Vector3.Angle(from_, to_);  
        }  
    } 

    void JoyStitickMove(Vector3 dir)
    {
        // Turns the arrow about z by the stick angle from arrow_zero_dir.
        arrow_euler.z = angle_360(arrow_zero_dir, dir);
        GetGameObject("content_arrow").transform.eulerAngles = arrow_euler;
        InputUILongPressEvent e = new InputUILongPressEvent();
        moveDir = Vector3.zero;
        // A zero direction is read as the stick being released.
        if (dir == Vector3.zero)
        {
            e.m_LongPressType = InputUIEventType.PressUp;
        }
        else
        {
            e.m_LongPressType = InputUIEventType.PressDown;
        }
        // Splits the plane along its diagonals, with dir.z mapping to Vector3.up. x above z with a
        // positive x + z is right, and x above z otherwise is down. Otherwise a positive sum is up
        // and anything else is left. For example, (0.8,0,0.5) is right, and (0.3,0,-0.9) sums to
        // -0.6 and is down.
        if (dir.x > dir.z)
        {
            if (dir.x + dir.z > 0)
            {
                moveDir = Vector3.right;
            }
            else
            {
                moveDir = Vector3.down;
            }
        }
        else
        {
            if (dir.x + dir.z > 0)
            {
                moveDir = Vector3.up;
            }
            else
            {
                moveDir = Vector3.left;
            }
        }
        n_dir = dir.normalized;
        
        // Only the first call after a release is forwarded, so each stroke sends one move with its
        // opening direction. A PressUp that arrives while SpMove is false is not forwarded; it
        // only re-arms the flag.
        if (SpMove)
        {
            Game.GetInstence().PlayerControl_CVTSP(moveDir, moveDir, e);    
            SpMove = false;
        }

        if (e.m_LongPressType == InputUIEventType.PressUp)
            SpMove = true;
    }

    /// <summary>
    /// Toggles the joystick and the button group separately, so they swap only if they start in
    /// opposite states.
    /// </summary>
    public void ChangeMoveWay()
    {
        GameObject go_1 = GetGameObject("Rocker");
        go_1.SetActive(!go_1.activeSelf);
        GameObject go_2 = GetGameObject("all_button");
        go_2.SetActive(!go_2.activeSelf);
    }

    /// <summary>
    /// Each push_ helper forwards only PressDown and PressUp, with its fixed direction, to
    /// PlayerControl.
    /// </summary>
    void push_up(InputUILongPressEvent e)
    {
        if (e.m_LongPressType == InputUIEventType.PressDown || e.m_LongPressType == InputUIEventType.PressUp)
        {
            Game.GetInstence().PlayerControl(Vector3.up, e);
        }
    }

    void push_down(InputUILongPressEvent e)
    {
        if (e.m_LongPressType == InputUIEventType.PressDown || e.m_LongPressType == InputUIEventType.PressUp)
        {
            Game.GetInstence().PlayerControl(Vector3.down, e);
        }
    }

    void push_left(InputUILongPressEvent e)
    {
        if (e.m_LongPressType == InputUIEventType.PressDown || e.m_LongPressType == InputUIEventType.PressUp)
        {
            Game.GetInstence().PlayerControl(Vector3.left, e);
        }
    }

    void push_right(InputUILongPressEvent e)
    {
        if (e.m_LongPressType == InputUIEventType.PressDown || e.m_LongPressType == InputUIEventType.PressUp)
        {
            Game.GetInstence().PlayerControl(Vector3.right, e);
        }
    }

    void push_key(InputUILongPressEvent e)
    {
        // Saves the current facing before the push, plays the player's push at once, and calls
        // Game.Player_push 0.21 later.
        if (e.m_LongPressType == InputUIEventType.PressDown)
        {
            VibrateTool.Play(10);
            Game.GetInstence().save_last_player_side = Game.GetInstence().last_player_side;
            BuildWorld.GetInstence().GetPlayer().PlayerPush();

            Timer.DelayCallBack(0.21f , 
                (o) => {
                    Game.GetInstence().Player_push();
                });
        }
    }

    void click_push_key(InputUIOnClickEvent e)
    {

    }
    
    void click_skill_key(InputUIOnClickEvent e)
    {

    }

    void skill_key(InputUILongPressEvent e)
    {
        // Same facing save as push_key, then the skill fires at once with no delay.
        if (e.m_LongPressType == InputUIEventType.PressDown)
        {
            VibrateTool.Play(10);
            Game.GetInstence().save_last_player_side = Game.GetInstence().last_player_side;
            Game.GetInstence().Player_skill();
        }
        
    }

    void touch_check()
    {
        // Uses Unity's null check on the object, so a missing content_arrow_i skips the toggle.
        if (go_arrow)
        {
            // The arrow shows while the left mouse button is held or any touch is down.
            if (Input.GetMouseButton(0) || Input.touchCount > 0)
            {
                go_arrow.SetActive(true);
            }
            else
            {
                go_arrow.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Set on Space but never read.
    /// </summary>
    float space_cd;
    void Update()
    {
        //arrow_check
        touch_check();

        //push button
        if (button_push)
        {
            // Touch steering takes priority; while it runs, no key below is read, G and J
            // included.
            UiButtonCheck();
        }
        else
        {
            if (Input.GetKey(KeyCode.G))
            {
                // Holding G calls StageWin on every frame the key stays down.
                Game.GetInstence().StageWin();
            }

            // Counts how many of W, S, A and D are held this frame, which picks one of the two
            // branches below.
            int key_count = 0;
            if (Input.GetKey(KeyCode.W))
            {
                key_count += 1;
            }
            if (Input.GetKey(KeyCode.S))
            {
                key_count += 1;
            }
            if (Input.GetKey(KeyCode.A))
            {
                key_count += 1;
            }
            if (Input.GetKey(KeyCode.D))
            {
                key_count += 1;
            }
            InputUILongPressEvent e = new InputUILongPressEvent();
            // With two or more keys held, or none (the frame the last key is let go), only press
            // and release edges are sent, so the last key pressed wins. A single key sends
            // PressDown every frame.
            if (key_count != 1)
            {
                if (Input.GetKeyDown(KeyCode.W))
                {
                    e.m_LongPressType = InputUIEventType.PressDown;
                    push_up(e);
                }
                    

                if (Input.GetKeyUp(KeyCode.W)) 
                {
                    e.m_LongPressType = InputUIEventType.PressUp;
                    push_up(e);
                }                    

                if (Input.GetKeyDown(KeyCode.A))
                {
                    e.m_LongPressType = InputUIEventType.PressDown;
                    push_left(e);
                }

                if (Input.GetKeyUp(KeyCode.A))
                {
                    e.m_LongPressType = InputUIEventType.PressUp;
                    push_left(e);
                }

                if (Input.GetKeyDown(KeyCode.S))
                {
                    
                    e.m_LongPressType = InputUIEventType.PressDown;
                    push_down(e);
                }

                if (Input.GetKeyUp(KeyCode.S))
                {
                    e.m_LongPressType = InputUIEventType.PressUp;
                    push_down(e);
                }

                if (Input.GetKeyDown(KeyCode.D))
                {    
                    e.m_LongPressType = InputUIEventType.PressDown;
                    push_right(e);
                }
                    
                if (Input.GetKeyUp(KeyCode.D))
                {
                    e.m_LongPressType = InputUIEventType.PressUp;
                    push_right(e);
                }    

            }
            else if (key_count == 1)
            {
                if (Input.GetKey(KeyCode.W))
                {
                    e.m_LongPressType = InputUIEventType.PressDown;
                    push_up(e);
                }
                    

                if (Input.GetKey(KeyCode.S))
                {
                    
                    e.m_LongPressType = InputUIEventType.PressDown;
                    push_down(e);
                }

                if (Input.GetKey(KeyCode.A))
                {                    
                    e.m_LongPressType = InputUIEventType.PressDown;
                    push_left(e);
                }

                if (Input.GetKey(KeyCode.D))
                {
                    e.m_LongPressType = InputUIEventType.PressDown;
                    push_right(e);
                }    
            }

            // J and Space act only on the frame they go down, each sending one push.
            if (Input.GetKeyDown(KeyCode.J))
            {
                e.m_LongPressType = InputUIEventType.PressDown;
                push_key(e);
            }
            if (Input.GetKeyDown(KeyCode.Space))
            {
                space_cd = Time.realtimeSinceStartup + 0.3f;
                e.m_LongPressType = InputUIEventType.PressDown;
                push_key(e);
            }
        }
    }
}
