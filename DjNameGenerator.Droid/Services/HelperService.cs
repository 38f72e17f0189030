/*
 * Android side of the helper service: it reports the app version and network state, opens the
 * store page with a web fallback, starts an email app, and copies text to the clipboard. Context
 * is the current activity, read afresh on each access. Each action catches its failures and logs
 * them through a logger created from the IoC logger factory. It then returns a fallback value or
 * shows a toast instead of throwing.
 */
using System;

using Android.App;
using Android.Content;
using Android.Net;
using Android.Widget;

using MvvmCross.Base;
using Microsoft.Extensions.Logging;
using Android.Gms.Ads.Hack;
using Microsoft.Maui.Networking;
using Android.Content.PM;
using MvvmCross;
using Microsoft.Maui.ApplicationModel;

using DjNameGenerator.Service;

namespace DjNameGenerator.Droid.Services
{
    public class HelperService : IHelperService
    {
        readonly ILogger _logger;

        public Activity Context
        {
            get
            {
                return Platform.CurrentActivity;
            }
        }

        public string TAG
        {
            get
            {
                // Runtime type name, used as prefix in trace messages.
                return GetType().Name;
            }
        }

        public HelperService()
        {
            // Resolving here because we don't want to trigger the logger being resolved until "after" we've created our logger factory
            var loggerFactory = Mvx.IoCProvider.Resolve<ILoggerFactory>();
            _logger = loggerFactory.CreateLogger(GetType().Name);
        }

        public string VersionName
        {
            get
            {
                try
                {
                    // Flags 0 asks for no extra package data; any exception, including having no
                    // current activity, gives "1.0.0".
                    return Context.PackageManager.GetPackageInfo(Context.PackageName, 0).VersionName;
                }
                catch
                {
                    return "1.0.0";
                }
            }
        }

        // Get the Connectivity status.
        public bool IsConnected
        {
            get
            {
                try
                {
                    // Only full Internet access counts; ConstrainedInternet, Local, None, Unknown
                    // or an exception all give false.
                    return Connectivity.NetworkAccess == NetworkAccess.Internet;
                }
                catch
                {
                    return false;
                }
            }
        }

        public void ShowMarket()
        {
            try
            {
                var marketIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + Context.PackageName));
                // NewTask is needed because the activity is started from the application context,
                // which has no task of its own.
                marketIntent.AddFlags(ActivityFlags.NewTask);
                global::Android.App.Application.Context.StartActivity(marketIntent);
            }
            catch (ActivityNotFoundException)
            {
                // When no installed app handles the market scheme, the store page opens in a
                // browser instead.
                ShowWebsite("http://play.google.com/store/apps/details?id=" + Context.PackageName);
            }
        }

        public void SendMail(string email, string subject)
        {
            _logger.LogTrace(TAG + ".SendMail");

            try
            {
                // SendTo with a bare mailto URI limits the handlers to email apps; the address
                // goes in as an array because ExtraEmail expects a list of recipients.
                Intent emailIntent = new Intent(Intent.ActionSendto);
                emailIntent.SetData(Android.Net.Uri.Parse("mailto:"));
                emailIntent.PutExtra(Intent.ExtraEmail, new[] { email });
                emailIntent.PutExtra(Intent.ExtraSubject, subject);
                Platform.CurrentActivity.StartActivity(emailIntent);
            }
            catch (ActivityNotFoundException ex)
            {
                _logger.LogError(ex, "");
                Toast.MakeText(Context, Context.GetString(Resource.String.no_email_clients), ToastLength.Short).Show();
            }
        }

        public bool CopyText(string text)
        {
            _logger.LogTrace(TAG + ".CopyText");
            try
            {
                ClipboardManager clipboard = (ClipboardManager)Context.GetSystemService(Android.Content.Context.ClipboardService);
                // The label is a fixed string and only text is the copied content; any failure
                // returns false, otherwise true.
                var clip = ClipData.NewPlainText("Dog Name Generator", text);
                clipboard.PrimaryClip = clip;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "");
                return false;
            }

            return true;
        }

        void ShowWebsite(string url)
        {
            _logger.LogTrace(TAG + ".ShowWebsite");
            try
            {
                var websiteIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                websiteIntent.AddFlags(ActivityFlags.NewTask);

                // Request code 0; no result is read back by this class.
                Context.StartActivityForResult(websiteIntent, 0);
            }
            catch (System.Exception ex)
            {
                _logger.LogError(ex, "");
            }
        }
    }
}
