/*
 * Base for the ad managers. It keeps the activity most recently started or resumed, which
 * subclasses use when showing full-screen ads, and it builds the AdRequest for loads. The
 * constructor registers the instance for the application's activity lifecycle callbacks, so
 * tracking begins as soon as a manager exists. GetAdRequest reads the stored Npa setting on every
 * call, so a consent change takes effect on the next request.
 */
using Android.App;
using Android.Gms.Ads;
using Android.OS;
using DjNameGenerator.Service;
using Java.Lang;
using Microsoft.Extensions.Logging;
using MvvmCross;
using GoogleAdMobAdapter = Google.Ads.Mediation.Admob.AdMobAdapter;
using AppLovinMediationAdapter = Com.Applovin.Mediation.Adapters.AppLovinMediationAdapter;
using AppLovinPrivacySettings = Com.Applovin.Sdk.AppLovinPrivacySettings;
using Vungle = Com.Vungle.Warren.Vungle;
using Consent = Com.Vungle.Warren.Vungle.Consent;
using VungleMediationAdapter = Com.Google.Ads.Mediation.Vungle.VungleMediationAdapter;

namespace DjNameGenerator.Droid.Common
{
    public class BaseAdManager : Java.Lang.Object, Application.IActivityLifecycleCallbacks
    {
        protected readonly ILogger _logger;
        protected MainApplication _mainApplication;

        /// <summary>
        /// This is null until an activity starts or resumes, and null again after that activity is
        /// destroyed while still current.
        /// </summary>
        protected Activity currentActivity;

        public BaseAdManager(MainApplication mainApplication)
        {
            // The logger category is the runtime type's name, so each subclass logs under its own
            // name.
            var loggerFactory = Mvx.IoCProvider.Resolve<ILoggerFactory>();
            _logger = loggerFactory.CreateLogger(this.GetType().Name);

            _mainApplication = mainApplication;
            _mainApplication.RegisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            
        }

        public void OnActivityPaused(Activity activity)
        {
            
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
            
        }

        public void OnActivityStopped(Activity activity)
        {
            
        }

        /// <summary>
        /// Clears the reference only when the destroyed activity is the current one; Android destroys
        /// a leaving activity after the next one has resumed.
        /// </summary>
        public void OnActivityDestroyed(Activity activity)
        {
            if (this.currentActivity == activity)
                this.currentActivity = null;
        }

        public void OnActivityResumed(Activity activity)
        {
            // Both the started and the resumed callbacks overwrite the reference, so the last of
            // these events to fire decides it.
            currentActivity = activity;
        }

        public void OnActivityStarted(Activity activity)
        {
            currentActivity = activity;
        }

        public static AdRequest GetAdRequest()
        {
            var extras = new Bundle();
            extras.PutString("npa", SettingsService.Npa);
            // Only the exact string "0" counts as consent. "1", null or any other value sets
            // AppLovin to no consent and Vungle to opted out.
            AppLovinPrivacySettings.SetHasUserConsent(SettingsService.Npa == "0", Android.App.Application.Context);
            Vungle.UpdateConsentStatus(SettingsService.Npa == "0" ? Consent.OptedIn : Consent.OptedOut, "1.0.0");

            // The same extras bundle, carrying npa, is attached for the AdMob, AppLovin and Vungle
            // adapters alike.
            return new AdRequest.Builder()
                .AddNetworkExtrasBundle(Class.FromType(typeof(GoogleAdMobAdapter)), extras)
                .AddNetworkExtrasBundle(Class.FromType(typeof(AppLovinMediationAdapter)), extras)
                .AddNetworkExtrasBundle(Class.FromType(typeof(VungleMediationAdapter)), extras)
                .Build();
        }
    }
}
