// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api and its mediation
// namespaces): an ad network on which every ad loads. It prints what a device would show, and
// raises its events at a later frame on the main loop, never inside the call that causes them.
// No registry serves the Unity plug-in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Console.WriteLine("[ads] initialized " + appId);
    }

    public abstract class MediationExtras { }

    public class AdRequest
    {
        internal readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        internal string Kind => extras.TryGetValue("npa", out var npa) && npa == "1" ? "non-personalised" : "personalised";

        public class Builder
        {
            readonly AdRequest request = new AdRequest();
            public Builder AddExtra(string key, string value) { request.extras[key] = value; return this; }
            /// <summary>
            /// Ignores its extras, so AdColony settings never reach the request; the real builder
            /// adds them.
            /// </summary>
            public Builder AddMediationExtras(MediationExtras extras) => this;
            public AdRequest Build() => request;
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class Reward : EventArgs { }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class InterstitialAd
    {
        readonly string unitId;
        AdRequest request;
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
#pragma warning disable CS0067 // every ad loads here
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore CS0067

        public InterstitialAd(string adUnitId) { unitId = adUnitId; }

        public void LoadAd(AdRequest adRequest)
        {
            request = adRequest;
            Engine.Later(() => { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); });
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            Console.WriteLine("[ads] interstitial " + unitId + " shown, " + request.Kind);
            loaded = false;
            Engine.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }

        public void Destroy()
        {
            Console.WriteLine("[ads] " + unitId + " destroyed");
            loaded = false;
        }
    }

    public class BannerView
    {
        readonly string unitId;

        /// <summary>
        /// Size and position are ignored; the real banner uses them to size and place itself.
        /// </summary>
        public BannerView(string adUnitId, AdSize size, AdPosition position) { unitId = adUnitId; }

        public void LoadAd(AdRequest request) => Console.WriteLine("[ads] banner " + unitId + " loaded, " + request.Kind);
        public void Show() => Console.WriteLine("[ads] banner " + unitId + " shown");
        public void Hide() => Console.WriteLine("[ads] banner " + unitId + " hidden");
    }

    public class RewardBasedVideoAd
    {
        string unitId;
        AdRequest request;
        bool loaded;
        public event EventHandler<Reward> OnAdRewarded;

        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public void LoadAd(AdRequest adRequest, string adUnitId)
        {
            request = adRequest;
            unitId = adUnitId;
            // Marks the video loaded later but raises no load event, and Show raises only
            // OnAdRewarded, where the real ad also reports loading and closing.
            Engine.Later(() => loaded = true);
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            Console.WriteLine("[ads] rewarded video " + unitId + " shown, " + request.Kind);
            loaded = false;
            Engine.Later(() => OnAdRewarded?.Invoke(this, new Reward()));
        }
    }
}

namespace GoogleMobileAds.Api.Mediation.AdColony
{
    public class AdColonyMediationExtras : MediationExtras
    {
        public bool gdprRequired;
        public string gdprConsent;
        public void SetGDPRRequired(bool required) => gdprRequired = required;
        public void SetGDPRConsentString(string consent) => gdprConsent = consent;
    }
}

namespace GoogleMobileAds.Api.Mediation.UnityAds
{
    public static class UnityAds
    {
        public static void SetGDPRConsentMetaData(bool consent) => Console.WriteLine("[ads] GDPR consent " + consent);
    }
}
