// Stand-in for MvvmCross's Android platform setup: the application that runs the setup, the setup's
// steps in MvvmCross's order, the UI-thread view dispatcher, and the Android halves of the
// Visibility and Color plugins.
using System.Reflection;
using Android.App;
using Android.Runtime;
using Android.Views;
using Microsoft.Extensions.Logging;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Plugin;
using MvvmCross.UI;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Core
{
    public class MvxAndroidSetup<TApplication> where TApplication : class, IMvxApplication, new()
    {
        protected virtual IEnumerable<Assembly> AndroidViewAssemblies => new[] { GetType().Assembly, typeof(MvxAndroidSetup<>).Assembly };

        protected virtual void InitializeFirstChance(IMvxIoCProvider iocProvider) { }

        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry) { }

        public virtual void LoadPlugins(IMvxPluginManager pluginManager) { }

        protected virtual ILoggerProvider CreateLogProvider() => null;

        protected virtual ILoggerFactory CreateLogFactory() => LoggerFactory.Create(_ => { });

        protected virtual IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter(AndroidViewAssemblies);

        /// <summary>
        /// The log factory first, then the core services and the app's first-chance registrations,
        /// plugins, value converters by name, binding targets, the presenter, and last the App.
        /// </summary>
        public virtual void Initialize()
        {
            var ioc = MvxIoCProvider.Initialize();
            ioc.RegisterSingleton(CreateLogFactory());
            CreateLogProvider();

            var dispatcher = new MvxAndroidViewDispatcher();
            ioc.RegisterSingleton<IMvxViewDispatcher>(dispatcher);
            ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(dispatcher);
            var loader = new MvxViewModelLoader(ioc);
            ioc.RegisterSingleton<IMvxViewModelLoader>(loader);
            ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService(loader, dispatcher, ioc));
            InitializeFirstChance(ioc);

            var pluginManager = new MvxPluginManager();
            ioc.RegisterSingleton<IMvxPluginManager>(pluginManager);
            LoadPlugins(pluginManager);

            var converters = new MvxValueConverterRegistry();
            MvxValueConverterRegistryFiller.Fill(converters, AndroidViewAssemblies.Append(typeof(TApplication).Assembly).Distinct());
            ioc.RegisterSingleton<IMvxValueConverterRegistry>(converters);

            var targets = new MvxTargetBindingFactoryRegistry();
            FillTargetFactories(targets);
            ioc.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(targets);

            dispatcher.Presenter = CreateViewPresenter();
            ioc.RegisterSingleton(dispatcher.Presenter);

            var app = new TApplication();
            ioc.RegisterSingleton<IMvxApplication>(app);
            app.Initialize();
        }
    }
}

namespace MvvmCross.Platforms.Android
{
    /// <summary>Hands view model requests to the presenter on the UI thread, in the order they come.</summary>
    public class MvxAndroidViewDispatcher : IMvxViewDispatcher
    {
        public IMvxAndroidViewPresenter Presenter { get; set; }

        public bool IsOnMainThread => AndroidHost.IsUiThread;

        public Task<bool> ShowViewModel(MvxViewModelRequest request)
        {
            var shown = new TaskCompletionSource<bool>();
            AndroidHost.Post(() =>
            {
                try { shown.SetResult(Presenter.Show(request)); }
                catch (Exception e) { shown.SetException(e); throw; }
            });
            return shown.Task;
        }

        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            if (IsOnMainThread)
            {
                action();
                return Task.CompletedTask;
            }
            var done = new TaskCompletionSource();
            AndroidHost.Post(() =>
            {
                try { action(); done.SetResult(); }
                catch (Exception e) { done.SetException(e); if (!maskExceptions) throw; }
            });
            return done.Task;
        }
    }
}

namespace MvvmCross.Platforms.Android.Views
{
    public class MvxAndroidApplication<TMvxAndroidSetup, TApplication> : Application
        where TMvxAndroidSetup : Core.MvxAndroidSetup<TApplication>, new()
        where TApplication : class, IMvxApplication, new()
    {
        public MvxAndroidApplication() { }

        public MvxAndroidApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override void OnCreate()
        {
            base.OnCreate();
            new TMvxAndroidSetup().Initialize();
        }
    }
}

namespace MvvmCross.Plugin.Visibility.Platforms.Android
{
    public interface IMvxNativeVisibility
    {
        ViewStates ToNative(MvxVisibility visibility);
    }

    /// <summary>Registers the conversion of MvxVisibility to a view's visibility.</summary>
    public class Plugin : IMvxPlugin, IMvxNativeVisibility
    {
        public void Load() => Mvx.IoCProvider.RegisterSingleton<IMvxNativeVisibility>(this);

        public ViewStates ToNative(MvxVisibility visibility) => visibility switch
        {
            MvxVisibility.Visible => ViewStates.Visible,
            MvxVisibility.Hidden => ViewStates.Invisible,
            _ => ViewStates.Gone
        };
    }
}

namespace MvvmCross.Plugin.Color.Platforms.Android
{
    public interface IMvxNativeColor
    {
        global::Android.Graphics.Color ToNative(System.Drawing.Color color);
    }

    /// <summary>Registers the conversion of a System.Drawing colour to an Android one.</summary>
    public class Plugin : IMvxPlugin, IMvxNativeColor
    {
        public void Load() => Mvx.IoCProvider.RegisterSingleton<IMvxNativeColor>(this);

        public global::Android.Graphics.Color ToNative(System.Drawing.Color color) => new(color.ToArgb());
    }
}
