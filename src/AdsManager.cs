/*
 * Chooses and drives one of two ad networks on Android. InitAds reads the default Java locale and
 * sets the static flags so that exactly one network is active, then creates and starts that
 * network's ads. Every later call (full-screen ads, hiding the banner, event subscription) checks
 * useMobClix and does nothing when the other network was chosen. Only InitAds sets the flags, so
 * any call made before it finds both false and has no effect. The event listeners only write to
 * the log.
 */
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    private const float refreshRate = 30.0f;
	
    //Get your application key at http://dashboard.mobclix.com
    // Zombie Outbreak Key 
    private const string mobclixApplicationId = "YOUR_MOBCLIX_APPLICATION_ID";

    /// <summary>
    /// Both stay false until InitAds runs, and after it exactly one of them is true; useYoumi is
    /// read only inside InitAds.
    /// </summary>
    private static bool useMobClix;
    private static bool useYoumi;

    public static void InitAds()
    {
        AndroidJavaClass cls_Locale = new AndroidJavaClass ("java.util.Locale");
        AndroidJavaObject obj_Locale = cls_Locale.CallStatic<AndroidJavaObject> ("getDefault");
        string str_Locale = obj_Locale.Call<string> ("toString");

        Debug.Log( "**************************" );
        Debug.Log( "Language is " + str_Locale );
        Debug.Log( "**************************" );

        // This is an exact string match, so only this locale picks the wrapper network; "zh_TW" or
        // "en_US", for example, fall through to Mobclix.
        if ( str_Locale == "zh_CN" )
        {
            useMobClix = false;
            useYoumi = true;
        }
        else
        {
            useMobClix = true;
            useYoumi = false;
        }

        if ( useMobClix )
        {
            float screenDensity = MobclixAndroid.getScreenDensity();
            // The banner goes half of 320 density-scaled pixels left of screen centre and 50 of
            // them above the bottom edge; a 480x800 screen at density 1.5 gives x = 240 - 240 = 0
            // and y = 800 - 75 = 725.
            MobclixBinding.createBannerAndroid (MobclixAndroidAd.NULL,
                                                (Screen.width / 2) - (160 * screenDensity),
                                                Screen.height - (50 * screenDensity));
            MobclixBinding.setRefreshTime(refreshRate);
        }

        if ( useYoumi )
        {
            // The class is reached by name through AndroidJavaClass, so this works only on Android
            // with that Java class in the build.
            AndroidJavaClass cls_YoumiWrapper = new AndroidJavaClass ( "com.norraria.youmi.YoumiWrapper" );
            
            cls_YoumiWrapper.CallStatic ( "InitAds", "YOUR_YOUMI_APP_ID", "YOUR_YOUMI_APP_SECRET", 30, false );
            cls_YoumiWrapper.CallStatic ( "ShowAds" );
        }
    }

    public static void ShowFullScreenAd()
    {
        if ( useMobClix )
        {
            //requesting and displaying a fullscreen ad
            MobclixBinding.requestAndDisplayFullScreenAd();

            //another cool feature! you can set the time between ad refreshes on android (in seconds)
            MobclixBinding.setRefreshTime(refreshRate);
        }
    }

    public static void ShowBanner()
    {
    }

    public static void HideBanner( bool destroy )
    {
        if ( useMobClix )
        {
            // Destroying removes the banner, which is what happens after the full game is bought;
            // otherwise the banner is only hidden.
            if ( destroy )
            {
                MobclixBinding.destroyBanner();
            }
            else
            {
                MobclixBinding.hideBanner( true );
            }
        }
    }

    //Optional Methods
    public static void SubscribeToAdsEvents ()
    {
        // Does nothing until InitAds has chosen Mobclix, so the caller must run InitAds first.
        if ( useMobClix )
        {
            //Optional Ad Events
            MobclixAndroidManager.adWasClickedEvent += adWasClickedEvent;
            MobclixAndroidManager.adDidFailEvent += adDidFailEvent;

            //Mobclix Android Specific
            MobclixAndroidManager.openAllocationLoadedEvent += openAllocationLoadedEvent;
            MobclixAndroidManager.adDidLoadEvent += adDidLoadEvent;

            //fullscreen ad events
            MobclixAndroidManager.fullScreenAdShownEvent += fullScreenAdShownEvent;
            MobclixAndroidManager.fullScreenAdDismissedEvent += fullScreenAdDismissedEvent;
            MobclixAndroidManager.fullScreenAdDidFailEvent += fullScreenAdDidFailEvent;
            MobclixAndroidManager.fullScreenAdDidLoadEvent += fullScreenAdDidLoadEvent;
        }
    }

    public static void UnsubscribeFromAdsEvents ()
    {
        // Uses the same flag as SubscribeToAdsEvents, so removal matches what was added.
        if ( useMobClix )
        {
            MobclixAndroidManager.adWasClickedEvent -= adWasClickedEvent;
            MobclixAndroidManager.adDidFailEvent -= adDidFailEvent;

            MobclixAndroidManager.openAllocationLoadedEvent -= openAllocationLoadedEvent;
            MobclixAndroidManager.adDidLoadEvent -= adDidLoadEvent;

            MobclixAndroidManager.fullScreenAdShownEvent -= fullScreenAdShownEvent;
            MobclixAndroidManager.fullScreenAdDismissedEvent -= fullScreenAdDismissedEvent;
            MobclixAndroidManager.fullScreenAdDidFailEvent -= fullScreenAdDidFailEvent;
            MobclixAndroidManager.fullScreenAdDidLoadEvent -= fullScreenAdDidLoadEvent;
        }
    }

    #region Ad Event Listeners
	
    /// <summary>
    /// These listeners only log and change no ad state.
    /// </summary>
    private static void adWasClickedEvent()
    {
        Debug.Log( "adWasClickedEvent" );
    }
	
    private static void adDidFailEvent( string error )
    {
        Debug.Log( "adDidFailEvent: " + error );
    }
	
    private static void openAllocationLoadedEvent()
    {
        Debug.Log( "openAllocationLoadedEvent" );       
    }

    private static void adDidLoadEvent()
    {
        Debug.Log( "adDidLoadEvent" ); 
    }

    private static void fullScreenAdShownEvent()
    {
        Debug.Log( "fullScreenAdShownEvent" );      
    }
	
    private static void fullScreenAdDismissedEvent()
    {
        Debug.Log( "fullScreenAdDismissedEvent" );      
    }

    private static void fullScreenAdDidFailEvent( string error )
    {
        Debug.Log( "fullScreenAdDidFailEvent: " + error ); 
    }

    private static void fullScreenAdDidLoadEvent()
    {
        Debug.Log( "fullScreenAdDidLoadEvent" ); 
    }

    #endregion

}
