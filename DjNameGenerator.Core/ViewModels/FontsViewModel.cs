using DjNameGenerator.Model;
using DjNameGenerator.Service;
using Microsoft.Extensions.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Linq;

namespace DjNameGenerator.Core.ViewModels
{
    /// <summary>
    /// Edits the font list; the changes are saved and announced when the view closes.
    /// </summary>
    public class FontsViewModel : BaseViewModel
    {
        public FontsViewModel(ILoggerFactory logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
        }

        public override void ViewCreated()
        {
            base.ViewCreated();

            Fonts = new MvxObservableCollection<FontModel>(SettingsService.Fonts);
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Saving comes before the message, so subscribers that reload SettingsService.Fonts
            // get the new list.
            SettingsService.Fonts = Fonts.ToList();
            messenger.Publish(new ReloadDataMessage(this));

            base.ViewDestroy(viewFinishing);
        }

        private MvxObservableCollection<FontModel> _fonts;
        public MvxObservableCollection<FontModel> Fonts
        {
            get => _fonts;
            set => SetProperty(ref _fonts, value);
        }
    }
}
