/*
 * Opens the game's popup windows through UIManager. Each method opens one window type and then
 * passes its content in with that window's SetContent. The static relivenum is shared with
 * GameingStatus: that class increments it after a successful continue and resets it when the game
 * status exits. InsufficientAlter reads relivenum to stop offering "AD_Relive" prompts after two
 * relives. ConfirmAlter opens nothing while a confirmation window is already up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AlterManager
{

    /// <summary>
    /// Single shared instance returned by GetInstence; the constructor is public, so separate
    /// instances can still be created.
    /// </summary>
    private static readonly AlterManager _inst = new AlterManager();

    public static int relivenum = 0;

    public AlterManager()
    { }

    public static AlterManager GetInstence()
    {
        return _inst;
    }
    public void Alter(string content, float time = 2f, Action cancel=null,float backtime=0f)
    {
        AlterWindow alter = UIManager.OpenUIWindow<AlterWindow>();
        alter.SetContent(content, time, cancel,backtime);
    }
    public void GoodsAlter(string[] ids, string[] nums)
    {
        GoodsAlterWindow alter = UIManager.OpenUIWindow<GoodsAlterWindow>();
        alter.SetContent(ids, nums);
    }

    public void ConfirmAlter(string content, string shopid, ConfirmAlterWindow.ok ok = null, ConfirmAlterWindow.cancel cancel = null)
    {
        ConfirmAlterWindow alter = UIManager.GetUI<ConfirmAlterWindow>();
        // While a ConfirmAlterWindow exists, the new request is dropped, and its ok and cancel
        // callbacks never run.
        if (alter != null)
            return;
        alter = UIManager.OpenUIWindow<ConfirmAlterWindow>();
        
        alter.SetContent(content, shopid, ok, cancel);
    }

    public void AwardAlter(float time,Action cancel,string[] ids,string[] nums)
    {
        AlterAwardWindow alter = UIManager.OpenUIWindow<AlterAwardWindow>();
        alter.SetContent(time, cancel, ids, nums);
    }
    public void AwardAlter(string[] ids, string[] nums)
    {
        AlterAwardWindow alter = UIManager.OpenUIWindow<AlterAwardWindow>();
        alter.SetContent(0, null, ids, nums);
    }
    public void AwardAlter(List<Game.Boxdata> gb,Action callback=null)
    {
        // Flattens the box list into parallel arrays; for example, boxes (cfgid "a", num 3) and
        // (cfgid "b", num 1) become ids ["a","b"] and nums ["3","1"]. An empty list opens the
        // window with empty arrays.
        int count = gb.Count;
        string[] ids = new string[count];
        string[] nums = new string[count];
        for (int i = 0; i < count; i++)
        {
            Game.Boxdata box = gb[i];
            ids[i] = box.cfgid;
            nums[i] = box.num.ToString();
        }
        AlterAwardWindow alter = UIManager.OpenUIWindow<AlterAwardWindow>();
        alter.SetContent(0, callback, ids, nums);

    }

    public void InsufficientAlter(string itemid, Action ok=null, Action cancel = null)
    {
        // Once relivenum reaches 2, no window opens for "AD_Relive" and cancel runs straight away,
        // so the caller goes to its give-up path.
        if(itemid== "AD_Relive"&&relivenum>=2)
        {
            if (cancel != null)
                cancel();
            return;
        }
        InsufficientAlterWindow alter = UIManager.OpenUIWindow<InsufficientAlterWindow>();
        alter.SetContent(itemid,ok,cancel);
    }

    public void KiwiAlter()
    {
        // The window is opened with no content passed to it.
        KiwiWindow alter = UIManager.OpenUIWindow<KiwiWindow>();
    }
}
