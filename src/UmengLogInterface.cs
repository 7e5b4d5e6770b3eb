/*
 * Sends game log events to Umeng analytics when send_info is on. Init starts the SDK with the app
 * key and channel. The first Log call on an instance also records GameStart once.
 */
using System.Collections.Generic;

public class UmengLogInterface : LogInterface
{
    private bool is_init;
    bool send_info = true;
    public override void Init()
    {
        UnityEngine.Debug.Log("UmengLogInterface try.. Init....");
        if (send_info)
        {
            Umeng.Analytics.StartWithAppKeyAndChannelId(ApplicationManager.Instance.UMAppKey, ApplicationManager.Instance.ChannelName);
            Umeng.Analytics.SetLogEnabled(true);
        }
    }

    public override void Log(string eventID, Dictionary<string, object> data)
    {
        if (send_info)
        {
        
            if (!is_init)
            {
                
                Umeng.Analytics.Event("GameStart", "1");
                is_init = true;
            }

            // data must hold name and info. Stage enter, win and lose events are also reported to
            // level tracking, with info as the level.
            Umeng.Analytics.Event(data["name"].ToString(), data["info"].ToString());

            if (data["name"].ToString() == "StageEnter")
            {
                Umeng.GA.StartLevel(data["info"].ToString());

            }

            else if (data["name"].ToString() == "StageWin")

            {

                Umeng.GA.FinishLevel(data["info"].ToString());

            }
            else if (data["name"].ToString() == "StageLose")
            {
                Umeng.GA.FailLevel(data["info"].ToString());
            }



        }
    }

    public override void Log(string eventID, Dictionary<string, string> data)
    {
        if(send_info)
        {
            if (!is_init)
            {
                Umeng.Analytics.Event("GameStart", "1");
                is_init = true;
            }
            // This overload sends the whole dictionary as event attributes, under the name entry.
            Umeng.Analytics.Event(data["name"], data);
        }
    }
}
