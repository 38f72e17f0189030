/*
 * Serves DJ names one at a time from a shuffled pool and lets the user step back through names
 * already shown, copy the current one or toggle it as a favourite. InitData builds the pool on a
 * background task when the view is created and again on each ReloadDataMessage. It drops names
 * already stored as favourites and gives each remaining name a random enabled font. The Next,
 * Prev, Copy and Favorite commands only record the requested action in selectedProcess and call
 * TryShowAd; ContinueCommand switches on that field to do the work. generatedNames holds the shown
 * history, and index points at the entry shown in Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DjNameGenerator.DataAccess;
using DjNameGenerator.Model;
using DjNameGenerator.Service;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;

namespace DjNameGenerator.Core.ViewModels;

public class GeneratorViewModel : BaseViewModel
{
    protected readonly IFavoriteRepository _favoriteRepository;
    /// <summary>
    /// Kept so ViewDestroy can end the subscription made in ViewCreated.
    /// </summary>
    private MvxSubscriptionToken reloadDataMessageToken;
    private readonly Random random = new();

    /// <summary>
    /// Local copy of the repository's favourites; FavoriteCommand keeps it in step with the
    /// repository so PrevCommand can pick the heart icon without a repository call.
    /// </summary>
    private List<FavoriteEntity> favorites = new();
    /// <summary>
    /// Names not yet shown; a name is removed once it becomes Result, so the pool shrinks until
    /// InitData rebuilds it.
    /// </summary>
    private List<NameModel> allNames;
    /// <summary>
    /// Shown names in the order they appeared; InitData does not clear it, so after a reload the
    /// new first name is appended after the old history.
    /// </summary>
    private List<NameModel> generatedNames = new();
    private List<Font> enabledFonts;

    /// <summary>
    /// Set when the current name is added as a favourite, and cleared when it is removed again or
    /// when Next moves on.
    /// </summary>
    private bool addedPreviousToFavorites;
    /// <summary>
    /// Position of Result in generatedNames. Next always jumps to the last entry, so the history is
    /// not walked forward: with [A, B, C] at 2, Prev shows B at 1, then Next appends a new name D
    /// and moves to 3.
    /// </summary>
    private int index;
    public EventHandler LoadAdsEvent { get; set; }
    /// <summary>
    /// Name of the action ContinueCommand should run; the initial null matches no branch.
    /// </summary>
    private string selectedProcess;

    public GeneratorViewModel(ILoggerFactory logProvider, IMvxNavigationService navigationService,
        IFavoriteRepository favoriteRepository) : base(logProvider, navigationService)
    {
        _favoriteRepository = favoriteRepository;
    }

    public override void ViewCreated()
    {
        base.ViewCreated();

        // Every ReloadDataMessage rebuilds the pool and moves to a fresh name.
        reloadDataMessageToken = messenger.Subscribe<ReloadDataMessage>(message => { InitData(); });

        InitData();
    }

    public override void ViewDestroy(bool viewFinishing = true)
    {
        messenger.Unsubscribe<ReloadDataMessage>(reloadDataMessageToken);

        base.ViewDestroy(viewFinishing);
    }

    private void InitData()
    {
        // The task is not awaited, so ViewCreated returns before the pool and first name are
        // ready.
        Task.Run(async () =>
        {
            // Assigned first because building allNames calls GetRandomFont, which reads this list.
            enabledFonts = SettingsService.Fonts
                .Where(x => x.IsEnabled)
                .Select(x => x.Font)
                .ToList();

            // Replaces the list, so a reload holds the repository contents once.
            favorites = await _favoriteRepository.GetAll();

            // Shuffles by ordering on a fresh Guid per name and drops names that exactly match a
            // favourite; data [A, B, C] with favourite B leaves A and C in random order.
            allNames = JsonConvert.DeserializeObject<List<string>>(DataLoader.GetData("en"))
                .Where(x => !favorites.Any(y => y.Name == x))
                .OrderBy(x => Guid.NewGuid())
                .Select(x => new NameModel(x, GetRandomFont()))
                .ToList();
                
                // An empty pool, for instance when every name is already a favourite, leaves the
                // screen as it is.
                if (!allNames.Any())
                {
                    ShowToast("No more names");
                    return;
                }

                // The first shuffled name becomes current and moves from the pool into the
                // history, with index set to its end.
                Result = allNames.First();
                generatedNames.Add(Result);
                allNames.Remove(Result);
                index = generatedNames.Count - 1;
        });
    }

    private Font? GetRandomFont()
    {
        // The upper bound of Next is exclusive, so with three enabled fonts the pick is 0, 1 or 2;
        // with none enabled the name gets a null font.
        return enabledFonts.Any() ? enabledFonts[random.Next(0, enabledFonts.Count)] : null;
    }

    #region NextCommand

    private IMvxCommand _nextCommand;

    public IMvxCommand NextCommand
    {
        get
        {
            return _nextCommand ?? (_nextCommand = new MvxCommand(() =>
            {
                // Set before TryShowAd because the action itself is done by ContinueCommand's
                // matching branch; when TryShowAd returns true, it is not started here.
                selectedProcess = "NextCommand";

                if (!TryShowAd()) ContinueCommand.Execute();
            }));
        }
    }

    #endregion

    #region PrevCommand

    private IMvxCommand _prevCommand;

    public IMvxCommand PrevCommand
    {
        get
        {
            return _prevCommand ?? (_prevCommand = new MvxCommand(() =>
            {
                selectedProcess = "PrevCommand";

                if (!TryShowAd()) ContinueCommand.Execute();
            }));
        }
    }

    #endregion

    #region CopyCommand

    private IMvxCommand _copyCommand;

    public IMvxCommand CopyCommand
    {
        get
        {
            return _copyCommand ?? (_copyCommand = new MvxCommand(() =>
            {
                selectedProcess = "CopyCommand";

                if (!TryShowAd()) ContinueCommand.Execute();
            }));
        }
    }

    #endregion

    #region FavoriteCommand

    private IMvxAsyncCommand _favoriteCommand;

    public IMvxAsyncCommand FavoriteCommand
    {
        get
        {
            return _favoriteCommand ?? (_favoriteCommand = new MvxAsyncCommand(async () =>
            {
                selectedProcess = "FavoriteCommand";

                if (!TryShowAd()) ContinueCommand.Execute();
            }));
        }
    }

    #endregion

    #region ContinueCommand

    private IMvxAsyncCommand _continueCommand;

    public IMvxAsyncCommand ContinueCommand
    {
        get
        {
            return _continueCommand ?? (_continueCommand = new MvxAsyncCommand(async () =>
            {
                // Each branch ends with break, so the loader is hidden and LoadAdsEvent is raised
                // after every action. This includes an action that found nothing to do and an
                // unmatched selectedProcess.
                switch (selectedProcess)
                {
                    case "NextCommand":
                        
                        if (addedPreviousToFavorites)
                        {
                            addedPreviousToFavorites = false;
                            allNames.Remove(Result);
                        }

                        // Reshuffles the remaining pool and takes one name; FirstOrDefault yields
                        // null on an empty pool, which leaves the current name and history as they
                        // are.
                        var next = allNames.OrderBy(x => Guid.NewGuid()).FirstOrDefault();

                        if (next == null)
                        {
                            ShowToast("No more names");
                            break;
                        }

                        Result = next;
                        FavoriteIcon = "ic_heart_1";
                        generatedNames.Add(Result);
                        allNames.Remove(Result);
                        index = generatedNames.Count() - 1;
                        break;

                    case "PrevCommand":

                        // Stays put at the start of the history or when nothing has been shown.
                        if (!generatedNames.Any() || index == 0) break;
                        Result = generatedNames[--index];
                        // The heart is looked up in the local favourites because an earlier name
                        // may have been favourited after it was shown.
                        FavoriteIcon = favorites.Any(x => x.Name == Result.Name) ? "ic_heart_2" : "ic_heart_1";

                        break;

                    case "CopyCommand":

                        // No toast when nothing is shown or when the copy reports failure.
                        if (Result == null || !helperService.CopyText(Result.Name)) break;
                        ShowToast("Name copied to clipboard");

                        break;
                    
                    case "FavoriteCommand":
                        try
                        {
                            // Whether the name exists in the repository, not the local list,
                            // decides whether this press removes it or adds it.
                            var favorite = await _favoriteRepository.Get(Result.Name);

                            if (favorite != null)
                            {
                                await _favoriteRepository.Delete(favorite.Id);
                                // The local entry is matched by name so the list stays in line
                                // with the repository for PrevCommand's icon check.
                                favorites.Remove(favorites.FirstOrDefault(x => x.Name == Result.Name));
                                FavoriteIcon = "ic_heart_1";
                                addedPreviousToFavorites = false;
                            }
                            else
                            {
                                var favoriteEntity = new FavoriteEntity(Result);
                                await _favoriteRepository.Add(favoriteEntity);
                                favorites.Add(favoriteEntity);

                                FavoriteIcon = "ic_heart_2";
                                addedPreviousToFavorites = true;
                            }

                            // Published after either change; the toast text depends on whether an
                            // existing favourite was found.
                            messenger.Publish(new RefreshFavoritesMessage(this));
                            ShowToast(favorite == null ? "Added to favorites" : "Deleted from favorites");
                        }
                        catch (Exception exception)
                        {
                            // A failure skips the message and the success toast; repository or
                            // local changes made before it are not undone.
                            LogError(exception);
                            ShowToast("Error");
                        }

                        break;
                }

                loaderService.HideLoading();
                LoadAdsEvent?.Invoke(this, EventArgs.Empty);
            }));
        }
    }

    #endregion

    #region Result

    private NameModel _result;

    public NameModel Result
    {
        get => _result;
        set
        {
            // Font and Info follow every new Result; a name X is shown as [X].
            SetProperty(ref _result, value);

            Font = value.Font;
            Info = "[" + value.Name + "]";
        }
    }

    #endregion

    #region Info

    private string _info;

    public string Info
    {
        get => _info;
        set => SetProperty(ref _info, value);
    }

    #endregion

    #region Font

    private Font? _font;

    public Font? Font
    {
        get => _font;
        set => SetProperty(ref _font, value);
    }

    #endregion

    #region FavoriteIcon

    private string _favoriteIcon = "ic_heart_1";

    public string FavoriteIcon
    {
        get => _favoriteIcon;
        set => SetProperty(ref _favoriteIcon, value);
    }

    #endregion
}
