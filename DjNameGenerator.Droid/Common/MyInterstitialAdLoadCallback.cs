/*
 * Handles the result of an interstitial ad load. A loaded ad is logged and placed in the static
 * InterstitialAdManager.InterstitialAd, and a failure is logged with the SDK's message. The logger
 * is resolved from the MvvmCross IoC container at construction.
 */
using System;
using Android.Gms.Ads;
using Android.Gms.Ads.Hack;
using Android.Gms.Ads.Interstitial;
using Microsoft.Extensions.Logging;

namespace DjNameGenerator.Droid.Common
{
    public class MyInterstitialAdLoadCallback : FixedInterstitialAdLoadCallback
    {
        private readonly string TAG = nameof(MyInterstitialAdLoadCallback);

        private readonly Microsoft.Extensions.Logging.ILogger _logger;

        public MyInterstitialAdLoadCallback()
        {
            var loggerFactory = MvvmCross.Mvx.IoCProvider.Resolve<Microsoft.Extensions.Logging.ILoggerFactory>();
            _logger = loggerFactory.CreateLogger(GetType().Name);
        }

        public override void OnAdLoaded(InterstitialAd interstitialAd)
        {
            base.OnAdLoaded(interstitialAd);

            // Called when an interstitial ad has loaded.
            _logger.LogInformation($"{TAG}.OnAdLoaded");
            InterstitialAdManager.InterstitialAd = interstitialAd;

            // IsAdLoading is cleared on both success and failure, so the manager's loading flag is
            // released however the load ends.
            InterstitialAdManager.IsAdLoading = false;
        }

        /// <summary>
        /// Called when an interstitial ad has failed to load.
        /// </summary>
        public override void OnAdFailedToLoad(LoadAdError loadAdError)
        {
            base.OnAdFailedToLoad(loadAdError);

            var ex = new Exception($"{TAG}.OnAdFailedToLoad: {loadAdError.Message}");
            _logger.LogError(ex, "");

            InterstitialAdManager.IsAdLoading = false;
        }
    }
}
