/*
 * Singleton that shows the shared LoadingWindow and releases pooled objects by name. ShowLoading
 * re-shows an existing loading window, or opens one if none exists. It then hands the window the
 * resource list, the completion callback, the time, the label and the close flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LoadManager
{
    public delegate void Resfun();
    private static readonly LoadManager _inst = new LoadManager();

    public LoadManager()
    { }

    public static LoadManager GetInstance()
    {
        return _inst;
    }

    public void ShowLoading(List<string> res=null,Resfun rescallback=null, float time = 0,float progress=-1,string dec = "Loading", bool isclose=true)
    {
        LoadingWindow loading = UIManager.GetUI<LoadingWindow>();
        if (loading != null)
        {
            UIManager.ShowUI(loading);
        }
        else if(loading == null)
        {
            loading = UIManager.OpenUIWindow<LoadingWindow>();
        }
        if (loading != null)
        {
            loading.SetResLoad(res,rescallback, time, dec, isclose);
        }
    }
    public void CloseLoadingWindow()
    {
        LoadingWindow loading = UIManager.GetUI<LoadingWindow>();
        if (loading != null)
            UIManager.CloseUIWindow<LoadingWindow>();
    }

    public void UnLoadRes(List<string> res)
    {
        // Duplicates are removed first so each pool is cleaned once; the game status lists the
        // same prefab many times. A null list throws here.
        res = res.Distinct().ToList();
        int length = res.Count;
        for(int i = 0; i < length; i++)
        {
            GameObjectManager.CleanPoolByName(res[i]);
        }
    }
}
