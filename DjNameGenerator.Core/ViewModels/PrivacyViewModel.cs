/*
 * Gates first use behind a privacy policy checkbox. One command opens the policy in the browser
 * screen. The other records consent and opens the main screen with the back stack cleared, and it
 * is also where the font settings are first seeded.
 */
using DjNameGenerator.Model;
using DjNameGenerator.Service;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DjNameGenerator.Core.ViewModels;

public class PrivacyViewModel : BaseViewModel
{
    public PrivacyViewModel(ILoggerFactory logProvider, IMvxNavigationService navigationService)
        : base(logProvider, navigationService)
    {
    }

    #region ShowPrivacyPolicyCommand

    private IMvxAsyncCommand _showPrivacyPolicyCommand;

    public IMvxAsyncCommand ShowPrivacyPolicyCommand => _showPrivacyPolicyCommand ??
                                                        (_showPrivacyPolicyCommand = new MvxAsyncCommand(async () =>
                                                        {
                                                            LogTrace(nameof(ShowPrivacyPolicyCommand));
                                                            await NavigationService.Navigate<BrowserViewModel>();
                                                        }));

    #endregion

    #region ContinueCommand

    private IMvxAsyncCommand _continueCommand;

    public IMvxAsyncCommand ContinueCommand => _continueCommand ??
                                               (_continueCommand = new MvxAsyncCommand(async () =>
                                               {
                                                   LogTrace(nameof(ContinueCommand));

                                                   // Nothing is saved and no navigation happens until
                                                   // the checkbox bound to IsPrivacyPolicyConfirmed is
                                                   // ticked.
                                                   if (!IsPrivacyPolicyConfirmed)
                                                   {
                                                       ShowToast("Approve the privacy policy to continue");
                                                       return;
                                                   }

                                                   // Seeds fonts only when none are stored, so existing
                                                   // font settings are kept.
                                                   if (!SettingsService.Fonts.Any())
                                                   {
                                                       var fonts = new List<FontModel>();
                                                       var fontValues = (Font[])Enum.GetValues(typeof(Font));

                                                       // Adds one entry per Font enum value, each passed
                                                       // true and a label counted from 1: with three
                                                       // values, the labels are Font 1, Font 2 and Font 3.
                                                       // GeneratorViewModel later keeps only the enabled
                                                       // entries.
                                                       for (int i = 0; i < fontValues.Length; i++)
                                                       {
                                                           fonts.Add(new(fontValues[i], true, $"Font {i + 1}"));
                                                       }

                                                       SettingsService.Fonts = fonts;
                                                   }

                                                   // UpdateViewModel.Continue reads this flag to send
                                                   // later starts straight to the main screen.
                                                   SettingsService.IsPrivacyConfirmed = true;
                                                   await NavigationService.Navigate<MainViewModel>(Constants.ClearBackStackBundle);
                                               }));

    #endregion

    #region IsPrivacyPolicyConfirmed

    private bool _isPrivacyPolicyConfirmed;

    public bool IsPrivacyPolicyConfirmed
    {
        get => _isPrivacyPolicyConfirmed;
        set => SetProperty(ref _isPrivacyPolicyConfirmed, value);
    }

    #endregion
}
