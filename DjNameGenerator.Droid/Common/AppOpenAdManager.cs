/*
 * Manages one app-open ad held in a static property that every instance shares. It loads an ad
 * when none is held, shows it over the tracked current activity, and tries to show it whenever the
 * process returns to the foreground. The constructor registers the manager as a process lifecycle
 * observer, so OnStart runs on each foreground entry. A failed show attempt starts a fetch so that
 * a later attempt can succeed.
 */
using Android.Gms.Ads;
using Android.Gms.Ads.AppOpen;
using AndroidX.Lifecycle;
using DjNameGenerator.Droid.Listeners;
using DjNameGenerator.Service;
using Microsoft.Extensions.Logging;
using MvvmCross.Plugin.Messenger;
using System;

namespace DjNameGenerator.Droid.Common
{
    public class AppOpenAdManager : BaseAdManager, ILifecycleObserver
    {
        private const string TAG = "AppOpenManager";
        public static bool IsShowingAd { get; set; } = false;

        public static AppOpenAd AppOpenAd { get; set; }

        public bool IsAdAvailable
        {
            get
            {
                return AppOpenAd != null;
            }
        }

        public AppOpenAdManager(MainApplication mainApplication) : base(mainApplication)
        {
            AndroidX.Lifecycle.ProcessLifecycleOwner.Get().Lifecycle.AddObserver(this);
        }

        /// <summary>
        /// Returns false without loading when an ad is already held, so the given handlers are not
        /// called. True means a load was started and the handlers travel with its callback.
        /// </summary>
        public bool FetchAdUpdateView(EventHandler onAdLoadedEvent, EventHandler onAdFailedToLoadEvent)
        {
            _logger.LogTrace("AppOpenManager.FetchAdUpdateView");

            if (IsAdAvailable)
                return false;

            AppOpenAd.Load(_mainApplication, "YOUR_APP_OPEN_AD_UNIT_ID", GetAdRequest(), new MyAppOpenAdLoadCallback(onAdLoadedEvent, onAdFailedToLoadEvent));

            return true;
        }

        public void FetchAd()
        {
            _logger.LogTrace("AppOpenManager.FetchAd");

            if (IsAdAvailable)
                return;

            AppOpenAd.Load(_mainApplication, "YOUR_APP_OPEN_AD_UNIT_ID", GetAdRequest(), new MyAppOpenAdLoadCallback());
        }

        /// <summary>
        /// Fails and starts a fetch when an app-open ad is already on screen or none is held. The
        /// optional continueEvent goes to the full-screen callback together with this manager.
        /// </summary>
        public bool ShowAdIfAvailable(EventHandler continueEvent = null)
        {
            _logger.LogTrace("AppOpenManager.ShowAdIfAvailable");

            if (IsShowingAd || !IsAdAvailable)
            {
                _logger.LogInformation("AppOpenManager.Can not show ad.");
                FetchAd();
                return false;
            }
            _logger.LogTrace("AppOpenManager.Will show ad.");

            if (continueEvent != null)
                AppOpenAd.FullScreenContentCallback = new FullScreenOpenAppContentCallback(this, continueEvent);
            else
                AppOpenAd.FullScreenContentCallback = new FullScreenOpenAppContentCallback(this);

            AppOpenAd.Show(currentActivity);

            return true;
        }

        [Java.Interop.Export]
        [Lifecycle.Event.OnStart]
        public void OnStart()
        {
            _logger.LogTrace("AppOpenManager.OnStart");

            // Example: an interstitial last displayed at time t suppresses the ad on a start at t
            // plus one minute and allows it from t plus two minutes.
            if (SettingsService.LastInterstitialDisplayDate.AddMinutes(2) <= DateTime.UtcNow)
                ShowAdIfAvailable();
        }

    }
}
