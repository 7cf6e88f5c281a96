/*
 * Wraps the admob plugin singleton. Awake stores this component in instance and initializes ads
 * with two unit IDs and three event callbacks. Static helpers then load or show interstitials and
 * show or remove a bottom banner named "defaultBanner".
 */
using UnityEngine;
using UnityEngine.UI;
using admob;


public class admobdemo : MonoBehaviour
{

    public static admobdemo instance;

    public static Admob ad;

    void Awake ()
    {
        instance = this;
        // The static helpers that use ad would throw if ad were still null, so Init runs in Awake,
        // before any Start.
        Init();
    }

    public void Init()
    {
        ad = Admob.Instance ();
        ad.initAdmob("YOUR_AD_UNIT_ID_1", "YOUR_AD_UNIT_ID_2");
        ad.interstitialEventHandler = onInterstitialEvent;
        ad.bannerEventHandler = onBannerEvent;
        ad.rewardedVideoEventHandler = onRewardedVideoEvent;
    }

    // Use this for initialization
    void Start ()
    {
        Debug.Log ("ShowAds");
    }


    private void onInterstitialEvent (string eventName, string msg)
    {
        Debug.Log ("handler onAdmobEvent---" + eventName + "   " + msg);
        // The interstitial is shown as soon as it finishes loading, so calling LoadInterstitialAd
        // alone leads to it being displayed.
        if (eventName == AdmobEvent.onAdLoaded) {
            Admob.Instance ().showInterstitial ();
        }
    }

    private void onBannerEvent (string eventName, string msg)
    {
        Debug.Log ("handler onAdmobBannerEvent---" + eventName + "   " + msg);
    }
 

    private void onRewardedVideoEvent (string eventName, string msg)
    {
        Debug.Log ("handler onRewardedVideoEvent---" + eventName + "   " + msg);
    }
    public static void LoadInterstitialAd()
    {
        ad.loadInterstitial ();
    }
    public static void ShowInterstitialAd()
    {
        ad.showInterstitial ();
    }
    public static void ShowBanner()
    {
        Admob.Instance ().showBannerRelative (AdSize.SmartBanner, AdPosition.BOTTOM_CENTER, 0, "defaultBanner");
    }

    public static void HideBannerAds()
    {
        Admob.Instance ().removeBanner ("defaultBanner");
    }                          
}
