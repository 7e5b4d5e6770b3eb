/*
 * Fills one page of eight level slots and its three chapter star boxes. SetContent derives each
 * slot's level from the page index and sets its number, lock, stars and click handler from player
 * progress. It also animates the stars of the highest cleared level and places an arrow effect on
 * the next playable one. UpdateBox sums the chapter's stars to light, enable and fill the boxes;
 * claiming a box grants its award, records the claim and redraws the boxes. Level clicks are
 * forwarded to the window as a global event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewLevel_item : UIBase
{
    /// <summary>
    /// Slots per page; SetContent builds the names btn_item_00 to btn_item_07 from it.
    /// </summary>
    int pagenum = 8;
    /// <summary>
    /// Arrow effect on the next playable level. It is taken from the object pool and returned to it
    /// on the next SetContent.
    /// </summary>
    private GameObject openeff;
    public Vector2 Size=Vector2.one;
    /// <summary>
    /// Keyed by slot 0 to 7 and filled with anchored positions; NewLevelWindow.GetLvPos reads it.
    /// </summary>
    public Dictionary<int, Vector2> all_item_pos; //所有item的位置
    /// <summary>
    /// Page index given to SetContent; it selects the chapter row and keys the box claim records.
    /// </summary>
    int boxidx;
    public void SetContent(int idx)
    {
        boxidx = idx;
        if(openeff!=null)
        {
            GameObjectManager.DestroyGameObjectByPool(openeff);
        }
        openeff = null;
        RectTransform rect = this.transform.GetComponent<RectTransform>();
        Size = rect.sizeDelta;
        // Listeners and child items are removed before the rebuild, so calling SetContent again
        // does not stack click handlers.
        CleanItem(false);
        RemoveAllListener();
        all_item_pos = new Dictionary<int, Vector2>();

        int all = LevelInfo.GetAllMapNum("allNormalMapInfo");
        int all_page = all / pagenum;
        int clear_stage = PlayerModel.GetInstence().GetClearStage();
        int current = clear_stage + 1;
        current = current > all ? all : current;
        string btn_name;
        for (int i = 0; i < pagenum; i++)
        {
            btn_name = string.Format("btn_item_0{0}", i);
            string bg_name = string.Format("img_bg_0{0}", i);
            string lv_name = string.Format("txt_lv_num_0{0}", i);
            string lock_name = string.Format("img_lock_0{0}", i);
            string star0 = string.Format("img_star_00_0{0}", i);
            string star1 = string.Format("img_star_01_0{0}", i);
            string star2 = string.Format("img_star_02_0{0}", i);
            string eff_selected= string.Format("eff_selecte_0{0}", i);
            string video = string.Format("img_video_0{0}", i);

            //初始化item位置
            all_item_pos.Add(i, GetRectTransform(btn_name).anchoredPosition);
            SetActive(bg_name, false);
            SetActive(lv_name, false);
            SetActive(lock_name, false);

            SetActive(star0, false);
            SetActive(star1, false);
            SetActive(star2, false);

            SetActive(eff_selected, false);
            
            SetEnabeled(btn_name, false);
            // Level for this slot: page 2, slot 3 gives 2 * 8 + 3 + 1 = 20.
            int lv = idx * pagenum + i + 1;
            int star_num = PlayerModel.GetInstence().GetStageStar(lv);
            //广告
            bool has_video = HaveObject(video);
            if (has_video)
            {
                AddOnClickListener(video, Btn_video,lv.ToString());
            }
            //玩家
            SetText(lv_name, lv.ToString());
            SetActive(bg_name, true);
            SetActive(lv_name, true);

            // The lock shows for every level after the next playable one.
            SetActive(lock_name, lv > current);

            // Locked slots, and slots past the last map, keep their stars hidden and their button
            // disabled.
            if (lv > all || lv > current) continue;

            SetActive(star0, star_num > 0);
            SetActive(star1, star_num > 1);
            SetActive(star2, star_num > 2);

            SetEnabeled(btn_name, true);
            AddOnClickListener(btn_name, Btn_lv, lv.ToString());

            // For the highest cleared level, the stars fade in 0.3s apart, grow to double size and
            // back, and move from 20 below into fixed positions.
            if (clear_stage == lv)
            {
                AnimSystem.UguiAlpha(GetGameObject(star0), 0, 1, 0.3f);
                AnimSystem.UguiAlpha(GetGameObject(star1), 0, 1, 0.3f, 0.3f);
                AnimSystem.UguiAlpha(GetGameObject(star2), 0, 1, 0.3f, 0.6f);

                AnimSystem.Scale(GetGameObject(star0), Vector3.one, Vector3.one * 2f, 0.5f, InterpType.InOutBack);
                AnimSystem.Scale(GetGameObject(star1), Vector3.one, Vector3.one * 2f, 0.5f, InterpType.InOutBack, false, RepeatType.Once, -1, 0.3f);
                AnimSystem.Scale(GetGameObject(star2), Vector3.one, Vector3.one * 2f, 0.5f, InterpType.InOutBack, false, RepeatType.Once, -1, 0.6f);

                float delt=0.2f;

                AnimSystem.Scale(GetGameObject(star0), Vector3.one * 2f, Vector3.one, 0.5f, InterpType.InOutBack, false, RepeatType.Once, -1, delt);
                AnimSystem.Scale(GetGameObject(star1), Vector3.one * 2f, Vector3.one, 0.5f, InterpType.InOutBack, false, RepeatType.Once, -1, delt + 0.3f);
                AnimSystem.Scale(GetGameObject(star2), Vector3.one * 2f, Vector3.one, 0.5f, InterpType.InOutBack, false, RepeatType.Once, -1, delt + 0.6f);

                AnimSystem.Move(GetGameObject(star0), Vector3.down * 20, new Vector3(-45f, 76f), 0, 0.5f, true, InterpType.InOutBack);
                AnimSystem.Move(GetGameObject(star1), Vector3.down * 20, new Vector3(10.5f, 147.82f), 0.3f, 0.5f, true, InterpType.InOutBack);
                AnimSystem.Move(GetGameObject(star2), Vector3.down * 20, new Vector3(63.00003f, 76), 0.6f, 0.5f, true, InterpType.InOutBack);
             
            }

            if (current==lv)
            {
                //play下一关的特效
                openeff = GameObjectManager.CreateGameObjectByPool("EFX_ui_jiantou", GetGameObject(eff_selected));
                openeff.transform.localScale = Vector3.one;
                openeff.transform.GetComponent<RectTransform>().localPosition= Vector3.zero;
                openeff.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

                float tm = 0.2f;
                // The arrow appears after 0.2s on level 1 and after 1.8s otherwise. The later
                // delay falls after the star animations above, whose last scale ends at 0.2 + 0.6
                // + 0.5 = 1.3s.
                if(lv<=1)
                {
                    tm = 0.2f;
                }
                else
                {
                    tm = 1.8f;
                }

                
                Timer.DelayCallBack(tm, (a) =>
                {
                    // openeff is read when the timer fires, since SetContent may have reset it in
                    // the meantime.
                    if(openeff!=null)
                    {
                        SetActive(eff_selected, true);
                        AnimSystem.UguiAlpha(openeff, 0, 1, 0.2f);
                    }
                   
                });
            }
        }


        UpdateBox();

    }

    void GetBoxLv(int _idx,out int startotal,out SingleData sd)
    {
        DataTable dt = PlayerModel.GetInstence().ChapterData();
        List<string> all = dt.TableIDs;
        int max = all.Count - 1;
        // The page index picks the chapter row by its position in TableIDs and is clamped to the
        // last row: with 5 chapters, page 7 uses row 4.
        int page = _idx > max ? max : _idx;
        string key = all[page];
        sd = dt.GetLineFromKey(key);
        int begin = sd.GetInt("BeginLevel");
        int end = sd.GetInt("EndLevel");
        int allstar = 0;
        // Stars are summed over BeginLevel to EndLevel inclusive.
        for (int i = begin; i <= end; i++)
        {
            allstar += PlayerModel.GetInstence().GetStageStar(i);
        }
        startotal = allstar;
    }

    void UpdateBox()
    {
        int allstar = 0;
        SingleData chapter = null;
        GetBoxLv(boxidx,out allstar, out chapter);

        int totalstar = 0;
        //进度条
        for (int i = 0; i < 3; i++)
        {
            string light = string.Format("img_light_rot_{0}", i);
            string img_close = string.Format("img_box_close_{0}", i);
            string img_open = string.Format("img_box_open_{0}", i);

            string redpoint = string.Format("img_box_redpoint_{0}", i);
            string cfgbox = string.Format("StarNum{0}",i + 1);//key
            // The thresholds come from StarNum1 to StarNum3, and the third one stands for the full
            // bar.
            int box_star = chapter.GetInt(cfgbox);

            if (i == 2) totalstar = box_star;
            // Claims are stored under BoxAward with the key "page|box", for example "2|3".
            bool is_claimed = RecordManager.GetBoolRecord("BoxAward", boxidx + "|" + (i + 1));
            SetActive(light, false);
            SetActive(img_close, false);
            SetActive(img_open, false);
            SetActive(redpoint, false);

            // The light and red dot appear only when the chapter has enough stars and the box is
            // unclaimed. The closed box shows until it is claimed, and it is clickable only when
            // it also has enough stars.
            SetActive(light, (allstar >= box_star) && (!is_claimed) );
            SetActive(img_close, !is_claimed);
            SetActive(redpoint, (allstar >= box_star) && (!is_claimed));
            SetActive(img_open, is_claimed);
            // The click parameter is "box|chapter ID", which Btn_Box_close splits.
            AddOnClickListener(img_close, Btn_Box_close, ((i + 1) + "|" + chapter.GetString("ID")));
            SetEnabeled(img_close,!is_claimed && !(allstar<box_star));
            string txt_star_num = string.Format("txt_star_num{0}", i);
            SetText(txt_star_num, string.Format("{0}/{1}", allstar, box_star));
        }

        // The fill is earned stars over the third threshold: 9 of 18 gives 0.5.
        SetSlider("sld_box", (float)allstar / (float)totalstar);
    }

    private void Btn_Box_close(InputUIOnClickEvent e)
    {
        // Disabled at once so the box cannot be clicked again while the award is handed out.
        SetEnabeled(e.m_compName,false);
        string[] parts=e.m_pram.Split('|');
        string box_num = parts[0];
        string chapter_id =parts[1];
        var dt = PlayerModel.GetInstence().ChapterData();
        SingleData sd= dt.GetLineFromKey(chapter_id);
        // The Award and AwardNum columns are chosen by box number, for example Award2 and
        // AwardNum2 for the second box.
        string[] itemkeys = new string[] { sd.GetString("Award" + box_num) };
        string[] itemnums = new string[] { sd.GetString("AwardNum" + box_num) };
        PlayerModel.SetItem(itemkeys, itemnums);
        AlterManager.GetInstence().AwardAlter(itemkeys, itemnums);
        // Recorded under the page index, which matches the lookup in UpdateBox; UpdateBox then
        // redraws the box as open.
        RecordManager.SaveRecord("BoxAward", this.boxidx + "|" + box_num, true);
        Debug.Log("===>" + box_num + "//" + chapter_id);
        UpdateBox();
    }

    private void Btn_video(InputUIOnClickEvent e)
    {

    }

    private void Btn_lv(InputUIOnClickEvent e)
    {
        // Sends the level number string to NewLevelWindow.Btn_lv.
        GlobalEvent.DispatchEvent(MainMenuStatus.Event4UI.levelclick, e.m_pram);
    }
}
