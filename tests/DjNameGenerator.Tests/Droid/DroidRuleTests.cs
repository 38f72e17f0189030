using System.Globalization;
using Android.OS;
using DjNameGenerator.Droid;
using DjNameGenerator.Droid.Converters;
using DjNameGenerator.Droid.Services;
using DjNameGenerator.Droid.Views.Main;
using DjNameGenerator.Service;
using Firebase.Crashlytics;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using MvvmCross.Commands;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.UI;
using MvvmCross.ViewModels;
using Serilog.Events;
using Serilog.Parsing;
using Xunit;

namespace DjNameGenerator.Tests.Droid;

/// <summary>Rules of the Droid project's own pieces that the jobs rest on.</summary>
public class DroidRuleTests
{
    [Fact]
    public void Converters_map_false_to_collapsed_or_hidden_and_an_empty_drawable_name_to_no_id()
    {
        IMvxValueConverter visibility = new VisibilityConverter();
        object Convert(bool value, string parameter) => visibility.Convert(value, typeof(object), parameter, CultureInfo.InvariantCulture);
        Assert.Equal(MvxVisibility.Visible, Convert(true, null));
        Assert.Equal(MvxVisibility.Collapsed, Convert(false, null));
        // Only the parameter "hidden" turns false into Hidden; with no parameter false gives
        // Collapsed.
        Assert.Equal(MvxVisibility.Hidden, Convert(false, "hidden"));
        // With a parameter that is neither null nor "hidden", even true gives Collapsed.
        Assert.Equal(MvxVisibility.Collapsed, Convert(true, "other"));
        // An empty drawable name gives 0, which stands for no resource id.
        Assert.Equal(0, new StringToIntValueConverter().Convert("", typeof(int), null, CultureInfo.InvariantCulture));
    }

    [Fact]
    public void The_view_model_cache_gives_back_its_view_model_once_and_only_for_its_own_bundle()
    {
        var cache = new OverrideSingleViewModelCache();
        var viewModel = new MvxViewModelStub();
        var saved = new Bundle();
        cache.Cache(viewModel, saved);
        // A different Bundle instance does not match, even an empty one.
        Assert.Null(cache.GetAndClear(new Bundle()));
        cache.Cache(viewModel, saved);
        Assert.Same(viewModel, cache.GetAndClear(saved));
        // The cached view model is given back only once; the second lookup with the same bundle
        // gives null.
        Assert.Null(cache.GetAndClear(saved));
    }

    [Fact]
    public void Crashlytics_gets_each_level_with_its_prefix_and_only_errors_record_their_exception()
    {
        var crashlytics = FirebaseCrashlytics.Instance;
        var sink = new CrashlyticsLogger(null);
        // The Crashlytics instance is shared by the whole process, so only exceptions recorded
        // after this count are checked.
        var recorded = crashlytics.RecordedExceptions.Count;
        void Emit(LogEventLevel level, string text, Exception e = null) =>
            sink.Emit(new LogEvent(DateTimeOffset.Now, level, e, new MessageTemplateParser().Parse(text), Array.Empty<LogEventProperty>()));

        Emit(LogEventLevel.Verbose, "v1");
        // A warning's exception goes to the log text only and is never recorded.
        Emit(LogEventLevel.Warning, "w1", new Exception("not recorded"));
        Emit(LogEventLevel.Error, "e1", new Exception("boom"));
        // Fatal with no exception records nothing, so the single exception recorded is "boom".
        Emit(LogEventLevel.Fatal, "f1");

        Assert.DoesNotContain(crashlytics.Logs, l => l.Contains("v1"));
        Assert.Contains("WARNING: w1", crashlytics.Logs);
        Assert.Contains("ERROR: e1", crashlytics.Logs);
        Assert.Contains("FATAL: f1", crashlytics.Logs);
        Assert.Equal("boom", Assert.Single(crashlytics.RecordedExceptions.Skip(recorded)).Message);
    }

    [Fact]
    public void An_interstitial_that_fails_to_show_still_runs_the_action_and_a_closed_one_records_its_time()
    {
        // The settings file lives under HOME, so a new temp folder makes
        // LastInterstitialDisplayDate start at DateTime.MinValue.
        Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory("djng").FullName);
        MvxIoCProvider.Initialize().RegisterSingleton<ILoggerFactory>(NullLoggerFactory.Instance);
        var runs = 0;
        var callback = new DjNameGenerator.Droid.Listeners.FullScreenContentCallback(new MvxCommand(() => runs++));

        // The action runs even though the ad was never shown, and no display time is stored.
        callback.OnAdFailedToShowFullScreenContent(new Android.Gms.Ads.AdError(0, "activity is null"));
        Assert.Equal(1, runs);
        Assert.Equal(DateTime.MinValue, SettingsService.LastInterstitialDisplayDate);

        // Only a shown ad that is then dismissed stores the display time.
        callback.OnAdShowedFullScreenContent();
        callback.OnAdDismissedFullScreenContent();
        Assert.Equal(2, runs);
        Assert.True(SettingsService.LastInterstitialDisplayDate > DateTime.UtcNow.AddMinutes(-1));
    }

    class MvxViewModelStub : MvxViewModel { }
}
