/*
 * Receives the result of an app-open ad load and passes it on. A loaded ad is stored in the static
 * AppOpenAdManager.AppOpenAd and then OnAdLoadedEvent is raised. A failure is logged as an error
 * carrying the SDK message, and then OnAdFailedToLoadEvent is raised. Both constructors resolve an
 * ILoggerFactory from the MvvmCross IoC container, so that container must be set up before an
 * instance is created.
 */
using System;
using Android.Gms.Ads;
using Android.Gms.Ads.AppOpen;
using Android.Gms.Ads.Hack;
using Microsoft.Extensions.Logging;

namespace DjNameGenerator.Droid.Common
{
    public class MyAppOpenAdLoadCallback : FixedAppOpenAdLoadCallback
    {
        private readonly string TAG = nameof(MyAppOpenAdLoadCallback);

        public EventHandler OnAdLoadedEvent { get; set; }

        public EventHandler OnAdFailedToLoadEvent { get; set; }

        private readonly Microsoft.Extensions.Logging.ILogger _logger;

        public MyAppOpenAdLoadCallback()
        {
            var loggerFactory = MvvmCross.Mvx.IoCProvider.Resolve<Microsoft.Extensions.Logging.ILoggerFactory>();
            _logger = loggerFactory.CreateLogger(GetType().Name);
        }

        public MyAppOpenAdLoadCallback(EventHandler onAdLoadedEvent,
                                        EventHandler onAdFailedToLoadEvent)
        {
            var loggerFactory = MvvmCross.Mvx.IoCProvider.Resolve<Microsoft.Extensions.Logging.ILoggerFactory>();
            _logger = loggerFactory.CreateLogger(GetType().Name);

            OnAdLoadedEvent = onAdLoadedEvent;
            OnAdFailedToLoadEvent = onAdFailedToLoadEvent;
        }

        public override void OnAdLoaded(AppOpenAd appOpenAd)
        {
            base.OnAdLoaded(appOpenAd);

            // Called when an app open ad has loaded.
            _logger.LogInformation($"{TAG}.OnAdLoaded");
            // The ad is stored before the event fires, so a handler can show it straight away
            // through AppOpenAdManager.
            AppOpenAdManager.AppOpenAd = appOpenAd;

            OnAdLoadedEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when an app open ad has failed to load.
        /// </summary>
        public override void OnAdFailedToLoad(LoadAdError loadAdError)
        {
            base.OnAdFailedToLoad(loadAdError);

            // The Exception is built only for logging and is never thrown, so a failed load does
            // not interrupt the SDK caller.
            var ex = new Exception($"{TAG}.OnAdFailedToLoad: {loadAdError.Message}");
            _logger.LogError(ex, "");

            OnAdFailedToLoadEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
