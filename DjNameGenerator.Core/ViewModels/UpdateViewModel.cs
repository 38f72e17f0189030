/*
 * Decides where the app goes next: Continue sends the user to the privacy screen until consent is
 * stored, and then to the main screen with the back stack cleared.
 */
using DjNameGenerator.Model.Common;
using DjNameGenerator.Service;
using Microsoft.Extensions.Logging;
using MvvmCross.Navigation;
using System;
using System.Threading.Tasks;

namespace DjNameGenerator.Core.ViewModels;

public class UpdateViewModel : BaseViewModel
{
    public UpdateViewModel(ILoggerFactory logProvider, IMvxNavigationService navigationService)
        : base(logProvider, navigationService)
    {

    }

    public void Continue()
    {
        // Navigation runs on an unawaited background task, so Continue returns at once.
        Task.Run(async () =>
        {
            if (!SettingsService.IsPrivacyConfirmed)
            {
                await NavigationService.Navigate<PrivacyViewModel>();
            }
            else
            {
                await NavigationService.Navigate<MainViewModel>(Constants.ClearBackStackBundle);
            }
        });
    }
}
