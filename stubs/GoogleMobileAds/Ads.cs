// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): an ad requested is loaded at once; showing
// one prints it, a rewarded video earns its reward, and then the ad closes.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs { }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("[ad] AdMob " + GetType().Name + " " + adUnitId + " shown");
            Shown();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        internal virtual void Shown() { }
    }

    public class RewardedAd : InterstitialAd
    {
        public event EventHandler<Reward> OnUserEarnedReward;

        public RewardedAd(string adUnitId) : base(adUnitId) { }

        internal override void Shown() => OnUserEarnedReward?.Invoke(this, new Reward());
    }
}
