/*
 * Configures MvvmCross on Android for App: extra view assemblies, singleton services, custom
 * binding targets, plugins, Serilog logging, and a presenter that can start a fresh activity task.
 * HelperService's constructor resolves ILoggerFactory, so registering it in InitializeFirstChance
 * relies on the log factory already being registered by then. Logging goes through the static
 * Log.Logger, which CreateLogFactory configures and the parameterless Serilog provider and factory
 * use.
 */
using MvvmCross;
using MvvmCross.Plugin;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.ViewModels;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Plugin.Messenger;
using Android.Widget;
using DjNameGenerator.Service;
using DjNameGenerator.Droid.Services;
using MvvmCross.IoC;
using System.Collections.Generic;
using System.Reflection;
using DjNameGenerator.Droid.Bindings;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Presenters;
using Android.Content;
using MvvmCross.Plugin.Visibility.Platforms.Android;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.Views;
using Microsoft.Extensions.Logging;
using Serilog.Extensions.Logging;
using Serilog;
using Serilog.Sinks.Xamarin;
using Serilog.Core;
using Serilog.Events;
using MvvmCross.Plugin.Color.Platforms.Android;

namespace DjNameGenerator.Droid
{
    public class Setup : MvxAndroidSetup<App>
    {
        protected override IEnumerable<Assembly> AndroidViewAssemblies
        {
            get
            {
                // Adds the assemblies of MvxRecyclerView and MvxAppCompatRadioGroup so layouts can
                // resolve those view types.
                return new List<Assembly>(base.AndroidViewAssemblies)
                {
                    typeof(MvxRecyclerView).Assembly,
                    typeof(MvxAppCompatRadioGroup).Assembly
                };
            }
        }

        protected override void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
            base.InitializeFirstChance(iocProvider);
            Mvx.IoCProvider.RegisterSingleton<IPopupService>(new PopupService());
            Mvx.IoCProvider.RegisterSingleton<IHelperService>(new HelperService());
            Mvx.IoCProvider.RegisterSingleton<IDatabaseService>(new DatabaseService());
            // Replaces the framework's view model cache with the key-checked one, so a bundle only
            // gets back the view model cached for it.
            Mvx.IoCProvider.RegisterSingleton<IMvxSingleViewModelCache>(new OverrideSingleViewModelCache());
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            base.FillTargetFactories(registry);
            // Makes TintColor, BackgroundId and Font bindable targets on these view types, each
            // handled by its own target binding class.
            registry.RegisterCustomBindingFactory<ImageView>("TintColor",
                view => new TintColorMvxTargetBinding(view));
            registry.RegisterCustomBindingFactory<LinearLayout>("BackgroundId",
                view => new BackgroundMvxTargetBinding(view));
            registry.RegisterCustomBindingFactory<TextView>("Font",
                view => new FontMvxTargetBinding(view));
        }

        public override void LoadPlugins(IMvxPluginManager pluginManager)
        {
            base.LoadPlugins(pluginManager);
            pluginManager.EnsurePluginLoaded<MvvmCross.Plugin.Messenger.Plugin>(true);
            pluginManager.EnsurePluginLoaded<MvvmCross.Plugin.Visibility.Platforms.Android.Plugin>(true);
            pluginManager.EnsurePluginLoaded<MvvmCross.Plugin.Color.Platforms.Android.Plugin>(true);
        }

        protected override ILoggerProvider CreateLogProvider()
        {
            return new SerilogLoggerProvider();
        }

        protected override ILoggerFactory CreateLogFactory()
        {
            var crashlyticsLogger = new CrashlyticsLogger(null);
            // The Debug minimum drops Verbose before any sink; each remaining event goes to the
            // Android log and to Crashlytics.
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Debug()
                .WriteTo.AndroidLog()
                .WriteTo.Sink(crashlyticsLogger)
                .CreateLogger();
            return new SerilogLoggerFactory();
        }

        private class CustomViewPresenter : MvxAndroidViewPresenter
        {
            public CustomViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
                : base(androidViewAssemblies)
            {
            }

            protected override Intent CreateIntentForRequest(MvxViewModelRequest request)
            {
                var intent = base.CreateIntentForRequest(request);

                // The null-safe ContainsKey check handles requests without presentation values,
                // and the match is an exact string compare: "True" clears the stack, while "true"
                // or a missing key leaves the intent unchanged.
                if (request.PresentationValues?.ContainsKey("ClearBackStack") == true && request.PresentationValues["ClearBackStack"] == "True")
                {
                    // ClearTask with NewTask makes the new activity the root of a fresh task,
                    // removing the activities that were in it.
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.ClearTask);
                    intent.AddFlags(ActivityFlags.NewTask);
                }

                return intent;
            }
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            // Passes the extended assembly list, so the presenter also finds the added view types.
            return new CustomViewPresenter(AndroidViewAssemblies);
        }
    }
}
