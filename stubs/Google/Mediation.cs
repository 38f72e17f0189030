// Stand-in for the mediation bindings the ad requests name: the AdMob, AppLovin and Vungle
// adapters (used only as types for network extras) and the AppLovin and Vungle consent calls,
// which are accepted, kept and logged.
using Android.Content;

namespace Google.Ads.Mediation.Admob
{
    public class AdMobAdapter : Java.Lang.Object { }
}

namespace Com.Google.Ads.Mediation.Vungle
{
    public class VungleMediationAdapter : Java.Lang.Object { }
}

namespace Com.Applovin.Mediation.Adapters
{
    public class AppLovinMediationAdapter : Java.Lang.Object { }
}

namespace Com.Applovin.Sdk
{
    public static class AppLovinPrivacySettings
    {
        /// <summary>The last consent given, or null before any.</summary>
        public static bool? HasUserConsent { get; private set; }

        public static void SetHasUserConsent(bool hasUserConsent, Context context)
        {
            HasUserConsent = hasUserConsent;
            global::Android.Util.Log.Info("AppLovin", "user consent " + hasUserConsent);
        }
    }
}

namespace Com.Vungle.Warren
{
    public class Vungle : Java.Lang.Object
    {
        public enum Consent { OptedIn, OptedOut }

        /// <summary>The last consent status given, or null before any.</summary>
        public static Consent? ConsentStatus { get; private set; }
        public static string ConsentMessageVersion { get; private set; }

        public static void UpdateConsentStatus(Consent status, string consentMessageVersion)
        {
            ConsentStatus = status;
            ConsentMessageVersion = consentMessageVersion;
            global::Android.Util.Log.Info("Vungle", $"consent {status} (version {consentMessageVersion})");
        }
    }
}
