using DjNameGenerator.Core.ViewModels;
using DjNameGenerator.Model;
using DjNameGenerator.Service;
using Xunit;

namespace DjNameGenerator.Tests.SharedLayers;

public class ViewModelTests
{
    static GeneratorViewModel Generator(TestApp app)
    {
        // Nero is the only enabled font; an interstitial was just shown, so actions run without one.
        SettingsService.Fonts = new() { new FontModel(Font.Nero, true, "Font 23"), new FontModel(Font.Potra, false, "Font 27") };
        SettingsService.LastInterstitialDisplayDate = DateTime.UtcNow;
        var vm = app.Make<GeneratorViewModel>();
        vm.ViewCreated();
        // The first name is produced asynchronously after ViewCreated, so this waits for it.
        TestApp.Until(() => vm.Result != null);
        Thread.Sleep(50); // InitData adds the first name to the history just after setting Result
        return vm;
    }

    [Fact]
    public void Generator_offers_only_names_not_in_favourites_then_no_more_and_steps_back_through_history()
    {
        var app = new TestApp();
        var left = app.FavoriteAllBut(2);
        var vm = Generator(app);

        var history = new List<NameModel> { vm.Result };
        // The cap of five turns stops the loop if the generator never runs out; the assertion
        // below then fails instead of the test hanging.
        for (var i = 0; i < 5 && !app.Toasts.Contains("No more names"); i++)
        {
            vm.NextCommand.Execute();
            // The turn that raises the toast leaves Result unchanged, so it is not recorded as a
            // new history entry.
            if (!app.Toasts.Contains("No more names")) history.Add(vm.Result);
        }

        Assert.Contains("No more names", app.Toasts);
        Assert.Same(history[^1], vm.Result);
        // With two names left out of favourites, exactly those two should have been offered before
        // the toast, in whatever order.
        Assert.Equal(left.Order(), history.Select(x => x.Name).Distinct().Order());
        Assert.Equal(Font.Nero, vm.Font);

        vm.PrevCommand.Execute();
        Assert.Same(history[^2], vm.Result);
        // This runs more steps back than there are entries, so stepping back must stop at the
        // first name rather than wrap or clear Result.
        for (var i = 0; i < history.Count; i++) vm.PrevCommand.Execute();
        Assert.Same(history[0], vm.Result);
        Assert.Equal("[" + history[0].Name + "]", vm.Info);
    }

    [Fact]
    public async Task Generator_favourite_toggles_and_the_heart_stays_right_after_a_reload()
    {
        var app = new TestApp();
        app.FavoriteAllBut(3);
        var vm = Generator(app);
        var first = vm.Result;

        vm.FavoriteCommand.Execute();
        TestApp.Until(() => vm.FavoriteIcon == "ic_heart_2");
        Assert.NotNull(await app.Repo.Get(first.Name));
        Assert.Contains("Added to favorites", app.Toasts);

        vm.NextCommand.Execute();
        Assert.NotEqual(first.Name, vm.Result.Name);
        var before = vm.Result;
        // A reload produces a new Result but must keep the earlier history, so the two steps back
        // still reach the same instances.
        app.Messenger.Publish(new ReloadDataMessage(this)); // as the fonts screen does when it closes
        TestApp.Until(() => vm.Result != before);

        vm.PrevCommand.Execute();
        Assert.Same(before, vm.Result);
        vm.PrevCommand.Execute();
        Assert.Same(first, vm.Result);
        Assert.Equal("ic_heart_2", vm.FavoriteIcon);
        vm.FavoriteCommand.Execute();
        TestApp.Until(() => vm.FavoriteIcon == "ic_heart_1");
        Assert.Null(await app.Repo.Get(first.Name));
        Assert.Contains("Deleted from favorites", app.Toasts);

        vm.NextCommand.Execute();
        // One step forward then three back goes past the start, so this lands on the first name
        // again and its heart must show the deletion.
        for (var i = 0; i < 3; i++) vm.PrevCommand.Execute();
        Assert.Same(first, vm.Result);
        Assert.Equal("ic_heart_1", vm.FavoriteIcon);
    }

    static async Task<FavoriteViewModel> Favorites(TestApp app)
    {
        var vm = app.Make<FavoriteViewModel>();
        await vm.Initialize();
        vm.ViewCreated();
        return vm;
    }

    static string[] Names(FavoriteViewModel vm) => vm.Favorites.Select(x => x.Name).ToArray();

    static async Task<TestApp> ThreeFavorites()
    {
        var app = new TestApp();
        // Each date falls in a different year, so date order has no ties.
        foreach (var (name, year) in new[] { ("DJ Bass Comet", 2020), ("DJ Neon Harbor", 2021), ("DJ Aqua Pulse", 2022) })
            await app.Repo.Add(new FavoriteEntity { Name = name, Date = new DateTime(year, 1, 1, 0, 0, 0, DateTimeKind.Utc) });
        return app;
    }

    [Fact]
    public async Task Favorites_show_in_the_chosen_sort_order_which_is_stored()
    {
        var app = await ThreeFavorites();
        var vm = await Favorites(app);
        // With no stored choice, the list shows the newest date first.
        Assert.Equal(new[] { "DJ Aqua Pulse", "DJ Neon Harbor", "DJ Bass Comet" }, Names(vm));

        var expected = new Dictionary<SortType, string[]>
        {
            [SortType.NameAscending] = new[] { "DJ Aqua Pulse", "DJ Bass Comet", "DJ Neon Harbor" },
            [SortType.NameDescending] = new[] { "DJ Neon Harbor", "DJ Bass Comet", "DJ Aqua Pulse" },
            [SortType.DateAscending] = new[] { "DJ Bass Comet", "DJ Neon Harbor", "DJ Aqua Pulse" },
        };
        foreach (var (sort, names) in expected)
        {
            vm.ShowSortOptions();
            app.RadioItems.ForEach(x => x.IsSelected = x.Value == (int)sort);
            app.RadioSave();
            Assert.Equal(sort, SettingsService.SelectedSortType);
            Assert.Equal(names, Names(vm));
        }

        // A fresh view model must read the stored sort, so the last choice made above still
        // applies.
        Assert.Equal(expected[SortType.DateAscending], Names(await Favorites(app)));
    }

    [Fact]
    public async Task Favorites_search_ignores_case_and_a_delete_can_be_undone()
    {
        var app = await ThreeFavorites();
        var vm = await Favorites(app);

        // Only "Neon" contains "ne" in any case among the three names.
        vm.Search("NE");
        Assert.Equal(new[] { "DJ Neon Harbor" }, Names(vm));
        vm.Search("");
        Assert.Equal(3, vm.Favorites.Count);

        string deleted = null;
        vm.DeletedFavoriteEvent += (_, name) => deleted = name;
        vm.Favorites.Single(x => x.Name == "DJ Bass Comet").DeleteCommand.Execute();
        TestApp.Until(() => deleted != null);
        Assert.Equal("DJ Bass Comet", deleted);
        Assert.Equal(2, vm.Favorites.Count);
        Assert.Null(await app.Repo.Get("DJ Bass Comet"));

        await vm.RestoreDeletedName();
        TestApp.Until(() => vm.Favorites.Count == 3);
        Assert.Contains("DJ Bass Comet", Names(vm));
        Assert.NotNull(await app.Repo.Get("DJ Bass Comet"));
    }

    [Fact]
    public async Task Privacy_refuses_until_ticked_then_enables_all_41_fonts_and_opens_main_clearing_the_stack()
    {
        var app = new TestApp();
        var vm = app.Make<PrivacyViewModel>();

        await vm.ContinueCommand.ExecuteAsync();
        Assert.Contains("Approve the privacy policy to continue", app.Toasts);
        Assert.Empty(app.Shown);
        Assert.False(SettingsService.IsPrivacyConfirmed);
        Assert.Empty(SettingsService.Fonts);

        vm.IsPrivacyPolicyConfirmed = true;
        await vm.ContinueCommand.ExecuteAsync();
        var fonts = SettingsService.Fonts;
        Assert.Equal(41, fonts.Count);
        // Fonts are stored in the order the enum declares them.
        Assert.Equal(Enum.GetValues<Font>(), fonts.Select(x => x.Font));
        Assert.All(fonts, x => Assert.True(x.IsEnabled));
        Assert.True(SettingsService.IsPrivacyConfirmed);
        var request = Assert.Single(app.Shown);
        Assert.Equal(typeof(MainViewModel), request.ViewModelType);
        Assert.Equal("True", request.PresentationValues["ClearBackStack"]);
    }
}
