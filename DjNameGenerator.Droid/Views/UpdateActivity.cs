/*
 * Launcher screen that checks Google Play for an immediate app update, then tries an app-open ad
 * before handing off through UpdateViewModel.Continue. If the update check succeeds with an update
 * available and immediate updates allowed, the update flow starts. Otherwise, and also on a failed
 * check, an exception during setup or the return from the update flow, the activity calls
 * Continue. Continue asks AppOpenAdManager to fetch an ad and routes the load result through the
 * two EventHandler properties. The ad is shown when it loads, and the screen moves on when the
 * load fails or no ad can be shown.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using CheeseBind;
using Xamarin.Google.Android.Play.Core;
using DjNameGenerator.Core.ViewModels;
using System.Threading.Tasks;
using Xamarin.Google.Android.Play.Core.AppUpdate;
using Android.Util;
using Android.Runtime;
using Android.Content;
using Android;
using Java.Lang;
using Exception = System.Exception;

namespace DjNameGenerator.Droid.Views
{
    [Activity(Theme = "@style/AppTheme", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask)]
    public class UpdateActivity : BaseActivity<UpdateViewModel>, Xamarin.Google.Android.Play.Core.Tasks.IOnSuccessListener, Xamarin.Google.Android.Play.Core.Tasks.IOnFailureListener
    {
        private IAppUpdateManager appUpdateManager;

        /// <summary>
        /// These properties hold the two handlers wired in OnCreate, and they are passed to
        /// AppOpenAdManager as the load and failure callbacks.
        /// </summary>
        public EventHandler OnAdLoadedEvent { get; set; }
        public EventHandler OnAdFailedToLoadEvent { get; set; }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // 1155 matches the request code passed to StartUpdateFlowForResult. Continue runs
            // whatever the result code is, so a declined or failed update still moves on.
            if (requestCode == 1155)
            {
                Continue();
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_update);

            // The handlers are attached before the update check, because any outcome of that check
            // can reach Continue, which hands these events to the ad manager.
            OnAdLoadedEvent += OnAdLoadedEvent_Handler;
            OnAdFailedToLoadEvent += OnAdFailedToLoadEvent_Handler;

            try
            {
                appUpdateManager = AppUpdateManagerFactory.Create(this);

                // Returns a task that you use to check for an update.
                var appUpdateInfoTask = appUpdateManager.AppUpdateInfo;

                // Checks that the platform will allow the specified type of update.
                appUpdateInfoTask.AddOnSuccessListener(this);

                // Checks that the platform will allow the specified type of update.
                appUpdateInfoTask.AddOnFailureListener(this);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(TAG, ex.Message);
                Continue();
            }
        }

        /// <summary>
        /// Back presses are ignored, so the user cannot leave while the update check and ad step
        /// are running.
        /// </summary>
        public override void OnBackPressed()
        {
            //do nothing
        }

        private void OnAdLoadedEvent_Handler(object sender, EventArgs e)
        {
            //show ad
            var result = MainApplication.AppOpenAdManager.ShowAdIfAvailable(OnAdFailedToLoadEvent);

            if (!result)
                ViewModel.Continue();
        }

        private void OnAdFailedToLoadEvent_Handler(object sender, EventArgs e)
        {
            ViewModel.Continue();
        }

        private void Continue()
        {
            var result = MainApplication.AppOpenAdManager.FetchAdUpdateView(OnAdLoadedEvent, OnAdFailedToLoadEvent);

            // When FetchAdUpdateView returns false, the activity waits 2 seconds, then on the UI
            // thread shows any ad that is already available, or continues if none is shown.
            if (!result)
            {
                Task.Run(async () =>
                {
                    await Task.Delay(2000);

                    RunOnUiThread(() =>
                    {
                        //show ad
                        var result = MainApplication.AppOpenAdManager.ShowAdIfAvailable(OnAdFailedToLoadEvent);

                        if (!result)
                            ViewModel.Continue();
                    });
                });
            }
        }

        #region IOnSuccessListener
        public void OnSuccess(Java.Lang.Object appUpdateInfo)
        {
            if (appUpdateInfo is AppUpdateInfo updateInfo)
            {
                if (updateInfo.UpdateAvailability() == UpdateAvailability.UpdateAvailable
                    && updateInfo.IsUpdateTypeAllowed(AppUpdateType.Immediate)
                    )
                {
                    //IMMEDIATE = 1, FLEXIBLE = 0
                    appUpdateManager.StartUpdateFlowForResult(updateInfo, AppUpdateType.Immediate, this, 1155);
                }
                else
                {
                    Continue();
                }
            }
        }
        #endregion

        #region IOnFailureListener
        public void OnFailure(Java.Lang.Exception p0)
        {
            Log.Error(nameof(UpdateActivity), p0.Message);
            Continue();
        }
        #endregion
    }
}
