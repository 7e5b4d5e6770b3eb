/*
 * A loading screen that creates a list of pooled resources one after another and shows progress as
 * a bar and percentage text. SetResLoad starts the work: it stores the completion callback, delay
 * and close flag, then requests the first resource. Each async completion hides the new object,
 * records it and requests the next, so loads never overlap. When the last one arrives, Progressing
 * returns the objects to the pool, reactivates them, optionally closes the window and runs the
 * callback, either at once or after the delay.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;


public class LoadingWindow : UIWindowBase
{
    private string _dec = "Loading";
    private Slider progress;
    private float _delaytime = 0;
    LoadManager.Resfun _rescallback;
    /// <summary>
    /// When false, the window stays open after loading and only the callback runs.
    /// </summary>
    private bool _isclose = true;

    List<GameObject> loadedgos = new List<GameObject>();

    public LoadingWindow()
    {
    }

    public override void OnClose()
    {
        base.OnClose();
    }

    public override void OnOpen()
    {
        print("  ===  loading OnOpen");
        UGUITool.set_icon(GetImage("img_logo"), "UI_logo", true);
        _delaytime = 0;
        progress = GetSlider("progressbar");
        if (progress != null)
        {
            progress.value = 0;
        }
    }

    void Progressing(LoadState loadState)
    {
        float n = loadState.progress;
        if (loadState.isDone == true)
        {
            // Returns every loaded object to the pool and then reactivates it; null entries are
            // skipped.
            for (int count = loadedgos.Count, i = 0; i < count; i++)
            {
                if (loadedgos[i] == null) continue;
                GameObjectManager.DestroyGameObjectByPool(loadedgos[i], false);
                loadedgos[i].SetActive(true);
            }
            // A delay of 0 finishes in the same call; otherwise the close and callback wait on a
            // timer.
            if (_delaytime == 0)
            {
                if (_isclose)
                {
                    LoadManager.GetInstance().CloseLoadingWindow();
                }
                // A throwing callback is logged instead of escaping into the loader callback or
                // the timer.
                try
                {
                    if (_rescallback != null)
                    {
                        _rescallback();
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogError("===>loading" + e.ToString());
                }

            }
            else
            {
                Timer.DelayCallBack(_delaytime, delegate {
                    if (_isclose)
                    {
                        LoadManager.GetInstance().CloseLoadingWindow();
                    }
                    try
                    {
                        if (_rescallback != null)
                        {
                            _rescallback();
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.ToString());
                    }
                });
            }
        }

        if (progress != null)
        {
            progress.value = n;
        }

        // Localized label 14 plus the percentage: progress 0.5 shows 50%.
        SetText("txt_loading",CfgData.GetLanString("14")+ n.ToString("p0"));
        SetText("txt_version", "版本:" + SystemInfoTool.GetSysInfo(SystemInfoTool.SystemInfoNames.version));
    }
    void doloading(string res)
    {
        GameObjectManager.CreateGameObjectByPoolAsync(res, delegate (GameObject tgo)
        {
            tgo.SetActive(false);
            loadedgos.Add(tgo);

            // The count is raised before it is used as the next index, so it always points at the
            // first unloaded entry.
            loadedcount = loadedcount + 1;
            LoadState loadState = new LoadState();
            // The float cast avoids integer division: with 3 resources, progress steps 0.33, 0.67,
            // 1.
            loadState.progress = (float)loadedcount / reslen;
            if (loadState.progress >= 1)
            {
                loadState.isDone = true;
            }
            else
            {
                // Loading the next item from inside this callback is what keeps the loads in
                // sequence.
                doloading(lsres[loadedcount]);
            }
            Progressing(loadState);
        });
    }

    int loadedcount,reslen;
    List<string> lsres;
    internal void SetResLoad(List<string> res,LoadManager.Resfun rescallback, float delaytime, string dec = "Loading",bool isclose= true)
    {
        _rescallback = rescallback;
        _delaytime = delaytime;
        _dec = dec;
        _isclose = isclose;
        loadedcount = 0;
        lsres = res;
        // A null or empty list has nothing to load, so loading is done at once.
        reslen = res == null ? 0 : res.Count;
        // A fresh list per call, so objects from an earlier run are not returned again.
        loadedgos = new List<GameObject>();
        if (reslen > 0)
        {
            doloading(res[loadedcount]);
        }
        else
        {
            LoadState loadState = new LoadState();
            loadState.progress = 1;
            loadState.isDone = true;
            Progressing(loadState);
        }

    }
}
