/*
 * Lets the Java onAdLoaded callback of an app-open ad load reach an overridable managed
 * OnAdLoaded. The Register attribute names GetOnAdLoadedHandler, which builds the native delegate
 * for n_onAdLoaded once and caches it in a static field. n_onAdLoaded turns the JNI handles into
 * managed wrappers and forwards the call.
 */
using System;
using Android.Gms.Ads.AppOpen;
using Android.Runtime;

namespace Android.Gms.Ads.Hack
{
    public abstract class FixedAppOpenAdLoadCallback : AppOpenAd.AppOpenAdLoadCallback
    {
        private static Delegate cb_onAdLoaded;

        protected FixedAppOpenAdLoadCallback()
        {
        }

        [Register("onAdLoaded", "(Lcom/google/android/gms/ads/appopen/AppOpenAd;)V", "GetOnAdLoadedHandler")]
        public virtual void OnAdLoaded(AppOpenAd appOpenAd)
        {
        }

        private static Delegate GetOnAdLoadedHandler()
        {
            if (cb_onAdLoaded == null)
                cb_onAdLoaded = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_onAdLoaded);
            return cb_onAdLoaded;
        }

        private static void n_onAdLoaded(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var callback = Java.Lang.Object.GetObject<FixedAppOpenAdLoadCallback>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var appOpenAd = Java.Lang.Object.GetObject<AppOpenAd>(native_p0, JniHandleOwnership.DoNotTransfer);
            callback.OnAdLoaded(appOpenAd);
        }
    }
}
