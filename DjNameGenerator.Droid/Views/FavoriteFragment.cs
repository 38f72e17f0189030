/*
 * Favorites tab of the main screen. It binds a recycler list to FavoriteViewModel and adds a
 * search-and-sort menu to the host activity only while the tab is visible. It also answers two
 * view-model events: a deleted favorite brings up a ten-second snackbar whose Undo restores the
 * name, and a show-ad request tries an interstitial before saving. The fragment publishes itself
 * through the static Instance, so MainActivity can reach its list and view model when handling
 * back presses and page changes.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.View;
using CheeseBind;
using DjNameGenerator.Core.ViewModels;
using DjNameGenerator.Droid.Listeners;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System;

namespace DjNameGenerator.Droid.Views
{
    [MvxTabLayoutPresentation(ActivityHostViewModelType = typeof(MainViewModel), TabLayoutResourceId = Resource.Id.tabs, ViewPagerResourceId = Resource.Id.pager)]
    [MvxTabLayoutPresentation(FragmentHostViewType = typeof(MainActivity), TabLayoutResourceId = Resource.Id.tabs, ViewPagerResourceId = Resource.Id.pager)]
    [Android.Runtime.Register("FavoriteFragment")]
    public class FavoriteFragment : BaseFragment<FavoriteViewModel>, IMenuProvider
    {
        [BindView(Resource.Id.recyclerView)]
        public MvxRecyclerView recyclerView;
        /// <summary>
        /// Set in OnCreateView. MainActivity reads it on back press and on page selection, so it
        /// refers to the fragment whose view was created most recently.
        /// </summary>
        public static FavoriteFragment Instance { get; set; }


        protected override int FragmentId => Resource.Layout.fragment_favorite;

        public override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Subscribed in OnCreate and removed in OnDestroy, so each fragment instance holds one
            // subscription per event for its whole lifetime.
            ViewModel.DeletedFavoriteEvent += DeletedFavoriteEvent_Handler;
            ViewModel.ShowAdEvent += ShowAdEvent_Handler;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            OptimizeRecyclerView(recyclerView);

            Instance = this;

            return view;
        }

        public override void OnDestroy()
        {
            ViewModel.DeletedFavoriteEvent -= DeletedFavoriteEvent_Handler;
            ViewModel.ShowAdEvent -= ShowAdEvent_Handler;

            base.OnDestroy();
        }

        /// <summary>
        /// The menu provider is added when the tab becomes visible and removed when it is hidden,
        /// which keeps the search and sort items off the other tabs' toolbars. Before the fragment
        /// is attached to an activity, the hint is only stored.
        /// </summary>
        public override bool UserVisibleHint
        {
            get
            {
                return base.UserVisibleHint;
            }
            set
            {
                base.UserVisibleHint = value;

                if (Activity != null)
                {
                    if (value)
                    {
                        RequireActivity().AddMenuProvider(this);
                    }
                    else
                    {
                        RequireActivity().RemoveMenuProvider(this);
                    }
                }
            }
        }

        public void OnCreateMenu(IMenu menu, MenuInflater inflater)
        {
            Android.Util.Log.Debug(TAG, "OnCreateMenu");
            try
            {
                inflater.Inflate(Resource.Menu.favorite, menu);
                var searchView = menu.FindItem(Resource.Id.actionSearch).ActionView.JavaCast<SearchView>();
                // Setting the width to int.MaxValue removes the width cap, so the expanded search
                // box can span the toolbar.
                searchView.MaxWidth = int.MaxValue;
                searchView.QueryTextChange += SearchView_QueryTextChange;

                AndroidHelper.SetColorFilter(menu.FindItem(Resource.Id.menu_sort)?.Icon, Android.Graphics.Color.White);
            }
            catch (Exception ex)
            {
                // Errors while building the menu are logged and swallowed, and whatever was
                // already inflated stays in place.
                Android.Util.Log.Error(TAG, ex.Message);
            }
        }

        private void SearchView_QueryTextChange(object? sender, SearchView.QueryTextChangeEventArgs e)
        {
            // Each text change forwards the full current query to the view model.
            ViewModel.Search(e.NewText);
        }

        public bool OnMenuItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            if (id == Resource.Id.menu_sort)
            {
                ViewModel.ShowSortOptions();
                return true;
            }
            // Returning false lets other menu providers handle items this fragment does not own.
            return false;
        }

        private void DeletedFavoriteEvent_Handler(object? sender, string name)
        {
            Activity.RunOnUiThread(() =>
            {
                // TimeSpan.FromSeconds(10) becomes 10000 ms for the snackbar duration. Tapping
                // Undo awaits RestoreDeletedName.
                ViewModel.ShowSnackbar(MainActivity.Instance.coordinatorLayout, $"Deleted: {name}", (int)TimeSpan.FromSeconds(10).TotalMilliseconds, "Undo", async () =>
                {
                    await ViewModel.RestoreDeletedName();
                });
            });
        }

        private void ShowAdEvent_Handler(object? sender, EventArgs e)
        {
            Activity.RunOnUiThread(() =>
            {
                ViewModel.LogTrace($"ShowAdEvent_Handler");
                // The save command is handed to the ad's callback. If ShowAdIfAvailable reports
                // that no ad was shown, the command runs here at once instead.
                var result = MainApplication.InterstitialAdManager.ShowAdIfAvailable(new FullScreenContentCallback(ViewModel.ProcessSaveCommand));
                if (!result)
                {
                    ViewModel.ProcessSaveCommand.Execute();
                }
            });
        }
    }
}
