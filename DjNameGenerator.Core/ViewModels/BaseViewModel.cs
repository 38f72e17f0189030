using Acr.UserDialogs;
using DjNameGenerator.Model;
using DjNameGenerator.Service;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace DjNameGenerator.Core.ViewModels
{
    /// <summary>
    /// Base for every screen: resolves the shared services once per view model and offers popup,
    /// toast and logging shortcuts.
    /// </summary>
    public abstract class BaseViewModel : MvxNavigationViewModel
    {
        #region Services

        public readonly ILogger logger;
        public readonly IPopupService popupService;
        public readonly IHelperService helperService;
        public readonly IUserDialogs loaderService;
        public readonly IMvxMessenger messenger;

        #endregion

        #region TAG

        /// <summary>
        /// The runtime type name, so subclasses log under their own name rather than the base one.
        /// </summary>
        public string TAG => this.GetType().Name;

        #endregion

        #region Events

        /// <summary>
        /// The view listens to this to display the interstitial; the view model has no ad code of
        /// its own.
        /// </summary>
        public EventHandler ShowAdEvent { get; set; }

        #endregion

        public BaseViewModel(ILoggerFactory logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            popupService = Mvx.IoCProvider.Resolve<IPopupService>();
            helperService = Mvx.IoCProvider.Resolve<IHelperService>();
            loaderService = Mvx.IoCProvider.Resolve<IUserDialogs>();

            logger = logProvider.CreateLogger(GetType().Name);
        }

        public void ShowToast(string message, bool isLongToast = false)
            => popupService.ShowToast(message, isLongToast);

        public void ShowSnackbar(object view, string message, int duration, string actionKey = null, Action action = null)
            => popupService.ShowSnackBar(view, message, duration, actionKey, action);

        public void LogTrace(string value)
            => logger.LogTrace(value);

        public void LogError(Exception ex)
            => logger.LogError(ex, "");

        public void ShowPopup(string title, string content, string firstButtonText, Action firstButtonAction,
                              string secondButtonText = null, Action secondButtonAction = null, bool isCancelable = true)
            => popupService.ShowPopup(title, content, firstButtonText, firstButtonAction, secondButtonText, secondButtonAction, isCancelable);

        /// <summary>
        /// Shows an ad at most once every three minutes, measured against the stored last display
        /// time in UTC.
        /// </summary>
        protected bool TryShowAd()
        {
            if (SettingsService.LastInterstitialDisplayDate.AddMinutes(3) <= DateTime.UtcNow)
            {
                // The loader stays up until whoever handles the ad or the following step hides it;
                // the ad handler is not the one that removes it.
                loaderService.ShowLoading("Loading...");

                ShowAdEvent?.Invoke(this, EventArgs.Empty);

                // True means the ad path took over, so the caller must not run its own action
                // directly.
                return true;
            }

            return false;
        }

        /// <summary>
        /// A non-cancelable popup that shows itself again while there is still no connection, so
        /// the user cannot dismiss it offline.
        /// </summary>
        public void ShowConnectionErrorPopup()
        {
            popupService.ShowPopup("Network connection error", "The application requires a network connection.", "Try again",
                        () =>
                        {
                            if (!helperService.IsConnected)
                                ShowConnectionErrorPopup();
                        }
                        , null, null, false);
        }

        private bool _isNoResults = false;
        public bool IsNoResults
        {
            get => _isNoResults;
            set => SetProperty(ref _isNoResults, value);
        }
    }

    /// <summary>
    /// Adds a navigation parameter that is kept and written out with the saved state.
    /// </summary>
    public abstract class BaseViewModel<TParameter> : BaseViewModel, IMvxViewModel<TParameter> where TParameter : class
    {
        private TParameter _parameter;

        public TParameter Parameter
        {
            get => _parameter;
            set
            {
                _parameter = value;
                RaisePropertyChanged(() => Parameter);
            }
        }

        protected BaseViewModel(ILoggerFactory logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        { }

        /// <summary>
        /// A null parameter is ignored, so Parameter keeps its old value and SpecificPrepare is not
        /// called.
        /// </summary>
        public void Prepare(TParameter parameter = null)
        {
            if (parameter != null)
            {
                Parameter = parameter;
                SpecificPrepare(parameter);
            }
        }

        public virtual void SpecificPrepare(TParameter parameter)
        { }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            if (Parameter != null)
            {
                // The type name and a JSON copy of the parameter are stored only when a parameter
                // is present.
                bundle.Data["ViewModelType"] = GetType().ToString();
                bundle.Data["Parameter"] = Newtonsoft.Json.JsonConvert.SerializeObject(Parameter);
            }
        }

        /// <summary>
        /// Runs a task from a synchronous context and logs any exception instead of letting it
        /// escape the async void.
        /// </summary>
        protected async void RunAsyncTaskInVoid(Func<System.Threading.Tasks.Task> myTask)
        {
            try
            {
                // Yields first so the caller returns before the task's body begins.
                await Task.Yield();
                await myTask();
            }
            catch (Exception ex)
            {
                Log.LogError(ex, ex.Message);
            }
        }

        async Task<bool> NavigateToMainClearingBackStack()
        {
            return await NavigationService.Navigate<MainViewModel>(Constants.ClearBackStackBundle);
        }
    }
}
