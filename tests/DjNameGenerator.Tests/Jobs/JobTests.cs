using DjNameGenerator.DataAccess;
using DjNameGenerator.Model;
using DjNameGenerator.Service;
using SQLite;
using Xunit;
using static DjNameGenerator.Tests.Jobs.Phone;

namespace DjNameGenerator.Tests.Jobs;

/// <summary>One test a job, each starting the app on the device as a user does.</summary>
public class JobTests
{
    [Fact]
    public void Launch_checks_for_an_update_shows_the_app_open_ad_then_the_privacy_screen_once()
    {
        using (var phone = new Phone())
        {
            Assert.StartsWith("[PrivacyActivity]", phone.Screen);
            Assert.Contains("ad shown: app open", phone.Screen);
            phone.Do("tap policyCheckBox");
            phone.Do("tap continueButton");
            // Dispose comes before the log check and runs again at the end of the using block, so
            // a second Dispose must be harmless.
            phone.Dispose();
            Assert.Contains("no update available", phone.Log);
        }
        // clear: false keeps the data of the run before, so a confirmed privacy screen is skipped
        // on the next start.
        using var again = new Phone(clear: false);
        Assert.StartsWith("[MainActivity] title: DJ Names", again.Screen);
    }

    [Fact]
    public void Privacy_refuses_until_ticked_opens_the_policy_and_clears_the_back_stack()
    {
        using var phone = new Phone();
        // Continue is refused until the policy checkbox is ticked.
        Assert.Contains("toast: Approve the privacy policy to continue", phone.Do("tap continueButton"));
        Assert.Contains("#webView WebView url=https://", phone.Do("tap policyTextView"));
        Assert.StartsWith("[PrivacyActivity]", phone.Do("back"));
        phone.Do("tap policyCheckBox");
        Assert.Matches("#nameTextView TextView \".+\" font=\\w+", phone.Do("tap continueButton"));
        Assert.True(SettingsService.IsPrivacyConfirmed);
        // 41 fonts are enabled after the first confirmation; the fonts test unticks 2 to 41 so
        // that 1 is left.
        Assert.Equal(41, SettingsService.Fonts.Count(f => f.IsEnabled));
        // The first back only warns; the second closes the app.
        Assert.Contains("toast: Please click BACK again to exit", phone.Do("back"));
        Assert.Contains("app closed", phone.Do("back"));
    }

    [Fact]
    public void Main_screen_switches_tabs_shows_the_banner_and_consent_and_back_closes_the_panel_first()
    {
        using var phone = AtMain();
        Assert.Contains("consent form shown", phone.Screen);
        Assert.Contains("banner ad", phone.Screen);
        Assert.StartsWith("[MainActivity] title: Settings", phone.Do("menu action_settings"));
        Assert.Contains("action_settings*", phone.Screen);
        Assert.StartsWith("[MainActivity] title: Favorite", phone.Do("tap pager 2"));
        Assert.Contains("action_favorite*", phone.Screen);
        Assert.Contains("#addOrEditPanel", phone.Do("tap addButton"));
        // Back with the panel open closes only the panel, with no exit toast.
        var back = phone.Do("back");
        Assert.DoesNotContain("#addOrEditPanel", back);
        Assert.DoesNotContain("toast:", back);
    }

    [Fact]
    public void Generator_steps_copies_and_toggles_favourites_with_an_interstitial_after_three_minutes()
    {
        using var phone = AtMain();
        var first = Name(phone.Screen);
        Assert.NotEqual(first, Name(phone.Do("tap drawImageView")));
        // Back after a draw gives the name shown before it.
        Assert.Equal(first, Name(phone.Do("tap backImageView")));
        Assert.Contains("clipboard: " + first, phone.Do("tap copyImageView"));
        Assert.Contains("toast: Name copied to clipboard", phone.Screen);
        Assert.Contains("toast: Added to favorites", phone.Do("tap favoriteImageView"));
        Assert.Contains("#favoriteImageView ImageView image=ic_heart_2", phone.Screen);
        Assert.Contains($"\"{first}\"", phone.Do("menu action_favorite"));
        phone.Do("menu action_generator");
        Assert.Contains("toast: Deleted from favorites", phone.Do("tap favoriteImageView"));
        Assert.Contains("image=ic_heart_1", phone.Screen);

        // Three minutes since the last interstitial make the next draw show one; that show stores
        // a new time, so the draw after it shows none.
        SettingsService.LastInterstitialDisplayDate = DateTime.UtcNow.AddMinutes(-3);
        var next = phone.Do("tap drawImageView");
        Assert.Contains("ad shown: interstitial", next);
        Assert.NotEqual(first, Name(next));
        // The ad comes with no loading indicator.
        Assert.DoesNotContain("loading:", next);
        Assert.DoesNotContain("ad shown", phone.Do("tap drawImageView"));
    }

    [Fact]
    public void Favourites_add_edit_search_sort_copy_and_delete_with_undo()
    {
        using var phone = AtMain();
        Assert.Contains("#noResultsTextView", phone.Do("menu action_favorite"));
        foreach (var name in new[] { "DJ Zed", "DJ Alpha" })
        {
            phone.Do("tap addButton");
            phone.Do("type nameEditText " + name);
            // Choice 3 of the font group is shown as alexisv3 in the list.
            phone.Do("tap fontRadioGroup 3");
            Assert.Contains("toast: Name has been added.", phone.Do("tap saveButton"));
        }
        Assert.Contains("\"DJ Alpha\" font=alexisv3", phone.Screen);
        Assert.DoesNotContain("#noResultsTextView", phone.Screen);

        // Row 1 is DJ Alpha, since the default sort is newest first (DateDescending).
        phone.Do("tap recyclerView 1 editImageView");
        phone.Do("type nameEditText DJ Beta");
        Assert.Contains("toast: Name has been updated.", phone.Do("tap saveButton"));
        Assert.DoesNotContain("DJ Alpha", phone.Screen);
        phone.Do("tap addButton");
        phone.Do("type nameEditText DJ Moss");
        Assert.Contains("toast: Name has been added.", phone.Do("tap saveButton"));
        Assert.Contains("\"DJ Beta\"", phone.Screen);

        // Name [Z-A]: Zed, Moss, Beta; newest first would be Moss, Beta, Zed.
        bool SortedZtoA(string screen) => screen.IndexOf("DJ Zed") < screen.IndexOf("DJ Moss") && screen.IndexOf("DJ Moss") < screen.IndexOf("DJ Beta");
        phone.Do("menu menu_sort");
        // Choice 1 is Name [A-Z] and choice 2 is Name [Z-A].
        phone.Do("dialog 2");
        Assert.True(SortedZtoA(phone.Do("dialog OK")));
        Assert.Equal(SortType.NameDescending, SettingsService.SelectedSortType);
        phone.Do("menu menu_sort");
        phone.Do("dialog 1");
        // Cancel keeps the saved choice, 2, even after 1 was picked.
        phone.Do("dialog Cancel");
        Assert.Contains("2. [x] Name [Z-A]", phone.Do("menu menu_sort"));
        phone.Do("dialog Cancel");

        Assert.DoesNotContain("DJ Beta", phone.Do("search zed"));
        // An empty search brings back the whole list, still in Z-A order.
        Assert.True(SortedZtoA(phone.Do("search ")));

        // Under Z-A, row 1 is DJ Zed.
        Assert.Contains("clipboard: DJ Zed", phone.Do("tap recyclerView 1 copyImageView"));
        Assert.Contains("snackbar: Deleted: DJ Zed [Undo]", phone.Do("tap recyclerView 1 deleteImageView"));
        Assert.DoesNotContain("\"DJ Zed\"", phone.Screen);
        // The deleted name stays gone under a new search until Undo is tapped.
        Assert.DoesNotContain("\"DJ Zed\"", phone.Do("search dj"));
        Assert.Contains("\"DJ Zed\"", phone.Do("snackbar"));
    }

    [Fact]
    public void Settings_open_fonts_and_the_policy_show_the_version_and_hand_mail_to_another_app()
    {
        using var phone = AtMain();
        phone.Do("menu action_settings");
        // Settings rows: 1 fonts, 2 privacy policy, 3 the about dialog, 4 mail.
        Assert.Contains("dialog: DJ Name Generator | Version: 1.2.0", phone.Do("tap recyclerView 3"));
        phone.Do("dialog close");
        Assert.Contains("handed to another app: android.intent.action.SENDTO mailto: android.intent.extra.EMAIL=support@mail.example android.intent.extra.SUBJECT=DJ NAME GENERATOR",
            phone.Do("tap recyclerView 4"));
        Assert.StartsWith("[BrowserActivity] title: Privacy policy", phone.Do("tap recyclerView 2"));
        phone.Do("back");
        Assert.StartsWith("[FontsActivity] title: Fonts", phone.Do("tap recyclerView 1"));
    }

    [Fact]
    public void Fonts_left_enabled_are_saved_on_close_and_the_generator_reloads_with_only_those()
    {
        using var phone = AtMain();
        var before = Name(phone.Screen);
        phone.Do("menu action_settings");
        phone.Do("tap recyclerView 1");
        // Unticks fonts 2 to 41, leaving only font 1 (abnes) of the 41 enabled.
        for (var i = 2; i <= 41; i++) phone.Do($"tap recyclerView {i} fontCheckBox");
        Assert.Contains("#fontCheckBox CheckBox [ ] \"Font 41\"", phone.Screen);
        // The fonts are saved when the screen closes, not on each tap.
        phone.Do("back");
        Assert.Equal(new[] { Font.abnes }, SettingsService.Fonts.Where(f => f.IsEnabled).Select(f => f.Font));
        Assert.Contains("font=abnes", phone.Do("menu action_generator"));
        Assert.Equal(before, Name(phone.Do("tap backImageView")));
        for (var i = 0; i < 3; i++) Assert.Contains("font=abnes", phone.Do("tap drawImageView"));
    }

    [Fact]
    public void Consent_is_stored_as_npa_and_an_app_open_ad_waits_two_minutes_after_the_last_one()
    {
        using (var phone = AtMain())
        {
            // Granting consent stores Npa "0"; the default "1" holds until then.
            Assert.Equal("0", SettingsService.Npa);
            Assert.True(SettingsService.IsConsentGranted);
            phone.Dispose();
            Assert.Contains("AppOpenManager.Can not show ad.", phone.Log);
        }
        using var again = new Phone(clear: false);
        // On the second start the consent form is not shown again, and ad requests carry the
        // stored npa=0.
        Assert.DoesNotContain("consent form shown", again.Screen);
        again.Dispose();
        Assert.Contains("ad request npa=0", again.Log);
        Assert.DoesNotContain("AppOpenManager.Can not show ad.", again.Log);
    }

    [Fact]
    public void Offline_the_connection_popup_stays_until_the_network_is_back_and_errors_are_logged()
    {
        using var phone = AtMain("network off");
        Assert.Contains("dialog: Network connection error", phone.Screen);
        // Neither Try again nor back dismisses the popup while the network is off.
        Assert.Contains("dialog: Network connection error", phone.Do("dialog Try again"));
        Assert.Contains("dialog: Network connection error", phone.Do("back"));
        phone.Do("network on");
        Assert.DoesNotContain("dialog:", phone.Do("dialog Try again"));
        Assert.DoesNotContain("banner ad", phone.Screen);
        phone.Dispose();
        // The same event reaches the Android log with its tag and Crashlytics with the INFO:
        // prefix.
        Assert.Contains("I/MyAppOpenAdLoadCallback: MyAppOpenAdLoadCallback.OnAdLoaded", phone.Log);
        Assert.Contains("INFO: MyAppOpenAdLoadCallback.OnAdLoaded", phone.Log);
        Assert.Contains("ERROR: ", phone.Log);
        Assert.Contains("recorded exception: BannerAdListener.OnAdFailedToLoad: No fill", phone.Log);
    }

    [Fact]
    public void Favourites_and_the_sort_order_survive_a_restart()
    {
        string name;
        using (var phone = AtMain())
        {
            name = Name(phone.Screen);
            phone.Do("tap favoriteImageView");
            phone.Do("menu action_favorite");
            phone.Do("menu menu_sort");
            phone.Do("dialog 1");
            phone.Do("dialog OK");
        }
        using var again = new Phone(clear: false);
        Assert.Contains($"\"{name}\"", again.Do("menu action_favorite"));
        Assert.Contains("1. [x] Name [A-Z]", again.Do("menu menu_sort"));
        // Reads the database file directly, so the favourite is shown to be stored and not only
        // displayed.
        var stored = new FavoriteRepository(new SQLiteAsyncConnection(Path.Combine(Files, "djnames.sqlite"), true)).Get(name).Result;
        Assert.NotNull(stored);
    }
}
