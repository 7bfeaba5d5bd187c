// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api, the old RewardBasedVideoAd API).
// No network: loads succeed at once (or fail when a test sets AdStandIn.FailNextLoad); events fire synchronously.
// A reward is only ever given inside RewardBasedVideoAd.Show, i.e. after the player watched the ad.
using System;

namespace GoogleMobileAds.Api
{
    // Test switch: the next LoadAd of any ad raises OnAdFailedToLoad instead of OnAdLoaded.
    public static class AdStandIn
    {
        public static bool FailNextLoad;

        internal static bool Load(object sender, EventHandler<EventArgs> loaded, EventHandler<AdFailedToLoadEventArgs> failed)
        {
            if (FailNextLoad)
            {
                FailNextLoad = false;
                failed?.Invoke(sender, new AdFailedToLoadEventArgs { Message = "No fill" });
                return false;
            }
            loaded?.Invoke(sender, EventArgs.Empty);
            return true;
        }
    }

    public static class MobileAds
    {
        /// <summary>
        /// The app ID is ignored and nothing is set up, while the plugin's Initialize starts the
        /// SDK before ads load.
        /// </summary>
        public static void Initialize(string appId) { }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }
            public Builder AddExtra(string key, string value) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) { AdStandIn.Load(this, OnAdLoaded, OnAdFailedToLoad); }
        /// <summary>
        /// Does nothing here; the plugin's Show makes a hidden banner visible again.
        /// </summary>
        public void Show() { }
        public void Destroy() { }
    }

    public class InterstitialAd
    {
        bool m_Loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { m_Loaded = AdStandIn.Load(this, OnAdLoaded, OnAdFailedToLoad); }
        public bool IsLoaded() { return m_Loaded; }

        public void Show()
        {
            if (!m_Loaded) return;
            m_Loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            // OnAdClosed follows straight after OnAdOpening here; with the plugin it comes only
            // once the player closes the full-screen ad.
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { m_Loaded = false; }
    }

    public class RewardBasedVideoAd
    {
        bool m_Loaded;

        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId) { m_Loaded = AdStandIn.Load(this, OnAdLoaded, OnAdFailedToLoad); }
        public bool IsLoaded() { return m_Loaded; }

        // The video plays to its end: opening, started, rewarded, closed.
        public void Show()
        {
            if (!m_Loaded) return;
            m_Loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            // The reward is always one unit of type "Reward" here; the plugin reports the type and
            // amount set up for the ad unit.
            OnAdRewarded?.Invoke(this, new Reward { Type = "Reward", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
