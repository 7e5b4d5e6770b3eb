/*
 * Tracks daily rewarded-ad quotas and cooldowns that are saved through PlayerModel, and wraps SDK
 * calls for video, interstitial and banner ads. Counts and cooldown end-times sit in two
 * dictionaries filled from the SignData keys and looked up by an ad's type, and they are reset
 * when the saved day stamp differs from today. TryAdPlay checks quota and cooldown, records the
 * attempt and calls PlayYomodAD, whose show path reports reward and then close before it returns.
 * OnAdClose then charges the quota, starts the cooldown, grants the row's items and runs the
 * caller's callback. The static Video and Ads regions keep their own busy flags but share AType
 * and currADid, and they dispatch a GlobalEvent named by AType when the SDK reports success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayerData;

/// <summary>
/// 广告管理器
/// </summary>


public class AD
{



    /// <summary>
    /// Eager singleton handed out by GetInstence; all instance state below belongs to this one
    /// object.
    /// </summary>
    private static readonly AD _inst = new AD();
    /// <summary>
    /// 普通广告的视频数量信息
    /// </summary>
    private Dictionary<string,int> ad_count;
    /// <summary>
    /// 普通广告的视频冷却信息
    /// </summary>
    private Dictionary<string,int> ad_cd;
    /// <summary>
    /// 是否初始化广告信息
    /// </summary>
    bool ad_is_init;

    /// <summary>
    /// 奖励是否发放
    /// </summary>
    private bool reward_ok;



    private float ad_tem_soundvolume;


    private float ad_tem_musicvolume;

    /// <summary>
    /// Holds the last sign or board ad id read by the sign helpers; each helper reloads it from
    /// storage before use.
    /// </summary>
    private int Sign_id;


    /// <summary>
    /// 当前播放的广告ID
    /// </summary>
    private int now_play_ad_id ;

     /// <summary>
     /// Id and type of the attempt TryAdPlay last started; OnAdClose charges these two, not
     /// now_play_ad_id.
     /// </summary>
     private int now_play_ad_id_try ;


    private int now_play_ad_type;

      private int now_play_ad_type_try;


    /// <summary>
    /// Scene string from the row's ad_play column, set by GetSceneID before the load check and the
    /// show.
    /// </summary>
    private string now_play_ad_scene;



    /// <summary>
    /// 是否在播放广告中
    /// </summary>
    private bool is_play_ad = false;





    /// <summary>
    /// Callback run after a rewarded close.
    /// </summary>
    public delegate void ADFun();
    /// <summary>
    /// 广告播放完毕回调
    /// </summary>
    private ADFun now_ADFun;




    /// <summary>
    /// 能否播放广告类型信息
    /// </summary>
    public enum ADCanNotPlayType{
        /// <summary>
        /// Count means the quota is used up and Time means a cooldown is still running;
        /// ADCanPlayInfo checks Count first, so it wins when both hold.
        /// </summary>
        Count,
        Time
    }

    public class CanPlayInfo
    {


        public bool CanPlay;
        public ADCanNotPlayType ADCanNotPlayType;

        /// <summary>
        /// 剩余次数
        /// </summary>
        public  int Count;

        /// <summary>
        /// 剩余时间
        /// </summary>
        public float Time;
    }




    /// <summary>
    /// One shared result object: every ADCanPlayInfo call overwrites it and returns the same
    /// reference, so an earlier result changes under its holder. ADCanNotPlayType is written only
    /// on a failing check, so read it only when CanPlay is false.
    /// </summary>
    private CanPlayInfo can_type_res = new CanPlayInfo();


	/// <summary>
    ///广告位类型 
	/// </summary>
    public enum ADType
    {
        /// <summary>
        /// 主界面
        /// </summary>
        MainMenu,
        /// <summary>
        /// 商店
        /// </summary>
        Shop = 222,

    }



    public static AD GetInstence() {
        
        return _inst;
     }

    /// <summary>
    /// 播放Yomob广告
    /// </summary>
    public void PlayYomodAD()
    {
        Debug.Log("PlayYomodAD " + now_play_ad_scene);

        // AD_LOAD_OK returns true, and AD_SHOW calls OnAdRewardSuccess and then OnAdClose, so the
        // whole reward flow finishes inside this call.
        if (AD_LOAD_OK(now_play_ad_scene))
        {
            AD_SHOW(now_play_ad_scene);
        }

        else
        {
            Debug.Log("=====Could NOT ShowAd 3 " + now_play_ad_scene);
        }

    }


    void InitYomob()
    {
        string sz_appid = "YOUR_YOMOB_APP_ID";
    }

    public void OnAdShowSuccess(string ret)
    {
      

   

        // Keeps the current sound and music volumes in fields; nothing in this class reads them
        // back.
        ad_tem_soundvolume = AudioManager.s_SoundVolume;

        ad_tem_musicvolume = AudioManager.s_MusicVolume;

        Debug.Log(" ---- OnAdShowSuccess");
    }

    public void OnAdShowFailed(string error)
    {
        Debug.Log(" ---- OnAdShowFailed");

        // Clearing the flag lets TryAdPlay accept the next attempt; reward_ok stays false, so the
        // close grants nothing.
        is_play_ad = false;
    }

    public void OnAdComplete(string ret)
    {
    }

    public void OnAdClose(string ret)
    {

 



        

        Debug.Log(" ---- OnAdClose");
        GlobalEvent.DispatchEvent(BuildWorld.Event4Game.AdClose);

        is_play_ad = false;

        // reward_ok is true only if OnAdRewardSuccess arrived after TryAdPlay reset it; a close
        // without a reward skips both the charge and the callback.
        if (reward_ok)
        {
            AdPlayOK(now_play_ad_id_try, now_play_ad_type_try);

            if (now_ADFun != null)
            {
                // For SIGN ads the very first rewarded close only saves first_notify as 1 and
                // skips the callback. Example: the first time LoadInfo gives 0, so 1 is saved and
                // nothing runs; on the next close it gives 1 and the callback runs.
                if (now_play_ad_type_try == (int)EnumEvents.AD_TYPE.SIGN)
                {
                    if (PlayerModel.GetInstence().LoadInfo("first_notify") == 0)
                    {
                        PlayerModel.GetInstence().SaveInfo("first_notify", 1);

                    }
                    else
                    {
                        now_ADFun();
                    }
                }
                else {
                    now_ADFun();
                }
                
            }
        }
    }

    /// <summary>
    /// Runs the stored callback directly; with none stored this throws NullReferenceException.
    /// </summary>
    public void DP_ADFUN()
    {
        now_ADFun();
    }


    public void OnAdClick(string ret)
    {
    }

    public void OnAdRewardSuccess(string ret)
    {        
        
        Debug.Log(" ---- OnAdRewardSuccess");
        is_play_ad = false;

        // Must be set before OnAdClose runs, because OnAdClose grants the reward only when it is
        // true.
        reward_ok = true;
     }
    public void OnAdRewardFailed(string error) {
     }

    public void OnPreloadAdSuccess(string ret)
    {
        Debug.Log(" ==== OnPreloadAdSuccess");
    }

    public void OnPreloadAdFailed(string error)
    {
        Debug.Log(" ==== OnPreloadAdFailed");


        
    }

    public void OnCPAdLoaded(string ret)
    {
    }

    public void OnVideoAdLoaded(string ret)
    {
        Debug.Log(" ==== OnVideoAdLoaded");
    }



    /// <summary>
    /// Marks the data as loaded, then builds the dictionaries from storage.
    /// </summary>
    public void ADInit() {

        InitYomob();

        ad_is_init = true;

        DoInit();


    }


    void CheckInit() {
        // The day stamp is the "d" short-date string of the current culture, compared as text, so
        // a culture change also triggers a reset.
        if (PlayerModel.GetInstence().LoadInfoString("AD_DAY_ALL") != System.DateTime.Now.ToString("d"))
        {

            DoInit();
        }
    }


    void DoInit() {
        ad_count = new Dictionary<string, int>();

        ad_cd = new Dictionary<string, int>();




        List<string> _keys = new List<string>(PlayerModel.GetInstence().SignData().Keys);

        // Each SignData key gets one entry in both dictionaries. On a new day the count is reset
        // to the configured times and the cooldown to 0, and both are saved; on the same day the
        // saved values are read back.
        for (int i = 0; i < _keys.Count; i++)
        {
            //如果时间不是当天，则将该视频信息重置
            
            if (PlayerModel.GetInstence().LoadInfoString("AD_DAY_" + _keys[i]) != System.DateTime.Now.ToString("d"))
            {
                //就更新时间
                PlayerModel.GetInstence().SaveInfoString("AD_DAY_" + _keys[i], System.DateTime.Now.ToString("d"));

                //视频次数
                ad_count.Add(_keys[i], PlayerModel.GetInstence().SignData().GetLineFromKey(_keys[i]).GetInt(Enum_DataItem.times.ToString()));


                // Saved per key so later loads on the same day continue from this value instead of
                // the configured total.
                PlayerModel.GetInstence().SaveInfo("AD_COUNT_" + _keys[i], ad_count[_keys[i]]);

                //视频冷却
                 ad_cd.Add(_keys[i], 0);
                
                PlayerModel.GetInstence().SaveInfo("AD_CD_" + _keys[i], ad_cd[_keys[i]]);
            }
            else//如果时间是在当前则直接读取存档
            {
                //如果时间是在当日，那么读存档
                ad_count.Add(_keys[i], PlayerModel.GetInstence().LoadInfo("AD_COUNT_" + _keys[i]));

                ad_cd.Add(_keys[i], PlayerModel.GetInstence().LoadInfo("AD_CD_" + _keys[i]));

            }
        }


        // Day stamp that CheckInit compares against.
        PlayerModel.GetInstence().SaveInfoString("AD_DAY_ALL", System.DateTime.Now.ToString("d"));
    }

    /// <summary>
    /// 获取剩余次数
    /// </summary>
    /// <param name="ad_id"></param>
    /// <returns></returns>
    public int GetAdPlayRem(int ad_id,int ad_type)
    {

        // Lazy load: the dictionaries are null until DoInit runs. GetAdCd does not load them, so
        // the callers here reach it only after this method.
        if (!ad_is_init) {
            ADInit();
        }

        // The count is keyed by type, so every ad id with the same ad_type shares one quota; a
        // type that is not a SignData key throws KeyNotFoundException.
        return ad_count[ad_type.ToString()];
    }

    public int GetAdPlayRem(int ad_id)
    {
        // Reads the ad_type column of the row keyed by ad_id.
        int ad_type = PlayerModel.GetInstence().SignData().GetLineFromKey(ad_id.ToString()).GetInt(Enum_Info.ad_type.ToString());
        return GetAdPlayRem(ad_id, ad_type);
    }


    /// <summary>
    /// 广告是否可以签到
    /// </summary>
    /// <returns></returns>
    public bool ADCanSign()
    {


        return ADCanSign_7Day();
    }



	public bool ADCanSign_7Day(){
        // A stored 0 is treated as day 1, and 1 is saved so later reads agree.
        Sign_id = PlayerModel.GetInstence().LoadInfo("AD_SIGN_DAY");

        if (Sign_id == 0)
        {
            Sign_id = 1;
            PlayerModel.GetInstence().SaveInfo("AD_SIGN_DAY",1);
        }


        return ADCanPlay(Sign_id);
    }


    public int Rem_7Day()
    {
        Sign_id = PlayerModel.GetInstence().LoadInfo("AD_SIGN_DAY");

        if (Sign_id == 0)
        {
            Sign_id = 1;
            PlayerModel.GetInstence().SaveInfo("AD_SIGN_DAY", 1);
        }


        return GetAdPlayRem(Sign_id);
    }
	
	
	public bool ADCanSign_BORAD(){
        // Stage-board counterpart of the sign day, starting at id 101 instead of 1.
        Sign_id = PlayerModel.GetInstence().LoadInfo("AD_SIGN_DAY_STAGE_BOARD");

		if (Sign_id == 0)
        {
            Sign_id = 101;
            PlayerModel.GetInstence().SaveInfo("AD_SIGN_DAY_STAGE_BOARD",101);
        }
		
        return ADCanPlay(Sign_id);
    }



    /// <summary>
    /// 广播能不能播
    /// </summary>
    /// <returns></returns>
    public bool ADCanRevive() {
        // Revive always uses ad id 333.
        return ADCanPlay(333);
    }

    public void ADRevive(AD.ADFun playok)
    {
        TryAdPlay(333, playok);
    }

    

    public void ADSign() 
    {
        Sign_id = PlayerModel.GetInstence().LoadInfo("AD_SIGN_DAY");

        if (Sign_id == 0)
        {
            Sign_id = 1;
            PlayerModel.GetInstence().SaveInfo("AD_SIGN_DAY", 1);
        }




        // Because of the first_notify rule in OnAdClose, this callback is skipped on the first
        // rewarded sign close.
        TryAdPlay(Sign_id, delegate()
        {
            NotificationInterface.GetInstence().EnterGameNotify();
        });
    }
	
	
	public void ADPLAY_BROAD() 
    {
        Sign_id = PlayerModel.GetInstence().LoadInfo("AD_SIGN_DAY_STAGE_BOARD");

		if (Sign_id == 0)
        {
            Sign_id = 101;
            PlayerModel.GetInstence().SaveInfo("AD_SIGN_DAY_STAGE_BOARD",101);
        }
		
        // Board ads pass no callback, so only the reward and cooldown follow.
        TryAdPlay(Sign_id, null);
    }
	

    /// <summary>
    /// 广告是否能播放
    /// </summary>
    /// <param name="ad_id"></param>
    /// <returns></returns>
    public bool ADCanPlay(int ad_id)
    {
        return ADCanPlayInfo(ad_id).CanPlay;
    }


    /// <summary>
    /// 用于调试方法，强行加载广告
    /// </summary>
    /// <returns></returns>
    bool AD_LOAD_OK(string sc_id) {
       return true;
    }

    /// <summary>
    /// 用于调试方法，强行加载广告后，直接调用广告播放完毕代码
    /// </summary>
    void AD_SHOW(string sc_id)
    {

        OnAdRewardSuccess("ok");
        OnAdClose("ok");
    }


    /// <summary>
    /// 返回一个ADID,能放什么广告
    /// </summary>
    /// <param name="ad_id"></param>
    /// <returns></returns>
    public CanPlayInfo ADCanPlayInfo(int ad_id) {

        int ad_type = PlayerModel.GetInstence().SignData().GetLineFromKey(ad_id.ToString()).GetInt(Enum_Info.ad_type.ToString());

        // GetAdPlayRem runs first because it loads the dictionaries that GetAdCd reads.
        can_type_res.Count = GetAdPlayRem(ad_id,ad_type);


        can_type_res.Time = GetAdCd(ad_id,ad_type);


        can_type_res.CanPlay = true;



        // Example: Count 2 and Time 0 can play; Count 0 fails as Count; Count 2 and Time 40 fails
        // as Time.
        if (can_type_res.Count <= 0)
        {
            can_type_res.CanPlay = false;
            can_type_res.ADCanNotPlayType = ADCanNotPlayType.Count;
            return can_type_res;
        }
        else if (can_type_res.Time > 0)
        {
            can_type_res.CanPlay = false;
            can_type_res.ADCanNotPlayType = ADCanNotPlayType.Time;

            return can_type_res;
        }


        return can_type_res;
        
    }


    void GetSceneID(int ad_id) {
        now_play_ad_scene = PlayerModel.GetInstence().SignData().GetLineFromKey(ad_id.ToString()).GetString(Enum_Info.ad_play.ToString());
    }

    /// <summary>
    /// 尝试播放广告
    /// </summary>
    /// <param name="ad_id"></param>
    public void TryAdPlay(int ad_id,ADFun playok = null)
    {
        Debug.Log("=====TryAdPlay "+ad_id+" "+is_play_ad);


        // Only one ad may run at a time; the flag is cleared by reward success, show failure or
        // close.
        if(is_play_ad){
            Debug.Log("AD_IS_PLAYING!!!! ===");
            return;
        }

        GetSceneID(ad_id);
        if (!AD_LOAD_OK(now_play_ad_scene))
        {
            Debug.Log("=====Could NOT ShowAd 2 " + now_play_ad_scene);
            return;
        }
        else {
            Debug.Log("=====CAN ShowAd 2 " + now_play_ad_scene);
        }

        int ad_type = PlayerModel.GetInstence().SignData().GetLineFromKey(ad_id.ToString()).GetInt(Enum_Info.ad_type.ToString());

        // Needs quota left and a cooldown of exactly 0, which GetAdCd returns once the end time
        // has passed. The left operand runs first and loads the data.
        if (GetAdPlayRem(ad_id, ad_type) > 0 && GetAdCd(ad_id, ad_type) == 0)
        {

            // Reset so that a reward flag from an earlier ad cannot be granted to this one.
            reward_ok = false;

            now_play_ad_id_try = ad_id;
            now_play_ad_type_try = ad_type;




            is_play_ad = true;
            // Each accepted attempt replaces the callback; a rejected attempt leaves the old one.
            now_ADFun = playok;
            PlayYomodAD();
        }
    }


    /// <summary>
    /// 广告播放完毕
    /// </summary>
    /// <param name="ad_id"></param>
    public void AdPlayOK(int ad_id,int ad_type) 
    {
        //播放奖励
        GiveAdReview(ad_id);
        //广告CD重置
        ADCDComp(ad_id, ad_type);

        GlobalEvent.DispatchEvent(PlayerModel.ModelEvents.Sign);
    }


    void ADCDComp(int ad_id,int ad_type)
    {
        
        
        // No lower bound here; TryAdPlay starts only when the count is above 0.
        ad_count[ad_type.ToString()] = ad_count[ad_type.ToString()] - 1;

        PlayerModel.GetInstence().SaveInfo("AD_COUNT_" + ad_type, ad_count[ad_type.ToString()]);


        // Moves the sign day forward, wrapping after 7. Example: ad 3 saves 4, and ad 7 saves 1.
        if (ad_type == (int)EnumEvents.AD_TYPE.SIGN)
        {

            //超出天数重置
            if (ad_id == 7)
            {

                PlayerModel.GetInstence().SaveInfo("AD_SIGN_DAY", 1);
            }
            else {

                PlayerModel.GetInstence().SaveInfo("AD_SIGN_DAY", ad_id+1);
            }
        }
		
		// Same for type 101 board ads, wrapping from 105 back to 101.
		if (ad_type == 101)
        {

            //超出天数重置
            if (ad_id == 105)
            {

                PlayerModel.GetInstence().SaveInfo("AD_SIGN_DAY_STAGE_BOARD", 101);
            }
            else {

                PlayerModel.GetInstence().SaveInfo("AD_SIGN_DAY_STAGE_BOARD", ad_id+1);
            }
        }




        // Cooldown end time is the CD column of the row keyed by ad_type plus the current
        // timestamp. Example: CD 300 at timestamp 1000 stores 1300.
        ad_cd[ad_type.ToString()] = (PlayerModel.GetInstence().SignData().GetLineFromKey(ad_type.ToString()).GetInt(Enum_Info.CD.ToString()) + PlayerModel.GetInstence().GetTimeStap());

        PlayerModel.GetInstence().SaveInfo("AD_CD_" + ad_type, ad_cd[ad_type.ToString()]);


        GlobalEvent.DispatchEvent(EnumEvents.AD.ADComplete, new object[1] { ad_type });
    }



    public int GetAdCd(int ad_id)
    {
        int ad_type = PlayerModel.GetInstence().SignData().GetLineFromKey(ad_id.ToString()).GetInt(Enum_Info.ad_type.ToString());

        // Remaining time is clamped at 0. Example: end 1300 at time 1100 gives 200, and at time
        // 1400 gives -100, returned as 0.
        int now_cd = ad_cd[ad_type.ToString()] - PlayerModel.GetInstence().GetTimeStap();

        if (now_cd >= 0)
        {
            return now_cd;
        }
        else {
            return 0;
        }


    }

    public int GetAdCd(int ad_id, int ad_type)
    {
        int now_cd = ad_cd[ad_type.ToString()] - PlayerModel.GetInstence().GetTimeStap();

        if (now_cd >= 0)
        {
            return now_cd;
        }
        else
        {
            return 0;
        }


    }





    /// <summary>
    /// 根据广告ID，添加对应的战利品
    /// </summary>
    /// <param name="ad_id"></param>
    public void  GiveAdReview(int ad_id)
    {
        SingleData _reward = PlayerModel.GetInstence().SignData().GetLineFromKey(ad_id.ToString());

        Debug.Log("GiveAdReview " );
        List<Game.Boxdata> reward_list = new List<Game.Boxdata>();

        // Reads the columns item_id1..item_id3 with item_num1..item_num3; an id of "0" or a count
        // of 0 or less is skipped.
        for (int i = 1; i < 4; i++)
        {
            if (_reward.GetString("item_id" + i) != "0") {
                Game.Boxdata _data = new Game.Boxdata();
                _data.cfgid = _reward.GetString("item_id" + i);
                _data.num = _reward.GetInt("item_num" + i);
                if (_data.num > 0) {
                    reward_list.Add(_data);
                    PlayerModel.GetInstence().SetItem(_reward.GetString("item_id" + i), _reward.GetInt("item_num" + i));
                }
            }
                
        }

        // Ads 300 and 301 grant their items without showing the award popup.
        if (ad_id != 300 && ad_id != 301 && reward_list.Count > 0) {
            AlterManager.GetInstence().AwardAlter(reward_list, null);
        }



    }

    #region=====Video
    /// <summary>
    /// Shared by video and interstitial; whichever was started last decides which event and id a
    /// completion dispatches.
    /// </summary>
    public static EnumEvents.AD AType = EnumEvents.AD.None;

    public static bool isVideoPlaying = false;
    public static int currADid = 0;

    public static void PlayVideo(int id,EnumEvents.AD type) {
        
        // CanPlayVideo only negates isVideoPlaying, so both checks test the same flag.
        if(!CanPlayVideo()){
            return;
        }

        if(isVideoPlaying){
            return;
        }

        currADid = id;
        isVideoPlaying = true;
        AType = type;

        SingleData ad_line = PlayerModel.GetInstence().SignData().GetLineFromKey(id);

        Debug.LogError("===PlayVideo>" + id);
        if (ad_line != null)
        {
            // The row's ad_play column is read as an int and passed to the SDK as the placement.
            int ad_play = ad_line.GetInt("ad_play");
            
            SDK.playVideoAd(ad_play,(ok)=> {

                Debug.LogError("===PlayVideo>"+ok);


                if(ok){
                    VideoPlayComplete();

                }else{
                    // A failed video only clears the busy flag; no event is sent.
                    isVideoPlaying = false;
               
                    
                   
                }

            }); 
        }
    }

    public static bool CanPlayVideo()
    {
        return !isVideoPlaying;

    }

    public static void VideoPlayFaild() {
        isVideoPlaying = false;
    }

    public static void VideoPlayComplete() {
        isVideoPlaying = false;

        Debug.LogError("==>VideoPlayComplete AD:" + AType + "//"+currADid);

        // Listeners receive the ad id as the single argument of the event named by AType.
        GlobalEvent.DispatchEvent(AType, new object[1] { currADid });
    }


    #endregion =====of Video



    #region =====Ads

    /// <summary>
    /// Busy flag for interstitials, kept apart from the video flag.
    /// </summary>
    static bool isInterstitial = false;


    public static bool CanPlayInterstitial() {
        return !isInterstitial;
    }

    public static void PlayInterstitial(int id, EnumEvents.AD type)
    {
        if (!CanPlayInterstitial())
        {
            return;
        }
        Debug.Log("===PlayIntertitial>" + id + "//" + isInterstitial);
        if (isInterstitial){
            return ;
        }
        

        AType = type;
        currADid = id;

        SingleData ad_line = PlayerModel.GetInstence().SignData().GetLineFromKey(id);

        if (ad_line != null)
        {
            int ad_play = ad_line.GetInt("ad_play");
            // The flag is set only when the row exists, just before the SDK call.
            isInterstitial = true;

            SDK.playScreenAd(ad_play,(ok)=>{
                if(ok){
                InterstitialComplete();

                }
               else{
                   isInterstitial = false;

               }

            });
        }
    }

    public static void InterstitialComplete() {
        isInterstitial = false;
        // Like the video path, this dispatches AType with currADid, both of which a later
        // PlayVideo may have overwritten.
        GlobalEvent.DispatchEvent(AType, new object[1] { currADid });
    }

    /// <summary>
    /// The banner calls pass straight to the SDK and keep no state here.
    /// </summary>
    public static void ShowBanner() {
        SDK.showBanner();
    }
    
    public static void HideBanner() {
        SDK.hideBanner();
    }



    #endregion

}
