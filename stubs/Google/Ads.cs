// Stand-in for Xamarin.GooglePlayServices.Ads (Google Mobile Ads): initialization, ad requests with
// network extras, the banner AdView, and app-open and interstitial ads. Loads fill with a
// placeholder ad when the device is online and fail with "no fill" when it is offline; outcomes
// arrive later on the UI thread, and a loaded full-screen ad reaches its callback through the JNI
// bridge, as on Android.
using Android.App;
using Android.Content;
using Android.Gms.Ads.Initialization;
using Android.OS;
using Android.Runtime;
using Android.Widget;

namespace Android.Gms.Ads.Initialization
{
    public interface IInitializationStatus { }

    public interface IOnInitializationCompleteListener
    {
        void OnInitializationComplete(IInitializationStatus p0);
    }
}

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        class Status : Java.Lang.Object, IInitializationStatus { }

        public static void Initialize(Context context, IOnInitializationCompleteListener listener)
        {
            Util.Log.Info("Ads", "Mobile Ads initialized");
            AndroidHost.Post(() => listener?.OnInitializationComplete(new Status()));
        }
    }

    public class AdRequest : Java.Lang.Object
    {
        readonly Dictionary<Type, Bundle> extras;

        AdRequest(Dictionary<Type, Bundle> extras) => this.extras = extras;

        /// <summary>The extras added for a mediation adapter, or null.</summary>
        public Bundle GetNetworkExtrasBundle(Type adapter) => extras.GetValueOrDefault(adapter);

        /// <summary>The npa value the request carries ("1" non-personalised, "0" personalised).</summary>
        public string Npa => extras.Values.Select(b => b.GetString("npa")).FirstOrDefault(v => v != null);

        public class Builder : Java.Lang.Object
        {
            readonly Dictionary<Type, Bundle> extras = new();

            public Builder AddNetworkExtrasBundle(Java.Lang.Class adapterClass, Bundle networkExtras)
            {
                extras[adapterClass.Type] = networkExtras;
                return this;
            }

            public AdRequest Build() => new(new Dictionary<Type, Bundle>(extras));
        }
    }

    public class AdSize : Java.Lang.Object
    {
        public int Width { get; private init; }
        public int Height { get; private init; }

        /// <summary>A banner as wide as asked (in dp); the stand-in gives it a fixed height.</summary>
        public static AdSize GetCurrentOrientationAnchoredAdaptiveBannerAdSize(Context context, int width) =>
            new() { Width = width, Height = 50 };

        public override string ToString() => $"{Width}x{Height}";
    }

    public class AdError : Java.Lang.Object
    {
        public AdError(int code, string message)
        {
            Code = code;
            Message = message;
        }

        public int Code { get; }
        public string Message { get; }
        public override string ToString() => $"{Code}: {Message}";
    }

    public class LoadAdError : AdError
    {
        public LoadAdError(int code, string message) : base(code, message) { }
    }

    public class AdListener : Java.Lang.Object
    {
        public virtual void OnAdClicked() { }
        public virtual void OnAdLoaded() { }
        public virtual void OnAdFailedToLoad(LoadAdError p0) { }
    }

    /// <summary>Base of the full-screen ads' load callbacks; onAdLoaded is reached through JNI.</summary>
    public abstract class AdLoadCallback : Java.Lang.Object
    {
        public virtual void OnAdFailedToLoad(LoadAdError p0) { }
    }

    public class FullScreenContentCallback : Java.Lang.Object
    {
        public virtual void OnAdDismissedFullScreenContent() { }
        public virtual void OnAdFailedToShowFullScreenContent(AdError p0) { }
        public virtual void OnAdShowedFullScreenContent() { }
    }

    public class AdView : FrameLayout
    {
        /// <summary>Hidden until an ad fills it; the app's listener shows it.</summary>
        public AdView(Context context) : base(context) => Visibility = Views.ViewStates.Gone;

        public string AdUnitId { get; set; }
        public AdSize AdSize { get; set; }
        public AdListener AdListener { get; set; }

        public void LoadAd(AdRequest request)
        {
            AdFlow.LogRequest("banner", AdUnitId, request);
            AndroidHost.Post(() =>
            {
                if (!AndroidHost.NetworkOn)
                {
                    var error = AdFlow.NoFill("banner");
                    AdListener?.OnAdFailedToLoad(error);
                    return;
                }
                Util.Log.Info("Ads", $"banner loaded ({AdSize})");
                if (ChildCount == 0) AddView(new TextView(Context) { Text = "banner ad" });
                AdListener?.OnAdLoaded();
            });
        }
    }

    /// <summary>What app-open and interstitial ads share: loading and showing.</summary>
    static class AdFlow
    {
        public static void LogRequest(string kind, string adUnitId, AdRequest request)
        {
            Util.Log.Info("Ads", $"loading {kind} ad {adUnitId}");
            Util.Log.Info("Ads", "ad request npa=" + (request?.Npa ?? "unset"));
        }

        public static LoadAdError NoFill(string kind)
        {
            var error = new LoadAdError(2, "No fill: network unavailable");
            Util.Log.Warn("Ads", $"{kind} ad failed to load: {error.Message}");
            return error;
        }

        /// <summary>Later, on the UI thread: the placeholder ad to onAdLoaded through JNI, or a no-fill.</summary>
        public static void Load(string kind, string adUnitId, AdRequest request, AdLoadCallback callback,
            string signature, Func<Java.Lang.Object> createAd)
        {
            LogRequest(kind, adUnitId, request);
            AndroidHost.Post(() =>
            {
                if (!AndroidHost.NetworkOn)
                {
                    callback.OnAdFailedToLoad(NoFill(kind));
                    return;
                }
                Util.Log.Info("Ads", $"{kind} ad loaded");
                if (!JNIEnv.CallVoidMethod(callback, "onAdLoaded", signature, createAd()))
                    Util.Log.Warn("Ads", $"{callback.GetType().Name} has no onAdLoaded {signature}: the ad is dropped");
            });
        }

        /// <summary>Refuses a null activity; else shows the ad and the user closes it at once.</summary>
        public static void Show(string kind, Activity activity, FullScreenContentCallback callback)
        {
            if (activity == null)
            {
                Util.Log.Warn("Ads", $"{kind} ad not shown: activity is null");
                AndroidHost.Post(() => callback?.OnAdFailedToShowFullScreenContent(new AdError(0, "activity is null")));
                return;
            }
            Util.Log.Info("Ads", $"{kind} ad shown over {activity.GetType().Name}");
            AndroidHost.Post(() =>
            {
                AndroidHost.Events.Add("ad shown: " + kind);
                callback?.OnAdShowedFullScreenContent();
            });
            AndroidHost.Post(() => callback?.OnAdDismissedFullScreenContent());
        }
    }
}

namespace Android.Gms.Ads.AppOpen
{
    public class AppOpenAd : Java.Lang.Object
    {
        public string AdUnitId { get; private init; }
        public FullScreenContentCallback FullScreenContentCallback { get; set; }

        public static void Load(Context context, string adUnitId, AdRequest adRequest, AppOpenAdLoadCallback loadCallback) =>
            AdFlow.Load("app open", adUnitId, adRequest, loadCallback,
                "(Lcom/google/android/gms/ads/appopen/AppOpenAd;)V", () => new AppOpenAd { AdUnitId = adUnitId });

        public void Show(Activity activity) => AdFlow.Show("app open", activity, FullScreenContentCallback);

        public abstract class AppOpenAdLoadCallback : AdLoadCallback { }
    }
}

namespace Android.Gms.Ads.Interstitial
{
    public abstract class InterstitialAdLoadCallback : AdLoadCallback { }

    public class InterstitialAd : Java.Lang.Object
    {
        public string AdUnitId { get; private init; }
        public FullScreenContentCallback FullScreenContentCallback { get; set; }

        public static void Load(Context context, string adUnitId, AdRequest adRequest, InterstitialAdLoadCallback loadCallback) =>
            AdFlow.Load("interstitial", adUnitId, adRequest, loadCallback,
                "(Lcom/google/android/gms/ads/interstitial/InterstitialAd;)V", () => new InterstitialAd { AdUnitId = adUnitId });

        public void Show(Activity activity) => AdFlow.Show("interstitial", activity, FullScreenContentCallback);
    }
}
