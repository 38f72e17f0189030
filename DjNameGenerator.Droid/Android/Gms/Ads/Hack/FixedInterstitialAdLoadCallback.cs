using System;
using Android.Gms.Ads.Interstitial;
using Android.Runtime;

namespace Android.Gms.Ads.Hack
{
    /// <summary>
    /// Subclasses override OnAdLoaded. The Register attribute lets Java call it with a typed
    /// InterstitialAd.
    /// </summary>
    public abstract class FixedInterstitialAdLoadCallback : InterstitialAdLoadCallback
    {
        private static Delegate cb_onAdLoaded;

        protected FixedInterstitialAdLoadCallback()
        {
        }

        /// <summary>
        /// The Java name, signature and handler name must match exactly, or the override is never
        /// bound.
        /// </summary>
        [Register("onAdLoaded", "(Lcom/google/android/gms/ads/interstitial/InterstitialAd;)V", "GetOnAdLoadedHandler")]
        public virtual void OnAdLoaded(InterstitialAd interstitialAd)
        {
        }

        private static Delegate GetOnAdLoadedHandler()
        {
            // The delegate is created once and shared by all instances.
            if (cb_onAdLoaded == null)
                cb_onAdLoaded = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_onAdLoaded);
            return cb_onAdLoaded;
        }

        private static void n_onAdLoaded(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            // DoNotTransfer leaves ownership of both references with Java.
            var callback = Java.Lang.Object.GetObject<FixedInterstitialAdLoadCallback>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var interstitialAd = Java.Lang.Object.GetObject<InterstitialAd>(native_p0, JniHandleOwnership.DoNotTransfer);
            callback.OnAdLoaded(interstitialAd);
        }
    }
}
