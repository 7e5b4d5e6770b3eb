/*
 * Plays a short pop-in and then closes its own window. On open the image is hidden. After a delay
 * of 1 it appears, the window scales from 0.01 to 1.2 over time_0to120 and then back to 1 over
 * time_120to100, and MainMenuStatus then closes it. EnterAnim fades the window in and starts the
 * base enter animation only from that fade's callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageGoWindow : UIWindowBase
{
    float time_0to120 = 0.4f;
    float time_120to100 = 0.3f;

    public StageGoWindow()
    {
    }

    public override void OnOpen()
    {
        GetGameObject("go_img").SetActive(false);

        Timer.DelayCallBack(1, (object[] d) =>
        {
            GetGameObject("go_img").SetActive(true);

            AnimSystem.Scale(gameObject, new Vector3(0.01f, 0.01f, 0.01f), new Vector3(1.2f, 1.2f, 1.2f), time_0to120, InterpType.OutQuad, false);

            // Each delay equals the previous animation's length, so the stages run back to back.
            Timer.DelayCallBack(time_0to120, (object[] a) =>
            {
                AnimSystem.Scale(gameObject, new Vector3(1.2f, 1.2f, 1.2f), new Vector3(1, 1, 1), time_120to100, InterpType.OutQuad, false);
                Timer.DelayCallBack(time_120to100, (object[] b) =>
                {
                    ApplicationStatusManager.GetStatus<MainMenuStatus>().CloseStageGoWindow();

                });
            });

        });

    }

    public override void OnRefresh()
    {
    }

    public override IEnumerator EnterAnim(UIAnimCallBack l_animComplete, UICallBack l_callBack, params object[] objs)
    {
        gameObject.UguiAlpha(0, 1, 0.5f, 0, InterpType.Default, true, false, RepeatType.Once, -1, (object[] obj) =>
        {
            this.StartCoroutine(base.EnterAnim(l_animComplete, l_callBack, objs));
        });
        yield return new WaitForEndOfFrame();
    }
}
