/*
 * Shows the settings menu and acts on the chosen item. Fonts and Privacy policy open their
 * screens, About shows a popup with the app version, and Contact starts an e-mail through the
 * helper service. The menu list is built on first read and reused after that.
 */
using DjNameGenerator.Model;
using DjNameGenerator.Model.Common;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System.Collections.Generic;

namespace DjNameGenerator.Core.ViewModels;

public class SettingsViewModel : BaseViewModel
{
    public SettingsViewModel(ILoggerFactory logProvider, IMvxNavigationService navigationService)
        : base(logProvider, navigationService)
    {
    }

    #region SelectSettingCommand

    private IMvxAsyncCommand<SettingsModel> _selectSettingCommand;

    public IMvxAsyncCommand<SettingsModel> SelectSettingCommand => _selectSettingCommand ??
                                                                  (_selectSettingCommand = new MvxAsyncCommand<SettingsModel>(async (menuItem) =>
                                                                  {
                                                                      // Logs which setting was chosen before acting on it.
                                                                      LogTrace(menuItem.Setting.ToString());

                                                                      // A setting with no case here is only logged and
                                                                      // otherwise ignored.
                                                                      switch (menuItem.Setting)
                                                                      {
                                                                          case Setting.Fonts:
                                                                              await NavigationService.Navigate<FontsViewModel>();
                                                                              break;
                                                                          // RateApp has no entry in Settings, so this case runs
                                                                          // only if an item with that value is supplied from
                                                                          // somewhere else.
                                                                          case Setting.RateApp:
                                                                              helperService.ShowMarket();
                                                                              break;
                                                                          case Setting.PrivacyPolicy:
                                                                              await NavigationService.Navigate<BrowserViewModel>();
                                                                              break;
                                                                          case Setting.About:
                                                                              // The message starts with a line break, which puts
                                                                              // the version on its own line; closing the popup
                                                                              // runs an empty callback.
                                                                              popupService.ShowPopup("DJ Name Generator", $"\r\nVersion: {helperService.VersionName}", "Close", () => { });
                                                                              break;
                                                                          case Setting.Contact:
                                                                              // Passes the contact address and the app name to the
                                                                              // mail helper.
                                                                              helperService.SendMail("support@mail.example", "DJ NAME GENERATOR");
                                                                              break;
                                                                      }
                                                                  }));

    #endregion

    #region Settings

    /// <summary>
    /// Built lazily on the first get and kept, so the bound view receives the same list object on
    /// each read.
    /// </summary>
    private List<SettingsModel> _settings;

    public List<SettingsModel> Settings
    {
        get
        {
            if (_settings == null)
            {
                // Each entry pairs a title, an icon name and the Setting value that
                // SelectSettingCommand switches on; the order here is the order of the list.
                _settings = new()
                {
                    new("Fonts", "ic_font", Setting.Fonts),
                    new("Privacy policy", "ic_lock", Setting.PrivacyPolicy),
                    new("About", "ic_info", Setting.About),
                    new("Contact", "ic_envelope", Setting.Contact)
                };
            }

            return _settings;
        }
    }

    #endregion
}
