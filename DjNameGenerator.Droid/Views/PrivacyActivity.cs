/*
 * Privacy screen for PrivacyViewModel. It runs in portrait and single-task mode, sets
 * DoubleClickToCloseView before the base setup runs, inflates activity_privacy and binds its views
 * with Cheeseknife.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using CheeseBind;
using DjNameGenerator.Core.ViewModels;

namespace DjNameGenerator.Droid.Views
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask)]
    public class PrivacyActivity : BaseActivity<PrivacyViewModel>
    {

        protected override void OnCreate(Bundle bundle)
        {
            DoubleClickToCloseView = true;

            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_privacy);

            Cheeseknife.Bind(this);

        }
    }
}
