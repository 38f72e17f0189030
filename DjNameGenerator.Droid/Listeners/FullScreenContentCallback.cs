/*
 * Handles an interstitial ad's full-screen lifecycle. Showing the ad marks the shared
 * InterstitialAdManager as busy and records the display time in settings. Dismissing it clears the
 * stored ad and the busy flag. Both dismissal and a show failure run the command given at
 * construction, so the app carries on either way.
 */
using DjNameGenerator.Droid.Common;
using DjNameGenerator.Service;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Commands;

namespace DjNameGenerator.Droid.Listeners;

public class FullScreenContentCallback : Android.Gms.Ads.FullScreenContentCallback
{
    private const string TAG = "FullScreenContentCallback";
    private readonly ILogger _logger;
    private readonly IMvxCommand _command;

    public FullScreenContentCallback(IMvxCommand command)
    {
        var logger = Mvx.IoCProvider.Resolve<ILoggerFactory>();
        _logger = logger.CreateLogger(GetType().Name);
        _command = command;
    }

    public override void OnAdDismissedFullScreenContent()
    {
        base.OnAdDismissedFullScreenContent();
        
        _logger.LogInformation($"{TAG}.OnAdDismissedFullScreenContent");
        
        // Clearing the static ad leaves the manager with none until it fetches again.
        InterstitialAdManager.InterstitialAd = null;
        InterstitialAdManager.IsShowingAd = false;

        _command.Execute();
    }

    public override void OnAdFailedToShowFullScreenContent(Android.Gms.Ads.AdError adError)
    {
        base.OnAdFailedToShowFullScreenContent(adError);
        
        var ex = new Exception($"{TAG}.OnAdFailedToShowFullScreenContent: " + adError.Message);
        _logger.LogError(ex, "");
            
        _command.Execute();
    }

    public override void OnAdShowedFullScreenContent()
    {
        base.OnAdShowedFullScreenContent();

        _logger.LogInformation($"{TAG}.OnAdShowedFullScreenContent");
        
        InterstitialAdManager.IsShowingAd = true;
        // The UTC time of this show is kept in settings.
        SettingsService.LastInterstitialDisplayDate = DateTime.UtcNow;
    }
}
