/*
 * Handles an app-open ad's full-screen lifecycle for AppOpenAdManager. Showing the ad sets the
 * static busy flag and records the display time under the same setting the interstitial callback
 * uses. Dismissal clears the static ad and the flag, asks the given manager to fetch again, then
 * raises ContinueEvent. A show failure only logs and raises ContinueEvent.
 */
using DjNameGenerator.Droid.Common;
using DjNameGenerator.Service;
using Microsoft.Extensions.Logging;
using MvvmCross;

namespace DjNameGenerator.Droid.Listeners;

public class FullScreenOpenAppContentCallback : Android.Gms.Ads.FullScreenContentCallback
{
    private readonly ILogger _logger;
    private readonly AppOpenAdManager _appOpenManager;
    /// <summary>
    /// This is optional: both places that raise it use ?.Invoke, so a null handler just skips
    /// continuing.
    /// </summary>
    public EventHandler ContinueEvent { get; set; }
    private readonly string TAG = "FullScreenOpenAppContentCallback";

    public FullScreenOpenAppContentCallback(AppOpenAdManager appOpenManager)
    {
        var logger = Mvx.IoCProvider.Resolve<ILoggerFactory>();
        _logger = logger.CreateLogger(GetType().Name);
        _appOpenManager = appOpenManager;
    }
    
    public FullScreenOpenAppContentCallback(AppOpenAdManager appOpenManager, EventHandler continueEvent) : this(appOpenManager)
    {
        ContinueEvent = continueEvent;
    }

    public override void OnAdDismissedFullScreenContent()
    {
        base.OnAdDismissedFullScreenContent();
        
        _logger.LogInformation($"{TAG}.OnAdDismissedFullScreenContent");
        
        AppOpenAdManager.AppOpenAd = null;
        AppOpenAdManager.IsShowingAd = false;
        // Only a dismissal replaces the used ad with a new fetch. A show failure leaves AppOpenAd
        // as it is and fetches nothing.
        _appOpenManager.FetchAd();
        ContinueEvent?.Invoke(this, EventArgs.Empty);
    }

    public override void OnAdFailedToShowFullScreenContent(Android.Gms.Ads.AdError adError)
    {
        base.OnAdFailedToShowFullScreenContent(adError);
        
        var ex = new Exception($"{TAG}.OnAdFailedToShowFullScreenContent: " + adError.Message);
        _logger.LogError(ex, "");
        
        ContinueEvent?.Invoke(this, EventArgs.Empty);
    }

    public override void OnAdShowedFullScreenContent()
    {
        base.OnAdShowedFullScreenContent();

        _logger.LogInformation($"{TAG}.OnAdShowedFullScreenContent");
        
        SettingsService.LastInterstitialDisplayDate = DateTime.UtcNow;
		AppOpenAdManager.IsShowingAd = true;
    }
}
