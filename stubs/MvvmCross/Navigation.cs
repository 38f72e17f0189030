// Stand-in for MvvmCross's navigation service (MvvmCross.Navigation): build, prepare, start Initialize, then hand the
// view model to the view dispatcher, in call order.
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel;

        Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
    }

    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly IMvxViewModelLoader _viewModelLoader;
        private readonly IMvxViewDispatcher _viewDispatcher;
        private readonly IMvxIoCProvider _iocProvider;

        public MvxNavigationService(IMvxViewModelLoader viewModelLoader, IMvxViewDispatcher viewDispatcher, IMvxIoCProvider iocProvider)
        {
            _viewModelLoader = viewModelLoader;
            _viewDispatcher = viewDispatcher;
            _iocProvider = iocProvider;
        }

        public virtual Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel
            => Navigate(typeof(TViewModel), presentationBundle, cancellationToken);

        /// <summary>Everything up to the dispatcher's ShowViewModel runs synchronously on the caller's thread.</summary>
        public virtual Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var ioc = _iocProvider ?? Mvx.IoCProvider;
            var viewModel = (_viewModelLoader ?? new MvxViewModelLoader(ioc)).LoadViewModel(new MvxViewModelRequest(viewModelType), null);
            var dispatcher = _viewDispatcher ?? ioc.Resolve<IMvxViewDispatcher>();
            return dispatcher.ShowViewModel(new MvxViewModelInstanceRequest(viewModel) { PresentationValues = presentationBundle?.Data });
        }
    }
}
