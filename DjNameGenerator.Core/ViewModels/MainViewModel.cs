/*
 * Hosts the main screen: on creation it warns when there is no connection, and its command opens
 * the generator, favourites and settings screens together.
 */
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DjNameGenerator.Core.ViewModels;

public class MainViewModel : BaseViewModel
{
    public IMvxAsyncCommand ShowInitialViewModelsCommand { get; }
    
    public MainViewModel(ILoggerFactory logProvider, IMvxNavigationService navigationService)
        : base(logProvider, navigationService)
    {
        ShowInitialViewModelsCommand = new MvxAsyncCommand(ShowInitialViewModels);
    }

    public override void ViewCreated()
    {
        base.ViewCreated();

        if (!helperService.IsConnected)
        {
            ShowConnectionErrorPopup();
        }
    }

    private Task ShowInitialViewModels()
    {
        // All three navigations are started before any is awaited, and the returned task completes
        // once every one has finished.
        var tasks = new List<Task>()
        {
            NavigationService.Navigate<GeneratorViewModel>(),
            NavigationService.Navigate<FavoriteViewModel>(),
            NavigationService.Navigate<SettingsViewModel>()
        };

        return Task.WhenAll(tasks);
    }
}
