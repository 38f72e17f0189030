// Stand-in for MvvmCross's view model layer (MvvmCross.ViewModels, MvvmCross.Base, MvvmCross.Views): property and
// collection change notification on the UI thread, the view model lifecycle, bundles, requests and the loader.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Navigation;

namespace MvvmCross.Base
{
    public interface IMvxMainThreadAsyncDispatcher
    {
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);
        bool IsOnMainThread { get; }
    }
}

namespace MvvmCross.Views
{
    public interface IMvxViewDispatcher : IMvxMainThreadAsyncDispatcher
    {
        Task<bool> ShowViewModel(MvvmCross.ViewModels.MvxViewModelRequest request);
    }
}

namespace MvvmCross.ViewModels
{
    internal static class MvxMainThread
    {
        /// <summary>Through the registered main-thread dispatcher when there is one, else inline.</summary>
        public static Task Run(Action action)
        {
            if (Mvx.IoCProvider != null && Mvx.IoCProvider.TryResolve<IMvxMainThreadAsyncDispatcher>(out var dispatcher))
                return dispatcher.ExecuteOnMainThreadAsync(action);
            action();
            return Task.CompletedTask;
        }
    }

    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        public Task RaisePropertyChanged<T>(Expression<Func<T>> property)
            => RaisePropertyChanged(((MemberExpression)property.Body).Member.Name);

        public Task RaisePropertyChanged(string propertyName)
            => MvxMainThread.Run(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)));
    }

    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        public MvxObservableCollection() { }

        public MvxObservableCollection(IEnumerable<T> items) : base(items) { }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
            => MvxMainThread.Run(() => base.OnCollectionChanged(e));
    }

    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle(IDictionary<string, string> data = null) { Data = data ?? new Dictionary<string, string>(); }

        /// <summary>Lets `new MvxBundle(new() { ... })` (Constants.cs) pick a concrete dictionary.</summary>
        public MvxBundle(Dictionary<string, string> data) : this((IDictionary<string, string>)data) { }

        public IDictionary<string, string> Data { get; }
    }

    public interface IMvxViewModel
    {
        void Prepare();
        Task Initialize();
        Task InitializeTask { get; set; }
        void ViewCreated();
        void ViewAppearing();
        void ViewAppeared();
        void ViewDisappearing();
        void ViewDisappeared();
        void ViewDestroy(bool viewFinishing = true);
        void SaveState(IMvxBundle state);
    }

    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        public virtual void Prepare() { }
        public virtual Task Initialize() => Task.CompletedTask;
        public Task InitializeTask { get; set; }
        public virtual void ViewCreated() { }
        public virtual void ViewAppearing() { }
        public virtual void ViewAppeared() { }
        public virtual void ViewDisappearing() { }
        public virtual void ViewDisappeared() { }
        public virtual void ViewDestroy(bool viewFinishing = true) { }
        public void SaveState(IMvxBundle state) => SaveStateToBundle(state);
        protected virtual void SaveStateToBundle(IMvxBundle bundle) { }
    }

    public abstract class MvxNavigationViewModel : MvxViewModel
    {
        protected MvxNavigationViewModel(ILoggerFactory logFactory, IMvxNavigationService navigationService)
        {
            LoggerFactory = logFactory;
            NavigationService = navigationService;
            Log = logFactory?.CreateLogger(GetType().Name);
        }

        public ILoggerFactory LoggerFactory { get; }
        public ILogger Log { get; }
        public IMvxNavigationService NavigationService { get; }
    }

    public interface IMvxApplication
    {
        void Initialize();
    }

    public class MvxApplication : IMvxApplication
    {
        public virtual void Initialize() { }

        /// <summary>The public, non-abstract classes of the App's own assembly.</summary>
        public virtual IEnumerable<Type> CreatableTypes()
            => GetType().Assembly.GetExportedTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters);
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest() { }
        public MvxViewModelRequest(Type viewModelType) { ViewModelType = viewModelType; }

        public Type ViewModelType { get; set; }
        public IDictionary<string, string> PresentationValues { get; set; }
        public IDictionary<string, string> ParameterValues { get; set; }
    }

    public class MvxViewModelInstanceRequest : MvxViewModelRequest
    {
        public MvxViewModelInstanceRequest(IMvxViewModel viewModelInstance) : base(viewModelInstance.GetType())
        {
            ViewModelInstance = viewModelInstance;
        }

        public IMvxViewModel ViewModelInstance { get; set; }
    }

    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState);
    }

    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        private readonly IMvxIoCProvider _iocProvider;

        public MvxViewModelLoader(IMvxIoCProvider iocProvider = null) { _iocProvider = iocProvider; }

        /// <summary>
        /// An instance request gives its view model back as it is; otherwise the view model is built by IoC, prepared and
        /// its Initialize started, not awaited (a fault is logged).
        /// </summary>
        public virtual IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState)
        {
            // This stub ignores savedState, while the MvvmCross loader hands it to the view model
            // to reload its state.
            if (request is MvxViewModelInstanceRequest { ViewModelInstance: not null } instanceRequest)
                return instanceRequest.ViewModelInstance;

            var viewModel = (IMvxViewModel)(_iocProvider ?? Mvx.IoCProvider).IoCConstruct(request.ViewModelType);
            viewModel.Prepare();
            Task initialize;
            try { initialize = viewModel.Initialize(); }
            catch (Exception ex) { initialize = Task.FromException(ex); }
            // InitializeTask is a plain Task here, where MvvmCross uses an MvxNotifyTask.
            viewModel.InitializeTask = initialize;
            initialize.ContinueWith(t => Mvx.LogError(t.Exception.GetBaseException(), $"{request.ViewModelType.Name}.Initialize"),
                TaskContinuationOptions.OnlyOnFaulted);
            return viewModel;
        }
    }
}
