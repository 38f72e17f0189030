/*
 * Provides base classes for the app's MvvmCross screens. BaseActivity sets up MAUI platform
 * tracking on create and requests an interstitial ad on every resume. It sends the toolbar home
 * arrow to back handling and can require a second back press to close the screen. BaseFragment
 * inflates its layout from FragmentId with binding, binding and resetting CheeseBind fields around
 * the view's lifetime. The generic variant exposes a typed ViewModel.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Android.Graphics.Drawables;
using Android.Util;
using AndroidX.AppCompat.App;
using Google.Android.Material.Tabs;
using Google.Android.Material.AppBar;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.FloatingActionButton;
using DjNameGenerator.Core.ViewModels;
using CheeseBind;
using Android.Runtime;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using Microsoft.Maui;

namespace DjNameGenerator.Droid.Views;

public abstract class BaseActivity<T> : MvxActivity<T> where T : class, MvvmCross.ViewModels.IMvxViewModel
    {
        /// <summary>
        /// This is null when the view model does not derive from BaseViewModel, and OnBackPressed
        /// and DoubleClickToClose dereference it directly.
        /// </summary>
        public BaseViewModel BaseViewModel => ViewModel as BaseViewModel;
        public string TAG => GetType().Name;
        public bool DoubleClickToCloseView { get; set; }
        private bool _doubleBackToExitPressedOnce;
        
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // Init lets MAUI helpers such as Platform.CurrentActivity and Connectivity work, which
            // PopupService and the banner listener use.
            Microsoft.Maui.ApplicationModel.Platform.Init(this, bundle);
        }
        
        protected override void OnResume()
        {
            base.OnResume();
            MainApplication.InterstitialAdManager.FetchAd();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Sends the toolbar's home arrow through OnBackPressed, so the double-back rule
            // applies to it too.
            if(item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            BaseViewModel.LogTrace("OnBackPressed");
            if (DoubleClickToCloseView)
            {
                DoubleClickToClose();
            }
            else
            {
                base.OnBackPressed();
            }
        }

        protected void UpdateMenuItemColor(IMenuItem? menuItem, Android.Graphics.Color color)
        {
            // BlendModeColorFilter needs Android Q, so older versions use the PorterDuff overload
            // with the same SrcAtop tint.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
            {
                menuItem?.Icon.SetColorFilter(new BlendModeColorFilter(color, BlendMode.SrcAtop));
            }
            else
            {
                menuItem?.Icon.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
            }
        }
        
        protected void OptimizeRecyclerView(RecyclerView? recyclerView)
        {
            // A fixed size lets the list skip relaying out itself when items change, and 20
            // off-screen item views are kept for reuse.
            recyclerView.HasFixedSize = true;
            recyclerView.SetItemViewCacheSize(20);
        }

        /// <summary>
        /// The first press sets a flag and shows a short toast; a second press before a pool task
        /// clears the flag after 2000 ms finishes the activity. For example, presses at 0 s and 1.5
        /// s close the screen, while presses at 0 s and 2.5 s just show the toast twice.
        /// </summary>
        private void DoubleClickToClose()
        {
            if (_doubleBackToExitPressedOnce)
            {
                Finish();
                return;
            }
            
            _doubleBackToExitPressedOnce = true;
            
            BaseViewModel.ShowToast(GetString(Resource.String.double_back_to_close_toast), false);

            Task.Run(async () =>
            {
                await Task.Delay(2000);
                _doubleBackToExitPressedOnce = false;
            });
        }
        
        public void SetToolbar(string title, bool isArrowVisible = false, Color color = default)
        {
            try
            {
                Log.Debug(TAG, "SetToolbar");
                // Needs a layout that has a view with the toolbar id, so this must be called after
                // SetContentView; without that view it only logs a warning.
                var toolbar =  FindViewById<MaterialToolbar>(Resource.Id.toolbar);

                if (toolbar != null)
                {
                    SetSupportActionBar(toolbar);
                    SupportActionBar.SetDisplayHomeAsUpEnabled(isArrowVisible);

                    AndroidHelper.SetColorFilter(toolbar.NavigationIcon, Android.Graphics.Color.White);
                    AndroidHelper.SetColorFilter(toolbar.OverflowIcon, Android.Graphics.Color.White);
                    SupportActionBar.SetDisplayShowTitleEnabled(false);
                    toolbar.Title = title;
                }
                else
                {
                    Log.Warn(TAG, "Toolbar is null");
                }
            }
            catch (Exception e)
            {
                Log.Error(TAG, e.Message);
            }
        }
    }

    public abstract class BaseFragment : MvvmCross.Platforms.Android.Views.Fragments.MvxFragment
    {
        protected abstract int FragmentId { get; }
        
        public BaseViewModel BaseViewModel => ViewModel as BaseViewModel;
        public string TAG => GetType().Name;
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflates with no parent and returns the binding view as it is, and Cheeseknife then
            // binds the fragment's annotated fields to that view.
            var view = this.BindingInflate(FragmentId, null);
            Cheeseknife.Bind(this, view);
            return view;
        }
        
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Clears the bound view fields once the view is destroyed, so they do not outlive it.
            Cheeseknife.Reset(this);
        }
        
        protected void OptimizeRecyclerView(RecyclerView? recyclerView)
        {
            recyclerView.HasFixedSize = true;
            recyclerView.SetItemViewCacheSize(20);
        }
    }
    
    public abstract class BaseFragment<TViewModel> : BaseFragment where TViewModel : class, MvvmCross.ViewModels.IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get { return (TViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }
    }
