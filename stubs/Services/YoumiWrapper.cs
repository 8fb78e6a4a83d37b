// Stand-in for the Java class com.norraria.youmi.YoumiWrapper (Youmi ads), reached from AdsManager
// through AndroidJavaClass: shows ads by printing.
public static class YoumiWrapper
{
    public static void InitAds(string appId, string appSecret, int refreshSeconds, bool testMode)
    {
        ServiceCallbacks.Print("Youmi", "InitAds", appId, refreshSeconds, testMode);
    }

    public static void ShowAds()
    {
        ServiceCallbacks.Print("Youmi", "ShowAds");
    }
}
