using DjNameGenerator.Model;
using DjNameGenerator.Service;
using Xunit;

namespace DjNameGenerator.Tests.SharedLayers;

public class StorageTests
{
    [Fact]
    public async Task FavoriteRepository_finds_by_exact_name_and_reports_unchanged_rows()
    {
        var repo = new TestApp().Repo;
        var entity = new FavoriteEntity(new NameModel("DJ Nova Pulse", Font.Nero));

        Assert.True(await repo.Add(entity));
        var stored = await repo.Get("DJ Nova Pulse");
        Assert.Equal((entity.Id, Font.Nero), (stored.Id, stored.Font));
        // The lookup is by exact name, case included.
        Assert.Null(await repo.Get("dj nova pulse"));

        stored.Name = "DJ Nova Drift";
        Assert.True(await repo.Update(stored));
        // The Id is kept through a rename.
        Assert.Equal(entity.Id, (await repo.Get("DJ Nova Drift")).Id);

        Assert.True(await repo.Delete(entity.Id));
        // Deleting or updating a row that is gone gives false, since no row changed.
        Assert.False(await repo.Delete(entity.Id));
        Assert.False(await repo.Update(stored));
        Assert.Empty(await repo.GetAll());
    }

    [Fact]
    public void Settings_have_defaults_and_are_read_back_from_the_data_folder()
    {
        var app = new TestApp();
        // A new HOME has no settings file, so the defaults apply.
        Assert.Equal(SortType.DateDescending, SettingsService.SelectedSortType);
        Assert.Equal("1", SettingsService.Npa);
        Assert.Empty(SettingsService.Fonts);
        Assert.False(SettingsService.IsPrivacyConfirmed);

        // The extra ticks check that sub-second precision and the UTC kind survive the round trip.
        var shown = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc).AddTicks(1234);
        SettingsService.SelectedSortType = SortType.NameAscending;
        SettingsService.Npa = "0";
        SettingsService.IsPrivacyConfirmed = true;
        SettingsService.LastInterstitialDisplayDate = shown;
        SettingsService.Fonts = new() { new FontModel(Font.Potra, false, "Font 27") };

        // Another app's data folder has none of it; the restarted app reads its own folder's file again.
        new TestApp();
        Assert.Equal(DateTime.MinValue, SettingsService.LastInterstitialDisplayDate);
        // Settings are read from the file under the current HOME, so pointing HOME back is enough
        // to see the first folder's values.
        Environment.SetEnvironmentVariable("HOME", app.Home);

        Assert.Equal(SortType.NameAscending, SettingsService.SelectedSortType);
        Assert.Equal("0", SettingsService.Npa);
        Assert.True(SettingsService.IsPrivacyConfirmed);
        Assert.Equal(shown, SettingsService.LastInterstitialDisplayDate);
        Assert.Equal(DateTimeKind.Utc, SettingsService.LastInterstitialDisplayDate.Kind);
        var font = Assert.Single(SettingsService.Fonts);
        Assert.Equal((Font.Potra, false, "Font 27"), (font.Font, font.IsEnabled, font.Text));
    }
}
