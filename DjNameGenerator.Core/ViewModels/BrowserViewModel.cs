using Microsoft.Extensions.Logging;
using MvvmCross.Navigation;

namespace DjNameGenerator.Core.ViewModels
{
    /// <summary>
    /// A screen with no logic of its own beyond the shared base services.
    /// </summary>
    public class BrowserViewModel : BaseViewModel
    {
        public BrowserViewModel(ILoggerFactory logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
        }
    }
}
