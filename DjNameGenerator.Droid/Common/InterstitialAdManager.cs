/*
 * Loads and shows one interstitial ad kept in static properties that every instance shares. A
 * loading flag stops overlapping loads. Loading uses MAUI's current activity, while showing uses
 * the activity tracked by the base class.
 */
using Android.Gms.Ads;
using Android.Gms.Ads.Interstitial;
using Microsoft.Extensions.Logging;

namespace DjNameGenerator.Droid.Common
{
    public class InterstitialAdManager : BaseAdManager
    {
        private const string TAG = "InterstitialAdManager";
        public static bool IsShowingAd { get; set; } = false;

        public static InterstitialAd InterstitialAd { get; set; }

        public static bool IsAdAvailable
        {
            get
            {
                return InterstitialAd != null;
            }
        }

        public static bool IsAdLoading { get; set; } = false;

        public InterstitialAdManager(MainApplication mainApplication) : base(mainApplication)
        {
        }

        public void FetchAd()
        {
            if (IsAdAvailable || IsAdLoading)
                return;

            // The flag is set before the load starts, and FetchAd starts no further load until
            // something resets it to false.
            IsAdLoading = true;

            InterstitialAd.Load(Microsoft.Maui.ApplicationModel.Platform.CurrentActivity, "YOUR_INTERSTITIAL_AD_UNIT_ID", GetAdRequest(), new MyInterstitialAdLoadCallback());
        }

        public bool ShowAdIfAvailable(FullScreenContentCallback callback)
        {
            _logger.LogTrace("InterstitialAdManager.ShowAdIfAvailable");

            if (IsShowingAd || !IsAdAvailable)
            {
                _logger.LogInformation("InterstitialAdManager.Can not show ad.");
                FetchAd();
                return false;
            }
            _logger.LogInformation("InterstitialAdManager.Will show ad.");

            // The caller's callback replaces any earlier one, so handling dismissal and failure is
            // left to the caller.
            InterstitialAd.FullScreenContentCallback = callback;
            InterstitialAd.Show(currentActivity);

            return true;
        }
    }
}
