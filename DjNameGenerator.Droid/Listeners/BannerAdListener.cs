/*
 * Logs banner ad events and makes the banner visible once an ad loads. When a load fails, it logs
 * the error and starts a background task. If the device has internet access, the task waits one
 * minute and then asks the banner to load a fresh request on the UI thread.
 */
using Android.Gms.Ads;
using DjNameGenerator.Droid.Common;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Networking;
using MvvmCross;

namespace DjNameGenerator.Droid.Listeners;

public class BannerAdListener : AdListener
{
    private readonly ILogger _logger;
    private readonly AdView _banner;
    private readonly Activity _context;
    private readonly string TAG = "BannerAdListener";
    
    public BannerAdListener(AdView banner, Activity context)
    {
        var logger = Mvx.IoCProvider.Resolve<ILoggerFactory>();
        _logger = logger.CreateLogger(GetType().Name);
        _banner = banner;
        _context = context;
    }
    
    public override void OnAdClicked()
    {
        base.OnAdClicked();
        _logger.LogInformation($"{TAG}.OnAdClicked");
    }

    public override void OnAdLoaded()
    {
        base.OnAdLoaded();
        _logger.LogInformation($"{TAG}.OnAdLoaded");
        // Visibility is changed only when it differs, so a hidden or collapsed banner becomes
        // visible on its first successful load.
        if(_banner.Visibility != Android.Views.ViewStates.Visible)
        {
            _banner.Visibility = Android.Views.ViewStates.Visible;
        }
    }

    public override void OnAdFailedToLoad(LoadAdError loadAdError)
    {
        base.OnAdFailedToLoad(loadAdError);
        var ex = new Exception($"{TAG}.OnAdFailedToLoad: {loadAdError.Message}");
        _logger.LogError(ex, "");

        Task.Run(async () =>
        {
            try
            {
                // When offline, this failure schedules no retry.
                if (Connectivity.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    await Task.Delay(TimeSpan.FromMinutes(1)); 
                    // LoadAd is posted back to the activity's UI thread because the delay ran on a
                    // pool thread.
                    _context.RunOnUiThread(() =>
                    {
                        _banner.LoadAd(BaseAdManager.GetAdRequest());
                    });
                }
            }
            catch
            {
            }
        });
    }
}
