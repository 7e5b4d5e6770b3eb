using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewLevel_item : UIBase
{
    int pagenum = 8;
    private GameObject openeff;
    public Vector2 Size=Vector2.one;
    public Dictionary<int, Vector2> all_item_pos; //所有item的位置
    int boxidx;
    public void SetContent(int idx)
    {
        boxidx = idx;
        if(openeff!=null)
        {
            GameObjectManager.DestroyGameObjectByPool(openeff);
        }
        openeff = null;
        RectTransform R = this.transform.GetComponent<RectTransform>();
        Size = R.sizeDelta;
        CleanItem(false);
        RemoveAllListener();
        all_item_pos = new Dictionary<int, Vector2>();

        int all = LevelInfo.GetAllMapNum("allNormalMapInfo");
        int all_page = all / pagenum;
        int clear_stage = PlayerModel.GetInstence().GetClearStage();
        int current = clear_stage + 1;
        current = current > all ? all : current;
        string pop_name;
        for (int i = 0; i < pagenum; i++)
        {
            pop_name = string.Format("btn_item_0{0}", i);
            string bg_name = string.Format("img_bg_0{0}", i);
            string lv_name = string.Format("txt_lv_num_0{0}", i);
            string lock_name = string.Format("img_lock_0{0}", i);
            string star0 = string.Format("img_star_00_0{0}", i);
            string star1 = string.Format("img_star_01_0{0}", i);
            string star2 = string.Format("img_star_02_0{0}", i);
            string eff_selected= string.Format("eff_selecte_0{0}", i);
            string video = string.Format("img_video_0{0}", i);

            //初始化item位置
            all_item_pos.Add(i, GetRectTransform(pop_name).anchoredPosition);
            SetActive(bg_name, false);
            SetActive(lv_name, false);
            SetActive(lock_name, false);

            SetActive(star0, false);
            SetActive(star1, false);
            SetActive(star2, false);

            SetActive(eff_selected, false);
            
            SetEnabeled(pop_name, false);
            int ii = idx * pagenum + i + 1;
            int st = PlayerModel.GetInstence().GetStageStar(ii);
            //广告
            bool ebv = HaveObject(video);
            if (ebv)
            {
                AddOnClickListener(video, Btn_video,ii.ToString());
            }
            //玩家
            SetText(lv_name, ii.ToString());
            SetActive(bg_name, true);
            SetActive(lv_name, true);

            SetActive(lock_name, ii > current ? true : false);

            if (ii > all || ii > current) continue;

            SetActive(star0, st > 0);
            SetActive(star1, st > 1);
            SetActive(star2, st > 2);

            SetEnabeled(pop_name, true);
            AddOnClickListener(pop_name, Btn_lv, ii.ToString());

            if (clear_stage == ii)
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

            if (current==ii)
            {
                //play下一关的特效
                openeff = GameObjectManager.CreateGameObjectByPool("EFX_ui_jiantou", GetGameObject(eff_selected));
                openeff.transform.localScale = Vector3.one;
                openeff.transform.GetComponent<RectTransform>().localPosition= Vector3.zero;
                openeff.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

                float tm = 0.2f;
                if(ii<=1)
                {
                    tm = 0.2f;
                }
                else
                {
                    tm = 1.8f;
                }

                
                Timer.DelayCallBack(tm, (a) =>
                {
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
        int page = _idx > max ? max : _idx;
        string key = all[page];
        sd = dt.GetLineFromKey(key);
        int begin = sd.GetInt("BeginLevel");
        int end = sd.GetInt("EndLevel");
        int allstar = 0;
        for (int i = begin; i <= end; i++)
        {
            allstar += PlayerModel.GetInstence().GetStageStar(i);
        }
        startotal = allstar;
    }

    void UpdateBox()
    {
        int allstar = 0;
        SingleData SD = null;
        GetBoxLv(boxidx,out allstar, out SD);

        int totalstar = 0;
        //进度条
        for (int i = 0; i < 3; i++)
        {
            string light = string.Format("img_light_rot_{0}", i);
            string img_close = string.Format("img_box_close_{0}", i);
            string img_open = string.Format("img_box_open_{0}", i);

            string redpoint = string.Format("img_box_redpoint_{0}", i);
            string cfgbox = string.Format("StarNum{0}",i + 1);//key
            int box_star = SD.GetInt(cfgbox);

            if (i == 2) totalstar = box_star;
            bool canlqu = RecordManager.GetBoolRecord("BoxAward", boxidx + "|" + (i + 1));
            SetActive(light, false);
            SetActive(img_close, false);
            SetActive(img_open, false);
            SetActive(redpoint, false);

            SetActive(light, (allstar >= box_star) && (!canlqu) );
            SetActive(img_close, !canlqu);
            SetActive(redpoint, (allstar >= box_star) && (!canlqu));
            SetActive(img_open, canlqu);
            AddOnClickListener(img_close, Btn_Box_close, ((i + 1) + "|" + SD.GetString("ID")));
            SetEnabeled(img_close,!canlqu && !(allstar<box_star));
            string txt_star_num = string.Format("txt_star_num{0}", i);
            SetText(txt_star_num, string.Format("{0}/{1}", allstar, box_star));
        }

        SetSlider("sld_box", (float)allstar / (float)totalstar);
    }

    private void Btn_Box_close(InputUIOnClickEvent e)
    {
        SetEnabeled(e.m_compName,false);
        string[] pm=e.m_pram.Split('|');
        string boxidx = pm[0];
        string ID =pm[1];
        var dt = PlayerModel.GetInstence().ChapterData();
        SingleData sd= dt.GetLineFromKey(ID);
        string[] itemkeys = new string[] { sd.GetString("Award" + boxidx) };
        string[] itemnums = new string[] { sd.GetString("AwardNum" + boxidx) };
        PlayerModel.SetItem(itemkeys, itemnums);
        AlterManager.GetInstence().AwardAlter(itemkeys, itemnums);
        RecordManager.SaveRecord("BoxAward", this.boxidx + "|" + boxidx, true);
        Debug.Log("===>" + boxidx + "//" + ID);
        UpdateBox();
    }

    private void Btn_video(InputUIOnClickEvent e)
    {

    }

    private void Btn_lv(InputUIOnClickEvent e)
    {
        GlobalEvent.DispatchEvent(MainMenuStatus.Event4UI.levelclick, e.m_pram);
    }
}
