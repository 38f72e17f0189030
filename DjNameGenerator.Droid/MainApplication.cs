/*
 * Android Application class that starts MvvmCross with Setup and App. OnCreate registers the
 * FontAwesome and Material icon fonts, initialises user dialogs and the Mobile Ads SDK, and
 * creates the app-open and interstitial ad managers. The managers are held in static properties so
 * other code can reach them.
 */
using System;
using Acr.UserDialogs;
using Android.App;
using Android.Gms.Ads;
using Android.Gms.Ads.Initialization;
using Android.Runtime;
using DjNameGenerator.Core;
using DjNameGenerator.Droid.Common;
using JoanZapata.XamarinIconify;
using JoanZapata.XamarinIconify.Fonts;
using MvvmCross.Plugin;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android;
using MvvmCross.Plugin.Visibility.Platforms.Android;
using Microsoft.Extensions.Logging;
using Serilog.Extensions.Logging;
using Serilog;
using Serilog.Sinks.Xamarin;
using Serilog.Core;
using Serilog.Events;
using MvvmCross.Plugin.Color.Platforms.Android;

namespace DjNameGenerator.Droid
{
    [Application]
    public class MainApplication : MvvmCross.Platforms.Android.Views.MvxAndroidApplication<Setup, App>, IOnInitializationCompleteListener
    {
        public static AppOpenAdManager AppOpenAdManager { get; set; }
        public static InterstitialAdManager InterstitialAdManager { get; set; }

        public MainApplication()
        {
        }

        /// <summary>
        /// Constructor the Android runtime uses when it wraps an existing Java object in this
        /// managed class.
        /// </summary>
        public MainApplication(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            Iconify
                .With(new FontAwesomeModule())
                .With(new MaterialModule());

            UserDialogs.Init(this);

            // Initialize the Mobile Ads SDK.
            MobileAds.Initialize(this, this);

            AppOpenAdManager = new AppOpenAdManager(this);
            InterstitialAdManager = new InterstitialAdManager(this);
        }

        public void OnInitializationComplete(IInitializationStatus p0)
        {
        }
    }
}
