// Stand-in of the ad plug-in (namespace admob): no network. Loading an interstitial tells the
// interstitial handler that it loaded; what is shown and removed is logged and kept.
using System.Collections.Generic;
using UnityEngine;

namespace admob
{
    public delegate void AdmobEventHandler(string eventName, string msg);

    public class AdmobEvent
    {
        public const string onAdLoaded = "onAdLoaded";
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdPosition
    {
        public const int BOTTOM_CENTER = 8;
    }

    public class Admob
    {
        static Admob instance;
        public AdmobEventHandler interstitialEventHandler, bannerEventHandler, rewardedVideoEventHandler;
        public int interstitialsShown;
        public List<string> banners = new List<string>();

        public static Admob Instance()
        {
            return instance ?? (instance = new Admob());
        }

        public void initAdmob(string bannerID, string fullID) { Debug.Log("Admob: init " + bannerID + ", " + fullID); }

        public void loadInterstitial()
        {
            Debug.Log("Admob: interstitial loaded");
            // Fires onAdLoaded inside this call; the real plug-in fires it later, after a network
            // load.
            interstitialEventHandler?.Invoke(AdmobEvent.onAdLoaded, "");
        }

        public void showInterstitial()
        {
            interstitialsShown++;
            Debug.Log("Admob: interstitial shown");
        }

        public void showBannerRelative(AdSize size, int position, int marginY, string name)
        {
            banners.Add(name);
            Debug.Log("Admob: banner " + name + " shown");
        }

        public void removeBanner(string name)
        {
            banners.Remove(name);
            Debug.Log("Admob: banner " + name + " removed");
        }
    }
}
