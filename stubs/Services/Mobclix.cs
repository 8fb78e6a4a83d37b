// Stand-in for the Mobclix ads plug-in for Android (MobclixBinding, MobclixAndroid, MobclixAndroidAd,
// MobclixAndroidManager): banners and full-screen ads are shown by printing, and the manager's events
// report them loaded and shown on a later frame.
using System;

public enum MobclixAndroidAd { NULL }

public static class MobclixAndroid
{
    /// <summary>
    /// A fixed 1.5, where the real call reports the device's screen density.
    /// </summary>
    public static float getScreenDensity() { return 1.5f; }
}

public static class MobclixBinding
{
    public static void createBannerAndroid(MobclixAndroidAd adType, float x, float y)
    {
        ServiceCallbacks.Print("Mobclix", "createBannerAndroid", adType, x, y);
        ServiceCallbacks.Later(MobclixAndroidManager.OnAdDidLoad);
    }

    public static void hideBanner(bool hidden)
    {
        ServiceCallbacks.Print("Mobclix", "hideBanner", hidden);
    }

    public static void destroyBanner()
    {
        ServiceCallbacks.Print("Mobclix", "destroyBanner");
    }

    public static void setRefreshTime(float seconds)
    {
        ServiceCallbacks.Print("Mobclix", "setRefreshTime", seconds);
    }

    public static void requestAndDisplayFullScreenAd()
    {
        ServiceCallbacks.Print("Mobclix", "requestAndDisplayFullScreenAd");
        ServiceCallbacks.Later(MobclixAndroidManager.OnFullScreenAdShown);
    }
}

public static class MobclixAndroidManager
{
    /// <summary>
    /// Only the load and shown events are raised here; no ad ever fails, is clicked or is
    /// dismissed.
    /// </summary>
    public static event Action adWasClickedEvent;
    public static event Action<string> adDidFailEvent;
    public static event Action openAllocationLoadedEvent;
    public static event Action adDidLoadEvent;
    public static event Action fullScreenAdShownEvent;
    public static event Action fullScreenAdDismissedEvent;
    public static event Action<string> fullScreenAdDidFailEvent;
    public static event Action fullScreenAdDidLoadEvent;

    internal static void OnAdDidLoad() { if (adDidLoadEvent != null) adDidLoadEvent(); }

    internal static void OnFullScreenAdShown()
    {
        if (fullScreenAdDidLoadEvent != null) fullScreenAdDidLoadEvent();
        if (fullScreenAdShownEvent != null) fullScreenAdShownEvent();
    }
}
