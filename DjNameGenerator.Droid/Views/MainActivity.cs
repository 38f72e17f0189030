/*
 * Main screen. It holds a three-page ViewPager (generator, favorites, settings) kept in step with
 * a bottom navigation bar, along with a consent request and a banner ad. Selecting a navigation
 * item jumps the pager, and every page change sets the toolbar title and checks the matching item,
 * so swipes and taps stay in sync. The activity publishes itself through the static Instance so
 * fragments can reach its coordinatorLayout for snackbars. It also reads the favorites and
 * settings fragments' own Instance fields when handling back presses and page changes.
 */
using Android.App;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using CheeseBind;
using DjNameGenerator.Core.ViewModels;
using DjNameGenerator.Droid.Common;
using DjNameGenerator.Droid.Listeners;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Navigation;
using Microsoft.Extensions.Logging;

namespace DjNameGenerator.Droid.Views
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask)]
    public class MainActivity : BaseActivity<MainViewModel>, NavigationBarView.IOnItemSelectedListener, ViewPager.IOnPageChangeListener
    {
        private AdView adView;

        [BindView(Resource.Id.pager)]
        private ViewPager viewPager;

        [BindView(Resource.Id.bottom_navigation)]
        public BottomNavigationView bottomNavigation;

        [BindView(Resource.Id.coordinatorLayout)]
        public AndroidX.CoordinatorLayout.Widget.CoordinatorLayout coordinatorLayout;

        [BindView(Resource.Id.bannerContainer)]
        private FrameLayout bannerContainer;

        public static MainActivity Instance { get; set; }


        public ConsentManager ConsentManager { get; set; }

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            DoubleClickToCloseView = true;

            OverridePendingTransition(Resource.Animation.anim_slide_up, Resource.Animation.anim_slide_out_up);

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_main);

            // Binding must come after SetContentView, because the annotated views are looked up in
            // the inflated layout.
            Cheeseknife.Bind(this);

            ViewModel.ShowInitialViewModelsCommand.Execute();

            // A limit of 3 covers both of the other two pages, so every tab fragment stays alive
            // and its static Instance field stays set.
            viewPager.OffscreenPageLimit = 3;
            viewPager.AddOnPageChangeListener(this);
            bottomNavigation.SetOnItemSelectedListener(this);

            ConsentManager = new ConsentManager(this);
            // Consent information is requested before the banner ad starts loading.
            ConsentManager.RequestConsentInfoUpdate();
            SetBannerAd(bannerContainer, ref adView);

            MainActivity.Instance = this;
        }

        public override void OnBackPressed()
        {
            // If the favorites add/edit panel is visible, the back press closes it instead of
            // leaving the activity.
            if (FavoriteFragment.Instance.ViewModel.IsAddOrEditPanelVisible)
            {
                FavoriteFragment.Instance.ViewModel.IsAddOrEditPanelVisible = false;
                return;
            }

            base.OnBackPressed();
        }

        public bool OnNavigationItemSelected(IMenuItem menuItem)
        {
            switch (menuItem.ItemId)
            {
                case Resource.Id.action_generator:
                    // Pages switch without smooth scrolling. OnPageSelected then updates the title
                    // and the checked item.
                    viewPager.SetCurrentItem(0, false);
                    break;

                case Resource.Id.action_favorite:
                    viewPager.SetCurrentItem(1, false);
                    break;

                case Resource.Id.action_settings:
                    viewPager.SetCurrentItem(2, false);
                    break;
            }

            // Returning true shows the tapped item as selected, including ids outside the three
            // handled here.
            return true;
        }

        public void OnPageScrollStateChanged(int state)
        {
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageSelected(int position)
        {
            switch (position)
            {
                case 0:
                    SetToolbar("DJ Names");
                    break;

                case 1:
                    SetToolbar("Favorite");
                    // Only a list that is not yet visible is shown and given its layout animation,
                    // so returning to a tab that was already shown does not replay it.
                    if (FavoriteFragment.Instance.recyclerView.Visibility != ViewStates.Visible)
                    {
                        FavoriteFragment.Instance.recyclerView.Visibility = Android.Views.ViewStates.Visible;
                        FavoriteFragment.Instance.recyclerView.ScheduleLayoutAnimation();
                    }
                    break;

                case 2:
                    SetToolbar("Settings");
                    if (SettingsFragment.Instance.recyclerView.Visibility != ViewStates.Visible)
                    {
                        SettingsFragment.Instance.recyclerView.Visibility = Android.Views.ViewStates.Visible;
                        SettingsFragment.Instance.recyclerView.ScheduleLayoutAnimation();
                    }
                    break;
            }
            // Checking the item here keeps the bottom bar in sync when the page changes by swipe.
            bottomNavigation.Menu.GetItem(position).SetChecked(true);
        }

        private void SetBannerAd(FrameLayout bannerContainer, ref AdView adView)
        {
            ViewModel.logger.LogTrace($"{TAG}.SetBannerAd");

            // Create a new ad view.
            adView = new AdView(this);
            adView.AdUnitId = "YOUR_BANNER_AD_UNIT_ID";

            bannerContainer.AddView(adView);

            // The size is applied after the view is added to the container, and the listener is
            // attached before LoadAd starts the request. The adView field is filled through the
            // ref parameter.
            adView.AdSize = AndroidHelper.GetAdSize(this);

            adView.AdListener = new BannerAdListener(adView, this);

            // Start loading the ad in the background.
            adView.LoadAd(BaseAdManager.GetAdRequest());
        }
    }
}
