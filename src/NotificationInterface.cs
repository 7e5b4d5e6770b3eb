/*
 * Schedules local device notifications through LocalNotification, from a single component instance
 * made on demand. EnterGameNotify clears pending notifications and, when the saved first_notify
 * flag is 1, sets a daily reminder at 12:00. RepeatNotificationDay derives that reminder's first
 * delay from the current time of day and Rem_7Day.
 */
using UnityEngine;
using System;
public class NotificationInterface : MonoBehaviour {
	/// <summary>
	/// Made on first use on a GameObject of its own, so it can stand as the notification click
	/// handler.
	/// </summary>
	static NotificationInterface _inst;
	// Use this for initialization
	void Start () {
	}

    void Update()
    {


    }

    public static NotificationInterface GetInstence()

    {
        if (_inst == null) _inst = new GameObject("NotificationInterface").AddComponent<NotificationInterface>();
        return _inst;

    }

    public void CreateNotification(int delay_second,string info)
    {
        // Delays are taken in seconds and sent in milliseconds, with a background and a foreground
        // click action handled by this component.
        LocalNotification.Action notificationClickAction = new LocalNotification.Action ("background", "In Background", this);
		notificationClickAction.Foreground = false;
		LocalNotification.Action notificationClickAction2 = new LocalNotification.Action("foreground", "In Foreground", this);
        LocalNotification.SendNotification (1, delay_second*1000 , "Hello",
			info, new Color32(0xff, 0x44, 0x44, 255),true, true, true, null, "boing",
			"default",
			notificationClickAction, notificationClickAction2);
	}
    public void RepeatNotification(int delay_second, int per_time, string info)
    {

        // Both the first delay and the repeat interval are converted from seconds to milliseconds.
        LocalNotification.SendRepeatingNotification(1, delay_second *1000,per_time * 1000, "Hello",
             info, new Color32(0xff, 0x44, 0x44, 255), true, true, true,string.Empty, null, "default");
       
    }

    public void GetNotifyAs() 
    {
    }


	public void RepeatNotificationDay( int next_Hour, int next_Minute, int next_Second,string info)
	{
		DateTime next_notify = new DateTime(2018,7,3,next_Hour,next_Minute,next_Second);//年月日一定要写不然time间隔可能变成负数
		DateTime now = new DateTime(2018,7,3,DateTime.Now.Hour,DateTime.Now.Minute,DateTime.Now.Second);
		// Building both times on one day leaves only the time-of-day gap. With target 12:00 and
		// now 14:30, diff is -9000, so the first delay becomes 77400 seconds, which lands on
		// tomorrow's noon.
		double diff_seconds = (next_notify - now).TotalSeconds;
		int first_delay = 0;
		if((int)diff_seconds <= 0){
			first_delay = (int)diff_seconds + 24*3600;
		}else{
            // A target still ahead today fires today only while Rem_7Day is above zero; otherwise
            // it is pushed a day later. So at 10:00 the first delay is 7200 or 93600 seconds.
            if (AD.GetInstence().Rem_7Day() > 0)
            {
                first_delay = (int)diff_seconds;
            }
               else
            {
                first_delay = (int)diff_seconds + 24 * 3600;
            }

        }
		LocalNotification.SendRepeatingNotification(1, first_delay * 1000,24*3600 * 1000, "Hello",
            info, new Color32(0xff, 0x44, 0x44, 255), true, true, true,string.Empty, null, "default");
	}

    public void EnterGameNotify()
    {
        LocalNotification.ClearNotifications();
        Debug.Log("EnterGameNotify "+ PlayerModel.GetInstence().LoadInfo("first_notify")+" "+ AD.GetInstence().Rem_7Day());
        if (PlayerModel.GetInstence().LoadInfo("first_notify")==1)
        {
            RepeatNotificationDay(12, 0, 0, CfgData.GetLanString("Message_1"));
        }
    }
	/// <summary>
	/// Packs a time into one number, so 12:05:30 becomes 120530.
	/// </summary>
	int timesclc(int next_Hour,int next_Minute,int next_Second){
		return next_Hour*10000+next_Minute*100+next_Second ;
	}

}
