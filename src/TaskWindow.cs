/*
 * Shows five task rows with their progress and lets the player claim each finished task. On open
 * it adds the top ShopBar, wires the return button and the five claim buttons, fills the rows
 * through TaskLogic, and requests an interstitial ad. Each claim handler asks
 * PlayerModel.TryComlateTask about its own row and, on success, swaps that row's claim button for
 * the done marker. Progress text, bars and backgrounds are recomputed only in TaskLogic.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskWindow : UIWindowBase
{
    ShopBar shopbar;

    public TaskWindow()
    {
    }

    /// <summary>
    /// Releases the listeners and the ShopBar created in OnOpen, which must have run first because
    /// shopbar is used without a check.
    /// </summary>
    public override void OnClose()
    {
        RemoveAllListener();
        shopbar.Close();
        shopbar = null;
    }

    public override void OnOpen()
    {
        shopbar = CreateItem("lay_top", "lay_top") as ShopBar;
        shopbar.Init();
        AddOnClickListener("btn_return", Return);

        AddOnClickListener("btn_open_1", open_1);
        AddOnClickListener("btn_open_2", open_2);
        AddOnClickListener("btn_open_3", open_3); 
        AddOnClickListener("btn_open_4", open_4);
        AddOnClickListener("btn_open_5", open_5);
        TaskLogic(); 
        
        AD.PlayInterstitial(408, EnumEvents.AD.I_Task);
    }

    /// <summary>
    /// Reads task state for indices 1 to 5, so TaskCompList, TaskCompListMAX and TaskComplate must
    /// each reach index 5. Index 0 is not read.
    /// </summary>
    public void TaskLogic()
    {
        
        for(int i =1; i<6; i++)
        {
            string comp_number = PlayerModel.GetInstence().TaskCompList[i].ToString()
            + "/" + PlayerModel.GetInstence().TaskCompListMAX[i].ToString();
            SetText("txt_task_comp_" + i.ToString(), comp_number);

            // Slider ratio: for example, 3 done of 5 gives 0.6. The float casts avoid integer
            // division, which would give 0. A max of 0 gives NaN or infinity under float rules.
            float f = (float)PlayerModel.GetInstence().TaskCompList[i] / (float)PlayerModel.GetInstence().TaskCompListMAX[i];
            GetSlider("Slider_" + i.ToString()).value = f;

            // A claimed task shows the done marker and hides the claim button. An unclaimed task
            // shows the claim button only when progress exactly equals the max.
            if (PlayerModel.GetInstence().TaskComplate[i] == true)
            {
                GetGameObject("btn_buyok_" + i.ToString()).SetActive(true);
                GetGameObject("btn_open_" + i.ToString()).SetActive(false);
            }
            else
            {
                GetGameObject("btn_buyok_" + i.ToString()).SetActive(false);
                if (PlayerModel.GetInstence().TaskCompList[i] == PlayerModel.GetInstence().TaskCompListMAX[i])
                {
                    GetGameObject("btn_open_" + i.ToString()).SetActive(true);
                }
                else
                {
                    GetGameObject("btn_open_" + i.ToString()).SetActive(false);
                }
            }

            // The background icon depends on progress alone, whether or not the reward was
            // claimed.
            if (PlayerModel.GetInstence().TaskCompList[i] == PlayerModel.GetInstence().TaskCompListMAX[i])
            {
                GetImage("img_bg_task_" + i.ToString()).set_icon("UI_04_1");
            }
            else
            {
                GetImage("img_bg_task_" + i.ToString()).set_icon("UI_03_1");
            }                           
        }        
    }  

    /// <summary>
    /// Claims task 1. The five open_ handlers differ only in their task index, and nothing changes
    /// when TryComlateTask returns false.
    /// </summary>
    public void open_1(InputUIOnClickEvent inputEvent)
    {
        int i = 1;
       
        bool completed = PlayerModel.GetInstence().TryComlateTask(1);
        if (completed == true)
        {
            GetGameObject("btn_buyok_" + i.ToString()).SetActive(true);
            GetGameObject("btn_open_" + i.ToString()).SetActive(false);
        }
    }
    public void open_2(InputUIOnClickEvent inputEvent)
    {
        int i = 2;
        
        bool completed = PlayerModel.GetInstence().TryComlateTask(2);
        if (completed == true)
        {
            GetGameObject("btn_buyok_" + i.ToString()).SetActive(true);
            GetGameObject("btn_open_" + i.ToString()).SetActive(false);
        }
    }
    public void open_3(InputUIOnClickEvent inputEvent)
    {
        int i = 3;
        bool completed = PlayerModel.GetInstence().TryComlateTask(3);
        if (completed == true)
        {
            GetGameObject("btn_buyok_" + i.ToString()).SetActive(true);
            GetGameObject("btn_open_" + i.ToString()).SetActive(false);
        }
    }
    public void open_4(InputUIOnClickEvent inputEvent)
    {
        int i = 4;
        bool completed = PlayerModel.GetInstence().TryComlateTask(4);
        if (completed == true)
        {
            GetGameObject("btn_buyok_" + i.ToString()).SetActive(true);
            GetGameObject("btn_open_" + i.ToString()).SetActive(false);
        }
    }
    public void open_5(InputUIOnClickEvent inputEvent)
    {
        int i = 5;
        bool completed = PlayerModel.GetInstence().TryComlateTask(5);
        if (completed == true)
        {
            GetGameObject("btn_buyok_" + i.ToString()).SetActive(true);
            GetGameObject("btn_open_" + i.ToString()).SetActive(false);
        }
    }
    public override void OnRefresh()
    {
    }

    void Return(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.GetStatus<MainMenuStatus>().CloseTaskWindow();
    }
}
