using System.Collections.Concurrent;
using System.Diagnostics;
using Acr.UserDialogs;
using DjNameGenerator.DataAccess;
using DjNameGenerator.Model;
using DjNameGenerator.Service;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Newtonsoft.Json;
using SQLite;
using Xunit;

// The tests share process-wide state: HOME, Mvx.IoCProvider and the settings file.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DjNameGenerator.Tests.SharedLayers;

/// <summary>
/// A fresh app for one test: HOME in a new temp folder, a new IoC container, a SQLite favourites file, and this object
/// as the popup, helper and view dispatcher services, recording what the view models ask of them.
/// </summary>
sealed class TestApp : IPopupService, IHelperService, IMvxViewDispatcher
{
    /// <summary>
    /// A new temp folder for each instance, so each test starts with no settings file and no
    /// database.
    /// </summary>
    public readonly string Home = Directory.CreateTempSubdirectory("djng").FullName;
    public readonly ConcurrentQueue<string> Toasts = new();
    public readonly ConcurrentQueue<MvxViewModelRequest> Shown = new();
    public readonly IMvxIoCProvider Ioc;
    public readonly SQLiteAsyncConnection Db;
    public readonly FavoriteRepository Repo;
    public List<RadioModel> RadioItems;
    public Action RadioSave;

    public TestApp()
    {
        Environment.SetEnvironmentVariable("HOME", Home);
        Ioc = MvxIoCProvider.Initialize();
        Ioc.RegisterSingleton<ILoggerFactory>(NullLoggerFactory.Instance);
        Ioc.RegisterSingleton<IPopupService>(this);
        Ioc.RegisterSingleton<IHelperService>(this);
        Ioc.RegisterSingleton<IMvxViewDispatcher>(this);
        // Also the main-thread dispatcher, so property and collection change events are raised
        // inline on the test thread.
        Ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(this);
        Ioc.RegisterSingleton<IUserDialogs>(UserDialogs.Instance);
        // With a null loader the service builds view models through this container; show requests
        // come to this object.
        Ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService(null, this, Ioc));
        // Load registers the hub in Mvx.IoCProvider, not in Ioc directly.
        new MvvmCross.Plugin.Messenger.Plugin().Load();
        Db = new SQLiteAsyncConnection(Path.Combine(Home, "djnames.sqlite"), true);
        // Blocks until the table exists, before the repository gets its first call.
        Db.CreateTableAsync<FavoriteEntity>().Wait();
        Repo = new FavoriteRepository(Db);
        Ioc.RegisterSingleton<IFavoriteRepository>(Repo);
    }

    public IMvxMessenger Messenger => Ioc.Resolve<IMvxMessenger>();

    public T Make<T>() where T : class => Ioc.IoCConstruct<T>();

    /// <summary>Stores every name of the list but the first n as a favourite, and returns those n.</summary>
    public List<string> FavoriteAllBut(int n)
    {
        var names = JsonConvert.DeserializeObject<List<string>>(DataLoader.GetData("en"));
        // Stored with a null font. With 100 names and n = 2, 98 favourites are stored and the
        // first 2 names come back.
        Db.InsertAllAsync(names.Skip(n).Select(x => new FavoriteEntity(new NameModel(x, null)))).Wait();
        return names.Take(n).ToList();
    }

    /// <summary>
    /// Polls every 10 ms and throws after 5 s; meant for work started and not awaited, such as a
    /// view model's Initialize.
    /// </summary>
    public static void Until(Func<bool> condition)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.ElapsedMilliseconds > 5000) throw new TimeoutException("condition not met in 5 s");
            Thread.Sleep(10);
        }
    }

    public void ShowPopup(string title, string content, string firstButtonText, Action firstButtonAction, string secondButtonText = null,
        Action secondButtonAction = null, bool isCancelable = true) { }
    public void ShowToast(string message, bool isLongToastLength = false) => Toasts.Enqueue(message);
    public void ShowSnackBar(object view, string message, int duration, string actionText = "", Action action = null) { }
    public void ShowCheckBoxPopup(string title, List<CheckBoxModel> items, Action actionSave, Action actionCancel) { }
    /// <summary>
    /// Keeps the items and the save action so a test can pick a choice and save it.
    /// </summary>
    public void ShowRadioGroupPopup(string title, List<RadioModel> items, Action actionSave, Action actionCancel)
    {
        RadioItems = items;
        RadioSave = actionSave;
    }

    public string VersionName => "1.0";
    /// <summary>
    /// Always online here.
    /// </summary>
    public bool IsConnected => true;
    public void ShowMarket() { }
    public void SendMail(string email, string subject) { }
    public bool CopyText(string text) => true;

    /// <summary>
    /// Runs inline and returns a completed task, so change notifications arrive before the setter
    /// returns.
    /// </summary>
    public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true) { action(); return Task.CompletedTask; }
    public bool IsOnMainThread => true;
    /// <summary>
    /// Records each request in place of showing a view, and always reports success.
    /// </summary>
    public Task<bool> ShowViewModel(MvxViewModelRequest request) { Shown.Enqueue(request); return Task.FromResult(true); }
}
