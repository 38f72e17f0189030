/*
 * Generator tab of the main screen. Three image buttons step back, draw a new name and mark a
 * favorite. Each grows while pressed and shrinks back on release, then runs its view-model
 * command, and drawing also replays a zoom animation on the name text. The fragment relays two
 * view-model events to the shared interstitial manager: one fetches an ad, and the other shows it
 * before continuing. Touch and view-model subscriptions are added once the view exists and are all
 * removed in OnDestroyView, so a recreated view does not stack handlers.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using CheeseBind;
using DjNameGenerator.Core.ViewModels;
using DjNameGenerator.Droid.Listeners;
using Microsoft.Extensions.Logging;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System;

namespace DjNameGenerator.Droid.Views
{
    [MvxTabLayoutPresentation(ActivityHostViewModelType = typeof(MainViewModel), TabLayoutResourceId = Resource.Id.tabs, ViewPagerResourceId = Resource.Id.pager)]
    [MvxTabLayoutPresentation(FragmentHostViewType = typeof(MainActivity), TabLayoutResourceId = Resource.Id.tabs, ViewPagerResourceId = Resource.Id.pager)]
    [Android.Runtime.Register("GeneratorFragment")]
    public class GeneratorFragment : BaseFragment<GeneratorViewModel>
    {
        [BindView(Resource.Id.backImageView)]
        private ImageView backImageView;

        [BindView(Resource.Id.drawImageView)]
        private ImageView drawImageView;

        [BindView(Resource.Id.favoriteImageView)]
        private ImageView favoriteImageView;

        [BindView(Resource.Id.nameTextView)]
        private TextView nameTextView;

        protected override int FragmentId => Resource.Layout.fragment_generator;

        public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            (Activity as MainActivity).SetToolbar("DJ Names");

            // Touch events deliver both the press and the release, and the handlers use these for
            // separate scale steps.
            backImageView.Touch += BackImageView_Click;
            drawImageView.Touch += DrawImageView_Click;
            favoriteImageView.Touch += FavoriteImageView_Click;

            return view;
        }

        public override void OnViewCreated(View view, Bundle? savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // View-model events follow the view lifecycle: they are added here and removed in
            // OnDestroyView.
            ViewModel.ShowAdEvent += ShowAdEvent_Handler;
            ViewModel.LoadAdsEvent += LoadAdsEvent_Handler;
        }

        public override void OnDestroyView()
        {
            backImageView.Touch -= BackImageView_Click;
            drawImageView.Touch -= DrawImageView_Click;
            favoriteImageView.Touch -= FavoriteImageView_Click;

            ViewModel.ShowAdEvent -= ShowAdEvent_Handler;
            ViewModel.LoadAdsEvent -= LoadAdsEvent_Handler;

            base.OnDestroyView();
        }

        /// <summary>
        /// On Down the image scales to 1.2 over 100 ms. On Up the running animation is cancelled,
        /// the scale returns to 1.0 over 100 ms, and the next name is drawn and animated. Other
        /// touch actions are ignored. The cast of sender to ImageView holds because this handler is
        /// attached only to drawImageView.
        /// </summary>
        private void DrawImageView_Click(object? sender, View.TouchEventArgs e)
        {
            var action = e.Event.Action;

            switch (action)
            {
                case MotionEventActions.Down:
                    ((ImageView)sender).Animate().ScaleX(1.2f).SetDuration(100).Start();
                    ((ImageView)sender).Animate().ScaleY(1.2f).SetDuration(100).Start();
                    break;

                case MotionEventActions.Up:

                    ((ImageView)sender).Animate().Cancel();
                    ((ImageView)sender).Animate().ScaleX(1.0f).SetDuration(100).Start();
                    ((ImageView)sender).Animate().ScaleY(1.0f).SetDuration(100).Start();

                    ViewModel.NextCommand.Execute();
                    RunAnimation();
                    break;
            }
        }

        private void BackImageView_Click(object? sender, View.TouchEventArgs e)
        {
            var action = e.Event.Action;

            switch (action)
            {
                case MotionEventActions.Down:
                    ((ImageView)sender).Animate().ScaleX(1.2f).SetDuration(100).Start();
                    ((ImageView)sender).Animate().ScaleY(1.2f).SetDuration(100).Start();
                    break;

                case MotionEventActions.Up:

                    ((ImageView)sender).Animate().Cancel();
                    ((ImageView)sender).Animate().ScaleX(1.0f).SetDuration(100).Start();
                    ((ImageView)sender).Animate().ScaleY(1.0f).SetDuration(100).Start();

                    // Uses the same press feedback as the draw button, then shows the previous
                    // name without the zoom animation.
                    ViewModel.PrevCommand.Execute();
                    break;
            }
        }

        private void FavoriteImageView_Click(object? sender, View.TouchEventArgs e)
        {
            var action = e.Event.Action;

            switch (action)
            {
                case MotionEventActions.Down:
                    ((ImageView)sender).Animate().ScaleX(1.2f).SetDuration(100).Start();
                    ((ImageView)sender).Animate().ScaleY(1.2f).SetDuration(100).Start();
                    break;

                case MotionEventActions.Up:

                    ((ImageView)sender).Animate().Cancel();
                    ((ImageView)sender).Animate().ScaleX(1.0f).SetDuration(100).Start();
                    ((ImageView)sender).Animate().ScaleY(1.0f).SetDuration(100).Start();

                    // The favorite command runs on release only, not on press.
                    ViewModel.FavoriteCommand.Execute();
                    break;
            }
        }

        private void RunAnimation()
        {
            var animation = AnimationUtils.LoadAnimation(Activity, Resource.Animation.zoom_in_zoom_out);
            // Clearing the current animation before starting a new one restarts the zoom from its
            // first frame, even if a previous zoom is still running.
            animation.Reset();
            nameTextView.ClearAnimation();
            nameTextView.StartAnimation(animation);
        }

        private void ShowAdEvent_Handler(object? sender, EventArgs e)
        {
            Activity.RunOnUiThread(() =>
            {
                ViewModel.logger.LogTrace("ShowAdEvent_Handler");
                // ContinueCommand is handed to the ad callback. If no ad is shown, the command
                // runs here at once.
                var result = MainApplication.InterstitialAdManager.ShowAdIfAvailable(new FullScreenContentCallback(ViewModel.ContinueCommand));
                if (!result)
                {
                    ViewModel.ContinueCommand.Execute();
                }
            });
        }

        private void LoadAdsEvent_Handler(object? sender, EventArgs e)
        {
            // Starts loading an interstitial, so one may be ready when ShowAdEvent later asks for
            // it.
            MainApplication.InterstitialAdManager.FetchAd();
        }
    }
}
