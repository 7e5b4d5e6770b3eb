// Stand-in for the ad SDK: no ads are shown; a video or screen ad is reported watched on the next frame.
using System;

public class SDK
{
    public static void playVideoAd(int adPlay, Action<bool> callback)
    {
        UnityEngine.Debug.Log("[SDK] video ad " + adPlay);
        Timer.DelayCallBack(0.001f, (object[] o) => callback(true));
    }

    public static void playScreenAd(int adPlay, Action<bool> callback)
    {
        UnityEngine.Debug.Log("[SDK] screen ad " + adPlay);
        Timer.DelayCallBack(0.001f, (object[] o) => callback(true));
    }

    public static void showBanner()
    {
    }

    public static void hideBanner()
    {
    }
}
