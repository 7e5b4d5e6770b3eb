/*
 * Game-specific step rules for the tutorial guide, built on the framework's guide base. Optional
 * fields in each guide row decide when a step may start (cleared stage or current level) and when
 * it may advance (player at a tile, enough monsters, or a stage cleared). They also decide where
 * the finger and mask appear and which clicks count. click_lock is set while a step is active, is
 * cleared when its window is gone, and gates GuideClickFilter.
 */
using UnityEngine;
using FrameWork.GuideSystem;


public class GuideSyetem : FrameWork.GuideSystem.GuideSystemBase
{
    static GuideSyetem s_instance;

    /// <summary>
    /// Created and initialized on first read; the setter replaces the shared instance.
    /// </summary>
    public static GuideSyetem  Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new GuideSyetem();
                s_instance.Init();
            }
            return s_instance;
        }
        set
        {
            s_instance = value;
        }
    }


    /// <summary>
    /// Comma-split GotoXY value of the current step, as x then y.
    /// </summary>
    string[] xys;
    bool click_lock;

    protected override bool GuideNextCondition()
    {
        // Advancing needs the step's window open. Then only the first present field among GotoXY,
        // MonsterNum and Level is tested, and a step with none of them never advances here.
        if (UIManager.GetUI(m_currentGuideData.GetString(c_GuideWindowNameKey)) != null)
        {
            click_lock = true;
            if (m_currentGuideData.GetString("GotoXY") != null)
            {
                xys = m_currentGuideData.GetString("GotoXY").Split(',');
                // Positions are compared as text, so a GotoXY of 3,5 matches only when x and y
                // format as 3 and 5.
                if (Game.GetInstence().save_player_pos.x.ToString() == xys[0])
                {
                    if (Game.GetInstence().save_player_pos.y.ToString() == xys[1])
                    {
                        return true;
                    }
                }
            }
            else if (m_currentGuideData.GetString("MonsterNum") != null)
            {
                if (Game.GetInstence().Check_Monster_key.Count >=  m_currentGuideData.GetInt("MonsterNum"))
                {
                    return true;
                }
            }
            else if (m_currentGuideData.GetString("Level") != null)
            {
                if (PlayerModel.GetInstence().hero.clear_stage >= m_currentGuideData.GetInt("Level"))
                {
                    return true;
                }
            }
        }
        else
        {
            // With the window gone, clicks are unlocked and the mask is hidden.
            click_lock = false;
            UIManager.GetUI<GuideWindow>().ShowMask(false);
            return false;
        }
            return false;

    }
    protected override void GuideBehaveByUI(UIWindowBase ui)
    {
        base.GuideBehaveByUI(ui);
        UIManager.GetUI<GuideWindow>().ShowMask(m_currentGuideData.GetBool("ShowMask"));

        // GetLevel puts that level's item in the level window into guide mode before the finger is
        // placed on it.
        if (m_currentGuideData.GetString("GetLevel") != null)
        { 
            GameObject lv=UIManager.GetUI<NewLevelWindow>().GetLvItem(m_currentGuideData.GetInt("GetLevel"));
            UIManager.GetUI<NewLevelWindow>().SetGuideMode(UIManager.GetUI<NewLevelWindow>().GetLvItem(m_currentGuideData.GetInt("GetLevel")),1);
        }
        click_lock = true;
        if (m_currentGuideData.GetBool("IsShowFinger"))
        {
            m_guideWindowBase.GetGameObject("finger").SetActive(true);
            // Finger target priority is the level item, then the named object, then the named
            // item, each shifted by fingerOffsetPos.
            if (m_currentGuideData.GetString("GetLevel") != null)
            {
                m_guideWindowBase.ShowGuideUI(m_guideWindowBase.GetRectTransform("finger"), UIManager.GetUI<NewLevelWindow>().GetLvItem(m_currentGuideData.GetInt("GetLevel")), m_currentGuideData.GetVector3("fingerOffsetPos"),true);
            }
            else if (m_currentGuideData.GetString(c_GuideObjectNameKey) != null)
            {
                m_guideWindowBase.ShowGuideUIByObject("finger", ui, m_currentGuideData.GetString(c_GuideObjectNameKey), m_currentGuideData.GetVector3("fingerOffsetPos"),true);
            }
            else
            {
                m_guideWindowBase.ShowGuideUIByItem("finger", ui, m_currentGuideData.GetString(c_GuideItemNameKey), m_currentGuideData.GetVector3("fingerOffsetPos"),true);
            } 
        }
        else
        {
            m_guideWindowBase.GetGameObject("finger").SetActive(false);
        }

        if (m_currentGuideData.GetBool("IsShowSlide"))
        {
            m_guideWindowBase.GetGameObject("EFX_ui_shoushi").SetActive(true);
        }
        else
        {
            m_guideWindowBase.GetGameObject("EFX_ui_shoushi").SetActive(false);
        }

    }

    protected override bool GuideStartCondition(SingleData data)
    {
        Debug.Log("<color=red>GuideStartCondition STEP ===== </color> " + data.GetInt("GuideID"));

        // After the base check passes, Before_level needs the cleared stage to reach it. In_Level
        // needs the running level to match it, and having no running level fails. A row with
        // neither field starts.
        if (base.GuideStartCondition(data))
        {
            Debug.Log("GuideStartCondition in 1 ");

            if (data.GetString("Before_level") != null)
            {

                Debug.Log("GuideStartCondition  a "+ PlayerModel.GetInstence().hero.clear_stage+ " "  +data.GetInt("Before_level"));
                if (PlayerModel.GetInstence().hero.clear_stage >= data.GetInt("Before_level"))
                {
                    return true;
                }

                else
                {
                    return false;
                }
            }

            else if (data.GetString("In_Level") != null)
            {
                if (Game.LvInfo != null)
                {
                    if (Game.LvInfo.m_levelID == data.GetInt("In_Level"))
                    {
                        return true;
                    }
                }
                return false;

            }


            else
            {

                return true;
            }
        }
        else
        {
            return false;
        }
    }
    protected override void GuideBehave()
    {
        base.GuideBehave();
        Debug.Log("<color=yellow>GuidBehave STEP ===== </color> " + m_currentGuideData.GetString("GuideID"));
        // The click object is shown only when the step's window is the guide window itself.
        if (m_currentGuideData.GetString(c_GuideWindowNameKey) != c_guideWindowName)
        {
            m_guideWindowBase.GetGameObject("click").SetActive(false);
        }
        else
        {
            m_guideWindowBase.GetGameObject("click").SetActive( true);
        }


        if (m_currentGuideData.GetString("GotoXY") != null)
        {
            xys = m_currentGuideData.GetString("GotoXY").Split(',');
            // int.Parse throws if either GotoXY part is not an integer.
            Game.GetInstence().add_guide_eff_arrow(int.Parse(xys[0]), int.Parse(xys[1]));
        }
     // Clicks are locked exactly while this step shows a mask.
     click_lock = m_currentGuideData.GetBool("ShowMask");   
    UIManager.GetUI<GuideWindow>().ShowMask(m_currentGuideData.GetBool("ShowMask"));
  
    }

    protected override void OnEndGuide()
    {
        Debug.Log("<color=blue>OnEndGuide aSTEP ===== </color> " + m_currentGuideData.GetString("GuideID"));

        base.OnEndGuide();
        // Removes the arrow that GuideBehave added for GotoXY steps.
        if (m_currentGuideData.GetString("GotoXY") != null)
        {
            Game.GetInstence().del_guide_eff_arrow();
        }
    }

    protected override bool GuideClickFilter(InputUIOnClickEvent e)
    {
        if (click_lock)
        {
            // A locked step without ClickToNextName accepts any click.
            if (m_currentGuideData.GetString("ClickToNextName") == null)
            {
                return true;
            }
            // Compares against the part of the event key after its first dot, so
            // GuideWindow.btn_ok yields btn_ok. A key with no dot is used whole, because IndexOf
            // gives -1.
            if (m_currentGuideData.GetString("ClickToNextName") == e.EventKey.Substring(e.EventKey.IndexOf(".") + 1, e.EventKey.Length - (e.EventKey.IndexOf(".") + 1)))
            {
                return true;
            }
        }
        return false;
    }
    public void Hide()
    {
        // Hides the mask and clears tips only when a guide window exists.
        if (UIManager.GetUI<GuideWindow>())
        {
            UIManager.GetUI<GuideWindow>().ShowMask(false);
            UIManager.GetUI<GuideWindow>().ClearTips();
        }
    }
}
