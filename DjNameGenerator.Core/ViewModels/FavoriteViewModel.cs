using DjNameGenerator.DataAccess;
using DjNameGenerator.Model;
using DjNameGenerator.Service;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DjNameGenerator.Core.ViewModels
{
    /// <summary>
    /// Favourites list with search, sorting, add and edit in a shared panel, and a one-step undo of
    /// a delete.
    /// </summary>
    public class FavoriteViewModel : BaseViewModel
    {
        private readonly IFavoriteRepository _favoriteRepository;

        public EventHandler<string> DeletedFavoriteEvent { get; set; }
        public FavoriteModel FavoriteItemToEdit { get; set; }

        /// <summary>
        /// Each option's selected flag is fixed from the stored sort type when the view model is
        /// built.
        /// </summary>
        private List<RadioModel> defaultSortOptions = new List<RadioModel>()
        {
            new RadioModel("Name [A-Z]", (int)SortType.NameAscending, SettingsService.SelectedSortType == SortType.NameAscending),
            new RadioModel("Name [Z-A]", (int)SortType.NameDescending, SettingsService.SelectedSortType == SortType.NameDescending),
            new RadioModel("Date [↑]", (int)SortType.DateAscending, SettingsService.SelectedSortType == SortType.DateAscending),
            new RadioModel("Date [↓]", (int)SortType.DateDescending, SettingsService.SelectedSortType == SortType.DateDescending),
        };

        private List<RadioModel> sortOptions;

        private MvxSubscriptionToken refreshFavoritesMessageToken;
        private MvxSubscriptionToken removeFromFavoritesMessageToken;
        private MvxSubscriptionToken copyNameMessageToken;
        private MvxSubscriptionToken editFavoriteItemMessageToken;
        private MvxSubscriptionToken reloadDataMessageToken;
        private FavoriteModel deletedFavorite;

        public FavoriteViewModel(ILoggerFactory logProvider, IMvxNavigationService navigationService, IFavoriteRepository favoriteRepository)
            : base(logProvider, navigationService)
        {
            _favoriteRepository = favoriteRepository;
            sortOptions = defaultSortOptions;
        }

        List<FavoriteModel> allFavorites;

        public override async Task Initialize()
        {
            var favorites = await _favoriteRepository.GetAll();

            // Sorted newest first and then re-sorted by the chosen sort type; allFavorites keeps
            // the full list that search filters.
            allFavorites = favorites.Select(x => new FavoriteModel(messenger, x))
                                    .OrderByDescending(x => x.Entity.Date)
                                    .ToList();

            SortNames(allFavorites);

            // No results
            IsNoResults = Favorites.Count == 0;
        }

        public override void ViewCreated()
        {
            base.ViewCreated();

            // Strong subscriptions stay alive until ViewDestroy unsubscribes them; dropping that
            // step would keep this view model receiving messages.
            refreshFavoritesMessageToken = messenger.Subscribe<RefreshFavoritesMessage>((message) =>
            {
                InitData();
            }, MvxReference.Strong);

            // The item is deleted from the database before the list, and kept in deletedFavorite
            // so RestoreDeletedName can add it back.
            removeFromFavoritesMessageToken = messenger.Subscribe<RemoveFromFavoritesMessage>(async (message) =>
            {
                var model = (FavoriteModel)message.Sender;
                await _favoriteRepository.Delete(model.Entity.Id);

                var element = Favorites.FirstOrDefault(x => x.Entity.Id == model.Entity.Id);

                deletedFavorite = element;

                Favorites.Remove(element);
                allFavorites.Remove(element);

                // No results
                IsNoResults = Favorites.Count == 0;

                // The view gets the removed name, for example to offer an undo.
                DeletedFavoriteEvent?.Invoke(this, element.Name);
            }, MvxReference.Strong);

            copyNameMessageToken = messenger.Subscribe<CopyNameMessage>((message) =>
            {
                var model = (FavoriteModel)message.Sender;

                if (helperService.CopyText(model.Name))
                    ShowToast("Name copied to clipboard");
            }, MvxReference.Strong);

            editFavoriteItemMessageToken = messenger.Subscribe<EditFavoriteItemMessage>((message) =>
            {
                FavoriteItemToEdit = (FavoriteModel)message.Sender;
                Name = FavoriteItemToEdit.Name;
                IsAddOrEditPanelVisible = true;

                // Select font
                SelectedFont = Fonts.FirstOrDefault(x => x.Font == FavoriteItemToEdit.Font);
            }, MvxReference.Strong);

            reloadDataMessageToken = messenger.Subscribe<ReloadDataMessage>((message) =>
            {
                Fonts = new MvxObservableCollection<FontModel>(SettingsService.Fonts);
            }, MvxReference.Weak);

            Fonts = new MvxObservableCollection<FontModel>(SettingsService.Fonts);
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            messenger.Unsubscribe<RefreshFavoritesMessage>(refreshFavoritesMessageToken);
            messenger.Unsubscribe<RemoveFromFavoritesMessage>(removeFromFavoritesMessageToken);
            messenger.Unsubscribe<CopyNameMessage>(copyNameMessageToken);
            messenger.Unsubscribe<EditFavoriteItemMessage>(editFavoriteItemMessageToken);
            messenger.Unsubscribe<ReloadDataMessage>(reloadDataMessageToken);

            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// A null or empty search shows every favourite; otherwise the match is a case-insensitive
        /// substring, for example "dj" matches "DJ Nova". Either way the list keeps the stored sort.
        /// </summary>
        public void Search(string value)
        {
            IEnumerable<FavoriteModel> set;

            if (string.IsNullOrEmpty(value))
                set = allFavorites;
            else
                set = allFavorites.Where(x => x.Name.ToLower().Contains(value.ToLower()));

            SortNames(set.ToList());
        }

        /// <summary>
        /// Only the most recent delete can be restored, because deletedFavorite holds a single
        /// item.
        /// </summary>
        public async Task RestoreDeletedName()
        {
            await _favoriteRepository.Add(deletedFavorite.Entity);

            InitData();
        }

        public void ShowSortOptions()
        {
            popupService.ShowRadioGroupPopup("Sorting", sortOptions, () =>
            {
                // The first selected option becomes the stored sort type, and only the items on
                // screen now are re-sorted.
                SettingsService.SelectedSortType = (SortType)sortOptions.FirstOrDefault(x => x.IsSelected).Value;

                var set = Favorites.ToList();

                SortNames(set);
            }, () =>
            {
                // The popup ticks the options in place, so cancelling ticks the stored sort type again.
                sortOptions.ForEach(x => x.IsSelected = x.Value == (int)SettingsService.SelectedSortType);
            });
        }

        /// <summary>
        /// An unrecognised sort type leaves Favorites unchanged.
        /// </summary>
        void SortNames(List<FavoriteModel> favorites)
        {
            switch (SettingsService.SelectedSortType)
            {
                case SortType.NameAscending:
                    Favorites = new MvxObservableCollection<FavoriteModel>(favorites.OrderBy(x => x.Name));
                    break;
                case SortType.NameDescending:
                    Favorites = new MvxObservableCollection<FavoriteModel>(favorites.OrderByDescending(x => x.Name));
                    break;
                case SortType.DateAscending:
                    Favorites = new MvxObservableCollection<FavoriteModel>(favorites.OrderBy(x => x.Entity.Date));
                    break;
                case SortType.DateDescending:
                    Favorites = new MvxObservableCollection<FavoriteModel>(favorites.OrderByDescending(x => x.Entity.Date));
                    break;
            }
        }

        void InitData()
        {
            // Reloads in the background, replacing both the full list and the shown list.
            Task.Run(async () =>
            {
                var favorites = await _favoriteRepository.GetAll();

                allFavorites = favorites.Select(x => new FavoriteModel(messenger, x))
                                    .OrderByDescending(x => x.Entity.Date)
                                    .ToList();

                SortNames(allFavorites);

                // No results
                IsNoResults = Favorites.Count == 0;
            });
        }

        #region Commands

        private IMvxCommand _addCommand;
        public IMvxCommand AddCommand => _addCommand ?? (_addCommand = new MvxCommand(() =>
        {
            FavoriteItemToEdit = null;
            SelectedFont = Fonts.FirstOrDefault();
            Name = string.Empty;
            IsAddOrEditPanelVisible = true;
        }));

        private IMvxCommand _hidePanelCommand;
        public IMvxCommand HidePanelCommand => _hidePanelCommand ?? (_hidePanelCommand = new MvxCommand(() =>
        {
            IsAddOrEditPanelVisible = false;
        }));

        private IMvxCommand _cancelCommand;
        public IMvxCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new MvxCommand(() =>
        {
            FavoriteItemToEdit = null;
            IsAddOrEditPanelVisible = false;
        }));

        private IMvxCommand _saveCommand;
        public IMvxCommand SaveCommand => _saveCommand ?? (_saveCommand = new MvxCommand(() =>
        {
            // When an ad is shown, saving does not happen here; the ad path is expected to run
            // ProcessSaveCommand afterwards.
            if (!TryShowAd())
                ProcessSaveCommand.Execute();
        }));

        private IMvxAsyncCommand _processSaveCommand;
        /// <summary>
        /// With no item being edited a new entity is added; otherwise the model and its entity are
        /// both updated so list and database agree.
        /// </summary>
        public IMvxAsyncCommand ProcessSaveCommand => _processSaveCommand ?? (_processSaveCommand = new MvxAsyncCommand(async () =>
        {
            if (FavoriteItemToEdit == null)
            {
                var favorite = new FavoriteEntity(new NameModel(Name, TextFont));

                var isSaved = await _favoriteRepository.Add(favorite);

                if (isSaved)
                {
                    IsAddOrEditPanelVisible = false;

                    InitData();

                    ShowToast("Name has been added.");
                }
                else
                    ShowToast("Error");
            }
            else
            {
                FavoriteItemToEdit.Name = Name;
                FavoriteItemToEdit.Entity.Name = Name;

                FavoriteItemToEdit.Font = SelectedFont.Font;
                FavoriteItemToEdit.Entity.Font = SelectedFont.Font;

                var isUpdated = await _favoriteRepository.Update(FavoriteItemToEdit.Entity);

                if (isUpdated)
                {
                    IsAddOrEditPanelVisible = false;

                    InitData();

                    ShowToast("Name has been updated.");
                }
                else
                    ShowToast("Error");
            }

            // Hides the loader that TryShowAd shows before the ad, on both the added and updated
            // paths.
            loaderService.HideLoading();
        }));

        #endregion

        private MvxObservableCollection<FavoriteModel> _favorites;
        public MvxObservableCollection<FavoriteModel> Favorites
        {
            get => _favorites;
            set => SetProperty(ref _favorites, value);
        }

        private MvxObservableCollection<FontModel> _fonts;
        public MvxObservableCollection<FontModel> Fonts
        {
            get => _fonts;
            set => SetProperty(ref _fonts, value);
        }

        private bool _isAddOrEditPanelVisible;
        public bool IsAddOrEditPanelVisible
        {
            get => _isAddOrEditPanelVisible;
            set => SetProperty(ref _isAddOrEditPanelVisible, value);
        }

        private FontModel _selectedFont;
        public FontModel SelectedFont
        {
            get => _selectedFont;
            set
            {
                SetProperty(ref _selectedFont, value);
                // TextFont depends on SelectedFont, so its change is raised here too.
                RaisePropertyChanged(nameof(TextFont));
            }
        }

        /// <summary>
        /// Falls back to the first font when none is selected, which throws if Fonts is empty.
        /// </summary>
        public Font TextFont => SelectedFont == null ? Fonts.First().Font : SelectedFont.Font;

        private string _name;
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }
    }
}
