/*
 * Settings tab of the main screen. It inflates fragment_settings through the base fragment,
 * applies the shared recycler optimisation to its list and records itself in the static Instance.
 */
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using CheeseBind;
using DjNameGenerator.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.DroidX.RecyclerView;

namespace DjNameGenerator.Droid.Views
{
    [MvxTabLayoutPresentation(ActivityHostViewModelType = typeof(MainViewModel), TabLayoutResourceId = Resource.Id.tabs, ViewPagerResourceId = Resource.Id.pager)]
    [MvxTabLayoutPresentation(FragmentHostViewType = typeof(MainActivity), TabLayoutResourceId = Resource.Id.tabs, ViewPagerResourceId = Resource.Id.pager)]
    [Android.Runtime.Register("SettingsFragment")]
    public class SettingsFragment : BaseFragment<SettingsViewModel>
    {
        [BindView(Resource.Id.recyclerView)]
        public MvxRecyclerView recyclerView;
        public static SettingsFragment Instance { get; set; }


        protected override int FragmentId => Resource.Layout.fragment_settings;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            OptimizeRecyclerView(recyclerView);

            // MainActivity.OnPageSelected reads Instance.recyclerView to reveal the list when the
            // settings page is selected, so this assignment must happen before that page is
            // chosen.
            SettingsFragment.Instance = this;

            return view;
        }
    }
}
